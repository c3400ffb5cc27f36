/*
 * Shows a message box with the service name from Configs and a fixed version text, titled "About"
 * plus that name.
 */
using System;
using System.Windows.Forms;

namespace nsoftware.InQB
{
    public static class AboutDlg
    {
        public static void ShowAbout()
        {
            string title = Configs.Instance.ServiceName;
            MessageBox.Show(String.Format("{0}{1}Version: {2}.{3}", title, Environment.NewLine, "6.0", "5050"), "About " + title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
