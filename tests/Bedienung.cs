using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using XM_Net_Konfigurator;

// All tests share UDP port 10000 and the settings file: one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XM_Net_Konfigurator.Tests
{
	/// <summary>
	/// Drives the program's forms as a user would: menu items, buttons and modal dialogs.
	/// </summary>
	static class Bedienung
	{
		public static T Feld<T>(object Objekt, string Name)
		{
			return (T)Objekt.GetType().GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Objekt);
		}

		public static void Warte(Func<bool> Bedingung)
		{
			Stopwatch Uhr = Stopwatch.StartNew();
			while(!Bedingung())
			{
				Assert.True(Uhr.ElapsedMilliseconds < 10000, "Zeitüberschreitung");
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		/// <summary>
		/// Runs Aktion. While it waits in a modal loop, each dialog of the program gets the next
		/// step; a message box, or a dialog after the last step, is closed and its caption returned.
		/// </summary>
		public static List<string> Modal(Action Aktion, params Action<Form>[] Schritte)
		{
			List<string> Titel = new List<string>();
			int Schritt = 0;
			System.Windows.Forms.Timer Uhr = new System.Windows.Forms.Timer();
			Uhr.Interval = 200;
			Uhr.Tick += (s, e) =>
			{
				Form F = Application.OpenForms[Application.OpenForms.Count - 1];
				if(F is MainForm)
				{
					return;
				}
				if(F.GetType().Assembly == typeof(Form).Assembly || Schritt == Schritte.Length)
				{
					Titel.Add(F.Text);
					F.Close();
				}
				else
				{
					Action<Form> Aufgabe = Schritte[Schritt++];
					F.BeginInvoke((MethodInvoker)(() => Aufgabe(F)));
				}
			};
			Uhr.Start();
			try
			{
				Aktion();
			}
			finally
			{
				Uhr.Stop();
				Uhr.Dispose();
			}
			return Titel;
		}

		public static MainForm Hauptfenster()
		{
			MainForm F = new MainForm();
			F.Show();
			Application.DoEvents();
			return F;
		}

		public static void Klick(object Form, string Name)
		{
			object Element = Feld<object>(Form, Name);
			if(Element is MenuItem)
			{
				((MenuItem)Element).PerformClick();
			}
			else
			{
				((Button)Element).PerformClick();
			}
		}

		/// <summary>Starts a search through the given menu item and returns the list at its end.</summary>
		public static List<string[]> Suche(MainForm F, string Menue)
		{
			Klick(F, Menue);
			return Liste(F);
		}

		public static List<string[]> Liste(MainForm F)
		{
			Warte(() => Feld<MenuItem>(F, "MenuItemSuchen").Enabled);
			return Feld<ListView>(F, "ListViewModule").Items.Cast<ListViewItem>()
				.Select(Zeile => Zeile.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(Spalte => Spalte.Text).ToArray())
				.OrderBy(Zeile => Zeile[0]).ToList();
		}

		public static void Waehle(MainForm F, string Seriennummer)
		{
			ListView Liste = Feld<ListView>(F, "ListViewModule");
			Liste.SelectedItems.Clear();
			Application.DoEvents();
			Liste.Items.Cast<ListViewItem>().First(Zeile => Zeile.Text == Seriennummer).Selected = true;
			Application.DoEvents();
		}
	}

	/// <summary>
	/// The stand-in modules of stubs/, started for one test with two modules; collects what it prints.
	/// </summary>
	sealed class Module : IDisposable
	{
		private readonly Process Prozess;
		private readonly List<string> Zeilen = new List<string>();

		public Module()
		{
			ProcessStartInfo Start = new ProcessStartInfo("mono", "XmNetStub.exe 100001=127.0.0.11 100002=127.0.0.12");
			Start.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
			Start.UseShellExecute = false;
			Start.RedirectStandardOutput = true;
			Prozess = Process.Start(Start);
			Prozess.OutputDataReceived += (s, e) => { if(e.Data != null) lock(Zeilen) Zeilen.Add(e.Data); };
			Prozess.BeginOutputReadLine();
			Bedienung.Warte(() => Ausgabe.Contains("bereit"));
		}

		public string Ausgabe
		{
			get { lock(Zeilen) return string.Join("\n", Zeilen); }
		}

		public void Dispose()
		{
			Prozess.Kill();
			Prozess.WaitForExit();
		}
	}
}
