/*
 * A Hashtable with positional access. The integer indexer walks the enumeration to the index-th
 * entry and returns {key, value}, or null when out of range. The setter replaces that entry with
 * value[0] and value[1]. Positions follow Hashtable order, which can shift after changes.
 */
using System.Collections;

namespace CalneTo
{
	/// <summary>
	/// Summary description for indexedHash.
	/// </summary>
	public class indexedHash : Hashtable
	{
   public indexedHash()
   {}

   public object [] this[int index]
   {
    get
    {
		object [] output = new object[2];

		IDictionaryEnumerator ide = this.GetEnumerator();
		int i = 0;
		while(ide.MoveNext())
		{
			if(i == index)
			{
				output[0]=ide.Key;
				output[1]=ide.Value;
				return output;
			}
			i++;
		}

		return null;
     }
    set
    {
		IDictionaryEnumerator ide = this.GetEnumerator();
		int i=0;
		while(ide.MoveNext())
		{
			if(i == index)
			{
			this.Remove (ide.Key);
			this[value[0]] = value[1];
			return;
			}
			i++;
		}

    }
   }

	}
}
