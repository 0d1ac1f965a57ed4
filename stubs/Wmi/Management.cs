// Stand-in for the members of System.Management (WMI) that PrinterUtility calls, for machines
// without WMI. The class Win32_Printer is answered from the local CUPS through its tools.
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementScope
    {
        public ManagementScope(string path) { }

        /// <summary>
        /// The local CUPS needs no connection; its tools are asked on each query.
        /// </summary>
        public void Connect() { }
    }

    public class ManagementObjectSearcher
    {
        private readonly string _Query;

        public ManagementObjectSearcher(string query)
        {
            _Query = query;
        }

        /// <summary>
        /// One Win32_Printer row for each printer that `lpstat -p` lists.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            if (_Query.IndexOf("Win32_Printer", StringComparison.OrdinalIgnoreCase) < 0)
                throw new NotSupportedException("Only Win32_Printer is answered: " + _Query);

            ManagementObjectCollection printers = new ManagementObjectCollection();
            int exitCode;
            // Lines read "printer NAME is idle.  enabled since …", "printer NAME now printing …"
            // or "printer NAME disabled since …".
            foreach (string line in Cups.Run("lpstat", "-p", out exitCode).Split('\n'))
            {
                string[] words = line.Split(' ');
                if (words.Length < 3 || words[0] != "printer")
                    continue;

                bool disabled = words[2] == "disabled";
                ushort status = (ushort)(disabled ? 7 : words[2] == "now" ? 4 : 3);
                printers.Add(new ManagementObject(words[1], disabled, status));
            }
            return printers;
        }
    }

    public class ManagementObjectCollection : List<ManagementObject> { }

    public class ManagementBaseObject
    {
        private readonly PropertyDataCollection _Properties = new PropertyDataCollection();

        public PropertyDataCollection Properties
        {
            get { return _Properties; }
        }

        public object this[string propertyName]
        {
            get { return _Properties[propertyName].Value; }
        }
    }

    public class PropertyDataCollection : Dictionary<string, PropertyData>
    {
        public PropertyDataCollection() : base(StringComparer.OrdinalIgnoreCase) { }
    }

    public class PropertyData
    {
        public object Value;
    }

    public class InvokeMethodOptions { }

    public class ManagementObject : ManagementBaseObject
    {
        private readonly string _DeviceID;

        /// <summary>
        /// Opens a path such as win32_printer.DeviceId='NAME', whose key escapes \ and ' with \.
        /// </summary>
        public ManagementObject(string path)
        {
            int start = path.IndexOf('\'') + 1;
            _DeviceID = Regex.Replace(path.Substring(start, path.Length - start - 1), @"\\(.)", "$1");
        }

        internal ManagementObject(string name, bool workOffline, ushort printerStatus)
        {
            _DeviceID = name;
            Properties["Name"] = new PropertyData { Value = name };
            Properties["DeviceID"] = new PropertyData { Value = name };
            Properties["WorkOffline"] = new PropertyData { Value = workOffline };
            Properties["PrinterStatus"] = new PropertyData { Value = printerStatus };
        }

        /// <summary>
        /// SetDefaultPrinter makes the printer the user's default with `lpoptions -d`; its
        /// ReturnValue is the tool's exit code, boxed as uint like WMI's.
        /// </summary>
        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            if (methodName != "SetDefaultPrinter")
                throw new NotSupportedException("Only SetDefaultPrinter is answered: " + methodName);

            int exitCode;
            Cups.Run("lpoptions", "-d \"" + _DeviceID + "\"", out exitCode);
            ManagementBaseObject result = new ManagementBaseObject();
            result.Properties["ReturnValue"] = new PropertyData { Value = (uint)exitCode };
            return result;
        }
    }

    internal static class Cups
    {
        /// <summary>
        /// Runs a CUPS tool in the C locale, whose wording Get reads, and returns what it printed.
        /// </summary>
        internal static string Run(string tool, string arguments, out int exitCode)
        {
            ProcessStartInfo start = new ProcessStartInfo(tool, arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.EnvironmentVariables["LC_ALL"] = "C";
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                exitCode = process.ExitCode;
                return output;
            }
        }
    }
}
