/*
 * Holds the data of one XM_Net in plain fields and pass-through properties; the constructor sets
 * every string to empty and every number to zero, so no member is null before it is first
 * assigned.
 */
using System;
using System.Windows.Forms;


namespace XM_Net_Konfigurator
{
	/// <summary>
	/// Die Klasse fasst alle Daten und Methoden für ein XM_Net zusammen
	/// </summary>
	public class XM_Net
	{
        /// <summary>
        /// Backing fields for IP, DatenIP, Gateway and Netmask; values are stored exactly as given,
        /// with no check of address format.
        /// </summary>
        private string mIP;
        private string mDatenIP;
        private string mGateway;
        private string mNetmask;
		public uint UDPDatenPort;
		public string Name;
		public byte KonfigByte;
		public string Seriennummer;
		public string Version;
		public string Typ;

		/// <summary>
		/// Class Konstruktor
		/// </summary>
		public XM_Net()
		{
			Seriennummer = "";
            mIP = "";
            mDatenIP = "";
            mGateway = "";
            mNetmask = "";
			UDPDatenPort = 0;
			Name = "";
			KonfigByte = 0;
			Version = "";
			Typ = "";	
		}
		
        /// <summary>
        /// The getter and setter read and write mIP directly, so a null assigned here is kept and
        /// returned later.
        /// </summary>
        public string IP
        {
            get
            {
                return mIP;
            }
            set
            {
                mIP = value;
            }
        }
        public string DatenIP
        {
            get
            {
                return mDatenIP;
            }
            set
            {
                mDatenIP = value;
            }
        }

        public string Gateway
        {
            get
            {
                return mGateway;
            }
            set
            {
                mGateway = value;
            }
        }

        public string Netmask
        {
            get
            {
                return mNetmask;
            }
            set
            {
                mNetmask = value;
            }
        }
    }
}
