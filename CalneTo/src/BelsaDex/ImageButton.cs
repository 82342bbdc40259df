/*
 * A PictureBox that works as a button and shows a picture taken from a resource embedded in an
 * assembly, which is loaded from a file path. The resource name is the namespace name, a ".", then
 * the image path. Setting any of the three string properties reloads the picture once all three
 * are non-empty. Pressing the mouse shows a "_pressed" variant and releasing it restores the
 * normal picture. A click goes to CustomClick subscribers when there are any, and otherwise to the
 * ordinary Click event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
namespace BelsaDex
{
	public class ImageButton:PictureBox
	{
		#region Props
		private string m_ImagePath = "";
		private string m_AssemblyName = "";
		private string m_NameSpace = "";

		/// <summary>
		/// Type and Action are plain stored integers that default to -1; this class only holds them
		/// for callers.
		/// </summary>
		public int Type
			{
			get{return m_Type;}
			set{m_Type = value;}}
		private int m_Type = -1;

		public int Action{get{return m_Action;}set{m_Action = value;}}
		private int m_Action = -1;
		public string ImagePath
		{
			get
			{
				return m_ImagePath;
			}
			set
			{
				m_ImagePath = value;
				// Each of the three setters reloads only when all three values are non-empty, so
				// they can be set in any order and the picture appears after the last one is set.
				if((AssemblyName!="")&&(NamespaceName!="")&&(value!=""))
				{
					SetImage(AssemblyName,NamespaceName,value);
				}
			}
		}
		public string AssemblyName
		{
			get
			{
				return m_AssemblyName;
			}
			set
			{
				m_AssemblyName = value;
				if((ImagePath!="")&&(NamespaceName!="")&&(value!=""))
				{
					SetImage(value,NamespaceName,ImagePath);
				}
			}
		}
		public string NamespaceName
		{
			get
			{
				return m_NameSpace;
			}
			set
			{
				m_NameSpace = value;
				if((ImagePath!="")&&(AssemblyName!="")&&(value!=""))
				{
					SetImage(AssemblyName,value,ImagePath);
				}
			}
		}


		#endregion
		#region CONSTRUCTOR
		public ImageButton()
		{
			InitializeComponents(AssemblyName,NamespaceName,ImagePath);
		}
		#endregion
		#region DESTRUCTOR
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		#endregion
		#region INITIALIZER
		private void InitializeComponents(string asm, string namespc, string path)
		{
			if(AssemblyName!="") AssemblyName = asm;
			if(ImagePath!="") ImagePath = path;
			if(NamespaceName!="") ImagePath = path;
			// The handlers are attached once, at construction, and they drive the pressed and
			// released pictures.
			this.MouseDown+=new System.Windows.Forms.MouseEventHandler(this.ImageButton_MouseDown);
			this.MouseUp+=new System.Windows.Forms.MouseEventHandler(this.ImageButton_MouseUp);
		}
		#endregion
		private void SetImage(string asm, string namespc, string path)
		{
			// Any failure, such as a missing assembly file, a missing resource or bad image data,
			// is swallowed by the empty catch and the current picture stays.
			if((path!="")&&(asm!="")&&(namespc!=""))
			{
				try
				{
					Image old = this.Image;
					this.Image = new Bitmap(Assembly.LoadFrom(asm).GetManifestResourceStream(namespc + "." + path));
					// The old image is disposed only after the new one has been assigned, so the
					// control never holds a disposed image.
					if(old!=null) old.Dispose();
				}
				catch(Exception)
				{
				}
			}
		}
		#region EVENTS
		private event ImageButtonEventHandler ImageButtonEvent;
		public event ImageButtonEventHandler CustomClick
		{
			// Wrapping the handler in a new delegate still lets remove work, because delegates
			// compare equal by target and method.
			add{ImageButtonEvent += new ImageButtonEventHandler(value);}
			remove{ImageButtonEvent -= new ImageButtonEventHandler(value);}
		}
		protected override void OnClick(EventArgs e)
		{
			// While any CustomClick handler is attached, the base Click event is not raised at
			// all.
			if(ImageButtonEvent!=null)
				ImageButtonEvent(this,System.EventArgs.Empty);
			else 
				base.OnClick(e);
		}
		#endregion

		private void ImageButton_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The last four characters are taken as the extension, so "ok.png" loads
			// "ok_pressed.png"; a path shorter than four characters gets no pressed picture.
			if(ImagePath.Length<4) return;
			SetImage(AssemblyName,NamespaceName,ImagePath.Substring(0,ImagePath.Length-4)+"_pressed"+ImagePath.Substring(ImagePath.Length-4,4));
		}
		private void ImageButton_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			SetImage(AssemblyName,NamespaceName,ImagePath);
		}
	}
}
