using System;
using System.Diagnostics;
using System.ServiceProcess;
using Microsoft.Win32;

namespace WexInstaller.Core
{
  /// <summary>
  /// Registers, starts and stops the server's Windows service: sc.exe changes the service database, the
  /// ServiceController starts, stops and watches the service.
  /// </summary>
  public class MySQLServiceControlManager
  {
    private volatile bool cancelled;

    public ServiceControllerStatus GetServiceStatus(string serviceName)
    {
      return this.ServiceExists(serviceName) ? new ServiceController(serviceName).Status : ServiceControllerStatus.Stopped;
    }

    /// <summary>
    /// The name of the service whose command line runs a program of baseDir, or null.
    /// </summary>
    public string FindServiceName(string baseDir)
    {
      string dir = baseDir.Replace('\\', '/').TrimEnd('/') + "/";
      foreach (ServiceController service in ServiceController.GetServices())
      {
        if (this.BinaryPath(service.ServiceName).Replace('\\', '/').IndexOf(dir, StringComparison.OrdinalIgnoreCase) >= 0)
        {
          return service.ServiceName;
        }
      }
      return null;
    }

    /// <summary>
    /// The service's command line (ImagePath), or an empty string when there is no such service.
    /// </summary>
    public string BinaryPath(string serviceName)
    {
      using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + serviceName))
      {
        return key == null ? string.Empty : (string)key.GetValue("ImagePath", string.Empty);
      }
    }

    public bool ServiceExists(string serviceName)
    {
      using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + serviceName))
      {
        return key != null;
      }
    }

    public void Add(string name, string displayName, string binaryPathAndArgs, string account, string password, bool autoStart)
    {
      RunSc(String.Format("create {0} binPath= {1} DisplayName= {2}{3}", Quote(name), Quote(binaryPathAndArgs), Quote(displayName), Settings(account, password, autoStart)));
    }

    public void Update(string name, string binaryPathAndArgs, string account, string password, bool autoStart)
    {
      RunSc(String.Format("config {0} binPath= {1}{2}", Quote(name), Quote(binaryPathAndArgs), Settings(account, password, autoStart)));
    }

    public void Delete(string name)
    {
      RunSc("delete " + Quote(name));
    }

    /// <summary>
    /// Starts the service and waits until it runs. Throws when it stops instead or Cancel is called.
    /// </summary>
    public void Start(string name)
    {
      ServiceController service = new ServiceController(name);
      service.Start();
      this.WaitFor(service, ServiceControllerStatus.Running);
    }

    public void Stop(string name)
    {
      ServiceController service = new ServiceController(name);
      service.Stop();
      this.WaitFor(service, ServiceControllerStatus.Stopped);
    }

    public void Restart(string name)
    {
      if (this.GetServiceStatus(name) != ServiceControllerStatus.Stopped)
      {
        this.Stop(name);
      }
      this.Start(name);
    }

    /// <summary>
    /// Ends the wait of a Start or Stop in progress.
    /// </summary>
    public void Cancel()
    {
      this.cancelled = true;
    }

    private void WaitFor(ServiceController service, ServiceControllerStatus status)
    {
      this.cancelled = false;
      while (!this.cancelled)
      {
        try
        {
          service.WaitForStatus(status, TimeSpan.FromSeconds(1));
          return;
        }
        catch (System.ServiceProcess.TimeoutException)
        {
          if (status == ServiceControllerStatus.Running && service.Status == ServiceControllerStatus.Stopped)
          {
            throw new InvalidOperationException(String.Format("Service {0} stopped while starting.", service.ServiceName));
          }
        }
      }
      throw new OperationCanceledException(String.Format("Waiting for service {0} was cancelled.", service.ServiceName));
    }

    private static string Settings(string account, string password, bool autoStart)
    {
      string settings = " start= " + (autoStart ? "auto" : "demand");
      if (!string.IsNullOrEmpty(account))
      {
        settings += String.Format(" obj= {0} password= {1}", Quote(account), Quote(password));
      }
      return settings;
    }

    // Quotes one argument of a command line; a quote inside is escaped with a backslash.
    private static string Quote(string value)
    {
      return "\"" + (value ?? string.Empty).Replace("\"", "\\\"") + "\"";
    }

    private static void RunSc(string arguments)
    {
      ProcessStartInfo info = new ProcessStartInfo("sc.exe", arguments);
      info.UseShellExecute = false;
      info.CreateNoWindow = true;
      info.RedirectStandardOutput = true;
      using (Process sc = Process.Start(info))
      {
        string output = sc.StandardOutput.ReadToEnd();
        sc.WaitForExit();
        Logger.LogInformation(String.Format("sc.exe {0}: {1}", arguments.Split(' ')[0], output.Trim()));
        if (sc.ExitCode != 0)
        {
          throw new InvalidOperationException(output);
        }
      }
    }
  }
}
