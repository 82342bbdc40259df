/*
 * SmartGrid is a Windows Forms control that lays out a grid of cells, draws them into an
 * off-screen bitmap and copies that bitmap to the screen on each paint. Rows come from a
 * DataConnector, read in chunks that can stop once the visible height is filled, or from an IList
 * or IListSource bound through a CurrencyManager. Styles, columns, image lists and grid properties
 * can be loaded from XML. A draw state set by SetChangeGlobal, SetChangeLocal and SetChangeScroll
 * tells OnPaint whether Validate must rebuild the cells before the buffer is redrawn. Scroll bars
 * are created on demand, and their positions, counted after docked rows and columns, drive
 * EnsureVisible, while the active row and column stay in step with the CurrencyManager position.
 */
namespace Renvaren.Controls.SmartGrid
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
    using System.Runtime.CompilerServices;
	using System.Windows.Forms;
	using System.Xml;

	public class SmartGrid : Control
	{
		#region Public members

		/// <summary>
		/// The same value sets the initial height of the horizontal bar as well as the width of the
		/// vertical bar.
		/// </summary>
		public const int DefaultScrollWidth = 12;
		public const int DefaultColumnHeaderHeight = 20;
		public const int DefaultRowHeaderWidth = 12;
		/// <summary>
		/// Static, so one setting affects every grid; OnKeyDown moves the selection only while it
		/// is true.
		/// </summary>
		public static bool KeyNavigation = false;

		public static Font DefaultFont = new Font("Tahoma", 8f, FontStyle.Regular);
		public static Color DefaultForeColor = SystemColors.WindowText;
		public static Color DefaultBackColor = SystemColors.Window;

		/// <summary>
		/// New columns in LoadData use this width, and ScrollHUpdate uses it to estimate how many
		/// columns fit per page; DefaultRowHeight plays the same roles for rows from a data source
		/// and for ScrollVUpdate.
		/// </summary>
		public static int DefaultColumnWidth = 75;
		public static int DefaultRowHeight = 16;
		
		/// <summary>
		/// Stored as the width of the column collection's header column rather than in a field of
		/// the grid.
		/// </summary>
		public int RowHeaderWidth
		{
			get { return m_colColumns.HeaderColumn.Width; }
			set { m_colColumns.HeaderColumn.Width = value; }
		}

		/// <summary>
		/// Stored as the height of the row collection's header row; a change forces a full rebuild.
		/// </summary>
		public int ColumnHeaderHeight
		{
			get { return m_colRows.HeaderRow.Height; }
			set
			{
				m_colRows.HeaderRow.Height = value;
				SetChangeGlobal();
			}
		}

		public DataConnector DbConnector
		{
			get { return m_dbConnector; }
		}

		/// <summary>
		/// Negative values become 0. A change re-clamps the horizontal position, because the scroll
		/// range counts only the columns after the docked ones.
		/// </summary>
		public int DockedColumns
		{
			get { return m_cDockedCols; }
			set
			{
				if (value < 0)
				{
					value = 0;
				}
				if (m_cDockedCols != value)
				{
					m_cDockedCols = value;
					ScrollHUpdate(ScrollHPos);
					SetChangeGlobal();
				}
			}
		}

		public int DockedRows
		{
			get { return m_cDockedRows; }
			set
			{
				if (value < 0)
				{
					value = 0;
				}
				if (m_cDockedRows != value)
				{
					m_cDockedRows = value;
					ScrollVUpdate(ScrollVPos);
					SetChangeGlobal();
				}
			}
		}

		public StyleCollection Styles
		{
			get { return m_colStyles; }
		}

		public ColumnCollection Columns
		{
			get { return m_colColumns; }
		}

		public RowCollection Rows
		{
			get { return m_colRows; }
		}

		public CellCollection Cells
		{
			get { return m_colCells; }
		}

		public bool ColumnHeadersVisible
		{
			get { return m_bColumnHeadersVisible; }
			set
			{
				if (m_bColumnHeadersVisible != value)
				{
					m_bColumnHeadersVisible = value;
					SetChangeGlobal();
				}
			}
		}

		public bool GridLines
		{
			get { return m_bGridLines; }
			set
			{
				if (m_bGridLines != value)
				{
					m_bGridLines = value;
					SetChangeGlobal();
				}
			}
		}

		public bool AllowResize
		{
			get { return m_bAllowResize; }
			set { m_bAllowResize = value; }
		}

		/// <summary>
		/// The grid font is the font of the default non-header style; GetStyle falls back to that
		/// style for cells with no named style.
		/// </summary>
		public override Font Font
		{
			get { return m_DefaultStyle.Font; }
			set
			{
				if (m_DefaultStyle.Font != value)
				{
					m_DefaultStyle.Font = value;
					SetChangeGlobal();
				}
			}
		}

		public Font HeaderFont
		{
			get { return m_DefaultHeaderStyle.Font; }
			set
			{
				if (m_DefaultHeaderStyle.Font != value)
				{
					m_DefaultHeaderStyle.Font = value;
					SetChangeGlobal();
				}
			}
		}

		public bool RowHeadersVisible
		{
			get { return m_bRowHeadersVisible; }
			set
			{
				if (m_bRowHeadersVisible != value)
				{
					m_bRowHeadersVisible = value;
					SetChangeGlobal();
				}
			}
		}

		public bool Border
		{
			get { return m_border; }
			set
			{
				if (value != m_border)
				{
					m_border = value;
					SetChangeGlobal();
				}
			}
		}

		public bool FullRowSelect
		{
			get { return m_bFullRowSelect; }
			set
			{
				if (value != m_bFullRowSelect)
				{
					m_bFullRowSelect = value;
					SetChangeGlobal();
				}
			}
		}

		/// <summary>
		/// Each color property reads and writes one slot of m_Colors picked by its ColorIndices
		/// value; assigning the value already stored does nothing, and any other value forces a
		/// full rebuild.
		/// </summary>
		public Color AlternatingBackColor
		{
			get { return m_Colors[(int)ColorIndices.mc_iColorAlternatingRows]; }
			set
			{
				if (m_Colors[(int)ColorIndices.mc_iColorAlternatingRows] != value)
				{
					m_Colors[(int)ColorIndices.mc_iColorAlternatingRows] = value;
					SetChangeGlobal();
				}
			}
		}

		/// <summary>
		/// Declared without override, so code that holds the grid as a Control reaches the base
		/// property, not this color slot; ForeColor below behaves the same way.
		/// </summary>
		public Color BackColor
		{
			get { return m_Colors[(int)ColorIndices.mc_iColorBackground]; }
			set
			{
				if (m_Colors[(int)ColorIndices.mc_iColorBackground] != value)
				{
					m_Colors[(int)ColorIndices.mc_iColorBackground] = value;
					SetChangeGlobal();
				}
			}
		}

		public Color HeaderBackColor
		{
			get { return m_Colors[(int)ColorIndices.mc_iColorHeaderBackground]; }
			set
			{
				if (m_Colors[(int)ColorIndices.mc_iColorHeaderBackground] != value)
				{
					m_Colors[(int)ColorIndices.mc_iColorHeaderBackground] = value;
					SetChangeGlobal();
				}
			}
		}

		public Color SelectionBackColor
		{
			get { return m_Colors[(int)ColorIndices.mc_iColorSelection]; }
			set
			{
				if (m_Colors[(int)ColorIndices.mc_iColorSelection] != value)
				{
					m_Colors[(int)ColorIndices.mc_iColorSelection] = value;
					SetChangeGlobal();
				}
			}
		}

		public Color AlternatingForeColor
		{
			get { return m_Colors[(int)ColorIndices.mc_iColorAlternatingText]; }
			set
			{
				if (m_Colors[(int)ColorIndices.mc_iColorAlternatingText] != value)
				{
					m_Colors[(int)ColorIndices.mc_iColorAlternatingText] = value;
					SetChangeGlobal();
				}
			}
		}

		public Color ForeColor
		{
			get { return m_Colors[(int)ColorIndices.mc_iColorText]; }
			set
			{
				if (m_Colors[(int)ColorIndices.mc_iColorText] != value)
				{
					m_Colors[(int)ColorIndices.mc_iColorText] = value;
					SetChangeGlobal();
				}
			}
		}

		public Color HeaderForeColor
		{
			get { return m_Colors[(int)ColorIndices.mc_iColorHeaderText]; }
			set
			{
				if (m_Colors[(int)ColorIndices.mc_iColorHeaderText] != value)
				{
					m_Colors[(int)ColorIndices.mc_iColorHeaderText] = value;
					SetChangeGlobal();
				}
			}
		}

		public Color SelectionForeColor
		{
			get { return m_Colors[(int)ColorIndices.mc_iColorSelectionText]; }
			set
			{
				if (m_Colors[(int)ColorIndices.mc_iColorSelectionText] != value)
				{
					m_Colors[(int)ColorIndices.mc_iColorSelectionText] = value;
					SetChangeGlobal();
				}
			}
		}

		/// <summary>
		/// A separate slot from BackColor, with AppWorkspace as its default instead of Window.
		/// </summary>
		public Color BackgroundColor
		{
			get { return m_Colors[(int)ColorIndices.mc_iDefaultGridBackground]; }
			set
			{
				if (m_Colors[(int)ColorIndices.mc_iDefaultGridBackground] != value)
				{
					m_Colors[(int)ColorIndices.mc_iDefaultGridBackground] = value;
					SetChangeGlobal();
				}
			}
		}

		public Color GridLineColor
		{
			get { return m_Colors[(int)ColorIndices.mc_iColorGridLine]; }
			set
			{
				if (m_Colors[(int)ColorIndices.mc_iColorGridLine] != value)
				{
					m_Colors[(int)ColorIndices.mc_iColorGridLine] = value;
					SetChangeGlobal();
				}
			}
		}

		/// <summary>
		/// Reloads rows from the connector and keeps the existing columns.
		/// </summary>
		public void Reload()
		{
			LoadData(false);
		}

		/// <summary>
		/// Rows are cleared first, so a failed Open leaves the grid with no rows and unchanged
		/// columns. The mapping is kept in m_mapLast so that later delayed chunks, read from
		/// OnPaint or the DelayLoad setter, build rows the same way. With m_iInsertIndex at -1 the
		/// index test holds, so the delay flag alone decides chunking. Without delay the first
		/// chunk reads everything and the connector closes. With delay a second chunk is read at
		/// once, and any rows still unread stay for OnPaint.
		/// </summary>
		public void LoadData(bool bCreateColumns)
		{
			m_colRows.Clear();
			try
			{
				CloseConnector();

				if (!m_dbConnector.Open())
				{
					return;
				}

				m_mapLast = m_dbConnector.Mapping;
				m_iInsertIndex = -1;
				if (LoadDataChunk((m_bDelayLoad) && (m_iInsertIndex <= m_colRows.Count)))
				{
					CloseConnector();
				}
				else
				{
					if (LoadDataChunk(m_bDelayLoad && (m_iInsertIndex <= m_colRows.Count)))
					{
						CloseConnector();
					}
				}
			}
			catch (Exception e)
			{
				// Rows added before the failure stay in the grid, the connector is closed and the
				// exception goes to the caller.
				CloseConnector();
				throw e;
			}
			// Existing columns are not cleared, so each call with true appends one column per
			// mapping name, using the name for both constructor arguments.
			if (bCreateColumns) foreach(string strName in m_mapLast.Names)
				m_colColumns.Add(new Column(DefaultColumnWidth, strName,strName));
		}

		public void CloseConnector()
		{
			if (m_dbConnector.IsOpen)
			{
				m_dbConnector.Close();
			}
		}

		/// <summary>
		/// Turning delay off while the connector is still open reads all remaining rows at once;
		/// errors are ignored and the connector is closed either way.
		/// </summary>
		public bool DelayLoad
		{
			get { return m_bDelayLoad; }
			set
			{
				if (m_bDelayLoad != value)
				{
					m_bDelayLoad = value;
					if ((!m_bDelayLoad) && m_dbConnector.IsOpen)
					{
						try
						{
							LoadDataChunk(false);
						}
						catch
						{
						}
						finally
						{
							CloseConnector();
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads from the connector's current position, subtracting each row's height from the
		/// control height. With bDelay it returns false right after the row that makes the
		/// remainder negative, so that row is already added. Height 100 with 16-pixel rows stops
		/// after 7 rows (100 - 112 = -12). True means MoveNext ran out, so the caller can close the
		/// connector.
		/// </summary>
		private bool LoadDataChunk(bool bDelay)
		{
			int iHeightLeft = Height;
			while (m_dbConnector.MoveNext())
			{
				Row row = new Row(m_dbConnector.Current, m_mapLast);

				m_colRows.Add(row);

				iHeightLeft -= row.Height;

				if (bDelay && (iHeightLeft < 0))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Reading this property has a side effect: it calls Validate, which may rebuild the cells
		/// and move the state to Changed. It tells whether the cells needed that rebuild.
		/// </summary>
		protected internal bool Dirty
		{
			get
			{
				// Read before Validate, because Validate moves Empty or Scrolled to Changed.
				bool bDirty = (m_drawState == DrawState.Scrolled || m_drawState == DrawState.Empty);
				Validate();
				return bDirty;
			}
		}

		/// <summary>
		/// A named style comes from the style collection. When the name is null or the lookup
		/// yields null, header cells get the default header style and all other cells get the
		/// default style.
		/// </summary>
		internal Style GetStyle(string name, Cell cell)
		{
			Style style = null;
			if (name != null)
			{
				style = m_colStyles[name];
			}
			if (style == null)
			{
				if (cell.Header)
				{
					style = m_DefaultHeaderStyle;
				}
				else
				{
					style = m_DefaultStyle;
				}
			}
			return style;
		}

		public event EventHandler Scroll;

		public event CustomizeCellHandler CustomizeCell;

		public event CellClickHandler CellClick;

		public event CellClickHandler HeaderClick;

		/// <summary>
		/// Handlers may swap the cell through the event args; the caller gets back whatever e.Cell
		/// holds after all handlers have run.
		/// </summary>
		internal Cell RaiseCustomizeCell(Cell cell)
		{
			CustomizeCellEventArgs e = new CustomizeCellEventArgs(cell);

			if (CustomizeCell != null)
			{
				CustomizeCell(this, e);
			}
			return e.Cell;
		}

		/// <summary>
		/// colorIndex is a ColorIndices value cast to int and is not range-checked here.
		/// </summary>
		internal Color GetColor(int colorIndex)
		{
			return m_Colors[colorIndex];
		}

		public Cell SelectedCell
		{
			get { return m_colCells[m_activeRowIndex, m_activeColumnIndex]; }
		}

		/// <summary>
		/// Changes only the row; the current column index is passed through unchanged, as
		/// ActiveColumnIndex does the other way round.
		/// </summary>
		public int ActiveRowIndex
		{
			get { return m_activeRowIndex; }
			set
			{
				this.ActivateCell(value, m_activeColumnIndex);
			}
		}

		public int ActiveColumnIndex
		{
			get { return m_activeColumnIndex; }
			set
			{
				this.ActivateCell(m_activeRowIndex, value);
			}
		}

		public event EventHandler SelectionChanged;

		internal void RaiseSelectionChanged()
		{
			if (SelectionChanged != null)
			{
				SelectionChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// A null cell, such as a click outside every cell, clears the selection to -1, -1.
		/// </summary>
		private void ActivateCell(Cell cell)
		{
			if (cell != null)
			{
				ActivateCell(cell.RowIndex, cell.ColumnIndex);
			}
			else
			{
				ActivateCell(-1, -1);
			}
		}

		/// <summary>
		/// The new indices are stored before anything else. Setting the CurrencyManager position
		/// can fire CurrentChanged, and OnListCurrentChanged then sees matching indices and does
		/// nothing. Indices are not range-checked here. If the cell collection rejects the change,
		/// the fields still hold the new values but the grid does not scroll and no event is
		/// raised. A row of -1 is not pushed to the list manager.
		/// </summary>
		public void ActivateCell(int rowIndex, int columnIndex)
		{
			int oldRow = m_activeRowIndex;
			int oldCol = m_activeColumnIndex;
			m_activeRowIndex = rowIndex;
			m_activeColumnIndex = columnIndex;
			if (m_activeColumnIndex != oldCol || m_activeRowIndex != oldRow)
			{
				if (m_colCells.ActiveCellChanged(oldRow, oldCol, m_activeRowIndex, m_activeColumnIndex))
				{
					this.EnsureVisible(m_activeRowIndex, m_activeColumnIndex);
					if (m_listManager != null && m_activeRowIndex != -1)
					{
						m_listManager.Position = m_activeRowIndex;
					}
					this.RaiseSelectionChanged();
				}
			}
		}

		/// <summary>
		/// Docked rows and columns never scroll, so the indices are first made relative to the
		/// first scrollable one and negative results are skipped. A target at or before the current
		/// top or left becomes the new top or left. Otherwise the loop adds item sizes from the
		/// current top onward and drops items from the front while the sum exceeds the free space.
		/// Height 100, header 20, rows 16, top 0, target 6: rows 0-4 fill exactly 100, row 5 pushes
		/// top to 1, row 6 pushes it to 2, so ScrollVPos becomes 2.
		/// </summary>
		public void EnsureVisible(int rowIndex, int columnIndex)
		{
			int rowHeight;
			int height;
			int h;
			int topRowNumber;
			int rowSum;
			int i, toRowNumber;
			int rowIndex2 = rowIndex - DockedRows;
			if ((ScrollVVisible && (rowIndex2 >= 0)))
			{
				topRowNumber = ScrollVPos;
				if (rowIndex2 <= topRowNumber)
				{
					ScrollVPos = rowIndex2;
				}
				else
				{
					// The horizontal bar covers the bottom of the control when visible, so its
					// height is not usable space.
					height = ScrollHVisible ? Height - m_iScrollHeight : Height;
					h = ColumnHeadersVisible ? ColumnHeaderHeight : 0;
					for (i = 0; i < DockedRows; ++i)
					{
						h += m_colRows[i].Height;
					}
					rowSum = h;
					for (i = topRowNumber, toRowNumber = m_colRows.Count - 1; i <= toRowNumber; ++i)
					{
						rowHeight = m_colRows[i + DockedRows].Height;
						rowSum += rowHeight;
						// Breaking when the top passes i covers a target row taller than the free
						// space; that row then becomes the top.
						for (; rowSum > height; )
						{
							rowSum -= m_colRows[topRowNumber + DockedRows].Height;
							++topRowNumber;
							if (topRowNumber > i)
							{
								break;
							}
						}
						if (i == rowIndex2)
						{
							ScrollVPos = topRowNumber;
							break;
						}
					}
				}
			}
			// The horizontal pass mirrors the vertical one with column widths; its early returns
			// are safe because nothing follows it.
			int colIndex = columnIndex - DockedColumns;
			if ((ScrollHVisible && (colIndex >= 0)))
			{
				int columnWidth;
				int width;
				int w;
				int leftColumnNumber;
				int columnSum;
				int toColumnNumber;
				leftColumnNumber = ScrollHPos;
				if (colIndex <= leftColumnNumber)
				{
					ScrollHPos = colIndex;
					return;
				}
				width = ScrollVVisible ? Width - m_iScrollWidth : Width;
				w = RowHeadersVisible ? RowHeaderWidth : 0;
				for (int j = 0; j < DockedColumns; ++j)
				{
					w += m_colColumns[j].Width;
				}
				columnSum = w;
				for (i = leftColumnNumber, toColumnNumber = m_colColumns.Count - 1; i <= toColumnNumber; ++i)
				{
					columnWidth = m_colColumns[i + DockedColumns].Width;
					columnSum += columnWidth;
					for (; columnSum > width; )
					{
						columnSum -= m_colColumns[leftColumnNumber + DockedColumns].Width;
						++leftColumnNumber;
						if (leftColumnNumber > i)
						{
							break;
						}
					}
					if (i == colIndex)
					{
						ScrollHPos = leftColumnNumber;
						return;
					}
				}
			}
		}

		// Reagujem na klik v bunke
		override protected void OnClick(EventArgs e)
		{
			base.OnClick(e);
			// EventArgs carries no position, so the cursor is read and converted to client
			// coordinates. Header cells raise HeaderClick, other cells raise CellClick, and clicks
			// outside every cell raise nothing.
			Point p = PointToClient(Control.MousePosition);
			Cell cell = m_colCells.GetCellAtPoint(p.X, p.Y);
			if (cell != null)
			{
				if (cell.Header)
				{
					RaiseCellClick(HeaderClick, cell);
				}
				else
				{
					RaiseCellClick(CellClick, cell);
				}
			}
		}

		private void RaiseCellClick(CellClickHandler handler, Cell cell)
		{
			if (handler != null)
			{
				handler(this, new CellEventArgs(cell));
			}
		}

		// Sipky su vstupne klavesy grid-u, nie presun fokusu
		override protected bool IsInputKey(Keys keyData)
		{
			// Marking the arrows as input keys makes them reach OnKeyDown instead of moving focus
			// to another control.
			switch (keyData)
			{
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		// Kurzorova navigacia v grid-e
		override protected void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// Each move happens only while it stays inside the row or column count. With nothing
			// selected (both -1), Down goes to row 0 while the column stays -1. Enter raises
			// CellClick for the selected cell instead of moving.
			if (KeyNavigation && !e.Handled)
			{
				int colDelta = 0, rowDelta = 0;
				switch (e.KeyData)
				{
					case Keys.Left:
						if (m_activeColumnIndex > 0)
						{
							colDelta = -1;
						}
						break;
					case Keys.Right:
						if (m_activeColumnIndex < m_colColumns.Count - 1)
						{
							colDelta = +1;
						}
						break;
					case Keys.Up:
						if (m_activeRowIndex > 0)
						{
							rowDelta = -1;
						}
						break;
					case Keys.Down:
						if (m_activeRowIndex < m_colRows.Count - 1)
						{
							rowDelta = +1;
						}
						break;
					case Keys.Enter:
						if (SelectedCell != null)
						{
							RaiseCellClick(CellClick, SelectedCell);
						}
						break;
					default:
						break;
				}
				if (colDelta != 0 || rowDelta != 0)
				{
					ActivateCell(m_activeRowIndex + rowDelta, m_activeColumnIndex + colDelta);
				}
			}
		}


		//-------- Presovanie mysi


		override protected void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// When a resize may start at the point, a drag record begins and the repaint shows the
			// drag outline. Otherwise the cell under the point is activated, and with a context
			// menu set the timer starts. Releasing the button before it ticks stops it, so the
			// menu opens only on a press-and-hold.
			if (AllowResize && m_colCells.BeginResize(e.X, e.Y))
			{
				m_dragDrop = new clsDragDrop(e.X, e.Y);
				Invalidate();
			}
			else
			{
				Cell cell = m_colCells.GetCellAtPoint(e.X, e.Y);
				this.ActivateCell(cell);
				if (m_ContextMenu != null)
				{
					m_Timer.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Holds the press point and the offset from it. The offset is start minus current, so
		/// moving right or down gives negative dx or dy.
		/// </summary>
		internal class clsDragDrop
		{
			public int xs;
			public int ys;
			public int dx = 0;
			public int dy = 0;

			public clsDragDrop(int x, int y)
			{
				xs = x;
				ys = y;
			}

			public void Update(int x, int y)
			{
				dx = xs - x;
				dy = ys - y;
			}
		}

		override protected void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (m_dragDrop != null)
			{
				m_dragDrop.Update(e.X, e.Y);
				// Each move repaints so OnPaint draws the drag outline with the latest offsets.
				Invalidate();
			}
		}

		override protected void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// Any release cancels a pending context-menu tick.
			m_Timer.Enabled = false;
			if (m_dragDrop != null)
			{
				m_dragDrop.Update(e.X, e.Y);
				// A full rebuild follows only when the cell collection reports that sizes changed;
				// the drag ends in both cases.
				if (m_colCells.FinishResize(m_dragDrop.dx, m_dragDrop.dy))
				{
					SetChangeGlobal();
				}
				m_dragDrop = null;
			}
		}

		public ContextMenu ContextMenu
		{
			get { return m_ContextMenu; }
			set { m_ContextMenu = value; }
		}

		/// <summary>
		/// The timer acts as a one-shot: it is disabled before the menu opens at the current cursor
		/// position, and a menu or control already disposed is ignored.
		/// </summary>
		private void OnTimerTick(object sender, EventArgs e)
		{
			try
			{
				m_Timer.Enabled = false;
				if (ContextMenu != null)
				{
					ContextMenu.Show(this, PointToClient(Control.MousePosition));
				}
			}
			catch (System.ObjectDisposedException)
			{ }
		}

		// Pre zrychlenie kreslenia nezaujimavych casti
		override protected void OnPaintBackground(PaintEventArgs e)
		{
			// empty
		}

		override protected void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// A false result from RedrawBackBuffer means the cells were not all loaded, so with
			// delayed loading one more chunk is read and the connector is closed when it runs out
			// or fails.
			if (m_drawState != DrawState.Valid)
			{
				if (!RedrawBackBuffer())
				{
					if (DelayLoad && m_dbConnector.IsOpen)
					{
						try
						{
							if (LoadDataChunk(true))
							{
								CloseConnector();
							}
						}
						catch
						{
							CloseConnector();
						}
					}
				}
			}
			// The drag outline is drawn straight to the screen after the copy, so the back buffer
			// never contains it.
			e.Graphics.DrawImage(m_bmpBuffer, 0, 0);
			if (m_dragDrop != null)
			{
				m_colCells.DrawDragDrop(e.Graphics, m_dragDrop.dx, m_dragDrop.dy);
			}
		}

		override protected void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Only bars that are shown are repositioned. The buffers are rebuilt here only if they
			// already exist; the first ones are made on the first paint.
			if (ScrollVVisible)
			{
				ScrollVSetBounds();
			}
			if (ScrollHVisible)
			{
				ScrollHSetBounds();
			}
			if (m_grBuffer != null)
			{
				UpdateDoubleBuffering();
			}
			Invalidate();
		}

		public Cell GetCellAtPoint(Point clientCoords)
		{
			return m_colCells.GetCellAtPoint(clientCoords.X, clientCoords.Y);
		}

		public override void Refresh()
		{
			// Forcing Empty makes the next paint rebuild the cells as well as redraw them.
			m_drawState = DrawState.Empty;
			base.Refresh();
		}

		private bool Validate()
		{
			bool bLoaded = true;
			// Work is done only for Empty or Scrolled. The cell collection gets the border
			// thickness (1 or 0) and the control size. Bar visibility is recomputed only while the
			// position is 0, so a scrolled grid keeps its bar. Pending scroll deltas are dropped
			// and the state becomes Changed, meaning cells are current but the buffer is not yet
			// drawn.
			if ((DrawState.Empty == m_drawState) || (DrawState.Scrolled == m_drawState))
			{
				bLoaded = m_colCells.Create(m_border ? 1 : 0, Width, Height);
				if (ScrollHPos == 0)
				{
					ShowScrollH(Width <= m_colCells.GridWidth);
				}
				if (ScrollVPos == 0)
				{
					ShowScrollV(Height <= m_colCells.GridHeight);
				}
				m_scrollDifH = 0;
				m_scrollDifV = 0;
				m_drawState = DrawState.Changed;
			}
			return bLoaded;
		}

		private void UpdateDoubleBuffering()
		{
			// Bitmap rejects a zero width or height, so a collapsed control still gets a 1 by 1
			// buffer.
			int sx = Width;
			int sy = Height;
			if (sx < 1)
			{
				sx = 1;
			}
			if (sy < 1)
			{
				sy = 1;
			}
			if (m_grBuffer != null)
			{
				m_grBuffer.Dispose();
			}
			if (m_bmpBuffer != null)
			{
				m_bmpBuffer.Dispose();
			}
			if (m_grTmp != null)
			{
				m_grTmp.Dispose();
			}
			if (m_bmpTmp != null)
			{
				m_bmpTmp.Dispose();
			}
			// Both bitmap and graphics pairs are recreated at the new size, and Empty forces a
			// full rebuild into them.
			m_bmpBuffer = new System.Drawing.Bitmap(sx, sy);
			m_grBuffer = Graphics.FromImage(m_bmpBuffer);
			m_bmpTmp = new System.Drawing.Bitmap(sx, sy);
			m_grTmp = Graphics.FromImage(m_bmpTmp);
			m_drawState = DrawState.Empty;
		}

		/// <summary>
		/// Creates the buffers on first use, rebuilds the cells if needed, draws them and marks the
		/// buffer Valid; the result is Validate's load flag.
		/// </summary>
		private bool RedrawBackBuffer()
		{
			if (m_grBuffer == null)
			{
				UpdateDoubleBuffering();
			}
			bool bLoaded = Validate();

			m_colCells.Draw(m_grBuffer);
			m_drawState = DrawState.Valid;
			return bLoaded;
		}

		//---- Vykreslenie a scrollovanie
		// Znamy velkost bitmapy, ktora ide vykreslit, tato bitmapa sa kopce do grafickeho kontextu

		private enum DrawState
		{
			/// <summary>
			/// Empty: cells must be rebuilt. Valid: the buffer matches the grid. Scrolled: only
			/// scroll offsets changed. Changed: cells are current but the buffer must be redrawn.
			/// </summary>
			Empty = -1,
			Valid = 0,
			Scrolled = 1,
			Changed = 2
		};

		/// <summary>
		/// Starts as Empty (set in the constructor), so the first paint builds everything.
		/// </summary>
		private DrawState m_drawState;
		/// <summary>
		/// Scroll steps accumulated since the last rebuild; Validate resets them to 0.
		/// </summary>
		private int m_scrollDifV = 0;
		private int m_scrollDifH = 0;

		/// <summary>
		/// Empty stays Empty, and Changed is raised to Empty; both return before Invalidate.
		/// Otherwise the steps add up and a net of zero marks the buffer Valid again: scrolling
		/// down 1 then up 1 gives +1 then -1, so difH stays 0 and difV returns to 0.
		/// </summary>
		private void SetChangeScroll(int difH, int difV)
		{
			if (m_drawState == DrawState.Empty)
			{
				return;
			}
			if (m_drawState == DrawState.Changed)
			{
				m_drawState = DrawState.Empty;
				return;
			}
			m_scrollDifH += difH;
			m_scrollDifV += difV;
			if (m_scrollDifH == 0 && m_scrollDifV == 0)
			{
				m_drawState = DrawState.Valid;
			}
			else
			{
				m_drawState = DrawState.Scrolled;
			}
			Invalidate();
		}

		internal void SetChangeLocal(Cell cell)
		{
			// Empty already covers every change; Scrolled is raised to Empty without an
			// Invalidate. Valid or Changed becomes Changed, which redraws the buffer without
			// rebuilding the cells.
			if (m_drawState == DrawState.Empty)
			{
				return;
			}
			else if (m_drawState == DrawState.Scrolled)
			{
				m_drawState = DrawState.Empty;
				return;
			}
			m_drawState = DrawState.Changed;
			Invalidate();
		}

		/// <summary>
		/// The strongest change: cells are rebuilt and the buffer redrawn on the next paint.
		/// </summary>
		internal void SetChangeGlobal()
		{
			m_drawState = DrawState.Empty;
			Invalidate();
		}
		#endregion

		//---- Scrollbar stuff

		#region ScrollBar functions

		public int ScrollWidth
		{
			get { return m_iScrollWidth; }
			// Only the vertical bar is re-bounded; the horizontal bar always spans the full width.
			set
			{
				if (m_iScrollWidth != value)
				{
					m_iScrollWidth = value;
					if (ScrollVVisible)
					{
						ScrollVSetBounds();
					}
				}
			}
		}

		public int ScrollHeight
		{
			get { return m_iScrollHeight; }
			set
			{
				if (m_iScrollHeight != value)
				{
					m_iScrollHeight = value;
					if (ScrollHVisible)
					{
						ScrollHSetBounds();
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds and re-clamps the horizontal position to the new column count.
		/// </summary>
		internal void OnColumnsChanged()
		{
			SetChangeGlobal();
			ScrollHUpdate(ScrollHPos);
		}

		public bool ScrollHVisible
		{
			get
			{
				if (m_hScrollBar == null)
				{
					return false;
				}
				return m_hScrollBar.Visible;
			}
		}

		// automaticky sa vola ked sa meni velkost kontrolu
		private void ScrollHSetBounds()
		{
			// Spans the full width along the bottom edge; the vertical bar is shortened to stop
			// above it.
			m_hScrollBar.Bounds = new Rectangle(0, Height - m_iScrollHeight, Width, m_iScrollHeight);
		}

		/// <summary>
		/// LargeChange estimates the columns per page as Width / DefaultColumnWidth minus docked
		/// columns, at least 1. A scroll bar's Value can reach at most Maximum - LargeChange + 1,
		/// so Maximum is padded to let the last scrollable column be the left one. Width 300, 1
		/// docked, 10 columns: LargeChange 3, maximum 8, Maximum 10, highest Value 8. Value is
		/// clamped to 0..maximum, and 0 wins when no column can scroll.
		/// </summary>
		private void ScrollHUpdate(int value)
		{
			if (m_hScrollBar == null)
			{
				return;
			}
			m_hScrollBar.Minimum = 0;
			int largeChange = Math.Max(Width / DefaultColumnWidth - m_cDockedCols, 1);
			m_hScrollBar.LargeChange = largeChange;
			int maximum = m_colColumns.Count - m_cDockedCols - 1;
			int realMaximum = maximum + largeChange - 1;
			if (realMaximum < 0)
			{
				realMaximum = 0;
			}
			m_hScrollBar.Maximum = realMaximum;
			if (value > maximum)
			{
				value = maximum;
			}
			if (value < 0)
			{
				value = 0;
			}
			m_hScrollBar.Value = value;
		}

		/// <summary>
		/// The bar is created once, added to Controls, and hidden or shown after that.
		/// ScrollHUpdate(0) runs before ValueChanged is attached, so that first setup does not
		/// reach ScrollHandler. Showing or hiding re-bounds the vertical bar, whose height depends
		/// on this bar.
		/// </summary>
		private void ShowScrollH(bool bShow)
		{
			if (!bShow)
			{
				if (ScrollHVisible)
				{
					m_hScrollBar.Visible = false;
					if (ScrollVVisible)
					{
						ScrollVSetBounds();
					}
				}
			}
			else
			{
				if (!ScrollHVisible)
				{
					if (m_hScrollBar == null)
					{
						m_hScrollBar = new HScrollBar();
						ScrollHSetBounds();
						m_hScrollBar.SmallChange = 1;
						ScrollHUpdate(0);
						Controls.Add(m_hScrollBar);
						m_hScrollBar.ValueChanged += new EventHandler(ScrollHandler);
					}
					else
					{
						ScrollHSetBounds();
					}
					m_hScrollBar.Visible = true;
					if (ScrollVVisible)
					{
						ScrollVSetBounds();
					}
				}
			}
		}

		private void OnScrollHorizontal()
		{
			// The step is the difference from the previous thumb position; moving from 2 to 5
			// gives +3.
			int iThumbpos = m_hScrollBar.Value;
			SetChangeScroll(iThumbpos - s_scrollLastH, 0);
			s_scrollLastH = iThumbpos;
		}

		public int ScrollHPos
		{
			get
			{
				if (m_hScrollBar != null)
				{
					return m_hScrollBar.Value;
				}
				return 0;
			}
			// Without a bar the value is ignored and the getter reports 0. With a bar, a value
			// outside Minimum..Maximum makes the scroll bar throw ArgumentOutOfRangeException.
			set
			{
				if (m_hScrollBar != null)
				{
					m_hScrollBar.Value = value;
				}
			}
		}

		/// <summary>
		/// Rebuilds and re-clamps the vertical position to the new row count.
		/// </summary>
		internal void OnRowsChanged()
		{
			SetChangeGlobal();
			ScrollVUpdate(ScrollVPos);
		}

		public bool ScrollVVisible
		{
			get
			{
				if (m_vScrollBar == null)
				{
					return false;
				}
				return m_vScrollBar.Visible;
			}
		}

		// automaticky sa vola ked sa meni velkost kontrolu
		private void ScrollVSetBounds()
		{
			// Placed along the right edge, shortened by the horizontal bar's height while that bar
			// is visible.
			int sizeY = Height;
			if (m_hScrollBar != null && m_hScrollBar.Visible)
			{
				sizeY -= m_iScrollHeight;
			}
			m_vScrollBar.Bounds = new Rectangle(Width - m_iScrollWidth, 0, m_iScrollWidth, sizeY);
		}

		/// <summary>
		/// Mirrors ScrollHUpdate with Height / DefaultRowHeight for the page size and the row count
		/// for the range.
		/// </summary>
		private void ScrollVUpdate(int value)
		{
			if (m_vScrollBar == null)
			{
				return;
			}
			m_vScrollBar.Minimum = 0;
			int largeChange = Math.Max(Height / DefaultRowHeight - m_cDockedRows, 1);
			m_vScrollBar.LargeChange = largeChange;
			int maximum = m_colRows.Count - m_cDockedRows - 1;
			int realMaximum = maximum + largeChange - 1;
			if (realMaximum < 0)
			{
				realMaximum = 0;
			}
			m_vScrollBar.Maximum = realMaximum;
			if (value > maximum)
			{
				value = maximum;
			}
			if (value < 0)
			{
				value = 0;
			}
			m_vScrollBar.Value = value;
		}

		/// <summary>
		/// Unlike ShowScrollH, nothing else is re-bounded here, because the horizontal bar's bounds
		/// do not depend on this bar.
		/// </summary>
		private void ShowScrollV(bool bShow)
		{
			if (!bShow)
			{
				if (ScrollVVisible)
				{
					m_vScrollBar.Visible = false;
				}
			}
			else
			{
				if (!ScrollVVisible)
				{
					if (m_vScrollBar == null)
					{
						m_vScrollBar = new VScrollBar();
						ScrollVSetBounds();
						m_vScrollBar.SmallChange = 1;
						ScrollVUpdate(0);
						Controls.Add(m_vScrollBar);
						m_vScrollBar.ValueChanged += new EventHandler(ScrollHandler);
					}
					else
					{
						ScrollVSetBounds();
					}
					m_vScrollBar.Visible = true;
				}
			}
		}

		private void OnScrollVertical()
		{
			int iThumbpos = m_vScrollBar.Value;
			SetChangeScroll(0, iThumbpos - s_scrollLastV);
			s_scrollLastV = iThumbpos;
		}

		public int ScrollVPos
		{
			get
			{
				if (m_vScrollBar != null)
				{
					return m_vScrollBar.Value;
				}
				return 0;
			}
			set
			{
				if (m_vScrollBar != null)
				{
					m_vScrollBar.Value = value;
				}
			}
		}
		#endregion

		//---------------------------------------------------
		public object DataSource
		{
			get { return m_dataSource; }
			// Assigning binds at once when a BindingContext exists; otherwise the source is only
			// stored.
			set { this.BindTo(value); }
		}

		/// <summary>
		/// Removing with a new delegate works because delegates compare equal when their target and
		/// method match.
		/// </summary>
		private void RemoveActiveHandlers()
		{
			if (m_listManager != null)
			{
				if (m_listManager.List is IBindingList)
				{
					((IBindingList)m_listManager.List).ListChanged -= new ListChangedEventHandler(this.OnListChanged);
				}
				m_listManager.CurrentChanged -= new EventHandler(OnListCurrentChanged);
			}
		}

		private void SetActiveHandlers()
		{
			if (m_listManager != null)
			{
				// attach the new events
				if (m_listManager.List is IBindingList)
				{
					((IBindingList)m_listManager.List).ListChanged += new ListChangedEventHandler(this.OnListChanged);
				}
				m_listManager.CurrentChanged += new EventHandler(OnListCurrentChanged);
			}
		}

		private void BindTo(Object dataSource)
		{
			// Without a BindingContext the source is kept for OnBindingContextChanged to bind
			// later.
			if (BindingContext == null)
			{
				m_dataSource = dataSource;
				return;
			}
			if (dataSource == null)
			{
				// Handlers are detached and the manager dropped; with no manager, ReloadDataSource
				// leaves the rows as they are.
				RemoveActiveHandlers();
				m_listManager = null;
				m_dataSource = null;
				this.ReloadDataSource();
				return;
			}
			if ((!(dataSource is IList)) && (!(dataSource is IListSource)))
			{
				// Thrown before the old handlers are removed, so a rejected source leaves the
				// previous binding in place.
				throw new System.ArgumentException("Not an IList or IListSource");
			}

			// Handlers come off before rebinding and go back on after the reload, so rebinding the
			// same source from OnListChanged or OnBindingContextChanged does not attach them
			// twice.
			RemoveActiveHandlers();
			m_dataSource = dataSource;
			m_listManager = (CurrencyManager)BindingContext[dataSource];
			m_listManager.Refresh();
			this.ReloadDataSource();
			SetActiveHandlers();
		}

		private void ReloadDataSource()
		{
			// Every row is rebuilt from the current list and property descriptors with
			// DefaultRowHeight; with no list manager nothing changes.
			if (m_listManager != null)
			{
				m_colRows.Clear();
				Mapping mapping = new Mapping(m_listManager.GetItemProperties());
				for (int i = 0; i < m_listManager.List.Count; ++i)
				{
					Row row = new Row(DefaultRowHeight, m_listManager.List[i], mapping);
					m_colRows.Add(row);
				}
			}
		}

		internal void OnListChanged(object sender, ListChangedEventArgs args)
		{
			// Added, deleted, moved or reset items rebuild all rows. A changed item only forces a
			// repaint. Schema changes rebind, so the mapping picks up the new property
			// descriptors.
			switch (args.ListChangedType)
			{
				default:
					break;
				case ListChangedType.Reset:
				case ListChangedType.ItemAdded:
				case ListChangedType.ItemDeleted:
				case ListChangedType.ItemMoved:
					this.ReloadDataSource();
					break;
				case ListChangedType.ItemChanged:
					this.SetChangeGlobal();
					break;
				case ListChangedType.PropertyDescriptorAdded:
				case ListChangedType.PropertyDescriptorChanged:
				case ListChangedType.PropertyDescriptorDeleted:
					this.BindTo(m_dataSource);
					break;
			}
		}

		override protected void OnBindingContextChanged(EventArgs e)
		{
			// Runs whenever the context changes, including the first time the control gets one,
			// which completes a binding made earlier.
			this.BindTo(m_dataSource);
			base.OnBindingContextChanged(e);
		}

		private void ScrollHandler(object sender, EventArgs e)
		{
			// Both bars share this handler. The draw state is updated before Scroll is raised, and
			// the bar's own EventArgs are passed on.
			if (sender == m_vScrollBar)
			{
				this.OnScrollVertical();
			}
			else if (sender == m_hScrollBar)
			{
				this.OnScrollHorizontal();
			}
			if (Scroll != null)
			{
				Scroll(this, e);
			}
		}

		private void OnStyleChanged(object sender, EventArgs e)
		{
			// Wired to the two default styles in the constructor, so any change to them forces a
			// full rebuild.
			SetChangeGlobal();
		}

		//-----------------------------------------------------------

		public void LoadXml(string location)
		{
			XmlTextReader reader = null;
			try
			{
				reader = new XmlTextReader(location);
				// With a null resolver no external resources are fetched, and skipped whitespace
				// keeps whitespace nodes out of the scan. The reader is closed even when loading
				// throws, and the exception still reaches the caller.
				reader.XmlResolver = null;
				reader.WhitespaceHandling = WhitespaceHandling.None;
				this.LoadXml(reader);
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}
				reader = null;
			}
		}

		public void LoadXml(XmlReader reader)
		{
			// The conversion helper exists only while a load runs; the readers below depend on it.
			// string.IsInterned returns null for names that are not interned, and such names match
			// no case.
			m_conversion = new Conversion();
			while (reader.Read())
			{
				switch (string.IsInterned(reader.Name))
				{
					case "ImageList":
						this.ReadImageList(reader);
						break;
					case "SmartGrid":
						this.ReadSmartGrid(reader);
						break;
				}
			}
			m_conversion = null;
		}

		private void ReadImageList(XmlReader reader)
		{
			try
			{
				// An image list the conversion helper cannot supply is skipped; its Data children
				// then reach the outer loop, which ignores them. Size errors are ignored and
				// existing images are cleared before the new ones are added.
				string strName = reader["Name"];
				string strSize = reader["ImageSize"];

				ImageList imageList = m_conversion.GetImageList(strName);
				if (imageList == null)
				{
					return;
				}
				
				try // Jakysi stary bug v .NET
				{
					if (strSize != null)
					{
						imageList.ImageSize = Conversion.SizeFromString(strSize);
					}
				}
				catch
				{}

				if (imageList.Images.Count > 0)
				{
					imageList.Images.Clear();
				}

				if (reader.IsEmptyElement)
				{
					return;
				}
				// XmlTextReader decodes the base64 in 1000-byte pieces; other readers decode the
				// whole text at once. A Data entry that fails to decode or load is skipped, and
				// ReadEndElement then steps past its end tag.
				byte[] buffer = new byte[1000];
				while (reader.Read())
				{
					if (reader.Name == "Data")
					{
						try
						{
							MemoryStream strData;
							if (reader is XmlTextReader)
							{
								strData = new MemoryStream();
								int iCount;
								while ((iCount = ((XmlTextReader)reader).ReadBase64(buffer, 0, 1000)) > 0)
								{
									strData.Write(buffer, 0, iCount);
								}
								strData.Position = 0;
							}
							else
							{
								strData = new MemoryStream(Convert.FromBase64String(reader.ReadString()));
							}

							Bitmap bitmap = new Bitmap(strData);
                            strData.Close();
							imageList.Images.Add(bitmap);
						}
						catch
						{
						
						}
						reader.ReadEndElement();
					}
					// The closing ImageList tag ends the read; any other failure ends it quietly
					// too.
					if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "ImageList")
					{
						return;
					}
				}
			}
			catch
			{
				return;
			}
		}

		private void ReadSmartGrid(XmlReader reader)
		{
			// Styles and columns are cleared even when the element is empty, so an empty SmartGrid
			// element removes them.
			this.Styles.Clear();
			this.Columns.Clear();
			if (reader.IsEmptyElement)
			{
				return;
			}
			while (reader.Read())
			{
				try
				{
					// Any node named SmartGrid ends the loop, which in practice is the closing
					// tag. Errors are caught per node, so one bad entry does not stop the rest of
					// the load.
					switch (string.IsInterned(reader.Name))
					{
						// Nodes without a name, such as text, are passed over.
						case "":
							break;
						case "SmartGrid":
							return;
						case "Style":
							Style style = this.ReadStyle(reader);
							if (style != null)
							{
								this.Styles.Add(style);
							}
							break;
						case "Column":
							Column column = this.ReadColumn(reader);
							if (column != null)
							{
								this.Columns.Add(column);
							}
							break;
						case "Property":
							m_conversion.SetProperty(this, reader["Name"], reader["Value"]);
							break;
					}
				}
				catch
				{ }
			}
		}

		private Style ReadStyle(XmlReader reader)
		{
			// An empty Style element gives null and is not added. The Name attribute is read
			// before the reader moves on, and the closing Style tag ends the read.
			if (reader.IsEmptyElement)
			{
				return null;
			}
			Style style = new Style();
			string name = reader["Name"];
			style.Name = name;
			while (reader.Read())
			{
				try
				{
					switch (reader.Name)
					{
						case "":
							break;
						case "Style":
							return style;
						case "Property":
							m_conversion.SetProperty(style, reader["Name"], reader["Value"]);
							break;
					}
				}
				catch
				{ }
			}
			return style;
		}

		private Column ReadColumn(XmlReader reader)
		{
			// An empty Column element gives null; otherwise every setting comes from Property
			// children until the closing Column tag.
			if (reader.IsEmptyElement)
			{
				return null;
			}
			Column column = new Column();
			System.ComponentModel.TypeDescriptor.GetProperties(column); // Odstava vieme preco ale inak tam padne vo wince...WTF????
			while (reader.Read())
			{
				try
				{
					switch (string.IsInterned(reader.Name))
					{
						case "":
							break;
						case "Column":
							return column;
						case "Property":
							m_conversion.SetProperty(column, reader["Name"], reader["Value"]);
							break;
					}
				}
				catch
				{}
			}
			return column;
		}

		//---------------

		// Event na zaistenie synchornizaci grid-u a RowCollecion-u
		private void OnListCurrentChanged(object sender, EventArgs e)
		{
			// Acting only when the positions differ keeps ActivateCell's own write to Position
			// from starting a loop.
			if (m_activeRowIndex != m_listManager.Position)
			{
				this.ActivateCell(m_listManager.Position, m_activeColumnIndex);
			}
		}

		#region Datove zleny a objekty grid-u

		/// <summary>
		/// The mapping from the last successful Open, reused by every delayed chunk.
		/// </summary>
		private Mapping m_mapLast = null;
		private bool m_bDelayLoad = false;
		/// <summary>
		/// Set to -1 by LoadData and read only in its delay test.
		/// </summary>
		private int m_iInsertIndex = -1;
		/// <summary>
		/// -1 means nothing is selected.
		/// </summary>
		private int m_activeRowIndex = -1;
		private int m_activeColumnIndex = -1;
		/// <summary>
		/// Non-null only while a resize drag is in progress.
		/// </summary>
		private clsDragDrop m_dragDrop = null;
		private ContextMenu m_ContextMenu = null;
		/// <summary>
		/// Instance fields despite the prefix; they hold the last thumb positions so each scroll
		/// yields a step.
		/// </summary>
		private int s_scrollLastH = 0;
		private int s_scrollLastV = 0;

		private Bitmap m_bmpBuffer;
		private Graphics m_grBuffer;
        private Bitmap m_bmpTmp;
        private Graphics m_grTmp;

		private Object m_dataSource = null;
		/// <summary>
		/// Non-null only while a source is bound through a BindingContext.
		/// </summary>
		private CurrencyManager m_listManager = null;

		private HScrollBar m_hScrollBar;
		private VScrollBar m_vScrollBar;
		private int m_iScrollWidth = DefaultScrollWidth;
		private int m_iScrollHeight = DefaultScrollWidth;
		private int m_cDockedCols = 0;
		private int m_cDockedRows = 0;

		private ColumnCollection m_colColumns;
		private RowCollection m_colRows;
		private CellCollection m_colCells;
		private StyleCollection m_colStyles;

		private static SolidBrush s_Brush = null;
		private static Pen s_Pen = null;
		/// <summary>
		/// One brush and one pen are shared by every grid and recolored on each call. A returned
		/// object changes on the next call, so callers use it before asking again and do not
		/// dispose it.
		/// </summary>
		internal static Brush GetBrush(Color c)
		{
			if (s_Brush == null)
			{
				s_Brush = new SolidBrush(c);
			}
			s_Brush.Color = c;
			return s_Brush;
		}

		internal static Pen GetPen(Color c)
		{
			if (s_Pen == null)
			{
				s_Pen = new Pen(c);
			}
			s_Pen.Color = c;
			return s_Pen;
		}
		#endregion

		private DataConnector m_dbConnector;

		private bool m_bGridLines = true;
		private bool m_border = true;
		private bool m_bAllowResize = true;
		private bool m_bFullRowSelect = false;

		private Conversion m_conversion = null;
		private Style m_DefaultStyle;
		private Style m_DefaultHeaderStyle;

		private bool m_bColumnHeadersVisible = true;
		private bool m_bRowHeadersVisible = false;

		/// <summary>
		/// Indexed by ColorIndices values cast to int, so the entries must stay in the slot order
		/// named by their trailing comments.
		/// </summary>
		private Color[] m_Colors = new Color[]{
			SystemColors.Window, //mc_iColorBackground
			SystemColors.Window, //mc_iColorAlternatingRows
			SystemColors.Highlight, //mc_iColorSelection
			SystemColors.Control, //mc_iColorHeaderBackground
			SystemColors.WindowText, //mc_iColorText
			SystemColors.WindowText, //mc_iColorAlternatingText
			SystemColors.HighlightText, //mc_iColorSelectionText
			SystemColors.ControlText, //mc_iColorHeaderText
			SystemColors.AppWorkspace, //mc_iDefaultGridBackground
			Color.Gray //mc_iColorGridLine
		};

		private System.Windows.Forms.Timer m_Timer;

		#region Constructors and initialization

		public SmartGrid()
		{
			m_bRowHeadersVisible = false;
			m_DefaultStyle = new Style();
			m_DefaultHeaderStyle = new Style();

			// The header font is a bold copy of the static DefaultFont's name and size.
			m_DefaultHeaderStyle.Font = new Font(DefaultFont.Name, DefaultFont.Size, FontStyle.Bold);
			m_DefaultStyle.Changed += new EventHandler(this.OnStyleChanged);
			m_DefaultHeaderStyle.Changed += new EventHandler(this.OnStyleChanged);

			m_bmpBuffer = null;
			m_grBuffer = null;
			m_bmpTmp = null;
			m_grTmp = null;
			m_drawState = DrawState.Empty;
			m_scrollDifV = 0;
			m_scrollDifH = 0;

			m_hScrollBar = null;
			m_vScrollBar = null;
			m_iScrollWidth = DefaultScrollWidth;
			m_iScrollHeight = DefaultScrollWidth;
			m_cDockedCols = 0;
			m_cDockedRows = 0;

			// Each collection receives this grid as its owner.
			m_colColumns = new ColumnCollection(this);
			m_colRows = new RowCollection(this);
			m_colCells = new CellCollection(this);
			m_colStyles = new StyleCollection(this);

			m_bGridLines = true;
			m_border = true;
			m_bAllowResize = true;
			m_bFullRowSelect = false;

			m_dbConnector = new DataConnector();

			// Vnutorne timer
			m_Timer = new Timer();
			m_Timer.Enabled = false;
			// Half a second of holding the button opens the context menu.
			m_Timer.Interval = 500;
			m_Timer.Tick += new EventHandler(this.OnTimerTick);
		}

		#endregion
	}
}
