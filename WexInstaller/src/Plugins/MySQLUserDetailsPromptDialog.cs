/*
 * Collects a server account's username, host, role and either a MySQL password or a list of
 * Windows security tokens, and fills a ServerUser with them. The visibility of the three
 * warning-sign picture boxes serves as the validity state: the text handlers set them, and
 * UpdateOKButton reads them to enable OK. Windows tokens are checked against the directory about
 * one second after typing stops, through the timer, and again when OK is pressed. The host is
 * written to the ServerUser as soon as the combo box changes, while the other fields are written
 * only on OK. The ServerUser setter loads an existing account into the controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using WexInstaller.Core;
using WexInstaller.Plugins.Properties;

namespace WexInstaller.Plugins
{
    /// <summary>
    /// The dialog that prompts for the details of a MySQL server user account
    /// </summary>
    public partial class MySQLUserDetailsPromptDialog : Form
    {
        #region Class Members

        private ServerUser serverUser;
        /// <summary>
        /// True only while VerifySecurityTokens rebuilds the token box, so that its own edits do
        /// not restart the verification timer.
        /// </summary>
        private bool verifyingSecurityTokens;

        #endregion

        #region Public Methods

        /// <summary>
        /// A role whose ID is "DBA" becomes the selected role; if several match, the last one wins.
        /// </summary>
        public MySQLUserDetailsPromptDialog(bool showWinAuth, List<Role> Roles)
        {
            this.InitializeComponent();

            if (!showWinAuth)
            {
                this.winAuthButton.Enabled = false;
                this.winAuthButton.Visible = false;
            }

            // Checking this raises SwitchAuthTypes, which brings the MySQL panel to the front;
            // both panels share one location, so z-order decides which one shows.
            this.mysqlAuthButton.Checked = true;

            this.usernameToolTip = new ToolTip();
            this.usernameToolTip.SetToolTip(this.userNamePictureBox, Resources.ServerConfigUsernameBlank);

            this.passwordTip = new ToolTip();
            this.passwordTip.SetToolTip(this.passwordErrorSign, Resources.ServerConfigPasswordsDoNotMatch);

            this.winAuthSecurityTokenTip = new ToolTip();
            this.winAuthSecurityTokenTip.SetToolTip(this.winAuthSecurityTokenErrorSign, Resources.ServerConfigInvalidWindowsSecurityTokens);

            this.serverUser = new ServerUser();
            this.verifyingSecurityTokens = false;

            // This raises hostComboBox_SelectedIndexChanged, which writes "%" into
            // serverUser.Host, so serverUser must already exist at this point.
            hostComboBox.SelectedIndex = 0;

            foreach (Role r in Roles)
            {
                roleImageComboBox.AddItem(Resources.ConfigUserMySQL24, r.Display, r.Description, r);

                if (r.ID == "DBA")
                {
                    roleImageComboBox.SelectedIndex = roleImageComboBox.Items.Count - 1;
                }
            }
        }

        #endregion

        #region Properties

        public ServerUser ServerUser
        {
            get { return this.serverUser; }
            // Host "%" maps to item 0 and "localhost" to item 1. Any other host clears the
            // selection and is shown as typed text; the index handler ignores -1, so the stored
            // Host is left as loaded.
            set
            {
                this.serverUser = value;

                this.usernameTextBox.Text = this.serverUser.Username;
                if (this.serverUser.Host == "%")
                {
                    this.hostComboBox.SelectedIndex = 0;
                }
                else if (this.serverUser.Host == "localhost")
                {
                    this.hostComboBox.SelectedIndex = 1;
                }
                else
                {
                    this.hostComboBox.SelectedIndex = -1;
                    this.hostComboBox.Text = this.serverUser.Host;
                }
                // The role is matched by its Display text, not by its ID.
                this.roleImageComboBox.SelectedIndex = roleImageComboBox.Find(this.serverUser.UserRole.Display);

                if (this.serverUser.AuthType == ServerAuthType.MySQL)
                {
                    this.passwordTextBox.Text = this.serverUser.Password;
                    this.confirmPasswordTextBox.Text = this.serverUser.Password;
                    // Both boxes get the same password, so only the length rule can raise the
                    // error sign.
                    this.mysqlAuthButton.Checked = true;
                    this.CheckPasswords();
                }

                if (this.serverUser.AuthType == ServerAuthType.Windows)
                {
                    // Setting this text raises TextChanged and starts the timer, so the loaded
                    // tokens are verified about a second later; checking the Windows button
                    // unchecks the MySQL one, since both sit in mainPanel.
                    this.winAuthSecurityTokenTextBox.Text = this.serverUser.WindowsSecurityTokenList;
                    this.winAuthButton.Checked = true;
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The username sign counts in both modes. If neither radio button is checked, Enabled
        /// keeps its last value.
        /// </summary>
        private void UpdateOKButton()
        {
            if (this.mysqlAuthButton.Checked)
            {
                this.okButton.Enabled = !this.passwordErrorSign.Visible && !this.userNamePictureBox.Visible;
            }
            if (this.winAuthButton.Checked)
            {
                this.okButton.Enabled = !this.winAuthSecurityTokenErrorSign.Visible && !this.userNamePictureBox.Visible;
            }
        }

        /// <summary>
        /// The length test runs before the match test. For example, "abc" with a matching
        /// confirmation still shows the not-good-enough tip, "abcd" against "abce" shows the
        /// mismatch tip, and "abcd" twice clears the sign. The strength label shows only when there
        /// is no error.
        /// </summary>
        private void CheckPasswords()
        {
            string password = this.passwordTextBox.Text;
            string confirmPassword = this.confirmPasswordTextBox.Text;

            this.UpdatePasswordStrenghtMessage(password);

            if (password.Length < 4)
            {
                this.passwordErrorSign.Visible = true;
                this.passwordTip.SetToolTip(this.passwordErrorSign, Resources.ServerConfigPasswordNotGoodEnough);
            }
            else if (password != confirmPassword)
            {
                this.passwordErrorSign.Visible = true;
                this.passwordTip.SetToolTip(this.passwordErrorSign, Resources.ServerConfigPasswordsDoNotMatch);
            }
            else
            {
                this.passwordErrorSign.Visible = false;
            }

            this.passwordStrengthMessage.Visible = !this.passwordErrorSign.Visible;
            this.passwordStrengthLabel.Visible = !this.passwordErrorSign.Visible;

            this.UpdateOKButton();
        }

        /// <summary>
        /// The shown text is the enum member's name; any strength without its own case is drawn in
        /// red.
        /// </summary>
        private void UpdatePasswordStrenghtMessage(string password)
        {
            PasswordStrengthsEnum strenght = PasswordStrengthVerifier.CheckPasswordStrength(password);
            this.passwordStrengthMessage.Text = strenght.ToString();

            switch (strenght)
            {
                case PasswordStrengthsEnum.Blank:
                    // Blank is drawn in the background color, which hides it.
                    this.passwordStrengthMessage.ForeColor = this.BackColor;
                    break;
                case PasswordStrengthsEnum.Medium:
                    this.passwordStrengthMessage.ForeColor = Color.Gold;
                    break;
                case PasswordStrengthsEnum.Strong:
                    this.passwordStrengthMessage.ForeColor = Color.Green;
                    break;
                default:
                    this.passwordStrengthMessage.ForeColor = Color.Red;
                    break;
            }
        }

        /// <summary>
        /// Returns true when at least one token is invalid, which is the reverse of what the name
        /// suggests. As a side effect it rewrites the box in a normal form: "alice, bob" splits
        /// into "alice", "" and "bob", the empty piece is dropped, and the box becomes "alice;
        /// bob".
        /// </summary>
        private bool VerifySecurityTokens()
        {
            bool firstToken = true;
            bool hadInvalidToken = false;
            String tokenText;
            Font defaultFont = this.winAuthSecurityTokenTextBox.Font;
            Color defaultColor = this.winAuthSecurityTokenTextBox.ForeColor;

            char[] tokenSeparators = { ';', ' ', ',' };
            String[] tokens = winAuthSecurityTokenTextBox.Text.Trim().Split(tokenSeparators);

            // Set before clearing, because both the clear and every AppendText raise TextChanged.
            this.verifyingSecurityTokens = true;
            this.winAuthSecurityTokenTextBox.Text = String.Empty;

            foreach (String token in tokens)
            {
                bool isValid = false;
                if (token != String.Empty)
                {
                    try
                    {
                        // Any exception from the lookup counts the token as invalid instead of
                        // ending the check.
                        isValid = DirectoryServicesWrapper.TokenExists(token);
                    }
                    catch
                    {
                        isValid = false;
                    }

                    if (!firstToken)
                    {
                        this.winAuthSecurityTokenTextBox.AppendText("; ");
                    }
                    else
                    {
                        firstToken = false;
                    }

                    if (!isValid)
                    {
                        // Text appended at the caret takes the current selection style, so setting
                        // the style first underlines this token in red.
                        winAuthSecurityTokenTextBox.SelectionFont = new Font(defaultFont.FontFamily, defaultFont.Size, FontStyle.Underline);
                        winAuthSecurityTokenTextBox.SelectionColor = Color.Red;
                        hadInvalidToken = true;
                    }
                    else
                    {
                        winAuthSecurityTokenTextBox.SelectionFont = defaultFont;
                        winAuthSecurityTokenTextBox.SelectionColor = defaultColor;
                    }

                    winAuthSecurityTokenTextBox.AppendText(token);
                }
            }

            // Resets the style so that text the user types next is not drawn as an invalid token.
            winAuthSecurityTokenTextBox.SelectionFont = defaultFont;
            winAuthSecurityTokenTextBox.SelectionColor = defaultColor;
            this.verifyingSecurityTokens = false;

            return hadInvalidToken;
        }

        #endregion

        #region Events

        #region General Events

        private void passwordTextBox_TextChanged(object sender, EventArgs e)
        {
            this.CheckPasswords();
        }

        private void confirmPasswordTextBox_TextChanged(object sender, EventArgs e)
        {
            this.CheckPasswords();
        }

        private void SwitchAuthTypes(object sender, EventArgs e)
        {
            if (mysqlAuthButton.Checked)
            {
                this.mysqlAuthPanel.BringToFront();
                this.mysqlAuthPictureBox.BringToFront();
            }

            if (winAuthButton.Checked)
            {
                this.winAuthPanel.BringToFront();
                this.winAuthPictureBox.BringToFront();
            }
        }

        /// <summary>
        /// In Windows mode the tokens are verified again; if any is invalid, the sign is shown and
        /// the method returns with DialogResult unchanged, so the dialog stays open. Otherwise the
        /// stored list is the rewritten text, joined with "; ".
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            if (winAuthButton.Checked)
            {
                if (this.VerifySecurityTokens())
                {
                    this.winAuthSecurityTokenErrorSign.Visible = true;
                    this.winAuthSecurityTokenTip.SetToolTip(this.winAuthSecurityTokenErrorSign, Resources.ServerConfigInvalidWindowsSecurityTokens);
                    return;
                }
                else
                {
                    this.serverUser.AuthType = ServerAuthType.Windows;
                    this.serverUser.WindowsSecurityTokenList = this.winAuthSecurityTokenTextBox.Text;
                }
            }
            else if (mysqlAuthButton.Checked)
            {
                this.serverUser.AuthType = ServerAuthType.MySQL;
                this.serverUser.Password = this.passwordTextBox.Text;
            }

            this.serverUser.Username = this.usernameTextBox.Text.Trim();
            // The role object comes from the Tag of the selected combo item, set by AddItem in the
            // constructor.
            this.serverUser.UserRole = (roleImageComboBox.Items[roleImageComboBox.SelectedIndex] as ImageComboBoxItem).Tag as Role;

            // Setting DialogResult closes the dialog when it was shown modally.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Each edit restarts the one-second countdown, so verification runs only after a second
        /// without changes.
        /// </summary>
        private void winAuthSecurityTokenTextBox_TextChanged(object sender, EventArgs e)
        {
            if (this.verifyingSecurityTokens)
            {
                return;
            }
            if (windowsSecurityVerificationTimer.Enabled)
            {
                windowsSecurityVerificationTimer.Stop();
            }
            windowsSecurityVerificationTimer.Interval = 1000;
            windowsSecurityVerificationTimer.Start();
        }

        private void windowsSecurityVerificationTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so that each run of edits leads to one verification.
            windowsSecurityVerificationTimer.Stop();
            this.winAuthSecurityTokenErrorSign.Visible = this.VerifySecurityTokens();
            this.UpdateOKButton();

        }

        private void exampleLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Utilities.OpenBrowser("http://dev.mysql.com/doc/refman/5.5/en/windows-authentication-plugin.html");
        }

        private void hostComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index -1 means custom text; KeyUp stores that instead. Item 0 is the display entry
            // for "%".
            if (this.hostComboBox.SelectedIndex != -1)
            {
                if (this.hostComboBox.SelectedIndex == 0)
                {
                    this.serverUser.Host = "%";
                }
                else
                {
                    this.serverUser.Host = this.hostComboBox.Items[this.hostComboBox.SelectedIndex].ToString();
                }
            }
        }

        private void hostComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Typed text is stored as the host unless the "%" item is still selected.
            if (this.hostComboBox.SelectedIndex != 0)
            {
                this.serverUser.Host = this.hostComboBox.Text;
            }
        }

        private void hostComboBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Plain keystrokes clear the selection, so typed text becomes a custom host and is not
            // tied to a list item; Tab and modified keys leave the selection alone.
            if (!e.Alt && !e.Control && !e.Shift && e.KeyCode != Keys.Tab)
            {
                this.hostComboBox.SelectedIndex = -1;
            }
        }

        private void usernameTextBox_TextChanged(object sender, EventArgs e)
        {
            // A valid name has 1 to 16 characters. For example, an empty box shows the sign with
            // the blank tip, and 17 characters show it with the too-long tip.
            if (this.usernameTextBox.Text.Length > 0 && this.usernameTextBox.Text.Length <= 16)
            {
                this.userNamePictureBox.Visible = false;
            }
            else
            {
                this.userNamePictureBox.Visible = true;
            }

            if (16 < this.usernameTextBox.Text.Length)
            {
                this.usernameToolTip.SetToolTip(this.userNamePictureBox, Resources.ServerConfigUsernameTooLong);
            }
            else
            {
                this.usernameToolTip.SetToolTip(this.userNamePictureBox, Resources.ServerConfigUsernameBlank);
            }

            this.UpdateOKButton();
        }
        #endregion

        #endregion
    }
}
