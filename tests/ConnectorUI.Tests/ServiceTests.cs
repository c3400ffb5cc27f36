/*
 * Covers service mode. Checking Run As Service installs a service through MornitorService, and
 * Start, Stop, Restart and Exit then act on that service instead of a directly launched connector.
 * The service state is kept in QBConnectorService.svc under Dir: the UI creates it by installing,
 * or a test writes it directly to feed GetState one case at a time. SaveRunAsService stores the
 * mode in the settings file and reloads Configs, so a window opened afterwards starts in service
 * mode.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using nsoftware.InQB;
using Xunit;

namespace ConnectorUI.Tests
{
	public class ServiceTests : ProgramTest
	{
		string StateFile
		{
			get { return Path.Combine(Dir, "QBConnectorService.svc"); }
		}

		void SaveRunAsService()
		{
			// The setting is inserted right after the [options] header; if the file had no such
			// header, the replace would change nothing.
			WriteIni(Ini().Replace("[options]", "[options]\nrunasservice = true"));
			Reset();
			Configs.Instance.Load();
		}

		static int State()
		{
			return MornitorService.Instance.GetState();
		}

		[Fact]
		public void CheckingRunAsServiceInstallsTheService()
		{
			WithWindow(ui =>
			{
				var check = Get<CheckBox>(ui, "chkRunAsService");
				check.Checked = true;
				Assert.True(MornitorService.Instance.IsInstalled);
				Assert.True(check.Checked);
				Assert.Equal(MornitorService.STATE_STOPPED, State());
			});
		}

		[Fact]
		public void FailedInstallUnchecksRunAsService()
		{
			// A directory occupying the state file's path makes installation fail, so the checkbox
			// must turn itself back off.
			Directory.CreateDirectory(StateFile);
			WithWindow(ui =>
			{
				var check = Get<CheckBox>(ui, "chkRunAsService");
				check.Checked = true;
				Assert.False(check.Checked);
				Assert.False(MornitorService.Instance.IsInstalled);
			});
		}

		[Fact]
		public void StartAndStopDriveTheInstalledService()
		{
			SaveRunAsService();
			WithWindow(ui =>
			{
				// Loading the saved mode checks the box, which installs the service.
				Assert.True(MornitorService.Instance.IsInstalled);
				Call(ui, "OnToolStripClick_Start");
				// In service mode, Start leaves the service started at once, while the stop button
				// enables only after the UI catches up.
				Assert.Equal(MornitorService.STATE_STARTED, State());
				Assert.True(Pump(() => { Idle(); return Get<ToolStripButton>(ui, "stop").Enabled; }));
				Assert.True(Pump(() => Status(ui).Contains("user(s) configured")), Status(ui));
				Call(ui, "OnToolStripClick_Stop");
				Assert.Equal(MornitorService.STATE_STOPPED, State());
				Assert.Contains("Starting QB Connector Win32 Service... Version: 6.0.5050", Status(ui));
				Assert.Contains("Stopping QB Connector Win32 Service. Version: 6.0.5050", Status(ui));

				// After uninstalling, Start writes an error to the status box, and a direct Stop
				// throws with a fixed message.
				MornitorService.Instance.Uninstall();
				Call(ui, "OnToolStripClick_Start");
				Assert.Contains("Error: QB Connector Win32 Service is not installed.", Status(ui));
				Assert.Equal("The service is not installed.", Assert.Throws<Exception>(() => MornitorService.Instance.Stop()).Message);
			});
		}

		[Fact]
		public void RestartInServiceModeRestartsTheService()
		{
			SaveRunAsService();
			WithWindow(ui =>
			{
				Call(ui, "OnToolStripClick_Start");
				Assert.True(Pump(() => { Idle(); return Get<ToolStripButton>(ui, "restart").Enabled; }));
				int process = Utils.GetQBConnectorProcId("QBConnectorService.exe");
				Call(ui, "OnToolStripClick_Restart");
				Assert.Equal(MornitorService.STATE_STARTED, State());
				// -1 is excluded so the gap between the old and new process does not pass; only a
				// live process with a new id counts.
				Assert.True(Pump(() => { Idle(); int now = Utils.GetQBConnectorProcId("QBConnectorService.exe"); return now != -1 && now != process; }));
				Assert.Contains("Restarting QB Connector Win32 Service. Version: 6.0.5050", Status(ui));
			});
		}

		[Fact]
		public void StateIsReadThroughScAndStartTypeChangesOnlyWhenInstalled()
		{
			// With no state file the service reads as not installed, and changing the start type
			// creates no file.
			Assert.Equal(MornitorService.STATE_NOT_INSTALL, State());
			MornitorService.Instance.Auto();
			Assert.False(File.Exists(StateFile));

			string self = Process.GetCurrentProcess().Id.ToString();
			// The entries come in pairs of state and pid. start_pending reads as starting, running
			// with this process's pid as started, stop_pending as stopping, and stopped as
			// stopped. Running with pid 999999 is expected to read as stopped, so the pid as well
			// as the state word decides.
			var states = new[] { "start_pending", "", "running", self, "stop_pending", "", "stopped", "", "running", "999999" };
			var expected = new[] { MornitorService.STATE_STARTING, MornitorService.STATE_STARTED, MornitorService.STATE_STOPPING, MornitorService.STATE_STOPPED, MornitorService.STATE_STOPPED };
			for (int i = 0; i < expected.Length; i++)
			{
				// Each pass rewrites the whole file with start=demand, so only state and pid vary.
				File.WriteAllText(StateFile, "state=" + states[2 * i] + "\nstart=demand\npid=" + states[2 * i + 1] + "\n");
				Assert.Equal(expected[i], State());
			}

			// Disable, Auto and Manual each rewrite the start line, and Manual is written as
			// demand.
			MornitorService.Instance.Disable();
			Assert.Contains("start=disabled", File.ReadAllText(StateFile));
			MornitorService.Instance.Auto();
			Assert.Contains("start=auto", File.ReadAllText(StateFile));
			MornitorService.Instance.Manual();
			Assert.Contains("start=demand", File.ReadAllText(StateFile));
		}

		[Fact]
		public void SwitchingTheModeWhileStartedMovesTheConnector()
		{
			WithWindow(ui =>
			{
				Idle();
				Call(ui, "OnToolStripClick_Start");
				Assert.True(Pump(() => { Idle(); return QBConnectorServer.Instance.IsStarted; }));
				int process = Utils.GetQBConnectorProcId("QBConnectorService.exe");

				var check = Get<CheckBox>(ui, "chkRunAsService");
				// Turning service mode on and saving while connected moves the connector into the
				// started service under a new process. Turning it off stops the service and starts
				// a direct connector again.
				check.Checked = true;
				Call(ui, "OnToolStripClick_SaveChanges");
				Assert.Equal(MornitorService.STATE_STARTED, State());
				Assert.True(Pump(() => { Idle(); return Utils.GetQBConnectorProcId("QBConnectorService.exe") != process && QBConnectorServer.Instance.IsStarted; }));

				check.Checked = false;
				Call(ui, "OnToolStripClick_SaveChanges");
				Assert.Equal(MornitorService.STATE_STOPPED, State());
				Assert.True(Pump(() => { Idle(); return QBConnectorServer.Instance.IsStarted; }));
				Assert.Contains("runasservice = false", Ini());
			});
		}

		[Fact]
		public void ExitInServiceModeLeavesTheServiceRunning()
		{
			SaveRunAsService();
			OnUiThread(() =>
			{
				var ui = new nsoftware.InQB.ConnectorUI(new string[0]);
				ui.Show();
				Call(ui, "OnToolStripClick_Start");
				// One reply suffices because nothing is unsaved. The window is disposed, yet the
				// service stays started.
				Answer(() => Call(ui, "OnToolStripClick_Exit"), Reply(DialogResult.Yes));
				Assert.True(ui.IsDisposed);
			});
			Assert.Equal(MornitorService.STATE_STARTED, State());
		}
	}
}
