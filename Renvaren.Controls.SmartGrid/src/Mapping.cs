namespace Renvaren.Controls.SmartGrid
{
	using System;
	using System.ComponentModel;
	using System.Data;

	/// <summary>
	/// Which members of a bound item become a row's cells, in their order: the properties of a
	/// list's items, or the fields of a data record.
	/// </summary>
	public class Mapping
	{
		private PropertyDescriptorCollection m_properties = null;
		private string[] m_names;

		public Mapping(PropertyDescriptorCollection properties)
		{
			m_properties = properties;
			m_names = new string[properties.Count];
			for (int i = 0; i < properties.Count; i++)
			{
				m_names[i] = properties[i].Name;
			}
		}

		internal Mapping(IDataRecord record)
		{
			m_names = new string[record.FieldCount];
			for (int i = 0; i < record.FieldCount; i++)
			{
				m_names[i] = record.GetName(i);
			}
		}

		public string[] Names
		{
			get { return m_names; }
		}

		/// <summary>
		/// The item's values of the mapped members as text; a null value gives "".
		/// </summary>
		internal string[] GetStrings(object item)
		{
			string[] data = new string[m_names.Length];
			for (int i = 0; i < m_names.Length; i++)
			{
				object value = m_properties != null ? m_properties[i].GetValue(item) : ((IDataRecord)item).GetValue(i);
				data[i] = value == null ? "" : value.ToString();
			}
			return data;
		}
	}
}
