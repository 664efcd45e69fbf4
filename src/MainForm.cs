/*
 * Finds devices on the local network and lets the user change their network settings. A search
 * broadcasts the text "CFG?" over UDP to port 10000, and a background thread collects the replies
 * into Module for a fixed 500 ms window. SuchTimer then aborts that thread and rebuilds
 * ListViewModule from Module, so row i always shows Module[i]. Selecting a row copies that
 * device's values into the edit fields and, through CFGByte, into the eight bit checkboxes. The
 * apply button checks the fields, sends a fixed series of "CFG!" datagrams, deletes the ARP entry
 * for the configuration IP and starts a new search. The settings in CFG are loaded when the form
 * is built and saved when it closes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Diagnostics;

namespace XM_Net_Konfigurator
{
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu HauptMenu;
		private System.Windows.Forms.MenuItem MenuItemInfo;
		private System.Windows.Forms.MenuItem MenuItemSuchen;
		private System.Windows.Forms.MenuItem MenuItemDatei;
		private System.Windows.Forms.MenuItem MenuItemBeenden;
		private System.Windows.Forms.MenuItem MenuItemGeraete;
		private System.Windows.Forms.MenuItem MenuItemHilfe;
		private System.Windows.Forms.MenuItem MenuItemEinstellungen;
		private System.Windows.Forms.MenuItem MenuItemKonfigIP;
		private System.Windows.Forms.MenuItem MenuItemAdmin;
		private System.Windows.Forms.MenuItem MenuItemMacSernum;
		private System.Windows.Forms.ListView ListViewModule;
		private System.Windows.Forms.ColumnHeader Header0;
		private System.Windows.Forms.ColumnHeader Header6;
		private System.Windows.Forms.ColumnHeader Header1;
		private System.Windows.Forms.ColumnHeader Header2;
		private System.Windows.Forms.ColumnHeader Header3;
		private System.Windows.Forms.ColumnHeader Header4;
		private System.Windows.Forms.ColumnHeader Header5;
		/// <summary>
		/// Holds XM_Net entries: only the search thread adds to it, and the timer and the selection
		/// handlers read it by row index.
		/// </summary>
		private System.Collections.ArrayList Module;
		private System.Threading.Thread SuchThread;
		private System.Timers.Timer SuchTimer;
		private System.Text.ASCIIEncoding Encode;
		/// <summary>
		/// Shared by the search thread, the timer and the close handler, each of which may shut it
		/// down; it stays null until the first search.
		/// </summary>
		private System.Net.Sockets.Socket Sucher;
		/// <summary>
		/// Maps the eight checkboxes to one byte, checkbox i standing for bit i.
		/// </summary>
		private CFGByte KonfigByte;
		private Einstellungen CFG;
		private System.Net.IPAddress KonfigIP;
		/// <summary>
		/// The device of the selected row, or null when no row is selected; MenuItemMacSernum_Click
		/// needs it.
		/// </summary>
		private XM_Net AktModul;
		/// <summary>
		/// The designer allows up to 65536, but ButtonCFG_Click refuses anything outside 1 to
		/// 65535.
		/// </summary>
		private System.Windows.Forms.NumericUpDown NUD_UDP_Daten;
		private System.Windows.Forms.Label LabelU;
		private System.Windows.Forms.TextBox TextBoxD;
		private System.Windows.Forms.GroupBox GroupBoxCFG;
		private System.Windows.Forms.CheckBox CheckBoxBit7;
		private System.Windows.Forms.CheckBox CheckBoxBit6;
		private System.Windows.Forms.CheckBox CheckBoxBit5;
		private System.Windows.Forms.CheckBox CheckBoxBit4;
		private System.Windows.Forms.CheckBox CheckBoxBit3;
		private System.Windows.Forms.CheckBox CheckBoxBit2;
		private System.Windows.Forms.CheckBox CheckBoxBit1;
		private System.Windows.Forms.CheckBox CheckBoxBit0;
		private System.Windows.Forms.Label LabelD;
		private System.Windows.Forms.TextBox TextBoxI;
		private System.Windows.Forms.Label LabelI;
		private System.Windows.Forms.Button ButtonCFG;
		private System.Windows.Forms.TextBox TextBoxName;
		private System.Windows.Forms.Label LabelN;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox TextBoxM;
		private System.Windows.Forms.TextBox TextBoxG;
		private System.Windows.Forms.StatusBar StatusBarMain;
		private System.Windows.Forms.StatusBarPanel StatusBarPanelKonfigIP;
		private System.Windows.Forms.StatusBarPanel StatusBarPanelIP;
		private System.Windows.Forms.StatusBarPanel StatusBarPanelLeer;
		private System.Windows.Forms.ToolTip ToolTipMain;
		private System.Windows.Forms.MenuItem MenuItemHandbuch;
		/// <summary>
		/// One item that every right-click context menu reuses, so it keeps the Enabled state that
		/// the search gives it.
		/// </summary>
		private System.Windows.Forms.MenuItem ListViewKontext;
		private System.ComponentModel.IContainer components;

		public MainForm()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
			AktModul = null;
			CFG = new Einstellungen();
			CFG.Load();
			ListViewKontext = new MenuItem("Geräte suchen");
			ListViewKontext.Click+=new EventHandler(this.MenuItemSuchen_Click);
			// Parse throws if the saved configuration IP is not a valid address; a first start has
			// none yet, so an empty string leaves KonfigIP null.
			if(""!=CFG.KonfigIP) KonfigIP = IPAddress.Parse(CFG.KonfigIP);
			Encode = new ASCIIEncoding();
			Module = new ArrayList();
			// One-shot search window; it is started by MenuItemSuchen_Click, which also starts the
			// thread. Elapsed runs on the window's thread, since it fills the list and the menu.
			SuchTimer = new System.Timers.Timer(500);
			SuchTimer.SynchronizingObject = this;
			SuchTimer.Elapsed+=new System.Timers.ElapsedEventHandler(SuchTimer_Elapsed);
			SuchTimer.Stop();
			// The insertion order sets the bit order: index 0 is bit 0, the least significant bit.
			ArrayList Bits = new ArrayList();
			Bits.Add(CheckBoxBit0);
			Bits.Add(CheckBoxBit1);
			Bits.Add(CheckBoxBit2);
			Bits.Add(CheckBoxBit3);
			Bits.Add(CheckBoxBit4);
			Bits.Add(CheckBoxBit5);
			Bits.Add(CheckBoxBit6);
			Bits.Add(CheckBoxBit7);
			KonfigByte = new CFGByte(Bits);
			KonfigByte.Value = 0;
			ToolTipMain.SetToolTip(CheckBoxBit0,
				"Dieses Flag gibt an, ob nach dem einschalten des XM-NET\r\n"+
				"eine Einschaltmeldung ausgegeben werden soll.\r\n\r\n"+
				"gesetzt -> Einschaltmeldung anzeigen\r\n"+
				"nicht gesetzt -> Einschaltmeldung nicht anzeigen");
			ToolTipMain.SetToolTip(CheckBoxBit1,
				"Mit diesem Flag wird festgelegt, welche Zeit nach dem\r\n"+
				"Empfang des letzten Zeichens von der seriellen Schnittstelle\r\n"+
				"gewartet werden soll, bevor die bereits empfangenen\r\n"+
				"Zeichen per UDP versendet werden.\r\n\r\n"+
				"gesetzt -> 50ms\r\n"+
				"nicht gesetzt -> 10ms");
			ToolTipMain.SetToolTip(CheckBoxBit2,
				"Dieses Flag legt fest, ob Datenpakete zurückgesendet\r\n"+
				"werden sollen. Bei zurückgesendeten Datagrammen ist das\r\n"+
				"erste Byte invertiert.");
			// The status bar shows only the first address that the host-name lookup returns.
			IPHostEntry localaddr = Dns.GetHostByName(Dns.GetHostName());
			IPAddress Lokal = new IPAddress(localaddr.AddressList[0].Address);
			StatusBarPanelIP.Text = "Lokale IP: "+Lokal.ToString();
			StatusBarPanelKonfigIP.Text = "Konfigurations-IP: "+CFG.KonfigIP;
			// The admin menu, with its MAC and serial number item, appears only when there is
			// exactly one command-line argument and it equals "-BE!".
			if((System.Environment.GetCommandLineArgs().Length==2)
				&&(System.Environment.GetCommandLineArgs()[1]=="-BE!"))
			{
				MenuItemAdmin.Visible = true;
			}
		}

		/// <summary>
		/// Bereinigung aller verwendeten Ressourcen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.HauptMenu = new System.Windows.Forms.MainMenu();
			this.MenuItemDatei = new System.Windows.Forms.MenuItem();
			this.MenuItemBeenden = new System.Windows.Forms.MenuItem();
			this.MenuItemGeraete = new System.Windows.Forms.MenuItem();
			this.MenuItemSuchen = new System.Windows.Forms.MenuItem();
			this.MenuItemEinstellungen = new System.Windows.Forms.MenuItem();
			this.MenuItemKonfigIP = new System.Windows.Forms.MenuItem();
			this.MenuItemAdmin = new System.Windows.Forms.MenuItem();
			this.MenuItemMacSernum = new System.Windows.Forms.MenuItem();
			this.MenuItemHilfe = new System.Windows.Forms.MenuItem();
			this.MenuItemInfo = new System.Windows.Forms.MenuItem();
			this.MenuItemHandbuch = new System.Windows.Forms.MenuItem();
			this.ToolTipMain = new System.Windows.Forms.ToolTip(this.components);
			this.ListViewModule = new System.Windows.Forms.ListView();
			this.Header0 = new System.Windows.Forms.ColumnHeader();
			this.Header6 = new System.Windows.Forms.ColumnHeader();
			this.Header1 = new System.Windows.Forms.ColumnHeader();
			this.Header2 = new System.Windows.Forms.ColumnHeader();
			this.Header3 = new System.Windows.Forms.ColumnHeader();
			this.Header4 = new System.Windows.Forms.ColumnHeader();
			this.Header5 = new System.Windows.Forms.ColumnHeader();
			this.NUD_UDP_Daten = new System.Windows.Forms.NumericUpDown();
			this.LabelU = new System.Windows.Forms.Label();
			this.TextBoxD = new System.Windows.Forms.TextBox();
			this.GroupBoxCFG = new System.Windows.Forms.GroupBox();
			this.CheckBoxBit7 = new System.Windows.Forms.CheckBox();
			this.CheckBoxBit6 = new System.Windows.Forms.CheckBox();
			this.CheckBoxBit5 = new System.Windows.Forms.CheckBox();
			this.CheckBoxBit4 = new System.Windows.Forms.CheckBox();
			this.CheckBoxBit3 = new System.Windows.Forms.CheckBox();
			this.CheckBoxBit2 = new System.Windows.Forms.CheckBox();
			this.CheckBoxBit1 = new System.Windows.Forms.CheckBox();
			this.CheckBoxBit0 = new System.Windows.Forms.CheckBox();
			this.LabelD = new System.Windows.Forms.Label();
			this.TextBoxI = new System.Windows.Forms.TextBox();
			this.LabelI = new System.Windows.Forms.Label();
			this.ButtonCFG = new System.Windows.Forms.Button();
			this.TextBoxName = new System.Windows.Forms.TextBox();
			this.LabelN = new System.Windows.Forms.Label();
			this.TextBoxM = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.TextBoxG = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.StatusBarMain = new System.Windows.Forms.StatusBar();
			this.StatusBarPanelKonfigIP = new System.Windows.Forms.StatusBarPanel();
			this.StatusBarPanelIP = new System.Windows.Forms.StatusBarPanel();
			this.StatusBarPanelLeer = new System.Windows.Forms.StatusBarPanel();
			((System.ComponentModel.ISupportInitialize)(this.NUD_UDP_Daten)).BeginInit();
			this.GroupBoxCFG.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.StatusBarPanelKonfigIP)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.StatusBarPanelIP)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.StatusBarPanelLeer)).BeginInit();
			this.SuspendLayout();
			// 
			// HauptMenu
			// 
			this.HauptMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.MenuItemDatei,
																					  this.MenuItemGeraete,
																					  this.MenuItemEinstellungen,
																					  this.MenuItemAdmin,
																					  this.MenuItemHilfe});
			// 
			// MenuItemDatei
			// 
			this.MenuItemDatei.Index = 0;
			this.MenuItemDatei.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.MenuItemBeenden});
			this.MenuItemDatei.Text = "&Datei";
			// 
			// MenuItemBeenden
			// 
			this.MenuItemBeenden.Index = 0;
			this.MenuItemBeenden.Text = "B&eenden";
			this.MenuItemBeenden.Click += new System.EventHandler(this.MenuItemBeenden_Click);
			// 
			// MenuItemGeraete
			// 
			this.MenuItemGeraete.Index = 1;
			this.MenuItemGeraete.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.MenuItemSuchen});
			this.MenuItemGeraete.Text = "&Geräte";
			// 
			// MenuItemSuchen
			// 
			this.MenuItemSuchen.Index = 0;
			this.MenuItemSuchen.Text = "&Suchen";
			this.MenuItemSuchen.Click += new System.EventHandler(this.MenuItemSuchen_Click);
			// 
			// MenuItemEinstellungen
			// 
			this.MenuItemEinstellungen.Index = 2;
			this.MenuItemEinstellungen.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								   this.MenuItemKonfigIP});
			this.MenuItemEinstellungen.Text = "&Einstellungen";
			// 
			// MenuItemKonfigIP
			// 
			this.MenuItemKonfigIP.Index = 0;
			this.MenuItemKonfigIP.Text = "&Konfigurations-IP";
			this.MenuItemKonfigIP.Click += new System.EventHandler(this.MenuItemKonfigIP_Click);
			// 
			// MenuItemAdmin
			// 
			this.MenuItemAdmin.Index = 3;
			this.MenuItemAdmin.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.MenuItemMacSernum});
			this.MenuItemAdmin.Text = "&Admin";
			this.MenuItemAdmin.Visible = false;
			// 
			// MenuItemMacSernum
			// 
			this.MenuItemMacSernum.Enabled = false;
			this.MenuItemMacSernum.Index = 0;
			this.MenuItemMacSernum.Text = "&Mac und Seriennummer setzen";
			this.MenuItemMacSernum.Click += new System.EventHandler(this.MenuItemMacSernum_Click);
			// 
			// MenuItemHilfe
			// 
			this.MenuItemHilfe.Index = 4;
			this.MenuItemHilfe.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.MenuItemInfo,
																						  this.MenuItemHandbuch});
			this.MenuItemHilfe.Text = "&Hilfe";
			// 
			// MenuItemInfo
			// 
			this.MenuItemInfo.Index = 0;
			this.MenuItemInfo.Text = "&Info";
			this.MenuItemInfo.Click += new System.EventHandler(this.MenuItemInfo_Click);
			// 
			// MenuItemHandbuch
			// 
			this.MenuItemHandbuch.Index = 1;
			this.MenuItemHandbuch.Text = "&Handbuch";
			this.MenuItemHandbuch.Click += new System.EventHandler(this.MenuItemHandbuch_Click);
			// 
			// ToolTipMain
			// 
			this.ToolTipMain.AutoPopDelay = 20000;
			this.ToolTipMain.InitialDelay = 500;
			this.ToolTipMain.ReshowDelay = 100;
			// 
			// ListViewModule
			// 
			this.ListViewModule.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							 this.Header0,
																							 this.Header6,
																							 this.Header1,
																							 this.Header2,
																							 this.Header3,
																							 this.Header4,
																							 this.Header5});
			this.ListViewModule.Dock = System.Windows.Forms.DockStyle.Top;
			this.ListViewModule.FullRowSelect = true;
			this.ListViewModule.GridLines = true;
			this.ListViewModule.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.ListViewModule.HideSelection = false;
			this.ListViewModule.Location = new System.Drawing.Point(0, 0);
			this.ListViewModule.MultiSelect = false;
			this.ListViewModule.Name = "ListViewModule";
			this.ListViewModule.Size = new System.Drawing.Size(646, 168);
			this.ListViewModule.TabIndex = 2;
			this.ListViewModule.View = System.Windows.Forms.View.Details;
			this.ListViewModule.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ListViewModule_MouseDown);
			this.ListViewModule.SelectedIndexChanged += new System.EventHandler(this.ListViewModule_SelectedIndexChanged);
			// 
			// Header0
			// 
			this.Header0.Text = "Seriennummer";
			this.Header0.Width = 90;
			// 
			// Header6
			// 
			this.Header6.Text = "Typ";
			this.Header6.Width = 80;
			// 
			// Header1
			// 
			this.Header1.Text = "Name";
			this.Header1.Width = 82;
			// 
			// Header2
			// 
			this.Header2.Text = "IP-Adresse";
			this.Header2.Width = 110;
			// 
			// Header3
			// 
			this.Header3.Text = "Datenziel - IP";
			this.Header3.Width = 110;
			// 
			// Header4
			// 
			this.Header4.Text = "UDP Datenport ";
			this.Header4.Width = 90;
			// 
			// Header5
			// 
			this.Header5.Text = "Version";
			// 
			// NUD_UDP_Daten
			// 
			this.NUD_UDP_Daten.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.NUD_UDP_Daten.Location = new System.Drawing.Point(111, 304);
			this.NUD_UDP_Daten.Maximum = new System.Decimal(new int[] {
																		  65536,
																		  0,
																		  0,
																		  0});
			this.NUD_UDP_Daten.Name = "NUD_UDP_Daten";
			this.NUD_UDP_Daten.Size = new System.Drawing.Size(104, 20);
			this.NUD_UDP_Daten.TabIndex = 25;
			this.NUD_UDP_Daten.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// LabelU
			// 
			this.LabelU.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.LabelU.AutoSize = true;
			this.LabelU.Location = new System.Drawing.Point(7, 304);
			this.LabelU.Name = "LabelU";
			this.LabelU.Size = new System.Drawing.Size(84, 16);
			this.LabelU.TabIndex = 24;
			this.LabelU.Text = "UDP Datenport:";
			this.LabelU.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// TextBoxD
			// 
			this.TextBoxD.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.TextBoxD.Location = new System.Drawing.Point(111, 208);
			this.TextBoxD.Name = "TextBoxD";
			this.TextBoxD.Size = new System.Drawing.Size(104, 20);
			this.TextBoxD.TabIndex = 23;
			this.TextBoxD.Text = "";
			this.TextBoxD.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// GroupBoxCFG
			// 
			this.GroupBoxCFG.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.GroupBoxCFG.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.CheckBoxBit7,
																					  this.CheckBoxBit6,
																					  this.CheckBoxBit5,
																					  this.CheckBoxBit4,
																					  this.CheckBoxBit3,
																					  this.CheckBoxBit2,
																					  this.CheckBoxBit1,
																					  this.CheckBoxBit0});
			this.GroupBoxCFG.Location = new System.Drawing.Point(231, 176);
			this.GroupBoxCFG.Name = "GroupBoxCFG";
			this.GroupBoxCFG.Size = new System.Drawing.Size(408, 120);
			this.GroupBoxCFG.TabIndex = 28;
			this.GroupBoxCFG.TabStop = false;
			this.GroupBoxCFG.Text = "Konfigurationsbyte";
			// 
			// CheckBoxBit7
			// 
			this.CheckBoxBit7.Enabled = false;
			this.CheckBoxBit7.Location = new System.Drawing.Point(208, 88);
			this.CheckBoxBit7.Name = "CheckBoxBit7";
			this.CheckBoxBit7.Size = new System.Drawing.Size(192, 24);
			this.CheckBoxBit7.TabIndex = 7;
			// 
			// CheckBoxBit6
			// 
			this.CheckBoxBit6.Enabled = false;
			this.CheckBoxBit6.Location = new System.Drawing.Point(208, 64);
			this.CheckBoxBit6.Name = "CheckBoxBit6";
			this.CheckBoxBit6.Size = new System.Drawing.Size(192, 24);
			this.CheckBoxBit6.TabIndex = 6;
			// 
			// CheckBoxBit5
			// 
			this.CheckBoxBit5.Enabled = false;
			this.CheckBoxBit5.Location = new System.Drawing.Point(208, 40);
			this.CheckBoxBit5.Name = "CheckBoxBit5";
			this.CheckBoxBit5.Size = new System.Drawing.Size(192, 24);
			this.CheckBoxBit5.TabIndex = 5;
			// 
			// CheckBoxBit4
			// 
			this.CheckBoxBit4.Enabled = false;
			this.CheckBoxBit4.Location = new System.Drawing.Point(208, 16);
			this.CheckBoxBit4.Name = "CheckBoxBit4";
			this.CheckBoxBit4.Size = new System.Drawing.Size(192, 24);
			this.CheckBoxBit4.TabIndex = 4;
			// 
			// CheckBoxBit3
			// 
			this.CheckBoxBit3.Enabled = false;
			this.CheckBoxBit3.Location = new System.Drawing.Point(8, 88);
			this.CheckBoxBit3.Name = "CheckBoxBit3";
			this.CheckBoxBit3.Size = new System.Drawing.Size(192, 24);
			this.CheckBoxBit3.TabIndex = 3;
			// 
			// CheckBoxBit2
			// 
			this.CheckBoxBit2.Location = new System.Drawing.Point(8, 64);
			this.CheckBoxBit2.Name = "CheckBoxBit2";
			this.CheckBoxBit2.Size = new System.Drawing.Size(192, 24);
			this.CheckBoxBit2.TabIndex = 2;
			this.CheckBoxBit2.Text = "UDP-Echo";
			// 
			// CheckBoxBit1
			// 
			this.CheckBoxBit1.Location = new System.Drawing.Point(8, 40);
			this.CheckBoxBit1.Name = "CheckBoxBit1";
			this.CheckBoxBit1.Size = new System.Drawing.Size(192, 24);
			this.CheckBoxBit1.TabIndex = 1;
			this.CheckBoxBit1.Text = "Timeout des seriellen Empfangs";
			// 
			// CheckBoxBit0
			// 
			this.CheckBoxBit0.Location = new System.Drawing.Point(8, 16);
			this.CheckBoxBit0.Name = "CheckBoxBit0";
			this.CheckBoxBit0.Size = new System.Drawing.Size(192, 24);
			this.CheckBoxBit0.TabIndex = 0;
			this.CheckBoxBit0.Text = "Einschaltmeldung";
			// 
			// LabelD
			// 
			this.LabelD.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.LabelD.AutoSize = true;
			this.LabelD.Location = new System.Drawing.Point(8, 208);
			this.LabelD.Name = "LabelD";
			this.LabelD.Size = new System.Drawing.Size(105, 16);
			this.LabelD.TabIndex = 22;
			this.LabelD.Text = "Datenempfänger IP:";
			this.LabelD.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// TextBoxI
			// 
			this.TextBoxI.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.TextBoxI.Location = new System.Drawing.Point(111, 176);
			this.TextBoxI.Name = "TextBoxI";
			this.TextBoxI.Size = new System.Drawing.Size(104, 20);
			this.TextBoxI.TabIndex = 21;
			this.TextBoxI.Text = "";
			this.TextBoxI.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// LabelI
			// 
			this.LabelI.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.LabelI.AutoSize = true;
			this.LabelI.Location = new System.Drawing.Point(7, 176);
			this.LabelI.Name = "LabelI";
			this.LabelI.Size = new System.Drawing.Size(64, 16);
			this.LabelI.TabIndex = 19;
			this.LabelI.Text = "XM-NET IP:";
			this.LabelI.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ButtonCFG
			// 
			this.ButtonCFG.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.ButtonCFG.Location = new System.Drawing.Point(471, 320);
			this.ButtonCFG.Name = "ButtonCFG";
			this.ButtonCFG.Size = new System.Drawing.Size(168, 23);
			this.ButtonCFG.TabIndex = 20;
			this.ButtonCFG.Text = "Einstellungen übernehmen";
			this.ButtonCFG.Click += new System.EventHandler(this.ButtonCFG_Click);
			// 
			// TextBoxName
			// 
			this.TextBoxName.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.TextBoxName.Location = new System.Drawing.Point(111, 336);
			this.TextBoxName.MaxLength = 10;
			this.TextBoxName.Name = "TextBoxName";
			this.TextBoxName.Size = new System.Drawing.Size(104, 20);
			this.TextBoxName.TabIndex = 27;
			this.TextBoxName.Text = "";
			this.TextBoxName.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// LabelN
			// 
			this.LabelN.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.LabelN.AutoSize = true;
			this.LabelN.Location = new System.Drawing.Point(7, 336);
			this.LabelN.Name = "LabelN";
			this.LabelN.Size = new System.Drawing.Size(38, 16);
			this.LabelN.TabIndex = 26;
			this.LabelN.Text = "Name:";
			this.LabelN.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// TextBoxM
			// 
			this.TextBoxM.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.TextBoxM.Location = new System.Drawing.Point(112, 272);
			this.TextBoxM.Name = "TextBoxM";
			this.TextBoxM.Size = new System.Drawing.Size(104, 20);
			this.TextBoxM.TabIndex = 32;
			this.TextBoxM.Text = "";
			this.TextBoxM.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label1
			// 
			this.label1.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 272);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 16);
			this.label1.TabIndex = 31;
			this.label1.Text = "Netzwerkmaske:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// TextBoxG
			// 
			this.TextBoxG.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.TextBoxG.Location = new System.Drawing.Point(112, 240);
			this.TextBoxG.Name = "TextBoxG";
			this.TextBoxG.Size = new System.Drawing.Size(104, 20);
			this.TextBoxG.TabIndex = 30;
			this.TextBoxG.Text = "";
			this.TextBoxG.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label2
			// 
			this.label2.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(8, 240);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(52, 16);
			this.label2.TabIndex = 29;
			this.label2.Text = "Gateway:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// StatusBarMain
			// 
			this.StatusBarMain.Location = new System.Drawing.Point(0, 369);
			this.StatusBarMain.Name = "StatusBarMain";
			this.StatusBarMain.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																							 this.StatusBarPanelIP,
																							 this.StatusBarPanelKonfigIP,
																							 this.StatusBarPanelLeer});
			this.StatusBarMain.ShowPanels = true;
			this.StatusBarMain.Size = new System.Drawing.Size(646, 22);
			this.StatusBarMain.SizingGrip = false;
			this.StatusBarMain.TabIndex = 33;
			// 
			// StatusBarPanelKonfigIP
			// 
			this.StatusBarPanelKonfigIP.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.StatusBarPanelKonfigIP.Text = "Konfigurations-IP:";
			this.StatusBarPanelKonfigIP.Width = 104;
			// 
			// StatusBarPanelIP
			// 
			this.StatusBarPanelIP.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.StatusBarPanelIP.Text = "Lokale IP:";
			this.StatusBarPanelIP.Width = 64;
			// 
			// StatusBarPanelLeer
			// 
			this.StatusBarPanelLeer.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.StatusBarPanelLeer.Width = 478;
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(646, 391);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.StatusBarMain,
																		  this.TextBoxM,
																		  this.label1,
																		  this.TextBoxG,
																		  this.label2,
																		  this.NUD_UDP_Daten,
																		  this.LabelU,
																		  this.TextBoxD,
																		  this.GroupBoxCFG,
																		  this.LabelD,
																		  this.TextBoxI,
																		  this.LabelI,
																		  this.ButtonCFG,
																		  this.TextBoxName,
																		  this.LabelN,
																		  this.ListViewModule});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.HauptMenu;
			this.Name = "MainForm";
			this.Text = "XM-NET-Konfigurator";
			this.Closed += new System.EventHandler(this.MainForm_Closed);
			((System.ComponentModel.ISupportInitialize)(this.NUD_UDP_Daten)).EndInit();
			this.GroupBoxCFG.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.StatusBarPanelKonfigIP)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.StatusBarPanelIP)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.StatusBarPanelLeer)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Der Haupteinstiegspunkt für die Anwendung.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Runs the window's message loop on this STA thread until the form closes.
			Application.Run(new MainForm());
		}

		private void MenuItemInfo_Click(object sender, System.EventArgs e)
		{
			InfoDlg Dlg = new InfoDlg();
			Dlg.ShowDialog();
		}

		private void MenuItemBeenden_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void MenuItemSuchen_Click(object sender, System.EventArgs e)
		{
			// Turned on again only by the timer, so only one search runs at a time; the same holds
			// for the list's context menu item.
			MenuItemSuchen.Enabled=false;
			ListViewKontext.Enabled=false;
			clearAnzeige();
			// The old rows go with Module, so that none can be selected while Module is empty.
			ListViewModule.Items.Clear();
			Module.Clear();
			SuchThread = new Thread(new ThreadStart(suchen));
			// Once the window is gone the timer can no longer end the thread on the window's thread,
			// so it must not keep the program running.
			SuchThread.IsBackground = true;
			SuchThread.Start();
			// AutoReset keeps its default, so the Stop in SuchTimer_Elapsed is what makes the
			// timer fire only once.
			SuchTimer.Start();
		}

		/// <summary>
		/// Runs on its own thread and, once the query is out, never returns; SuchTimer ends it with
		/// Abort after 500 ms.
		/// Module is only filled here and read by the timer after the abort.
		/// </summary>
		private void suchen()
		{
			string AntwortText="";
			string Serial="";
			int ModulIndex=-1;
			int Index=0;
			long IPAdd=0;
			IPAddress address=null;
			XM_Net Modul;

			// Erstmal ein Broadcast an alle XM-NET´s raus
			Sucher = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			// Port 0 lets the system choose a free port; the next line copies the chosen port back
			// into Client.
			IPEndPoint Client = new IPEndPoint(IPAddress.Any,0);
			Sucher.Bind(Client);
			Client.Port = ((IPEndPoint)Sucher.LocalEndPoint).Port;
			EndPoint sendpoint=new IPEndPoint(IPAddress.Broadcast, 10000);
			Sucher.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
			try
			{
				// Connect on a datagram socket only sets the default target, here the broadcast
				// address.
				Sucher.Connect(sendpoint);
				Sucher.Send(Encode.GetBytes("CFG?"));
			}
			catch(SocketException)
			{
				// Without a network (no route to the broadcast address) the query cannot go out:
				// the search ends with an empty list instead of the exception ending the program.
				Sucher.Close();
				return;
			}
			// The sending socket is closed before a second socket binds to the same port, where
			// the replies to the query arrive.
			Sucher.Shutdown(SocketShutdown.Both);
			Sucher.Close();

			// Dann einlesen was passiert
			Sucher = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			Sucher.Bind(Client);
			((IPEndPoint)sendpoint).Address = IPAddress.Any;

			// Wir starten eine Endlosschleife, aus der das Thread dann per Abort()
			// entfernt werden muß.
			while(true)
			{
				// A new zeroed buffer for each datagram, so bytes past the datagram's end read as
				// zero; GetString decodes all 4096 bytes.
				byte[] Antwort = new byte[4096];
				if(Sucher.ReceiveFrom(Antwort,ref sendpoint)>0)
				{
					AntwortText=Encode.GetString(Antwort);
					if(-1!=AntwortText.IndexOf("CFG>"))
					{
						// A reply carries its kind letter at offset 4, the six-character serial at
						// offsets 6 to 11 and its value from offset 13 on.
						Serial=AntwortText.Substring(6,6);
						ModulIndex=-1;
						if(0<Module.Count)
						{
							// Looks up the serial among the devices found so far; each serial is
							// added only once, so there is at most one match.
							for(Index=0;Index<Module.Count;Index++)
							{
								if(Serial==((XM_Net)Module[Index]).Seriennummer)
								{
									ModulIndex=Index;
								}
							}
						}
						// The first reply from a serial creates its entry; each later datagram
						// fills in one field of that entry.
						if(-1==ModulIndex)
						{
							Modul = new XM_Net();
							Modul.Seriennummer = Serial;
							Module.Add(Modul);
							ModulIndex = Module.Count-1;
						}
						switch(AntwortText[4])
						{
							case 'D':
								IPAdd=((long)Antwort[16]<<24)+((long)Antwort[15]<<16)+((long)Antwort[14]<<8)+((long)Antwort[13]);
								address = new IPAddress(IPAdd);
								((XM_Net)Module[ModulIndex]).DatenIP=address.ToString();
								break;
							case 'F':
								((XM_Net)Module[ModulIndex]).KonfigByte=Antwort[13];
								break;
							case 'G':
								IPAdd=((long)Antwort[16]<<24)+((long)Antwort[15]<<16)+((long)Antwort[14]<<8)+((long)Antwort[13]);
								address = new IPAddress(IPAdd);
								((XM_Net)Module[ModulIndex]).Gateway=address.ToString();
								break;
							case 'I':
								IPAdd=((long)Antwort[16]<<24)+((long)Antwort[15]<<16)+((long)Antwort[14]<<8)+((long)Antwort[13]);
								address = new IPAddress(IPAdd);
								((XM_Net)Module[ModulIndex]).IP=address.ToString();
								break;
							case 'M':
								IPAdd=((long)Antwort[16]<<24)+((long)Antwort[15]<<16)+((long)Antwort[14]<<8)+((long)Antwort[13]);
								address = new IPAddress(IPAdd);
								((XM_Net)Module[ModulIndex]).Netmask=address.ToString();
								break;
							case 'N':
								// The text ends at the first comma from offset 13 on; without one
								// the field is left as it was.
								Index = AntwortText.IndexOf(',',13);
								if(13<=Index)
								{
									((XM_Net)Module[ModulIndex]).Name=AntwortText.Substring(13,Index-13);
								}
								break;
							case 'T':
								Index = AntwortText.IndexOf(',',13);
								if(13<=Index)
								{
									((XM_Net)Module[ModulIndex]).Typ=AntwortText.Substring(13,Index-13);
								}
								break;
							case 'U':
								((XM_Net)Module[ModulIndex]).UDPDatenPort=((uint)Antwort[13]<<8)+(uint)Antwort[14];
								break;
							case 'V':
								Index = AntwortText.IndexOf(',',13);
								if(13<=Index)
								{
									((XM_Net)Module[ModulIndex]).Version=AntwortText.Substring(13,Index-13);
								}
								break;
						}
					}
				}
			}
		}

		private void SuchTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			try
			{
				// After the abort the thread adds no more entries to Module, which the loop below
				// reads.
				SuchThread.Abort();
				Sucher.Shutdown(SocketShutdown.Both);
				Sucher.Close();
			}
			catch
			{
				// Nur ein Fehler, der den Programmablauf nicht weiter stört
			}
			// Stopping here is what makes the timer fire once per search.
			SuchTimer.Stop();
			// Rows are rebuilt in Module order, and the selection handler and ButtonCFG_Click
			// index Module by row on that basis.
			ListViewModule.Items.Clear();
			int Index;
			XM_Net Info;
			ListViewItem Eintrag;
			for(Index=0;Index<Module.Count;Index++)
			{
				Info=(XM_Net)Module[Index];
				Eintrag = new ListViewItem(Info.Seriennummer);
				// The subitems follow the column order: Typ, Name, IP address, data target IP, UDP
				// port, version.
				Eintrag.SubItems.Add(Info.Typ);
				Eintrag.SubItems.Add(Info.Name);
				Eintrag.SubItems.Add(Info.IP);
				Eintrag.SubItems.Add(Info.DatenIP);
				Eintrag.SubItems.Add(Info.UDPDatenPort.ToString());
				Eintrag.SubItems.Add(Info.Version);
				ListViewModule.Items.Add(Eintrag);
			}
			// Master IP ermitteln...
			IPHostEntry localaddr = Dns.GetHostByName(Dns.GetHostName());
			IPAddress Lokal = new IPAddress(localaddr.AddressList[0].Address);
			StatusBarPanelIP.Text = "Lokale IP: "+Lokal.ToString();
			// Both ways to search become usable again only here, at the end of the window.
			MenuItemSuchen.Enabled=true;
			ListViewKontext.Enabled=true;
		}

		private void ListViewModule_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// MultiSelect is off, so the count is 1 or 0; clearing the list fires this event with
			// 0 and leads to the else branch.
			if(1==ListViewModule.SelectedIndices.Count)
			{
				AktModul=(XM_Net)Module[ListViewModule.SelectedIndices[0]];
				TextBoxI.Text=AktModul.IP;
				TextBoxD.Text=AktModul.DatenIP;
				TextBoxG.Text=AktModul.Gateway;
				TextBoxM.Text=AktModul.Netmask;
				// UDPDatenPort is built from two bytes, so it never exceeds 65535 and stays inside
				// the control's range.
				NUD_UDP_Daten.Value=AktModul.UDPDatenPort;
				TextBoxName.Text=AktModul.Name;
				KonfigByte.Value=AktModul.KonfigByte;
				TextBoxI.Enabled=true;
				TextBoxD.Enabled=true;
				TextBoxG.Enabled=true;
				TextBoxM.Enabled=true;
				MenuItemMacSernum.Enabled=true;
			}
			else
			{
				AktModul=null;
				clearAnzeige();
				TextBoxI.Enabled=false;
				TextBoxD.Enabled=false;
				TextBoxG.Enabled=false;
				TextBoxM.Enabled=false;
				MenuItemMacSernum.Enabled=false;
			}
		}

		private void MainForm_Closed(object sender, System.EventArgs e)
		{
			// The settings are saved first, so they are kept even when closing the socket fails.
			CFG.Save();
			try
			{
				// Sucher is null if no search ran, and already closed after a search; the catch
				// below absorbs both cases.
				Sucher.Shutdown(SocketShutdown.Both);
				Sucher.Close();
			}
			catch
			{
				// Nur ein Fehler, der den Programmablauf nicht weiter stört
			}
		}

		private void clearAnzeige()
		{
			// Only values are reset; whether the fields are enabled is left to the callers.
			TextBoxD.Clear();
			TextBoxG.Clear();
			TextBoxI.Clear();
			TextBoxM.Clear();
			NUD_UDP_Daten.Value=0;
			TextBoxName.Clear();
			KonfigByte.Value=0;
		}

		private void ButtonCFG_Click(object senderObj, System.EventArgs e)
		{
			if(1!=ListViewModule.SelectedIndices.Count)
			{
				return;
			}
			// Disabled during the eight sends, about 400 ms of sleeping on the window's thread, so
			// the series cannot start twice.
			ButtonCFG.Enabled=false;
			XM_Net ModInfo=(XM_Net)Module[ListViewModule.SelectedIndices[0]];
			byte[] sendbyte=null;
			int index=0;

			if(""==CFG.KonfigIP)
			{
				MessageBox.Show("Bitte geben Sie erst eine Konfigurations-IP ein.",
					"Fehlende Konfigurations-IP",MessageBoxButtons.OK,MessageBoxIcon.Error);
				ButtonCFG.Enabled=true;
				return;
			}
			uint IP = (uint)IPAddress.Parse(CFG.KonfigIP).Address;

			// Eingaben testen
			try
			{
				// These calls only validate; the message of any FormatException appears in the
				// error box below.
				IPAddress.Parse(TextBoxI.Text);
				IPAddress.Parse(TextBoxD.Text);
				IPAddress.Parse(TextBoxG.Text);
				IPAddress.Parse(TextBoxM.Text);
				if(10<TextBoxName.Text.Length)
				{
					throw new Exception("Der Name für das Gerät darf maximal 10 Zeichen\r\n"
						+"(aktuell "+TextBoxName.Text.Length.ToString()+") enthalten.");
				}
				int Port = (int)NUD_UDP_Daten.Value;
				if((1>Port)||(65535<Port))
				{
					throw new Exception("Die Portnummer muß im Bereich von 1 bis 65535 liegen.");
				}
			}
			catch(Exception exc)
			{
				MessageBox.Show(exc.Message,"Eingabefehler",MessageBoxButtons.OK,MessageBoxIcon.Error);
				ButtonCFG.Enabled=true;
				return;
			}

			// Wenn wir hier sind, sind die Eingaben OK und wir senden die neuen Daten
			UdpClient sender = new UdpClient(); //Create UdpClient
			try
			{
				// Zuerst die IP
				sendbyte = Encode.GetBytes("CFG!I@"+ModInfo.Seriennummer+',');
				byte[] IPbyte=new byte[sendbyte.Length+4];
				index=0;
				while(index<sendbyte.Length)
				{
					IPbyte[index]=sendbyte[index];
					index++;
				}
				IPbyte[index++]=(byte)(IP&0x000000ff);
				IPbyte[index++]=(byte)((IP&0x0000ff00)>>8);
				IPbyte[index++]=(byte)((IP&0x00ff0000)>>16);
				IPbyte[index]=(byte)((IP&0xff000000)>>24);
				// Broadcast, because only the serial in the text picks out the device.
				sender.Send(IPbyte, IPbyte.Length,new IPEndPoint(IPAddress.Broadcast, 10000) );
				Thread.Sleep(50);

				// Dann das Datenziel
				IP = (uint)IPAddress.Parse(TextBoxD.Text).Address;
				sendbyte = Encode.GetBytes("CFG!D");
				IPbyte=new byte[sendbyte.Length+4];
				index=0;
				while(index<sendbyte.Length)
				{
					IPbyte[index]=sendbyte[index];
					index++;
				}
				IPbyte[index++]=(byte)(IP&0x000000ff);
				IPbyte[index++]=(byte)((IP&0x0000ff00)>>8);
				IPbyte[index++]=(byte)((IP&0x00ff0000)>>16);
				IPbyte[index]=(byte)((IP&0xff000000)>>24);
				// This datagram and the ones that follow carry no serial; they go straight to the
				// configuration IP.
				sender.Send(IPbyte, IPbyte.Length,new IPEndPoint(IPAddress.Parse(CFG.KonfigIP), 10000) );
				Thread.Sleep(50);

				// und das Gateway
				IP = (uint)IPAddress.Parse(TextBoxG.Text).Address;
				sendbyte = Encode.GetBytes("CFG!G");
				IPbyte=new byte[sendbyte.Length+4];
				index=0;
				while(index<sendbyte.Length)
				{
					IPbyte[index]=sendbyte[index];
					index++;
				}
				IPbyte[index++]=(byte)(IP&0x000000ff);
				IPbyte[index++]=(byte)((IP&0x0000ff00)>>8);
				IPbyte[index++]=(byte)((IP&0x00ff0000)>>16);
				IPbyte[index]=(byte)((IP&0xff000000)>>24);
				sender.Send(IPbyte, IPbyte.Length,new IPEndPoint(IPAddress.Parse(CFG.KonfigIP), 10000) );
				Thread.Sleep(50);

				// und dann die Netzmaske
				IP = (uint)IPAddress.Parse(TextBoxM.Text).Address;
				sendbyte = Encode.GetBytes("CFG!M");
				IPbyte=new byte[sendbyte.Length+4];
				index=0;
				while(index<sendbyte.Length)
				{
					IPbyte[index]=sendbyte[index];
					index++;
				}
				IPbyte[index++]=(byte)(IP&0x000000ff);
				IPbyte[index++]=(byte)((IP&0x0000ff00)>>8);
				IPbyte[index++]=(byte)((IP&0x00ff0000)>>16);
				IPbyte[index]=(byte)((IP&0xff000000)>>24);
				sender.Send(IPbyte, IPbyte.Length,new IPEndPoint(IPAddress.Parse(CFG.KonfigIP), 10000) );
				Thread.Sleep(50);

				uint UDPPort = (uint)NUD_UDP_Daten.Value;

				// UDP Port
				sendbyte = Encode.GetBytes("CFG!U");
				IPbyte=new byte[sendbyte.Length+2];
				index=0;
				while(index<sendbyte.Length)
				{
					IPbyte[index]=sendbyte[index];
					index++;
				}
				// High byte first, the same order the search decodes for 'U'.
				IPbyte[index++]=(byte)((UDPPort&0x0000ff00)>>8);
				IPbyte[index]=(byte)(UDPPort&0x000000ff);
				sender.Send(IPbyte,IPbyte.Length,new IPEndPoint(IPAddress.Parse(CFG.KonfigIP), 10000));
				Thread.Sleep(50);

				// Name
				sendbyte = Encode.GetBytes("CFG!N"+TextBoxName.Text);
				IPbyte=new byte[sendbyte.Length+1];
				index=0;
				while(index<sendbyte.Length)
				{
					IPbyte[index]=sendbyte[index];
					index++;
				}
				IPbyte[index]=0;
				sender.Send(IPbyte,IPbyte.Length,new IPEndPoint(IPAddress.Parse(CFG.KonfigIP), 10000));
				Thread.Sleep(50);

				// zum Schluß das Konfigurationsbyte
				sendbyte = Encode.GetBytes("CFG!F");
				IPbyte=new byte[sendbyte.Length+1];
				index=0;
				while(index<sendbyte.Length)
				{
					IPbyte[index]=sendbyte[index];
					index++;
				}
				// The byte built from the current checkbox states.
				IPbyte[index]=KonfigByte.Value;
				sender.Send(IPbyte,IPbyte.Length,new IPEndPoint(IPAddress.Parse(CFG.KonfigIP), 10000));
				Thread.Sleep(50);

				// Damit der Empfänger alle Daten vollständig hat noch einmal die IP
				IP = (uint)IPAddress.Parse(TextBoxI.Text).Address;
				sendbyte = Encode.GetBytes("CFG!I@"+ModInfo.Seriennummer+',');
				IPbyte=new byte[sendbyte.Length+4];
				index=0;
				while(index<sendbyte.Length)
				{
					IPbyte[index]=sendbyte[index];
					index++;
				}
				IPbyte[index++]=(byte)(IP&0x000000ff);
				IPbyte[index++]=(byte)((IP&0x0000ff00)>>8);
				IPbyte[index++]=(byte)((IP&0x00ff0000)>>16);
				IPbyte[index]=(byte)((IP&0xff000000)>>24);
				sender.Send(IPbyte, IPbyte.Length,new IPEndPoint(IPAddress.Broadcast, 10000) );
				Thread.Sleep(50);
			}
			finally
			{
				// Zum Schluß schließen wir noch das Sende-Socket
				// This runs after a failed send too, whose error then shows, so that the button works
				// again.
				sender.Close();
				ButtonCFG.Enabled=true;
			}

			// Eintrag aus dem ARP löschen
			ProcessStartInfo startinfo = new ProcessStartInfo("arp","-d "+IPAddress.Parse(CFG.KonfigIP).ToString());
			startinfo.CreateNoWindow=true;
			startinfo.WindowStyle=ProcessWindowStyle.Hidden;
			Process arpdel = new Process();
			arpdel.StartInfo=startinfo;
			arpdel.Start();
			arpdel.Dispose();

			// So - und nun wird wieder gesucht
			TextBoxI.Enabled=false;
			TextBoxD.Enabled=false;
			TextBoxG.Enabled=false;
			TextBoxM.Enabled=false;
			MenuItemMacSernum.Enabled=false;
			// Reached only when all sends succeeded, because an exception from the sends leaves
			// the method after the finally block.
			MenuItemSuchen_Click(this,e);
		}

		private void MenuItemKonfigIP_Click(object sender, System.EventArgs e)
		{
			KonfigIPDlg Dlg = new KonfigIPDlg();
			// The dialog edits the string only; the status bar updates at once, and CFG.Save
			// writes the value when the form closes.
			Dlg.KonfigIP = CFG.KonfigIP;
			if(DialogResult.OK==Dlg.ShowDialog())
			{
				CFG.KonfigIP=Dlg.KonfigIP;
				StatusBarPanelKonfigIP.Text="Konfigurations-IP: "+CFG.KonfigIP;
			}
		}

		private void MenuItemMacSernum_Click(object sender, System.EventArgs e)
		{
			// The menu item is enabled only while a row is selected, and this check also covers a
			// call with no device chosen.
			if(null==AktModul)
			{
				return;
			}
			MacSerDlg Dlg = new MacSerDlg(AktModul.Seriennummer);
			if(DialogResult.OK==Dlg.ShowDialog())
			{
				TextBoxI.Enabled=false;
				TextBoxD.Enabled=false;
				TextBoxG.Enabled=false;
				TextBoxM.Enabled=false;
				MenuItemMacSernum.Enabled=false;
				// After the dialog succeeds, the list is searched again so that it shows the
				// changed device.
				MenuItemSuchen_Click(this,e);
			}
		}

		private void ListViewModule_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button==MouseButtons.Right)
			{
				// A new menu is built on each right-click around the shared item, so during a
				// search that item appears disabled.
				ContextMenu KontextMenu = new ContextMenu(new MenuItem[]{ListViewKontext});
				KontextMenu.Show(this,new Point(e.X,e.Y));
			}
		}

		private void MenuItemHandbuch_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Opened through the shell file association, relative to the current working
				// directory; any failure is shown as a message.
				Process.Start("Handbuch_V1.1.pdf");
			}
			catch(Exception exc)
			{
				MessageBox.Show(exc.Message,"Fehler beim Anzeigen des Handbuchs",
					MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}
	}
}
