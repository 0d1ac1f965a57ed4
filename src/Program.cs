using System;
using System.Threading;
using System.Windows.Forms;
using PrinterUtility.Properties;

namespace PrinterUtility
{
    static class Program
    {
        /// <summary>
        /// No argument starts the printer detection; /admin opens only the configuration window.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

            if (args.Length == 1 && args[0].ToLower() == "/admin")
            {
                UserSession.Administration = true;
            }
            else if (args.Length > 0)
            {
                MessageBox.Show(Resources.InvalidCommandLineArguments, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            ShellForm frmShell = new ShellForm();
            frmShell.ShowMessage();
            Application.Run(frmShell);
        }

        /// <summary>
        /// Exceptions that reach the UI thread are logged and shown.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            ExceptionHelper.HandleException(e.Exception);
        }
    }
}
