using System;

namespace nsoftware.InQB
{
    /// <summary>
    /// The panel's own lines for the status box, handed on through Commander's OnLog.
    /// </summary>
    public static class Log
    {
        public static void Write(string message)
        {
            Commander.Instance.WriteLog(message);
        }

        public static void Error(string message)
        {
            Write("Error: " + message);
        }

        public static void Exception(string message, Exception ex)
        {
            Error(message + " " + ex.Message);
        }
    }
}
