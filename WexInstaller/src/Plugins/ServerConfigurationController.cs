using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Design;
using System.IO;
using System.Security.AccessControl;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Win32;
using MySql.Data.MySqlClient;
using WexInstaller.Core;
using WexInstaller.Plugins.Properties;

namespace WexInstaller.Plugins
{
  [ProductConfiguration("mysql-server", 1)]
  public class ServerConfigurationController : ServerProductConfigurationController, IDisposable
  {
    private UserControl[]                 pages;
    private string                        dataDirectory;
    private bool                          foundDataDir;
    private bool                          processedTemplate;
    private bool                          processedService;
    private bool                          processedSecuritySettings;

    //Progress
    private int                           _totalSteps;
    private int                           _currentStep;

    /// <summary>
    /// Creates an instace of ServerConfigurationController
    /// </summary>
    public ServerConfigurationController()
      : base()
  {
      this.CurrentState = ConfigState.Unconfigured;
      Logger.LogInformation("Product configuration controller created.");
      this.foundDataDir = false;
      this.processedTemplate = false;
      this.processedService = false;
      this.processedSecuritySettings = false;
      this._currentStep = 0;
      this.Port = 3306;                 //Port the will run on
      this.StartAtStartup = true;       // By default we start when Windows does.
  
      // Load the list of roles defined in our XML file.
      if (this.LoadRoles() == false)
      {
        this.RolesDefined = null;
        Logger.LogError("Cannot load role definitions.  Unable to configure.");
      }
      this.ServiceAccountUsername = string.Empty;
      this.ServiceAccountPassword = string.Empty;
      this.NewServerUsers = new List<ServerUser>();
      //Logs
      this.ErrorLogFileName = string.Format ("{0}.err", Environment.MachineName);
      this.GeneralQueryLogFileName = string.Format("{0}.log", Environment.MachineName);
      this.SlowQueryLogFileName = string.Format("{0}-slow.log", Environment.MachineName);
      this.BinLogFileNameBase = string.Format("{0}-bin", Environment.MachineName);
      this.InnoDBLog0FileName = string.Format("{0}0", INNODB_LOG_FILE_NAME_PREFIX);
      this.InnoDBLog1FileName = string.Format("{0}1", INNODB_LOG_FILE_NAME_PREFIX);
      this.SlowQueryTime = 10;
      this.EnableBinLog = false;
      this.EnableGeneralLog = false;
      this.EnableSlowQueryLog = false;
      this.RemoveDataDirectory = false; // By default we don't remove data directory in uninstall

      //Optional Pages
      OptionalPages = new List<OptionalPage>();
    }

    /// <summary>
    /// Releases the log file monitors.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Stops the configuration monitoring and releases the log file monitors.
    /// </summary>
    /// <param name="disposing">true if called from Dispose</param>
    protected virtual void Dispose(bool disposing)
    {
      // Monitoring is finished even when called from a finalizer path; only disposing the monitors
      // depends on the disposing flag.
      this.FinishConfigurationMonitoring();
      if (disposing)
      {
        if (this._innoDBLogFile0Monitor != null)
        {
          this._innoDBLogFile0Monitor.Dispose();
          this._innoDBLogFile0Monitor = null;
        }
        if (this._innoDBLogFile1Monitor != null)
        {
          this._innoDBLogFile1Monitor.Dispose();
          this._innoDBLogFile1Monitor = null;
        }
      }
    }

    /// <summary>
    /// The ref to the machine config. ((IniTemplate
    /// </summary>
    public IniTemplate Template
    {
      get;
      set;
    }

    /// <summary>
    /// Service Control Manager for accessing the System services.
    /// </summary>
    public MySQLServiceControlManager ScManager
    {
      get;
      set;
    }

    /// <summary>
    /// List of Roles defined in RoleDefinition.xml
    /// </summary>
    public RoleDefinitions RolesDefined
    {
      get;
      private set;
    }

    /// <summary>
    /// Version of the Server we are running (5.6, 5.7, etc.)
    /// </summary>
    public Version ServerVersion
    {
      get;
      private set;
    }

    /// <summary>
    /// Default or custom. Used to control customization in the wizard.
    /// </summary>
    public ServerInstallationType ServerInstallType
    {
      get;
      set;
    }

    /// <summary>
    /// If Reconfigure is called, -allold is set to true
    /// </summary>
    public bool Reconfigure
    {
      get;
      set;
    }

    /// <summary>
    /// True if we are starting the service on boot
    /// </summary>
    public bool StartAtStartup
    {
      get;
      set;
    }


    /// <summary>
    /// Existing Root Password if this is an upgrade
    /// </summary>
    public string ExistingRootPassword
    {
      get;
      set;
    }

    /// <summary>
    /// Existing Config file to read from
    /// </summary>
    public string ExistingConfigFile
    {
      get;
      set;
    }

    /// <summary>
    /// Used to track which optional pages the user has chosen to display
    /// </summary>
    public List<OptionalPage> OptionalPages
    {
      get;
      set;
    }

    /// <summary>
    /// Total visible tabs. Initial value is NumPages, and the logic adds 1 if optional pages are shown
    /// </summary>
    public int TotalVisiblePages
    {
      get;
      set;
    }

    /// <summary>
    /// True if we are configuring the firewall for the service
    /// </summary>
    public bool OpenFirewall
    {
      get;
      set;
    }

    /// <summary>
    /// The service account user, if filled in by the user.
    /// </summary>
    public string ServiceAccountUsername
    {
      get;
      set;
    }

    /// <summary>
    /// The password for the service account, if filled in by teh user
    /// </summary>
    public string ServiceAccountPassword
    {
      get;
      set;
    }

    /// <summary>
    /// List of all new users. This is done as a list because people want
    /// to enter lots of new users at one time.
    /// </summary>
    public List<ServerUser> NewServerUsers
    {
      get;
      set;
    }

    /// <summary>
    /// If true the server will log general query events to a file.
    /// </summary>
    public bool EnableGeneralLog
    {
      get;
      set;
    }

    /// <summary>
    /// If truel the server will log trigger slow events to a file
    /// </summary>
    public bool EnableSlowQueryLog
    {
      get;
      set;
    }

    /// <summary>
    /// If true then the server will create a bin log
    /// </summary>
    public bool EnableBinLog
    {
      get;
      set;
    }

    /// <summary>
    /// Default Error Log file name. Must be called .err
    /// </summary>
    public string ErrorLogFileName
    {
      get;
      set;
    }

    /// <summary>
    /// Default Query log file name. Must be called .log
    /// </summary>
    public string GeneralQueryLogFileName
    {
      get;
      set;
    }

    /// <summary>
    /// Default slow query log file name. Log must be called slow.log
    /// </summary>
    public string SlowQueryLogFileName
    {
      get;
      set;
    }

    /// <summary>
    /// Default bin log file name. Can be anything really.
    /// </summary>
    public string BinLogFileNameBase
    {
      get;
      set;
    }

    /// <summary>
    /// slow query time in seconds
    /// </summary>
    public int SlowQueryTime
    {
      get;
      set;
    }


    #region ProductConfigurationController Property Overrides


    /// <summary>
    /// Gets the number of pages the product controller wants in the wizard.
    /// </summary>
    public override int NumPages
    {
      get
      {
        if (this.Reconfigure == false)
        {
          return 3;
        }
        return 1;
      }
    }

    /// <summary>
    /// This property returns each of the pages the product controller wishes adds to the wizard. For the ServerConfigController
    /// the page is a WizardPanel
    /// </summary>
    public override UserControl[] Pages
    {
      get
      {
        this.GetPages();
        return this.pages;
      }
    }

    #endregion

    #region ProductConfigurationController Background Threads

