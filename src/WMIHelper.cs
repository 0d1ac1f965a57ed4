using System.Management;
using System.Drawing.Printing;

namespace PrinterUtility
{
    /// <summary>
    /// Helps get the information and status of the printers
    /// installed on the local machine through WMI.
    /// </summary>
    public class WMIHelper
    {
        /// <summary>
        /// A printer is identified by its Win32_Printer row; Name is the key used in this class.
        /// </summary>
        private const string QUERY_ALLPRINTER = @"SELECT * FROM Win32_Printer";
        /// <summary>
        /// This method returns the ManagementObjectCollection of all the
        /// printers found in Win32_Printer
        /// </summary>
        /// <param name="paramQuery">Query requested by the caller</param>
        /// <returns>The ManagementObjectCollection of the printers</returns>
        public static ManagementObjectCollection GetManagementObjects(string paramQuery)
        {
            // Connect to the CIMV2 (Common Information Model) namespace : 
            ManagementScope scope = new ManagementScope(@"\root\cimv2");
            scope.Connect();

            ManagementObjectSearcher objectSearch = new ManagementObjectSearcher(QUERY_ALLPRINTER);
            return objectSearch.Get();
        }
        /// <summary>
        /// Returns all the printers installed on the local machine.
        /// </summary>
        /// <returns>All Printers</returns>
        public static ManagementObjectCollection GetAllPrinters()
        {
            return GetManagementObjects(QUERY_ALLPRINTER);
        }
        /// <summary>
        /// Retrives the printer information of the specified printer name
        /// </summary>
        /// <param name="paramPrinterName">Printer name to get the information of</param>
        /// <returns>Management Object containing information about printer</returns>
        public static ManagementObject GetPrinterInformation(string paramPrinterName)
        {
            string strName = "";
            ManagementObjectCollection mocCollection = GetManagementObjects("SELECT * FROM Win32_Printer WHERE [Name] = '" + paramPrinterName + "'");
            foreach (ManagementObject mo in mocCollection)
            {
                // Names are compared case-insensitively. The first matching row is returned, and
                // null if none matches.
                strName = mo["Name"].ToString().ToLower();
                if (strName.Equals(paramPrinterName.ToLower()))
                {
                    return mo;
                }
            }
            return null;
        }
        /// <summary>
        /// Verify whether the printer is online or not.
        /// </summary>
        public static bool IsPrinterOnline(string paramPrinterName)
        {
            // The printer must exist. A null result from GetPrinterInformation makes the indexer
            // below throw.
            ManagementObject moPrinterInformation = GetPrinterInformation(paramPrinterName);
            // Offline means WorkOffline is true or PrinterStatus equals 7; every other state
            // counts as online. PrinterStatus is a boxed ushort, so it is converted before the
            // comparison.
            if (moPrinterInformation["WorkOffline"].ToString().ToLower().Equals("true") || //wrkOffline
               System.Convert.ToInt32(moPrinterInformation["PrinterStatus"]) == 7)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
