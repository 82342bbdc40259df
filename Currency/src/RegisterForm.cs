/*
 * Shows and replaces the program's serial number in a small dialog. On load, it shows the trial
 * end date or the service expiry of the stored key, with all labels filled from localized resource
 * strings. The Ok handler checks the typed key, then checks that it has not expired, and only then
 * stores it through Registry and closes the form.
 */
using System;

using System.Windows.Forms;

using System.Drawing;


using CalneTo;



using System.Runtime.InteropServices;





namespace Currency

{
	public class RegisterForm : System.Windows.Forms.Form

	{

		private System.Windows.Forms.TextBox textBox1;

		private System.Windows.Forms.Label label1;

		private MainMenu mainMenu1;

		private System.Windows.Forms.Label label2;

		private System.Windows.Forms.Label label4;
		private OpenNETCF.Windows.Forms.ButtonEx OkBtn;
		private OpenNETCF.Windows.Forms.ButtonEx CancelBtn;
		private System.Windows.Forms.Label label3;



		/// <summary>
		/// Windows CE call that raises the soft input panel (1) or lowers it (0). The focus and
		/// closing handlers use it as a pair.
		/// </summary>
		[DllImport("coredll.dll")]

		public static extern bool SipShowIM(int dFlag);



		public RegisterForm()

		{

			InitializeComponent();

		}



		protected override void Dispose(bool disposing )

		{

			base.Dispose(disposing);

		}



		

		private void InitializeComponent()

		{

            textBox1 = new System.Windows.Forms.TextBox();

            label1 = new System.Windows.Forms.Label();

            mainMenu1 = new System.Windows.Forms.MainMenu();

            label2 = new System.Windows.Forms.Label();

            label3 = new System.Windows.Forms.Label();

            this.OkBtn = new OpenNETCF.Windows.Forms.ButtonEx();

            this.CancelBtn = new OpenNETCF.Windows.Forms.ButtonEx();

            this.label4 = new System.Windows.Forms.Label();

            this.textBox1.Location = new System.Drawing.Point(40, 96);

            this.textBox1.Size = new System.Drawing.Size(152, 20);

            this.textBox1.Text = "";

            this.textBox1.GotFocus += new System.EventHandler(this.textBox1_GotFocus);

            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);

            this.label1.Location = new System.Drawing.Point(32, 72);

            this.label1.Size = new System.Drawing.Size(168, 16);

            this.label1.Text = "Enter new serial number:";

            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);

            this.label2.Location = new System.Drawing.Point(32, 8);

            this.label2.Size = new System.Drawing.Size(176, 16);

