/*
 * Builds a wizard page with one masked text box for the server's current root password. The server
 * configuration controller passed to the constructor is kept in a private property. When the user
 * moves on, Next writes the trimmed entry to the controller's RootPassword and then returns
 * whatever the base page's Next decides.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WexInstaller.Core;

namespace WexInstaller.Plugins
{
  /// <summary>
  /// The page of an upgrade: the root password the upgrade tool signs in with. Left blank, the tool is not run.
  /// </summary>
  public class ServerReconfigOptionsPanel : InstallerPanel
  {
    private TextBox rootPasswordTextBox;

    public ServerReconfigOptionsPanel(ServerConfigurationController controller)
    {
      Controller = controller;
      Caption = Properties.Resources.ServerReconfigCaption;
      SubCaption = "The server is upgraded: its service is started and the upgrade tool checks its tables.";
      subCaptionLabel.Size = new Size(520, 30);
      Label label = new Label();
      label.AutoSize = true;
      label.Font = new Font("Tahoma", 8.25F, FontStyle.Bold);
      label.Location = new Point(38, 116);
      label.Text = "Current Root Password:";
      rootPasswordTextBox = new TextBox();
      rootPasswordTextBox.AccessibleName = "Current root password";
      rootPasswordTextBox.Location = new Point(200, 113);
      rootPasswordTextBox.Name = "rootPasswordTextBox";
      rootPasswordTextBox.PasswordChar = '●';
      rootPasswordTextBox.Size = new Size(175, 21);
      Controls.Add(label);
      Controls.Add(rootPasswordTextBox);
      Size = new Size(566, 490);
    }

    private ServerConfigurationController Controller { get; set; }

    public override bool Next()
    {
      // The text box's text is trimmed before it is stored, so an entry of only spaces reaches the
      // controller as an empty password, the same as a blank box.
      Controller.RootPassword = Utilities.SanitizeEntry(rootPasswordTextBox.Text);
      return base.Next();
    }
  }
}
