/*
 * Static helpers that read resources from assemblies loaded with Assembly.LoadFrom under
 * Config.localPath. Language strings and help streams come from Languages\Lang<language>.dll, and
 * images come from Resources.dll.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.IO;

namespace CalneTo
{
	/// <summary>
	/// Summary description for ResourseReader.
	/// </summary>
	public class ResourseReader
	{
		/// <summary>
		/// Pairs an open manifest resource stream with the part of its name that follows the
		/// matched text.
		/// </summary>
		public struct HelpStream
		{
			public Stream stream;
			public string name;
		}
		public ResourseReader()
		{}

		/// <summary>
		/// This reads from the resource base "Lang&lt;language&gt;.&lt;libFile&gt;". For example, a
		/// missing key "Title" with libFile "Main" and language "EN" returns "{LangEN.Main.Title}".
		/// Any exception, such as a missing DLL, returns the fixed error string instead.
		/// </summary>
		public static string GetExternalValue(string key, string libFile, string language) 
		{
			string lang = "Lang" + language;
			try	
			{
				
				string path = Config.localPath+"\\Languages\\"+lang+".dll";
				Assembly externalResource = Assembly.LoadFrom(path);
					
				ResourceManager rm = new ResourceManager(lang +"."+libFile,externalResource);
				string temp = rm.GetString(key);
				if(temp != null)
					return temp;
				else
					return "{"+lang+"."+libFile+"."+key+"}";
			}
			catch(Exception)
			{ 	
				return "FATAL ERROR:#17";
			}
		}

		public static ArrayList GetHTM (string language,string html)
		{
			string lang = "Lang" + language;
			string path = Config.localPath+"\\Languages\\"+lang+".dll";
			Assembly externalResource = Assembly.LoadFrom(path);
			string [] resourceNames = externalResource.GetManifestResourceNames();
			
			int startIndex = 0;
			ArrayList output = new ArrayList();
			// The assembly must have at least one manifest resource, or indexing [0] throws. No
			// exception is caught in this method.
			string element = resourceNames[0];
			for (int i=0;i<resourceNames.Length;i++)
			{

				element = resourceNames[i];
				startIndex = element.IndexOf(html,0);
				if(startIndex!=-1)
				{
					// The name starts 5 characters after the start of the match. For example,
					// "LangEN.help.intro.htm" matched on "help." gives "intro.htm".
					string name = element.Substring(startIndex+5);
					ResourseReader.HelpStream HS = new ResourseReader.HelpStream();
					HS.stream = externalResource.GetManifestResourceStream(resourceNames[i]);
					HS.name = name;
					output.Add(HS);
				}
			}
			return output;
		}

		/// <summary>
		/// Any failure, including a resource that is not found, returns null. The overload below
		/// fixes the extension as ".png".
		/// </summary>
		public static Bitmap GetFlag (string id,string ext)
		{
			
			try
			{
				Assembly resources = Assembly.LoadFrom(Config.localPath+"\\Resources.dll");
				Stream str = resources.GetManifestResourceStream("Resources.Images."+id+ext);
				return new Bitmap(str);
			}
			catch {return null;}
			
		}

		public static Bitmap GetFlag (string id)
		{
			try
			{
				Assembly resources = Assembly.LoadFrom(Config.localPath+"\\Resources.dll");
				Stream str = resources.GetManifestResourceStream("Resources.Images."+id+".png");
				return new Bitmap(str);
			}
			catch { return null; }
		}
	}
}
