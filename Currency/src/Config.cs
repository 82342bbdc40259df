/*
 * Holds two colour schemes for ButtonEx controls, "select" and "normal", which the constructor
 * fixes; SetSelectButton and SetNormalButton copy a scheme onto a button. A new Config starts with
 * the same colours each time.
 */
using System.Drawing;
using OpenNETCF.Windows.Forms;

namespace Currency
{
	public class Config
	{
		public Color selectBtnActiveBackColor;
		public Color selectBtnActiveBorderColor;
		public Color selectBtnActiveForeColor;
		public Color selectBtnBackColor;
		public Color selectBtnBorderColor;
		public Color selectBtnForeColor;

		public Color normalBtnActiveBackColor;
		public Color normalBtnActiveBorderColor;
		public Color normalBtnActiveForeColor;
		public Color normalBtnBackColor;
		public Color normalBtnBorderColor;
		public Color normalBtnForeColor;

		/// <summary>
		/// The language that every screen shows; it is kept in CalneTo.Config.
		/// </summary>
		public static string language
		{
			get { return CalneTo.Config.language; }
			set { CalneTo.Config.language = value; }
		}

		/// <summary>
		/// Disabled text is black here, against gray for normal buttons.
		/// </summary>
		public void SetSelectButton(ButtonEx btn){
				btn.ActiveBackColor =	selectBtnActiveBackColor;
				btn.ActiveBorderColor = selectBtnActiveBorderColor;
				btn.ActiveForeColor = selectBtnActiveForeColor;
				btn.BackColor = selectBtnBackColor;
				btn.BorderColor = selectBtnBorderColor;
				btn.ForeColor = selectBtnForeColor;
				btn.DisabledForeColor = Color.Black;
		}

		/// <summary>
		/// Used on ordinary action buttons; disabled text is drawn gray.
		/// </summary>
		public void SetNormalButton(ButtonEx btn){
			btn.ActiveBackColor =	normalBtnActiveBackColor;
			btn.ActiveBorderColor = normalBtnActiveBorderColor;
			btn.ActiveForeColor = normalBtnActiveForeColor;
			btn.BackColor = normalBtnBackColor;
			btn.BorderColor = normalBtnBorderColor;
			btn.ForeColor = normalBtnForeColor;
			btn.DisabledForeColor = Color.Gray;
		}


		public Config(){
			selectBtnActiveBackColor = Color.DarkSlateGray;
			selectBtnActiveBorderColor = Color.White;
			selectBtnActiveForeColor = Color.White;
			selectBtnBackColor = Color.Red;
			selectBtnBorderColor = Color.White;
			selectBtnForeColor = Color.White;

			normalBtnActiveBackColor = Color.Gray;
			normalBtnActiveBorderColor = Color.White;
			normalBtnActiveForeColor = Color.White;
			normalBtnBackColor = Color.Black;
			normalBtnBorderColor = Color.White;
			normalBtnForeColor = Color.White;
		}
	}
}
