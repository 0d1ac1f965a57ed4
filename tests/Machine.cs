using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using PrinterUtility;
using Xunit;

// The tests share CUPS's default printer, PrinterList.xml and the settings.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the tests read and set on this machine: CUPS, the printer list and the network.
/// .ci/run installs the printers Office, Lab and Hall.
/// </summary>
static class Machine
{
    public static readonly string PrinterList = Path.Combine(Application.StartupPath, "PrinterList.xml");

    public static string Run(string tool, string arguments)
    {
        ProcessStartInfo start = new ProcessStartInfo(tool, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
        using (Process process = Process.Start(start))
        {
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }

    public static string DefaultPrinter()
    {
        return Run("lpstat", "-d").Trim().Split(' ').Last();
    }

    /// <summary>
    /// The first wired interface with an IPv4 address, and its configuration.
    /// </summary>
    public static NetworkInterface Wired(out NetworkAdapterConfiguration network)
    {
        foreach (NetworkInterface ni in NetworkHelper.GetNetworkInterfaces())
        {
            network = NetworkHelper.GetNetworkAdapterConfiguration(ni);
            if (network.NetworkAddress != null)
                return ni;
        }
        throw new InvalidOperationException("no wired interface with IPv4");
    }

    /// <summary>
    /// Writes PrinterList.xml; each row is printer name, network ID and subnet mask.
    /// </summary>
    public static void WritePrinterList(params object[][] rows)
    {
        PrinterDataSet dsPrinter = new PrinterDataSet();
        foreach (object[] row in rows)
            dsPrinter.Printer.Rows.Add(row);
        dsPrinter.WriteXml(PrinterList);
    }
}

/// <summary>
/// Answers every message box shown while it lives, and keeps their captions.
/// </summary>
sealed class MessageBoxes : IDisposable
{
    public readonly List<string> Captions = new List<string>();
    private readonly Timer _Timer = new Timer { Interval = 200 };

    public MessageBoxes(DialogResult answer)
    {
        _Timer.Tick += delegate
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                Captions.Add(box.Text);
                box.DialogResult = answer;
            }
        };
        _Timer.Start();
    }

    public void Dispose()
    {
        _Timer.Dispose();
    }
}
