namespace Renvaren.Controls.SmartGrid
{
	using System;
	using System.Collections;

	/// <summary>
	/// One column of the grid. Style, AlternatingStyle and SelectionStyle name styles of the
	/// grid's StyleCollection; a name the grid does not hold draws with the default style.
	/// </summary>
	public class Column
	{
		private int m_width = SmartGrid.DefaultColumnWidth;
		private string m_headerText = "";
		private Alignment m_alignment = Alignment.Near;
		private string m_style = null;
		private string m_alternatingStyle = null;
		private string m_selectionStyle = null;
		private bool m_customizeCells = false;
		private bool m_gridLine = true;
		private string m_imageMember = null;

		public Column()
		{
		}

		// The name is the data member the column shows; LoadData gives it as the header too.
		public Column(int width, string name, string headerText)
		{
			m_width = width;
			m_headerText = headerText;
		}

		public int Width
		{
			get { return m_width; }
			set { m_width = value; }
		}

		public string HeaderText
		{
			get { return m_headerText; }
			set { m_headerText = value; }
		}

		public Alignment Alignment
		{
			get { return m_alignment; }
			set { m_alignment = value; }
		}

		public string Style
		{
			get { return m_style; }
			set { m_style = value; }
		}

		public string AlternatingStyle
		{
			get { return m_alternatingStyle; }
			set { m_alternatingStyle = value; }
		}

		public string SelectionStyle
		{
			get { return m_selectionStyle; }
			set { m_selectionStyle = value; }
		}

		/// <summary>
		/// When set, SmartGrid.CustomizeCell is raised for each cell of the column before it is
		/// drawn.
		/// </summary>
		public bool CustomizeCells
		{
			get { return m_customizeCells; }
			set { m_customizeCells = value; }
		}

		public bool GridLine
		{
			get { return m_gridLine; }
			set { m_gridLine = value; }
		}

		public string ImageMember
		{
			get { return m_imageMember; }
			set { m_imageMember = value; }
		}
	}

	/// <summary>
	/// The grid's columns. Every change tells the grid, which then lays its cells out anew.
	/// </summary>
	public class ColumnCollection
	{
		private SmartGrid m_grid;
		private ArrayList m_list = new ArrayList();
		private Column m_headerColumn = new Column(SmartGrid.DefaultRowHeaderWidth, "", "");

		public ColumnCollection(SmartGrid grid)
		{
			m_grid = grid;
		}

		/// <summary>
		/// The column of the row headers, shown when RowHeadersVisible is set.
		/// </summary>
		public Column HeaderColumn
		{
			get { return m_headerColumn; }
		}

		public int Count
		{
			get { return m_list.Count; }
		}

		public Column this[int index]
		{
			get { return (Column)m_list[index]; }
		}

		public void Add(Column column)
		{
			m_list.Add(column);
			m_grid.OnColumnsChanged();
		}

		public void Clear()
		{
			m_list.Clear();
			m_grid.OnColumnsChanged();
		}
	}
}
