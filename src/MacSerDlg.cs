/*
 * Broadcasts six byte values and a new serial number by UDP to port 10000. The constructor stores
 * the serial passed in, which is embedded in both packets, and pre-fills the text box with it. On
 * OK the serial typed in the box must be exactly six characters; then two ASCII datagrams go out
 * 100 ms apart, first the byte packet, then the serial packet. The dialog closes with OK after
 * both sends, or with Cancel from Abbruch.
 */
using System;
using System.Text;
using System.Threading;
using System.Net;
using System.Net.Sockets;

namespace XM_Net_Konfigurator
{
	/// <summary>
	/// Zusammenfassung für MacSerDlg.
	/// </summary>
	public class MacSerDlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Each spin box shows one byte in hex and is limited to 0..255 by its Maximum and default
		/// Minimum, so the byte casts in ButtonOK_Click cannot overflow.
		/// </summary>
		private System.Windows.Forms.NumericUpDown Byte0;
		private System.Windows.Forms.NumericUpDown Byte1;
		private System.Windows.Forms.NumericUpDown Byte2;
		private System.Windows.Forms.NumericUpDown Byte3;
		private System.Windows.Forms.NumericUpDown Byte4;
		private System.Windows.Forms.NumericUpDown Byte5;
		private System.Windows.Forms.GroupBox GroupBoxMAC;
		private System.Windows.Forms.GroupBox GroupBoxSeriennummer;
		private System.Windows.Forms.Button ButtonCancel;
		private System.Windows.Forms.Button ButtonOK;
		private System.Windows.Forms.TextBox TextBoxSeriennummer;

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// ASCII encoder for the packet text; characters outside ASCII are encoded as '?'.
		/// </summary>
		private System.Text.ASCIIEncoding		Encode;
		/// <summary>
		/// Serial passed to the constructor; never updated from the text box, so both packets carry
		/// this value even after the box is edited.
		/// </summary>
		private string Seriennummer;

