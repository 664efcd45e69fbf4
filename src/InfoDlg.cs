/*
 * Shows a fixed-size info dialog with a logo, fixed text labels and the running product version,
 * and closes with OK when its only button is clicked. The constructor builds the controls first,
 * then fills in the logo image and version text that the designer code leaves unset.
 */
using System;

namespace XM_Net_Konfigurator
{
	/// <summary>
	/// Zusammenfassung für InfoDlg.
	/// </summary>
	public class InfoDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox PictureBoxLogo;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button ButtonSchliessen;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label2;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label LabelVersion;

		public InfoDlg()
		{
			// 
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			System.Reflection.Assembly		Asm  = this.GetType().Assembly;
			// The manager looks up resources under this base name in the form's own assembly; the
			// logo below is read through it.
			System.Resources.ResourceManager ResMgr = new System.Resources.ResourceManager("XM_Net_Konfigurator.main", Asm);

			// Must run before the steps below, which dereference PictureBoxLogo and append to the
			// designer text of LabelVersion.
			InitializeComponent();

			// MakeTransparent makes every white pixel of the loaded bitmap transparent when it is
			// drawn.
			PictureBoxLogo.Image = (System.Drawing.Bitmap)ResMgr.GetObject("LogoBmp");
			((System.Drawing.Bitmap)PictureBoxLogo.Image).MakeTransparent(System.Drawing.Color.White);

			// Appended after the designer's "Version:" text with a space between.
			this.LabelVersion.Text += " " + System.Windows.Forms.Application.ProductVersion; 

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
			this.PictureBoxLogo = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.ButtonSchliessen = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.LabelVersion = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// PictureBoxLogo
			// 
			this.PictureBoxLogo.Location = new System.Drawing.Point(24, 16);
			this.PictureBoxLogo.Name = "PictureBoxLogo";
			this.PictureBoxLogo.Size = new System.Drawing.Size(250, 64);
			this.PictureBoxLogo.TabIndex = 0;
			this.PictureBoxLogo.TabStop = false;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(80, 88);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(133, 18);
			this.label1.TabIndex = 1;
			this.label1.Text = "XM-Net-Konfigurator";
			// 
			// ButtonSchliessen
			// 
			this.ButtonSchliessen.Location = new System.Drawing.Point(80, 272);
			this.ButtonSchliessen.Name = "ButtonSchliessen";
			this.ButtonSchliessen.Size = new System.Drawing.Size(128, 23);
			this.ButtonSchliessen.TabIndex = 3;
			this.ButtonSchliessen.Text = "Schließen";
			this.ButtonSchliessen.Click += new System.EventHandler(this.Beenden_Click);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(24, 120);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(87, 16);
			this.label3.TabIndex = 5;
			this.label3.Text = "Muster+Partner";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(24, 152);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(78, 16);
			this.label4.TabIndex = 6;
			this.label4.Text = "Musterweg 1";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(24, 136);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(132, 16);
			this.label5.TabIndex = 7;
			this.label5.Text = "Beispieltechnik KG";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(24, 168);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(75, 16);
			this.label6.TabIndex = 8;
			this.label6.Text = "12345 Musterstadt";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(24, 192);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(95, 16);
			this.label2.TabIndex = 9;
			this.label2.Text = "http://www.muster-partner.example";
			// 
			// LabelVersion
			// 
			this.LabelVersion.AutoSize = true;
			this.LabelVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.LabelVersion.Location = new System.Drawing.Point(24, 232);
			this.LabelVersion.Name = "LabelVersion";
			this.LabelVersion.Size = new System.Drawing.Size(56, 18);
			this.LabelVersion.TabIndex = 10;
			this.LabelVersion.Text = "Version:";
			// 
			// InfoDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(298, 312);
			this.Controls.Add(this.LabelVersion);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ButtonSchliessen);
			this.Controls.Add(this.PictureBoxLogo);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InfoDlg";
			this.Text = "Informationen zu XM-Net-Konfigurator";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Setting DialogResult on a form shown with ShowDialog hides it and returns OK to the
		/// caller.
		/// </summary>
		private void Beenden_Click(object sender, System.EventArgs e)
		{
			DialogResult = System.Windows.Forms.DialogResult.OK;
		}
	}
}
