/*
 * Runs the updater against products.xml in the shared data folder and a local DownloadServer. It
 * runs either as a separate process through TestSupport.Run or as an in-process MainForm through
 * RunAnsweringMessageBoxes. Each test writes the manifest and serves a package file along with its
 * SHA-1. It then checks the exit code, the message boxes' text, and the calls file written by a
 * fake msiexec.exe placed first on PATH. The constructor keeps any existing products.xml, and
 * Dispose restores it, or deletes the manifest if there was none.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
  // WexInstallerUpdater.exe <installed-version>: products.xml in the installer's data folder names the update.
  public class UpdaterTests : IDisposable
  {
    readonly string served = TestSupport.NewFolder();
    readonly string fakeBin = TestSupport.NewFolder();
    readonly string manifest = Path.Combine(TestSupport.DataFolder, "products.xml");
    readonly string saved;
    readonly DownloadServer.Server server;
    readonly string exe = Path.Combine(TestSupport.Repo, "WexInstallerUpdater", "bin", "Debug", "WexInstallerUpdater.exe");

    public UpdaterTests()
    {
      Directory.CreateDirectory(TestSupport.DataFolder);
      if (File.Exists(manifest)) saved = File.ReadAllText(manifest);
      server = new DownloadServer.Server(served, 0);
      server.Start();
      // msiexec.exe that notes each call, so a test sees how the update is handed to the installer
      string msiexec = Path.Combine(fakeBin, "msiexec.exe");
      // The shell script appends its arguments as one line per call to fakeBin/calls; chmod 755
      // makes it executable.
      File.WriteAllText(msiexec, "#!/bin/sh\necho \"$@\" >> \"" + fakeBin + "/calls\"\n");
      System.Diagnostics.Process.Start("chmod", "755 " + msiexec).WaitForExit();
    }

    public void Dispose()
    {
      server.Stop();
      if (saved != null) File.WriteAllText(manifest, saved); else File.Delete(manifest);
      Directory.Delete(served, true);
      Directory.Delete(fakeBin, true);
    }

    /// <summary>
    /// Empty string when msiexec was never called.
    /// </summary>
    string Calls { get { string f = Path.Combine(fakeBin, "calls"); return File.Exists(f) ? File.ReadAllText(f) : ""; } }

    void WriteManifest(string url, string hash)
    {
      // UpdateVersion is fixed at 2.0, so an installed 1.0 is older and 2.0 is current.
      File.WriteAllText(manifest, String.Format(
        "<ProductManifest version=\"1\" format=\"1\"><UpdateVersion>2.0</UpdateVersion><UpdateURL>{0}</UpdateURL>" +
        "<UpdateHash>{1}</UpdateHash></ProductManifest>", url, hash));
    }

    string Serve(string relativePath)
    {
      string file = Path.Combine(served, relativePath);
      Directory.CreateDirectory(Path.GetDirectoryName(file));
      // The content includes the relative path, so each served file hashes differently.
      File.WriteAllText(file, "installer package " + relativePath);
      // BitConverter gives upper-case hex pairs separated by dashes; removing the dashes gives the
      // form written into UpdateHash.
      using (var sha = SHA1.Create())
        return BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(file))).Replace("-", "");
    }

    void AssertInstalledOnce(string output, string relativePath)
    {
      string[] calls = Calls.Trim().Split('\n');
      // Trim drops the final newline, so one call gives one line; with no calls Split yields one
      // empty string, which fails the "/i " check.
      Assert.True(calls.Length == 1 && calls[0].StartsWith("/i "), "msiexec calls: " + Calls + output);
      // After "/i " comes the local path the updater downloaded to, and its contents must equal
      // the served file.
      Assert.Equal(File.ReadAllText(Path.Combine(served, relativePath)), File.ReadAllText(calls[0].Substring(3)));
    }

    [Fact]
    public void NewerVersionIsDownloadedVerifiedAndInstalledOnce()
    {
      WriteManifest(String.Format("http://127.0.0.1:{0}/updates/update.msi", server.Port), Serve("updates/update.msi"));
      string output;
      Assert.Equal(0, TestSupport.Run(exe, "1.0", out output, fakeBin));
      AssertInstalledOnce(output, "updates/update.msi");
    }

    [Fact]
    public void MirrorListMovesOnFromAFailingMirror()
    {
      // a-empty has no update.msi, so only b-full holds the file; the manifest names just
      // update.msi, and the run gets the download server as its http_proxy.
      Directory.CreateDirectory(Path.Combine(served, "mirrors", "a-empty"));
      WriteManifest("update.msi", Serve("mirrors/b-full/update.msi"));
      string output;
      Assert.Equal(0, TestSupport.Run(exe, "1.0", out output, fakeBin, "http://127.0.0.1:" + server.Port));
      AssertInstalledOnce(output, "mirrors/b-full/update.msi");
    }

    [Fact]
    public void CurrentVersionExitsWithoutInstalling()
    {
      // Nothing is served on port 1 and the hash is empty; with 2.0 installed the run must still
      // exit 0 without calling msiexec.
      WriteManifest("http://127.0.0.1:1/none.msi", "");
      string output;
      Assert.Equal(0, TestSupport.Run(exe, "2.0", out output, fakeBin, null, 30000));
      Assert.Equal("", Calls);
    }

    [Fact]
    public void MissingManifestOrWrongHashShowsItsMessageAndCloses()
    {
      File.Delete(manifest);
      // Constructing the form alone raises the message, and IsDisposed afterwards shows the form
      // closed itself.
      WexInstallerUpdater.MainForm form = null;
      Assert.Equal("Unable to locate MySQL Installer product cache\n",
                   TestSupport.RunAnsweringMessageBoxes(() => form = new WexInstallerUpdater.MainForm("1.0")));
      Assert.True(form.IsDisposed);

      // Truncated XML, so the manifest cannot be parsed.
      File.WriteAllText(manifest, "<ProductManifest><UpdateVersion>");
      Assert.Equal("There was an error loading the MySQL Installer product cache\n",
                   TestSupport.RunAnsweringMessageBoxes(() => form = new WexInstallerUpdater.MainForm("1.0")));
      Assert.True(form.IsDisposed);

      Serve("update.msi");
      // "0000" cannot match the served file's hash.
      WriteManifest(String.Format("http://127.0.0.1:{0}/update.msi", server.Port), "0000");
      string messages = TestSupport.RunAnsweringMessageBoxes(() => Application.Run(new WexInstallerUpdater.MainForm("1.0")));
      Assert.Equal("Update download failed security check\n", messages);
      Assert.Equal("", Calls);
    }

    [Fact]
    public void FailedDownloadOrMirrorListShowsItsMessageAndCloses()
    {
      const string failed = "There was an error downloading the update.  Please contact support.\n";
      // Nothing is served at missing.msi.
      WriteManifest(String.Format("http://127.0.0.1:{0}/missing.msi", server.Port), "");
      Assert.Equal(failed, TestSupport.RunAnsweringMessageBoxes(() => Application.Run(new WexInstallerUpdater.MainForm("1.0"))));

      // The mirror list's host cannot be reached.
      WriteManifest("update.msi", Serve("mirrors/a/update.msi"));
      System.Net.IWebProxy proxy = System.Net.WebRequest.DefaultWebProxy;
      // The form runs in this process, so the proxy is changed here instead of through http_proxy;
      // the finally restores it for later tests.
      System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("http://127.0.0.1:1");
      try
      {
        Assert.Equal(failed, TestSupport.RunAnsweringMessageBoxes(() => Application.Run(new WexInstallerUpdater.MainForm("1.0"))));
      }
      finally
      {
        System.Net.WebRequest.DefaultWebProxy = proxy;
      }
      Assert.Equal("", Calls);
    }
  }
}
