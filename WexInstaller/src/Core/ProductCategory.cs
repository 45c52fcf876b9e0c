/*
 * A named group of manifest products; ProductManager searches every category when looking up
 * products by name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace WexInstaller.Core
{
  public class ProductCategory
  {
    [XmlAttribute("name")]
    public string Name { get; set; }

    [XmlElement("Product")]
    public List<Product> Products { get; set; } = new List<Product>();
  }
}
