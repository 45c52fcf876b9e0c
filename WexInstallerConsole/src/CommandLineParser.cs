/*
 * Turns the installer console's command-line arguments into settings: an action, a setup type, a
 * catalog, update and pause flags, and a list of ProductSpec entries that carry features,
 * configuration values and users. The constructor registers Mono.Options handlers. Parse resets
 * Products, runs the option set, whose handlers fire in argument order and fill the properties,
 * and then applies install-time defaults. Every problem is raised as an OptionException, which
 * Parse catches and turns into HelpMessage through PopulateHelpMessage before returning false. MOS
 * credentials are not kept here but handed to the static MOSCredentials class.
 */
using Mono.Options;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace WexInstallerConsole
{
    /// <summary>
    /// CommandLineParser, parses command line arguments and gets the application ready
    /// for execution.
    /// </summary>
    public class CommandLineParser
    {
        #region Properties

        /// <summary>
        /// Set only by a '*' product argument. Such a product is not added to Products, and on
        /// install it forces the Full setup type.
        /// </summary>
        public bool AllProducts;

        public string Error
        {
            get;
            private set;
        }

        public string HelpMessage
        {
            get;
            private set;
        }

        public bool CheckForUpdates
        {
            get;
            private set;
        }


        public bool NoWait
        {
            get;
            private set;
        }

        public string DefaultCatalog
        {
            get;
            private set;
        }

        public string TypeName
        {
            get;
            private set;
        }


        public ActionType Action
        {
            get;
            private set;
        }

        public string Catalog
        {
            get;
            private set;
        }

        /// <summary>
        /// Replaced with a new list at the start of each Parse call, before any option handler
        /// runs, so the handlers can append to it.
        /// </summary>
        public List<ProductSpec> Products
        {
            get;
            private set;
        }

        #endregion

        #region Fields

        //a command line parser instance
        private OptionSet optionSet;
        private bool Help;

        #endregion

        #region Constructors

        /// <summary>
        /// Handlers run while optionSet.Parse walks the arguments left to right, so a --user entry
        /// finds its product only if a --product or --config for that name came earlier. In the
        /// prototypes '=' requires a value, ':' makes it optional, and '{:}' splits the value at
        /// ':' into a product name and a detail; for example
        /// --config=mysql-server-5.5-win32:passwd=root passes the name and "passwd=root".
        /// </summary>
        public CommandLineParser()
        {
            //Register our options.
            this.optionSet = new OptionSet
            {
				//informational
				{	"?|help|h",
					"Display help for MySQLInstaller console options.", option => Help = option != null
				},
				//other options
				{ "u|updates", 
					"Checks for new products before any action. Skipped by default.", 
					option => CheckForUpdates = option != null 
				},
				{ "nowait",
					"Skip the final pause when the program finishes.", 
					option => NoWait = option != null 
				},
				{ "c=|catalog=",
					"Set default catalog.",
					option => this.Catalog = option },
				{ "t=|type=", 
					"[developer|server|client|full|custom] Set installation type.",
					option =>this.TypeName = option},
                { "action=",
                    "[install|remove|upgrade|list|status] Set Performing action.",
                    option =>ParseAction(option)},
				{ "p:{:}|product:{:}", 
					"product_name[:feature1;feature2] Specify product and optionally specific features.",
					(option, detail) => ParseProduct(option, detail)
				},
				{ "config={:}",
					"product_name:param1=value[;param2=value] Configuration parameters for most recently listed product.",
					(option, detail) =>ParseConfig(option, detail)},
				{"user={:}",
					"product_name:name;host;role;[password|tokens] Creates a new user.",
					(option, detail)=>ParseUser(option, detail)},
				{"mos=",
					"user=username;pass=password Login to mos to download commercial product updates.",
					option=>ParseMos(option)},
            };

            // Gives Catalog an empty default for when no --catalog option is supplied.
            this.Catalog = String.Empty;
        }

        #endregion

        #region Methods

        /// <summary>
        /// This method will would produce a string value that can be used for default
        /// output to the console or to produce a log file for later reference.
        /// </summary>
        /// <param name="oe"></param>
        public void PopulateHelpMessage(OptionException oe)
        {
            // The exception message and any inner exception message lead the text. Usage examples
            // for the failing option follow, and the full option list from the option set comes
            // last.
            StringBuilder sb = new StringBuilder();

            if (oe.Message != null && oe.Message.Length > 0)
            {
                sb.AppendLine("\n" + oe.Message);
            }

            if (oe.InnerException != null && oe.InnerException.Message.Length > 0)
            {
                sb.AppendLine("\n" + oe.InnerException.Message);
            }

            // The context falls back to help, which prints every usage section, when the failing
            // option name contains none of the HelpType names. Otherwise the first name found, in
            // the order Enum.GetNames returns them, wins; an OptionException raised for "config"
            // yields only the config usage.
            HelpType context = HelpType.help;

            foreach (string name in Enum.GetNames(typeof(HelpType)))
            {
                if (oe.OptionName.Contains(name))
                {
                    context = (HelpType)Enum.Parse(typeof(HelpType), name);
                    break;
                }
            }

            if (context == HelpType.action || context == HelpType.help)
            {
                sb.AppendLine("Usage: --action=<Action Name>");
                sb.AppendFormat("e.g.   {0} --action=remove --product=mysql-server-5.5-win32\n",
                                Process.GetCurrentProcess().ProcessName);
            }

            if (context == HelpType.help)
            {
                sb.AppendLine("\nUsage: --updates");
                sb.AppendFormat("e.g.   {0} --updates --action=status\n",
                    Process.GetCurrentProcess().ProcessName);

                sb.AppendLine("\nUsage: --catalog=<Catalog Name>");
                sb.AppendFormat("e.g.   {0} --catalog=mysql-server-5.5-win32 --action=install --product=workbench-win32\n",
                                Process.GetCurrentProcess().ProcessName);
            }

            if (context == HelpType.type || context == HelpType.help)
            {
                sb.AppendLine("\nUsage: --type=<Installation Type>");
                sb.AppendFormat("e.g.   {0} --action=install --type=Full --config=mysql-server-5.5-win32:passwd=root\n",
                    Process.GetCurrentProcess().ProcessName);
            }

            if (context == HelpType.product || context == HelpType.help)
            {
                sb.AppendLine("\nUsage: --product=<ProductName>[:feature1][,feature 2][,feature n]");
                sb.AppendFormat("e.g.   {0} --action=remove --product=*\n",
                                Process.GetCurrentProcess().ProcessName);
                sb.AppendFormat("e.g.   {0} --action=install --product=mysql-server-5.5-win32 --config=mysql-server-5.5-win32:passwd=p@55\n",
                                Process.GetCurrentProcess().ProcessName);
                sb.AppendFormat("e.g.   {0} --action=install --product=mysql-server-5.5-winx64:MYSQLSERVER,UserEditableDataFiles --config=mysql-server-5.5-winx64:passwd=p@55\n",
                    Process.GetCurrentProcess().ProcessName);
            }

            //Config
            if (context == HelpType.config || context == HelpType.help)
            {
                sb.AppendLine("\nUsage: --config=<Product Name>:<passwd=Root Password>[;Parameter 1 = value][;Parameter 2 = value]\n");
                sb.AppendFormat("e.g.   {0} --config=mysql-server-5.5-win32:passwd=root;timeout=300 --action=install --type=Full \n",
                                Process.GetCurrentProcess().ProcessName);
                sb.AppendFormat("e.g.   {0} --config=mysql-server-5.5-win32:passwd=root;autostartservice=false;openfirewall=true;port=3307;generallog=true;generallogname=MYLOG.log;slowlog=true;slowlogname=MySlowLog.log;binlog=true;binlogname=BIN-LOG;errorlogname=ErrorLog.log --action=install --product=mysql-server-5.5-win32:*\n",
                                Process.GetCurrentProcess().ProcessName);
            }

            //User Accounts
            if (context == HelpType.user || context == HelpType.help)
            {
                sb.AppendLine("\nUsage: --user=<Product Name>:<name=UserName>,<host=HostName>,<role=RoleName>,<password=UserPassword|tokens=Piped Separated Tokens>\n");
                sb.AppendFormat("e.g.   {0} --action=install --product=* --config=mysql-server-5.5-win32:passwd=root --user=mysql-server-5.5-win32:name=bob;host=localhost;role=DBA;password=P4$$w0rd\n",
                                Process.GetCurrentProcess().ProcessName);
                sb.AppendFormat("e.g.   {0} --action=install --product=* --config=mysql-server-5.5-win32:passwd=root --user=mysql-server-5.5-win32:name=bob;host=localhost;role=DBA;tokens=Users\n",
                                Process.GetCurrentProcess().ProcessName);
                sb.AppendLine("\nImportant notes about predefined user usage:");
                sb.AppendLine("\n1.Provided account information should match the pre-existing user and password.");
                sb.AppendLine("2.User account must belong to either the local Administrators or the local Users group.");
                sb.AppendLine("3.Account must have the 'Log On As A Service' user rights policy granted.");
                sb.AppendLine("4.Account must have write access to MySQL Server Data Directory folder.");
                sb.AppendLine("5.This application must be run from a console launched with admin rights.");
                sb.AppendLine("\nFailing to fulfill any of these requirements would make MySQL-service impossible to start.\n");
            }

            // The writer appends to the same StringBuilder, so the option descriptions land after
            // the usage text.
            StringWriter sw = new StringWriter(sb);
            optionSet.WriteOptionDescriptions(sw);
            HelpMessage = sb.ToString();
        }

        /// <summary>
        /// Only the position of each pair matters, not its key: "user=bob;pass=pw" splits into two
        /// parts, and the text after the first '=' in each becomes the username and the password.
        /// </summary>
        private void ParseMos(string option)
        {
            // Being parsed manually for now due to usability issues in Options.cs 
            string[] parts = option.Split(new char[]{',', ';'});

            // If the option has anything other than 2 properties, each holding '=', then throw an exception
            if (parts.Count() == 2 && parts[0].Contains("=") && parts[1].Contains("="))
            {
                string u = parts[0].Split(new []{'='})[1];
                string p = parts[1].Split(new char[] { '=' })[1];
                MOSCredentials.Set(u, p);
                return;
            }
            else
            {
                throw new OptionException("Invalid MOS credentials", "help");
            }
        }

        public bool Parse(string[] args)
        {
            bool parsed = false;

            try
            {
                // Created before parsing because the product, config and user handlers add to this
                // list or search it.
                Products = new List<ProductSpec>();
                List<string> commands = optionSet.Parse(args);

                // Parse returns the arguments no handler claimed, so any leftover word means the
                // input is rejected.
                if (commands.Count > 0)
                {
                    throw new OptionException("Bad command line input.", "help");
                }

                if (Help)
                {
                    // The empty message keeps the help text to usage and option descriptions only.
                    throw new OptionException(String.Empty, "help");
                }

				// Install defaults: '*' forces Full, even over an explicit --type. Otherwise a
				// missing type becomes Custom, and Custom, compared case-insensitively, needs at
				// least one named product. For example, --action=install alone fails with a type
				// error, while adding --product=* succeeds as Full.
				if (Action == ActionType.install)
				{
					if (this.AllProducts)
					{
						this.TypeName = "Full";
					}

					if (this.TypeName == null || this.TypeName == string.Empty)
					{
						this.TypeName = "Custom";
					}

					// The type name is compared ignoring case, as the setup types are.
					if (String.Compare(this.TypeName, "Custom", true) == 0 && Products.Count == 0)
					{
						throw new OptionException("Custom setup type requires at least one product argument.", "type");
					}
				}

                parsed = true;
            }
            catch (OptionException e)
            {
                // Only OptionException is caught, so other exceptions leave Parse. The help text
                // is built, and false is returned with the properties left as far as parsing got.
                PopulateHelpMessage(e);
            }

            return parsed;
        }


        /// <summary>
        /// A config for a product not yet named creates that product with all features, so --config
        /// alone is enough to select a product. The detail is read by DbConnectionStringBuilder as
        /// key=value pairs separated by ';'; for example "passwd=root;timeout=300" adds passwd and
        /// timeout entries. A key already present in ConfigurationValues makes Dictionary.Add
        /// throw, which, like any other parse failure, is rethrown as an OptionException for
        /// config.
        /// </summary>
        private void ParseConfig(string product, string config)
        {
            //locate related product if exists.
            ProductSpec ps = Products.Find(p => String.Compare(p.ProductName, product, StringComparison.OrdinalIgnoreCase) == 0);

            if (ps == null)
            {
                //create it here
                ParseProduct(product, null);
                //then fetch it again.
                ps = Products.Find(p => String.Compare(p.ProductName, product, StringComparison.OrdinalIgnoreCase) == 0);
            }

            //by now ps would have a value, assert it nonetheless
            if (ps == null)
            { throw new OptionException("Undefined product specified.", "config"); }

            DbConnectionStringBuilder oBuilder = new DbConnectionStringBuilder();

            try
            {
                oBuilder.ConnectionString = config;

                foreach (var key in oBuilder.Keys)
                {
                    string value = oBuilder[key.ToString()].ToString();
                    ps.ConfigurationValues.Add(key.ToString(), value);
                }
            }
            catch (Exception e)
            {
                throw new OptionException("Invalid config parameter specified", "config", e);
            }
        }

        /// <summary>
        /// The product must already be in Products from an earlier --product or --config argument.
        /// The keys name, host, role, tokens and password are matched case-insensitively, and other
        /// keys are ignored. Validate then checks the set and picks the authentication type before
        /// the user is attached. Any failure, including Validate's own OptionException, is
        /// rewrapped as an invalid user string error.
        /// </summary>
        private void ParseUser(string product, string user)
        {
            ProductSpec ps = Products.Find(p => String.Compare(p.ProductName, product, StringComparison.OrdinalIgnoreCase) == 0);

            if (ps == null)
            {
                throw new OptionException("Undefined product specified.", "user");
            }

            DbConnectionStringBuilder oBuiler = new DbConnectionStringBuilder();

            try
            {
                oBuiler.ConnectionString = user;
                User u = new User();

                foreach (string key in oBuiler.Keys)
                {
                    if (String.Compare(key, "name", StringComparison.OrdinalIgnoreCase) == 0)
                    { u.Name = oBuiler[key].ToString(); }
                    else if (String.Compare(key, "host", StringComparison.OrdinalIgnoreCase) == 0)
                    { u.Host = oBuiler[key].ToString(); }
                    else if (String.Compare(key, "role", StringComparison.OrdinalIgnoreCase) == 0)
                    { u.Role = oBuiler[key].ToString(); }
                    else if (String.Compare(key, "tokens", StringComparison.OrdinalIgnoreCase) == 0)
                    { u.Tokens = oBuiler[key].ToString(); }
                    else if (String.Compare(key, "password", StringComparison.OrdinalIgnoreCase) == 0)
                    { u.Password = oBuiler[key].ToString(); }
                }

                u.Validate();
                ps.Users.Add(u);
            }
            catch (Exception e)
            {
                throw new OptionException("Invalid user string supplied.", "user", e);
            }
        }

        /// <summary>
        /// The value is lowercased before the case-sensitive Enum.TryParse, so --action=Install
        /// maps to the install member.
        /// </summary>
        private void ParseAction(string action)
        {
            ActionType result;

            bool success = Enum.TryParse(action.ToLower(), out result);

            if(!success)
            {
                throw new OptionException("Invalid action argument supplied.", "action");
            }

            this.Action = result;
        }

        /// <summary>
        /// A '*' product only sets AllProducts. Otherwise the detail is split on ',' into features
        /// and defaults to "*" when absent, so
        /// mysql-server-5.5-winx64:MYSQLSERVER,UserEditableDataFiles gives two features. A name
        /// already listed, matched case-insensitively, is updated in place with its features
        /// replaced. Repeating a product therefore never duplicates it, and its config and users
        /// are kept.
        /// </summary>
        private void ParseProduct(string product, string features)
        {
            if (product == null || product.Length < 1)
            {
                throw new OptionException("Invalid product specfication", "product");
            }
            else
            {
                if (product == "*")
                {
                    this.AllProducts = true;
                    return;
                }
                else
                {
                    if (features == null || features == String.Empty)
                    {
                        features = "*";
                    }

                    string[] ArrayOfFeatures = features.Split(new char[] { ',' });

                    if (ArrayOfFeatures == null || ArrayOfFeatures.Length == 0)
                    {
                        ArrayOfFeatures = new string[] { "*" };
                    }

                    ProductSpec ps = Products.Find(p => String.Compare(p.ProductName, product, StringComparison.OrdinalIgnoreCase) == 0);

                    bool isNew = ps == null;

                    if (isNew)
                    {
                        ps = new ProductSpec();
                    }

                    // Overwrites the stored name with this spelling, so the last casing given is
                    // the one kept.
                    ps.ProductName = product;
                    ps.Features = ArrayOfFeatures;

                    if (isNew)
                    {
                        this.Products.Add(ps);
                    }
                }
            }
        }
        #endregion
    }
}
