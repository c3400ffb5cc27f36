using System;
using System.Windows.Forms;

namespace nsoftware.InQB
{
    public static class AboutDlg
    {
        public static void ShowAbout()
        {
            MessageBox.Show(String.Format("QB Connector V6{0}Version: {1}.{2}", Environment.NewLine, "6.0", "5050"), "About QB Connector V6", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
