/*
 * Certificate picker form. loadCerts asks Certificate.ReadStore for the certificates matching the
 * chosen store type, store text and password, and lists their subjects. OK then builds a
 * Certificate from the same fields and the chosen subject. Store type indexes follow the combo
 * order: 0 is the user store, 1 the machine store and 2 a PFX file.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

namespace nsoftware.InQB
{
	/// <summary>
	/// Lists the certificates of a store (user store, machine store or PFX file) and hands back the
	/// chosen one as Cert. A filter, when given, fills in the store and selects its subject.
	/// </summary>
	public class MyCertSelectorDlg : System.Windows.Forms.Form
	{
		private Certificate m_Cert = null;

		private Label label1;
		private Label label2;
		private Label label3;
		private ComboBox cbxStoreType;
		private TextBox txtStore;
		private TextBox txtPassword;
		private Button btnBrowse;
		private Button btnLoad;
		private ListBox lstCerts;
		private Button btnOK;
		private Button btnCancel;

		public MyCertSelectorDlg(Certificate filter)
		{
			InitializeComponent();
			// A filter loads its store at once, so the dialog opens with the list filled and the
			// filter's subject selected.
			if (filter != null)
			{
				cbxStoreType.SelectedIndex = filter.GetStoreType();
				txtStore.Text = CertUtils.BytesToString(filter.GetStore());
				txtPassword.Text = filter.GetStorePassword();
				loadCerts();
				lstCerts.SelectedItem = filter.GetSubject();
			}
		}

		public Certificate Cert
		{
			get { return m_Cert; }
		}

		private bool loadCerts()
		{
			// The list is cleared first, so a failed read leaves it empty rather than showing the
			// old store's subjects.
			lstCerts.Items.Clear();
			try
			{
				foreach (X509Certificate2 cert in Certificate.ReadStore(cbxStoreType.SelectedIndex, Encoding.ASCII.GetBytes(txtStore.Text), txtPassword.Text))
					lstCerts.Items.Add(cert.Subject);
				return true;
			}
			catch (Exception ex)
			{
				Utils.QBShowUIError(this, "Could not open the certificate store:\r\n\r\n" + ex.Message);
				return false;
			}
		}

		private void OnButtonClick_Load(object sender, EventArgs e)
		{
			loadCerts();
		}

		private void OnButtonClick_Browse(object sender, EventArgs e)
		{
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Filter = "PFX Files (*.pfx;*.p12)|*.pfx;*.p12|All Files (*.*)|*.*";
				if (dlg.ShowDialog(this) != DialogResult.OK) return;
				// Switches to the PFX type but does not load; Load must be pressed to list the
				// file's certificates.
				cbxStoreType.SelectedIndex = 2;
				txtStore.Text = dlg.FileName;
			}
		}

		private void OnButtonClick_OK(object sender, EventArgs e)
		{
			if (lstCerts.SelectedItem == null)
			{
				Utils.QBShowUIError(this, "Please select a certificate.");
				return;
			}
			try
			{
				// Uses the fields as they are at this moment, so edits made after loading go into
				// the certificate.
				m_Cert = new Certificate(cbxStoreType.SelectedIndex, Encoding.ASCII.GetBytes(txtStore.Text), txtPassword.Text, (string)lstCerts.SelectedItem);
			}
			catch (Exception ex)
			{
				Utils.QBShowUIError(this, ex.Message);
				return;
			}
			DialogResult = DialogResult.OK;
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			label1 = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			cbxStoreType = new System.Windows.Forms.ComboBox();
			txtStore = new System.Windows.Forms.TextBox();
			txtPassword = new System.Windows.Forms.TextBox();
			btnBrowse = new System.Windows.Forms.Button();
			btnLoad = new System.Windows.Forms.Button();
			lstCerts = new System.Windows.Forms.ListBox();
			btnOK = new System.Windows.Forms.Button();
			btnCancel = new System.Windows.Forms.Button();
			SuspendLayout();
			Label[] labels = { label1, label2, label3 };
			string[] texts = { "Store &Type:", "&Store:", "&Password:" };
			Control[] fields = { cbxStoreType, txtStore, txtPassword };
			Utils.AddRows(this, labels, texts, fields, 90);
			cbxStoreType.Name = "cbxStoreType";
			cbxStoreType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cbxStoreType.Items.AddRange(new object[] { "User Store", "Machine Store", "PFX File" });
			cbxStoreType.SelectedIndex = 2;
			txtStore.Name = "txtStore";
			txtStore.Size = new System.Drawing.Size(209, 20);
			txtPassword.Name = "txtPassword";
			txtPassword.PasswordChar = '*';
			txtPassword.Size = new System.Drawing.Size(209, 20);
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
			// btnLoad
			// 
			btnLoad.Location = new System.Drawing.Point(305, 63);
			btnLoad.Name = "btnLoad";
			btnLoad.Size = new System.Drawing.Size(75, 23);
			btnLoad.TabIndex = 7;
			btnLoad.Text = "&Load";
			btnLoad.UseVisualStyleBackColor = true;
			btnLoad.Click += new System.EventHandler(OnButtonClick_Load);
			// 
			// lstCerts
			// 
			lstCerts.Location = new System.Drawing.Point(12, 92);
			lstCerts.Name = "lstCerts";
			lstCerts.Size = new System.Drawing.Size(368, 95);
			lstCerts.TabIndex = 8;
			// 
			// btnOK
			// 
			btnOK.Location = new System.Drawing.Point(224, 196);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(75, 23);
			btnOK.TabIndex = 9;
			btnOK.Text = "&OK";
			btnOK.UseVisualStyleBackColor = true;
			btnOK.Click += new System.EventHandler(OnButtonClick_OK);
			// 
			// btnCancel
			// 
			btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(305, 196);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(75, 23);
			btnCancel.TabIndex = 10;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			// 
			// MyCertSelectorDlg
			// 
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(392, 231);
			Controls.Add(btnBrowse);
			Controls.Add(btnLoad);
			Controls.Add(lstCerts);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "MyCertSelectorDlg";
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "Select Certificate";
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion
	}
}
