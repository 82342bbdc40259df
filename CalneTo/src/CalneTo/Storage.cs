/*
 * Holds four static indexedHash tables shared across the program. RuntimeStorage.LoadNames fills
 * namesHashTbl.
 */
using CalneTo;
namespace CalneTo
{
	/// <summary>
	/// Summary description for Storage.
	/// </summary>
	public class Storage
	{
		public Storage()
		{
			
		}


		public static indexedHash dataHashTbl = new indexedHash();
		
		public static indexedHash olddataHashTbl = new indexedHash();

		public static indexedHash namesHashTbl = new indexedHash();

		public static indexedHash manualdataHashTbl = new indexedHash();
	}
}
