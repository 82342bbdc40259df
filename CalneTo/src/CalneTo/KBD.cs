/*
 * A numeric keypad panel of image buttons that types into a TextBox held in txtBoxRef. Each button
 * carries an Action number: btn_Click maps it to a digit or decimal point and appends it, while
 * butBack goes to btnbs_Click, which removes the last character. InitializeComponent assigns a new
 * TextBox that is never added to Controls, so a caller sets txtBoxRef to choose where the keys go.
 * Every btn_Click plays a sound through coredll.dll, the Windows CE core library.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Resources;
using BelsaDex;

namespace CalneTo
{
	public class KBD : System.Windows.Forms.Panel
	{
		
		#region Events
		[DllImport("coredll.dll", CharSet = CharSet.Auto)]
		public static extern bool sndPlaySound(string lpszSoundname, uint fuSound); 
		#endregion 
		/// <summary>
		/// This field is also exposed through the txtBoxRef property. The handlers write here only
		/// when it is not null.
		/// </summary>
		public TextBox m_txtBoxRef = null;
		
		private ImageButton but0;
		private ImageButton but9;
		private ImageButton but8;
		private ImageButton but7;
		private ImageButton but6;
		private ImageButton but5;
		private ImageButton but4;
		private ImageButton but3;
		private ImageButton but2;
		private ImageButton but1;
		private ImageButton butBack;
		private ImageButton butP;


		public KBD()
		{
			this.InitializeComponent();
			
			// This raises every button above any other control in the panel's z-order.
			this.but0.BringToFront();
			this.but1.BringToFront();
			this.but2.BringToFront();
			this.but3.BringToFront();
			this.but4.BringToFront();
			this.but5.BringToFront();
			this.but6.BringToFront();
			this.but7.BringToFront();
			this.but8.BringToFront();
			this.but9.BringToFront();
			this.butBack.BringToFront();
			this.butP.BringToFront();
			
		}

		#region Properties
		public System.Windows.Forms.TextBox txtBoxRef
		{
			get { return m_txtBoxRef; }
			set { m_txtBoxRef = value;}
		}
		#endregion 
		
		#region Dispose
		// Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		#endregion
		

		#region Component Designer generated code
		
		/// <summary>
		/// The buttons are 25x15, in columns at x 0, 27 and 54 and rows at y 1, 20, 39 and 58,
		/// inside a 93x74 panel. Action values 0 to 9 are digits, 11 is the point and 12 is
		/// backspace.
		/// </summary>
		private void InitializeComponent()
		{
			this.but0 = new BelsaDex.ImageButton();
			this.but9 = new BelsaDex.ImageButton();
			this.but8 = new BelsaDex.ImageButton();
			this.but7 = new BelsaDex.ImageButton();
			this.but6 = new BelsaDex.ImageButton();
			this.but5 = new BelsaDex.ImageButton();
			this.but4 = new BelsaDex.ImageButton();
			this.but3 = new BelsaDex.ImageButton();
			this.but2 = new BelsaDex.ImageButton();
			this.but1 = new BelsaDex.ImageButton();
			this.butBack = new BelsaDex.ImageButton();
			this.butP = new BelsaDex.ImageButton();
			this.txtBoxRef = new System.Windows.Forms.TextBox();
			// 
			// but0
			// 
			this.but0.Action = 0;
			this.but0.AssemblyName = "GeomRes.dll";
			this.but0.ImagePath = "0.gif";
			this.but0.Location = new System.Drawing.Point(27, 58);
			this.but0.NamespaceName = "GeomRes";
			this.but0.Size = new System.Drawing.Size(25, 15);
			this.but0.Type = 0;
			this.but0.CustomClick += new BelsaDex.ImageButtonEventHandler(this.btn_Click);
			// 
			// but9
			// 
			this.but9.Action = 9;
			this.but9.AssemblyName = "GeomRes.dll";
			this.but9.ImagePath = "9.gif";
			this.but9.Location = new System.Drawing.Point(54, 1);
			this.but9.NamespaceName = "GeomRes";
			this.but9.Size = new System.Drawing.Size(25, 15);
			this.but9.Type = 0;
			this.but9.CustomClick += new BelsaDex.ImageButtonEventHandler(this.btn_Click);
			// 
			// but8
			// 
			this.but8.Action = 8;
			this.but8.AssemblyName = "GeomRes.dll";
			this.but8.ImagePath = "8.gif";
			this.but8.Location = new System.Drawing.Point(27, 1);
			this.but8.NamespaceName = "GeomRes";
			this.but8.Size = new System.Drawing.Size(25, 15);
			this.but8.Type = 0;
			this.but8.CustomClick += new BelsaDex.ImageButtonEventHandler(this.btn_Click);
			// 
			// but7
			// 
			this.but7.Action = 7;
			this.but7.AssemblyName = "GeomRes.dll";
			this.but7.ImagePath = "7.gif";
			this.but7.Location = new System.Drawing.Point(0, 1);
			this.but7.NamespaceName = "GeomRes";
			this.but7.Size = new System.Drawing.Size(25, 15);
			this.but7.Type = 0;
			this.but7.CustomClick += new BelsaDex.ImageButtonEventHandler(this.btn_Click);
			// 
			// but6
			// 
			this.but6.Action = 6;
			this.but6.AssemblyName = "GeomRes.dll";
			this.but6.ImagePath = "6.gif";
			this.but6.Location = new System.Drawing.Point(54, 20);
			this.but6.NamespaceName = "GeomRes";
			this.but6.Size = new System.Drawing.Size(25, 15);
			this.but6.Type = 0;
			this.but6.CustomClick += new BelsaDex.ImageButtonEventHandler(this.btn_Click);
			// 
			// but5
			// 
			this.but5.Action = 5;
			this.but5.AssemblyName = "GeomRes.dll";
			this.but5.ImagePath = "5.gif";
			this.but5.Location = new System.Drawing.Point(27, 20);
			this.but5.NamespaceName = "GeomRes";
			this.but5.Size = new System.Drawing.Size(25, 15);
			this.but5.Type = 0;
			this.but5.CustomClick += new BelsaDex.ImageButtonEventHandler(this.btn_Click);
			// 
			// but4
			// 
			this.but4.Action = 4;
			this.but4.AssemblyName = "GeomRes.dll";
			this.but4.ImagePath = "4.gif";
			this.but4.Location = new System.Drawing.Point(0, 20);
			this.but4.NamespaceName = "GeomRes";
			this.but4.Size = new System.Drawing.Size(25, 15);
			this.but4.Type = 0;
			this.but4.CustomClick += new BelsaDex.ImageButtonEventHandler(this.btn_Click);
			// 
			// but3
			// 
			this.but3.Action = 3;
			this.but3.AssemblyName = "GeomRes.dll";
			this.but3.ImagePath = "3.gif";
			this.but3.Location = new System.Drawing.Point(54, 39);
			this.but3.NamespaceName = "GeomRes";
			this.but3.Size = new System.Drawing.Size(25, 15);
			this.but3.Type = 0;
			this.but3.CustomClick += new BelsaDex.ImageButtonEventHandler(this.btn_Click);
			// 
			// but2
			// 
			this.but2.Action = 2;
			this.but2.AssemblyName = "GeomRes.dll";
			this.but2.ImagePath = "2.gif";
			this.but2.Location = new System.Drawing.Point(27, 39);
			this.but2.NamespaceName = "GeomRes";
			this.but2.Size = new System.Drawing.Size(25, 15);
			this.but2.Type = 0;
			this.but2.CustomClick += new BelsaDex.ImageButtonEventHandler(this.btn_Click);
			// 
			// but1
			// 
			this.but1.Action = 1;
			this.but1.AssemblyName = "GeomRes.dll";
			this.but1.ImagePath = "1.gif";
			this.but1.Location = new System.Drawing.Point(0, 39);
			this.but1.NamespaceName = "GeomRes";
			this.but1.Size = new System.Drawing.Size(25, 15);
			this.but1.Type = 0;
			this.but1.CustomClick += new BelsaDex.ImageButtonEventHandler(this.btn_Click);
			this.Controls.Add(this.but0);
			this.Controls.Add(this.but9);
			this.Controls.Add(this.but8);
			this.Controls.Add(this.but7);
			this.Controls.Add(this.but6);
			this.Controls.Add(this.but5);
			this.Controls.Add(this.but4);
			this.Controls.Add(this.but3);
			this.Controls.Add(this.but2);
			this.Controls.Add(this.but1);
			this.Controls.Add(this.butBack);
			this.Controls.Add(this.butP);
			this.Width = 93;
			this.Height = 74;
			// 
			// butBack
			// 
			this.butBack.Action = 12;
			this.butBack.AssemblyName = "GeomRes.dll";
			this.butBack.ImagePath = "backspace.gif";
			this.butBack.Location = new System.Drawing.Point(54, 58);
			this.butBack.NamespaceName = "GeomRes";
			this.butBack.Size = new System.Drawing.Size(25, 15);
			this.butBack.Type = -1;
			this.butBack.CustomClick += new BelsaDex.ImageButtonEventHandler(this.btnbs_Click);
			// 
			// butP
			// 
			this.butP.Action = 11;
			this.butP.AssemblyName = "GeomRes.dll";
			this.butP.ImagePath = "point.gif";
			this.butP.Location = new System.Drawing.Point(0, 58);
			this.butP.NamespaceName = "GeomRes";
			this.butP.Size = new System.Drawing.Size(25, 15);
			this.butP.Type = -1;
			this.butP.CustomClick += new BelsaDex.ImageButtonEventHandler(this.btn_Click);

		}
		#endregion

		
		#region ButtonClicks
		
		/// <summary>
		/// When the Action is not listed below, txt stays empty and nothing changes. Case 13 edits
		/// the text directly, and case 14 appends "pi()".
		/// </summary>
		private void btn_Click(object sender, System.EventArgs e)
		{
			string txt = string.Empty;
			sndPlaySound("Voicbeep", 0);
			if(this.txtBoxRef!= null)
			{
				((ImageButton)sender).Focus();
				switch (((ImageButton)sender).Action) 
				{
					case 1:
						txt = "1";
						break;

					case 2:
						txt = "2";
						break;

					case 3:
						txt = "3";
						break;

					case 4:
						txt = "4";
						break;

					case 5:
						txt = "5";
						break;

					case 6:
						txt = "6";
						break;

					case 7:
						txt = "7";
						break;

					case 8:
						txt = "8";
						break;

					case 9:
						txt = "9";
						break;

					case 0:
						txt = "0";
						break;

					// A second point is refused. For example, with "3.1" in the box, pressing the
					// point leaves "3.1".
					case 11:
						if (!IsDots()) 
						{
							txt = ".";
						}
						break;

					case 13:
						this.plusMinus();
						break;

					case 14:
						txt = "pi()";
						break;

				}

				// The append is skipped only when the sender's Text is "-".
				if(((ImageButton)sender).Text != "-")
				{
					this.txtBoxRef.Text+=txt;
				}
				
			}
		}

		/// <summary>
		/// This returns true only when a target box exists and its text already contains '.'.
		/// </summary>
		private bool IsDots() 
		{
			if(this.txtBoxRef!= null)
			{
				if (this.txtBoxRef.Text.IndexOf('.')==-1) 
				{
					return false;
				}
				return true;
			}
			return false;
		}

		private void btnbs_Click(object sender, System.EventArgs e)
		{
			((ImageButton)sender).Focus();
			// With empty text there is nothing to remove, so the text is left unchanged.
			if(this.txtBoxRef!= null && this.txtBoxRef.Text.Length > 0)
			{
				this.txtBoxRef.Text = this.txtBoxRef.Text.Substring(0,this.txtBoxRef.Text.Length-1);
			}
		}
		
		/// <summary>
		/// The text must be non-empty, because Substring(0,1) needs one character. For example,
		/// "-12" becomes "12", since Replace strips every '-', and "12" becomes "-12".
		/// </summary>
		private void plusMinus()
		{

			if(this.txtBoxRef.Text.Substring(0,1)=="-")
			{
				this.txtBoxRef.Text = this.txtBoxRef.Text.Replace("-","");
			}
			else
			{
				if(this.txtBoxRef.Text.Substring(0,1)!="-")
				{
					this.txtBoxRef.Text = this.txtBoxRef.Text.Insert(0,"-");
				}
			}
		
		}

		#endregion 
	}
}