		public MacSerDlg(string	SerNr)
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
			Encode                        = new System.Text.ASCIIEncoding();
			Seriennummer                  = SerNr;
			TextBoxSeriennummer.Text      = SerNr;			
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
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
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.Byte0 = new System.Windows.Forms.NumericUpDown();
			this.Byte1 = new System.Windows.Forms.NumericUpDown();
			this.Byte2 = new System.Windows.Forms.NumericUpDown();
			this.Byte3 = new System.Windows.Forms.NumericUpDown();
			this.Byte4 = new System.Windows.Forms.NumericUpDown();
			this.Byte5 = new System.Windows.Forms.NumericUpDown();
			this.GroupBoxMAC = new System.Windows.Forms.GroupBox();
			this.GroupBoxSeriennummer = new System.Windows.Forms.GroupBox();
			this.ButtonCancel = new System.Windows.Forms.Button();
			this.ButtonOK = new System.Windows.Forms.Button();
			this.TextBoxSeriennummer = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.Byte0)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Byte1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Byte2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Byte3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Byte4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Byte5)).BeginInit();
			this.GroupBoxMAC.SuspendLayout();
			this.GroupBoxSeriennummer.SuspendLayout();
			this.SuspendLayout();
			// 
			// Byte0
			// 
			this.Byte0.DecimalPlaces = 2;
			this.Byte0.Hexadecimal = true;
			this.Byte0.Location = new System.Drawing.Point(8, 16);
			this.Byte0.Maximum = new System.Decimal(new int[] {
																  255,
																  0,
																  0,
																  0});
			this.Byte0.Name = "Byte0";
			this.Byte0.Size = new System.Drawing.Size(40, 20);
			this.Byte0.TabIndex = 0;
			this.Byte0.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// Byte1
			// 
			this.Byte1.DecimalPlaces = 2;
			this.Byte1.Hexadecimal = true;
			this.Byte1.Location = new System.Drawing.Point(56, 16);
			this.Byte1.Maximum = new System.Decimal(new int[] {
																  255,
																  0,
																  0,
																  0});
			this.Byte1.Name = "Byte1";
			this.Byte1.Size = new System.Drawing.Size(40, 20);
			this.Byte1.TabIndex = 1;
			this.Byte1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Byte1.Value = new System.Decimal(new int[] {
																80,
																0,
																0,
																0});
			// 
			// Byte2
			// 
			this.Byte2.DecimalPlaces = 2;
			this.Byte2.Hexadecimal = true;
			this.Byte2.Location = new System.Drawing.Point(104, 16);
			this.Byte2.Maximum = new System.Decimal(new int[] {
																  255,
																  0,
																  0,
																  0});
			this.Byte2.Name = "Byte2";
			this.Byte2.Size = new System.Drawing.Size(40, 20);
			this.Byte2.TabIndex = 2;
			this.Byte2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Byte2.Value = new System.Decimal(new int[] {
																194,
																0,
																0,
																0});
			// 
			// Byte3
			// 
			this.Byte3.DecimalPlaces = 2;
			this.Byte3.Hexadecimal = true;
			this.Byte3.Location = new System.Drawing.Point(152, 16);
			this.Byte3.Maximum = new System.Decimal(new int[] {
																  255,
																  0,
																  0,
																  0});
			this.Byte3.Name = "Byte3";
			this.Byte3.Size = new System.Drawing.Size(40, 20);
			this.Byte3.TabIndex = 3;
			this.Byte3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Byte3.Value = new System.Decimal(new int[] {
																26,
																0,
																0,
																0});
			// 
			// Byte4
			// 
			this.Byte4.DecimalPlaces = 2;
			this.Byte4.Hexadecimal = true;
			this.Byte4.Location = new System.Drawing.Point(200, 16);
			this.Byte4.Maximum = new System.Decimal(new int[] {
																  255,
																  0,
																  0,
																  0});
			this.Byte4.Name = "Byte4";
			this.Byte4.Size = new System.Drawing.Size(40, 20);
			this.Byte4.TabIndex = 4;
			this.Byte4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Byte4.Value = new System.Decimal(new int[] {
																192,
																0,
																0,
																0});
			// 
			// Byte5
			// 
			this.Byte5.DecimalPlaces = 2;
			this.Byte5.Hexadecimal = true;
			this.Byte5.Location = new System.Drawing.Point(248, 16);
			this.Byte5.Maximum = new System.Decimal(new int[] {
																  255,
																  0,
																  0,
																  0});
			this.Byte5.Name = "Byte5";
			this.Byte5.Size = new System.Drawing.Size(40, 20);
			this.Byte5.TabIndex = 5;
			this.Byte5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// GroupBoxMAC
			// 
			this.GroupBoxMAC.Controls.Add(this.Byte4);
			this.GroupBoxMAC.Controls.Add(this.Byte0);
			this.GroupBoxMAC.Controls.Add(this.Byte2);
			this.GroupBoxMAC.Controls.Add(this.Byte5);
			this.GroupBoxMAC.Controls.Add(this.Byte3);
			this.GroupBoxMAC.Controls.Add(this.Byte1);
			this.GroupBoxMAC.Location = new System.Drawing.Point(8, 8);
			this.GroupBoxMAC.Name = "GroupBoxMAC";
			this.GroupBoxMAC.Size = new System.Drawing.Size(296, 48);
			this.GroupBoxMAC.TabIndex = 6;
			this.GroupBoxMAC.TabStop = false;
			this.GroupBoxMAC.Text = "MAC";
			// 
			// GroupBoxSeriennummer
			// 
			this.GroupBoxSeriennummer.Controls.Add(this.TextBoxSeriennummer);
			this.GroupBoxSeriennummer.Location = new System.Drawing.Point(8, 64);
			this.GroupBoxSeriennummer.Name = "GroupBoxSeriennummer";
			this.GroupBoxSeriennummer.Size = new System.Drawing.Size(296, 48);
			this.GroupBoxSeriennummer.TabIndex = 7;
			this.GroupBoxSeriennummer.TabStop = false;
			this.GroupBoxSeriennummer.Text = "Seriennummer";
			// 
			// ButtonCancel
			// 
			this.ButtonCancel.Location = new System.Drawing.Point(24, 128);
			this.ButtonCancel.Name = "ButtonCancel";
			this.ButtonCancel.Size = new System.Drawing.Size(104, 23);
			this.ButtonCancel.TabIndex = 8;
			this.ButtonCancel.Text = "Abbruch";
			this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
			// 
			// ButtonOK
			// 
			this.ButtonOK.Location = new System.Drawing.Point(184, 128);
			this.ButtonOK.Name = "ButtonOK";
			this.ButtonOK.Size = new System.Drawing.Size(104, 23);
			this.ButtonOK.TabIndex = 9;
			this.ButtonOK.Text = "Übernehmen";
			this.ButtonOK.Click += new System.EventHandler(this.ButtonOK_Click);
			// 
			// TextBoxSeriennummer
			// 
			this.TextBoxSeriennummer.Location = new System.Drawing.Point(8, 16);
			this.TextBoxSeriennummer.Name = "TextBoxSeriennummer";
			this.TextBoxSeriennummer.Size = new System.Drawing.Size(280, 20);
			this.TextBoxSeriennummer.TabIndex = 0;
			this.TextBoxSeriennummer.Text = "";
			this.TextBoxSeriennummer.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// MacSerDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(312, 158);
			this.ControlBox = false;
			this.Controls.Add(this.ButtonOK);
			this.Controls.Add(this.ButtonCancel);
			this.Controls.Add(this.GroupBoxSeriennummer);
			this.Controls.Add(this.GroupBoxMAC);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "MacSerDlg";
			this.Text = "MAC und Seriennummer setzen";
			this.TopMost = true;
			((System.ComponentModel.ISupportInitialize)(this.Byte0)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Byte1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Byte2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Byte3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Byte4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Byte5)).EndInit();
			this.GroupBoxMAC.ResumeLayout(false);
			this.GroupBoxSeriennummer.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void ButtonCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult	=	System.Windows.Forms.DialogResult.Cancel;
		}

		private void ButtonOK_Click(object sender, System.EventArgs e)
		{
			UdpClient			UdpSnd		=	new UdpClient();
			byte[]				Buf			=	new byte[50];
			int					BufIdx		=	0;
			IPEndPoint			Remote		=	new IPEndPoint(IPAddress.Broadcast, 10000);


			// Buttons are disabled for the send and re-enabled on every exit path below.
			ButtonOK.Enabled =	ButtonCancel.Enabled = false;

			// Checks the serial typed in the box, not the stored one; e.g. "12345" (5 characters)
			// is refused and nothing is sent.
			if(TextBoxSeriennummer.Text.Length != 6)
			{
				System.Windows.Forms.MessageBox.Show("Die Seriennummer muß eine Länge von sechs Zeichen haben.", "Ungültige Seriennummer", System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
				ButtonOK.Enabled = ButtonCancel.Enabled =	true;
				return;
			}
			
			byte[]	Char;

			// With a six-character stored serial this is 5 + 6 + 1 = 12 bytes, so the packet below
			// is 12 + 6 = 18 bytes.
			Char = Encode.GetBytes("BE!M@" + Seriennummer + ",");

			// Copies the text bytes into Buf; when the loop ends BufIdx equals Char.Length, the
			// offset where the raw bytes go.
			for(BufIdx = 0; BufIdx < Char.Length; Buf[BufIdx] = Char[BufIdx++])
				;

			// The six spin box values follow as raw bytes, Byte0 first.
			Buf[BufIdx++] = (byte)Byte0.Value;
			Buf[BufIdx++] = (byte)Byte1.Value;
			Buf[BufIdx++] = (byte)Byte2.Value;
			Buf[BufIdx++] = (byte)Byte3.Value;
			Buf[BufIdx++] = (byte)Byte4.Value;
			Buf[BufIdx++] = (byte)Byte5.Value;
			try
			{
				// Only the first BufIdx bytes are sent, not the whole 50-byte buffer.
				UdpSnd.Send(Buf, BufIdx, Remote);
				Thread.Sleep(100);

				// Second packet is text only: the stored serial, a comma, then the new serial from
				// the box.
				Char= Encode.GetBytes("BE!S@" + Seriennummer + ","+ TextBoxSeriennummer.Text);
				UdpSnd.Send(Char, Char.Length, Remote);
			}
			finally
			{
				// Also after a failed send, whose error then shows: the dialog has no close box, so
				// its buttons must work again.
				UdpSnd.Close();

				Thread.Sleep(100);

				ButtonOK.Enabled = ButtonCancel.Enabled =	true;
			}

			// Reached only if both sends succeed; an exception from Send leaves the dialog open
			// after the finally block runs.
			DialogResult = System.Windows.Forms.DialogResult.OK;

		}
	}
}
