/*
 * Tests the installer's configuration step end to end, then the rules of its controller base
 * classes. Sample-database products are built as zip packages and installed through the console,
 * and a server install is checked by querying its tables. The console is run in a terminal to
 * cancel a server start that takes too long, and controllers are called directly for time-outs,
 * configuration keys, service accounts and port choice. ConfigureAndWait and ConsoleTypingC gather
 * what a run reports for the assertions. Tests that change the machine-wide accounts file or hold
 * a port put them back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using WexInstaller.Core;
using WexInstaller.Plugins;
using Xunit;

namespace Tests
{
  // The console's configuration jobs, run as the README runs them, then the rules of the configuration-controller
  // base classes, run through the project's own controllers.
  public class ControllerTests
  {
    // A ServerProduct beside the sample-database product ("examples" controller), whose package holds in its
    // "Sample Databases" folder a folder for each name given (<name>-schema.sql making database <name> with table t,
    // <name>-data.sql adding two rows) and one holding a data script alone (making database notes).
    const string Samples = "wex-samples", SamplesCode = "{C0DE0000-0000-0000-0000-0000000000B1}", SamplesUpgrade = "{0C0DE000-0000-0000-0000-0000000000B1}";

    /// <summary>
    /// The package is a zip archive written to packages/samples.msi under server.Served; its
    /// package.xml entry gives the product and upgrade codes and a registry value pointing at
    /// [INSTALLDIR]Sample Databases. The caller disposes the returned ServerProduct.
    /// </summary>
    static ServerProduct WithSamples(params string[] names)
    {
      var server = new ServerProduct(String.Format("<Product name=\"{0}\" title=\"Samples\" version=\"1.0.0\" upgradeCode=\"{1}\" url=\"packages/samples.msi\" " +
        "subPath=\"Samples\" registryKey=\"SOFTWARE\\WexSamplesTest\" controller=\"examples\" controllerVersion=\"1\"><Feature name=\"SAMPLES\"/></Product>", Samples, SamplesUpgrade));
      using (ZipArchive zip = ZipFile.Open(Path.Combine(server.Served, "packages", "samples.msi"), ZipArchiveMode.Create))
      {
        // For names {"world"} this gives "world/world-schema.sql", which creates database world
        // and its table t, and "world/world-data.sql", which inserts the rows 1 and 2.
        var scripts = names.SelectMany(n => new[] { new[] { n + "/" + n + "-schema.sql", "CREATE DATABASE " + n + ";\nUSE " + n + ";\nCREATE TABLE t (v int);\n" },
                                                    new[] { n + "/" + n + "-data.sql", "INSERT INTO t VALUES (1), (2);\n" } });
        // The notes folder is always added and has a data script but no schema script;
        // SamplesInstalledWithTheServerRunTheirScriptsOnIt expects no notes database, so such a
        // folder must be skipped.
        foreach (string[] script in scripts.Concat(new[] { new[] { "notes/notes-data.sql", "CREATE DATABASE notes;\n" } }))
          using (var w = new StreamWriter(zip.CreateEntry("SAMPLES/Sample Databases/" + script[0]).Open()))
            w.Write(script[1]);
        // UpgradeCode repeats the product's upgradeCode attribute, and Feature SAMPLES matches the
        // product's feature, which is the zip folder the scripts sit under.
        using (var w = new StreamWriter(zip.CreateEntry("package.xml").Open()))
          w.Write(String.Format("<Package ProductCode=\"{0}\" UpgradeCode=\"{1}\" Name=\"Samples\" Version=\"1.0.0\"><Feature Name=\"SAMPLES\"/>" +
            "<Registry Key=\"SOFTWARE\\WexSamplesTest\" Name=\"Sample Databases\" Value=\"[INSTALLDIR]Sample Databases\"/></Package>", SamplesCode, SamplesUpgrade));
      }
      return server;
    }

    /// <summary>
    /// Installs only the samples product through the console and fails with the full output if the
    /// exit code differs; carriage returns are dropped so expected text can use \n alone.
    /// </summary>
    static string InstallSamples(int expected)
    {
      string output;
      int code = ServerProduct.Console("--action=install --type=Custom --product=" + Samples, out output);
      Assert.True(code == expected, "exit " + code + ":\n" + output);
      return output.Replace("\r", "");
    }

    [Fact]
    public void SamplesWithoutSampleDatabasesNeedNoConfiguration()
    {
      // With no names only the notes folder exists, and it is not enough to give the samples
      // anything to configure.
      using (WithSamples())
        Assert.Contains("Scanning optional test card products for sample schemas.\nNo additional features to configure.\nConfiguration finished.\n", InstallSamples(0));
    }

    [Fact]
    public void SamplesBesideAnInstalledServerNeedItRunning()
    {
      using (var server = WithSamples("world", "sakila"))
      {
        string output;
        Assert.Equal(0, TestSupport.Run(Path.Combine(TestSupport.Repo, "stubs", "HostTools", "bin", "Debug", "HostTools.exe"), String.Format(
          "msiexec /i \"{0}\" /qn \"INSTALLDIR={1}/MySQL Server 5.6/\" \"DATADIR={2}/\"", Path.Combine(server.Served, "packages", "server-5.6.10.msi"), server.Root, ServerProduct.DataDir), out output));
        // Found, so the scan goes on to the installed server (with none it ends silently), which was never started.
        Assert.Contains("Scanning optional test card products for sample schemas.\nThe MySQL Server is not running.  Language-specific examples for other languages will not work.\nConfiguration finished.\n", InstallSamples(5));
        // The same when the configuration runs before PostAction.
        InstallerConfiguration.Load();
        // Loads the product list into this process so that the samples controller can be
        // configured directly, without the console.
        Assert.True(ProductManager.Load(false));
        // The warning must arrive as the Details of one of the controller's Configured events.
        Assert.Contains("The MySQL Server is not running.  Language-specific examples for other languages will not work.",
                        ConfigureAndWait(ProductManager.GetProductById(Samples).Controller).Select(e => e.Details));
      }
    }

    [Fact]
    public void SamplesInstalledWithTheServerRunTheirScriptsOnIt()
    {
      using (var server = WithSamples("world", "sakila"))
      {
        string output;
        Assert.Equal(0, server.Install("", null, out output, null, " --product=" + Samples));
        // Each schema script creates table t and each data script adds two rows to it, so a count
        // of 2 shows that both scripts ran and in that order.
        foreach (string name in new[] { "world", "sakila" })
          Assert.Equal(2L, ServerTests.Scalar(server.Port, "SELECT COUNT(*) FROM " + name + ".t"));
        // The notes folder held only a data script, so its CREATE DATABASE must not have run.
        Assert.Equal(0L, ServerTests.Scalar(server.Port, "SELECT COUNT(*) FROM information_schema.schemata WHERE schema_name = 'notes'"));
      }
    }

    // Runs the console in a terminal (script) as a person would, typing C at the time-out prompt and Enter at the final
    // pause; returns its exit code and what it showed.
    static int ConsoleTypingC(string args, string pathFirst, out string output)
    {
      // script gives the console a pseudo-terminal: -q hides script's own messages, -f flushes
      // output as it comes so prompts can be seen, -e passes on the console's exit code, -c names
      // the command, and the typescript goes to /dev/null.
      var psi = new ProcessStartInfo("script", "-qfec \"mono '" + ServerProduct.ConsoleExe + "' " + args + "\" /dev/null")
      {
        UseShellExecute = false,
        RedirectStandardInput = true,
        RedirectStandardOutput = true,
      };
      // Lets Mono resolve Windows-style paths, with backslashes or the wrong case, that the
      // console may use.
      psi.EnvironmentVariables["MONO_IOMAP"] = "all";
      psi.EnvironmentVariables["PATH"] = pathFirst + ":" + TestSupport.StubsBin + ":" + Environment.GetEnvironmentVariable("PATH");
      var shown = new System.Text.StringBuilder();
      Func<string> text = () => { lock (shown) return shown.ToString(); };
      using (Process p = Process.Start(psi))
      {
        StreamReader stdout = p.StandardOutput;
        // Reads one character at a time because a prompt has no line end yet; the lock is shared
        // with text, which the test thread reads.
        var reader = new Thread(() => { int c; while ((c = stdout.Read()) >= 0) lock (shown) shown.Append((char)c); });
        reader.Start();
        foreach (var step in new[] { new[] { "press C to cancel", "c" }, new[] { "Press Enter to continue.", "\r" } })
        {
          // Waits up to 600 × 100 ms = 60 s for the prompt, then types anyway so that a missing
          // prompt shows up in the output.
          for (int i = 0; i < 600 && !text().Contains(step[0]); i++) Thread.Sleep(100);
          // Gives the console time to start reading after it has printed the prompt.
          Thread.Sleep(500);
          // "\r" is what Enter sends through a terminal.
          p.StandardInput.Write(step[1]);
          p.StandardInput.Flush();
        }
        bool exited = p.WaitForExit(60000);
        // Kills a hung console so that its output closes; otherwise reader.Join would never
        // return.
        if (!exited) Process.Start("pkill", "-f " + Path.GetFileName(ServerProduct.ConsoleExe)).WaitForExit();
        reader.Join();
        output = text();
        // Asserted only after clean-up, so the captured output goes into the failure message.
        Assert.True(exited, output);
        return p.ExitCode;
      }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ServerStartOutlastingItsTimeoutIsCancelledWithNoWaitOrByTypingC(bool typeC)
    {
      // An empty folder put first on PATH, where the slow mariadbd wrapper hides the real one.
      string slow = TestSupport.NewFolder();
      try
      {
        using (var server = new ServerProduct())
        {
          // A server that comes up 6 s late, after its 2 s time-out.
          File.WriteAllText(Path.Combine(slow, "mariadbd"), "#!/bin/sh\nsleep 6\nexec /usr/sbin/mariadbd \"$@\"\n");
          // The wrapper must be executable to be found and run through PATH.
          Process.Start("chmod", "+x \"" + slow + "/mariadbd\"").WaitForExit();
          string output;
          // Both ways set a 2 s time-out against the 6 s delay, and both must end with exit code
          // 5.
          if (typeC)
            Assert.Equal(5, ConsoleTypingC(String.Format("--action=install --type=Custom --product={0} '--config={0}:passwd=Secr3t;port={1};timeout=2'",
                                                         ServerProduct.Id, server.Port), slow, out output));
          else
            Assert.Equal(5, server.Install("timeout=2", null, out output, slow));
          // "Starting service." just before the error is expected only when no key is typed.
          Assert.Contains((typeC ? "" : "Starting service.\n") + "Error installing the MySQL service: {0}\nConfiguration finished.\n", output.Replace("\r", ""));
          // The console gave up the wait while the server was still starting.
          Assert.Equal(ServiceControllerStatus.StartPending, new MySQLServiceControlManager().GetServiceStatus(ServerProduct.Service));
        }
      }
      finally
      {
        // Removes the wrapper even when an assertion failed.
        Directory.Delete(slow, true);
      }
    }

    // Runs Configure and collects the Configured events up to Finished.
    static List<ConfigurationEventArgs> ConfigureAndWait(ProductConfigurationController controller)
    {
      // The handler may run on a thread other than the test's, so the list is locked.
      var events = new List<ConfigurationEventArgs>();
      var finished = new ManualResetEvent(false);
      controller.Configured += (s, e) =>
      {
        lock (events) events.Add(e);
        if (e.Type == ConfigurationEventType.Finished) finished.Set();
      };
      controller.Configure();
      // A controller that never reports Finished fails here after 20 s instead of hanging.
      Assert.True(finished.WaitOne(20000), "no Finished event");
      return events;
    }

    // Works until cancelled (at most 20 s).
    class SlowController : ProductConfigurationController
    {
      public override int NumPages { get { return 0; } }
      public override UserControl[] Pages { get { return null; } }
      public override string ConfigurationOption { get { return ""; } }
      public override void Initialize(bool afterInstallation) { }
      public override void PostAction() { }
      public override bool SetConfigurationValue(string[] pair) { return false; }
      protected override void BackgroundConfigure(object sender, DoWorkEventArgs e)
      {
        // Checks for cancellation every 20 ms, at most 1000 times (20 s), so Cancel ends the work
        // within about 20 ms.
        for (int i = 0; i < 1000 && !ConfigurationCancelled; i++) Thread.Sleep(20);
        ReportStatus(ConfigurationEventType.Milestone, ConfigurationCancelled ? "stopped" : "done", 100);
      }
    }

    [Fact]
    public void TimeOutCanBeRestartedThenCancelledAndFinishedFollows()
    {
      // The interval is in milliseconds, as the server's timeout key shows: "5" becomes 5000.
      var controller = new SlowController { ConfigurationTimeOutInterval = 300 };
      var timeOuts = new List<object>();
      var reasons = new List<ConfigurationTimeOutReason>();
      controller.TimeOutOccurred += (sender, e) =>
      {
        timeOuts.Add(sender);
        reasons.Add(e.TimeOutReason);
        // The first time-out restarts the clock and the second cancels, so the run lasts at least
        // 2 × 300 = 600 ms.
        if (timeOuts.Count == 1) controller.ConfigurationTimeOutRestart();
        else controller.Cancel();
      };
      var started = DateTime.Now;
      var events = ConfigureAndWait(controller);
      Assert.True((DateTime.Now - started).TotalMilliseconds >= 600);
      Assert.Equal(new object[] { controller, controller }, timeOuts.ToArray());
      Assert.All(reasons, r => Assert.Equal(ConfigurationTimeOutReason.UnknownIssue, r));
      Assert.True(controller.ConfigurationCancelled);
      Assert.Equal(ConfigState.Cancelled, controller.CurrentState);
      // The work reports "stopped" because it saw the cancellation; the base then adds its
      // Finished event.
      Assert.Equal(new[] { "stopped", "Configuration finished." }, events.Select(e => e.Details).ToArray());
      // Once finished, no further time-out is raised.
      Thread.Sleep(700);
      // Sleeping 700 ms, more than two intervals, would let a still-running clock raise a third
      // time-out.
      Assert.Equal(2, timeOuts.Count);
    }

    [Fact]
    public void ServerKeysAreTakenByTheBaseAndBadValuesRefused()
    {
      var server = new ServerConfigurationController();
      Assert.True(server.SetConfigurationValue(new[] { "passwd", "first" }));
      // passwd and rootpasswd both set RootPassword, so the later one, "second", is the one kept.
      Assert.True(server.SetConfigurationValue(new[] { "rootpasswd", "second" }));
      Assert.True(server.SetConfigurationValue(new[] { "port", "3307" }));
      Assert.True(server.SetConfigurationValue(new[] { "enabletcpip", "false" }));
      Assert.True(server.SetConfigurationValue(new[] { "removedatadir", "true" }));
      Assert.Equal("second", server.RootPassword);
      Assert.Equal(3307, server.Port);
      Assert.False(server.EnableTCPIP);
      Assert.True(server.RemoveDataDirectory);
      // The server controller's own keys still reach it.
      Assert.True(server.SetConfigurationValue(new[] { "timeout", "5" }));
      // The server controller reads timeout in seconds: 5 gives 5000 ms.
      Assert.Equal(5000, server.ConfigurationTimeOutInterval);
      // Refused: a port that is not a number, one above 65535, booleans other than true or false,
      // and an unknown key.
      foreach (var bad in new[] { new[] { "port", "abc" }, new[] { "port", "70000" }, new[] { "enabletcpip", "yes" },
                                  new[] { "removedatadir", "1" }, new[] { "nosuchkey", "x" } })
        Assert.False(server.SetConfigurationValue(bad), String.Join("=", bad));
      // Refused values leave the earlier settings unchanged.
      Assert.Equal(3307, server.Port);
      Assert.True(server.RemoveDataDirectory);
    }

    [Fact]
    public void ServiceAccountRequirementsAreChecked()
    {
      string file = PrincipalContext.AccountsFile;
      string saved = File.Exists(file) ? File.ReadAllText(file) : null;
      bool hadFolder = Directory.Exists(Path.GetDirectoryName(file));
      string dataDir = TestSupport.NewFolder();
      try
      {
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        // The first line gives user wexadmin, password "pa:ss" (the text between the first and the
        // last ':') and group Administrators; wexuser is in Users and Staff, wexguest only in
        // Guests.
        File.WriteAllLines(file, new[] { "wexadmin:pa:ss:Administrators", "wexuser:pw:Users,Staff", "wexguest:pw:Guests" });
        var server = new ServerConfigurationController { DataDir = dataDir };
        Assert.Equal(ServiceAccountMissingRequirement.None, server.ValidateServiceAccountUser("wexadmin", "pa:ss"));
        // The ".\" prefix is dropped and the name is matched in any case.
        Assert.Equal(ServiceAccountMissingRequirement.None, server.ValidateServiceAccountUser(".\\WexAdmin", "pa:ss"));
        Assert.Equal(ServiceAccountMissingRequirement.InvalidCredentials, server.ValidateServiceAccountUser("wexadmin", "pa"));
        // An unknown user gives InvalidCredentials, just as a wrong password does.
        Assert.Equal(ServiceAccountMissingRequirement.InvalidCredentials, server.ValidateServiceAccountUser("nobody", "pw"));
        // Membership of Guests alone does not give the rights a service account needs.
        Assert.Equal(ServiceAccountMissingRequirement.InsufficientUserRights, server.ValidateServiceAccountUser("wexguest", "pw"));
        // A Users member needs a write rule on the data directory; Mono cannot read directory rules, so none is found.
        Assert.Equal(ServiceAccountMissingRequirement.InsufficientFilesystemAccess, server.ValidateServiceAccountUser("wexuser", "pw"));
        // Staff counts as a group only because a line of the file lists it.
        Assert.True(DirectoryServicesWrapper.TokenExists("Staff"));
        Assert.True(DirectoryServicesWrapper.TokenExists("wexuser"));
        Assert.False(DirectoryServicesWrapper.TokenExists("nobody"));
      }
      finally
      {
        // Puts back the saved file, or removes the file if there was none before.
        if (saved != null) File.WriteAllText(file, saved); else File.Delete(file);
        if (!hadFolder) Directory.Delete(Path.GetDirectoryName(file));
        Directory.Delete(dataDir, true);
      }
    }

    [Fact]
    public void DefaultPortSkipsAPortInUse()
    {
      // Port 0 lets the system pick a free port, and the listener keeps it in use for the whole
      // test.
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      try
      {
        int used = ((IPEndPoint)listener.LocalEndpoint).Port;
        var server = new ServerConfigurationController { Port = used };
        Assert.False(server.PortIsAvailable(used));
        // Moves to a higher port that is free, as the next assertion requires.
        server.SetDefaultPort();
        Assert.True(server.Port > used && server.PortIsAvailable(server.Port));
        int free = server.Port;
        // Run again on a free port, SetDefaultPort keeps that port.
        server.SetDefaultPort();
        Assert.Equal(free, server.Port);
      }
      finally
      {
        listener.Stop();
      }
    }
  }
}
