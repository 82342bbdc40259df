// Stand-in for OpenNETCF.Diagnostics.Process of the OpenNETCF Smart Device Framework. The
// device's shell, which opened a page in its browser, is a host these machines lack: Start
// writes the path it was asked to open to standard output and returns.
using System;

namespace OpenNETCF.Diagnostics
{
	public class ProcessStartInfo
	{
		public string FileName = "";
	}

	public class Process
	{
		public ProcessStartInfo StartInfo = new ProcessStartInfo();

		public bool Start()
		{
			Console.WriteLine(StartInfo.FileName);
			return true;
		}
	}
}
