/*
 * Starts the application by creating the main form with the command-line arguments and running its
 * message loop, showing the message and stack trace of any exception that reaches the catch.
 */
using System;
using System.Windows.Forms;

namespace XSpeedTool
{
    static class Program
    {
        public static frmMain _FMain = null;
        /// <summary>
        /// Punto di ingresso principale dell'applicazione.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Must run before any form is created; exceptions in UI event handlers then go to
            // Application.ThreadException rather than to the catch below.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            try
            {
                _FMain = new frmMain(args);
                Application.Run(_FMain);
            }
            catch (Exception x)
            {
                string msg = x.Message + "\n" + x.StackTrace;
                MessageBox.Show(msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
