using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using nsoftware.InQB;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ConnectorUI.Tests
{
	/// <summary>
	/// A run folder (the connector stand-in and an ini) made the current directory, with the
	/// program's singletons made anew and the settings loaded, as Program.Main does.
	/// </summary>
	public abstract class ProgramTest : IDisposable
	{
		protected const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
		protected static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
		protected readonly string Dir = Path.Combine(Path.GetTempPath(), "connectorui-" + Guid.NewGuid().ToString("N"));
		protected readonly int LogPort = FreePort();
		private readonly string oldDir = Directory.GetCurrentDirectory();

		protected ProgramTest()
		{
			string stubs = Path.GetFullPath(Path.Combine(Bin, "..", "..", "..", "..", "..", "stubs"));
			if (!Environment.GetEnvironmentVariable("PATH").StartsWith(stubs))
				Environment.SetEnvironmentVariable("PATH", stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
			Directory.CreateDirectory(Dir);
			File.Copy(Path.Combine(Bin, "QBConnectorService.exe"), Path.Combine(Dir, "QBConnectorService.exe"));
			WriteIni("[options]\nport = 2090\ntimeout = 45\nsslenabled = true\nsslcerttype = pfx\nsslcertstore = store.pfx\n" +
				"sslcertpassword = pw\nsslcertsubject = CN=test\nlogenabled = true\nloglevel = 2\nlogdir = /tmp\nlogformat = 1\n" +
				"logport = " + LogPort + "\npersistentenabled = true\npersistentidletimeout = 90\n\n" +
				"[alice]\npassword = a\ncompanyfile = a.qbw\nappname = App A\nconnectionmode = single\nauthmode = 1\n\n" +
				"[bob]\npassword = b\ncompanyfile = b.qbw\nappname = App B\n");
			Directory.SetCurrentDirectory(Dir);
			Reset();
			Configs.Instance.Load();
		}

		public virtual void Dispose()
		{
			Commander.Instance.Stop();
			Utils.TerminateQBExe();
			Directory.SetCurrentDirectory(oldDir);
			Directory.Delete(Dir, true);
		}

		protected void WriteIni(string text)
		{
			File.WriteAllText(Path.Combine(Dir, "QBConnectorService.ini"), text);
		}

		protected static string Ini()
		{
			return File.ReadAllText(Configs.Instance.IniFilePath);
		}

		static int FreePort()
		{
			var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
			int port = ((IPEndPoint)socket.LocalEndPoint).Port;
			socket.Close();
			return port;
		}

		/// <summary>
		/// New Configs, Commander, QBConnectorServer and MornitorService, as in a new process.
		/// </summary>
		protected static void Reset()
		{
			Commander.Instance.Stop();
			typeof(Configs).GetField("m_Instance", Any).SetValue(null, new Configs());
			typeof(Commander).GetField("m_Instance", Any).SetValue(null, Activator.CreateInstance(typeof(Commander), true));
			typeof(QBConnectorServer).GetField("m_Instance", Any).SetValue(null, null);
			typeof(MornitorService).GetField("m_Instance", Any).SetValue(null, null);
		}

		/// <summary>
		/// Opens the window on the UI thread, runs body with it, and ends it as exit() does.
		/// </summary>
		protected static void WithWindow(Action<nsoftware.InQB.ConnectorUI> body)
		{
			OnUiThread(() =>
			{
				var ui = new nsoftware.InQB.ConnectorUI(new string[0]);
				ui.Show();
				try
				{
					body(ui);
				}
				finally
				{
					typeof(nsoftware.InQB.ConnectorUI).GetField("_forceClose", Any).SetValue(ui, true);
					ui.Close();
				}
			});
		}

		protected static string Status(nsoftware.InQB.ConnectorUI ui)
		{
			return Get<RichTextBox>(ui, "rtxtStatus").Text;
		}

		protected static void Idle()
		{
			QBConnectorServer.Instance.CheckState();
		}

		protected static T Get<T>(object target, string field)
		{
			return (T)target.GetType().GetField(field, Any).GetValue(target);
		}

		protected static void Call(object target, string method)
		{
			try
			{
				target.GetType().GetMethod(method, Any).Invoke(target, new object[] { null, EventArgs.Empty });
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		/// <summary>
		/// Runs body on its own STA thread, as the program's UI thread.
		/// </summary>
		protected static void OnUiThread(Action body)
		{
			Exception error = null;
			var thread = new Thread(() => { try { body(); } catch (Exception e) { error = e; } });
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			thread.Join();
			if (error != null)
				throw new Exception("UI thread failed: " + error.Message, error);
		}

		/// <summary>
		/// Runs action; each time a modal dialog is on top it is handed to the next answer (again
		/// when the answer leaves it open). Returns what each said (a message box's text, else
		/// its title).
		/// </summary>
		protected static List<string> Answer(Action action, params Action<Form>[] answers)
		{
			var said = new List<string>();
			var busy = new HashSet<Form>();
			Exception error = null;
			var timer = new System.Windows.Forms.Timer { Interval = 50 };
			timer.Tick += delegate
			{
				Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
				if (top == null || !busy.Add(top))
					return;
				FieldInfo text = top.GetType().GetField("msgbox_text", Any);
				said.Add(text != null ? (string)text.GetValue(top) : top.Text);
				Action<Form> answer = said.Count <= answers.Length ? answers[said.Count - 1] : Reply(DialogResult.Cancel);
				// Posted, so that a dialog the answer opens finds the timer free to tick again.
				top.BeginInvoke(new Action(() =>
				{
					try
					{
						answer(top);
					}
					catch (Exception e)
					{
						error = error ?? e;
						top.DialogResult = DialogResult.Cancel;
					}
					if (top.DialogResult == DialogResult.None) busy.Remove(top);
				}));
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Stop();
				timer.Dispose();
			}
			if (error != null)
				throw new Exception("A dialog's answer failed: " + error.Message, error);
			return said;
		}

		protected static Action<Form> Reply(DialogResult result)
		{
			return form => form.DialogResult = result;
		}

		/// <summary>
		/// Fills a dialog's text boxes by name and clicks its button.
		/// </summary>
		protected static Action<Form> Fill(string button, params string[] nameValues)
		{
			return form =>
			{
				for (int i = 0; i < nameValues.Length; i += 2)
					form.Controls.Find(nameValues[i], true)[0].Text = nameValues[i + 1];
				((Button)form.Controls.Find(button, true)[0]).PerformClick();
			};
		}

		/// <summary>
		/// Handles window messages until done() holds or the time runs out.
		/// </summary>
		protected static bool Pump(Func<bool> done, int ms = 10000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			while (!done() && DateTime.Now < end)
				Utils.Wait(50);
			return done();
		}
	}
}
