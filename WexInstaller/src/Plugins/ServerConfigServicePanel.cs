using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ServiceProcess;
using System.ComponentModel;
using WexInstaller.Core;

namespace WexInstaller.Plugins
{
  /// <summary>
  /// The panel for providing windows service name
  /// </summary>
  public partial class ServerConfigServicePanel : InstallerPanel
  {
    private string originalServiceName = "";
    private BackgroundWorker backgroundWorker;
    private bool isValidUser;

    /// <summary>
    /// Creates an instance of Windows ServiceProperties
    /// </summary>
    public ServerConfigServicePanel(ServerConfigurationController controller)
    {
      InitializeComponent();

      Caption = Properties.Resources.ServerConfigCaption;

      Controller = controller;

      // Keeps the step label in step with the pages the controller currently shows.
      Controller.ProductConfigurationUIChangeRequest += new ProductConfigurationUIChangeHandler(Controller_ProductConfigurationUIChangeRequest);

      // Set the tool tip for the error picture
      serviceTip = new ToolTip();
      serviceTip.SetToolTip(serviceErrorSign, Properties.Resources.ServerConfigServiceNameInUse);
      serviceAccountTip = new ToolTip();
      serviceAccountTip.SetToolTip(serviceAccountErrorSign, Properties.Resources.ServerConfigCustomUserInvalidCredentials);

      // Default new option
      standardSystemRadioButton.Checked = true;

      // If we are doing a minor upgrade (i.e. if its an update), check the main server state
      bool minorUpgrade = Controller.Owner.CurrentState == ProductState.Update;

      // Hide and show appropriate controls based on configuration state
      if (Controller.Template == null || (!minorUpgrade && !Controller.Template.Reconfiguring))
      {
        Logger.LogInformation("Preparing new configuration.");
        SetDefaultServiceName();
      }
      else
      {
        Logger.LogInformation("Preparing update configuration.");
        // Load the service name from the template
        if (!string.IsNullOrEmpty(Controller.ServiceName))
        {
          // Store original name
          originalServiceName = Controller.ServiceName;

          // Populate the controls with current settings
          serviceNameEdit.Text = Controller.ServiceName;

          // Check if the original service name is still available
          if (!ServiceNameAvailable(originalServiceName))
          {
            // The name is already registered, which here means it is this instance's existing
            // service. The name is locked and the sign set by TextChanged is hidden so Next stays
            // enabled.
            serviceNameEdit.Enabled = false;
            serviceErrorSign.Visible = false;
          }
        }
        else
        {
          // Suggest a new name in case if there is no service name cached
          SetDefaultServiceName();
        }
      }
    }

    private void Controller_ProductConfigurationUIChangeRequest(object sender, ProductConfigurationUIChangeArgs pa, bool show)
    {
      stepNumberLabel.Text = Controller.GetPageNumberLabel(this);
    }

    /// <summary>
    /// Gets or sets the controller.
    /// </summary>
    /// <value>The controller.</value>
    private ServerConfigurationController Controller { get; set; }

