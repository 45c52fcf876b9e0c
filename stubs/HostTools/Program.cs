// Entry of the Windows command-line stand-ins: stubs/bin/<tool>.exe runs "mono HostTools.exe <tool> <arguments>".
using System;
using System.Linq;

namespace HostTools
{
  static class Program
  {
    static int Main(string[] args)
    {
      string[] rest = args.Skip(1).ToArray();
      switch (args.Length > 0 ? args[0] : "")
      {
        case "msiexec": return Msiexec.Run(rest);
        case "sc": return Sc.Run(rest);
        case "netsh": return Netsh.Run(rest);
      }
      Console.Error.WriteLine("usage: HostTools msiexec|sc|netsh <arguments>");
      return 1;
    }
  }
}
