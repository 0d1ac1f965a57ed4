/*
 * Drives the printer choice against the real CUPS setup: with Hall disabled and then enabled, it
 * checks the CUPS default and the message boxes shown. The form reads the static interface, the
 * UserSession settings and PrinterList.xml, so these are set before it is created.
 */
using System;
using System.Windows.Forms;
using PrinterUtility;
using PrinterUtility.Properties;
using Xunit;

public class PrinterTests
{
    [Fact]
    public void OfflinePrinterIsAskedForAndAnotherChoiceFollowsADecline()
    {
        NetworkAdapterConfiguration mine;
        NetworkSelectionForm.SelectedInterface = Machine.Wired(out mine);
        Machine.WritePrinterList(
            new object[] { "Hall", mine.NetworkAddress, mine.SubnetMask },
            new object[] { "Lab", mine.NetworkAddress, mine.SubnetMask });
        // Office starts as the default, so the assertions can tell whether the form changed it.
        Machine.Run("lpoptions", "-d Office");
        UserSession.SilentMode = false;
        UserSession.TimeOut = 0;

        Machine.Run("cupsdisable", "Hall");
        try
        {
            // Answering No declines the offline prompt, so the first click must leave the form
            // open and Office the default.
            using (MessageBoxes boxes = new MessageBoxes(DialogResult.No))
            using (PrinterSelectionForm frmPrinter = new PrinterSelectionForm())
            {
                frmPrinter.Show();
                Button btnSelect = (Button)frmPrinter.Controls["btnSelect"];
                btnSelect.PerformClick();
                Assert.False(frmPrinter.IsDisposed);
                Assert.Equal("Office", Machine.DefaultPrinter());

                Machine.Run("cupsenable", "Hall");
                btnSelect.PerformClick();
                Assert.True(frmPrinter.IsDisposed);
                // There is only one caption across both clicks, so the second click, with Hall
                // enabled, shows no box.
                Assert.Equal(new[] { "Printer Offline" }, boxes.Captions);
            }
        }
        finally
        {
            // This runs even when an assertion fails, so later tests find Hall enabled.
            Machine.Run("cupsenable", "Hall");
        }
        Assert.Equal("Hall", Machine.DefaultPrinter());
    }

    [Fact]
    public void SetDefaultPrinterRefusesAPrinterThatIsNotInstalled()
    {
        // Assert.Throws matches the exact type, so a subclass of Exception would fail here.
        Exception ex = Assert.Throws<Exception>(() => PrinterHelper.SetDefaultPrinter("Absent"));
        Assert.Equal(Resources.PrinterNotInstalledException, ex.Message);
    }
}