            this.label2.Text = "Current serial number info:";

            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);

            this.label3.Location = new System.Drawing.Point(8, 32);

            this.label3.Size = new System.Drawing.Size(224, 32);

            this.label3.TextAlign = System.Drawing.ContentAlignment.TopCenter;

            // 

            // OkBtn

            // 

            this.OkBtn.ActiveBackColor = System.Drawing.Color.Black;

            this.OkBtn.ActiveBorderColor = System.Drawing.Color.Red;

            this.OkBtn.ActiveForeColor = System.Drawing.Color.White;

            this.OkBtn.BackColor = System.Drawing.Color.Black;

            this.OkBtn.BorderColor = System.Drawing.Color.White;

            this.OkBtn.ForeColor = System.Drawing.SystemColors.HighlightText;

            this.OkBtn.Location = new System.Drawing.Point(40, 128);

            this.OkBtn.Text = "Ok";

            this.OkBtn.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;

            this.OkBtn.Click += new System.EventHandler(this.OkBtn_Click);

            // 

            // CancelBtn

            // 

            this.CancelBtn.ActiveBackColor = System.Drawing.Color.Black;

            this.CancelBtn.ActiveBorderColor = System.Drawing.Color.Red;

            this.CancelBtn.ActiveForeColor = System.Drawing.Color.White;

            this.CancelBtn.BackColor = System.Drawing.Color.Black;

            this.CancelBtn.BorderColor = System.Drawing.Color.White;

            this.CancelBtn.ForeColor = System.Drawing.SystemColors.HighlightText;

            this.CancelBtn.Location = new System.Drawing.Point(120, 128);

            this.CancelBtn.Text = "Cancel";

            this.CancelBtn.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;

            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);

            // 

            // label4

            // 

            this.label4.Location = new System.Drawing.Point(24, 184);

            this.label4.Size = new System.Drawing.Size(192, 40);

            this.label4.Text = "To renew subscription visit our site: www.vendor-site.example";



            BackColor=System.Drawing.Color.DarkGray;

            this.Controls.Add(this.label4);

            this.Controls.Add(this.CancelBtn);

            this.Controls.Add(this.OkBtn);

            this.Controls.Add(label3);

            this.Controls.Add(label2);

            this.Controls.Add(label1);

            this.Controls.Add(textBox1);

            this.MaximizeBox = false;

            this.Menu = mainMenu1;

            this.MinimizeBox = false;

            this.Text = "RegisterForm";

            this.Closing += new System.ComponentModel.CancelEventHandler(this.RegisterForm_Closing);

            this.Load += new System.EventHandler(this.RegisterForm_Load);

        }



		private void textBox1_GotFocus(object sender, System.EventArgs e)

		{

			SipShowIM(1);

		}



		private void RegisterForm_Load(object sender, System.EventArgs e)

		{

			// The renewal notice in label4 is shown only while the program is not registered.
			if(Registry.REGISTERED) //Если зарегистрированы, то скроем уведомление о необходимости ввести активац.код

				label4.Visible = false;

			else

				label4.Visible = true;



		    Config cc = new Config();

			cc.SetNormalButton(OkBtn);

			cc.SetNormalButton(CancelBtn);

			OkBtn.Text = ResourseReader.GetExternalValue("41", "System", Config.language);

			CancelBtn.Text = ResourseReader.GetExternalValue("40", "System", Config.language);	

				

			Crypter.Key k = new Crypter.Key();



	

			Registry registry = new Registry();

			// The stored key picks the status text: the literal "TRIAL" takes the trial branch,
			// and any other value is parsed as a real key.
			string curCode = registry.GetKey();



			//*** Если пробная версия выводим сообщение о датах и дней триала, если нормальная версия показываем дату окончания обслуживания ***

			if (curCode=="TRIAL") //Если пробная версия

			{

				DateTime curDate = registry.GetInstallDate();

				// Trial length is fixed in code at 15 days after the recorded install date, so a
				// new trial length means changing this number.
				DateTime curEndTrialDate = curDate.AddDays(15); //На сколько дней пробная версия

				TimeSpan ts = curEndTrialDate - curDate;

		

				label3.Text = ResourseReader.GetExternalValue("38", "System", Config.language) + curEndTrialDate; //"Trial end date: "

			}

			else //Если зарегистрированна

			{

				DateTime endDate = k.GetExpireDate(curCode); //Дата окончания вервиса

				label3.Text = ResourseReader.GetExternalValue("37", "System", Config.language) + endDate; //"Service completed:  "

			}



			// Title and static labels are set last, so they replace the English text set in
			// InitializeComponent.
			SetSystemNames();



		}



		/// <summary>
		/// This method is public and only reads Config.language, so it can be called again to
		/// relabel an open form after a language change.
		/// </summary>
		public void SetSystemNames()

		{

			Text = ResourseReader.GetExternalValue("2", "System", Config.language); //"Registration"

			label1.Text = ResourseReader.GetExternalValue("39", "System", Config.language); //"Enter new serial number:"

			label2.Text = ResourseReader.GetExternalValue("36", "System", Config.language); //"Current serial number state:"

		}



		private void RegisterForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)

		{

			SipShowIM(0);

		}



		private void OkBtn_Click(object sender, System.EventArgs e)

		{

			Crypter.Key k = new Crypter.Key();



            // A key that fails CheckKey is rejected before any expiry date is read from it.
            if (!k.CheckKey(textBox1.Text))

			{				

				MessageBox.Show(ResourseReader.GetExternalValue("65", "System", Config.language) + textBox1.Text + ResourseReader.GetExternalValue("60", "System", Config.language));

				return;

			}

			else

			{				

				TimeSpan ts = k.GetExpireDate(textBox1.Text) - DateTime.Now; 



				// TimeSpan.Days truncates toward zero, so a key that expired 10 hours ago gives
				// Days == 0 and is still accepted.
				if (ts.Days<0)

				{		

					MessageBox.Show(ResourseReader.GetExternalValue("65", "System", Config.language) + textBox1.Text + ResourseReader.GetExternalValue("61", "System", Config.language));

					return;

				}



                MessageBox.Show(ResourseReader.GetExternalValue("65", "System", Config.language) + textBox1.Text +

					            ResourseReader.GetExternalValue("62", "System", Config.language) + k.GetDaysToExpiration(textBox1.Text) +

					            ResourseReader.GetExternalValue("63", "System", Config.language) + k.GetExpireDate(textBox1.Text) +

					            ResourseReader.GetExternalValue("64", "System", Config.language));



				Registry registry = new Registry();

				// The new key is stored only after the success message has been shown, and then
				// the form closes.
				registry.RegProgram(textBox1.Text);

				this.Close();

			}

		}



		private void CancelBtn_Click(object sender, System.EventArgs e)

		{

			this.Close();

		}

	}

}
