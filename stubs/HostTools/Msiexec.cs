// Stand-in for the Windows Installer (msiexec.exe). Its package is a zip archive: package.xml
//   <Package ProductCode="{..}" UpgradeCode="{..}" Name=".." Version="1.2.3">
//     <Feature Name="F"/> ...  <Registry Key="SOFTWARE\.." Name="Location" Value="[INSTALLDIR]" [Feature="F"] [Permanent="yes"]/>
// and the files of feature F as the entries under F/, installed into INSTALLDIR ([PROP] in a value is the property's
// value; a Permanent value stays after an uninstall, as a permanent component's does). /i <package or product code>
// [/qn] [PROP=value ...] installs (ADDLOCAL=F,G or ALL; default every feature),
// or changes an installed product's features (ADDLOCAL, REMOVE); an install over another product code of the same
// upgrade code removes that one first. /x <package or product code> uninstalls. Installs are recorded where Windows
// keeps them (HKLM, codes unpacked): Uninstall\<code> (DisplayName, DisplayVersion, InstallLocation, UninstallString,
// LocalPackage: the package cached for later changes), Classes\Installer\UpgradeCodes\<upgrade code> (a value named
// by the product code) and Classes\Installer\Features\<code> (a value for each installed feature).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using Microsoft.Win32;

namespace HostTools
{
  static class Msiexec
  {
    const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
    const string UpgradeCodes = @"SOFTWARE\Classes\Installer\UpgradeCodes\";
    const string Features = @"SOFTWARE\Classes\Installer\Features\";

    public static int Run(string[] args)
    {
      var props = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
      string action = null, target = null;
      for (int i = 0; i < args.Length; i++)
      {
        // Only /i and /x are read here. Every other switch without an equals sign, /qn included,
        // is skipped, so this stub never shows a user interface, whereas msiexec shows its dialogs
        // unless a /q option is given.
        string a = args[i].ToLowerInvariant();
        if ((a == "/i" || a == "/x") && i + 1 < args.Length)
        {
          action = a;
          target = args[++i];
        }
        else if (args[i].Contains("="))
          props[args[i].Substring(0, args[i].IndexOf('='))] = args[i].Substring(args[i].IndexOf('=') + 1);
      }
      if (target == null)
      {
        Console.Error.WriteLine("usage: msiexec /i <package|product code> [/qn] [PROPERTY=value ...] | /x <package|product code>");
        return 1639;
      }
      try
      {
        string package = target.StartsWith("{") ? Value(Uninstall + target, "LocalPackage") : target;
        if (package == null)
        {
          Console.Error.WriteLine("msiexec: product {0} is not installed", target);
          return 1605;
        }
        Apply(package, action == "/x", props);
        return 0;
      }
      catch (Exception e)
      {
        Console.Error.WriteLine("msiexec: " + e.Message);
        return 1603;
      }
    }

