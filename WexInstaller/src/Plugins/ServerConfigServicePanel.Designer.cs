namespace WexInstaller.Plugins
{
  partial class ServerConfigServicePanel
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.PictureBox serviceErrorSign;
    private System.Windows.Forms.ToolTip serviceTip;
    private System.Windows.Forms.Label serviceLabel;
    private System.Windows.Forms.TextBox serviceNameEdit;
    private System.Windows.Forms.Label serviceDescriptionLabel;
    private System.Windows.Forms.PictureBox windowsServicePictureBox;
    private System.Windows.Forms.CheckBox autoStartMySQLServiceCheckBox;
    private System.Windows.Forms.PictureBox runWindowsServiceAsPictureBox;
    private System.Windows.Forms.Label runWindowsServiceAsLabel;
    private System.Windows.Forms.Label runWindowsServiceAsDescriptionLabel;
    private System.Windows.Forms.RadioButton standardSystemRadioButton;
    private System.Windows.Forms.RadioButton customUserRadioButton;
    private System.Windows.Forms.Label standardSystemDescriptionLabel;
    private System.Windows.Forms.Label customUserDescriptionLabel;
    private System.Windows.Forms.Label customUserUsernameLabel;
    private System.Windows.Forms.Label customUserPasswordLabel;
    private System.Windows.Forms.TextBox customUserUsernameTextBox;
    private System.Windows.Forms.TextBox customUserPasswordTextBox;
    private System.Windows.Forms.PictureBox serviceAccountErrorSign;
    private System.Windows.Forms.ToolTip serviceAccountTip;
    private System.Windows.Forms.Label stepNumberLabel;
    private System.Windows.Forms.Timer timerTextChanged;
    private System.Windows.Forms.Label windowsServiceLabel;
    private System.Windows.Forms.Label validatingLabel;
    private System.Windows.Forms.Label okLabel;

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
      this.components = new System.ComponentModel.Container();
      this.serviceErrorSign = new System.Windows.Forms.PictureBox();
      this.serviceLabel = new System.Windows.Forms.Label();
      this.serviceNameEdit = new System.Windows.Forms.TextBox();
      this.serviceDescriptionLabel = new System.Windows.Forms.Label();
      this.windowsServicePictureBox = new System.Windows.Forms.PictureBox();
      this.autoStartMySQLServiceCheckBox = new System.Windows.Forms.CheckBox();
      this.runWindowsServiceAsPictureBox = new System.Windows.Forms.PictureBox();
      this.runWindowsServiceAsLabel = new System.Windows.Forms.Label();
      this.runWindowsServiceAsDescriptionLabel = new System.Windows.Forms.Label();
      this.standardSystemRadioButton = new System.Windows.Forms.RadioButton();
      this.customUserRadioButton = new System.Windows.Forms.RadioButton();
      this.standardSystemDescriptionLabel = new System.Windows.Forms.Label();
      this.customUserDescriptionLabel = new System.Windows.Forms.Label();
      this.customUserUsernameLabel = new System.Windows.Forms.Label();
      this.customUserPasswordLabel = new System.Windows.Forms.Label();
      this.customUserUsernameTextBox = new System.Windows.Forms.TextBox();
      this.customUserPasswordTextBox = new System.Windows.Forms.TextBox();
      this.serviceAccountErrorSign = new System.Windows.Forms.PictureBox();
      this.stepNumberLabel = new System.Windows.Forms.Label();
      this.timerTextChanged = new System.Windows.Forms.Timer(this.components);
      this.windowsServiceLabel = new System.Windows.Forms.Label();
      this.validatingLabel = new System.Windows.Forms.Label();
      this.okLabel = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.serviceErrorSign)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.windowsServicePictureBox)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.runWindowsServiceAsPictureBox)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.serviceAccountErrorSign)).BeginInit();
      this.SuspendLayout();
      // 
      // subCaptionLabel
      // 
      this.subCaptionLabel.Location = new System.Drawing.Point(24, 66);
      this.subCaptionLabel.Size = new System.Drawing.Size(522, 10);
      this.subCaptionLabel.Visible = false;
      // 
      // serviceErrorSign
      // 
      this.serviceErrorSign.Image = global::WexInstaller.Plugins.Properties.Resources.warning_sign;
      this.serviceErrorSign.Location = new System.Drawing.Point(444, 164);
      this.serviceErrorSign.Name = "serviceErrorSign";
      this.serviceErrorSign.Size = new System.Drawing.Size(16, 16);
      this.serviceErrorSign.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.serviceErrorSign.TabIndex = 34;
      this.serviceErrorSign.TabStop = false;
      this.serviceErrorSign.Visible = false;
      // 
      // serviceLabel
      // 
      this.serviceLabel.AutoSize = true;
      this.serviceLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.serviceLabel.Location = new System.Drawing.Point(129, 167);
      this.serviceLabel.Name = "serviceLabel";
      this.serviceLabel.Size = new System.Drawing.Size(140, 13);
      this.serviceLabel.TabIndex = 33;
      this.serviceLabel.Text = "Windows Service Name:";
      // 
      // serviceNameEdit
      // 
      this.serviceNameEdit.AccessibleName = "Windows service name";
      this.serviceNameEdit.Font = new System.Drawing.Font("Tahoma", 8.25F);
      this.serviceNameEdit.Location = new System.Drawing.Point(303, 163);
      this.serviceNameEdit.Name = "serviceNameEdit";
      this.serviceNameEdit.Size = new System.Drawing.Size(135, 21);
      this.serviceNameEdit.TabIndex = 29;
      this.serviceNameEdit.WordWrap = false;
      this.serviceNameEdit.TextChanged += new System.EventHandler(this.serviceNameEdit_TextChanged);
      // 
      // serviceDescriptionLabel
      // 
      this.serviceDescriptionLabel.Font = new System.Drawing.Font("Tahoma", 7.5F);
      this.serviceDescriptionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
      this.serviceDescriptionLabel.Location = new System.Drawing.Point(132, 124);
      this.serviceDescriptionLabel.Name = "serviceDescriptionLabel";
      this.serviceDescriptionLabel.Size = new System.Drawing.Size(332, 36);
      this.serviceDescriptionLabel.TabIndex = 31;
      this.serviceDescriptionLabel.Text = "Please specify a Windows Service name to be used for this MySQL Server instance." +
          "  A unique name is required for each instance.";
      // 
      // windowsServicePictureBox
      // 
      this.windowsServicePictureBox.Image = global::WexInstaller.Plugins.Properties.Resources.server_config_windows;
      this.windowsServicePictureBox.Location = new System.Drawing.Point(57, 124);
      this.windowsServicePictureBox.Name = "windowsServicePictureBox";
      this.windowsServicePictureBox.Size = new System.Drawing.Size(58, 55);
      this.windowsServicePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.windowsServicePictureBox.TabIndex = 30;
      this.windowsServicePictureBox.TabStop = false;
      // 
      // autoStartMySQLServiceCheckBox
      // 
      this.autoStartMySQLServiceCheckBox.AutoSize = true;
      this.autoStartMySQLServiceCheckBox.CheckAlign = System.Drawing.ContentAlignment.BottomLeft;
      this.autoStartMySQLServiceCheckBox.Checked = true;
      this.autoStartMySQLServiceCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
      this.autoStartMySQLServiceCheckBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.autoStartMySQLServiceCheckBox.Location = new System.Drawing.Point(135, 193);
      this.autoStartMySQLServiceCheckBox.Name = "autoStartMySQLServiceCheckBox";
      this.autoStartMySQLServiceCheckBox.Size = new System.Drawing.Size(266, 17);
      this.autoStartMySQLServiceCheckBox.TabIndex = 40;
      this.autoStartMySQLServiceCheckBox.Text = "Start the MySQL Server at System Startup";
      this.autoStartMySQLServiceCheckBox.UseVisualStyleBackColor = true;
      // 
      // runWindowsServiceAsPictureBox
      // 
      this.runWindowsServiceAsPictureBox.Image = global::WexInstaller.Plugins.Properties.Resources.config_win_integration;
      this.runWindowsServiceAsPictureBox.Location = new System.Drawing.Point(57, 240);
      this.runWindowsServiceAsPictureBox.Name = "runWindowsServiceAsPictureBox";
      this.runWindowsServiceAsPictureBox.Size = new System.Drawing.Size(58, 55);
      this.runWindowsServiceAsPictureBox.TabIndex = 41;
      this.runWindowsServiceAsPictureBox.TabStop = false;
      // 
      // runWindowsServiceAsLabel
      // 
      this.runWindowsServiceAsLabel.AutoSize = true;
      this.runWindowsServiceAsLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.runWindowsServiceAsLabel.Location = new System.Drawing.Point(132, 240);
      this.runWindowsServiceAsLabel.Name = "runWindowsServiceAsLabel";
      this.runWindowsServiceAsLabel.Size = new System.Drawing.Size(155, 13);
      this.runWindowsServiceAsLabel.TabIndex = 42;
      this.runWindowsServiceAsLabel.Text = "Run Windows Service as ...";
      // 
      // runWindowsServiceAsDescriptionLabel
      // 
      this.runWindowsServiceAsDescriptionLabel.Font = new System.Drawing.Font("Tahoma", 7.5F);
      this.runWindowsServiceAsDescriptionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
      this.runWindowsServiceAsDescriptionLabel.Location = new System.Drawing.Point(132, 257);
      this.runWindowsServiceAsDescriptionLabel.Name = "runWindowsServiceAsDescriptionLabel";
      this.runWindowsServiceAsDescriptionLabel.Size = new System.Drawing.Size(306, 46);
      this.runWindowsServiceAsDescriptionLabel.TabIndex = 43;
      this.runWindowsServiceAsDescriptionLabel.Text = "The MySQL Server needs to run under a given user account. Based on the security r" +
          "equirements of your system you need to pick one of the options below.";
      // 
      // standardSystemRadioButton
      // 
      this.standardSystemRadioButton.AutoSize = true;
      this.standardSystemRadioButton.CheckAlign = System.Drawing.ContentAlignment.BottomLeft;
      this.standardSystemRadioButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.standardSystemRadioButton.Location = new System.Drawing.Point(155, 307);
      this.standardSystemRadioButton.Name = "standardSystemRadioButton";
      this.standardSystemRadioButton.Size = new System.Drawing.Size(172, 17);
      this.standardSystemRadioButton.TabIndex = 44;
      this.standardSystemRadioButton.TabStop = true;
      this.standardSystemRadioButton.Text = "Standard System Account";
      this.standardSystemRadioButton.UseVisualStyleBackColor = true;
      this.standardSystemRadioButton.CheckedChanged += new System.EventHandler(this.serviceAccountType_CheckChanged);
      // 
      // customUserRadioButton
      // 
      this.customUserRadioButton.AutoSize = true;
      this.customUserRadioButton.CheckAlign = System.Drawing.ContentAlignment.BottomLeft;
      this.customUserRadioButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.customUserRadioButton.Location = new System.Drawing.Point(155, 347);
      this.customUserRadioButton.Name = "customUserRadioButton";
      this.customUserRadioButton.Size = new System.Drawing.Size(97, 17);
      this.customUserRadioButton.TabIndex = 46;
      this.customUserRadioButton.TabStop = true;
      this.customUserRadioButton.Text = "Custom User";
      this.customUserRadioButton.UseVisualStyleBackColor = true;
      this.customUserRadioButton.CheckedChanged += new System.EventHandler(this.serviceAccountType_CheckChanged);
      // 
      // standardSystemDescriptionLabel
      // 
      this.standardSystemDescriptionLabel.AutoSize = true;
      this.standardSystemDescriptionLabel.Font = new System.Drawing.Font("Tahoma", 7.5F);
      this.standardSystemDescriptionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
      this.standardSystemDescriptionLabel.Location = new System.Drawing.Point(174, 327);
      this.standardSystemDescriptionLabel.Name = "standardSystemDescriptionLabel";
      this.standardSystemDescriptionLabel.Size = new System.Drawing.Size(158, 12);
      this.standardSystemDescriptionLabel.TabIndex = 47;
      this.standardSystemDescriptionLabel.Text = "Recommended for most scenarios.";
      // 
      // customUserDescriptionLabel
      // 
      this.customUserDescriptionLabel.AutoSize = true;
      this.customUserDescriptionLabel.Font = new System.Drawing.Font("Tahoma", 7.5F);
      this.customUserDescriptionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
      this.customUserDescriptionLabel.Location = new System.Drawing.Point(174, 367);
      this.customUserDescriptionLabel.Name = "customUserDescriptionLabel";
      this.customUserDescriptionLabel.Size = new System.Drawing.Size(296, 12);
      this.customUserDescriptionLabel.TabIndex = 49;
      this.customUserDescriptionLabel.Text = "An existing user account can be selected for advanced scenarios.";
      // 
      // customUserUsernameLabel
      // 
      this.customUserUsernameLabel.AutoSize = true;
      this.customUserUsernameLabel.Location = new System.Drawing.Point(183, 392);
      this.customUserUsernameLabel.Name = "customUserUsernameLabel";
      this.customUserUsernameLabel.Size = new System.Drawing.Size(55, 13);
      this.customUserUsernameLabel.TabIndex = 50;
      this.customUserUsernameLabel.Text = "Username";
      this.customUserUsernameLabel.Visible = false;
      // 
      // customUserPasswordLabel
      // 
      this.customUserPasswordLabel.AutoSize = true;
      this.customUserPasswordLabel.Location = new System.Drawing.Point(183, 416);
      this.customUserPasswordLabel.Name = "customUserPasswordLabel";
      this.customUserPasswordLabel.Size = new System.Drawing.Size(53, 13);
      this.customUserPasswordLabel.TabIndex = 51;
      this.customUserPasswordLabel.Text = "Password";
      this.customUserPasswordLabel.Visible = false;
      // 
      // customUserUsernameTextBox
      // 
      this.customUserUsernameTextBox.Location = new System.Drawing.Point(244, 388);
      this.customUserUsernameTextBox.Name = "customUserUsernameTextBox";
      this.customUserUsernameTextBox.Size = new System.Drawing.Size(137, 21);
      this.customUserUsernameTextBox.TabIndex = 52;
      this.customUserUsernameTextBox.Visible = false;
      this.customUserUsernameTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.customUserTextBox_KeyDown);
      this.customUserUsernameTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.customUserTextBox_KeyUp);
      // 
      // customUserPasswordTextBox
      // 
      this.customUserPasswordTextBox.Location = new System.Drawing.Point(244, 412);
      this.customUserPasswordTextBox.Name = "customUserPasswordTextBox";
      this.customUserPasswordTextBox.PasswordChar = '●';
      this.customUserPasswordTextBox.Size = new System.Drawing.Size(137, 21);
      this.customUserPasswordTextBox.TabIndex = 53;
      this.customUserPasswordTextBox.Visible = false;
      this.customUserPasswordTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.customUserTextBox_KeyDown);
      this.customUserPasswordTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.customUserTextBox_KeyUp);
      // 
      // serviceAccountErrorSign
      // 
      this.serviceAccountErrorSign.Image = global::WexInstaller.Plugins.Properties.Resources.warning_sign;
      this.serviceAccountErrorSign.Location = new System.Drawing.Point(444, 389);
      this.serviceAccountErrorSign.Name = "serviceAccountErrorSign";
      this.serviceAccountErrorSign.Size = new System.Drawing.Size(16, 16);
      this.serviceAccountErrorSign.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.serviceAccountErrorSign.TabIndex = 54;
      this.serviceAccountErrorSign.TabStop = false;
      this.serviceAccountErrorSign.Visible = false;
      // 
      // stepNumberLabel
      // 
      this.stepNumberLabel.AutoSize = true;
      this.stepNumberLabel.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.stepNumberLabel.Location = new System.Drawing.Point(504, 34);
      this.stepNumberLabel.Name = "stepNumberLabel";
      this.stepNumberLabel.Size = new System.Drawing.Size(42, 17);
      this.stepNumberLabel.TabIndex = 55;
      this.stepNumberLabel.Text = "3 / 3";
      // 
      // timerTextChanged
      // 
      this.timerTextChanged.Enabled = true;
      this.timerTextChanged.Interval = 2000;
      this.timerTextChanged.Tick += new System.EventHandler(this.timerTextChanged_Tick);
      // 
      // windowsServiceLabel
      // 
      this.windowsServiceLabel.AutoSize = true;
      this.windowsServiceLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.windowsServiceLabel.Location = new System.Drawing.Point(36, 97);
      this.windowsServiceLabel.Name = "windowsServiceLabel";
      this.windowsServiceLabel.Size = new System.Drawing.Size(144, 13);
      this.windowsServiceLabel.TabIndex = 56;
      this.windowsServiceLabel.Text = "Windows Service Details";
      // 
      // validatingLabel
      // 
      this.validatingLabel.AutoSize = true;
      this.validatingLabel.Location = new System.Drawing.Point(441, 428);
      this.validatingLabel.Name = "validatingLabel";
      this.validatingLabel.Size = new System.Drawing.Size(68, 13);
      this.validatingLabel.TabIndex = 57;
      this.validatingLabel.Text = "Validating ...";
      this.validatingLabel.Visible = false;
      // 
      // okLabel
      // 
      this.okLabel.AutoSize = true;
      this.okLabel.ForeColor = System.Drawing.Color.Chartreuse;
      this.okLabel.Location = new System.Drawing.Point(441, 415);
      this.okLabel.Name = "okLabel";
      this.okLabel.Size = new System.Drawing.Size(21, 13);
      this.okLabel.TabIndex = 58;
      this.okLabel.Text = "OK";
      this.okLabel.Visible = false;
      // 
      // ServerConfigServicePanel
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.okLabel);
      this.Controls.Add(this.windowsServiceLabel);
      this.Controls.Add(this.stepNumberLabel);
      this.Controls.Add(this.serviceAccountErrorSign);
      this.Controls.Add(this.customUserPasswordTextBox);
      this.Controls.Add(this.customUserUsernameTextBox);
      this.Controls.Add(this.customUserPasswordLabel);
      this.Controls.Add(this.customUserUsernameLabel);
      this.Controls.Add(this.customUserDescriptionLabel);
      this.Controls.Add(this.standardSystemDescriptionLabel);
      this.Controls.Add(this.customUserRadioButton);
      this.Controls.Add(this.standardSystemRadioButton);
      this.Controls.Add(this.runWindowsServiceAsDescriptionLabel);
      this.Controls.Add(this.runWindowsServiceAsLabel);
      this.Controls.Add(this.runWindowsServiceAsPictureBox);
      this.Controls.Add(this.autoStartMySQLServiceCheckBox);
      this.Controls.Add(this.serviceErrorSign);
      this.Controls.Add(this.serviceLabel);
      this.Controls.Add(this.serviceNameEdit);
      this.Controls.Add(this.serviceDescriptionLabel);
      this.Controls.Add(this.windowsServicePictureBox);
      this.Controls.Add(this.validatingLabel);
      this.Name = "ServerConfigServicePanel";
      this.Controls.SetChildIndex(this.validatingLabel, 0);
      this.Controls.SetChildIndex(this.captionLabel, 0);
      this.Controls.SetChildIndex(this.subCaptionLabel, 0);
      this.Controls.SetChildIndex(this.windowsServicePictureBox, 0);
      this.Controls.SetChildIndex(this.serviceDescriptionLabel, 0);
      this.Controls.SetChildIndex(this.serviceNameEdit, 0);
      this.Controls.SetChildIndex(this.serviceLabel, 0);
      this.Controls.SetChildIndex(this.serviceErrorSign, 0);
      this.Controls.SetChildIndex(this.autoStartMySQLServiceCheckBox, 0);
      this.Controls.SetChildIndex(this.runWindowsServiceAsPictureBox, 0);
      this.Controls.SetChildIndex(this.runWindowsServiceAsLabel, 0);
      this.Controls.SetChildIndex(this.runWindowsServiceAsDescriptionLabel, 0);
      this.Controls.SetChildIndex(this.standardSystemRadioButton, 0);
      this.Controls.SetChildIndex(this.customUserRadioButton, 0);
      this.Controls.SetChildIndex(this.standardSystemDescriptionLabel, 0);
      this.Controls.SetChildIndex(this.customUserDescriptionLabel, 0);
      this.Controls.SetChildIndex(this.customUserUsernameLabel, 0);
      this.Controls.SetChildIndex(this.customUserPasswordLabel, 0);
      this.Controls.SetChildIndex(this.customUserUsernameTextBox, 0);
      this.Controls.SetChildIndex(this.customUserPasswordTextBox, 0);
      this.Controls.SetChildIndex(this.serviceAccountErrorSign, 0);
      this.Controls.SetChildIndex(this.stepNumberLabel, 0);
      this.Controls.SetChildIndex(this.windowsServiceLabel, 0);
      this.Controls.SetChildIndex(this.okLabel, 0);
      ((System.ComponentModel.ISupportInitialize)(this.serviceErrorSign)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.windowsServicePictureBox)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.runWindowsServiceAsPictureBox)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.serviceAccountErrorSign)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }
}
