using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace PrinterUtility
{
    /// <summary>
    /// Offers the configured printers that match the selected network and are installed locally.
    /// One is made default automatically when exactly one matches, in silent mode, or after the
    /// timeout.
    /// </summary>
    public class PrinterSelectionForm : Form
    {
        private IContainer components;
        private Button btnSelect;
        private Label lblAvailablePrinters;
        private ComboBox cmbPrinters;

        public PrinterSelectionForm()
        {
            InitializeComponent();
            SetLanguage();
            this.Load+=new EventHandler(PrinterSelectionForm_Load);
        }
        /// <summary>
        /// Load the list of printers.
        /// </summary>
        void PrinterSelectionForm_Load(object sender, EventArgs e)
        {
            // False means no printer is configured, none matched, or loading failed. In each case
            // the form is already closing or hides itself on Shown.
            if (!LoadPrinters())
            {
                return;
            }

            //If the system is into the silent mode then set the default printer 
            //to network printer without showing any forms.
            //and close this window immediatly.
            if (UserSession.SilentMode.Value == true)
            {
                // Silent mode takes the preselected first entry without user input. With a single
                // match the combo is empty and SetPrinter does nothing, because LoadPrinters
                // already set the default.
                this.Visible = false;
                btnSelect_Click(btnSelect, EventArgs.Empty);
                CloseWindow();
                return;
            }

            //enables the process to be completed after the timeout specified from the configuration file.
            EnableTimeOut();
        }

        #region Private Members

        private int TimeOutCounter = 0;
        private Thread _Timer;
        private PrinterDataSet dsPrinter;
        /// <summary>
        /// Set by CloseWindow and read by the timer thread, so no selection happens after the
        /// window is closed.
        /// </summary>
        private bool _WindowClosed = false;
        private bool _PrinterOffline = false;

        /// <summary>
        /// Loads all the resources of the form based on the
        /// configured language
        /// </summary>
        private void SetLanguage()
        {
            this.Text = Properties.Resources.SelectPrinterFromTheList;
            lblAvailablePrinters.Text = Properties.Resources.AvailablePrinters;
            btnSelect.Text = Properties.Resources.btnSelect;
        }
        /// <summary>
        /// Enables the time out of the form
        /// </summary>
        private void EnableTimeOut()
        {
            // TimeOut is in seconds. Zero disables the automatic choice and the form waits for the
            // user.
            if (UserSession.TimeOut == 0)
            {
                ////If the time out is zero then exit the method.
                return;
            }

            // The wait runs on a separate thread so the UI thread stays free for the user. A
            // TimeOut of 30 sleeps 30000 ms.
            _Timer = new Thread(TimerStart);
            //Start the Timer
            _Timer.Start();
        }
        /// <summary>
        /// Calls when the timer is started.
        /// </summary>
        private void TimerStart()
        {
            // wait for the configured time out (in seconds) and then attempt to set printer
            Thread.Sleep(UserSession.TimeOut * 1000);

            // Nothing is chosen if the form is hidden or was closed during the wait. This covers
            // the single-match case, which hides itself on Shown.
            if (!_Timer.IsAlive || !this.Visible)
            {
                //exit the thread if the user closes this window manually before timeout
                return;
            }
            if (!_WindowClosed)
            {
                // Runs on the timer thread. SetPrinter and CloseWindow pass themselves to the UI
                // thread through Invoke.
                btnSelect_Click(null, null);
            }
        }
        /// <summary>
        /// Load all the available printers from the printers information file.
        /// </summary>
        private bool LoadPrinters()
        {
            try
            {
                // Only printers that are both listed in PrinterList.xml and installed on this
                // machine are offered.
                List<string> InstalledPrinters = PrinterHelper.GetInstalledPrinter();
                //Getting the Network information based on the user selection.
                NetworkAdapterConfiguration SelectedNetwork = NetworkHelper.GetNetworkAdapterConfiguration(NetworkSelectionForm.SelectedInterface);
                dsPrinter = new PrinterDataSet();

                //the xml file with printer definition
                string XmlFile = Application.StartupPath + "\\PrinterList.xml";
                if (!File.Exists(XmlFile))
                {
                    // A missing file is created from the empty dataset, which then leads to the
                    // no-printer message below.
                    dsPrinter.WriteXml(XmlFile);
                }
                else
                {
                    dsPrinter.ReadXml(XmlFile);
                }
                List<string> PrintersFoundInNetwork = new List<string>();

                if (dsPrinter.Printer.Count == 0)
                {
                    MessageBox.Show(Properties.Resources.NoPrinterFound, Properties.Resources.NoPrinterFound,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.Shown += new EventHandler(PrinterSelectionForm_Shown);
                    return false;
                }

                foreach (PrinterDataSet.PrinterRow PrinterInfo in dsPrinter.Printer.Rows)
                {
                    // Rows lacking a subnet mask, printer name or network ID are skipped.
                    if (!PrinterInfo.IsSubnetMaskNull() && !PrinterInfo.IsPrinterNameNull() && !PrinterInfo.IsNetworkIDNull())
                    {
                        // A row matches the adapter when both its network address and its subnet
                        // mask are equal.
                        if (PrinterInfo.NetworkID == SelectedNetwork.NetworkAddress && PrinterInfo.SubnetMask == SelectedNetwork.SubnetMask)
                        {
                            //Adding printer to the list if the printer is installed on the computer.
                            if (InstalledPrinters.Contains(PrinterInfo.PrinterName))
                            {
                                //Add to the list if and only if the printer is added to the system
                                PrintersFoundInNetwork.Add(PrinterInfo.PrinterName);
                            }
                        }
                    }
                    
                }

                //If only one printer is found then set as default printer.
                //No need to display the form.
                if (PrintersFoundInNetwork.Count == 1)
                {
                    // A single match becomes the default straight away. The form hides itself on
                    // Shown, and the combo stays empty.
                    PrinterHelper.SetDefaultPrinter(PrintersFoundInNetwork[0]);
                    this.Shown += new EventHandler(PrinterSelectionForm_Shown);
                    return true;
                }

                //add the list of printers to the combo
                cmbPrinters.Items.AddRange(PrintersFoundInNetwork.ToArray());

                //if there's at least one printer in the list, select the first item
                if (cmbPrinters.Items.Count > 0)
                {
                    // The first entry is preselected, so silent mode and the timeout always choose
                    // it.
                    cmbPrinters.SelectedIndex = 0;
                    return true;
                }
                else
                {
                    MessageBox.Show("No printer available in the system", "No printer found", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    CloseWindow();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged, shown and closes the window; Load then stops.
                ExceptionHelper.LogException(ex);
                MessageBox.Show(ex.Message, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                
                CloseWindow();
                return false;
            }
        }

        /// <summary>
        /// Removes the dialog from view if the module is required 
        /// to run in quiet mode (i.e. without any UI)
        /// </summary>
        private void PrinterSelectionForm_Shown(object sender, EventArgs e)
        {
            this.Hide();
        }
        /// <summary>
        /// Sets the printer selected as default printer
        /// </summary>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            SetPrinter();
            // When the user declines an offline printer, the window stays open for another choice.
            if (!_PrinterOffline)
            {
                CloseWindow();
            }
        }

        /// <summary>
        /// Closes the window
        /// </summary>
        private void CloseWindow()
        {
            if (this.InvokeRequired)
            {
                CommonDelegate Delegate = CloseWindow;
                this.Invoke(Delegate);
            }
            else
            {
                if (_Timer != null)
                {
                    //abort the thread
                    _Timer.Abort();
                    //interrupt the thread
                    _Timer.Interrupt();
                }

                this.Close();
                // Set after Close; the timer thread checks it before selecting.
                _WindowClosed = true;
            }
        }

        private delegate void CommonDelegate();
        /// <summary>
        /// Sets the selected printer as default printer, on the UI thread.
        /// </summary>
        private void SetPrinter()
        {
            // Reads the combo and shows message boxes, so it must run on the UI thread. Invoke
            // waits, so btnSelect_Click sees the updated _PrinterOffline.
            if (cmbPrinters.InvokeRequired)
            {
                CommonDelegate Delegate = SetPrinter;
                cmbPrinters.Invoke(Delegate);
            }
            else
            {
                // Each choice starts as online, so a printer declined earlier no longer keeps the
                // window open.
                this._PrinterOffline = false;
                if (cmbPrinters.Items.Count == 0)
                {
                    return;
                }
                //setting printer as default printer
                if (cmbPrinters.SelectedIndex != -1 || cmbPrinters.Text != "")
                {
                   if (!WMIHelper.IsPrinterOnline(cmbPrinters.Text))
                   {
                       DialogResult whatNext = MessageBox.Show("The selected printer is not online. Do you want to continue with your selection?", "Printer Offline", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                       //Setting the printer status 
                       //for not changing the exit or hiding configuration window, if everything is fine.
                       if (whatNext == DialogResult.No)
                       {
                           // Declining keeps the current default printer and leaves the form open.
                           this._PrinterOffline = true;
                           return;
                       }
                       // Accepting goes on below, which makes the offline printer the default
                       // anyway; the window then closes.
                   }

                   if (cmbPrinters.Items.Count == 0)
                   {
                       return;
                   }

                   if (!PrinterHelper.SetDefaultPrinter(cmbPrinters.Text))
                   {
                       MessageBox.Show("Unable to set the default printer.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                   }
                }
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PrinterSelectionForm));
            this.btnSelect = new Button();
            this.lblAvailablePrinters = new Label();
            this.cmbPrinters = new ComboBox();
            this.SuspendLayout();
            // 
            // btnSelect
            // 
            this.btnSelect.Location = new Point(351, 62);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new Size(75, 23);
            this.btnSelect.TabIndex = 0;
            this.btnSelect.Text = "Select";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new EventHandler(this.btnSelect_Click);
            // 
            // lblAvailablePrinters
            // 
            this.lblAvailablePrinters.AutoSize = true;
            this.lblAvailablePrinters.Location = new Point(14, 13);
            this.lblAvailablePrinters.Name = "lblAvailablePrinters";
            this.lblAvailablePrinters.Size = new Size(94, 13);
            this.lblAvailablePrinters.TabIndex = 1;
            this.lblAvailablePrinters.Text = "Available Printers:";
            // 
            // cmbPrinters
            // 
            this.cmbPrinters.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbPrinters.FormattingEnabled = true;
            this.cmbPrinters.Location = new Point(14, 30);
            this.cmbPrinters.Name = "cmbPrinters";
            this.cmbPrinters.Size = new Size(410, 21);
            this.cmbPrinters.TabIndex = 2;
            // 
            // PrinterSelectionForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(438, 97);
            this.ControlBox = false;
            this.Controls.Add(this.cmbPrinters);
            this.Controls.Add(this.lblAvailablePrinters);
            this.Controls.Add(this.btnSelect);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PrinterSelectionForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Select Printer From the list";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
