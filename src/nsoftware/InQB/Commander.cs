using System;
using System.Text;
using App.Tagging;

namespace nsoftware.InQB
{
    /// <summary>
    /// Listens on this machine at the log port: the connector's log lines arrive there, and so does
    /// a second start's request to show the running window. The panel's own log lines pass through
    /// here too.
    /// </summary>
    public class Commander : IDataSink
    {
        /// <summary>
        /// Datagram a second start sends to show the running window.
        /// </summary>
        private const string ACTIVATE_MAIN_FORM = "QBConnectorUI:ActivateMainForm";

        private static Commander m_Instance = new Commander();

        private UdpBridgeControl m_Listener = null;
        private int m_LogPort = -1;

        public class LogEventArgs : EventArgs
        {
            private string m_Message;

            public LogEventArgs(string message)
            {
                m_Message = message;
            }

            public string Message
            {
                get { return m_Message; }
            }
        }

        public event EventHandler<LogEventArgs> OnLog;

        public event EventHandler OnActiveMainForm;

        private Commander()
        {
        }

        public static Commander Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// Starts listening on 127.0.0.1 at the log port; false when another program holds it.
        /// </summary>
        public bool Start()
        {
            if (m_Listener != null)
                return true;

            m_LogPort = Configs.Instance.LogPort;
            UdpBridgeControl listener = new UdpBridgeControl(this, this);
            listener.SetLocalHost("127.0.0.1");
            listener.SetLocalPort(m_LogPort);
            try
            {
                listener.SetActive(true);
            }
            catch (ControlException)
            {
                return false;
            }
            m_Listener = listener;
            return true;
        }

        public void Stop()
        {
            if (m_Listener == null)
                return;

            m_Listener.SetActive(false);
            m_Listener = null;
        }

        /// <summary>
        /// Re-reads the log port from the saved settings; with restart, a listener on another port
        /// moves to it.
        /// </summary>
        public void LoadConfigs(bool restart)
        {
            if (restart && m_Listener != null && Configs.Instance.LogPort != m_LogPort)
            {
                Stop();
                Start();
            }
        }

        /// <summary>
        /// Asks the panel that listens at the log port to show its window.
        /// </summary>
        public void ActivateMainForm()
        {
            UdpBridgeControl sender = new UdpBridgeControl(null, this);
            sender.SetLocalHost("127.0.0.1");
            sender.SetActive(true);
            try
            {
                sender.SetRemoteHost("127.0.0.1");
                sender.SetRemotePort(Configs.Instance.LogPort);
                sender.SendData(Encoding.UTF8.GetBytes(ACTIVATE_MAIN_FORM));
            }
            finally
            {
                sender.SetActive(false);
            }
        }

        internal void WriteLog(string message)
        {
            if (!message.EndsWith("\n"))
                message += Environment.NewLine;
            if (OnLog != null)
                OnLog(this, new LogEventArgs(message));
        }

        void IDataSink.OnDataReceived(byte[] data, string address, int port)
        {
            string text = Encoding.UTF8.GetString(data);
            if (text == ACTIVATE_MAIN_FORM)
            {
                if (OnActiveMainForm != null)
                    OnActiveMainForm(this, EventArgs.Empty);
            }
            else
            {
                WriteLog(text);
            }
        }

        void IDataSink.OnError(int code, string message)
        {
            Log.Error(message);
        }

        void IDataSink.OnWriteReady()
        {
        }
    }
}
