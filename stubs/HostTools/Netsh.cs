// Stands in for netsh.exe's Windows Firewall commands: "firewall add|delete portopening <key=value ...>" and
// "advfirewall firewall add|delete rule <key=value ...>". The rules are kept one a line (key=value pairs, tab
// separated; localport is kept as port) in <CommonApplicationData>/WindowsHost/firewall.rules. Delete removes every
// rule holding all the pairs given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace HostTools
{
  static class Netsh
  {
    public static readonly string RulesFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "WindowsHost", "firewall.rules");

    public static int Run(string[] args)
    {
      string form = string.Join(" ", args.TakeWhile(a => !a.Contains("=")).Select(a => a.ToLowerInvariant()));
      string[] pairs = args.Where(a => a.Contains("=")).Select(Normalize).ToArray();
      if (form != "firewall add portopening" && form != "firewall delete portopening" && form != "advfirewall firewall add rule" && form != "advfirewall firewall delete rule")
      {
        Console.WriteLine("The following command was not found: " + string.Join(" ", args));
        return 1;
      }
      List<string> rules = File.Exists(RulesFile) ? File.ReadAllLines(RulesFile).ToList() : new List<string>();
      if (form.Contains(" add "))
      {
        rules.Add(string.Join("\t", pairs));
      }
      else if (rules.RemoveAll(r => pairs.All(p => r.Split('\t').Contains(p, StringComparer.OrdinalIgnoreCase))) == 0)
      {
        Console.WriteLine("No rules match the specified criteria.");
        return 1;
      }
      Directory.CreateDirectory(Path.GetDirectoryName(RulesFile));
      File.WriteAllLines(RulesFile, rules);
      Console.WriteLine("Ok.");
      return 0;
    }

    private static string Normalize(string pair)
    {
      int equals = pair.IndexOf('=');
      string key = pair.Substring(0, equals).ToLowerInvariant();
      return (key == "localport" ? "port" : key) + "=" + pair.Substring(equals + 1);
    }
  }
}
