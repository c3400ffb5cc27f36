/*
 * Exercises the connector settings window end to end on a UI thread. Each test opens the window
 * over the prepared settings file in Dir, drives its controls and private handlers by name, and
 * answers the dialogs those handlers raise in the order they appear. It then checks the controls,
 * the saved file and the shared Configs and QBConnectorServer instances. Those instances outlive a
 * window, so a test that reloads settings calls Reset before Configs.Instance.Load; otherwise the
 * next window would see the earlier in-memory state. Start, restart and stop finish
 * asynchronously, so the tests poll with Pump until the server reports the wanted state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using nsoftware.InQB;
using Xunit;

namespace ConnectorUI.Tests
{
	public class ProgramTests : ProgramTest
	{
		[Fact]
		public void WindowOpensWithTheIniValuesAndUsers()
		{
			WithWindow(ui =>
			{
				// The expected values mirror the prepared settings file: port 2090, timeout 45,
				// SSL on with a pfx store, logging on at level index 2 and format index 1, service
				// mode off, and a persistent connection with idle timeout 90.
				Assert.Equal(2090, Get<NumericUpDown>(ui, "numPort").Value);
				Assert.Equal(45, Get<NumericUpDown>(ui, "numTimeout").Value);
				Assert.True(Get<CheckBox>(ui, "chkSSLEnabled").Checked);
				Assert.Equal("pfx", Get<TextBox>(ui, "txtCertStoreType").Text);
				Assert.Equal("store.pfx", Get<TextBox>(ui, "txtCertStore").Text);
				Assert.Equal("pw", Get<TextBox>(ui, "txtCertPassword").Text);
				Assert.Equal("CN=test", Get<TextBox>(ui, "txtCertSubject").Text);
				Assert.True(Get<CheckBox>(ui, "chkLogEnable").Checked);
				Assert.Equal(2, Get<ComboBox>(ui, "cbxLogLevel").SelectedIndex);
				Assert.Equal("/tmp", Get<TextBox>(ui, "txtLogDir").Text);
				Assert.Equal(1, Get<ComboBox>(ui, "cbxLogFormat").SelectedIndex);
				Assert.False(Get<CheckBox>(ui, "chkRunAsService").Checked);
				Assert.True(Get<CheckBox>(ui, "chkPersistentConnection").Checked);
				Assert.Equal(90, Get<NumericUpDown>(ui, "numPersistentIdleTimeout").Value);
				var grid = Get<DataGridView>(ui, "dgvUsers");
				// Column 0 holds the user name, and rows follow the order in which users are
				// stored.
				Assert.Equal(new[] { "alice", "bob" }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value));
				Assert.Equal("Single-User", grid.Rows[0].Cells[3].Value);
				Assert.Equal("Windows", grid.Rows[0].Cells[4].Value);
				// Save starts disabled because nothing differs from the loaded file yet.
				Assert.False(Get<ToolStripButton>(ui, "apply").Enabled);
			});
		}

		[Fact]
		public void StartWithoutIniShowsTheLoadErrorAndEnds()
		{
			// Without the settings file, and after resetting the shared instances, the entry
			// point's startup check fails.
			File.Delete(Path.Combine(Dir, "QBConnectorService.ini"));
			Reset();
			OnUiThread(() =>
			{
				// Main runs with no arguments. The single OK reply dismisses the error box, and
				// startup then returns without leaving any form open, as the last assertion
				// confirms.
				var said = Answer(() => typeof(Configs).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }), Reply(DialogResult.OK));
				Assert.Equal(new[] { "Cannot find QBConnectorService.exe and QBConnectorService.ini file in current directory." }, said);
			});
			Assert.Empty(Application.OpenForms.Cast<Form>());
		}

		[Fact]
		public void EditedSettingTurnsOnSaveAndIsSaved()
		{
			WithWindow(ui =>
			{
				var port = Get<NumericUpDown>(ui, "numPort");
				var apply = Get<ToolStripButton>(ui, "apply");
				// Assigning the value that is already loaded raises no change, so Save stays off;
				// only a real difference enables it.
				port.Value = 2090;
				Assert.False(apply.Enabled);
				port.Value = 3001;
				Get<ComboBox>(ui, "cbxLogFormat").SelectedIndex = 2;
				Assert.True(apply.Enabled);
				// Saving writes the file and disables Save again. The reload below proves that
				// both the port and the log format index were stored.
				Call(ui, "OnToolStripClick_SaveChanges");
				Assert.False(apply.Enabled);
			});
			Assert.Contains("port = 3001", Ini());
			// Reset clears the shared state, so Load reads the saved file instead of the in-memory
			// copy.
			Reset();
			Configs.Instance.Load();
			WithWindow(ui =>
			{
				Assert.Equal(3001, Get<NumericUpDown>(ui, "numPort").Value);
				Assert.Equal(2, Get<ComboBox>(ui, "cbxLogFormat").SelectedIndex);
			});
		}

		[Fact]
		public void UsersAreAddedEditedAndDeletedInGridOrder()
		{
			WithWindow(ui =>
			{
				var grid = Get<DataGridView>(ui, "dgvUsers");
				var apply = Get<ToolStripButton>(ui, "apply");
				// The add dialog opens three times. An empty name and the duplicate 'bob' are each
				// rejected with a message box, and the third fill adds carol with an application
				// name.
				grid.CurrentCell = grid.Rows[0].Cells[0];
				var said = Answer(() => Call(ui, "OnButtonClick_AddUser"),
					Fill("btnOK", "txtName", ""), Reply(DialogResult.OK),
					Fill("btnOK", "txtName", "bob"), Reply(DialogResult.OK),
					Fill("btnOK", "txtName", "carol", "txtAppName", "App C"));
				Assert.Equal(new[] { "Add User", "The user name can not be empty.", "Add User", "The user 'bob' already exists.", "Add User" }, said);
				Assert.Equal(new[] { "alice", "bob", "carol" }, Configs.Instance.Users.Select(u => u.Name));
				Assert.Equal("carol", grid.Rows[2].Cells[0].Value);
				// The new user is appended as the third row and becomes the only selected row.
				Assert.Equal(new[] { grid.Rows[2] }, grid.SelectedRows.Cast<DataGridViewRow>());
				// A user added without a chosen connection mode is stored as 'dontcare'.
				Assert.Equal("dontcare", Configs.Instance.Users[2].ConnMode);
				Assert.True(apply.Enabled);
				Call(ui, "OnToolStripClick_SaveChanges");

				// Editing bob (its mode is empty in the file) without a change keeps Save off.
				grid.CurrentCell = grid.Rows[1].Cells[0];
				Answer(() => Call(ui, "OnButtonClick_EditUser"), Fill("btnOK"));
				Assert.False(apply.Enabled);
				User before = Configs.Instance.Users[1];
				Answer(() => Call(ui, "OnButtonClick_EditUser"), Fill("btnOK", "txtCompanyFile", "new.qbw"));
				// A changed edit replaces the User object in the list instead of mutating it, and
				// column 1 of the grid shows the new company file.
				Assert.NotSame(before, Configs.Instance.Users[1]);
				Assert.Equal("new.qbw", grid.Rows[1].Cells[1].Value);
				Assert.True(apply.Enabled);

				grid.CurrentCell = grid.Rows[0].Cells[0];
				// Answering No keeps alice. The next call, answered Yes, removes her from both the
				// list and the grid, and the remaining order is kept.
				Assert.Equal(new[] { "Are you sure you want to delete 'alice'?" }, Answer(() => Call(ui, "OnButtonClick_DeleteUser"), Reply(DialogResult.No)));
				Answer(() => Call(ui, "OnButtonClick_DeleteUser"), Reply(DialogResult.Yes));
				Assert.Equal(new[] { "bob", "carol" }, Configs.Instance.Users.Select(u => u.Name));
				Assert.Equal(new[] { "bob", "carol" }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value));
			});
		}

		[Fact]
		public void StartStopAndRestartRunTheConnectorProcess()
		{
			WithWindow(ui =>
			{
				// Idle runs before toolbar states are read and inside each poll, so the buttons
				// can refresh between checks.
				Idle();
				Assert.True(Get<ToolStripButton>(ui, "start").Enabled);
				Call(ui, "OnToolStripClick_Start");
				Assert.True(Pump(() => { Idle(); return QBConnectorServer.Instance.IsStarted; }));
				Assert.True(Get<ToolStripButton>(ui, "stop").Enabled);
				Assert.True(Get<ToolStripMenuItem>(ui, "stopToolStripMenuItem").Enabled);
				Assert.False(Get<ToolStripButton>(ui, "start").Enabled);
				// This process id must change across Restart, which shows that a new connector
				// process was launched.
				int pid = Utils.GetQBConnectorProcId("QBConnectorService.exe");

				Call(ui, "OnToolStripClick_Restart");
				Assert.True(Pump(() => { Idle(); return QBConnectorServer.Instance.IsStarted; }));
				Assert.NotEqual(pid, Utils.GetQBConnectorProcId("QBConnectorService.exe"));

				Call(ui, "OnToolStripClick_Stop");
				// CanStart turning true, with no connector executable left running, shows that
				// Stop has finished. The status box keeps a line for each of the three actions.
				Assert.True(Pump(() => { Idle(); return QBConnectorServer.Instance.CanStart; }));
				Assert.False(Utils.IsQBExeRunning());
				Assert.True(Get<ToolStripMenuItem>(ui, "startToolStripMenuItem").Enabled);
				Assert.Contains("Starting QB Connector. Version: 6.0.5050", Status(ui));
				Assert.Contains("Restarting QB Connector.", Status(ui));
				Assert.Contains("Stopping QB Connector.", Status(ui));
			});
		}

		[Fact]
		public void StartNeedsAUserAndOffersToSaveFirst()
		{
			WithWindow(ui =>
			{
				Idle();
				// The changed timeout is an unsaved edit, so Start first offers to save. Answering
				// Yes writes timeout = 50 before the connector starts.
				Get<NumericUpDown>(ui, "numTimeout").Value = 50;
				var said = Answer(() => Call(ui, "OnToolStripClick_Start"), Reply(DialogResult.Yes));
				Assert.Equal(new[] { "There are unsaved changes. Would you like to save changes now?" }, said);
				Assert.Contains("timeout = 50", Ini());
				Assert.True(Pump(() => { Idle(); return QBConnectorServer.Instance.IsStarted; }));
				Call(ui, "OnToolStripClick_Stop");

				// Once the in-memory user list is emptied, Start refuses with a single message.
				Configs.Instance.Users.Clear();
				said = Answer(() => Call(ui, "OnToolStripClick_Start"), Reply(DialogResult.OK));
				Assert.Equal(new[] { "At least one user must be configured." }, said);
			});
		}

		[Fact]
		public void StatusBoxShowsTheConnectorsLogAndSaveRestartsIt()
		{
			WithWindow(ui =>
			{
				Idle();
				Call(ui, "OnToolStripClick_Start");
				// The connector's own log, including its user count and names, reaches the status
				// box. The status text is passed as the failure message so a timeout shows what
				// arrived.
				Assert.True(Pump(() => Status(ui).Contains("2 user(s) configured: alice, bob.")), Status(ui));
				Idle();
				int pid = Utils.GetQBConnectorProcId("QBConnectorService.exe");

				Get<NumericUpDown>(ui, "numPort").Value = 2095;
				// Saving while the connector runs restarts it, so the new port appears in its log
				// and the process id changes.
				Call(ui, "OnToolStripClick_SaveChanges");
				Assert.True(Pump(() => Status(ui).Contains("Listening on port 2095")), Status(ui));
				Assert.NotEqual(pid, Utils.GetQBConnectorProcId("QBConnectorService.exe"));

				var status = Get<RichTextBox>(ui, "rtxtStatus");
				// CopyLog copies the selected status text, so everything is selected first.
				// ClearLog then empties the box.
				status.Select(0, status.TextLength);
				Call(ui, "OnToolStripClick_CopyLog");
				Assert.Contains("Restarting QB Connector.", Clipboard.GetText());
				Call(ui, "OnToolStripClick_ClearLog");
				Assert.Equal("", Status(ui));
			});
		}

		[Fact]
		public void SecondStartShowsTheRunningWindowAndEnds()
		{
			int activated = 0;
			// This test process becomes the first instance. A second ConnectorUI.exe started from
			// Bin must exit within 30 seconds, and the first instance must see exactly one
			// OnActiveMainForm event within 5 seconds.
			Assert.True(Commander.Instance.Start());
			Commander.Instance.OnActiveMainForm += delegate { Interlocked.Increment(ref activated); };
			var second = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "ConnectorUI.exe") + "\"") { UseShellExecute = false, WorkingDirectory = Dir });
			Assert.True(second.WaitForExit(30000));
			Assert.True(SpinWait.SpinUntil(() => activated == 1, 5000));
		}

		[Fact]
		public void CertificatesAreGeneratedSelectedAndSaved()
		{
			string pfx = Path.Combine(Dir, "new.pfx");
			WithWindow(ui =>
			{
				// Generating a certificate fills the SSL fields: the subject gains a CN= prefix,
				// and the store path and password come from the dialog.
				Answer(() => Call(ui, "OnButtonClick_GenCert"), Fill("btnOK", "txtSubject", "connector.test", "txtFile", pfx, "txtPassword", "secret"));
				Assert.Equal("CN=connector.test", Get<TextBox>(ui, "txtCertSubject").Text);
				Assert.Equal(pfx, Get<TextBox>(ui, "txtCertStore").Text);
				Assert.Equal("secret", Get<TextBox>(ui, "txtCertPassword").Text);
				Call(ui, "OnToolStripClick_SaveChanges");

				// The selector opens on the saved certificate; a wrong password is reported.
				Get<TextBox>(ui, "txtCertStoreType").Text = "";
				// The selector must open with the saved subject preselected and report the wrong
				// password in a message box. After the right password, a selection and OK, it
				// restores store type pfx and the subject.
				var said = Answer(() => Call(ui, "OnButtonClick_SelectCert"),
					form =>
					{
						Assert.Equal("CN=connector.test", ((ListBox)form.Controls.Find("lstCerts", true)[0]).SelectedItem);
						Fill("btnLoad", "txtPassword", "wrong")(form);
					},
					Reply(DialogResult.OK),
					form =>
					{
						Fill("btnLoad", "txtPassword", "secret")(form);
						((ListBox)form.Controls.Find("lstCerts", true)[0]).SelectedIndex = 0;
						Fill("btnOK")(form);
					});
				Assert.StartsWith("Could not open the certificate store:", said[1]);
				Assert.Equal("pfx", Get<TextBox>(ui, "txtCertStoreType").Text);
				Assert.Equal("CN=connector.test", Get<TextBox>(ui, "txtCertSubject").Text);
				Call(ui, "OnToolStripClick_SaveChanges");
			});
			Assert.Contains("sslcertstore = " + pfx, Ini());
			Assert.Contains("sslcertsubject = CN=connector.test", Ini());
			// Opening the generated file directly checks both the password and the subject: a
			// wrong password throws a cryptographic error, and an unmatched subject throws a plain
			// Exception.
			Assert.Throws<System.Security.Cryptography.CryptographicException>(() => new Certificate(2, System.Text.Encoding.ASCII.GetBytes(pfx), "bad", "CN=connector.test"));
			Assert.Throws<Exception>(() => new Certificate(2, System.Text.Encoding.ASCII.GetBytes(pfx), "secret", "CN=other"));
		}

		[Fact]
		public void CloseHidesToTrayAboutShowsAndExitStopsTheConnector()
		{
			OnUiThread(() =>
			{
				// Closing only hides the window without disposing it, so the tray's Open item can
				// show it again.
				var ui = new nsoftware.InQB.ConnectorUI(new string[0]);
				ui.Show();
				ui.Close();
				Assert.False(ui.Visible);
				Assert.False(ui.IsDisposed);
				Call(ui, "OnContextMenuItemClick_Open");
				Assert.True(ui.Visible);

				Assert.Contains("Version: 6.0.5050", Answer(() => Call(ui, "OnToolStripClick_About"), Reply(DialogResult.OK))[0]);

				// With no program on PATH to open the site, Help writes the failure to the status box.
				string path = Environment.GetEnvironmentVariable("PATH");
				// PATH is narrowed to Dir so the help cannot be opened. It is restored in finally
				// so later tests keep the real PATH.
				Environment.SetEnvironmentVariable("PATH", Dir);
				try { Call(ui, "OnToolStripClick_Help"); }
				finally { Environment.SetEnvironmentVariable("PATH", path); }
				Assert.Contains("Error: An error occurred while attempting to access the help:", Status(ui));

				Idle();
				Call(ui, "OnToolStripClick_Start");
				Assert.True(Pump(() => { Idle(); return QBConnectorServer.Instance.IsStarted; }));
				Get<NumericUpDown>(ui, "numTimeout").Value = 20;
				// Exit asks about unsaved changes first and then asks for confirmation; answering
				// No to both keeps the window. The second Exit declines saving but confirms, which
				// disposes the window and stops the running connector.
				var said = Answer(() => Call(ui, "OnToolStripClick_Exit"), Reply(DialogResult.No), Reply(DialogResult.No));
				Assert.Equal(new[] { "There are unsaved changes. Would you like to save changes now?", "Are you sure you want to exit?" }, said);
				Assert.False(ui.IsDisposed);
				Answer(() => Call(ui, "OnToolStripClick_Exit"), Reply(DialogResult.No), Reply(DialogResult.Yes));
				Assert.True(ui.IsDisposed);
				Assert.False(Utils.IsQBExeRunning());
			});
		}
	}
}