    /// <summary>
    /// Searches through all the services to find a matching name.  Returns true
    /// if we can use this name.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <returns></returns>
    private bool ServiceNameAvailable(string name)
    {
      ServiceController[] services = ServiceController.GetServices();
      foreach (ServiceController sc in services)
      {
        // Windows service names are case-insensitive, so "mysql55" collides with "MySQL55".
        if (sc.ServiceName.Equals(name, StringComparison.InvariantCultureIgnoreCase))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Activates this instance.
    /// </summary>
    public override void Activate()
    {
      // Add the current controller configuration to the UI in case the page was revisited
      serviceNameEdit.Text = Controller.ServiceName;
      autoStartMySQLServiceCheckBox.Checked = Controller.StartAtStartup;
      customUserUsernameTextBox.Text = Controller.ServiceAccountUsername;
      customUserPasswordTextBox.Text = Controller.ServiceAccountPassword;
      // Empty stored credentials mean the system account. Setting Checked raises
      // serviceAccountType_CheckChanged, which clears the controller credentials, so the text
      // boxes must be filled before this.
      if (Controller.ServiceAccountUsername == string.Empty && Controller.ServiceAccountPassword == string.Empty)
      {
        standardSystemRadioButton.Checked = true;
      }
      else 
      {
        customUserRadioButton.Checked = true;
      }
      
      base.Activate();
    }

    /// <summary>
    /// Set the default instance name
    /// </summary>
    private void SetDefaultServiceName()
    {
      string serviceName = Controller.ServiceName;
      if (string.IsNullOrEmpty(serviceName))
      {
        Logger.LogWarning("The original service name from the server controller is empty. Creating own default.");
        Version mysqlversion = new Version(Controller.Owner.Version);
        // For example, Owner.Version "5.5.20" gives "MySQL55". The Version constructor throws on a
        // string it cannot parse.
        serviceName = string.Format("MySQL{0}{1}", mysqlversion.Major, mysqlversion.Minor);
      }

      // If we are doing a minor upgrade (i.e. if its an update), check the main server state
      bool minorUpgrade = Controller.Owner.CurrentState == ProductState.Update;
      // On a minor upgrade the existing service keeps its name, so being in use is expected and no
      // suffix is added.
      if (!minorUpgrade && !string.IsNullOrEmpty(serviceName))
      {
        // Append a suffix if the name is already in use
        string baseServiceName = serviceName;
        int suffix = 0;
        // This tries at most 100 suffixes. For example, if MySQL55 is taken, it tries MySQL55_1,
        // MySQL55_2 and so on. If all of them are taken, MySQL55_100 is kept when the loop ends.
        while (!ServiceNameAvailable(serviceName) && suffix < 100)
        {
          serviceName = string.Format("{0}_{1}", baseServiceName, ++suffix);
        }
      }
      // Suggest default
      Logger.LogInformation("Suggesting default service name: " + serviceName);
      serviceNameEdit.Text = serviceName;
      Controller.ServiceName = serviceName;
    }

    /// <summary>
    /// Checks whether the next button should be enabled.  Checks for any error
    /// signs first.
    /// </summary>
    private void UpdateNextButton()
    {
      // Next is allowed only when neither the service-name sign nor the account sign is visible,
      // so the sign visibility is the whole validation state.
      nextOk = !serviceErrorSign.Visible && !serviceAccountErrorSign.Visible;
      SignalChange();
    }

    /// <summary>
    /// Check if services states are OK, and proceed to next step
    /// </summary>
    /// <returns>true if it is OK to proceed to next step of wizard</returns>
    public override bool Next()
    {
      // The account sign can be hidden by switching radio buttons, so this flag, set only by a
      // completed check, is tested as well.
      if (customUserRadioButton.Checked && !isValidUser)
      {
        return false;
      }

      // Set options
      Controller.StartAtStartup = autoStartMySQLServiceCheckBox.Checked;
      Controller.ServiceName = serviceNameEdit.Text.Trim();
      if (customUserRadioButton.Checked)
      {
        Controller.ServiceAccountUsername = customUserUsernameTextBox.Text.Trim();
        Controller.ServiceAccountPassword = customUserPasswordTextBox.Text.Trim();
      }

      // Logging
      StringBuilder sb = new StringBuilder("Advancing to next step using:\n\t");
      sb.AppendFormat("Service Name: {0}\n\t", Controller.ServiceName);
      sb.AppendFormat("Autostart Service at boot: {0}\n\t", Controller.StartAtStartup.ToString());
      // An empty user name is logged as the built-in account.
      sb.AppendFormat("Service Account User: {0}", Controller.ServiceAccountUsername == string.Empty ? "Network Service" : Controller.ServiceAccountUsername);
      Logger.LogInformation(sb.ToString());

      return base.Next();
    }

    private void ValidateCustomUser()
    {
      validatingLabel.Visible = true;
      // Repaints at once so "Validating ..." is visible before the check starts.
      this.Refresh();

      // Start the background worker
      if (backgroundWorker != null && backgroundWorker.IsBusy)
      {
        // This shouldn't happen anymore, but just in case
        backgroundWorker.Dispose();
      }

      backgroundWorker = new BackgroundWorker();
      backgroundWorker.WorkerSupportsCancellation = true;
      backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
      backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
      // The worker gets the account as typed; it does not read the text boxes itself.
      backgroundWorker.RunWorkerAsync(new string[] { customUserUsernameTextBox.Text.Trim(), customUserPasswordTextBox.Text.Trim() });
    }

    private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // A check overtaken by a newer one has stale credentials, so its result is dropped.
      if (sender != backgroundWorker)
      {
        return;
      }
      validatingLabel.Visible = false;
      // RunWorkerCompleted runs on the UI thread that started the worker, so controls can be
      // updated here. DoWork must return a ServiceAccountMissingRequirement value, or this cast
      // fails.
      switch ((ServiceAccountMissingRequirement)e.Result)
      {
        case ServiceAccountMissingRequirement.None:
          serviceAccountErrorSign.Visible = false;
          isValidUser = true;
          break;
        case ServiceAccountMissingRequirement.InvalidCredentials:
          serviceAccountTip.SetToolTip(serviceAccountErrorSign, Properties.Resources.ServerConfigCustomUserInvalidCredentials);
          serviceAccountErrorSign.Visible = true;
          isValidUser = false;
          break;
        case ServiceAccountMissingRequirement.InsufficientUserRights:
          serviceAccountTip.SetToolTip(serviceAccountErrorSign, Properties.Resources.ServerConfigCustomUserInvalidRights);
          serviceAccountErrorSign.Visible = true;
          isValidUser = false;
          break;
        case ServiceAccountMissingRequirement.InsufficientFilesystemAccess:
          serviceAccountTip.SetToolTip(serviceAccountErrorSign, Properties.Resources.ServerConfigCustomUserInvalidPermissions);
          serviceAccountErrorSign.Visible = true;
          isValidUser = false;
          break;
        default:
          serviceAccountTip.SetToolTip(serviceAccountErrorSign, Properties.Resources.ServerConfigCustomUserUnknowError);
          serviceAccountErrorSign.Visible = true;
          isValidUser = false;
          break;
      }
      UpdateNextButton();
    }

    private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      string[] account = (string[])e.Argument;
      e.Result = Controller.ValidateServiceAccountUser(account[0], account[1]);
    }

