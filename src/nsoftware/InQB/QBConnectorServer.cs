/*
 * Tracks and controls the connector when it runs as an ordinary process rather than as a service.
 * The state starts idle and is set to starting or stopping by Start and Stop, while CheckState
 * settles it to started or stopped from the process checks. Every change of State raises
 * StateChanged. Start acts only from the stopped state and Stop only from the started state, so
 * CheckState must have run at least once before either does anything.
 */
using System;

namespace nsoftware.InQB
{
    public class QBConnectorServer
    {
        public const int STATE_IDLE = -1;
        public const int STATE_STOPPED = 0;
        public const int STATE_STARTING = 1;
        public const int STATE_STARTED = 2;
        public const int STATE_STOPPING = 3;

        private static QBConnectorServer m_Instance = null;

        /// <summary>
        /// Process id of the connector, or -1 when none is known.
        /// </summary>
        private int m_PID = -1;
        private int m_State = STATE_IDLE;

        private QBConnectorServer()
        {
        }

        public static QBConnectorServer Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new QBConnectorServer();
                    // Looks up an already running process, so a connector started earlier is
                    // recognised.
                    m_Instance.m_PID = Utils.GetQBConnectorProcId(Configs.Instance.ExeFileName);
                }
                
                return m_Instance;
            }
        }

        public void Start()
        {
            if (CanStart)
            {
                State = STATE_STARTING;
                // State stays at starting after this; only CheckState moves it to started.
                m_PID = Utils.Run(Configs.Instance.ExeFilePath, "-configfile");

                // Wait for it started..
                for (int i = 0; i < 50; ++i)
                {
                    // Polls at most 50 times; a pass where the process check reports running skips
                    // the 100 ms wait, and the loop stops early, logging the message, once the
                    // utility records an error.
                    if (Utils.IsQBExeRunning())
                        continue;

                    Utils.Wait(100);

                    if (Utils.LastErrorMessage.Length > 0)
                    {
                        Log.Error(Utils.LastErrorMessage);
                        break;
                    }
                }
            }
        }

        public void Stop()
        {
            if (CanStop)
            {
                State = STATE_STOPPING;
                Utils.TerminateQBExe();
                
                for (int i = 0; i < 50; ++i)
                {
                    // Sleeps 100 ms on each of the 50 passes where the process still reports
                    // running, so the wait lasts at most about five seconds.
                    if (Utils.IsQBExeRunning())
                        Utils.Wait(100);
                }
            }
        }

        public void Restart()
        {
            Stop();

            // Stop leaves the state at stopping, so CheckState is polled every 100 ms until it
            // reports stopped and Start is allowed.
            while (!CanStart)
            {
                Utils.Wait(100);
                CheckState();
            }

            Start();
        }

        public bool IsStarted
        {
            get { return CanStop; }
        }

        public bool CanStart
        {
            get { return m_State == STATE_STOPPED; }
        }

        public bool CanStop
        {
            get { return m_State == STATE_STARTED; }
        }

        public bool CanRestart
        {
            get { return CanStop; }
        }

        public int State
        {
            get { return m_State; }
            set
            {
                // Assigning the current value raises no event.
                if (value == m_State)
                    return;

                m_State = value;
                fireStateChanged();
            }
        }

        /// <summary>
        /// Looks up the PID if none is known, then sets started when the process check reports
        /// running; otherwise it clears the PID and sets stopped.
        /// </summary>
        public void CheckState()
        {
            if (m_PID == -1)
            {
                m_PID = Utils.GetQBConnectorProcId(Configs.Instance.ExeFileName);
            }

            if (m_PID == -1)
            {
                State = STATE_STOPPED;
                return;
            }

            if (Utils.IsQBExeRunning())
            {
                State = STATE_STARTED;
                return;
            }

            m_PID = -1;
            State = STATE_STOPPED;

            return;
        }

        private void fireStateChanged()
        {
            if (StateChanged != null)
                StateChanged(this, EventArgs.Empty);
        }

        public event EventHandler StateChanged;
    }
}
