using System;
using System.Drawing;
using System.Windows.Forms;

namespace Currency
{
	/// <summary>
	/// A small window with the program's name, run on its own thread while the main window
	/// loads. Its timer counts how long it has been shown; Form1 closes it through KillMe.
	/// </summary>
	public class SplashForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Timer timer1;
		private int upMilliseconds = 0;

		public SplashForm(int updateInterval)
		{
			this.label1 = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer();
			this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
			this.label1.Text = "iFD Currency";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.timer1.Interval = updateInterval;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			this.timer1.Enabled = true;
			this.BackColor = System.Drawing.Color.DarkGray;
			this.ClientSize = new System.Drawing.Size(200, 80);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "iFD Currency";
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			upMilliseconds += timer1.Interval;
		}

		public int GetUpMilliseconds()
		{
			return upMilliseconds;
		}

		public void KillMe(object sender, EventArgs e)
		{
			timer1.Enabled = false;
			Close();
		}
	}
}