    /// <summary>
    /// Performs the product configuration in the background
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected override void BackgroundConfigure(object sender, System.ComponentModel.DoWorkEventArgs e)
    {
      // A null Template means Initialize has not yet found both a base directory and a data
      // directory, so initialization is retried in its after-installation mode.
      if (this.Template == null)
      {
        Initialize(true);
      }
      Logger.LogInformation("Beginning product configuration.");
      this._currentStep = 0;
      if (Reconfigure)
      {
        this.DoReconfiguration();
      }
      else
      {
        this.DoNewConfiguration();
      }
    }

    /// <summary>
    /// Does the product configuration for new configuration
    /// </summary>
    private void DoNewConfiguration()
    {
      // Sixteen is the step budget for CurrentPercent on a fresh configuration. Each ReportStatus
      // call that passes CurrentPercent(0) uses one step, so adding or removing status reports
      // changes the percentages shown.
      this._totalSteps = 16;
      if (!this.ConfigurationCancelled)
      {
        // Each stage runs only if the one before it succeeded. The service cannot start without a
        // written settings file, and the root password and users need a running server.
        if (this.ProcessTemplate() == true)
        {
          if (this.ConfigurationCancelled)
          {
            return;
          }
          if (this.ProcessService() == true)
          {
            if (this.Template.EnableNetworking == true && this.OpenFirewall == true) 
            {
              this.CreateFirewallRule();
            }
            // Failures in security settings, the shortcut or new users do not stop the later
            // steps. Each of them reports its own error.
            this.ProcessSecuritySettings();
            ProcessStartMenuLink(true);
            this.ProccessNewUsers();
          }
        }
      }
    }

    /// <summary>
    /// Does the product configurataion for reconfiguration
    /// </summary>
    private void DoReconfiguration()
    {
      // Reconfiguration reports only the upgrade tool's start and end, so two steps make up the
      // full bar.
      _totalSteps = 2;
      if (this.CurrentState == ConfigState.Cancelled)
      {
        return;
      }
      // Server must be running to run mysql_upgrade, so start if we are not already.
      if (this.ScManager.GetServiceStatus(ServiceName) != System.ServiceProcess.ServiceControllerStatus.Running)
      {
        this.ScManager.Start(ServiceName);
      }
      // Only run mysql_upgrade if root password is provided
      if (!string.IsNullOrEmpty(this.RootPassword))
      {
        ProcessMySQLUpgradeTool();
      }
    }


    #endregion

    #region ProductConfigurationController Method Overrides

    /// <summary>
    /// Cancels the configuration and any pending service operation.
    /// </summary>
    public override void Cancel()
    {
      base.Cancel();
      this.ScManager.Cancel();
    }

    /// <summary>
    /// Performs initialization work, such as preparing a temmplate if necessary.
    /// </summary>
    public override void Initialize(bool afterInstallation)
    {
      Logger.LogInformation("Product configuration controller initialization started.");
      string baseDir = string.Empty;

      // find the install location
      if (this.ScManager == null)
      {
        this.ScManager = new MySQLServiceControlManager();
      }
      if (this.Owner != null)
      {
        if (this.Owner.Installed)
        {
          Logger.LogInformation(String.Format("Product configuration controller found {0} installed.", Owner.Name));
          baseDir = this.Owner.GetInstalledProductRegistryKey("Location");
          this.dataDirectory = this.Owner.GetInstalledProductRegistryKey("DataLocation");
          if (!afterInstallation)
          {
            string existingDataDir = this.Owner.GetInstalledProductRegistryKey("FoundExistingDataDir");
            this.foundDataDir = (existingDataDir == "1");
          }
          string version = this.Owner.GetInstalledProductRegistryKey("Version");
          if (!string.IsNullOrEmpty(version))
          {
            this.ServerVersion = new Version(version);
          }
          if (!string.IsNullOrEmpty(baseDir))
          {
            this.ServiceName = ScManager.FindServiceName(baseDir);
          }
          if (String.IsNullOrEmpty(ServiceName) && ServerVersion != null)
          {
            this.ServiceName = string.Format("MySQL{0}{1}", ServerVersion.Major, ServerVersion.Minor);
          }
        }
        else 
        {
          this.ServerVersion = new System.Version(this.Owner.Version);
          if (string.IsNullOrEmpty(this.dataDirectory))
          {
            this.SetDefaultDataDir();
          }
          this.ServiceName = "MySQL" + this.ServerVersion.Major.ToString() + this.ServerVersion.Minor.ToString();
        }
        // Without a registry flag, an existing data directory on disk counts as found, but only
        // before installation. After installation the directory may have been created by the
        // install itself.
        if (!afterInstallation && !this.foundDataDir)
        {
          this.foundDataDir = Directory.Exists(this.dataDirectory);
        }
        
        // Reconfigure is true only for an upgrade over an installed product, and NumPages and
        // GetPages depend on it.
        this.Reconfigure = this.Owner.IsUpgrade && this.Owner.Installed;
        if (this.Reconfigure)
        {
          // Find where the ini file should be.  Copy it into the data directory.
          Regex iniName = new Regex(" --defaults-file=\"(?<iniLocation>.+)?\" ");
          Match m = iniName.Match(this.ScManager.BinaryPath(this.ServiceName));
          if (m.Success)
          {
            this.ExistingConfigFile = Path.GetFullPath(m.Groups["iniLocation"].Value);
            string destIni = Path.Combine(this.dataDirectory, Path.GetFileName(this.ExistingConfigFile));
            try
            {
              // Any copy failure is ignored, including a destination that already exists, because
              // File.Copy does not overwrite.
              File.Copy(this.ExistingConfigFile, destIni);
            }
            catch
            {
              // do nothing
            }
          }
        }
      }

      if (!string.IsNullOrEmpty(baseDir) && !string.IsNullOrEmpty(this.dataDirectory))
      {
        Logger.LogInformation("Product configuration controller creating new template instance.");
        // Check for a template version file to be used by this version of the server
        string templatesFilename = String.Format(InstallerConfiguration.TemplateBaseName, String.Format("-{0}.{1}", ServerVersion.Major, ServerVersion.Minor));
        if (!File.Exists(templatesFilename))
        {
          templatesFilename = String.Format(InstallerConfiguration.TemplateBaseName, String.Empty);
        }
        this.Template = new IniTemplate(baseDir, this.dataDirectory, templatesFilename, this.dataDirectory);
        this.Template.FoundExistingDataDir = this.foundDataDir;
        this.EnableTCPIP = this.Template.EnableNetworking;
        // If the template port does not parse as a number, the port keeps its earlier value, which
        // is 3306 from the constructor.
        int port = 0;
        if (int.TryParse(this.Template.Port, out port))
        {
          this.Port = port;
        }
      }
      else
      {
        Logger.LogInformation("Product not currently installed.");
        this.Template = null;
      }
    }

