/*
 * Downloads a rates file over HTTP into a temporary "rates.new" in the local data directory. The
 * copy is kept only if its length equals the response's Content-Length, and then it becomes
 * "rates.txt", with the previous file kept as "rates_old.txt". Each failure shows a message box.
 * Update returns true only when the replacement finished. Save copies the text stream to disk and
 * creates the directory first if it is missing.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Net;

namespace CalneTo
{
	public class Connection
	{
		public bool Update(string url)
		{
			HttpWebRequest HttpWReq;
		
			try
			{
				HttpWReq = (HttpWebRequest)System.Net.WebRequest.Create(url);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message,"Connection Error");
				return false;
			}

			HttpWebResponse HttpWResp;

			try
			{
				HttpWResp = (HttpWebResponse)HttpWReq.GetResponse();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message,"No response");
				return false;
			}
			Stream receiveStream = HttpWResp.GetResponseStream();
			// The body is decoded as UTF-8 whatever the response headers say.
			Encoding encode = System.Text.Encoding.GetEncoding("utf-8");
			StreamReader readStream = new StreamReader( receiveStream, encode );
			// -1 without a Content-Length header, which no file's length matches.
			long fsize = HttpWResp.ContentLength;
			bool replaced = false;
			try
			{
				// Writing to a temporary file first means a failed or partial download never
				// overwrites the current rates.
				Save(Config.localDataDir+@"\rates.new",readStream);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message,"Connection Error");
				HttpWResp.Close();
				readStream.Close();
				return false;
			}

			FileInfo newf = new FileInfo(Config.localDataDir+@"\rates.new");

			if(newf.Length==fsize) 
			{
				try
				{
					if(File.Exists(Config.localDataDir+@"\rates.txt"))
					{
						// The backup is copied before the overwrite, so rates_old.txt holds the
						// rates that were current before this update.
						File.Copy(Config.localDataDir+@"\rates.txt",Config.localDataDir+@"\rates_old.txt",true);
						File.Copy(Config.localDataDir+@"\rates.new",Config.localDataDir+@"\rates.txt",true);
						
					}
					else 
					{
						File.Copy(Config.localDataDir+@"\rates.new",Config.localDataDir+@"\rates.txt",true);
					}
					// Only the success path deletes rates.new; on a length mismatch or a copy
					// failure the file stays where it is.
					File.Delete(Config.localDataDir+@"\rates.new");
					replaced = true;

				}
				catch(Exception ex)
				{
					MessageBox.Show(ex.Message,"File Exception");
				}
			}
			else
			{
				// On a length mismatch rates.txt is left untouched and Update returns false.
				MessageBox.Show(": Error Code: #001","Connection ERROR");
			}

            HttpWResp.Close();
			readStream.Close();

			return replaced;
		}

	public void Save(string filename,StreamReader sr)
		{
			if ( !Directory.Exists(Config.localDataDir) )
			{
				Directory.CreateDirectory(Config.localDataDir);
			}
			// Passing false as the second argument overwrites any existing file instead of
			// appending to it.
			StreamWriter wr = new StreamWriter(filename,false);

			char[] read = new Char[256];
			// The stream is copied in chunks of up to 256 characters, and the loop ends when Read
			// returns 0 at the end of the stream.
			int count = sr.Read(read, 0, 256);
			while (count > 0) 
			{
				String str = new String(read, 0, count);
				count = sr.Read(read, 0, 256);
				wr.Write(str);
			}
			wr.Flush();
			wr.Close();
			
		}
	}
}
