using System;
using System.Windows.Forms;

namespace WexInstallerUpdater
{
  static class Program
  {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main()
    {
      string[] args = Environment.GetCommandLineArgs();
      if (args.Length != 2)
      {
        Environment.Exit(-1);
        return;
      }

      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new MainForm(args[1]));
    }
  }
}
