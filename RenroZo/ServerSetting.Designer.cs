namespace RenroZo
{
    partial class ServerSetting
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl = new DevExpress.XtraTab.XtraTabControl();
            this.tabPage_users = new DevExpress.XtraTab.XtraTabPage();
            this.userManagement1 = new RenroZo.UserManagement();
            this.tabPage_connections = new DevExpress.XtraTab.XtraTabPage();
            this.simpleButton_ok = new DevExpress.XtraEditors.SimpleButton();
            this.textBox_welcomeMessage = new System.Windows.Forms.TextBox();
            this.comboBox_ip = new System.Windows.Forms.ComboBox();
            this.label_welcomeMessage = new System.Windows.Forms.Label();
            this.label_ip = new System.Windows.Forms.Label();
            this.textBox_sessionIdleTimeOut = new System.Windows.Forms.TextBox();
            this.label_sessionIdleTimeOut = new System.Windows.Forms.Label();
            this.textBox_commandIdleTimeOut = new System.Windows.Forms.TextBox();
            this.label_commandIdleTimeOut = new System.Windows.Forms.Label();
            this.textBox_port = new System.Windows.Forms.TextBox();
            this.label_port = new System.Windows.Forms.Label();
            this.textBox_maximumBadCommands = new System.Windows.Forms.TextBox();
            this.label_maximumBadCommands = new System.Windows.Forms.Label();
            this.textBox_maximumConnections = new System.Windows.Forms.TextBox();
            this.label_maximumConnections = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabPage_users.SuspendLayout();
            this.tabPage_connections.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedTabPage = this.tabPage_users;
            this.tabControl.Size = new System.Drawing.Size(561, 477);
            this.tabControl.TabIndex = 0;
            this.tabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tabPage_users,
            this.tabPage_connections});
            // 
            // tabPage_users
            // 
            this.tabPage_users.Controls.Add(this.userManagement1);
            this.tabPage_users.Name = "tabPage_users";
            this.tabPage_users.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_users.Size = new System.Drawing.Size(555, 449);
            this.tabPage_users.Text = "Users";
            // 
            // userManagement1
            // 
            this.userManagement1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.userManagement1.Location = new System.Drawing.Point(5, 5);
            this.userManagement1.Margin = new System.Windows.Forms.Padding(2);
            this.userManagement1.Name = "userManagement1";
            this.userManagement1.Size = new System.Drawing.Size(548, 445);
            this.userManagement1.TabIndex = 0;
            // 
            // tabPage_connections
            // 
            this.tabPage_connections.Controls.Add(this.simpleButton_ok);
            this.tabPage_connections.Controls.Add(this.textBox_welcomeMessage);
            this.tabPage_connections.Controls.Add(this.comboBox_ip);
            this.tabPage_connections.Controls.Add(this.label_welcomeMessage);
            this.tabPage_connections.Controls.Add(this.label_ip);
            this.tabPage_connections.Controls.Add(this.textBox_sessionIdleTimeOut);
            this.tabPage_connections.Controls.Add(this.label_sessionIdleTimeOut);
            this.tabPage_connections.Controls.Add(this.textBox_commandIdleTimeOut);
            this.tabPage_connections.Controls.Add(this.label_commandIdleTimeOut);
            this.tabPage_connections.Controls.Add(this.textBox_port);
            this.tabPage_connections.Controls.Add(this.label_port);
            this.tabPage_connections.Controls.Add(this.textBox_maximumBadCommands);
            this.tabPage_connections.Controls.Add(this.label_maximumBadCommands);
            this.tabPage_connections.Controls.Add(this.textBox_maximumConnections);
            this.tabPage_connections.Controls.Add(this.label_maximumConnections);
            this.tabPage_connections.Name = "tabPage_connections";
            this.tabPage_connections.Size = new System.Drawing.Size(555, 449);
            this.tabPage_connections.Text = "Connection Settings";
            // 
            // simpleButton_ok
            // 
            this.simpleButton_ok.Location = new System.Drawing.Point(80, 252);
            this.simpleButton_ok.LookAndFeel.SkinName = "Office 2007 Blue";
            this.simpleButton_ok.LookAndFeel.UseDefaultLookAndFeel = false;
            this.simpleButton_ok.Name = "simpleButton_ok";
            this.simpleButton_ok.Size = new System.Drawing.Size(188, 24);
            this.simpleButton_ok.TabIndex = 4;
            this.simpleButton_ok.Text = "&Apply changes and restart server";
            this.simpleButton_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // textBox_welcomeMessage
            // 
            this.textBox_welcomeMessage.Location = new System.Drawing.Point(147, 197);
            this.textBox_welcomeMessage.Multiline = true;
            this.textBox_welcomeMessage.Name = "textBox_welcomeMessage";
            this.textBox_welcomeMessage.Size = new System.Drawing.Size(121, 49);
            this.textBox_welcomeMessage.TabIndex = 1;
            this.textBox_welcomeMessage.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_welcomeMessage_KeyPress);
            // 
            // comboBox_ip
            // 
            this.comboBox_ip.FormattingEnabled = true;
            this.comboBox_ip.Location = new System.Drawing.Point(147, 15);
            this.comboBox_ip.Name = "comboBox_ip";
            this.comboBox_ip.Size = new System.Drawing.Size(121, 21);
            this.comboBox_ip.TabIndex = 11;
            // 
            // label_welcomeMessage
            // 
            this.label_welcomeMessage.AutoSize = true;
            this.label_welcomeMessage.Location = new System.Drawing.Point(39, 200);
            this.label_welcomeMessage.Name = "label_welcomeMessage";
            this.label_welcomeMessage.Size = new System.Drawing.Size(104, 13);
            this.label_welcomeMessage.TabIndex = 0;
            this.label_welcomeMessage.Text = "Welcome Message :";
            // 
            // label_ip
            // 
            this.label_ip.AutoSize = true;
            this.label_ip.Location = new System.Drawing.Point(77, 18);
            this.label_ip.Name = "label_ip";
            this.label_ip.Size = new System.Drawing.Size(64, 13);
            this.label_ip.TabIndex = 10;
            this.label_ip.Text = "IP Address :";
            // 
            // textBox_sessionIdleTimeOut
            // 
            this.textBox_sessionIdleTimeOut.Location = new System.Drawing.Point(147, 170);
            this.textBox_sessionIdleTimeOut.Name = "textBox_sessionIdleTimeOut";
            this.textBox_sessionIdleTimeOut.Size = new System.Drawing.Size(121, 20);
            this.textBox_sessionIdleTimeOut.TabIndex = 9;
            this.textBox_sessionIdleTimeOut.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // label_sessionIdleTimeOut
            // 
            this.label_sessionIdleTimeOut.AutoSize = true;
            this.label_sessionIdleTimeOut.Location = new System.Drawing.Point(30, 173);
            this.label_sessionIdleTimeOut.Name = "label_sessionIdleTimeOut";
            this.label_sessionIdleTimeOut.Size = new System.Drawing.Size(111, 13);
            this.label_sessionIdleTimeOut.TabIndex = 8;
            this.label_sessionIdleTimeOut.Text = "Session Idle Timeout :";
            // 
            // textBox_commandIdleTimeOut
            // 
            this.textBox_commandIdleTimeOut.Location = new System.Drawing.Point(147, 139);
            this.textBox_commandIdleTimeOut.Name = "textBox_commandIdleTimeOut";
            this.textBox_commandIdleTimeOut.Size = new System.Drawing.Size(121, 20);
            this.textBox_commandIdleTimeOut.TabIndex = 7;
            this.textBox_commandIdleTimeOut.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // label_commandIdleTimeOut
            // 
            this.label_commandIdleTimeOut.AutoSize = true;
            this.label_commandIdleTimeOut.Location = new System.Drawing.Point(20, 142);
            this.label_commandIdleTimeOut.Name = "label_commandIdleTimeOut";
            this.label_commandIdleTimeOut.Size = new System.Drawing.Size(121, 13);
            this.label_commandIdleTimeOut.TabIndex = 6;
            this.label_commandIdleTimeOut.Text = "Command Idle Timeout :";
            // 
            // textBox_port
            // 
            this.textBox_port.Location = new System.Drawing.Point(147, 46);
            this.textBox_port.Name = "textBox_port";
            this.textBox_port.Size = new System.Drawing.Size(121, 20);
            this.textBox_port.TabIndex = 5;
            this.textBox_port.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // label_port
            // 
            this.label_port.AutoSize = true;
            this.label_port.Location = new System.Drawing.Point(109, 49);
            this.label_port.Name = "label_port";
            this.label_port.Size = new System.Drawing.Size(32, 13);
            this.label_port.TabIndex = 4;
            this.label_port.Text = "Port :";
            // 
            // textBox_maximumBadCommands
            // 
            this.textBox_maximumBadCommands.Location = new System.Drawing.Point(147, 108);
            this.textBox_maximumBadCommands.Name = "textBox_maximumBadCommands";
            this.textBox_maximumBadCommands.Size = new System.Drawing.Size(121, 20);
            this.textBox_maximumBadCommands.TabIndex = 3;
            this.textBox_maximumBadCommands.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // label_maximumBadCommands
            // 
            this.label_maximumBadCommands.AutoSize = true;
            this.label_maximumBadCommands.Location = new System.Drawing.Point(7, 111);
            this.label_maximumBadCommands.Name = "label_maximumBadCommands";
            this.label_maximumBadCommands.Size = new System.Drawing.Size(134, 13);
            this.label_maximumBadCommands.TabIndex = 2;
            this.label_maximumBadCommands.Text = "Maximum Bad Commands :";
            // 
            // textBox_maximumConnections
            // 
            this.textBox_maximumConnections.Location = new System.Drawing.Point(147, 77);
            this.textBox_maximumConnections.Name = "textBox_maximumConnections";
            this.textBox_maximumConnections.Size = new System.Drawing.Size(121, 20);
            this.textBox_maximumConnections.TabIndex = 1;
            this.textBox_maximumConnections.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // label_maximumConnections
            // 
            this.label_maximumConnections.AutoSize = true;
            this.label_maximumConnections.Location = new System.Drawing.Point(22, 80);
            this.label_maximumConnections.Name = "label_maximumConnections";
            this.label_maximumConnections.Size = new System.Drawing.Size(119, 13);
            this.label_maximumConnections.TabIndex = 0;
            this.label_maximumConnections.Text = "Maximum Connections :";
            // 
            // ServerSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl);
            this.Name = "ServerSetting";
            this.Size = new System.Drawing.Size(561, 477);
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabPage_users.ResumeLayout(false);
            this.tabPage_connections.ResumeLayout(false);
            this.tabPage_connections.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraTab.XtraTabControl tabControl;
        private System.Windows.Forms.TextBox textBox_welcomeMessage;
        private System.Windows.Forms.Label label_welcomeMessage;
        private DevExpress.XtraTab.XtraTabPage tabPage_connections;
        private System.Windows.Forms.TextBox textBox_maximumBadCommands;
        private System.Windows.Forms.Label label_maximumBadCommands;
        private System.Windows.Forms.TextBox textBox_maximumConnections;
        private System.Windows.Forms.Label label_maximumConnections;
        private System.Windows.Forms.TextBox textBox_sessionIdleTimeOut;
        private System.Windows.Forms.Label label_sessionIdleTimeOut;
        private System.Windows.Forms.TextBox textBox_commandIdleTimeOut;
        private System.Windows.Forms.Label label_commandIdleTimeOut;
        private System.Windows.Forms.TextBox textBox_port;
        private System.Windows.Forms.Label label_port;
        private System.Windows.Forms.ComboBox comboBox_ip;
        private System.Windows.Forms.Label label_ip;
        private DevExpress.XtraEditors.SimpleButton simpleButton_ok;
        private DevExpress.XtraTab.XtraTabPage tabPage_users;
        private UserManagement userManagement1;
    }
}
