// Stands in for the Windows Service Control Manager as System.ServiceProcess shows it (ServiceController). The service
// database is where Windows keeps it: HKLM\SYSTEM\CurrentControlSet\Services\<name> (ImagePath, Start, ObjectName,
// DisplayName; sc.exe writes it). Start runs the ImagePath command line (backslashes made slashes) in the background
// with sh, in a session of its own, and records its process id in <CommonApplicationData>/WindowsHost/services/<name>.pid (name in lower case).
// The service tells it is running, as a Windows service does through SetServiceStatus, by creating the file named in
// its SERVICE_READY_FILE variable: until then it is StartPending; once its process has ended it is Stopped.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace System.ServiceProcess
{
  public enum ServiceControllerStatus
  {
    Stopped = 1, StartPending = 2, StopPending = 3, Running = 4, ContinuePending = 5, PausePending = 6, Paused = 7
  }

  public class TimeoutException : SystemException
  {
    public TimeoutException(string message) : base(message) { }
  }

  public class ServiceController
  {
    internal const string ServicesKey = @"SYSTEM\CurrentControlSet\Services";
    private static readonly string RunFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "WindowsHost", "services");

    public ServiceController(string name)
    {
      this.ServiceName = name;
    }

    public string ServiceName { get; private set; }

    public static ServiceController[] GetServices()
    {
      using (RegistryKey services = Registry.LocalMachine.OpenSubKey(ServicesKey))
      {
        return services == null ? new ServiceController[0] : services.GetSubKeyNames().Select(n => new ServiceController(n)).ToArray();
      }
    }

    public ServiceControllerStatus Status
    {
      get
      {
        this.ImagePath();
        if (this.ProcessId() == 0)
        {
          return ServiceControllerStatus.Stopped;
        }
        return File.Exists(this.RunFile(".ready")) ? ServiceControllerStatus.Running : ServiceControllerStatus.StartPending;
      }
    }

    public void Start()
    {
      string command = this.ImagePath().Replace('\\', '/');
      if (this.ProcessId() != 0)
      {
        throw new InvalidOperationException(String.Format("Service {0} is already running.", this.ServiceName));
      }
      Directory.CreateDirectory(RunFolder);
      File.Delete(this.RunFile(".ready"));
      ProcessStartInfo start = new ProcessStartInfo("setsid", "sh -c 'eval \"exec $SERVICE_COMMAND\" </dev/null >>\"$SERVICE_LOG\" 2>&1'");
      start.UseShellExecute = false;
      start.EnvironmentVariables["SERVICE_COMMAND"] = command;
      start.EnvironmentVariables["SERVICE_LOG"] = this.RunFile(".log");
      start.EnvironmentVariables["SERVICE_READY_FILE"] = this.RunFile(".ready");
      using (Process process = Process.Start(start))
      {
        File.WriteAllText(this.RunFile(".pid"), process.Id.ToString());
      }
    }

    public void Stop()
    {
      int id = this.ProcessId();
      if (id == 0)
      {
        throw new InvalidOperationException(String.Format("Service {0} is not running.", this.ServiceName));
      }
      Process.Start("kill", "-TERM " + id).WaitForExit();
    }

    public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
    {
      DateTime end = DateTime.Now + timeout;
      while (this.Status != desiredStatus)
      {
        if (DateTime.Now > end)
        {
          throw new TimeoutException(String.Format("Service {0} did not reach {1}.", this.ServiceName, desiredStatus));
        }
        System.Threading.Thread.Sleep(250);
      }
    }

    private string ImagePath()
    {
      using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ServicesKey + "\\" + this.ServiceName))
      {
        if (key == null)
        {
          throw new InvalidOperationException(String.Format("Service {0} was not found on computer '.'.", this.ServiceName));
        }
        return (string)key.GetValue("ImagePath", "");
      }
    }

    private string RunFile(string extension)
    {
      // Service names are case-insensitive (Mono's registry gives subkey names in lower case).
      return Path.Combine(RunFolder, this.ServiceName.ToLowerInvariant() + extension);
    }

    // The id of the service's recorded process while it runs, else 0 (an ended process or a zombie has no command line).
    private int ProcessId()
    {
      int id = 0;
      string pidFile = this.RunFile(".pid");
      if (File.Exists(pidFile))
      {
        int.TryParse(File.ReadAllText(pidFile), out id);
      }
      string cmdline = String.Format("/proc/{0}/cmdline", id);
      return id > 0 && File.Exists(cmdline) && File.ReadAllText(cmdline).Length > 0 ? id : 0;
    }
  }
}
