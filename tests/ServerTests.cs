using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Xml.Serialization;
using Microsoft.Win32;
using MySqlConnector;
using WexInstaller.Core;
using WexInstaller.Plugins;
using Xunit;

namespace Tests
{
  // The server configuration's own pieces: the ini template's formulas and lines, reading an ini back, and a server
  // package's service started through MySQLServiceControlManager on the ini it writes, with the roles' SQL run on it.
  public class ServerTests
  {
    // Writes a template of the given lines into a new folder, processes it and returns the ini's lines.
    static string[] Process(string template, Action<IniTemplate> set = null)
    {
      string dir = TestSupport.NewFolder();
      try
      {
        File.WriteAllText(Path.Combine(dir, "t.ini"), template);
        IniTemplate ini = new IniTemplate(dir, dir, Path.Combine(dir, "t.ini"), dir);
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
      string[] ini = Process("@v = " + formula + "\nv={v}", t => t.ServerType = IniServerType.Server);
      Assert.Equal(new[] { "v=" + expected }, ini);
    }

    [Fact]
    public void TemplateVariablesMemoryAndConditionalLines()
    {
      string[] ini = Process("; dropped\n@a = 2\n@b = a * a + a\n@m = memory\nb={b} port={Port} type={ServerType}\n" +
                             "?LogBin log-bin={LogBin}\n?!EnableNetworking skip-networking\n?EnableNetworking m={m}\n?!SkipInnodb x",
                             t => { t.Port = "3399"; t.LogBin = ""; });
      Assert.Equal(3, ini.Length);
      Assert.Equal("b=6 port=3399 type=Developer", ini[0]);
      Assert.Equal("x", ini[2]);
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
        File.WriteAllText(Path.Combine(dir, "my.ini"), "# ServerType=Dedicated\n[client]\nport=3399\n[mysqld]\nport = \"3399\"\nskip-networking\n");
        IniTemplate ini = new IniTemplate(dir, dir, Path.Combine(dir, "none.ini"), dir);
        Assert.False(ini.IsValid);
        Assert.True(ini.Reconfiguring);
        Assert.Equal("3399", ini.Port);
        Assert.False(ini.EnableNetworking);
        Assert.Equal(IniServerType.Dedicated, ini.ServerType);
        Assert.EndsWith(Path.DirectorySeparatorChar.ToString(), ini.BaseDir);
        File.WriteAllText(Path.Combine(dir, "my.ini"), "[mysqld]\n# skip-networking\n");
        Assert.True(new IniTemplate(dir, dir, "", dir).EnableNetworking);
      }
      finally
      {
        Directory.Delete(dir, true);
      }
    }
  }

  // A server package (bin/mysqld from stubs/mysqld) whose service runs the ini the shipped template gives, as
  // ServerConfigurationController.ProcessTemplate and ProcessService set it up.
  public class ServerServiceFixture : IDisposable
  {
    public readonly string Folder = TestSupport.NewFolder();
    public readonly string Name = "WexTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
    public readonly MySQLServiceControlManager Manager = new MySQLServiceControlManager();
    public readonly IniTemplate Template;
    public readonly int Port;

    public ServerServiceFixture()
    {
      string bin = Path.Combine(Folder, "MySQL Server", "bin");
      Directory.CreateDirectory(bin);
      foreach (string file in new[] { "mysqld", "mysql_upgrade.exe" })
      {
        File.Copy(Path.Combine(TestSupport.Repo, "stubs", "mysqld", file), Path.Combine(bin, file));
      }
      TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      Port = ((IPEndPoint)listener.LocalEndpoint).Port;
      listener.Stop();
      string data = Path.Combine(Folder, "Data Dir") + "\\";
      Template = new IniTemplate(Path.Combine(Folder, "MySQL Server"), data, String.Format(InstallerConfiguration.TemplateBaseName, ""), data);
      Template.ServerType = IniServerType.Developer;
      Template.MyisamUsage = 0.05;
      Template.DefaultStorageEngine = "INNODB";
      Template.DefaultCharacterSet = "utf8";
      Template.NumberConnections = 20;
      Template.InnoDBBPSUsage = 0.50;
      Template.Port = Port.ToString();
      Template.LogError = "\"host.err\"";
      Template.DataDir = Template.DataDir.Replace('\\', '/');
      Template.GeneralLogFile = "\"host.log\"";
      Template.SlowQueryLogFile = "\"host-slow.log\"";
      Template.LongQueryTime = "10";
      Template.LogOutput = "FILE";
      Template.GeneralLog = "1";
      Template.SlowQueryLog = "0";
      Template.LogBin = "\"host-bin\"";
      Template.ProcessTemplate();
      Manager.Add(Name, Name, String.Format("\"{0}bin\\mysqld\" --defaults-file=\"{1}\" {2}", Template.BaseDir, Template.ConfigurationFile, Name),
                  "NT AUTHORITY\\NetworkService", "", true);
      Manager.Start(Name);
    }

    public MySqlCommand Connect()
    {
      MySqlCommand cmd = new MySqlCommand();
      cmd.Connection = new MySqlConnection(String.Format("server=localhost;user id=root;port={0};database=mysql;", Port));
      cmd.Connection.Open();
      return cmd;
    }

