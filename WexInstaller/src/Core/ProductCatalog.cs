/*
 * Holds the catalogs of products.xml; each catalog names products by id and groups them into setup
 * types. ProductManager fills ReferencedProduct after loading, and SetupType.Includes tests a
 * catalog product against a type's id list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace WexInstaller.Core
{
  public class ProductCatalog
  {
    [XmlAttribute("id")]
    public string Id { get; set; }

    [XmlAttribute("description")]
    public string Description { get; set; }

    [XmlElement("SetupType")]
    public List<SetupType> SetupTypes { get; set; } = new List<SetupType>();

    [XmlElement("Product")]
    public List<CatalogProduct> Products { get; set; } = new List<CatalogProduct>();
  }

  public class CatalogProduct
  {
    [XmlAttribute("id")]
    public string ProductId { get; set; }

    /// <summary>
    /// Null when no manifest product has this name.
    /// </summary>
    [XmlIgnore]
    public Product ReferencedProduct { get; internal set; }
  }

  public class SetupType
  {
    [XmlAttribute("name")]
    public string Name { get; set; }

    [XmlAttribute("shortDescription")]
    public string ShortDescription { get; set; }

    /// <summary>
    /// Ids of the catalog products this setup type installs (a space-separated list in the xml).
    /// </summary>
    [XmlAttribute("products")]
    public string[] Products { get; set; }

    public bool Includes(CatalogProduct p)
    {
      // Ids match regardless of case; a setup type without a products attribute includes nothing.
      return Products != null && Array.Exists(Products, id => String.Compare(id, p.ProductId, true) == 0);
    }
  }
}
