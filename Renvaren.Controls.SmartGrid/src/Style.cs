namespace Renvaren.Controls.SmartGrid
{
	using System;
	using System.Collections;
	using System.Drawing;

	/// <summary>
	/// Horizontal place of a cell's text or image. The Middle names are the designer's aliases.
	/// </summary>
	public enum Alignment
	{
		Near,
		Center,
		Far,
		MiddleCenter = Center,
		MiddleRight = Far
	}

	/// <summary>
	/// Where a cell's image stands beside its text: before it, or above it. Left and Near are
	/// aliases of Before.
	/// </summary>
	public enum ImagePosition
	{
		Before,
		Top,
		Left = Before,
		Near = Before
	}

	/// <summary>
	/// Indices into SmartGrid.m_Colors, in its order.
	/// </summary>
	public enum ColorIndices
	{
		mc_iColorBackground,
		mc_iColorAlternatingRows,
		mc_iColorSelection,
		mc_iColorHeaderBackground,
		mc_iColorText,
		mc_iColorAlternatingText,
		mc_iColorSelectionText,
		mc_iColorHeaderText,
		mc_iDefaultGridBackground,
		mc_iColorGridLine
	}

	/// <summary>
	/// How a cell is drawn. An empty BackColor or ForeColor leaves the grid's colour for that
	/// row. Changed is raised when any property changes.
	/// </summary>
	public class Style
	{
		private string m_name = null;
		private Font m_font = SmartGrid.DefaultFont;
		private Color m_backColor = Color.Empty;
		private Color m_foreColor = Color.Empty;
		private Alignment m_textAlignment = Alignment.Near;
		private Alignment m_imageAlignment = Alignment.Near;
		private ImagePosition m_imagePosition = ImagePosition.Before;

		public event EventHandler Changed;

		private void OnChanged()
		{
			if (Changed != null)
			{
				Changed(this, EventArgs.Empty);
			}
		}

		public string Name
		{
			get { return m_name; }
			set { m_name = value; OnChanged(); }
		}

		public Font Font
		{
			get { return m_font; }
			set { m_font = value; OnChanged(); }
		}

		public Color BackColor
		{
			get { return m_backColor; }
			set { m_backColor = value; OnChanged(); }
		}

		public Color ForeColor
		{
			get { return m_foreColor; }
			set { m_foreColor = value; OnChanged(); }
		}

		public Alignment TextAlignment
		{
			get { return m_textAlignment; }
			set { m_textAlignment = value; OnChanged(); }
		}

		public Alignment ImageAlignment
		{
			get { return m_imageAlignment; }
			set { m_imageAlignment = value; OnChanged(); }
		}

		public ImagePosition ImagePosition
		{
			get { return m_imagePosition; }
			set { m_imagePosition = value; OnChanged(); }
		}
	}

	/// <summary>
	/// The grid's named styles. A change to the collection or to one of its styles redraws the
	/// grid.
	/// </summary>
	public class StyleCollection
	{
		private SmartGrid m_grid;
		private ArrayList m_list = new ArrayList();

		public StyleCollection(SmartGrid grid)
		{
			m_grid = grid;
		}

		/// <summary>
		/// The style of that name, or null.
		/// </summary>
		public Style this[string name]
		{
			get
			{
				foreach (Style style in m_list)
				{
					if (style.Name == name)
					{
						return style;
					}
				}
				return null;
			}
		}

		public void Add(Style style)
		{
			m_list.Add(style);
			style.Changed += new EventHandler(this.OnStyleChanged);
			m_grid.SetChangeGlobal();
		}

		public void Clear()
		{
			foreach (Style style in m_list)
			{
				style.Changed -= new EventHandler(this.OnStyleChanged);
			}
			m_list.Clear();
			m_grid.SetChangeGlobal();
		}

		private void OnStyleChanged(object sender, EventArgs e)
		{
			m_grid.SetChangeGlobal();
		}
	}
}
