/*
 * A dialog that collects a subject, a PFX path and a password, and on OK creates a self-signed
 * certificate file through Generate, using Bouncy Castle. Generate makes a 2048-bit RSA key pair
 * and signs a certificate for it with its own private key. It stores both under one entry in a
 * password-protected PKCS#12 file, then reloads that file through the framework to read the
 * subject back. The dialog closes with OK only when Generate succeeds; the caller then reads
 * Store, GetPassword and GetSubject.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace nsoftware.InQB
{
	/// <summary>
	/// Makes a self-signed certificate with its private key into a new PFX file; Store is that
	/// file.
	/// </summary>
	public class CertGeneratorDlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Empty until Generate succeeds; after that it holds the subject as the saved certificate
		/// reports it.
		/// </summary>
		private string m_Subject = "";

		private Label label1;
		private Label label2;
		private Label label3;
		private TextBox txtSubject;
		private TextBox txtFile;
		private TextBox txtPassword;
		private Button btnBrowse;
		private Button btnOK;
		private Button btnCancel;

		public CertGeneratorDlg()
		{
			InitializeComponent();
		}

		public string Store
		{
			get { return txtFile.Text; }
		}

		public string GetPassword()
		{
			return txtPassword.Text;
		}

		public string GetSubject()
		{
			return m_Subject;
		}

		/// <summary>
		/// Writes a self-signed RSA certificate for subject, with its private key, to a PFX file
		/// and returns the subject as the certificate shows it. A plain name becomes "CN=name".
		/// </summary>
		internal static string Generate(string subject, string file, string password)
		{
			// "localhost" becomes "CN=localhost"; text containing any '=' is taken as a full
			// distinguished name.
			X509Name name = new X509Name(subject.Contains("=") ? subject : "CN=" + subject);
			SecureRandom random = new SecureRandom();
			RsaKeyPairGenerator keyGen = new RsaKeyPairGenerator();
			keyGen.Init(new KeyGenerationParameters(random, 2048));
			AsymmetricCipherKeyPair pair = keyGen.GenerateKeyPair();

			X509V3CertificateGenerator certGen = new X509V3CertificateGenerator();
			// The serial is the current UTC tick count, so certificates made at different moments
			// get different serials.
			certGen.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
			certGen.SetIssuerDN(name);
			certGen.SetSubjectDN(name);
			// Valid from one day back for ten years, so a clock that lags by less than a day still
			// accepts the certificate.
			certGen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
			certGen.SetNotAfter(DateTime.UtcNow.AddYears(10));
			certGen.SetPublicKey(pair.Public);
			Org.BouncyCastle.X509.X509Certificate cert = certGen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private, random));

			Pkcs12Store store = new Pkcs12StoreBuilder().Build();
			store.SetKeyEntry("certificate", new AsymmetricKeyEntry(pair.Private), new X509CertificateEntry[] { new X509CertificateEntry(cert) });
			// File.Create overwrites any existing file at that path.
			using (FileStream stream = File.Create(file))
				store.Save(stream, password.ToCharArray(), random);

			// Reopening with the same password also proves that the file and the password agree.
			// The returned subject is the framework's formatting of the name.
			return new X509Certificate2(file, password).Subject;
		}

		private void OnButtonClick_Browse(object sender, EventArgs e)
		{
			using (SaveFileDialog dlg = new SaveFileDialog())
			{
				dlg.Filter = "PFX Files (*.pfx)|*.pfx|All Files (*.*)|*.*";
				if (dlg.ShowDialog(this) == DialogResult.OK) txtFile.Text = dlg.FileName;
			}
		}

		private void OnButtonClick_OK(object sender, EventArgs e)
		{
			// The password may be empty; the subject and the file may not.
			if (txtSubject.Text.Trim().Length == 0 || txtFile.Text.Trim().Length == 0)
			{
				Utils.QBShowUIError(this, "Please enter the subject and the PFX file.");
				return;
			}
			try
			{
				this.Cursor = Cursors.WaitCursor;
				m_Subject = Generate(txtSubject.Text.Trim(), txtFile.Text.Trim(), txtPassword.Text);
			}
			catch (Exception ex)
			{
				Utils.QBShowUIError(this, "Could not generate the certificate:\r\n\r\n" + ex.Message);
				return;
			}
			finally
			{
				this.Cursor = Cursors.Arrow;
			}
			// Reached only after Generate succeeded; errors return early and leave the dialog
			// open.
			DialogResult = DialogResult.OK;
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			label1 = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			txtSubject = new System.Windows.Forms.TextBox();
			txtFile = new System.Windows.Forms.TextBox();
			txtPassword = new System.Windows.Forms.TextBox();
			btnBrowse = new System.Windows.Forms.Button();
			btnOK = new System.Windows.Forms.Button();
			btnCancel = new System.Windows.Forms.Button();
			SuspendLayout();
			Label[] labels = { label1, label2, label3 };
			string[] texts = { "&Subject:", "PFX &File:", "&Password:" };
			Control[] fields = { txtSubject, txtFile, txtPassword };
			Utils.AddRows(this, labels, texts, fields, 90);
			txtSubject.Name = "txtSubject";
			txtFile.Name = "txtFile";
			txtPassword.Name = "txtPassword";
			txtSubject.Text = "CN=localhost";
			txtFile.Size = new System.Drawing.Size(209, 20);
			txtPassword.PasswordChar = '*';
			// 
			// btnBrowse
			// 
			btnBrowse.Location = new System.Drawing.Point(305, 37);
			btnBrowse.Name = "btnBrowse";
			btnBrowse.Size = new System.Drawing.Size(75, 23);
			btnBrowse.TabIndex = 6;
			btnBrowse.Text = "&Browse ...";
			btnBrowse.UseVisualStyleBackColor = true;
			btnBrowse.Click += new System.EventHandler(OnButtonClick_Browse);
			// 
			// btnOK
			// 
			btnOK.Location = new System.Drawing.Point(224, 96);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(75, 23);
			btnOK.TabIndex = 7;
			btnOK.Text = "&OK";
			btnOK.UseVisualStyleBackColor = true;
			btnOK.Click += new System.EventHandler(OnButtonClick_OK);
			// 
			// btnCancel
			// 
			btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(305, 96);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(75, 23);
			btnCancel.TabIndex = 8;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			// 
			// CertGeneratorDlg
			// 
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(392, 131);
			Controls.Add(btnBrowse);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "CertGeneratorDlg";
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "Generate Certificate";
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion
	}
}