    static void Apply(string package, bool uninstall, Dictionary<string, string> props)
    {
      using (ZipArchive zip = ZipFile.OpenRead(package))
      {
        var doc = new XmlDocument();
        using (Stream s = zip.GetEntry("package.xml").Open())
          doc.Load(s);
        XmlElement pkg = doc.DocumentElement;
        string code = pkg.GetAttribute("ProductCode"), upgrade = pkg.GetAttribute("UpgradeCode");
        string[] all = pkg.SelectNodes("Feature").Cast<XmlElement>().Select(f => f.GetAttribute("Name")).ToArray();
        string[] installed = ValueNames(Features + code);
        string location = Value(Uninstall + code, "InstallLocation") ?? (props.ContainsKey("INSTALLDIR") ? props["INSTALLDIR"] : null);
        if (location == null)
          throw new InvalidOperationException("INSTALLDIR is not set");
        props["INSTALLDIR"] = location;
        var keep = new HashSet<string>(installed);
        if (uninstall)
          keep.Clear();
        else
        {
          // Windows Installer removes earlier products of the same upgrade code only as the new
          // package's upgrade settings and RemoveExistingProducts direct. This stub removes every
          // other product code under the upgrade code on any first install, whatever the versions.
          if (installed.Length == 0)
            foreach (string other in ValueNames(UpgradeCodes + upgrade).Where(c => c != code))
              if (Run(new[] { "/x", other, "/qn" }) != 0)
                throw new InvalidOperationException("removing the earlier version " + other + " failed");
          keep.UnionWith(FeatureList(props, "ADDLOCAL", all) ?? (installed.Length == 0 ? all : new string[0]));
          keep.ExceptWith(FeatureList(props, "REMOVE", all) ?? new string[0]);
        }

        foreach (ZipArchiveEntry entry in zip.Entries.Where(e => e.FullName.Contains("/") && !e.FullName.EndsWith("/")))
        {
          string feature = entry.FullName.Substring(0, entry.FullName.IndexOf('/'));
          string file = Path.Combine(location, entry.FullName.Substring(feature.Length + 1));
          if (keep.Contains(feature) && !installed.Contains(feature))
          {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            entry.ExtractToFile(file, true);
            if (((entry.ExternalAttributes >> 16) & 0x40) != 0)
              Process.Start("chmod", "+x \"" + file + "\"").WaitForExit();
          }
          else if (!keep.Contains(feature) && installed.Contains(feature) && File.Exists(file))
            File.Delete(file);
        }
        foreach (XmlElement value in pkg.SelectNodes("Registry"))
        {
          string feature = value.GetAttribute("Feature");
          using (RegistryKey key = Registry.LocalMachine.CreateSubKey(value.GetAttribute("Key")))
          {
            if (keep.Count > 0 && (feature == "" || keep.Contains(feature)))
              key.SetValue(value.GetAttribute("Name"), Resolve(value.GetAttribute("Value"), props));
            else if (value.GetAttribute("Permanent") != "yes")
              key.DeleteValue(value.GetAttribute("Name"), false);
          }
        }

        Registry.LocalMachine.DeleteSubKeyTree(Features + code, false);
        // Windows Installer caches packages under the Windows folder's Installer directory with
        // generated file names. This stub instead keeps each package as <product code>.msi under
        // the common application data folder.
        string cached = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Installer", code + ".msi");
        if (keep.Count == 0)
        {
          Registry.LocalMachine.DeleteSubKeyTree(Uninstall + code, false);
          using (RegistryKey codes = Registry.LocalMachine.CreateSubKey(UpgradeCodes + upgrade))
            codes.DeleteValue(code, false);
          if (ValueNames(UpgradeCodes + upgrade).Length == 0)
            Registry.LocalMachine.DeleteSubKeyTree(UpgradeCodes + upgrade, false);
          foreach (string dir in Directory.Exists(location) ? Directory.GetDirectories(location, "*", SearchOption.AllDirectories).Reverse().Concat(new[] { location }) : new string[0])
            if (!Directory.EnumerateFileSystemEntries(dir).Any())
              Directory.Delete(dir);
          File.Delete(cached);
          return;
        }
        Directory.CreateDirectory(Path.GetDirectoryName(cached));
        if (Path.GetFullPath(package) != Path.GetFullPath(cached))
          File.Copy(package, cached, true);
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Uninstall + code))
        {
          key.SetValue("DisplayName", pkg.GetAttribute("Name"));
          key.SetValue("DisplayVersion", pkg.GetAttribute("Version"));
          key.SetValue("InstallLocation", location);
          key.SetValue("UninstallString", "MsiExec.exe /X" + code);
          key.SetValue("LocalPackage", cached);
        }
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Features + code))
          foreach (string f in keep)
            key.SetValue(f, "");
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UpgradeCodes + upgrade))
          key.SetValue(code, "");
      }
    }

    // The features a property names (ALL = every feature), null when it is not given.
    static string[] FeatureList(Dictionary<string, string> props, string name, string[] all)
    {
      if (!props.ContainsKey(name) || props[name] == "")
        return null;
      string[] names = props[name].Split(',');
      foreach (string n in names.Where(n => n != "ALL" && !all.Contains(n)))
        throw new InvalidOperationException("unknown feature " + n);
      return names.Contains("ALL") ? all : names;
    }

    static string Resolve(string value, Dictionary<string, string> props)
    {
      return System.Text.RegularExpressions.Regex.Replace(value, @"\[(\w+)\]", m => props.ContainsKey(m.Groups[1].Value) ? props[m.Groups[1].Value] : "");
    }

    static string Value(string key, string name)
    {
      using (RegistryKey k = Registry.LocalMachine.OpenSubKey(key))
        return k == null ? null : k.GetValue(name) as string;
    }

    static string[] ValueNames(string key)
    {
      using (RegistryKey k = Registry.LocalMachine.OpenSubKey(key))
        return k == null ? new string[0] : k.GetValueNames();
    }
  }
}
