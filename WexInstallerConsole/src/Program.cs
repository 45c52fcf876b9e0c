/*
 * Runs a command-line installer that must be started by an administrator. Main parses the
 * arguments, loads the installer configuration and product manifest, optionally refreshes the
 * manifest, and then dispatches on the requested action. For install, remove and upgrade, the
 * argument-processing methods first fill two shared name lists: products to act on and products
 * that need a download. Download, install or remove, and configure passes then walk those lists.
 * Each pass starts one asynchronous product operation at a time and blocks on a shared
 * ManualResetEvent until the matching completion handler signals it, while a second event guards
 * console writes from progress handlers. Argument errors surface as OptionException and become
 * exit code 1 or 2, and action or configuration failures become 4 or 5.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;

using Mono.Options;
using WexInstaller.Core;

using System.Security.Principal;

namespace WexInstallerConsole
{
    #region Enums
    /// <summary>
    /// Action chosen by the parser; Main switches on it to pick the install, remove, upgrade, list
    /// or status path.
    /// </summary>
    public enum ActionType
    {
        install,
        remove,
        upgrade,
        list,
        status
    }

    public enum HelpType
    {
        help,
        updates,
        action,
        catalog,
        type,
        product,
        config,
        user
    }
    #endregion
    
    class Program
    {
        #region Private Objects
        /// <summary>
        /// Names of proposed products that have no local package (FoundLocal false);
        /// ProductDownload fetches each in order. Main creates or clears it before any argument
        /// processing fills it.
        /// </summary>
        private static List<string> productDownloadList = null;
        /// <summary>
        /// Names of products the current action installs, removes or upgrades, in the order they
        /// were queued. A product whose download fails is removed from this list, so the install
        /// pass skips it.
        /// </summary>
        private static List<string> productActionList = null;

        /// <summary>
        /// Signaled while the console is free. Writers Reset it before writing and Set it after.
        /// Progress handlers wait at most one second and drop their dot if it stays unsignaled.
        /// </summary>
        private static ManualResetEvent consoleOutputLock = new ManualResetEvent(true);
        /// <summary>
        /// Serializes the asynchronous steps: each loop Resets it, starts one operation, and blocks
        /// in WaitOne until the matching completed handler Sets it. It starts signaled, so a
        /// WaitOne with nothing pending returns at once.
        /// </summary>
        private static ManualResetEvent productActionLock = new ManualResetEvent(true);

        /// <summary>
        /// Last progress percentage that produced a dot; it is reset to 0 before each product so
        /// that product's dots start afresh.
        /// </summary>
        private static int productActionCompletionPercent = 0;
        /// <summary>
        /// Sticky flag: any product MSI error sets it for the rest of the run, and Main maps it to
        /// exit code 4; the configuration flag below does the same for exit code 5.
        /// </summary>
        private static bool productActionFailed = false;
        private static bool productConfigurationFailed = false;

        /// <summary>
        /// Copied from the parser's NoWait option. When true, controller timeouts cancel without
        /// prompting and Main skips the closing Enter prompt.
        /// </summary>
        private static bool _noWait = false;
        #endregion

        #region Private Event Handlers
        /// <summary>
        /// Releases ManifestUpdate's wait once the manifest download ends, whether or not it
        /// succeeded; the event args are not inspected.
        /// </summary>
        private static void ManifestUpdateCompleted(object sender, AsyncCompletedEventArgs e)
        {
            productActionLock.Set();
        }

        private static void ManifestUpdate()
        {
            // Reset before starting so the WaitOne below blocks until the completion handler
            // fires, instead of passing on the initial signaled state.
            productActionLock.Reset();
            ProductManager.DownloadManifestCompleted += ManifestUpdateCompleted;
            ProductManager.DownloadManifest();
            productActionLock.WaitOne();

            // Waits with no timeout for the console, then holds it by resetting the event for the
            // single write.
            if (consoleOutputLock.WaitOne())
            {
                consoleOutputLock.Reset();
                Console.WriteLine("Finished downloading new manifest.");
                consoleOutputLock.Set();
            }
        }

        private static void ProductDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Waits at most one second for the console; if it stays busy, this progress event is
            // dropped without printing.
            if (consoleOutputLock.WaitOne(1000))
            {
                consoleOutputLock.Reset();
                // Prints one dot per rise of more than 2 points. Starting from 0, an event at 3
                // prints and records 3, an event at 5 (a difference of 2) prints nothing, and an
                // event at 6 prints again.
                if (e.ProgressPercentage - productActionCompletionPercent > 2)
                {
                    productActionCompletionPercent = e.ProgressPercentage;
                    Console.Write(".");
                }
                else if (productActionCompletionPercent > e.ProgressPercentage)
                {
                    // A percentage below the recorded one means a fresh transfer started lower.
                    // Recording it lets dots resume from there instead of waiting to pass the old
                    // high mark.
                    productActionCompletionPercent = e.ProgressPercentage;
                }
                consoleOutputLock.Set();
            }
        }

        private static void ProductDownloadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // The sender is expected to be the Product that raised the event; anything else yields
            // null and takes the fatal branch on failure.
            Product p = sender as Product;

            consoleOutputLock.Reset();
            // A cancelled or failed download of a known product only drops it from
            // productActionList, so the install pass skips it while the remaining downloads go on.
            if (e.Cancelled == false && e.Error == null)
            {
                Console.WriteLine(" done!");
            }
            else if (p != null)
            {
                productActionList.Remove(p.Name);
                Console.WriteLine(" failed!");
            }
            else
            {
                // Fatal error
                throw new OptionException("Fatal error.  Failed to download required MSIs.", "");
            }

            consoleOutputLock.Set();
            // Set in every non-throwing branch so ProductDownload's WaitOne returns and the loop
            // moves on to the next product.
            productActionLock.Set();
        }

        /// <summary>
        /// Downloads each queued product one at a time. Before a commercial product is downloaded
        /// while no MOS cookies are held, it authenticates first. An authentication failure throws
        /// an OptionException with an empty option name, so Main prints an error and returns 2.
        /// </summary>
        private static void ProductDownload()
        {
            Product curProd;

            foreach (string prodId in productDownloadList)
            {
                // Reset before the lookup so the WaitOne at the end of this iteration blocks until
                // this product's completion handler runs.
                productActionLock.Reset();
                curProd = ProductManager.GetProductById(prodId);
                if (curProd.IsCommercialProduct)
                {
                    // Credentials are checked only while MOSCookies is empty, so the first
                    // commercial product triggers the login and later ones skip it if that login
                    // left cookies behind.
                    if(ProductManager.MOSCookies.Count == 0)
                    {
                        Console.WriteLine(String.Format("\nValidating Credentials"));
                        if(ProductManager.AuthenticateMOSUser(MOSCredentials.Username, MOSCredentials.Password))
                        {
                            Console.WriteLine(String.Format("\nLogin to MOS was successful"));
                        }
                        else
                        {
                            throw new OptionException(String.Format("Unable to update {0}. MOS Credentials are required to download this product", curProd.Name), "");
                        }
                    }
                }

                // Handlers are attached just before each product's download starts, so the shared
                // progress and completion handlers serve each product in turn.
                curProd.DownloadProductProgressChanged += ProductDownloadProgressChanged;
                curProd.DownloadProductCompleted += ProductDownloadCompleted;

                // Zeroed before the product's first dot so the threshold check in
                // ProductDownloadProgressChanged measures from this product's start.
                productActionCompletionPercent = 0;
                consoleOutputLock.Reset();
                Console.Write(String.Format("Downloading {0}: ", curProd.Name));
                consoleOutputLock.Set();

                curProd.Download();
                // Blocks until ProductDownloadCompleted signals productActionLock; only one
                // download is in flight at a time.
                productActionLock.WaitOne();              
            }

            if (consoleOutputLock.WaitOne())
            {
                consoleOutputLock.Reset();
                Console.WriteLine("Finished all downloads");
                consoleOutputLock.Set();
            }
        }

        /// <summary>
        /// Uses the same dot rule as the download handler: a dot for each rise of more than 2
        /// points, waiting at most one second for the console.
        /// </summary>
        private static void ProductInstallProgressChanged(object sender, ProductMSIActionProgressEventArgs pe)
        {
            if (consoleOutputLock.WaitOne(1000))
            {
                consoleOutputLock.Reset();
                if (pe.ProgressPercentage - productActionCompletionPercent > 2)
                {
                    productActionCompletionPercent = pe.ProgressPercentage;
                    Console.Write(".");
                }
                consoleOutputLock.Set();
            }
        }

        /// <summary>
        /// Prints done even when the MSI action reported an error; the failure is only recorded in
        /// productActionFailed.
        /// </summary>
        private static void ProductInstallCompleted(object sender, ProductMSIActionCompletedEventArgs p)
        {           
            consoleOutputLock.Reset();
            Console.WriteLine(" done!");
            consoleOutputLock.Set();

            // Once set by a failed product, it stays set for the rest of the run.
            productActionFailed |= (p.Error != null);

            // Releases ProductInstall's wait for this product.
            productActionLock.Set();
        }


        /// <summary>
        /// Runs the MSI change for each queued product in turn, then finishes each product that has
        /// a controller: PostAction, then the command-line configuration values again, then the
        /// server default port. The values here are set without checking their results. The
        /// products argument is the parsed spec list, matched to products by case-insensitive name.
        /// </summary>
        private static void ProductInstall(List<ProductSpec> products)
        {
           foreach (string productId in productActionList)
           {
               productActionLock.Reset();
               Product curProduct = ProductManager.GetProductById(productId);
               
               curProduct.ProductMSIActionProgressChanged += ProductInstallProgressChanged;
               curProduct.ProductMSIActionCompleted += ProductInstallCompleted;

               productActionCompletionPercent = 0;
               consoleOutputLock.Reset();
               Console.Write(String.Format("Installing {0}: ", curProduct.Name));
               consoleOutputLock.Set();

               // MakeChanges starts the MSI work; the WaitOne after it blocks until
               // ProductInstallCompleted sets productActionLock.
               curProduct.MakeChanges();
               productActionLock.WaitOne();

               // Controller work for a product runs only after that product's MSI step has
               // signaled completion.
               if (curProduct.Controller != null)
               {
                   curProduct.Controller.PostAction();
                   // Names match case-insensitively, so a spec naming MYPRODUCT finds a product
                   // named MyProduct.
                   ProductSpec productSpec = products.Find(delegate(ProductSpec ps) { return (String.Compare(ps.ProductName, curProduct.Name, true) == 0); });
                   if (productSpec != null)
                   {
                       foreach (KeyValuePair<string, string> cfg in productSpec.ConfigurationValues)
                       {
                           curProduct.Controller.SetConfigurationValue(new string[] { cfg.Key, cfg.Value });
                       }
                   }
                   // configure the port in the applicable tags in serverprops.xml based on the port value supplied in products
                   if (curProduct.Controller is ServerProductConfigurationController)
                   {
                       (curProduct.Controller as ServerProductConfigurationController).SetDefaultPort();
                   }
                   
               }
           }

           if (consoleOutputLock.WaitOne())
           {
               consoleOutputLock.Reset();
               Console.WriteLine("Finished all installations");
               consoleOutputLock.Set();
           }

       }

       /// <summary>
       /// Echoes each configuration event's details. Only a Finished event releases
       /// ProductConfigure's wait.
       /// </summary>
       private static void ProductConfigurationChanged(object sender, ConfigurationEventArgs ce)
       {
           consoleOutputLock.Reset();
           Console.WriteLine(ce.Details);
           consoleOutputLock.Set();

           if (ce.Type == ConfigurationEventType.Finished)
           {
               productActionLock.Set();
           }

           // An Error event marks the run for exit code 5 but does not release productActionLock;
           // the controller's Finished event is still what lets the loop advance.
           if (ce.Type == ConfigurationEventType.Error)
           {
               productConfigurationFailed = true;
           }
       }

       /// <summary>
       /// Configures every product in productActionList that has a controller, one at a time.
       /// Products without a controller are skipped without touching productActionLock.
       /// </summary>
       private static void ProductConfigure()
       {
           Product curProduct;

           // Product Configuration
           foreach (string productId in productActionList)
           {
               curProduct = ProductManager.GetProductById(productId);

               if (curProduct.Controller != null)
               {
                   // Reset only for products with a controller, since only they raise the Finished
                   // event that sets it again.
                   productActionLock.Reset();
                   curProduct.Controller.Configured += ProductConfigurationChanged;
                   consoleOutputLock.Reset();
                   Console.WriteLine(String.Format("Configuring {0}: ", curProduct.Name));
                   consoleOutputLock.Set();
                   // TimeOutOccurred lets the user keep waiting or cancel when this controller
                   // reports a timeout.
                   curProduct.Controller.TimeOutOccurred += TimeOutOccurred;
                   // Configure does not block here; the wait below ends when
                   // ProductConfigurationChanged sees a Finished event.
                   curProduct.Controller.Configure();
                   productActionLock.WaitOne();
               }
           }

           if (consoleOutputLock.WaitOne())
           {
               consoleOutputLock.Reset();
               Console.WriteLine("Finished all configurations");
               consoleOutputLock.Set();
           }
           return;
       }

       /// <summary>
       /// Called on a controller timeout. Any key other than C restarts the timeout and keeps
       /// waiting. C, or _noWait, cancels.
       /// </summary>
       private static void TimeOutOccurred(object sender, EventArgs ce)
       {
           // The sender is cast to the controller so the handler can restart or cancel the one
           // that timed out.
           ProductConfigurationController controller = sender as ProductConfigurationController;

           if (!_noWait)
           {
               Console.WriteLine("It looks like the current operation is taking longer than expected to complete, press C to cancel waiting or any key to continue waiting.");
               // ReadKey blocks for one keystroke. The character is lower-cased before comparing,
               // so both c and C cancel.
               string input = Console.ReadKey().KeyChar.ToString();
               if (input.ToLower() != "c")
               {
                   controller.ConfigurationTimeOutRestart();
                   return;
               }
           }
           controller.Cancel();
       }


        /// <summary>
        /// Same dot rule as ProductInstallProgressChanged, applied to removals.
        /// </summary>
        private static void ProductRemoveProgressChanged(object sender, ProductMSIActionProgressEventArgs pe)
       {
           if (consoleOutputLock.WaitOne(1000))
           {
               consoleOutputLock.Reset();
               if (pe.ProgressPercentage - productActionCompletionPercent > 2)
               {
                   productActionCompletionPercent = pe.ProgressPercentage;
                   Console.Write(".");
               }
               consoleOutputLock.Set();
           }
       }

       /// <summary>
       /// Like ProductInstallCompleted: prints done, records any error in the sticky failure flag
       /// and releases ProductRemove's wait.
       /// </summary>
       private static void ProductRemoveCompleted(object sender, ProductMSIActionCompletedEventArgs p)
       {
           consoleOutputLock.Reset();
           Console.WriteLine(" done!");
           consoleOutputLock.Set();

           productActionFailed |= (p.Error != null);

           productActionLock.Set(); 
       }
        
       /// <summary>
       /// Uninstalls each queued product in turn. Then, while holding the console, it deletes the
       /// data directory of each server product that is now absent and whose controller has
       /// RemoveDataDirectory set.
       /// </summary>
       private static void ProductRemove()
       {
           foreach (string productId in productActionList)
           {
               productActionLock.Reset();
               Product curProduct = ProductManager.GetProductById(productId);

               curProduct.ProductMSIActionProgressChanged += ProductRemoveProgressChanged;
               curProduct.ProductMSIActionCompleted += ProductRemoveCompleted;

               productActionCompletionPercent = 0;
               consoleOutputLock.Reset();
               Console.Write(String.Format("Removing {0}: ", curProduct.Name));
               consoleOutputLock.Set();

               // Remove starts the MSI removal; the WaitOne blocks until ProductRemoveCompleted
               // signals.
               curProduct.Remove();
               productActionLock.WaitOne();
           }

           if (consoleOutputLock.WaitOne())
           {
               consoleOutputLock.Reset();
               foreach (string productId in productActionList)
               {
                   Product curProduct = ProductManager.GetProductById(productId);
                   // All three conditions must hold: a server controller, the product Absent after
                   // removal, and RemoveDataDirectory set by the removedatadir option. A product
                   // that is still present keeps its data.
                   if (curProduct.Controller is ServerProductConfigurationController && curProduct.CurrentState == ProductState.Absent && (curProduct.Controller as ServerProductConfigurationController).RemoveDataDirectory)
                   {
                       // The directory path is read from the installed product's DataLocation
                       // registry value.
                       string dataDir = curProduct.GetInstalledProductRegistryKey("DataLocation");
                       Console.Write(String.Format("Removing {0}'s data directory \"{1}\"... ", curProduct.Name, dataDir));
                       // A failed delete is reported but does not change the exit code.
                       Console.WriteLine(Utilities.DeleteDirectory(dataDir) ? "done!" : "failed! Unable to delete directory; Manual removal required.");
                   }
               }

               Console.WriteLine("Finished all removals.");
               consoleOutputLock.Set();
           }
       }
        
       /// <summary>
       /// Prints every catalog, then the active catalog's setup types and products. For each
       /// product it shows displayed features two levels deep and any controller's configuration
       /// option text.
       /// </summary>
       private static void ProductManangerList()
       {

           Console.WriteLine(String.Format("\nAvailable Catalogs"));
           foreach (ProductCatalog catalog in ProductManager.Catalogs)
           {
               Console.WriteLine(String.Format(" {0} - {1}", catalog.Id, catalog.Description));
           }

           Console.WriteLine("\nActive Catalog");
           Console.WriteLine(String.Format(" {0} includes the following setup types.", ProductManager.ActiveCatalog.Id));
           foreach (SetupType setuptype in ProductManager.ActiveCatalog.SetupTypes)
           {
               Console.WriteLine("  {0} - {1}", setuptype.Name, setuptype.ShortDescription);
           }

           Console.WriteLine("\n  includes the following products");             
           // Loop through Product Manager for product information
           foreach (CatalogProduct cp in ProductManager.ActiveCatalog.Products)
           {
               Console.WriteLine(String.Format("   {0} : has the following features", cp.ProductId)); // Gets productId from active catalog
               foreach (ProductFeature pf in cp.ReferencedProduct.GetProductFeatures())
               {
                   // Features whose Display is "0" are hidden, and features below the second level
                   // are never printed.
                   if (pf.Display != "0")
                   {
                       Console.WriteLine("    " + pf.Name);
                       foreach (ProductFeature subPF in pf.Features)
                       {
                           if (subPF.Display != "0")
                           {
                               Console.WriteLine("     " + subPF.Name);
                           }

                       }
                   }
               }
               // Only controllers with non-empty option text are initialized and shown.
               if (cp.ReferencedProduct.Controller != null && cp.ReferencedProduct.Controller.ConfigurationOption != String.Empty)
               {
                   cp.ReferencedProduct.Controller.Initialize(true);
                   Console.WriteLine("     it has a controller object with the following details.");
                   // Each newline in the option text is followed by the same six-space indent, so
                   // multi-line text stays aligned under its heading.
                   Console.WriteLine("      " + cp.ReferencedProduct.Controller.ConfigurationOption.Replace("\n", "\n      "));
               }
           }
       }

       /// <summary>
       /// Prints one status line per active-catalog product, built from its Installed, IsUpgrade
       /// and FoundLocal flags.
       /// </summary>
       private static void ShowProductStatus()
       {
           Console.WriteLine(String.Format("\nShowing product status for {0} catalog.", ProductManager.ActiveCatalog.Id));

           // Left-aligns the name in a column 35 characters wide when
           // InstallerConfiguration.Commercial is set, otherwise 24.
           string outputFormat = InstallerConfiguration.Commercial ? "{0,-35}:" : "{0,-24}:";

           foreach (CatalogProduct cp in ProductManager.ActiveCatalog.Products)
           {
               Product prod = cp.ReferencedProduct;

               StringBuilder msg = new StringBuilder();

               msg.AppendFormat(outputFormat, prod.Name);
               // Default for order is Product Installation, Upgrade, Needs Download or Neither
               if (prod.Installed)
               {
                   msg.Append(" Installed");
               }
               if (prod.IsUpgrade)
               {
                   msg.Append(" Will Upgrade");
               }
               if (prod.FoundLocal == false)
               {
                   msg.Append(" Requires download");
               }
               // Flags are appended independently. A product that is not installed, not an upgrade
               // and has no local package reads " Requires download Found in active catalog.", and
               // an installed upgrade found locally reads " Installed Will Upgrade.".
               if (prod.Installed == false && prod.IsUpgrade == false)
               {
                   msg.Append(" Found in active catalog");
               }

               msg.Append(".");

               Console.WriteLine(msg.ToString());
           }
           Console.Write("\nFinished ");
       }
        #endregion

        #region Generic Methods
        /// <summary>
        /// Prints the text to standard error and returns exit code 1; used for parse failures and
        /// for OptionExceptions that name an option.
        /// </summary>
        static int ShowHelp(string message)
        {
            Console.Error.WriteLine(message);
            return 1;
        }

        /// <summary>
        /// Prints a blank line and then the message to standard error, and returns exit code 2;
        /// used for the privilege failure and for OptionExceptions with an empty option name.
        /// </summary>
        static int ShowError(string message)
        {
            Console.Error.WriteLine();
            Console.Error.WriteLine(message);
            return 2;
        }
        #endregion

        #region Argument Processing
        /// <summary>
        /// For the Custom setup type, marks each spec'd catalog product for install and proposes
        /// its features. The first case-insensitive id match ends the search for that spec. A spec
        /// with no features proposes the product but none of its features.
        /// </summary>
        private static void SetCustomSetupTypeDetails(List<ProductSpec> products)
        {
            foreach (ProductSpec product in products)
            {
                foreach (CatalogProduct cp in ProductManager.ActiveCatalog.Products)
                {
                    if (String.Compare(cp.ProductId, product.ProductName, true) == 0)
                    {
                        cp.ReferencedProduct.ProposedInstalled = true;
                        foreach (string feature in product.Features)
                        {
                            foreach (ProductFeature pf in cp.ReferencedProduct.GetProductFeatures())
                            {
                                // Proposals only accumulate through |=. A top-level feature is
                                // proposed by "*", by being hidden (Display "0"), or by its name.
                                // For example, with features {A}, a hidden feature H and feature A
                                // are proposed while B is not.
                                pf.ProposedInstalled |= (feature == "*" || pf.Display == "0" || (String.Compare(pf.Name, feature, true) == 0));
                                foreach (ProductFeature chldPf in pf.Features)
                                {
                                    // A child is proposed along with its parent or by its own
                                    // name, so naming only a child proposes that child but not its
                                    // parent.
                                    chldPf.ProposedInstalled |= (pf.ProposedInstalled || (String.Compare(chldPf.Name, feature, true) == 0));
                                }
                            }
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Validates server options after the generic values were set. It adds each user, requires
        /// a root password, forbids removedatadir on install, checks existingpasswd against the
        /// data directory, and verifies a service account if one is named. Every failure throws an
        /// OptionException.
        /// </summary>
        private static void ProcessServerConfigArguments(ServerProductConfigurationController serverController, ProductSpec product)
        {
            // Start configuration here
            foreach (User user in product.Users)
            {
                // If AddUser returns false, the run aborts with the user's name, host and role and
                // with the user option named, so Main shows help.
                if (!serverController.AddUser(user.ToArray()))
                {
                    throw new OptionException(String.Format("Error invalid user specified. {0}@{1} as {2}", user.Name, user.Host, user.Role), "user");
                }
            }

            // Either rootpasswd or passwd satisfies the password requirement.
            if (!product.ConfigurationValues.ContainsKey("rootpasswd") && !product.ConfigurationValues.ContainsKey("passwd"))
            {
                throw new OptionException("Missing required configuration option 'passwd'", "config");
            }
            if (product.ConfigurationValues.ContainsKey("removedatadir"))
            {
                throw new OptionException("Invalid configuration option 'removedatadir' supplied for install action.", "config");
            }
            // existingpasswd must be given exactly when the data directory already exists. With a
            // directory present but no value, the message reads "Config value existingpasswd was
            // not supplied but an existing data directory was found".
            if (product.ConfigurationValues.ContainsKey("existingpasswd") != Directory.Exists(serverController.DataDir))
            {
                throw new OptionException("Config value existingpasswd was" + (product.ConfigurationValues.ContainsKey("existingpasswd") ? "" : " not") + " supplied but" + (Directory.Exists(serverController.DataDir) ? " an" : " no") + " existing data directory was found", "config");
            }

            // Naming either sauser or sapass requires both, and only then is the account checked.
            if (product.ConfigurationValues.ContainsKey("sauser") || product.ConfigurationValues.ContainsKey("sapass"))
            {
                if (!product.ConfigurationValues.ContainsKey("sauser"))
                {
                    throw new OptionException("Fatal Error: No username supplied for service account", "");
                    
                }
                if (!product.ConfigurationValues.ContainsKey("sapass"))
                {
                    throw new OptionException("Fatal Error: No password supplied for service account user", "");
                }

                Console.WriteLine("Verifying service account credentials.  This may take some minutes.");
                string userName = product.ConfigurationValues["sauser"];
                string userPass = product.ConfigurationValues["sapass"];

                ServiceAccountMissingRequirement result = serverController.ValidateServiceAccountUser(userName, userPass);

                // Only the three listed results abort; any other result lets processing continue.
                switch (result)
                {
                    case ServiceAccountMissingRequirement.InvalidCredentials:
                        throw new OptionException(String.Format("Fatal Error: Username {0} and the supplied password do not match", userName), "");
                    case ServiceAccountMissingRequirement.InsufficientFilesystemAccess:
                        throw new OptionException(String.Format("Fatal Error: User {0} has insufficient permissions to the server's data directory.", userName), "");
                    case ServiceAccountMissingRequirement.InsufficientUserRights:
                        throw new OptionException(String.Format("Fatal Error: User {0} has insufficient rights to function as a service account.", userName), "");
                }

            }

            // Stop configuration here
        }
        
        /// <summary>
        /// Plans a fresh install. It finds the setup type by case-insensitive name and proposes the
        /// products it includes, plus any Custom selections. Proposed products are queued for
        /// action, and for download if not found locally. Controller config is then applied and
        /// checked, and a product with a server controller must have a spec.
        /// </summary>
        private static void ProcessInstallArguments(string typeName, List<ProductSpec> products)
        {
            SetupType setupType = ProductManager.ActiveCatalog.SetupTypes.Find(delegate(SetupType st) { return (String.Compare(st.Name, typeName, true) == 0); });
            if (setupType == null)
            {
                throw new OptionException("Invalid Setup Type supplied.", "type");
            }

            // get ready for installation
            foreach (CatalogProduct cpp in ProductManager.ActiveCatalog.Products)
            {
                // Every catalog product is set here, so any earlier proposal is overwritten before
                // the Custom step adds its own.
                cpp.ReferencedProduct.ProposedInstalled = setupType.Includes(cpp);
            }

            if (String.Compare(setupType.Name, "Custom", true) == 0)
            {
                // the custom install requires that we look for something:
                SetCustomSetupTypeDetails(products);
            }

            foreach (CatalogProduct cp in ProductManager.ActiveCatalog.Products)
            {
                Product curProduct = cp.ReferencedProduct;

                if (curProduct.ProposedInstalled)
                {
                    productActionList.Add(curProduct.Name);

                    if (!curProduct.FoundLocal)
                    {
                        productDownloadList.Add(curProduct.Name);
                    }
                    if (curProduct.Controller != null)
                    {

                        ProductSpec productSpec = products.Find(delegate(ProductSpec ps) { return (String.Compare(ps.ProductName, curProduct.Name, true) == 0); });
                        // A product with a non-server controller and no spec keeps its default
                        // configuration. A server product cannot, since its password and related
                        // checks depend on the spec.
                        if (productSpec == null)
                        {
                            if (curProduct.Controller is ServerProductConfigurationController)
                            {
                                throw new OptionException("Missing required configuration options for server product", "config");
                            }
                            continue;
                        }

                        // Process config options here
                        foreach (KeyValuePair<string, string> cfg in productSpec.ConfigurationValues)
                        {
                            // A value the controller rejects aborts with config as the option
                            // name, so Main prints help.
                            if (!curProduct.Controller.SetConfigurationValue(new string[] { cfg.Key, cfg.Value }))
                            {
                                throw new OptionException(String.Format("Error invalid config argument {0}={1}", cfg.Key, cfg.Value), "config");
                            }
                        }

                        // Process a few config items manually for server processes
                        if (curProduct.Controller is ServerProductConfigurationController)
                        {
                            // Runs after the generic values are applied, so the server checks see
                            // the full spec.
                            ProcessServerConfigArguments(curProduct.Controller as ServerProductConfigurationController, productSpec);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Install run on an existing setup. Only products named in the spec list are considered. A
        /// product is queued only if some feature's requested state differs from its installed
        /// state. A feature is proposed when any spec feature names it. Configuration is applied
        /// only when the product is not yet installed.
        /// </summary>
        private static void ProcessModifyArguments(List<ProductSpec> products)
        {
            // For when the Install console command is run on an installation that already exists.  This performs more behavior than just "Install"
            if (products == null || products.Count == 0)
            {
                // Thrown with the action option named, so Main shows help and returns 1.
                throw new OptionException("Must specify product list to modify", "action");
            }

            // Walks every product in every category rather than only the active catalog, matching
            // each product to a spec by case-insensitive name.
            foreach (ProductCategory category in ProductManager.ProductCategories)
            {
                foreach (Product refProduct in category.Products)
                {
                    ProductSpec productSpec = products.Find(delegate(ProductSpec ps) { return (String.Compare(ps.ProductName, refProduct.Name, true) == 0); });
                    bool productHasSpec = (productSpec != null);

                    // Set for every product, whether or not it has a spec.
                    refProduct.UseCurrentlyInstalledPackage = true;

                    // before we do anything with the config file, do we have something proposed on the command line?
                    if (productHasSpec)
                    {
                        // Check and see if there are actually differences between the proposed state and the installed state.
                        bool productHasProposedFeatures = false;
                        foreach (ProductFeature pf in refProduct.GetProductFeatures())
                        {
                            // A feature is wanted when any spec feature is "*" or equals its name.
                            // For example, spec {A} with A and B both installed gives B a wanted
                            // value of false, a difference that queues the product.
                            bool featureProposed = Array.Exists(productSpec.Features, feature => feature == "*" || (String.Compare(pf.Name, feature, true) == 0));
                            if (pf.Installed != featureProposed)
                            {
                                productHasProposedFeatures = true;
                            }
                            // Every feature of a spec'd product gets an explicit proposal, so
                            // installed features the spec does not name are proposed as not
                            // installed.
                            pf.ProposedInstalled = featureProposed;
                        }

                        if (productHasProposedFeatures)
                        {
                            // the product has installation settings.  Need to see if we need to do any config.
                            if (!refProduct.Installed && productHasSpec)
                            {
                                // we do believe that we need to configure a few things
                                foreach (KeyValuePair<string, string> cfg in productSpec.ConfigurationValues)
                                {
                                    // A product without a controller takes no config values.
                                    if (refProduct.Controller == null || !refProduct.Controller.SetConfigurationValue(new string[] { cfg.Key, cfg.Value }))
                                    {
                                        throw new OptionException(String.Format("Error invalid config argument {0}={1}", cfg.Key, cfg.Value), "config");
                                    }
                                }

                                // Process a few config items manually for server processes
                                if (refProduct.Controller is ServerProductConfigurationController)
                                {
                                    ProcessServerConfigArguments(refProduct.Controller as ServerProductConfigurationController, productSpec);
                                }

                            }
                            if (!refProduct.FoundLocal)
                            {
                                productDownloadList.Add(refProduct.Name);
                            }
                            // Queued only when at least one feature changes; products with no
                            // change are left out entirely.
                            productActionList.Add(refProduct.Name);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Queues installed products for removal. With no specs, every installed product qualifies;
        /// otherwise AllProducts decides, and failing that, a matching spec. The only config option
        /// accepted is removedatadir on server products.
        /// </summary>
        private static void ProcessRemoveArguments(List<ProductSpec> products, bool AllProducts)
        {
            foreach (ProductCategory category in ProductManager.ProductCategories)
            {
                foreach (Product refProduct in category.Products)
                {
                    refProduct.UseCurrentlyInstalledPackage = true;
                    if (refProduct.Installed)
                    {
                        // An empty or null spec list gives true. Specs with AllProducts true give
                        // true. Specs with AllProducts false fall through to the spec check below.
                        bool productRemovable = (products == null || products.Count == 0) ? true : AllProducts; // we must remove every product installed or just the ones asked for.
                        ProductSpec prodSpec = products == null ? null : products.Find(delegate(ProductSpec ps) { return (String.Compare(ps.ProductName, refProduct.Name, true) == 0); });
                        if (!productRemovable)
                        {
                            productRemovable = productRemovable || (prodSpec != null);
                        }

                        if (productRemovable)
                        {
                            if (prodSpec != null && refProduct.Controller is ServerProductConfigurationController)
                            {
                                // We may have specified the 'RemoveDataDir' config option on the command line.
                                string key = "removedatadir";
                                if (prodSpec.ConfigurationValues.ContainsKey(key))
                                {
                                    string val = prodSpec.ConfigurationValues[key];
                                    // The result is checked only after the option-count test, so
                                    // an extra option is reported before a bad removedatadir
                                    // value.
                                    bool res = refProduct.Controller.SetConfigurationValue(new string[] { key, val });

                                    // Remove the config option when we're finished with it
                                    prodSpec.ConfigurationValues.Remove(key);
                                    // Because removedatadir was just removed, any remaining key is
                                    // an option other than removedatadir.
                                    if (prodSpec.ConfigurationValues.Count > 0)
                                    {
                                        throw new OptionException("Too many config options supplied for remove action", "config");
                                    }

                                    if (!res)
                                    {
                                        throw new OptionException(String.Format("Invalid value {0} suplied for {1} config option", val, key), "config");
                                    }
                                }
                            }
                            productActionList.Add(refProduct.Name);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Queues every active-catalog product flagged IsUpgrade, or, when specs are given, only
        /// those they name. Each queued product is proposed for install and queued for download if
        /// not found locally.
        /// </summary>
        private static void ProcessUpgradeArguments(List<ProductSpec> products)
        {
            foreach (CatalogProduct cp in ProductManager.ActiveCatalog.Products)
            {
                if (cp.ReferencedProduct.IsUpgrade)
                {
                    bool productIsUpgradeable = products == null || products.Count == 0;
                    
                    if (!productIsUpgradeable)
                    {
                        foreach (ProductSpec product in products)
                        {
                            // We'll find here whether or not the product we're looking at can be upgraded.
                            if (String.Compare(product.ProductName, cp.ReferencedProduct.Name, true) == 0)
                            {
                                productIsUpgradeable = true;
                                break;
                            }
                        }
                    }

                    if (productIsUpgradeable)
                    {
                        cp.ReferencedProduct.ProposedInstalled = true;
                        productActionList.Add(cp.ReferencedProduct.Name);
                        // Prints a running index and the product name, for example "2 - Name : "
                        // for the second queued product.
                        Console.WriteLine(String.Format("{0} - {1} : ", productActionList.Count, productActionList[productActionList.Count - 1]));
                        if (!cp.ReferencedProduct.FoundLocal)
                        {
                            productDownloadList.Add(cp.ReferencedProduct.Name);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns 0 on success, 1 for help, 2 for errors including missing administrator rights, 4
        /// when a product MSI action failed, and 5 when configuration failed.
        /// </summary>
        static int Main(string[] args)
        {
            int rVal = 0;

            WindowsIdentity winId = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(winId);
            // Checked before parsing so nothing runs without administrator rights; this early
            // return also skips the closing Enter prompt.
            if(!principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                return ShowError("Fatal Error: Insufficent Privileges." + Environment.NewLine +
                                 " This application requires administrative privileges to run properly." + Environment.NewLine + 
                                 " Try again using an Elevated Command Prompt or as a local Administrator.");
            }

            CommandLineParser Parser = new CommandLineParser();
            // A parse failure shows the parser's help text and returns 1 without loading anything.
            if (Parser.Parse(args) == false)
            {
                rVal = ShowHelp(Parser.HelpMessage);
            }
            else
            {
                try
                {
                    _noWait = Parser.NoWait;

                    Console.WriteLine("Loading Installer Configuration.");
                    InstallerConfiguration.Load();
                    // A catalog given on the command line overrides the configured one before the
                    // manifest loads.
                    if (Parser.Catalog != null)
                    {
                        InstallerConfiguration.ActiveCatalog = Parser.Catalog;
                    }

                    Console.WriteLine("Loading Product Manifest.  This may take some time.");
                    // If loading fails while the catalog argument is not empty and no default
                    // catalog resolves, the catalog option is blamed and help is shown. Otherwise
                    // a plain error ends the run.
                    if (!ProductManager.Load(true))
                    {
                        // Abort at this time.  Something wrong has happened here.
                        if (Parser.Catalog != string.Empty && ProductManager.DefaultCatalog == null)
                        {
                            throw new OptionException("Unknown catalog supplied.", "catalog");
                        }
                        throw new OptionException("Product manifest loading failed. Exiting now.", "");
                    }

                    if (Parser.CheckForUpdates)
                    {
                        ManifestUpdate();
                    }


                    // Both lists are created on first use or emptied, so they start empty before
                    // argument processing fills them.
                    if (productActionList == null)
                    {
                        productActionList = new List<string>();
                    }
                    else
                    {
                        productActionList.Clear();
                    }

                    if (productDownloadList == null)
                    {
                        productDownloadList = new List<string>();
                    }
                    else
                    {
                        productDownloadList.Clear();
                    }

                    switch (Parser.Action)
                    {
                        case ActionType.install:
                            // A new setup is planned from the setup type; otherwise the spec list
                            // is compared with what is already installed.
                            if (ProductManager.IsNewSetup)
                            {
                                ProcessInstallArguments(Parser.TypeName, Parser.Products);
                            }
                            else
                            {
                                ProcessModifyArguments(Parser.Products);
                            }
                            
                            // The download pass runs only when something must be fetched, and
                            // failed downloads prune productActionList before installing.
                            if (productDownloadList.Count > 0)
                            {
                                ProductDownload();
                            }
                            ProductInstall(Parser.Products);

                            if (productActionFailed)
                            {
                                rVal = 4;
                            }

                            // Configuration still runs after install failures, and if both fail, 5
                            // overwrites 4.
                            ProductConfigure();

                            if (productConfigurationFailed)
                            {
                                rVal = 5;
                            }

                            // Configuration is saved only on the install path, and only if nothing
                            // above threw.
                            InstallerConfiguration.Save();
                            break;
                        case ActionType.list:
                            ProductManangerList();
                            break;
                        case ActionType.remove:
                            ProcessRemoveArguments(Parser.Products, Parser.AllProducts);
                            ProductRemove();
                            if (productActionFailed)
                            {
                                rVal = 4;
                            }
                            break;
                        case ActionType.status:
                            ShowProductStatus();
                            break;
                        case ActionType.upgrade:
                            ProcessUpgradeArguments(Parser.Products);
                            // Called even with an empty download list; the loop then does nothing
                            // and only the finished message prints.
                            ProductDownload();
                            ProductInstall(Parser.Products);
                            if (productActionFailed)
                            {
                                rVal = 4;
                            }
                            break;
                    }


                }
                catch (OptionException oe)
                {
                    // An empty option name marks a fatal error, shown as-is with code 2. A named
                    // option rebuilds the help around the exception and returns 1.
                    if (oe.OptionName == "")
                    {
                        rVal = ShowError(oe.Message);
                    }
                    else
                    {
                        Parser.PopulateHelpMessage(oe);
                        rVal = ShowHelp(Parser.HelpMessage);
                    }
                }
            }

            // Keeps the console open unless NoWait was given; this is also reached after the
            // errors caught above.
            if (!Parser.NoWait)
            {
                Console.WriteLine("\nPress Enter to continue.");
                Console.ReadLine();
            }

            return rVal;
        }
    }
}
