// Stand-in for OpenNETCF.Windows.Forms.ButtonEx and OpenNETCF.Drawing.ContentAlignment of the
// OpenNETCF Smart Device Framework, written from the program's calls: a flat button that paints
// itself in its normal, pressed and disabled colours.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OpenNETCF.Drawing
{
	public enum ContentAlignment
	{
		MiddleCenter
	}
}

namespace OpenNETCF.Windows.Forms
{
	public class ButtonEx : Control
	{
		private bool pressed = false;

		private Color borderColor = SystemColors.ControlText;
		private Color activeBackColor = SystemColors.ControlDark;
		private Color activeBorderColor = SystemColors.ControlText;
		private Color activeForeColor = SystemColors.ControlText;
		private Color disabledForeColor = SystemColors.GrayText;
		private Color disabledBackColor = SystemColors.Control;

		// Each colour repaints the button when it changes, as the screens restyle shown buttons.
		public Color BorderColor { get { return borderColor; } set { borderColor = value; Invalidate(); } }
		public Color ActiveBackColor { get { return activeBackColor; } set { activeBackColor = value; Invalidate(); } }
		public Color ActiveBorderColor { get { return activeBorderColor; } set { activeBorderColor = value; Invalidate(); } }
		public Color ActiveForeColor { get { return activeForeColor; } set { activeForeColor = value; Invalidate(); } }
		public Color DisabledForeColor { get { return disabledForeColor; } set { disabledForeColor = value; Invalidate(); } }
		public Color DisabledBackColor { get { return disabledBackColor; } set { disabledBackColor = value; Invalidate(); } }
		public OpenNETCF.Drawing.ContentAlignment TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;

		public ButtonEx()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
		}

		// A button that sets no size gets one that holds a short text at the height of the others.
		protected override Size DefaultSize
		{
			get { return new Size(72, 20); }
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			pressed = true;
			Invalidate();
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			pressed = false;
			Invalidate();
			base.OnMouseUp(e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			Invalidate();
			base.OnTextChanged(e);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			Invalidate();
			base.OnEnabledChanged(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Color back = !Enabled ? DisabledBackColor : pressed ? ActiveBackColor : BackColor;
			Color fore = !Enabled ? DisabledForeColor : pressed ? ActiveForeColor : ForeColor;
			Color border = pressed ? ActiveBorderColor : BorderColor;
			using (SolidBrush b = new SolidBrush(back))
				e.Graphics.FillRectangle(b, ClientRectangle);
			using (Pen p = new Pen(border))
				e.Graphics.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			using (SolidBrush b = new SolidBrush(fore))
				e.Graphics.DrawString(Text, Font, b, ClientRectangle, format);
		}
	}
}
