using System;
using System.Windows.Forms;

namespace nsoftware.InQB
{
    static class Program
    {
        /// <summary>
        /// Loads the settings of the current directory and opens the panel; a second start asks the
        /// running panel to show its window and ends.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            try
            {
                Configs.Instance.Load();
            }
            catch (Exception ex)
            {
                Utils.QBShowUIError(null, ex.Message);
                return;
            }

            if (!Commander.Instance.Start())
            {
                Commander.Instance.ActivateMainForm();
                return;
            }

            Application.Run(new ConnectorUI(args));
        }
    }
}
