/*
 * Builds the first server configuration page of the installer wizard and keeps a shared
 * ServerConfigurationController in step with it. The constructor fills the configuration type list
 * and seeds the port. On an upgrade or a reconfiguration the port comes from the controller's
 * template; otherwise it comes from the controller's default. Each edit of the port text
 * re-validates it, and the warning icon's visibility decides whether Next is allowed. Next copies
 * the firewall, networking and port choices onto the controller, while the type list and advanced
 * checkbox update the controller as soon as they change.
 */
using System;
using System.Windows.Forms;
using System.ServiceProcess;
using WexInstaller.Core;
using System.Globalization;
using WexInstaller.Plugins;

namespace WexInstaller.Plugins
{
  public partial class ServerConfigLocalMachinePanel : InstallerPanel
  {
    /// <summary>
    /// After a port text change this holds the validated port, or 0 when the text is unparsable,
    /// outside 80–65535, or already in use.
    /// </summary>
    private int currentPort;

    public ServerConfigLocalMachinePanel(ServerConfigurationController controller)
    {
      InitializeComponent();
      this.Caption = Properties.Resources.ServerConfigCaption;
      this.Controller = controller;
      this.Controller.ProductConfigurationUIChangeRequest += Controller_ProductConfigurationUIChangeRequest;

      this.portTip = new ToolTip();

      // The order of these three items fixes indices 0, 1 and 2, which both the reconfiguration
      // switch below and serverConfigTypeComboBox_SelectedIndexChanged rely on.
      this.serverConfigTypeComboBox.AddItem(Properties.Resources.developer_machine,
              Properties.Resources.ConfigMachineTypeDeveloper, Properties.Resources.ConfigMachineTypeDeveloperDescription);
      this.serverConfigTypeComboBox.AddItem(Properties.Resources.server_machine,
              Properties.Resources.ConfigMachineTypeServer, Properties.Resources.ConfigMachineTypeServerDescription);
      this.serverConfigTypeComboBox.AddItem(Properties.Resources.dedicated_machine,
              Properties.Resources.ConfigMachineTypeDedicated, Properties.Resources.ConfigMachineTypeDedicateDescription);
      // Setting the index raises SelectedIndexChanged, which writes to Controller, so Controller
      // must already be assigned above.
      this.serverConfigTypeComboBox.SelectedIndex = 0;

      int tmpPort = -1;

      bool isUpgrade = Controller.Owner.CurrentState == ProductState.StatusUpgrade;

      if (Controller.Template != null)
      {
        if (isUpgrade || Controller.Template.Reconfiguring)
        {
          Logger.LogInformation("Preparing update configuration.");

          this.enableTCPIP.Checked = Controller.Template.EnableNetworking;
          // This is called directly because assigning Checked its current value raises no event,
          // yet the firewall box and port edit must still follow it.
          this.enableTCPIP_CheckedChanged(null, null);
          this.portNumberEdit.Text = Controller.Template.Port;
          // tmpPort stays -1 until a parse succeeds. For example, a template port of "abc" throws,
          // is replaced by "3306", and the next pass yields 3306.
          do
          {
          try
          {
            tmpPort = int.Parse(Controller.Template.Port);
          }
          catch (Exception)
          {
            Controller.Template.Port = "3306";
          }
          } while (tmpPort == -1);

          this.currentPort = tmpPort;
        }
        else
        {
          Logger.LogInformation("Preparing new configuration.");
          Controller.SetDefaultPort();
          this.currentPort = this.Controller.Port;
          this.portNumberEdit.Text = this.currentPort.ToString();

          Logger.LogInformation(String.Format("Suggesting initial port: {0}", this.currentPort));
        }
      }
      else
      {
        Logger.LogInformation("Preparing new configuration.");
        Controller.SetDefaultPort();
        this.currentPort = this.Controller.Port;
        this.portNumberEdit.Text = this.currentPort.ToString();

        Logger.LogInformation(String.Format("Suggesting initial port: {0}", this.currentPort));
      }

      // Both branches meet here, so the controller starts with the same port this panel shows.
      this.Controller.Port = this.currentPort;

      // Only reconfiguration restores the saved server type; a plain upgrade keeps the Developer
      // entry chosen above.
      if (Controller.Template != null && Controller.Template.Reconfiguring)
      {
        switch (Controller.Template.ServerType)
        {
          case IniServerType.Developer:
            this.serverConfigTypeComboBox.SelectedIndex = 0;
            break;
          case IniServerType.Server:
            this.serverConfigTypeComboBox.SelectedIndex = 1;
            break;
          case IniServerType.Dedicated:
            this.serverConfigTypeComboBox.SelectedIndex = 2;
            break;
        }
      }
    }

