/*
 * Handles an exception by writing its message and stack trace to the Windows event log under a
 * fixed source, then showing the message in a resource-titled error dialog.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using PrinterUtility.Properties;

namespace PrinterUtility
{
    public class ExceptionHelper
    {
        private ExceptionHelper() { }

        public static void HandleException(Exception ex)
        {
            // Logging first records the error before the modal dialog blocks.
            LogException(ex);

            MessageBox.Show(ex.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void LogException(Exception ex)
        {
            EventLog.WriteEntry("Printer Selection Utility",
                ex.Message + "\n\n" + ex.StackTrace,
                EventLogEntryType.Error);
        }
    }
}
