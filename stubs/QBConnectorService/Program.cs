// Stand-in for QBConnectorService.exe, the connector itself: a host program that is not part of
// this project. It does only what the settings panel relies on:
//   -configfile   reads QBConnectorService.ini beside it, sends its log lines by UDP to 127.0.0.1
//                 at the log port (logport, else port), re-reads the ini when it changes, and runs
//                 until it is ended.
//   -service install|delete|start|stop|auto|manual|disabled
//                 keeps the Windows service's state in QBConnectorService.svc beside it, which the
//                 stand-in `sc` (stubs/sc) reads; start runs -configfile in the background.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

static class Program
{
    static readonly string Exe = typeof(Program).Assembly.Location;
    static readonly string Dir = Path.GetDirectoryName(Exe);
    static readonly string Ini = Path.Combine(Dir, "QBConnectorService.ini");
    static readonly string StateFile = Path.Combine(Dir, "QBConnectorService.svc");
    static readonly string Runtime = Path.Combine(Path.GetTempPath(), "qbconnector-standin", Path.GetFileNameWithoutExtension(Exe));

    static int Main(string[] args)
    {
        if (args.Length >= 2 && args[0] == "-service")
            return Service(args[1]);
        if (args.Length >= 1 && args[0] == "-configfile")
        {
            if (File.Exists("/proc/self/cmdline") && File.ReadAllText("/proc/self/cmdline").Split('\0')[0] != Runtime)
            {
                StartNamed();
                return 0;
            }
            return Run();
        }
        Console.Error.WriteLine("Usage: QBConnectorService -configfile | -service install|delete|start|stop|auto|manual|disabled");
        return 2;
    }

    /// <summary>
    /// Mono names another managed process after its runtime binary ("mono-sgen"), and a process
    /// that it started after that start; the panel finds the connector by its name, as on
    /// Windows. So -configfile runs on in a new process, under a copy of the runtime named after
    /// the connector.
    /// </summary>
    static Process StartNamed()
    {
        if (!File.Exists(Runtime))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Runtime));
            string copy = Runtime + "." + Process.GetCurrentProcess().Id;
            File.Copy("/proc/self/exe", copy, true);
            File.Move(copy, Runtime);
        }
        return Process.Start(new ProcessStartInfo(Runtime, "\"" + Exe + "\" -configfile") { UseShellExecute = false, WorkingDirectory = Dir });
    }

    static Dictionary<string, string> ReadIni(out List<string> users)
    {
        var options = new Dictionary<string, string>();
        users = new List<string>();
        bool global = true;
        foreach (string raw in File.ReadAllLines(Ini))
        {
            string line = raw.Trim();
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                string section = line.Substring(1, line.Length - 2).Trim();
                global = section == "options";
                if (!global) users.Add(section);
            }
            else if (global && !line.StartsWith(";") && line.Contains("="))
            {
                int i = line.IndexOf('=');
                options[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
        }
        return options;
    }

    static string Get(Dictionary<string, string> options, string key, string fallback)
    {
        string value;
        return options.TryGetValue(key, out value) && value.Length > 0 ? value : fallback;
    }

    static int Run()
    {
        using (var udp = new UdpClient())
        {
            DateTime stamp = DateTime.MinValue;
            int logPort = 0;
            while (true)
            {
                DateTime now = File.GetLastWriteTimeUtc(Ini);
                if (now != stamp)
                {
                    List<string> users;
                    var options = ReadIni(out users);
                    string port = Get(options, "port", "2080");
                    logPort = int.Parse(Get(options, "logport", port));
                    var lines = new List<string>();
                    if (stamp != DateTime.MinValue) lines.Add("Configuration file changed, settings reloaded.");
                    lines.Add("Listening on port " + port + ".");
                    lines.Add(users.Count + " user(s) configured: " + string.Join(", ", users) + ".");
                    lines.Add(Get(options, "sslenabled", "false") == "true"
                        ? "SSL enabled with certificate '" + Get(options, "sslcertsubject", "") + "' (" + Get(options, "sslcerttype", "pfx") + ")."
                        : "SSL disabled.");
                    foreach (string line in lines)
                    {
                        byte[] data = Encoding.UTF8.GetBytes(DateTime.Now.ToString("HH:mm:ss") + " " + line);
                        udp.Send(data, data.Length, "127.0.0.1", logPort); // unconnected: no listener is no error
                    }
                    stamp = now;
                }
                Thread.Sleep(500);
            }
        }
    }

    static Dictionary<string, string> ReadState()
    {
        if (!File.Exists(StateFile)) return null;
        return File.ReadAllLines(StateFile).Where(l => l.Contains("=")).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
    }

    static void WriteState(Dictionary<string, string> state)
    {
        File.WriteAllLines(StateFile, state.Select(p => p.Key + "=" + p.Value));
    }

    /// <summary>
    /// Running, as the service manager judges it: marked running and its process still there.
    /// </summary>
    static bool Running(Dictionary<string, string> state)
    {
        int pid;
        if (state["state"] != "running" || !int.TryParse(Get(state, "pid", ""), out pid)) return false;
        try { return !Process.GetProcessById(pid).HasExited; } catch (Exception) { return false; }
    }

    static void StopProcess(Dictionary<string, string> state)
    {
        int pid;
        if (int.TryParse(Get(state, "pid", ""), out pid))
        {
            try { Process.GetProcessById(pid).Kill(); } catch (Exception) { }
        }
        state["state"] = "stopped";
        state["pid"] = "";
    }

    static int Service(string command)
    {
        var state = ReadState();
        if (command == "install")
        {
            if (state != null) return Fail(1073, "The specified service already exists.");
            WriteState(new Dictionary<string, string> { { "state", "stopped" }, { "start", "demand" }, { "pid", "" } });
            return 0;
        }
        if (state == null) return Fail(1060, "The specified service does not exist as an installed service.");
        switch (command)
        {
            case "delete":
                StopProcess(state);
                File.Delete(StateFile);
                return 0;
            case "start":
                if (state["start"] == "disabled") return Fail(1058, "The service cannot be started because it is disabled.");
                if (Running(state)) return Fail(1056, "An instance of the service is already running.");
                state["pid"] = (File.Exists("/proc/self/exe") ? StartNamed() : Process.Start(new ProcessStartInfo(Exe, "-configfile") { UseShellExecute = false })).Id.ToString();
                state["state"] = "running";
                break;
            case "stop":
                if (!Running(state)) return Fail(1062, "The service has not been started.");
                StopProcess(state);
                break;
            case "auto":
            case "disabled":
                state["start"] = command;
                break;
            case "manual":
                state["start"] = "demand";
                break;
            default:
                return Fail(87, "The parameter is incorrect.");
        }
        WriteState(state);
        return 0;
    }

    static int Fail(int code, string message)
    {
        Console.Error.WriteLine("[SC] FAILED " + code + ": " + message);
        return code;
    }
}
