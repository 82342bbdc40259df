/*
 * Runs a currency converter's main window: Main prepares the application folder and starts the
 * form, and Form1_Load shows a splash screen on a second thread, loads the current, previous and
 * manual rate tables into Storage, checks the start date and builds the language menu. The shared
 * field myEnum decides whether the form works on currency sets or pairs, which list (arraySets or
 * arrayPairs) and data file are used, and which captions the bottom buttons show. The user picks
 * an entry in comboBox1 and types an amount in textBox1 or on the keypad. TextChanged filters the
 * text and calls CalcSets, which fills smartGrid1 through ShowSetResult and GetResults, and
 * CustomizeCell then adds flags and colours. An online update runs on updateThread, and timer1
 * polls it before reloading the tables.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Xml.Serialization;
using System.Threading;
using System.Runtime.InteropServices;
using CalneTo;
using System.Resources;
namespace Currency
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		[DllImport("coredll.dll")] 
		public static extern bool SipShowIM(int dFlag); 
		

        /// <summary>
        /// Win32 sound call from coredll; buttons_Click passes a sound name and flags 0 to give a
        /// click beep.
        /// </summary>
        [DllImport("coredll.dll", CharSet = CharSet.Auto)] 
        public static extern bool sndPlaySound(
            string lpszSoundname, UInt32 fuSound);

		#region Subs and Functions
		/// <summary>
		/// Static and shared between the splash thread and the UI thread; while it is non-null,
		/// OnPaint and OnPaintBackground skip drawing the main form.
		/// </summary>
		private static SplashForm splash = null; 
        /// <summary>
        /// Passed to the SplashForm constructor as its update interval.
        /// </summary>
        private const int kSplashUpdateInterval_ms = 10;
        /// <summary>
        /// Form1_Load keeps polling until the splash reports at least this many milliseconds of
        /// uptime.
        /// </summary>
        private const int kMinAmountOfSplashTime_ms = 1000;
        /// <summary>
        /// Runs on the thread started in Form1_Load; splash is assigned before Application.Run, and
        /// Run then blocks in the splash's own message loop until the form closes.
        /// </summary>
        public static void StartSplash()
        {
            splash = new SplashForm(kSplashUpdateInterval_ms);
            Application.Run(splash);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Suppresses painting while the splash is up so the hidden main form does not draw
            // over it.
            if (splash != null) return;
            base.OnPaint(e);
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (splash != null) return;
            base.OnPaintBackground(e);
        }
        // close splashform thread
        private void CloseSplash()
        {
            // The null guard lets both Form1_Load and OnClosing call this without closing the
            // splash twice.
            if (splash == null) return;
            // KillMe runs through Invoke because the splash control belongs to the splash thread,
            // not to the caller's.
            splash.Invoke(new EventHandler(splash.KillMe));
            splash.Dispose();
            // Clearing the field turns painting back on for the main form.
            splash = null;
        }
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Closes a splash that is still up before base closing runs, for the case where the
            // form closes early.
            CloseSplash(); //close the splash
            base.OnClosing(e); // continue base processing
        }

        /// <summary>
        /// Order matters: the language comes first so SetSystemNames uses it, and the rate tables
        /// load before ReloadItems because UpdateArrays reads them.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // The splash gets its own thread because Application.Run blocks.
            Thread t = new Thread(new ThreadStart(StartSplash));
            t.Start();

            // wait for splash to finish loading
            System.Threading.Thread.Sleep(500);
            // display splash for min amount of time
            while (splash == null || splash.GetUpMilliseconds() < kMinAmountOfSplashTime_ms)
                System.Threading.Thread.Sleep(2);
            // The loop above ends only once splash exists and has been up for
            // kMinAmountOfSplashTime_ms, checking every 2 ms.
            CloseSplash(); //close the splash
            Registry regWork = new Registry();
            CalneTo.Config.language = regWork.GetLanguage();
            
            SetSystemSizes();
            SetSystemNames();
            // dataHashTbl holds the current rates and olddataHashTbl the previous ones;
            // ShowSetResult divides entries of both to get the change columns.
            rt.Reload(CalneTo.Config.localDataDir+"\\rates.txt",Storage.dataHashTbl);
            rt.Reload(CalneTo.Config.localDataDir+"\\rates_old.txt",Storage.olddataHashTbl);
            // The manual table comes from a binary file and is used instead of dataHashTbl when
            // the manual rates menu item is checked.
            rt.LoadHash(CalneTo.Config.localDataDir + "\\manual.bin", Storage.manualdataHashTbl);
            // Start-up opens in set mode, so ReloadItems loads the sets file.
            myEnum = typeEnum.SET;
            ReloadItems();
            regWork.RegProgram("TRIAL");
            // When the start-date check fails, a message is shown and the form closes; the return
            // skips menu and language setup.
            if (!regWork.CheckStartDate(DateTime.Now))
            {
                MessageBox.Show(ResourseReader.GetExternalValue("66","System",CalneTo.Config.language),"System Error");
                Close();
                return;
            }
            CalneTo.Config.language = regWork.GetLanguage();
            // The registration flag gates online updating and sets which rate menu item is
            // checked; that checked state decides which table UpdateArrays gets throughout the
            // form.
            menuItemOnlineUpdate.Enabled=Registry.REGISTERED;
            menuItemOnlineRates.Checked=Registry.REGISTERED;
            menuItemOnlineRates.Enabled=Registry.REGISTERED;
            menuItemManualRates.Checked=!Registry.REGISTERED;
            LoadLanguages(); 
            // Both were hidden in the constructor and are shown only once loading is done.
            comboBox1.Visible = true;
            this.Visible = true;
        }
        /// <summary>
        /// Builds one Language menu item per Lang*.dll in the Languages folder, checking the
        /// current language, and records display text to code in langNames for newItem_Click.
        /// </summary>
        public void LoadLanguages()
        {
            try
            {
             DirectoryInfo home = new DirectoryInfo(CalneTo.Config.localPath+"\\Languages\\");
             // A missing folder throws here and goes to the outer catch, so the menu is left
             // without language items.
             FileInfo[] files = home.GetFiles("Lang*.dll");
              for ( int i = files.Length - 1; i >= 0; i-- ) 
              {
               FileInfo info = files[i];
               // Both Replace calls remove every occurrence, not only a prefix or suffix: for
               // example "LangDE.dll" becomes "DE".
               string name1 =  info.Name.Replace("Lang",""); 
               name1 =  name1.Replace(".dll","");
               // Each file has its own try, so one unreadable DLL is reported and the loop goes on
               // with the rest.
               try
               {
                MenuItem newItem = new MenuItem();
                newItem.Text = ResourseReader.GetExternalValue("display","CodeName",name1);
                // Hashtable.Add throws on a repeated key, so a second file with the same display
                // text ends in the inner catch and is not added to the menu.
                this.langNames.Add(newItem.Text,name1);
                if (name1==CalneTo.Config.language) 
                {
                 newItem.Checked = true ;
                }
                newItem.Click += new System.EventHandler(this.newItem_Click);
                menuItemLanguage.MenuItems.Add(newItem);
               }
               catch(Exception)
               {
                MessageBox.Show("Error#16: File: "+info.Name+" - Is with incorrect dll version!");
               }
              } 
             }  
             catch ( Exception e ) 
             { 
                MessageBox.Show("Error #3: The process failed: " + e.ToString());
             } 	
		}

        /// <summary>
        /// Lays out the form in thirds of the client width. With the designer's 240 x 287 client
        /// area, dWidth is 80, so the top and bottom button rows sit at x 0, 80 and 160.
        /// </summary>
        public void SetSystemSizes()
        {
            int dWidth = this.ClientSize.Width / 3;
            CrrSetBtn.Size = new System.Drawing.Size(dWidth,20);
            CrrSetBtn.Location = new System.Drawing.Point(0,0);
            CrrPairBtn.Size = new System.Drawing.Size(dWidth,20);
            CrrPairBtn.Location = new System.Drawing.Point(dWidth,0);
            RatesBtn.Size = new System.Drawing.Size(dWidth,20);
            RatesBtn.Location = new System.Drawing.Point(dWidth*2,0);

            lSelect.Location = new System.Drawing.Point(4,CrrSetBtn.Size.Height+2);
            comboBox1.Size = new System.Drawing.Size(dWidth*2-4,20); 
            comboBox1.Location = new System.Drawing.Point(2,lSelect.Location.Y+lSelect.Size.Height);

            lEnter.Location = new System.Drawing.Point(4,comboBox1.Location.Y+comboBox1.Size.Height+4);
            // Uses textBox1's X before the next statement moves it; on the first call that is the
            // designer's 60, giving 160 - 60 - 2 = 98.
            textBox1.Size = new System.Drawing.Size(dWidth*2-textBox1.Location.X-2,20);
            
            textBox1.Location = new System.Drawing.Point(4+lEnter.Size.Width,lEnter.Location.Y-2);

            // Only X changes here; the keypad keeps its designer Y of 22.
            pKBD.Location = new System.Drawing.Point(dWidth*2,pKBD.Location.Y);
            pKBD.Size = new System.Drawing.Size(dWidth,80);

            // An 80 x 80 keypad gives 26 x 20 keys (80 / 3 and 80 / 4, integer division) in four
            // rows of three.
            int buttonWidth = pKBD.Size.Width / 3;
            int buttonHeight = pKBD.Size.Height / 4;
            b1.Size = new System.Drawing.Size(buttonWidth,buttonHeight);
            b1.Location = new System.Drawing.Point(0,0);
            b2.Size = new System.Drawing.Size(buttonWidth,buttonHeight);
            b2.Location = new System.Drawing.Point(buttonWidth,0);
            b3.Size = new System.Drawing.Size(buttonWidth,buttonHeight);
            b3.Location = new System.Drawing.Point(buttonWidth*2,0);

            b4.Size = new System.Drawing.Size(buttonWidth,buttonHeight);
            b4.Location = new System.Drawing.Point(0,buttonHeight);
            b5.Size = new System.Drawing.Size(buttonWidth,buttonHeight);
            b5.Location = new System.Drawing.Point(buttonWidth,buttonHeight);
            b6.Size = new System.Drawing.Size(buttonWidth,buttonHeight);
            b6.Location = new System.Drawing.Point(buttonWidth*2,buttonHeight);

            b7.Size = new System.Drawing.Size(buttonWidth,buttonHeight);
            b7.Location = new System.Drawing.Point(0,buttonHeight*2);
            b8.Size = new System.Drawing.Size(buttonWidth,buttonHeight);
            b8.Location = new System.Drawing.Point(buttonWidth,buttonHeight*2);
            b9.Size = new System.Drawing.Size(buttonWidth,buttonHeight);
            b9.Location = new System.Drawing.Point(buttonWidth*2,buttonHeight*2);

            bDot.Size = new System.Drawing.Size(buttonWidth,buttonHeight);
            bDot.Location = new System.Drawing.Point(0,buttonHeight*3);
            b0.Size = new System.Drawing.Size(buttonWidth,buttonHeight);
            b0.Location = new System.Drawing.Point(buttonWidth,buttonHeight*3);
            bDel.Size = new System.Drawing.Size(buttonWidth,buttonHeight);
            bDel.Location = new System.Drawing.Point(buttonWidth*2,buttonHeight*3);

            AddBtn.Size = new System.Drawing.Size(dWidth,20);
            AddBtn.Location = new System.Drawing.Point(0,this.ClientSize.Height-20);

            EditBtn.Size = new System.Drawing.Size(dWidth,20);
            EditBtn.Location = new System.Drawing.Point(dWidth,this.ClientSize.Height-20);

            RemoveBtn.Size = new System.Drawing.Size(dWidth,20);
            RemoveBtn.Location = new System.Drawing.Point(dWidth*2,this.ClientSize.Height-20);

            // The grid fills the gap between the keypad and the bottom buttons: with height 287
            // the bottom row is at 267, so the grid starts at 22 + 80 + 2 = 104 and is 267 - 104 =
            // 163 high.
            this.smartGrid1.Size = new System.Drawing.Size(this.ClientSize.Width,AddBtn.Location.Y-(pKBD.Location.Y+pKBD.Size.Height+2));
            this.smartGrid1.Location = new System.Drawing.Point(0,pKBD.Location.Y+2+pKBD.Size.Height);
        }
        /// <summary>
        /// Sets every caption from the "System" resource for CalneTo.Config.language; the bottom
        /// three buttons take the set or pair captions according to myEnum.
        /// </summary>
        public void SetSystemNames()
        {
            CrrSetBtn.Text = ResourseReader.GetExternalValue("23","System",CalneTo.Config.language);
            CrrPairBtn.Text = ResourseReader.GetExternalValue("24","System",CalneTo.Config.language);
            RatesBtn.Text = ResourseReader.GetExternalValue("10","System",CalneTo.Config.language);
            lSelect.Text = ResourseReader.GetExternalValue("22","System",CalneTo.Config.language);
            lEnter.Text = ResourseReader.GetExternalValue("21","System",CalneTo.Config.language);
            menuItemLanguage.Text = ResourseReader.GetExternalValue("9","System",CalneTo.Config.language);
            menuItemUpdate.Text = ResourseReader.GetExternalValue("59","System",CalneTo.Config.language);
            menuItemOnlineUpdate.Text = ResourseReader.GetExternalValue("12","System",CalneTo.Config.language);
            menuItemManualUpdate.Text = ResourseReader.GetExternalValue("13","System",CalneTo.Config.language);
            menuItemOnlineRates.Text = ResourseReader.GetExternalValue("14","System",CalneTo.Config.language);
            menuItemManualRates.Text = ResourseReader.GetExternalValue("15","System",CalneTo.Config.language);
            menuItemHelp.Text = ResourseReader.GetExternalValue("11","System",CalneTo.Config.language);
            menuItemRegister.Text = ResourseReader.GetExternalValue("2","System",CalneTo.Config.language);
            menuItemAbout.Text = ResourseReader.GetExternalValue("16","System",CalneTo.Config.language);
            menuItemShowHelp.Text = ResourseReader.GetExternalValue("11","System",CalneTo.Config.language);
            if(myEnum == typeEnum.SET)
            {
                AddBtn.Text = ResourseReader.GetExternalValue("3","System",CalneTo.Config.language);
                EditBtn.Text = ResourseReader.GetExternalValue("4","System",CalneTo.Config.language);
                RemoveBtn.Text =ResourseReader.GetExternalValue("5","System",CalneTo.Config.language);
                
            }
            else
            {
                AddBtn.Text = ResourseReader.GetExternalValue("6","System",CalneTo.Config.language);
                EditBtn.Text = ResourseReader.GetExternalValue("7","System",CalneTo.Config.language);
                RemoveBtn.Text = ResourseReader.GetExternalValue("8","System",CalneTo.Config.language);
            }
        }
        #endregion

        #region variables
        /// <summary>
        /// -1 means no entry is chosen, and CalcSets does nothing in that case;
        /// comboBox1_SelectedIndexChanged sets it.
        /// </summary>
        private int setIndex = -1;
        /// <summary>
        /// Loads rate files into the Storage tables; created in the constructor before Form1_Load
        /// uses it.
        /// </summary>
        public RuntimeStorage rt;
        private AddSetForm setForm;
        private AddSetForm pairForm;
        private ManualRatesForm manualRatesForm;
        /// <summary>
        /// Worker for online updates; timer1_Tick reads it to see if the worker has finished.
        /// </summary>
        Thread updateThread;
        /// <summary>
        /// Maps a language menu item's display text to the code taken from its DLL file name.
        /// </summary>
        Hashtable langNames = new Hashtable();
        private System.Windows.Forms.Panel pKBD;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.Panel panel3;
        /// <summary>
        /// Holds its default value SET until Form1_Load or a mode button sets it.
        /// </summary>
        private typeEnum myEnum;
        private System.Windows.Forms.MenuItem menuItemOnlineUpdate;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemLanguage;
        private System.Windows.Forms.MenuItem menuItemUpdate;
        private System.Windows.Forms.MenuItem menuItemHelp;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Label lSelect;
        private System.Windows.Forms.Label lEnter;
        private System.Windows.Forms.MenuItem menuItemManualUpdate;
        private System.Windows.Forms.MenuItem menuItemUpdateSeparator;
        private System.Windows.Forms.MenuItem menuItemOnlineRates;
        private System.Windows.Forms.MenuItem menuItemManualRates;
        private OpenNETCF.Windows.Forms.ButtonEx ChangeBtn;
        private OpenNETCF.Windows.Forms.ButtonEx b0;
        private OpenNETCF.Windows.Forms.ButtonEx b1;
        private OpenNETCF.Windows.Forms.ButtonEx b2;
        private OpenNETCF.Windows.Forms.ButtonEx b3;
        private OpenNETCF.Windows.Forms.ButtonEx b4;
        private OpenNETCF.Windows.Forms.ButtonEx b5;
        private OpenNETCF.Windows.Forms.ButtonEx b6;
        private OpenNETCF.Windows.Forms.ButtonEx b7;
        private OpenNETCF.Windows.Forms.ButtonEx b8;
        private OpenNETCF.Windows.Forms.ButtonEx b9;
        private OpenNETCF.Windows.Forms.ButtonEx bDel;
        private OpenNETCF.Windows.Forms.ButtonEx bDot;
        private System.Windows.Forms.MenuItem menuItemRegister;
        private System.Windows.Forms.MenuItem menuItemHelpSeparator;
        private System.Windows.Forms.MenuItem menuItemAbout;
        private System.Windows.Forms.MenuItem menuItemShowHelp;
        private OpenNETCF.Windows.Forms.ButtonEx CrrSetBtn;
	    private OpenNETCF.Windows.Forms.ButtonEx CrrPairBtn;
		private OpenNETCF.Windows.Forms.ButtonEx AddBtn;
		private OpenNETCF.Windows.Forms.ButtonEx EditBtn;
		private OpenNETCF.Windows.Forms.ButtonEx RemoveBtn;
        private OpenNETCF.Windows.Forms.ButtonEx RatesBtn;
		/// <summary>
		/// Lists of CurrencySet read from disk; LoadSets can leave them null, so the code tests for
		/// null before use.
		/// </summary>
		private System.Collections.ArrayList arraySets = new ArrayList();
		private System.Collections.ArrayList arrayPairs = new ArrayList();
		private IOSets ioManage = new IOSets();
		private Renvaren.Controls.SmartGrid.SmartGrid smartGrid1;
        private Renvaren.Controls.SmartGrid.SmartGrid smartGrid2;
        private Renvaren.Controls.SmartGrid.SmartGrid smartGrid3;   
	
		/// <summary>
		/// Written by updateProc on the worker thread and read by timer1_Tick only after Join shows
		/// the thread has ended.
		/// </summary>
		private bool updated = false;

		#endregion
		private enum typeEnum{SET,PAIR};


		/// <summary>
		/// Hides the combo box and the form until Form1_Load has run; SetColors reads myEnum while
		/// it still has its default value.
		/// </summary>
		public Form1()
		{
			rt = new RuntimeStorage();
			//
			// Required for Windows Form Designer support
			//
			
			InitializeComponent();
			comboBox1.Visible = false;
			this.Visible = false;
			SetColors();
		}
		/// <summary>
		/// Gives the mode buttons, action buttons and keypad their look through Config, and gives
		/// the delete key the select look.
		/// </summary>
		public void SetColors()
		{
			Config c = new Config();
			switch(myEnum)
			{
				case typeEnum.SET :
					c.SetSelectButton(CrrSetBtn);
					c.SetNormalButton(CrrPairBtn);
					break;
				case typeEnum.PAIR :
					c.SetSelectButton(CrrPairBtn);
					c.SetNormalButton(CrrSetBtn);
					break;
			}
			c.SetNormalButton(CrrPairBtn);
			c.SetNormalButton(RatesBtn);
			c.SetNormalButton(AddBtn);
			c.SetNormalButton(EditBtn);
			c.SetNormalButton(RemoveBtn);
            c.SetNormalButton(b0);
            c.SetNormalButton(b1);
            c.SetNormalButton(b2);
            c.SetNormalButton(b3);
            c.SetNormalButton(b4);
            c.SetNormalButton(b5);
            c.SetNormalButton(b6);
            c.SetNormalButton(b7);
            c.SetNormalButton(b8);
            c.SetNormalButton(b9);
            c.SetNormalButton(bDot);
            c.SetSelectButton(bDel);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			Renvaren.Controls.SmartGrid.Column column1 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Column column2 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Column column3 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Column column4 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Column column5 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Column column6 = new Renvaren.Controls.SmartGrid.Column();
            Renvaren.Controls.SmartGrid.Column column7 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Style style1 = new Renvaren.Controls.SmartGrid.Style();
			Renvaren.Controls.SmartGrid.Style style2 = new Renvaren.Controls.SmartGrid.Style();
          Renvaren.Controls.SmartGrid.Style style3 = new Renvaren.Controls.SmartGrid.Style();
          Renvaren.Controls.SmartGrid.Style style4 = new Renvaren.Controls.SmartGrid.Style();
          Renvaren.Controls.SmartGrid.Style style5 = new Renvaren.Controls.SmartGrid.Style();
			Renvaren.Controls.SmartGrid.Style style6 = new Renvaren.Controls.SmartGrid.Style();
			Renvaren.Controls.SmartGrid.Column column8 = new Renvaren.Controls.SmartGrid.Column();
            Renvaren.Controls.SmartGrid.Column column9 = new Renvaren.Controls.SmartGrid.Column();
            Renvaren.Controls.SmartGrid.Column column10 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Style style7 = new Renvaren.Controls.SmartGrid.Style();
           Renvaren.Controls.SmartGrid.Column column11 = new Renvaren.Controls.SmartGrid.Column();
           Renvaren.Controls.SmartGrid.Column column12 = new Renvaren.Controls.SmartGrid.Column();
           Renvaren.Controls.SmartGrid.Column column13 = new Renvaren.Controls.SmartGrid.Column();
           Renvaren.Controls.SmartGrid.Column column14 = new Renvaren.Controls.SmartGrid.Column();
			Renvaren.Controls.SmartGrid.Style style8 = new Renvaren.Controls.SmartGrid.Style();
			this.imageList1 = new System.Windows.Forms.ImageList();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItemLanguage = new System.Windows.Forms.MenuItem();
			this.menuItemUpdate = new System.Windows.Forms.MenuItem();
			this.menuItemOnlineUpdate = new System.Windows.Forms.MenuItem();
			this.menuItemManualUpdate = new System.Windows.Forms.MenuItem();
			this.menuItemUpdateSeparator = new System.Windows.Forms.MenuItem();
			this.menuItemOnlineRates = new System.Windows.Forms.MenuItem();
			this.menuItemManualRates = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemRegister = new System.Windows.Forms.MenuItem();
			this.menuItemHelpSeparator = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.menuItemShowHelp = new System.Windows.Forms.MenuItem();
			this.CrrSetBtn = new OpenNETCF.Windows.Forms.ButtonEx();
			this.CrrPairBtn = new OpenNETCF.Windows.Forms.ButtonEx();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.lEnter = new System.Windows.Forms.Label();
			this.AddBtn = new OpenNETCF.Windows.Forms.ButtonEx();
			this.EditBtn = new OpenNETCF.Windows.Forms.ButtonEx();
			this.RemoveBtn = new OpenNETCF.Windows.Forms.ButtonEx();
			this.smartGrid1 = new Renvaren.Controls.SmartGrid.SmartGrid();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.lSelect = new System.Windows.Forms.Label();
			this.RatesBtn = new OpenNETCF.Windows.Forms.ButtonEx();
			this.timer1 = new System.Windows.Forms.Timer();
			this.pKBD = new System.Windows.Forms.Panel();
			this.bDel = new OpenNETCF.Windows.Forms.ButtonEx();
			this.b0 = new OpenNETCF.Windows.Forms.ButtonEx();
			this.bDot = new OpenNETCF.Windows.Forms.ButtonEx();
			this.b9 = new OpenNETCF.Windows.Forms.ButtonEx();
			this.b8 = new OpenNETCF.Windows.Forms.ButtonEx();
			this.b7 = new OpenNETCF.Windows.Forms.ButtonEx();
			this.b6 = new OpenNETCF.Windows.Forms.ButtonEx();
			this.b5 = new OpenNETCF.Windows.Forms.ButtonEx();
			this.b4 = new OpenNETCF.Windows.Forms.ButtonEx();
			this.b3 = new OpenNETCF.Windows.Forms.ButtonEx();
			this.b2 = new OpenNETCF.Windows.Forms.ButtonEx();
			this.b1 = new OpenNETCF.Windows.Forms.ButtonEx();
			this.panel3 = new System.Windows.Forms.Panel();
			this.ChangeBtn = new OpenNETCF.Windows.Forms.ButtonEx();
			this.label3 = new System.Windows.Forms.Label();
			this.smartGrid2 = new Renvaren.Controls.SmartGrid.SmartGrid();
			this.smartGrid3 = new Renvaren.Controls.SmartGrid.SmartGrid();
			this.timer2 = new System.Windows.Forms.Timer();
			// 
			// imageList1
			// 
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this.imageList1.ImageSize = new System.Drawing.Size(18, 12);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItemLanguage);
			this.mainMenu1.MenuItems.Add(this.menuItemUpdate);
			this.mainMenu1.MenuItems.Add(this.menuItemHelp);
			// 
			// menuItemLanguage
			// 
			this.menuItemLanguage.Text = "Language";
			// 
			// menuItemUpdate
			// 
			this.menuItemUpdate.MenuItems.Add(this.menuItemOnlineUpdate);
			this.menuItemUpdate.MenuItems.Add(this.menuItemManualUpdate);
			this.menuItemUpdate.MenuItems.Add(this.menuItemUpdateSeparator);
			this.menuItemUpdate.MenuItems.Add(this.menuItemOnlineRates);
			this.menuItemUpdate.MenuItems.Add(this.menuItemManualRates);
			this.menuItemUpdate.Text = "Update";
			// 
			// menuItemOnlineUpdate
			// 
			this.menuItemOnlineUpdate.Text = "Online Update";
			this.menuItemOnlineUpdate.Click += new System.EventHandler(this.menuItemOnlineUpdate_Click);
			// 
			// menuItemManualUpdate
			// 
			this.menuItemManualUpdate.Text = "Manual Update";
			this.menuItemManualUpdate.Click += new System.EventHandler(this.menuItemManualUpdate_Click);
			// 
			// menuItemUpdateSeparator
			// 
			this.menuItemUpdateSeparator.Text = "-";
			// 
			// menuItemOnlineRates
			// 
			this.menuItemOnlineRates.Checked = true;
			this.menuItemOnlineRates.Text = "Use Online Rates";
			this.menuItemOnlineRates.Click += new System.EventHandler(this.menuItemOnlineRates_Click);
			// 
			// menuItemManualRates
			// 
			this.menuItemManualRates.Text = "Use Manual Rates";
			this.menuItemManualRates.Click += new System.EventHandler(this.menuItemManualRates_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.MenuItems.Add(this.menuItemRegister);
			this.menuItemHelp.MenuItems.Add(this.menuItemHelpSeparator);
			this.menuItemHelp.MenuItems.Add(this.menuItemAbout);
			this.menuItemHelp.MenuItems.Add(this.menuItemShowHelp);
			this.menuItemHelp.Text = "Help";
			// 
			// menuItemRegister
			// 
			this.menuItemRegister.Text = "Register";
			this.menuItemRegister.Click += new System.EventHandler(this.menuItemRegister_Click);
			// 
			// menuItemHelpSeparator
			// 
			this.menuItemHelpSeparator.Text = "-";
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Text = "About";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// menuItemShowHelp
			// 
			this.menuItemShowHelp.Text = "Help";
			this.menuItemShowHelp.Click += new System.EventHandler(this.menuItemShowHelp_Click);
			// 
			// CrrSetBtn
			// 
			this.CrrSetBtn.ActiveBackColor = System.Drawing.Color.Black;
			this.CrrSetBtn.ActiveBorderColor = System.Drawing.Color.Red;
			this.CrrSetBtn.ActiveForeColor = System.Drawing.Color.White;
			this.CrrSetBtn.BackColor = System.Drawing.Color.Black;
			this.CrrSetBtn.BorderColor = System.Drawing.Color.White;
			this.CrrSetBtn.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.CrrSetBtn.Size = new System.Drawing.Size(80, 20);
			this.CrrSetBtn.Text = "Currency Sets";
			this.CrrSetBtn.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.CrrSetBtn.Click += new System.EventHandler(this.CrrSetBtn_Click);
			// 
			// CrrPairBtn
			// 
			this.CrrPairBtn.ActiveBackColor = System.Drawing.Color.Black;
			this.CrrPairBtn.ActiveBorderColor = System.Drawing.Color.Red;
			this.CrrPairBtn.ActiveForeColor = System.Drawing.Color.White;
			this.CrrPairBtn.BackColor = System.Drawing.Color.DarkOrange;
			this.CrrPairBtn.DisabledBackColor = System.Drawing.Color.Black;
			this.CrrPairBtn.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.CrrPairBtn.Location = new System.Drawing.Point(80, 0);
			this.CrrPairBtn.Size = new System.Drawing.Size(80, 20);
			this.CrrPairBtn.Text = "Currency Pairs";
			this.CrrPairBtn.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.CrrPairBtn.Click += new System.EventHandler(this.CrrPairBtn_Click);
			// 
			// textBox1
			// 
			this.textBox1.BackColor = System.Drawing.SystemColors.Info;
			this.textBox1.ForeColor = System.Drawing.SystemColors.InfoText;
			this.textBox1.Location = new System.Drawing.Point(60, 80);
			this.textBox1.Size = new System.Drawing.Size(96, 21);
			this.textBox1.Text = "";
			this.textBox1.LostFocus += new System.EventHandler(this.textBox1_LostFocus);
			this.textBox1.GotFocus += new System.EventHandler(this.textBox1_GotFocus);
			this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
			// 
			// lEnter
			// 
			this.lEnter.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
			this.lEnter.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lEnter.Location = new System.Drawing.Point(4, 82);
			this.lEnter.Size = new System.Drawing.Size(56, 20);
			this.lEnter.Text = "Enter:";
			// 
			// AddBtn
			// 
			this.AddBtn.ActiveBackColor = System.Drawing.Color.Black;
			this.AddBtn.ActiveBorderColor = System.Drawing.Color.Red;
			this.AddBtn.ActiveForeColor = System.Drawing.Color.White;
			this.AddBtn.BackColor = System.Drawing.Color.Black;
			this.AddBtn.BorderColor = System.Drawing.Color.Crimson;
			this.AddBtn.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.AddBtn.Location = new System.Drawing.Point(0, 248);
			this.AddBtn.Size = new System.Drawing.Size(80, 18);
			this.AddBtn.Text = "Add Set";
			this.AddBtn.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.AddBtn.Click += new System.EventHandler(this.AddBtn_Click);
			// 
			// EditBtn
			// 
			this.EditBtn.ActiveBackColor = System.Drawing.Color.Black;
			this.EditBtn.ActiveBorderColor = System.Drawing.Color.Red;
			this.EditBtn.ActiveForeColor = System.Drawing.Color.White;
			this.EditBtn.BackColor = System.Drawing.Color.Black;
			this.EditBtn.BorderColor = System.Drawing.Color.Crimson;
			this.EditBtn.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.EditBtn.Location = new System.Drawing.Point(80, 248);
			this.EditBtn.Size = new System.Drawing.Size(80, 18);
			this.EditBtn.Text = "Edit Set";
			this.EditBtn.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.EditBtn.Click += new System.EventHandler(this.EditBtn_Click);
			// 
			// RemoveBtn
			// 
			this.RemoveBtn.ActiveBackColor = System.Drawing.Color.Black;
			this.RemoveBtn.ActiveBorderColor = System.Drawing.Color.Red;
			this.RemoveBtn.ActiveForeColor = System.Drawing.Color.White;
			this.RemoveBtn.BackColor = System.Drawing.Color.Black;
			this.RemoveBtn.BorderColor = System.Drawing.Color.Crimson;
			this.RemoveBtn.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.RemoveBtn.Location = new System.Drawing.Point(160, 248);
			this.RemoveBtn.Size = new System.Drawing.Size(80, 18);
			this.RemoveBtn.Text = "Remove Set";
			this.RemoveBtn.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.RemoveBtn.Click += new System.EventHandler(this.RemoveBtn_Click);
			// 
			// smartGrid1
			// 
			this.smartGrid1.ActiveColumnIndex = -1;
			this.smartGrid1.ActiveRowIndex = -1;
			this.smartGrid1.ColumnHeaderHeight = 12;
			column1.Alignment = Renvaren.Controls.SmartGrid.Alignment.Near;
			column1.Width = 50;
			column2.Alignment = Renvaren.Controls.SmartGrid.Alignment.Far;
			column2.AlternatingStyle = "image";
			column2.CustomizeCells = true;
			column2.GridLine = false;
			column2.SelectionStyle = "image";
			column2.Style = "image";
			column2.Width = 43;
			column3.GridLine = false;
			column3.Width = 20;
			column4.Alignment = Renvaren.Controls.SmartGrid.Alignment.Near;
			column4.CustomizeCells = true;
			column4.GridLine = false;
			column4.Width = 73;
			column5.Alignment = Renvaren.Controls.SmartGrid.Alignment.Far;
			column5.AlternatingStyle = "image";
			column5.CustomizeCells = true;
			column5.SelectionStyle = "image";
			column5.Style = "image";
			column5.Width = 42;
			column6.Alignment = Renvaren.Controls.SmartGrid.Alignment.Far;
			column6.AlternatingStyle = "Direction";
			column6.CustomizeCells = true;
			column6.HeaderText = "+/-";
			column6.SelectionStyle = "Direction";
			column6.Style = "Direction";
			column6.Width = 70;
			column7.Alignment = Renvaren.Controls.SmartGrid.Alignment.Far;
			column7.AlternatingStyle = "Direction";
			column7.CustomizeCells = true;
			column7.HeaderText = "%";
			column7.SelectionStyle = "Direction";
			column7.Style = "Direction";
			column7.Width = 40;
			this.smartGrid1.Columns.Add(column1);
			this.smartGrid1.Columns.Add(column2);
			this.smartGrid1.Columns.Add(column3);
			this.smartGrid1.Columns.Add(column4);
			this.smartGrid1.Columns.Add(column5);
			this.smartGrid1.Columns.Add(column6);
			this.smartGrid1.Columns.Add(column7);
			this.smartGrid1.FullRowSelect = true;
			this.smartGrid1.HeaderBackColor = System.Drawing.Color.DarkGray;
			this.smartGrid1.Location = new System.Drawing.Point(0, 106);
			this.smartGrid1.SelectionBackColor = System.Drawing.Color.Black;
			this.smartGrid1.Size = new System.Drawing.Size(240, 138);
			style1.BackColor = System.Drawing.Color.SlateGray;
			style1.ForeColor = System.Drawing.Color.Black;
			style1.Name = "fromField";
			style1.TextAlignment = Renvaren.Controls.SmartGrid.Alignment.Near;
			style2.ImageAlignment = Renvaren.Controls.SmartGrid.Alignment.Far;
			style2.ImagePosition = Renvaren.Controls.SmartGrid.ImagePosition.Before;
			style2.Name = "image";
			style2.TextAlignment = Renvaren.Controls.SmartGrid.Alignment.Center;
			style3.ImageAlignment = Renvaren.Controls.SmartGrid.Alignment.Far;
			style3.ImagePosition = Renvaren.Controls.SmartGrid.ImagePosition.Before;
			style3.Name = "Direction";
			style4.ForeColor = System.Drawing.Color.Blue;
			style4.Name = "Number_blue";
			style4.TextAlignment = Renvaren.Controls.SmartGrid.Alignment.Near;
			style5.ForeColor = System.Drawing.Color.Red;
			style5.Name = "Number_red";
			style5.TextAlignment = Renvaren.Controls.SmartGrid.Alignment.Near;
		    style6.ForeColor = System.Drawing.Color.Black;
            style6.Name = "Number_black";
			this.smartGrid1.Styles.Add(style1);
			this.smartGrid1.Styles.Add(style2);
			this.smartGrid1.Styles.Add(style3);
			this.smartGrid1.Styles.Add(style4);
			this.smartGrid1.Styles.Add(style5);
			this.smartGrid1.Styles.Add(style6);
			this.smartGrid1.Text = "smartGrid1";
			this.smartGrid1.SelectionChanged += new System.EventHandler(this.smartGrid1_SelectionChanged);
			this.smartGrid1.CustomizeCell += new Renvaren.Controls.SmartGrid.CustomizeCellHandler(this.smartGrid1_CustomizeCell);
			// 
			// comboBox1
			// 
			this.comboBox1.Location = new System.Drawing.Point(2, 46);
			this.comboBox1.Size = new System.Drawing.Size(154, 23);
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			// 
			// lSelect
			// 
			this.lSelect.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
			this.lSelect.Location = new System.Drawing.Point(4, 26);
			this.lSelect.Size = new System.Drawing.Size(142, 18);
			this.lSelect.Text = "Select:";
			// 
			// RatesBtn
			// 
			this.RatesBtn.ActiveBackColor = System.Drawing.Color.Black;
			this.RatesBtn.ActiveBorderColor = System.Drawing.Color.Red;
			this.RatesBtn.ActiveForeColor = System.Drawing.Color.White;
			this.RatesBtn.BackColor = System.Drawing.Color.DarkOrange;
			this.RatesBtn.DisabledBackColor = System.Drawing.Color.Black;
			this.RatesBtn.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.RatesBtn.Location = new System.Drawing.Point(160, 0);
			this.RatesBtn.Size = new System.Drawing.Size(80, 20);
			this.RatesBtn.Text = "Rates";
			this.RatesBtn.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.RatesBtn.Click += new System.EventHandler(this.RatesBtn_Click);
			// 
			// timer1
			// 
			this.timer1.Interval = 5000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// pKBD
			// 
			this.pKBD.BackColor = System.Drawing.Color.DarkGray;
			this.pKBD.Controls.Add(this.bDel);
			this.pKBD.Controls.Add(this.b0);
			this.pKBD.Controls.Add(this.bDot);
			this.pKBD.Controls.Add(this.b9);
			this.pKBD.Controls.Add(this.b8);
			this.pKBD.Controls.Add(this.b7);
			this.pKBD.Controls.Add(this.b6);
			this.pKBD.Controls.Add(this.b5);
			this.pKBD.Controls.Add(this.b4);
			this.pKBD.Controls.Add(this.b3);
			this.pKBD.Controls.Add(this.b2);
			this.pKBD.Controls.Add(this.b1);
			this.pKBD.Location = new System.Drawing.Point(158, 22);
			this.pKBD.Size = new System.Drawing.Size(86, 80);
			// 
			// bDel
			// 
			this.bDel.ActiveBackColor = System.Drawing.Color.Black;
			this.bDel.ActiveBorderColor = System.Drawing.Color.Red;
			this.bDel.ActiveForeColor = System.Drawing.Color.White;
			this.bDel.BackColor = System.Drawing.Color.Red;
			this.bDel.BorderColor = System.Drawing.Color.White;
			this.bDel.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.bDel.Location = new System.Drawing.Point(56, 60);
			this.bDel.Size = new System.Drawing.Size(26, 18);
			this.bDel.Text = "<-";
			this.bDel.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.bDel.Click += new System.EventHandler(this.buttons_Click);
			// 
			// b0
			// 
			this.b0.ActiveBackColor = System.Drawing.Color.Black;
			this.b0.ActiveBorderColor = System.Drawing.Color.Red;
			this.b0.ActiveForeColor = System.Drawing.Color.White;
			this.b0.BackColor = System.Drawing.Color.Black;
			this.b0.BorderColor = System.Drawing.Color.White;
			this.b0.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.b0.Location = new System.Drawing.Point(29, 60);
			this.b0.Size = new System.Drawing.Size(26, 18);
			this.b0.Text = "0";
			this.b0.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.b0.Click += new System.EventHandler(this.buttons_Click);
			// 
			// bDot
			// 
			this.bDot.ActiveBackColor = System.Drawing.Color.Black;
			this.bDot.ActiveBorderColor = System.Drawing.Color.Red;
			this.bDot.ActiveForeColor = System.Drawing.Color.White;
			this.bDot.BackColor = System.Drawing.Color.Black;
			this.bDot.BorderColor = System.Drawing.Color.White;
			this.bDot.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.bDot.Location = new System.Drawing.Point(2, 60);
			this.bDot.Size = new System.Drawing.Size(26, 18);
			this.bDot.Text = ".";
			this.bDot.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.bDot.Click += new System.EventHandler(this.buttons_Click);
			// 
			// b9
			// 
			this.b9.ActiveBackColor = System.Drawing.Color.Black;
			this.b9.ActiveBorderColor = System.Drawing.Color.Red;
			this.b9.ActiveForeColor = System.Drawing.Color.White;
			this.b9.BackColor = System.Drawing.Color.Black;
			this.b9.BorderColor = System.Drawing.Color.White;
			this.b9.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.b9.Location = new System.Drawing.Point(56, 40);
			this.b9.Size = new System.Drawing.Size(26, 18);
			this.b9.Text = "9";
			this.b9.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.b9.Click += new System.EventHandler(this.buttons_Click);
			// 
			// b8
			// 
			this.b8.ActiveBackColor = System.Drawing.Color.Black;
			this.b8.ActiveBorderColor = System.Drawing.Color.Red;
			this.b8.ActiveForeColor = System.Drawing.Color.White;
			this.b8.BackColor = System.Drawing.Color.Black;
			this.b8.BorderColor = System.Drawing.Color.White;
			this.b8.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.b8.Location = new System.Drawing.Point(29, 40);
			this.b8.Size = new System.Drawing.Size(26, 18);
			this.b8.Text = "8";
			this.b8.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.b8.Click += new System.EventHandler(this.buttons_Click);
			// 
			// b7
			// 
			this.b7.ActiveBackColor = System.Drawing.Color.Black;
			this.b7.ActiveBorderColor = System.Drawing.Color.Red;
			this.b7.ActiveForeColor = System.Drawing.Color.White;
			this.b7.BackColor = System.Drawing.Color.Black;
			this.b7.BorderColor = System.Drawing.Color.White;
			this.b7.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.b7.Location = new System.Drawing.Point(2, 40);
			this.b7.Size = new System.Drawing.Size(26, 18);
			this.b7.Text = "7";
			this.b7.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.b7.Click += new System.EventHandler(this.buttons_Click);
			// 
			// b6
			// 
			this.b6.ActiveBackColor = System.Drawing.Color.Black;
			this.b6.ActiveBorderColor = System.Drawing.Color.Red;
			this.b6.ActiveForeColor = System.Drawing.Color.White;
			this.b6.BackColor = System.Drawing.Color.Black;
			this.b6.BorderColor = System.Drawing.Color.White;
			this.b6.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.b6.Location = new System.Drawing.Point(56, 20);
			this.b6.Size = new System.Drawing.Size(26, 18);
			this.b6.Text = "6";
			this.b6.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.b6.Click += new System.EventHandler(this.buttons_Click);
			// 
			// b5
			// 
			this.b5.ActiveBackColor = System.Drawing.Color.Black;
			this.b5.ActiveBorderColor = System.Drawing.Color.Red;
			this.b5.ActiveForeColor = System.Drawing.Color.White;
			this.b5.BackColor = System.Drawing.Color.Black;
			this.b5.BorderColor = System.Drawing.Color.White;
			this.b5.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.b5.Location = new System.Drawing.Point(29, 20);
			this.b5.Size = new System.Drawing.Size(26, 18);
			this.b5.Text = "5";
			this.b5.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.b5.Click += new System.EventHandler(this.buttons_Click);
			// 
			// b4
			// 
			this.b4.ActiveBackColor = System.Drawing.Color.Black;
			this.b4.ActiveBorderColor = System.Drawing.Color.Red;
			this.b4.ActiveForeColor = System.Drawing.Color.White;
			this.b4.BackColor = System.Drawing.Color.Black;
			this.b4.BorderColor = System.Drawing.Color.White;
			this.b4.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.b4.Location = new System.Drawing.Point(2, 20);
			this.b4.Size = new System.Drawing.Size(26, 18);
			this.b4.Text = "4";
			this.b4.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.b4.Click += new System.EventHandler(this.buttons_Click);
			// 
			// b3
			// 
			this.b3.ActiveBackColor = System.Drawing.Color.Black;
			this.b3.ActiveBorderColor = System.Drawing.Color.Red;
			this.b3.ActiveForeColor = System.Drawing.Color.White;
			this.b3.BackColor = System.Drawing.Color.Black;
			this.b3.BorderColor = System.Drawing.Color.White;
			this.b3.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.b3.Location = new System.Drawing.Point(56, 0);
			this.b3.Size = new System.Drawing.Size(26, 18);
			this.b3.Text = "3";
			this.b3.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.b3.Click += new System.EventHandler(this.buttons_Click);
			// 
			// b2
			// 
			this.b2.ActiveBackColor = System.Drawing.Color.Black;
			this.b2.ActiveBorderColor = System.Drawing.Color.Red;
			this.b2.ActiveForeColor = System.Drawing.Color.White;
			this.b2.BackColor = System.Drawing.Color.Black;
			this.b2.BorderColor = System.Drawing.Color.White;
			this.b2.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.b2.Location = new System.Drawing.Point(29, 0);
			this.b2.Size = new System.Drawing.Size(26, 18);
			this.b2.Text = "2";
			this.b2.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.b2.Click += new System.EventHandler(this.buttons_Click);
			// 
			// b1
			// 
			this.b1.ActiveBackColor = System.Drawing.Color.Black;
			this.b1.ActiveBorderColor = System.Drawing.Color.Red;
			this.b1.ActiveForeColor = System.Drawing.Color.White;
			this.b1.BackColor = System.Drawing.Color.Black;
			this.b1.BorderColor = System.Drawing.Color.White;
			this.b1.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.b1.Location = new System.Drawing.Point(2, 0);
			this.b1.Size = new System.Drawing.Size(26, 18);
			this.b1.Text = "1";
			this.b1.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.b1.Click += new System.EventHandler(this.buttons_Click);
			// 
			// panel3
			// 
			this.panel3.BackColor = System.Drawing.Color.DarkGray;
			this.panel3.Controls.Add(this.ChangeBtn);
			this.panel3.Controls.Add(this.label3);
			this.panel3.Controls.Add(this.smartGrid2);
			this.panel3.Controls.Add(this.smartGrid3);
			this.panel3.Location = new System.Drawing.Point(0, 22);
			this.panel3.Size = new System.Drawing.Size(240, 252);
			this.panel3.Visible = false;
			// 
			// ChangeBtn
			// 
			this.ChangeBtn.ActiveBackColor = System.Drawing.Color.Black;
			this.ChangeBtn.ActiveBorderColor = System.Drawing.Color.Red;
			this.ChangeBtn.ActiveForeColor = System.Drawing.Color.White;
			this.ChangeBtn.BackColor = System.Drawing.Color.Black;
			this.ChangeBtn.BorderColor = System.Drawing.Color.White;
			this.ChangeBtn.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.ChangeBtn.Location = new System.Drawing.Point(60, 223);
			this.ChangeBtn.Size = new System.Drawing.Size(120, 20);
			this.ChangeBtn.Text = "Change Base";
			this.ChangeBtn.TextAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
			this.ChangeBtn.Visible = false;
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.label3.Location = new System.Drawing.Point(0, 2);
			this.label3.Size = new System.Drawing.Size(240, 16);
			this.label3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// smartGrid2
			// 
			this.smartGrid2.ActiveColumnIndex = -1;
			this.smartGrid2.ActiveRowIndex = -1;
			column8.Alignment = Renvaren.Controls.SmartGrid.Alignment.Center;
			column8.HeaderText = "№";
			column8.Width = 26;
			column9.Alignment = Renvaren.Controls.SmartGrid.Alignment.Center;
			column9.AlternatingStyle = "value";
			column9.CustomizeCells = true;
			column9.HeaderText = "Value";
			column9.ImageMember = "0";
			column9.SelectionStyle = "value";
			column9.Style = "value";
			column9.Width = 45;
			column10.Alignment = Renvaren.Controls.SmartGrid.Alignment.Center;
			column10.HeaderText = "Name";
			column10.Width = 167;
			this.smartGrid2.Columns.Add(column8);
			this.smartGrid2.Columns.Add(column9);
			this.smartGrid2.Columns.Add(column10);
			this.smartGrid2.FullRowSelect = true;
			this.smartGrid2.Location = new System.Drawing.Point(0, 20);
			this.smartGrid2.ScrollWidth = 15;
			this.smartGrid2.Size = new System.Drawing.Size(240, 200);
			style7.ImageAlignment = Renvaren.Controls.SmartGrid.Alignment.Center;
			style7.ImagePosition = Renvaren.Controls.SmartGrid.ImagePosition.Before;
			style7.Name = "value";
			style7.TextAlignment = Renvaren.Controls.SmartGrid.Alignment.Center;
			this.smartGrid2.Styles.Add(style7);
			this.smartGrid2.Text = "smartGrid1";
			// 
			// smartGrid3
			// 
			this.smartGrid3.ActiveColumnIndex = -1;
			this.smartGrid3.ActiveRowIndex = -1;
			column11.Alignment = Renvaren.Controls.SmartGrid.Alignment.Center;
			column11.HeaderText = "№";
			column11.Width = 20;
			column12.Alignment = Renvaren.Controls.SmartGrid.Alignment.Center;
			column12.AlternatingStyle = "value";
			column12.CustomizeCells = true;
			column12.HeaderText = "Value";
			column12.ImageMember = "0";
			column12.SelectionStyle = "value";
			column12.Style = "value";
			column12.Width = 45;
			column13.Alignment = Renvaren.Controls.SmartGrid.Alignment.Center;
			column13.HeaderText = "Name";
			column13.Width = 110;
			column14.Alignment = Renvaren.Controls.SmartGrid.Alignment.Near;
			column14.HeaderText = "Rate";
			column14.Width = 50;
			this.smartGrid3.Columns.Add(column11);
			this.smartGrid3.Columns.Add(column12);
			this.smartGrid3.Columns.Add(column13);
			this.smartGrid3.Columns.Add(column14);
			this.smartGrid3.FullRowSelect = true;
			this.smartGrid3.Location = new System.Drawing.Point(0, 20);
			this.smartGrid3.ScrollWidth = 15;
			this.smartGrid3.Size = new System.Drawing.Size(240, 200);
			style8.ImageAlignment = Renvaren.Controls.SmartGrid.Alignment.Center;
			style8.ImagePosition = Renvaren.Controls.SmartGrid.ImagePosition.Before;
			style8.Name = "value";
			style8.TextAlignment = Renvaren.Controls.SmartGrid.Alignment.Center;
			this.smartGrid3.Styles.Add(style8);
			this.smartGrid3.Text = "smartGrid2";
			this.smartGrid3.Visible = false;
			// 
			// timer2
			// 
			this.timer2.Enabled = true;
			this.timer2.Interval = 500;
			this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
			// 
			// Form1
			// 
			this.BackColor = System.Drawing.Color.DarkGray;
			this.ClientSize = new System.Drawing.Size(240, 287);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.pKBD);
			this.Controls.Add(this.RatesBtn);
			this.Controls.Add(this.lSelect);
			this.Controls.Add(this.lEnter);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.comboBox1);
			this.Controls.Add(this.RemoveBtn);
			this.Controls.Add(this.EditBtn);
			this.Controls.Add(this.AddBtn);
			this.Controls.Add(this.CrrPairBtn);
			this.Controls.Add(this.CrrSetBtn);
			this.Controls.Add(this.smartGrid1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Text = "iFD Currency";
			this.KeyPreview = true;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			this.Load += new System.EventHandler(this.Form1_Load);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main()
		{
            // Runs before the form is created, so whatever FixReadOnlyFiles changes under the
            // application folder is in place before Form1_Load reads the data files.
            DirectoryInfo fixdir = new DirectoryInfo(CalneTo.Config.localPath);
            BugFixes bugF = new BugFixes();
            bugF.FixReadOnlyFiles(fixdir);
		 Application.Run(new Form1());
		}

		/// <summary>
		/// Switches to set mode: hides the rates panel, clears the grid, sets the set captions,
		/// loads the sets and refreshes their values from the table chosen by the rates menu.
		/// </summary>
		private void CrrSetBtn_Click(object sender, System.EventArgs e)
		{
			this.panel3.Visible = false;
			this.smartGrid1.Rows.Clear();
			AddBtn.Text = ResourseReader.GetExternalValue("3","System",CalneTo.Config.language);
			EditBtn.Text = ResourseReader.GetExternalValue("4","System",CalneTo.Config.language);
			RemoveBtn.Text = ResourseReader.GetExternalValue("5","System",CalneTo.Config.language);

			Config c = new Config();
			c.SetSelectButton(CrrSetBtn);
			c.SetNormalButton(CrrPairBtn);
			c.SetNormalButton(RatesBtn);
			myEnum = typeEnum.SET;
			comboBox1.Items.Clear();
			// UpdateArrays reads the files again and replaces arraySets, so the list used to fill
			// the combo box is the one it returns.
			arraySets = ioManage.LoadSets(CalneTo.Config.localDataIOSETS);
			if(arraySets!=null)
			{
			 if(this.menuItemOnlineRates.Checked)
			 {
			  UpdateArrays(Storage.dataHashTbl);
			 }
			 else
			 {
			  UpdateArrays(Storage.manualdataHashTbl);
			 }   
		     textBox1.Enabled = true;
			 EditBtn.Enabled = true;
			 RemoveBtn.Enabled = true;
			 for(int i = 0; i<arraySets.Count;i++)
			 {
				comboBox1.Items.Add(((CurrencySet)arraySets[i]).getName());
			 }
			 // Choosing index 0 raises SelectedIndexChanged, which sets setIndex and recalculates
			 // when an amount is present.
			 comboBox1.SelectedIndex = 0;
			 textBox1.Focus();
			}
			else
			{
				// With no sets file contents, input and the edit and remove buttons are turned
				// off, so EditBtn_Click and RemoveItems cannot index a null list.
				textBox1.Enabled = false;
				EditBtn.Enabled = false;
				RemoveBtn.Enabled = false;
				this.smartGrid1.Rows.Clear();
			}
		}
		/// <summary>
		/// Reloads both lists from their files and has each CurrencySet take its values from the
		/// given table; because both fields are replaced, callers refill comboBox1 from the new
		/// lists.
		/// </summary>
		private void UpdateArrays(indexedHash hash)
		{
			arraySets = ioManage.LoadSets(CalneTo.Config.localDataIOSETS);
			if(arraySets!=null)
			{
			 for(int i = 0;i<arraySets.Count;i++)
			 {
				((CurrencySet)arraySets[i]).UpdateValues(hash);
			 }
			}
			arrayPairs = ioManage.LoadSets(CalneTo.Config.localDataIOPAIRS);
			if(arrayPairs!=null)
			{
			 for(int i = 0;i<arrayPairs.Count;i++)
			 {
				((CurrencySet)arrayPairs[i]).UpdateValues(hash);
			 }
			}
		}

		/// <summary>
		/// Pair-mode counterpart of CrrSetBtn_Click, using the pairs file and the pair captions.
		/// </summary>
		private void CrrPairBtn_Click(object sender, System.EventArgs e)
		{
			this.panel3.Visible = false;
			this.smartGrid1.Rows.Clear();
			AddBtn.Text = ResourseReader.GetExternalValue("6","System",CalneTo.Config.language);
			EditBtn.Text = ResourseReader.GetExternalValue("7","System",CalneTo.Config.language);
			RemoveBtn.Text = ResourseReader.GetExternalValue("8","System",CalneTo.Config.language);

			Config c = new Config();
			c.SetSelectButton(CrrPairBtn);
			c.SetNormalButton(CrrSetBtn);
			c.SetNormalButton(RatesBtn);
			myEnum = typeEnum.PAIR;
			comboBox1.Items.Clear();
			arrayPairs = ioManage.LoadSets(CalneTo.Config.localDataIOPAIRS);
			if(arrayPairs!=null)
			{
			 if(this.menuItemOnlineRates.Checked)
			 {
			  UpdateArrays(Storage.dataHashTbl);
			 }
			 else
			 {
			  UpdateArrays(Storage.manualdataHashTbl);
			 }
            textBox1.Enabled = true;
            EditBtn.Enabled = true;
            RemoveBtn.Enabled = true;
			 for(int i = 0; i<arrayPairs.Count;i++)
			 {
			  comboBox1.Items.Add(((CurrencySet)arrayPairs[i]).getName());
			 }
			 comboBox1.SelectedIndex = 0;
			 textBox1.Focus();
			}
			else
			{
				textBox1.Enabled = false;
				EditBtn.Enabled = false;
				RemoveBtn.Enabled = false;
				this.smartGrid1.Rows.Clear();
			}
		}

		/// <summary>
		/// Builds one grid row of seven strings, in the column order CustomizeCell reads: amount,
		/// from name, " = ", padded result, to name, change and percent.
		/// </summary>
		private string[] GetResults(double vOld, double vNew, string inAmount,string outAmount,string inName,string outName)
		{
			string change = "";
			// The amount is parsed with devNFI, so it has to use that format's decimal separator.
			double kofOut = double.Parse(inAmount,CalneTo.Config.devNFI);
				
			
			if (vNew > vOld)
			{
				// The change is amount x (vNew - vOld), rounded to 8 places: for 100 with vOld
				// 1.10 and vNew 1.12 it is 100 x 0.02, shown as "+" followed by the padded "2".
				change = "+" + Utility.FillSTR(Math.Round(kofOut*(vNew-vOld),8).ToString(),"0",8);
			}
			if (vNew < vOld)
			{
				change = Utility.FillSTR(Math.Round(kofOut*(vNew-vOld),8).ToString(),"0",8);
			}
			if (vNew == vOld)
			{
				// Equal old and new rates show "NA" instead of a zero change.
				change =  "NA";
			}
  		string[] result ={inAmount,inName," = ",Utility.FillSTR(outAmount,"0",4),outName,change,Utility.GetPercent(vOld,vNew,4)};
            return result;
		}
  /// <summary>
  /// When the grid already has exactly as many rows as both lists together, rows are replaced in
  /// place, with the second list after the first; otherwise both lists are appended through the
  /// single-list overload. For example, 3 + 2 results over 5 existing rows overwrite them, and over
  /// an empty grid they add 5 rows.
  /// </summary>
  private void ShowSetResult(System.Collections.ArrayList myRes1, System.Collections.ArrayList myRes2)
        {

            Double vOld = 0;
            Double vNew = 0;
             if(smartGrid1.Rows.Count == myRes1.Count + myRes2.Count)
            {
			for (int i = 0; i < myRes1.Count; i++)
		    {
				// vOld and vNew are the from rate divided by the to rate in the old and current
				// tables; each name has to be a key in both, because a missing key yields null and
				// the unboxing cast throws.
				vOld = (double)Storage.olddataHashTbl[((CalneTo.Config.strResult)myRes1[i]).fromName]/(double)Storage.olddataHashTbl[((CalneTo.Config.strResult)myRes1[i]).toName];
				vNew = (double)Storage.dataHashTbl[((CalneTo.Config.strResult)myRes1[i]).fromName]/(double)Storage.dataHashTbl[((CalneTo.Config.strResult)myRes1[i]).toName];
				Renvaren.Controls.SmartGrid.Row row = new Renvaren.Controls.SmartGrid.Row();
				row.StringData = GetResults(vOld, vNew, ((CalneTo.Config.strResult)myRes1[i]).fromAmount.ToString(),((CalneTo.Config.strResult)myRes1[i]).toAmount.ToString(),((CalneTo.Config.strResult)myRes1[i]).fromName,((CalneTo.Config.strResult)myRes1[i]).toName);
				this.smartGrid1.Rows[i] = row;
			}
			 for (int i = 0; i < myRes2.Count; i++)
			 {
				vOld = (double)Storage.olddataHashTbl[((CalneTo.Config.strResult)myRes2[i]).fromName]/(double)Storage.olddataHashTbl[((CalneTo.Config.strResult)myRes2[i]).toName];
				vNew = (double)Storage.dataHashTbl[((CalneTo.Config.strResult)myRes2[i]).fromName]/(double)Storage.dataHashTbl[((CalneTo.Config.strResult)myRes2[i]).toName];
				Renvaren.Controls.SmartGrid.Row row = new Renvaren.Controls.SmartGrid.Row();
				row.StringData = GetResults(vOld, vNew, ((CalneTo.Config.strResult)myRes2[i]).fromAmount.ToString(),((CalneTo.Config.strResult)myRes2[i]).toAmount.ToString(),((CalneTo.Config.strResult)myRes2[i]).fromName,((CalneTo.Config.strResult)myRes2[i]).toName);
				this.smartGrid1.Rows[myRes1.Count+i] = row;
			}
            }
            else
            {
                ShowSetResult(myRes1);
                ShowSetResult(myRes2);
            }
		}

		/// <summary>
		/// Appends one row per result; callers that need a fresh list clear the grid first.
		/// </summary>
		private void ShowSetResult(System.Collections.ArrayList myRes)
		{

			Double vOld = 0;
			Double vNew = 0;

			for (int i = 0; i < myRes.Count; i++)
			{
				vOld = (double)Storage.olddataHashTbl[((CalneTo.Config.strResult)myRes[i]).fromName]/(double)Storage.olddataHashTbl[((CalneTo.Config.strResult)myRes[i]).toName];
				// vNew always comes from dataHashTbl, even in manual mode; in that mode
				// CustomizeCell shows the change and percent columns as "NA".
				vNew = (double)Storage.dataHashTbl[((CalneTo.Config.strResult)myRes[i]).fromName]/(double)Storage.dataHashTbl[((CalneTo.Config.strResult)myRes[i]).toName];

				Renvaren.Controls.SmartGrid.Row row = new Renvaren.Controls.SmartGrid.Row();
				row.StringData = GetResults(vOld, vNew, ((CalneTo.Config.strResult)myRes[i]).fromAmount.ToString(),((CalneTo.Config.strResult)myRes[i]).toAmount.ToString(),((CalneTo.Config.strResult)myRes[i]).fromName,((CalneTo.Config.strResult)myRes[i]).toName);
				this.smartGrid1.Rows.Add(row);
			
			}
		}
		/// <summary>
		/// Needs a selection and a non-empty combo box; shows the results of CalculateSet called
		/// with true first and then with false, in that order in the grid.
		/// </summary>
		private void CalcSets()
		{
		if(setIndex != -1 && comboBox1.Items.Count!=0)
		{
		switch(myEnum)	
		{
			case typeEnum.PAIR:
				ShowSetResult(((CurrencySet)arrayPairs[setIndex]).CalculateSet(Double.Parse(textBox1.Text,CalneTo.Config.devNFI),4,true),((CurrencySet)arrayPairs[setIndex]).CalculateSet(Double.Parse(textBox1.Text,CalneTo.Config.devNFI),4,false));
				break;
			case typeEnum.SET:
				ShowSetResult(((CurrencySet)arraySets[setIndex]).CalculateSet(Double.Parse(textBox1.Text,CalneTo.Config.devNFI),4,true),((CurrencySet)arraySets[setIndex]).CalculateSet(Double.Parse(textBox1.Text,CalneTo.Config.devNFI),4,false));
   			    break;
		}
		}
		}


        /// <summary>
        /// Keeps only digits and the first decimal separator, for example "1a2.3.4" becomes
        /// "12.34", then puts the caret at the end.
        /// </summary>
        private void textBox1_TextChanged(object sender, System.EventArgs e)
		{
        string tmpText = "";
		string nums = "0123456789";
        int separatorCounter = 0;
		for(int i = 0;i<this.textBox1.Text.Length;i++)
		{
		
		if(this.textBox1.Text[i].ToString()==CalneTo.Config.devNFI.NumberDecimalSeparator)
		{
		separatorCounter++;
		if(separatorCounter==1)
		{
		tmpText +=this.textBox1.Text[i];
		}
		}
		else
		{
		  for(int j = 0;j<nums.Length;j++)
		  {
			if(this.textBox1.Text[i]==nums[j])
			{
			  tmpText+=nums[j];	
			}
		  }
		}
		}
		// Assigning Text here can raise TextChanged again; the nested pass gets text that is
		// already filtered, so it keeps it unchanged.
		this.textBox1.Text = tmpText;
		this.textBox1.Select(this.textBox1.Text.Length,0);
        if(tmpText.Length>0)
        {
		// A leading separator gets a zero in front, so ".5" becomes "0.5" before it is parsed.
		if(tmpText[0].ToString()==CalneTo.Config.devNFI.NumberDecimalSeparator)
		{
		tmpText = "0"+tmpText;
		this.textBox1.Text = tmpText;
		this.textBox1.Select(this.textBox1.Text.Length,0);
		}
        if(this.comboBox1.Items.Count>0)
        {
		 CalcSets();
        }
        }
        else
        {
         // An empty amount clears the results instead of calculating.
         smartGrid1.Rows.Clear();
        }
		}
		/// <summary>
		/// Runs on updateThread; it only sets the updated flag and does not touch any control.
		/// </summary>
		private void updateProc()
		{
		    Connection cn = new CalneTo.Connection();
		    updated = cn.Update(CalneTo.Config.updateURL);
		}

		private void menuItemOnlineUpdate_Click(object sender, System.EventArgs e)
		{
            // Asks first; answering No starts nothing.
            DialogResult result = MessageBox.Show("Do you have internet connection?","Online update",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1);
            if(result==DialogResult.Yes)
            {
             MessageBox.Show("Press ok and please wait");
             updateThread = new System.Threading.Thread(new ThreadStart(updateProc));
             // Starts the worker in the background, so the UI thread is not blocked by the network
             // call.
             updateThread.Start();
             // timer1 fires every 5000 ms and checks the flag once the thread has finished.
             timer1.Enabled = true;
            }
		}

		/// <summary>
		/// Fills in cells when they are drawn: flags for the two currency columns, "Inf" for a
		/// negative result and colour or "NA" for the change columns.
		/// </summary>
		private void smartGrid1_CustomizeCell(object sender, Renvaren.Controls.SmartGrid.CustomizeCellEventArgs e)
		{
			if (e.Cell.ColumnIndex == 1 && e.Cell.Row.StringData!=null)
			{
				// The flag is loaded only while the cell has no image, so it is not fetched again
				// on each repaint.
				if (e.Cell.Image == null)
				{
					e.Cell.Image = ResourseReader.GetFlag(e.Cell.Row.StringData[1]);
				}
			}
            if(e.Cell.ColumnIndex == 3 && e.Cell.Row.StringData!=null)
            {
                // StringData[3] is the padded result; a leading '-' is shown as "Inf".
                if (e.Cell.Row.StringData[3][0] == '-')
                {
                    e.Cell.Text = "Inf";
                } 
            }
			if (e.Cell.ColumnIndex == 4 && e.Cell.Row.StringData!=null)
			{
				if (e.Cell.Image == null)
				{
					e.Cell.Image = ResourseReader.GetFlag(e.Cell.Row.StringData[4]);
				}
			}
			if (e.Cell.ColumnIndex == 5 && e.Cell.Row.StringData!=null)
			{
        // In online mode a value containing '-' turns red and others are blue; in manual mode the
        // cell shows a black "NA".
        if(menuItemOnlineRates.Checked == true)
        {
			    e.Cell.Style = smartGrid1.Styles["Number_blue"];
			    if (e.Cell.Row.StringData[5].IndexOf('-') != -1)
			    {
				    e.Cell.Style = smartGrid1.Styles["Number_red"];
			    }
        }
        else
        {
          e.Cell.Style = smartGrid1.Styles["Number_black"];
          e.Cell.Text = "NA";
        }
			}
			if (e.Cell.ColumnIndex == 6 && e.Cell.Row.StringData!=null)
			{
				if(menuItemOnlineRates.Checked == true)
                {
				e.Cell.Style = smartGrid1.Styles["Number_blue"];
				if (e.Cell.Row.StringData[6].IndexOf('-') != -1)
				{
					e.Cell.Style = smartGrid1.Styles["Number_red"];
				}
                }
					else
				{
					e.Cell.Style = smartGrid1.Styles["Number_black"];
					e.Cell.Text = "NA";
				}
			}
		}

		/// <summary>
		/// Clearing first means CalcSets appends fresh rows instead of overwriting rows left from
		/// the previous entry.
		/// </summary>
		private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		    this.smartGrid1.Rows.Clear();
			this.setIndex = comboBox1.SelectedIndex;	
            if(textBox1.Text.Length>0)
            {
			 CalcSets();
            }
		}

		/// <summary>
		/// Opens the add dialog without blocking, passing the current list, its file and the mode;
		/// setForm_Closed reloads the list when the dialog closes.
		/// </summary>
		private void AddBtn_Click(object sender, System.EventArgs e)
		{
			switch(myEnum)
			{
				case typeEnum.SET:
					this.setForm = new AddSetForm(this.arraySets,CalneTo.Config.localDataIOSETS,"SET");
					this.setForm.Closed+=new EventHandler(setForm_Closed);
            		this.setForm.Show();
					break;
				case typeEnum.PAIR:
					this.pairForm = new AddSetForm(this.arrayPairs,CalneTo.Config.localDataIOPAIRS,"PAIR");
					this.pairForm.Closed+=new EventHandler(setForm_Closed);
					this.pairForm.Show();
					break;
			}
		}

		private void textBox1_GotFocus(object sender, System.EventArgs e)
		{
		}

		private void textBox1_LostFocus(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// Deletes the selected entry and saves the file; silence skips the confirmation, which
		/// setForm_Closed uses. Afterwards the list is read back from disk, refreshed from the
		/// current table and the combo box is refilled, with index 0 chosen.
		/// </summary>
		private void RemoveItems(bool silence)
		{
			if (this.comboBox1.Items.Count > 0)
			{	
				switch(myEnum)
				{
					case typeEnum.SET:
					DialogResult result1;
					if(!silence)
					{
					  result1 = MessageBox.Show(ResourseReader.GetExternalValue("33","System",CalneTo.Config.language)+((CurrencySet)arraySets[setIndex]).getName(),ResourseReader.GetExternalValue("5","System",CalneTo.Config.language),MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1);
					}
					else
					{
						result1 = DialogResult.Yes;
					}
				if(result1 == DialogResult.Yes)
					{
						this.arraySets = ioManage.RemoveSet((CurrencySet)arraySets[setIndex],this.arraySets);
						comboBox1.Items.RemoveAt(setIndex);
						// SaveSets receives only the path, so it writes what ioManage holds after
						// RemoveSet; keep RemoveSet before it.
						ioManage.SaveSets(CalneTo.Config.localDataIOSETS);
		
						comboBox1.Items.Clear();
						this.arraySets = ioManage.LoadSets(CalneTo.Config.localDataIOSETS);
						if(arraySets!=null)
						{
						 for(int i = 0; i<arraySets.Count;i++)
						 {
							((CurrencySet)arraySets[i]).UpdateValues(this.menuItemOnlineRates.Checked ? Storage.dataHashTbl : Storage.manualdataHashTbl);
							comboBox1.Items.Add(((CurrencySet)arraySets[i]).getName());
						 }
						 if(comboBox1.Items.Count>0)
						 { 
							comboBox1.SelectedIndex = 0;
						 }
						}
						else
						{
							// Clearing the text raises TextChanged, which clears the grid.
							textBox1.Text = "";
						}			
					}
						break;
					case typeEnum.PAIR:
					DialogResult result;
					if(!silence)
					{
					  result = MessageBox.Show(ResourseReader.GetExternalValue("33",
                        "System",CalneTo.Config.language)+((CurrencySet)arrayPairs[setIndex]).getName(),
                        ResourseReader.GetExternalValue("8","System",CalneTo.Config.language),MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1);
					}
					else
					{
						result = DialogResult.Yes;
					}
					if(result == DialogResult.Yes)
					{
					    this.arrayPairs = ioManage.RemoveSet((CurrencySet)arrayPairs[setIndex],this.arrayPairs);
						comboBox1.Items.RemoveAt(setIndex);
						ioManage.SaveSets(CalneTo.Config.localDataIOPAIRS);
								
 						comboBox1.Items.Clear();
						this.arrayPairs = ioManage.LoadSets(CalneTo.Config.localDataIOPAIRS);
						if(arrayPairs!=null)
						{
						  for(int i = 0; i<arrayPairs.Count;i++)
						  {
							((CurrencySet)arrayPairs[i]).UpdateValues(this.menuItemOnlineRates.Checked ? Storage.dataHashTbl : Storage.manualdataHashTbl);
							comboBox1.Items.Add(((CurrencySet)arrayPairs[i]).getName());
						  }
						  if(comboBox1.Items.Count>0)
						  { 
							comboBox1.SelectedIndex = 0;
						  }
						}
						else
						{
							textBox1.Text = "";
						}
					}
						break;
				}
			}
		}
		/// <summary>
		/// ReloadItems afterwards resets the combo box and the button state for the current mode.
		/// </summary>
		private void RemoveBtn_Click(object sender, System.EventArgs e)
		{	
		 RemoveItems(false);
         ReloadItems();
		}
        /// <summary>
        /// Same loading as the mode buttons, but it leaves panel3, RatesBtn and the bottom button
        /// captions as they are.
        /// </summary>
        private void ReloadItems()
        {
        switch(myEnum)
            {
                case typeEnum.PAIR:

                    Config c = new Config();
                    c.SetSelectButton(CrrPairBtn);
                    c.SetNormalButton(CrrSetBtn);
                    myEnum = typeEnum.PAIR;

                    comboBox1.Items.Clear();
                    this.arrayPairs = ioManage.LoadSets(CalneTo.Config.localDataIOPAIRS);
                    if(arrayPairs!=null)
                    {
                     if(this.menuItemOnlineRates.Checked)
                     {
                      UpdateArrays(Storage.dataHashTbl);
                     }
                     else
                     {
                      UpdateArrays(Storage.manualdataHashTbl);
                     }
                     textBox1.Enabled = true;
                     RemoveBtn.Enabled = true;
                     EditBtn.Enabled = true;
                     for (int i = 0; i < arrayPairs.Count; i++)
                     {
                        comboBox1.Items.Add(((CurrencySet)arrayPairs[i]).getName());
                     }
                     // Choosing index 0 raises SelectedIndexChanged, which sets setIndex and
                     // recalculates.
                     comboBox1.SelectedIndex = 0;
                     textBox1.Focus();
                    }
                    else
                    {
                     textBox1.Enabled = false;
                     RemoveBtn.Enabled = false;
                     EditBtn.Enabled = false;
                     smartGrid1.Rows.Clear();
                    }
                break;
                case typeEnum.SET:
                 Config c2 = new Config();
                 c2.SetSelectButton(CrrSetBtn);
                 c2.SetNormalButton(CrrPairBtn);
                 myEnum = typeEnum.SET;
                    comboBox1.Items.Clear();
				    this.arraySets = ioManage.LoadSets(CalneTo.Config.localDataIOSETS);
				    if(this.arraySets!=null)
				    {
				     if(this.menuItemOnlineRates.Checked)
				     {
				      UpdateArrays(Storage.dataHashTbl);
				     }
				     else
				     {
				      UpdateArrays(Storage.manualdataHashTbl);
				     }				     
				     textBox1.Enabled = true;
				     RemoveBtn.Enabled = true;
				     EditBtn.Enabled = true;
                     for (int i = 0; i < arraySets.Count; i++)
                     {
                        comboBox1.Items.Add(((CurrencySet)arraySets[i]).getName());
                     }
					 comboBox1.SelectedIndex = 0;
			         textBox1.Focus();
				    }
				    else
				    {
					    textBox1.Enabled = false;
					    RemoveBtn.Enabled = false;
					    EditBtn.Enabled = false;
					    this.smartGrid1.Rows.Clear();
				    }
			        break;
			}	
}
		/// <summary>
		/// ReloadItems moves the selection to 0, so the index from before the dialog is kept in
		/// cur. When AddSetForm.saved is set, that earlier entry is chosen again and removed
		/// without a prompt. The last entry is then selected; with an empty list that is -1, which
		/// clears the selection.
		/// </summary>
		private void setForm_Closed(object sender, System.EventArgs e)
		{
            int cur = setIndex;
            this.ReloadItems();
		    if(AddSetForm.saved)
		    {
             setIndex = cur;
		     comboBox1.SelectedIndex = setIndex;
		     RemoveItems(true);
		    }
            comboBox1.SelectedIndex = comboBox1.Items.Count-1;
		}

		/// <summary>
		/// Opens the manual rates editor without blocking; the manual table is only reapplied when
		/// a rates menu item or a mode button reloads the lists.
		/// </summary>
		private void menuItemManualUpdate_Click(object sender, System.EventArgs e)
		{
			this.manualRatesForm = new ManualRatesForm();
			this.manualRatesForm.Show();
		}
		/// <summary>
		/// Passes the entry's base currency name first and then each member's name, so the dialog
		/// opens in EDIT mode filled with the selected entry; it needs a valid setIndex.
		/// </summary>
		private void EditBtn_Click(object sender, System.EventArgs e)
		{
			switch(myEnum)
			{
				case typeEnum.SET:
					ArrayList myList = new ArrayList();
					myList.Add(((CurrencySet)arraySets[setIndex]).GetBase().Name);
					for(int i = 0;i<((CurrencySet)arraySets[setIndex]).Count;i++)
					{
					myList.Add(((CurrencySet)arraySets[setIndex])[i].Name);
					}
					this.setForm = new AddSetForm(this.arraySets,CalneTo.Config.localDataIOSETS,"SET","EDIT",myList);
					this.setForm.Closed+=new EventHandler(setForm_Closed);
					this.setForm.Show();
					break;
				case typeEnum.PAIR:
					ArrayList pairList = new ArrayList();
					pairList.Add(((CurrencySet)arrayPairs[setIndex]).GetBase().Name);
					for(int i = 0;i<((CurrencySet)arrayPairs[setIndex]).Count;i++)
					{
						pairList.Add(((CurrencySet)arrayPairs[setIndex])[i].Name);
					}
					this.pairForm = new AddSetForm(this.arrayPairs,CalneTo.Config.localDataIOPAIRS,"PAIR","EDIT",pairList);
					this.pairForm.Closed+=new EventHandler(setForm_Closed);	
					this.pairForm.Show();
					break;
			}
		}

        private void menuItemRegister_Click(object sender, EventArgs e)
        {
            RegisterForm rf = new RegisterForm();
            rf.Show();
        }

        /// <summary>
        /// Copies the help resources for the current language byte by byte into the Help folder and
        /// opens Help.html or Help.htm; if both exist, Help.htm wins because it is checked last.
        /// </summary>
        private void menuItemShowHelp_Click(object sender, EventArgs e)
        {
            System.Collections.ArrayList mS;
            mS = ResourseReader.GetHTM(CalneTo.Config.language, "Help");
            System.IO.Stream[] strms = new System.IO.Stream[mS.Count];
            // No resources for the language gives an empty array and the message in the else
            // branch.
            if(strms.Length!=0)
            {
            if(!Directory.Exists(CalneTo.Config.localPath+"\\Help"))
            {
               Directory.CreateDirectory(CalneTo.Config.localPath+"\\Help");
            }
            for (int i =0; i<strms.Length; i++)
            {     
             strms[i] = ((ResourseReader.HelpStream)mS[i]).stream; 
             string NameFile = ((ResourseReader.HelpStream)mS[i]).name;
             FileStream fl = new FileStream(CalneTo.Config.localPath+"\\Help\\"+NameFile, FileMode.Create, FileAccess.Write);
             BinaryReader reader = new BinaryReader(strms[i]);
             BinaryWriter writer = new BinaryWriter(fl);
             while (reader.BaseStream.Position < reader.BaseStream.Length)
             {   
               writer.Write(reader.ReadByte());
             }
             writer.Flush();      
             fl.Flush();             
             writer.Close();
             reader.Close();
             fl.Close();
            }         
            
            OpenNETCF.Diagnostics.Process proc = new OpenNETCF.Diagnostics.Process();
            bool run = false;
            if(System.IO.File.Exists(CalneTo.Config.localPath+"\\Help\\Help.html"))
            {
            proc.StartInfo.FileName = CalneTo.Config.localPath+"\\Help\\Help.html";            
            run=true;
            }
            if(System.IO.File.Exists(CalneTo.Config.localPath+"\\Help\\Help.htm"))
            {
            proc.StartInfo.FileName = CalneTo.Config.localPath+"\\Help\\Help.htm";            
            run=true;
            }
            if(run)
            {
            proc.Start();
            }
            }
            else
            {
             MessageBox.Show("There is no help for language: "+CalneTo.Config.language);
            }
        }

        /// <summary>
        /// Only the first "About" resource is copied, line by line as text, to About.htm before it
        /// is opened.
        /// </summary>
        private void menuItemAbout_Click(object sender, EventArgs e)
        {
             System.Collections.ArrayList mS;
             mS = ResourseReader.GetHTM(CalneTo.Config.language, "About");
             System.IO.Stream[] strms = new System.IO.Stream[mS.Count];
             if(strms.Length!=0)
             {
             if(!Directory.Exists(CalneTo.Config.localPath+"\\Help"))
             {
              Directory.CreateDirectory(CalneTo.Config.localPath+"\\Help");
             }
                strms[0] = ((ResourseReader.HelpStream)mS[0]).stream; 
                StreamReader sr = new StreamReader(strms[0]);
                StreamWriter sw = new StreamWriter(CalneTo.Config.localPath+"\\Help\\About.htm");
                while(sr.Peek()>=0)
                {
                    string str = sr.ReadLine();
                    sw.WriteLine(str);
                }
                sw.Flush();
                sw.Close();
                sr.Close();
            OpenNETCF.Diagnostics.Process proc = new OpenNETCF.Diagnostics.Process();
            proc.StartInfo.FileName = CalneTo.Config.localPath+"\\Help\\About.htm";            
            proc.Start();
             }
             else
             {
             MessageBox.Show("There is no about box for language: "+CalneTo.Config.language);
             }        
        }

        /// <summary>
        /// Deletes the extracted Help folder with its contents and stores the current language for
        /// the next start.
        /// </summary>
        private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(Directory.Exists(CalneTo.Config.localPath+"\\Help"))
            {
              Directory.Delete(CalneTo.Config.localPath+"\\Help",true);
            }
            Registry r = new Registry();
            r.SetLanguage(CalneTo.Config.language);
        }

        /// <summary>
        /// Unchecks every language item, checks the clicked one, stores its code through langNames
        /// and relabels the form through SetSystemNames, which reads CalneTo.Config.language.
        /// </summary>
        private void newItem_Click(object sender, System.EventArgs e)
        {
        Registry r = new Registry();
        for(int i = 0;i<this.menuItemLanguage.MenuItems.Count;i++)
        {
        this.menuItemLanguage.MenuItems[i].Checked = false;
        }
        ((MenuItem)sender).Checked = true;
        r.SetLanguage((string)langNames[((MenuItem)sender).Text]);
        SetSystemNames();
        }

		/// <summary>
		/// Highlights the rates button and hands the second grids, the change button, label3,
		/// panel3 and timer2 to a new Rates object; the object is not kept in a field.
		/// </summary>
		private void RatesBtn_Click(object sender, EventArgs e)
		{
			Config c = new Config();
			c.SetSelectButton(RatesBtn);
			c.SetNormalButton(CrrPairBtn);
			c.SetNormalButton(CrrSetBtn);
            c.SetSelectButton(ChangeBtn);
            Rates rate = new Rates(this.smartGrid2, this.smartGrid3, this.ChangeBtn, this.label3, this.panel3,
                this.timer2);
		}

        /// <summary>
        /// Moves the active row up one, stopping at the first row.
        /// </summary>
        private void MoveUP()
        {
            if (smartGrid1.ActiveRowIndex>0)
            smartGrid1.ActivateCell(smartGrid1.ActiveRowIndex-1, smartGrid1.ActiveColumnIndex);
        }
        private void MoveDN()
        {
            // Stops at the last row: with 5 rows the active index cannot pass 4.
            if (smartGrid1.ActiveRowIndex<smartGrid1.Rows.Count-1)
            smartGrid1.ActivateCell(smartGrid1.ActiveRowIndex + 1, smartGrid1.ActiveColumnIndex);
        }
        /// <summary>
        /// KeyPreview is set in the designer, so the form sees arrow keys first: up and down move
        /// the active row, left and right scroll the grid by one step.
        /// </summary>
        private void Form1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Down:
                    MoveDN();                   
                    break;
                case Keys.Up:
                    MoveUP();
                    break;
                case Keys.Left:
                    smartGrid1.ScrollHPos = smartGrid1.ScrollHPos - 1;
                    break;
                case Keys.Right:
                    smartGrid1.ScrollHPos = smartGrid1.ScrollHPos + 1;
                    break;
            }
        }
        /// <summary>
        /// Switches to the current online table; ReloadItems then reloads the lists from disk and
        /// applies the table again.
        /// </summary>
        private void menuItemOnlineRates_Click(object sender, System.EventArgs e)
        {
            this.menuItemOnlineRates.Checked = true;
            this.menuItemManualRates.Checked = false;
            this.UpdateArrays(Storage.dataHashTbl);
            this.ReloadItems();
        }
        /// <summary>
        /// Manual counterpart: the manual table is applied and the change columns show "NA".
        /// </summary>
        private void menuItemManualRates_Click(object sender, System.EventArgs e)
        {
            this.menuItemOnlineRates.Checked = false;
            this.menuItemManualRates.Checked = true;
            this.UpdateArrays(Storage.manualdataHashTbl);
            this.ReloadItems();
        }

        private void smartGrid1_SelectionChanged(object sender, EventArgs e)
        {
            // Moves focus back to the form after a row is chosen in the grid.
            this.Focus();
        }

        /// <summary>
        /// It waits for updateThread to finish, then disables itself so the check runs once per
        /// update request. On success both rate files are reloaded before the sets and pairs are
        /// refreshed from the chosen table and recalculated, because the change columns depend on
        /// both tables.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Join(0) returns at once and is true only once the worker has ended, so each tick
            // before then does nothing.
            if (!updateThread.Join(0))
                return;
            timer1.Enabled = false;
            if (updated)
            {
                // Both files are reloaded before recalculation because the change columns compare
                // the current and old tables.
                rt.Reload(CalneTo.Config.localDataDir + "\\rates.txt", Storage.dataHashTbl);
                rt.Reload(CalneTo.Config.localDataDir + "\\rates_old.txt", Storage.olddataHashTbl);
                this.smartGrid1.Rows.Clear();
                if (this.menuItemOnlineRates.Checked)
                {
                    this.UpdateArrays(Storage.dataHashTbl);
                }
                else
                {
                    this.UpdateArrays(Storage.manualdataHashTbl);
                }
                if (this.textBox1.Text.Length > 0)
                {
                    this.CalcSets();
                }
                MessageBox.Show("Update successful", "Update", MessageBoxButtons.OK, MessageBoxIcon.Information,
                    MessageBoxDefaultButton.Button1);
            }
            else
                MessageBox.Show("Can't update now, please make sure you have internet connection and try again!",
                    "Update Error");
        }

        /// <summary>
        /// Plays a beep, then edits textBox1 by the button's caption, so the keys' captions have to
        /// stay "." and "&lt;-". Each edit raises TextChanged, which filters and recalculates.
        /// </summary>
        private void buttons_Click(object sender, EventArgs e)
        {
            sndPlaySound("Voicbeep", 0); 
            string key = ((OpenNETCF.Windows.Forms.ButtonEx)sender).Text;
            if (key != "." && key != "<-")
            {
                // A digit replaces any selected text or is appended at the end.
                if (this.textBox1.SelectedText.Length > 0)
                    this.textBox1.SelectedText = key;
                else
                    this.textBox1.Text = textBox1.Text + key;
                return;
            }
            if (key == ".")
            {
                // The dot key inserts the devNFI separator, which is the character the TextChanged
                // filter keeps.
                if (this.textBox1.SelectedText.Length > 0)
                    this.textBox1.SelectedText = CalneTo.Config.devNFI.NumberDecimalSeparator;
                else
                    this.textBox1.Text = textBox1.Text + CalneTo.Config.devNFI.NumberDecimalSeparator;
                return;
            }
            // Delete removes the selection or else the last character, for example "12" becomes
            // "1"; on empty text it does nothing.
            if (this.textBox1.Text.Length > 0)
            {
                if (this.textBox1.SelectedText.Length > 0)
                    this.textBox1.SelectedText = "";
                else
                    this.textBox1.Text = this.textBox1.Text.Remove(this.textBox1.Text.Length - 1, 1);
            }
        }

        /// <summary>
        /// timer2 is enabled in the designer with a 500 ms interval, so label3 blinks on and off
        /// twice a second.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            this.label3.Visible = !this.label3.Visible;
        }
    }
}
