/*
 * Controls the Windows service that runs the connector by launching its executable with -service
 * subcommands, and reads the service state by service name. Each install, uninstall, start and
 * stop call first waits out any starting or stopping state, then acts only when the observed state
 * calls for it. The executable path is taken from the shared Configs on first access to Instance,
 * so Configs must be loaded before then.
 */
using System;
using System.Linq;

namespace nsoftware.InQB
{
    public class MornitorService
    {
        /// <summary>
        /// State codes produced by GetState; 0 also covers any text GetState does not recognise.
        /// </summary>
        public const int STATE_NOT_INSTALL = 0;
        public const int STATE_STARTING = 1;
        public const int STATE_STARTED = 2;
        public const int STATE_STOPPING = 3;
        public const int STATE_STOPPED = 4;

        private static MornitorService m_Instance = null;

        private string m_ExeFilePath = null;

        private MornitorService(string filePath)
        {
            this.m_ExeFilePath = filePath;
        }

        /// <summary>
        /// Created lazily; the path is fixed at creation and not refreshed if the configuration is
        /// loaded again.
        /// </summary>
        public static MornitorService Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = new MornitorService(Configs.Instance.ExeFilePath);
                
                return m_Instance;
            }
        }

        public void Install()
        {
            // Only execute when service is not installed
            WaitForStableState();
            if (!IsInstalled)
            {
                Utils.ExeCommandAs(m_ExeFilePath, "-service install");
            }
        }

        public void Uninstall()
        {
            // Only execute when service is installed
            WaitForStableState();
            if (IsInstalled)
            {
                Utils.ExeCommandAs(m_ExeFilePath, "-service delete");
            }
        }

        public void Start()
        {
            // Only execute when service is stopped or not installed
            int state = WaitForStableState();
            // A not-installed state also issues start; starting and stopping have already been
            // excluded by the wait.
            if (state == MornitorService.STATE_STOPPED || state == MornitorService.STATE_NOT_INSTALL)
            {
                Utils.ExeCommandAs(m_ExeFilePath, "-service start");
            }
            else if (state == MornitorService.STATE_STARTED)
            {
                return;
            }
        }

        public void Stop()
        {
            // Only execute when service is started
            int state = WaitForStableState();
            if (state == MornitorService.STATE_STARTED)
            {
                Utils.ExeCommandAs(m_ExeFilePath, "-service stop");
            }
            else if (state == MornitorService.STATE_STOPPED)
            {
                return;
            }
            else
            {
                // Reached only for the not-installed state, since the wait rules out starting and
                // stopping.
                throw new Exception("The service is not installed.");
            }
        }

        public bool IsInstalled
        {
            get
            {
                return GetState() != MornitorService.STATE_NOT_INSTALL;
            }
        }

        /// <summary>
        /// Disable, Auto and Manual each pass a start-mode subcommand to the executable and do
        /// nothing when the service is not installed.
        /// </summary>
        public void Disable()
        {
            if (!IsInstalled)
                return;

            Utils.ExeCommandAs(m_ExeFilePath, "-service disabled");
        }

        public void Auto()
        {
            if (!IsInstalled)
                return;

            Utils.ExeCommandAs(m_ExeFilePath, "-service auto");
        }

        public void Manual()
        {
            if (!IsInstalled)
                return;

            Utils.ExeCommandAs(m_ExeFilePath, "-service manual");
        }

        public int GetState()
        {
            string state = Utils.QueryServiceState(Configs.Instance.ServiceName);
            // Matches substrings of the queried text in this order; text matching none of them
            // counts as not installed.
            if (state.Contains("not found"))
                return STATE_NOT_INSTALL;
            else if (state.Contains("starting"))
                return STATE_STARTING;
            else if (state.Contains("started"))
                return STATE_STARTED;
            else if (state.Contains("stopping"))
                return STATE_STOPPING;
            else if (state.Contains("stopped"))
                return STATE_STOPPED;
            else
                return STATE_NOT_INSTALL;
        }

        /// <summary>
        /// Polls every 200 ms while the service is starting or stopping and returns the first other
        /// state; it keeps polling for as long as the transitional state lasts.
        /// </summary>
        private int WaitForStableState()
        {
            int state = GetState();
            while (state == MornitorService.STATE_STARTING || state == MornitorService.STATE_STOPPING)
            {
                Utils.Wait(200);
                state = GetState();
            }

            return state;
        }

    }
}
