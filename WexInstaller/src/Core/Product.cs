/*
 * Describes one product of the manifest and drives its Windows Installer actions. Refresh reads
 * the registry to set Installed, each feature's Installed and ProposedInstalled flags, and
 * CurrentState. ProductManager calls Refresh at load, and RunInstaller calls it again after
 * msiexec.exe exits. Download fills the product cache in the background. MakeChanges and Remove
 * then run msiexec.exe against either the cached package or the installed product code. They call
 * the controller's PreAction first and raise ProductMSIActionCompleted after the refresh, from the
 * Process callback rather than from the caller's call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace WexInstaller.Core
{
  /// <summary>
  /// A product of the manifest. Its installed state comes from what the Windows Installer recorded in the registry:
  /// the product code under Classes\Installer\UpgradeCodes\{upgradeCode}, its version under Uninstall\{code} and its
  /// features under Classes\Installer\Features\{code}.
  /// </summary>
  public class Product
  {
    private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
    private const string UpgradeCodesKey = @"SOFTWARE\Classes\Installer\UpgradeCodes\";
    private const string FeaturesKey = @"SOFTWARE\Classes\Installer\Features\";
    /// <summary>
    /// Product code found by the last Refresh, or null when the upgrade code's key has no value;
    /// Remove and MakeChanges hand it to msiexec.exe.
    /// </summary>
    private string productCode;

    [XmlAttribute("name")]
    public string Name { get; set; }

    [XmlAttribute("title")]
    public string Title { get; set; }

    [XmlAttribute("version")]
    public string Version { get; set; }

    [XmlAttribute("upgradeCode")]
    public string UpgradeCode { get; set; }

    /// <summary>
    /// The package's path relative to the download url of InstallerConfiguration.
    /// </summary>
    [XmlAttribute("url")]
    public string Url { get; set; }

    [XmlAttribute("subPath")]
    public string ProductSubPath { get; set; }

    /// <summary>
    /// The registry key (under HKLM) where the package writes its values (Location, DataLocation, Version...).
    /// </summary>
    [XmlAttribute("registryKey")]
    public string RegistryKey { get; set; }

    [XmlAttribute("commercial")]
    public bool IsCommercialProduct { get; set; }

    /// <summary>
    /// Key and version of the [ProductConfiguration] attribute of the product's configuration controller.
    /// </summary>
    [XmlAttribute("controller")]
    public string ControllerKey { get; set; }

    [XmlAttribute("controllerVersion")]
    public int ControllerVersion { get; set; }

    [XmlElement("Feature")]
    public List<ProductFeature> Features { get; set; } = new List<ProductFeature>();

    [XmlIgnore]
    public ProductConfigurationController Controller { get; internal set; }

    [XmlIgnore]
    public bool Installed { get; private set; }

    [XmlIgnore]
    public ProductState CurrentState { get; private set; }

    [XmlIgnore]
    public bool ProposedInstalled { get; set; }

    [XmlIgnore]
    public bool UseCurrentlyInstalledPackage { get; set; }

    public event DownloadProgressChangedEventHandler DownloadProductProgressChanged;
    public event AsyncCompletedEventHandler DownloadProductCompleted;
    public event EventHandler<ProductMSIActionProgressEventArgs> ProductMSIActionProgressChanged;
    public event EventHandler<ProductMSIActionCompletedEventArgs> ProductMSIActionCompleted;

    public bool IsUpgrade
    {
      // Both older-version states count as an upgrade, so MakeChanges lists every proposed feature
      // in ADDLOCAL and removes none.
      get { return CurrentState == ProductState.StatusUpgrade || CurrentState == ProductState.Update; }
    }

    public bool IsServerProduct
    {
      // False when the product has no controller at all.
      get { return Controller is ServerProductConfigurationController; }
    }

    public string InstallationPath
    {
      get { return InstallerConfiguration.InstallRoot; }
    }

    /// <summary>
    /// True once the package named by Url is in the product cache, for example after a successful
    /// Download.
    /// </summary>
    public bool FoundLocal
    {
      get { return File.Exists(CachedPackage); }
    }

    private string CachedPackage
    {
      // Only the file name of Url is kept, so a Url of "a/b/pkg.msi" maps to ProductCache\pkg.msi.
      get { return Path.Combine(InstallerConfiguration.ProductCache, Path.GetFileName(Url)); }
    }

    public IEnumerable<ProductFeature> GetProductFeatures()
    {
      return Features;
    }

    /// <summary>
    /// Flattens the feature tree with an explicit stack. For Features [A, B], where A has child A1,
    /// the result is B, A, A1: the order is depth-first but reversed at each level, because the
    /// stack pops the last pushed first.
    /// </summary>
    public List<ProductFeature> GetAllProductFeatures()
    {
      List<ProductFeature> all = new List<ProductFeature>();
      Stack<ProductFeature> open = new Stack<ProductFeature>(Features);
      while (open.Count > 0)
      {
        ProductFeature f = open.Pop();
        all.Add(f);
        f.Features.ForEach(open.Push);
      }
      return all;
    }

    /// <summary>
    /// Returns null when the key or the value is missing; any other value is turned into text with
    /// ToString.
    /// </summary>
    public string GetInstalledProductRegistryKey(string valueName)
    {
      using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RegistryKey ?? String.Empty))
      {
        object value = key == null ? null : key.GetValue(valueName);
        return value == null ? null : value.ToString();
      }
    }

    /// <summary>
    /// Reads the installed state from the registry. keepState leaves CurrentState (and so IsUpgrade) as it was, so
    /// the controller's PostAction still sees the upgrade it follows.
    /// </summary>
    internal void Refresh(bool keepState)
    {
      // The installed product codes are the value names under the upgrade code's key; only the
      // first one found is used.
      using (RegistryKey codes = Registry.LocalMachine.OpenSubKey(UpgradeCodesKey + UpgradeCode))
      {
        productCode = codes == null ? null : codes.GetValueNames().FirstOrDefault();
      }
      Installed = productCode != null;
      string[] features = new string[0];
      // Without a product code no feature key is opened, so every feature below ends up not
      // installed.
      using (RegistryKey key = Installed ? Registry.LocalMachine.OpenSubKey(FeaturesKey + productCode) : null)
      {
        if (key != null)
        {
          features = key.GetValueNames();
        }
      }
      foreach (ProductFeature f in GetAllProductFeatures())
      {
        // ProposedInstalled is reset to the installed state, so a selection made before the
        // refresh is dropped.
        f.ProposedInstalled = f.Installed = features.Contains(f.Name);
      }
      if (keepState)
      {
        return;
      }
      CurrentState = ProductState.Absent;
      if (Installed)
      {
        // new Version throws when the manifest's version is not in dotted numeric form.
        Version mine = new Version(Version);
        // A missing DisplayVersion value reads as 0.0. Example with manifest 5.5.8: installed
        // 5.5.8 or newer gives Installed, 5.5.6 gives Update (same major.minor), and 5.1.50 gives
        // StatusUpgrade.
        Version installed = new Version(Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + UninstallKey + productCode, "DisplayVersion", "0.0").ToString());
        if (installed >= mine)
        {
          CurrentState = ProductState.Installed;
        }
        else
        {
          CurrentState = (installed.Major == mine.Major && installed.Minor == mine.Minor) ? ProductState.Update : ProductState.StatusUpgrade;
        }
      }
    }

    /// <summary>
    /// Fills the product cache from the download url, asynchronously; the session cookies go along for commercial
    /// packages.
    /// </summary>
    public void Download()
    {
      // The download goes to a .part file, which replaces the cached package only on success, so a
      // failed or cancelled download leaves no partial file under the package's name.
      Directory.CreateDirectory(InstallerConfiguration.ProductCache);
      string part = CachedPackage + ".part";
      WebClient client = ProductManager.NewWebClient();
      client.DownloadProgressChanged += (s, e) =>
      {
        if (DownloadProductProgressChanged != null)
        {
          DownloadProductProgressChanged(this, e);
        }
      };
      client.DownloadFileCompleted += (s, e) =>
      {
        // Disposed here, once the download has ended; Download keeps no other reference to the
        // client.
        client.Dispose();
        AsyncCompletedEventArgs result = e;
        try
        {
          if (e.Error == null && !e.Cancelled)
          {
            File.Delete(CachedPackage);
            File.Move(part, CachedPackage);
          }
          else
          {
            Logger.LogError(String.Format("Download of {0} failed: {1}", Name, e.Error));
            File.Delete(part);
          }
        }
        catch (IOException ex)
        {
          // An I/O error while moving or deleting replaces the download's own result in the
          // completed event.
          result = new AsyncCompletedEventArgs(ex, false, null);
        }
        if (DownloadProductCompleted != null)
        {
          DownloadProductCompleted(this, result);
        }
      };
      // Url is resolved against DownloadUri with standard Uri rules, so a relative Url keeps the
      // base path only up to its last slash.
      client.DownloadFileAsync(new Uri(InstallerConfiguration.DownloadUri, Url), part);
    }

    /// <summary>
    /// Installs, upgrades or changes the features to match the proposed ones. A product not installed with no
    /// feature proposed gets every feature.
    /// </summary>
    public void MakeChanges()
    {
      List<ProductFeature> all = GetAllProductFeatures();
      if (!Installed && !all.Exists(f => f.ProposedInstalled))
      {
        // A fresh product whose features nobody selected installs all of them; once any feature is
        // proposed, only the proposed ones go into ADDLOCAL.
        all.ForEach(f => f.ProposedInstalled = true);
      }
      bool upgrade = IsUpgrade;
      // Example: features A, B and C, with {A, B} installed and {A, C} proposed. A plain change
      // gives ADDLOCAL=C REMOVE=B; an upgrade gives ADDLOCAL=A,C and no REMOVE.
      string add = String.Join(",", all.Where(f => f.ProposedInstalled && (upgrade || !f.Installed)).Select(f => f.Name));
      string remove = upgrade ? "" : String.Join(",", all.Where(f => !f.ProposedInstalled && f.Installed).Select(f => f.Name));
      // Only a change to an installed product, not an upgrade, may run through its product code
      // instead of the cached package.
      string package = (UseCurrentlyInstalledPackage && Installed && !upgrade) ? productCode : CachedPackage;
      // Both folders end in a trailing separator. INSTALLDIR lies under InstallRoot and DATADIR
      // under the common application data folder, each followed by ProductSubPath.
      string args = String.Format("/i \"{0}\" /qn INSTALLDIR=\"{1}\" DATADIR=\"{2}\"", package,
        Path.Combine(InstallationPath, ProductSubPath) + Path.DirectorySeparatorChar,
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MySQL", ProductSubPath) + Path.DirectorySeparatorChar);
      if (add.Length > 0)
      {
        args += " ADDLOCAL=" + add;
      }
      if (remove.Length > 0)
      {
        args += " REMOVE=" + remove;
      }
      // The upgrade flag becomes Refresh's keepState, so after an upgrade CurrentState still
      // reports it.
      RunInstaller(args, upgrade);
    }

    public void Remove()
    {
      // Removing lasts until msiexec.exe exits, when Refresh(false) sets the state from the
      // registry again.
      CurrentState = ProductState.Removing;
      RunInstaller(String.Format("/x {0} /qn", productCode), false);
    }

    /// <summary>
    /// Runs msiexec.exe after the controller's PreAction and raises the progress and completed events when it exits.
    /// </summary>
    private void RunInstaller(string args, bool keepState)
    {
      if (Controller != null)
      {
        Controller.PreAction();
      }
      Logger.LogInformation("msiexec.exe " + args);
      Process msiexec = new Process();
      // UseShellExecute is off so msiexec.exe starts directly; Exited is raised only because
      // EnableRaisingEvents is set.
      msiexec.StartInfo = new ProcessStartInfo("msiexec.exe", args) { UseShellExecute = false };
      msiexec.EnableRaisingEvents = true;
      // Runs when msiexec.exe exits. The exit code must be read before Dispose. Refresh runs
      // before the events so that handlers see the new state, and any nonzero code is reported as
      // an error.
      msiexec.Exited += (s, e) =>
      {
        int code = msiexec.ExitCode;
        msiexec.Dispose();
        Refresh(keepState);
        RaiseMSIActionCompleted(code == 0 ? null : new Exception(String.Format("msiexec.exe {0} failed with exit code {1}", args, code)));
      };
      try
      {
        msiexec.Start();
      }
      catch (Win32Exception ex)
      {
        // When msiexec.exe cannot start, the same refresh and completion follow at once on the
        // caller's thread.
        Refresh(keepState);
        RaiseMSIActionCompleted(ex);
      }
    }

    /// <summary>
    /// Progress is reported once, at 100, just before completion, whether the action failed or not.
    /// </summary>
    private void RaiseMSIActionCompleted(Exception error)
    {
      if (error != null)
      {
        Logger.LogException(error);
      }
      if (ProductMSIActionProgressChanged != null)
      {
        ProductMSIActionProgressChanged(this, new ProductMSIActionProgressEventArgs(100));
      }
      if (ProductMSIActionCompleted != null)
      {
        ProductMSIActionCompleted(this, new ProductMSIActionCompletedEventArgs(error));
      }
    }
  }
}
