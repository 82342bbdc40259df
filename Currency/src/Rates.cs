/*
 * Drives a two-grid currency-rate screen over controls handed in by its caller. smartGrid1 lists
 * the currency codes from CalneTo.Storage.dataHashTbl. Confirming a selection there rebases
 * globalSet on that currency and fills smartGrid2 with the other currencies' rates against it.
 * ChangeBtn then either rebases on the row picked in smartGrid2 or, with nothing picked, returns
 * to the list. arrValues, the sorted code list, is shared by every fill step and is rebuilt by
 * Reload. A static flag limits event subscription to the first instance constructed.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using Renvaren.Controls.SmartGrid;
using OpenNETCF.Windows.Forms;

namespace Currency
{
	public class Rates
	{
		private Renvaren.Controls.SmartGrid.SmartGrid smartGrid2;
		private Renvaren.Controls.SmartGrid.SmartGrid smartGrid1;
		private System.Windows.Forms.Label label1;
		private ButtonEx ChangeBtn;
		private System.Windows.Forms.Panel panel;
		private System.Windows.Forms.Timer timer;

		/// <summary>
		/// Static, so it outlives each instance. The first SetSystemNames call sets it, and it
		/// gates both event subscription and the one-time label text.
		/// </summary>
		private static bool entered = false;

		private CalneTo.CurrencySet globalSet = new CalneTo.CurrencySet();
		/// <summary>
		/// Sorted currency codes. Column 0 numbering and FillSets' pairing with the calculated list
		/// both depend on this order.
		/// </summary>
		private ArrayList arrValues = new ArrayList();

		public Rates(Renvaren.Controls.SmartGrid.SmartGrid sg1, Renvaren.Controls.SmartGrid.SmartGrid sg2, 
			ButtonEx chbtn, System.Windows.Forms.Label lb, System.Windows.Forms.Panel pan, System.Windows.Forms.Timer intimer)
		{
			this.smartGrid1 = sg1;
			this.smartGrid2 = sg2;
			this.ChangeBtn = chbtn;
			this.timer = intimer;
			// Checked before SetSystemNames sets the flag, so only the first instance adds
			// handlers; later instances share the controls without subscribing.
			if(entered == false)
			{
				this.ChangeBtn.Click+=new EventHandler(this.ChangeBtn_Click);
				this.smartGrid1.SelectionChanged+=new EventHandler(this.smartGrid1_SelectionChanged);
				this.smartGrid1.CustomizeCell+=new CustomizeCellHandler(this.smartGrid1_CustomizeCell);
				this.smartGrid2.CustomizeCell+=new CustomizeCellHandler(this.smartGrid2_CustomizeCell);
			}
			this.label1 = lb;
			this.panel = pan;
			this.SetSystemNames();
			// Reload calls SetSystemNames a second time. By then entered is true, so label1 keeps
			// its first text.
			this.Reload();
			this.panel.Visible = true;
		}

		/// <summary>
		/// Sets localized texts for the button and the code and name headers of both grids. label1
		/// is set only on the first call in the process.
		/// </summary>
		private void SetSystemNames()
		{
			this.ChangeBtn.Text = CalneTo.ResourseReader.GetExternalValue("57", "System", CalneTo.Config.language);
			if(entered == false)
			{
				this.label1.Text = CalneTo.ResourseReader.GetExternalValue("56", "System", CalneTo.Config.language);
				entered = true;
			}
			this.smartGrid1.Columns[1].HeaderText = CalneTo.ResourseReader.GetExternalValue("25", "System", CalneTo.Config.language);
			this.smartGrid1.Columns[2].HeaderText = CalneTo.ResourseReader.GetExternalValue("26", "System", CalneTo.Config.language);
			this.smartGrid2.Columns[1].HeaderText = CalneTo.ResourseReader.GetExternalValue("25", "System", CalneTo.Config.language);
			this.smartGrid2.Columns[2].HeaderText = CalneTo.ResourseReader.GetExternalValue("26", "System", CalneTo.Config.language);
		}

		/// <summary>
		/// Adds to smartGrid1 each sorted currency that has no row in smartGrid1 yet, matched by the
		/// code in column 1.
		/// </summary>
		private void ReloadItems()
		{
			bool itemPresent = false;
            for(int i=0;i<this.arrValues.Count;i++)
			{
                // The candidate row is built before the duplicate check and dropped if its code is
                // already listed. Column 0 holds the code's position in the sorted list.
                Row rowCurrency = new Row();
				rowCurrency.StringData = new string[3]{
														  i.ToString(), 
														  (string)this.arrValues[i], 
														  (string)CalneTo.Storage.namesHashTbl[(string)this.arrValues[i]]};
				// Linear scan of column 1 that breaks on the first match. For the first code on an
				// empty grid the scan is skipped and the row is added.
				for(int j=0;j<this.smartGrid1.Rows.Count;j++)
				{
					if(this.smartGrid1.Rows[j].StringData[1] != (string)this.arrValues[i])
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

		public void Reload()
		{
			// Rebuilds the code list from the first element of each entry, read by position.
			// Existing grid rows are kept, and only new codes are appended.
			arrValues.Clear();
			for(int i=0;i<CalneTo.Storage.dataHashTbl.Count;i++)
			{
				object[] objVals = CalneTo.Storage.dataHashTbl[i];
				arrValues.Add((string)objVals[0]);
			}
			arrValues.Sort();
			ReloadItems();
			SetSystemNames();
		}
		
		/// <summary>
		/// Shows the flag for the code in column 1. If GetFlag returns null, the cell is left
		/// unchanged.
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
		/// Callers must clear globalSet and set its base item first. This adds every currency with
		/// its stored value, sets the heading to the code and its name, and rebuilds smartGrid2.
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
		

		private void FillSets(string baseName)
		{			
			ArrayList list = this.globalSet.CalculateSet(1.0, 4, false);
			double val = 0; 
			for(int i=0;i<list.Count;i++)
			{
				Row rowCurrency = new Row();

				// The rate is the stored value of fromName divided by that of toName, rounded to
				// three decimals. For example, stored values 1.0 and 3.0 give 0.3333…, which
				// becomes 0.333.
				val = (double)CalneTo.Storage.dataHashTbl[((CalneTo.Config.strResult)list[i]).fromName] / 
					(double)CalneTo.Storage.dataHashTbl[((CalneTo.Config.strResult)list[i]).toName];
				val = Math.Round(val, 3);
				// Code and name come from arrValues[i], but the rate comes from list[i], so the
				// two must share one order.
				rowCurrency.StringData = new string[4]{
														  i.ToString(), 
														  (string)this.arrValues[i], 
														  (string)CalneTo.Storage.namesHashTbl[(string)this.arrValues[i]],
														  CalneTo.Utility.FillSTR(val.ToString(),"0",3)};
				// The base currency still uses up an index but gets no row, so column 0 numbering
				// skips it.
				if((string)this.arrValues[i] != baseName)
				{
					this.smartGrid2.Rows.Add(rowCurrency);
				}
			}
		}

		private void smartGrid1_SelectionChanged(object sender, EventArgs e)
		{
			
			// Guards against no selection and against an index past the last row.
			if(this.smartGrid1.ActiveRowIndex != -1 && this.smartGrid1.Rows.Count > this.smartGrid1.ActiveRowIndex)
			{
				string str = CalneTo.ResourseReader.GetExternalValue("35", "System", CalneTo.Config.language) + " ";
				str += this.smartGrid1.Rows[this.smartGrid1.ActiveRowIndex].StringData[1];
				str += " " + CalneTo.ResourseReader.GetExternalValue("54", "System", CalneTo.Config.language);
				DialogResult res = MessageBox.Show(str, CalneTo.ResourseReader.GetExternalValue("55", "System", CalneTo.Config.language) , MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				if(res == DialogResult.Yes)
				{
					// Stops the timer while rates are shown; ChangeBtn_Click turns it back on when
					// returning to the list.
					this.timer.Enabled = false;
					this.label1.Visible = true;
					CalneTo.CurrencyItem item = new CalneTo.CurrencyItem();
					item.Name = this.smartGrid1.Rows[this.smartGrid1.ActiveRowIndex].StringData[1];
					item.Val = (double)CalneTo.Storage.dataHashTbl[item.Name];
					this.globalSet.Clear();
					this.globalSet.SetBaseItem(item);
					this.FillRates(item.Name);
					this.smartGrid1.Visible = false;
					this.smartGrid2.Visible = true;
					this.ChangeBtn.Visible = true;
					this.smartGrid2.Columns[3].HeaderText = "1 " + item.Name + " = ";
				}
			}
		}

		private void ChangeBtn_Click(object sender, EventArgs e)
		{
			// With a rates row selected, the view rebases on that currency and smartGrid2 stays
			// shown. With no selection, the button acts as Back.
			if(this.smartGrid2.ActiveRowIndex != -1)
			{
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
				// Restores the list view and resets label1 to the text SetSystemNames first gave
				// it.
				this.timer.Enabled = true;
				this.label1.Text = CalneTo.ResourseReader.GetExternalValue("56", "System", CalneTo.Config.language);
				this.smartGrid2.Visible = false;
				this.smartGrid1.Visible = true;
				this.ChangeBtn.Visible = false;
			}
		}
	}
}
