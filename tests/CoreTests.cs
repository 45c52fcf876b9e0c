/*
 * Each test gets a fresh fixture, because xUnit creates a new instance per test and disposes it
 * afterwards. The constructor zips five packages into a served folder, writes an accounts file and
 * a served manifest, starts a download server, and writes the installer's configuration and a
 * local manifest. Dispose deletes the registry keys, cached packages, data files and folders a run
 * can leave. Tests drive the console executable through Run, then check its effects with Has for
 * installed files and InstalledCode for Uninstall keys. The helpers pick products by their index
 * in Packages.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Microsoft.Win32;
using WexInstaller.Core;
using Xunit;

namespace Tests
{
  // The console's jobs run as the README runs them, against a download server, a manifest and packages made here.
  public class CoreTests : IDisposable
  {
    /// <summary>
    /// Appending a product code gives that product's key under HKLM; InstalledCode treats the key's
    /// presence as installed, and the upgrade test reads its DisplayVersion.
    /// </summary>
    const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
    /// <summary>
    /// served is the folder the download server is given; root becomes InstallRoot, so Has looks
    /// for installed files in root's per-product subfolders.
    /// </summary>
    readonly string served = TestSupport.NewFolder(), root = TestSupport.NewFolder();
    readonly DownloadServer.Server server;

    // name, product code, upgrade code, version, package features
    static readonly string[][] Packages =
    {
      new[] { "tool", "{C0DE0000-0000-0000-0000-000000000001}", "{0C0DE000-0000-0000-0000-000000000001}", "1.0.0", "MAIN DOCS HIDDEN" },
      new[] { "tool-1.1", "{C0DE0000-0000-0000-0000-000000000002}", "{0C0DE000-0000-0000-0000-000000000001}", "1.1.0", "MAIN DOCS HIDDEN" },
      new[] { "extra", "{C0DE0000-0000-0000-0000-000000000003}", "{0C0DE000-0000-0000-0000-000000000003}", "2.0.0", "MAIN" },
      new[] { "pro", "{C0DE0000-0000-0000-0000-000000000004}", "{0C0DE000-0000-0000-0000-000000000004}", "3.0.0", "MAIN" },
      new[] { "newer", "{C0DE0000-0000-0000-0000-000000000005}", "{0C0DE000-0000-0000-0000-000000000005}", "1.0.0", "MAIN" },
    };

    public CoreTests()
    {
      // Both folders must exist before BuildPackage, since ZipFile.Open in Create mode does not
      // create missing directories.
      Directory.CreateDirectory(Path.Combine(served, "packages"));
      Directory.CreateDirectory(Path.Combine(served, "commercial"));
      // Only pro goes under commercial, matching its manifest url commercial/pro.msi; tool-1.1
      // shares tool's upgrade code, so the upgrade test can replace one with the other.
      foreach (string[] p in Packages)
        BuildPackage(Path.Combine(served, p[0] == "pro" ? "commercial" : "packages", p[0] + ".msi"), p);
      // The one account written here is the one CommercialProductNeedsAcceptedSignIn signs in
      // with.
      File.WriteAllText(Path.Combine(served, "accounts.txt"), "alice:secret\n");
      // The served manifest lists newer, but the local one written below does not, so only a run
      // that fetches the served manifest reports newer.
      File.WriteAllText(Path.Combine(served, "products.xml"), Manifest("1.0.0", true));
      server = new DownloadServer.Server(served, 0);
      server.Start();
      Directory.CreateDirectory(TestSupport.DataFolder);
      // The configuration uses server.Port rather than the 0 passed in, and gains an ActiveCatalog
      // element once an install saves it.
      File.WriteAllText(Path.Combine(TestSupport.DataFolder, "installer_config.xml"), String.Format(
        "<InstallerConfiguration><DownloadUrl>http://127.0.0.1:{0}/</DownloadUrl><InstallRoot>{1}</InstallRoot></InstallerConfiguration>",
        server.Port, root));
      File.WriteAllText(Path.Combine(TestSupport.DataFolder, "products.xml"), Manifest("1.0.0", false));
    }

    /// <summary>
    /// Every cleanup step tolerates leftovers that a test never created: DeleteSubKeyTree with
    /// false and File.Delete do nothing when the target is missing.
    /// </summary>
    public void Dispose()
    {
      server.Stop();
      foreach (string[] p in Packages)
      {
        Registry.LocalMachine.DeleteSubKeyTree(Uninstall + p[1], false);
        Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Classes\Installer\Features\" + p[1], false);
        // tool and tool-1.1 share an upgrade code, so this key is deleted twice; the false flag
        // makes the second call a no-op.
        Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Classes\Installer\UpgradeCodes\" + p[2], false);
        // Removes the package copy kept under CommonApplicationData\Installer, which is named by
        // product code.
        File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Installer", p[1] + ".msi"));
      }
      // Holds the Location and Version values that each package's Registry elements write.
      Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\WexCoreTest", false);
      foreach (string f in new[] { "installer_config.xml", "products.xml", "installer.log" })
        File.Delete(Path.Combine(TestSupport.DataFolder, f));
      // Directory.Delete throws on a missing folder, and a test that downloads nothing leaves no
      // Product Cache.
      if (Directory.Exists(Path.Combine(TestSupport.DataFolder, "Product Cache")))
        Directory.Delete(Path.Combine(TestSupport.DataFolder, "Product Cache"), true);
      Directory.Delete(served, true);
      Directory.Delete(root, true);
    }

    // A package of the msiexec stand-in: package.xml plus one file per feature.
    static void BuildPackage(string path, string[] p)
    {
      // The archive holds package.xml plus one entry per feature. For example, "MAIN DOCS HIDDEN"
      // gives MAIN/main.txt, DOCS/docs.txt and HIDDEN/hidden.txt, and each entry's text is the
      // package name.
      using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
      {
        var xml = new StringBuilder(String.Format("<Package ProductCode=\"{0}\" UpgradeCode=\"{1}\" Name=\"{2}\" Version=\"{3}\">", p[1], p[2], p[0], p[3]));
        foreach (string f in p[4].Split(' '))
        {
          xml.AppendFormat("<Feature Name=\"{0}\"/>", f);
          using (var w = new StreamWriter(zip.CreateEntry(f + "/" + f.ToLower() + ".txt").Open()))
            w.Write(p[0]);
        }
        // The key uses the name before '-', so tool-1.1 writes to the same WexCoreTest\tool key as
        // tool; InstallFull expects [INSTALLDIR] to be written as root/Tool/.
        xml.AppendFormat("<Registry Key=\"SOFTWARE\\WexCoreTest\\{0}\" Name=\"Location\" Value=\"[INSTALLDIR]\"/>", p[0].Split('-')[0]);
        xml.AppendFormat("<Registry Key=\"SOFTWARE\\WexCoreTest\\{0}\" Name=\"Version\" Value=\"{1}\"/></Package>", p[0].Split('-')[0], p[3]);
        // package.xml is written last so that every Feature element and the closing Package tag
        // from the line above are already in the builder.
        using (var w = new StreamWriter(zip.CreateEntry("package.xml").Open()))
          w.Write(xml);
      }
    }

    /// <summary>
    /// "1.0.0" points tool's url at tool.msi, and any other value points it at tool-1.1.msi, with
    /// toolVersion written as the version either way.
    /// </summary>
    static string Manifest(string toolVersion, bool withNewer)
    {
      string tool = toolVersion == "1.0.0" ? "tool" : "tool-1.1";
      // DOCS is nested inside MAIN and HIDDEN has display="0", which is what the list test checks.
      // The main catalog's Full type names only tool and extra, so pro installs only when it is
      // named.
      return "<ProductManifest version=\"1\" format=\"1\">" +
        "<ProductCategory name=\"Applications\">" +
        "<Product name=\"tool\" title=\"Tool\" version=\"" + toolVersion + "\" upgradeCode=\"" + Packages[0][2] + "\" url=\"packages/" + tool + ".msi\" subPath=\"Tool\" registryKey=\"SOFTWARE\\WexCoreTest\\tool\">" +
        "<Feature name=\"MAIN\" title=\"Main\"><Feature name=\"DOCS\" title=\"Docs\"/></Feature><Feature name=\"HIDDEN\" display=\"0\"/></Product>" +
        "<Product name=\"extra\" title=\"Extra\" version=\"2.0.0\" upgradeCode=\"" + Packages[2][2] + "\" url=\"packages/extra.msi\" subPath=\"Extra\"><Feature name=\"MAIN\"/></Product>" +
        "<Product name=\"pro\" title=\"Pro\" version=\"3.0.0\" upgradeCode=\"" + Packages[3][2] + "\" url=\"commercial/pro.msi\" subPath=\"Pro\" commercial=\"true\"><Feature name=\"MAIN\"/></Product>" +
        (withNewer ? "<Product name=\"newer\" title=\"Newer\" version=\"1.0.0\" upgradeCode=\"" + Packages[4][2] + "\" url=\"packages/newer.msi\" subPath=\"Newer\"/>" : "") +
        "</ProductCategory>" +
        "<ProductCatalog id=\"main\" description=\"Main catalog\"><SetupType name=\"Full\" shortDescription=\"Everything free\" products=\"tool extra\"/>" +
        "<SetupType name=\"Custom\" shortDescription=\"Chosen products\"/><Product id=\"tool\"/><Product id=\"extra\"/><Product id=\"pro\"/>" +
        (withNewer ? "<Product id=\"newer\"/>" : "") + "</ProductCatalog>" +
        "<ProductCatalog id=\"second\" description=\"Second catalog\"><SetupType name=\"Full\" products=\"extra\"/><Product id=\"extra\"/></ProductCatalog>" +
        "</ProductManifest>";
    }

    static string Run(string args, int expected)
    {
      string output;
      // --nowait is always appended; the assert message carries both the exit code and the full
      // output.
      int code = TestSupport.Run(ServerProduct.ConsoleExe, args + " --nowait", out output);
      Assert.True(code == expected, "exit " + code + ":\n" + output);
      return output;
    }

    static bool InstalledCode(string code)
    {
      // A using statement over a null key skips Dispose, so a missing key just returns false.
      using (RegistryKey k = Registry.LocalMachine.OpenSubKey(Uninstall + code))
        return k != null;
    }

    /// <summary>
    /// product is the manifest's subPath folder, such as Tool, not the product name.
    /// </summary>
    bool Has(string product, string file)
    {
      return File.Exists(Path.Combine(root, product, file));
    }

    [Theory]
    [InlineData("--help", "Usage: --action=<Action Name>")]
    [InlineData("--action=bogus", "Invalid action argument supplied.")]
    [InlineData("--action=install", "Custom setup type requires at least one product argument.")]
    [InlineData("--action=install --type=Nope --product=tool", "Invalid Setup Type supplied.")]
    [InlineData("--action=list stray", "Bad command line input.")]
    [InlineData("--action=list --mos=user=alice,secret", "Invalid MOS credentials")]
    public void HelpAndUsageErrorsExitOneWithHelp(string args, string message)
    {
      // Every usage error exits 1 with the given message somewhere in its output.
      Assert.Contains(message, Run(args, 1));
    }

    [Fact]
    public void ListShowsCatalogsSetupTypesProductsAndVisibleFeatures()
    {
      string output = Run("--action=list", 0);
      Assert.Contains(" main - Main catalog", output);
      Assert.Contains(" second - Second catalog", output);
      Assert.Contains("  Full - Everything free", output);
      Assert.Contains("   tool : has the following features", output);
      // Carriage returns are stripped so the check works with either line ending; DOCS is indented
      // one column deeper than MAIN, following the manifest's nesting.
      Assert.Contains("    MAIN\n     DOCS\n", output.Replace("\r", ""));
      // HIDDEN has display="0", so neither the feature list nor any other line shows it.
      Assert.DoesNotContain("HIDDEN", output);
    }

    [Fact]
    public void InstallFullDownloadsInstallsAndSavesConfiguration()
    {
      string output = Run("--action=install --type=Full", 0);
      Assert.Contains("Downloading tool: ", output);
      Assert.True(Has("Tool", "main.txt") && Has("Tool", "docs.txt") && Has("Extra", "main.txt"));
      // pro is not in Full's product list, so Full leaves it uninstalled.
      Assert.True(InstalledCode(Packages[0][1]) && InstalledCode(Packages[2][1]) && !InstalledCode(Packages[3][1]));
      Assert.Equal(Path.Combine(root, "Tool") + "/", Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\WexCoreTest\tool", "Location", null));
      Assert.Contains("<ActiveCatalog>main</ActiveCatalog>", File.ReadAllText(Path.Combine(TestSupport.DataFolder, "installer_config.xml")));
      output = Run("--action=status", 0);
      Assert.Contains("tool                    : Installed.", output);
      // Status pads product names into a fixed-width column; pro is reported but needs download.
      Assert.Contains("pro                     : Requires download Found in active catalog.", output);
    }

    [Fact]
    public void InstallCustomTakesNamedFeatureAndHiddenOnes()
    {
      Run("--action=install --type=Custom --product=tool:DOCS", 0);
      // HIDDEN is installed although only DOCS was named.
      Assert.True(Has("Tool", "docs.txt") && Has("Tool", "hidden.txt"));
      // MAIN stays out even though DOCS is nested under it, and extra is not touched.
      Assert.False(Has("Tool", "main.txt") || InstalledCode(Packages[2][1]));
    }

    [Fact]
    public void InstallOnExistingSetupChangesFeatures()
    {
      Run("--action=install --type=Custom --product=tool:DOCS", 0);
      // With no --type, the existing setup is changed. Naming MAIN adds it, keeps DOCS and drops
      // HIDDEN, as the next two asserts show.
      Run("--action=install --product=tool:MAIN", 0);
      Assert.True(Has("Tool", "main.txt") && Has("Tool", "docs.txt"));
      Assert.False(Has("Tool", "hidden.txt"));
      Assert.False(InstalledCode(Packages[2][1]));
      // Naming HIDDEN again brings it back while MAIN and DOCS stay.
      Run("--action=install --product=tool:MAIN,HIDDEN", 0);
      Assert.True(Has("Tool", "main.txt") && Has("Tool", "docs.txt") && Has("Tool", "hidden.txt"));
      // A product without a configuration controller takes no config values.
      Assert.Contains("Error invalid config argument foo=bar", Run("--action=install --product=extra --config=extra:foo=bar", 1));
    }

    [Fact]
    public void RemoveOneProductThenAll()
    {
      Run("--action=install --type=Full", 0);
      // Removing one product clears its Uninstall key, its folder and its registry value, and
      // leaves extra installed.
      Run("--action=remove --product=tool", 0);
      Assert.False(InstalledCode(Packages[0][1]) || Directory.Exists(Path.Combine(root, "Tool")));
      Assert.Null(Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\WexCoreTest\tool", "Location", null));
      Assert.True(InstalledCode(Packages[2][1]));
      // With no --product, every remaining product is removed.
      Run("--action=remove", 0);
      Assert.False(InstalledCode(Packages[2][1]) || Directory.Exists(Path.Combine(root, "Extra")));
    }

    [Fact]
    public void UpgradeInstallsNewerManifestVersionOverOlder()
    {
      Run("--action=install --type=Custom --product=tool:DOCS", 0);
      // The local manifest now offers 1.1.0 through tool-1.1.msi, which shares tool's upgrade
      // code.
      File.WriteAllText(Path.Combine(TestSupport.DataFolder, "products.xml"), Manifest("1.1.0", false));
      Assert.Contains("tool                    : Installed Will Upgrade Requires download.", Run("--action=status", 0));
      Run("--action=upgrade", 0);
      // The old product code is gone, the new one reports 1.1.0, and the earlier DOCS-only choice
      // carries over.
      Assert.False(InstalledCode(Packages[0][1]));
      Assert.Equal("1.1.0", Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + Uninstall + Packages[1][1], "DisplayVersion", null));
      Assert.True(Has("Tool", "docs.txt") && !Has("Tool", "main.txt"));
    }

    [Fact]
    public void UpdatesFetchesNewManifestFirst()
    {
      Assert.DoesNotContain("newer", Run("--action=status", 0));
      // --updates fetches the served manifest, which has newer, before status runs.
      string output = Run("--updates --action=status", 0);
      Assert.Contains("Finished downloading new manifest.", output);
      Assert.Contains("newer                   : Requires download Found in active catalog.", output);
    }

    [Fact]
    public void CatalogOptionChoosesCatalogAndRejectsUnknownOne()
    {
      string output = Run("--catalog=second --action=status", 0);
      Assert.Contains("Showing product status for second catalog.", output);
      // The second catalog holds only extra.
      Assert.DoesNotContain("tool", output);
      Assert.Contains("Unknown catalog supplied.", Run("--catalog=nope --action=status", 1));
    }

    [Fact]
    public void CommercialProductNeedsAcceptedSignIn()
    {
      // A wrong password exits 2 and installs nothing.
      Assert.Contains("MOS Credentials are required", Run("--action=install --product=pro --mos=user=alice,pass=wrong", 2));
      Assert.False(InstalledCode(Packages[3][1]));
      Assert.Contains("Login to MOS was successful", Run("--action=install --product=pro --mos=user=alice;pass=secret", 0));
      Assert.True(InstalledCode(Packages[3][1]) && Has("Pro", "main.txt"));
    }

    [Fact]
    public void FailedInstallerRunExitsFour()
    {
      // The first of the two products fails, the second installs.
      File.WriteAllText(Path.Combine(served, "packages", "tool.msi"), "not a package");
      // tool.msi now holds plain text, so its install fails and the run exits 4, yet extra still
      // installs.
      Run("--action=install --type=Full", 4);
      Assert.False(InstalledCode(Packages[0][1]));
      Assert.True(InstalledCode(Packages[2][1]));
    }

    // Update: same major.minor, newer build; StatusUpgrade: newer major or minor; none when the installed one is as new.
    [Theory]
    [InlineData("1.0.5", ProductState.Update, true)]
    [InlineData("1.1.0", ProductState.StatusUpgrade, true)]
    [InlineData("1.0.0", ProductState.Installed, false)]
    public void IsUpgradeComparesManifestWithInstalledVersion(string manifestVersion, ProductState state, bool upgrade)
    {
      string output;
      // Installs tool 1.0.0 through HostTools.exe with an msiexec command line, without going
      // through the console.
      Assert.Equal(0, TestSupport.Run(Path.Combine(TestSupport.Repo, "stubs", "HostTools", "bin", "Debug", "HostTools.exe"),
        "msiexec /i \"" + Path.Combine(served, "packages", "tool.msi") + "\" /qn INSTALLDIR=" + root + "/Tool/", out output));
      // The replace matches version together with tool's upgrade code, so only tool's version
      // changes; its url stays tool.msi.
      File.WriteAllText(Path.Combine(TestSupport.DataFolder, "products.xml"), Manifest("1.0.0", false).Replace("version=\"1.0.0\" upgradeCode=\"" + Packages[0][2], "version=\"" + manifestVersion + "\" upgradeCode=\"" + Packages[0][2]));
      // Configuration and manifest are loaded in-process, so product state is read directly rather
      // than from console output.
      InstallerConfiguration.Load();
      Assert.True(ProductManager.Load(false));
      Product tool = ProductManager.GetProductById("tool");
      Assert.Equal(state, tool.CurrentState);
      Assert.Equal(upgrade, tool.IsUpgrade);
      Assert.False(ProductManager.IsNewSetup);
    }
  }
}
