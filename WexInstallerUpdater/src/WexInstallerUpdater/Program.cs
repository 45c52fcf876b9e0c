/*
 * Starts the updater with the installed version passed as its only argument.
 */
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
      // GetCommandLineArgs includes the executable path, so a length of 2 means one user argument;
      // anything else exits with -1.
      if (args.Length != 2)
      {
        Environment.Exit(-1);
        return;
      }

      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      MainForm form = new MainForm(args[1]);
      // The constructor may already have closed and disposed the form, in which case it is not
      // run.
      if (!form.IsDisposed)
        Application.Run(form);
    }
  }
}
