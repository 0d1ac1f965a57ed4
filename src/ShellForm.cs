using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Net.NetworkInformation;
using System.ComponentModel;
using System.Threading;
using System.Management;
using System.Globalization;
using PrinterUtility.Properties;

namespace PrinterUtility
{
    /// <summary>
    /// Tray-resident main form. In administration mode it only opens the configuration window.
    /// Otherwise it checks the configuration and starts the printer detection. Load and Shown hide
    /// it again in administration or silent mode.
    /// </summary>
    public class ShellForm : Form
    {
        private BackgroundWorker worker;
        private IContainer components;
        private Button btnExit;
        private NotifyIcon SystemTrayIcon;
        private ContextMenuStrip cmsSystemTray;
        private ToolStripMenuItem mnuSetDefaultPrinter;
        private ToolStripMenuItem mnuConfigure;
        private Label lblStatus;
        private ToolStripMenuItem mnuExit;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;

        public ShellForm()
        {
            InitializeComponent();

            if (UserSession.SilentMode.Value)
            {
                this.Visible = false;
            }
            else
            {
                this.Visible = true;
            }

            // Must follow InitializeComponent, because it writes the texts of controls created
            // there.
            SetLanguage();

            Load+= new EventHandler(ShellForm_Load);
            Shown += new EventHandler(ShellForm_Shown);

            // Administration mode opens configuration without waiting and never sets a printer.
            if (UserSession.Administration)
            {
                ConfigurationForm frmConfig = new ConfigurationForm();
                frmConfig.Show();
            }
            else
            {
                // ValidateConfiguration shows its dialog modally, so the worker does not start
                // until the configuration window is closed and PrinterList.xml can exist.
                ValidateConfiguration();
                SetDefaultPrinter();
            }
        }
        /// <summary>
        /// Verify whether the configuration has been done.
        /// If not present then open the configuration window for setting initial configuration.
        /// </summary>
        private void ValidateConfiguration()
        {
            // Same file that PrinterSelectionForm reads. A missing file is the only sign here that
            // configuration was never done.
            string XmlPath = Application.StartupPath + "\\PrinterList.xml";
            if (!File.Exists(XmlPath))
            {
                ConfigurationForm frmConfig = new ConfigurationForm();
                frmConfig.ShowDialog(this);
            }
        }
        /// <summary>
        /// Control the visibility of the form.
        /// </summary>
        private void ShellForm_Shown(object sender, EventArgs e)
        {
            // A form hidden in Load is still displayed afterwards, so hiding is repeated once the
            // form has been shown.
            if (UserSession.Administration || UserSession.SilentMode.Value == true)
            {
                this.Hide();
                this.Visible = false;
                
            }
            else
            {
                this.Visible = true;
            }
        }
        /// <summary>
        /// Verify the mode of the launching in silient or not.
        /// </summary>
        private void ShellForm_Load(object sender, EventArgs e)
        {
            if (UserSession.Administration || UserSession.SilentMode.Value == true)
            {
                this.Hide();
            }
        }
        /// <summary>
        /// Loads all resources and labels as per the configured language
        /// </summary>
        private void SetLanguage()
        {
            //Setting language configuration for the form
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(Settings.Default.Language);

            btnExit.Text = Resources.btnExit;
            this.Text = Resources.ShellFormCaption;

            mnuConfigure.Text = Resources.Configure;
            mnuExit.Text = Resources.btnExit;
            mnuSetDefaultPrinter.Text = Resources.SetDefaultPrinter;

            SystemTrayIcon.Text = Resources.PrinterSelectionUtility;
            SystemTrayIcon.BalloonTipTitle = Resources.PrinterSelectionUtility;
            SystemTrayIcon.BalloonTipText = Resources.Setyourdefaultprinter;
        }
        /// <summary>
        /// Hides the main form if the user clicks the Exit button.
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e)
        {
            // Only hides the window; the tray icon stays and the tray menu's Exit ends the
            // application.
            this.Hide();
        }
        /// <summary>
        /// Invokes the background worker process and sets the default printer
        /// depending on the users's location
        /// </summary>
        private void SetDefaultPrinter()
        {
            
            //background worker process
            worker = new BackgroundWorker();
            // Progress reporting must be on, because DoWork sends every status message through
            // ReportProgress.
            worker.WorkerSupportsCancellation = true;
            worker.WorkerReportsProgress = true;
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            // The worker shows its dialogs through Invoke, which needs this form's handle even
            // while the form is still hidden.
            if (!this.IsHandleCreated)
            {
                this.CreateHandle();
            }
            //start the background worker
            worker.RunWorkerAsync();
            
        }
        /// <summary>
        /// Delegate for the HideForm() method
        /// </summary>
        private delegate void CommonDelegate();
        /// <summary>
        /// Invokes the procedure when the worker process have completed
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception that ended DoWork is logged and shown, like one on the UI thread.
            if (e.Error != null)
            {
                ExceptionHelper.HandleException(e.Error);
            }
            //closes the window when the main background worker process completes
            HideForm();
        }
        /// <summary>
        /// For invoking
        /// </summary>
        private void HideForm()
        {
            // RunWorkerCompleted normally arrives on the UI thread; the check covers calls from
            // any other thread.
            if (this.InvokeRequired)
            {
                CommonDelegate Delegate = HideForm;
                this.Invoke(Delegate);
            }
            else
            {
                this.Hide();
            }
        }
        /// <summary>
        /// Is called each time the worker is updated
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">sended argument objects</param>
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Every report passes percentage 0; only the UserState string carries the status text.
            if (e.UserState != null)
            {
                ReportProgress(e.UserState.ToString());
            }
        }
        /// <summary>
        /// Delegate for the ReportProgress() method
        /// </summary>
        private delegate void UpdateStatusDelegate(string message);
        /// <summary>
        /// Updates the status text on the UI
        /// </summary>
        /// <param name="message">Text to be updated</param>
        private void ReportProgress(string message)
        {
            if (lblStatus.InvokeRequired)
            {
                UpdateStatusDelegate Delegate = new UpdateStatusDelegate(ReportProgress);
                lblStatus.Invoke(Delegate, new object[] { message });
            }
            else
            {
                lblStatus.Text = message;
            }
        }
        /// <summary>
        /// This is the main processing methods
        /// all the works are done here.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The texts read and the forms created on this pool thread follow the configured
            // language as well.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(Settings.Default.Language);
            worker.ReportProgress(0, Resources.DetectingNetworkAvailability);
            
            // Without a network, DoWork ends here and RunWorkerCompleted hides the form without
            // offering any printer.
            if (NetworkHelper.IsNetworkAvailable())
            {
                worker.ReportProgress(0, Resources.NetworkFound);
            }
            else
            {
                worker.ReportProgress(0, Resources.NoNetworkFound);
                return;
            }
                worker.ReportProgress(0, Resources.DetectingavailableNetworkInterfacesinstalled);
                NetworkInterface[] Interfaces = NetworkHelper.GetNetworkInterfaces();

                // NetworkSelectionForm.SelectedInterface is static and is read by
                // PrinterSelectionForm.LoadPrinters, so it must be set before the printer form is
                // created. Interfaces[0] needs at least one interface. On an empty array the
                // exception ends DoWork and RunWorkerCompleted shows it.
                if (Interfaces.Length > 1)
                {
                    //ask the user to select the proper network
                    worker.ReportProgress(0, string.Format(Resources.MultipleNetworkFound, Interfaces.Length));
                    NetworkSelectionForm frmInterface = new NetworkSelectionForm(Interfaces);
                    // ShowDialogForm waits until the dialog is closed, so the chosen interface is
                    // set before the printer form below is created.
                    ShowDialogForm(frmInterface);
                }
                else
                {
                    //use the first detected Network Interface Card
                    //No selection needed
                    NetworkSelectionForm.SelectedInterface = Interfaces[0];
                    worker.ReportProgress(0, string.Format(Resources.SingleNetworkFound, Interfaces[0].Name));
                }

                worker.ReportProgress(0, Resources.SelectPrinter);
                PrinterSelectionForm frmPrinter = new PrinterSelectionForm();
                // The worker stays blocked until the printer form closes; only then does
                // RunWorkerCompleted hide this form.
                ShowDialogForm(frmPrinter);
        }
        /// <summary>
        /// Delegate for the ShowDialogForm method
        /// </summary>
        /// <param name="form">Form to be shown</param>
        private delegate void ShowDialogFormDelegate(Form form);
        /// <summary>
        /// Shows the form with printer details
        /// </summary>
        /// <param name="form">Form to display</param>
        private void ShowDialogForm(Form form)
        {
            // ShowDialog with this form as owner must run on the UI thread. Invoke is synchronous,
            // so the calling worker waits for the dialog to close.
            if (this.InvokeRequired)
            {
                ShowDialogFormDelegate Delegate = new ShowDialogFormDelegate(ShowDialogForm);
                this.Invoke(Delegate, new object[] { form });
            }
            else
            {
                form.ShowDialog(this);
                form.Dispose();
            }
        }
        /// <summary>
        /// Closes the application
        /// </summary>
        private void mnuExit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }
        /// <summary>
        /// Opens the printer configuration form
        /// </summary>
        private void mnuConfigure_Click(object sender, EventArgs e)
        {
            ConfigurationForm frmConfig = new ConfigurationForm();
            frmConfig.Show();
        }
        /// <summary>
        /// Set the main processing again.
        /// </summary>
        private void mnuSetDefaultPrinter_Click(object sender, EventArgs e)
        {
            // In silent mode the shell stays hidden and only the detection runs again.
            if (!UserSession.SilentMode.Value)
            {
                Show();
            }
            
            // While a detection still runs, no second one is started beside it.
            if (worker != null && worker.IsBusy)
            {
                return;
            }
            //launching the process again
            SetDefaultPrinter();
        }
        /// <summary>
        /// Texts are reassigned every time the menu opens, so they follow the current UI culture.
        /// </summary>
        private void cmsSystemTray_Opening(object sender, CancelEventArgs e)
        {
            mnuConfigure.Text = Resources.Configure;
            mnuExit.Text = Resources.btnExit;
            mnuSetDefaultPrinter.Text = Resources.SetDefaultPrinter;
        }
        /// <summary>
        /// Display the messsage
        /// </summary>
        public void ShowMessage()
        {
            // Timeout is given in milliseconds.
            SystemTrayIcon.ShowBalloonTip(1000);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // Mono's NotifyIcon does not join the container it is given, and one left to the
                // finalizer blocks the process's exit.
                SystemTrayIcon.Dispose();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ShellForm));
            this.btnExit = new Button();
            this.SystemTrayIcon = new NotifyIcon(this.components);
            this.cmsSystemTray = new ContextMenuStrip(this.components);
            this.mnuSetDefaultPrinter = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.mnuConfigure = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.mnuExit = new ToolStripMenuItem();
            this.lblStatus = new Label();
            this.cmsSystemTray.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnExit
            // 
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.Name = "btnExit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new EventHandler(this.btnExit_Click);
            // 
            // SystemTrayIcon
            // 
            this.SystemTrayIcon.BalloonTipIcon = ToolTipIcon.Info;
            resources.ApplyResources(this.SystemTrayIcon, "SystemTrayIcon");
            this.SystemTrayIcon.ContextMenuStrip = this.cmsSystemTray;
            // 
            // cmsSystemTray
            // 
            this.cmsSystemTray.Items.AddRange(new ToolStripItem[] {
                this.mnuSetDefaultPrinter,
                this.toolStripSeparator1,
                this.mnuConfigure,
                this.toolStripSeparator2,
                this.mnuExit});
            this.cmsSystemTray.Name = "cmsSystemTray";
            resources.ApplyResources(this.cmsSystemTray, "cmsSystemTray");
            this.cmsSystemTray.Opening += new CancelEventHandler(this.cmsSystemTray_Opening);
            // 
            // mnuSetDefaultPrinter
            // 
            this.mnuSetDefaultPrinter.Image = Resources.servicerunning;
            this.mnuSetDefaultPrinter.Name = "mnuSetDefaultPrinter";
            resources.ApplyResources(this.mnuSetDefaultPrinter, "mnuSetDefaultPrinter");
            this.mnuSetDefaultPrinter.Click += new EventHandler(this.mnuSetDefaultPrinter_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // mnuConfigure
            // 
            this.mnuConfigure.Image = Resources.services;
            this.mnuConfigure.Name = "mnuConfigure";
            resources.ApplyResources(this.mnuConfigure, "mnuConfigure");
            this.mnuConfigure.Click += new EventHandler(this.mnuConfigure_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // mnuExit
            // 
            this.mnuExit.Image = Resources.delete_16x;
            this.mnuExit.Name = "mnuExit";
            resources.ApplyResources(this.mnuExit, "mnuExit");
            this.mnuExit.Click += new EventHandler(this.mnuExit_Click);
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.Name = "lblStatus";
            // 
            // ShellForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnExit);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "ShellForm";
            this.cmsSystemTray.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
