/*
 * Loads the product manifest and wires it up. After deserializing products.xml, Load links each
 * catalog entry to its product, picks the active catalog, refreshes every product's installed
 * state and then creates its configuration controller. DownloadManifest fetches a fresh file and
 * reloads it in the background, then raises DownloadManifestCompleted. Every WebClient made here
 * is a SessionWebClient sharing MOSCookies, so after a successful AuthenticateMOSUser, later
 * package downloads send the session cookies. The manifest lives in static state, replaced on each
 * successful deserialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Serialization;

namespace WexInstaller.Core
{
  /// <summary>
  /// Reads products.xml from the installer's data folder (downloading it from the download url when asked) and holds
  /// its categories, products and catalogs.
  /// </summary>
  public static class ProductManager
  {
    /// <summary>
    /// Empty until Load succeeds, so the properties return empty sequences before then; a manifest
    /// that fails to deserialize leaves the previous one in place.
    /// </summary>
    private static ProductManifest manifest = new ProductManifest();

    public static event AsyncCompletedEventHandler DownloadManifestCompleted;

    /// <summary>
    /// Shared by every SessionWebClient and by the sign-in request.
    /// </summary>
    public static CookieContainer MOSCookies { get; private set; } = new CookieContainer();
    public static ProductCatalog DefaultCatalog { get; private set; }

    public static ProductCatalog ActiveCatalog
    {
      get { return DefaultCatalog; }
    }

    public static IEnumerable<ProductCatalog> Catalogs
    {
      get { return manifest.ProductCatalogs; }
    }

    public static IEnumerable<ProductCategory> ProductCategories
    {
      get { return manifest.ProductCategories; }
    }

    /// <summary>
    /// True while none of the manifest's products is installed.
    /// </summary>
    public static bool IsNewSetup
    {
      get { return !ProductCategories.SelectMany(c => c.Products).Any(p => p.Installed); }
    }

    public static Product GetProductById(string id)
    {
      // Names match case-sensitively, the first match across categories wins, and the result is
      // null when nothing matches.
      return ProductCategories.SelectMany(c => c.Products).FirstOrDefault(p => p.Name == id);
    }

    /// <summary>
    /// Loads the manifest, reads each product's installed state and creates its configuration controller. Returns
    /// false when there is no readable manifest or the active catalog is not in it.
    /// </summary>
    public static bool Load(bool downloadIfMissing)
    {
      // An existing file is never replaced here. Download errors are only logged, after which
      // reading the missing file throws and Load returns false.
      if (!File.Exists(InstallerConfiguration.ManifestFile) && downloadIfMissing)
      {
        try
        {
          using (WebClient client = NewWebClient())
          {
            Directory.CreateDirectory(InstallerConfiguration.DataFolder);
            File.WriteAllBytes(InstallerConfiguration.ManifestFile, client.DownloadData(ManifestUri));
          }
        }
        catch (WebException ex)
        {
          Logger.LogException(ex);
        }
      }
      try
      {
        using (StreamReader reader = new StreamReader(InstallerConfiguration.ManifestFile))
        {
          manifest = (ProductManifest)new XmlSerializer(typeof(ProductManifest)).Deserialize(reader);
        }
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
        return false;
      }
      foreach (ProductCatalog catalog in Catalogs)
      {
        // Entries are linked by product name; an unknown id leaves ReferencedProduct null.
        catalog.Products.ForEach(cp => cp.ReferencedProduct = GetProductById(cp.ProductId));
      }
      // Without a configured catalog, the manifest's first catalog becomes active and is stored
      // back in InstallerConfiguration.
      if (String.IsNullOrEmpty(InstallerConfiguration.ActiveCatalog) && manifest.ProductCatalogs.Count > 0)
      {
        InstallerConfiguration.ActiveCatalog = manifest.ProductCatalogs[0].Id;
      }
      DefaultCatalog = manifest.ProductCatalogs.Find(c => c.Id == InstallerConfiguration.ActiveCatalog);
      // States are read before any controller is created, so Initialize already finds its product
      // refreshed.
      foreach (Product p in ProductCategories.SelectMany(c => c.Products))
      {
        p.Refresh(false);
      }
      foreach (Product p in ProductCategories.SelectMany(c => c.Products))
      {
        p.Controller = CreateController(p);
      }
      // Products are loaded and refreshed even when this returns false for a missing catalog.
      return DefaultCatalog != null;
    }

    /// <summary>
    /// Replaces products.xml with the one at the download url and loads it, asynchronously.
    /// </summary>
    public static void DownloadManifest()
    {
      // The client disposes itself in its own completion handler.
      WebClient client = NewWebClient();
      client.DownloadDataCompleted += (s, e) =>
      {
        client.Dispose();
        AsyncCompletedEventArgs result = e;
        if (e.Error == null && !e.Cancelled)
        {
          // The file is written before Load(false) reads it, so a downloaded file that fails to
          // load still replaces products.xml on disk.
          File.WriteAllBytes(InstallerConfiguration.ManifestFile, e.Result);
          if (!Load(false))
          {
            result = new AsyncCompletedEventArgs(new InvalidDataException("The downloaded manifest could not be loaded."), false, null);
          }
        }
        else
        {
          Logger.LogError("Manifest download failed: " + e.Error);
        }
        if (DownloadManifestCompleted != null)
        {
          // The sender is null because the class is static.
          DownloadManifestCompleted(null, result);
        }
      };
      client.DownloadDataAsync(ManifestUri);
    }

    /// <summary>
    /// Signs in to the support site; its session cookies are kept in MOSCookies for commercial downloads.
    /// </summary>
    public static bool AuthenticateMOSUser(string user, string password)
    {
      try
      {
        // Posts the credentials as a form body to signin under DownloadUri; success needs status
        // 200 and at least one cookie kept.
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(InstallerConfiguration.DownloadUri, "signin"));
        request.Method = "POST";
        request.ContentType = "application/x-www-form-urlencoded";
        request.CookieContainer = MOSCookies;
        byte[] body = Encoding.UTF8.GetBytes(String.Format("user={0}&password={1}", Uri.EscapeDataString(user ?? ""), Uri.EscapeDataString(password ?? "")));
        using (Stream stream = request.GetRequestStream())
        {
          stream.Write(body, 0, body.Length);
        }
        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
        {
          // An HTTP error status throws WebException, which ends in false below.
          return response.StatusCode == HttpStatusCode.OK && MOSCookies.Count > 0;
        }
      }
      catch (WebException ex)
      {
        Logger.LogException(ex);
        return false;
      }
    }

    internal static WebClient NewWebClient()
    {
      return new SessionWebClient();
    }

    private static Uri ManifestUri
    {
      get { return new Uri(InstallerConfiguration.DownloadUri, "products.xml"); }
    }

    private static ProductConfigurationController CreateController(Product p)
    {
      // Products without a controller key get no controller.
      if (String.IsNullOrEmpty(p.ControllerKey))
      {
        return null;
      }
      // Scans every type in this assembly; the first one whose ProductConfigurationAttribute
      // matches both key and version is created through its parameterless constructor.
      foreach (Type t in typeof(ProductManager).Assembly.GetTypes())
      {
        foreach (ProductConfigurationAttribute a in t.GetCustomAttributes(typeof(ProductConfigurationAttribute), false))
        {
          if (a.ProductKey == p.ControllerKey && a.Version == p.ControllerVersion)
          {
            // Owner is set before Initialize(false) so the controller can reach its product.
            ProductConfigurationController controller = (ProductConfigurationController)Activator.CreateInstance(t);
            controller.Owner = p;
            controller.Initialize(false);
            return controller;
          }
        }
      }
      Logger.LogWarning(String.Format("No configuration controller {0} version {1} for {2}.", p.ControllerKey, p.ControllerVersion, p.Name));
      return null;
    }

    /// <summary>
    /// A WebClient that sends the support-site session cookies.
    /// </summary>
    private class SessionWebClient : WebClient
    {
      protected override WebRequest GetWebRequest(Uri address)
      {
        WebRequest request = base.GetWebRequest(address);
        // Only HTTP requests carry the cookies; requests of other schemes pass through unchanged.
        if (request is HttpWebRequest)
        {
          (request as HttpWebRequest).CookieContainer = MOSCookies;
        }
        return request;
      }
    }
  }
}
