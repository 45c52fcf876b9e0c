using System;
using System.IO;

namespace WexInstaller.Core
{
  /// <summary>
  /// Appends timestamped lines to installer.log in the installer's data folder.
  /// </summary>
  public static class Logger
  {
    private static readonly object logLock = new object();

    public static void LogInformation(string message)
    {
      Write("Info", message);
    }

    public static void LogWarning(string message)
    {
      Write("Warning", message);
    }

    public static void LogError(string message)
    {
      Write("Error", message);
    }

    public static void LogException(Exception ex)
    {
      Write("Exception", ex.ToString());
    }

    private static void Write(string level, string message)
    {
      lock (logLock)
      {
        try
        {
          Directory.CreateDirectory(InstallerConfiguration.DataFolder);
          File.AppendAllText(Path.Combine(InstallerConfiguration.DataFolder, "installer.log"),
                             String.Format("{0:yyyy-MM-dd HH:mm:ss} {1}: {2}{3}", DateTime.Now, level, message, Environment.NewLine));
        }
        catch (IOException)
        {
          // a log that cannot be written must not stop the installer
        }
      }
    }
  }
}
