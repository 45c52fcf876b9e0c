// Stands in for the Windows Shell's automation objects (Shell32 interop: Shell, Folder, FolderItem, ShellLinkObject)
// over a start-menu folder of its own, <CommonApplicationData>/WindowsHost/Start Menu (ssfCOMMONSTARTMENU). A link is
// a file named "<name>.lnk" holding the lines "Path=<target>" and "Arguments=<arguments>".
using System;
using System.Collections;
using System.IO;
using System.Linq;

namespace Shell32
{
  public enum ShellSpecialFolderConstants
  {
    ssfCOMMONSTARTMENU = 0x16
  }

  public interface Shell
  {
    Folder NameSpace(object dir);
  }

  public interface Folder
  {
    FolderItems Items();
  }

  public interface Folder2 : Folder
  {
    FolderItem Self { get; }
  }

  public interface FolderItems : IEnumerable
  {
  }

  public interface FolderItem
  {
    bool IsLink { get; }
    string Name { get; }
    string Path { get; }
    object GetLink { get; }
  }

  public interface ShellLinkObject
  {
    string Arguments { get; set; }
    void Save(object file);
  }

  public class ShellClass : Shell
  {
    public static readonly string CommonStartMenu = System.IO.Path.Combine(
      Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "WindowsHost", "Start Menu");

    // A folder that does not exist gives null, as the Shell does; the start menu always exists.
    public Folder NameSpace(object dir)
    {
      string path = dir is ShellSpecialFolderConstants ? Directory.CreateDirectory(CommonStartMenu).FullName : ((string)dir).Replace('\\', '/');
      return Directory.Exists(path) ? new Item(path.TrimEnd('/')) : null;
    }

    private class Item : Folder2, FolderItems, FolderItem, ShellLinkObject
    {
      private readonly string path;

      public Item(string path)
      {
        this.path = path;
        if (this.IsLink)
        {
          string arguments = File.ReadAllLines(path).FirstOrDefault(l => l.StartsWith("Arguments="));
          this.Arguments = arguments == null ? "" : arguments.Substring("Arguments=".Length);
        }
      }

      public FolderItem Self { get { return this; } }
      public bool IsLink { get { return this.path.EndsWith(".lnk", StringComparison.OrdinalIgnoreCase) && File.Exists(this.path); } }
      public string Name { get { return this.IsLink ? System.IO.Path.GetFileNameWithoutExtension(this.path) : System.IO.Path.GetFileName(this.path); } }
      public string Path { get { return this.path; } }
      public object GetLink { get { return this.IsLink ? this : null; } }
      public string Arguments { get; set; }

      public FolderItems Items()
      {
        return this;
      }

      public IEnumerator GetEnumerator()
      {
        return Directory.GetFileSystemEntries(this.path).OrderBy(p => p).Select(p => new Item(p)).GetEnumerator();
      }

      // Writes the link with its new arguments to file, keeping its other lines.
      public void Save(object file)
      {
        string[] lines = File.ReadAllLines(this.path).Where(l => !l.StartsWith("Arguments=")).ToArray();
        File.WriteAllLines(((string)file).Replace('\\', '/'), lines.Concat(new[] { "Arguments=" + this.Arguments }));
      }
    }
  }
}
