namespace Renvaren.Controls.SmartGrid
{
	using System;
	using System.Collections;

	/// <summary>
	/// One row of the grid. StringData holds the text of each cell, by column index.
	/// </summary>
	public class Row
	{
		private int m_height = SmartGrid.DefaultRowHeight;
		private string[] m_stringData = null;

		public Row()
		{
		}

		/// <summary>
		/// Takes the values of the members that the mapping names from the item, as text.
		/// </summary>
		public Row(object item, Mapping mapping) : this(SmartGrid.DefaultRowHeight, item, mapping)
		{
		}

		public Row(int height, object item, Mapping mapping)
		{
			m_height = height;
			m_stringData = mapping.GetStrings(item);
		}

		public int Height
		{
			get { return m_height; }
			set { m_height = value; }
		}

		public string[] StringData
		{
			get { return m_stringData; }
			set { m_stringData = value; }
		}
	}

	/// <summary>
	/// The grid's rows. Every change tells the grid; Clear leaves the grid's ActiveRowIndex as it
	/// is.
	/// </summary>
	public class RowCollection
	{
		private SmartGrid m_grid;
		private ArrayList m_list = new ArrayList();
		private Row m_headerRow = new Row();

		public RowCollection(SmartGrid grid)
		{
			m_grid = grid;
			m_headerRow.Height = SmartGrid.DefaultColumnHeaderHeight;
		}

		/// <summary>
		/// The row of the column headers, shown when ColumnHeadersVisible is set.
		/// </summary>
		public Row HeaderRow
		{
			get { return m_headerRow; }
		}

		public int Count
		{
			get { return m_list.Count; }
		}

		public Row this[int index]
		{
			get { return (Row)m_list[index]; }
			set
			{
				m_list[index] = value;
				m_grid.OnRowsChanged();
			}
		}

		public void Add(Row row)
		{
			m_list.Add(row);
			m_grid.OnRowsChanged();
		}

		public void Insert(int index, Row row)
		{
			m_list.Insert(index, row);
			m_grid.OnRowsChanged();
		}

		public void RemoveAt(int index)
		{
			m_list.RemoveAt(index);
			m_grid.OnRowsChanged();
		}

		public void Clear()
		{
			m_list.Clear();
			m_grid.OnRowsChanged();
		}
	}
}
