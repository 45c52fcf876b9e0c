using System;
using System.DirectoryServices.AccountManagement;
using System.Net;
using System.Net.Sockets;
using MySql.Data.MySqlClient;

namespace WexInstaller.Core
{
  /// <summary>
  /// Base of the configurators of database server products.
  /// </summary>
  public abstract class ServerProductConfigurationController : ProductConfigurationController
  {
    public string ServiceName { get; set; }
    public string RootPassword { get; set; }
    public int Port { get; set; }
    public bool EnableTCPIP { get; set; }
    public bool RemoveDataDirectory { get; set; }

    public abstract string DataDir { get; set; }
    public abstract bool IsRunning { get; }
    public abstract bool AddUser(string[] userArray);

    /// <summary>
    /// Takes the keys common to server products; false for a key or value it cannot take.
    /// </summary>
    public override bool SetConfigurationValue(string[] pair)
    {
      if (pair == null || pair.Length < 2)
      {
        return false;
      }
      bool value;
      int port;
      switch (pair[0].ToLowerInvariant())
      {
        case "passwd":
        case "rootpasswd":
          RootPassword = pair[1];
          return true;
        case "port":
          if (int.TryParse(pair[1], out port) && port > 0 && port <= 65535)
          {
            Port = port;
            return true;
          }
          return false;
        case "enabletcpip":
          if (bool.TryParse(pair[1], out value))
          {
            EnableTCPIP = value;
            return true;
          }
          return false;
        case "removedatadir":
          if (bool.TryParse(pair[1], out value))
          {
            RemoveDataDirectory = value;
            return true;
          }
          return false;
      }
      return false;
    }

    /// <summary>
    /// Moves Port to the first port from the current one that no program listens on.
    /// </summary>
    public void SetDefaultPort()
    {
      while (Port < 65535 && !PortIsAvailable(Port))
      {
        Port++;
      }
    }

    public bool PortIsAvailable(int port)
    {
      TcpListener listener = new TcpListener(IPAddress.Any, port);
      try
      {
        listener.Start();
        return true;
      }
      catch (SocketException)
      {
        return false;
      }
      finally
      {
        listener.Stop();
      }
    }

    /// <summary>
    /// Connection string for root on this server; the password is included when withPassword is true.
    /// </summary>
    public string GetConnectionString(bool withPassword)
    {
      MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder(String.Format("server=localhost;user id=root;port={0};", Port));
      if (withPassword)
      {
        builder.Password = RootPassword ?? string.Empty;
      }
      return builder.ConnectionString;
    }

    /// <summary>
    /// Checks that a Windows account can run the server's service: the password matches, the account is in the
    /// local Administrators or Users group, and it can write to the data directory.
    /// </summary>
    public ServiceAccountMissingRequirement ValidateServiceAccountUser(string user, string password)
    {
      using (PrincipalContext context = new PrincipalContext(ContextType.Machine))
      {
        if (!context.ValidateCredentials(user, password))
        {
          return ServiceAccountMissingRequirement.InvalidCredentials;
        }
        using (UserPrincipal account = UserPrincipal.FindByIdentity(context, user))
        {
          if (account == null || !(account.IsMemberOf(context, IdentityType.SamAccountName, "Administrators") || account.IsMemberOf(context, IdentityType.SamAccountName, "Users")))
          {
            return ServiceAccountMissingRequirement.InsufficientUserRights;
          }
          if (!DirectoryServicesWrapper.UserCanWriteToDirectory(context, account, DataDir))
          {
            return ServiceAccountMissingRequirement.InsufficientFilesystemAccess;
          }
        }
      }
      return ServiceAccountMissingRequirement.None;
    }
  }
}
