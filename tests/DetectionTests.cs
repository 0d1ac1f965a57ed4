using System;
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
            new object[] { "Office", OtherNetwork, OtherMask },
            new object[] { "Lab", mine.NetworkAddress, mine.SubnetMask },
            new object[] { "Hall", mine.NetworkAddress, mine.SubnetMask });
        Machine.Run("lpoptions", "-d Office");
        UserSession.SilentMode = true;

        NetworkInterface[] interfaces = NetworkHelper.GetNetworkInterfaces();
        NetworkSelectionForm frmInterface = new NetworkSelectionForm(interfaces);
        frmInterface.Shown += delegate
        {
            ((ComboBox)frmInterface.Controls["cmbNetworks"]).SelectedIndex = Array.FindIndex(interfaces, ni => ni.Name == wired.Name);
            ((Button)frmInterface.Controls["btnSelect"]).PerformClick();
        };
        frmInterface.ShowDialog();
        new PrinterSelectionForm().ShowDialog();

        Assert.Equal(wired.Name, NetworkSelectionForm.SelectedInterface.Name);
        Assert.Equal("Lab", Machine.DefaultPrinter());
    }

    [Fact]
    public void SingleMatchBecomesTheDefaultWithoutTheList()
    {
        NetworkAdapterConfiguration mine;
        NetworkSelectionForm.SelectedInterface = Machine.Wired(out mine);
        Machine.WritePrinterList(
            new object[] { "Office", OtherNetwork, OtherMask },
            new object[] { "Hall", mine.NetworkAddress, mine.SubnetMask });
        Machine.Run("lpoptions", "-d Office");
        UserSession.SilentMode = false;
        UserSession.TimeOut = 0;

        PrinterSelectionForm frmPrinter = new PrinterSelectionForm();
        frmPrinter.ShowDialog();

        Assert.Equal("Hall", Machine.DefaultPrinter());
        Assert.Empty(((ComboBox)frmPrinter.Controls["cmbPrinters"]).Items);
    }

    [Fact]
    public void OffersRowsMatchingByAddressOrMaskThatAreCompleteAndInstalled()
    {
        NetworkAdapterConfiguration mine;
        NetworkSelectionForm.SelectedInterface = Machine.Wired(out mine);
        Machine.WritePrinterList(
            new object[] { "Office", mine.NetworkAddress, OtherMask },
            new object[] { "Lab", OtherNetwork, mine.SubnetMask },
            new object[] { "Hall", mine.NetworkAddress, null },
            new object[] { "Absent", mine.NetworkAddress, mine.SubnetMask },
            new object[] { "Hall", OtherNetwork, OtherMask });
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
        Assert.Equal("10.1.0.0", NetworkHelper.CalculateNetworkAddress("10.1.2.3", "255.255.0.0"));
        Assert.Throws<FormatException>(() => NetworkHelper.CalculateNetworkAddress("printer", "255.255.0.0"));
        Assert.Throws<FormatException>(() => NetworkHelper.CalculateNetworkAddress("10.1.2.3", "mask"));
    }
}
