// Stand-in for the MySql.Data.MySqlClient members the installer calls (MySqlConnection, MySqlCommand,
// MySqlConnectionStringBuilder, MySqlScript, MySqlException, command parameters). The work is handed on to
// MySqlConnector; its errors come back as this MySqlException.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;

namespace MySql.Data.MySqlClient
{
  /// <summary>
  /// Carries only the message and, as InnerException, the MySqlConnector exception; unlike
  /// MySql.Data's MySqlException, it has no Number property.
  /// </summary>
  public sealed class MySqlException : DbException
  {
    internal MySqlException(MySqlConnector.MySqlException inner)
      : base(inner.Message, inner)
    {
    }

    internal static T Run<T>(Func<T> action)
    {
      try
      {
        return action();
      }
      catch (MySqlConnector.MySqlException ex)
      {
        throw new MySqlException(ex);
      }
    }
  }

  public sealed class MySqlConnectionStringBuilder
  {
    private readonly MySqlConnector.MySqlConnectionStringBuilder inner;

    public MySqlConnectionStringBuilder(string connectionString)
    {
      inner = new MySqlConnector.MySqlConnectionStringBuilder(connectionString);
    }

    public string Password
    {
      get { return inner.Password; }
      set { inner.Password = value; }
    }

    public string ConnectionString
    {
      get { return inner.ConnectionString; }
    }
  }

  public sealed class MySqlConnection : IDisposable
  {
    internal readonly MySqlConnector.MySqlConnection Inner;

    public MySqlConnection(string connectionString)
    {
      // Scripts set user variables (SET @x = ...): these are not command parameters.
      MySqlConnector.MySqlConnectionStringBuilder builder = new MySqlConnector.MySqlConnectionStringBuilder(connectionString);
      builder.AllowUserVariables = true;
      Inner = new MySqlConnector.MySqlConnection(builder.ConnectionString);
    }

    public void Open()
    {
      MySqlException.Run(() => { Inner.Open(); return 0; });
    }

    public void Close()
    {
      Inner.Close();
    }

    public void Dispose()
    {
      Inner.Dispose();
    }
  }

  public sealed class MySqlParameterCollection
  {
    private readonly MySqlConnector.MySqlCommand command;

    internal MySqlParameterCollection(MySqlConnector.MySqlCommand command)
    {
      this.command = command;
    }

    public void AddWithValue(string parameterName, object value)
    {
      command.Parameters.AddWithValue(parameterName, value);
    }

    public void Clear()
    {
      command.Parameters.Clear();
    }
  }

  public sealed class MySqlCommand
  {
    private readonly MySqlConnector.MySqlCommand inner = new MySqlConnector.MySqlCommand();

    public MySqlCommand()
    {
      Parameters = new MySqlParameterCollection(inner);
    }

    public MySqlConnection Connection { get; set; }
    public string CommandText { get; set; }
    public MySqlParameterCollection Parameters { get; private set; }

    public int ExecuteNonQuery()
    {
      inner.Connection = Connection == null ? null : Connection.Inner;
      inner.CommandText = CommandText;
      return MySqlException.Run(() => inner.ExecuteNonQuery());
    }
  }

  /// <summary>
  /// Runs a script of statements ended by the delimiter (";" until a DELIMITER line changes it), one by one.
  /// </summary>
  public sealed class MySqlScript
  {
    private readonly MySqlConnection connection;

    public MySqlScript(MySqlConnection connection)
    {
      this.connection = connection;
    }

    public string Query { get; set; }

    /// <summary>
    /// Runs the statements and returns how many ran.
    /// </summary>
    public int Execute()
    {
      List<string> statements = Split(Query ?? string.Empty);
      foreach (string statement in statements)
      {
        MySqlCommand command = new MySqlCommand();
        command.Connection = connection;
        command.CommandText = statement;
        // A failing statement throws at once and the rest do not run; MySql.Data's MySqlScript
        // first raises its Error event, whose handler may let the script go on.
        command.ExecuteNonQuery();
      }
      return statements.Count;
    }

    private static List<string> Split(string text)
    {
      List<string> statements = new List<string>();
      StringBuilder current = new StringBuilder();
      string delimiter = ";";
      char quote = '\0';
      bool lineStart = true, hasCode = false;
      for (int i = 0; i < text.Length; i++)
      {
        char c = text[i];
        if (quote != '\0')
        {
          current.Append(c);
          if (c == '\\' && quote != '`' && i + 1 < text.Length)
          {
            current.Append(text[++i]);
          }
          else if (c == quote)
          {
            quote = '\0';
          }
          continue;
        }
        if (lineStart && !hasCode && String.Compare(text, i, "DELIMITER ", 0, 10, true) == 0)
        {
          int end = text.IndexOf('\n', i);
          end = end < 0 ? text.Length : end;
          delimiter = text.Substring(i + 10, end - i - 10).Trim();
          current.Clear();
          i = end;
          continue;
        }
        lineStart = c == '\n' || (lineStart && Char.IsWhiteSpace(c));
        bool lineComment = c == '#' || (c == '-' && i + 2 < text.Length && text[i + 1] == '-' && Char.IsWhiteSpace(text[i + 2]));
        if (lineComment || (c == '/' && i + 1 < text.Length && text[i + 1] == '*'))
        {
          int end = lineComment ? text.IndexOf('\n', i) : text.IndexOf("*/", i + 2, StringComparison.Ordinal);
          end = end < 0 ? text.Length : (lineComment ? end : end + 2);
          current.Append(text, i, end - i);
          hasCode |= !lineComment && i + 2 < text.Length && text[i + 2] == '!';
          i = end - 1;
          continue;
        }
        if (String.CompareOrdinal(text, i, delimiter, 0, delimiter.Length) == 0)
        {
          if (hasCode)
          {
            statements.Add(current.ToString());
          }
          current.Clear();
          hasCode = false;
          i += delimiter.Length - 1;
          continue;
        }
        if (c == '\'' || c == '"' || c == '`')
        {
          quote = c;
        }
        hasCode |= !Char.IsWhiteSpace(c);
        current.Append(c);
      }
      if (hasCode)
      {
        statements.Add(current.ToString());
      }
      return statements;
    }
  }
}
