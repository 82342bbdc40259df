/*
 * Drives the KBD keypad and an ImageButton directly, using the reflection helpers of Program to
 * reach their private buttons and protected handlers, and checks the text the keypad writes into
 * its TextBox and the button's image swaps and CustomClick.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BelsaDex;
using CalneTo;
using Xunit;
using static Tests.Program;

namespace Tests
{
	/// <summary>
	/// The controls of the CalneTo library: the KBD keypad and its ImageButtons.
	/// </summary>
	public class ControlTests
	{
		[Fact]
		public void KbdTypesIntoItsTextBox()
		{
			KBD kbd = new KBD();
			kbd.txtBoxRef = new TextBox();
			// The second butP adds nothing, so 1, point, 0, point, 9 gives "1.09".
			Click(kbd, "but1");
			Click(kbd, "butP");
			Click(kbd, "but0");
			Click(kbd, "butP");
			Click(kbd, "but9");
			Assert.Equal("1.09", kbd.txtBoxRef.Text);
			// Each butBack drops one character: "1.09", then "1.0", then "1.".
			Click(kbd, "butBack");
			Click(kbd, "butBack");
			Assert.Equal("1.", kbd.txtBoxRef.Text);
		}

		[Fact]
		public void ImageButtonShowsItsImagesAndRaisesCustomClick()
		{
			ImageButton button = new ImageButton();
			button.AssemblyName = "GeomRes.dll";
			button.NamespaceName = "GeomRes";
			button.ImagePath = "7.gif";
			Image normal = button.Image;
			Assert.NotNull(normal);
			MouseEventArgs press = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0);
			Call(button, "OnMouseDown", press);
			Image pressed = button.Image;
			Assert.NotSame(normal, pressed);
			Call(button, "OnMouseUp", press);
			Assert.NotSame(pressed, button.Image);
			Assert.NotNull(button.Image);
			int clicks = 0;
			button.CustomClick += delegate { clicks++; };
			Click(button);
			Assert.Equal(1, clicks);
		}
	}
}
