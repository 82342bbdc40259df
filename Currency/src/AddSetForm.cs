/*
 * Runs a form for building a currency set from the codes held in Storage. The upper grid
 * (smartGrid1) lists codes still available and the lower grid (smartGrid2) lists the chosen ones.
 * Adding moves a row from the upper grid to the lower one and puts the item into newSet; the first
 * item becomes the set's base. Deleting moves a row back. Saving reloads every set from dbFileName
 * through IOSets, adds newSet after them, writes the file and closes the form. Load must build
 * arrValues before ReloadItems runs, since ReloadItems and every later row use its indexes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using CalneTo;
using Renvaren.Controls.SmartGrid;
using OpenNETCF.Windows;
using OpenNETCF.Windows.Forms;

namespace Currency
{
	public class AddSetForm : System.Windows.Forms.Form
	{
		private Renvaren.Controls.SmartGrid.SmartGrid smartGrid1;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItemAddItem;
		/// <summary>
		/// Static, so the result outlives the form after Close: Load clears both flags, and
		/// SaveBtn_Click sets saved in EDIT mode and add otherwise.
		/// </summary>
		public static bool saved = false;
		public static bool add = false;
		
		/// <summary>
		/// The set being built; AddItem makes the first item its base and adds every later item as
		/// an ordinary member.
		/// </summary>
		CurrencySet newSet = new CurrencySet();
		/// <summary>
		/// Every code from Storage in ascending order; a code's index here is what the "№" column
		/// shows in both grids.
		/// </summary>
		ArrayList arrValues = new ArrayList();
		/// <summary>
		/// Names preloaded into the lower grid and into newSet when mode is "EDIT".
		/// </summary>
		ArrayList myItems = new ArrayList();
		private System.Windows.Forms.Label label1;
		private string dbFileName;
		private string type;
		
		private Renvaren.Controls.SmartGrid.SmartGrid smartGrid2;
		private OpenNETCF.Windows.Forms.ButtonEx SaveBtn;
		private OpenNETCF.Windows.Forms.ButtonEx AddItemBtn;
		private OpenNETCF.Windows.Forms.ButtonEx DeleteBtn;
		private OpenNETCF.Windows.Forms.ButtonEx ExitBtn;
		private System.Windows.Forms.ContextMenu contextMenu2;
		private System.Windows.Forms.MenuItem menuItemRemoveItem;
		/// <summary>
		/// Only "EDIT" changes behaviour; any other value, including null, is treated as adding a
		/// new set.
		/// </summary>
		private string mode;

		/// <summary>
		/// Replaces the designer's English texts with localized strings; the "№" headers keep their
		/// designer text. Load calls this last, after the grids have their columns.
		/// </summary>
		void SetSystemNames(){
			AddItemBtn.Text = ResourseReader.GetExternalValue("28", "System", CalneTo.Config.language);
			DeleteBtn.Text = ResourseReader.GetExternalValue("29", "System", CalneTo.Config.language);
			SaveBtn.Text = ResourseReader.GetExternalValue("30", "System", CalneTo.Config.language);
			ExitBtn.Text = ResourseReader.GetExternalValue("53", "System", CalneTo.Config.language);
			
			smartGrid1.Columns[1].HeaderText = ResourseReader.GetExternalValue("25", "System", CalneTo.Config.language);
			smartGrid1.Columns[2].HeaderText =ResourseReader.GetExternalValue("26","System", CalneTo.Config.language);
			
			smartGrid2.Columns[1].HeaderText = ResourseReader.GetExternalValue("25", "System", CalneTo.Config.language);
			smartGrid2.Columns[2].HeaderText = ResourseReader.GetExternalValue("26", "System", CalneTo.Config.language);
		}
		
		/// <summary>
		/// Edit constructor: the fields must be set before InitializeComponent. At this point
		/// newSet is still empty, so label1 shows the name of an empty set until an item is added
		/// or removed.
		/// </summary>
		public AddSetForm(ArrayList myArr, string filename, string newtype, string inmode, ArrayList Items)
		{
			dbFileName = filename;
			type = newtype;
			mode = inmode;
			this.myItems = Items;
			InitializeComponent();
			
			label1.Text = newSet.getName();
			DeleteBtn.Enabled = true;
			SaveBtn.Visible = true;
		}

		/// <summary>
		/// Leaves mode null, so Load treats the form as adding: nothing is preloaded and Delete
		/// starts disabled.
		/// </summary>
		public AddSetForm(ArrayList myArr, string filename, string newtype)
		{
			dbFileName = filename;
			type = newtype;
			InitializeComponent();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Renvaren.Controls.SmartGrid.Column column1 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Column column2 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Column column3 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Style style1 = new Renvaren.Controls.SmartGrid.Style();
			Renvaren.Controls.SmartGrid.Column column4 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Column column5 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Column column6 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Style style2 = new Renvaren.Controls.SmartGrid.Style();
			Renvaren.Controls.SmartGrid.Style style3 = new Renvaren.Controls.SmartGrid.Style();
			this.smartGrid1 = new Renvaren.Controls.SmartGrid.SmartGrid();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItemAddItem = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.smartGrid2 = new Renvaren.Controls.SmartGrid.SmartGrid();
			this.contextMenu2 = new System.Windows.Forms.ContextMenu();
			this.menuItemRemoveItem = new System.Windows.Forms.MenuItem();
			this.SaveBtn = new OpenNETCF.Windows.Forms.ButtonEx();
			this.AddItemBtn = new OpenNETCF.Windows.Forms.ButtonEx();
			this.DeleteBtn = new OpenNETCF.Windows.Forms.ButtonEx();
			this.ExitBtn = new OpenNETCF.Windows.Forms.ButtonEx();
			// 
			// smartGrid1
			//
			this.smartGrid1.ActiveColumnIndex = -1;
			this.smartGrid1.ActiveRowIndex = -1;
			column1.Alignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			column1.HeaderText = "№";
			column1.Width = 26;
			column2.Alignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			column2.AlternatingStyle = "value";
			column2.CustomizeCells = true;
			column2.HeaderText = "Value";
			column2.ImageMember = "0";
			column2.SelectionStyle = "value";
			column2.Style = "value";
			column2.Width = 45;
			column3.Alignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			column3.HeaderText = "Name";
			column3.Width = 160;
			this.smartGrid1.Columns.Add(column1);
			this.smartGrid1.Columns.Add(column2);
			this.smartGrid1.Columns.Add(column3);
			this.smartGrid1.ContextMenu = this.contextMenu1;
			this.smartGrid1.FullRowSelect = true;
			this.smartGrid1.Location = new System.Drawing.Point(0, 2);
			this.smartGrid1.Size = new System.Drawing.Size(240, 132);
			style1.ImageAlignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			style1.ImagePosition = Renvaren.Controls.SmartGrid.ImagePosition.Top;
			style1.Name = "value";
			style1.TextAlignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			this.smartGrid1.Styles.Add(style1);
			this.smartGrid1.Text = "smartGrid1";
			this.smartGrid1.CustomizeCell += new Renvaren.Controls.SmartGrid.CustomizeCellHandler(this.smartGrid1_CustomizeCell);
			//
			// contextMenu1
			//
			this.contextMenu1.MenuItems.Add(this.menuItemAddItem);
			//
			// menuItemAddItem
			//
			this.menuItemAddItem.Text = "Add Item";
			this.menuItemAddItem.Click += new System.EventHandler(this.menuItemAddItem_Click);
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point(2, 250);
			this.label1.Size = new System.Drawing.Size(236, 20);
			//
			// smartGrid2
			//
			this.smartGrid2.ActiveColumnIndex = -1;
			this.smartGrid2.ActiveRowIndex = -1;
			column4.Alignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			column4.CustomizeCells = true;
			column4.HeaderText = "№";
			column4.Width = 26;
			column5.Alignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			column5.AlternatingStyle = "value";
			column5.CustomizeCells = true;
			column5.HeaderText = "Value";
			column5.ImageMember = "0";
			column5.SelectionStyle = "value";
			column5.Style = "value";
			column5.Width = 45;
			column6.Alignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			column6.CustomizeCells = true;
			column6.HeaderText = "Name";
			column6.Width = 167;
			this.smartGrid2.Columns.Add(column4);
			this.smartGrid2.Columns.Add(column5);
			this.smartGrid2.Columns.Add(column6);
			this.smartGrid2.ContextMenu = this.contextMenu2;
			this.smartGrid2.FullRowSelect = true;
			this.smartGrid2.Location = new System.Drawing.Point(0, 168);
			this.smartGrid2.Size = new System.Drawing.Size(240, 102);
			style2.ImageAlignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			style2.ImagePosition = Renvaren.Controls.SmartGrid.ImagePosition.Top;
			style2.Name = "value";
			style2.TextAlignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			style3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			style3.ImageAlignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			style3.ImagePosition = Renvaren.Controls.SmartGrid.ImagePosition.Top;
			style3.Name = "Base";
			style3.TextAlignment = Renvaren.Controls.SmartGrid.Alignment.MiddleCenter;
			this.smartGrid2.Styles.Add(style2);
			this.smartGrid2.Styles.Add(style3);
			this.smartGrid2.Text = "smartGrid2";
			this.smartGrid2.SelectionChanged += new System.EventHandler(this.smartGrid2_SelectionChanged);
			this.smartGrid2.Paint += new System.Windows.Forms.PaintEventHandler(this.smartGrid2_Paint);
			this.smartGrid2.CustomizeCell += new Renvaren.Controls.SmartGrid.CustomizeCellHandler(this.smartGrid2_CustomizeCell);
			//
			// contextMenu2
			//
			this.contextMenu2.MenuItems.Add(this.menuItemRemoveItem);
			//
			// menuItemRemoveItem
			//
			this.menuItemRemoveItem.Text = "Remove Item";
			this.menuItemRemoveItem.Click += new System.EventHandler(this.menuItemRemoveItem_Click);
			//
			// SaveBtn
			//
			this.SaveBtn.ActiveBackColor = System.Drawing.Color.Black;
			this.SaveBtn.ActiveBorderColor = System.Drawing.Color.Red;
			this.SaveBtn.ActiveForeColor = System.Drawing.Color.White;
			this.SaveBtn.BackColor = System.Drawing.Color.Black;
			this.SaveBtn.BorderColor = System.Drawing.Color.White;
			this.SaveBtn.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.SaveBtn.Location = new System.Drawing.Point(10, 272);
			this.SaveBtn.Size = new System.Drawing.Size(100, 20);
			this.SaveBtn.Text = "Save";
			this.SaveBtn.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.SaveBtn.Visible = false;
			this.SaveBtn.Click += new System.EventHandler(this.SaveBtn_Click);
			//
			// AddItemBtn
			//
			this.AddItemBtn.ActiveBackColor = System.Drawing.Color.Black;
			this.AddItemBtn.ActiveBorderColor = System.Drawing.Color.Red;
			this.AddItemBtn.ActiveForeColor = System.Drawing.Color.White;
			this.AddItemBtn.BackColor = System.Drawing.Color.Black;
			this.AddItemBtn.BorderColor = System.Drawing.Color.White;
			this.AddItemBtn.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.AddItemBtn.Location = new System.Drawing.Point(10, 140);
			this.AddItemBtn.Size = new System.Drawing.Size(100, 20);
			this.AddItemBtn.Text = "Add Item";
			this.AddItemBtn.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.AddItemBtn.Click += new System.EventHandler(this.AddItemBtn_Click);
			//
			// DeleteBtn
			//
			this.DeleteBtn.ActiveBackColor = System.Drawing.Color.Black;
			this.DeleteBtn.ActiveBorderColor = System.Drawing.Color.Red;
			this.DeleteBtn.ActiveForeColor = System.Drawing.Color.White;
			this.DeleteBtn.BackColor = System.Drawing.Color.Black;
			this.DeleteBtn.BorderColor = System.Drawing.Color.White;
			this.DeleteBtn.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.DeleteBtn.Location = new System.Drawing.Point(130, 140);
			this.DeleteBtn.Size = new System.Drawing.Size(100, 20);
			this.DeleteBtn.Text = "Delete Item";
			this.DeleteBtn.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.DeleteBtn.Click += new System.EventHandler(this.DeleteBtn_Click);
			//
			// ExitBtn
			//
			this.ExitBtn.ActiveBackColor = System.Drawing.Color.Black;
			this.ExitBtn.ActiveBorderColor = System.Drawing.Color.Red;
			this.ExitBtn.ActiveForeColor = System.Drawing.Color.White;
			this.ExitBtn.BackColor = System.Drawing.Color.Black;
			this.ExitBtn.BorderColor = System.Drawing.Color.White;
			this.ExitBtn.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.ExitBtn.Location = new System.Drawing.Point(130, 272);
			this.ExitBtn.Size = new System.Drawing.Size(100, 20);
			this.ExitBtn.Text = "Back";
			this.ExitBtn.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.ExitBtn.Click += new System.EventHandler(this.ExitBtn_Click);
			//
			// AddSetForm
			//
			this.BackColor = System.Drawing.Color.DarkGray;
			this.ClientSize = new System.Drawing.Size(240, 293);
			this.ControlBox = false;
			this.Controls.Add(this.ExitBtn);
			this.Controls.Add(this.DeleteBtn);
			this.Controls.Add(this.AddItemBtn);
			this.Controls.Add(this.SaveBtn);
			this.Controls.Add(this.smartGrid2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.smartGrid1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Load += new System.EventHandler(this.AddSetForm_Load);

		}
		#endregion

		private void AddSetForm_Load(object sender, System.EventArgs e)
		{
			// load configuration			
			Config cfg = new Config();			
			cfg.SetNormalButton(AddItemBtn);			
			cfg.SetNormalButton(DeleteBtn);			
			cfg.SetNormalButton(ExitBtn);			
			cfg.SetSelectButton(SaveBtn);

			// Clears the result flags so a value left by an earlier form is not read as this
			// form's result.
			saved = false;
			add = false;

			// Both branches enable Add; only the window title differs between "SET" and other
			// types.
			if (type == "SET")
			{
				this.Text = ResourseReader.GetExternalValue("3", "System", CalneTo.Config.language);
				AddItemBtn.Enabled = true;
			}
			else
			{
				this.Text = ResourseReader.GetExternalValue("6", "System", CalneTo.Config.language);
				AddItemBtn.Enabled = true;
			}
			
			// get all values - ASC order
			arrValues.Clear();
			// Element 0 of each Storage entry is read as the currency code.
			for (int i = 0; i < Storage.dataHashTbl.Count; i++)
			{
				object[] values = Storage.dataHashTbl[i];
				arrValues.Add((string)values[0]);
			}
			arrValues.Sort();
			
			// An existing pair being edited already has both members, so adding is switched off.
			if ((mode == "EDIT")&&(type=="PAIR"))
			{	
				AddItemBtn.Enabled = false;
				menuItemAddItem.Enabled=false;
			}
			
			// A new set starts with an empty lower grid, so there is nothing to delete yet.
			if (mode != "EDIT")
			{
				DeleteBtn.Enabled = false;
				menuItemRemoveItem.Enabled=false;
			}
			
			ReloadItems();
						
			SetSystemNames();
		}

		/// <summary>
		/// In EDIT mode with an empty lower grid, fills it from myItems and passes each item
		/// through AddItem, so myItems[0] becomes the base. The Rows.Count check keeps repeated
		/// calls from duplicating rows. Every code not already in the lower grid then goes into the
		/// upper grid.
		/// </summary>
		void ReloadItems()
		{
			if (mode == "EDIT")
			{
				if (smartGrid2.Rows.Count == 0)
				{
					smartGrid2.Rows.Clear();
					for (int j=0; j<myItems.Count; j++)
					{
						CurrencyItem item = new CurrencyItem();
						item.Name = (string)myItems[j];
						item.Val = (double)Storage.dataHashTbl[item.Name];
					
						Row row = new Row();
						row.StringData = new string[] { arrValues.IndexOf(item.Name).ToString(), (string)myItems[j], (string)Storage.namesHashTbl[(string)myItems[j]] };	
						this.AddItem(item);
						this.smartGrid2.Rows.Add(row);
					}
				}
				
			}
			//Loading my grid...
			bool itemPresent = false;
			// Example: arrValues [EUR, GBP, USD] with GBP in the lower grid gives upper rows "0
			// EUR" and "2 USD"; the index is kept, not renumbered.
			for (int i = 0; i < arrValues.Count; i++)
			{
				Row row = new Row();
				row.StringData = new string[] { i.ToString(), (string)arrValues[i], (string)Storage.namesHashTbl[(string)arrValues[i]] };	
			
				for (int j = 0; j < smartGrid2.Rows.Count; j++)
				{
					if (smartGrid2.Rows[j].StringData[1] != (string)arrValues[i])
					{
						itemPresent = false;
					}
					else
					{
						itemPresent = true;
						break;
					}
				}
				
				if (itemPresent == false)
				{
					this.smartGrid1.Rows.Add(row);
				}
			}
		}
		
		/// <summary>
		/// Only the Value column of this grid has CustomizeCells set, so only that column gets the
		/// flag image for the row's code.
		/// </summary>
		private void smartGrid1_CustomizeCell(object sender, Renvaren.Controls.SmartGrid.CustomizeCellEventArgs e)
		{
			if (e.Cell.Row.StringData != null)
			{
				Image flagImage = ResourseReader.GetFlag(e.Cell.Row.StringData[1]);
				if (flagImage != null)
				{
					e.Cell.Image = flagImage;
					return;
				}
			}
		}
		
		/// <summary>
		/// Runs on every customized cell draw. It switches the Add caption between string 51 (the
		/// set has no base yet) and string 28, draws the base row in the bold "Base" style, and
		/// puts the flag image in column 1.
		/// </summary>
		private void smartGrid2_CustomizeCell(object sender, Renvaren.Controls.SmartGrid.CustomizeCellEventArgs e)
		{
			if (newSet.HaveBase == false)
			{
				this.AddItemBtn.Text = ResourseReader.GetExternalValue("51", "System", CalneTo.Config.language);
				this.menuItemAddItem.Text = AddItemBtn.Text;
			}
			else
			{
				this.AddItemBtn.Text =ResourseReader.GetExternalValue("28", "System", CalneTo.Config.language) ;
				this.menuItemAddItem.Text = AddItemBtn.Text;
			}
			
			if (e.Cell.Row.StringData != null)
			{
				if ((newSet.HaveBase == true)&&(newSet.GetBase().Name == e.Cell.Row.StringData[1]))
				{
					e.Cell.Style = smartGrid2.Styles["Base"];
				}
				
				if (e.Cell.ColumnIndex == 1)
				{
					Image flagImage = ResourseReader.GetFlag(e.Cell.Row.StringData[1]);
					if (flagImage != null)
					{
						e.Cell.Image = flagImage;
						return;
					}
				}
			}
		}

		private void menuItemAddItem_Click(object sender, System.EventArgs e)
		{
			AddItemBtn_Click(sender, e);
		}

		private void menuItemRemoveItem_Click(object sender, System.EventArgs e)
		{
			DeleteBtn_Click(sender, e);
		}
		
		/// <summary>
		/// The branch decides the role: while newSet has no base, the item becomes the base instead
		/// of a member.
		/// </summary>
		public void AddItem(CurrencyItem item)
		{
			
			if (newSet.HaveBase == true)
			{
				newSet.AddItem(item);
			}
			else
			{
				newSet.SetBaseItem(item);
			}
		}


		/// <summary>
		/// Takes the selected upper row, adds that code to newSet, copies it to the lower grid and
		/// removes it from the upper one. Once the set has a base and Count is 1, adding is locked
		/// and Save is shown.
		/// </summary>
		public void AddItemPAIR()
		{
			if (smartGrid1.ActiveRowIndex != -1)
			{
				CurrencyItem item = new CurrencyItem();
				item.Name = smartGrid1.Rows[smartGrid1.ActiveRowIndex].StringData[1];
				item.Val = (double)Storage.dataHashTbl[item.Name];
				this.AddItem(item);
				label1.Text = newSet.getName();
				Row row = new Row();
				row.StringData = new string[] { arrValues.IndexOf(item.Name).ToString(), item.Name, (string)Storage.namesHashTbl[item.Name] };	
				this.smartGrid2.Rows.Add(row);
				
				// Matches by code, not by index, so the row removed is the one whose name was
				// moved.
				for (int i=0; i<smartGrid1.Rows.Count; i++)
				{
					if (smartGrid1.Rows[i].StringData[1] == item.Name)
					{
						smartGrid1.Rows.RemoveAt(i);
					}
				}
				if ((newSet.Count == 1)&&(newSet.HaveBase == true))
				{
					AddItemBtn.Enabled = false;
					menuItemAddItem.Enabled=false;
					SaveBtn.Visible = true;
				}			
				return;
			}
			else
			{
				MessageBox.Show("Select value first!");
			}

		}
		
		/// <summary>
		/// Same as AddItemPAIR, but there is no limit on the number of items.
		/// </summary>
		public void AddItemSET()
		{
			if (smartGrid1.ActiveRowIndex != -1)
			{
				CurrencyItem item = new CurrencyItem();
				item.Name = smartGrid1.Rows[smartGrid1.ActiveRowIndex].StringData[1];
				item.Val = (double)Storage.dataHashTbl[item.Name];
				this.AddItem(item);
				label1.Text = newSet.getName();
				Row row = new Row();
				row.StringData = new string[] { arrValues.IndexOf(item.Name).ToString(), item.Name, (string)Storage.namesHashTbl[item.Name] };	
				this.smartGrid2.Rows.Add(row);
				
				for (int i=0; i<smartGrid1.Rows.Count; i++)
				{
					if (smartGrid1.Rows[i].StringData[1] == item.Name)
					{
						smartGrid1.Rows.RemoveAt(i);
					}
				}
				return;
			}
			else
			{
				MessageBox.Show("Select value first!");
			}

		}

		private void AddItemBtn_Click(object sender, System.EventArgs e)
		{
			if (type == "PAIR")
			{
				AddItemPAIR();
			}
			else
			{
				AddItemSET();
			}
			
			// Save is offered only while the set has a base and Count is above zero; after
			// AddItemPAIR this can override the visibility that method set.
			if ((newSet.HaveBase == true)&&(newSet.Count>0))
			{
				SaveBtn.Visible = true;
			}
			else
			{
				SaveBtn.Visible = false;
			}
			
			DeleteBtn.Enabled = true;
			menuItemRemoveItem.Enabled=true;
		}

		/// <summary>
		/// Removes the selected lower row and takes its item out of newSet. The code is then put
		/// back into the upper grid before the first row it sorts below by ordinal comparison, or
		/// at the end. Example: upper [EUR, USD], returning GBP: CompareOrdinal against EUR is
		/// above 0 and against USD is below 0, so GBP goes in at index 1.
		/// </summary>
		private void DeleteBtn_Click(object sender, System.EventArgs e)
		{
			// The upper-bound check is needed because ActiveRowIndex can point past the last row
			// after rows are removed.
			if ((smartGrid2.ActiveRowIndex != -1)&&(smartGrid2.ActiveRowIndex < smartGrid2.Rows.Count))
			{
				string itemToReload = smartGrid2.Rows[smartGrid2.ActiveRowIndex].StringData[1];
				
				smartGrid2.Rows.RemoveAt(smartGrid2.ActiveRowIndex);
				
				newSet.RemoveItemByName(itemToReload);
				AddItemBtn.Enabled = true;
				menuItemAddItem.Enabled=true;
				
				int z = 0;
				bool inserted = false;
				for (int i = 0; i < smartGrid1.Rows.Count; i+=1)
				{
					z = String.CompareOrdinal(itemToReload, smartGrid1.Rows[i].StringData[1]);
					if (z < 0)
					{
						Row row = new Row();
						row.StringData = new string[] { arrValues.IndexOf(itemToReload).ToString(), itemToReload, (string)Storage.namesHashTbl[itemToReload] };	
						smartGrid1.Rows.Insert(i, row);
						inserted = true;
						break;
						
					}
				}
				if (!inserted)
				{
					Row row = new Row();
					row.StringData = new string[] { arrValues.IndexOf(itemToReload).ToString(), itemToReload, (string)Storage.namesHashTbl[itemToReload] };	
					smartGrid1.Rows.Add(row);
				}
				label1.Text = newSet.getName();
			}
			else
			{
				MessageBox.Show("Select which value to remove from list!");
			}
			
			if ((newSet.HaveBase == true)&&(newSet.Count>0))
			{
				SaveBtn.Visible = true;
			}
			else
			{
				SaveBtn.Visible = false;
			}
			// With nothing left in the lower grid, Delete and its menu item are turned off until
			// the next add.
			if (smartGrid2.Rows.Count == 0)
			{
				DeleteBtn.Enabled = false;
				menuItemRemoveItem.Enabled=false;
			}
		}

		/// <summary>
		/// Rewrites the whole file: the existing sets are loaded and re-added first, then newSet is
		/// appended, and everything is saved. When LoadSets returns null, the file is written with
		/// newSet alone.
		/// </summary>
		private void SaveBtn_Click(object sender, System.EventArgs e)
		{
			if (mode == "EDIT") {
				saved = true;
			}
			else {
				add = true;
			}
			
			IOSets myIO = new IOSets();
			ArrayList mySets = myIO.LoadSets(dbFileName);
			
			if (mySets != null)
			{
				for (int i=0; i<mySets.Count; i++)
				{
					myIO.AddSet((CurrencySet)mySets[i]);
				}
			}
			
			myIO.AddSet(newSet);
			myIO.SaveSets(dbFileName);
			MessageBox.Show("Item Saved!", "Save dialog", 
				MessageBoxButtons.OK, MessageBoxIcon.Exclamation, 
				MessageBoxDefaultButton.Button1);
			label1.Text = "";
			Close();
		}

		private void ExitBtn_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void smartGrid2_SelectionChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Sets the Delete caption during painting: string 52 when the selected lower row is the
		/// base, otherwise string 29.
		/// </summary>
		private void smartGrid2_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (smartGrid2.ActiveRowIndex != -1)
			{
				if ((smartGrid2.ActiveRowIndex < smartGrid2.Rows.Count)&&(smartGrid2.ActiveRowIndex != -1))
				{
					if (newSet.HaveBase)
					{
						if (smartGrid2.Rows[smartGrid2.ActiveRowIndex].StringData[1] == newSet.GetBase().Name)
						{
							DeleteBtn.Text = ResourseReader.GetExternalValue("52", "System", CalneTo.Config.language);
							this.menuItemRemoveItem.Text = this.DeleteBtn.Text;
						}
						else
						{
							DeleteBtn.Text = ResourseReader.GetExternalValue("29", "System", CalneTo.Config.language);
							menuItemRemoveItem.Text = this.DeleteBtn.Text;
						}
					}
					else
					{
						DeleteBtn.Text = ResourseReader.GetExternalValue("29", "System", CalneTo.Config.language);
						menuItemRemoveItem.Text = this.DeleteBtn.Text;
					}
				}
				
			}
		}
	}
}
