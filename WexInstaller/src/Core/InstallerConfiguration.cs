/*
 * Holds the installer's settings in static properties: the static constructor reads them from the
 * settings file on first use, and Save writes them back. It also provides paths derived from the
 * program and data folders.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace WexInstaller.Core
{
  /// <summary>
  /// The installer's settings, kept in installer_config.xml in the data folder: ActiveCatalog, Commercial,
  /// DownloadUrl (where products.xml, the packages and the support sign-in are) and InstallRoot (the folder products
  /// are installed under).
  /// </summary>
  public static class InstallerConfiguration
  {
    /// <summary>
    /// CommonApplicationData\MySQL\MySQL Installer, shared by all users; Logger and the manifest,
    /// cache and settings paths are built on it.
    /// </summary>
    internal static readonly string DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MySQL", "MySQL Installer");
    /// <summary>
    /// The folder of the running assembly; the template and role files are looked up in its data
    /// subfolder.
    /// </summary>
    private static readonly string ProgramFolder = Path.GetDirectoryName(typeof(InstallerConfiguration).Assembly.Location);

    static InstallerConfiguration()
    {
      Load();
    }

    public static string ActiveCatalog { get; set; }
    public static bool Commercial { get; private set; }
    internal static string DownloadUrl { get; private set; }
    internal static string InstallRoot { get; private set; }

    public static string TemplateBaseName
    {
      get { return Path.Combine(ProgramFolder, "data", "server-template{0}.ini"); }
    }

    public static string RoleDefinitions
    {
      get { return Path.Combine(ProgramFolder, "data", "RoleDefinitions.xml"); }
    }

    internal static Uri DownloadUri
    {
      get { return new Uri(DownloadUrl.EndsWith("/") ? DownloadUrl : DownloadUrl + "/"); }
    }

    internal static string ManifestFile
    {
      get { return Path.Combine(DataFolder, "products.xml"); }
    }

    internal static string ProductCache
    {
      get { return Path.Combine(DataFolder, "Product Cache"); }
    }

    private static string SettingsFile
    {
      get { return Path.Combine(DataFolder, "installer_config.xml"); }
    }

    public static void Load()
    {
      XElement settings = File.Exists(SettingsFile) ? XElement.Load(SettingsFile) : new XElement("InstallerConfiguration");
      string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
      ActiveCatalog = (string)settings.Element("ActiveCatalog");
      // Missing elements fall back to defaults: Commercial is false, DownloadUrl is the local
      // address, and InstallRoot is Program Files\MySQL.
      Commercial = (bool?)settings.Element("Commercial") ?? false;
      DownloadUrl = (string)settings.Element("DownloadUrl") ?? "http://localhost:8080/";
      // Mono has no Program Files folder.
      InstallRoot = (string)settings.Element("InstallRoot") ?? Path.Combine(programFiles == String.Empty ? "/opt" : programFiles, "MySQL");
    }

    public static void Save()
    {
      Directory.CreateDirectory(DataFolder);
      // A null ActiveCatalog is written as an empty element, which Load reads back as an empty
      // string rather than null.
      new XElement("InstallerConfiguration",
        new XElement("ActiveCatalog", ActiveCatalog ?? String.Empty),
        new XElement("Commercial", Commercial),
        new XElement("DownloadUrl", DownloadUrl),
        new XElement("InstallRoot", InstallRoot)).Save(SettingsFile);
    }
  }
}
