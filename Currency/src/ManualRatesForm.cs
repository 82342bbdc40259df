/*
 * Lets the user view and hand-edit exchange rates quoted against USD on a small-screen form. On
 * load, the form makes sure manual.bin exists, seeding it from rates.txt, then copies the currency
 * codes from the shared manualdataHashTbl into arrValues, sorts them and builds one grid row per
 * code. Selecting a row enables the keypad, shows the pair in textBox1 and the current rate in
 * textBox2. Keypad presses and typing both pass through the TextChanged filter. Save parses
 * textBox2, stores the rate in the shared table in place and rewrites manual.bin, while Load
 * refills that table from rates.txt.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.IO;
using Renvaren.Controls.SmartGrid;
using System.Globalization;
using OpenNETCF.Windows.Forms;
using OpenNETCF.Drawing;

namespace Currency
{
	/// <summary>
	/// Screen for editing rates against USD by hand; rows show the code, flag and name, and the
	/// keypad edits the selected rate.
	/// </summary>
	public class ManualRatesForm : System.Windows.Forms.Form
	{
        private Renvaren.Controls.SmartGrid.SmartGrid smartGrid1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Panel panel2;
        private OpenNETCF.Windows.Forms.ButtonEx bBack;
        private OpenNETCF.Windows.Forms.ButtonEx bDot;
        private OpenNETCF.Windows.Forms.ButtonEx b0;
        private OpenNETCF.Windows.Forms.ButtonEx b9;
        private OpenNETCF.Windows.Forms.ButtonEx b8;
        private OpenNETCF.Windows.Forms.ButtonEx b7;
        private OpenNETCF.Windows.Forms.ButtonEx b6;
        private OpenNETCF.Windows.Forms.ButtonEx b5;
        private OpenNETCF.Windows.Forms.ButtonEx b4;
        private OpenNETCF.Windows.Forms.ButtonEx b3;
        private OpenNETCF.Windows.Forms.ButtonEx b2;
        private OpenNETCF.Windows.Forms.ButtonEx b1;
        private OpenNETCF.Windows.Forms.ButtonEx SaveBtn;
        private OpenNETCF.Windows.Forms.ButtonEx LoadBtn;

        /// <summary>
        /// Sorted currency codes, filled only in ManualRatesForm_Load; ReloadItems appends one row
        /// per entry in index order, so a row's number is its position in this list.
        /// </summary>
        ArrayList arrValues = new ArrayList();

		public ManualRatesForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // Applies the shared look to the digit keys, the dot key and the load/save buttons;
            // the back key gets the select style.
            Config _conf = new Config();
            _conf.SetNormalButton(b1);
            _conf.SetNormalButton(b2);
            _conf.SetNormalButton(b3);
            _conf.SetNormalButton(b4);
            _conf.SetNormalButton(b5);
            _conf.SetNormalButton(b6);
            _conf.SetNormalButton(b7);
            _conf.SetNormalButton(b8);
            _conf.SetNormalButton(b9);
            _conf.SetNormalButton(b0);
            _conf.SetNormalButton(bDot);
            _conf.SetSelectButton(bBack);
            
            _conf.SetNormalButton(SaveBtn);
            _conf.SetNormalButton(LoadBtn);
		}

        private void SetSystemNames()
        {
            // Title and captions come from the external resources for the current language and
            // replace the designer defaults.
            this.Text = CalneTo.ResourseReader.GetExternalValue("45", "System", CalneTo.Config.language);
            LoadBtn.Text = CalneTo.ResourseReader.GetExternalValue("34", "System", CalneTo.Config.language);
            SaveBtn.Text = CalneTo.ResourseReader.GetExternalValue("35", "System", CalneTo.Config.language);
            // Columns are zero-based, so indexes 1 and 2 are the Value and Name columns built in
            // InitializeComponent; the No column keeps its designer header.
            smartGrid1.Columns[1].HeaderText = CalneTo.ResourseReader.GetExternalValue("25", "System", CalneTo.Config.language);
            smartGrid1.Columns[2].HeaderText = CalneTo.ResourseReader.GetExternalValue("26", "System", CalneTo.Config.language);
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}


		/// <summary>
		/// Builds the three-column grid, the two text boxes, the keypad panel and the load and save
		/// buttons. The keypad panel and Save start disabled, and only SelectionChanged turns them
		/// on. All twelve keypad keys share digitBtns_Click, which tells them apart by their Text.
		/// </summary>
		private void InitializeComponent()
		{
            this.smartGrid1 = new Renvaren.Controls.SmartGrid.SmartGrid();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.bBack = new OpenNETCF.Windows.Forms.ButtonEx();
            this.bDot = new OpenNETCF.Windows.Forms.ButtonEx();
            this.b0 = new OpenNETCF.Windows.Forms.ButtonEx();
            this.b9 = new OpenNETCF.Windows.Forms.ButtonEx();
            this.b8 = new OpenNETCF.Windows.Forms.ButtonEx();
            this.b7 = new OpenNETCF.Windows.Forms.ButtonEx();
            this.b6 = new OpenNETCF.Windows.Forms.ButtonEx();
            this.b5 = new OpenNETCF.Windows.Forms.ButtonEx();
            this.b4 = new OpenNETCF.Windows.Forms.ButtonEx();
            this.b3 = new OpenNETCF.Windows.Forms.ButtonEx();
            this.b2 = new OpenNETCF.Windows.Forms.ButtonEx();
            this.b1 = new OpenNETCF.Windows.Forms.ButtonEx();
            this.SaveBtn = new OpenNETCF.Windows.Forms.ButtonEx();
            this.LoadBtn = new OpenNETCF.Windows.Forms.ButtonEx();
            this.smartGrid1.ActiveColumnIndex = -1;
            this.smartGrid1.ActiveRowIndex = -1;
            Renvaren.Controls.SmartGrid.Column column1 = new Renvaren.Controls.SmartGrid.Column();
            Renvaren.Controls.SmartGrid.Column column2 = new Renvaren.Controls.SmartGrid.Column();
            Renvaren.Controls.SmartGrid.Column column3 = new Renvaren.Controls.SmartGrid.Column();
            Renvaren.Controls.SmartGrid.Style style1 = new Renvaren.Controls.SmartGrid.Style();
            // 
            // smartGrid1
            // 
            column1.Alignment = Renvaren.Controls.SmartGrid.Alignment.MiddleRight;
            column1.HeaderText = "No";
            column1.Width = 26;
            column2.Alignment = Renvaren.Controls.SmartGrid.Alignment.MiddleRight;
            column2.AlternatingStyle = "value";
            column2.CustomizeCells = true;
            column2.HeaderText = "Value";
            column2.ImageMember = "0";
            column2.SelectionStyle = "value";
            column2.Style = "value";
            column2.Width = 45;
            column3.Alignment = Renvaren.Controls.SmartGrid.Alignment.MiddleRight;
            column3.HeaderText = "Name";
            column3.Width = 160;
            this.smartGrid1.Columns.Add(column1);
            this.smartGrid1.Columns.Add(column2);
            this.smartGrid1.Columns.Add(column3);
            this.smartGrid1.FullRowSelect = true;
            this.smartGrid1.Size = new System.Drawing.Size(240, 208);
            style1.ImageAlignment = Renvaren.Controls.SmartGrid.Alignment.MiddleRight;
            style1.ImagePosition = Renvaren.Controls.SmartGrid.ImagePosition.Left;
            style1.Name = "value";
            style1.TextAlignment = Renvaren.Controls.SmartGrid.Alignment.MiddleRight;
            this.smartGrid1.Styles.Add(style1);
            this.smartGrid1.Text = "smartGrid1";
            this.smartGrid1.SelectionChanged += new System.EventHandler(this.smartGrid1_SelectionChanged);
            this.smartGrid1.CustomizeCell += new Renvaren.Controls.SmartGrid.CustomizeCellHandler(this.smartGrid1_CustomizeCell);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(8, 240);
            this.textBox1.Size = new System.Drawing.Size(64, 20);
            this.textBox1.Text = "";
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(72, 240);
            this.textBox2.Size = new System.Drawing.Size(72, 20);
            this.textBox2.Text = "";
            this.textBox2.TextChanged += new System.EventHandler(this.textBox2_TextChanged);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.DarkGray;
            this.panel2.Controls.Add(this.bBack);
            this.panel2.Controls.Add(this.bDot);
            this.panel2.Controls.Add(this.b0);
            this.panel2.Controls.Add(this.b9);
            this.panel2.Controls.Add(this.b8);
            this.panel2.Controls.Add(this.b7);
            this.panel2.Controls.Add(this.b6);
            this.panel2.Controls.Add(this.b5);
            this.panel2.Controls.Add(this.b4);
            this.panel2.Controls.Add(this.b3);
            this.panel2.Controls.Add(this.b2);
            this.panel2.Controls.Add(this.b1);
            this.panel2.Enabled = false;
            this.panel2.Location = new System.Drawing.Point(152, 210);
            this.panel2.Size = new System.Drawing.Size(86, 80);
            // 
            // bBack
            // 
            this.bBack.ActiveBackColor = System.Drawing.Color.Black;
            this.bBack.ActiveBorderColor = System.Drawing.Color.Red;
            this.bBack.ActiveForeColor = System.Drawing.Color.White;
            this.bBack.BackColor = System.Drawing.Color.Red;
            this.bBack.BorderColor = System.Drawing.Color.White;
            this.bBack.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.bBack.Location = new System.Drawing.Point(56, 60);
            this.bBack.Size = new System.Drawing.Size(26, 18);
            this.bBack.Text = "<-";
            this.bBack.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
            this.bBack.Click += new System.EventHandler(this.digitBtns_Click);
            // 
            // bDot
            // 
            this.bDot.ActiveBackColor = System.Drawing.Color.Black;
            this.bDot.ActiveBorderColor = System.Drawing.Color.Red;
            this.bDot.ActiveForeColor = System.Drawing.Color.White;
            this.bDot.BackColor = System.Drawing.Color.Black;
            this.bDot.BorderColor = System.Drawing.Color.White;
            this.bDot.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.bDot.Location = new System.Drawing.Point(2, 60);
            this.bDot.Size = new System.Drawing.Size(26, 18);
            this.bDot.Text = ".";
            this.bDot.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
            this.bDot.Click += new System.EventHandler(this.digitBtns_Click);
            // 
            // b0
            // 
            this.b0.ActiveBackColor = System.Drawing.Color.Black;
            this.b0.ActiveBorderColor = System.Drawing.Color.Red;
            this.b0.ActiveForeColor = System.Drawing.Color.White;
            this.b0.BackColor = System.Drawing.Color.Black;
            this.b0.BorderColor = System.Drawing.Color.White;
            this.b0.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.b0.Location = new System.Drawing.Point(29, 60);
            this.b0.Size = new System.Drawing.Size(26, 18);
            this.b0.Text = "0";
            this.b0.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
            this.b0.Click += new System.EventHandler(this.digitBtns_Click);
            // 
            // b9
            // 
            this.b9.ActiveBackColor = System.Drawing.Color.Black;
            this.b9.ActiveBorderColor = System.Drawing.Color.Red;
            this.b9.ActiveForeColor = System.Drawing.Color.White;
            this.b9.BackColor = System.Drawing.Color.Black;
            this.b9.BorderColor = System.Drawing.Color.White;
            this.b9.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.b9.Location = new System.Drawing.Point(56, 40);
            this.b9.Size = new System.Drawing.Size(26, 18);
            this.b9.Text = "9";
            this.b9.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
            this.b9.Click += new System.EventHandler(this.digitBtns_Click);
            // 
            // b8
            // 
            this.b8.ActiveBackColor = System.Drawing.Color.Black;
            this.b8.ActiveBorderColor = System.Drawing.Color.Red;
            this.b8.ActiveForeColor = System.Drawing.Color.White;
            this.b8.BackColor = System.Drawing.Color.Black;
            this.b8.BorderColor = System.Drawing.Color.White;
            this.b8.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.b8.Location = new System.Drawing.Point(29, 40);
            this.b8.Size = new System.Drawing.Size(26, 18);
            this.b8.Text = "8";
            this.b8.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
            this.b8.Click += new System.EventHandler(this.digitBtns_Click);
            // 
            // b7
            // 
            this.b7.ActiveBackColor = System.Drawing.Color.Black;
            this.b7.ActiveBorderColor = System.Drawing.Color.Red;
            this.b7.ActiveForeColor = System.Drawing.Color.White;
            this.b7.BackColor = System.Drawing.Color.Black;
            this.b7.BorderColor = System.Drawing.Color.White;
            this.b7.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.b7.Location = new System.Drawing.Point(2, 40);
            this.b7.Size = new System.Drawing.Size(26, 18);
            this.b7.Text = "7";
            this.b7.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
            this.b7.Click += new System.EventHandler(this.digitBtns_Click);
            // 
            // b6
            // 
            this.b6.ActiveBackColor = System.Drawing.Color.Black;
            this.b6.ActiveBorderColor = System.Drawing.Color.Red;
            this.b6.ActiveForeColor = System.Drawing.Color.White;
            this.b6.BackColor = System.Drawing.Color.Black;
            this.b6.BorderColor = System.Drawing.Color.White;
            this.b6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.b6.Location = new System.Drawing.Point(56, 20);
            this.b6.Size = new System.Drawing.Size(26, 18);
            this.b6.Text = "6";
            this.b6.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
            this.b6.Click += new System.EventHandler(this.digitBtns_Click);
            // 
            // b5
            // 
            this.b5.ActiveBackColor = System.Drawing.Color.Black;
            this.b5.ActiveBorderColor = System.Drawing.Color.Red;
            this.b5.ActiveForeColor = System.Drawing.Color.White;
            this.b5.BackColor = System.Drawing.Color.Black;
            this.b5.BorderColor = System.Drawing.Color.White;
            this.b5.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.b5.Location = new System.Drawing.Point(29, 20);
            this.b5.Size = new System.Drawing.Size(26, 18);
            this.b5.Text = "5";
            this.b5.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
            this.b5.Click += new System.EventHandler(this.digitBtns_Click);
            // 
            // b4
            // 
            this.b4.ActiveBackColor = System.Drawing.Color.Black;
            this.b4.ActiveBorderColor = System.Drawing.Color.Red;
            this.b4.ActiveForeColor = System.Drawing.Color.White;
            this.b4.BackColor = System.Drawing.Color.Black;
            this.b4.BorderColor = System.Drawing.Color.White;
            this.b4.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.b4.Location = new System.Drawing.Point(2, 20);
            this.b4.Size = new System.Drawing.Size(26, 18);
            this.b4.Text = "4";
            this.b4.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
            this.b4.Click += new System.EventHandler(this.digitBtns_Click);
            // 
            // b3
            // 
            this.b3.ActiveBackColor = System.Drawing.Color.Black;
            this.b3.ActiveBorderColor = System.Drawing.Color.Red;
            this.b3.ActiveForeColor = System.Drawing.Color.White;
            this.b3.BackColor = System.Drawing.Color.Black;
            this.b3.BorderColor = System.Drawing.Color.White;
            this.b3.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.b3.Location = new System.Drawing.Point(56, 0);
            this.b3.Size = new System.Drawing.Size(26, 18);
            this.b3.Text = "3";
            this.b3.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
            this.b3.Click += new System.EventHandler(this.digitBtns_Click);
            // 
            // b2
            // 
            this.b2.ActiveBackColor = System.Drawing.Color.Black;
            this.b2.ActiveBorderColor = System.Drawing.Color.Red;
            this.b2.ActiveForeColor = System.Drawing.Color.White;
            this.b2.BackColor = System.Drawing.Color.Black;
            this.b2.BorderColor = System.Drawing.Color.White;
            this.b2.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.b2.Location = new System.Drawing.Point(29, 0);
            this.b2.Size = new System.Drawing.Size(26, 18);
            this.b2.Text = "2";
            this.b2.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
            this.b2.Click += new System.EventHandler(this.digitBtns_Click);
            // 
            // b1
            // 
            this.b1.ActiveBackColor = System.Drawing.Color.Black;
            this.b1.ActiveBorderColor = System.Drawing.Color.Red;
            this.b1.ActiveForeColor = System.Drawing.Color.White;
            this.b1.BackColor = System.Drawing.Color.Black;
            this.b1.BorderColor = System.Drawing.Color.White;
            this.b1.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.b1.Location = new System.Drawing.Point(2, 0);
            this.b1.Size = new System.Drawing.Size(26, 18);
            this.b1.Text = "1";
            this.b1.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
            this.b1.Click += new System.EventHandler(this.digitBtns_Click);
            // 
            // SaveBtn
            // 
            this.SaveBtn.ActiveBackColor = System.Drawing.Color.Black;
            this.SaveBtn.ActiveBorderColor = System.Drawing.Color.Red;
            this.SaveBtn.ActiveForeColor = System.Drawing.Color.White;
            this.SaveBtn.BackColor = System.Drawing.Color.Black;
            this.SaveBtn.BorderColor = System.Drawing.Color.White;
            this.SaveBtn.Enabled = false;
            this.SaveBtn.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.SaveBtn.Location = new System.Drawing.Point(8, 268);
            this.SaveBtn.Size = new System.Drawing.Size(136, 20);
            this.SaveBtn.Text = "Set";
            this.SaveBtn.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
            this.SaveBtn.Click += new System.EventHandler(this.SaveBtn_Click);
            // 
            // LoadBtn
            // 
            this.LoadBtn.ActiveBackColor = System.Drawing.Color.Black;
            this.LoadBtn.ActiveBorderColor = System.Drawing.Color.Red;
            this.LoadBtn.ActiveForeColor = System.Drawing.Color.White;
            this.LoadBtn.BackColor = System.Drawing.Color.Black;
            this.LoadBtn.BorderColor = System.Drawing.Color.White;
            this.LoadBtn.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.LoadBtn.Location = new System.Drawing.Point(8, 210);
            this.LoadBtn.Size = new System.Drawing.Size(136, 20);
            this.LoadBtn.Text = "Load";
            this.LoadBtn.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
            this.LoadBtn.Click += new System.EventHandler(this.LoadBtn_Click);
            // 
            // ManualRatesForm
            // 
            this.BackColor = System.Drawing.Color.DarkGray;
            this.ClientSize = new System.Drawing.Size(240, 293);
            this.Controls.Add(this.LoadBtn);
            this.Controls.Add(this.SaveBtn);
            this.Controls.Add(this.panel2);
            
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.smartGrid1);
            
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Load += new System.EventHandler(this.ManualRatesForm_Load);
        }

        private void ReloadItems()
        {
            // Rows are appended without clearing the grid, so calling this twice lists each
            // currency twice.
            for (int i = 0; i < this.arrValues.Count; i++)
            {
                Row r1 = new Row();
                // Column 1 holds the currency code; CustomizeCell and the selection handlers read
                // StringData[1] as that code.
                r1.StringData = new string[] { i.ToString(), (string)arrValues[i], (string)CalneTo.Storage.namesHashTbl[(string)arrValues[i]] };
                smartGrid1.Rows.Add(r1);
            }
        }

        private void ManualRatesForm_Load(object sender, System.EventArgs e)
        {
            this.SetSystemNames();
            // On first run manual.bin is seeded from rates.txt, so there is always a file to save
            // over.
            if (!File.Exists(CalneTo.Config.localDataDir + "\\manual.bin"))
            {
                CalneTo.RuntimeStorage _rs = new CalneTo.RuntimeStorage();
                // Reload fills the shared table from rates.txt and SaveHash writes it out; this
                // runs before arrValues is built, so the grid lists whatever the table holds after
                // seeding.
                _rs.Reload(CalneTo.Config.localDataDir + "\\rates.txt",CalneTo.Storage.manualdataHashTbl);
                _rs.SaveHash(CalneTo.Config.localDataDir + "\\manual.bin", CalneTo.Storage.manualdataHashTbl);
            }

            this.arrValues.Clear();
            for (int i = 0; i < CalneTo.Storage.manualdataHashTbl.Count; i++)
            {
                // Element 0 of each positional entry is taken as the currency code; the string
                // cast throws if it holds anything else.
                object[] tmp = CalneTo.Storage.manualdataHashTbl[i];
                this.arrValues.Add((string)tmp[0]);
            }
            // Codes are sorted before the rows are built, so the row number follows alphabetical
            // order, not table order.
            arrValues.Sort();
            this.ReloadItems();
        }

        private void smartGrid1_CustomizeCell(object sender, CustomizeCellEventArgs e)
        {
            // Rows without data, such as a header, get no flag. When no flag is found, the cell
            // keeps its text only.
            if (e.Cell.Row.StringData != null)
            {
                // Only the Value column has CustomizeCells set, so the flag is drawn in that
                // column beside the code, on the left as the "value" style places it.
                System.Drawing.Image _temp = CalneTo.ResourseReader.GetFlag(e.Cell.Row.StringData[1]);
                if (_temp != null)
                {
                    e.Cell.Image = _temp;
                }
            }
        }

        private void smartGrid1_SelectionChanged(object sender, System.EventArgs e)
        {
            // ActiveRowIndex is -1 when nothing is selected, the value set in InitializeComponent;
            // the else branch then clears both boxes and locks the keypad and Save.
            if (this.smartGrid1.ActiveRowIndex != -1)
            {
                panel2.Enabled = true;

                // Save is enabled here and switched off again in the USD branch, so its final
                // state depends only on which code is selected.
                SaveBtn.Enabled = true;
                // USD is the base of every pair, so its rate is not edited and Save stays
                // disabled.
                if (smartGrid1.Rows[smartGrid1.ActiveRowIndex].StringData[1] != "USD")
                {
                    // For example, selecting the EUR row shows "USD/EUR".
                    textBox1.Text = "USD/" + smartGrid1.Rows[smartGrid1.ActiveRowIndex].StringData[1];
                    // The cast requires the table to hold a double under the currency code; a
                    // missing code gives null and the cast throws. It is written with '.', as Save
                    // parses it.
                    textBox2.Text = ((double)CalneTo.Storage.manualdataHashTbl[smartGrid1.Rows[smartGrid1.ActiveRowIndex].StringData[1]]).ToString(CultureInfo.InvariantCulture);
                    SaveBtn.Enabled = true;
                }
                else
                {
                    SaveBtn.Enabled = false;
                    textBox1.Text = "";
                    // Clearing textBox2 also runs its TextChanged filter, which leaves the empty
                    // string as it is.
                    textBox2.Text = "";
                }
            }
            else
            {
                textBox1.Text = "";
                textBox2.Text = "";
                panel2.Enabled = false;
                SaveBtn.Enabled = false;
            }
        }

        private void SaveBtn_Click(object sender, System.EventArgs e)
        {
            // With no row selected, Save only shows the resource text keyed "48"; the table and
            // the file are untouched.
            if (this.smartGrid1.ActiveRowIndex != -1)
            {
                // The rate is parsed with en-US rules, so '.' is the decimal separator whatever
                // the device culture. Empty text is no rate, and the table keeps its entry.
                CultureInfo enUS = new CultureInfo("en-US");
                System.Globalization.NumberFormatInfo nfi = enUS.NumberFormat;
                double val;
                // NumberStyles.Float allows a sign, an exponent and surrounding spaces but no
                // group separators, so "1,5" fails and shows the prompt.
                if (!double.TryParse(textBox2.Text, NumberStyles.Float, nfi, out val))
                {
                    MessageBox.Show("Enter the rate first!");
                    return;
                }
                // The old entry is removed first because Hashtable.Add throws when the key is
                // already present.
                CalneTo.Storage.manualdataHashTbl.Remove(smartGrid1.Rows[smartGrid1.ActiveRowIndex].StringData[1]);
                // The rate is stored as a double, which matches the (double) cast in
                // SelectionChanged, so reselecting the row shows the saved value; typing 0.92
                // stores 0.92 under the row's code.
                CalneTo.Storage.manualdataHashTbl.Add(smartGrid1.Rows[smartGrid1.ActiveRowIndex].StringData[1], val);
                CalneTo.RuntimeStorage _rs = new CalneTo.RuntimeStorage();
                // manual.bin is rewritten on every save, so the stored file always matches the
                // in-memory table.
                _rs.SaveHash(CalneTo.Config.localDataDir + "\\manual.bin", CalneTo.Storage.manualdataHashTbl);
                MessageBox.Show(CalneTo.ResourseReader.GetExternalValue("47", "System", CalneTo.Config.language));
            }
            else
            {
                MessageBox.Show(CalneTo.ResourseReader.GetExternalValue("48", "System", CalneTo.Config.language));
            }
        }

        private void LoadBtn_Click(object sender, System.EventArgs e)
        {
            CalneTo.RuntimeStorage _rs = new CalneTo.RuntimeStorage();
            // Only the in-memory table is refreshed; the grid and manual.bin stay as they were
            // until the next save.
            _rs.Reload(CalneTo.Config.localDataDir + "\\rates.txt",CalneTo.Storage.manualdataHashTbl);
            MessageBox.Show(CalneTo.ResourseReader.GetExternalValue("46", "System", CalneTo.Config.language));
        }

        private void digitBtns_Click(object sender, System.EventArgs e)
        {
            // Every keypad press beeps, including the dot and back keys.
            Form1.sndPlaySound("Voicbeep", 0);
            // The cast holds because all twelve handlers wired to this method in
            // InitializeComponent are ButtonEx keys.
            OpenNETCF.Windows.Forms.ButtonEx but = (OpenNETCF.Windows.Forms.ButtonEx)sender;
            string keyVal = but.Text;
            if (keyVal != "." && keyVal != "<-")
            {
                // Each append raises TextChanged, which drops a second dot, so pressing 1 . 5 .
                // leaves "1.5".
                this.textBox2.Text += keyVal;
            }
            else
            {
                if (keyVal == ".")
                {
                    // The dot key inserts '.', the separator that the TextChanged filter keeps and
                    // Save parses.
                    this.textBox2.Text += ".";
                }
                else
                {
                    // Back on an empty box does nothing, because Remove with index -1 would throw.
                    if (this.textBox2.Text.Length > 0)
                    {
                        this.textBox2.Text = this.textBox2.Text.Remove(this.textBox2.Text.Length - 1, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only digits and the first '.', so "1.2.3a" becomes "1.23". Writing Text back
        /// re-enters this handler, but a filtered string passes through unchanged, so the recursion
        /// stops.
        /// </summary>
        private void textBox2_TextChanged(object sender, System.EventArgs e)
        {
            string _temp = "";
            string filter = "0123456789";
            int decDot = 0;
            for (int i = 0; i < this.textBox2.Text.Length; i++)
            {
                // Only the first dot is kept. Later dots fall through to the digit loop, find no
                // match and are dropped.
                if (this.textBox2.Text[i] == '.')
                {
                    decDot++;
                    if (decDot == 1)
                    {
                        _temp += this.textBox2.Text[i];
                        continue;
                    }
                }
                // Each character is compared with every digit; at most one matches, so a character
                // is added once or not at all, and letters vanish.
                for(int j=0; j<filter.Length; j++)
                {
                    if(this.textBox2.Text[i] == filter[j])
                    {
                        _temp += filter[j];
                    }
                }
            }

            this.textBox2.Text = _temp;
            // Replacing Text moves the caret, so it is put back at the end for the next keypad
            // digit.
            this.textBox2.Select(textBox2.Text.Length, 0);
            // Prepending the zero sets Text again, which re-enters this handler with "0.5"; that
            // string passes the filter unchanged and starts with a digit, so the recursion ends
            // there.
            if (_temp.Length > 0)
            {
                // A leading dot gets a zero in front, so ".5" becomes "0.5" and is still a valid
                // number when saved.
                if (_temp[0] == '.')
                {
                    _temp = "0";
                    _temp += this.textBox2.Text;
                    this.textBox2.Text = _temp;
                    this.textBox2.Select(textBox2.Text.Length, 0);
                }
            }
        }
    }
}
