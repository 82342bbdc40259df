/*
 * Calls the storage, set, number and licence classes directly, without the main window, and checks
 * their results on small hand-made inputs. Reset runs before each test, so files land in a fresh
 * data folder and registry checks start with no keys; calls that may show a message box run inside
 * Answers.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalneTo;
using Xunit;
using static Tests.Program;

namespace Tests
{
	/// <summary>
	/// The rules under the jobs: storage formats, sets, the number helpers, serials and the
	/// registry's licence checks.
	/// </summary>
	public class RulesTests
	{
		public RulesTests()
		{
			Reset();
		}

		/// <summary>
		/// Writes the text to a file in the data folder and reads it into a new table, as
		/// LoadFromASCII takes a path.
		/// </summary>
		private static indexedHash LoadASCII(string text)
		{
			string file = Path.Combine(DataDir, "test.txt");
			File.WriteAllText(file, text);
			indexedHash hash = new indexedHash();
			new RuntimeStorage().LoadFromASCII(file, hash);
			return hash;
		}

		[Fact]
		public void LoadFromAsciiReadsUpToTheMarkOrTheEndAndStopsAtABadNumber()
		{
			// Entries are a code followed by its rate, ended by a comma; '!' ends the list, so
			// GBP2 after it is not read, and without a mark the read runs to the end.
			indexedHash hash = LoadASCII("USD1,EUR0.5!GBP2,");
			Assert.Equal(2, hash.Count);
			Assert.Equal(0.5, hash["EUR"]);
			Assert.Equal(2, LoadASCII("USD1,EUR0.5").Count);
			// The bad number EURx stops the read: USD is kept and GBP after it is never reached.
			hash = LoadASCII("USD1,EURx,GBP2!");
			Assert.Equal(1, hash.Count);
			Assert.Equal(1.0, hash["USD"]);
		}

		[Fact]
		public void SaveHashAndLoadHashKeepTheTableAndNamesAreLoaded()
		{
			indexedHash hash = new indexedHash();
			hash.Add("USD", 1.0);
			hash.Add("JPY", 149.5);
			string file = Path.Combine(DataDir, "test.bin");
			new RuntimeStorage().SaveHash(file, hash);
			indexedHash read = new indexedHash();
			// LoadHash replaces what the table held: "old" is gone and only the two saved entries
			// remain.
			read.Add("old", 2.0);
			new RuntimeStorage().LoadHash(file, read);
			Assert.Equal(2, read.Count);
			Assert.Equal(149.5, read["JPY"]);
			// Setting an index replaces the whole code and rate pair there, so USD is no longer
			// found and EUR is, with the count still two.
			int usd = read[0][0].Equals("USD") ? 0 : 1;
			read[usd] = new object[] { "EUR", 0.9 };
			Assert.Equal(2, read.Count);
			Assert.Null(read["USD"]);
			Assert.Equal(0.9, read["EUR"]);
			new RuntimeStorage().LoadNames();
			Assert.Equal("Swiss Franc", Storage.namesHashTbl["CHF"]);
			Assert.Equal("Australian Dollar", Storage.namesHashTbl["AUD"]);
		}

		[Fact]
		public void IOSetsKeepSetsWithAndWithoutABase()
		{
			string file = Path.Combine(DataDir, "test.sets");
			// A missing file loads as null, not an empty list.
			Assert.Null(new IOSets().LoadSets(file));
			CurrencySet noBase = new CurrencySet();
			noBase.AddItem(Item("EUR", 0.9));
			noBase.AddItem(Item("GBP", 0.8));
			IOSets io = new IOSets();
			io.AddSet(noBase);
			SaveSets(file, "USD:JPY");
			ArrayList withBase = new IOSets().LoadSets(file);
			io.AddSet((CurrencySet)withBase[0]);
			io.SaveSets(file);
			ArrayList sets = new IOSets().LoadSets(file);
			Assert.Equal(2, sets.Count);
			CurrencySet baseOnly = new CurrencySet();
			baseOnly.SetBaseItem(Item("CHF", 0.9));
			IOSets second = new IOSets();
			second.AddSet(baseOnly);
			second.AddSet((CurrencySet)withBase[0]);
			second.SaveSets(file + "2");
			// A set with only a base keeps its name with nothing after the two colons.
			Assert.Equal(new[] { "CHF::", "USD::JPY" }, new IOSets().LoadSets(file + "2").Cast<CurrencySet>().Select(s => s.getName()));
			// Without a base the name is the members joined by '/', and each member keeps its
			// rate.
			Assert.Equal("EUR/GBP", ((CurrencySet)sets[0]).getName());
			Assert.False(((CurrencySet)sets[0]).HaveBase);
			Assert.Equal(0.8, ((CurrencySet)sets[0])[1].Val);
			Assert.Equal("USD::JPY", ((CurrencySet)sets[1]).getName());
		}

		private static Config.strResult Result(ArrayList results, int i)
		{
			return (Config.strResult)results[i];
		}

		[Fact]
		public void CalculateSetConvertsBothWaysWithAndWithoutABase()
		{
			CurrencySet set = new CurrencySet();
			set.SetBaseItem(Item("USD", 1));
			set.AddItem(Item("EUR", 0.5));
			set.AddItem(Item("GBP", 0));
			// With USD as base: 10 × 0.5 = 5 EUR; GBP's rate of 0 yields -1 instead of a result.
			ArrayList to = set.CalculateSet(10, 2, true);
			Assert.Equal(5, Result(to, 0).toAmount);
			Assert.Equal(-1, Result(to, 1).toAmount);
			// The other way divides: 10 EUR / 0.5 = 20 USD, and a rate of 0 again yields -1.
			ArrayList from = set.CalculateSet(10, 2, false);
			Assert.Equal("EUR", Result(from, 0).fromName);
			Assert.Equal(20, Result(from, 0).toAmount);
			Assert.Equal(-1, Result(from, 1).toAmount);

			// Without a base the first item serves as one, in each call alone.
			Assert.Equal(1.5, Result(Pair(0.5, 0.25).CalculateSet(3, 2, true), 0).toAmount);
			// Without a base: 3 EUR × 0.25 / 0.5 = 1.5 GBP, and back 3 GBP × 0.5 / 0.25 = 6 EUR; a
			// 0 rate on either side yields -1.
			Config.strResult back = Result(Pair(0.5, 0.25).CalculateSet(3, 2, false), 0);
			Assert.Equal("EUR", back.toName);
			Assert.Equal(6, back.toAmount);
			Assert.Equal(-1, Result(Pair(0, 0.25).CalculateSet(3, 2, true), 0).toAmount);
			Assert.Equal(-1, Result(Pair(0.5, 0).CalculateSet(3, 2, false), 0).toAmount);
			// A second call on the same set still gives one result, 6, and the set still has no
			// base, so the first call left nothing behind.
			CurrencySet pair = Pair(0.5, 0.25);
			pair.CalculateSet(3, 2, true);
			ArrayList again = pair.CalculateSet(3, 2, false);
			Assert.Single(again);
			Assert.Equal(6, Result(again, 0).toAmount);
			Assert.False(pair.HaveBase);
			Assert.Null(pair.GetBase());
			// One item without a base has nothing to convert to, so the list is empty, also when a
			// rate table is passed.
			CurrencySet single = new CurrencySet();
			single.AddItem(Item("EUR", 0.5));
			Assert.Empty(single.CalculateSet(3, 2, true));
			Assert.Empty(single.CalculateSet(3, 2, true, new indexedHash()));
		}

		[Fact]
		public void ClearAndRemoveLastItemKeepTheCountAndAskNothing()
		{
			CurrencySet set = new CurrencySet();
			set.SetBaseItem(Item("USD", 1));
			set.AddItem(Item("EUR", 0.9));
			set.AddItem(Item("GBP", 0.8));
			using (Answers answers = new Answers())
			{
				// RemoveLastItem drops GBP with no message box; Count counts the members, not the
				// base.
				set.RemoveLastItem();
				Assert.Empty(answers.Texts);
			}
			Assert.Equal("USD::EUR", set.getName());
			Assert.Equal(1, set.Count);
			// After Clear the same set takes a new base and member and saves as JPY::CHF.
			set.Clear();
			Assert.Equal(0, set.Count);
			set.SetBaseItem(Item("JPY", 150));
			set.AddItem(Item("CHF", 0.9));
			string file = Path.Combine(DataDir, "test.sets");
			IOSets io = new IOSets();
			io.AddSet(set);
			io.SaveSets(file);
			Assert.Equal("JPY::CHF", ((CurrencySet)Assert.Single(new IOSets().LoadSets(file))).getName());
		}

		private static CurrencySet Pair(double eur, double gbp)
		{
			CurrencySet pair = new CurrencySet();
			pair.AddItem(Item("EUR", eur));
			pair.AddItem(Item("GBP", gbp));
			return pair;
		}

		[Fact]
		public void UpdateValuesMarksTheDirectionOfEachRate()
		{
			CurrencySet set = new CurrencySet();
			set.SetBaseItem(Item("USD", 1));
			set.AddItem(Item("EUR", 0.5));
			set.AddItem(Item("GBP", 0.9));
			indexedHash rates = new indexedHash();
			rates.Add("USD", 1.0);
			rates.Add("EUR", 0.6);
			rates.Add("GBP", 0.8);
			// Each new rate is compared with the item's current one: EUR 0.5 to 0.6 is UP, GBP 0.9
			// to 0.8 is DN, the base is NA, and each item takes the new rate.
			set.UpdateValues(rates);
			Assert.Equal(Config.direction.NA, set.GetBase().EDir);
			Assert.Equal(Config.direction.UP, set[0].EDir);
			Assert.Equal(Config.direction.DN, set[1].EDir);
			Assert.Equal(0.8, set[1].Val);
		}

		[Fact]
		public void UtilityFormatsChangesAndDecimals()
		{
			// GetPercent gives the second value minus the first, signed and to the given decimals,
			// and "0" when they are equal.
			Assert.Equal("+0.05", Utility.GetPercent(1.20, 1.25, 2));
			Assert.Equal("-0.05", Utility.GetPercent(1.25, 1.20, 2));
			Assert.Equal("0", Utility.GetPercent(1.2, 1.2, 2));
			// FillSTR pads the decimals to the given count: "12" gets a point and three zeros,
			// "1.5" two zeros.
			Assert.Equal("12.000", Utility.FillSTR("12", "0", 3));
			Assert.Equal("1.500", Utility.FillSTR("1.5", "0", 3));
			Assert.Equal("Infinity", Utility.FillSTR("1..5", "0", 3));
		}

		[Fact]
		public void CheckKeyRefusesAWrongLengthAndWrongCheckDigits()
		{
			Crypter.Key key = new Crypter.Key();
			// The five-character key is refused; the twelve-digit one also fails, and its days to
			// expiration come back as -1.
			Assert.False(key.CheckKey("12345"));
			Assert.False(key.CheckKey("000000000001"));
			Assert.Equal(-1, key.GetDaysToExpiration("000000000001"));
		}

		/// <summary>
		/// Writes the install date, daysAgo days before today, as the three registry values the
		/// trial checks read; a negative count puts it in the future.
		/// </summary>
		private static void Installed(int daysAgo)
		{
			DateTime installed = DateTime.Today.AddDays(-daysAgo);
			Key().SetValue("Install Year", installed.Year);
			Key().SetValue("Install Month", installed.Month);
			Key().SetValue("Install Day", installed.Day);
		}

		[Fact]
		public void RegistryWritesTheTrialOnTheFirstStartAndKeepsTheLanguage()
		{
			Currency.Registry registry = new Currency.Registry();
			// With no keys the language reads as English; RegProgram writes it as a registry
			// value, and once that value is gone GetLanguage gives null.
			Assert.Equal("English", registry.GetLanguage());
			registry.RegProgram("TRIAL");
			Assert.True(Currency.Registry.REGISTERED);
			Assert.Equal("TRIAL", registry.GetKey());
			Assert.Equal("English", Key().GetValue("Language"));
			Key().DeleteValue("Language");
			Assert.Null(registry.GetLanguage());
			registry.SetLanguage("German");
			Assert.Equal("German", registry.GetLanguage());
			Assert.Equal("German", CalneTo.Config.language);
		}

		[Fact]
		public void RegistryRefusesAnEarlierClockAndAnEndedTrial()
		{
			Currency.Registry registry = new Currency.Registry();
			registry.RegProgram("TRIAL");
			// A start date earlier than the stored one is refused and does not replace it, as
			// Start Day still holds today; a later one passes.
			Assert.True(registry.CheckStartDate(DateTime.Today));
			Assert.False(registry.CheckStartDate(DateTime.Today.AddDays(-1)));
			Assert.Equal(DateTime.Today.Day, Key().GetValue("Start Day"));
			Assert.True(registry.CheckStartDate(DateTime.Today.AddDays(1)));

			// At 12 days the trial is accepted with no message; at 20 it has ended, and answering
			// No leaves the program unregistered.
			Installed(12);
			registry.RegProgram("TRIAL");
			Assert.True(Currency.Registry.REGISTERED);
			Installed(20);
			using (Answers answers = new Answers(DialogResult.No))
			{
				registry.RegProgram("TRIAL");
				Assert.Equal("Your trial period has ended. Do you want to register now?", Assert.Single(answers.Texts));
			}
			Assert.False(Currency.Registry.REGISTERED);
			// An install date two days ahead refuses the trial and sets HARMFULL.
			Installed(-2);
			using (Answers answers = new Answers())
			{
				registry.RegProgram("TRIAL");
				Assert.Equal("The system date is earlier than the install date. The trial is refused.", Assert.Single(answers.Texts));
			}
			Assert.True(Currency.Registry.HARMFULL);
			Assert.False(Currency.Registry.REGISTERED);
		}
	}
}
