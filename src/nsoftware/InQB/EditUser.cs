/*
 * Add-or-edit form for one User. The caller sets Users for the duplicate check and, when editing,
 * sets User to fill the fields. OK validates the name and replaces User with a freshly built
 * object instead of changing the one passed in. Mode texts are copied from the old user and
 * overwritten only when the combo shows something different.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace nsoftware.InQB
{
	/// <summary>
	/// Adds or edits one user. OK hands back a new User object, so the caller can compare it with
	/// the stored one; names must be set and unique among Users.
	/// </summary>
	public class EditUser : System.Windows.Forms.Form
	{
		/// <summary>
		/// Only read, for the duplicate check; the dialog never adds to it.
		/// </summary>
		private List<User> m_Users = new List<User>();
		private User m_User = null;

		private Label label1;
		private Label label2;
		private Label label3;
		private Label label4;
		private Label label5;
		private Label label6;
		private TextBox txtName;
		private TextBox txtPassword;
		private TextBox txtCompanyFile;
		private TextBox txtAppName;
		private ComboBox cbxConnMode;
		private ComboBox cbxAuthMode;
		private Button btnOK;
		private Button btnCancel;

		/// <summary>
		/// edit only chooses the title; the fields are filled by setting User.
		/// </summary>
		public EditUser(bool edit)
		{
			InitializeComponent();
			this.Text = edit ? "Edit User" : "Add User";
		}

		public List<User> Users
		{
			get { return m_Users; }
			set { m_Users = value; }
		}

		public User User
		{
			get { return m_User; }
			// value must not be null, because its fields are read at once.
			set
			{
				m_User = value;
				txtName.Text = value.Name;
				txtPassword.Text = value.Password;
				txtCompanyFile.Text = value.CompanyFile;
				txtAppName.Text = value.AppName;
				cbxConnMode.SelectedItem = value.DisplayConnMode;
				cbxAuthMode.SelectedItem = value.DisplayAuthMode;
			}
		}

		private void OnButtonClick_OK(object sender, EventArgs e)
		{
			string name = txtName.Text.Trim();
			if (name.Length == 0)
			{
				Utils.QBShowUIError(this, "The user name can not be empty.");
				return;
			}
			foreach (User other in m_Users)
			{
				// The entry that is the edited user is skipped, so keeping its own name is
				// allowed. The comparison is case-sensitive, so "Bob" and "bob" count as different
				// users.
				if (other != m_User && other.Name.Equals(name))
				{
					Utils.QBShowUIError(this, String.Format("The user '{0}' already exists.", name));
					return;
				}
			}

			User user = new User(name);
			user.Password = txtPassword.Text;
			user.CompanyFile = txtCompanyFile.Text;
			user.AppName = txtAppName.Text;
			// An unchanged mode keeps its stored text, so an edit without changes equals the user.
			if (m_User != null)
			{
				user.ConnMode = m_User.ConnMode;
				user.AuthMode = m_User.AuthMode;
			}
			if (m_User == null || !user.DisplayConnMode.Equals(cbxConnMode.Text)) user.DisplayConnMode = cbxConnMode.Text;
			if (m_User == null || !user.DisplayAuthMode.Equals(cbxAuthMode.Text)) user.DisplayAuthMode = cbxAuthMode.Text;
			// After OK the User property returns this new object; the object passed in and the
			// Users list stay unchanged.
			m_User = user;

			DialogResult = DialogResult.OK;
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			label1 = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			label4 = new System.Windows.Forms.Label();
			label5 = new System.Windows.Forms.Label();
			label6 = new System.Windows.Forms.Label();
			txtName = new System.Windows.Forms.TextBox();
			txtPassword = new System.Windows.Forms.TextBox();
			txtCompanyFile = new System.Windows.Forms.TextBox();
			txtAppName = new System.Windows.Forms.TextBox();
			cbxConnMode = new System.Windows.Forms.ComboBox();
			cbxAuthMode = new System.Windows.Forms.ComboBox();
			btnOK = new System.Windows.Forms.Button();
			btnCancel = new System.Windows.Forms.Button();
			SuspendLayout();
			Label[] labels = { label1, label2, label3, label4, label5, label6 };
			string[] texts = { "&Name:", "&Password:", "&Company File:", "A&pplication Name:", "Connection &Mode:", "&Auth Mode:" };
			Control[] fields = { txtName, txtPassword, txtCompanyFile, txtAppName, cbxConnMode, cbxAuthMode };
			Utils.AddRows(this, labels, texts, fields, 120);
			txtName.Name = "txtName";
			txtPassword.Name = "txtPassword";
			txtPassword.PasswordChar = '*';
			txtCompanyFile.Name = "txtCompanyFile";
			txtAppName.Name = "txtAppName";
			cbxConnMode.Name = "cbxConnMode";
			cbxConnMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cbxConnMode.Items.AddRange(new object[] { "Dont Care", "Single-User", "Multi-User" });
			cbxConnMode.SelectedIndex = 0;
			cbxAuthMode.Name = "cbxAuthMode";
			cbxAuthMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cbxAuthMode.Items.AddRange(new object[] { "Normal", "Windows" });
			cbxAuthMode.SelectedIndex = 0;
			// 
			// btnOK
			// 
			btnOK.Location = new System.Drawing.Point(224, 170);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(75, 23);
			btnOK.TabIndex = 12;
			btnOK.Text = "&OK";
			btnOK.UseVisualStyleBackColor = true;
			btnOK.Click += new System.EventHandler(OnButtonClick_OK);
			// 
			// btnCancel
			// 
			btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(305, 170);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(75, 23);
			btnCancel.TabIndex = 13;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			// 
			// EditUser
			// 
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(392, 205);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "EditUser";
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion
	}
}
