using System;
using System.Xml;
using System.Text;
using System.Xml.Serialization;
using System.Windows.Forms;


namespace XM_Net_Konfigurator
{
	/// <summary>
	/// Klasse zum Speichern und laden der Konfigurationsparameter für den Konfigurator
	/// </summary>
	[Serializable()]
	public class Einstellungen
	{
		/// <summary>
		/// This is the only field written to and read from the settings file.
		/// </summary>
		public string KonfigIP;
		
		public Einstellungen()
		{
			KonfigIP = "";
		}

		/// <summary>
		/// Speichern der Parameter in der Datei Konfigurator.cfg im Anwendungsverzeichnis als XML-Datei
		/// </summary>
		/// <returns>Gibt true zurück, das Abspeichern erfolgreich</returns>
		public bool Save()
		{
			// Any failure to create, write or serialize shows the error message and yields false;
			// the writer is closed on that path too.
			XmlTextWriter w = null;
			try
			{
				// xml serializer erzeugen, mit Typ der Klasse initialisieren
				XmlSerializer s = new XmlSerializer(typeof(Einstellungen));

				// textwriter, in den der serializer schreibt
				w = new XmlTextWriter( System.Windows.Forms.Application.StartupPath  + @"\Konfigurator.cfg", Encoding.UTF8);

				// Leserlichkeit :-)
                w.Formatting = Formatting.Indented;
			
				// serialisieren
				s.Serialize(w, this);

				// textwriter schließen
				w.Close();
			}
			catch( Exception ee)
			{
				// Close writes what is still buffered, so it can fail as the writing did; the file
				// is released all the same.
				try { if(null!=w) w.Close(); } catch {}
				// The message box makes Save block the caller until it is confirmed, so it must
				// run on the UI thread.
				MessageBox.Show(ee.Message, "Fehler beim Sichern der Einstellungen", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
			}
			return true;
		} //Save

		/// <summary>
		/// Laden der Parameter aus der Datei Konfigurator.cfg im Anwendungsverzeichnis
		/// </summary>
		/// <returns>Gibt true zurück, wenn das Laden erfolgreich</returns>
		public bool Load()
		{
            XmlTextReader r = null;
            try
            {
                // xml serializer erzeugen, mit Typ der Klasse initialisieren
                XmlSerializer s = new XmlSerializer(typeof(Einstellungen));

                // textreader, aus dem der serializer liest
                r = new XmlTextReader(System.Windows.Forms.Application.StartupPath + @"\Konfigurator.cfg");
                // Setting no resolver keeps external resources referenced by the file from being
                // fetched while reading.
                r.XmlResolver = null;

                // deserialisieren
                object myObj = s.Deserialize(r);

                // textreader schließen
                r.Close();
                // Einstellungen neu setzen
                Einstellungen Eins = (Einstellungen)myObj;
                // Only the field value is copied, so this instance stays the one in use after
                // loading.
                KonfigIP = Eins.KonfigIP;
            }
            catch
            {
                // A missing, unreadable or malformed file returns false silently and leaves
                // KonfigIP unchanged; the reader is closed, so the file is not kept open.
                if(null!=r) r.Close();
                return false;
            }
            return true;
		} // Load
	}
}