    /// <summary>
    /// Occurs when [service name text changed].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void serviceNameEdit_TextChanged(object sender, EventArgs e)
    {
      // Skip text change if the user cannot edit the service name anyway
      // This avoids flashing red sign on change page
      if (Controller.Template != null && Controller.Template.Reconfiguring)
      {
        return;
      }

      string serviceName = serviceNameEdit.Text.Trim();

      // Show the error while naming is wrong
      serviceErrorSign.Visible = (serviceName.Length == 0 || !ServiceNameAvailable(serviceName));
      UpdateNextButton();
    }

    /// <summary>
    /// Called when [service account radio button check changed].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void serviceAccountType_CheckChanged(object sender, EventArgs e)
    {
      // Show/hide the items.
      customUserUsernameLabel.Visible = customUserRadioButton.Checked;
      customUserUsernameTextBox.Visible = customUserRadioButton.Checked;
      customUserPasswordLabel.Visible = customUserRadioButton.Checked;
      customUserPasswordTextBox.Visible = customUserRadioButton.Checked;
      // Choosing Custom User shows the error sign at once, so Next stays disabled until the
      // credentials have been validated. Going back to the system account hides it.
      serviceAccountErrorSign.Visible = customUserRadioButton.Checked;

      // If they switch back to the system radio button the credentials should be cleared.
      if (standardSystemRadioButton.Checked)
      {
        // The controller must not keep a custom user once the system account is chosen, because
        // Next copies credentials only for Custom User.
        Controller.ServiceAccountUsername = string.Empty;
        Controller.ServiceAccountPassword = string.Empty;
      }

      UpdateNextButton();
    }

    /// <summary>
    /// Invoked every time when the timeout occurs (each 2000 ms). If both fields are filled in then
    /// the validate function is invoked automatically. In that case the next button also will be enabled.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void timerTextChanged_Tick(object sender, EventArgs e)
    {
      // Dispose stops the timer so each burst of typing produces at most one tick; KeyUp starts it
      // again, so validation runs 2000 ms after the last key is released. The designer enables the
      // timer, so the first tick also comes 2000 ms after construction and returns here while the
      // fields are empty.
      timerTextChanged.Dispose();
      if (customUserUsernameTextBox.Text.Length == 0 || customUserPasswordTextBox.Text.Length == 0)
      {
        return;
      }
      ValidateCustomUser();
    }

    /// <summary>
    /// Display the error sign and disable next button when text changed.
    /// </summary>
    /// <remarks>
    /// This is the best way to make sure that we always call validate on an account and we also
    /// only call validate after the user has typed the text (timer is reset every time).
    /// </remarks>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void customUserTextBox_KeyDown(object sender, KeyEventArgs e)
    {
      // Showing the sign makes UpdateNextButton disable Next until a background check succeeds and
      // hides it again. Any keystroke cancels a pending tick.
      timerTextChanged.Dispose();
      serviceAccountErrorSign.Visible = true;
      UpdateNextButton();
    }

    /// <summary>
    /// Starts the timeout timer.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void customUserTextBox_KeyUp(object sender, KeyEventArgs e)
    {
      // Start timeout timer
      timerTextChanged.Start();
    }
  }
}
