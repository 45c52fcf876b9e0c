namespace WexInstaller.Plugins
{
    using System.Drawing;
    using System.Windows.Forms;
    using WexInstaller.Core;
    using WexInstaller.Plugins.Properties;

    public class ServerConfigAdvanceOptionsPanel : InstallerPanel
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label loggingOptionsLabel;
        private System.Windows.Forms.PictureBox loggingOptionsPictureBox;
        private System.Windows.Forms.Label loggingOptionsDescriptionLabel;
        private System.Windows.Forms.CheckBox generalLogCheckBox;
        private System.Windows.Forms.CheckBox slowLogCheckBox;
        private System.Windows.Forms.CheckBox binLogCheckBox;
        private System.Windows.Forms.TextBox slowLogTextBox;
        private System.Windows.Forms.TextBox generalLogTextBox;
        private System.Windows.Forms.TextBox errorLogTextBox;
        private System.Windows.Forms.TextBox binLogTextBox;
        private System.Windows.Forms.Button generalLogButton;
        private System.Windows.Forms.Button slowLogButton;
        private System.Windows.Forms.Button errorLogButton;
        private System.Windows.Forms.Button binLogButton;
        private System.Windows.Forms.Label stepNumberLabel;
        private System.Windows.Forms.Label errorLogLabel;
        private System.Windows.Forms.Label generalLogDescriptionLabel;
        private System.Windows.Forms.Label slowLogDescriptionLabel;
        private System.Windows.Forms.Label binLogDescriptionLabel;
        private System.Windows.Forms.Label generalFilePathLabel;
        private System.Windows.Forms.Label slowLogFilePathLabel;
        private System.Windows.Forms.Label binLogFilePathLabel;
        private System.Windows.Forms.Label slowTimeLabel;
        private System.Windows.Forms.TextBox slowTimeTextBox;
        private SaveFileDialog saveLogFileDialog;
        public ServerConfigAdvanceOptionsPanel(ServerConfigurationController controller)
        {
            InitializeComponent();

            // Workaround for dynamic labeling
            Caption = Resources.ServerConfigCaption;

            // Setup our custom properties
            Controller = controller;
            EnabledForeColor = SystemColors.ControlText;
            DisabledForeColor = Color.FromArgb(102, 102, 102);

            // Hook into the controller event
            Controller.ProductConfigurationUIChangeRequest += new ProductConfigurationUIChangeHandler(Controller_ProductConfigurationUIChangeRequest);
        }

        void Controller_ProductConfigurationUIChangeRequest(object sender, ProductConfigurationUIChangeArgs pa, bool show)
        {
            stepNumberLabel.Text = Controller.GetPageNumberLabel(this, OptionalPage.Logs);
        }

        private ServerConfigurationController Controller { get; set; }
        private Color EnabledForeColor { get; set; }
        private Color DisabledForeColor { get; set; }

        public override void Activate()
        {
            // Set our values on our dialog
            generalLogCheckBox.Checked = Controller.EnableGeneralLog;
            slowLogCheckBox.Checked = Controller.EnableSlowQueryLog;
            binLogCheckBox.Checked = Controller.EnableBinLog;
            generalLogTextBox.Text = Controller.GeneralQueryLogFileName;
            slowLogTextBox.Text = Controller.SlowQueryLogFileName;
            slowTimeTextBox.Text = Controller.SlowQueryTime.ToString();
            binLogTextBox.Text = Controller.BinLogFileNameBase;
            errorLogTextBox.Text = Controller.ErrorLogFileName;

            base.Activate();
        }

        public override bool Next()
        {
            int slowQueryTime = 0;
            // Make sure we don't have a nonnumeric string
            if (!int.TryParse(slowTimeTextBox.Text, out slowQueryTime))
            {
                slowQueryTime = 10;
            }
            else if(slowQueryTime < 0)
            {
                slowQueryTime = 10;   
            }

            // Set the values here.
            Controller.EnableGeneralLog = generalLogCheckBox.Checked;
            Controller.EnableSlowQueryLog = slowLogCheckBox.Checked;
            Controller.EnableBinLog = binLogCheckBox.Checked;
            Controller.GeneralQueryLogFileName = generalLogTextBox.Text;
            Controller.SlowQueryLogFileName = slowLogTextBox.Text;
            Controller.SlowQueryTime = slowQueryTime;
            Controller.BinLogFileNameBase = binLogTextBox.Text;
            Controller.ErrorLogFileName = errorLogTextBox.Text;

            return base.Next();
        }

        #region Event Handlers

        private void generalLogCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            generalFilePathLabel.ForeColor = generalLogCheckBox.Checked ? EnabledForeColor : DisabledForeColor;
            generalLogTextBox.Enabled = generalLogCheckBox.Checked;
            generalLogButton.Enabled = generalLogCheckBox.Checked;
        }

        private void slowLogCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            slowLogFilePathLabel.ForeColor = slowLogCheckBox.Checked ? EnabledForeColor : DisabledForeColor;
            slowLogTextBox.Enabled = slowLogCheckBox.Checked;
            slowLogButton.Enabled = slowLogCheckBox.Checked;
            slowTimeLabel.ForeColor = slowLogCheckBox.Checked ? EnabledForeColor : DisabledForeColor;
            slowTimeTextBox.Enabled = slowLogCheckBox.Checked;
        }

        private void binLogCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            binLogFilePathLabel.ForeColor = binLogCheckBox.Checked ? EnabledForeColor : DisabledForeColor;
            binLogTextBox.Enabled = binLogCheckBox.Checked;
            binLogButton.Enabled = binLogCheckBox.Checked;
        }

        private void errorLogButton_Click(object sender, System.EventArgs e)
        {
            saveLogFileDialog = new SaveFileDialog();
            saveLogFileDialog.Filter = "Error Log Files (*.err)|*.err|All files (*.*)|*.*";
            saveLogFileDialog.FilterIndex = 1;
            saveLogFileDialog.RestoreDirectory = true;
            saveLogFileDialog.Title = "Choose an error log file...";
            if (saveLogFileDialog.ShowDialog() == DialogResult.OK)
            {
                errorLogTextBox.Text = saveLogFileDialog.FileName;
            }
        }

        private void generalLogButton_Click(object sender, System.EventArgs e)
        {
            saveLogFileDialog = new SaveFileDialog();
            saveLogFileDialog.Filter = "Log Files (*.log)|*.log|All files (*.*)|*.*";
            saveLogFileDialog.FilterIndex = 1;
            saveLogFileDialog.RestoreDirectory = true;
            saveLogFileDialog.Title = "Choose a general log file...";
            if (saveLogFileDialog.ShowDialog() == DialogResult.OK)
            {
                generalLogTextBox.Text = saveLogFileDialog.FileName;
            }
        }

        private void slowLogButton_Click(object sender, System.EventArgs e)
        {
            saveLogFileDialog = new SaveFileDialog();
            saveLogFileDialog.Filter = "Log Files (*.log)|*.log|All files (*.*)|*.*";
            saveLogFileDialog.FilterIndex = 1;
            saveLogFileDialog.RestoreDirectory = true;
            saveLogFileDialog.Title = "Choose a slow query log file...";
            if (saveLogFileDialog.ShowDialog() == DialogResult.OK)
            {
                slowLogTextBox.Text = saveLogFileDialog.FileName;
            }
        }

        private void binLogButton_Click(object sender, System.EventArgs e)
        {
            saveLogFileDialog = new SaveFileDialog();
            saveLogFileDialog.Filter = "Bin Log Base (*)|*";
            saveLogFileDialog.FilterIndex = 1;
            saveLogFileDialog.RestoreDirectory = true;
            saveLogFileDialog.Title = "Choose a bin log file...";
            if (saveLogFileDialog.ShowDialog() == DialogResult.OK)
            {
                binLogTextBox.Text = saveLogFileDialog.FileName;
            }
        }

        private void slowTimeTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsLetter(e.KeyChar) || char.IsSymbol(e.KeyChar) || char.IsPunctuation(e.KeyChar) || char.IsWhiteSpace(e.KeyChar))
                e.Handled = true;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerConfigAdvanceOptionsPanel));
            this.loggingOptionsLabel = new System.Windows.Forms.Label();
            this.loggingOptionsPictureBox = new System.Windows.Forms.PictureBox();
            this.loggingOptionsDescriptionLabel = new System.Windows.Forms.Label();
            this.generalLogCheckBox = new System.Windows.Forms.CheckBox();
            this.slowLogCheckBox = new System.Windows.Forms.CheckBox();
            this.binLogCheckBox = new System.Windows.Forms.CheckBox();
            this.slowLogTextBox = new System.Windows.Forms.TextBox();
            this.generalLogTextBox = new System.Windows.Forms.TextBox();
            this.errorLogTextBox = new System.Windows.Forms.TextBox();
            this.binLogTextBox = new System.Windows.Forms.TextBox();
            this.generalLogButton = new System.Windows.Forms.Button();
            this.slowLogButton = new System.Windows.Forms.Button();
            this.errorLogButton = new System.Windows.Forms.Button();
            this.binLogButton = new System.Windows.Forms.Button();
            this.stepNumberLabel = new System.Windows.Forms.Label();
            this.errorLogLabel = new System.Windows.Forms.Label();
            this.generalLogDescriptionLabel = new System.Windows.Forms.Label();
            this.slowLogDescriptionLabel = new System.Windows.Forms.Label();
            this.binLogDescriptionLabel = new System.Windows.Forms.Label();
            this.generalFilePathLabel = new System.Windows.Forms.Label();
            this.slowLogFilePathLabel = new System.Windows.Forms.Label();
            this.binLogFilePathLabel = new System.Windows.Forms.Label();
            this.slowTimeLabel = new System.Windows.Forms.Label();
            this.slowTimeTextBox = new System.Windows.Forms.TextBox();
            this.saveLogFileDialog = new System.Windows.Forms.SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.loggingOptionsPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // subCaptionLabel
            // 
            this.subCaptionLabel.Location = new System.Drawing.Point(25, 66);
            this.subCaptionLabel.Size = new System.Drawing.Size(440, 10);
            this.subCaptionLabel.Text = "Please use this dialog to specify advanced configuration options.";
            this.subCaptionLabel.Visible = false;
            // 
            // loggingOptionsLabel
            // 
            this.loggingOptionsLabel.AutoSize = true;
            this.loggingOptionsLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.loggingOptionsLabel.Location = new System.Drawing.Point(42, 94);
            this.loggingOptionsLabel.Name = "loggingOptionsLabel";
            this.loggingOptionsLabel.Size = new System.Drawing.Size(97, 13);
            this.loggingOptionsLabel.TabIndex = 4;
            this.loggingOptionsLabel.Text = "Logging Options";
            // 
            // loggingOptionsPictureBox
            // 
            this.loggingOptionsPictureBox.Image = Resources.config_logs;
            this.loggingOptionsPictureBox.Location = new System.Drawing.Point(61, 120);
            this.loggingOptionsPictureBox.Name = "loggingOptionsPictureBox";
            this.loggingOptionsPictureBox.Size = new System.Drawing.Size(35, 44);
            this.loggingOptionsPictureBox.TabIndex = 5;
            this.loggingOptionsPictureBox.TabStop = false;
            // 
            // loggingOptionsDescriptionLabel
            // 
            this.loggingOptionsDescriptionLabel.Font = new System.Drawing.Font("Tahoma", 7.5F);
            this.loggingOptionsDescriptionLabel.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.loggingOptionsDescriptionLabel.Location = new System.Drawing.Point(102, 120);
            this.loggingOptionsDescriptionLabel.Name = "loggingOptionsDescriptionLabel";
            this.loggingOptionsDescriptionLabel.Size = new System.Drawing.Size(444, 44);
            this.loggingOptionsDescriptionLabel.TabIndex = 6;
            this.loggingOptionsDescriptionLabel.Text = "Please select the logs you want to activate for this server in addition to the Error Log. On production machines it can be benefitial to separat the log files from the data.";
            // 
            // generalLogCheckBox
            // 
            this.generalLogCheckBox.AutoSize = true;
            this.generalLogCheckBox.CheckAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.generalLogCheckBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.generalLogCheckBox.Location = new System.Drawing.Point(108, 198);
            this.generalLogCheckBox.Name = "generalLogCheckBox";
            this.generalLogCheckBox.Size = new System.Drawing.Size(93, 17);
            this.generalLogCheckBox.TabIndex = 9;
            this.generalLogCheckBox.Text = "General Log";
            this.generalLogCheckBox.UseVisualStyleBackColor = true;
            this.generalLogCheckBox.CheckedChanged += new System.EventHandler(this.generalLogCheckBox_CheckedChanged);
            // 
            // slowLogCheckBox
            // 
            this.slowLogCheckBox.AutoSize = true;
            this.slowLogCheckBox.CheckAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.slowLogCheckBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.slowLogCheckBox.Location = new System.Drawing.Point(108, 283);
            this.slowLogCheckBox.Name = "slowLogCheckBox";
            this.slowLogCheckBox.Size = new System.Drawing.Size(112, 17);
            this.slowLogCheckBox.TabIndex = 10;
            this.slowLogCheckBox.Text = "Slow Query Log";
            this.slowLogCheckBox.UseVisualStyleBackColor = true;
            this.slowLogCheckBox.CheckedChanged += new System.EventHandler(this.slowLogCheckBox_CheckedChanged);
            // 
            // binLogCheckBox
            // 
            this.binLogCheckBox.AutoSize = true;
            this.binLogCheckBox.CheckAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.binLogCheckBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.binLogCheckBox.Location = new System.Drawing.Point(108, 368);
            this.binLogCheckBox.Name = "binLogCheckBox";
            this.binLogCheckBox.Size = new System.Drawing.Size(66, 17);
            this.binLogCheckBox.TabIndex = 12;
            this.binLogCheckBox.Text = "Bin Log";
            this.binLogCheckBox.UseVisualStyleBackColor = true;
            this.binLogCheckBox.CheckedChanged += new System.EventHandler(this.binLogCheckBox_CheckedChanged);
            // 
            // slowLogTextBox
            // 
            this.slowLogTextBox.Enabled = false;
            this.slowLogTextBox.Location = new System.Drawing.Point(183, 339);
            this.slowLogTextBox.Name = "slowLogTextBox";
            this.slowLogTextBox.Size = new System.Drawing.Size(138, 21);
            this.slowLogTextBox.TabIndex = 13;
            // 
            // generalLogTextBox
            // 
            this.generalLogTextBox.Enabled = false;
            this.generalLogTextBox.Location = new System.Drawing.Point(183, 255);
            this.generalLogTextBox.Name = "generalLogTextBox";
            this.generalLogTextBox.Size = new System.Drawing.Size(138, 21);
            this.generalLogTextBox.TabIndex = 14;
            // 
            // errorLogTextBox
            // 
            this.errorLogTextBox.Location = new System.Drawing.Point(183, 167);
            this.errorLogTextBox.Name = "errorLogTextBox";
            this.errorLogTextBox.Size = new System.Drawing.Size(138, 21);
            this.errorLogTextBox.TabIndex = 15;
            // 
            // binLogTextBox
            // 
            this.binLogTextBox.Enabled = false;
            this.binLogTextBox.Location = new System.Drawing.Point(183, 432);
            this.binLogTextBox.Name = "binLogTextBox";
            this.binLogTextBox.Size = new System.Drawing.Size(138, 21);
            this.binLogTextBox.TabIndex = 16;
            // 
            // generalLogButton
            // 
            this.generalLogButton.Enabled = false;
            this.generalLogButton.Location = new System.Drawing.Point(327, 256);
            this.generalLogButton.Name = "generalLogButton";
            this.generalLogButton.Size = new System.Drawing.Size(27, 18);
            this.generalLogButton.TabIndex = 17;
            this.generalLogButton.Text = "...";
            this.generalLogButton.UseVisualStyleBackColor = true;
            this.generalLogButton.Click += new System.EventHandler(this.generalLogButton_Click);
            // 
            // slowLogButton
            // 
            this.slowLogButton.Enabled = false;
            this.slowLogButton.Location = new System.Drawing.Point(327, 340);
            this.slowLogButton.Name = "slowLogButton";
            this.slowLogButton.Size = new System.Drawing.Size(27, 18);
            this.slowLogButton.TabIndex = 18;
            this.slowLogButton.Text = "...";
            this.slowLogButton.UseVisualStyleBackColor = true;
            this.slowLogButton.Click += new System.EventHandler(this.slowLogButton_Click);
            // 
            // errorLogButton
            // 
            this.errorLogButton.Location = new System.Drawing.Point(327, 168);
            this.errorLogButton.Name = "errorLogButton";
            this.errorLogButton.Size = new System.Drawing.Size(27, 18);
            this.errorLogButton.TabIndex = 19;
            this.errorLogButton.Text = "...";
            this.errorLogButton.UseVisualStyleBackColor = true;
            this.errorLogButton.Click += new System.EventHandler(this.errorLogButton_Click);
            // 
            // binLogButton
            // 
            this.binLogButton.Enabled = false;
            this.binLogButton.Location = new System.Drawing.Point(327, 433);
            this.binLogButton.Name = "binLogButton";
            this.binLogButton.Size = new System.Drawing.Size(27, 18);
            this.binLogButton.TabIndex = 20;
            this.binLogButton.Text = "...";
            this.binLogButton.UseVisualStyleBackColor = true;
            this.binLogButton.Click += new System.EventHandler(this.binLogButton_Click);
            // 
            // stepNumberLabel
            // 
            this.stepNumberLabel.AutoSize = true;
            this.stepNumberLabel.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.stepNumberLabel.Location = new System.Drawing.Point(504, 34);
            this.stepNumberLabel.Name = "stepNumberLabel";
            this.stepNumberLabel.Size = new System.Drawing.Size(42, 17);
            this.stepNumberLabel.TabIndex = 21;
            this.stepNumberLabel.Text = "4 / 4";
            // 
            // errorLogLabel
            // 
            this.errorLogLabel.AutoSize = true;
            this.errorLogLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.errorLogLabel.Location = new System.Drawing.Point(105, 170);
            this.errorLogLabel.Name = "errorLogLabel";
            this.errorLogLabel.Size = new System.Drawing.Size(61, 13);
            this.errorLogLabel.TabIndex = 22;
            this.errorLogLabel.Text = "Error Log:";
            // 
            // generalLogDescriptionLabel
            // 
            this.generalLogDescriptionLabel.Font = new System.Drawing.Font("Tahoma", 7.5F);
            this.generalLogDescriptionLabel.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.generalLogDescriptionLabel.Location = new System.Drawing.Point(126, 218);
            this.generalLogDescriptionLabel.Name = "generalLogDescriptionLabel";
            this.generalLogDescriptionLabel.Size = new System.Drawing.Size(372, 33);
            this.generalLogDescriptionLabel.TabIndex = 23;
            this.generalLogDescriptionLabel.Text = "The general query log is a general record of what the MySQL Server is doing. It should only be used to track down issues.";
            // 
            // slowLogDescriptionLabel
            // 
            this.slowLogDescriptionLabel.Font = new System.Drawing.Font("Tahoma", 7.5F);
            this.slowLogDescriptionLabel.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.slowLogDescriptionLabel.Location = new System.Drawing.Point(126, 303);
            this.slowLogDescriptionLabel.Name = "slowLogDescriptionLabel";
            this.slowLogDescriptionLabel.Size = new System.Drawing.Size(372, 33);
            this.slowLogDescriptionLabel.TabIndex = 24;
            this.slowLogDescriptionLabel.Text = "The slow query log consists of SQL statements that took more than the given value of seconds to execute. It is recommended to turn this log on.";
            // 
            // binLogDescriptionLabel
            // 
            this.binLogDescriptionLabel.Font = new System.Drawing.Font("Tahoma", 7.4F);
            this.binLogDescriptionLabel.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.binLogDescriptionLabel.Location = new System.Drawing.Point(126, 388);
            this.binLogDescriptionLabel.Name = "binLogDescriptionLabel";
            this.binLogDescriptionLabel.Size = new System.Drawing.Size(372, 41);
            this.binLogDescriptionLabel.TabIndex = 25;
            this.binLogDescriptionLabel.Text = resources.GetString("binLogDescriptionLabel.Text");
            // 
            // generalFilePathLabel
            // 
            this.generalFilePathLabel.AutoSize = true;
            this.generalFilePathLabel.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.generalFilePathLabel.Location = new System.Drawing.Point(125, 258);
            this.generalFilePathLabel.Name = "generalFilePathLabel";
            this.generalFilePathLabel.Size = new System.Drawing.Size(52, 13);
            this.generalFilePathLabel.TabIndex = 26;
            this.generalFilePathLabel.Text = "File Path:";
            // 
            // slowLogFilePathLabel
            // 
            this.slowLogFilePathLabel.AutoSize = true;
            this.slowLogFilePathLabel.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.slowLogFilePathLabel.Location = new System.Drawing.Point(125, 343);
            this.slowLogFilePathLabel.Name = "slowLogFilePathLabel";
            this.slowLogFilePathLabel.Size = new System.Drawing.Size(52, 13);
            this.slowLogFilePathLabel.TabIndex = 27;
            this.slowLogFilePathLabel.Text = "File Path:";
            // 
            // binLogFilePathLabel
            // 
            this.binLogFilePathLabel.AutoSize = true;
            this.binLogFilePathLabel.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.binLogFilePathLabel.Location = new System.Drawing.Point(125, 436);
            this.binLogFilePathLabel.Name = "binLogFilePathLabel";
            this.binLogFilePathLabel.Size = new System.Drawing.Size(52, 13);
            this.binLogFilePathLabel.TabIndex = 28;
            this.binLogFilePathLabel.Text = "File Path:";
            // 
            // slowTimeLabel
            // 
            this.slowTimeLabel.AutoSize = true;
            this.slowTimeLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.slowTimeLabel.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.slowTimeLabel.Location = new System.Drawing.Point(377, 343);
            this.slowTimeLabel.Name = "slowTimeLabel";
            this.slowTimeLabel.Size = new System.Drawing.Size(51, 13);
            this.slowTimeLabel.TabIndex = 29;
            this.slowTimeLabel.Text = "Seconds:";
            // 
            // slowTimeTextBox
            // 
            this.slowTimeTextBox.Enabled = false;
            this.slowTimeTextBox.Location = new System.Drawing.Point(434, 339);
            this.slowTimeTextBox.Name = "slowTimeTextBox";
            this.slowTimeTextBox.Size = new System.Drawing.Size(31, 21);
            this.slowTimeTextBox.TabIndex = 30;
            this.slowTimeTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.slowTimeTextBox_KeyPress);
            // 
            // ServerConfigAdvanceOptionsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.slowTimeTextBox);
            this.Controls.Add(this.slowTimeLabel);
            this.Controls.Add(this.binLogFilePathLabel);
            this.Controls.Add(this.slowLogFilePathLabel);
            this.Controls.Add(this.generalFilePathLabel);
            this.Controls.Add(this.binLogDescriptionLabel);
            this.Controls.Add(this.slowLogDescriptionLabel);
            this.Controls.Add(this.generalLogDescriptionLabel);
            this.Controls.Add(this.errorLogLabel);
            this.Controls.Add(this.stepNumberLabel);
            this.Controls.Add(this.binLogButton);
            this.Controls.Add(this.errorLogButton);
            this.Controls.Add(this.slowLogButton);
            this.Controls.Add(this.generalLogButton);
            this.Controls.Add(this.generalLogCheckBox);
            this.Controls.Add(this.loggingOptionsPictureBox);
            this.Controls.Add(this.loggingOptionsLabel);
            this.Controls.Add(this.slowLogCheckBox);
            this.Controls.Add(this.loggingOptionsDescriptionLabel);
            this.Controls.Add(this.generalLogTextBox);
            this.Controls.Add(this.binLogCheckBox);
            this.Controls.Add(this.errorLogTextBox);
            this.Controls.Add(this.slowLogTextBox);
            this.Controls.Add(this.binLogTextBox);
            this.Name = "ServerConfigAdvanceOptionsPanel";
            this.SubCaption = "Please use this dialog to specify advanced configuration options.";
            this.Controls.SetChildIndex(this.binLogTextBox, 0);
            this.Controls.SetChildIndex(this.slowLogTextBox, 0);
            this.Controls.SetChildIndex(this.errorLogTextBox, 0);
            this.Controls.SetChildIndex(this.binLogCheckBox, 0);
            this.Controls.SetChildIndex(this.generalLogTextBox, 0);
            this.Controls.SetChildIndex(this.loggingOptionsDescriptionLabel, 0);
            this.Controls.SetChildIndex(this.slowLogCheckBox, 0);
            this.Controls.SetChildIndex(this.loggingOptionsLabel, 0);
            this.Controls.SetChildIndex(this.loggingOptionsPictureBox, 0);
            this.Controls.SetChildIndex(this.generalLogCheckBox, 0);
            this.Controls.SetChildIndex(this.generalLogButton, 0);
            this.Controls.SetChildIndex(this.captionLabel, 0);
            this.Controls.SetChildIndex(this.subCaptionLabel, 0);
            this.Controls.SetChildIndex(this.slowLogButton, 0);
            this.Controls.SetChildIndex(this.errorLogButton, 0);
            this.Controls.SetChildIndex(this.binLogButton, 0);
            this.Controls.SetChildIndex(this.stepNumberLabel, 0);
            this.Controls.SetChildIndex(this.errorLogLabel, 0);
            this.Controls.SetChildIndex(this.generalLogDescriptionLabel, 0);
            this.Controls.SetChildIndex(this.slowLogDescriptionLabel, 0);
            this.Controls.SetChildIndex(this.binLogDescriptionLabel, 0);
            this.Controls.SetChildIndex(this.generalFilePathLabel, 0);
            this.Controls.SetChildIndex(this.slowLogFilePathLabel, 0);
            this.Controls.SetChildIndex(this.binLogFilePathLabel, 0);
            this.Controls.SetChildIndex(this.slowTimeLabel, 0);
            this.Controls.SetChildIndex(this.slowTimeTextBox, 0);
            ((System.ComponentModel.ISupportInitialize)(this.loggingOptionsPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
