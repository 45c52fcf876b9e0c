using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace WexInstaller.Plugins
{
  /// <summary>
  /// A server role a new user can be given: each of its grants is the text between GRANT and TO (privileges ON
  /// objects); WithGrantOption lets the user grant them on.
  /// </summary>
  public class Role
  {
    [XmlAttribute]
    public string ID { get; set; }
    [XmlAttribute]
    public bool WithGrantOption { get; set; }
    [XmlAttribute]
    public string Display { get; set; }
    [XmlAttribute]
    public string Description { get; set; }
    [XmlElement("Grant")]
    public List<string> Grants { get; set; }
  }

  /// <summary>
  /// The roles of RoleDefinitions.xml and the SQL that creates a user and grants it its role. The statements take
  /// the user's values as the command parameters @userName, @hostName and @password.
  /// </summary>
  [XmlRoot("RoleDefinitions")]
  public class RoleDefinitions
  {
    [XmlElement("Role")]
    public List<Role> Roles { get; set; }

    [XmlIgnore]
    public Version ServerVersion { get; set; }

    public string GetCreateUserSQL(ServerUser user)
    {
      // A Windows-authenticated user logs in as the operating-system account of its name (unix_socket on this host).
      return user.AuthType == ServerAuthType.Windows
        ? "CREATE USER @userName@?hostName IDENTIFIED VIA unix_socket"
        : "CREATE USER @userName@?hostName IDENTIFIED BY @password";
    }

    public List<string> GetUpdateUserSQL(ServerUser user)
    {
      List<string> sql = new List<string>();
      if (user.UserRole != null)
      {
        foreach (string grant in user.UserRole.Grants)
        {
          sql.Add(String.Format("GRANT {0} TO @userName@?hostName{1}", grant, user.UserRole.WithGrantOption ? " WITH GRANT OPTION" : ""));
        }
      }
      return sql;
    }
  }
}
