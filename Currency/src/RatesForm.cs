/*
 * Shows a currency picker and, once a base is chosen, a list of rates against that base, all
 * inside one panel. Reload builds a sorted list of codes from storage and fills the picker grid.
 * Confirming a picker row clears the shared CurrencySet, sets that currency as base, and FillRates
 * then FillSets fill the rate grid. The two grids share one position and size and take turns being
 * visible, and ChangeBtn is enabled only while the rate grid is shown. arrValues and globalSet are
 * the state that each of these steps reads.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using Renvaren.Controls.SmartGrid;
using OpenNETCF.Windows.Forms;


namespace Currency
{
	public class RatesForm : System.Windows.Forms.Form
	{
		private Renvaren.Controls.SmartGrid.SmartGrid smartGrid2;
		private Renvaren.Controls.SmartGrid.SmartGrid smartGrid1;
		private System.Windows.Forms.Label label1;
		private ButtonEx BackBtn;
		private ButtonEx ChangeBtn;
		private System.Windows.Forms.Panel panel1;

		/// <summary>
		/// Holds the base and the currency items from the Clear and SetBaseItem calls in the
		/// selection handlers up to the CalculateSet call in FillSets.
		/// </summary>
		private CalneTo.CurrencySet globalSet = new CalneTo.CurrencySet();
		/// <summary>
		/// Sorted currency codes. Rows in both grids are numbered by their position in this list,
		/// so the numbering changes whenever Reload re-sorts it.
		/// </summary>
		private ArrayList arrValues = new ArrayList();

		public RatesForm(Renvaren.Controls.SmartGrid.SmartGrid sg1, Renvaren.Controls.SmartGrid.SmartGrid sg2, 
			ButtonEx chbtn, System.Windows.Forms.Label lb)
		{
			this.smartGrid1 = sg1;
			this.smartGrid2 = sg2;
			this.ChangeBtn = chbtn;
			this.ChangeBtn.Click+=new EventHandler(ChangeBtn_Click);
			this.label1 = lb;
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		/// <summary>
		/// Grids 1 and 2 share the header keys for columns 1 and 2, so both lists relabel together
		/// when the language changes.
		/// </summary>
		private void SetSystemNames()
		{
			this.BackBtn.Text = CalneTo.ResourseReader.GetExternalValue("53", "System", CalneTo.Config.language);
			this.ChangeBtn.Text = CalneTo.ResourseReader.GetExternalValue("57", "System", CalneTo.Config.language);
			this.label1.Text = CalneTo.ResourseReader.GetExternalValue("56", "System", CalneTo.Config.language);
			this.smartGrid1.Columns[1].HeaderText = CalneTo.ResourseReader.GetExternalValue("25", "System", CalneTo.Config.language);
			this.smartGrid1.Columns[2].HeaderText = CalneTo.ResourseReader.GetExternalValue("26", "System", CalneTo.Config.language);
			this.smartGrid2.Columns[1].HeaderText = CalneTo.ResourseReader.GetExternalValue("25", "System", CalneTo.Config.language);
			this.smartGrid2.Columns[2].HeaderText = CalneTo.ResourseReader.GetExternalValue("26", "System", CalneTo.Config.language);
			// Text here is the form's own caption, which is set from key "10" alongside the
			// control labels.
			Text = CalneTo.ResourseReader.GetExternalValue("10", "System", CalneTo.Config.language);
		}

		/// <summary>
		/// Adds to smartGrid1 one row per currency that has no row in smartGrid2 yet, matched by
		/// the code in column 1. Row data is {index, code, name}.
		/// </summary>
		private void ReloadItems()
		{
			
			bool itemPresent = false;
            for(int i=0;i<arrValues.Count;i++)
			{
                Row rowCurrency = new Row();
                rowCurrency.StringData = new string[3]{
                                                          i.ToString(), 
                                                          (string)arrValues[i], 
                                                          (string)CalneTo.Storage.namesHashTbl[(string)arrValues[i]]};
				for(int j=0;j<this.smartGrid2.Rows.Count;j++)
				{
					// A match stops the scan with itemPresent true. An empty smartGrid2 leaves
					// itemPresent false, so every currency is added.
					if(this.smartGrid2.Rows[j].StringData[1] != (string)arrValues[i])
					{
						itemPresent = false;
					}
					else
					{
						itemPresent = true;
						break;
					}

				}
				if(itemPresent == false)
				{
					this.smartGrid1.Rows.Add(rowCurrency);
				}
			}
		}

		/// <summary>
		/// Rebuilds the currency list from the first element of each stored entry. Sorting keeps
		/// the row numbers in alphabetical code order.
		/// </summary>
		public void Reload()
		{
			
			arrValues.Clear();
			for(int i=0;i<CalneTo.Storage.dataHashTbl.Count;i++)
			{
				object[] objVals = CalneTo.Storage.dataHashTbl[i];
				arrValues.Add((string)objVals[0]);
			}
			// ArrayList.Sort uses the default comparer, so the codes are ordered by the current
			// culture's string comparison.
			arrValues.Sort();
			// Rows are added before the headers are relabelled. Calling Reload again adds only
			// codes that are not yet matched in smartGrid2.
			ReloadItems();
			SetSystemNames();
		}

		#region SmartGrid settings
		/// <summary>
		/// Both grids sit at (0,49) with size 240x229, and smartGrid2 starts hidden, so only one
		/// grid shows at a time. smartGrid2's four columns take, in order, the number, the flagged
		/// code, the name and the rate that FillSets writes. smartGrid1's three columns match the
		/// three strings from ReloadItems.
		/// </summary>
		private void InitializeComponent()
		{
			this.smartGrid2 = new Renvaren.Controls.SmartGrid.SmartGrid();
			this.smartGrid1 = new Renvaren.Controls.SmartGrid.SmartGrid();
			this.label1 = new System.Windows.Forms.Label();
			this.BackBtn = new ButtonEx();
			this.ChangeBtn = new ButtonEx();
			this.panel1 = new System.Windows.Forms.Panel();
			this.smartGrid2.ActiveColumnIndex = -1;
			this.smartGrid2.ActiveRowIndex = -1;
			Renvaren.Controls.SmartGrid.Column column2 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Column column3 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Column column4 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Column column5 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Style style1 = new Renvaren.Controls.SmartGrid.Style();
			column2.Alignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			column2.HeaderText = "№";
			column2.Width = 20;
			column3.Alignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			column3.AlternatingStyle = "value";
			column3.CustomizeCells = true;
			column3.HeaderText = "Value";
			column3.ImageMember = "0";
			column3.SelectionStyle = "value";
			column3.Style = "value";
			column3.Width = 45;
			column4.Alignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			column4.HeaderText = "Name";
			column4.Width = 110;
            column5.Alignment = Renvaren.Controls.SmartGrid.Alignment.MiddleRight;
			column5.HeaderText = "Rate";
			column5.Width = 50;
			this.smartGrid2.Columns.Add(column2);
			this.smartGrid2.Columns.Add(column3);
			this.smartGrid2.Columns.Add(column4);
			this.smartGrid2.Columns.Add(column5);
			this.smartGrid2.FullRowSelect = true;
			this.smartGrid2.Location = new System.Drawing.Point(0, 49);
			this.smartGrid2.ScrollWidth = 15;
			this.smartGrid2.Size = new System.Drawing.Size(240, 229);
			style1.ImageAlignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			style1.ImagePosition = Renvaren.Controls.SmartGrid.ImagePosition.Near;
			style1.Name = "value";
			style1.TextAlignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			this.smartGrid2.Styles.Add(style1);
			this.smartGrid2.Text = "smartGrid2";
			this.smartGrid2.Visible = false;
			this.smartGrid2.CustomizeCell+=new CustomizeCellHandler(smartGrid2_CustomizeCell);
			this.smartGrid1.ActiveColumnIndex = -1;
			this.smartGrid1.ActiveRowIndex = -1;
			Renvaren.Controls.SmartGrid.Column column6 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Column column7 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Column column8 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Style style2 = new Renvaren.Controls.SmartGrid.Style();
			column6.Alignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			column6.HeaderText = "№";
			column6.Width = 26;
			column7.Alignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			column7.AlternatingStyle = "value";
			column7.CustomizeCells = true;
			column7.HeaderText = "Value";
			column7.ImageMember = "0";
			column7.SelectionStyle = "value";
			column7.Style = "value";
			column7.Width = 45;
			column8.Alignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			column8.HeaderText = "Name";
			column8.Width = 167;
			this.smartGrid1.Columns.Add(column6);
			this.smartGrid1.Columns.Add(column7);
			this.smartGrid1.Columns.Add(column8);
			this.smartGrid1.FullRowSelect = true;
			this.smartGrid1.Location = new System.Drawing.Point(0, 49);
			this.smartGrid1.ScrollWidth = 15;
			this.smartGrid1.Size = new System.Drawing.Size(240, 229);
			style2.ImageAlignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			style2.ImagePosition = Renvaren.Controls.SmartGrid.ImagePosition.Near;
			style2.Name = "value";
			style2.TextAlignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			this.smartGrid1.Styles.Add(style2);
			this.smartGrid1.Text = "smartGrid1";
			this.smartGrid1.SelectionChanged+=new EventHandler(smartGrid1_SelectionChanged);
			this.smartGrid1.CustomizeCell+=new CustomizeCellHandler(smartGrid1_CustomizeCell);
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.label1.Location = new System.Drawing.Point(0, 26);
			this.label1.Size = new System.Drawing.Size(240, 16);
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.BackBtn.ActiveBackColor = Color.Black;
            this.BackBtn.ActiveBorderColor = Color.Red;
            this.BackBtn.ActiveForeColor = Color.White;
			this.BackBtn.BackColor = Color.Black;
			this.BackBtn.BorderColor = Color.White;
			this.BackBtn.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.BackBtn.Size = new System.Drawing.Size(120, 20);
			this.BackBtn.Text = "Back";
			this.BackBtn.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.BackBtn.Click += new System.EventHandler(this.BackBtn_Click);
			this.ChangeBtn.ActiveBackColor = Color.Black;
			this.ChangeBtn.ActiveBorderColor = Color.Red;
			this.ChangeBtn.ActiveForeColor = Color.White;
			this.ChangeBtn.BackColor = Color.Black;
			this.ChangeBtn.BorderColor = Color.White;
			this.ChangeBtn.Enabled = false;
			this.ChangeBtn.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.ChangeBtn.Location = new System.Drawing.Point(120, 0);
			this.ChangeBtn.Size = new System.Drawing.Size(120, 20);
			this.ChangeBtn.Text = "Change Base";
			this.ChangeBtn.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.ChangeBtn.Click += new EventHandler(ChangeBtn_Click);
			this.panel1.Controls.Add(this.BackBtn);
			this.panel1.Controls.Add(this.ChangeBtn);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.smartGrid1);
			this.panel1.Controls.Add(this.smartGrid2);
			this.panel1.Size = new System.Drawing.Size(240, 296);
			this.BackColor = Color.DarkGray;
			this.ClientSize = new System.Drawing.Size(614, 444);
			this.ControlBox = false;
			this.Controls.Add(this.panel1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Load+=new EventHandler(RatesForm_Load);
		}
		#endregion

		private void RatesForm_Load(object sender, EventArgs e)
		{
			Config conf = new Config();
			conf.SetNormalButton(BackBtn);
			conf.SetNormalButton(ChangeBtn);
			// The buttons get their normal look before Reload fills the picker and sets the
			// localized texts.
			Reload();
		}

		/// <summary>
		/// Column 1 has CustomizeCells set. Its image comes from the row's code, and a null flag
		/// leaves the cell as it is.
		/// </summary>
		private void smartGrid1_CustomizeCell(object sender, CustomizeCellEventArgs e)
		{
			if(e.Cell.Row.StringData != null)
			{
				Image img = CalneTo.ResourseReader.GetFlag(e.Cell.Row.StringData[1]);
				if(img != null)
				{
					e.Cell.Image = img;
				}
			}
		}

		private void smartGrid2_CustomizeCell(object sender, CustomizeCellEventArgs e)
		{
			if(e.Cell.Row.StringData != null)
			{
				Image img = CalneTo.ResourseReader.GetFlag(e.Cell.Row.StringData[1]);
				if(img != null)
				{
					e.Cell.Image = img;
				}
			}
		}

		/// <summary>
		/// The caller must clear globalSet and set the base first. Otherwise items from an earlier
		/// base stay in the set.
		/// </summary>
		private void FillRates(string baseName)
		{
			this.smartGrid2.Rows.Clear();
			for(int i=0;i<this.arrValues.Count;i++)
			{
				CalneTo.CurrencyItem item = new CalneTo.CurrencyItem();
				item.Name = (string)this.arrValues[i];
				item.Val = (double)CalneTo.Storage.dataHashTbl[(string)this.arrValues[i]];
				this.globalSet.AddItem(item);
			}
			this.label1.Text = CalneTo.ResourseReader.GetExternalValue("58", "System", CalneTo.Config.language) 
				+ baseName + "(" + (string)CalneTo.Storage.namesHashTbl[baseName] + ")";
			FillSets(baseName);
		}
		

		/// <summary>
		/// list[i] is paired with arrValues[i] by index. This assumes CalculateSet returns one
		/// result per currency, in sorted order.
		/// </summary>
		private void FillSets(string baseName)
		{			
			// Each result only supplies fromName and toName as keys into storage. The rate shown
			// is computed below from the stored values, not read from the result.
			ArrayList list = this.globalSet.CalculateSet(1.0, 4, false);
			double val = 0; 
			for(int i=0;i<list.Count;i++)
			{
				Row rowCurrency = new Row();

				// The rate is the stored value of fromName divided by that of toName, rounded to 3
				// places. For example, 2.5 / 0.8 gives 3.125, and 1 / 3 gives 0.333.
				val = (double)CalneTo.Storage.dataHashTbl[((CalneTo.Config.strResult)list[i]).fromName] / 
					(double)CalneTo.Storage.dataHashTbl[((CalneTo.Config.strResult)list[i]).toName];
				val = Math.Round(val, 3);
				// The code and name come from arrValues[i], not from the result's names, so the
				// row text relies on the index pairing noted above.
				rowCurrency.StringData = new string[4]{
															i.ToString(), 
															(string)arrValues[i], 
															(string)CalneTo.Storage.namesHashTbl[(string)arrValues[i]],
															CalneTo.Utility.FillSTR(val.ToString(),"0",3)};
				// The base row is skipped, so its index is missing from the numbering in column 0.
				if((string)this.arrValues[i] != baseName)
				{
					this.smartGrid2.Rows.Add(rowCurrency);
				}
			}
		}

		private void smartGrid1_SelectionChanged(object sender, EventArgs e)
		{
			// ActiveRowIndex is -1 when nothing is selected. It may also point past the rows, so
			// both are checked before indexing.
			if(this.smartGrid1.ActiveRowIndex != -1 && this.smartGrid1.Rows.Count > this.smartGrid1.ActiveRowIndex)
			{
				// The prompt is the text for key "35", then the chosen code, then the text for key
				// "54", joined by spaces. Key "55" gives the caption, and Yes is the default
				// button.
				string str = CalneTo.ResourseReader.GetExternalValue("35", "System", CalneTo.Config.language) + " ";
				str += this.smartGrid1.Rows[this.smartGrid1.ActiveRowIndex].StringData[1];
				str += " " + CalneTo.ResourseReader.GetExternalValue("54", "System", CalneTo.Config.language);
				DialogResult res = MessageBox.Show(str, CalneTo.ResourseReader.GetExternalValue("55", "System", CalneTo.Config.language) , MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				// On Yes, the set is rebuilt around the chosen base and the view switches from the
				// picker to the rate list.
				if(res == DialogResult.Yes)
				{
					
					CalneTo.CurrencyItem item = new CalneTo.CurrencyItem();
					item.Name = this.smartGrid1.Rows[this.smartGrid1.ActiveRowIndex].StringData[1];
					item.Val = (double)CalneTo.Storage.dataHashTbl[item.Name];
					this.globalSet.Clear();
					this.globalSet.SetBaseItem(item);
					this.FillRates(item.Name);
					// Because the grids overlap exactly, hiding smartGrid1 and showing smartGrid2
					// swaps the whole view from picker to rate list.
					this.smartGrid1.Visible = false;
					this.smartGrid2.Visible = true;
					this.ChangeBtn.Enabled = true;
					// With base USD the header becomes "1 USD = ", so it names the base that the
					// rate column is computed against.
					this.smartGrid2.Columns[3].HeaderText = "1 " + item.Name + " = ";
				}
			}
		}

		private void BackBtn_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// With a rate row selected, that currency becomes the new base. With none selected, the
		/// picker list comes back.
		/// </summary>
		private void ChangeBtn_Click(object sender, EventArgs e)
		{
			if(this.smartGrid2.ActiveRowIndex != -1)
			{
				// The code in column 1 of the selected rate row becomes the base. The same clear,
				// set-base, fill order as in the picker handler keeps the set from holding items
				// of the old base.
				CalneTo.CurrencyItem item = new CalneTo.CurrencyItem();
				item.Name = this.smartGrid2.Rows[this.smartGrid2.ActiveRowIndex].StringData[1];
				item.Val = (double)CalneTo.Storage.dataHashTbl[item.Name];
				this.globalSet.Clear();
				this.globalSet.SetBaseItem(item);
				this.FillRates(item.Name);
				this.smartGrid2.Columns[3].HeaderText = "1 " + item.Name + " = ";
			}
			else			
			{
				// This restores the prompt from key "56", the same text SetSystemNames sets, and
				// replaces the base description that FillRates wrote.
				this.label1.Text = CalneTo.ResourseReader.GetExternalValue("56", "System", CalneTo.Config.language);
				this.smartGrid2.Visible = false;
				this.smartGrid1.Visible = true;
				// Disabling the button again matches its starting state from InitializeComponent,
				// so it stays unusable until a new base is confirmed in the picker.
				this.ChangeBtn.Enabled = false;
			}
		}
	}
}
