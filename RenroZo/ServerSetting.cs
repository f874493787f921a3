/*
 * Edits server settings on two tabs. LoadSettings selects a tab, fills the IP list with "all" plus
 * this host's addresses, and copies the current Core.ServerConfiguration values into the boxes.
 * The apply button, once the user confirms the restart prompt, parses the boxes, writes them back
 * and raises ConfChanged for whoever listens.
 */
using System;
using System.Windows.Forms;
using System.Net;

namespace RenroZo
{
    public partial class ServerSetting : UserControl
    {
        public enum SettingMode { Users, Connections }

        public ServerSetting()
        {
            InitializeComponent();
        }

        public void LoadSettings(SettingMode mode)
        {
            // The enum value doubles as the tab index (Users is 0, Connections is 1, matching the
            // tab order), so reordering either breaks the mapping; an out-of-range value keeps the
            // current tab.
            if (((int)mode) >= 0 && ((int)mode) < this.tabControl.TabPages.Count)
            {
                this.tabControl.SelectedTabPageIndex = (int)mode;
            }
            comboBox_ip.Items.Clear();
            comboBox_ip.Items.Add("all");
            // The address entries are IPAddress objects, so the combo box shows their ToString
            // text, and that text is what gets saved.
            comboBox_ip.Items.AddRange(Dns.GetHostEntry(Dns.GetHostName()).AddressList);
            // Setting Text rather than SelectedItem lets a saved address that is not in the list
            // still appear.
            comboBox_ip.Text = Core.ServerConfiguration.IPAddress;

            textBox_welcomeMessage.Text = Core.ServerConfiguration.WelcomeMessage;
            textBox_port.Text = Core.ServerConfiguration.Port.ToString();
            textBox_maximumConnections.Text = Core.ServerConfiguration.MaxiumConnections.ToString();
            textBox_maximumBadCommands.Text = Core.ServerConfiguration.MaxiumBadCommands.ToString();
            textBox_commandIdleTimeOut.Text = Core.ServerConfiguration.CommandIdleTimeout.ToString();
            textBox_sessionIdleTimeOut.Text = Core.ServerConfiguration.SessionIdleTimeout.ToString();

            userManagement1.LoadAllUserIDs();
        }

        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits and Backspace get through, so a minus sign or letters cannot be typed
            // into the numeric boxes.
            if (e.KeyChar != (char)Keys.Back && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void button_apply_welcomeMessage_Click(object sender, EventArgs e)
        {
            Core.ServerConfiguration.WelcomeMessage = this.textBox_welcomeMessage.Text;
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(Properties.Resources.App_MustRestart, Properties.Resources.App_Name, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // Every number is read before anything is written, so an empty box or one too
                // large for an int leaves all the settings as they were.
                int port, maximumConnections, maximumBadCommands, commandIdleTimeout, sessionIdleTimeout;
                if (!int.TryParse(textBox_port.Text, out port)
                    || !int.TryParse(textBox_maximumConnections.Text, out maximumConnections)
                    || !int.TryParse(textBox_maximumBadCommands.Text, out maximumBadCommands)
                    || !int.TryParse(textBox_commandIdleTimeOut.Text, out commandIdleTimeout)
                    || !int.TryParse(textBox_sessionIdleTimeOut.Text, out sessionIdleTimeout))
                {
                    MessageBox.Show(Properties.Resources.App_Conf_NotApplied, Properties.Resources.App_Name);
                    return;
                }

                Core.ServerConfiguration.WelcomeMessage = textBox_welcomeMessage.Text;
                Core.ServerConfiguration.Port = port;
                // The box's text is stored as is, whether "all", a listed address or anything
                // typed by hand.
                Core.ServerConfiguration.IPAddress = comboBox_ip.Text;
                Core.ServerConfiguration.MaxiumConnections = maximumConnections;
                Core.ServerConfiguration.MaxiumBadCommands = maximumBadCommands;
                Core.ServerConfiguration.CommandIdleTimeout = commandIdleTimeout;
                Core.ServerConfiguration.SessionIdleTimeout = sessionIdleTimeout;
                // The event is null when nobody has subscribed, so it is checked before being
                // raised.
                if (ConfChanged != null)
                {
                    ConfChanged(this, e);
                }
            }
            else
            {
                MessageBox.Show(Properties.Resources.App_Conf_NotApplied, Properties.Resources.App_Name);
            }
        }

        private void ServerSetting_Load(object sender, EventArgs e)
        {

        }

        private void textBox_welcomeMessage_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Swallowing Enter keeps typed welcome text on one line even though the box is
            // multiline.
            if (e.KeyChar == (char)Keys.Enter)
            {
                e.Handled = true;
            }
        }

        #region Events

        /// <summary>
        /// Raised only after every setting from the connections tab has been written.
        /// </summary>
        public event ConfChanged ConfChanged;

        #endregion
    }
}
