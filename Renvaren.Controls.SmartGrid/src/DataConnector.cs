namespace Renvaren.Controls.SmartGrid
{
	using System;
	using System.Data;

	/// <summary>
	/// Reads the rows of the ADO.NET command that the caller hands it, whose connection the
	/// caller opens: Open executes it, MoveNext steps through the result and Current is the
	/// record there.
	/// </summary>
	public class DataConnector
	{
		private IDbCommand m_command = null;
		private IDataReader m_reader = null;
		private Mapping m_mapping = null;

		public IDbCommand Command
		{
			get { return m_command; }
			set { m_command = value; }
		}

		/// <summary>
		/// False when there is no command to execute.
		/// </summary>
		public bool Open()
		{
			if (m_command == null)
			{
				return false;
			}
			m_reader = m_command.ExecuteReader();
			m_mapping = new Mapping(m_reader);
			return true;
		}

		public bool IsOpen
		{
			get { return m_reader != null; }
		}

		public void Close()
		{
			m_reader.Close();
			m_reader = null;
		}

		/// <summary>
		/// The column names of the result that Open read.
		/// </summary>
		public Mapping Mapping
		{
			get { return m_mapping; }
		}

		public bool MoveNext()
		{
			return m_reader.Read();
		}

		public object Current
		{
			get { return m_reader; }
		}
	}
}
