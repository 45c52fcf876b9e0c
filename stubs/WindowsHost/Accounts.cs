// Stand-in for the System.DirectoryServices.AccountManagement members the installer calls (local Windows
// accounts). The accounts live in a file of its own, /usr/share/WindowsHost/accounts (CommonApplicationData),
// one account a line: name:password:group,group (the password may hold ':'). Groups are the names listed there,
// plus the built-in Administrators and Users. Names compare case-insensitively; a "domain\" prefix is ignored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.DirectoryServices.AccountManagement
{
  public enum ContextType
  {
    Machine
  }

  public enum IdentityType
  {
    SamAccountName
  }

  public class PrincipalContext : IDisposable
  {
    public static readonly string AccountsFile = Path.Combine(
      Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "WindowsHost", "accounts");

    // name -> (password, groups)
    internal readonly Dictionary<string, Tuple<string, string[]>> Users =
      new Dictionary<string, Tuple<string, string[]>>(StringComparer.OrdinalIgnoreCase);
    internal readonly HashSet<string> Groups =
      new HashSet<string>(new[] { "Administrators", "Users" }, StringComparer.OrdinalIgnoreCase);

    public PrincipalContext(ContextType contextType)
    {
      if (!File.Exists(AccountsFile))
      {
        return;
      }
      foreach (string line in File.ReadAllLines(AccountsFile))
      {
        int first = line.IndexOf(':'), last = line.LastIndexOf(':');
        if (first < 0 || last == first)
        {
          continue;
        }
        string[] groups = line.Substring(last + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(g => g.Trim()).ToArray();
        Users[line.Substring(0, first).Trim()] = Tuple.Create(line.Substring(first + 1, last - first - 1), groups);
        Groups.UnionWith(groups);
      }
    }

    internal static string Bare(string name)
    {
      return name == null ? null : name.Substring(name.LastIndexOf('\\') + 1);
    }

    public bool ValidateCredentials(string userName, string password)
    {
      Tuple<string, string[]> user;
      return Users.TryGetValue(Bare(userName) ?? "", out user) && user.Item1 == password;
    }

    public void Dispose()
    {
    }
  }

  public abstract class Principal : IDisposable
  {
    public string SamAccountName { get; internal set; }

    public static Principal FindByIdentity(PrincipalContext context, string identityValue)
    {
      return (Principal)UserPrincipal.FindByIdentity(context, identityValue) ?? GroupPrincipal.FindByIdentity(context, identityValue);
    }

    /// <summary>
    /// Only the groups on the file line for SamplAccountName count, and identityType is not read. A
    /// group principal belongs to no group unless a user has its name, and nested membership is not
    /// followed, as it is on Windows.
    /// </summary>
    public bool IsMemberOf(PrincipalContext context, IdentityType identityType, string identityValue)
    {
      Tuple<string, string[]> user;
      return context.Users.TryGetValue(SamAccountName, out user) &&
             user.Item2.Contains(PrincipalContext.Bare(identityValue), StringComparer.OrdinalIgnoreCase);
    }

    public void Dispose()
    {
    }
  }

  public class UserPrincipal : Principal
  {
    public static new UserPrincipal FindByIdentity(PrincipalContext context, string identityValue)
    {
      string name = PrincipalContext.Bare(identityValue) ?? "";
      return context.Users.ContainsKey(name) ? new UserPrincipal { SamAccountName = name } : null;
    }
  }

  public class GroupPrincipal : Principal
  {
    public static new GroupPrincipal FindByIdentity(PrincipalContext context, string identityValue)
    {
      string name = PrincipalContext.Bare(identityValue) ?? "";
      return context.Groups.Contains(name) ? new GroupPrincipal { SamAccountName = name } : null;
    }
  }
}