    private void Controller_ProductConfigurationUIChangeRequest(object sender, ProductConfigurationUIChangeArgs pa, bool show)
    {
      this.stepNumberLabel.Text = Controller.GetPageNumberLabel(this);
    }

    private ServerConfigurationController Controller { get; set; }

    public override void Activate()
    {
      backOk = false;
      base.Activate();
    }

    private void UpdateNextButton()
    {
      // Next is allowed exactly when the port warning icon is hidden.
      nextOk = (!portErrorSign.Visible);
      SignalChange();
    }

    public override bool Next()
    {
      Controller.OpenFirewall = openFirewallCheckBox.Checked;
      Controller.EnableTCPIP = enableTCPIP.Checked;
      // With TCP/IP off, the controller keeps the port it was given in the constructor.
      if (Controller.EnableTCPIP)
        Controller.Port = currentPort;

      Logger.LogInformation(String.Format("Advancing to next step using:\n\tService Name: {0}\n\tEnable TCP/IP: {1}\n\tPort: {2}",
                                          Controller.ServiceName, enableTCPIP.Checked, currentPort));
      return base.Next();
    }

    private void portNumberEdit_TextChanged(object sender, EventArgs e)
    {
      string val = portNumberEdit.Text.Trim();

      // Checks run in order. For example, "8080" stays if it is free, "79" becomes 0 with the
      // invalid-port tip, and "abc" fails TryParse and leaves 0.
      currentPort = 0;

      if (!int.TryParse(val, NumberStyles.Integer, CultureInfo.InvariantCulture, out currentPort))
        portTip.SetToolTip(portErrorSign, Properties.Resources.ServerConfigInvalidPort);
      else if (currentPort < 80 || currentPort > 65535)
      {
        portTip.SetToolTip(portErrorSign, Properties.Resources.ServerConfigInvalidPort);
        currentPort = 0;
      }
      else if (!Controller.PortIsAvailable(currentPort))
      {
        currentPort = 0;
        portTip.SetToolTip(portErrorSign, Properties.Resources.ServerConfigPortInUse);
      }
      // Without TCP/IP the port is not used, so it shows no error.
      portErrorSign.Visible = currentPort == 0 && enableTCPIP.Checked;
      UpdateNextButton();
    }

    private void enableTCPIP_CheckedChanged(object sender, EventArgs e)
    {
      // Unchecking TCP/IP also unchecks and disables the firewall box and port edit; rechecking it
      // checks the firewall box again.
      openFirewallCheckBox.Checked = enableTCPIP.Checked;
      openFirewallCheckBox.Enabled = enableTCPIP.Checked;
      portNumberEdit.Enabled = enableTCPIP.Checked;

      // Re-validation makes the icon follow the new state. An invalid port with TCP/IP off hides
      // the icon and enables Next.
      portNumberEdit_TextChanged(null, null);
    }

    private void serverConfigTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Indices follow the AddItem order; any other index, such as -1, leaves the install type
      // unchanged.
      switch (this.serverConfigTypeComboBox.SelectedIndex)
      {
        case 0:
          Controller.ServerInstallType = ServerInstallationType.Developer;
          break;
        case 1:
          Controller.ServerInstallType = ServerInstallationType.Server;
          break;
        case 2:
          Controller.ServerInstallType = ServerInstallationType.Dedicated;
          break;
      }
    }

    private void advancedCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      // The checkbox state decides whether the controller includes the Logs optional page.
      Controller.SetOptionalPages(OptionalPage.Logs, advancedCheckBox.Checked);
    }
  }
}
