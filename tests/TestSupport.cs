using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
  // Paths of the built programs and the installer's data folder, and a way to run a program as the README does.
  static class TestSupport
  {
    public static readonly string Repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../.."));
    public static readonly string StubsBin = Path.Combine(Repo, "stubs", "bin");
    public static readonly string DataFolder = Path.Combine(
      Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MySQL", "MySQL Installer");

    public static string NewFolder()
    {
      string dir = Path.Combine(Path.GetTempPath(), "wex-test-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(dir);
      return dir;
    }

    // Runs "mono <exe> <args>" with MONO_IOMAP=all and stubs/bin first on PATH (plus any extra PATH folder and
    // environment), returns its exit code and fills output with what it printed.
    public static int Run(string exe, string args, out string output, string pathFirst = null, string httpProxy = null,
                          int timeoutMs = 120000)
    {
      var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + args)
      {
        UseShellExecute = false,
        RedirectStandardOutput = true,
        RedirectStandardError = true,
        RedirectStandardInput = true,
      };
      psi.EnvironmentVariables["MONO_IOMAP"] = "all";
      psi.EnvironmentVariables["PATH"] = (pathFirst != null ? pathFirst + ":" : "") + StubsBin + ":" +
                                         Environment.GetEnvironmentVariable("PATH");
      if (httpProxy != null) psi.EnvironmentVariables["http_proxy"] = httpProxy;
      using (Process p = Process.Start(psi))
      {
        p.StandardInput.Close();
        var stdout = p.StandardOutput.ReadToEndAsync();
        var stderr = p.StandardError.ReadToEndAsync();
        if (!p.WaitForExit(timeoutMs))
        {
          p.Kill();
          throw new TimeoutException(exe + " " + args + " did not exit:\n" + stdout.Result + stderr.Result);
        }
        output = stdout.Result + stderr.Result;
        return p.ExitCode;
      }
    }

    static readonly System.Collections.Concurrent.BlockingCollection<Action> uiWork =
      new System.Collections.Concurrent.BlockingCollection<Action>();
    static Thread uiThread;

    // Runs action on the one UI thread of the test run (Mono's WinForms marshals asynchronous completions to the
    // first UI thread only), answering each message box by closing it after noting its text in the returned log.
    public static string RunAnsweringMessageBoxes(Action action)
    {
      lock (uiWork)
        if (uiThread == null)
        {
          uiThread = new Thread(() => { foreach (Action a in uiWork.GetConsumingEnumerable()) a(); }) { IsBackground = true };
          uiThread.SetApartmentState(ApartmentState.STA);
          uiThread.Start();
        }
      var seen = new System.Text.StringBuilder();
      Exception error = null;
      var done = new ManualResetEvent(false);
      uiWork.Add(() =>
      {
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
          foreach (Form f in Application.OpenForms)
            if (f.GetType().Name == "MessageBoxForm")
            {
              var field = f.GetType().GetField("msgbox_text",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
              seen.AppendLine(field != null ? (string)field.GetValue(f) : f.Text);
              f.DialogResult = DialogResult.OK;
              f.Close();
              break;
            }
        };
        timer.Start();
        try { action(); }
        catch (Exception ex) { error = ex; }
        timer.Dispose();
        done.Set();
      });
      done.WaitOne();
      if (error != null) throw new Exception("failed on the UI thread", error);
      return seen.ToString();
    }
  }
}
