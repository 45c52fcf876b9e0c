/*
 * Tests the server configuration at two levels. The template tests call IniTemplate directly
 * through Process, which writes a template, renders it and returns the ini lines, so nothing is
 * installed. Those tests check formula precedence, variables, conditional lines and error
 * messages. Each remaining test builds a ServerProduct in a using block and drives the console
 * through Install or Console. It then checks the exit code and output, the written files, the
 * registry, the service manager, and SQL run through Scalar on the chosen port; Dispose clears the
 * machine for the next test.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.ServiceProcess;
using Microsoft.Win32;
using MySqlConnector;
using WexInstaller.Core;
using Xunit;

namespace Tests
{
  // The server configuration: the ini template's formulas and lines, reading an ini back, and the console's server jobs.
  public class ServerTests
  {
    // Writes a template of the given lines into a new folder, processes it and returns the ini's lines.
    static string[] Process(string template, Action<IniTemplate> set = null)
    {
      // The same fresh folder is passed for every folder argument, so the finally block removes
      // both the template and whatever ProcessTemplate writes.
      string dir = TestSupport.NewFolder();
      try
      {
        File.WriteAllText(Path.Combine(dir, "t.ini"), template);
        IniTemplate ini = new IniTemplate(dir, dir, Path.Combine(dir, "t.ini"), dir);
        // A fixed connection count gives formulas that use NumberConnections a known value; set
        // runs afterwards, so a test can override it.
        ini.NumberConnections = 20;
        if (set != null) set(ini);
        ini.ProcessTemplate();
        return File.ReadAllLines(ini.ConfigurationFile);
      }
      finally
      {
        Directory.Delete(dir, true);
      }
    }

    /// <summary>
    /// 2 ^ 3 ^ 2 = 512 means ^ groups from the right (2^9, where left grouping gives 64), and -2 ^
    /// 2 = -4 means ^ binds tighter than unary minus, while 10 - 4 - 3 = 3 and 8 / 4 / 2 = 1 group
    /// from the left. In the min case min(3, 2) is 2, so 5 requires round(2.5) to give 3 and
    /// round(-0.4) to give 0.
    /// </summary>
    [Theory]
    [InlineData("1 + 2 * 3", "7")]
    [InlineData("(1 + 2) * 3", "9")]
    [InlineData("10 - 4 - 3", "3")]
    [InlineData("8 / 4 / 2", "1")]
    [InlineData("2 ^ 3 ^ 2", "512")]
    [InlineData("-2 ^ 2", "-4")]
    [InlineData("2 * -3 + --1", "-5")]
    [InlineData("min(3, max(1, 2)) + round(2.5) + round(-0.4)", "5")]
    [InlineData("sin(0) + cos(0) + tan(pi / 4) - e + e", "2")]
    [InlineData("NumberConnections * (1 + ServerType) - dedicated", "38")]
    [InlineData(".5 * 3", "1.5")]
    public void TemplateFormulasFollowPrecedence(string formula, string expected)
    {
      // @v defines a variable and {v} prints it, so each case renders the single line
      // "v=<result>"; ServerType is set for the NumberConnections case, which with 20 connections
      // expects 38.
      string[] ini = Process("@v = " + formula + "\nv={v}", t => t.ServerType = IniServerType.Server);
      Assert.Equal(new[] { "v=" + expected }, ini);
    }

    [Fact]
    public void TemplateVariablesMemoryAndConditionalLines()
    {
      // The comment line is dropped, b = 2 * 2 + 2 = 6, and ServerType prints its default
      // Developer. The empty LogBin drops its line, and with networking on by default
      // ?!EnableNetworking is dropped while ?EnableNetworking is kept. ?!SkipInnodb keeps x, which
      // leaves three lines.
      string[] ini = Process("; dropped\n@a = 2\n@b = a * a + a\n@m = memory\nb={b} port={Port} type={ServerType}\n" +
                             "?LogBin log-bin={LogBin}\n?!EnableNetworking skip-networking\n?EnableNetworking m={m}\n?!SkipInnodb x",
                             t => { t.Port = "3399"; t.LogBin = ""; });
      Assert.Equal(3, ini.Length);
      Assert.Equal("b=6 port=3399 type=Developer", ini[0]);
      Assert.Equal("x", ini[2]);
      // ini[1] is "m=<memory>"; Substring(2) drops "m=", and only a range from 64 to 1 << 24
      // (16777216) is asserted.
      double memory = double.Parse(ini[1].Substring(2));
      Assert.InRange(memory, 64, 1 << 24);
    }

    [Theory]
    [InlineData("@v = 1 +", "ends too early")]
    [InlineData("@v = (1 + 2", "')' expected")]
    [InlineData("@v = min(1)", "',' expected")]
    [InlineData("@v = sin 1", "'(' expected")]
    [InlineData("@v = 1 2", "unexpected '2'")]
    [InlineData("@v = 1 $ 2", "unexpected '$'")]
    [InlineData("@v = nothing * 2", "unknown name 'nothing'")]
    [InlineData("@v = DataDir", "'DataDir' is not a number")]
    [InlineData("@1 = 2", "@name = expression")]
    [InlineData("v={nothing}", "unknown name 'nothing'")]
    public void TemplateErrorsNameTheLine(string line, string message)
    {
      FormatException error = Assert.Throws<FormatException>(() => Process("; ok\n" + line));
      Assert.Contains("line 2", error.Message);
      Assert.Contains(message, error.Message);
    }

    [Fact]
    public void ExistingIniIsReadBackAndMissingTemplateIsInvalid()
    {
      string dir = TestSupport.NewFolder();
      try
      {
        // The ini gives the server type in a comment, a quoted port under [mysqld] and a bare
        // skip-networking line.
        File.WriteAllText(Path.Combine(dir, "my.ini"), "# ServerType=Dedicated\n[client]\nport=3399\n[mysqld]\nport = \"3399\"\nskip-networking\n");
        // none.ini does not exist, so IsValid is false, yet my.ini is still read back:
        // Reconfiguring is true, the quotes around the port are dropped, skip-networking turns
        // EnableNetworking off and the comment sets ServerType.
        IniTemplate ini = new IniTemplate(dir, dir, Path.Combine(dir, "none.ini"), dir);
        Assert.False(ini.IsValid);
        Assert.True(ini.Reconfiguring);
        Assert.Equal("3399", ini.Port);
        Assert.False(ini.EnableNetworking);
        Assert.Equal(IniServerType.Dedicated, ini.ServerType);
        Assert.EndsWith(Path.DirectorySeparatorChar.ToString(), ini.BaseDir);
        // A commented-out skip-networking must not count, and an empty template path still reads
        // my.ini.
        File.WriteAllText(Path.Combine(dir, "my.ini"), "[mysqld]\n# skip-networking\n");
        Assert.True(new IniTemplate(dir, dir, "", dir).EnableNetworking);
      }
      finally
      {
        Directory.Delete(dir, true);
      }
    }

    // The console's server jobs (install + configure, existing data directory, refusals, list, upgrade, remove), run
    // as the README runs them over a ServerProduct.
    internal static object Scalar(int port, string sql, string user = "root", string password = "Secr3t")
    {
      // The default credentials match the root password Install always passes; each call opens and
      // closes its own connection.
      using (var c = new MySqlConnection(String.Format("server=127.0.0.1;port={0};user id={1};password={2}", port, user, password)))
      {
        c.Open();
        return new MySqlCommand(sql, c).ExecuteScalar();
      }
    }

    static string ServicePid()
    {
      // The pid is compared as text; a different value after the upgrade shows the service process
      // was restarted.
      return File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "WindowsHost", "services", "mysql56.pid"));
    }

    [Fact]
    public void InstallWritesIniStartsServiceSetsRootPasswordAddsUsersOpensFirewallAndUpdatesShortcut()
    {
      using (var server = new ServerProduct())
      {
        string output;
        // servertype=server must show as max_connections=100 both in the ini and on the running
        // server, generallog as @@general_log = 1, and openfirewall as a rule for the port.
        Assert.Equal(0, server.Install("openfirewall=true;generallog=true;servertype=server", "name=bob;host=localhost;role=DBA;password=B0bPass", out output));
        foreach (string e in new[] { "Service started.", "Firewall configuration succeeded.", "User account added", "Successfully configured Start menu shortcut.", "Configuration finished." })
          Assert.Contains(e, output);
        string ini = File.ReadAllText(ServerProduct.Ini);
        Assert.Contains("# ServerType=Server\n", ini);
        Assert.Contains("max_connections=100\n", ini);
        Assert.Equal(server.Port.ToString(), Scalar(server.Port, "SELECT @@port").ToString());
        Assert.Equal("100", Scalar(server.Port, "SELECT @@max_connections").ToString());
        Assert.Equal("1", Scalar(server.Port, "SELECT @@general_log").ToString());
        // Root takes the new password only, and bob has the DBA role's grants.
        Assert.Throws<MySqlException>(() => Scalar(server.Port, "SELECT 1", "root", ""));
        // The expected grant embeds the hash the server itself computes with PASSWORD('B0bPass'),
        // so the check does not depend on the hash format.
        Assert.Equal("GRANT ALL PRIVILEGES ON *.* TO `bob`@`localhost` IDENTIFIED BY PASSWORD '" + Scalar(server.Port, "SELECT PASSWORD('B0bPass')") + "' WITH GRANT OPTION",
                     Scalar(server.Port, "SHOW GRANTS", "bob", "B0bPass"));
        Assert.Contains("--defaults-file=\"" + ServerProduct.Ini + "\" MySQL56", new MySQLServiceControlManager().BinaryPath(ServerProduct.Service));
        Assert.Contains("port=" + server.Port + "\tprofile=ALL\tname=MySQL56", File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "WindowsHost", "firewall.rules")));
        // The constructor wrote C:\old\my.ini into the link; its Arguments must now name the new
        // ini.
        Assert.Contains("Arguments=\"--defaults-file=" + ServerProduct.Ini + "\" \"-uroot\"", File.ReadAllText(ServerProduct.Link));
      }
    }

    [Fact]
    public void InstallOverExistingDataDirWithExistingPasswordCreatesUsers()
    {
      using (var server = new ServerProduct())
      {
        string output;
        // This first install's result is not checked; it only leaves a data directory whose root
        // password is Secr3t.
        server.Install("", null, out output);
        // Remove without removedatadir keeps the data directory, which the next install then
        // finds.
        Assert.Equal(0, ServerProduct.Console("--action=remove --product=" + ServerProduct.Id, out output));
        Assert.True(Directory.Exists(ServerProduct.DataDir));
        // existingpasswd gives the root password stored in that data directory, which is needed to
        // add bob.
        Assert.Equal(0, server.Install("existingpasswd=Secr3t", "name=bob;host=localhost;role=DBA;password=B0bPass", out output));
        Assert.Contains("User account added", output);
        Assert.Equal("bob@localhost", Scalar(server.Port, "SELECT CURRENT_USER()", "bob", "B0bPass"));
      }
    }

    [Theory]
    [InlineData("servertype=huge", null, "Error invalid config argument servertype=huge")]
    [InlineData("removedatadir=true", null, "Invalid configuration option 'removedatadir' supplied for install action.")]
    [InlineData("existingpasswd=Secr3t", null, "Config value existingpasswd was supplied but no existing data directory was found")]
    [InlineData("", "name=bob;host=localhost;role=DBA;password=abc", "Invalid user specified.")]
    [InlineData("", "name=bob;host=localhost;role=Nobody;password=B0bPass", "Error invalid user specified. bob@localhost as Nobody")]
    public void BadServerOptionsAreRefusedBeforeInstalling(string config, string users, string message)
    {
      using (var server = new ServerProduct())
      {
        string output;
        // Exit code 1, no Location value and no data directory together show that each refusal
        // comes before any package is installed.
        Assert.Equal(1, server.Install(config, users, out output));
        Assert.Contains(message, output);
        Assert.Null(Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + ServerProduct.Key, "Location", null));
        Assert.False(Directory.Exists(ServerProduct.DataDir));
      }
    }

    [Fact]
    public void ListPrintsTheServerOptions()
    {
      using (new ServerProduct())
      {
        string output;
        Assert.Equal(0, ServerProduct.Console("--action=list", out output));
        // The multi-line part is compared with carriage returns removed.
        Assert.Contains("   " + ServerProduct.Id + " : has the following features\n    SERVER\n     it has a controller object with the following details.\n" +
                        "      servertype     - Config type [developer|server|dedicated] Default developer.\n", output.Replace("\r", ""));
        Assert.Contains("      port           - Port MySQL Server will use for communication. Default 3306\n", output);
        Assert.Contains("      servicename    - The Service Name. Default MySQL56\n", output);
      }
    }

    [Fact]
    public void UpgradeStopsTheServiceBeforeReplacingThePackageAndStartsItAfter()
    {
      using (var server = new ServerProduct())
      {
        string output;
        server.Install("", null, out output);
        string before = ServicePid();
        // The manifest now offers 5.6.11 under the same upgrade code, newer than the installed
        // 5.6.10.
        server.WriteManifest("5.6.11");
        Assert.Equal(0, ServerProduct.Console("--action=upgrade", out output));
        Assert.Equal("5.6.11", Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + ServerProduct.Key, "Version", null));
        Assert.NotEqual(before, ServicePid());
        Assert.Equal(ServiceControllerStatus.Running, new MySQLServiceControlManager().GetServiceStatus(ServerProduct.Service));
        // After the restart the server still answers on the configured port.
        Assert.Equal(server.Port.ToString(), Scalar(server.Port, "SELECT @@port").ToString());
      }
    }

    [Fact]
    public void RemoveWithRemoveDataDirDeletesServiceFirewallRuleAndData()
    {
      using (var server = new ServerProduct())
      {
        string output;
        Assert.Equal(0, server.Install("openfirewall=true", null, out output));
        string remove = "--action=remove --product=" + ServerProduct.Id + " --config=" + ServerProduct.Id + ":removedatadir=true";
        // Remove takes removedatadir alone, and true or false only.
        foreach (string refused in new[] { remove + ";port=3307", remove.Replace("true", "yes") })
        {
          Assert.Equal(1, ServerProduct.Console(refused, out output));
          // The "yes" variant is told apart from the extra-option variant by its ending.
          Assert.Contains(refused.EndsWith("yes") ? "Invalid value yes suplied for removedatadir config option" : "Too many config options supplied for remove action", output);
        }
        // Both refused runs left the data directory in place.
        Assert.True(Directory.Exists(ServerProduct.DataDir));
        Assert.Equal(0, ServerProduct.Console(remove, out output));
        Assert.Contains("data directory \"" + ServerProduct.DataDir + "/\"... done!", output);
        Assert.False(new MySQLServiceControlManager().ServiceExists(ServerProduct.Service));
        // Once the service is removed nothing listens on the port, so the connect attempt throws.
        Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", server.Port));
        Assert.DoesNotContain("port=" + server.Port + "\t", File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "WindowsHost", "firewall.rules")));
        Assert.False(Directory.Exists(ServerProduct.DataDir));
      }
    }
  }
}
