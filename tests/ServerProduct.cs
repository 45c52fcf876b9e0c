/*
 * Sets up, on the local machine, everything the installer console needs to install a server
 * product from a local HTTP server, and undoes it afterwards. The constructor picks a port for the
 * server, zips two package versions into the served folder, starts a DownloadServer over it, and
 * writes the installer's config and manifest into TestSupport.DataFolder. After that, tests can
 * call Install, WriteManifest and the static Console in any order. Dispose cleans up from shared
 * names: the service name, the fixed product codes, the upgrade codes and registry keys of the
 * main and extra products, and the port, which also tags the firewall rule.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using WexInstaller.Core;

namespace Tests
{
  // A server product ("mysql-server" controller) the console installs: its packages 5.6.10 and 5.6.11 (bin/mysqld and
  // bin/mysql_upgrade.exe from stubs/mysqld; the values Location, DataLocation and Version that
  // ServerConfigurationController.Initialize reads), a download server holding them, the manifest (with any extra
  // <Product> entries given) and installer_config.xml, and the start-menu link a server package brings. Dispose
  // stops and deletes its service and removes everything it or the console made.
  public class ServerProduct : IDisposable
  {
    /// <summary>
    /// Service names the Windows service that Dispose and the tests query, and Key is the HKLM key
    /// that every package's package.xml writes its values under.
    /// </summary>
    public const string Id = "wex-server", Service = "MySQL56", Key = @"SOFTWARE\WexServerTest";
    /// <summary>
    /// Both packages and the manifest carry this one upgrade code, so the two packages differ only
    /// in product code and version; Uninstall is prefixed to each product code in Dispose.
    /// </summary>
    const string Upgrade = "{0C0DE000-0000-0000-0000-0000000000A1}", Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
    const string UpgradeCodes = @"SOFTWARE\Classes\Installer\UpgradeCodes\";
    /// <summary>
    /// One product code per package, in the order the constructor builds 5.6.10 and 5.6.11; Dispose
    /// clears the entries for both whether or not they were installed.
    /// </summary>
    static readonly string[] Codes = { "{C0DE0000-0000-0000-0000-0000000000A1}", "{C0DE0000-0000-0000-0000-0000000000A2}" };
    public static readonly string ConsoleExe = Path.Combine(TestSupport.Repo, "WexInstallerConsole", "bin", "Debug", "WexInstallerConsole.exe");
    static readonly string WindowsHostFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "WindowsHost");
    public static readonly string DataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MySQL", "MySQL Server 5.6");
    public static readonly string Ini = Path.Combine(DataDir, "my.ini");
    public static readonly string Link = Path.Combine(WindowsHostFolder, "Start Menu", "Programs", "MySQL", "MySQL Server 5.6", "MySQL 5.6 Command Line Client.lnk");
    /// <summary>
    /// Root is the InstallRoot written into installer_config.xml; Served is the folder the download
    /// server publishes, with packages/ beneath it.
    /// </summary>
    public readonly string Root = TestSupport.NewFolder(), Served = TestSupport.NewFolder();
    public readonly int Port;
    readonly string extra;
    readonly DownloadServer.Server server;

    public ServerProduct(string extraProducts = "")
    {
      extra = extraProducts;
      // Binding to port 0 lets the system pick a free loopback port; the listener is stopped at
      // once so the installed server can take that port, which Install passes on as port=.
      TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      Port = ((IPEndPoint)listener.LocalEndpoint).Port;
      listener.Stop();
      // packages/ matches the url packages/server-{version}.msi that WriteManifest puts in
      // products.xml.
      Directory.CreateDirectory(Path.Combine(Served, "packages"));
      BuildPackage(Codes[0], "5.6.10");
      BuildPackage(Codes[1], "5.6.11");
      // Port 0 here too, so the server reports the port it bound, which is read back below for
      // DownloadUrl.
      server = new DownloadServer.Server(Served, 0);
      server.Start();
      Directory.CreateDirectory(TestSupport.DataFolder);
      File.WriteAllText(Path.Combine(TestSupport.DataFolder, "installer_config.xml"), String.Format(
        "<InstallerConfiguration><DownloadUrl>http://127.0.0.1:{0}/</DownloadUrl><InstallRoot>{1}</InstallRoot></InstallerConfiguration>", server.Port, Root));
      WriteManifest("5.6.10");
      Directory.CreateDirectory(Path.GetDirectoryName(Link));
      // The link starts out naming C:\old\my.ini, so the install test can see the console rewrite
      // it to the new ini.
      File.WriteAllText(Link, "Path=" + Root + "/MySQL Server 5.6/bin/mysql.exe\nArguments=\"--defaults-file=C:\\old\\my.ini\" \"-uroot\" \"-p\"\n");
    }

    /// <summary>
    /// Each .msi is a zip: the two stub binaries under SERVER/bin, matching the manifest's SERVER
    /// feature, plus package.xml with the codes, the version and the registry values, where
    /// [INSTALLDIR] and [DATADIR] are written as literal placeholders.
    /// </summary>
    void BuildPackage(string code, string version)
    {
      using (ZipArchive zip = ZipFile.Open(Path.Combine(Served, "packages", "server-" + version + ".msi"), ZipArchiveMode.Create))
      {
        foreach (string file in new[] { "mysqld", "mysql_upgrade.exe" })
          zip.CreateEntryFromFile(Path.Combine(TestSupport.Repo, "stubs", "mysqld", file), "SERVER/bin/" + file).ExternalAttributes = 0x1ED << 16;
        using (var w = new StreamWriter(zip.CreateEntry("package.xml").Open()))
          w.Write(String.Format("<Package ProductCode=\"{0}\" UpgradeCode=\"{1}\" Name=\"Server\" Version=\"{2}\"><Feature Name=\"SERVER\"/>" +
            "<Registry Key=\"{3}\" Name=\"Location\" Value=\"[INSTALLDIR]\"/><Registry Key=\"{3}\" Name=\"DataLocation\" Value=\"[DATADIR]\" Permanent=\"yes\"/>" +
            "<Registry Key=\"{3}\" Name=\"Version\" Value=\"{2}\"/></Package>", code, Upgrade, version, Key));
      }
    }

    // The installer's products.xml offering the server package of the given version in one catalog.
    public void WriteManifest(string version)
    {
      // {4} inserts the raw extra entries into the Server category, and {5} adds one catalog
      // reference per name found in them: an extra <Product name="a" .../> yields <Product
      // id="a"/> after the server's own.
      File.WriteAllText(Path.Combine(TestSupport.DataFolder, "products.xml"), String.Format(
        "<ProductManifest version=\"1\" format=\"1\"><ProductCategory name=\"Server\"><Product name=\"{0}\" title=\"Server\" version=\"{1}\" " +
        "upgradeCode=\"{2}\" url=\"packages/server-{1}.msi\" subPath=\"MySQL Server 5.6\" registryKey=\"{3}\" controller=\"mysql-server\" " +
        "controllerVersion=\"1\"><Feature name=\"SERVER\" title=\"Server\"/></Product>{4}</ProductCategory><ProductCatalog id=\"main\" " +
        "description=\"Main\"><SetupType name=\"Custom\" shortDescription=\"Chosen products\"/><Product id=\"{0}\"/>{5}</ProductCatalog></ProductManifest>",
        Id, version, Upgrade, Key, extra, String.Concat(Extra("<Product name").Select(name => "<Product id=\"" + name + "\"/>"))));
    }

    // Runs the console with --nowait (and any folder first on PATH); returns its exit code and output.
    public static int Console(string args, out string output, string pathFirst = null)
    {
      return TestSupport.Run(ConsoleExe, args + " --nowait", out output, pathFirst);
    }

    // Installs and configures the server with the given config options (root password given) and users, and any
    // further arguments.
    public int Install(string config, string users, out string output, string pathFirst = null, string more = "")
    {
      // With config "" and users null this gives --config=wex-server:passwd=Secr3t;port=<Port>;
      // and no --user; Secr3t is the password ServerTests.Scalar uses by default.
      return Console(String.Format("--action=install --type=Custom --product={0} --config={0}:passwd=Secr3t;port={1};{2}{3}{4}", Id, Port, config,
        users == null ? "" : " --user=" + Id + ":" + users, more), out output, pathFirst);
    }

    // The values of an attribute in the extra <Product> entries.
    string[] Extra(string attribute)
    {
      // The attribute text goes straight into the pattern, so Extra("<Product name") matches only
      // name attributes directly after "<Product "; with no extra entries it returns an empty
      // array.
      return Regex.Matches(extra, attribute + "=\"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
    }

    /// <summary>
    /// The value names under an upgrade code's key are taken as product codes; a missing key yields
    /// an empty array.
    /// </summary>
    static string[] InstalledCodes(string upgradeCode)
    {
      using (RegistryKey k = Registry.LocalMachine.OpenSubKey(UpgradeCodes + upgradeCode))
        return k == null ? new string[0] : k.GetValueNames();
    }

    public void Dispose()
    {
      server.Stop();
      MySQLServiceControlManager manager = new MySQLServiceControlManager();
      // Stop is called only when the service does not already report Stopped, before its registry
      // key is deleted.
      if (manager.GetServiceStatus(Service) != ServiceControllerStatus.Stopped) manager.Stop(Service);
      Registry.LocalMachine.DeleteSubKeyTree(@"SYSTEM\CurrentControlSet\Services\" + Service, false);
      // Upgrade codes of the extra products plus the server's own.
      string[] upgrades = Extra("upgradeCode").Concat(new[] { Upgrade }).ToArray();
      // Installed codes are read here, before the next loop deletes the UpgradeCodes keys they
      // come from; every DeleteSubKeyTree passes false, so keys that never existed do not throw.
      foreach (string code in Codes.Concat(upgrades.SelectMany(InstalledCodes)))
      {
        Registry.LocalMachine.DeleteSubKeyTree(Uninstall + code, false);
        Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Classes\Installer\Features\" + code, false);
        File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Installer", code + ".msi"));
      }
      foreach (string key in upgrades.Select(u => UpgradeCodes + u).Concat(Extra("registryKey")).Concat(new[] { Key }))
        Registry.LocalMachine.DeleteSubKeyTree(key, false);
      string rules = Path.Combine(WindowsHostFolder, "firewall.rules");
      // Matching "port=N" plus a tab keeps rules for other ports: with Port 3307, a rule with
      // port=33070 is left alone.
      if (File.Exists(rules)) File.WriteAllLines(rules, File.ReadAllLines(rules).Where(r => !r.Contains("port=" + Port + "\t")));
      // Removes the service's files, such as mysql56.pid, which ServerTests reads.
      if (Directory.Exists(Path.Combine(WindowsHostFolder, "services")))
        foreach (string f in Directory.GetFiles(Path.Combine(WindowsHostFolder, "services"), Service.ToLowerInvariant() + ".*")) File.Delete(f);
      foreach (string f in new[] { "installer_config.xml", "products.xml", "installer.log" }) File.Delete(Path.Combine(TestSupport.DataFolder, f));
      // The exception filter catches IOException only while i < 20, so each folder is retried for
      // up to 20 × 500 ms = 10 s before the next failure propagates.
      foreach (string d in new[] { Path.Combine(TestSupport.DataFolder, "Product Cache"), DataDir, Path.GetDirectoryName(Link), Root, Served })
        // a server that has just stopped may still be closing its files
        for (int i = 0; Directory.Exists(d); i++)
          try { Directory.Delete(d, true); } catch (IOException) when (i < 20) { System.Threading.Thread.Sleep(500); }
    }
  }
}
