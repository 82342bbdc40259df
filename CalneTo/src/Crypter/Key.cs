/*
 * Reads and validates a 12-character numeric key. Characters are taken from the key in the order
 * set by key_magic_array: the first six form a date-and-period group, the next four a second
 * number and the last two a check number. CheckKey accepts the key when the absolute difference of
 * the first two numbers, modulo 91, equals the check number. The date methods read the group's
 * digits as a year digit placed after "200", a two-digit month, a two-digit day and a period digit
 * that picks a day count from VALIDYTY.
 */
using System;
using System.Text;

namespace Crypter
{
	public class Key
	{
		/// <summary>
		/// Key positions, read in this order: entries 0 to 5 make the date group, 6 to 9 the second
		/// number and 10 and 11 the check digits.
		/// </summary>
		private byte[] key_magic_array = {3,6,4,7,1,9,8,10,5,0,11,2}; 
		/// <summary>
		/// Day counts picked by the period digit; a digit above 4 makes the lookup throw
		/// IndexOutOfRangeException.
		/// </summary>
		private int[] VALIDYTY = {15,31,93,186,372};
		public Key()
		{
		}
		public int GetKeyPeriod(String key)
		{
			// Reads the same character the date methods use as the period digit, without calling
			// CheckKey first.
			return int.Parse(key[key_magic_array[5]].ToString());
		}
		public DateTime GetInstallDate(String key)
		{
			StringBuilder keyDateSB = new StringBuilder("");
			keyDateSB.Append(key[key_magic_array[0]]).Append(key[key_magic_array[1]]).Append(key[key_magic_array[2]]).Append(key[key_magic_array[3]]).Append(key[key_magic_array[4]]).Append(key[key_magic_array[5]]);
			string keyDateString = keyDateSB.ToString();
			// No CheckKey here, so a non-digit throws FormatException and an impossible month or
			// day makes the DateTime constructor throw.
			int year = int.Parse("200"+keyDateString[0]);
			int month = int.Parse(""+keyDateString[1]+keyDateString[2]);
			int day = int.Parse(""+keyDateString[3]+keyDateString[4]);
			DateTime dt = new DateTime(year,month,day);
			return dt;
		}

		public DateTime GetExpireDate(String key)
		{
			StringBuilder keyDateSB = new StringBuilder("");
			keyDateSB.Append(key[key_magic_array[0]]).Append(key[key_magic_array[1]]).Append(key[key_magic_array[2]]).Append(key[key_magic_array[3]]).Append(key[key_magic_array[4]]).Append(key[key_magic_array[5]]);
			string keyDateString = keyDateSB.ToString();
			int year = int.Parse("200"+keyDateString[0]);
			int month = int.Parse(""+keyDateString[1]+keyDateString[2]);
			int day = int.Parse(""+keyDateString[3]+keyDateString[4]);
			int period = int.Parse(""+keyDateString[5]);
			DateTime dt = new DateTime(year,month,day);
			// The expiry is the install date at midnight plus the selected number of days.
			dt = dt.AddDays(VALIDYTY[period]);
			return dt;
		}

		public int GetDaysToExpiration(String key)
		{
			// TimeSpan.Days truncates toward zero, so an expiry later today gives 0 and an expiry
			// already past gives a negative count.
			if(!CheckKey(key)) return -1;
			StringBuilder keyDateSB = new StringBuilder("");
			keyDateSB.Append(key[key_magic_array[0]]).Append(key[key_magic_array[1]]).Append(key[key_magic_array[2]]).Append(key[key_magic_array[3]]).Append(key[key_magic_array[4]]).Append(key[key_magic_array[5]]);
			string keyDateString = keyDateSB.ToString();
			int year = int.Parse("200"+keyDateString[0]);
			int month = int.Parse(""+keyDateString[1]+keyDateString[2]);
			int day = int.Parse(""+keyDateString[3]+keyDateString[4]);
			int period = int.Parse(""+keyDateString[5]);
			DateTime dt = new DateTime(year,month,day);
			dt = dt.AddDays(VALIDYTY[period]);
			TimeSpan ts = dt - DateTime.Now;
			return ts.Days;
		}

		public bool CheckKey(String key)
		{
			// The length test comes first so that indexing cannot run past the end; a null key
			// throws NullReferenceException.
			if(key.Length!=12)return false;
			StringBuilder part1 = new StringBuilder("");
			StringBuilder part2 = new StringBuilder("");
			StringBuilder check = new StringBuilder("");
			part1.Append(key[key_magic_array[0]]).Append(key[key_magic_array[1]]).Append(key[key_magic_array[2]]).Append(key[key_magic_array[3]]).Append(key[key_magic_array[4]]).Append(key[key_magic_array[5]]);
			part2.Append(key[key_magic_array[6]]).Append(key[key_magic_array[7]]).Append(key[key_magic_array[8]]).Append(key[key_magic_array[9]]);
			check.Append(key[key_magic_array[10]]).Append(key[key_magic_array[11]]);
			// int.Parse throws FormatException on non-digit characters instead of returning false;
			// the modulo result is between 0 and 90.
			return ((Math.Abs(int.Parse(part1.ToString())-int.Parse(part2.ToString())) % 91) == int.Parse(check.ToString()));
		}
	}
}
