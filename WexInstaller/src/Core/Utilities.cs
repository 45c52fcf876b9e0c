using System;
using System.Diagnostics;
using System.IO;

namespace WexInstaller.Core
{
  public static class Utilities
  {
    /// <summary>
    /// Deletes a directory with everything in it; false when it could not be deleted.
    /// </summary>
    public static bool DeleteDirectory(string path)
    {
      try
      {
        Directory.Delete(path, true);
        return true;
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
        return false;
      }
    }

    /// <summary>
    /// Removes the white space a text box entry may carry around its value.
    /// </summary>
    public static string SanitizeEntry(string entry)
    {
      return entry == null ? null : entry.Trim();
    }

    public static void OpenBrowser(string url)
    {
      try
      {
        Process.Start(url);
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
      }
    }
  }
}
