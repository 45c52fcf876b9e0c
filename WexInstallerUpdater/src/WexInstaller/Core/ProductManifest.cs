/*
 * Maps the cached product XML onto properties: two root attributes, plus the update version,
 * download URL and SHA-1 hash that the updater compares and verifies.
 */
using System.Xml.Serialization;

namespace WexInstaller.Core
{
  public sealed partial class ProductManifest
  {
    [XmlAttribute("version")]
    public int Version { get; set; }

    [XmlAttribute("format")]
    public int Format { get; set; }

    [XmlElement("UpdateVersion")]
    public string UpdateVersion { get; set; }

    [XmlElement("UpdateURL")]
    public string UpdateUrl { get; set; }

    [XmlElement("UpdateHash")]
    public string UpdateHash { get; set; }
  }
}
