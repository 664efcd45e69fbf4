/*
 * Checks first-start behaviour of the main window, the info and configuration-IP dialogs, and the
 * manual menu entry. Each test runs without Konfigurator.cfg. xUnit builds a new instance for each
 * test, so the constructor and Dispose delete the file around every one of them.
 */
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Xunit;
using static XM_Net_Konfigurator.Tests.Bedienung;

namespace XM_Net_Konfigurator.Tests
{
	/// <summary>
	/// Each test begins as a first start, without Konfigurator.cfg, and leaves none behind.
	/// </summary>
	public class StartTests : System.IDisposable
	{
		// As Einstellungen names it; MONO_IOMAP=all maps it into the test host's folder.
		static readonly string Einstellungsdatei = Application.StartupPath + @"\Konfigurator.cfg";

		public StartTests()
		{
			File.Delete(Einstellungsdatei);
		}

		public void Dispose()
		{
			File.Delete(Einstellungsdatei);
		}

		static string KonfigIP(MainForm F)
		{
			return Feld<StatusBarPanel>(F, "StatusBarPanelKonfigIP").Text;
		}

		[Fact]
		public void ErsterStartOeffnetHauptfensterOhneKonfigurationsIP()
		{
			MainForm F = Hauptfenster();
			Assert.NotNull(F.Icon);
			// IPAddress.Parse throws, and so fails the test, unless the text after the prefix is
			// an address.
			IPAddress.Parse(Feld<StatusBarPanel>(F, "StatusBarPanelIP").Text.Substring("Lokale IP: ".Length));
			Assert.Equal("Konfigurations-IP: ", KonfigIP(F));
			Assert.False(Feld<MenuItem>(F, "MenuItemAdmin").Visible);
			F.Close();
		}

		[Fact]
		public void InfoZeigtLogoUndVersion()
		{
			MainForm F = Hauptfenster();
			Image Logo = null;
			string Version = null;
			// The step reads the logo and version before the dialog is closed. An empty result
			// means nothing else opened.
			Assert.Empty(Modal(() => Klick(F, "MenuItemInfo"), D =>
			{
				Logo = Feld<PictureBox>(D, "PictureBoxLogo").Image;
				Version = Feld<Label>(D, "LabelVersion").Text;
				Klick(D, "ButtonSchliessen");
			}));
			Assert.NotNull(Logo);
			Assert.Matches(@"^Version: \d+\.\d+", Version);
			F.Close();
		}

		[Fact]
		public void KonfigurationsIPWirdGeprueftUndBleibtNachBeenden()
		{
			MainForm F = Hauptfenster();
			bool OffenNachFehler = false;
			// The first step enters a bad address. The "Fehlerhafte IP" box is closed and
			// recorded, and the dialog, still open, receives the second step.
			Assert.Equal(new[] { "Fehlerhafte IP" }, Modal(() => Klick(F, "MenuItemKonfigIP"),
				D => { ((KonfigIPDlg)D).KonfigIP = "keine IP"; Klick(D, "ButtonOK"); },
				D => { OffenNachFehler = D.Visible; ((KonfigIPDlg)D).KonfigIP = "127.0.0.20"; Klick(D, "ButtonOK"); }));
			Assert.True(OffenNachFehler);
			Assert.Equal("Konfigurations-IP: 127.0.0.20", KonfigIP(F));
			// Beenden disposes the window; a new one reads the saved file, so the address must
			// survive.
			Klick(F, "MenuItemBeenden");
			Assert.True(F.IsDisposed);
			MainForm Neu = Hauptfenster();
			Assert.Equal("Konfigurations-IP: 127.0.0.20", KonfigIP(Neu));
			Neu.Close();
		}

		[Fact]
		public void HandbuchLiegtBeimProgrammUndFehlerZeigenEineMeldung()
		{
			string Ordner = System.AppDomain.CurrentDomain.BaseDirectory;
			// The manual is read as text, and its start must be the PDF header.
			Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(Ordner, "Handbuch_V1.1.pdf")));
			MainForm F = Hauptfenster();
			string Vorher = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(Ordner);
			try
			{
				// Mono cannot open a document: the program's own error box is what shows here.
				Assert.All(Modal(() => Klick(F, "MenuItemHandbuch")), T => Assert.Equal("Fehler beim Anzeigen des Handbuchs", T));
			}
			finally
			{
				Directory.SetCurrentDirectory(Vorher);
				F.Close();
			}
		}
	}
}
