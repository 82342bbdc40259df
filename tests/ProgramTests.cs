/*
 * Starts the whole program for each test from the first-start state that Reset restores, then
 * works Form1 and its child forms by clicking controls, setting text and sending window messages
 * through the reflection helpers, and checks grids, combo entries, saved files and registry
 * values. A message box is modal and blocks the click that shows it, so an Answers instance must
 * exist before that click to press its button. In the shipped data 1 USD buys 0.92 EUR and 0.79
 * GBP, which the worked numbers below use.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalneTo;
using Currency;
using OpenNETCF.Windows.Forms;
using Renvaren.Controls.SmartGrid;
using Xunit;
using static Tests.Program;

namespace Tests
{
	/// <summary>
	/// The jobs of Currency.exe, each through Form1 and its forms as a user drives them.
	/// </summary>
	public class ProgramTests : IDisposable
	{
		/// <summary>
		/// Set by each test that starts the program; Dispose closes it with every other open form.
		/// </summary>
		private Form1 form;

		/// <summary>
		/// xUnit builds a new instance for each test, so each one starts from the shipped data with
		/// no registry keys.
		/// </summary>
		public ProgramTests()
		{
			Reset();
		}

		public void Dispose()
		{
			// OpenForms is copied first because closing a form removes it from that collection
			// while the loop walks it.
			foreach (Form open in new ArrayList(Application.OpenForms))
				open.Close();
			Pump(20);
		}

		/// <summary>
		/// Each property looks the field up again, so it reaches the controls of whichever form the
		/// current test started.
		/// </summary>
		private SmartGrid Grid { get { return Get<SmartGrid>(form, "smartGrid1"); } }
		private TextBox Amount { get { return Get<TextBox>(form, "textBox1"); } }
		private ComboBox Combo { get { return Get<ComboBox>(form, "comboBox1"); } }
		private MenuItem Menu(string name) { return Get<MenuItem>(form, name); }

		[Fact]
		public void StartShowsTheSplashThenTheMainWindowWithTheTrial()
		{
			// Start itself pumps for only 100 ms, so at least a second is spent in the form's
			// creation and Show, where the splash appears; the splash field is null once the main
			// window is up.
			Stopwatch watch = Stopwatch.StartNew();
			form = Start();
			Assert.True(watch.ElapsedMilliseconds >= 1000);
			Assert.Null(Get<SplashForm>(form, "splash"));
			Assert.True(form.Visible);
			Assert.Equal("iFD Currency", form.Text);
			Assert.Equal("Currency Sets", Get<ButtonEx>(form, "CrrSetBtn").Text);
			Assert.Equal("Enter:", Get<Label>(form, "lEnter").Text);
			// The shipped data holds seven currencies, in both the current and the previous table.
			Assert.Equal(7, Storage.dataHashTbl.Count);
			Assert.Equal(7, Storage.olddataHashTbl.Count);
			Assert.Equal("Euro", Storage.namesHashTbl["EUR"]);
			Assert.Equal("TRIAL", Key().GetValue("KEY"));
			Assert.Equal(DateTime.Today, new Currency.Registry().GetInstallDate());
			Assert.True(Menu("menuItemOnlineUpdate").Enabled);
			// On a first start the online table is the chosen one; the manual table is filled only
			// once Manual Rates is picked, as the end of this test checks.
			Assert.True(Menu("menuItemOnlineRates").Checked);
			MenuItem language = Assert.Single(Menu("menuItemLanguage").MenuItems.Cast<MenuItem>());
			Assert.Equal("English", language.Text);
			Assert.True(language.Checked);
			AssertEnglish(form);
			// Each edit and keypad button must lie wholly inside the client area, or a user could
			// not reach it.
			foreach (string name in new[] { "AddBtn", "EditBtn", "RemoveBtn", "b1", "b2", "b3", "b4", "b5", "b6", "b7", "b8", "b9", "bDot", "b0", "bDel" })
				AssertInside(form, name);
			foreach (MenuItem menu in form.Menu.MenuItems)
				foreach (MenuItem item in menu.MenuItems)
					Assert.DoesNotContain("{Lang", item.Text + menu.Text);
			Menu("menuItemManualRates").PerformClick();
			Assert.True(form.Visible);
			Assert.Equal(7, Storage.manualdataHashTbl.Count);
		}

		[Fact]
		public void SetShowsEachMemberFromAndToTheBase()
		{
			// One set with USD as base and EUR and GBP as members is saved before the start, so it
			// is the entry shown.
			SaveSets(CalneTo.Config.localDataIOSETS, "USD:EUR,GBP");
			form = Start();
			Assert.Equal("USD::EUR/GBP", Combo.Text);
			Amount.Text = "100";
			// Two members give four rows: rows 0 and 1 convert from the base to each member, rows
			// 2 and 3 from each member back to the base.
			Assert.Equal(4, Grid.Rows.Count);
			// 100 USD at 0.92 gives 92.0000 EUR.
			Assert.Equal(new[] { "100", "USD", " = ", "92.0000", "EUR", "-2.41545894", "-0.0242" }, Grid.Rows[0].StringData);
			Assert.Equal("79.0000", Grid.Rows[1].StringData[3]);
			// The way back divides: 100 / 0.92 = 108.6957 USD, to four decimals.
			Assert.Equal(new[] { "100", "EUR", " = ", "108.6957", "USD" }, Grid.Rows[2].StringData.Take(5));
			Assert.Equal("GBP", Grid.Rows[3].StringData[1]);
			// The grid is painted to a bitmap before its Cells are checked, as the checks concern
			// what is drawn: images beside both currency codes of row 0.
			Grid.DrawToBitmap(new System.Drawing.Bitmap(Grid.Width, Grid.Height), Grid.ClientRectangle);
			Assert.NotNull(Grid.Cells[0, 1].Image);
			Assert.NotNull(Grid.Cells[0, 4].Image);
		}

		[Fact]
		public void PairShowsBothDirections()
		{
			SaveSets(CalneTo.Config.localDataIOPAIRS, "EUR:GBP");
			form = Start();
			// Pairs are shown only after switching with CrrPairBtn, which also relabels AddBtn.
			Click(form, "CrrPairBtn");
			Assert.Equal("EUR::GBP", Combo.Text);
			Assert.Equal("Add Pair", Get<ButtonEx>(form, "AddBtn").Text);
			Amount.Text = "10";
			Assert.Equal(2, Grid.Rows.Count);
			// A pair converts across: 10 × 0.79 / 0.92 = 8.5870 GBP, and back 10 × 0.92 / 0.79 =
			// 11.6456 EUR.
			Assert.Equal(new[] { "10", "EUR", " = ", "8.5870", "GBP" }, Grid.Rows[0].StringData.Take(5));
			Assert.Equal("11.6456", Grid.Rows[1].StringData[3]);
		}

		[Fact]
		public void KeypadAndTypingEditTheAmount()
		{
			SaveSets(CalneTo.Config.localDataIOSETS, "USD:EUR");
			form = Start();
			Click(form, "b1");
			// The second bDot adds nothing, so the amount is "1.5" and row 0 shows 1.5 × 0.92 =
			// 1.3800.
			Click(form, "bDot");
			Click(form, "b5");
			Click(form, "bDot");
			Assert.Equal("1.5", Amount.Text);
			Assert.Equal("1.3800", Grid.Rows[0].StringData[3]);
			// bDel removes only the last character.
			Click(form, "bDel");
			Assert.Equal("1.", Amount.Text);
			// Text is filtered as it is set: letters go and only the first point stays, so
			// "1a.2.3" becomes "1.23", and a leading point gets a 0 in front of it.
			Amount.Text = "1a.2.3";
			Assert.Equal("1.23", Amount.Text);
			Amount.Text = ".5";
			Assert.Equal("0.5", Amount.Text);
			Assert.Equal(2, Grid.Rows.Count);
			// An empty amount leaves the grid with no rows.
			Amount.Text = "";
			Assert.Equal(0, Grid.Rows.Count);
		}

		/// <summary>
		/// Picks each code in the add form's currency list and moves it over with AddItemBtn; field
		/// names the Form1 field holding the form, setForm or pairForm.
		/// </summary>
		private AddSetForm AddFrom(string field, params string[] codes)
		{
			AddSetForm add = Get<AddSetForm>(form, field);
			foreach (string code in codes)
			{
				Choose(Get<SmartGrid>(add, "smartGrid1"), code);
				Click(add, "AddItemBtn");
			}
			return add;
		}

		[Fact]
		public void AddSetAndAddPairSaveANewEntry()
		{
			form = Start();
			Click(form, "AddBtn");
			AddSetForm add = AddFrom("setForm", "EUR", "GBP", "USD");
			// EUR, picked first, is the base; GBP and USD are members.
			Assert.Equal("EUR::GBP/USD", Get<Label>(add, "label1").Text);
			AssertEnglish(add);
			SmartGrid picked = Get<SmartGrid>(add, "smartGrid2");
			Choose(picked, "GBP");
			Click(add, "DeleteBtn");
			// GBP, deleted from the chosen list, returns to the pick list, which holds every
			// shipped code not chosen, in order.
			Assert.Equal(new[] { "AUD", "CAD", "CHF", "GBP", "JPY" }, Codes(Get<SmartGrid>(add, "smartGrid1")));
			using (Answers answers = new Answers())
			{
				Click(add, "SaveBtn");
				Assert.Equal("Item Saved!", Assert.Single(answers.Texts));
			}
			// The saved set is the only entry, as the shipped data has no sets.
			Assert.Equal(new object[] { "EUR::USD" }, Combo.Items.Cast<object>().ToArray());
			Assert.Single(new IOSets().LoadSets(CalneTo.Config.localDataIOSETS));

			Click(form, "CrrPairBtn");
			Click(form, "AddBtn");
			add = AddFrom("pairForm", "CHF", "JPY");
			// With two codes the pair is full, so AddItemBtn is disabled.
			Assert.False(Get<ButtonEx>(add, "AddItemBtn").Enabled);
			using (new Answers())
				Click(add, "SaveBtn");
			Assert.Equal("CHF::JPY", Combo.Text);
			Assert.Single(new IOSets().LoadSets(CalneTo.Config.localDataIOPAIRS));
		}

		[Fact]
		public void EditSetReplacesTheEntry()
		{
			SaveSets(CalneTo.Config.localDataIOSETS, "USD:EUR,GBP", "AUD:CAD");
			form = Start();
			Click(form, "EditBtn");
			// EditBtn opens the set form filled with the shown entry, base first, then its
			// members.
			AddSetForm edit = Get<AddSetForm>(form, "setForm");
			Assert.Equal(new[] { "USD", "EUR", "GBP" }, Codes(Get<SmartGrid>(edit, "smartGrid2")));
			Choose(Get<SmartGrid>(edit, "smartGrid2"), "GBP");
			Click(edit, "DeleteBtn");
			AddFrom("setForm", "JPY");
			using (new Answers())
				Click(edit, "SaveBtn");
			// The edited set now comes after AUD::CAD and the count stays at two, so it replaced
			// the old entry rather than adding one.
			Assert.Equal(new object[] { "AUD::CAD", "USD::EUR/JPY" }, Combo.Items.Cast<object>().ToArray());
			Assert.Equal(2, new IOSets().LoadSets(CalneTo.Config.localDataIOSETS).Count);
		}

		[Fact]
		public void RemoveSetAndRemovePairAfterTheConfirmation()
		{
			SaveSets(CalneTo.Config.localDataIOSETS, "USD:EUR", "AUD:CAD");
			SaveSets(CalneTo.Config.localDataIOPAIRS, "EUR:GBP", "CHF:JPY");
			form = Start();
			// Index 1 shows AUD::CAD, the entry the confirmation then names.
			Combo.SelectedIndex = 1;
			Amount.Text = "100";
			using (Answers answers = new Answers(DialogResult.Yes))
			{
				Click(form, "RemoveBtn");
				Assert.Equal("Do you want to remove AUD::CAD", Assert.Single(answers.Texts));
			}
			Assert.Equal(new object[] { "USD::EUR" }, Combo.Items.Cast<object>().ToArray());
			Assert.Single(new IOSets().LoadSets(CalneTo.Config.localDataIOSETS));
			Click(form, "CrrPairBtn");
			Amount.Text = "100";
			// Answering No leaves both pairs; the Yes that follows removes the shown first pair,
			// EUR::GBP.
			using (new Answers(DialogResult.No))
				Click(form, "RemoveBtn");
			Assert.Equal(2, Combo.Items.Count);
			using (new Answers(DialogResult.Yes))
				Click(form, "RemoveBtn");
			Assert.Equal(new object[] { "CHF::JPY" }, Combo.Items.Cast<object>().ToArray());
		}

		[Fact]
		public void RatesListEveryCurrencyAgainstTheChosenBase()
		{
			form = Start();
			Click(form, "RatesBtn");
			SmartGrid picker = Get<SmartGrid>(form, "smartGrid2");
			SmartGrid rates = Get<SmartGrid>(form, "smartGrid3");
			string[] all = { "AUD", "CAD", "CHF", "EUR", "GBP", "JPY", "USD" };
			Assert.True(Get<Panel>(form, "panel3").Visible);
			Assert.Equal(all, Codes(picker));
			AssertEnglish(Get<Panel>(form, "panel3"));
			// Choosing a code in the picker asks whether to make it the base, so the Answers must
			// exist before Choose.
			using (Answers answers = new Answers(DialogResult.Yes))
			{
				Choose(picker, "EUR");
				Assert.Equal("Set EUR as base?", Assert.Single(answers.Texts));
			}
			Assert.True(rates.Visible);
			Assert.Equal("1 EUR = ", rates.Columns[3].HeaderText);
			// The rates grid lists the six other codes; USD, last, shows 1 / 0.92 ≈ 1.087 to three
			// decimals.
			Assert.Equal(new[] { "AUD", "CAD", "CHF", "GBP", "JPY", "USD" }, Codes(rates));
			Assert.Equal("1.087", rates.Rows[5].StringData[3]);
			// ChangeBtn rebases on the chosen row: with USD as base, EUR shows 0.920.
			Choose(rates, "USD");
			Click(form, "ChangeBtn");
			Assert.Equal("1 USD = ", rates.Columns[3].HeaderText);
			Assert.Equal("0.920", rates.Rows[Array.IndexOf(Codes(rates), "EUR")].StringData[3]);
			// With no active cell, ChangeBtn returns to the picker instead of rebasing.
			rates.ActivateCell(-1, -1);
			Click(form, "ChangeBtn");
			Assert.True(picker.Visible);
			Assert.False(rates.Visible);
			// After leaving for the sets view and coming back, the picker again lists all seven
			// codes.
			Click(form, "CrrSetBtn");
			Click(form, "RatesBtn");
			Assert.Equal(all, Codes(picker));
		}

		[Fact]
		public void ManualUpdateSetsAndLoadsRates()
		{
			form = Start();
			// After the first choice SaveBtn stays disabled; the second choice names the pair
			// USD/EUR and fills in its rate, 0.92.
			Menu("menuItemManualUpdate").PerformClick();
			ManualRatesForm manual = Get<ManualRatesForm>(form, "manualRatesForm");
			SmartGrid grid = Get<SmartGrid>(manual, "smartGrid1");
			Assert.Equal(7, grid.Rows.Count);
			AssertEnglish(manual);
			Choose(grid, "USD");
			Assert.False(Get<ButtonEx>(manual, "SaveBtn").Enabled);
			Choose(grid, "EUR");
			Assert.Equal("USD/EUR", Get<TextBox>(manual, "textBox1").Text);
			Assert.Equal("0.92", Get<TextBox>(manual, "textBox2").Text);
			// bBack drops the final 2 and b5 appends, so "0.92" becomes "0.95".
			Click(manual, "bBack");
			Click(manual, "b5");
			Assert.Equal("0.95", Get<TextBox>(manual, "textBox2").Text);
			using (Answers answers = new Answers())
			{
				Click(manual, "SaveBtn");
				Assert.Equal("Rate saved.", Assert.Single(answers.Texts));
			}
			// SaveBtn wrote 0.95 to manual.bin, read back here; the check after LoadBtn expects
			// 0.92 in the table in memory.
			indexedHash saved = new indexedHash();
			new RuntimeStorage().LoadHash(Path.Combine(DataDir, "manual.bin"), saved);
			Assert.Equal(0.95, saved["EUR"]);
			using (new Answers())
				Click(manual, "LoadBtn");
			Assert.Equal(0.92, Storage.manualdataHashTbl["EUR"]);
		}

		[Fact]
		public void ManualRatesKeepTheRateOnAnEmptySaveAndTakeTheDotInACommaCulture()
		{
			form = Start();
			Menu("menuItemManualUpdate").PerformClick();
			ManualRatesForm manual = Get<ManualRatesForm>(form, "manualRatesForm");
			TextBox rate = Get<TextBox>(manual, "textBox2");
			System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			System.Globalization.NumberFormatInfo device = CalneTo.Config.devNFI;
			// The thread culture and Config.devNFI both switch to German, whose decimal separator
			// is a comma; finally puts them back because they are shared with later tests in the
			// same process.
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			CalneTo.Config.devNFI = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat;
			try
			{
				Choose(Get<SmartGrid>(manual, "smartGrid1"), "EUR");
				Assert.Equal("0.92", rate.Text);
				// Four bBack presses clear the four characters of "0.92", so the save is refused
				// and the stored 0.92 stays.
				for (int i = 0; i < 4; i++)
					Click(manual, "bBack");
				using (Answers answers = new Answers())
				{
					Click(manual, "SaveBtn");
					Assert.Equal("Enter the rate first!", Assert.Single(answers.Texts));
				}
				Assert.Equal(0.92, Storage.manualdataHashTbl["EUR"]);
				// The keypad's point still gives "1.5" under the comma culture, and saving stores
				// it as 1.5.
				Click(manual, "b1");
				Click(manual, "bDot");
				Click(manual, "b5");
				Assert.Equal("1.5", rate.Text);
				using (new Answers())
					Click(manual, "SaveBtn");
				Assert.Equal(1.5, Storage.manualdataHashTbl["EUR"]);
			}
			finally
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
				CalneTo.Config.devNFI = device;
			}
		}

		[Fact]
		public void SetsUseTheChosenRateTable()
		{
			SaveSets(CalneTo.Config.localDataIOSETS, "USD:EUR");
			// A manual table with USD 1, EUR 2 and GBP 4, written where the program loads it from,
			// so online and manual results differ.
			indexedHash manual = new indexedHash();
			manual.Add("USD", 1.0);
			manual.Add("EUR", 2.0);
			manual.Add("GBP", 4.0);
			new RuntimeStorage().SaveHash(Path.Combine(DataDir, "manual.bin"), manual);
			form = Start();
			Amount.Text = "10";
			// Online: 10 × 0.92 = 9.2000 EUR; manual, after the switch: 10 × 2 / 1 = 20.0000.
			Assert.Equal("9.2000", Grid.Rows[0].StringData[3]);
			Menu("menuItemManualRates").PerformClick();
			Assert.False(Menu("menuItemOnlineRates").Checked);
			Assert.Equal("20.0000", Grid.Rows[0].StringData[3]);
			Click(form, "EditBtn");
			// Adding GBP to the shown set while manual rates are chosen keeps row 0 at the manual
			// result.
			AddFrom("setForm", "GBP");
			using (new Answers())
				Click(Get<AddSetForm>(form, "setForm"), "SaveBtn");
			Assert.Equal("USD::EUR/GBP", Combo.Text);
			Assert.Equal("20.0000", Grid.Rows[0].StringData[3]);
			// Cells are read only after painting; column 6 is checked after ScrollHPos is set and
			// the grid is painted again.
			Grid.DrawToBitmap(new System.Drawing.Bitmap(Grid.Width, Grid.Height), Grid.ClientRectangle);
			Assert.Equal("NA", Grid.Cells[0, 5].Text);
			Grid.ScrollHPos = 3;
			Grid.DrawToBitmap(new System.Drawing.Bitmap(Grid.Width, Grid.Height), Grid.ClientRectangle);
			Assert.Equal("NA", Grid.Cells[0, 6].Text);
			// Switching back to online rates restores 9.2000.
			Menu("menuItemOnlineRates").PerformClick();
			Assert.Equal("9.2000", Grid.Rows[0].StringData[3]);
		}

		[Fact]
		public void LanguageRelabelsAndIsKeptForTheNextStart()
		{
			// A copy of the English language file adds a second Language menu entry, named from
			// the file name after Lang; finally deletes it so later tests see one language.
			File.Copy(Path.Combine(Folder, @"Languages/LangEnglish.dll"), Path.Combine(Folder, @"Languages/LangCopy.dll"), true);
			try
			{
				form = Start();
				MenuItem copy = Menu("menuItemLanguage").MenuItems.Cast<MenuItem>().Single(m => m.Text != "English");
				copy.PerformClick();
				// The Copy language's text for key 23 in System must differ from the English
				// label, so the relabel is visible.
				string copied = ResourseReader.GetExternalValue("23", "System", "Copy");
				Assert.NotEqual("Currency Sets", copied);
				Assert.Equal(copied, Get<ButtonEx>(form, "CrrSetBtn").Text);
				form.Close();
				// Closing the form stores the chosen language in the registry, and the next start
				// reads it back.
				Assert.Equal("Copy", Key().GetValue("Language"));
				form = Start();
				Assert.Equal("Copy", CalneTo.Config.language);
				Assert.Equal(copied, Get<ButtonEx>(form, "CrrSetBtn").Text);
				Assert.True(Menu("menuItemLanguage").MenuItems.Cast<MenuItem>().Single(m => m.Text != "English").Checked);
				// The restart keeps the install date of the first start.
				Assert.Equal(DateTime.Today, new Currency.Registry().GetInstallDate());
			}
			finally
			{
				File.Delete(Path.Combine(Folder, @"Languages/LangCopy.dll"));
			}
		}

		[Fact]
		public void RegisterShowsTheTrialAndRefusesAWrongSerial()
		{
			form = Start();
			Menu("menuItemRegister").PerformClick();
			RegisterForm register = OpenForm<RegisterForm>();
			// The trial ends 15 days after the install date, which Reset makes today.
			Assert.Equal("Trial end date: " + DateTime.Today.AddDays(15), Get<Label>(register, "label3").Text);
			AssertEnglish(register);
			foreach (string name in new[] { "OkBtn", "CancelBtn" })
			{
				ButtonEx button = Get<ButtonEx>(register, name);
				AssertInside(register, name);
				// Each button must be at least as large as its measured text.
				System.Drawing.Size text = TextRenderer.MeasureText(button.Text, button.Font);
				Assert.True(button.Width >= text.Width && button.Height >= text.Height, name + " " + button.Size + " can't show " + text);
			}
			Get<TextBox>(register, "textBox1").Focus();
			// A twelve-digit serial that the key check refuses leaves the registry key at TRIAL.
			Get<TextBox>(register, "textBox1").Text = "000000000001";
			using (Answers answers = new Answers())
			{
				Click(register, "OkBtn");
				Assert.Equal("Serial number 000000000001 is not valid!", Assert.Single(answers.Texts));
			}
			Assert.Equal("TRIAL", Key().GetValue("KEY"));
			Click(register, "CancelBtn");
			Assert.Null(OpenForm<RegisterForm>());
		}

		[Fact]
		public void StartChecksTheClockAndTheTrial()
		{
			form = Start();
			form.Close();
			// A start year after today makes the clock look set back, so the next load refuses to
			// run.
			Key().SetValue("Start Year", DateTime.Today.Year + 1);
			using (Answers answers = new Answers())
			{
				form = new Form1();
				// Form1_Load closes the form; Mono's Form then fails to set the menu of the
				// closed window, so the program ends there.
				Assert.Throws<NullReferenceException>(() => form.Show());
				Assert.Equal("The system date is earlier than the last start. Please set the correct date.", Assert.Single(answers.Texts));
			}
			Assert.True(form.IsDisposed);

			Key().SetValue("Start Year", DateTime.Today.Year);
			// Installed 14 days ago, the trial is near its end: the start warns, but online update
			// stays enabled.
			DateTime installed = DateTime.Today.AddDays(-14);
			Key().SetValue("Install Year", installed.Year);
			Key().SetValue("Install Month", installed.Month);
			Key().SetValue("Install Day", installed.Day);
			using (Answers answers = new Answers())
			{
				form = Start();
				Assert.Equal("Your trial period ends soon. Please register.", Assert.Single(answers.Texts));
			}
			Assert.True(Get<MenuItem>(form, "menuItemOnlineUpdate").Enabled);
		}

		[Fact]
		public void HelpAndAboutAreWrittenAndHandedToTheShell()
		{
			form = Start();
			// The paths handed to the shell appear on Console.Out, so capturing it yields them,
			// Help first and then About.
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(output);
			try
			{
				Menu("menuItemShowHelp").PerformClick();
				Menu("menuItemAbout").PerformClick();
			}
			finally
			{
				Console.SetOut(console);
			}
			string help = Folder + @"\Help\Help.html";
			Assert.Equal(new[] { help, Folder + @"\Help\About.htm" }, output.ToString().Trim().Split('\n'));
			Assert.Contains("iFD Currency", File.ReadAllText(help));
			Assert.Contains("iFD Currency", File.ReadAllText(Path.Combine(Folder, "Help/About.htm")));
			// Closing the form removes the Help folder the two pages were written to.
			form.Close();
			Assert.False(Directory.Exists(Path.Combine(Folder, "Help")));
		}

		[Fact]
		public void AboutForALanguageWithoutPagesSaysSo()
		{
			// A language file copied from GeomRes.dll, named NoPages after the Lang prefix, has no
			// about page.
			File.Copy(Path.Combine(Folder, "GeomRes.dll"), Path.Combine(Folder, @"Languages/LangNoPages.dll"), true);
			try
			{
				form = Start();
				Menu("menuItemLanguage").MenuItems.Cast<MenuItem>().Single(m => m.Text != "English").PerformClick();
				using (Answers answers = new Answers())
				{
					Menu("menuItemAbout").PerformClick();
					Assert.Equal("There is no about box for language: NoPages", Assert.Single(answers.Texts));
				}
			}
			finally
			{
				File.Delete(Path.Combine(Folder, @"Languages/LangNoPages.dll"));
			}
		}

		[Fact]
		public void RatesFormListsTheCurrenciesAndClosesWithBack()
		{
			form = Start();
			// RatesForm gets fresh, unshown controls, so this test works the form alone rather
			// than Form1's panel.
			RatesForm rates = new RatesForm(new SmartGrid(), new SmartGrid(), new ButtonEx(), new Label());
			rates.Show();
			Pump(50);
			SmartGrid picker = Get<SmartGrid>(rates, "smartGrid1");
			Assert.Equal(new[] { "AUD", "CAD", "CHF", "EUR", "GBP", "JPY", "USD" }, Codes(picker));
			AssertEnglish(rates);
			using (new Answers(DialogResult.Yes))
				Choose(picker, "EUR");
			// Row 5 is USD: 1 / 0.92 ≈ 1.087.
			Assert.Equal("1.087", Get<SmartGrid>(rates, "smartGrid2").Rows[5].StringData[3]);
			Click(rates, "BackBtn");
			// BackBtn closes and disposes the form.
			Assert.True(rates.IsDisposed);
		}

		[Fact]
		public void ArrowKeysMoveTheActiveRowWithinTheRows()
		{
			const int WM_KEYDOWN = 0x100, WM_LBUTTONDOWN = 0x201, WM_LBUTTONUP = 0x202;
			SaveSets(CalneTo.Config.localDataIOSETS, "USD:EUR,GBP,JPY");
			form = Start();
			Amount.Text = "1";
			// Three members give six rows, three each way.
			Assert.Equal(6, Grid.Rows.Count);
			Pump(50);
			// lParam packs y in the high 16 bits and x in the low 16: y is half a row below the
			// header, the middle of row 0, and x is 60.
			int firstRow = (Grid.ColumnHeaderHeight + SmartGrid.DefaultRowHeight / 2) << 16 | 60;
			Send(Grid, WM_LBUTTONDOWN, 1, firstRow);
			Send(Grid, WM_LBUTTONUP, 0, firstRow);
			Assert.Equal(0, Grid.ActiveRowIndex);
			Assert.True(Grid.Focused);
			// Down twice from row 0 gives row 2; Up then gives row 1.
			Send(Grid, WM_KEYDOWN, (int)Keys.Down, 0);
			Send(Grid, WM_KEYDOWN, (int)Keys.Down, 0);
			Assert.Equal(2, Grid.ActiveRowIndex);
			Send(Grid, WM_KEYDOWN, (int)Keys.Up, 0);
			Assert.Equal(1, Grid.ActiveRowIndex);
			// Five Downs from row 1 stop at the last row, 5, and seven Ups stop at 0: the active
			// row never leaves the rows.
			for (int i = 0; i < 5; i++)
				Send(Grid, WM_KEYDOWN, (int)Keys.Down, 0);
			Assert.Equal(5, Grid.ActiveRowIndex);
			for (int i = 0; i < 7; i++)
				Send(Grid, WM_KEYDOWN, (int)Keys.Up, 0);
			Assert.Equal(0, Grid.ActiveRowIndex);
		}
	}
}
