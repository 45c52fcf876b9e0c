namespace WexInstaller.Plugins
{
  partial class ServerConfigLocalMachinePanel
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
      this.serverConfigTypePictureBox = new System.Windows.Forms.PictureBox();
      this.serverConfigTypeLabel = new System.Windows.Forms.Label();
      this.serverConfigurationTypeDescriptionLabel = new System.Windows.Forms.Label();
      this.configTypeLabel = new System.Windows.Forms.Label();
      this.horizontalDividerPictureBox1 = new System.Windows.Forms.PictureBox();
      this.portLabel = new System.Windows.Forms.Label();
      this.portErrorSign = new System.Windows.Forms.PictureBox();
      this.networkingDescriptionLabel = new System.Windows.Forms.Label();
      this.portNumberEdit = new System.Windows.Forms.TextBox();
      this.enableTCPIP = new System.Windows.Forms.CheckBox();
      this.networkingPictureBox = new System.Windows.Forms.PictureBox();
      this.horizontalDividerPictureBox2 = new System.Windows.Forms.PictureBox();
      this.serverConfigTypeComboBox = new WexInstaller.Core.ImageComboBox();
      this.advancedConfigurationPictureBox = new System.Windows.Forms.PictureBox();
      this.advancedCheckBox = new System.Windows.Forms.CheckBox();
      this.advacnedConfigurationDescriptionLabel = new System.Windows.Forms.Label();
      this.advancedConfigurationLabel = new System.Windows.Forms.Label();
      this.openFirewallCheckBox = new System.Windows.Forms.CheckBox();
      this.stepNumberLabel = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.serverConfigTypePictureBox)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.horizontalDividerPictureBox1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.portErrorSign)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.networkingPictureBox)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.horizontalDividerPictureBox2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.advancedConfigurationPictureBox)).BeginInit();
      this.SuspendLayout();
      // 
      // subCaptionLabel
      // 
      this.subCaptionLabel.Location = new System.Drawing.Point(25, 66);
      this.subCaptionLabel.Size = new System.Drawing.Size(522, 10);
      this.subCaptionLabel.Visible = false;
      // 
      // serverConfigTypePictureBox
      // 
      this.serverConfigTypePictureBox.Image = global::WexInstaller.Plugins.Properties.Resources.developer_machine;
      this.serverConfigTypePictureBox.Location = new System.Drawing.Point(73, 112);
      this.serverConfigTypePictureBox.Name = "serverConfigTypePictureBox";
      this.serverConfigTypePictureBox.Size = new System.Drawing.Size(40, 39);
      this.serverConfigTypePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.serverConfigTypePictureBox.TabIndex = 7;
      this.serverConfigTypePictureBox.TabStop = false;
      // 
      // serverConfigTypeLabel
      // 
      this.serverConfigTypeLabel.AutoSize = true;
      this.serverConfigTypeLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.serverConfigTypeLabel.Location = new System.Drawing.Point(44, 87);
      this.serverConfigTypeLabel.Name = "serverConfigTypeLabel";
      this.serverConfigTypeLabel.Size = new System.Drawing.Size(155, 13);
      this.serverConfigTypeLabel.TabIndex = 8;
      this.serverConfigTypeLabel.Text = "Server Configuration Type";
      // 
      // serverConfigurationTypeDescriptionLabel
      // 
      this.serverConfigurationTypeDescriptionLabel.Font = new System.Drawing.Font("Tahoma", 7.5F);
      this.serverConfigurationTypeDescriptionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
      this.serverConfigurationTypeDescriptionLabel.Location = new System.Drawing.Point(139, 112);
      this.serverConfigurationTypeDescriptionLabel.Name = "serverConfigurationTypeDescriptionLabel";
      this.serverConfigurationTypeDescriptionLabel.Size = new System.Drawing.Size(343, 44);
      this.serverConfigurationTypeDescriptionLabel.TabIndex = 9;
      this.serverConfigurationTypeDescriptionLabel.Text = "Choose the correct server configuration type for this MySQL Server installation. This setting will define how much system resources are assigned to the MySQL Server instance.";
      // 
      // configTypeLabel
      // 
      this.configTypeLabel.AutoSize = true;
      this.configTypeLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.configTypeLabel.Location = new System.Drawing.Point(152, 165);
      this.configTypeLabel.Name = "configTypeLabel";
      this.configTypeLabel.Size = new System.Drawing.Size(76, 13);
      this.configTypeLabel.TabIndex = 10;
      this.configTypeLabel.Text = "Config Type:";
      // 
      // horizontalDividerPictureBox1
      // 
      this.horizontalDividerPictureBox1.Image = global::WexInstaller.Plugins.Properties.Resources.fading_divider;
      this.horizontalDividerPictureBox1.Location = new System.Drawing.Point(26, 190);
      this.horizontalDividerPictureBox1.Name = "horizontalDividerPictureBox1";
      this.horizontalDividerPictureBox1.Size = new System.Drawing.Size(520, 15);
      this.horizontalDividerPictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.horizontalDividerPictureBox1.TabIndex = 12;
      this.horizontalDividerPictureBox1.TabStop = false;
      // 
      // portLabel
      // 
      this.portLabel.AutoSize = true;
      this.portLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.portLabel.Location = new System.Drawing.Point(152, 281);
      this.portLabel.Name = "portLabel";
      this.portLabel.Size = new System.Drawing.Size(81, 13);
      this.portLabel.TabIndex = 29;
      this.portLabel.Text = "Port Number:";
      // 
      // portErrorSign
      // 
      this.portErrorSign.Cursor = System.Windows.Forms.Cursors.Default;
      this.portErrorSign.Image = global::WexInstaller.Plugins.Properties.Resources.warning_sign;
      this.portErrorSign.Location = new System.Drawing.Point(337, 279);
      this.portErrorSign.Name = "portErrorSign";
      this.portErrorSign.Size = new System.Drawing.Size(16, 16);
      this.portErrorSign.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.portErrorSign.TabIndex = 30;
      this.portErrorSign.TabStop = false;
      this.portErrorSign.Visible = false;
      // 
      // networkingDescriptionLabel
      // 
      this.networkingDescriptionLabel.Font = new System.Drawing.Font("Tahoma", 7.5F);
      this.networkingDescriptionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
      this.networkingDescriptionLabel.Location = new System.Drawing.Point(139, 240);
      this.networkingDescriptionLabel.Name = "networkingDescriptionLabel";
      this.networkingDescriptionLabel.Size = new System.Drawing.Size(335, 36);
      this.networkingDescriptionLabel.TabIndex = 28;
      this.networkingDescriptionLabel.Text = "Enable this to allow TCP/IP networking.  Only localhost connections through named pipes are allowed when this option is skipped.";
      // 
      // portNumberEdit
      // 
      this.portNumberEdit.AccessibleName = "Port number";
      this.portNumberEdit.Font = new System.Drawing.Font("Tahoma", 8.25F);
      this.portNumberEdit.Location = new System.Drawing.Point(253, 278);
      this.portNumberEdit.Name = "portNumberEdit";
      this.portNumberEdit.Size = new System.Drawing.Size(78, 21);
      this.portNumberEdit.TabIndex = 26;
      this.portNumberEdit.Text = "3306";
      this.portNumberEdit.WordWrap = false;
      this.portNumberEdit.TextChanged += new System.EventHandler(this.portNumberEdit_TextChanged);
      // 
      // enableTCPIP
      // 
      this.enableTCPIP.AccessibleName = "Enable networking";
      this.enableTCPIP.AutoSize = true;
      this.enableTCPIP.CheckAlign = System.Drawing.ContentAlignment.BottomLeft;
      this.enableTCPIP.Checked = true;
      this.enableTCPIP.CheckState = System.Windows.Forms.CheckState.Checked;
      this.enableTCPIP.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.enableTCPIP.Location = new System.Drawing.Point(47, 215);
      this.enableTCPIP.Name = "enableTCPIP";
      this.enableTCPIP.Size = new System.Drawing.Size(172, 17);
      this.enableTCPIP.TabIndex = 25;
      this.enableTCPIP.Text = "&Enable TCP/IP Networking";
      this.enableTCPIP.UseVisualStyleBackColor = true;
      this.enableTCPIP.CheckedChanged += new System.EventHandler(this.enableTCPIP_CheckedChanged);
      // 
      // networkingPictureBox
      // 
      this.networkingPictureBox.Image = global::WexInstaller.Plugins.Properties.Resources.server_config_networking;
      this.networkingPictureBox.Location = new System.Drawing.Point(68, 238);
      this.networkingPictureBox.Name = "networkingPictureBox";
      this.networkingPictureBox.Size = new System.Drawing.Size(50, 49);
      this.networkingPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.networkingPictureBox.TabIndex = 27;
      this.networkingPictureBox.TabStop = false;
      // 
      // horizontalDividerPictureBox2
      // 
      this.horizontalDividerPictureBox2.Image = global::WexInstaller.Plugins.Properties.Resources.fading_divider;
      this.horizontalDividerPictureBox2.Location = new System.Drawing.Point(26, 341);
      this.horizontalDividerPictureBox2.Name = "horizontalDividerPictureBox2";
      this.horizontalDividerPictureBox2.Size = new System.Drawing.Size(520, 15);
      this.horizontalDividerPictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.horizontalDividerPictureBox2.TabIndex = 34;
      this.horizontalDividerPictureBox2.TabStop = false;
      // 
      // serverConfigTypeComboBox
      // 
      this.serverConfigTypeComboBox.BackColor = System.Drawing.SystemColors.Window;
      this.serverConfigTypeComboBox.DescriptionFont = new System.Drawing.Font("Tahoma", 7.5F);
      this.serverConfigTypeComboBox.DescriptionForeColor = System.Drawing.Color.Gray;
      this.serverConfigTypeComboBox.DescriptionMargin = new System.Windows.Forms.Padding(5, 1, 3, 5);
      this.serverConfigTypeComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
      this.serverConfigTypeComboBox.DropDownHeight = 900;
      this.serverConfigTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.serverConfigTypeComboBox.DropDownWidth = 400;
      this.serverConfigTypeComboBox.ForeColor = System.Drawing.SystemColors.WindowText;
      this.serverConfigTypeComboBox.FormattingEnabled = true;
      this.serverConfigTypeComboBox.ImageMargin = new System.Windows.Forms.Padding(3);
      this.serverConfigTypeComboBox.IntegralHeight = false;
      this.serverConfigTypeComboBox.Location = new System.Drawing.Point(253, 162);
      this.serverConfigTypeComboBox.MaxDropDownItems = 3;
      this.serverConfigTypeComboBox.Name = "serverConfigTypeComboBox";
      this.serverConfigTypeComboBox.Size = new System.Drawing.Size(215, 22);
      this.serverConfigTypeComboBox.TabIndex = 11;
      this.serverConfigTypeComboBox.TitleFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.serverConfigTypeComboBox.TitleForeColor = System.Drawing.SystemColors.WindowText;
      this.serverConfigTypeComboBox.TitleMargin = new System.Windows.Forms.Padding(5);
      this.serverConfigTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.serverConfigTypeComboBox_SelectedIndexChanged);
      // 
      // advancedConfigurationPictureBox
      // 
      this.advancedConfigurationPictureBox.Image = global::WexInstaller.Plugins.Properties.Resources.config_tools;
      this.advancedConfigurationPictureBox.Location = new System.Drawing.Point(65, 388);
      this.advancedConfigurationPictureBox.Name = "advancedConfigurationPictureBox";
      this.advancedConfigurationPictureBox.Size = new System.Drawing.Size(57, 55);
      this.advancedConfigurationPictureBox.TabIndex = 49;
      this.advancedConfigurationPictureBox.TabStop = false;
      // 
      // advancedCheckBox
      // 
      this.advancedCheckBox.AutoSize = true;
      this.advancedCheckBox.CheckAlign = System.Drawing.ContentAlignment.BottomLeft;
      this.advancedCheckBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.advancedCheckBox.Location = new System.Drawing.Point(142, 426);
      this.advancedCheckBox.Name = "advancedCheckBox";
      this.advancedCheckBox.Size = new System.Drawing.Size(161, 17);
      this.advancedCheckBox.TabIndex = 48;
      this.advancedCheckBox.Text = "Show Advanced Options";
      this.advancedCheckBox.UseVisualStyleBackColor = true;
      this.advancedCheckBox.CheckedChanged += new System.EventHandler(this.advancedCheckBox_CheckedChanged);
      // 
      // advacnedConfigurationDescriptionLabel
      // 
      this.advacnedConfigurationDescriptionLabel.Font = new System.Drawing.Font("Tahoma", 7.5F);
      this.advacnedConfigurationDescriptionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
      this.advacnedConfigurationDescriptionLabel.Location = new System.Drawing.Point(139, 388);
      this.advacnedConfigurationDescriptionLabel.Name = "advacnedConfigurationDescriptionLabel";
      this.advacnedConfigurationDescriptionLabel.Size = new System.Drawing.Size(329, 34);
      this.advacnedConfigurationDescriptionLabel.TabIndex = 47;
      this.advacnedConfigurationDescriptionLabel.Text = "Select the checkbox below to get additional configuration page where you can set advanced options for this server instance.";
      // 
      // advancedConfigurationLabel
      // 
      this.advancedConfigurationLabel.AutoSize = true;
      this.advancedConfigurationLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.advancedConfigurationLabel.Location = new System.Drawing.Point(50, 362);
      this.advancedConfigurationLabel.Name = "advancedConfigurationLabel";
      this.advancedConfigurationLabel.Size = new System.Drawing.Size(142, 13);
      this.advancedConfigurationLabel.TabIndex = 46;
      this.advancedConfigurationLabel.Text = "Advanced Configuration";
      // 
      // openFirewallCheckBox
      // 
      this.openFirewallCheckBox.AutoSize = true;
      this.openFirewallCheckBox.CheckAlign = System.Drawing.ContentAlignment.BottomLeft;
      this.openFirewallCheckBox.Checked = true;
      this.openFirewallCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
      this.openFirewallCheckBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.openFirewallCheckBox.Location = new System.Drawing.Point(155, 305);
      this.openFirewallCheckBox.Name = "openFirewallCheckBox";
      this.openFirewallCheckBox.Size = new System.Drawing.Size(238, 17);
      this.openFirewallCheckBox.TabIndex = 50;
      this.openFirewallCheckBox.Text = "Open Firewall port for network access";
      this.openFirewallCheckBox.UseVisualStyleBackColor = true;
      // 
      // stepNumberLabel
      // 
      this.stepNumberLabel.AutoSize = true;
      this.stepNumberLabel.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
      this.stepNumberLabel.Location = new System.Drawing.Point(504, 34);
      this.stepNumberLabel.Name = "stepNumberLabel";
      this.stepNumberLabel.Size = new System.Drawing.Size(42, 17);
      this.stepNumberLabel.TabIndex = 51;
      this.stepNumberLabel.Text = "1 / 3";
      // 
      // ServerConfigLocalMachinePanel
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.stepNumberLabel);
      this.Controls.Add(this.openFirewallCheckBox);
      this.Controls.Add(this.advancedConfigurationPictureBox);
      this.Controls.Add(this.advancedCheckBox);
      this.Controls.Add(this.advacnedConfigurationDescriptionLabel);
      this.Controls.Add(this.advancedConfigurationLabel);
      this.Controls.Add(this.serverConfigTypeComboBox);
      this.Controls.Add(this.configTypeLabel);
      this.Controls.Add(this.serverConfigurationTypeDescriptionLabel);
      this.Controls.Add(this.serverConfigTypeLabel);
      this.Controls.Add(this.serverConfigTypePictureBox);
      this.Controls.Add(this.horizontalDividerPictureBox2);
      this.Controls.Add(this.portLabel);
      this.Controls.Add(this.networkingDescriptionLabel);
      this.Controls.Add(this.networkingPictureBox);
      this.Controls.Add(this.portErrorSign);
      this.Controls.Add(this.horizontalDividerPictureBox1);
      this.Controls.Add(this.portNumberEdit);
      this.Controls.Add(this.enableTCPIP);
      this.Name = "ServerConfigLocalMachinePanel";
      this.Size = new System.Drawing.Size(566, 490);
      this.Controls.SetChildIndex(this.enableTCPIP, 0);
      this.Controls.SetChildIndex(this.portNumberEdit, 0);
      this.Controls.SetChildIndex(this.horizontalDividerPictureBox1, 0);
      this.Controls.SetChildIndex(this.portErrorSign, 0);
      this.Controls.SetChildIndex(this.networkingPictureBox, 0);
      this.Controls.SetChildIndex(this.networkingDescriptionLabel, 0);
      this.Controls.SetChildIndex(this.portLabel, 0);
      this.Controls.SetChildIndex(this.horizontalDividerPictureBox2, 0);
      this.Controls.SetChildIndex(this.serverConfigTypePictureBox, 0);
      this.Controls.SetChildIndex(this.serverConfigTypeLabel, 0);
      this.Controls.SetChildIndex(this.serverConfigurationTypeDescriptionLabel, 0);
      this.Controls.SetChildIndex(this.configTypeLabel, 0);
      this.Controls.SetChildIndex(this.subCaptionLabel, 0);
      this.Controls.SetChildIndex(this.captionLabel, 0);
      this.Controls.SetChildIndex(this.serverConfigTypeComboBox, 0);
      this.Controls.SetChildIndex(this.advancedConfigurationLabel, 0);
      this.Controls.SetChildIndex(this.advacnedConfigurationDescriptionLabel, 0);
      this.Controls.SetChildIndex(this.advancedCheckBox, 0);
      this.Controls.SetChildIndex(this.advancedConfigurationPictureBox, 0);
      this.Controls.SetChildIndex(this.openFirewallCheckBox, 0);
      this.Controls.SetChildIndex(this.stepNumberLabel, 0);
      ((System.ComponentModel.ISupportInitialize)(this.serverConfigTypePictureBox)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.horizontalDividerPictureBox1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.portErrorSign)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.networkingPictureBox)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.horizontalDividerPictureBox2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.advancedConfigurationPictureBox)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.PictureBox serverConfigTypePictureBox;
    private System.Windows.Forms.Label serverConfigTypeLabel;
    private System.Windows.Forms.Label serverConfigurationTypeDescriptionLabel;
    private System.Windows.Forms.Label configTypeLabel;
    private System.Windows.Forms.PictureBox horizontalDividerPictureBox1;
    private System.Windows.Forms.Label portLabel;
    private System.Windows.Forms.PictureBox portErrorSign;
    private System.Windows.Forms.ToolTip portTip;
    private System.Windows.Forms.Label networkingDescriptionLabel;
    private System.Windows.Forms.TextBox portNumberEdit;
    private System.Windows.Forms.CheckBox enableTCPIP;
    private System.Windows.Forms.PictureBox networkingPictureBox;
    private System.Windows.Forms.PictureBox horizontalDividerPictureBox2;
    private WexInstaller.Core.ImageComboBox serverConfigTypeComboBox;
    private System.Windows.Forms.PictureBox advancedConfigurationPictureBox;
    private System.Windows.Forms.CheckBox advancedCheckBox;
    private System.Windows.Forms.Label advacnedConfigurationDescriptionLabel;
    private System.Windows.Forms.Label advancedConfigurationLabel;
    private System.Windows.Forms.CheckBox openFirewallCheckBox;
    private System.Windows.Forms.Label stepNumberLabel;
  }
}
