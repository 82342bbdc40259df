// Stand-in for the rates server behind CalneTo.Config.updateURL, which can't be had here. It
// listens on 127.0.0.1 at the port it is given and answers every GET, whatever its host and path
// (the program reaches it through http_proxy), with the bytes of the rates file it is given, read
// anew at each request, and their Content-Length.
//   mono RatesServer.exe PORT FILE
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RatesServer
{
	public class RatesServer
	{
		private TcpListener listener;
		private string file;

		public RatesServer(int port, string file)
		{
			this.listener = new TcpListener(IPAddress.Loopback, port);
			this.file = file;
		}

		public static void Main(string[] args)
		{
			RatesServer server = new RatesServer(int.Parse(args[0]), args[1]);
			server.listener.Start();
			server.Serve();
		}

		/// <summary>
		/// Serves on a thread of its own until Stop.
		/// </summary>
		public void Start()
		{
			listener.Start();
			Thread thread = new Thread(new ThreadStart(Serve));
			thread.IsBackground = true;
			thread.Start();
		}

		public void Stop()
		{
			listener.Stop();
		}

		private void Serve()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (SocketException)
				{
					return;
				}
				using (client)
				{
					NetworkStream stream = client.GetStream();
					StreamReader reader = new StreamReader(stream, Encoding.ASCII);
					string line;
					// The request line and its headers end with an empty line.
					while ((line = reader.ReadLine()) != null && line.Length > 0)
					{
					}
					byte[] body = File.ReadAllBytes(file);
					byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(head, 0, head.Length);
					stream.Write(body, 0, body.Length);
				}
			}
		}
	}
}
