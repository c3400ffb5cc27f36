/*
 * Builds the main window for configuring and controlling the connector, which runs either
 * in-process through QBConnectorServer or as a Windows service through MornitorService. On load,
 * config keys are bound to controls through UIBinder and the user grid is filled from
 * Configs.Instance.Users. The form then subscribes to config, server-state, idle, log and
 * activation events before starting Commander. Edits mark Configs changed, which enables the save
 * button. Start, Restart and Exit first run saveConfigs, which may prompt, save, reload Commander
 * and switch run mode. Closing the window only hides it to the tray until exit sets _forceClose.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using App.Tagging;

namespace nsoftware.InQB
{
	public class ConnectorUI : System.Windows.Forms.Form
	{
		/// <summary>
		/// Cap used by QBConnector_OnLog: the status box is trimmed from the top until its Lines
		/// count is at most this value plus one.
		/// </summary>
		private const int MAX_LOG_LINES = 1000;

		private System.Windows.Forms.TabControl tcMain;
		private System.Windows.Forms.TabPage tabUsers;
		private System.Windows.Forms.TabPage tabOther;
		private System.Windows.Forms.TabPage tabService;
		private System.Windows.Forms.TabPage tabCert;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private ToolStrip toolStrip1;
		private ToolStripButton start;
		private ToolStripButton restart;
		private ToolStripButton stop;
		private ToolStripButton apply;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripButton exitButton;
		private ToolStripDropDownButton helpButton;
		private NotifyIcon notifyIcon;
		private ContextMenuStrip trayMenu;
		private ToolStripMenuItem exitToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem helpToolStripMenuItem;
		private ToolStripMenuItem configureToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator2;
		private Button btnGenerateCert;
		private Button btnSelectCert;
		private Label label10;
		private Label label11;
		internal Label label13;
		private TextBox txtCertSubject;
		internal Label label17;
		private TextBox txtCertPassword;
		private TextBox txtCertStore;
		private TextBox txtCertStoreType;
		private GroupBox grpCert;
		private ContextMenuStrip statusContextMenuStrip;
		private ToolStripMenuItem copyToolStripMenuItem;
		private ToolStripMenuItem clearToolStripMenuItem;
		private GroupBox groupBox5;
		private RichTextBox rtxtStatus;
		private GroupBox groupBox2;
		private CheckBox chkRunAsService;
		private GroupBox loggingOptionsGroupBox;
		private TextBox txtLogDir;
		private CheckBox chkLogEnable;
		private Label fileLabel;
		private Label label8;
		private Button btnLogDirBrowse;
		private ComboBox cbxLogLevel;
		private ToolStripMenuItem contentsToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem1;		
		private ToolStripMenuItem aboutToolStripMenuItem;
		private CheckBox chkSSLEnabled;
		private Label label7;
		/// <summary>
		/// Set only by exit(); while false, FormClosing cancels the close and hides the window to
		/// the tray instead.
		/// </summary>
		private bool _forceClose = false;
		/// <summary>
		/// Last window state other than Minimized, recorded in OnResize so that restoreWindow can
		/// reopen a hidden window as Normal or Maximized.
		/// </summary>
		private FormWindowState _lastState = FormWindowState.Normal;
		private GroupBox groupBox1;
		private Button btnAddUser;
		private Button btnDeleteUser;
		private Label label12;
		private ComboBox cbxLogFormat;
		private Button btnEditUser;
		private NumericUpDown numPort;
		private Label label1;
		private DataGridView dgvUsers;
		/// <summary>
		/// Keeps the links between Configs keys and controls that are created in applyConfigsToUI.
		/// </summary>
		private UIBinder m_UIBinder = new UIBinder();
		/// <summary>
		/// Run mode last applied, taken from the checkbox at load and updated in saveConfigs;
		/// Start, Stop, Restart and exit choose service or in-process by this field, not by the
		/// checkbox directly.
		/// </summary>
		private bool m_RunAsService = false;
		private ToolStripMenuItem startToolStripMenuItem;
		private ToolStripMenuItem stopToolStripMenuItem;
		private ToolStripMenuItem aboutToolStripMenuItem1;
		private GroupBox groupBox3;
		private NumericUpDown numTimeout;
		private Label label14;
		private DataGridViewTextBoxColumn colName;
		private DataGridViewTextBoxColumn colComFile;
		private DataGridViewTextBoxColumn colAppName;
		private DataGridViewTextBoxColumn colConnMode;
		private DataGridViewTextBoxColumn colAuthMode;
		private System.ComponentModel.IContainer components = null;
		private CheckBox chkPersistentConnection;
		private Label label2;
		private NumericUpDown numPersistentIdleTimeout;

		public ConnectorUI(string[] args)
		{
			InitializeComponent();
		}
		
		#region Events

		/// <summary>
		/// Records the state before base.OnResize raises Resize, so when ConnectorUI_Resize hides a
		/// minimized window, _lastState still holds the prior Normal or Maximized state.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			if(WindowState != FormWindowState.Minimized) _lastState = WindowState;
			base.OnResize(e);
		}

		/// <summary>
		/// applyConfigsToUI runs first so controls hold saved values; Commander.Start comes last so
		/// the log and activation handlers are attached before it can raise them.
		/// </summary>
		private void ConnectorUI_Load(object sender, System.EventArgs e)
		{
			applyConfigsToUI();
			Configs.Instance.Changed += new EventHandler(Configs_Changed);
			QBConnectorServer.Instance.StateChanged += new EventHandler(QBConnectorServer_StateChanged);
			Application.Idle+= new EventHandler(Application_Idle);
			Commander.Instance.OnLog += new EventHandler<Commander.LogEventArgs>(QBConnector_OnLog);
			Commander.Instance.OnActiveMainForm += new EventHandler(QBConnector_OnActiveMainForm);
			Commander.Instance.Start();
		}
		
		/// <summary>
		/// Without _forceClose, the window is hidden and the process keeps running in the tray;
		/// only the exit path reaches Commander.Stop.
		/// </summary>
		private void ConnectorUI_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if(!_forceClose) { e.Cancel = true; hideWindow(); }
			else Commander.Instance.Stop();
		}

		private void ConnectorUI_Resize(object sender, EventArgs e)
		{
			if(this.WindowState == FormWindowState.Minimized) { hideWindow(); }
		}

		private void ConnectorUI_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			help();
		}

		/// <summary>
		/// Polls the server state each time the UI message queue goes idle, which keeps the buttons
		/// in step with the service or server.
		/// </summary>
		private void Application_Idle(object sender, EventArgs e)
		{
			QBConnectorServer.Instance.CheckState();
		}
	
		private void Configs_Changed(object sender, EventArgs e)
		{
			apply.Enabled = Configs.Instance.IsChanged;
		}

		/// <summary>
		/// Mirrors CanStart, CanStop and CanRestart onto both toolbar buttons and tray menu items,
		/// and swaps the window and tray icons between active and inactive.
		/// </summary>
		private void QBConnectorServer_StateChanged(object sender, EventArgs e)
		{
			startToolStripMenuItem.Enabled = start.Enabled = QBConnectorServer.Instance.CanStart;
			stopToolStripMenuItem.Enabled = stop.Enabled = QBConnectorServer.Instance.CanStop;
			restart.Enabled = QBConnectorServer.Instance.CanRestart;
			toolStrip1.Refresh();

			if (QBConnectorServer.Instance.State == QBConnectorServer.STATE_STARTED)
			{
				notifyIcon.Icon = this.Icon = Properties.Resources.app_active;
			}
			else
			{
				notifyIcon.Icon = this.Icon = Properties.Resources.app_inactive;
			}
		}
		
		/// <summary>
		/// Log events can arrive off the UI thread, so the handler re-posts itself with BeginInvoke
		/// and does the work only on the UI thread.
		/// </summary>
		private void QBConnector_OnLog(object sender, Commander.LogEventArgs e)
		{
			if(this.InvokeRequired) this.BeginInvoke(new EventHandler<Commander.LogEventArgs>(QBConnector_OnLog), new object[] { sender, e });
			else
			{
				 rtxtStatus.AppendText(e.Message);

				// Each pass removes one leading line, so with 1003 entries in Lines the loop runs
				// twice and stops at 1001.
				while(rtxtStatus.Lines.Length > MAX_LOG_LINES+1)
				{
					// Offset of the second line; removing up to it drops the first line together
					// with its line break.
					int start = rtxtStatus.GetFirstCharIndexFromLine(1);
					rtxtStatus.Text = rtxtStatus.Text.Remove(0, start);
				}

				// Selecting the last character and scrolling to the caret keeps the newest message
				// in view.
				rtxtStatus.SelectionStart = rtxtStatus.TextLength-1;
				rtxtStatus.SelectionLength = 1;
				rtxtStatus.ScrollToCaret();
			}
		}

		private void QBConnector_OnActiveMainForm(object sender, EventArgs e)
		{
			if(this.InvokeRequired) this.BeginInvoke(new EventHandler(QBConnector_OnActiveMainForm), new object[] { sender, e });
			else restoreWindow();
		}

		/// <summary>
		/// The current field values are used to build a filter for the selector; if building it
		/// throws, certFilter stays null and is passed as null. On OK with a certificate, the four
		/// text boxes are overwritten, and UIBinder carries them to the sslcert keys.
		/// </summary>
		private void OnButtonClick_SelectCert(object sender, System.EventArgs e)
		{
			Certificate certFilter = null;

			try
			{
				string certType = (string)Configs.Instance.GetData("sslcerttype");
				certFilter = new Certificate(Configs.Instance.ConvertCertTypeToInt(certType),System.Text.Encoding.ASCII.GetBytes(txtCertStore.Text),txtCertPassword.Text,txtCertSubject.Text);
			}
			catch(Exception)
			{
			}

			using(MyCertSelectorDlg dlg = new MyCertSelectorDlg(certFilter))
			{
				DialogResult r = dlg.ShowDialog(this);
				if(r != DialogResult.OK || dlg.Cert == null) return;
		        
				try
				{
					txtCertStoreType.Text = Configs.Instance.ConvertCertTypeToStr(dlg.Cert.GetStoreType());
					txtCertStore.Text = CertUtils.BytesToString(dlg.Cert.GetStore());
					txtCertPassword.Text = dlg.Cert.GetStorePassword();
					txtCertSubject.Text = dlg.Cert.GetSubject();
					
				}
				catch(Exception ex)
				{
					showError("Exception:\r\n\r\n" + ex.Message);
				}
			}
		}

		/// <summary>
		/// On OK, a generated certificate replaces all four certificate fields, with the store type
		/// fixed to ConvertCertTypeToStr(2).
		/// </summary>
		private void OnButtonClick_GenCert(object sender, System.EventArgs e)
		{
			using(CertGeneratorDlg dlg = new CertGeneratorDlg())
			{
				DialogResult result = dlg.ShowDialog(this);
				
				if(result == DialogResult.OK)
				{
					txtCertStoreType.Text = Configs.Instance.ConvertCertTypeToStr(2);
					txtCertStore.Text = dlg.Store;
					txtCertPassword.Text = dlg.GetPassword();
					txtCertSubject.Text = dlg.GetSubject();
				}
			}
		}

		/// <summary>
		/// The grid row is appended before the user is added to Configs.Users, so row index and
		/// list index stay equal; Edit and Delete both rely on that.
		/// </summary>
		private void OnButtonClick_AddUser(object sender, EventArgs e)
		{
			EditUser dlg = new EditUser(false);
			dlg.Users = Configs.Instance.Users;
			if(dlg.ShowDialog(this) == DialogResult.OK)
			{
				User user = dlg.User;
				dgvUsers.Rows.Add(new object[] { user.Name, user.CompanyFile, user.AppName, user.DisplayConnMode, user.DisplayAuthMode });
				dgvUsers.CurrentCell = dgvUsers.Rows[dgvUsers.Rows.Count-1].Cells[0];
				Configs.Instance.Users.Add(user);
				Configs.Instance.MarkChanged(true);
			}
		}

		private void OnButtonClick_DeleteUser(object sender, EventArgs e)
		{
			// The grid is set to MultiSelect false, so with more than one selected row this throws
			// instead of acting.
			if(dgvUsers.SelectedRows.Count > 1) throw new NotSupportedException("Deleting multiple users is not supported.");
			if(dgvUsers.SelectedRows.Count == 1)
			{
				int row = dgvUsers.SelectedRows[0].Index;
				if(!showPrompt(String.Format("Are you sure you want to delete '{0}'?",Configs.Instance.Users[row].Name))) return;
				// Removing from the grid and from Configs.Users at the same index keeps the two
				// aligned.
				dgvUsers.Rows.RemoveAt(row);
				Configs.Instance.Users.RemoveAt(row);
				Configs.Instance.MarkChanged(true);
				// Reselects the row now at the deleted index, or the last row; for example, with 3
				// rows, deleting index 2 leaves RowCount 2, so row 1 is selected.
				if(dgvUsers.SelectedRows.Count == 0 && dgvUsers.RowCount > 0)
				{
					if(row < dgvUsers.RowCount) dgvUsers.Rows[row].Selected = true;
					else dgvUsers.Rows[dgvUsers.RowCount-1].Selected = true;
				}
			}
		}

		/// <summary>
		/// The dialog edits the entry at the selected index. Grid and config are written only when
		/// Equals reports a difference, so an unchanged OK leaves the save button state alone.
		/// </summary>
		private void OnButtonClick_EditUser(object sender, EventArgs e)
		{
			if(dgvUsers.SelectedRows.Count > 1) throw new NotSupportedException("Editing multiple users is not supported.");
			if(dgvUsers.SelectedRows.Count == 1)
			{
				int row = dgvUsers.SelectedRows[0].Index;
				EditUser dlg = new EditUser(true);
				dlg.Users = Configs.Instance.Users;
				dlg.User = Configs.Instance.Users[row];
				if(dlg.ShowDialog(this) == DialogResult.OK)
				{
					User user = dlg.User;
					if(!user.Equals(Configs.Instance.Users[row]))
					{
						// Cell order 0 to 4 must match the column order and the row layout used in
						// Add and applyConfigsToUI.
						dgvUsers.Rows[row].Cells[0].Value = user.Name;
						dgvUsers.Rows[row].Cells[1].Value = user.CompanyFile;
						dgvUsers.Rows[row].Cells[2].Value = user.AppName;
						dgvUsers.Rows[row].Cells[3].Value = user.DisplayConnMode;
						dgvUsers.Rows[row].Cells[4].Value = user.DisplayAuthMode;
						Configs.Instance.Users[row] = user;
						Configs.Instance.MarkChanged(true);
					}
				}
			}
		}
			
		/// <summary>
		/// The dialog starts at the parent of the stored path; for example, "C:\logs\app" opens at
		/// "C:\logs".
		/// </summary>
		private void OnButtonClick_BrowseLogDir(object sender, System.EventArgs e)
		{
			using(FolderBrowserDialog dlg = new FolderBrowserDialog())
			{
				dlg.Description = "Select a folder for generated logs.";
				if(!String.IsNullOrEmpty(txtLogDir.Text))
				{
					dlg.SelectedPath = Path.GetDirectoryName(txtLogDir.Text);
				}
				dlg.ShowNewFolderButton = true;
				DialogResult result = dlg.ShowDialog();
				if(result == DialogResult.OK) txtLogDir.Text = dlg.SelectedPath;
			}
		}

		/// <summary>
		/// Wired to CheckedChanged, so this also runs when the box is unchecked or set from code.
		/// Checking it installs the service; if it is still not installed, the box is unchecked,
		/// which re-enters here with Checked false and does nothing. The actual switch of run mode
		/// happens later in saveConfigs.
		/// </summary>
		private void OnButtonClick_RunAsService(object sender, EventArgs e)
		{
			try
			{
				// Repaints the checkbox before a possibly long install blocks the UI thread.
				chkRunAsService.Refresh();
				this.Cursor = Cursors.WaitCursor;

				if(chkRunAsService.Checked)
				{
					MornitorService.Instance.Install();
					if(!MornitorService.Instance.IsInstalled) { chkRunAsService.Checked = false; return; }
				}
			}
			catch(Exception ex)
			{
				showError(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Arrow;
			}
		}

		/// <summary>
		/// Declining the save prompt still returns true, so the start uses the last saved settings;
		/// only a failed save aborts. The Service tab is selected so the log is visible.
		/// </summary>
		private void OnToolStripClick_Start(object sender, EventArgs e)
		{
			if(Configs.Instance.Users.Count == 0) { showError("At least one user must be configured."); return; }
			if(!saveConfigs(true,false)) return;
			tcMain.SelectedTab = tabService;
			this.Cursor = Cursors.WaitCursor;
			
			Log.Write(String.Format("Starting QB Connector{0} Version: {1}.{2}",m_RunAsService ? " Win32 Service..." : ".","6.0","5050"));
			if(m_RunAsService)
			{
				if(MornitorService.Instance.IsInstalled)
				{
					MornitorService.Instance.Start();
				}
				else Log.Error("QB Connector Win32 Service is not installed.");
			}
			else QBConnectorServer.Instance.Start();
			
			this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Stop needs no users and does not save. In service mode it does nothing when the service
		/// is not installed.
		/// </summary>
		private void OnToolStripClick_Stop(object sender, EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			Log.Write(String.Format("Stopping QB Connector{0} Version: {1}.{2}",m_RunAsService ? " Win32 Service." : ".","6.0","5050"));
			if(m_RunAsService)
			{
				if(MornitorService.Instance.IsInstalled)
				{
					MornitorService.Instance.Stop();
				}
			}
			else QBConnectorServer.Instance.Stop();

			this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Same checks as Start, then restartServer stops and starts the service, or restarts the
		/// in-process server.
		/// </summary>
		private void OnToolStripClick_Restart(object sender, EventArgs e)
		{
			if(Configs.Instance.Users.Count == 0) { showError("At least one user must be configured."); return; }
			if(!saveConfigs(true,false)) return;

			this.Cursor = Cursors.WaitCursor;
			restartServer();
			this.Cursor = Cursors.Arrow;
		}

		private void OnToolStripClick_SaveChanges(object sender, EventArgs e)
		{
			saveConfigs(false,true);
		}

		private void OnToolStripClick_Exit(object sender, EventArgs e)
		{
			exit();
		}

		private void OnToolStripClick_Help(object sender, EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			help();
			this.Cursor = Cursors.Arrow;
		}

		private void OnToolStripClick_About(object sender, EventArgs e)
		{
			AboutDlg.ShowAbout();
		}

		private void OnToolStripClick_CopyLog(object sender, EventArgs e)
		{
			rtxtStatus.Copy();
		}

		private void OnToolStripClick_ClearLog(object sender, EventArgs e)
		{
			rtxtStatus.Clear();
		}

		private void OnContextMenuItemClick_Open(object sender, EventArgs e)
		{
			tcMain.SelectedTab = tabService;
			restoreWindow();
		}
		
		private void OnTrayIconDoubleClick(object sender, EventArgs e)
		{
			restoreWindow();
		}
		
		#endregion

		#region Others

		private void help()
		{
			try
			{				
				Process.Start(Configs.Instance.WebSite);
			}
			catch(Exception ex)
			{
				Log.Exception("An error occurred while attempting to access the help:", ex);
			}
		}

		/// <summary>
		/// Returns false only when saving or the steps after it throw; returns true with no changes
		/// or when the prompt is declined. After Save, Commander reloads configs and the checkbox
		/// mode is adopted if it differs. Runners are touched only if the server was started: a
		/// mode change stops the old runner and starts the new one only when applyChanges is set.
		/// With the mode unchanged and applyChanges set, only the in-process server is restarted.
		/// </summary>
		private bool saveConfigs(bool promptSaveChanges, bool applyChanges)
		{
			if(Configs.Instance.IsChanged)
			{
				if(promptSaveChanges)
				{
					if(MessageBox.Show(this, "There are unsaved changes. Would you like to save changes now?", "Save changes?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return true;
				}

				try
				{
					// Read before Save so the decision reflects the state that held before the new
					// settings were applied.
					bool wasStarted = QBConnectorServer.Instance.IsStarted;
					bool modeChanged = false;

					Configs.Instance.Save();
					apply.Enabled = false;
					//notify Commander to reload configs
					Commander.Instance.LoadConfigs(true);
					
					if(m_RunAsService != chkRunAsService.Checked)
					{
						modeChanged = true;
						m_RunAsService = chkRunAsService.Checked;
					}

					if(wasStarted)
					{
						if(modeChanged)
						{
							if(m_RunAsService)
							{
								QBConnectorServer.Instance.Stop();
								if(applyChanges) MornitorService.Instance.Start();
							}
							else
							{
								MornitorService.Instance.Stop();
								// Polls in 100 ms steps with CheckState until the in-process
								// server reports CanStart after the service stop; the loop has no
								// upper bound and runs on the UI thread.
								while(!QBConnectorServer.Instance.CanStart) 
								{
									Utils.Wait(100);
									QBConnectorServer.Instance.CheckState();
								}
								if(applyChanges) QBConnectorServer.Instance.Start();
							}
						}
						else
						{
							if(applyChanges)
							{
								if(!m_RunAsService) restartServer();
							}
						}
					}
				}
				catch(Exception ex)
				{
					showError("Failed to save changes:\r\n\r\n" + ex.Message);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Saving and confirmation come before any stop. In service mode the service is left
		/// running; setting _forceClose lets FormClosing proceed and stop Commander.
		/// </summary>
		private void exit()
		{
			if(!saveConfigs(true,false)) return;
			if(!showPrompt("Are you sure you want to exit?")) return;

			if(!m_RunAsService)
			{
				QBConnectorServer.Instance.Stop();
			}

			_forceClose = true;
			this.Close();
		}
	
		private void hideWindow()
		{
			this.Visible = false;
		}

		/// <summary>
		/// State is restored only when the window was hidden; a visible window is just brought to
		/// the front and activated.
		/// </summary>
		private void restoreWindow()
		{
			if(!this.Visible)
			{
				this.Visible = true;
				WindowState = _lastState;
			}

			this.BringToFront();
			this.Activate();
		}

		private void showError(string error)
		{
			Utils.QBShowUIError(this, error);
		}

		private bool showPrompt(string prompt)
		{
			return MessageBox.Show(this, prompt, "QB Connector V6", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
		}

		/// <summary>
		/// The title and tray tooltip share one text, and the tray uses the form icon until
		/// QBConnectorServer_StateChanged swaps it.
		/// </summary>
		private void applyConfigsToUI()
		{
			//text
			notifyIcon.Text = this.Text = "QB Connector V6";
			notifyIcon.Icon = this.Icon;

			//bind configuration values to controls
			m_UIBinder.AddBind(Configs.Instance, "port", numPort);
			m_UIBinder.AddBind(Configs.Instance, "timeout", numTimeout);
			
			m_UIBinder.AddBind(Configs.Instance, "sslenabled", chkSSLEnabled);
			m_UIBinder.AddBind(Configs.Instance, "sslcerttype", txtCertStoreType);
			m_UIBinder.AddBind(Configs.Instance, "sslcertstore", txtCertStore);
			m_UIBinder.AddBind(Configs.Instance, "sslcertpassword", txtCertPassword);
			m_UIBinder.AddBind(Configs.Instance, "sslcertsubject", txtCertSubject);

			m_UIBinder.AddBind(Configs.Instance, "logenabled", chkLogEnable);
			m_UIBinder.AddBind(Configs.Instance, "loglevel", cbxLogLevel);
			m_UIBinder.AddBind(Configs.Instance, "logdir", txtLogDir);
			m_UIBinder.AddBind(Configs.Instance, "logformat", cbxLogFormat);
			
			m_UIBinder.AddBind(Configs.Instance, "runasservice", chkRunAsService);

			m_UIBinder.AddBind(Configs.Instance, "persistentenabled", chkPersistentConnection);
			m_UIBinder.AddBind(Configs.Instance, "persistentidletimeout", numPersistentIdleTimeout);

			
			//users
			dgvUsers.RowCount = 0;
			List<User> users = Configs.Instance.Users;
			for(int i = 0; i < users.Count; i++)
			{
				dgvUsers.Rows.Add(new object[] { users[i].Name, users[i].CompanyFile, users[i].AppName, users[i].DisplayConnMode, users[i].DisplayAuthMode });
			}

			// Read after binding so the field starts from the saved runasservice value.
			m_RunAsService = chkRunAsService.Checked;
		}
		#endregion
		/// <summary>
		/// Service mode calls Stop then Start on MornitorService; otherwise QBConnectorServer's Restart
		/// is used.
		/// </summary>
		private void restartServer()
		{
			Log.Write(String.Format("Restarting QB Connector{0} Version: {1}.{2}", m_RunAsService ? " Win32 Service." : ".", "6.0", "5050"));
			if (m_RunAsService)
			{
				MornitorService.Instance.Stop();
				MornitorService.Instance.Start();
			}
			else QBConnectorServer.Instance.Restart();
		}

		/// <summary>
		/// Edit and Delete are enabled only while a row is selected.
		/// </summary>
		private void dgvUsers_SelectionChanged(object sender, EventArgs e)
		{
			if(dgvUsers.SelectedRows.Count == 0)
			{
				btnEditUser.Enabled = btnDeleteUser.Enabled = false;
			}
			else
			{
				btnEditUser.Enabled = btnDeleteUser.Enabled = true;
			}
		}

		/// <summary>
		/// Log level is not in this list and stays enabled whether or not file logging is checked.
		/// </summary>
		private void chkLogEnable_CheckedChanged(object sender, EventArgs e)
		{
			txtLogDir.Enabled = btnLogDirBrowse.Enabled = cbxLogFormat.Enabled = chkLogEnable.Checked;
		}

		/// <summary>
		/// The certificate fields are read-only and are filled only through the select and generate
		/// dialogs.
		/// </summary>
		private void chkSSLEnabled_CheckedChanged(object sender, EventArgs e)
		{
			txtCertStoreType.Enabled = txtCertStore.Enabled = txtCertPassword.Enabled = txtCertSubject.Enabled =
				btnGenerateCert.Enabled = btnSelectCert.Enabled = chkSSLEnabled.Checked;
		}

		private void chkPersistentConnection_CheckedChanged(object sender, EventArgs e)
		{
			numPersistentIdleTimeout.Enabled = chkPersistentConnection.Checked;
		}

		/// <summary>
		/// components holds the tray icon and menus, so disposing it removes the tray icon along
		/// with them.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Builds every control and wires its events. Stop and Save Changes start disabled until
		/// state and change events enable them. Port allows 0 to 65535 with default 2080, the
		/// timeout is capped at 1000, and the idle timeout allows up to int.MaxValue with default
		/// 30. The tray Start, Stop, Help, About and Exit items share handlers with the toolbar.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectorUI));
			tcMain = new System.Windows.Forms.TabControl();
			tabService = new System.Windows.Forms.TabPage();
			groupBox5 = new System.Windows.Forms.GroupBox();
			rtxtStatus = new System.Windows.Forms.RichTextBox();
			statusContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(components);
			copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			groupBox2 = new System.Windows.Forms.GroupBox();
			numPort = new System.Windows.Forms.NumericUpDown();
			label1 = new System.Windows.Forms.Label();
			chkRunAsService = new System.Windows.Forms.CheckBox();
			tabUsers = new System.Windows.Forms.TabPage();
			groupBox1 = new System.Windows.Forms.GroupBox();
			dgvUsers = new System.Windows.Forms.DataGridView();
			colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			colComFile = new System.Windows.Forms.DataGridViewTextBoxColumn();
			colAppName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			colConnMode = new System.Windows.Forms.DataGridViewTextBoxColumn();
			colAuthMode = new System.Windows.Forms.DataGridViewTextBoxColumn();
			btnAddUser = new System.Windows.Forms.Button();
			btnEditUser = new System.Windows.Forms.Button();
			btnDeleteUser = new System.Windows.Forms.Button();
			tabCert = new System.Windows.Forms.TabPage();
			label7 = new System.Windows.Forms.Label();
			grpCert = new System.Windows.Forms.GroupBox();
			chkSSLEnabled = new System.Windows.Forms.CheckBox();
			label10 = new System.Windows.Forms.Label();
			label11 = new System.Windows.Forms.Label();
			label13 = new System.Windows.Forms.Label();
			txtCertSubject = new System.Windows.Forms.TextBox();
			label17 = new System.Windows.Forms.Label();
			txtCertPassword = new System.Windows.Forms.TextBox();
			txtCertStore = new System.Windows.Forms.TextBox();
			txtCertStoreType = new System.Windows.Forms.TextBox();
			btnGenerateCert = new System.Windows.Forms.Button();
			btnSelectCert = new System.Windows.Forms.Button();
			tabOther = new System.Windows.Forms.TabPage();
			groupBox3 = new System.Windows.Forms.GroupBox();
			label2 = new System.Windows.Forms.Label();
			numPersistentIdleTimeout = new System.Windows.Forms.NumericUpDown();
			chkPersistentConnection = new System.Windows.Forms.CheckBox();
			numTimeout = new System.Windows.Forms.NumericUpDown();
			label14 = new System.Windows.Forms.Label();
			loggingOptionsGroupBox = new System.Windows.Forms.GroupBox();
			txtLogDir = new System.Windows.Forms.TextBox();
			chkLogEnable = new System.Windows.Forms.CheckBox();
			fileLabel = new System.Windows.Forms.Label();
			label12 = new System.Windows.Forms.Label();
			label8 = new System.Windows.Forms.Label();
			btnLogDirBrowse = new System.Windows.Forms.Button();
			cbxLogFormat = new System.Windows.Forms.ComboBox();
			cbxLogLevel = new System.Windows.Forms.ComboBox();
			statusStrip1 = new System.Windows.Forms.StatusStrip();
			toolStrip1 = new System.Windows.Forms.ToolStrip();
			start = new System.Windows.Forms.ToolStripButton();
			restart = new System.Windows.Forms.ToolStripButton();
			stop = new System.Windows.Forms.ToolStripButton();
			apply = new System.Windows.Forms.ToolStripButton();
			toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			exitButton = new System.Windows.Forms.ToolStripButton();
			helpButton = new System.Windows.Forms.ToolStripDropDownButton();
			contentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			notifyIcon = new System.Windows.Forms.NotifyIcon(components);
			trayMenu = new System.Windows.Forms.ContextMenuStrip(components);
			configureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			startToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			stopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			aboutToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			tcMain.SuspendLayout();
			tabService.SuspendLayout();
			groupBox5.SuspendLayout();
			this.statusContextMenuStrip.SuspendLayout();
			groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numPort)).BeginInit();
			tabUsers.SuspendLayout();
			groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvUsers)).BeginInit();
			tabCert.SuspendLayout();
			grpCert.SuspendLayout();
			tabOther.SuspendLayout();
			groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numPersistentIdleTimeout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numTimeout)).BeginInit();
			loggingOptionsGroupBox.SuspendLayout();
			toolStrip1.SuspendLayout();
			trayMenu.SuspendLayout();
			SuspendLayout();
			// 
			// tcMain
			// 
			tcMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			tcMain.Controls.Add(tabService);
			tcMain.Controls.Add(tabUsers);
			tcMain.Controls.Add(tabCert);
			tcMain.Controls.Add(tabOther);
			tcMain.Location = new System.Drawing.Point(1, 28);
			tcMain.Margin = new System.Windows.Forms.Padding(0);
			tcMain.Name = "tcMain";
			tcMain.SelectedIndex = 0;
			tcMain.Size = new System.Drawing.Size(529, 385);
			tcMain.TabIndex = 0;
			// 
			// tabService
			// 
			tabService.Controls.Add(groupBox5);
			tabService.Controls.Add(groupBox2);
			tabService.Location = new System.Drawing.Point(4, 22);
			tabService.Name = "tabService";
			tabService.Size = new System.Drawing.Size(521, 359);
			tabService.TabIndex = 3;
			tabService.Text = "Service";
			tabService.UseVisualStyleBackColor = true;
			// 
			// groupBox5
			// 
			groupBox5.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			groupBox5.Controls.Add(rtxtStatus);
			groupBox5.Location = new System.Drawing.Point(3, 64);
			groupBox5.Margin = new System.Windows.Forms.Padding(2);
			groupBox5.Name = "groupBox5";
			groupBox5.Size = new System.Drawing.Size(516, 283);
			groupBox5.TabIndex = 11;
			groupBox5.TabStop = false;
			groupBox5.Text = "Status";
			// 
			// rtxtStatus
			// 
			rtxtStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			rtxtStatus.BackColor = System.Drawing.SystemColors.Window;
			rtxtStatus.ContextMenuStrip = statusContextMenuStrip;
			rtxtStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			rtxtStatus.Location = new System.Drawing.Point(7, 19);
			rtxtStatus.Name = "rtxtStatus";
			rtxtStatus.ReadOnly = true;
			rtxtStatus.Size = new System.Drawing.Size(503, 254);
			rtxtStatus.TabIndex = 0;
			rtxtStatus.Text = "";
			// 
			// statusContextMenuStrip
			// 
			statusContextMenuStrip.Items.AddRange(new ToolStripItem[] {
            copyToolStripMenuItem,
            clearToolStripMenuItem});
			statusContextMenuStrip.Name = "statusContextMenuStrip";
			statusContextMenuStrip.Size = new System.Drawing.Size(103, 48);
			// 
			// copyToolStripMenuItem
			// 
			copyToolStripMenuItem.Name = "copyToolStripMenuItem";
			copyToolStripMenuItem.Size = new System.Drawing.Size(102, 22);
			copyToolStripMenuItem.Text = "&Copy";
			copyToolStripMenuItem.Click += new System.EventHandler(OnToolStripClick_CopyLog);
			// 
			// clearToolStripMenuItem
			// 
			clearToolStripMenuItem.Name = "clearToolStripMenuItem";
			clearToolStripMenuItem.Size = new System.Drawing.Size(102, 22);
			clearToolStripMenuItem.Text = "C&lear";
			clearToolStripMenuItem.Click += new System.EventHandler(OnToolStripClick_ClearLog);
			// 
			// groupBox2
			// 
			groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			groupBox2.Controls.Add(numPort);
			groupBox2.Controls.Add(label1);
			groupBox2.Controls.Add(chkRunAsService);
			groupBox2.Location = new System.Drawing.Point(3, 7);
			groupBox2.Name = "groupBox2";
			groupBox2.Size = new System.Drawing.Size(516, 50);
			groupBox2.TabIndex = 10;
			groupBox2.TabStop = false;
			groupBox2.Text = "Service Environment";
			// 
			// numPort
			// 
			numPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			numPort.Location = new System.Drawing.Point(440, 18);
			numPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
			numPort.Name = "numPort";
			numPort.Size = new System.Drawing.Size(70, 20);
			numPort.TabIndex = 9;
			numPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			numPort.Value = new decimal(new int[] {
            2080,
            0,
            0,
            0});
			// 
			// label1
			// 
			label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(405, 20);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(29, 13);
			label1.TabIndex = 8;
			label1.Text = "Por&t:";
			// 
			// chkRunAsService
			// 
			chkRunAsService.AutoSize = true;
			chkRunAsService.Location = new System.Drawing.Point(7, 19);
			chkRunAsService.Name = "chkRunAsService";
			chkRunAsService.Size = new System.Drawing.Size(155, 17);
			chkRunAsService.TabIndex = 0;
			chkRunAsService.Text = "R&un as a Windows Service";
			chkRunAsService.UseVisualStyleBackColor = true;
			chkRunAsService.CheckedChanged += new System.EventHandler(OnButtonClick_RunAsService);
			// 
			// tabUsers
			// 
			tabUsers.Controls.Add(groupBox1);
			tabUsers.Location = new System.Drawing.Point(4, 22);
			tabUsers.Name = "tabUsers";
			tabUsers.Padding = new System.Windows.Forms.Padding(3);
			tabUsers.Size = new System.Drawing.Size(521, 359);
			tabUsers.TabIndex = 1;
			tabUsers.Text = "Users";
			tabUsers.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			groupBox1.Controls.Add(dgvUsers);
			groupBox1.Controls.Add(btnAddUser);
			groupBox1.Controls.Add(btnEditUser);
			groupBox1.Controls.Add(btnDeleteUser);
			groupBox1.Location = new System.Drawing.Point(6, 6);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(512, 347);
			groupBox1.TabIndex = 13;
			groupBox1.TabStop = false;
			groupBox1.Text = "User Information";
			// 
			// dgvUsers
			// 
			dgvUsers.AllowUserToAddRows = false;
			dgvUsers.AllowUserToDeleteRows = false;
			dgvUsers.AllowUserToResizeRows = false;
			dgvUsers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			dgvUsers.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			dgvUsers.BackgroundColor = System.Drawing.SystemColors.Window;
			dgvUsers.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopCenter;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			dgvUsers.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			dgvUsers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dgvUsers.Columns.AddRange(new DataGridViewColumn[] {
            colName,
            colComFile,
            colAppName,
            colConnMode,
            colAuthMode});
			dgvUsers.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			dgvUsers.Location = new System.Drawing.Point(6, 19);
			dgvUsers.MultiSelect = false;
			dgvUsers.Name = "dgvUsers";
			dgvUsers.ReadOnly = true;
			dgvUsers.RowHeadersVisible = false;
			dgvUsers.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			dgvUsers.Size = new System.Drawing.Size(433, 322);
			dgvUsers.TabIndex = 4;
			dgvUsers.SelectionChanged += new EventHandler(dgvUsers_SelectionChanged);
			// 
			// colName
			// 
			colName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			colName.FillWeight = 65.65627F;
			colName.HeaderText = "Name";
			colName.Name = "colName";
			colName.ReadOnly = true;
			colName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			colName.Width = 60;
			// 
			// colComFile
			// 
			colComFile.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			colComFile.FillWeight = 7.320297F;
			colComFile.HeaderText = "Company File";
			colComFile.Name = "colComFile";
			colComFile.ReadOnly = true;
			colComFile.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// colAppName
			// 
			colAppName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			colAppName.FillWeight = 112.7326F;
			colAppName.HeaderText = "Application Name";
			colAppName.Name = "colAppName";
			colAppName.ReadOnly = true;
			colAppName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// colConnMode
			// 
			colConnMode.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			colConnMode.FillWeight = 7.320297F;
			colConnMode.HeaderText = "Connection Mode";
			colConnMode.MinimumWidth = 100;
			colConnMode.Name = "colConnMode";
			colConnMode.ReadOnly = true;
			colConnMode.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// colAuthMode
			// 
			colAuthMode.HeaderText = "Auth Mode";
			colAuthMode.Name = "colAuthMode";
			colAuthMode.ReadOnly = true;
			colAuthMode.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// btnAddUser
			// 
			btnAddUser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			btnAddUser.Location = new System.Drawing.Point(445, 19);
			btnAddUser.Name = "btnAddUser";
			btnAddUser.Size = new System.Drawing.Size(61, 23);
			btnAddUser.TabIndex = 1;
			btnAddUser.Text = "&Add";
			btnAddUser.UseVisualStyleBackColor = true;
			btnAddUser.Click += new System.EventHandler(OnButtonClick_AddUser);
			// 
			// btnEditUser
			// 
			btnEditUser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			btnEditUser.Location = new System.Drawing.Point(445, 48);
			btnEditUser.Name = "btnEditUser";
			btnEditUser.Size = new System.Drawing.Size(61, 23);
			btnEditUser.TabIndex = 2;
			btnEditUser.Text = "&Edit";
			btnEditUser.UseVisualStyleBackColor = true;
			btnEditUser.Click += new System.EventHandler(OnButtonClick_EditUser);
			// 
			// btnDeleteUser
			// 
			btnDeleteUser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			btnDeleteUser.Location = new System.Drawing.Point(445, 77);
			btnDeleteUser.Name = "btnDeleteUser";
			btnDeleteUser.Size = new System.Drawing.Size(61, 23);
			btnDeleteUser.TabIndex = 3;
			btnDeleteUser.Text = "&Delete";
			btnDeleteUser.UseVisualStyleBackColor = true;
			btnDeleteUser.Click += new System.EventHandler(OnButtonClick_DeleteUser);
			// 
			// tabCert
			// 
			tabCert.Controls.Add(label7);
			tabCert.Controls.Add(grpCert);
			tabCert.Location = new System.Drawing.Point(4, 22);
			tabCert.Name = "tabCert";
			tabCert.Size = new System.Drawing.Size(521, 359);
			tabCert.TabIndex = 4;
			tabCert.Text = "SSL";
			tabCert.UseVisualStyleBackColor = true;
			// 
			// label7
			// 
			label7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			label7.Location = new System.Drawing.Point(8, 11);
			label7.Name = "label7";
			label7.Size = new System.Drawing.Size(504, 45);
			label7.TabIndex = 36;
			label7.Text = resources.GetString("label7.Text");
			// 
			// grpCert
			// 
			grpCert.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			grpCert.Controls.Add(chkSSLEnabled);
			grpCert.Controls.Add(label10);
			grpCert.Controls.Add(label11);
			grpCert.Controls.Add(label13);
			grpCert.Controls.Add(txtCertSubject);
			grpCert.Controls.Add(label17);
			grpCert.Controls.Add(txtCertPassword);
			grpCert.Controls.Add(txtCertStore);
			grpCert.Controls.Add(txtCertStoreType);
			grpCert.Controls.Add(btnGenerateCert);
			grpCert.Controls.Add(btnSelectCert);
			grpCert.Location = new System.Drawing.Point(3, 59);
			grpCert.Name = "grpCert";
			grpCert.Size = new System.Drawing.Size(515, 180);
			grpCert.TabIndex = 35;
			grpCert.TabStop = false;
			grpCert.Text = "Security Settings";
			// 
			// chkSSLEnabled
			// 
			chkSSLEnabled.AutoSize = true;
			chkSSLEnabled.Location = new System.Drawing.Point(8, 19);
			chkSSLEnabled.Name = "chkSSLEnabled";
			chkSSLEnabled.Size = new System.Drawing.Size(82, 17);
			chkSSLEnabled.TabIndex = 1;
			chkSSLEnabled.Text = "&Enable SSL";
			chkSSLEnabled.UseVisualStyleBackColor = true;
			chkSSLEnabled.CheckedChanged += new EventHandler(chkSSLEnabled_CheckedChanged);
			// 
			// label10
			// 
			label10.AutoSize = true;
			label10.Location = new System.Drawing.Point(5, 120);
			label10.Name = "label10";
			label10.Size = new System.Drawing.Size(96, 13);
			label10.TabIndex = 32;
			label10.Text = "Certificate Subject:";
			// 
			// label11
			// 
			label11.AutoSize = true;
			label11.Location = new System.Drawing.Point(5, 94);
			label11.Name = "label11";
			label11.Size = new System.Drawing.Size(134, 13);
			label11.TabIndex = 30;
			label11.Text = "Certificate Store Password:";
			// 
			// label13
			// 
			label13.AutoSize = true;
			label13.Location = new System.Drawing.Point(5, 42);
			label13.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			label13.Name = "label13";
			label13.Size = new System.Drawing.Size(112, 13);
			label13.TabIndex = 23;
			label13.Text = "Certificate Store Type:";
			// 
			// txtCertSubject
			// 
			txtCertSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			txtCertSubject.BackColor = System.Drawing.SystemColors.Window;
			txtCertSubject.Enabled = false;
			txtCertSubject.Location = new System.Drawing.Point(155, 117);
			txtCertSubject.Name = "txtCertSubject";
			txtCertSubject.ReadOnly = true;
			txtCertSubject.Size = new System.Drawing.Size(354, 20);
			txtCertSubject.TabIndex = 7;
			// 
			// label17
			// 
			label17.AutoSize = true;
			label17.Location = new System.Drawing.Point(5, 68);
			label17.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			label17.Name = "label17";
			label17.Size = new System.Drawing.Size(129, 13);
			label17.TabIndex = 26;
			label17.Text = "Certificate Store Location:";
			// 
			// txtCertPassword
			// 
			txtCertPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			txtCertPassword.BackColor = System.Drawing.SystemColors.Window;
			txtCertPassword.Enabled = false;
			txtCertPassword.Location = new System.Drawing.Point(155, 91);
			txtCertPassword.Name = "txtCertPassword";
			txtCertPassword.PasswordChar = '*';
			txtCertPassword.ReadOnly = true;
			txtCertPassword.Size = new System.Drawing.Size(354, 20);
			txtCertPassword.TabIndex = 6;
			// 
			// txtCertStore
			// 
			txtCertStore.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			txtCertStore.BackColor = System.Drawing.SystemColors.Window;
			txtCertStore.Enabled = false;
			txtCertStore.Location = new System.Drawing.Point(155, 65);
			txtCertStore.Name = "txtCertStore";
			txtCertStore.ReadOnly = true;
			txtCertStore.Size = new System.Drawing.Size(354, 20);
			txtCertStore.TabIndex = 5;
			// 
			// txtCertStoreType
			// 
			txtCertStoreType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			txtCertStoreType.BackColor = System.Drawing.SystemColors.Window;
			txtCertStoreType.Enabled = false;
			txtCertStoreType.Location = new System.Drawing.Point(155, 39);
			txtCertStoreType.Name = "txtCertStoreType";
			txtCertStoreType.ReadOnly = true;
			txtCertStoreType.Size = new System.Drawing.Size(354, 20);
			txtCertStoreType.TabIndex = 4;
			// 
			// btnGenerateCert
			// 
			btnGenerateCert.Enabled = false;
			btnGenerateCert.Location = new System.Drawing.Point(287, 143);
			btnGenerateCert.Name = "btnGenerateCert";
			btnGenerateCert.Size = new System.Drawing.Size(126, 23);
			btnGenerateCert.TabIndex = 3;
			btnGenerateCert.Text = "&Generate Certificate";
			btnGenerateCert.UseVisualStyleBackColor = true;
			btnGenerateCert.Click += new System.EventHandler(OnButtonClick_GenCert);
			// 
			// btnSelectCert
			// 
			btnSelectCert.Enabled = false;
			btnSelectCert.Location = new System.Drawing.Point(155, 143);
			btnSelectCert.Name = "btnSelectCert";
			btnSelectCert.Size = new System.Drawing.Size(126, 23);
			btnSelectCert.TabIndex = 2;
			btnSelectCert.Text = "Select &Certificate";
			btnSelectCert.UseVisualStyleBackColor = true;
			btnSelectCert.Click += new System.EventHandler(OnButtonClick_SelectCert);
			// 
			// tabOther
			// 
			tabOther.Controls.Add(groupBox3);
			tabOther.Controls.Add(loggingOptionsGroupBox);
			tabOther.Location = new System.Drawing.Point(4, 22);
			tabOther.Name = "tabOther";
			tabOther.Size = new System.Drawing.Size(521, 359);
			tabOther.TabIndex = 2;
			tabOther.Text = "Other";
			tabOther.UseVisualStyleBackColor = true;
			// 
			// groupBox3
			// 
			groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			groupBox3.Controls.Add(label2);
			groupBox3.Controls.Add(numPersistentIdleTimeout);
			groupBox3.Controls.Add(chkPersistentConnection);
			groupBox3.Controls.Add(numTimeout);
			groupBox3.Controls.Add(label14);
			groupBox3.Location = new System.Drawing.Point(3, 141);
			groupBox3.Name = "groupBox3";
			groupBox3.Size = new System.Drawing.Size(516, 100);
			groupBox3.TabIndex = 12;
			groupBox3.TabStop = false;
			groupBox3.Text = "QuickBooks Connection Settings";
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(22, 70);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(117, 13);
			label2.TabIndex = 15;
			label2.Text = "I&dle Timeout (seconds):";
			// 
			// numPersistentIdleTimeout
			// 
			numPersistentIdleTimeout.Enabled = false;
			numPersistentIdleTimeout.Location = new System.Drawing.Point(142, 68);
			numPersistentIdleTimeout.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
			numPersistentIdleTimeout.Name = "numPersistentIdleTimeout";
			numPersistentIdleTimeout.Size = new System.Drawing.Size(70, 20);
			numPersistentIdleTimeout.TabIndex = 16;
			numPersistentIdleTimeout.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			numPersistentIdleTimeout.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
			// 
			// chkPersistentConnection
			// 
			chkPersistentConnection.AutoSize = true;
			chkPersistentConnection.Location = new System.Drawing.Point(7, 47);
			chkPersistentConnection.Name = "chkPersistentConnection";
			chkPersistentConnection.Size = new System.Drawing.Size(165, 17);
			chkPersistentConnection.TabIndex = 14;
			chkPersistentConnection.Text = "&Enable Persistent Connection";
			chkPersistentConnection.UseVisualStyleBackColor = true;
			chkPersistentConnection.CheckedChanged += new System.EventHandler(chkPersistentConnection_CheckedChanged);
			// 
			// numTimeout
			// 
			numTimeout.Location = new System.Drawing.Point(142, 19);
			numTimeout.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			numTimeout.Name = "numTimeout";
			numTimeout.Size = new System.Drawing.Size(70, 20);
			numTimeout.TabIndex = 13;
			numTimeout.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			numTimeout.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
			// 
			// label14
			// 
			label14.AutoSize = true;
			label14.Location = new System.Drawing.Point(3, 21);
			label14.Name = "label14";
			label14.Size = new System.Drawing.Size(97, 13);
			label14.TabIndex = 12;
			label14.Text = "&Timeout (seconds):";
			// 
			// loggingOptionsGroupBox
			// 
			loggingOptionsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			loggingOptionsGroupBox.Controls.Add(txtLogDir);
			loggingOptionsGroupBox.Controls.Add(chkLogEnable);
			loggingOptionsGroupBox.Controls.Add(fileLabel);
			loggingOptionsGroupBox.Controls.Add(label12);
			loggingOptionsGroupBox.Controls.Add(label8);
			loggingOptionsGroupBox.Controls.Add(btnLogDirBrowse);
			loggingOptionsGroupBox.Controls.Add(cbxLogFormat);
			loggingOptionsGroupBox.Controls.Add(cbxLogLevel);
			loggingOptionsGroupBox.Location = new System.Drawing.Point(3, 7);
			loggingOptionsGroupBox.Name = "loggingOptionsGroupBox";
			loggingOptionsGroupBox.Size = new System.Drawing.Size(516, 128);
			loggingOptionsGroupBox.TabIndex = 1;
			loggingOptionsGroupBox.TabStop = false;
			loggingOptionsGroupBox.Text = "Logging Options";
			// 
			// txtLogDir
			// 
			txtLogDir.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			txtLogDir.BackColor = System.Drawing.SystemColors.Window;
			txtLogDir.Enabled = false;
			txtLogDir.Location = new System.Drawing.Point(80, 42);
			txtLogDir.Name = "txtLogDir";
			txtLogDir.ReadOnly = true;
			txtLogDir.Size = new System.Drawing.Size(354, 20);
			txtLogDir.TabIndex = 2;
			// 
			// chkLogEnable
			// 
			chkLogEnable.AutoSize = true;
			chkLogEnable.Location = new System.Drawing.Point(6, 19);
			chkLogEnable.Name = "chkLogEnable";
			chkLogEnable.Size = new System.Drawing.Size(130, 17);
			chkLogEnable.TabIndex = 0;
			chkLogEnable.Text = "&Write Logs to a Folder";
			chkLogEnable.UseVisualStyleBackColor = true;
			chkLogEnable.CheckedChanged += new System.EventHandler(chkLogEnable_CheckedChanged);
			// 
			// fileLabel
			// 
			fileLabel.AutoSize = true;
			fileLabel.Location = new System.Drawing.Point(3, 45);
			fileLabel.Name = "fileLabel";
			fileLabel.Size = new System.Drawing.Size(39, 13);
			fileLabel.TabIndex = 1;
			fileLabel.Text = "&Folder:";
			// 
			// label12
			// 
			label12.AutoSize = true;
			label12.Location = new System.Drawing.Point(3, 72);
			label12.Name = "label12";
			label12.Size = new System.Drawing.Size(71, 13);
			label12.TabIndex = 4;
			label12.Text = "Log &Rotation:";
			// 
			// label8
			// 
			label8.AutoSize = true;
			label8.Location = new System.Drawing.Point(3, 99);
			label8.Name = "label8";
			label8.Size = new System.Drawing.Size(58, 13);
			label8.TabIndex = 4;
			label8.Text = "Log &Mode:";
			// 
			// btnLogDirBrowse
			// 
			btnLogDirBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			btnLogDirBrowse.Enabled = false;
			btnLogDirBrowse.Location = new System.Drawing.Point(440, 40);
			btnLogDirBrowse.Name = "btnLogDirBrowse";
			btnLogDirBrowse.Size = new System.Drawing.Size(70, 23);
			btnLogDirBrowse.TabIndex = 3;
			btnLogDirBrowse.Text = "&Browse ...";
			btnLogDirBrowse.UseVisualStyleBackColor = true;
			btnLogDirBrowse.Click += new System.EventHandler(OnButtonClick_BrowseLogDir);
			// 
			// cbxLogFormat
			// 
			cbxLogFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			cbxLogFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cbxLogFormat.Enabled = false;
			cbxLogFormat.FormattingEnabled = true;
			cbxLogFormat.Items.AddRange(new object[] {
            "Daily",
            "Weekly",
            "Monthly"});
			cbxLogFormat.Location = new System.Drawing.Point(80, 69);
			cbxLogFormat.Name = "cbxLogFormat";
			cbxLogFormat.Size = new System.Drawing.Size(430, 21);
			cbxLogFormat.TabIndex = 5;
			// 
			// cbxLogLevel
			// 
			cbxLogLevel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			cbxLogLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cbxLogLevel.FormattingEnabled = true;
			cbxLogLevel.Items.AddRange(new object[] {
            "Off",
            "Error",
            "Warning",
            "Info",
            "Verbose"});
			cbxLogLevel.Location = new System.Drawing.Point(80, 96);
			cbxLogLevel.Name = "cbxLogLevel";
			cbxLogLevel.Size = new System.Drawing.Size(430, 21);
			cbxLogLevel.TabIndex = 5;
			// 
			// statusStrip1
			// 
			statusStrip1.Location = new System.Drawing.Point(1, 404);
			statusStrip1.Name = "statusStrip1";
			statusStrip1.Size = new System.Drawing.Size(529, 22);
			statusStrip1.TabIndex = 2;
			statusStrip1.Text = "statusStrip1";
			// 
			// toolStrip1
			// 
			toolStrip1.Items.AddRange(new ToolStripItem[] {
            start,
            restart,
            stop,
            apply,
            toolStripSeparator3,
            exitButton,
            helpButton});
			toolStrip1.Location = new System.Drawing.Point(1, 1);
			toolStrip1.Name = "toolStrip1";
			toolStrip1.Size = new System.Drawing.Size(529, 25);
			toolStrip1.TabIndex = 3;
			toolStrip1.Text = "toolStrip1";
			// 
			// start
			// 
			start.Image = global::nsoftware.InQB.Properties.Resources.PlayHS;
			start.ImageTransparentColor = System.Drawing.Color.Magenta;
			start.Name = "start";
			start.Size = new System.Drawing.Size(51, 22);
			start.Tag = "Start";
			start.Text = "&Start";
			start.Click += new System.EventHandler(OnToolStripClick_Start);
			// 
			// restart
			// 
			restart.Image = global::nsoftware.InQB.Properties.Resources.RepeatHS;
			restart.ImageTransparentColor = System.Drawing.Color.Magenta;
			restart.Name = "restart";
			restart.Size = new System.Drawing.Size(63, 22);
			restart.Text = "&Restart";
			restart.Click += new System.EventHandler(OnToolStripClick_Restart);
			// 
			// stop
			// 
			stop.Enabled = false;
			stop.Image = global::nsoftware.InQB.Properties.Resources.StopHS;
			stop.ImageTransparentColor = System.Drawing.Color.Magenta;
			stop.Name = "stop";
			stop.Size = new System.Drawing.Size(51, 22);
			stop.Tag = "Stop";
			stop.Text = "Sto&p";
			stop.Click += new System.EventHandler(OnToolStripClick_Stop);
			// 
			// apply
			// 
			apply.Enabled = false;
			apply.Image = global::nsoftware.InQB.Properties.Resources.SaveHS;
			apply.ImageTransparentColor = System.Drawing.Color.Magenta;
			apply.Name = "apply";
			apply.Size = new System.Drawing.Size(100, 22);
			apply.Tag = "Save Changes";
			apply.Text = "Sa&ve Changes";
			apply.Click += new System.EventHandler(OnToolStripClick_SaveChanges);
			// 
			// toolStripSeparator3
			// 
			toolStripSeparator3.Name = "toolStripSeparator3";
			toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
			// 
			// exitButton
			// 
			exitButton.Image = global::nsoftware.InQB.Properties.Resources.ExitHS;
			exitButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			exitButton.Name = "exitButton";
			exitButton.Size = new System.Drawing.Size(45, 22);
			exitButton.Text = "E&xit";
			exitButton.Click += new System.EventHandler(OnToolStripClick_Exit);
			// 
			// helpButton
			// 
			helpButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			helpButton.DropDownItems.AddRange(new ToolStripItem[] {
            contentsToolStripMenuItem,
            toolStripMenuItem1,
            aboutToolStripMenuItem});
			helpButton.Image = global::nsoftware.InQB.Properties.Resources.Help;
			helpButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			helpButton.Name = "helpButton";
			helpButton.Size = new System.Drawing.Size(61, 22);
			helpButton.Text = "&Help";
			// 
			// contentsToolStripMenuItem
			// 
			contentsToolStripMenuItem.Name = "contentsToolStripMenuItem";
			contentsToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
			contentsToolStripMenuItem.Text = "&Contents";
			contentsToolStripMenuItem.Click += new System.EventHandler(OnToolStripClick_Help);
			// 
			// toolStripMenuItem1
			// 
			toolStripMenuItem1.Name = "toolStripMenuItem1";
			toolStripMenuItem1.Size = new System.Drawing.Size(119, 6);
			// 
			// aboutToolStripMenuItem
			// 
			aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			aboutToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
			aboutToolStripMenuItem.Text = "&About";
			aboutToolStripMenuItem.Click += new System.EventHandler(OnToolStripClick_About);
			// 
			// notifyIcon
			// 
			notifyIcon.ContextMenuStrip = trayMenu;
			notifyIcon.Visible = true;
			notifyIcon.DoubleClick += new System.EventHandler(OnTrayIconDoubleClick);
			// 
			// trayMenu
			// 
			trayMenu.Items.AddRange(new ToolStripItem[] {
            configureToolStripMenuItem,
            startToolStripMenuItem,
            stopToolStripMenuItem,
            toolStripSeparator2,
            helpToolStripMenuItem,
            aboutToolStripMenuItem1,
            toolStripSeparator1,
            exitToolStripMenuItem});
			trayMenu.Name = "trayMenu";
			trayMenu.Size = new System.Drawing.Size(108, 148);
			// 
			// configureToolStripMenuItem
			// 
			configureToolStripMenuItem.Name = "configureToolStripMenuItem";
			configureToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
			configureToolStripMenuItem.Text = "&Open";
			configureToolStripMenuItem.Click += new System.EventHandler(OnContextMenuItemClick_Open);
			// 
			// startToolStripMenuItem
			// 
			startToolStripMenuItem.Name = "startToolStripMenuItem";
			startToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
			startToolStripMenuItem.Text = "&Start";
			startToolStripMenuItem.Click += new System.EventHandler(OnToolStripClick_Start);
			// 
			// stopToolStripMenuItem
			// 
			stopToolStripMenuItem.Name = "stopToolStripMenuItem";
			stopToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
			stopToolStripMenuItem.Text = "Sto&p";
			stopToolStripMenuItem.Click += new System.EventHandler(OnToolStripClick_Stop);
			// 
			// toolStripSeparator2
			// 
			toolStripSeparator2.Name = "toolStripSeparator2";
			toolStripSeparator2.Size = new System.Drawing.Size(104, 6);
			// 
			// helpToolStripMenuItem
			// 
			helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			helpToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
			helpToolStripMenuItem.Text = "&Help";
			helpToolStripMenuItem.Click += new System.EventHandler(OnToolStripClick_Help);
			// 
			// aboutToolStripMenuItem1
			// 
			aboutToolStripMenuItem1.Name = "aboutToolStripMenuItem1";
			aboutToolStripMenuItem1.Size = new System.Drawing.Size(107, 22);
			aboutToolStripMenuItem1.Text = "&About";
			aboutToolStripMenuItem1.Click += new System.EventHandler(OnToolStripClick_About);
			// 
			// toolStripSeparator1
			// 
			toolStripSeparator1.Name = "toolStripSeparator1";
			toolStripSeparator1.Size = new System.Drawing.Size(104, 6);
			// 
			// exitToolStripMenuItem
			// 
			exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			exitToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
			exitToolStripMenuItem.Text = "&Exit";
			exitToolStripMenuItem.Click += new System.EventHandler(OnToolStripClick_Exit);
			// 
			// ConnectorUI
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(530, 426);
			Controls.Add(toolStrip1);
			Controls.Add(statusStrip1);
			Controls.Add(tcMain);
			Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			MinimumSize = new System.Drawing.Size(546, 354);
			Name = "ConnectorUI";
			Padding = new System.Windows.Forms.Padding(1, 1, 0, 0);
			Load += new System.EventHandler(ConnectorUI_Load);
			FormClosing += new System.Windows.Forms.FormClosingEventHandler(ConnectorUI_FormClosing);
			Resize += new System.EventHandler(ConnectorUI_Resize);
			HelpRequested += new System.Windows.Forms.HelpEventHandler(ConnectorUI_HelpRequested);
			tcMain.ResumeLayout(false);
			tabService.ResumeLayout(false);
			groupBox5.ResumeLayout(false);
			this.statusContextMenuStrip.ResumeLayout(false);
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numPort)).EndInit();
			tabUsers.ResumeLayout(false);
			groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvUsers)).EndInit();
			tabCert.ResumeLayout(false);
			grpCert.ResumeLayout(false);
			grpCert.PerformLayout();
			tabOther.ResumeLayout(false);
			groupBox3.ResumeLayout(false);
			groupBox3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numPersistentIdleTimeout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numTimeout)).EndInit();
			loggingOptionsGroupBox.ResumeLayout(false);
			loggingOptionsGroupBox.PerformLayout();
			toolStrip1.ResumeLayout(false);
			toolStrip1.PerformLayout();
			trayMenu.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion		
	}
}
