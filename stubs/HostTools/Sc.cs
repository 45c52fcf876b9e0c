// Stands in for sc.exe, the Service Control Manager's command line: "create <name> binPath= <command> [DisplayName= <text>]
// [start= auto|demand|disabled] [obj= <account>] [password= <password>]", "config <name> <the same settings>" and
// "delete <name>", over the service database where Windows keeps it: HKLM\SYSTEM\CurrentControlSet\Services\<name>
// (ImagePath, Start, ObjectName, DisplayName). The password is taken and not kept.
using System;
using Microsoft.Win32;

namespace HostTools
{
  static class Sc
  {
    public static int Run(string[] args)
    {
      if (args.Length < 2)
      {
        Console.WriteLine("usage: sc create|config|delete <service name> [setting= value ...]");
        return 1;
      }
      string path = @"SYSTEM\CurrentControlSet\Services\" + args[1];
      string command = args[0].ToLowerInvariant();
      using (RegistryKey key = Registry.LocalMachine.OpenSubKey(path, true))
      {
        if (command == "create" && key != null)
        {
          Console.WriteLine("[SC] CreateService FAILED 1073:\n\nThe specified service already exists.");
          return 1073;
        }
        if (command != "create" && key == null)
        {
          Console.WriteLine("[SC] OpenService FAILED 1060:\n\nThe specified service does not exist as an installed service.");
          return 1060;
        }
        if (command == "delete")
        {
          // Removes the key at once; sc.exe only marks the service for deletion, and Windows
          // removes it once the service has stopped and no handle is open.
          Registry.LocalMachine.DeleteSubKeyTree(path);
          Console.WriteLine("[SC] DeleteService SUCCESS");
          return 0;
        }
        if (command != "config" && command != "create")
        {
          Console.WriteLine("[SC] unknown command " + args[0]);
          return 1;
        }
        using (RegistryKey service = key ?? Registry.LocalMachine.CreateSubKey(path))
        {
          if (key == null)
          {
            // Only these values and the given settings are written; the Service Control Manager
            // also records others, such as Type and ErrorControl.
            service.SetValue("DisplayName", args[1]);
            service.SetValue("Start", 3, RegistryValueKind.DWord);
            service.SetValue("ObjectName", "LocalSystem");
          }
          for (int i = 2; i + 1 < args.Length; i += 2)
          {
            switch (args[i].ToLowerInvariant())
            {
              case "binpath=": service.SetValue("ImagePath", args[i + 1], RegistryValueKind.ExpandString); break;
              case "displayname=": service.SetValue("DisplayName", args[i + 1]); break;
              case "obj=": service.SetValue("ObjectName", args[i + 1]); break;
              case "password=": break;
              case "start=":
                int start = Array.IndexOf(new[] { "boot", "system", "auto", "demand", "disabled" }, args[i + 1].ToLowerInvariant());
                if (start >= 0)
                {
                  service.SetValue("Start", start, RegistryValueKind.DWord);
                  break;
                }
                goto default;
              default:
                Console.WriteLine("[SC] invalid setting " + args[i] + " " + args[i + 1]);
                if (key == null)
                {
                  Registry.LocalMachine.DeleteSubKeyTree(path);
                }
                return 87;
            }
          }
        }
      }
      Console.WriteLine(command == "create" ? "[SC] CreateService SUCCESS" : "[SC] ChangeServiceConfig SUCCESS");
      return 0;
    }
  }
}
