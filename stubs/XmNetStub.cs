// Stand-in for XM-NET modules (the device is not here). It holds the modules given on the command
// line (serial=IP, e.g. 100001=127.0.0.11) in memory and answers on UDP port 10000 the way
// MainForm and MacSerDlg send and parse the protocol. Each command it takes is printed.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace XmNetStub
{
	class Modul
	{
		public string Seriennummer, Name = "Modul", Typ = "XM-NET", Version = "1.0";
		public IPAddress IP, DatenIP = IPAddress.Loopback, Gateway = IPAddress.Loopback, Netmask = IPAddress.Parse("255.0.0.0");
		public int UDPDatenPort = 10001;
		public byte KonfigByte = 1;
		public Socket Sock;
	}

	class Program
	{
		static List<Modul> Module = new List<Modul>();
		static Socket Broadcast;
		static Encoding Encode = Encoding.ASCII;

		static Socket Binde(IPAddress IP)
		{
			Socket S = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			S.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			S.EnableBroadcast = true;
			S.Bind(new IPEndPoint(IP, 10000));
			return S;
		}

		static void NeueIP(Modul M, IPAddress IP)
		{
			M.IP = IP;
			if(M.Sock != null) M.Sock.Close();
			try { M.Sock = Binde(IP); }
			catch(SocketException e) { M.Sock = null; Console.WriteLine("  " + IP + " ist hier keine Adresse: " + e.Message); }
		}

		/// <summary>Four bytes from Start on, first octet first.</summary>
		static IPAddress Adresse(byte[] Buf, int Start)
		{
			return new IPAddress(new byte[] { Buf[Start], Buf[Start + 1], Buf[Start + 2], Buf[Start + 3] });
		}

		static Modul MitSeriennummer(string Text, int Start)
		{
			if(Text.Length < Start + 6) return null;
			return Module.Find(M => M.Seriennummer == Text.Substring(Start, 6));
		}

		static void Antworte(Modul M, EndPoint An)
		{
			Socket S = M.Sock ?? Broadcast;
			foreach(char Feld in "IDGMFUNTV")
			{
				List<byte> Buf = new List<byte>(Encode.GetBytes("CFG>" + Feld + "@" + M.Seriennummer + ","));
				switch(Feld)
				{
					case 'I': Buf.AddRange(M.IP.GetAddressBytes()); break;
					case 'D': Buf.AddRange(M.DatenIP.GetAddressBytes()); break;
					case 'G': Buf.AddRange(M.Gateway.GetAddressBytes()); break;
					case 'M': Buf.AddRange(M.Netmask.GetAddressBytes()); break;
					case 'F': Buf.Add(M.KonfigByte); break;
					case 'U': Buf.Add((byte)(M.UDPDatenPort >> 8)); Buf.Add((byte)M.UDPDatenPort); break;
					case 'N': Buf.AddRange(Encode.GetBytes(M.Name + ",")); break;
					case 'T': Buf.AddRange(Encode.GetBytes(M.Typ + ",")); break;
					case 'V': Buf.AddRange(Encode.GetBytes(M.Version + ",")); break;
				}
				S.SendTo(Buf.ToArray(), An);
			}
		}

		/// <summary>Ziel is the module whose socket got the datagram, null for the broadcast socket.</summary>
		static void Bearbeite(byte[] Buf, int Len, EndPoint Von, Modul Ziel)
		{
			string Text = Encode.GetString(Buf, 0, Len);
			Modul M;
			if(Text.StartsWith("CFG?"))
			{
				Console.WriteLine("CFG? von " + Von);
				// The program closes its socket and binds a new one on the same port before it listens.
				Thread.Sleep(100);
				foreach(Modul A in Module) if(Ziel == null || Ziel == A) Antworte(A, Von);
			}
			else if(Text.StartsWith("CFG!I@") && Len >= 17 && (M = MitSeriennummer(Text, 6)) != null)
			{
				NeueIP(M, Adresse(Buf, 13));
				Console.WriteLine("CFG!I " + M.Seriennummer + ": IP " + M.IP);
			}
			else if(Text.StartsWith("BE!M@") && Len >= 18 && (M = MitSeriennummer(Text, 5)) != null)
			{
				Console.WriteLine("BE!M " + M.Seriennummer + ": MAC " + BitConverter.ToString(Buf, 12, 6).Replace('-', ':'));
			}
			else if(Text.StartsWith("BE!S@") && Len > 12 && (M = MitSeriennummer(Text, 5)) != null)
			{
				Console.WriteLine("BE!S " + M.Seriennummer + ": Seriennummer " + Text.Substring(12));
				M.Seriennummer = Text.Substring(12);
			}
			else if(Text.StartsWith("CFG!") && Len >= 6 && Ziel != null)
			{
				switch(Text[4])
				{
					case 'D': if(Len >= 9) Ziel.DatenIP = Adresse(Buf, 5); break;
					case 'G': if(Len >= 9) Ziel.Gateway = Adresse(Buf, 5); break;
					case 'M': if(Len >= 9) Ziel.Netmask = Adresse(Buf, 5); break;
					case 'U': if(Len >= 7) Ziel.UDPDatenPort = (Buf[5] << 8) + Buf[6]; break;
					case 'F': Ziel.KonfigByte = Buf[5]; break;
					case 'N': Ziel.Name = Text.Substring(5).Split('\0')[0]; break;
					default: Console.WriteLine("unbekannt: " + Text); return;
				}
				Console.WriteLine("CFG!" + Text[4] + " " + Ziel.Seriennummer + ": " + (Text[4] == 'N' ? Ziel.Name : BitConverter.ToString(Buf, 5, Len - 5)));
			}
			else
			{
				Console.WriteLine("nicht angenommen: " + Text.Split('\0')[0]);
			}
		}

		static int Main(string[] args)
		{
			if(args.Length == 0)
			{
				Console.WriteLine("Aufruf: mono XmNetStub.exe Seriennummer=IP [Seriennummer=IP ...]");
				return 1;
			}
			Broadcast = Binde(IPAddress.Any);
			foreach(string Arg in args)
			{
				string[] Teile = Arg.Split('=');
				Modul M = new Modul { Seriennummer = Teile[0] };
				NeueIP(M, IPAddress.Parse(Teile[1]));
				Module.Add(M);
				Console.WriteLine("Modul " + M.Seriennummer + " auf " + M.IP);
			}
			Console.WriteLine("bereit");
			byte[] Buf = new byte[4096];
			while(true)
			{
				List<Socket> Lesbar = new List<Socket> { Broadcast };
				foreach(Modul M in Module) if(M.Sock != null) Lesbar.Add(M.Sock);
				Socket.Select(Lesbar, null, null, 1000000);
				foreach(Socket S in Lesbar)
				{
					// A socket that a rebind above has closed belongs to no module any more.
					Modul Ziel = Module.Find(M => M.Sock == S);
					if(S != Broadcast && Ziel == null) continue;
					EndPoint Von = new IPEndPoint(IPAddress.Any, 0);
					int Len = S.ReceiveFrom(Buf, ref Von);
					Bearbeite(Buf, Len, Von, Ziel);
				}
			}
		}
	}
}
