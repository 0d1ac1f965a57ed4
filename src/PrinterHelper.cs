using System;
using System.Collections.Generic;
using System.Management;
using System.Drawing.Printing;
using PrinterUtility.Properties;

namespace PrinterUtility
{
    public class PrinterHelper
    {
        private PrinterHelper() { }

        /// <summary>
        /// This function will select all printer installed in the local machine
        /// </summary>
        /// <returns>List of string having printer names</returns>
        public static List<string> GetInstalledPrinter()
        {
            PrinterSettings.StringCollection installedPrinters = PrinterSettings.InstalledPrinters;
            // An empty printer list is treated as an error and throws, so callers never get an
            // empty list.
            if (installedPrinters.Count == 0)
                throw new Exception("No printer installed in the local system");

            List<string> printerList = new List<string>();

            foreach (string printerName in installedPrinters)
                printerList.Add(printerName);

            return printerList;
        }

        /// <summary>
        /// This function will set the default printer
        /// </summary>
        /// <param name="printerName">printer name</param>
        /// <returns>true if user defined printer become default printer, false otherwise</returns>
        public static bool SetDefaultPrinter(string printerName)
        {
            //verify the printer that whether installed or not
            if (!GetInstalledPrinter().Contains(printerName))
            {
                throw new Exception(Resources.PrinterNotInstalledException);
            }

            // Backslashes and single quotes are escaped because the name goes inside a
            // single-quoted WMI key. A network printer name such as \\srv\p1 would otherwise
            // produce an invalid path.
            string escapedName = printerName.Replace("\\", "\\\\").Replace("'", "\\'");
            string wmiPath = "win32_printer.DeviceId='" + escapedName + "'";

            ManagementObject printer = new ManagementObject(wmiPath);

            try
            {
                ManagementBaseObject result = printer.InvokeMethod("SetDefaultPrinter", null, null);

                if (result == null)
                    throw new Exception("Unable to set default printer.");

                // WMI returns ReturnValue as a boxed uint. It must be unboxed as uint before the
                // cast to int, or a cast exception is thrown.
                int returnValue = (int)(uint)result.Properties["ReturnValue"].Value;

                // A nonzero WMI code comes back as false rather than an exception.
                return returnValue == 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
