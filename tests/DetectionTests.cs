/*
 * Exercises printer detection against the machine's wired interface. List rows carry that
 * interface's network address and mask or values meant not to match, and each test reads the
 * resulting default printer back. One test runs the whole program in its own network namespace and
 * reads its event log; another checks the address arithmetic directly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using PrinterUtility;
using Xunit;

public class DetectionTests
{
    private const string OtherNetwork = "0.0.0.0";
    private const string OtherMask = "255.255.255.255";

    [Fact]
    public void ChosenNetworkMakesItsFirstPrinterTheDefaultInSilentMode()
    {
        NetworkAdapterConfiguration mine;
        NetworkInterface wired = Machine.Wired(out mine);
        Machine.WritePrinterList(
            new object[] { "Office", OtherNetwork, mine.SubnetMask },
            new object[] { "Lab", mine.NetworkAddress, mine.SubnetMask },
            new object[] { "Hall", mine.NetworkAddress, mine.SubnetMask });
        // Office is made the default first, so a later default of Lab or Hall shows the detection
        // acted.
        Machine.Run("lpoptions", "-d Office");
        // Office's row uses another network, so Lab is the first matching row and is what silent
        // mode should choose.
        UserSession.SilentMode = true;

        // The hidden shell starts the detection; its network dialog must come up on this thread.
        bool? onUiThread = null;
        // A Windows Forms timer ticks on this thread, and only while the loop below pumps messages
        // with DoEvents.
        using (Timer answer = new Timer { Interval = 200 })
        using (ShellForm shell = new ShellForm())
        {
            answer.Tick += delegate
            {
                foreach (NetworkSelectionForm frmInterface in Application.OpenForms.OfType<NetworkSelectionForm>().ToList())
                {
                    onUiThread = !frmInterface.InvokeRequired;
                    // The dialog's controls are touched only when it belongs to this thread,
                    // picking the wired interface by its position in
                    // NetworkHelper.GetNetworkInterfaces().
                    if (onUiThread == true)
                    {
                        ((ComboBox)frmInterface.Controls["cmbNetworks"]).SelectedIndex = Array.FindIndex(NetworkHelper.GetNetworkInterfaces(), ni => ni.Name == wired.Name);
                        ((Button)frmInterface.Controls["btnSelect"]).PerformClick();
                    }
                }
            };
            answer.Start();
            // Waits at most 100 rounds of 100 ms, about 10 seconds, leaving early if a dialog
            // turns up on another thread or the default becomes Lab.
            for (int wait = 0; wait < 100 && onUiThread != false && Machine.DefaultPrinter() != "Lab"; wait++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
        }

        // Null here means no network dialog appeared at all, which also fails the assert.
        Assert.True(onUiThread);
        Assert.Equal(wired.Name, NetworkSelectionForm.SelectedInterface.Name);
        Assert.Equal("Lab", Machine.DefaultPrinter());
    }

    [Fact]
    public void DetectionWithoutAWiredInterfaceLogsItsError()
    {
        // The program runs in a network namespace of its own, which holds only the loopback.
        string program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrinterUtility.exe");
        // Deleted first so the wait below sees only files written by this run.
        string events = Path.Combine(Path.GetTempPath(), "PrinterUtilityEvents", "Application");
        if (Directory.Exists(events))
            Directory.Delete(events, true);
        new PrinterDataSet().WriteXml(Path.Combine(Path.GetDirectoryName(program), "PrinterList.xml"));
        ProcessStartInfo start = new ProcessStartInfo("unshare", "-n sh -c \"ip link set lo up && exec mono \\\"$0\\\"\" \"" + program + "\"") { UseShellExecute = false };
        // MONO_IOMAP lets the program's backslash paths resolve on this file system, and the event
        // log setting stores the log as files under the temp folder.
        start.EnvironmentVariables["MONO_IOMAP"] = "all";
        start.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Path.GetDirectoryName(events);
        using (Process process = Process.Start(start))
        {
            // Waits up to 150 rounds of 100 ms for the first log file, then half a second more
            // before killing the program.
            for (int wait = 0; wait < 150 && !(Directory.Exists(events) && Directory.GetFiles(events).Any()); wait++)
                System.Threading.Thread.Sleep(100);
            System.Threading.Thread.Sleep(500);
            process.Kill();
        }

        Assert.Contains("Index was outside the bounds of the array.", File.ReadAllText(Directory.GetFiles(events).Single()));
    }

    [Fact]
    public void SingleMatchBecomesTheDefaultWithoutTheList()
    {
        NetworkAdapterConfiguration mine;
        // Setting the static choice directly means the form needs no network dialog.
        NetworkSelectionForm.SelectedInterface = Machine.Wired(out mine);
        Machine.WritePrinterList(
            new object[] { "Office", OtherNetwork, OtherMask },
            new object[] { "Hall", mine.NetworkAddress, mine.SubnetMask });
        Machine.Run("lpoptions", "-d Office");
        UserSession.SilentMode = false;
        UserSession.TimeOut = 0;

        PrinterSelectionForm frmPrinter = new PrinterSelectionForm();
        // Only Hall matches, so it becomes the default and the combo is left with no items.
        frmPrinter.ShowDialog();

        Assert.Equal("Hall", Machine.DefaultPrinter());
        Assert.Empty(((ComboBox)frmPrinter.Controls["cmbPrinters"]).Items);
    }

    [Fact]
    public void OffersCompleteInstalledRowsWithTheSameNetworkAddressAndMask()
    {
        NetworkAdapterConfiguration mine;
        NetworkSelectionForm.SelectedInterface = Machine.Wired(out mine);
        // Office and Lab match fully, and each Hall row fails one of mask, network or a null mask.
        // Absent matches both values, yet by the test's name it is left out as not installed.
        Machine.WritePrinterList(
            new object[] { "Office", mine.NetworkAddress, mine.SubnetMask },
            new object[] { "Hall", mine.NetworkAddress, OtherMask },
            new object[] { "Hall", OtherNetwork, mine.SubnetMask },
            new object[] { "Hall", mine.NetworkAddress, null },
            new object[] { "Absent", mine.NetworkAddress, mine.SubnetMask },
            new object[] { "Lab", mine.NetworkAddress, mine.SubnetMask });
        UserSession.SilentMode = false;
        UserSession.TimeOut = 0;

        using (PrinterSelectionForm frmPrinter = new PrinterSelectionForm())
        {
            frmPrinter.Show();
            Application.DoEvents();
            Assert.Equal(new[] { "Office", "Lab" }, ((ComboBox)frmPrinter.Controls["cmbPrinters"]).Items.Cast<string>());
        }
    }

    [Fact]
    public void NetworkAddressIsTheAddressMaskedAndBadInputThrows()
    {
        // Each octet is ANDed: 10&255, 1&255, 2&0 and 3&0 give 10.1.0.0.
        Assert.Equal("10.1.0.0", NetworkHelper.CalculateNetworkAddress("10.1.2.3", "255.255.0.0"));
        Assert.Throws<FormatException>(() => NetworkHelper.CalculateNetworkAddress("printer", "255.255.0.0"));
        Assert.Throws<FormatException>(() => NetworkHelper.CalculateNetworkAddress("10.1.2.3", "mask"));
    }
}
