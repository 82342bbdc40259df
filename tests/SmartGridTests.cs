/*
 * Tests a SmartGrid placed on a Form. Each test builds columns and rows, then paints the grid into
 * a bitmap with DrawToBitmap and counts coloured pixels inside cell rectangles worked out from the
 * fixed border, header and row sizes. Presses, moves and keys go to the grid's own OnMouseDown,
 * OnMouseMove, OnMouseUp and OnKeyDown handlers through Call. Other tests bind lists, read SQLite
 * commands and load an XML layout, then check the rows, columns and styles that result.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using Renvaren.Controls.SmartGrid;
using Xunit;
using static Tests.Program;

namespace Tests
{
	/// <summary>
	/// The grid control: drawing, selection, resizing, its menu and clicks, and its data.
	/// </summary>
	public class SmartGridTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance of the class for every test, so each test starts with its
		/// own form and an empty grid.
		/// </summary>
		private Form host = new Form();
		private SmartGrid grid = new SmartGrid();

		public SmartGridTests()
		{
			grid.Size = new Size(240, 138);
			grid.BackColor = Color.White;
			host.Controls.Add(grid);
		}

		public void Dispose()
		{
			// KeyNavigation is static, so a test that turns it on would change later tests unless
			// it is switched off here.
			SmartGrid.KeyNavigation = false;
			host.Close();
			host.Dispose();
		}

		/// <summary>
		/// Each array becomes one row's StringData, and rows are added in argument order; its
		/// entries line up with the columns by position.
		/// </summary>
		private void AddRows(params string[][] rows)
		{
			foreach (string[] data in rows)
			{
				Row row = new Row();
				row.StringData = data;
				grid.Rows.Add(row);
			}
		}

		/// <summary>
		/// Several tests call this only so the grid paints once before they send input or read its
		/// state.
		/// </summary>
		private Bitmap Draw()
		{
			Bitmap bitmap = new Bitmap(grid.Width, grid.Height);
			grid.DrawToBitmap(bitmap, new Rectangle(0, 0, grid.Width, grid.Height));
			return bitmap;
		}

		// Text is drawn smoothed, so its pixels are counted by the colour they lean to.
		private static int Count(Bitmap bitmap, Rectangle area, Func<Color, bool> lean)
		{
			int n = 0;
			// The area must lie inside the bitmap, since GetPixel throws for coordinates outside
			// it.
			for (int x = area.Left; x < area.Right; x++)
				for (int y = area.Top; y < area.Bottom; y++)
					if (lean(bitmap.GetPixel(x, y)))
						n++;
			return n;
		}

		/// <summary>
		/// Fills are solid, so yellow must match exactly; text is smoothed, so red and dark use
		/// loose bounds. For example, red text at 75% coverage on yellow comes out near (255, 64,
		/// 0), which Red accepts.
		/// </summary>
		private static bool Yellow(Color c) { return c.R == 255 && c.G == 255 && c.B == 0; }
		private static bool Red(Color c) { return c.R > 180 && c.G < 120 && c.B < 120; }
		private static bool Dark(Color c) { return c.R < 100 && c.G < 100 && c.B < 100; }

		// Cells start after the 1-pixel border and the column header (20 high); rows are 16 high.
		private static Rectangle CellArea(int left, int width, int row)
		{
			// Two pixels are cut from each side to keep gridlines out. For example, CellArea(61,
			// 60, 0) gives x 63, y 23, width 56 and height 12; row 1 starts at y 39. The second
			// column starts at 61, which is the border plus the 60-wide first column.
			return new Rectangle(left + 2, 1 + 20 + 16 * row + 2, width - 4, 12);
		}

		[Fact]
		public void DrawsTheHandlersTextAndColoursAndTheRowsText()
		{
			Column amount = new Column(60, "amount", "Amount");
			Column change = new Column(60, "change", "+/-");
			// CustomizeCells is set only on the change column, so the handler runs once per row
			// for that column: two rows give a count of 2.
			change.Alignment = Alignment.Far;
			change.Style = "Direction";
			change.CustomizeCells = true;
			grid.Columns.Add(amount);
			grid.Columns.Add(change);
			Style direction = new Style();
			direction.Name = "Direction";
			direction.ImagePosition = ImagePosition.Before;
			Style red = new Style();
			red.Name = "Number_red";
			red.ForeColor = Color.Red;
			red.BackColor = Color.Yellow;
			grid.Styles.Add(direction);
			grid.Styles.Add(red);
			grid.ForeColor = Color.Black;
			AddRows(new[] { "100", "-2" }, new[] { "200", "+1" });
			int customized = 0;
			grid.CustomizeCell += delegate(object sender, CustomizeCellEventArgs e)
			{
				// Cells without row data are skipped and not counted.
				if (e.Cell.Row.StringData == null)
					return;
				customized++;
				// Only row 0 ("-2") is restyled red on yellow and gets the text "NA"; row 1 ("+1")
				// keeps the Direction style.
				if (e.Cell.Row.StringData[1].StartsWith("-"))
				{
					e.Cell.Style = grid.Styles["Number_red"];
					e.Cell.Text = "NA";
				}
			};
			Bitmap bitmap = Draw();
			Assert.Equal(2, customized);
			// Cells are indexed [row, column]: [0, 1] is row 0's change cell and [1, 0] is row 1's
			// amount.
			Assert.Equal("NA", grid.Cells[0, 1].Text);
			// A solid fill covers most of the 56 × 12 = 672 pixels, so more than 300 yellow pixels
			// shows the fill was drawn.
			Assert.True(Count(bitmap, CellArea(61, 60, 0), Yellow) > 300);
			Assert.True(Count(bitmap, CellArea(61, 60, 0), Red) > 5);
			Assert.True(Count(bitmap, CellArea(61, 60, 1), Dark) > 5);
			Assert.Equal(0, Count(bitmap, CellArea(61, 60, 1), Yellow));
			// The amount column has no handler style, so its text uses the grid's black ForeColor.
			Assert.True(Count(bitmap, CellArea(1, 60, 0), Dark) > 5);
			Assert.Equal("200", grid.Cells[1, 0].Text);
		}

		private void Press(int x, int y)
		{
			// The same arguments go to down and up, so there is no drag between them.
			MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
			Call(grid, "OnMouseDown", e);
			Call(grid, "OnMouseUp", e);
		}

		[Fact]
		public void PressesAndKeysMoveTheActiveRow()
		{
			grid.Columns.Add(new Column(100, "code", "Code"));
			AddRows(new[] { "USD" }, new[] { "EUR" }, new[] { "GBP" });
			grid.FullRowSelect = true;
			Draw();
			int changes = 0;
			grid.SelectionChanged += delegate { changes++; };
			// y = 42 falls in row 1, because rows start at y 21 and row 1 covers 37 to 52.
			Press(20, 1 + 20 + 16 + 5);
			Assert.Equal(1, grid.ActiveRowIndex);
			Assert.Equal(1, changes);
			// y = 89 is below the three rows, which end at y 69. Pressing there clears the active
			// row to -1, and that also counts as a selection change.
			Press(20, 1 + 20 + 16 * 3 + 20);
			Assert.Equal(-1, grid.ActiveRowIndex);
			Assert.Equal(2, changes);

			grid.ActivateCell(0, 0);
			// While KeyNavigation is off, Down leaves the active row where it was.
			Call(grid, "OnKeyDown", new KeyEventArgs(Keys.Down));
			Assert.Equal(0, grid.ActiveRowIndex);
			SmartGrid.KeyNavigation = true;
			// Three presses from row 0 stop at the last row, 2, and do not run past it.
			Call(grid, "OnKeyDown", new KeyEventArgs(Keys.Down));
			Call(grid, "OnKeyDown", new KeyEventArgs(Keys.Down));
			Call(grid, "OnKeyDown", new KeyEventArgs(Keys.Down));
			Assert.Equal(2, grid.ActiveRowIndex);
		}

		[Fact]
		public void DraggingAHeadersRightEdgeResizesTheColumn()
		{
			grid.Columns.Add(new Column(50, "a", "A"));
			grid.Columns.Add(new Column(50, "b", "B"));
			Draw();
			// Column 0's right edge is at x 51 (the border plus 50), and y 10 lies inside the
			// 20-high header.
			Call(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 51, 10, 0));
			Call(grid, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 71, 10, 0));
			Draw();
			// The width comes from the release point, not from the move: 50 + (81 - 51) = 80.
			// Column 1 keeps 50.
			Call(grid, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 81, 10, 0));
			Assert.Equal(80, grid.Columns[0].Width);
			Assert.Equal(50, grid.Columns[1].Width);
			// x 30 lies inside column 0's header, away from its edge, so dragging from there does
			// not resize.
			Call(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 30, 10, 0));
			Call(grid, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
			Assert.Equal(80, grid.Columns[0].Width);
		}

		[Fact]
		public void AHeldPressOpensTheMenuAndClicksComeFromCellsAndHeaders()
		{
			grid.Columns.Add(new Column(100, "code", "Code"));
			AddRows(new[] { "USD" });
			// The form is shown so the grid has screen coordinates for PointToScreen and the
			// cursor.
			host.Show();
			Draw();
			ContextMenu menu = new ContextMenu();
			menu.MenuItems.Add("Add Item");
			int popups = 0;
			// The timer hides the menu 50 ms after it pops up, so the popup does not wait for user
			// input and the test can go on.
			Timer close = new Timer();
			close.Interval = 50;
			close.Tick += delegate { close.Stop(); Call(menu, "Hide"); };
			menu.Popup += delegate { popups++; close.Start(); };
			grid.ContextMenu = menu;
			Cursor.Position = grid.PointToScreen(new Point(20, 1 + 20 + 5));
			Call(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 20, 26, 0));
			// A hold of 400 ms opens nothing; the menu must then appear exactly once within 3
			// seconds.
			Pump(400);
			Assert.Equal(0, popups);
			WaitFor(() => popups == 1, 3000);
			Assert.Equal(1, popups);
			Call(grid, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 20, 26, 0));

			string clicked = "";
			grid.CellClick += delegate(object sender, CellEventArgs e) { clicked += "cell " + e.Cell.Text + ";"; };
			grid.HeaderClick += delegate(object sender, CellEventArgs e) { clicked += "header " + e.Cell.Text + ";"; };
			// The expected text shows that Click acts where the cursor is: first over the USD
			// cell, then over the header at y 5.
			Click(grid);
			Cursor.Position = grid.PointToScreen(new Point(20, 5));
			Click(grid);
			Assert.Equal("cell USD;header Code;", clicked);
		}

		/// <summary>
		/// The bound-list test expects each row's StringData to hold Code, then Rate, as text (for
		/// example 0.5 becomes "0.5").
		/// </summary>
		public class Currency
		{
			private string code;
			private double rate;
			public Currency(string code, double rate) { this.code = code; this.rate = rate; }
			public string Code { get { return code; } }
			public double Rate { get { return rate; } }
		}

		[Fact]
		public void ABoundListShowsARowPerItemAndFollowsItsChanges()
		{
			ArrayList list = new ArrayList();
			list.Add(new Currency("USD", 1));
			list.Add(new Currency("EUR", 0.5));
			grid.DataSource = list;
			Assert.Equal(2, grid.Rows.Count);
			Assert.Equal(new[] { "EUR", "0.5" }, grid.Rows[1].StringData);

			// A BindingList raises change events, and the grid follows them: the add gives two
			// rows, and the removal leaves only JPY.
			BindingList<Currency> bound = new BindingList<Currency>();
			bound.Add(new Currency("GBP", 0.8));
			grid.DataSource = bound;
			Assert.Equal(new[] { "GBP", "0.8" }, grid.Rows[0].StringData);
			bound.Add(new Currency("JPY", 150));
			Assert.Equal(2, grid.Rows.Count);
			bound.RemoveAt(0);
			Assert.Equal(new[] { "JPY", "150" }, Assert.Single(ToArray(grid.Rows)).StringData);
		}

		/// <summary>
		/// Copies the rows by index into an array so Assert.Single can take them.
		/// </summary>
		private static Row[] ToArray(RowCollection rows)
		{
			Row[] array = new Row[rows.Count];
			for (int i = 0; i < array.Length; i++)
				array[i] = rows[i];
			return array;
		}

		private static SqliteCommand Table(int rows)
		{
			// An in-memory database exists only while its connection is open, so the returned
			// command keeps the connection and the table with it.
			SqliteConnection connection = new SqliteConnection("Data Source=:memory:");
			connection.Open();
			SqliteCommand command = connection.CreateCommand();
			command.CommandText = "CREATE TABLE rates (code TEXT, rate REAL)";
			command.ExecuteNonQuery();
			command.CommandText = "INSERT INTO rates VALUES (@code, @rate)";
			for (int i = 0; i < rows; i++)
			{
				// Parameters are cleared on each pass, so AddWithValue does not pile up
				// duplicates. Row i gets code "C" + i and rate i + 0.5, so row 2 is C2 at 2.5.
				command.Parameters.Clear();
				command.Parameters.AddWithValue("@code", "C" + i);
				command.Parameters.AddWithValue("@rate", i + 0.5);
				command.ExecuteNonQuery();
			}
			command.Parameters.Clear();
			// Ordering by rowid keeps insertion order, so Rows[2] is C2.
			command.CommandText = "SELECT code, rate FROM rates ORDER BY rowid";
			return command;
		}

		[Fact]
		public void LoadDataReadsACommandsRows()
		{
			grid.DbConnector.Command = Table(3);
			// The grid starts with no columns, so LoadData builds one per result field and uses
			// the field names as headers.
			grid.LoadData(true);
			Assert.Equal(2, grid.Columns.Count);
			Assert.Equal("rate", grid.Columns[1].HeaderText);
			Assert.Equal(new[] { "C2", "2.5" }, grid.Rows[2].StringData);
			Assert.False(grid.DbConnector.IsOpen);
			// Reload replaces the rows instead of adding to them (3 rows, not 6) and keeps the two
			// columns.
			grid.Reload();
			Assert.Equal(3, grid.Rows.Count);
			Assert.Equal(2, grid.Columns.Count);
		}

		[Fact]
		public void DelayLoadReadsTheRestWhileDrawing()
		{
			grid.Height = 100;
			grid.DbConnector.Command = Table(40);
			grid.DelayLoad = true;
			grid.LoadData(true);
			// With a height of 100, only 14 rows are read at first, and the connector stays open
			// for the rest.
			Assert.Equal(14, grid.Rows.Count);
			Assert.True(grid.DbConnector.IsOpen);
			// Each paint, with the scroll set to the last loaded row, reads more rows. The loop
			// allows ten rounds and ends early once the connector closes.
			for (int i = 0; i < 10 && grid.DbConnector.IsOpen; i++)
			{
				Draw();
				grid.ScrollVPos = grid.Rows.Count - 1;
			}
			Assert.Equal(40, grid.Rows.Count);
			Assert.False(grid.DbConnector.IsOpen);
		}

		[Fact]
		public void DirtyTellsThatTheCellsNeededARebuild()
		{
			grid.Columns.Add(new Column(100, "code", "Code"));
			Draw();
			// Dirty is a non-public instance property, so it is read through reflection.
			System.Reflection.PropertyInfo dirty = typeof(SmartGrid).GetProperty("Dirty", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			Assert.False((bool)dirty.GetValue(grid));
			AddRows(new[] { "USD" });
			Assert.True((bool)dirty.GetValue(grid));
			// The second read is false right after a true one, so reading Dirty clears it.
			Assert.False((bool)dirty.GetValue(grid));
		}

		[Fact]
		public void DockingKeepsTheScrollPositionsInTheBarsRange()
		{
			for (int i = 0; i < 6; i++)
				grid.Columns.Add(new Column(75, "c" + i, "C" + i));
			for (int i = 0; i < 12; i++)
				AddRows(new[] { "r" + i, "", "", "", "", "" });
			Draw();
			grid.ScrollHPos = 4;
			grid.ScrollVPos = 10;
			// Docking shrinks the range that can scroll. 12 rows less 8 docked leaves 4, so
			// position 10 drops to 3; 6 columns less 3 leaves positions up to 2.
			grid.DockedColumns = 3;
			grid.DockedRows = 8;
			Assert.Equal(2, grid.ScrollHPos);
			Assert.Equal(3, grid.ScrollVPos);
		}

		private class Form1Like : Form
		{
			/// <summary>
			/// LoadXml fills this field from the XML ImageList element of the same name, while the
			/// form is shown.
			/// </summary>
			public ImageList imageList1 = new ImageList();
		}

		[Fact]
		public void LoadXmlGivesStylesColumnsPropertiesAndImages()
		{
			Form1Like images = new Form1Like();
			images.Show();
			Bitmap flag = new Bitmap(4, 4);
			MemoryStream png = new MemoryStream();
			flag.Save(png, System.Drawing.Imaging.ImageFormat.Png);
			string file = Path.Combine(Path.GetTempPath(), "grid.xml");
			File.WriteAllText(file,
				"<Grid><SmartGrid><Property Name=\"GridLines\" Value=\"False\"/><Property Name=\"SelectionBackColor\" Value=\"Red\"/>" +
				"<Style Name=\"value\"><Property Name=\"TextAlignment\" Value=\"MiddleCenter\"/><Property Name=\"ForeColor\" Value=\"Blue\"/></Style>" +
				"<Column><Property Name=\"HeaderText\" Value=\"Code\"/><Property Name=\"Width\" Value=\"45\"/><Property Name=\"Style\" Value=\"value\"/></Column>" +
				"</SmartGrid><ImageList Name=\"imageList1\" ImageSize=\"4, 4\"><Data>" + Convert.ToBase64String(png.ToArray()) + "</Data></ImageList></Grid>");
			// The finally block closes the form and deletes the file even if LoadXml throws.
			try
			{
				grid.LoadXml(file);
			}
			finally
			{
				images.Close();
				File.Delete(file);
			}
			Assert.False(grid.GridLines);
			// Colours are compared by ARGB value, because Color equality also compares names.
			Assert.Equal(Color.Red.ToArgb(), grid.SelectionBackColor.ToArgb());
			Assert.Equal(Alignment.Center, grid.Styles["value"].TextAlignment);
			Assert.Equal(Color.Blue.ToArgb(), grid.Styles["value"].ForeColor.ToArgb());
			Column column = grid.Columns[0];
			Assert.Equal(1, grid.Columns.Count);
			Assert.Equal(new object[] { "Code", 45, "value" }, new object[] { column.HeaderText, column.Width, column.Style });
			Assert.Equal(1, images.imageList1.Images.Count);
		}
	}
}
