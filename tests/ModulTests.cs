using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static XM_Net_Konfigurator.Tests.Bedienung;

namespace XM_Net_Konfigurator.Tests
{
	/// <summary>
	/// Runs in the network namespace, with the stand-in modules 100001 on 127.0.0.11 and 100002 on 127.0.0.12.
	/// </summary>
	public class ModulTests
	{
		[Fact]
		public void SuchenUeberMenueUndKontextmenueListetBeideModule()
		{
			using(new Module())
			{
				MainForm F = Hauptfenster();
				// As under a debugger: a control used from a thread other than its own throws, and the
				// search would not end.
				Control.CheckForIllegalCrossThreadCalls = true;
				// The flag is static and process-wide, so finally resets it even when an assertion
				// fails, and later tests run without it.
				try
				{
					// Both entries start the same search. Liste sorts rows by serial number, so
					// row 0 is always 100001.
					foreach(string Menue in new[] { "MenuItemSuchen", "ListViewKontext" })
					{
						List<string[]> Zeilen = Suche(F, Menue);
						Assert.Equal(2, Zeilen.Count);
						Assert.Equal(new[] { "100001", "XM-NET", "Modul", "127.0.0.11", "127.0.0.1", "10001", "1.0" }, Zeilen[0]);
						Assert.Equal(new[] { "100002", "127.0.0.12" }, new[] { Zeilen[1][0], Zeilen[1][3] });
					}
				}
				finally
				{
					Control.CheckForIllegalCrossThreadCalls = false;
				}
				// A search still running when the window goes must not keep the program alive.
				Klick(F, "MenuItemSuchen");
				F.Dispose();
				Thread.Sleep(1000);
				Thread Suchlauf = Feld<Thread>(F, "SuchThread");
				// This passes if the search thread is a background thread or has already ended
				// within the second of sleep.
				Assert.True(Suchlauf.IsBackground || !Suchlauf.IsAlive);
			}
		}

		[Fact]
		public void AuswahlZeigtDieEinstellungenDesModuls()
		{
			using(new Module())
			{
				MainForm F = Hauptfenster();
				Suche(F, "MenuItemSuchen");
				Waehle(F, "100002");
				Assert.Equal(new[] { "127.0.0.12", "127.0.0.1", "127.0.0.1", "255.0.0.0", "Modul" },
					new[] { "TextBoxI", "TextBoxD", "TextBoxG", "TextBoxM", "TextBoxName" }.Select(N => Feld<TextBox>(F, N).Text));
				Assert.Equal(10001, Feld<NumericUpDown>(F, "NUD_UDP_Daten").Value);
				Assert.True(Feld<CheckBox>(F, "CheckBoxBit0").Checked);
				Assert.False(Feld<CheckBox>(F, "CheckBoxBit2").Checked);
				Assert.True(Feld<MenuItem>(F, "MenuItemMacSernum").Enabled);
				F.Dispose();
			}
		}

		[Fact]
		public void UebernehmenAendertDasModul()
		{
			using(new Module())
			{
				MainForm F = Hauptfenster();
				Feld<Einstellungen>(F, "CFG").KonfigIP = "127.0.0.20";
				Suche(F, "MenuItemSuchen");
				Waehle(F, "100001");
				Feld<TextBox>(F, "TextBoxI").Text = "127.0.0.21";
				Feld<TextBox>(F, "TextBoxD").Text = "127.0.0.5";
				Feld<TextBox>(F, "TextBoxName").Text = "Lager";
				Feld<NumericUpDown>(F, "NUD_UDP_Daten").Value = 12345;
				Feld<CheckBox>(F, "CheckBoxBit0").Checked = false;
				Feld<CheckBox>(F, "CheckBoxBit2").Checked = true;
				// With no steps, Modal closes any form that appears and returns its caption, so an
				// empty list means no message box was shown.
				Assert.Empty(Modal(() => Klick(F, "ButtonCFG")));
				Assert.Equal(new[] { "100001", "XM-NET", "Lager", "127.0.0.21", "127.0.0.5", "12345", "1.0" }, Liste(F)[0]);
				// Selecting the row again reloads the check boxes from what the search returned.
				Waehle(F, "100001");
				Assert.False(Feld<CheckBox>(F, "CheckBoxBit0").Checked);
				Assert.True(Feld<CheckBox>(F, "CheckBoxBit2").Checked);
				F.Dispose();
			}
		}

		[Fact]
		public void MacUndSeriennummerErreichenDasModul()
		{
			using(Module M = new Module())
			{
				MainForm F = Hauptfenster();
				Suche(F, "MenuItemSuchen");
				Waehle(F, "100002");
				Assert.Empty(Modal(() => Klick(F, "MenuItemMacSernum"),
					D => { Feld<TextBox>(D, "TextBoxSeriennummer").Text = "200002"; Klick(D, "ButtonOK"); }));
				Assert.Contains("BE!M 100002: MAC 00:50:C2:1A:C0:00", M.Ausgabe);
				Assert.Equal(new[] { "100001", "200002" }, Liste(F).Select(Z => Z[0]));
				F.Dispose();
			}
		}

		[Fact]
		public void FehlerhafteEingabenZeigenIhreMeldungUndSendenNichts()
		{
			using(Module M = new Module())
			{
				MainForm F = Hauptfenster();
				Feld<Einstellungen>(F, "CFG").KonfigIP = "";
				Suche(F, "MenuItemSuchen");
				Waehle(F, "100001");
				string Vorher = M.Ausgabe;
				Assert.Equal(new[] { "Fehlende Konfigurations-IP" }, Modal(() => Klick(F, "ButtonCFG")));
				Feld<Einstellungen>(F, "CFG").KonfigIP = "127.0.0.20";
				foreach(Action Fehler in new Action[] {
					() => Feld<TextBox>(F, "TextBoxI").Text = "300.1.2.3",
					() => Feld<TextBox>(F, "TextBoxName").Text = "ElfZeichen!",
					() => Feld<NumericUpDown>(F, "NUD_UDP_Daten").Value = 0 })
				{
					// Each case selects the module again before breaking a single field.
					Waehle(F, "100001");
					Fehler();
					Assert.Equal(new[] { "Eingabefehler" }, Modal(() => Klick(F, "ButtonCFG")));
				}
				// The five-digit serial is rejected, and the dialog stays open. Because it comes
				// back after the last step, Modal closes it and records its caption second.
				Assert.Equal(new[] { "Ungültige Seriennummer", "MAC und Seriennummer setzen" }, Modal(() => Klick(F, "MenuItemMacSernum"),
					D => { Feld<TextBox>(D, "TextBoxSeriennummer").Text = "20000"; Klick(D, "ButtonOK"); }));
				Thread.Sleep(300);
				Assert.Equal(Vorher, M.Ausgabe);
				F.Dispose();
			}
		}
	}
}
