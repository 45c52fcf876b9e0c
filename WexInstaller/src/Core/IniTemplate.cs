/*
 * Turns a template into the server's option file and reads back the options of an earlier one. The
 * constructor loads the template lines and, when ConfigurationFile exists, takes Port,
 * EnableNetworking and ServerType from it; the properties can then be set before ProcessTemplate
 * is called. ProcessTemplate walks the lines once and passes each formula to Evaluate, a
 * recursive-descent parser whose methods share the token list and read position held in fields.
 * Formula variables and public properties found by reflection supply both the {Name} substitutions
 * and the names used in formulas, so a formula sees only variables assigned on earlier lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace WexInstaller.Core
{
  /// <summary>
  /// Writes the server's ini file (my.ini in the output directory) from a template, and reads an existing one back.
  /// Template lines:
  ///   ; text            a template comment, not written
  ///   @name = formula   sets a variable (FormulaToken syntax), not written
  ///   ?Name line        writes line only when Name is set (not empty, 0 or False); ?!Name when it is not
  ///   any other line    written with each {Name} replaced by the value of a variable or a property of this class
  /// Formulas know the numbers, the constants pi, e and memory (the machine's total memory in MB), the properties of
  /// this class (ServerType as its number; developer, server and dedicated are constants) and the variables set before.
  /// </summary>
  public class IniTemplate
  {
    private static readonly Dictionary<string, FormulaTokenType> Functions = new Dictionary<string, FormulaTokenType>
    {
      { "sin", FormulaTokenType.Sine }, { "cos", FormulaTokenType.Cosine }, { "tan", FormulaTokenType.Tangent },
      { "round", FormulaTokenType.Round }, { "min", FormulaTokenType.Min }, { "max", FormulaTokenType.Max }
    };
    /// <summary>
    /// Stays null when the template file is missing, which IsValid reports; ProcessTemplate needs
    /// it set.
    /// </summary>
    private string[] templateLines;
    private Dictionary<string, double> variables;
    /// <summary>
    /// tokens and position hold the parser state for the formula being evaluated: Evaluate resets
    /// them, and Sum, Product, Unary, Primary, Next and Expect advance position through tokens.
    /// </summary>
    private List<FormulaToken> tokens;
    private int position;

    public IniTemplate(string baseDir, string dataDir, string templateFile, string outputDir)
    {
      // BaseDir always ends in a separator: C:\mysql becomes C:\mysql\ on Windows, while C:\mysql\
      // stays as it is.
      this.BaseDir = baseDir.EndsWith("\\") || baseDir.EndsWith("/") ? baseDir : baseDir + Path.DirectorySeparatorChar;
      this.DataDir = dataDir;
      this.ConfigurationFile = Path.Combine(outputDir, "my.ini");
      this.Port = "3306";
      this.EnableNetworking = true;
      if (File.Exists(templateFile))
      {
        this.templateLines = File.ReadAllLines(templateFile);
      }
      // An existing file means a reconfiguration, and its port, networking and server-type
      // settings become the defaults.
      if (File.Exists(this.ConfigurationFile))
      {
        this.Reconfiguring = true;
        foreach (string line in File.ReadAllLines(this.ConfigurationFile))
        {
          // Matches key, key=value and key = "value", each optionally preceded by #; '-' in keys
          // becomes '_' and keys are lowered. Example: Skip-Networking yields skip_networking,
          // while a line such as [mysqld] does not match and gives an empty key.
          Match m = Regex.Match(line.Trim(), @"^(#\s*)?(?<key>[\w-]+)\s*(=\s*""?(?<value>[^""]*)""?)?$");
          string key = m.Groups["key"].Value.Replace('-', '_').ToLowerInvariant();
          if (key == "port" && m.Groups["value"].Success)
          {
            this.Port = m.Groups["value"].Value.Trim();
          }
          else if (key == "skip_networking" && !m.Groups[1].Success)
          {
            // Only an uncommented skip-networking turns networking off; '# skip-networking' leaves
            // the default of true.
            this.EnableNetworking = false;
          }
          else if (key == "servertype")
          {
            IniServerType type;
            // ServerType is read from commented and uncommented lines alike, without regard to
            // case; a value that TryParse rejects leaves the property unchanged.
            if (Enum.TryParse(m.Groups["value"].Value.Trim(), true, out type))
            {
              this.ServerType = type;
            }
          }
        }
      }
    }

    public bool IsValid { get { return this.templateLines != null; } }
    public bool Reconfiguring { get; private set; }
    public bool FoundExistingDataDir { get; set; }
    public string ConfigurationFile { get; private set; }
    public string BaseDir { get; set; }
    public string DataDir { get; set; }
    public string Port { get; set; }
    public bool EnableNetworking { get; set; }
    public bool EnableWindowsAuth { get; set; }
    public IniServerType ServerType { get; set; }
    public double MyisamUsage { get; set; }
    public bool SkipInnodb { get; set; }
    public string DefaultStorageEngine { get; set; }
    public string DefaultCharacterSet { get; set; }
    public int NumberConnections { get; set; }
    public int UseQueryCache { get; set; }
    public double InnoDBBPSUsage { get; set; }
    public string LogError { get; set; }
    public string GeneralLogFile { get; set; }
    public string SlowQueryLogFile { get; set; }
    public string LongQueryTime { get; set; }
    public string LogOutput { get; set; }
    public string GeneralLog { get; set; }
    public string SlowQueryLog { get; set; }
    public string LogBin { get; set; }

    /// <summary>
    /// Evaluates the template's formulas and writes ConfigurationFile. A faulty formula throws a FormatException
    /// naming its line, and nothing is written.
    /// </summary>
    public void ProcessTemplate()
    {
      this.variables = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
      StringBuilder ini = new StringBuilder();
      for (int i = 0; i < this.templateLines.Length; i++)
      {
        string line = this.templateLines[i].Trim();
        try
        {
          if (line.StartsWith(";"))
          {
            continue;
          }
          if (line.StartsWith("@"))
          {
            this.Evaluate(line.Substring(1));
            continue;
          }
          Match condition = Regex.Match(line, @"^\?(!?)(\w+)\s+");
          if (condition.Success)
          {
            string value = this.ValueText(condition.Groups[2].Value);
            // Example: with EnableNetworking false, '?!EnableNetworking skip-networking' gives the
            // value 'False', so set is false; because '!' is present, the line is kept and
            // 'skip-networking' is written. An unset string property gives an empty value and also
            // counts as not set.
            bool set = value != "" && value != "0" && value != "False";
            if (set == (condition.Groups[1].Value == "!"))
            {
              continue;
            }
            line = line.Substring(condition.Length);
          }
          // Each {Name} is replaced through ValueText, so 'port={Port}' becomes 'port=3306'; an
          // unknown name throws from Property and stops the run.
          ini.AppendLine(Regex.Replace(line, @"\{(\w+)\}", m => this.ValueText(m.Groups[1].Value)));
        }
        catch (FormatException ex)
        {
          throw new FormatException(String.Format("{0} line {1}: {2}", Path.GetFileName(this.ConfigurationFile), i + 1, ex.Message));
        }
      }
      Directory.CreateDirectory(Path.GetDirectoryName(this.ConfigurationFile));
      File.WriteAllText(this.ConfigurationFile, ini.ToString());
    }

    private string ValueText(string name)
    {
      if (this.variables.ContainsKey(name))
      {
        // Variables take precedence over properties of the same name, and numbers are written with
        // the invariant culture, so 0.5 becomes '0.5' under any locale.
        return this.variables[name].ToString(CultureInfo.InvariantCulture);
      }
      PropertyInfo property = this.Property(name);
      object value = property.GetValue(this);
      // bool is not IFormattable, so it falls through to Convert.ToString and gives 'True' or
      // 'False', the text the ?Name test compares with. Enums print their names, and a null string
      // property becomes an empty string.
      return value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : Convert.ToString(value);
    }

    private PropertyInfo Property(string name)
    {
      // Property names are looked up without regard to case, so {port} finds Port.
      PropertyInfo property = GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
      if (property == null)
      {
        throw new FormatException(String.Format("unknown name '{0}'", name));
      }
      return property;
    }

    private static double MemoryMB()
    {
      // Linux keeps the machine's total memory in /proc/meminfo ("MemTotal:  24642792 kB").
      Match m = Regex.Match(File.ReadAllText("/proc/meminfo"), @"MemTotal:\s*(\d+)");
      // Example: 24642792 kB / 1024 = 24065.2, floored to 24065 MB.
      return Math.Floor(double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) / 1024);
    }

    #region Formulas

    private void Evaluate(string formula)
    {
      this.tokens = Tokenize(formula);
      this.position = 0;
      // A formula needs at least a name, '=' and one more token: '@x = 2*3' tokenizes to x, =, 2,
      // *, 3. A name that is a function or a constant is not a Variable and is rejected here.
      if (this.tokens.Count < 3 || this.tokens[0].TokenValueType != FormulaTokenType.Variable || this.tokens[1].TokenValueType != FormulaTokenType.Assignment)
      {
        throw new FormatException("a formula has the form @name = expression");
      }
      this.position = 2;
      double value = this.Sum();
      // Sum stops at the first token it cannot use, so leftovers such as the ')' in '@x = 1)' are
      // reported rather than ignored.
      if (this.position < this.tokens.Count)
      {
        throw new FormatException(String.Format("unexpected '{0}'", this.tokens[this.position].TokenValue));
      }
      this.variables[this.tokens[0].TokenValue] = value;
    }

    private static List<FormulaToken> Tokenize(string text)
    {
      List<FormulaToken> list = new List<FormulaToken>();
      // Each match is a number (12, 1.5 or .5), a word starting with a letter or underscore, or
      // any single other non-space character; the match consumes leading spaces, which are then
      // trimmed from the value.
      foreach (Match m in Regex.Matches(text, @"\s*(?:(?<n>\d+(\.\d+)?|\.\d+)|(?<w>[A-Za-z_]\w*)|(?<o>\S))"))
      {
        FormulaToken token = new FormulaToken { TokenValue = m.Value.Trim() };
        FormulaTokenType previous = list.Count == 0 ? FormulaTokenType.None : list[list.Count - 1].TokenValueType;
        if (m.Groups["n"].Success)
        {
          token.TokenValueType = FormulaTokenType.Number;
        }
        else if (m.Groups["w"].Success)
        {
          string name = token.TokenValue.ToLowerInvariant();
          // A word is checked first against the functions, then against the constants (pi, e,
          // memory or any IniServerType name); anything else becomes a Variable, resolved later in
          // Primary.
          token.TokenValueType = Functions.ContainsKey(name) ? Functions[name]
            : name == "pi" || name == "e" || name == "memory" || Array.Exists(Enum.GetNames(typeof(IniServerType)), n => n.ToLowerInvariant() == name) ? FormulaTokenType.Constant
            : FormulaTokenType.Variable;
        }
        else
        {
          // '-' is unary at the start, after an operator, an assignment, '(' or ','.
          bool unary = previous == FormulaTokenType.None || (previous >= FormulaTokenType.Assignment && previous <= FormulaTokenType.UnaryMinus) || previous == FormulaTokenType.LeftParenthesis;
          int index = "=+-*/^()".IndexOf(token.TokenValue);
          token.TokenValueType = token.TokenValue == "," ? FormulaTokenType.None
            : token.TokenValue == "-" && unary ? FormulaTokenType.UnaryMinus
            : index >= 0 ? new[] { FormulaTokenType.Assignment, FormulaTokenType.Plus, FormulaTokenType.Minus, FormulaTokenType.Multiply, FormulaTokenType.Divide, FormulaTokenType.Exponent, FormulaTokenType.LeftParenthesis, FormulaTokenType.RightParenthesis }[index]
            : throw new FormatException(String.Format("unexpected '{0}'", token.TokenValue));
        }
        list.Add(token);
      }
      return list;
    }

    private bool Next(FormulaTokenType type)
    {
      if (this.position < this.tokens.Count && this.tokens[this.position].TokenValueType == type)
      {
        this.position++;
        return true;
      }
      return false;
    }

    private void Expect(FormulaTokenType type, string text)
    {
      if (!this.Next(type))
      {
        throw new FormatException(String.Format("'{0}' expected", text));
      }
    }

    // sum = product (('+' | '-') product)*
    private double Sum()
    {
      double value = this.Product();
      while (true)
      {
        // Operators of equal rank combine from the left: 8-3-2 gives (8-3)-2 = 3.
        if (this.Next(FormulaTokenType.Plus)) value += this.Product();
        else if (this.Next(FormulaTokenType.Minus)) value -= this.Product();
        else return value;
      }
    }

    // product = unary (('*' | '/') unary)*
    private double Product()
    {
      double value = this.Unary();
      while (true)
      {
        if (this.Next(FormulaTokenType.Multiply)) value *= this.Unary();
        else if (this.Next(FormulaTokenType.Divide)) value /= this.Unary();
        else return value;
      }
    }

    // unary = '-' unary | power; power = primary ('^' unary)?  (so -2^2 = -4 and 2^3^2 = 2^9)
    private double Unary()
    {
      if (this.Next(FormulaTokenType.UnaryMinus))
      {
        return -this.Unary();
      }
      double value = this.Primary();
      return this.Next(FormulaTokenType.Exponent) ? Math.Pow(value, this.Unary()) : value;
    }

    private double Primary()
    {
      if (this.position >= this.tokens.Count)
      {
        throw new FormatException("the formula ends too early");
      }
      FormulaToken token = this.tokens[this.position++];
      switch (token.TokenValueType)
      {
        case FormulaTokenType.Number:
          return double.Parse(token.TokenValue, CultureInfo.InvariantCulture);
        case FormulaTokenType.Constant:
          string name = token.TokenValue.ToLowerInvariant();
          return name == "pi" ? Math.PI : name == "e" ? Math.E : name == "memory" ? MemoryMB()
            : (int)Enum.Parse(typeof(IniServerType), name, true);
        case FormulaTokenType.Variable:
          if (this.variables.ContainsKey(token.TokenValue))
          {
            return this.variables[token.TokenValue];
          }
          object value = this.Property(token.TokenValue).GetValue(this);
          // Properties enter formulas as numbers: bools as 1 or 0, enums as their number, and
          // strings such as Port '3306' by invariant parsing; empty or non-numeric text throws.
          if (value is bool || value is Enum)
          {
            return Convert.ToInt32(value);
          }
          double number;
          if (double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
          {
            return number;
          }
          throw new FormatException(String.Format("'{0}' is not a number", token.TokenValue));
        case FormulaTokenType.LeftParenthesis:
          // Parentheses restart at Sum, the lowest precedence, so (1+2)*3 gives 9.
          double inner = this.Sum();
          this.Expect(FormulaTokenType.RightParenthesis, ")");
          return inner;
        case FormulaTokenType.Sine:
        case FormulaTokenType.Cosine:
        case FormulaTokenType.Tangent:
        case FormulaTokenType.Round:
        case FormulaTokenType.Min:
        case FormulaTokenType.Max:
          this.Expect(FormulaTokenType.LeftParenthesis, "(");
          double a = this.Sum();
          double b = 0;
          if (token.TokenValueType == FormulaTokenType.Min || token.TokenValueType == FormulaTokenType.Max)
          {
            this.Expect(FormulaTokenType.None, ",");
            b = this.Sum();
          }
          this.Expect(FormulaTokenType.RightParenthesis, ")");
          switch (token.TokenValueType)
          {
            case FormulaTokenType.Sine: return Math.Sin(a);
            case FormulaTokenType.Cosine: return Math.Cos(a);
            case FormulaTokenType.Tangent: return Math.Tan(a);
            // AwayFromZero makes round(2.5) = 3 and round(-2.5) = -3, where the default would give
            // 2 and -2. Sine, cosine and tangent take radians.
            case FormulaTokenType.Round: return Math.Round(a, MidpointRounding.AwayFromZero);
            case FormulaTokenType.Min: return Math.Min(a, b);
            default: return Math.Max(a, b);
          }
      }
      // Reached for tokens that cannot begin a value, such as '*', ')' or a comma.
      throw new FormatException(String.Format("unexpected '{0}'", token.TokenValue));
    }

    #endregion
  }
}