    /// <summary>
    /// Sets the default data dir based on program files, etc.
    /// ONLY USED when dataDir is null so that we can "guess" a default data dir
    /// when it has not been selected by the user yet.
    /// </summary>
    private void SetDefaultDataDir()
    {
        // The default is ProgramData\MySQL\MySQL Server <major>.<minor>\ under the common
        // application data folder.
        this.dataDirectory = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.CommonApplicationData), String.Format ("MySQL\\MySQL Server {0}.{1}\\", ServerVersion.Major, ServerVersion.Minor));
    }

    /// <summary>
    /// Performs any preinstallation work before we make changes to the file system
    /// such as stopping a service.
    /// </summary>
    public override void PreAction()
    {
      //if we are removing the product, we need to delete the firwall rule
      if (Owner.CurrentState == ProductState.Removing)
      {
        this.RemoveFirewallRule();
      }

      // stop this service in case we are installed already
      if (this.ServiceName != null && ScManager.GetServiceStatus(ServiceName) == ServiceControllerStatus.Running)
      {
        this.ScManager.Stop(ServiceName);
      }
      // a removed product's service goes too, whether it was running or not
      if (this.ServiceName != null && this.Owner.CurrentState == ProductState.Removing && ScManager.ServiceExists(ServiceName))
      {
        this.ScManager.Delete(ServiceName);
      }

    }

    /// <summary>
    /// Performs any cleanup work after the product binaries have been uninstalled,
    /// such as starting a service that was stopped or removing files from the file system
    /// </summary>
    public override void PostAction()
    {
      Initialize(true);
      if (this.Owner.IsUpgrade && this.Owner.IsServerProduct)
      {
        ProcessStartMenuLink(false);
        // On upgrade the service is restarted unless the user asked to abort.
        if (ScManager.GetServiceStatus(ServiceName) == ServiceControllerStatus.Stopped && CurrentState != ConfigState.RequestingAbortFromUser)
        {
          ScManager.Start(ServiceName);
        }
      }

      // Check if docs and data have been chosen to be installed. If so then raise the flag 
      // that the data directory is available.
      if (!this.foundDataDir)
      {
        // We want to see if the server datadir exists.  In other products, we found data
        // in a data dir but are not showing a configuration.  In this case, we want to
        // wait until the datafiles are done and then we will request a reboot.
        ProductFeature data = this.Owner.GetAllProductFeatures().Find(feature =>
            feature.ProposedInstalled == false && !string.IsNullOrEmpty(feature.Title) &&
            (feature.Title.Contains("Datafiles") ||
             feature.Title.Contains("data files")));
        if (data != null )
        {
          this.CurrentState = ConfigState.Cancelled;
        }
      }
    }

    #endregion

    #region Command Line Options
    /// <summary>
    /// Overrides the ProductConfigurationController.ConfigurationOption
    /// </summary>
    public override string ConfigurationOption
    {
      get
      {
        StringBuilder options = new StringBuilder();
        options.AppendLine("servertype     - Config type [developer|server|dedicated] Default developer.");
        options.AppendLine("enabletcpip    - Use TCP/IP. Possible values [true | false] Default true.");
        options.Append("port           - Port MySQL Server will use for communication. Default ");
        options.AppendLine(this.Port.ToString());
        options.AppendLine("openfirewall   - Create a rule in the Windows firewall for the specified port.");
        options.AppendLine("passwd         - The default root password. Required.");
        options.AppendLine("existingpasswd - Existing instances require the current password.");
        options.Append("servicename    - The Service Name. Default ");
        options.AppendLine(this.ServiceName);
        options.AppendLine("sauser         - A valid username.");
        options.AppendLine("sapass         - The password for sauser.");
        options.AppendLine("autostart      - Autmatically start the service at system startup? Default true.");
        options.AppendLine("generallog     - Enable General Log [true|false]. Default false");
        options.Append("generallogname - General Log path/filename. Default ");
        options.AppendLine(this.GeneralQueryLogFileName);
        options.AppendLine("slowlog        - Enable Slow Query Log [true|false] Default false");
        options.Append("slowlogname    - Slow Query Log path/filename. Default ");
        options.AppendLine(this.SlowQueryLogFileName);
        options.Append("slowtime       - Time threshold for slow query log in seconds. Default ");
        options.AppendLine(this.SlowQueryTime.ToString());
        options.AppendLine("binlog         - Enable Bin Log [true|false] Default false");
        options.Append("binlogname     - Bin Log path/filename base. Default ");
        options.AppendLine(this.BinLogFileNameBase);
        options.Append("errorlogname   - Error Log path/filename. Default. ");
        options.AppendLine(this.ErrorLogFileName);
        options.AppendLine("removedatadir  - [true|false]. Default false. Only valid for remove action.");
        options.AppendLine("timeout  - Configuration timeout in seconds. The default is 180.");

        return options.ToString();
      }
    }

    /// <summary>
    /// Overrides the ProductConfigurationController.SetConfigurationValue() method
    /// </summary>
    /// <param name="pair">value gived in the command line</param>
    /// <returns></returns>
    public override bool SetConfigurationValue(string[] pair)
    {
      bool result = base.SetConfigurationValue(pair);

      bool  booleanValue = true;

      if (result == false && pair.Length > 0)
      {
        // A key with no value is treated as an empty string, and most of the cases below then fail
        // to parse it and leave result false.
        string valueToSet = pair.Length < 2 ? "" : pair[1];
        switch (pair[0].ToLowerInvariant())
        {
          case "servicename":
            // The name only has to contain at least one word character somewhere; the pattern does
            // not anchor the whole value.
            if (Regex.IsMatch(valueToSet, @"[\w]"))
            {
              this.ServiceName = valueToSet;
              result = true;
            }
            break;
          case "servertype":
            ServerInstallationType serverType;
            if (Enum.TryParse(valueToSet, true, out serverType))
            {
              this.ServerInstallType=serverType;
              result = true;
            }
            break;
          case "sauser":
            this.ServiceAccountUsername = valueToSet;
            result = true;
            break;
          case "sapass":
            this.ServiceAccountPassword = valueToSet;
            result = true;
            break;
          case "existingrootpasswd":
          case "existingpasswd":
            // The value is accepted only if it is longer than 3 characters and entirely ASCII.
            if (!Regex.IsMatch(valueToSet, @"[^\u0000-\u007F]+") && valueToSet.Length > 3)
            {
              this.ExistingRootPassword = valueToSet;
              result = true;
            }
            break;
          case "autostartservice":
            if (Boolean.TryParse(valueToSet, out booleanValue))
            {
              this.StartAtStartup = booleanValue;
              result = true;
            }
            break;
          case "openfirewall":
            if (Boolean.TryParse(valueToSet, out booleanValue))
            {
              this.OpenFirewall = booleanValue;
              result = true;
            }
            break;
          case "generallog":
            if (Boolean.TryParse(valueToSet, out booleanValue))
            {
              this.EnableGeneralLog = booleanValue;
              result = true;
            }
            break;
          case "generallogname":
            this.GeneralQueryLogFileName = valueToSet;
            result = true;
            break;
          case "slowlog":
            if (Boolean.TryParse(valueToSet, out booleanValue))
            {
              this.EnableSlowQueryLog = booleanValue;
              result = true;
            }
            break;
          case "slowlogname":
            this.SlowQueryLogFileName = valueToSet;
            result = true;
            break;
          case "slowtime":
            int intValue = 0;
            if (Int32.TryParse(valueToSet, out intValue))
            {
              SlowQueryTime = intValue;
              result = true;
            }
            break;
          case "binlog":
            if (Boolean.TryParse(valueToSet, out booleanValue))
            {
              this.EnableBinLog = booleanValue;
              result = true;
            }
            break;
          case "binlogname":
            this.BinLogFileNameBase = valueToSet;
            result = true;
            break;
          case "errorlogname":
            this.ErrorLogFileName = valueToSet;
            result = true;
            break;
          case "timeout":
            int timeOut = 0;
            // An unparsable value leaves timeOut at 0 and so becomes the default. The value is
            // clamped to at most 600 seconds, 0 or less becomes 180, and the result is stored in
            // milliseconds; for example, 900 gives 600000.
            Int32.TryParse(valueToSet, out timeOut);
            if (timeOut > 600)
            {
              timeOut = 600;
            }
            else if (timeOut <= 0)
            {
              timeOut = 180;
            }
            ConfigurationTimeOutInterval = timeOut * 1000;
            result = true;
            break;
        }
      }
      return result;
    }

    /// <summary>
    /// Overrides the ProductConfigurationController.AddUser method
    /// </summary>
    /// <param name="userArray">values needed to add a new user</param>
    /// <returns>true if the user could be added</returns>
    public override bool AddUser(string[] userArray)
    {
      bool result = false;
      // Expected fields in order: role, authentication type, user name, host, and password or
      // Windows token list.
      if (userArray != null && userArray.Length == 5)
      {
        //validate role
        Role  roleDefined = this.RolesDefined == null ? null : this.RolesDefined.Roles.Find(role => role.ID.ToLower() == userArray[0].ToLower());

        //validate authentication type
        ServerAuthType authenticationType;
        if (roleDefined != null && Enum.TryParse(userArray[1], true, out authenticationType))
        {
          ServerUser newUser= new ServerUser();
          newUser.UserRole = roleDefined;
          newUser.AuthType = authenticationType;
          newUser.Username = userArray[2];
          newUser.Host = userArray[3];
          if (authenticationType == ServerAuthType.MySQL)
          {
            newUser.Password = userArray[4];
          }
          else if (authenticationType == ServerAuthType.Windows)
          {
            newUser.WindowsSecurityTokenList = userArray[4];
          }
          NewServerUsers.Add(newUser);
          result = true;
        }
      }
      return result;
    }
    #endregion

    #region Monitoring Features

    private const long    LOG_FILE_LAST_LINES_TO_DISPLAY = 10;
    
    private const double  INNODB_LOG_FILE_MONITORING_CHECK_LAST_SECONDS = 30.0; //in seconds
    public const string   INNODB_LOG_FILE_NAME_PREFIX = "ib_logfile";
    public string         InnoDBLog0FileName { get; set; }
    public string         InnoDBLog1FileName { get; set; }

    LogFileMonitor _innoDBLogFile0Monitor;
    LogFileMonitor _innoDBLogFile1Monitor;

    /// <summary>
    /// Setup and start the InnodDB log file monitoring
    /// </summary>
    /// <param name="innoDBLog">a log file changes monitor</param>
    /// <param name="logFilePath">the path to the log file</param>
    private void SetupAndStartInnoDBLogFileMonitoring(ref LogFileMonitor innoDBLog, String logFilePath)
    {
      if (innoDBLog == null)
      {
        innoDBLog = new LogFileMonitor(logFilePath);
      }
      if (innoDBLog.ChangesMonitorRunning)
      {
        innoDBLog.StopMonitoring();
      }
      innoDBLog.StartMonitoring();
    }

    /// <summary>
    /// Stop LogFile monitoring and check if there were changes in the Log file while the service was starting, which indicated on-going start-up activity.
    /// </summary>
    /// <param name="innoDBLog">The CHG file changes monitor</param>
    /// <param name="lastMilliseconds">All change timestamps that occurred within the last milliseconds will be considered when counting on going changes.</param>
    /// <returns>True if new changes were found after service start-up was initiated, in the last 30,000 milliseconds (30 seconds)</returns>
    private bool StopInnoDBLogFileMonitoringAndCheckForChanges(ref LogFileMonitor innoDBLog, double lastMilliseconds, bool outputFileWritesToInstallerLog = false)
    {
      if (innoDBLog == null)
      {
        return false;
      }
      if (innoDBLog.ChangesMonitorRunning)
      {
        innoDBLog.StopMonitoring();
      }
      if (outputFileWritesToInstallerLog)
      {
        StringBuilder outMsg = new StringBuilder("{");
        if (innoDBLog.ChangeTimestampsList != null)
        {
          String separator = String.Empty;
          foreach (DateTime lastWriteTime in innoDBLog.ChangeTimestampsList)
          {
            outMsg.AppendFormat("{0}{1}", separator, lastWriteTime.ToString("yyyy-MM-dd HH:mm:ss:ffff"));
            separator = ",";
          }
        }
        outMsg.Append("}");
        Logger.LogInformation(String.Format("InnoDB Log: {0} - Total Changes: {1} - Change Timestamps: {2}", innoDBLog.Name, innoDBLog.TotalChanges, outMsg.ToString()));
      }
      // When a timeout is set, only writes within the last lastMilliseconds before now count as
      // ongoing start-up activity. Otherwise any recorded change counts.
      if (this.ConfigurationTimeOutInterval > 0)
      {//Count only those writes that happened as part of service start-up
        return innoDBLog.HasChangesInTimeInterval(lastMilliseconds, DateTime.Now);
      }
      // This path assumes ChangeTimestampsList is not null, while the logging branch above checks
      // for null.
      return innoDBLog.ChangeTimestampsList.Count > 0;
    }

    /// <summary>
    /// Get the LogFile last 'n' lines with some formatting
    /// </summary>
    /// <param name="logFile">A LogFile</param>
    /// <param name="linesToDisplay">Number of lines to get from the end of the log file</param>
    /// <param name="lineSeparatorsToAdd">Additional blank lines to add at the beginning</param>
    /// <returns>
    /// Formatted string that contains: Additional-Blank-Lines (optional) + Informational Message [Contents of the LogFile Description]
    /// + [:] + OS-New-Line + Last N Lines from the log file. If no Log File was found, an empty string is returned.
    /// </returns>
    private string GetDelayUnknownReasonTextForLog(LogFile logFile, long linesToDisplay, int lineSeparatorsToAdd = 0)
    {
      if (logFile == null || !logFile.Exists)
      {
        return String.Empty;
      }
      StringBuilder reasonBuilder = new StringBuilder();
      String logText = logFile.GetLastNLines(linesToDisplay);
      if (!String.IsNullOrEmpty(logText))
      {
        for (int i = 1; i <= lineSeparatorsToAdd; i++)
        {
          reasonBuilder.Append(Environment.NewLine);
        }
        reasonBuilder.Append(String.Format(Resources.GenericProductConfigDelayLogActionsText, logFile.Description));
        reasonBuilder.Append(Environment.NewLine);
        reasonBuilder.Append(logText);
      }
      return reasonBuilder.ToString();
    }

    /// <summary>
    /// Do some StarConfigurationMonitoring and file watching
    /// </summary>
    protected override void StartConfigurationMonitoring()
    {
      base.StartConfigurationMonitoring();
      SetupAndStartInnoDBLogFileMonitoring(ref _innoDBLogFile0Monitor, String.Format("{0}\\data\\{1}", this.DataDir, this.InnoDBLog0FileName));
      SetupAndStartInnoDBLogFileMonitoring(ref _innoDBLogFile1Monitor, String.Format("{0}\\data\\{1}", this.DataDir, this.InnoDBLog1FileName));
    }


    /// <summary>
    /// This method should be overriden if a specialized handling is needed and needs to be customized for a specific product
    /// </summary>
    /// <returns>TimeOutEventArgs if we are unable to determine the reason</returns>
    protected override TimeOutEventArgs FinishConfigurationMonitoring()
    {
      TimeOutEventArgs timeOutEventArgs = base.FinishConfigurationMonitoring();
      if (timeOutEventArgs.TimeOutReason == ConfigurationTimeOutReason.ConfigurationCancelled)
      {
        return timeOutEventArgs;
      }

      // 30 seconds becomes 30000 milliseconds.
      double lastMilliseconds = INNODB_LOG_FILE_MONITORING_CHECK_LAST_SECONDS * 1000;

      bool isChanged = StopInnoDBLogFileMonitoringAndCheckForChanges(ref _innoDBLogFile0Monitor, lastMilliseconds, false);
      // The second monitor is stopped and checked whatever the first shows.
      isChanged = StopInnoDBLogFileMonitoringAndCheckForChanges(ref _innoDBLogFile1Monitor, lastMilliseconds, false) || isChanged;

      // Recent InnoDB log writes are taken to mean the server is still starting up on slow
      // storage. Any other timeout is reported as unknown, with log tails attached.
      timeOutEventArgs.TimeOutReason = isChanged ? ConfigurationTimeOutReason.InnoDBLogFileFileSystemDelay : ConfigurationTimeOutReason.UnknownIssue;
      timeOutEventArgs.ReasonTitle = String.Format(Resources.MySQLServiceStartDelayedText, this.Owner.Title, this.Owner.Version);
      switch (timeOutEventArgs.TimeOutReason)
      {
        case ConfigurationTimeOutReason.InnoDBLogFileFileSystemDelay:
          //Notify user of what we know
          timeOutEventArgs.ReasonDescription =  Resources.MySQLServiceStartDelayInnoDBLogText;
          break;
        case ConfigurationTimeOutReason.UnknownIssue:
          timeOutEventArgs.ReasonDescription = Resources.MySQLServiceStartDelayUnknownText;
          //Just check if we can access these log files and find some messages in them. If not skip it.
          LogFile errorLog = new LogFile(
            String.Format("{0}\\data\\{1}", this.DataDir, this.ErrorLogFileName), Encoding.ASCII, Environment.NewLine);
          errorLog.Description = Resources.MySQLErrorLogText;
          String logText = GetDelayUnknownReasonTextForLog(errorLog, LOG_FILE_LAST_LINES_TO_DISPLAY, 0);
          if (!String.IsNullOrEmpty(logText))
          {
            timeOutEventArgs.ExtendedInformation += logText;
          }
          LogFile generalQuerylLog = new LogFile(
            String.Format("{0}\\data\\{1}", this.DataDir, this.GeneralQueryLogFileName), Encoding.ASCII, "\n");
          generalQuerylLog.Description = Resources.MySQLGeneralLogText;
          logText = GetDelayUnknownReasonTextForLog(generalQuerylLog, LOG_FILE_LAST_LINES_TO_DISPLAY, 2);
          if (!String.IsNullOrEmpty(logText))
          {
            timeOutEventArgs.ExtendedInformation += logText;
          }
          break;
      }
      return timeOutEventArgs;
    }

    /// <summary>
    /// Monitors the product service process and returns a boolean indicating if the service is running or not
    /// </summary>
    /// <returns>true if the product service is running, otherwise, false</returns>
    public override bool IsRunning
    {
      get
      {
        string baseDir = this.Owner.GetInstalledProductRegistryKey("Location");
        // baseDir is expected to end with a separator, because "bin" is appended directly.
        string binaryPath = string.Format(@"{0}bin\mysqld.exe", baseDir);
        return IsProcessRunning(binaryPath);
      }
    }
    
    
    /// <summary>
    /// Checks the binary path's process is running.
    /// </summary>
    /// <param name="binaryPath">binary path, location on disk</param>
    /// <returns>true if process is running, otherwise, false</returns>
    private bool  IsProcessRunning(string binaryPath)
    {
      string binaryPathToCheck = binaryPath.ToLowerInvariant();
      foreach (System.Diagnostics.Process aProcess in System.Diagnostics.Process.GetProcesses())
      {
        // MainModule throws for processes this user cannot inspect, and a process that exits during
        // the scan throws too; those are skipped. The comparison is case-insensitive on the whole
        // path only.
        try
        {
          if (aProcess.ProcessName.Contains("mysqld") && aProcess.MainModule.FileName.ToLowerInvariant() == binaryPathToCheck)
          {
            return true;
          }
        }
        catch (System.ComponentModel.Win32Exception)
        {
        }
        catch (InvalidOperationException)
        {
        }
      }
      return false;
    }

    // Expose this to the page for reconfiguration
    /// <summary>
    /// This gets or sets the data directory
    /// </summary>
    public override string DataDir
    {
      get
      {
        return this.dataDirectory;
      }
      set
      {
        this.dataDirectory = value;
        if (this.Template != null)
        {
          this.Template.DataDir = this.dataDirectory;
        }
      }
    }

    /// <summary>
    /// Called by the configuration pages when our state changes from somewhere other than the configuration environment.
    /// </summary>
    public void UserRequestedAbort()
    {
      this.CurrentState = ConfigState.Cancelled;
    }

    #endregion

    #region Private Methods

    private bool LoadRoles()
    {
      bool result = false;
      if (File.Exists(InstallerConfiguration.RoleDefinitions))
      {
        XmlSerializer   serializer = new XmlSerializer(typeof(RoleDefinitions));
        TextReader      tr = new StreamReader(InstallerConfiguration.RoleDefinitions);
        try
        {
          this.RolesDefined = (RoleDefinitions)serializer.Deserialize(tr);
          result = true;
        }
        catch (Exception ex)
        {
          Logger.LogError(String.Format("Error during XML parsing of file {0}. The error was:\n\t{1}",
                    InstallerConfiguration.RoleDefinitions, ex.ToString()));
        }
        finally
        {
          tr.Close();
        }
      }
      return result;
    }

    private int CurrentPercent(int step)
    {
      // A step of 0 means "advance to the next step"; any other value reports that step without
      // advancing, which the upgrade tool's output handlers use to repeat the current percentage.
      if (step == 0)
      {
        this._currentStep++;
        step = this._currentStep;
      }
      // The division is integer before rounding, so Math.Round has nothing to round: with 16 total
      // steps, step 3 gives 300 / 16 = 18, not 18.75. The result is capped at 100 because some
      // paths report more steps than _totalSteps.
      Double percent = Math.Round((double)((step * 100) / this._totalSteps));
      return Math.Min((int)percent, 100);
    }


    #region Step 1

    private bool ProcessTemplate()
    {
      // First we process the template
      base.ReportStatus(ConfigurationEventType.Milestone, Resources.ServerConfigEventValidTemplateInfo, this.CurrentPercent(0));
      if (this.Template.IsValid)
      {
        base.ReportStatus(ConfigurationEventType.Progress, Resources.ServerConfigEventValidTemplateSuccess, this.CurrentPercent(0));
        // Now that we know we have an incarnation of the IniTemplate. Continue.
        switch (this.ServerInstallType)
        {
          case ServerInstallationType.Dedicated:
            this.Template.ServerType = IniServerType.Dedicated;
            break;
          case ServerInstallationType.Developer:
            this.Template.ServerType = IniServerType.Developer;
            break;
          case ServerInstallationType.Server:
            this.Template.ServerType = IniServerType.Server;
            break;
        }
        // Set some sane default values
        this.Template.MyisamUsage = 0.05;
        this.Template.SkipInnodb = false;
        this.Template.DefaultStorageEngine = "INNODB";
        this.Template.DefaultCharacterSet = "utf8";
        this.Template.NumberConnections = 20;
        this.Template.UseQueryCache = 0;
        this.Template.InnoDBBPSUsage = 0.50;


        // Networking
        this.Template.EnableNetworking = this.EnableTCPIP;
        if (this.EnableTCPIP == true)
        {
          // When TCP/IP is off, the template keeps its earlier port, and later connections still
          // use Template.Port.
          this.Template.Port = this.Port.ToString();
        }
        // Windows authentication is enabled in the template only when at least one pending user
        // uses Windows authentication.
        this.Template.EnableWindowsAuth = (this.NewServerUsers.Find(su => su.AuthType == ServerAuthType.Windows) != null);

        // Logs
        this.Template.LogError = String.Format("\"{0}\"", this.ErrorLogFileName.Replace('\\', '/'));
        this.Template.BaseDir = this.Template.BaseDir.Replace('\\', '/');
        this.Template.DataDir = this.Template.DataDir.Replace('\\', '/');
        this.Template.GeneralLogFile = String.Format("\"{0}\"", this.GeneralQueryLogFileName.Replace('\\', '/'));
        this.Template.SlowQueryLogFile = String.Format("\"{0}\"", this.SlowQueryLogFileName.Replace('\\', '/'));
        this.Template.LongQueryTime = SlowQueryTime.ToString();
        this.Template.LogOutput = EnableGeneralLog || EnableSlowQueryLog ? "FILE" : "NONE";
        this.Template.GeneralLog = EnableGeneralLog ? "1" : "0";
        this.Template.SlowQueryLog = EnableSlowQueryLog ? "1" : "0";
        // An empty LogBin leaves binary logging off.
        this.Template.LogBin = EnableBinLog? String.Format("\"{0}\"", this.BinLogFileNameBase.Replace('\\', '/')) : ""; 

        // Now process the template
        base.ReportStatus(ConfigurationEventType.Milestone, Resources.ServerConfigEventProcessTemplateInfo, this.CurrentPercent(0));
        this.Template.ProcessTemplate();
        base.ReportStatus(ConfigurationEventType.Progress, Resources.ServerConfigEventProcessTemplateSuccess, this.CurrentPercent(0));
        this.processedTemplate = true;
      }
      else
      {
        base.ReportError(Resources.ServerConfigEventProcessTemplateError);
        this.processedTemplate = false;
      }
      return this.processedTemplate;
    }
    #endregion

    #region Step 2
    private bool ProcessService()
    {
      this.processedService = false;
      try
      {
        bool serviceExists = this.ScManager.ServiceExists(this.ServiceName);
        // determine service account to run
        if (this.ServiceAccountUsername == string.Empty && this.ServiceAccountPassword == string.Empty)
        {
          // We grant local service the rights to the file system
          this.ServiceAccountUsername = "NT AUTHORITY\\NetworkService";
          Logger.LogInformation("Attempting to grant Network Service require filesystem permissions.");
          try
          {
            DirectoryServicesWrapper.GrantUserPermissionToDirectory(this.Template.DataDir, this.ServiceAccountUsername, FileSystemRights.FullControl, AccessControlType.Allow);
            Logger.LogInformation("Granted permissions.");
          }
          catch (Exception ex)
          {
            Logger.LogInformation("Failed to grant file permissions to Network Service");
            Logger.LogException(ex);
          }

        }

        base.ReportStatus(ConfigurationEventType.Milestone, Resources.ServerConfigEventConfigureServiceInfo, this.CurrentPercent(0));
        if (serviceExists)
        {
          // The service command line passes the service name as the last argument after
          // --defaults-file. Initialize's regex depends on the spaces around that argument.
          this.ScManager.Update(this.ServiceName,
                                string.Format("\"{0}bin\\mysqld\" --defaults-file=\"{1}\" {2}", this.Template.BaseDir,  this.Template.ConfigurationFile, this.ServiceName),
                                this.ServiceAccountUsername,
                                this.ServiceAccountPassword, 
                                this.StartAtStartup);
        }
        else
        {
          this.ScManager.Add(this.ServiceName,
                             this.ServiceName,
                             string.Format("\"{0}bin\\mysqld\" --defaults-file=\"{1}\" {2}", this.Template.BaseDir, this.Template.ConfigurationFile, this.ServiceName),
                             this.ServiceAccountUsername,
                             this.ServiceAccountPassword, 
                             this.StartAtStartup);
        }
        base.ReportStatus(ConfigurationEventType.Progress, Resources.ServerConfigEventConfigureServiceSuccess, this.CurrentPercent(0));

        base.ReportStatus(ConfigurationEventType.Milestone, Resources.ServerConfigEventStartServiceInfo, this.CurrentPercent(0));
        // An existing service is restarted so the rewritten settings file takes effect; a new one
        // is just started.
        if (serviceExists)
        {
          this.ScManager.Restart(this.ServiceName);
        }
        else
        {
          this.ScManager.Start(this.ServiceName);
        }
        base.ReportStatus(ConfigurationEventType.Progress, Resources.ServerConfigEventStartServiceSuccess, this.CurrentPercent(0));
        this.processedService = true;
      }
      catch
      {
        base.ReportError(Resources.ServerConfigEventConfigureServiceError);
      }

      return this.processedService;
    }
    #endregion

    #region Step 3
    private bool ProcessSecuritySettings()
    {
      MySqlCommand cmd = new MySqlCommand();
      try
      {
        base.ReportStatus(ConfigurationEventType.Milestone, Resources.ServerConfigEventSecuritySettingsInfo, this.CurrentPercent(0));
        // Set the root pwd.
        MySqlConnectionStringBuilder connStr = new MySqlConnectionStringBuilder(string.Format("server=localhost;user id=root;port={0};database=mysql;", this.Template.Port));
        // On a new installation root has no password yet, so the connection is made without one.
        if (!string.IsNullOrEmpty(this.ExistingRootPassword))
        {
          connStr.Password = this.ExistingRootPassword;
        }
        cmd.Connection = new MySqlConnection(connStr.ConnectionString);
        cmd.Connection.Open();

        // This sets the password for every root row, across all hosts.
        cmd.CommandText = "UPDATE mysql.user SET Password=Password(@rootPassword) WHERE User='root'";
        cmd.Parameters.AddWithValue("@rootPassword", this.RootPassword ?? string.Empty);
        cmd.ExecuteNonQuery();

        // Only on a new installation, the anonymous localhost account is dropped. If it does not
        // exist, the MySqlException is caught and the step is reported as failed.
        if (string.IsNullOrEmpty(this.ExistingRootPassword)) 
        { //Account does not exist yet in a new installation. Without this they could connect with a non existing account.
          cmd.CommandText = String.Format("DROP USER ''@'localhost';");
          cmd.ExecuteNonQuery();
        }

        // FLUSH PRIVILEGES is needed because the grant tables were edited directly with UPDATE.
        cmd.CommandText = "FLUSH PRIVILEGES";
        cmd.ExecuteNonQuery();

        cmd.Connection.Close();
        base.ReportStatus(ConfigurationEventType.Progress, Resources.ServerConfigEventSecuritySettingsSuccess, this.CurrentPercent(0));
        this.processedSecuritySettings = true;
      }
      catch (MySqlException ex)
      {
        base.ReportError(string.Format(Resources.ServerConfigEventSecuritySettingsError, ex.Message));
        this.processedSecuritySettings = false;
      }
      finally
      {
        if (cmd.Connection != null) cmd.Connection.Close();
      }
      return this.processedSecuritySettings;
    }
    #endregion

    #region Step 4
    private bool ProcessStartMenuLink(bool? writeLogs = true)
    {
      bool success = true;
      bool shouldWriteLogs = writeLogs.GetValueOrDefault(true);//true by default
      
      if (shouldWriteLogs)
      {
        base.ReportStatus(ConfigurationEventType.Milestone, Resources.ServerConfigEventShortcutInfo, this.CurrentPercent(0));
      }

      try
      {
        Shell32.Shell objShell = new Shell32.ShellClass();
        Shell32.Folder2 commonUserFolder = (Shell32.Folder2)objShell.NameSpace(Shell32.ShellSpecialFolderConstants.ssfCOMMONSTARTMENU); //Default for all users
        // The version loses its last dotted component for the folder name; for example, "5.7.10"
        // becomes "MySQL Server 5.7".
        string startMenuFolder = string.Format(@"{0}\Programs\MySQL\MySQL Server {1}\", commonUserFolder.Self.Path, this.Owner.Version.Remove(this.Owner.Version.LastIndexOf('.')));
        Shell32.Folder folder = objShell.NameSpace(startMenuFolder);

        //Get a reference to the CLI folder link in the start menu (or one of the CLI links if there's more than one link that we need to update)
        Shell32.ShellLinkObject CommandLineFolderLink = null;
        foreach (Shell32.FolderItem item in folder.Items())
        {
          if (item.IsLink == true)
          {
            if (item.Name.Contains("Command Line Client") == true)
            {
              CommandLineFolderLink = (Shell32.ShellLinkObject)item.GetLink;
              string arguments = CommandLineFolderLink.Arguments;
              int defaultsFileIndex = arguments.IndexOf("defaults-file");
              if (defaultsFileIndex >= 0)
              {
                // This moves the index onto the last character of "defaults-file", because
                // NextNonWhitespaceChar pre-increments before it reads.
                defaultsFileIndex = defaultsFileIndex + "defaults-file".Length - 1;
                char nonWhitespaceCharacter = this.NextNonWhitespaceChar(arguments, ref defaultsFileIndex);
                if (nonWhitespaceCharacter == '=')
                {
                  nonWhitespaceCharacter = this.NextNonWhitespaceChar(arguments, ref defaultsFileIndex);

                  int ini_files_pointer_start = defaultsFileIndex;
                  if (nonWhitespaceCharacter == '"')
                  {
                    ini_files_pointer_start = defaultsFileIndex + 1;
                  }
                  // The path ends at the next double quote. If there is none, it runs to the end
                  // of the arguments, which covers an unquoted path that comes last.
                  int ini_files_pointer_end = arguments.IndexOf("\"", ini_files_pointer_start);
                  if (ini_files_pointer_end == -1) // not found
                  {
                    ini_files_pointer_end = arguments.Length;
                  }
                  string currentini = arguments.Substring(ini_files_pointer_start, ini_files_pointer_end - ini_files_pointer_start);

                  // The shortcut is saved only when its path differs from the template's
                  // configuration file, so an upgrade that keeps the same file leaves the link
                  // untouched.
                  if (currentini != this.Template.ConfigurationFile)
                  {
                    CommandLineFolderLink.Arguments = arguments.Replace(currentini, this.Template.ConfigurationFile);
                    CommandLineFolderLink.Save(item.Path);
                  }
                  if (shouldWriteLogs)
                  {
                    base.ReportStatus(ConfigurationEventType.Milestone, Resources.ServerConfigEventShortcutSucceeded, this.CurrentPercent(0));
                  }
                }
              }
            }
          }
        }
      }
      catch
      {
        success = false;
        if (shouldWriteLogs)
        {
          base.ReportStatus(ConfigurationEventType.Milestone, Resources.ServerConfigEventShortcutError, 100);
        }
      }
      return success;
    }
    #endregion

    #region Last Step

    private bool ProccessNewUsers()
    { 
      // our ini is written and we are running now. We need to launch the mysql client
      // and create the new users.
      bool success = true;
      if (this.NewServerUsers.Count > 0)
      {
        MySqlCommand cmd = new MySqlCommand();
        try
        {
          base.ReportStatus(ConfigurationEventType.Milestone, Resources.ServerConfigEventAddNewUsersInfo, this.CurrentPercent(0));
          MySqlConnectionStringBuilder connStr = new MySqlConnectionStringBuilder(string.Format("server=localhost;user id=root;port={0};database=mysql;", this.Template.Port));
          // This connects with the new root password, so it has to run after
          // ProcessSecuritySettings.
          connStr.Password = this.RootPassword ?? string.Empty;
          cmd.Connection = new MySqlConnection(connStr.ConnectionString);
          cmd.Connection.Open();
          // assign our server parameter as it's used when writing out SQL
          this.RolesDefined.ServerVersion = this.ServerVersion;

          // First add new users.
          foreach (ServerUser user in this.NewServerUsers)
          {
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("@userName", user.Username);
            cmd.Parameters.AddWithValue("@hostName", user.Host);
            cmd.Parameters.AddWithValue("@password", user.Password);
            cmd.CommandText = this.RolesDefined.GetCreateUserSQL(user);
            cmd.ExecuteNonQuery();
            // Now grant all privs
            List<string> sqlList = this.RolesDefined.GetUpdateUserSQL(user);
            foreach (string sql in sqlList)
            {
              cmd.CommandText = sql;
              cmd.ExecuteNonQuery();
            }
          }

          cmd.Connection.Close();
          base.ReportStatus(ConfigurationEventType.Progress, Resources.ServerConfigEventAddNewUsersSuccess, this.CurrentPercent(0));
        }
        catch (MySqlException ex)
        {
          base.ReportStatus(ConfigurationEventType.Milestone, string.Format(Resources.ServerConfigEventAddNewUsersError, ex.Message), 100);
          success = false;
        }
        finally
        {
          if (cmd.Connection != null) cmd.Connection.Close();
        }
      }
      return success;
    }
    #endregion

    #region MySQL Upgrade Tool
    /// <summary>
    ///  Run mysql_upgrade to fix the mysql schema and potentailly get Windows Authentication configured.
    /// </summary>
    /// <returns></returns>
    private bool ProcessMySQLUpgradeTool ()
    {
      bool success = false;
      base.ReportStatus(ConfigurationEventType.Milestone, Resources.ServerConfigEventMySQLUpgradeInfo, this.CurrentPercent(0));
      try
      {
        
        ProcessStartInfo  mysqlUpgradeInfo = new ProcessStartInfo();
      
        mysqlUpgradeInfo.Arguments = " --force --host=localhost --port=" + 
            this.Port.ToString() + " --user=root --password=" + QuoteArgument(this.RootPassword);
        mysqlUpgradeInfo.CreateNoWindow = true;
        mysqlUpgradeInfo.FileName = Path.Combine(this.Owner.InstallationPath, this.Owner.ProductSubPath, "bin", "mysql_upgrade.exe");
        mysqlUpgradeInfo.RedirectStandardError = true;
        mysqlUpgradeInfo.RedirectStandardOutput = true;
        mysqlUpgradeInfo.UseShellExecute = false;
        mysqlUpgradeInfo.WindowStyle = ProcessWindowStyle.Hidden;
        mysqlUpgradeInfo.WorkingDirectory = Path.Combine(this.Owner.InstallationPath, this.Owner.ProductSubPath, "bin");

        System.Diagnostics.Process mysqlUpgradeProcess = new System.Diagnostics.Process();
        mysqlUpgradeProcess.StartInfo = mysqlUpgradeInfo;
        mysqlUpgradeProcess.OutputDataReceived += new DataReceivedEventHandler(this.ProcessMySQLUpgradeTool_OutputReceived);
        mysqlUpgradeProcess.ErrorDataReceived += new DataReceivedEventHandler(this.ProcessMySQLUpgradeTool_ErrorReceived);
        mysqlUpgradeProcess.Start();

        // Both streams are read asynchronously before WaitForExit, so the tool cannot stall on a
        // full pipe.
        mysqlUpgradeProcess.BeginErrorReadLine();
        mysqlUpgradeProcess.BeginOutputReadLine();
        mysqlUpgradeProcess.WaitForExit();
       
        // Only exit code 0 counts as success. Failure is reported as an error, but the method
        // returns normally.
        success = (mysqlUpgradeProcess.ExitCode == 0);
      }
      catch (Exception e)
      {
        Logger.LogError("mysql_upgrade failed with error messagese:" + Environment.NewLine + e.Message + Environment.NewLine);
      }

      if (success)
      {
        base.ReportStatus(ConfigurationEventType.Milestone, Resources.ServerConfigEventMySQLUpgradeSuccess, this.CurrentPercent(0));
      } 
      else 
      {
        //MUST be a non fatal error as the server is already installed. Just write a message out to the user.
        base.ReportStatus(ConfigurationEventType.Error, Resources.ServerConfigEventMySQLUpgradeError, this.CurrentPercent(0));
      }
        
      return success;
    }

    private void ProcessMySQLUpgradeTool_OutputReceived(object sender, DataReceivedEventArgs outputLine)
    {
      // Passing the current step again keeps the percentage unchanged for each output line.
      base.ReportStatus(ConfigurationEventType.Milestone, outputLine.Data, this.CurrentPercent(this._currentStep));
    }

    private void ProcessMySQLUpgradeTool_ErrorReceived(object sender, DataReceivedEventArgs errorLine)
    {
      base.ReportStatus(ConfigurationEventType.Milestone, errorLine.Data, this.CurrentPercent(this._currentStep));
    }
    #endregion

    #region Windows Authentication

    //Users defined for Windows authentication need to be added to the "Winlogon/SpecialAccounts/UserList" entry in the Registry.
   
    /// <summary>
    /// Add user to the special users registry key.
    /// If already present, no need to do anything as the API checks if it was added or not yet.
    /// </summary>
    /// <returns></returns>
    private bool AddUserToSpecialUsersRegistryKey()
    {
      bool success = false;
      RegistryKey reg = Registry.LocalMachine;
      try
      {
        reg = reg.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon\SpecialAccounts\UserList", true);
        if (reg != null)
        {
          // The value name is the service account name, with data 0.
          reg.SetValue(this.ServiceAccountUsername, 0);
          reg.Close();
          success = true;
        }
      }
      catch (Exception except){
        Logger.LogException(except);
      }
      return success;
    }
    #endregion

    #region Helper Methods

    /// <summary>
    /// Receives an started index value and returns the next non whitespace character found.
    /// </summary>
    /// <param name="arguments"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    private char NextNonWhitespaceChar(string arguments, ref int index)
    {
      char ch = '\0';

      do
      {
        // The index is incremented before it is read, so the scan starts one past the position
        // passed in. Callers pass the index of the last character already consumed.
        if (!Char.IsWhiteSpace(arguments, ++index))
        {
          ch = arguments[index];
          break;
        }

      } while (index < arguments.Length);

      return ch;
    }

    /// <summary>
    /// Wraps a value in double quotes so it is passed as a single command line argument.
    /// </summary>
    /// <param name="value">the value to quote</param>
    /// <returns>the quoted value</returns>
    private static string QuoteArgument(string value)
    {
      // A run of backslashes before a quote is doubled and the quote is escaped, so that a value
      // like a\"b reaches the program as one argument with its text intact under the usual Windows
      // command-line parsing rules.
      string escaped = Regex.Replace(value ?? string.Empty, @"(\\*)""", @"$1$1\""");
      // Trailing backslashes are doubled so they do not escape the closing quote added below; for
      // example, a value ending in one backslash ends in two before the quote.
      escaped = Regex.Replace(escaped, @"(\\+)$", @"$1$1");
      // A null value becomes an empty quoted argument.
      return "\"" + escaped + "\"";
    }

    /// <summary>
    /// Create or delete a firewall rule by calling
    /// </summary>
    /// <param name="action"></param>
    /// <param name="port"></param>
    /// <param name="serviceName"></param>
    /// <returns></returns>
    private bool RunNetShellProcess(string action, string port, string serviceName)
    {
      bool success = false;
      //Our security token was not granted any special Windows privileges. For modifying the windows firewall, we need local admin privileges,
      //so we temporarily need to run as Administrator - we don't enable any special privileges.
      System.Diagnostics.Process netshProcess = new System.Diagnostics.Process();
      int methodToExecute= 0; //Try different methods to create or delete the firewall exception.
      string[] cmdArgumentName= { " firewall {0} portopening protocol=TCP port={1} profile=ALL", 
                                  " advfirewall firewall {0} rule name=\"Port {1}\" protocol=TCP localport={1}" };
      string[] cmdArgumentAppend = { String.Format(" name={0} mode=ENABLE scope=ALL", QuoteArgument(serviceName)),
                                     " dir=in action=allow" };
      // The first attempt uses the older "netsh firewall" syntax. If its exit code is nonzero, the
      // "advfirewall" syntax is tried once, so there are at most two runs.
      do
      {//Retry using a different method when the current methodToExecute fails
        netshProcess.StartInfo.FileName = "netsh.exe";
        netshProcess.StartInfo.UseShellExecute = false;
        netshProcess.StartInfo.CreateNoWindow = true;
        netshProcess.StartInfo.RedirectStandardOutput = true;
        netshProcess.StartInfo.Arguments = String.Format(cmdArgumentName[methodToExecute], action, port); //netsh.exe firewall add portopening protocol=tcp port=port
        // The runas verb only has effect through the shell, and UseShellExecute is false here, so
        // it does not raise the process rights.
        netshProcess.StartInfo.Verb = "runas";
        
        //Technically we don't even need this. But just for the network service, keeping it here
        if (action == "add")
        {
          // The name, mode and direction parts are added only for "add", because the delete forms
          // identify the rule by port or name alone.
          netshProcess.StartInfo.Arguments += cmdArgumentAppend[methodToExecute];
        }

        Logger.LogInformation(String.Format(Resources.ServerConfigEventFirewallSettingNetshCmd, netshProcess.StartInfo.Arguments));
        netshProcess.Start();
        // Standard output is read to the end before WaitForExit, so a full output buffer cannot
        // block netsh while this thread waits for it to exit.
        string netshOutput = netshProcess.StandardOutput.ReadToEnd();
        netshProcess.WaitForExit();
        success = netshProcess.ExitCode == 0;
        if (!success)
        {
          Logger.LogInformation(String.Format(Resources.ServerConfigEventFirewallSettingNetshCmdResults, netshOutput));
        }
        ++methodToExecute;
      } while (!success && methodToExecute < 2);

      if (!success)
      {
        Logger.LogInformation(Resources.ServerConfigEventFirewallSettingsTip);
      }
      return success;
    }
    private void CreateFirewallRule()
    {
      base.ReportStatus(ConfigurationEventType.Milestone, String.Format(Resources.ServerConfigEventFirewallSettingInfo, this.ServiceName, this.Port), this.CurrentPercent(0));
      if (this.RunNetShellProcess("add", this.Port.ToString(), this.ServiceName))
      {
        base.ReportStatus(ConfigurationEventType.Progress, Resources.ServerConfigEventFirewallSettingSucceeded, this.CurrentPercent(0));
      }
      else
      {
        base.ReportStatus(ConfigurationEventType.Error, Resources.ServerConfigEventFirewallSettingFailed, this.CurrentPercent(0));
      }
    }

    private void RemoveFirewallRule()
    {
      // Deletion passes an empty service name; the name is used only in the text appended for
      // "add".
      this.RunNetShellProcess("delete", this.Port.ToString(), string.Empty);
    }

    private void GetPages()
    {
      // Pages are built once. If Reconfigure changes later, the cached array, which was sized from
      // the old NumPages, stays as it is.
      if (this.pages == null)
      {
        this.pages = new UserControl[this.NumPages];

        if (this.Reconfigure == true)
        {
          Logger.LogInformation("Setting up product configuration controller for reconfiguration.");
          this.pages[0] = new ServerReconfigOptionsPanel(this);
        }
        else
        {
          Logger.LogInformation("Setting up product configuration controller for new installation.");
          this.pages[0] = new ServerConfigLocalMachinePanel(this);
          this.pages[1] = new ServerConfigUserPanel(this);
          this.pages[2] = new ServerConfigServicePanel(this);
        }
      }
    } // GetPages

    private string GetServerTypeAsString()
    {
      if (this.ServerInstallType == ServerInstallationType.Developer)
      {
        return Resources.ConfigMachineTypeDeveloper;
      }
      else if (this.ServerInstallType == ServerInstallationType.Server)
      {
        return Resources.ConfigMachineTypeServer;
      }
      else
      {
        return Resources.ConfigMachineTypeDedicated;
      }
    } // GetServerTypeAsString

    private void DisplayOptionalPage(OptionalPage opt, bool show)
    {
      // The count is taken from OptionalPages, so SetOptionalPages has to update that list before
      // calling this.
      this.UpdateTabCount();
      //the Logs page is the only one sql 5.7 optional  page at this time.
      switch (opt)
      {
        case OptionalPage.Logs:
          this.EnableSlowQueryLog = show;
          MakeUIChangeRequest(new ProductConfigurationUIChangeArgs(new ServerConfigAdvanceOptionsPanel(this)), show);
          break;
        default:
          break;
      }
    } // DisplayOptionalPage

    public string GetPageNumberLabel(InstallerPanel Panel, OptionalPage? optionalPage = null)
    {
      string page = "";
      int i = 1;
      if (optionalPage == null)
      {
        foreach (UserControl panel in this.Pages)
        {
          if (Panel == panel)
          {
            page = i.ToString() + " / " + this.TotalVisiblePages.ToString();
            break;
          }
          i++;
        }
      }
      else //find optional page
      {
        foreach (OptionalPage op in OptionalPages)
        {
          if (optionalPage == op)
          {
            // Optional pages are numbered after the fixed pages; for example, with 3 fixed pages
            // the first optional page is "4 / total".
            page = (i + NumPages).ToString() + " / " + this.TotalVisiblePages.ToString();
            break;
          }
          i++;
        }
      }
      return page;
    }

    //this is when the [add][remove] referencs are clicked on
    internal void SetOptionalPages(OptionalPage opt, bool show){
      if (show)
        OptionalPages.Add(opt);
      else
        OptionalPages.Remove(opt);
      DisplayOptionalPage(opt, show);
    }
    
    internal void UpdateTabCount(){
      this.TotalVisiblePages = this.NumPages;
      foreach (OptionalPage opt in OptionalPages){
        TotalVisiblePages += 1;
      }
    }

    #endregion

    #endregion
  }

}
