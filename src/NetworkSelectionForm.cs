/*
 * Shows the names of the given interfaces in a drop-down, in array order, so the selected index is
 * also the index into _Interfaces. Select stores that interface in the static field and closes the
 * form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Net.NetworkInformation;

namespace PrinterUtility
{
    /// <summary>
    /// Asks which of several network interfaces the machine is on. The choice is kept in
    /// SelectedInterface, which PrinterSelectionForm reads.
    /// </summary>
    public class NetworkSelectionForm : Form
    {
        private Button btnSelect;
        private Label lblAvailableNetwork;
        private ComboBox cmbNetworks;

        /// <summary>
        /// Static, so it can be read after the form is gone; it stays null until Select is clicked
        /// and keeps its last value across instances.
        /// </summary>
        public static NetworkInterface SelectedInterface;

        private NetworkInterface[] _Interfaces;

        public NetworkSelectionForm(NetworkInterface[] interfaces)
        {
            InitializeComponent();
            _Interfaces = interfaces;
            SetLanguage();

            foreach (NetworkInterface ni in interfaces)
            {
                cmbNetworks.Items.Add(ni.Name);
            }
            // Preselects the first interface; an empty array makes this assignment throw.
            cmbNetworks.SelectedIndex = 0;
        }

        /// <summary>
        /// Loads all the resources of the form based on the
        /// configured language
        /// </summary>
        private void SetLanguage()
        {
            this.Text = Properties.Resources.SelectNetworkFromTheList;
            lblAvailableNetwork.Text = string.Format(Properties.Resources.AvailableNetwork, _Interfaces.Length);
            btnSelect.Text = Properties.Resources.btnSelect;
        }

        /// <summary>
        /// Keeps the chosen interface and closes the window
        /// </summary>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            SelectedInterface = _Interfaces[cmbNetworks.SelectedIndex];
            this.Close();
        }

        private void InitializeComponent()
        {
            this.btnSelect = new Button();
            this.lblAvailableNetwork = new Label();
            this.cmbNetworks = new ComboBox();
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
            // lblAvailableNetwork
            // 
            this.lblAvailableNetwork.AutoSize = true;
            this.lblAvailableNetwork.Location = new Point(14, 13);
            this.lblAvailableNetwork.Name = "lblAvailableNetwork";
            this.lblAvailableNetwork.Size = new Size(94, 13);
            this.lblAvailableNetwork.TabIndex = 1;
            this.lblAvailableNetwork.Text = "Available Network:";
            // 
            // cmbNetworks
            // 
            this.cmbNetworks.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbNetworks.FormattingEnabled = true;
            this.cmbNetworks.Location = new Point(14, 30);
            this.cmbNetworks.Name = "cmbNetworks";
            this.cmbNetworks.Size = new Size(410, 21);
            this.cmbNetworks.TabIndex = 2;
            // 
            // NetworkSelectionForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(438, 97);
            this.ControlBox = false;
            this.Controls.Add(this.cmbNetworks);
            this.Controls.Add(this.lblAvailableNetwork);
            this.Controls.Add(this.btnSelect);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "NetworkSelectionForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Select Network From the list";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
