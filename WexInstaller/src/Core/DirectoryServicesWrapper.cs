using System;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace WexInstaller.Core
{
  /// <summary>
  /// Windows account and directory-permission helpers.
  /// </summary>
  public static class DirectoryServicesWrapper
  {
    public static void GrantUserPermissionToDirectory(string dir, string account, FileSystemRights rights, AccessControlType type)
    {
      DirectorySecurity security = Directory.GetAccessControl(dir);
      security.AddAccessRule(new FileSystemAccessRule(account, rights, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, type));
      Directory.SetAccessControl(dir, security);
    }

    /// <summary>
    /// True if a local user or group of that name exists.
    /// </summary>
    public static bool TokenExists(string token)
    {
      using (PrincipalContext context = new PrincipalContext(ContextType.Machine))
      using (Principal principal = Principal.FindByIdentity(context, token))
      {
        return principal != null;
      }
    }

    /// <summary>
    /// True if the account may write to dir (or, while dir does not exist, to the nearest existing folder above it):
    /// members of Administrators always may, other accounts need a rule of the folder allowing them or one of their
    /// groups to write.
    /// </summary>
    public static bool UserCanWriteToDirectory(PrincipalContext context, UserPrincipal account, string dir)
    {
      if (account.IsMemberOf(context, IdentityType.SamAccountName, "Administrators"))
      {
        return true;
      }
      while (!String.IsNullOrEmpty(dir) && !Directory.Exists(dir))
      {
        dir = Path.GetDirectoryName(dir.TrimEnd('\\', '/'));
      }
      if (String.IsNullOrEmpty(dir))
      {
        return false;
      }
      try
      {
        foreach (FileSystemAccessRule rule in Directory.GetAccessControl(dir).GetAccessRules(true, true, typeof(NTAccount)))
        {
          string name = rule.IdentityReference.Value.Substring(rule.IdentityReference.Value.LastIndexOf('\\') + 1);
          if (rule.AccessControlType == AccessControlType.Allow && (rule.FileSystemRights & FileSystemRights.WriteData) != 0 &&
              (String.Equals(name, account.SamAccountName, StringComparison.OrdinalIgnoreCase) || account.IsMemberOf(context, IdentityType.SamAccountName, name)))
          {
            return true;
          }
        }
      }
      catch (Exception)
      {
        // Permissions that cannot be read count as no access.
      }
      return false;
    }
  }
}
