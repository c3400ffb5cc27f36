using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace nsoftware.InQB
{
    /// <summary>
    /// Ini file helpers and the process, service and message helpers of the panel.
    /// </summary>
    public static class Utils
    {
        private static string m_LastErrorMessage = "";

        /// <summary>
        /// Error of the last Run; empty when it succeeded.
        /// </summary>
        public static string LastErrorMessage
        {
            get { return m_LastErrorMessage; }
        }

        public static string QBFindIniFile()
        {
            return Path.Combine(Directory.GetCurrentDirectory(), "QBConnectorService.ini");
        }

        public static string QBGetFileName(string path)
        {
            return Path.GetFileName(path);
        }

        /// <summary>
        /// "[name]" gives a section, "key = value" a key and value; blank lines, ";" comments and
        /// other lines give nothing.
        /// </summary>
        public static void QBParseConfig(string line, out string section, out string key, out string value)
        {
            section = key = value = null;
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith(";"))
                return;

            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                section = line.Substring(1, line.Length - 2).Trim();
                return;
            }

            int index = line.IndexOf('=');
            if (index > 0)
            {
                key = line.Substring(0, index).Trim();
                value = line.Substring(index + 1).Trim();
            }
        }

        public static string QBWriteConfig(string key, string value)
        {
            return key + " = " + value + Environment.NewLine;
        }

        /// <summary>
        /// Starts the exe; returns its process id, or -1 with LastErrorMessage set.
        /// </summary>
        public static int Run(string path, string args)
        {
            m_LastErrorMessage = "";
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(path, args);
                info.UseShellExecute = false;
                info.WorkingDirectory = Path.GetDirectoryName(path);
                return Process.Start(info).Id;
            }
            catch (Exception ex)
            {
                m_LastErrorMessage = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Id of a running process of the exe, found by its name; -1 when none runs.
        /// </summary>
        public static int GetQBConnectorProcId(string exeFileName)
        {
            Process[] processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exeFileName));
            return processes.Length > 0 ? processes[0].Id : -1;
        }

        public static bool IsQBExeRunning()
        {
            return GetQBConnectorProcId(Configs.Instance.ExeFileName) != -1;
        }

        public static void TerminateQBExe()
        {
            foreach (Process process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Configs.Instance.ExeFileName)))
            {
                try
                {
                    process.Kill();
                }
                catch (Exception)
                {
                    // Already ended.
                }
            }
        }

        /// <summary>
        /// Waits ms milliseconds while the window keeps handling its messages.
        /// </summary>
        public static void Wait(int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Runs the exe elevated and waits for it to end.
        /// </summary>
        public static void ExeCommandAs(string path, string args)
        {
            ProcessStartInfo info = new ProcessStartInfo(path, args);
            info.UseShellExecute = true;
            info.Verb = "runas";
            info.WorkingDirectory = Path.GetDirectoryName(path);
            using (Process process = Process.Start(info))
            {
                process.WaitForExit();
            }
        }

        /// <summary>
        /// Asks the service manager (sc query) and answers "not found", "starting", "started",
        /// "stopping" or "stopped"; any other answer is returned as sc gave it.
        /// </summary>
        public static string QueryServiceState(string name)
        {
            ProcessStartInfo info = new ProcessStartInfo("sc", "query \"" + name + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.CreateNoWindow = true;
            string output;
            using (Process process = Process.Start(info))
            {
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
            }

            if (output.Contains("1060"))
                return "not found";
            if (output.Contains("START_PENDING"))
                return "starting";
            if (output.Contains("RUNNING"))
                return "started";
            if (output.Contains("STOP_PENDING"))
                return "stopping";
            if (output.Contains("STOPPED"))
                return "stopped";
            return output;
        }

        public static void QBShowUIError(IWin32Window owner, string text)
        {
            MessageBox.Show(owner, text, Configs.Instance.ServiceName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Lays out a dialog's rows, 26 pixels apart: each label at the left with its text, its
        /// field from fieldX to the right edge at 380; tab order label, then field.
        /// </summary>
        public static void AddRows(Control parent, Label[] labels, string[] texts, Control[] fields, int fieldX)
        {
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].AutoSize = true;
                labels[i].Location = new System.Drawing.Point(12, 15 + 26 * i);
                labels[i].Name = "label" + (i + 1);
                labels[i].TabIndex = 2 * i;
                labels[i].Text = texts[i];
                fields[i].Location = new System.Drawing.Point(fieldX, 12 + 26 * i);
                fields[i].Size = new System.Drawing.Size(380 - fieldX, 20);
                fields[i].TabIndex = 2 * i + 1;
                parent.Controls.Add(labels[i]);
                parent.Controls.Add(fields[i]);
            }
        }
    }
}
