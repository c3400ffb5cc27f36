/*
 * Holds the connector's settings in memory as raw strings, reads them from the ini file found next
 * to the service executable, and writes them back. Load parses the file line by line. The options
 * section fills the global fields, and every other section starts a new User that receives the key
 * lines following it. GetData and SetData give typed access to the global fields, applying
 * defaults when a stored string is empty or unparsable. SetData raises the change flag that Save
 * clears after rewriting the file. The shared instance is created by the static constructor, and
 * Load must run before the path properties hold anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace nsoftware.InQB
{
    public class Configs : IUIData
    {
        /// <summary>
        /// Name of the section holding global settings; Load treats every other section name as a
        /// user.
        /// </summary>
        public const string QBCONFIGS_SECTION_GLOBAL = "options";
        public const string CFG_PORT = "port";
        public const string CFG_TIMEOUT = "timeout";
        public const string CFG_LOCALHOST = "localhost";
        public const string CFG_SSLENALED = "sslenabled";
        public const string CFG_CERTTYPE = "sslcerttype";
        public const string CFG_CERTSTORE = "sslcertstore";
        public const string CFG_CERTPASS = "sslcertpassword";
        public const string CFG_CERTSUBJ = "sslcertsubject";
        public const string CFG_LOGENABLED = "logenabled";
        public const string CFG_LOGLEVEL = "loglevel";
        public const string CFG_LOGDIR = "logdir";
        public const string CFG_LOGFORMAT = "logformat";
        public const string CFG_LOGPORT = "logport";
        public const string CFG_RUNASSERVICE = "runasservice";
        public const string CFG_USEINTERACTIVELOGON = "useinteractivelogon";
        public const string CFG_PERSISTENTIDLETIMEOUT = "persistentidletimeout";
        public const string CFG_PERSISTENTENABLED = "persistentenabled";
        public const string CFG_PASS = "password";
        public const string CFG_COMPFILE = "companyfile";
        public const string CFG_APPNAME = "appname";
        public const string CFG_CONNMODE = "connectionmode";
        public const string CFG_AUTHMODE = "authmode";

        /// <summary>
        /// Values stored under logformat; GetData falls back to LOGFORMAT_DAILY when the stored
        /// string is empty or not an integer.
        /// </summary>
        public const int LOGFORMAT_DAILY = 0;
        public const int LOGFORMAT_WEEKLY = 1;
        public const int LOGFORMAT_MONTHLY = 2;

        /// <summary>
        /// Comment lines Save writes before the global values; each line starting with a semicolon
        /// documents one key and its accepted values.
        /// </summary>
        public static readonly string[] GLOBAL_HEADER;
        /// <summary>
        /// Comment lines Save writes under each user's section line, before that user's values.
        /// </summary>
        public static readonly string[] USER_HEADER;

        private static Configs m_Instance;

        /// <summary>
        /// Global values are kept exactly as read from the file or as written by SetData; an empty
        /// string means the key is unset and GetData supplies the default.
        /// </summary>
        private string m_Port = "";
        private string m_Timeout = "";
        private string m_LocalHost = "";
        private string m_Sslenabled = "";
        private string m_Sslcerttype = "";
        private string m_Sslcertstore = "";
        private string m_Sslcertpassword = "";
        private string m_Sslcertsubject = "";
        private string m_Logenabled = "";
        private string m_Loglevel = "";
        private string m_Logdir = "";
        private string m_Logformat = "";
        private string m_LogPort = "";
        private string m_RunAsService = "";
        private string m_UseInteractiveLogon = "";
        private string m_PersistentEnabled = "";
        private string m_PersistentIdleTimeout = "";

        /// <summary>
        /// Filled by initFilePath during Load; empty until then.
        /// </summary>
        private string m_ExeFilePath = "";
        private string m_IniFilePath = "";
        private string m_ExeFileName = "";

        /// <summary>
        /// One entry per non-options section, in file order; Save writes them back in this order.
        /// </summary>
        private List<User> m_Users = new List<User>();
        private bool m_IsChanged = false;

        /// <summary>
        /// Builds both header arrays before creating the shared instance, so Save on that instance
        /// always finds them set.
        /// </summary>
        static Configs()
        {
            GLOBAL_HEADER = new string[]
            {
                "",
                "[options]",
                "",
                ";port = <port>",
                ";timeout = <timeout>",
                ";localhost = <localhost>",
                ";sslenabled = <true|false>",
                ";sslcerttype = <pfx|user|machine>",
                ";sslcertstore = <store>",
                ";sslcertpassword = <password>",
                ";sslcertsubject = <subject>",
                ";logenabled = <true|false>",
                ";loglevel = <0(Off)|1(Error)|2(Warning)|3(Info)|4(Verbose)>",
                ";logdir = <logdir>",
                ";logformat = <0(daily)|1(weekly)|2(monthly)>",
                ";logport = <logport>",
                ";runasservice = <true|false>",
                ";persistentenabled = <true|false>",
                ";persistentidletimeout = <timeout>",
                ""
            };

            USER_HEADER = new string[]
            {
                ";password = <password>",
                ";companyfile = <companyfile>",
                ";appname = <appname>",
                ";connectionmode = <dontcare|single|multi>",
                ";authmode = <0(normal)|1(windows)>",
                ""
            };

            m_Instance = new Configs();
        }

        public Configs()
        {
        }

        /// <summary>
        /// Shared instance that the monitor and server classes read for paths and the service name.
        /// </summary>
        public static Configs Instance
        {
            get { return m_Instance; }
        }

        public string WebSite
        {
            get { return "http://www.connector-vendor.example/ibiz/quickbooks/connector"; }
        }

        public string ServiceName
        {
            get { return "QB Connector V6"; }
        }

        public string ExeFilePath
        {
            get { return m_ExeFilePath; }
        }

        public string IniFilePath
        {
            get { return m_IniFilePath; }
        }

        public string ExeFileName
        {
            get { return m_ExeFileName; }
        }

        public List<User> Users
        {
            get { return m_Users; }
        }

        /// <summary>
        /// Port for logging: the logport value when it parses to zero or more, otherwise the main
        /// port. For example, an empty logport gives -1, so the result is the port setting, or 2080
        /// if port is also unset.
        /// </summary>
        public int LogPort
        {
            get
            {
                int port = getIntValue(m_LogPort, -1);
                if (port < 0)
                    port = (int)GetData(CFG_PORT);
                return port;
            }
        }

        public bool IsChanged
        {
            get { return m_IsChanged; }
        }

        public event EventHandler Changed;

        /// <summary>
        /// Reads the ini file and distributes its lines into the global fields and the user list;
        /// throws when either the ini or the executable cannot be found. Users are appended to the
        /// existing list, and a key repeated within a section keeps its last value.
        /// </summary>
        public void Load()
        {
            if (!initFilePath())
                throw new Exception("Cannot find QBConnectorService.exe and QBConnectorService.ini file in current directory.");

            string[] lines = File.ReadAllLines(IniFilePath);
            bool inUserSection = false;

            for (int i = 0; i < lines.Length; ++i)
            {
                string section, key, value;
                // Each line yields a section name, a key with its value, or neither; lines with
                // neither are skipped.
                Utils.QBParseConfig(lines[i], out section, out key, out value);

                if (!string.IsNullOrEmpty(section))
                {
                    // Section names are compared case-sensitively, so only the exact name options
                    // returns to global mode.
                    inUserSection = !section.Equals(QBCONFIGS_SECTION_GLOBAL);
                    if (inUserSection)
                        m_Users.Add(new User(section));
                }
                else if (!string.IsNullOrEmpty(key))
                {
                    if (inUserSection)
                    {
                        // A key in user mode belongs to the most recently added user; the list
                        // cannot be empty here because entering user mode always adds one.
                        User user = m_Users[m_Users.Count - 1];
                        // Unrecognised keys are ignored in both branches.
                        if (key.Equals(CFG_PASS))
                            user.Password = value;
                        else if (key.Equals(CFG_COMPFILE))
                            user.CompanyFile = value;
                        else if (key.Equals(CFG_APPNAME))
                            user.AppName = value;
                        else if (key.Equals(CFG_CONNMODE))
                            user.ConnMode = value;
                        else if (key.Equals(CFG_AUTHMODE))
                            user.AuthMode = value;
                    }
                    else
                    {
                        if (key.Equals(CFG_PORT))
                            m_Port = value;
                        else if (key.Equals(CFG_TIMEOUT))
                            m_Timeout = value;
                        else if (key.Equals(CFG_LOCALHOST))
                            m_LocalHost = value;
                        else if (key.Equals(CFG_SSLENALED))
                            m_Sslenabled = value;
                        else if (key.Equals(CFG_CERTTYPE))
                            m_Sslcerttype = value;
                        else if (key.Equals(CFG_CERTSTORE))
                            m_Sslcertstore = value;
                        else if (key.Equals(CFG_CERTPASS))
                            m_Sslcertpassword = value;
                        else if (key.Equals(CFG_CERTSUBJ))
                            m_Sslcertsubject = value;
                        else if (key.Equals(CFG_LOGENABLED))
                            m_Logenabled = value;
                        else if (key.Equals(CFG_LOGLEVEL))
                            m_Loglevel = value;
                        else if (key.Equals(CFG_LOGDIR))
                            m_Logdir = value;
                        else if (key.Equals(CFG_LOGFORMAT))
                            m_Logformat = value;
                        else if (key.Equals(CFG_LOGPORT))
                            m_LogPort = value;
                        else if (key.Equals(CFG_RUNASSERVICE))
                            m_RunAsService = value;
                        else if (key.Equals(CFG_USEINTERACTIVELOGON))
                            m_UseInteractiveLogon = value;
                        else if (key.Equals(CFG_PERSISTENTENABLED))
                            m_PersistentEnabled = value;
                        else if (key.Equals(CFG_PERSISTENTIDLETIMEOUT))
                            m_PersistentIdleTimeout = value;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole file from the fields: the global header and values, then, for each
        /// user, a bracketed section line, the user header and that user's values. Lines in the old
        /// file that these fields do not hold are not carried over.
        /// </summary>
        public void Save()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Join(Environment.NewLine, GLOBAL_HEADER));
            sb.Append(Environment.NewLine);
            sb.Append(Utils.QBWriteConfig(CFG_PORT, m_Port));
            sb.Append(Utils.QBWriteConfig(CFG_TIMEOUT, m_Timeout));
            sb.Append(Utils.QBWriteConfig(CFG_LOCALHOST, m_LocalHost));
            sb.Append(Utils.QBWriteConfig(CFG_SSLENALED, m_Sslenabled));
            sb.Append(Utils.QBWriteConfig(CFG_CERTTYPE, m_Sslcerttype));
            sb.Append(Utils.QBWriteConfig(CFG_CERTSTORE, m_Sslcertstore));
            sb.Append(Utils.QBWriteConfig(CFG_CERTPASS, m_Sslcertpassword));
            sb.Append(Utils.QBWriteConfig(CFG_CERTSUBJ, m_Sslcertsubject));
            sb.Append(Utils.QBWriteConfig(CFG_LOGENABLED, m_Logenabled));
            sb.Append(Utils.QBWriteConfig(CFG_LOGLEVEL, m_Loglevel));
            sb.Append(Utils.QBWriteConfig(CFG_LOGDIR, m_Logdir));
            sb.Append(Utils.QBWriteConfig(CFG_LOGFORMAT, m_Logformat));
            sb.Append(Utils.QBWriteConfig(CFG_LOGPORT, m_LogPort));
            sb.Append(Utils.QBWriteConfig(CFG_RUNASSERVICE, m_RunAsService));
            sb.Append(Utils.QBWriteConfig(CFG_USEINTERACTIVELOGON, m_UseInteractiveLogon));
            sb.Append(Utils.QBWriteConfig(CFG_PERSISTENTENABLED, m_PersistentEnabled));
            sb.Append(Utils.QBWriteConfig(CFG_PERSISTENTIDLETIMEOUT, m_PersistentIdleTimeout));
            sb.Append(Environment.NewLine);

            for (int i = 0; i < m_Users.Count; ++i)
            {
                User user = m_Users[i];
                sb.Append("[" + user.Name + "]" + Environment.NewLine);
                sb.Append(string.Join(Environment.NewLine, USER_HEADER));
                sb.Append(Environment.NewLine);
                sb.Append(Utils.QBWriteConfig(CFG_PASS, user.Password));
                sb.Append(Utils.QBWriteConfig(CFG_COMPFILE, user.CompanyFile));
                sb.Append(Utils.QBWriteConfig(CFG_APPNAME, user.AppName));
                sb.Append(Utils.QBWriteConfig(CFG_CONNMODE, user.ConnMode));
                sb.Append(Utils.QBWriteConfig(CFG_AUTHMODE, user.AuthMode));
                sb.Append(Environment.NewLine);
            }

            // Write to a temporary file first, then replace the ini file
            string tempPath = IniFilePath + ".writing";
            // A leftover temporary file from an earlier run is removed first, so WriteAllText
            // starts from an empty file.
            if (File.Exists(tempPath))
                File.Delete(tempPath);
            File.WriteAllText(tempPath, sb.ToString());

            // File.Move fails if the target exists, hence the delete; the old ini is removed only
            // after the new content has been fully written to the temporary file.
            if (File.Exists(IniFilePath))
                File.Delete(IniFilePath);
            File.Move(tempPath, IniFilePath);

            // Clears the flag without raising Changed.
            MarkChanged(false);
        }

        /// <summary>
        /// Sets the unsaved-changes flag and raises Changed only on a false-to-true transition, so
        /// repeated edits before a save fire the event once.
        /// </summary>
        public void MarkChanged(bool changed)
        {
            bool becameChanged = changed && !m_IsChanged;
            m_IsChanged = changed;

            if (becameChanged && Changed != null)
                Changed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns the parsed integer, or defaultValue when the string is null, empty or not an
        /// integer; for example, "12" gives 12 and "12a" gives defaultValue.
        /// </summary>
        private int getIntValue(string str, int defaultValue)
        {
            int result = 0;
            if (!string.IsNullOrEmpty(str) && int.TryParse(str, out result))
                return result;
            return defaultValue;
        }

        /// <summary>
        /// Same pattern as getIntValue for booleans; bool.TryParse accepts true and false in any
        /// letter case.
        /// </summary>
        private bool getBoolValue(string str, bool defaultValue)
        {
            bool result = false;
            if (!string.IsNullOrEmpty(str) && bool.TryParse(str, out result))
                return result;
            return defaultValue;
        }

        /// <summary>
        /// Maps a stored certificate type to its numeric code after trimming and lowercasing: user
        /// gives 0, machine gives 1, and pfx, null or any other text gives 2. For example, "
        /// Machine " becomes machine and returns 1.
        /// </summary>
        public int ConvertCertTypeToInt(string certType)
        {
            if (certType == null)
                return 2;

            certType = certType.Trim().ToLower();
            if (certType.Equals("pfx"))
                return 2;
            else if (certType.Equals("user"))
                return 0;
            else if (certType.Equals("machine"))
                return 1;
            else
                return 2;
        }

        /// <summary>
        /// Reverse of ConvertCertTypeToInt for codes 0 to 2; any other code throws.
        /// </summary>
        public string ConvertCertTypeToStr(int certType)
        {
            if (certType == 2)
                return "pfx";
            else if (certType == 0)
                return "user";
            else if (certType == 1)
                return "machine";
            else
                throw new Exception("Unsupported certificate store type.");
        }

        /// <summary>
        /// Locates the ini file and derives the executable path from it, so both files must share a
        /// base name and folder; returns true only when both exist.
        /// </summary>
        private bool initFilePath()
        {
            m_IniFilePath = Utils.QBFindIniFile();
            // String.Replace replaces every occurrence of .ini in the path, not just the
            // extension.
            m_ExeFilePath = m_IniFilePath.Replace(".ini", ".exe");
            m_ExeFileName = Utils.QBGetFileName(m_ExeFilePath);

            return File.Exists(m_IniFilePath) && File.Exists(m_ExeFilePath);
        }

        /// <summary>
        /// Typed read of a global setting by key. Integer and boolean keys are parsed with their
        /// defaults (port 2080, timeout 60, loglevel 3, logformat 0, persistentidletimeout 30,
        /// booleans false), while the certificate and logdir keys return the raw string. Keys
        /// without a case throw NotSupportedException.
        /// </summary>
        public object GetData(string name)
        {
            switch (name)
            {
                case CFG_PORT:
                    return getIntValue(m_Port, 2080);
                case CFG_TIMEOUT:
                    return getIntValue(m_Timeout, 60);
                case CFG_SSLENALED:
                    return getBoolValue(m_Sslenabled, false);
                case CFG_CERTTYPE:
                    return m_Sslcerttype;
                case CFG_CERTSTORE:
                    return m_Sslcertstore;
                case CFG_CERTPASS:
                    return m_Sslcertpassword;
                case CFG_CERTSUBJ:
                    return m_Sslcertsubject;
                case CFG_LOGENABLED:
                    return getBoolValue(m_Logenabled, false);
                case CFG_LOGLEVEL:
                    return getIntValue(m_Loglevel, 3);
                case CFG_LOGDIR:
                    return m_Logdir;
                case CFG_LOGFORMAT:
                    return getIntValue(m_Logformat, 0);
                case CFG_RUNASSERVICE:
                    return getBoolValue(m_RunAsService, false);
                case CFG_PERSISTENTENABLED:
                    return getBoolValue(m_PersistentEnabled, false);
                case CFG_PERSISTENTIDLETIMEOUT:
                    return getIntValue(m_PersistentIdleTimeout, 30);
                default:
                    throw new NotSupportedException("Can not find data '" + name + "'.");
            }
        }

        /// <summary>
        /// Stores a new value for a global key as a string and marks the configuration changed. The
        /// early return compares against GetData's typed result, so setting port to the boxed
        /// integer 2080 while port is unset counts as no change and leaves the field empty. A value
        /// whose type differs from what GetData returns never compares equal, and an unknown name
        /// throws from GetData before the switch.
        /// </summary>
        public void SetData(string name, object val)
        {
            if (GetData(name).Equals(val))
                return;

            switch (name)
            {
                case CFG_PORT:
                    m_Port = val.ToString();
                    MarkChanged(true);
                    break;
                case CFG_TIMEOUT:
                    m_Timeout = val.ToString();
                    MarkChanged(true);
                    break;
                case CFG_SSLENALED:
                    // Boolean values are stored lowercase, so a bool argument is written as true
                    // or false rather than True or False.
                    m_Sslenabled = val.ToString().ToLower();
                    MarkChanged(true);
                    break;
                case CFG_CERTTYPE:
                    m_Sslcerttype = val.ToString();
                    MarkChanged(true);
                    break;
                case CFG_CERTSTORE:
                    m_Sslcertstore = val.ToString();
                    MarkChanged(true);
                    break;
                case CFG_CERTPASS:
                    m_Sslcertpassword = val.ToString();
                    MarkChanged(true);
                    break;
                case CFG_CERTSUBJ:
                    m_Sslcertsubject = val.ToString();
                    MarkChanged(true);
                    break;
                case CFG_LOGENABLED:
                    m_Logenabled = val.ToString().ToLower();
                    MarkChanged(true);
                    break;
                case CFG_LOGLEVEL:
                    m_Loglevel = val.ToString();
                    MarkChanged(true);
                    break;
                case CFG_LOGDIR:
                    m_Logdir = val.ToString();
                    MarkChanged(true);
                    break;
                case CFG_LOGFORMAT:
                    m_Logformat = val.ToString();
                    MarkChanged(true);
                    break;
                case CFG_RUNASSERVICE:
                    m_RunAsService = val.ToString().ToLower();
                    MarkChanged(true);
                    break;
                case CFG_PERSISTENTENABLED:
                    m_PersistentEnabled = val.ToString().ToLower();
                    MarkChanged(true);
                    break;
                case CFG_PERSISTENTIDLETIMEOUT:
                    m_PersistentIdleTimeout = val.ToString();
                    MarkChanged(true);
                    break;
                default:
                    throw new NotSupportedException("Can not find data '" + name + "'.");
            }
        }
    }
}
