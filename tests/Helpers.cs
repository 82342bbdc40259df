using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Runs the program as a user does, in the run folder that tests/run.sh copied: the shipped
	/// Data\ is restored and the registry keys and Help\ are removed before each test, so each
	/// one starts as a first start.
	/// </summary>
	static class Program
	{
		public static string Folder { get { return CalneTo.Config.localPath; } }
		public static string DataDir { get { return CalneTo.Config.localDataDir; } }

		public static void Reset()
		{
			string shipped = Path.Combine(Folder, "Data.shipped");
			if (!Directory.Exists(shipped))
				CopyDir(DataDir, shipped);
			Directory.Delete(DataDir, true);
			CopyDir(shipped, DataDir);
			if (Directory.Exists(Path.Combine(Folder, "Help")))
				Directory.Delete(Path.Combine(Folder, "Help"), true);
			Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree("HKEY_LOCAL_MACHINE", false);
			Currency.Registry.REGISTERED = false;
			Currency.Registry.HARMFULL = false;
			CalneTo.Config.language = "English";
		}

		static void CopyDir(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string file in Directory.GetFiles(from))
				File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
		}

		/// <summary>The program's registry key, as Currency.Registry names it.</summary>
		public static Microsoft.Win32.RegistryKey Key()
		{
			return Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo");
		}

		public static Currency.Form1 Start()
		{
			Currency.Form1 form = new Currency.Form1();
			form.Show();
			Pump(100);
			return form;
		}

		public static T Get<T>(object target, string name)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				if (field != null)
					return (T)field.GetValue(target);
			}
			throw new MissingFieldException(name);
		}

		public static object Call(object target, string name, params object[] args)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method != null)
					return method.Invoke(target, args);
			}
			throw new MissingMethodException(name);
		}

		/// <summary>A tap on a control: its Click, as the control raises it.</summary>
		public static void Click(Control control)
		{
			Call(control, "OnClick", EventArgs.Empty);
			Pump(10);
		}

		public static void Click(object form, string control)
		{
			Click(Get<Control>(form, control));
		}

		/// <summary>Chooses the row of a grid whose column 1 holds that code.</summary>
		public static void Choose(Renvaren.Controls.SmartGrid.SmartGrid grid, string code)
		{
			for (int i = 0; i < grid.Rows.Count; i++)
				if (grid.Rows[i].StringData[1] == code)
				{
					grid.ActivateCell(i, 1);
					return;
				}
			throw new ArgumentException(code);
		}

		public static string[] Codes(Renvaren.Controls.SmartGrid.SmartGrid grid)
		{
			string[] codes = new string[grid.Rows.Count];
			for (int i = 0; i < codes.Length; i++)
				codes[i] = grid.Rows[i].StringData[1];
			return codes;
		}

		public static T OpenForm<T>() where T : Form
		{
			foreach (Form form in Application.OpenForms)
				if (form is T)
					return (T)form;
			return null;
		}

		/// <summary>Every text of a control and its children came from the language file.</summary>
		public static void AssertEnglish(Control control)
		{
			Xunit.Assert.DoesNotContain("{Lang", control.Text);
			Xunit.Assert.DoesNotContain("FATAL ERROR", control.Text);
			foreach (Control child in control.Controls)
				AssertEnglish(child);
		}

		/// <summary>The form's control of that field is shown whole inside the form's client area.</summary>
		public static void AssertInside(Form form, string name)
		{
			Control control = Get<Control>(form, name);
			Xunit.Assert.True(control.Visible, name);
			Rectangle shown = form.RectangleToClient(control.RectangleToScreen(control.ClientRectangle));
			Xunit.Assert.True(form.ClientRectangle.Contains(shown), name + " at " + shown + " outside " + form.ClientRectangle);
		}

		/// <summary>
		/// A message to a control as the message loop hands it on: a key goes through
		/// PreProcessMessage first, and only what that leaves reaches WndProc.
		/// </summary>
		public static void Send(Control control, int msg, int wParam, int lParam)
		{
			Message message = Message.Create(control.Handle, msg, (IntPtr)wParam, (IntPtr)lParam);
			if (!control.PreProcessMessage(ref message))
				Call(control, "WndProc", message);
			Pump(10);
		}

		public static void Pump(int ms)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			do
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(5);
			} while (DateTime.Now < end);
		}

		public static void WaitFor(Func<bool> done, int ms)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			while (!done() && DateTime.Now < end)
				Pump(20);
		}

		/// <summary>Saves sets (or pairs) as the program's IOSets does, each "BASE:MEMBER,..".</summary>
		public static void SaveSets(string file, params string[] sets)
		{
			CalneTo.IOSets io = new CalneTo.IOSets();
			foreach (string text in sets)
			{
				CalneTo.CurrencySet set = new CalneTo.CurrencySet();
				string[] parts = text.Split(':');
				set.SetBaseItem(Item(parts[0], 1));
				foreach (string code in parts[1].Split(','))
					set.AddItem(Item(code, 1));
				io.AddSet(set);
			}
			io.SaveSets(file);
		}

		public static CalneTo.CurrencyItem Item(string name, double val)
		{
			CalneTo.CurrencyItem item = new CalneTo.CurrencyItem(val);
			item.Name = name;
			return item;
		}
	}

	/// <summary>
	/// Answers each message box shown while it is in use, in order, as a user would press its
	/// buttons, and keeps their texts.
	/// </summary>
	class Answers : IDisposable
	{
		public readonly List<string> Texts = new List<string>();
		private readonly Queue<DialogResult> answers;
		private readonly Timer timer = new Timer();

		public Answers(params DialogResult[] answers)
		{
			this.answers = new Queue<DialogResult>(answers);
			timer.Interval = 50;
			timer.Tick += new EventHandler(Tick);
			timer.Start();
		}

		private void Tick(object sender, EventArgs e)
		{
			foreach (Form form in new ArrayList(Application.OpenForms))
				if (form.GetType().Name == "MessageBoxForm")
				{
					Texts.Add(Program.Get<string>(form, "msgbox_text"));
					form.DialogResult = answers.Count > 0 ? answers.Dequeue() : DialogResult.OK;
					return;
				}
		}

		public void Dispose()
		{
			timer.Stop();
			timer.Dispose();
		}
	}
}
