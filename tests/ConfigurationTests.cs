/*
 * Drives ConfigurationForm through its named controls and then checks what Save persisted: the XML
 * file at Machine.PrinterList, Settings.Default and the Run registry value, or the captions of the
 * message boxes raised.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using PrinterUtility;
using PrinterUtility.Properties;
using Xunit;

public class ConfigurationTests
{
    private const string RunKey = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Run";

    private static Control Find(Form form, string name)
    {
        // Searches nested controls; Single throws unless exactly one control has the name.
        return form.Controls.Find(name, true).Single();
    }

    /// <summary>
    /// Shows the window, lets change run on it, then saves it, answering every message box.
    /// </summary>
    private static MessageBoxes Save(System.Action<ConfigurationForm> change)
    {
        MessageBoxes boxes = new MessageBoxes(DialogResult.No);
        using (ConfigurationForm frmConfig = new ConfigurationForm())
        {
            // The form must be shown, because PerformClick only raises Click on a button that can
            // be selected.
            frmConfig.Show();
            change(frmConfig);
            ((Button)Find(frmConfig, "btnSave")).PerformClick();
        }
        boxes.Dispose();
        return boxes;
    }

    [Fact]
    public void SavesThePrinterListPreferencesAndAutorun()
    {
        Machine.WritePrinterList(new object[] { "Office", "10.1.0.0", "255.255.0.0" });

        Save(frmConfig =>
        {
            DataGridView dgvPrinters = (DataGridView)Find(frmConfig, "dgvPrinters");
            ((PrinterDataSet.PrinterDataTable)dgvPrinters.DataSource).Rows.Add("Lab", "10.2.0.0", "255.255.0.0");
            ((NumericUpDown)Find(frmConfig, "nudTimeOut")).Value = 25;
            ((CheckBox)Find(frmConfig, "chkSilentMode")).Checked = true;
            ((CheckBox)Find(frmConfig, "chkAutoStart")).Checked = true;
        });

        PrinterDataSet dsPrinter = new PrinterDataSet();
        dsPrinter.ReadXml(Machine.PrinterList);
        Assert.Equal(new[] { "Office", "Lab" }, dsPrinter.Printer.Rows.Cast<PrinterDataSet.PrinterRow>().Select(row => row.PrinterName));
        Assert.Equal("10.2.0.0", ((PrinterDataSet.PrinterRow)dsPrinter.Printer.Rows[1]).NetworkID);
        // Reload rereads the stored settings, so the asserts check what was saved and not
        // in-memory values.
        Settings.Default.Reload();
        Assert.Equal(25, Settings.Default.TimeOut);
        Assert.True(Settings.Default.SilentMode);
        Assert.Equal(Application.ExecutablePath, Registry.GetValue(RunKey, "PrinterUtility", null));

        Save(frmConfig => ((CheckBox)Find(frmConfig, "chkAutoStart")).Checked = false);

        Assert.Null(Registry.GetValue(RunKey, "PrinterUtility", null));
    }

    [Fact]
    public void UnreadableOrUnwritablePrinterListIsReported()
    {
        // An unclosed root element makes ReadXml throw during load, so the first box is the load
        // error.
        File.WriteAllText(Machine.PrinterList, "<PrinterDataSet>");
        Assert.Equal(Resources.LoadPrinterError, Save(frmConfig => { }).Captions.First());

        File.Delete(Machine.PrinterList);
        // A directory at the file's path fails File.Exists, so loading shows no error. WriteXml
        // fails, and the early return leaves that box as the only one.
        Directory.CreateDirectory(Machine.PrinterList);
        try
        {
            Assert.Equal(new[] { Resources.PrinterConfigurationError }, Save(frmConfig => { }).Captions);
        }
        finally
        {
            Directory.Delete(Machine.PrinterList);
        }
    }
}
