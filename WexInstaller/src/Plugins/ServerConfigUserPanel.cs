/*
 * Runs the installer page where the user sets the MySQL root password and builds a list of extra
 * server user accounts. Typing in either password box runs CheckPasswords, which shows or hides
 * the warning sign, the minimum-length note and the strength text, and then sets nextOk from the
 * warning sign. Users are added or edited through MySQLUserDetailsPromptDialog and kept as
 * ServerUser objects in each list row's Tag until Next copies them, with the sanitized passwords,
 * into the shared ServerConfigurationController. Activate re-checks the passwords and focuses the
 * current-password box when an existing data directory was found, otherwise the new-password box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using WexInstaller.Core;

namespace WexInstaller.Plugins
{
    public class ServerConfigUserPanel : InstallerPanel
    {
        private bool showWinAuthOption;
        /// <summary>
        /// Holds the column and direction the user list is sorted by; ColumnClick changes it and
        /// then calls Sort.
        /// </summary>
        private ColumnSorter addEditUsersListViewSorter;

        #region Forms Code

        public ServerConfigUserPanel(ServerConfigurationController controller)
        {
            InitializeComponent();

            Caption = Properties.Resources.ServerConfigCaption;
            Controller = controller;

            // Refreshes the step label text from the controller each time the controller raises
            // this request.
            Controller.ProductConfigurationUIChangeRequest += new ProductConfigurationUIChangeHandler(Controller_ProductConfigurationUIChangeRequest);

            // This tooltip is created here rather than in InitializeComponent; CheckPasswords sets
            // its text on the warning sign.
            rootPwdTip = new ToolTip();

            addEditUsersListViewSorter = new ColumnSorter();
            // Assigning the sorter makes the list use it whenever Sort runs; its Column and Order
            // are set later by column clicks.
            addEditUsersListView.ListViewItemSorter = addEditUsersListViewSorter;

            // Both dialogs read Controller.RolesDefined.Roles, so with no definitions the buttons
            // that open them are disabled.
            if (Controller.RolesDefined == null)
            {
                addEditUsersListView.Enabled = false;
                addMappingButton.Enabled = false;
                editMappingButton.Enabled = false;
                removeMappingButton.Enabled = false;

                // The XML did not load.  Don't allow adding, removing editing users.
                missingXMLErrorSign.Visible = true;
                missingXMLTip = new System.Windows.Forms.ToolTip();
                missingXMLTip.SetToolTip(missingXMLErrorSign, Properties.Resources.ServerConfigMissingResources);
            }
            // Version compares numerically part by part, so 5.5.9 counts as below 5.5.15 even
            // though "9" sorts after "15" as text.
            this.showWinAuthOption = (Controller.ServerVersion >= new Version("5.5.15.0") && InstallerConfiguration.Commercial);
        }

        void Controller_ProductConfigurationUIChangeRequest(object sender, ProductConfigurationUIChangeArgs pa, bool show)
        {
            this.stepNumberLabel.Text = Controller.GetPageNumberLabel(this, null);
        }

        private ServerConfigurationController Controller { get; set; }

        public override void Activate()
        {
            TextBox passwordBox = rootPassword;
            // When the template found an existing data directory, the current-password row is
            // revealed and takes focus; Next reads that box only while it is visible.
            if (Controller.Template != null && Controller.Template.FoundExistingDataDir)
            {
                existingPasswordLabel.Visible = true;
                existingRootPassword.Visible = true;
                passwordBox = existingRootPassword;
            }
            // Validates now so nextOk and the warning sign match whatever text is already in the
            // boxes before the base class activates the page.
            CheckPasswords();
            passwordBox.Focus();

            base.Activate();
        }

        /// <summary>
        /// Update the controller with the information the user has entered before moving to the next page.
        /// </summary>
        public override bool Next()
        {
            // The current password is stored only when Activate revealed its row, so otherwise
            // ExistingRootPassword is left untouched.
            if (existingRootPassword.Visible)
            {
                Controller.ExistingRootPassword = Utilities.SanitizeEntry(existingRootPassword.Text);
            }
            Controller.RootPassword = Utilities.SanitizeEntry(rootPassword.Text);

            // Put the values into the controller and then copy it to the internal configuration.
            Controller.NewServerUsers.Clear();
            // Clearing first and re-adding every row makes the controller list match the list view
            // exactly, so deleted rows don't linger if Next runs more than once.
            if (addEditUsersListView.Items.Count > 0)
            {
                foreach (ListViewItem item in addEditUsersListView.Items)
                {
                    // Each row's Tag was set to a ServerUser when it was added or edited, so the
                    // cast yields the user behind that row.
                    ServerUser user = item.Tag as ServerUser;
                    Controller.NewServerUsers.Add(user);
                    Logger.LogInformation(String.Format("Adding User: {0}@{1} as {2}", user.Username, user.Host, user.UserRole.Display));
                }
            }

            return base.Next();
        }

        /// <summary>
        /// Verify the password and repeat passwords are filled in and are the same. Then signals to enable or disable the Next button
        /// </summary>
        private void CheckPasswords()
        {
            Controller.RootPassword = null;   // They could delete the password after have entered a good one.

            string fromBox = rootPassword.Text;
            string fromRepeat = rootPasswordRepeat.Text;
            // Minimum length is 4 characters: "abc" shows the minimum-length note and the warning
            // sign, while "abcd" passes this test and goes on to the match check.
            if (fromBox.Length < 4)
            {
                rootPwdErrorSign.Visible = true;
                rootPwdTip.SetToolTip(rootPwdErrorSign, Properties.Resources.ServerConfigPasswordNotGoodEnough);
                rootPwdMinLenLabel.Visible = true;
                // The note and the strength caption sit at the same spot (19,0) in the strength
                // panel, so the note is brought to the front to cover the caption and sent to the
                // back once the length is met.
                rootPwdMinLenLabel.BringToFront();
            }
            else
            {
                rootPwdMinLenLabel.Visible = false;
                rootPwdMinLenLabel.SendToBack();
                // Exact, case-sensitive comparison: "abcd" against "abcD" shows the mismatch
                // tooltip and keeps the warning sign up.
                if (fromBox != fromRepeat)
                {
                    rootPwdErrorSign.Visible = true;
                    rootPwdTip.SetToolTip(rootPwdErrorSign, Properties.Resources.ServerConfigPasswordsDoNotMatch);
                }
                else
                {
                    rootPwdErrorSign.Visible = false;
                }
            }
            // Strength is computed from the main box only.
            UpdatePasswordStrenghtMessage(fromBox);

            // Shows the hint if valid password is entered
            passwordStrengthMessage.Visible = !rootPwdErrorSign.Visible;
            // The strength text and its caption appear only when no warning is shown, so a short
            // or mismatched password hides them.
            passwordStrengthLabel.Visible = passwordStrengthMessage.Visible;

            // Must come after the warning sign is settled, because nextOk is read from its
            // visibility.
            UpdateNextButton();
        }

        /// <summary>
        /// Updates the text in the label that shows the password strength
        /// </summary>
        /// <param name="password">password that will be validated</param>
        private void UpdatePasswordStrenghtMessage(string password)
        {
            PasswordStrengthsEnum passwordStrength = PasswordStrengthVerifier.CheckPasswordStrength(password);
            // The enum member name is shown as the label text, so renaming a PasswordStrengthsEnum
            // member changes what the user sees.
            passwordStrengthMessage.Text = passwordStrength.ToString();
            switch (passwordStrength)
            {
                case PasswordStrengthsEnum.Blank:
                    // Blank takes the parent form's background as its colour, so the word blends
                    // into the form instead of showing.
                    passwordStrengthMessage.ForeColor = ParentForm.BackColor;
                    break;
                case PasswordStrengthsEnum.Medium:
                    passwordStrengthMessage.ForeColor = Color.Gold;
                    break;
                case PasswordStrengthsEnum.Strong:
                    passwordStrengthMessage.ForeColor = Color.Green;
                    break;
                // Any strength not named above is shown in red.
                default:
                    passwordStrengthMessage.ForeColor = Color.Red;
                    break;
            }
        }

        /// <summary>
        /// Check if the password is valid to cause the Next button to be enabled.  
        /// </summary>
        private void UpdateNextButton()
        {
            // Next is allowed exactly when the warning sign is hidden, that is when the password
            // has at least 4 characters and both boxes match.
            nextOk = (!rootPwdErrorSign.Visible);

            SignalChange();
        }

        private void addMappingButton_Click(object sender, EventArgs e)
        {
            // Opens an empty dialog; Cancel leaves the list unchanged.
            MySQLUserDetailsPromptDialog userDialog = new MySQLUserDetailsPromptDialog(showWinAuthOption, Controller.RolesDefined.Roles);

            DialogResult dlgResult = userDialog.ShowDialog();
            if (dlgResult == DialogResult.Cancel)
            {
                return;
            }

            // Name and host are lowercased only for this test, so "Root" on "LocalHost" is
            // rejected while "root" on "%" or any other host is accepted.
            string userHost = userDialog.ServerUser.Host.ToLower();
            if (userDialog.ServerUser.Username.ToLower() == "root" &&
                (userHost == "localhost" || userHost == "::1" || userHost == "127.0.0.1"))
            {
                MessageBox.Show(
                    String.Format(Properties.Resources.ServerConfigAddedExistingRootUserText, userDialog.ServerUser.Host),
                    String.Format(Properties.Resources.ServerConfigAddedExistingRootUserTitle, userDialog.ServerUser.Host),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Check for duplicate users.
            foreach (ListViewItem item in addEditUsersListView.Items)
            {
                ServerUser user = item.Tag as ServerUser;

                // Name and host are compared exactly as typed, so "bob"@"localhost" and
                // "Bob"@"localhost" can both be added.
                if (user.Username == userDialog.ServerUser.Username &&
                    user.Host == userDialog.ServerUser.Host)
                {
                    MessageBox.Show(Properties.Resources.ServerConfigAddedDuplicateUser,
                        Properties.Resources.ServerConfigDuplicateTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            // Add
            ListViewItem newItem = new ListViewItem();
            // The ServerUser in Tag is what Next later copies to the controller; the subitems only
            // display it.
            newItem.Tag = userDialog.ServerUser;
            // AuthType's numeric value picks the state image, so it must line up with the image
            // list order set in InitializeComponent: index 0 for the MySQL icon and 1 for the
            // Windows icon.
            newItem.StateImageIndex = (int)userDialog.ServerUser.AuthType;
            // The item's own empty text is subitem 0 under the image column, so name, host and
            // role land at subitems 1, 2 and 3, the indices EditUserItem rewrites.
            newItem.SubItems.Add(userDialog.ServerUser.Username);
            newItem.SubItems.Add(userDialog.ServerUser.Host);
            newItem.SubItems.Add(userDialog.ServerUser.UserRole.Display);

            addEditUsersListView.Items.Add(newItem);
        }

        /// <summary>
        /// Requires a selected row: SelectedItems[0] throws when nothing is selected, which is why
        /// the edit button is enabled only with a selection and the double-click handler checks the
        /// count first.
        /// </summary>
        private void EditUserItem()
        {
            ListViewItem lvi = addEditUsersListView.SelectedItems[0];

            // Edit
            MySQLUserDetailsPromptDialog userDialog = new MySQLUserDetailsPromptDialog(showWinAuthOption, Controller.RolesDefined.Roles);
            // The dialog receives the row's current ServerUser before it is shown.
            userDialog.ServerUser = lvi.Tag as ServerUser;

            DialogResult dlgResult = userDialog.ShowDialog();
            if (dlgResult == DialogResult.Cancel)
            {
                return;
            }

            // Check for duplicate users.
            foreach (ListViewItem item in addEditUsersListView.Items)
            {
                ServerUser user = item.Tag as ServerUser;
                // As on add, only the same name on the same host clashes.
                if (user.Username == userDialog.ServerUser.Username &&
                    user.Host == userDialog.ServerUser.Host)
                {
                    // The row being edited matches itself when name and host are unchanged, so it
                    // is skipped; only another row with the same pair blocks the edit.
                    if (item != lvi)
                    {
                        MessageBox.Show(Properties.Resources.ServerConfigEditedDuplicateUser,
                            Properties.Resources.ServerConfigDuplicateTitle,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            }

            // Update
            lvi.Tag = userDialog.ServerUser;
            lvi.StateImageIndex = (int)userDialog.ServerUser.AuthType;
            lvi.SubItems[1].Text = userDialog.ServerUser.Username;
            lvi.SubItems[2].Text = userDialog.ServerUser.Host;
            lvi.SubItems[3].Text = userDialog.ServerUser.UserRole.Display;
        }

        private void editMappingButton_Click(object sender, EventArgs e)
        {
            EditUserItem();
        }

        /// <summary>
        /// Both password boxes re-run the full check on each change, since a match depends on both.
        /// </summary>
        private void rootPassword_TextChanged(object sender, EventArgs e)
        {
            CheckPasswords();
        }

        private void rootPasswordRepeat_TextChanged(object sender, EventArgs e)
        {
            CheckPasswords();
        }

        private void removeMappingButton_Click(object sender, EventArgs e)
        {
            // Acts only with exactly one selection; the list has MultiSelect off, so that is the
            // only non-empty case.
            if (addEditUsersListView.SelectedItems.Count == 1)
            {
                addEditUsersListView.Items.Remove(addEditUsersListView.SelectedItems[0]);
            }
        }

        private void addEditUsersListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Edit and delete follow the selection, so with nothing selected neither button can
            // reach EditUserItem or the remove handler.
            editMappingButton.Enabled = (addEditUsersListView.SelectedItems.Count > 0);
            removeMappingButton.Enabled = (addEditUsersListView.SelectedItems.Count > 0);
        }

        private void addEditUsersListView_DoubleClick(object sender, EventArgs e)
        {
            // Keeps EditUserItem's precondition of a selected row.
            if (addEditUsersListView.SelectedIndices.Count > 0)
            {
                EditUserItem();
            }
        }

        /// <summary>
        /// Example: clicking Host once sorts it ascending, again descending, again ascending;
        /// clicking Username afterwards starts that column ascending.
        /// </summary>
        private void addEditUsersListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Determine if clicked column is already the column that is being sorted.
            if (e.Column == addEditUsersListViewSorter.Column)
            {
                // Reverse the current sort direction for this column.
                if (addEditUsersListViewSorter.Order == SortOrder.Ascending)
                {
                    addEditUsersListViewSorter.Order = SortOrder.Descending;
                }
                else
                {
                    addEditUsersListViewSorter.Order = SortOrder.Ascending;
                }
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                addEditUsersListViewSorter.Column = e.Column;
                addEditUsersListViewSorter.Order = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            addEditUsersListView.Sort();
        }

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer container, which owns the user-type image list created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout; the current-password row and the missing-roles sign start
        /// hidden and the edit and delete buttons disabled, and the constructor, Activate and the
        /// selection handler change them afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerConfigUserPanel));
            this.addEditUsersListView = new System.Windows.Forms.ListView();
            this.userTypeImageColumn = new System.Windows.Forms.ColumnHeader();
            this.userNameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.userHostColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.userRoleColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.userTypeImageList = new System.Windows.Forms.ImageList(this.components);
            this.addMappingButton = new System.Windows.Forms.Button();
            this.removeMappingButton = new System.Windows.Forms.Button();
            this.editMappingButton = new System.Windows.Forms.Button();
            this.passwordStrengthMessage = new System.Windows.Forms.Label();
            this.passwordStrengthLabel = new System.Windows.Forms.Label();
            this.rootUserDescriptionLabel = new System.Windows.Forms.Label();
            this.horizontalDividerPictureBox = new System.Windows.Forms.PictureBox();
            this.rootUserPictureBox = new System.Windows.Forms.PictureBox();
            this.passwordsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.passwordStrengthPanel = new System.Windows.Forms.Panel();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.existingPasswordLabel = new System.Windows.Forms.Label();
            this.rootPassword = new System.Windows.Forms.TextBox();
            this.repeatPasswordLabel = new System.Windows.Forms.Label();
            this.rootPasswordRepeat = new System.Windows.Forms.TextBox();
            this.existingRootPassword = new System.Windows.Forms.TextBox();
            this.rootPwdErrorSign = new System.Windows.Forms.PictureBox();
            this.rootUserPasswordLabel = new System.Windows.Forms.Label();
            this.mysqlUserPictureBox = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.mysqlUserAccountsLabel = new System.Windows.Forms.Label();
            this.stepNumberLabel = new System.Windows.Forms.Label();
            this.missingXMLErrorSign = new System.Windows.Forms.PictureBox();
            this.rootPwdMinLenLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.horizontalDividerPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rootUserPictureBox)).BeginInit();
            this.passwordsTableLayoutPanel.SuspendLayout();
            this.passwordStrengthPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rootPwdErrorSign)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mysqlUserPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.missingXMLErrorSign)).BeginInit();
            this.SuspendLayout();
            // 
            // subCaptionLabel
            // 
            this.subCaptionLabel.Location = new System.Drawing.Point(24, 66);
            this.subCaptionLabel.Size = new System.Drawing.Size(440, 10);
            this.subCaptionLabel.Text = "Please use this dialog to add MySQL User accounts to the new server installation." +
    "";
            this.subCaptionLabel.Visible = false;
            // 
            // addEditUsersListView
            // 
            this.addEditUsersListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.userTypeImageColumn,
            this.userNameColumnHeader,
            this.userHostColumnHeader,
            this.userRoleColumnHeader});
            this.addEditUsersListView.FullRowSelect = true;
            this.addEditUsersListView.HideSelection = false;
            this.addEditUsersListView.Location = new System.Drawing.Point(124, 351);
            this.addEditUsersListView.MultiSelect = false;
            this.addEditUsersListView.Name = "addEditUsersListView";
            this.addEditUsersListView.ShowItemToolTips = true;
            this.addEditUsersListView.Size = new System.Drawing.Size(331, 149);
            this.addEditUsersListView.StateImageList = this.userTypeImageList;
            this.addEditUsersListView.TabIndex = 0;
            this.addEditUsersListView.UseCompatibleStateImageBehavior = false;
            this.addEditUsersListView.View = System.Windows.Forms.View.Details;
            this.addEditUsersListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.addEditUsersListView_ColumnClick);
            this.addEditUsersListView.SelectedIndexChanged += new System.EventHandler(this.addEditUsersListView_SelectedIndexChanged);
            this.addEditUsersListView.DoubleClick += new System.EventHandler(this.addEditUsersListView_DoubleClick);
            // 
            // userTypeImageColumn
            // 
            this.userTypeImageColumn.Text = "";
            this.userTypeImageColumn.Width = 28;
            // 
            // userNameColumnHeader
            // 
            this.userNameColumnHeader.Text = "MySQL Username";
            this.userNameColumnHeader.Width = 97;
            // 
            // userHostColumnHeader
            // 
            this.userHostColumnHeader.Text = "Host";
            this.userHostColumnHeader.Width = 89;
            // 
            // userRoleColumnHeader
            // 
            this.userRoleColumnHeader.Text = "User Role";
            this.userRoleColumnHeader.Width = 96;
            // 
            // userTypeImageList
            // 
            this.userTypeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("userTypeImageList.ImageStream")));
            this.userTypeImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.userTypeImageList.Images.SetKeyName(0, "ConfigUserMySQL24.png");
            this.userTypeImageList.Images.SetKeyName(1, "ConfigUserWindows24.png");
            // 
            // addMappingButton
            // 
            this.addMappingButton.AccessibleDescription = "";
            this.addMappingButton.AccessibleName = "";
            this.addMappingButton.BackColor = System.Drawing.SystemColors.Control;
            this.addMappingButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.addMappingButton.Location = new System.Drawing.Point(462, 351);
            this.addMappingButton.Name = "addMappingButton";
            this.addMappingButton.Size = new System.Drawing.Size(72, 26);
            this.addMappingButton.TabIndex = 5;
            this.addMappingButton.Text = "&Add User";
            this.addMappingButton.UseVisualStyleBackColor = false;
            this.addMappingButton.Click += new System.EventHandler(this.addMappingButton_Click);
            // 
            // removeMappingButton
            // 
            this.removeMappingButton.AccessibleDescription = "";
            this.removeMappingButton.AccessibleName = "";
            this.removeMappingButton.BackColor = System.Drawing.SystemColors.Control;
            this.removeMappingButton.Enabled = false;
            this.removeMappingButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.removeMappingButton.Location = new System.Drawing.Point(462, 415);
            this.removeMappingButton.Name = "removeMappingButton";
            this.removeMappingButton.Size = new System.Drawing.Size(72, 26);
            this.removeMappingButton.TabIndex = 4;
            this.removeMappingButton.Text = "&Delete User";
            this.removeMappingButton.UseVisualStyleBackColor = false;
            this.removeMappingButton.Click += new System.EventHandler(this.removeMappingButton_Click);
            // 
            // editMappingButton
            // 
            this.editMappingButton.AccessibleDescription = "";
            this.editMappingButton.AccessibleName = "";
            this.editMappingButton.BackColor = System.Drawing.SystemColors.Control;
            this.editMappingButton.Enabled = false;
            this.editMappingButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.editMappingButton.Location = new System.Drawing.Point(462, 383);
            this.editMappingButton.Name = "editMappingButton";
            this.editMappingButton.Size = new System.Drawing.Size(72, 26);
            this.editMappingButton.TabIndex = 6;
            this.editMappingButton.Text = "&Edit User";
            this.editMappingButton.UseVisualStyleBackColor = false;
            this.editMappingButton.Click += new System.EventHandler(this.editMappingButton_Click);
            // 
            // passwordStrengthMessage
            // 
            this.passwordStrengthMessage.AutoSize = true;
            this.passwordStrengthMessage.ForeColor = System.Drawing.SystemColors.ControlText;
            this.passwordStrengthMessage.Location = new System.Drawing.Point(121, 0);
            this.passwordStrengthMessage.Margin = new System.Windows.Forms.Padding(0);
            this.passwordStrengthMessage.Name = "passwordStrengthMessage";
            this.passwordStrengthMessage.Size = new System.Drawing.Size(32, 13);
            this.passwordStrengthMessage.TabIndex = 46;
            this.passwordStrengthMessage.Text = "Blank";
            this.passwordStrengthMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // passwordStrengthLabel
            // 
            this.passwordStrengthLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.passwordStrengthLabel.AutoSize = true;
            this.passwordStrengthLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.passwordStrengthLabel.Location = new System.Drawing.Point(19, 0);
            this.passwordStrengthLabel.Margin = new System.Windows.Forms.Padding(0);
            this.passwordStrengthLabel.Name = "passwordStrengthLabel";
            this.passwordStrengthLabel.Size = new System.Drawing.Size(102, 13);
            this.passwordStrengthLabel.TabIndex = 45;
            this.passwordStrengthLabel.Text = "Password Strength:";
            this.passwordStrengthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // rootUserDescriptionLabel
            // 
            this.rootUserDescriptionLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.rootUserDescriptionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.rootUserDescriptionLabel.Location = new System.Drawing.Point(114, 112);
            this.rootUserDescriptionLabel.Name = "rootUserDescriptionLabel";
            this.rootUserDescriptionLabel.Size = new System.Drawing.Size(335, 31);
            this.rootUserDescriptionLabel.TabIndex = 41;
            this.rootUserDescriptionLabel.Text = "Enter the password for the root account.  Please remember to store this password" +
    " in a secure place.";
            // 
            // horizontalDividerPictureBox
            // 
            this.horizontalDividerPictureBox.Image = global::WexInstaller.Plugins.Properties.Resources.fading_divider;
            this.horizontalDividerPictureBox.Location = new System.Drawing.Point(28, 248);
            this.horizontalDividerPictureBox.Name = "horizontalDividerPictureBox";
            this.horizontalDividerPictureBox.Size = new System.Drawing.Size(520, 15);
            this.horizontalDividerPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.horizontalDividerPictureBox.TabIndex = 42;
            this.horizontalDividerPictureBox.TabStop = false;
            // 
            // rootUserPictureBox
            // 
            this.rootUserPictureBox.Image = global::WexInstaller.Plugins.Properties.Resources.ConfigUserMySQLRoot;
            this.rootUserPictureBox.Location = new System.Drawing.Point(54, 112);
            this.rootUserPictureBox.Name = "rootUserPictureBox";
            this.rootUserPictureBox.Size = new System.Drawing.Size(43, 47);
            this.rootUserPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.rootUserPictureBox.TabIndex = 40;
            this.rootUserPictureBox.TabStop = false;
            // 
            // passwordsTableLayoutPanel
            // 
            this.passwordsTableLayoutPanel.AutoSize = true;
            this.passwordsTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.passwordsTableLayoutPanel.ColumnCount = 3;
            this.passwordsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 143F));
            this.passwordsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 181F));
            this.passwordsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.passwordsTableLayoutPanel.Controls.Add(this.passwordStrengthPanel, 1, 4);
            this.passwordsTableLayoutPanel.Controls.Add(this.passwordLabel, 0, 1);
            this.passwordsTableLayoutPanel.Controls.Add(this.existingPasswordLabel, 0, 0);
            this.passwordsTableLayoutPanel.Controls.Add(this.rootPassword, 1, 1);
            this.passwordsTableLayoutPanel.Controls.Add(this.repeatPasswordLabel, 0, 2);
            this.passwordsTableLayoutPanel.Controls.Add(this.rootPasswordRepeat, 1, 2);
            this.passwordsTableLayoutPanel.Controls.Add(this.existingRootPassword, 1, 0);
            this.passwordsTableLayoutPanel.Controls.Add(this.rootPwdErrorSign, 2, 1);
            this.passwordsTableLayoutPanel.Location = new System.Drawing.Point(127, 146);
            this.passwordsTableLayoutPanel.Name = "passwordsTableLayoutPanel";
            this.passwordsTableLayoutPanel.RowCount = 5;
            this.passwordsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.passwordsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.passwordsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.passwordsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.passwordsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.passwordsTableLayoutPanel.Size = new System.Drawing.Size(349, 101);
            this.passwordsTableLayoutPanel.TabIndex = 44;
            // 
            // passwordStrengthPanel
            // 
            this.passwordStrengthPanel.Controls.Add(this.rootPwdMinLenLabel);
            this.passwordStrengthPanel.Controls.Add(this.passwordStrengthLabel);
            this.passwordStrengthPanel.Controls.Add(this.passwordStrengthMessage);
            this.passwordStrengthPanel.Location = new System.Drawing.Point(146, 84);
            this.passwordStrengthPanel.Name = "passwordStrengthPanel";
            this.passwordStrengthPanel.Size = new System.Drawing.Size(175, 14);
            this.passwordStrengthPanel.TabIndex = 50;
            // 
            // passwordLabel
            // 
            this.passwordLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.passwordLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.passwordLabel.Location = new System.Drawing.Point(0, 27);
            this.passwordLabel.Margin = new System.Windows.Forms.Padding(0);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new System.Drawing.Size(143, 27);
            this.passwordLabel.TabIndex = 20;
            this.passwordLabel.Text = "MySQL Root Password:";
            this.passwordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // existingPasswordLabel
            // 
            this.existingPasswordLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.existingPasswordLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.existingPasswordLabel.Location = new System.Drawing.Point(0, 0);
            this.existingPasswordLabel.Margin = new System.Windows.Forms.Padding(0);
            this.existingPasswordLabel.Name = "existingPasswordLabel";
            this.existingPasswordLabel.Size = new System.Drawing.Size(143, 27);
            this.existingPasswordLabel.TabIndex = 29;
            this.existingPasswordLabel.Text = "Current Root Password:";
            this.existingPasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.existingPasswordLabel.Visible = false;
            // 
            // rootPassword
            // 
            this.rootPassword.AccessibleName = "New root password";
            this.rootPassword.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rootPassword.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.rootPassword.Location = new System.Drawing.Point(146, 30);
            this.rootPassword.Name = "rootPassword";
            this.rootPassword.PasswordChar = '●';
            this.rootPassword.Size = new System.Drawing.Size(175, 21);
            this.rootPassword.TabIndex = 5;
            this.rootPassword.TextChanged += new System.EventHandler(this.rootPassword_TextChanged);
            // 
            // repeatPasswordLabel
            // 
            this.repeatPasswordLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.repeatPasswordLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.repeatPasswordLabel.Location = new System.Drawing.Point(0, 54);
            this.repeatPasswordLabel.Margin = new System.Windows.Forms.Padding(0);
            this.repeatPasswordLabel.Name = "repeatPasswordLabel";
            this.repeatPasswordLabel.Size = new System.Drawing.Size(143, 27);
            this.repeatPasswordLabel.TabIndex = 22;
            this.repeatPasswordLabel.Text = "Repeat Password:";
            this.repeatPasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rootPasswordRepeat
            // 
            this.rootPasswordRepeat.AccessibleName = "Repeat new root password";
            this.rootPasswordRepeat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rootPasswordRepeat.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.rootPasswordRepeat.Location = new System.Drawing.Point(146, 57);
            this.rootPasswordRepeat.Name = "rootPasswordRepeat";
            this.rootPasswordRepeat.PasswordChar = '●';
            this.rootPasswordRepeat.Size = new System.Drawing.Size(175, 21);
            this.rootPasswordRepeat.TabIndex = 6;
            this.rootPasswordRepeat.TextChanged += new System.EventHandler(this.rootPasswordRepeat_TextChanged);
            // 
            // existingRootPassword
            // 
            this.existingRootPassword.AccessibleName = "Current root password";
            this.existingRootPassword.Dock = System.Windows.Forms.DockStyle.Fill;
            this.existingRootPassword.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.existingRootPassword.Location = new System.Drawing.Point(146, 3);
            this.existingRootPassword.Name = "existingRootPassword";
            this.existingRootPassword.PasswordChar = '●';
            this.existingRootPassword.Size = new System.Drawing.Size(175, 21);
            this.existingRootPassword.TabIndex = 4;
            this.existingRootPassword.Visible = false;
            // 
            // rootPwdErrorSign
            // 
            this.rootPwdErrorSign.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.rootPwdErrorSign.Image = global::WexInstaller.Plugins.Properties.Resources.warning_sign;
            this.rootPwdErrorSign.Location = new System.Drawing.Point(328, 32);
            this.rootPwdErrorSign.Name = "rootPwdErrorSign";
            this.rootPwdErrorSign.Size = new System.Drawing.Size(16, 16);
            this.rootPwdErrorSign.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.rootPwdErrorSign.TabIndex = 26;
            this.rootPwdErrorSign.TabStop = false;
            // 
            // rootUserPasswordLabel
            // 
            this.rootUserPasswordLabel.AutoSize = true;
            this.rootUserPasswordLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rootUserPasswordLabel.Location = new System.Drawing.Point(38, 85);
            this.rootUserPasswordLabel.Name = "rootUserPasswordLabel";
            this.rootUserPasswordLabel.Size = new System.Drawing.Size(140, 13);
            this.rootUserPasswordLabel.TabIndex = 43;
            this.rootUserPasswordLabel.Text = "Root Account Password";
            // 
            // mysqlUserPictureBox
            // 
            this.mysqlUserPictureBox.Image = global::WexInstaller.Plugins.Properties.Resources.ConfigUserMySQL;
            this.mysqlUserPictureBox.Location = new System.Drawing.Point(51, 308);
            this.mysqlUserPictureBox.Name = "mysqlUserPictureBox";
            this.mysqlUserPictureBox.Size = new System.Drawing.Size(48, 48);
            this.mysqlUserPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.mysqlUserPictureBox.TabIndex = 47;
            this.mysqlUserPictureBox.TabStop = false;
            // 
            // label1
            // 
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.label1.Location = new System.Drawing.Point(114, 308);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(332, 31);
            this.label1.TabIndex = 48;
            this.label1.Text = "Create MySQL user accounts for your users and applications. Assign a role to the " +
    "user that consists of a set of privileges.";
            // 
            // mysqlUserAccountsLabel
            // 
            this.mysqlUserAccountsLabel.AutoSize = true;
            this.mysqlUserAccountsLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mysqlUserAccountsLabel.Location = new System.Drawing.Point(38, 276);
            this.mysqlUserAccountsLabel.Name = "mysqlUserAccountsLabel";
            this.mysqlUserAccountsLabel.Size = new System.Drawing.Size(129, 13);
            this.mysqlUserAccountsLabel.TabIndex = 49;
            this.mysqlUserAccountsLabel.Text = "MySQL User Accounts";
            // 
            // stepNumberLabel
            // 
            this.stepNumberLabel.AutoSize = true;
            this.stepNumberLabel.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.stepNumberLabel.Location = new System.Drawing.Point(504, 34);
            this.stepNumberLabel.Name = "stepNumberLabel";
            this.stepNumberLabel.Size = new System.Drawing.Size(42, 17);
            this.stepNumberLabel.TabIndex = 50;
            this.stepNumberLabel.Text = "2 / 3";
            // 
            // missingXMLErrorSign
            // 
            this.missingXMLErrorSign.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.missingXMLErrorSign.Image = global::WexInstaller.Plugins.Properties.Resources.warning_sign;
            this.missingXMLErrorSign.Location = new System.Drawing.Point(455, 276);
            this.missingXMLErrorSign.Name = "missingXMLErrorSign";
            this.missingXMLErrorSign.Size = new System.Drawing.Size(16, 16);
            this.missingXMLErrorSign.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.missingXMLErrorSign.TabIndex = 51;
            this.missingXMLErrorSign.TabStop = false;
            this.missingXMLErrorSign.Visible = false;
            // 
            // rootPwdMinLenLabel
            // 
            this.rootPwdMinLenLabel.AutoSize = true;
            this.rootPwdMinLenLabel.Location = new System.Drawing.Point(19, 0);
            this.rootPwdMinLenLabel.Name = "rootPasswordMinimumLengthLabel";
            this.rootPwdMinLenLabel.Size = new System.Drawing.Size(142, 13);
            this.rootPwdMinLenLabel.TabIndex = 47;
            this.rootPwdMinLenLabel.Text = "Password minimum length: 4";
            // 
            // ServerConfigUserPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.missingXMLErrorSign);
            this.Controls.Add(this.stepNumberLabel);
            this.Controls.Add(this.mysqlUserAccountsLabel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.mysqlUserPictureBox);
            this.Controls.Add(this.rootUserDescriptionLabel);
            this.Controls.Add(this.horizontalDividerPictureBox);
            this.Controls.Add(this.rootUserPictureBox);
            this.Controls.Add(this.passwordsTableLayoutPanel);
            this.Controls.Add(this.rootUserPasswordLabel);
            this.Controls.Add(this.editMappingButton);
            this.Controls.Add(this.addMappingButton);
            this.Controls.Add(this.removeMappingButton);
            this.Controls.Add(this.addEditUsersListView);
            this.Name = "ServerConfigUserPanel";
            this.SubCaption = "Please use this dialog to add MySQL User accounts to the new server installation." +
    "";
            this.Controls.SetChildIndex(this.subCaptionLabel, 0);
            this.Controls.SetChildIndex(this.addEditUsersListView, 0);
            this.Controls.SetChildIndex(this.captionLabel, 0);
            this.Controls.SetChildIndex(this.removeMappingButton, 0);
            this.Controls.SetChildIndex(this.addMappingButton, 0);
            this.Controls.SetChildIndex(this.editMappingButton, 0);
            this.Controls.SetChildIndex(this.rootUserPasswordLabel, 0);
            this.Controls.SetChildIndex(this.passwordsTableLayoutPanel, 0);
            this.Controls.SetChildIndex(this.rootUserPictureBox, 0);
            this.Controls.SetChildIndex(this.horizontalDividerPictureBox, 0);
            this.Controls.SetChildIndex(this.rootUserDescriptionLabel, 0);
            this.Controls.SetChildIndex(this.mysqlUserPictureBox, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.mysqlUserAccountsLabel, 0);
            this.Controls.SetChildIndex(this.stepNumberLabel, 0);
            this.Controls.SetChildIndex(this.missingXMLErrorSign, 0);
            ((System.ComponentModel.ISupportInitialize)(this.horizontalDividerPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rootUserPictureBox)).EndInit();
            this.passwordsTableLayoutPanel.ResumeLayout(false);
            this.passwordsTableLayoutPanel.PerformLayout();
            this.passwordStrengthPanel.ResumeLayout(false);
            this.passwordStrengthPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rootPwdErrorSign)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mysqlUserPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.missingXMLErrorSign)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Only the image list is registered in this container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView addEditUsersListView;
        private System.Windows.Forms.ColumnHeader userNameColumnHeader;
        private System.Windows.Forms.ColumnHeader userRoleColumnHeader;
        private System.Windows.Forms.Button addMappingButton;
        private System.Windows.Forms.Button removeMappingButton;
        private System.Windows.Forms.Button editMappingButton;
        private System.Windows.Forms.ColumnHeader userTypeImageColumn;
        private System.Windows.Forms.ImageList userTypeImageList;
        private System.Windows.Forms.Label passwordStrengthMessage;
        private System.Windows.Forms.Label passwordStrengthLabel;
        private System.Windows.Forms.Label rootUserDescriptionLabel;
        private System.Windows.Forms.PictureBox horizontalDividerPictureBox;
        private System.Windows.Forms.PictureBox rootUserPictureBox;
        private System.Windows.Forms.TableLayoutPanel passwordsTableLayoutPanel;
        private System.Windows.Forms.Label passwordLabel;
        private System.Windows.Forms.Label existingPasswordLabel;
        private System.Windows.Forms.TextBox rootPassword;
        private System.Windows.Forms.Label repeatPasswordLabel;
        private System.Windows.Forms.TextBox rootPasswordRepeat;
        private System.Windows.Forms.TextBox existingRootPassword;
        private System.Windows.Forms.PictureBox rootPwdErrorSign;
        /// <summary>
        /// Created in the constructor, not the designer, so it is not registered in components.
        /// </summary>
        private System.Windows.Forms.ToolTip rootPwdTip;
        private System.Windows.Forms.Label rootUserPasswordLabel;
        private System.Windows.Forms.PictureBox mysqlUserPictureBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label mysqlUserAccountsLabel;
        private System.Windows.Forms.Panel passwordStrengthPanel;
        private System.Windows.Forms.Label stepNumberLabel;
        private System.Windows.Forms.ColumnHeader userHostColumnHeader;
        private System.Windows.Forms.PictureBox missingXMLErrorSign;
        /// <summary>
        /// Stays null unless role definitions were missing when the constructor ran.
        /// </summary>
        private System.Windows.Forms.ToolTip missingXMLTip;
        private System.Windows.Forms.Label rootPwdMinLenLabel;

        #endregion
    }
}
