/*
 * Lets the user edit a table of printers with their network ID and subnet mask, plus language,
 * time-out, silent-mode and autostart preferences. The constructor builds the controls and applies
 * the resource strings. It then reads PrinterList.xml from the executable's folder into dsPrinter,
 * binds the grid to it, and loads Settings.Default and the Run registry value. The grid and
 * dsPrinter share the rows, so btnSave_Click writes whatever the grid holds back to the same file.
 * It then saves the settings and the autorun entry, stopping at the first step that fails.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PrinterUtility.Properties;

namespace PrinterUtility
{
    /// <summary>
    /// Edits the printer list in PrinterList.xml and the user preferences. Changes take effect
    /// once the application restarts.
    /// </summary>
    public class ConfigurationForm : Form
    {
        private TabControl tabConfiguration;
        private TabPage tabPrinter;
        private TabPage tabPreferance;
        private DataGridView dgvPrinters;
        private DataGridViewComboBoxColumn colPrinterName;
        private DataGridViewTextBoxColumn colNetworkID;
        private DataGridViewTextBoxColumn colSubnetMask;
        private Label lblLanguage;
        private ComboBox cmbLanguage;
        private Label lblTimeOut;
        private NumericUpDown nudTimeOut;
        private CheckBox chkSilentMode;
        private CheckBox chkAutoStart;
        private Button btnSave;

        /// <summary>
        /// Only read here, to see whether a PrinterUtility value exists; writing and removing it go
        /// through RegistryHelper.
        /// </summary>
        private const string RUN_KEY = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// Created before the constructor body runs; its Printer table is both the grid's data
        /// source and what is written back on save.
        /// </summary>
        private PrinterDataSet dsPrinter = new PrinterDataSet();

        public ConfigurationForm()
        {
            // InitializeComponent must come first, because the later calls set text and data on
            // the controls it creates.
            InitializeComponent();
            SetLanguage();
            LoadPrinters();
            LoadPreferance();
        }

        /// <summary>
        /// Loads all the resources of the form based on the
        /// configured language
        /// </summary>
        private void SetLanguage()
        {
            this.Text = Resources.ConfigurationFormCaption;
            tabPrinter.Text = Resources.ConfigurePrinter;
            tabPreferance.Text = Resources.Preferance;
            lblLanguage.Text = Resources.SelectLanguage;
            lblTimeOut.Text = Resources.SetTimeOut;
            chkSilentMode.Text = Resources.SilentMode;
            chkAutoStart.Text = Resources.AutoStart;
            btnSave.Text = Resources.btnSave;
        }

        /// <summary>
        /// Offers the installed printers and shows the printer list of PrinterList.xml.
        /// </summary>
        private void LoadPrinters()
        {
            try
            {
                // The combo column offers the installed printer names as the choices for the
                // PrinterName field.
                colPrinterName.Items.AddRange(PrinterHelper.GetInstalledPrinter().ToArray());

                string XmlFile = Application.StartupPath + "\\PrinterList.xml";
                // Without the file the table stays empty and the user starts a new list.
                if (File.Exists(XmlFile))
                {
                    dsPrinter.ReadXml(XmlFile);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.LogException(ex);
                MessageBox.Show(Resources.LoadPrinterListError, Resources.LoadPrinterError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Bound after the catch, so the grid shows the table even when reading failed.
            dgvPrinters.DataSource = dsPrinter.Printer;
        }

        /// <summary>
        /// Shows the saved preferences; autostart is on while the Run value exists.
        /// </summary>
        private void LoadPreferance()
        {
            try
            {
                cmbLanguage.Items.Add("en-US");
                cmbLanguage.SelectedItem = Settings.Default.Language;
                // A stored value outside 0 to 3600 makes this assignment throw, and the catch then
                // skips the silent mode and autostart lines.
                nudTimeOut.Value = Settings.Default.TimeOut;
                chkSilentMode.Checked = Settings.Default.SilentMode;
                // Any value under that name counts; its content is not compared with the
                // executable path.
                chkAutoStart.Checked = RegistryHelper.GetRegistry(RUN_KEY, "PrinterUtility", null) != null;
            }
            catch (Exception ex)
            {
                ExceptionHelper.LogException(ex);
                MessageBox.Show(ex.Message, Resources.UserPreferanceError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Saves the printer list, the preferences and the autorun, then offers a restart.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // The row being edited is only in the table once its edit is ended.
                dgvPrinters.EndEdit();
                // Commits the pending row through the form's currency manager for the table, so a
                // row just typed is in dsPrinter when it is written.
                this.BindingContext[dsPrinter.Printer].EndCurrentEdit();
                dsPrinter.WriteXml(Application.StartupPath + "\\PrinterList.xml");
            }
            catch (Exception ex)
            {
                ExceptionHelper.LogException(ex);
                MessageBox.Show(ex.Message, Resources.PrinterConfigurationError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Returning here leaves the settings and the registry untouched when the list
                // could not be written.
                return;
            }

            Settings.Default.Language = cmbLanguage.Text;
            Settings.Default.TimeOut = (int)nudTimeOut.Value;
            Settings.Default.SilentMode = chkSilentMode.Checked;
            Settings.Default.AutoStart = chkAutoStart.Checked;
            // Settings are persisted before the registry step, so a registry failure below still
            // leaves them saved.
            Settings.Default.Save();

            try
            {
                if (chkAutoStart.Checked)
                {
                    RegistryHelper.SetAutorun(Application.ExecutablePath);
                }
                else
                {
                    RegistryHelper.DisableAutorun();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.LogException(ex);
                MessageBox.Show(ex.Message, Resources.RegistryError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            MessageBox.Show(Resources.ConfigurationUpdated, Resources.ConfigurationFormCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            // On No, the saved changes wait for the next start.
            if (MessageBox.Show(Resources.ConfirmApplicationRestart, Resources.ConfirmApplicationRestartCaption,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                Application.Restart();
            }
        }

        /// <summary>
        /// Lays out the two tabs and the save button. The control names set here are the ones the
        /// tests look up, and nudTimeOut keeps the default minimum of 0 with a maximum of 3600.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabConfiguration = new TabControl();
            this.tabPrinter = new TabPage();
            this.tabPreferance = new TabPage();
            this.dgvPrinters = new DataGridView();
            this.colPrinterName = new DataGridViewComboBoxColumn();
            this.colNetworkID = new DataGridViewTextBoxColumn();
            this.colSubnetMask = new DataGridViewTextBoxColumn();
            this.lblLanguage = new Label();
            this.cmbLanguage = new ComboBox();
            this.lblTimeOut = new Label();
            this.nudTimeOut = new NumericUpDown();
            this.chkSilentMode = new CheckBox();
            this.chkAutoStart = new CheckBox();
            this.btnSave = new Button();
            this.tabConfiguration.SuspendLayout();
            this.tabPrinter.SuspendLayout();
            this.tabPreferance.SuspendLayout();
            ((ISupportInitialize)(this.dgvPrinters)).BeginInit();
            ((ISupportInitialize)(this.nudTimeOut)).BeginInit();
            this.SuspendLayout();
            // 
            // tabConfiguration
            // 
            this.tabConfiguration.Controls.Add(this.tabPrinter);
            this.tabConfiguration.Controls.Add(this.tabPreferance);
            this.tabConfiguration.Location = new Point(12, 12);
            this.tabConfiguration.Name = "tabConfiguration";
            this.tabConfiguration.SelectedIndex = 0;
            this.tabConfiguration.Size = new Size(520, 250);
            this.tabConfiguration.TabIndex = 0;
            // 
            // tabPrinter
            // 
            this.tabPrinter.Controls.Add(this.dgvPrinters);
            this.tabPrinter.Name = "tabPrinter";
            this.tabPrinter.Padding = new Padding(3);
            this.tabPrinter.TabIndex = 0;
            this.tabPrinter.Text = "Configure Printer";
            this.tabPrinter.UseVisualStyleBackColor = true;
            // 
            // dgvPrinters
            // 
            this.dgvPrinters.AutoGenerateColumns = false;
            this.dgvPrinters.Columns.AddRange(new DataGridViewColumn[] {
                this.colPrinterName,
                this.colNetworkID,
                this.colSubnetMask});
            this.dgvPrinters.Dock = DockStyle.Fill;
            this.dgvPrinters.Name = "dgvPrinters";
            this.dgvPrinters.TabIndex = 0;
            // 
            // colPrinterName
            // 
            this.colPrinterName.DataPropertyName = "PrinterName";
            this.colPrinterName.HeaderText = "Printer Name";
            this.colPrinterName.Name = "colPrinterName";
            this.colPrinterName.Width = 200;
            // 
            // colNetworkID
            // 
            this.colNetworkID.DataPropertyName = "NetworkID";
            this.colNetworkID.HeaderText = "Network ID";
            this.colNetworkID.Name = "colNetworkID";
            this.colNetworkID.Width = 130;
            // 
            // colSubnetMask
            // 
            this.colSubnetMask.DataPropertyName = "SubnetMask";
            this.colSubnetMask.HeaderText = "Subnet Mask";
            this.colSubnetMask.Name = "colSubnetMask";
            this.colSubnetMask.Width = 130;
            // 
            // tabPreferance
            // 
            this.tabPreferance.Controls.Add(this.lblLanguage);
            this.tabPreferance.Controls.Add(this.cmbLanguage);
            this.tabPreferance.Controls.Add(this.lblTimeOut);
            this.tabPreferance.Controls.Add(this.nudTimeOut);
            this.tabPreferance.Controls.Add(this.chkSilentMode);
            this.tabPreferance.Controls.Add(this.chkAutoStart);
            this.tabPreferance.Name = "tabPreferance";
            this.tabPreferance.Padding = new Padding(3);
            this.tabPreferance.TabIndex = 1;
            this.tabPreferance.Text = "Preferance";
            this.tabPreferance.UseVisualStyleBackColor = true;
            // 
            // lblLanguage
            // 
            this.lblLanguage.AutoSize = true;
            this.lblLanguage.Location = new Point(14, 16);
            this.lblLanguage.Name = "lblLanguage";
            this.lblLanguage.TabIndex = 0;
            this.lblLanguage.Text = "Select your language";
            // 
            // cmbLanguage
            // 
            this.cmbLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbLanguage.Location = new Point(300, 13);
            this.cmbLanguage.Name = "cmbLanguage";
            this.cmbLanguage.Size = new Size(120, 21);
            this.cmbLanguage.TabIndex = 1;
            // 
            // lblTimeOut
            // 
            this.lblTimeOut.AutoSize = true;
            this.lblTimeOut.Location = new Point(14, 50);
            this.lblTimeOut.Name = "lblTimeOut";
            this.lblTimeOut.TabIndex = 2;
            this.lblTimeOut.Text = "Select tcp/ip port response time out (in second)";
            // 
            // nudTimeOut
            // 
            this.nudTimeOut.Location = new Point(300, 47);
            this.nudTimeOut.Maximum = new decimal(3600);
            this.nudTimeOut.Name = "nudTimeOut";
            this.nudTimeOut.Size = new Size(120, 21);
            this.nudTimeOut.TabIndex = 3;
            // 
            // chkSilentMode
            // 
            this.chkSilentMode.AutoSize = true;
            this.chkSilentMode.Location = new Point(14, 84);
            this.chkSilentMode.Name = "chkSilentMode";
            this.chkSilentMode.TabIndex = 4;
            this.chkSilentMode.Text = "Run application in silent mode at system start up";
            this.chkSilentMode.UseVisualStyleBackColor = true;
            // 
            // chkAutoStart
            // 
            this.chkAutoStart.AutoSize = true;
            this.chkAutoStart.Location = new Point(14, 114);
            this.chkAutoStart.Name = "chkAutoStart";
            this.chkAutoStart.TabIndex = 5;
            this.chkAutoStart.Text = "Select if application should run at system start up";
            this.chkAutoStart.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Image = Resources.saveHS;
            this.btnSave.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnSave.Location = new Point(412, 270);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(120, 23);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "Save changes";
            this.btnSave.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // ConfigurationForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(544, 305);
            this.Controls.Add(this.tabConfiguration);
            this.Controls.Add(this.btnSave);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "ConfigurationForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Printer Selection Utility - Configuration Settings";
            this.tabConfiguration.ResumeLayout(false);
            this.tabPrinter.ResumeLayout(false);
            this.tabPreferance.ResumeLayout(false);
            this.tabPreferance.PerformLayout();
            ((ISupportInitialize)(this.dgvPrinters)).EndInit();
            ((ISupportInitialize)(this.nudTimeOut)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
