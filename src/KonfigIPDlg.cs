/*
 * Modal dialog that edits a single IP address string: the caller seeds it through KonfigIP, shows
 * the dialog, and reads KonfigIP back when the result is OK. OK accepts only text that
 * IPAddress.Parse can read and rewrites the box to the parsed address's standard form; Abbruch
 * returns Cancel with the text as typed.
 */
using System;

namespace XM_Net_Konfigurator
{
	/// <summary>
	/// Zusammenfassung für KonfigIPDlg.
	/// </summary>
	public class KonfigIPDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox TextBoxIP;
		private System.Windows.Forms.Button ButtonAbbruch;
		private System.Windows.Forms.Button ButtonOK;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public KonfigIPDlg()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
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
			this.TextBoxIP = new System.Windows.Forms.TextBox();
			this.ButtonAbbruch = new System.Windows.Forms.Button();
			this.ButtonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// TextBoxIP
			// 
			this.TextBoxIP.Location = new System.Drawing.Point(16, 16);
			this.TextBoxIP.Name = "TextBoxIP";
			this.TextBoxIP.Size = new System.Drawing.Size(176, 20);
			this.TextBoxIP.TabIndex = 0;
			this.TextBoxIP.Text = "";
			this.TextBoxIP.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// ButtonAbbruch
			// 
			this.ButtonAbbruch.Location = new System.Drawing.Point(16, 48);
			this.ButtonAbbruch.Name = "ButtonAbbruch";
			this.ButtonAbbruch.Size = new System.Drawing.Size(80, 23);
			this.ButtonAbbruch.TabIndex = 1;
			this.ButtonAbbruch.Text = "Abbruch";
			this.ButtonAbbruch.Click += new System.EventHandler(this.ButtonAbbruch_Click);
			// 
			// ButtonOK
			// 
			this.ButtonOK.Location = new System.Drawing.Point(112, 48);
			this.ButtonOK.Name = "ButtonOK";
			this.ButtonOK.Size = new System.Drawing.Size(80, 23);
			this.ButtonOK.TabIndex = 2;
			this.ButtonOK.Text = "Übernehmen";
			this.ButtonOK.Click += new System.EventHandler(this.ButtonOK_Click);
			// 
			// KonfigIPDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(210, 80);
			this.Controls.Add(this.ButtonOK);
			this.Controls.Add(this.ButtonAbbruch);
			this.Controls.Add(this.TextBoxIP);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "KonfigIPDlg";
			this.Text = "Konfigurations-IP";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Any text typed stays in the box, so callers should read KonfigIP only after an OK
		/// result.
		/// </summary>
		private void ButtonAbbruch_Click(object sender, System.EventArgs e)
		{
			DialogResult	=	System.Windows.Forms.DialogResult.Cancel;
		}

		private void ButtonOK_Click(object sender, System.EventArgs e)
		{
			
			// Any parse failure, including empty text, shows the exception message and returns
			// before DialogResult is set, so the dialog stays open for another try.
			try
			{
				System.Net.IPAddress	ip = System.Net.IPAddress.Parse(TextBoxIP.Text);

				// Writing back the ToString form means KonfigIP returns the normalized text, not
				// the typed text.
				TextBoxIP.Text = ip.ToString();

			}
			catch(System.Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message,
													 "Fehlerhafte IP",
													 System.Windows.Forms.MessageBoxButtons.OK,
													 System.Windows.Forms.MessageBoxIcon.Error);
				return;
			}

			DialogResult = System.Windows.Forms.DialogResult.OK;
		
		}

		/// <summary>
		/// Reads and writes the text box directly with no parsing, so a value set before showing is
		/// checked only when OK is pressed.
		/// </summary>
		public string	KonfigIP
		{
			get
			{
				return TextBoxIP.Text;
			}
			set
			{
				TextBoxIP.Text = value;
			}
		}


	}
}
