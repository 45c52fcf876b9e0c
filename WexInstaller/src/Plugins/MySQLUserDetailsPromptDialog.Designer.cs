namespace WexInstaller.Plugins
{
    partial class MySQLUserDetailsPromptDialog
    {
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MySQLUserDetailsPromptDialog));
            this.mainPanel = new System.Windows.Forms.Panel();
            this.userNamePictureBox = new System.Windows.Forms.PictureBox();
            this.hostComboBox = new System.Windows.Forms.ComboBox();
            this.hostLabel = new System.Windows.Forms.Label();
            this.roleImageComboBox = new WexInstaller.Core.ImageComboBox();
            this.winAuthButton = new System.Windows.Forms.RadioButton();
            this.mysqlAuthButton = new System.Windows.Forms.RadioButton();
            this.authTypeLabel = new System.Windows.Forms.Label();
            this.mainLabel = new System.Windows.Forms.Label();
            this.usernameTextBox = new System.Windows.Forms.TextBox();
            this.roleLabel = new System.Windows.Forms.Label();
            this.usernameLabel = new System.Windows.Forms.Label();
            this.mysqlAuthPictureBox = new System.Windows.Forms.PictureBox();
            this.winAuthPictureBox = new System.Windows.Forms.PictureBox();
            this.mysqlAuthPanel = new System.Windows.Forms.Panel();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.confirmPasswordTextBox = new System.Windows.Forms.TextBox();
            this.passwordStrengthLabel = new System.Windows.Forms.Label();
            this.passwordErrorSign = new System.Windows.Forms.PictureBox();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.passwordStrengthMessage = new System.Windows.Forms.Label();
            this.confirmPasswordLabel = new System.Windows.Forms.Label();
            this.winAuthPanel = new System.Windows.Forms.Panel();
            this.exampleLinkLabel = new System.Windows.Forms.LinkLabel();
            this.exampleLabel = new System.Windows.Forms.Label();
            this.winAuthSecurityTokenErrorSign = new System.Windows.Forms.PictureBox();
            this.winAuthSecurityTokenTextBox = new System.Windows.Forms.RichTextBox();
            this.winAuthLabel = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.windowsSecurityVerificationTimer = new System.Windows.Forms.Timer(this.components);
            this.exampleToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.mainPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.userNamePictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mysqlAuthPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.winAuthPictureBox)).BeginInit();
            this.mysqlAuthPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.passwordErrorSign)).BeginInit();
            this.winAuthPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.winAuthSecurityTokenErrorSign)).BeginInit();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.BackColor = System.Drawing.SystemColors.Window;
            this.mainPanel.Controls.Add(this.userNamePictureBox);
            this.mainPanel.Controls.Add(this.hostComboBox);
            this.mainPanel.Controls.Add(this.hostLabel);
            this.mainPanel.Controls.Add(this.roleImageComboBox);
            this.mainPanel.Controls.Add(this.winAuthButton);
            this.mainPanel.Controls.Add(this.mysqlAuthButton);
            this.mainPanel.Controls.Add(this.authTypeLabel);
            this.mainPanel.Controls.Add(this.mainLabel);
            this.mainPanel.Controls.Add(this.usernameTextBox);
            this.mainPanel.Controls.Add(this.roleLabel);
            this.mainPanel.Controls.Add(this.usernameLabel);
            this.mainPanel.Controls.Add(this.mysqlAuthPictureBox);
            this.mainPanel.Controls.Add(this.winAuthPictureBox);
            this.mainPanel.Controls.Add(this.mysqlAuthPanel);
            this.mainPanel.Controls.Add(this.winAuthPanel);
            this.mainPanel.Location = new System.Drawing.Point(1, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(421, 238);
            this.mainPanel.TabIndex = 0;
            // 
            // userNamePictureBox
            // 
            this.userNamePictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left));
            this.userNamePictureBox.Image = global::WexInstaller.Plugins.Properties.Resources.warning_sign;
            this.userNamePictureBox.Location = new System.Drawing.Point(385, 50);
            this.userNamePictureBox.Name = "userNamePictureBox";
            this.userNamePictureBox.Size = new System.Drawing.Size(16, 16);
            this.userNamePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.userNamePictureBox.TabIndex = 40;
            this.userNamePictureBox.TabStop = false;
            // 
            // hostComboBox
            // 
            this.hostComboBox.FormattingEnabled = true;
            this.hostComboBox.Items.AddRange(new object[] {
            "<All Hosts (%)>",
            "localhost"});
            this.hostComboBox.Location = new System.Drawing.Point(195, 72);
            this.hostComboBox.Name = "hostComboBox";
            this.hostComboBox.Size = new System.Drawing.Size(184, 21);
            this.hostComboBox.TabIndex = 2;
            this.hostComboBox.SelectedIndexChanged += new System.EventHandler(this.hostComboBox_SelectedIndexChanged);
            this.hostComboBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.hostComboBox_KeyUp);
            this.hostComboBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.hostComboBox_PreviewKeyDown);
            // 
            // hostLabel
            // 
            this.hostLabel.AutoSize = true;
            this.hostLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.hostLabel.Location = new System.Drawing.Point(156, 76);
            this.hostLabel.Name = "hostLabel";
            this.hostLabel.Size = new System.Drawing.Size(33, 13);
            this.hostLabel.TabIndex = 38;
            this.hostLabel.Text = "Host";
            // 
            // roleImageComboBox
            // 
            this.roleImageComboBox.BackColor = System.Drawing.SystemColors.Window;
            this.roleImageComboBox.DescriptionFont = new System.Drawing.Font("Tahoma", 7F);
            this.roleImageComboBox.DescriptionForeColor = System.Drawing.Color.Gray;
            this.roleImageComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.roleImageComboBox.DropDownHeight = 600;
            this.roleImageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.roleImageComboBox.DropDownWidth = 400;
            this.roleImageComboBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.roleImageComboBox.FormattingEnabled = true;
            this.roleImageComboBox.IntegralHeight = false;
            this.roleImageComboBox.Location = new System.Drawing.Point(195, 99);
            this.roleImageComboBox.MaxDropDownItems = 10;
            this.roleImageComboBox.Name = "roleImageComboBox";
            this.roleImageComboBox.Size = new System.Drawing.Size(184, 21);
            this.roleImageComboBox.TabIndex = 3;
            this.roleImageComboBox.TitleFont = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.roleImageComboBox.TitleForeColor = System.Drawing.Color.Black;
            // 
            // winAuthButton
            // 
            this.winAuthButton.AutoSize = true;
            this.winAuthButton.Location = new System.Drawing.Point(263, 127);
            this.winAuthButton.Name = "winAuthButton";
            this.winAuthButton.Size = new System.Drawing.Size(69, 17);
            this.winAuthButton.TabIndex = 36;
            this.winAuthButton.Text = "Windows";
            this.winAuthButton.UseVisualStyleBackColor = true;
            this.winAuthButton.CheckedChanged += new System.EventHandler(this.SwitchAuthTypes);
            // 
            // mysqlAuthButton
            // 
            this.mysqlAuthButton.AutoSize = true;
            this.mysqlAuthButton.Location = new System.Drawing.Point(195, 127);
            this.mysqlAuthButton.Name = "mysqlAuthButton";
            this.mysqlAuthButton.Size = new System.Drawing.Size(60, 17);
            this.mysqlAuthButton.TabIndex = 35;
            this.mysqlAuthButton.Text = "MySQL";
            this.mysqlAuthButton.UseVisualStyleBackColor = true;
            this.mysqlAuthButton.CheckedChanged += new System.EventHandler(this.SwitchAuthTypes);
            // 
            // authTypeLabel
            // 
            this.authTypeLabel.AutoSize = true;
            this.authTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.authTypeLabel.Location = new System.Drawing.Point(100, 128);
            this.authTypeLabel.Name = "authTypeLabel";
            this.authTypeLabel.Size = new System.Drawing.Size(89, 13);
            this.authTypeLabel.TabIndex = 34;
            this.authTypeLabel.Text = "Authentication";
            // 
            // mainLabel
            // 
            this.mainLabel.AutoSize = true;
            this.mainLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mainLabel.ForeColor = System.Drawing.Color.DodgerBlue;
            this.mainLabel.Location = new System.Drawing.Point(11, 9);
            this.mainLabel.Name = "mainLabel";
            this.mainLabel.Size = new System.Drawing.Size(385, 17);
            this.mainLabel.TabIndex = 5;
            this.mainLabel.Text = "Please specify the username, password, and database role.";
            // 
            // usernameTextBox
            // 
            this.usernameTextBox.Location = new System.Drawing.Point(195, 46);
            this.usernameTextBox.Name = "usernameTextBox";
            this.usernameTextBox.Size = new System.Drawing.Size(184, 20);
            this.usernameTextBox.TabIndex = 1;
            this.usernameTextBox.TextChanged += new System.EventHandler(this.usernameTextBox_TextChanged);
            // 
            // roleLabel
            // 
            this.roleLabel.AutoSize = true;
            this.roleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.roleLabel.Location = new System.Drawing.Point(156, 102);
            this.roleLabel.Name = "roleLabel";
            this.roleLabel.Size = new System.Drawing.Size(33, 13);
            this.roleLabel.TabIndex = 1;
            this.roleLabel.Text = "Role";
            // 
            // usernameLabel
            // 
            this.usernameLabel.AutoSize = true;
            this.usernameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.usernameLabel.Location = new System.Drawing.Point(126, 50);
            this.usernameLabel.Name = "usernameLabel";
            this.usernameLabel.Size = new System.Drawing.Size(63, 13);
            this.usernameLabel.TabIndex = 0;
            this.usernameLabel.Text = "Username";
            // 
            // mysqlAuthPictureBox
            // 
            this.mysqlAuthPictureBox.Image = global::WexInstaller.Plugins.Properties.Resources.Server_Reflection;
            this.mysqlAuthPictureBox.Location = new System.Drawing.Point(31, 39);
            this.mysqlAuthPictureBox.Name = "mysqlAuthPictureBox";
            this.mysqlAuthPictureBox.Size = new System.Drawing.Size(63, 50);
            this.mysqlAuthPictureBox.TabIndex = 3;
            this.mysqlAuthPictureBox.TabStop = false;
            // 
            // winAuthPictureBox
            // 
            this.winAuthPictureBox.Image = global::WexInstaller.Plugins.Properties.Resources.config_win_integration;
            this.winAuthPictureBox.Location = new System.Drawing.Point(31, 39);
            this.winAuthPictureBox.Name = "winAuthPictureBox";
            this.winAuthPictureBox.Size = new System.Drawing.Size(63, 50);
            this.winAuthPictureBox.TabIndex = 37;
            this.winAuthPictureBox.TabStop = false;
            // 
            // mysqlAuthPanel
            // 
            this.mysqlAuthPanel.BackColor = System.Drawing.SystemColors.Window;
            this.mysqlAuthPanel.Controls.Add(this.passwordLabel);
            this.mysqlAuthPanel.Controls.Add(this.confirmPasswordTextBox);
            this.mysqlAuthPanel.Controls.Add(this.passwordStrengthLabel);
            this.mysqlAuthPanel.Controls.Add(this.passwordErrorSign);
            this.mysqlAuthPanel.Controls.Add(this.passwordTextBox);
            this.mysqlAuthPanel.Controls.Add(this.passwordStrengthMessage);
            this.mysqlAuthPanel.Controls.Add(this.confirmPasswordLabel);
            this.mysqlAuthPanel.Location = new System.Drawing.Point(14, 145);
            this.mysqlAuthPanel.Name = "mysqlAuthPanel";
            this.mysqlAuthPanel.Size = new System.Drawing.Size(395, 79);
            this.mysqlAuthPanel.TabIndex = 33;
            // 
            // passwordLabel
            // 
            this.passwordLabel.AutoSize = true;
            this.passwordLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.passwordLabel.Location = new System.Drawing.Point(114, 12);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new System.Drawing.Size(61, 13);
            this.passwordLabel.TabIndex = 6;
            this.passwordLabel.Text = "Password";
            // 
            // confirmPasswordTextBox
            // 
            this.confirmPasswordTextBox.Location = new System.Drawing.Point(181, 35);
            this.confirmPasswordTextBox.Name = "confirmPasswordTextBox";
            this.confirmPasswordTextBox.PasswordChar = '●';
            this.confirmPasswordTextBox.Size = new System.Drawing.Size(184, 20);
            this.confirmPasswordTextBox.TabIndex = 5;
            this.confirmPasswordTextBox.TextChanged += new System.EventHandler(this.confirmPasswordTextBox_TextChanged);
            // 
            // passwordStrengthLabel
            // 
            this.passwordStrengthLabel.AutoSize = true;
            this.passwordStrengthLabel.Location = new System.Drawing.Point(196, 60);
            this.passwordStrengthLabel.Name = "passwordStrengthLabel";
            this.passwordStrengthLabel.Size = new System.Drawing.Size(99, 13);
            this.passwordStrengthLabel.TabIndex = 10;
            this.passwordStrengthLabel.Text = "Password Strength:";
            this.passwordStrengthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.passwordStrengthLabel.Visible = false;
            // 
            // passwordErrorSign
            // 
            this.passwordErrorSign.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left));
            this.passwordErrorSign.Image = global::WexInstaller.Plugins.Properties.Resources.warning_sign;
            this.passwordErrorSign.Location = new System.Drawing.Point(371, 9);
            this.passwordErrorSign.Name = "passwordErrorSign";
            this.passwordErrorSign.Size = new System.Drawing.Size(16, 16);
            this.passwordErrorSign.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.passwordErrorSign.TabIndex = 32;
            this.passwordErrorSign.TabStop = false;
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.Location = new System.Drawing.Point(181, 8);
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.PasswordChar = '●';
            this.passwordTextBox.Size = new System.Drawing.Size(184, 20);
            this.passwordTextBox.TabIndex = 4;
            this.passwordTextBox.TextChanged += new System.EventHandler(this.passwordTextBox_TextChanged);
            // 
            // passwordStrengthMessage
            // 
            this.passwordStrengthMessage.AutoSize = true;
            this.passwordStrengthMessage.ForeColor = System.Drawing.SystemColors.ControlText;
            this.passwordStrengthMessage.Location = new System.Drawing.Point(298, 60);
            this.passwordStrengthMessage.Margin = new System.Windows.Forms.Padding(0);
            this.passwordStrengthMessage.Name = "passwordStrengthMessage";
            this.passwordStrengthMessage.Size = new System.Drawing.Size(34, 13);
            this.passwordStrengthMessage.TabIndex = 31;
            this.passwordStrengthMessage.Text = "Blank";
            this.passwordStrengthMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.passwordStrengthMessage.Visible = false;
            // 
            // confirmPasswordLabel
            // 
            this.confirmPasswordLabel.AutoSize = true;
            this.confirmPasswordLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.confirmPasswordLabel.Location = new System.Drawing.Point(68, 39);
            this.confirmPasswordLabel.Name = "confirmPasswordLabel";
            this.confirmPasswordLabel.Size = new System.Drawing.Size(107, 13);
            this.confirmPasswordLabel.TabIndex = 7;
            this.confirmPasswordLabel.Text = "Confirm Password";
            // 
            // winAuthPanel
            // 
            this.winAuthPanel.BackColor = System.Drawing.SystemColors.Window;
            this.winAuthPanel.Controls.Add(this.exampleLinkLabel);
            this.winAuthPanel.Controls.Add(this.exampleLabel);
            this.winAuthPanel.Controls.Add(this.winAuthSecurityTokenErrorSign);
            this.winAuthPanel.Controls.Add(this.winAuthSecurityTokenTextBox);
            this.winAuthPanel.Controls.Add(this.winAuthLabel);
            this.winAuthPanel.Location = new System.Drawing.Point(14, 145);
            this.winAuthPanel.Name = "winAuthPanel";
            this.winAuthPanel.Size = new System.Drawing.Size(395, 79);
            this.winAuthPanel.TabIndex = 34;
            // 
            // exampleLinkLabel
            // 
            this.exampleLinkLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.exampleLinkLabel.Location = new System.Drawing.Point(32, 52);
            this.exampleLinkLabel.Name = "exampleLinkLabel";
            this.exampleLinkLabel.Size = new System.Drawing.Size(100, 16);
            this.exampleLinkLabel.TabIndex = 41;
            this.exampleLinkLabel.TabStop = true;
            this.exampleLinkLabel.Text = "Documentation";
            this.exampleToolTip.SetToolTip(this.exampleLinkLabel, resources.GetString("exampleLinkLabel.ToolTip"));
            this.exampleLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.exampleLinkLabel_LinkClicked);
            // 
            // exampleLabel
            // 
            this.exampleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.exampleLabel.Location = new System.Drawing.Point(32, 26);
            this.exampleLabel.Name = "exampleLabel";
            this.exampleLabel.Size = new System.Drawing.Size(104, 31);
            this.exampleLabel.TabIndex = 40;
            this.exampleLabel.Text = "Enter Windows Users and Groups:";
            // 
            // winAuthSecurityTokenErrorSign
            // 
            this.winAuthSecurityTokenErrorSign.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left));
            this.winAuthSecurityTokenErrorSign.Image = global::WexInstaller.Plugins.Properties.Resources.warning_sign;
            this.winAuthSecurityTokenErrorSign.Location = new System.Drawing.Point(371, 9);
            this.winAuthSecurityTokenErrorSign.Name = "winAuthSecurityTokenErrorSign";
            this.winAuthSecurityTokenErrorSign.Size = new System.Drawing.Size(16, 16);
            this.winAuthSecurityTokenErrorSign.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.winAuthSecurityTokenErrorSign.TabIndex = 39;
            this.winAuthSecurityTokenErrorSign.TabStop = false;
            // 
            // winAuthSecurityTokenTextBox
            // 
            this.winAuthSecurityTokenTextBox.DetectUrls = false;
            this.winAuthSecurityTokenTextBox.Location = new System.Drawing.Point(181, 8);
            this.winAuthSecurityTokenTextBox.Name = "winAuthSecurityTokenTextBox";
            this.winAuthSecurityTokenTextBox.Size = new System.Drawing.Size(184, 69);
            this.winAuthSecurityTokenTextBox.TabIndex = 6;
            this.winAuthSecurityTokenTextBox.Text = "";
            this.winAuthSecurityTokenTextBox.TextChanged += new System.EventHandler(this.winAuthSecurityTokenTextBox_TextChanged);
            // 
            // winAuthLabel
            // 
            this.winAuthLabel.AutoSize = true;
            this.winAuthLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.winAuthLabel.Location = new System.Drawing.Point(21, 11);
            this.winAuthLabel.Name = "winAuthLabel";
            this.winAuthLabel.Size = new System.Drawing.Size(154, 13);
            this.winAuthLabel.TabIndex = 37;
            this.winAuthLabel.Text = "Windows Security Tokens";
            // 
            // okButton
            // 
            this.okButton.Enabled = false;
            this.okButton.Location = new System.Drawing.Point(235, 244);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 7;
            this.okButton.Text = "&OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(316, 244);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 8;
            this.cancelButton.Text = "&Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // windowsSecurityVerificationTimer
            // 
            this.windowsSecurityVerificationTimer.Interval = 1000;
            this.windowsSecurityVerificationTimer.Tick += new System.EventHandler(this.windowsSecurityVerificationTimer_Tick);
            // 
            // exampleToolTip
            // 
            this.exampleToolTip.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            // 
            // MySQLUserDetailsPromptDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(423, 272);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.mainPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MySQLUserDetailsPromptDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "MySQL User Details";
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.userNamePictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mysqlAuthPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.winAuthPictureBox)).EndInit();
            this.mysqlAuthPanel.ResumeLayout(false);
            this.mysqlAuthPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.passwordErrorSign)).EndInit();
            this.winAuthPanel.ResumeLayout(false);
            this.winAuthPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.winAuthSecurityTokenErrorSign)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel mainPanel;
        private System.Windows.Forms.PictureBox mysqlAuthPictureBox;
        private System.Windows.Forms.TextBox usernameTextBox;
        private System.Windows.Forms.Label roleLabel;
        private System.Windows.Forms.Label usernameLabel;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label mainLabel;
        private System.Windows.Forms.TextBox confirmPasswordTextBox;
        private System.Windows.Forms.TextBox passwordTextBox;
        private System.Windows.Forms.Label confirmPasswordLabel;
        private System.Windows.Forms.Label passwordLabel;
        private System.Windows.Forms.Label passwordStrengthLabel;
        private System.Windows.Forms.Label passwordStrengthMessage;
        private System.Windows.Forms.PictureBox passwordErrorSign;
        private System.Windows.Forms.ToolTip passwordTip;
        private System.Windows.Forms.Panel mysqlAuthPanel;
        private System.Windows.Forms.RadioButton winAuthButton;
        private System.Windows.Forms.RadioButton mysqlAuthButton;
        private System.Windows.Forms.Label authTypeLabel;
        private System.Windows.Forms.Panel winAuthPanel;
        private System.Windows.Forms.RichTextBox winAuthSecurityTokenTextBox;
        private System.Windows.Forms.Label winAuthLabel;
        private System.Windows.Forms.PictureBox winAuthPictureBox;
        private System.Windows.Forms.PictureBox winAuthSecurityTokenErrorSign;
        private System.Windows.Forms.ToolTip winAuthSecurityTokenTip;
        private WexInstaller.Core.ImageComboBox roleImageComboBox;
        private System.Windows.Forms.Timer windowsSecurityVerificationTimer;
        private System.Windows.Forms.Label exampleLabel;
        private System.Windows.Forms.LinkLabel exampleLinkLabel;
        private System.Windows.Forms.ToolTip exampleToolTip;
        private System.Windows.Forms.Label hostLabel;
        private System.Windows.Forms.ComboBox hostComboBox;
        private System.Windows.Forms.PictureBox userNamePictureBox;
        private System.Windows.Forms.ToolTip usernameToolTip;
    }
}
