/*
 * Number-formatting helpers; FillSTR relies on the decimal separator in Config.devNFI.
 */
using System;
using System.Windows.Forms;
using System.Resources;
namespace CalneTo
{
	/// <summary>
	/// Summary description for Utility.
	/// </summary>
	public class Utility
	{
		/// <summary>
		/// This returns the difference rounded to decimals places, with "+" when newVal is larger
		/// and "-" when it is smaller. For example, 10 and 7.5 with decimals 1 give "-2.5", and
		/// equal values give "0".
		/// </summary>
		public static string GetPercent (double oldVal, double newVal, int decimals)
		{
			string output = "";
			if (oldVal>newVal)
			{
				output+="-";
			}
			if (oldVal<newVal)
			{
				output+="+";
			}

			double out1 = Math.Round(Math.Abs(oldVal-newVal),decimals);
			output+=out1.ToString();
			return output;
		}

		/// <summary>
		/// The string is padded with ch until it has at least length digits after the separator.
		/// For example, "3", "0", 2 gives "3.0" and then "3.00". If the result does not parse, the
		/// method returns "Infinity".
		/// </summary>
		public static string FillSTR(string str, string ch, int length)
		{
			// check already setted point
			if (str.IndexOf(Config.devNFI.NumberDecimalSeparator) == -1)
			{
				str+=Config.devNFI.NumberDecimalSeparator+"0";
			}
			int temp = str.Length-1-str.IndexOf(Config.devNFI.NumberDecimalSeparator,0);
			for (int i=temp;i<length;i++)
			{
				str+=ch;
			}
			try
			{
				double dd = Math.Round(double.Parse(str,Config.devNFI),length);
				}
			catch
			{
				return "Infinity";
			}
			return str;
		}
		public Utility()
		{}
	}
}
