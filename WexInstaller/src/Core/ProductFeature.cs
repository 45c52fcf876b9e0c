/*
 * One feature of a product, nested like the Feature elements of products.xml. Installed comes from
 * Product.Refresh, while ProposedInstalled holds the user's choice, which Product.MakeChanges
 * turns into ADDLOCAL and REMOVE lists.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace WexInstaller.Core
{
  public class ProductFeature
  {
    [XmlAttribute("name")]
    public string Name { get; set; }

    [XmlAttribute("title")]
    public string Title { get; set; }

    /// <summary>
    /// "0" hides the feature from the user.
    /// </summary>
    [XmlAttribute("display")]
    public string Display { get; set; }

    [XmlElement("Feature")]
    public List<ProductFeature> Features { get; set; } = new List<ProductFeature>();

    [XmlIgnore]
    public bool Installed { get; internal set; }

    [XmlIgnore]
    public bool ProposedInstalled { get; set; }
  }
}
