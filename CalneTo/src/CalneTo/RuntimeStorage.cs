/*
 * Fills and saves the shared indexedHash tables. SaveHash and LoadHash write and read binary pairs
 * of a string and a double. LoadFromASCII parses a text format of fixed-width keys followed by
 * delimited numbers, and LoadNames fills Storage.namesHashTbl from currInfo.txt. Reload runs the
 * text loader and then LoadNames. The static LoadComplete flag shows whether the text load reached
 * the end of its data.
 */
using System.IO;
using CalneTo;
using System.Globalization;
using System.Windows.Forms;
using System;
namespace CalneTo
{
	public class RuntimeStorage
	{
		
		/// <summary>
		/// At exactly the end of the stream, ReadChar returns '!', so LoadFromASCII treats a file
		/// with no trailing '!' as ended. Past the end it throws an exception with the message
		/// "EOF".
		/// </summary>
		public class myBR : BinaryReader
		{
			private Exception myEx = new Exception("EOF");
			public myBR(FileStream fs) : base (fs)
			{}
			public override char ReadChar()
			{
				if (this.BaseStream.Position < this.BaseStream.Length) 
				{
					
					return base.ReadChar();
				}
				else
				{
					if(this.BaseStream.Position == this.BaseStream.Length)
					{
						return '!';
					}
					else
					{
						throw myEx;
					}
				}
			}
		}

		public delegate void EventHandler(object sender,EventArgs e);
		
		/// <summary>
		/// Static, so it is shared by every instance. LoadFromASCII clears it at start and sets it
		/// when reading ends at the end mark or at the end of the file.
		/// </summary>
		public static bool LoadComplete = false;

		#region Events
		// Events
		private EventHandler finished;
		public event EventHandler Finished 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add 
			{
				finished += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				finished -= value;
			}
		}
#endregion

		#region Event Handlers
		
		/// <summary>
		/// The constructor subscribes this handler to Finished.
		/// </summary>
		private void RuntimeStorage_Finished(object sender, System.EventArgs e)
		{
			LoadComplete=true;
		}

#endregion
		
		/// <summary>
		/// Each entry is written as a length-prefixed string followed by an 8-byte double, in
		/// Hashtable enumeration order. Keys must be strings and values doubles, or the casts
		/// throw. Each hash[i] enumerates the table again from its start.
		/// </summary>
		public void SaveHash(string filename, indexedHash hash)
		{
			FileStream fs = new FileStream(filename,FileMode.Create,FileAccess.Write);
			
			BinaryWriter bw = new BinaryWriter(fs);
			for (int i = 0;i<hash.Count;i++)
			{
				object [] tmpHash = hash[i];
				bw.Write((string)tmpHash[0]);
				bw.Write((double)tmpHash[1]);
			}
			bw.Flush();
			bw.Close();
			fs.Close();
		}

		/// <summary>
		/// Reading continues until PeekChar returns -1. Any exception, such as a missing or
		/// truncated file, is swallowed and leaves the pairs read so far.
		/// </summary>
		public void LoadHash (string filename, indexedHash hash)
		{
			hash.Clear();
			FileStream fs = null;
			try
			{
				fs = new FileStream(filename,FileMode.Open,FileAccess.Read);
				
				BinaryReader br = new BinaryReader(fs);
				while(br.PeekChar()!=-1)
				{
					string key = br.ReadString();
					double val = br.ReadDouble();
					hash.Add(key,val);
				}
				br.Close();
				fs.Close();
			}
			catch
			{
				if(fs!=null) fs.Close();
			}
		}
		
		/// <summary>
		/// Each record is Config.rawInfo.id key characters, then value characters up to
		/// Config.rawInfo.del, and '!' ends the data. For example, with id 3 and del ';',
		/// "USD1.25;EUR0.9!" gives USD=1.25 and EUR=0.9. If the file cannot be opened, a message
		/// box is shown and the table stays empty.
		/// </summary>
		public void LoadFromASCII(string filename, indexedHash hash)
		{
			hash.Clear();
			FileStream fs = null;
			try{
				fs = new FileStream(filename,FileMode.Open,FileAccess.Read);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			if (fs!=null)
			{
				myBR br = new myBR(fs);
				try{
					bool endMark = false;
					LoadComplete = false;
					while(!endMark)
					{
						string key = "";
						double val = 0;
						for (int i=0;i<Config.rawInfo.id;i++)
						{
							key+=br.ReadChar();
						}
						string val2 = "";
						char CH = ' ';
						while(true)
						{
							CH = br.ReadChar();
							if (CH == '!')
							{
								endMark = true;
								break;
							}
							if (CH == Config.rawInfo.del)
								break;
							val2 += CH;
						}
						CultureInfo curInfo = new CultureInfo("en-US");
						NumberFormatInfo nFormat = curInfo.NumberFormat; 
						// The en-US format makes '.' the decimal separator whatever the device
						// culture is.
						val = double.Parse(val2, nFormat);
						hash.Add(key,val);
					}
					LoadComplete = true;
				}
				catch(Exception ex)
				{
					// Only the EOF exception from myBR counts as a finished load. A parse error,
					// or a duplicate key rejected by Hashtable.Add, leaves LoadComplete false and
					// keeps the entries read so far.
					if(ex.Message == "EOF")
					{
						LoadComplete = true;
					}	
				}
				br.Close();
				fs.Close();
			}
		}

		/// <summary>
		/// Each record is a 3-character code, one skipped character, and a name ending at '|'. For
		/// example, "USD Dollar|" adds "USD" for "Dollar". Names are buffered in 256 characters,
		/// and any exception, such as a longer name or a duplicate code, drops that record.
		/// </summary>
		public void LoadNames()
		{
			StreamReader stream = new StreamReader(Config.localDataDir+"\\currInfo.txt");
			string tmp = "";
			char [] str = new char[3];
			char [] ch = new char[1];
			char [] name = new char[256];
			while (stream.Peek()!=-1) 
			{
				try
				{
					stream.Read(str, 0, 3);
					stream.Read();
					int i = 0;
					while(true)
					{
						stream.Read(ch, 0, 1);
						if(ch[0] == '|')
						{
							string index = ""+str[0]+str[1]+str[2]+"";
							tmp = "";
							for(int j=0;j<i;j++)
							{
								tmp+=name[j];
							}
							Storage.namesHashTbl.Add(index, tmp);
							break;
						}
						name[i]=ch[0];
						i++;
						
					}
				}
				catch
				{}
			}
			stream.Close();
		}

		
		public void Reload(string filename, indexedHash hash)
		{
			LoadFromASCII(filename,hash);
			LoadNames();
		}

		public RuntimeStorage()
		{
			finished+=new EventHandler(RuntimeStorage_Finished);
		}
	}
}
