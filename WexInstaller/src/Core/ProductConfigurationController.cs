/*
 * Supplies the base that runs a product's configuration off the caller's thread under a
 * restartable time-out, together with the enums and event arguments its events carry. Configure
 * starts a BackgroundWorker whose DoConfigure runs the subclass's BackgroundConfigure, turns its
 * exceptions into Error events, stops the timer and then raises Finished. The timer and the
 * configuring flag are shared, under monitorLock, between the worker, the timer callback and
 * callers. Subclasses report through ReportStatus, ReportError and MakeUIChangeRequest.
 * ProductManager matches them to products through ProductConfigurationAttribute.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace WexInstaller.Core
{
  public enum ConfigState
  {
    Unconfigured,
    ConfigurationUnnecessary,
    RequestingAbortFromUser,
    Cancelled,
    ConfigurationComplete
  }

  public enum ConfigurationEventType
  {
    Info,
    Milestone,
    Progress,
    Success,
    Error,
    Finished
  }

  public enum ConfigurationTimeOutReason
  {
    ConfigurationCancelled,
    InnoDBLogFileFileSystemDelay,
    UnknownIssue
  }

  public enum ServiceAccountMissingRequirement
  {
    None,
    InvalidCredentials,
    InsufficientUserRights,
    InsufficientFilesystemAccess
  }

  public class ConfigurationEventArgs : EventArgs
  {
    public ConfigurationEventArgs(ConfigurationEventType type, string details)
    {
      Type = type;
      Details = details;
    }

    public ConfigurationEventType Type { get; private set; }
    public string Details { get; private set; }
  }

  public class TimeOutEventArgs : EventArgs
  {
    public ConfigurationTimeOutReason TimeOutReason { get; set; }
    public string ReasonTitle { get; set; }
    public string ReasonDescription { get; set; }
    public string ExtendedInformation { get; set; }
  }

  public class ProductConfigurationUIChangeArgs : EventArgs
  {
    public ProductConfigurationUIChangeArgs(UserControl page)
    {
      Page = page;
    }

    public UserControl Page { get; private set; }
  }

  public delegate void ProductConfigurationUIChangeHandler(object sender, ProductConfigurationUIChangeArgs pa, bool show);

  /// <summary>
  /// Names the product key (from the product manifest) and version a configuration controller serves.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class ProductConfigurationAttribute : Attribute
  {
    public ProductConfigurationAttribute(string productKey, int version)
    {
      ProductKey = productKey;
      Version = version;
    }

    public string ProductKey { get; private set; }
    public int Version { get; private set; }
  }

  /// <summary>
  /// Base of the product configurators. Configure runs BackgroundConfigure on a BackgroundWorker; its events
  /// (Configured) are raised on that worker's thread and always end with a Finished event. A configuration that
  /// outlasts ConfigurationTimeOutInterval raises TimeOutOccurred; the handler restarts the wait or cancels.
  /// </summary>
  public abstract class ProductConfigurationController
  {
    /// <summary>
    /// Guards configuring and timeOutTimer, which the worker thread, the timer's thread and callers
    /// of ConfigurationTimeOutRestart all touch.
    /// </summary>
    private readonly object monitorLock = new object();
    private BackgroundWorker worker;
    /// <summary>
    /// Created on the first monitored run and reused afterwards; each Change sets an infinite
    /// period, so it fires at most once per start.
    /// </summary>
    private System.Threading.Timer timeOutTimer;
    /// <summary>
    /// True from Configure until BackgroundConfigure returns or throws; while it is false no wait
    /// starts and an elapsed timer does nothing.
    /// </summary>
    private bool configuring;

    protected ProductConfigurationController()
    {
      // Milliseconds; 0 or less turns the time-out off.
      ConfigurationTimeOutInterval = 180000;
    }

    public Product Owner { get; internal set; }
    public ConfigState CurrentState { get; protected set; }
    public bool ConfigurationCancelled { get; private set; }
    public int ConfigurationTimeOutInterval { get; set; }

    public event ProductConfigurationUIChangeHandler ProductConfigurationUIChangeRequest;
    public event EventHandler<ConfigurationEventArgs> Configured;
    public event EventHandler<TimeOutEventArgs> TimeOutOccurred;

    public abstract int NumPages { get; }
    public abstract UserControl[] Pages { get; }
    public abstract string ConfigurationOption { get; }
    public abstract void Initialize(bool afterInstallation);
    public abstract void PostAction();
    public abstract bool SetConfigurationValue(string[] pair);
    protected abstract void BackgroundConfigure(object sender, DoWorkEventArgs e);

    public virtual void PreAction()
    {
    }

    /// <summary>
    /// Starts the configuration in the background and returns.
    /// </summary>
    public void Configure()
    {
      // Both flags are set before the timer starts, because StartConfigurationMonitoring does
      // nothing while configuring is false.
      ConfigurationCancelled = false;
      configuring = true;
      // A new worker for each run, so Cancel reaches the latest one.
      worker = new BackgroundWorker();
      worker.WorkerSupportsCancellation = true;
      worker.DoWork += DoConfigure;
      StartConfigurationMonitoring();
      worker.RunWorkerAsync();
    }

    private void DoConfigure(object sender, DoWorkEventArgs e)
    {
      try
      {
        BackgroundConfigure(sender, e);
      }
      catch (Exception ex)
      {
        ReportError(ex.Message);
      }
      // Cleared under the lock, so a timer that fires from here on raises no time-out.
      lock (monitorLock)
      {
        configuring = false;
      }
      try
      {
        // Stops a pending timer; the returned arguments are not used here.
        FinishConfigurationMonitoring();
      }
      catch (Exception ex)
      {
        ReportError(ex.Message);
      }
      // Finished is raised after an exception or a cancellation too.
      OnConfigured(new ConfigurationEventArgs(ConfigurationEventType.Finished, "Configuration finished."));
    }

    /// <summary>
    /// Stops the configuration: the work sees ConfigurationCancelled, and Finished follows when it ends.
    /// </summary>
    public virtual void Cancel()
    {
      ConfigurationCancelled = true;
      // CancelAsync only sets the worker's CancellationPending; BackgroundConfigure has to check
      // that or ConfigurationCancelled to stop early.
      CurrentState = ConfigState.Cancelled;
      if (worker != null)
      {
        worker.CancelAsync();
      }
    }

    /// <summary>
    /// Waits ConfigurationTimeOutInterval again after a time-out.
    /// </summary>
    public void ConfigurationTimeOutRestart()
    {
      StartConfigurationMonitoring();
    }

    protected virtual void StartConfigurationMonitoring()
    {
      lock (monitorLock)
      {
        // Example: with the default 180000, a configuration still running after three minutes
        // raises TimeOutOccurred; with 0 no timer is created.
        if (!configuring || ConfigurationTimeOutInterval <= 0)
        {
          return;
        }
        if (timeOutTimer == null)
        {
          timeOutTimer = new System.Threading.Timer(TimeOutElapsed);
        }
        // Change restarts the countdown, so a restart after a time-out waits the full interval
        // again.
        timeOutTimer.Change(ConfigurationTimeOutInterval, Timeout.Infinite);
      }
    }

    protected virtual TimeOutEventArgs FinishConfigurationMonitoring()
    {
      lock (monitorLock)
      {
        if (timeOutTimer != null)
        {
          timeOutTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }
      }
      TimeOutEventArgs args = new TimeOutEventArgs();
      // The reason is ConfigurationCancelled after Cancel and UnknownIssue otherwise; this base
      // never picks InnoDBLogFileFileSystemDelay.
      args.TimeOutReason = ConfigurationCancelled ? ConfigurationTimeOutReason.ConfigurationCancelled : ConfigurationTimeOutReason.UnknownIssue;
      return args;
    }

    /// <summary>
    /// Runs on a thread-pool thread. The handler is called outside the lock, so it can call
    /// ConfigurationTimeOutRestart, which takes the lock itself.
    /// </summary>
    private void TimeOutElapsed(object state)
    {
      lock (monitorLock)
      {
        if (!configuring || ConfigurationCancelled)
        {
          return;
        }
      }
      // The timer is stopped first, so no second time-out comes until a handler restarts the wait.
      TimeOutEventArgs args = FinishConfigurationMonitoring();
      EventHandler<TimeOutEventArgs> handler = TimeOutOccurred;
      if (handler != null)
      {
        handler(this, args);
      }
    }

    protected void ReportStatus(ConfigurationEventType type, string details, int percent)
    {
      OnConfigured(new ConfigurationEventArgs(type, details));
    }

    protected void ReportError(string details)
    {
      OnConfigured(new ConfigurationEventArgs(ConfigurationEventType.Error, details));
    }

    /// <summary>
    /// Handlers run on the reporting thread, mostly the worker's, so a UI handler has to marshal to
    /// its own thread.
    /// </summary>
    private void OnConfigured(ConfigurationEventArgs args)
    {
      EventHandler<ConfigurationEventArgs> handler = Configured;
      if (handler != null)
      {
        handler(this, args);
      }
    }

    protected void MakeUIChangeRequest(ProductConfigurationUIChangeArgs args, bool show)
    {
      ProductConfigurationUIChangeHandler handler = ProductConfigurationUIChangeRequest;
      if (handler != null)
      {
        handler(this, args, show);
      }
    }
  }
}
