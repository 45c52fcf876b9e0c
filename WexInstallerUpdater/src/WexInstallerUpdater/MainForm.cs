/*
 * Checks the local product cache for a newer update, downloads it, waits for the installer process
 * to exit, verifies the SHA-1 hash and launches the package with msiexec. MainForm drives these
 * steps from its constructor and event handlers. One timer first serves as a 30-second no-progress
 * timeout and then as a 250 ms poll for the installer process. MirroredWebClient wraps WebClient:
 * it fetches a full URL directly, but first resolves a bare file name into a mirror list whose
 * entries are tried in turn. The request, IP and Mirror classes give the shape of that mirror list
 * XML.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Xml;
using WexInstaller;
using WexInstaller.Core;

namespace WexInstallerUpdater
{
  public partial class MainForm : Form
  {
    /// <summary>
    /// Local path of the downloaded package; StartDownload builds it with the URL's extension, and
    /// it is later hashed and passed to msiexec.
    /// </summary>
    string tempFile;
    WebClient client;
    /// <summary>
    /// Counts 250 ms polling ticks while the installer process is still running; it is reset after
    /// each prompt.
    /// </summary>
    int counter;
    /// <summary>
    /// Guards killProcessTimer_Tick against re-entry while its message box is open, since the modal
    /// dialog keeps dispatching timer ticks.
    /// </summary>
    bool processingTimer;
    ProductManifest manifest;
    MirroredWebClient webClient;


    /// <summary>
    /// Expects a dotted version string such as "1.0.2". Failure paths call Close, which disposes a
    /// form that has not been shown yet, so callers check IsDisposed.
    /// </summary>
    public MainForm(string version) 
    {
      InitializeComponent();

      LoadManifest();
      // LoadManifest closes the form when the cache is missing or unreadable, so stop before
      // manifest is dereferenced.
      if (IsDisposed) return;
      
      Version productVersion = new Version(version);
      Version updateVersion = new Version(manifest.UpdateVersion);      

      // Example: an installed 1.0.2 against a listed 1.1.0 compares greater, so the download
      // starts; an equal or older listing just closes.
      if (updateVersion > productVersion)
        StartDownload();
      else
        Close();
    }

    private void LoadManifest()
    {
      // The cache has a fixed location under the all-users application data folder.
      String file = String.Format("{0}\\MySQL\\MySQL Installer\\products.xml",
                                  Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
      if (!File.Exists(file))
      {
        MessageBox.Show("Unable to locate MySQL Installer product cache");
        Close();
        return;
      }

      try
      {
        XmlSerializer serializer = new XmlSerializer(typeof(ProductManifest));
        using (TextReader reader = new StreamReader(file))
          manifest = (ProductManifest)serializer.Deserialize(reader);
      }
      catch (Exception)
      {
        MessageBox.Show("There was an error loading the MySQL Installer product cache");
        Close();
      }
    }

    private void StartDownload()
    {
      // Takes everything from the last dot on, so "setup.msi" gives ".msi". Only a dot plus three
      // characters is accepted, because it replaces ".tmp" in the temp name below.
      string extension = manifest.UpdateUrl.Substring(manifest.UpdateUrl.LastIndexOf('.'));
      if (extension.Length != 4)
      {
        MessageBox.Show("Bad UpdateURL specified in manifest.");
        Close();
        return;
      }
      // GetTempFileName creates a unique zero-byte file such as tmp1A2B.tmp. That file is deleted
      // and its name reused with the download's extension, e.g. tmp1A2B.msi.
      tempFile = Path.GetTempFileName();
      File.Delete(tempFile);
      tempFile = tempFile.Replace(".tmp", extension);

      webClient = new MirroredWebClient();
      webClient.DownloadProgressChanged += client_DownloadProgressChanged;
      webClient.DownloadFileCompleted += client_DownloadFileCompleted;
      webClient.DownloadFailed += client_DownloadFailed;
      // During the download the timer acts as a 30-second timeout. Progress events restart it, so
      // it fires only after 30 s without progress.
      killProcessTimer.Tick += new EventHandler(downloadUpdate_TimedOut);
      killProcessTimer.Interval = 30000;
      killProcessTimer.Enabled = true;
      webClient.DownloadFileAsync(manifest.UpdateUrl, tempFile);
    }

    void downloadUpdate_TimedOut(object sender, EventArgs e)
    {
      // Reuses the failure path; that handler ignores its sender and arguments.
      client_DownloadFailed(null, EventArgs.Empty);
    }

    void client_DownloadFailed(object sender, EventArgs e)
    {
      // Stops the timer first so no further tick fires while the message box is up.
      killProcessTimer.Enabled = false;
      MessageBox.Show("There was an error downloading the update.  Please contact support.");
      Close();
    }

    void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
    {
      killProcessTimer.Enabled = false;
      if (e.Cancelled)
      {
        MessageBox.Show("The update has been cancelled");
        Close();
        return;
      }

      // Errors reaching here have already used up the mirror fallback inside MirroredWebClient, if
      // one was in use.
      if (e.Error != null)
      {
        client_DownloadFailed(sender, e);
        return;
      }

      client = null;
      // Switches the timer from timeout to polling: every 250 ms killProcessTimer_Tick checks
      // whether the installer process has exited, and only then does Install run.
      killProcessTimer.Interval = 250;
      killProcessTimer.Tick -= new EventHandler(downloadUpdate_TimedOut);
      killProcessTimer.Enabled = true;
    }

    void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
      downloadProgress.Maximum = 100;
      // ProgressPercentage runs from 0 to 100, matching the fixed Maximum.
      downloadProgress.Value = e.ProgressPercentage;
      // Stop followed by Start restarts the 30-second countdown from zero.
      killProcessTimer.Stop();
      killProcessTimer.Start();
    }

    private void Install()
    {
      // The package is launched only if its SHA-1 matches the manifest's UpdateHash.
      if (!VerifyHash())
      {
        MessageBox.Show("Update download failed security check");
        Close();
        return;
      }
      label1.Text = "Installing...";
      downloadProgress.Value = 0;
      
      // The path is quoted so a temp folder containing spaces stays a single argument.
      ProcessStartInfo psi = new ProcessStartInfo("msiexec.exe", "/i \"" + tempFile + "\"");
      Process.Start(psi);
      // Process.Start doesn't wait, so the form closes while msiexec runs on its own.
      Close();
    }

    bool VerifyHash()
    {
      string hash = GetSHAHash(tempFile);
      // The compare is case-sensitive, so the manifest hash must be uppercase hex, the form
      // GetSHAHash produces.
      return String.Compare(hash, manifest.UpdateHash, false) == 0;
    }

    /// <summary>
    /// Returns the file's SHA-1 as 40 uppercase hex digits with no separators, or null if the file
    /// can't be opened or read.
    /// </summary>
    public static string GetSHAHash(string pathName)
    {
      SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
      try
      {
        Stream fStream = new FileStream(pathName, System.IO.FileMode.Open);
        byte[] bHash = sha.ComputeHash(fStream);
        fStream.Close();

        // BitConverter joins byte pairs with dashes, e.g. "0A-1B-..."; removing the dashes leaves
        // "0A1B...".
        string strHash = BitConverter.ToString(bHash);
        strHash = strHash.Replace("-", "");
        return strHash;
      }
      catch (Exception)
      {
        return null;
      }
    }

    private void cancelButton_Click(object sender, EventArgs e)
    {
      // When client is null, cancelling stops the timer and closes the updater immediately.
      if (client == null)
      {
        killProcessTimer.Enabled = false;
        Close();
        return;
      }
      client.CancelAsync();
    }

    private void killProcessTimer_Tick(object sender, EventArgs e)
    {
      // Skips ticks that arrive while an earlier tick is still inside its message box.
      if (processingTimer) return;
      processingTimer = true;

      // Install runs only once no process named WexInstaller is left.
      Process[] p = Process.GetProcessesByName("WexInstaller");
      if (p == null || p.Length == 0)
      {
        killProcessTimer.Enabled = false;
        Install();
      }
      else
      {
        // At 250 ms per tick, 40 ticks is about 10 seconds of waiting before the user is asked
        // whether to keep waiting.
        if (counter == 40)
        {
          DialogResult ret = MessageBox.Show("Do you wish to continue waiting for MySQL Installer to exit?",
            "Contiue waiting",
            MessageBoxButtons.YesNo, MessageBoxIcon.Question);
          if (ret == System.Windows.Forms.DialogResult.No)
          {
            Close();
            // Clears the flag before returning so this early exit doesn't block later ticks.
            processingTimer = false;
            return;
          }
          // Answering Yes starts another 40-tick round, and the next tick resets the label because
          // counter is 0.
          counter = 0;
        }
        else
        {
          if (counter == 0)
            label1.Text = "Waiting for the MySQL Installer to exit";
          else if (counter % 4 == 0)
          {
            label1.Text += ".";
          }
          counter++;
        }
      }

      processingTimer = false;
    }
  }

  /// <summary>
  /// Downloads a file either straight from a URL or through a mirror list. It forwards progress and
  /// completion from the wrapped WebClient, and raises DownloadFailed when the list can't be
  /// fetched or no source is left.
  /// </summary>
  class MirroredWebClient
  {
    public event EventHandler DownloadFailed;
    public event AsyncCompletedEventHandler DownloadFileCompleted;
    public event DownloadProgressChangedEventHandler DownloadProgressChanged;

    string localFile;
    string url;

    /// <summary>
    /// First IP entry of the mirror list; it stays null for direct URL downloads, which turns off
    /// mirror retries.
    /// </summary>
    IP mirrorRequest;
    /// <summary>
    /// Index of the mirror being tried; it equals Mirrors.Count once the archive URL or final
    /// failure is reached.
    /// </summary>
    int mirrorIndex;
    /// <summary>
    /// True during the first pass over the mirrors; a second pass follows before the archive
    /// fallback.
    /// </summary>
    bool preferPrimary;

    /// <summary>
    /// One WebClient is reused for every attempt, so each retry starts only after the previous
    /// attempt has completed.
    /// </summary>
    WebClient client;
    
    public MirroredWebClient()
    {
      client = new WebClient();
      client.DownloadProgressChanged += client_DownloadProgressChanged;
      client.DownloadFileCompleted += client_DownloadFileCompleted;
    }

    void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
    {
      // A failed attempt moves on to the next source only while a mirror list is in use and
      // mirrors remain. Success, cancellation, direct-URL errors and archive errors go to the
      // caller.
      if (e.Error != null && mirrorRequest != null && mirrorIndex < mirrorRequest.Mirrors.Count)
        TryNextMirror();
      else
        OnDownloadFileCompleted(e);
    }

    void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
      OnDownloadProgressChanged(e);
    }

    public void DownloadFileAsync(string url, string filename)
    {
      localFile = filename;
      this.url = url;
      // A value containing "//" is treated as a full URL; anything else is a file name to look up
      // through the mirror service.
      if (url.Contains("//"))
        client.DownloadFileAsync(new Uri(url), localFile);
      else
        DownloadMirrorList();      
    }

    private void DownloadMirrorList()
    {      
      Uri uri = new Uri(String.Format("http://dev.mysql.com/downloads/get_mirror.php?filename={0}", url));
      WebClient wcx = new WebClient();
      wcx.DownloadStringCompleted += DownloadMirrorCompleted;
      wcx.DownloadStringAsync(uri);
    }

    private void DownloadMirrorCompleted(object sender, DownloadStringCompletedEventArgs e)
    {      
      if (e.Error != null)
      {
        OnDownloadFailed(e.Error);
        return;
      }
      string result = e.Result;
      request requestResult;

      try
      {
        XmlRootAttribute xRoot = new XmlRootAttribute();
        // An empty XmlRootAttribute falls back to the type name, so the response's root element
        // must be named request.
        XmlSerializer serializer = new XmlSerializer(typeof(request), xRoot);
        StringReader readStr = new StringReader(result);
        requestResult = (request)serializer.Deserialize(readStr);
      }
      catch (Exception ex)
      {
        OnDownloadFailed(new InvalidOperationException("Unable to download and parse mirror information", ex));
        return;
      }

      // Fails when the response lists no IP entry, or when the first entry has neither mirrors nor
      // an archive URL.
      if (requestResult.IP.Count == 0 || 
          (requestResult.IP[0].Mirrors.Count == 0 && String.IsNullOrEmpty(requestResult.IP[0].Archive)))
      {
        OnDownloadFailed(new InvalidOperationException("No mirrors found for the given file"));
        return;
      }

      mirrorRequest = requestResult.IP[0];
      preferPrimary = true;
      // Starting at -1 lets TryNextMirror's increment land on mirror 0.
      mirrorIndex = -1;
      TryNextMirror();
    }

    /// <summary>
    /// Example with two mirrors and an archive: indexes 0 and 1 are tried, then 2 equals Count and
    /// ends the first pass. Indexes 0 and 1 are tried again, and the next 2 goes to the archive;
    /// without an archive, DownloadFailed is raised.
    /// </summary>
    private void TryNextMirror()
    {      
      mirrorIndex++;

      if (mirrorIndex == mirrorRequest.Mirrors.Count)
      {
        if (preferPrimary)
        {
          mirrorIndex = -1;
          preferPrimary = false;
          TryNextMirror();
          return;
        }

        if (!String.IsNullOrEmpty(mirrorRequest.Archive))
        {
          client.DownloadFileAsync(new Uri(mirrorRequest.Archive), localFile);
          return;
        }
        if (DownloadFailed != null) DownloadFailed(this, EventArgs.Empty);
      }
      else
      {
        Mirror m = mirrorRequest.Mirrors[mirrorIndex];
        // HTTP is preferred over FTP; a mirror with neither is skipped by recursing to the next
        // index.
        if (!String.IsNullOrEmpty(m.Http_Url))
        {
          client.DownloadFileAsync(new Uri(m.Http_Url), localFile);
          return;
        }
        else if (!String.IsNullOrEmpty(m.Ftp_Url))
        {
          client.DownloadFileAsync(new Uri(m.Ftp_Url), localFile);
          return;
        }
        TryNextMirror();
      }
    }

    private void OnDownloadFailed(Exception ex)
    {
      // DownloadFailedEventArgs carries the cause, and MainForm's handler shows the same message
      // whatever it is.
      if (DownloadFailed != null) DownloadFailed(this, new DownloadFailedEventArgs(ex));
    }

    private void OnDownloadFileCompleted(AsyncCompletedEventArgs args)
    {
      if (DownloadFileCompleted != null) DownloadFileCompleted(this, args);
    }

    private void OnDownloadProgressChanged(DownloadProgressChangedEventArgs e)
    {
      if (DownloadProgressChanged != null) DownloadProgressChanged(this, e);
    }
  }

  /// <summary>
  /// Event data for DownloadFailed, holding the exception that caused the failure.
  /// </summary>
  public class DownloadFailedEventArgs : EventArgs
  {
    public DownloadFailedEventArgs(Exception ex)
    {
      Exception = ex;
    }

    public Exception Exception { get; set; }
  }
}

#region Mirror on request

namespace WexInstaller
{
  /// <summary>
  /// Root of the mirror list XML, holding a list of ip elements; MirroredWebClient uses only the
  /// first.
  /// </summary>
  public class request
  {
    [System.Xml.Serialization.XmlElementAttribute("ip")]
    public System.Collections.Generic.List<IP> IP { get; set; }
  }

  /// <summary>
  /// One ip entry: location attributes, its mirror elements and an optional archive URL that is
  /// tried after the mirrors.
  /// </summary>
  public class IP
  {
    [System.Xml.Serialization.XmlAttributeAttribute("address")]
    public string Address { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute("ccshort")]
    public string CCShort { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute("cclong")]
    public string CCLong { get; set; }

    [System.Xml.Serialization.XmlElementAttribute("mirror")]
    public System.Collections.Generic.List<Mirror> Mirrors { get; set; }

    [System.Xml.Serialization.XmlElementAttribute("archive")]
    public string Archive { get; set; }
  }

  /// <summary>
  /// One mirror: location attributes plus HTTP and FTP URLs, either of which may be missing.
  /// </summary>
  public class Mirror
  {
    [System.Xml.Serialization.XmlAttributeAttribute("continent")]
    public string Continent { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute("country")]
    public string Country { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute("country_code")]
    public string Country_code { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute("primary")]
    public string Primary { get; set; }

    [System.Xml.Serialization.XmlElementAttribute("http")]
    public string Http_Url { get; set; }

    [System.Xml.Serialization.XmlElementAttribute("ftp")]
    public string Ftp_Url { get; set; }
  }

}
#endregion
