/*
 * Runs the form's Online Update menu item against a local HTTP responder on the port named in
 * http_proxy. Message boxes are answered Yes, and their texts are collected in order. Each test
 * then checks rates.txt, rates_old.txt and the grid's first row. The constructor resets the data
 * and saves the USD:EUR set before every test, and Dispose closes whichever form the test started.
 */
using System;
using System.Collections;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CalneTo;
using Currency;
using Renvaren.Controls.SmartGrid;
using Xunit;
using static Tests.Program;

namespace Tests
{
	/// <summary>
	/// Online Update against the stand-in rates server, which the program reaches through
	/// http_proxy (tests/run.sh sets it).
	/// </summary>
	public class UpdateTests : IDisposable
	{
		private Form1 form;
		private string rates = Path.Combine(DataDir, "rates.txt");
		private string oldRates = Path.Combine(DataDir, "rates_old.txt");

		public UpdateTests()
		{
			Reset();
			SaveSets(CalneTo.Config.localDataIOSETS, "USD:EUR");
		}

		public void Dispose()
		{
			form.Close();
			Pump(20);
		}

		/// <summary>
		/// The port is read from the http_proxy URL on every use, so a listener on that port
		/// receives the program's requests.
		/// </summary>
		private static int Port { get { return new Uri(Environment.GetEnvironmentVariable("http_proxy")).Port; } }

		/// <summary>
		/// A server of the test's own on the proxy's port: it answers each request after a delay,
		/// with the served rates and, when asked, their Content-Length.
		/// </summary>
		private static TcpListener Serve(bool length, int delay)
		{
			// The listener takes only loopback connections and serves one client at a time on a
			// background thread.
			TcpListener listener = new TcpListener(IPAddress.Loopback, Port);
			listener.Start();
			Thread thread = new Thread(delegate()
			{
				try
				{
					while (true)
						using (TcpClient client = listener.AcceptTcpClient())
						{
							StreamReader request = new StreamReader(client.GetStream());
							// The request is read up to the blank line that ends its headers; any
							// body is ignored.
							while (request.ReadLine().Length > 0)
							{
							}
							Thread.Sleep(delay);
							string body = "USD1,EUR0.8,GBP0.7,JPY150,CHF0.9,CAD1.4,AUD1.6!";
							// The body is ASCII, so its character count is its byte count, and
							// Content-Length is sent only when asked for.
							byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\n" + (length ? "Content-Length: " + body.Length + "\r\n" : "") + "\r\n" + body);
							client.GetStream().Write(answer, 0, answer.Length);
						}
				}
				catch (SocketException)
				{
				}
			});
			thread.IsBackground = true;
			thread.Start();
			return listener;
		}

		/// <summary>
		/// Enters 100 as the amount, then waits up to 15 seconds until the given number of boxes
		/// has been answered.
		/// </summary>
		private Answers Update(int boxes)
		{
			Get<TextBox>(form, "textBox1").Text = "100";
			Answers answers = new Answers(DialogResult.Yes);
			Get<MenuItem>(form, "menuItemOnlineUpdate").PerformClick();
			WaitFor(() => answers.Texts.Count == boxes, 15000);
			answers.Dispose();
			return answers;
		}

		[Fact]
		public void OnlineUpdateKeepsTheFormerRatesAndShowsTheNewOnes()
		{
			string served = Path.Combine(Folder, "served.txt");
			File.WriteAllText(served, "USD1,EUR0.8,GBP0.7,JPY150,CHF0.9,CAD1.4,AUD1.6!");
			string former = File.ReadAllText(rates);
			RatesServer.RatesServer server = new RatesServer.RatesServer(Port, served);
			server.Start();
			try
			{
				form = Start();
				Answers answers = Update(3);
				Assert.Equal(new[] { "Do you have internet connection?", "Press ok and please wait", "Update successful" }, answers.Texts);
				Assert.Equal(File.ReadAllText(served), File.ReadAllText(rates));
				// A successful update moves the former rates into rates_old.txt.
				Assert.Equal(former, File.ReadAllText(oldRates));
				Row row = Get<SmartGrid>(form, "smartGrid1").Rows[0];
				// At the served EUR rate of 0.8, 100 USD gives 80.0000.
				Assert.Equal(new[] { "100", "USD", " = ", "80.0000", "EUR", "+16.30434783", "+0.163" }, row.StringData);
				Get<MenuItem>(form, "menuItemManualRates").PerformClick();
				Assert.Equal("Update successful", Update(3).Texts[2]);
				Assert.Equal("92.0000", Get<SmartGrid>(form, "smartGrid1").Rows[0].StringData[3]);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void ASlowUpdateIsAwaitedAndRefreshesThePairs()
		{
			SaveSets(CalneTo.Config.localDataIOPAIRS, "USD:EUR");
			// The server waits 6 seconds before answering, and the update still waits for the
			// reply and succeeds.
			TcpListener server = Serve(true, 6000);
			Answers answers;
			try
			{
				form = Start();
				Click(form, "CrrPairBtn");
				answers = Update(3);
			}
			finally
			{
				server.Stop();
			}
			Assert.Equal("Update successful", answers.Texts[2]);
			Assert.Equal("80.0000", Get<SmartGrid>(form, "smartGrid1").Rows[0].StringData[3]);
		}

		[Fact]
		public void AnAnswerWithoutItsLengthEndsInTheErrors()
		{
			string former = File.ReadAllText(rates);
			TcpListener server = Serve(false, 0);
			Answers answers;
			try
			{
				form = Start();
				answers = Update(4);
			}
			finally
			{
				server.Stop();
			}
			// Without a Content-Length the update fails: the third and fourth boxes show the
			// errors, and the rates file is left unchanged.
			Assert.Equal(new[] { ": Error Code: #001", "Can't update now, please make sure you have internet connection and try again!" }, answers.Texts.Skip(2));
			Assert.Equal(former, File.ReadAllText(rates));
		}

		[Fact]
		public void WithoutAServerTheUpdateEndsInItsErrors()
		{
			string former = File.ReadAllText(rates), formerOld = File.ReadAllText(oldRates);
			// Nothing listens on the port, so the update ends in its fourth box and both rates
			// files keep their content.
			form = Start();
			Answers answers = Update(4);
			Assert.Equal(4, answers.Texts.Count);
			Assert.Equal("Can't update now, please make sure you have internet connection and try again!", answers.Texts[3]);
			Assert.Equal(former, File.ReadAllText(rates));
			Assert.Equal(formerOld, File.ReadAllText(oldRates));
		}
	}
}
