/*
 * Holds program-wide static settings: the set and direction enums, a struct pairing a from and a
 * to amount with their names, the number formats, the display language, and data file paths built
 * from the folder of the running assembly.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using System.Reflection;

namespace CalneTo
{
	public class Config
	{
		public enum SetType{ Pair, Set }
		public enum direction{ UP, DN, NA}
		public struct rawInfo {public const int id = 3; public const char del = ',';}
		public struct strResult {public double fromAmount;public string fromName;public double toAmount;public string toName;public direction EDirection;}

		public const int TRIALPERIOD = 15;
		public static CultureInfo ci = new CultureInfo("en-US");
		public static NumberFormatInfo NFI = ci.NumberFormat;
		/// <summary>
		/// NFI always formats as en-US, while devNFI follows the device's current culture.
		/// </summary>
		public static NumberFormatInfo devNFI = CultureInfo.CurrentCulture.NumberFormat;
		/// <summary>
		/// Currency.Config.language reads and writes this field.
		/// </summary>
		public static string language = "English";
		public static string updateURL = "http://updates.example/kwark/rates.txt";
		public static string localPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
		public static string localDataDir = localPath+@"\Data";
		public static string localDataIOSETS  =  localDataDir+@"\iosets.bin";
		public static string localDataIOPAIRS  = localDataDir+@"\iopairs.bin";
	}
}
