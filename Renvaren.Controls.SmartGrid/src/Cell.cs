namespace Renvaren.Controls.SmartGrid
{
	using System;
	using System.Collections;
	using System.Drawing;

	public delegate void CustomizeCellHandler(object sender, CustomizeCellEventArgs e);

	public delegate void CellClickHandler(object sender, CellEventArgs e);

	public class CustomizeCellEventArgs : EventArgs
	{
		private Cell m_cell;

		public CustomizeCellEventArgs(Cell cell)
		{
			m_cell = cell;
		}

		public Cell Cell
		{
			get { return m_cell; }
			set { m_cell = value; }
		}
	}

	public class CellEventArgs : EventArgs
	{
		private Cell m_cell;

		public CellEventArgs(Cell cell)
		{
			m_cell = cell;
		}

		public Cell Cell
		{
			get { return m_cell; }
		}
	}

	/// <summary>
	/// One cell in view. Header cells have the row index -1 (column headers) or the column index
	/// -1 (row headers); the Row of a column header is the grid's HeaderRow, whose StringData is
	/// null. Text, Image and Style are what the next draw shows, and a CustomizeCell handler may
	/// change them.
	/// </summary>
	public class Cell
	{
		private bool m_header;
		private int m_rowIndex;
		private int m_columnIndex;
		private Row m_row;
		private string m_text = "";
		private Image m_image = null;
		private Style m_style = null;
		internal Rectangle Bounds;

		internal Cell(int rowIndex, int columnIndex, Row row, Rectangle bounds)
		{
			m_rowIndex = rowIndex;
			m_columnIndex = columnIndex;
			m_header = rowIndex == -1 || columnIndex == -1;
			m_row = row;
			Bounds = bounds;
		}

		public bool Header
		{
			get { return m_header; }
		}

		public int RowIndex
		{
			get { return m_rowIndex; }
		}

		public int ColumnIndex
		{
			get { return m_columnIndex; }
		}

		public Row Row
		{
			get { return m_row; }
		}

		public string Text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		public Image Image
		{
			get { return m_image; }
			set { m_image = value; }
		}

		public Style Style
		{
			get { return m_style; }
			set { m_style = value; }
		}
	}

	/// <summary>
	/// The cells that are in view, laid out by Create from the scroll positions, and drawn by
	/// Draw. It also finds cells by index and by point, and carries out a column resize.
	/// </summary>
	public class CellCollection
	{
		private const int ResizeMargin = 3;

		private SmartGrid m_grid;
		private ArrayList m_cells = new ArrayList();
		private int m_border = 0;
		private int m_gridWidth = 0;
		private int m_gridHeight = 0;
		private Column m_resizeColumn = null;
		private int m_resizeEdge = 0;

		public CellCollection(SmartGrid grid)
		{
			m_grid = grid;
		}

		/// <summary>
		/// The width of all the columns and the height of all the rows, headers and border
		/// included, as Create found them.
		/// </summary>
		public int GridWidth
		{
			get { return m_gridWidth; }
		}

		public int GridHeight
		{
			get { return m_gridHeight; }
		}

		/// <summary>
		/// The data cell in view at that row and column, or null.
		/// </summary>
		public Cell this[int rowIndex, int columnIndex]
		{
			get
			{
				foreach (Cell cell in m_cells)
				{
					if (!cell.Header && cell.RowIndex == rowIndex && cell.ColumnIndex == columnIndex)
					{
						return cell;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// The cell, header cells included, under a point of the client area, or null.
		/// </summary>
		public Cell GetCellAtPoint(int x, int y)
		{
			foreach (Cell cell in m_cells)
			{
				if (cell.Bounds.Contains(x, y))
				{
					return cell;
				}
			}
			return null;
		}

		/// <summary>
		/// Lays out the cells in view: the row headers, the docked columns, then the columns from
		/// ScrollHPos on; the column headers, the docked rows, then the rows from ScrollVPos on.
		/// Returns false when the rows run out before they fill the height.
		/// </summary>
		public bool Create(int border, int width, int height)
		{
			m_cells.Clear();
			m_border = border;
			ColumnCollection columns = m_grid.Columns;
			RowCollection rows = m_grid.Rows;

			ArrayList colIndices = new ArrayList();
			ArrayList colX = new ArrayList();
			int x = border;
			m_gridWidth = 2 * border;
			if (m_grid.RowHeadersVisible)
			{
				colIndices.Add(-1);
				colX.Add(x);
				x += columns.HeaderColumn.Width;
				m_gridWidth += columns.HeaderColumn.Width;
			}
			for (int c = 0; c < columns.Count; c++)
			{
				m_gridWidth += columns[c].Width;
				if (x >= width || (c >= m_grid.DockedColumns && c < m_grid.DockedColumns + m_grid.ScrollHPos))
				{
					continue;
				}
				colIndices.Add(c);
				colX.Add(x);
				x += columns[c].Width;
			}

			ArrayList rowIndices = new ArrayList();
			ArrayList rowY = new ArrayList();
			int y = border;
			m_gridHeight = 2 * border;
			if (m_grid.ColumnHeadersVisible)
			{
				rowIndices.Add(-1);
				rowY.Add(y);
				y += rows.HeaderRow.Height;
				m_gridHeight += rows.HeaderRow.Height;
			}
			for (int r = 0; r < rows.Count; r++)
			{
				m_gridHeight += rows[r].Height;
				if (y >= height || (r >= m_grid.DockedRows && r < m_grid.DockedRows + m_grid.ScrollVPos))
				{
					continue;
				}
				rowIndices.Add(r);
				rowY.Add(y);
				y += rows[r].Height;
			}

			for (int i = 0; i < rowIndices.Count; i++)
			{
				int r = (int)rowIndices[i];
				Row row = r == -1 ? rows.HeaderRow : rows[r];
				for (int j = 0; j < colIndices.Count; j++)
				{
					int c = (int)colIndices[j];
					Column column = c == -1 ? columns.HeaderColumn : columns[c];
					m_cells.Add(new Cell(r, c, row, new Rectangle((int)colX[j], (int)rowY[i], column.Width, row.Height)));
				}
			}
			return y >= height;
		}

		/// <summary>
		/// Paints every cell in view and the border.
		/// </summary>
		public void Draw(Graphics g)
		{
			g.Clear(m_grid.GetColor((int)ColorIndices.mc_iDefaultGridBackground));
			foreach (Cell cell in m_cells)
			{
				DrawCell(g, cell);
			}
			if (m_border > 0)
			{
				g.DrawRectangle(SmartGrid.GetPen(m_grid.GetColor((int)ColorIndices.mc_iColorGridLine)), 0, 0, m_grid.Width - 1, m_grid.Height - 1);
			}
		}

		/// <summary>
		/// Header cells take the header colours, the active cell (its whole row with
		/// FullRowSelect) the selection colours and the column's SelectionStyle, odd rows the
		/// alternating ones, and the others the column's Style. A style's own colours win.
		/// </summary>
		private void DrawCell(Graphics g, Cell cell)
		{
			Column column = cell.ColumnIndex == -1 ? m_grid.Columns.HeaderColumn : m_grid.Columns[cell.ColumnIndex];
			bool selected = !cell.Header && cell.RowIndex == m_grid.ActiveRowIndex
				&& (m_grid.FullRowSelect || cell.ColumnIndex == m_grid.ActiveColumnIndex);
			ColorIndices back, fore;
			string styleName;
			if (cell.Header)
			{
				back = ColorIndices.mc_iColorHeaderBackground;
				fore = ColorIndices.mc_iColorHeaderText;
				styleName = null;
			}
			else if (selected)
			{
				back = ColorIndices.mc_iColorSelection;
				fore = ColorIndices.mc_iColorSelectionText;
				styleName = column.SelectionStyle;
			}
			else if (cell.RowIndex % 2 == 1)
			{
				back = ColorIndices.mc_iColorAlternatingRows;
				fore = ColorIndices.mc_iColorAlternatingText;
				styleName = column.AlternatingStyle;
			}
			else
			{
				back = ColorIndices.mc_iColorBackground;
				fore = ColorIndices.mc_iColorText;
				styleName = column.Style;
			}
			string[] data = cell.Row.StringData;
			if (cell.RowIndex == -1)
			{
				cell.Text = cell.ColumnIndex == -1 ? "" : column.HeaderText;
			}
			else
			{
				cell.Text = (data != null && cell.ColumnIndex >= 0 && cell.ColumnIndex < data.Length) ? data[cell.ColumnIndex] : "";
			}
			cell.Style = m_grid.GetStyle(styleName, cell);
			if (column.CustomizeCells)
			{
				cell = m_grid.RaiseCustomizeCell(cell);
			}

			Style style = cell.Style != null ? cell.Style : m_grid.GetStyle(null, cell);
			Color backColor = style.BackColor.IsEmpty ? m_grid.GetColor((int)back) : style.BackColor;
			Color foreColor = style.ForeColor.IsEmpty ? m_grid.GetColor((int)fore) : style.ForeColor;
			Font font = style.Font != null ? style.Font : SmartGrid.DefaultFont;
			Rectangle rc = cell.Bounds;
			g.FillRectangle(SmartGrid.GetBrush(backColor), rc);

			Rectangle textRc = rc;
			if (cell.Image != null)
			{
				int w = Math.Min(cell.Image.Width, rc.Width);
				int h = Math.Min(cell.Image.Height, rc.Height);
				// An image goes above the text only where the cell is tall enough for both.
				if (style.ImagePosition == ImagePosition.Top && rc.Height >= h + font.Height)
				{
					g.DrawImage(cell.Image, new Rectangle(Place(style.ImageAlignment, rc.X, rc.Width, w), rc.Y, w, h));
					textRc = new Rectangle(rc.X, rc.Y + h, rc.Width, rc.Height - h);
				}
				else
				{
					g.DrawImage(cell.Image, new Rectangle(rc.X + 1, rc.Y + (rc.Height - h) / 2, w, h));
					textRc = new Rectangle(rc.X + w + 2, rc.Y, Math.Max(rc.Width - w - 2, 0), rc.Height);
				}
			}
			if (cell.Text != null && cell.Text.Length > 0)
			{
				// A named style places the text; otherwise the column does.
				Alignment alignment = style.Name != null ? style.TextAlignment : column.Alignment;
				StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
				format.Alignment = alignment == Alignment.Near ? StringAlignment.Near : alignment == Alignment.Center ? StringAlignment.Center : StringAlignment.Far;
				format.LineAlignment = StringAlignment.Center;
				g.DrawString(cell.Text, font, SmartGrid.GetBrush(foreColor), textRc, format);
			}
			if (m_grid.GridLines && column.GridLine)
			{
				Pen pen = SmartGrid.GetPen(m_grid.GetColor((int)ColorIndices.mc_iColorGridLine));
				g.DrawLine(pen, rc.Right - 1, rc.Top, rc.Right - 1, rc.Bottom - 1);
				g.DrawLine(pen, rc.Left, rc.Bottom - 1, rc.Right - 1, rc.Bottom - 1);
			}
		}

		private static int Place(Alignment alignment, int x, int width, int size)
		{
			if (alignment == Alignment.Center)
			{
				return x + (width - size) / 2;
			}
			return alignment == Alignment.Far ? x + width - size : x;
		}

		/// <summary>
		/// Accepts a row and a column index inside the grid, or -1, and has the old and the new
		/// cell (their rows, with FullRowSelect) drawn again.
		/// </summary>
		public bool ActiveCellChanged(int oldRow, int oldCol, int newRow, int newCol)
		{
			if (newRow < -1 || newRow >= m_grid.Rows.Count || newCol < -1 || newCol >= m_grid.Columns.Count)
			{
				return false;
			}
			foreach (Cell cell in m_cells)
			{
				if (!cell.Header && ((cell.RowIndex == oldRow && (m_grid.FullRowSelect || cell.ColumnIndex == oldCol))
					|| (cell.RowIndex == newRow && (m_grid.FullRowSelect || cell.ColumnIndex == newCol))))
				{
					m_grid.SetChangeLocal(cell);
				}
			}
			return true;
		}

		/// <summary>
		/// Starts a resize when the point is on the right edge of a column header.
		/// </summary>
		public bool BeginResize(int x, int y)
		{
			foreach (Cell cell in m_cells)
			{
				if (cell.RowIndex == -1 && cell.ColumnIndex != -1 && y >= cell.Bounds.Top && y < cell.Bounds.Bottom
					&& Math.Abs(x - cell.Bounds.Right) <= ResizeMargin)
				{
					m_resizeColumn = m_grid.Columns[cell.ColumnIndex];
					m_resizeEdge = cell.Bounds.Right;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Draws the moving edge; dx is the start point less the mouse point.
		/// </summary>
		public void DrawDragDrop(Graphics g, int dx, int dy)
		{
			if (m_resizeColumn != null)
			{
				g.DrawLine(SmartGrid.GetPen(m_grid.GetColor((int)ColorIndices.mc_iColorGridLine)), m_resizeEdge - dx, 0, m_resizeEdge - dx, m_grid.Height);
			}
		}

		/// <summary>
		/// Gives the column its new width, at least one pixel, and says whether it changed.
		/// </summary>
		public bool FinishResize(int dx, int dy)
		{
			if (m_resizeColumn == null)
			{
				return false;
			}
			int width = Math.Max(m_resizeColumn.Width - dx, 1);
			bool changed = width != m_resizeColumn.Width;
			m_resizeColumn.Width = width;
			m_resizeColumn = null;
			return changed;
		}
	}
}
