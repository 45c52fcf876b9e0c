using System.Collections.Generic;
using System.Xml.Serialization;

namespace WexInstaller.Core
{
  /// <summary>
  /// The core's part of products.xml: the product categories with their products, and the catalogs.
  /// </summary>
  public sealed partial class ProductManifest
  {
    [XmlElement("ProductCategory")]
    public List<ProductCategory> ProductCategories { get; set; } = new List<ProductCategory>();

    [XmlElement("ProductCatalog")]
    public List<ProductCatalog> ProductCatalogs { get; set; } = new List<ProductCatalog>();
  }
}