    public void Dispose()
    {
      if (Manager.GetServiceStatus(Name) != ServiceControllerStatus.Stopped) Manager.Stop(Name);
      if (Manager.ServiceExists(Name)) Manager.Delete(Name);
      Directory.Delete(Folder, true);
      string run = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "WindowsHost", "services");
      foreach (string file in Directory.GetFiles(run, Name.ToLowerInvariant() + ".*")) File.Delete(file);
    }
  }

  public class ServerServiceTests : IClassFixture<ServerServiceFixture>
  {
    readonly ServerServiceFixture server;

    public ServerServiceTests(ServerServiceFixture server)
    {
      this.server = server;
    }

    static object Scalar(MySqlCommand cmd, string sql)
    {
      cmd.CommandText = sql;
      return cmd.ExecuteScalar();
    }

    [Fact]
    public void ServiceRunsTheWrittenIniWithTheFormulasValues()
    {
      Assert.Equal(ServiceControllerStatus.Running, server.Manager.GetServiceStatus(server.Name));
      Assert.Equal(server.Name, server.Manager.FindServiceName(server.Template.BaseDir.Replace('/', '\\')), true);
      Assert.Contains("--defaults-file=\"" + server.Template.ConfigurationFile + "\" ", server.Manager.BinaryPath(server.Name));
      using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + server.Name))
      {
        Assert.Equal("NT AUTHORITY\\NetworkService", key.GetValue("ObjectName"));
      }
      MySqlCommand cmd = server.Connect();
      double memory = Math.Floor(double.Parse(System.Text.RegularExpressions.Regex.Match(File.ReadAllText("/proc/meminfo"), @"MemTotal:\s*(\d+)").Groups[1].Value) / 1024);
      Assert.Equal(Math.Max(8, Math.Round(memory * 0.125 * 0.5)) * 1024 * 1024, Convert.ToDouble(Scalar(cmd, "SELECT @@innodb_buffer_pool_size")));
      Assert.Equal("20", Scalar(cmd, "SELECT @@max_connections").ToString());
      Assert.Equal("16777216", Scalar(cmd, "SELECT @@tmp_table_size").ToString());
      Assert.Equal("1", Scalar(cmd, "SELECT @@general_log").ToString());
      Assert.Equal("1", Scalar(cmd, "SELECT @@log_bin").ToString());
      cmd.Connection.Close();
    }

    [Fact]
    public void RoleSqlCreatesUsersWithTheirRolesGrants()
    {
      RoleDefinitions roles;
      using (StreamReader reader = new StreamReader(InstallerConfiguration.RoleDefinitions))
      {
        roles = (RoleDefinitions)new XmlSerializer(typeof(RoleDefinitions)).Deserialize(reader);
      }
      List<ServerUser> users = new List<ServerUser>
      {
        new ServerUser { Username = "bob", Host = "localhost", Password = "it's \"P4$$\"", UserRole = roles.Roles.Find(r => r.ID == "DBA") },
        new ServerUser { Username = "winuser", Host = "%", AuthType = ServerAuthType.Windows, UserRole = roles.Roles.Find(r => r.ID == "ReadOnly") },
      };
      MySqlCommand cmd = server.Connect();
      // The loop of ServerConfigurationController.ProccessNewUsers.
      foreach (ServerUser user in users)
      {
        cmd.Parameters.Clear();
        cmd.Parameters.AddWithValue("@userName", user.Username);
        cmd.Parameters.AddWithValue("@hostName", user.Host);
        cmd.Parameters.AddWithValue("@password", user.Password);
        cmd.CommandText = roles.GetCreateUserSQL(user);
        cmd.ExecuteNonQuery();
        foreach (string sql in roles.GetUpdateUserSQL(user))
        {
          cmd.CommandText = sql;
          cmd.ExecuteNonQuery();
        }
      }
      Assert.Equal("GRANT ALL PRIVILEGES ON *.* TO `bob`@`localhost` IDENTIFIED BY PASSWORD '" + Scalar(cmd, "SELECT PASSWORD('it''s \"P4$$\"')") + "' WITH GRANT OPTION",
                   Scalar(cmd, "SHOW GRANTS FOR 'bob'@'localhost'"));
      Assert.Equal("GRANT SELECT, SHOW VIEW ON *.* TO `winuser`@`%` IDENTIFIED VIA unix_socket", Scalar(cmd, "SHOW GRANTS FOR winuser@'%'"));
      cmd.Connection.Close();
      MySqlConnectionStringBuilder bob = new MySqlConnectionStringBuilder(String.Format("server=127.0.0.1;user id=bob;port={0}", server.Port));
      bob.Password = "it's \"P4$$\"";
      new MySqlConnection(bob.ConnectionString).Open();
      Assert.Throws<MySqlException>(() => new MySqlConnection(String.Format("server=127.0.0.1;user id=bob;password=x;port={0}", server.Port)).Open());
    }

    [Fact]
    public void ServiceIsUpdatedRestartedAndStopsWhenAsked()
    {
      Func<object> start = () => Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + server.Name).GetValue("Start");
      server.Manager.Update(server.Name, server.Manager.BinaryPath(server.Name), "", "", true);
      Assert.Equal(2, start());
      server.Manager.Update(server.Name, server.Manager.BinaryPath(server.Name), "", "", false);
      Assert.Equal(3, start());
      server.Manager.Restart(server.Name);
      Assert.Equal(ServiceControllerStatus.Running, server.Manager.GetServiceStatus(server.Name));
      server.Manager.Stop(server.Name);
      Assert.Equal(ServiceControllerStatus.Stopped, server.Manager.GetServiceStatus(server.Name));
      Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", server.Port));
      server.Manager.Start(server.Name);
      Assert.Equal(1L, Convert.ToInt64(Scalar(server.Connect(), "SELECT 1")));
      Assert.Throws<InvalidOperationException>(() => server.Manager.Add(server.Name, server.Name, "x", "", "", true));
      Assert.Equal(ServiceControllerStatus.Stopped, server.Manager.GetServiceStatus("WexTestMissing"));
      Assert.Equal("", server.Manager.BinaryPath("WexTestMissing"));
    }
  }
}
