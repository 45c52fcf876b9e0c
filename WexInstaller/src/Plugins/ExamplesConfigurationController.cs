using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using WexInstaller.Core;
using MySql.Data.MySqlClient;
using WexInstaller.Plugins.Properties;

namespace WexInstaller.Plugins
{
    /// <summary>
    /// One sample database found on disk: its directory, the schema and data scripts in it, and
    /// whether both scripts have already run in this session.
    /// </summary>
    internal class SampleDatabase
    {
        public string Path;
        public string SchemaFile;
        public string DataFile;
        /// <summary>
        /// Set only after the schema script and any data script both ran without error, so a
        /// database that failed stays eligible if the scripts are run again.
        /// </summary>
        public bool Installed;
    }

    /// <summary>
    /// Configuration controller for the sample databases.
    /// </summary>
    [ProductConfigurationAttribute("examples", 1)]
    public class ExamplesConfigurationController : ProductConfigurationController
    {
        /// <summary>
        /// These lists are filled lazily and kept for the life of the controller; once set,
        /// GetOwningCatalogs and GetRelatedServers do not rebuild them.
        /// </summary>
        List<ProductCatalog> owningCatalogs;
        List<Product> relatedServers;
        List<Product> installedServers;
        List<Product> runningServers;
        string connectionString;
        List<SampleDatabase> databasesToInstall;

        // ------------------------------------------------------------------

        public ExamplesConfigurationController()
        {
            // Set the initial state so that the Configure page will not prompt the user to run additional configurations
            // before allowing the user to exit.  For examples, there is nothing to be configured separately, since the configuration
            // code gets folded into the background configure step.
            CurrentState = ConfigState.ConfigurationUnnecessary;
        }

        #region Group Configurator Implementation

        #region Properties

        /// <summary>
        /// There are no configuration pages.
        /// </summary>
        public override int NumPages
        {
            get { return 0; }
        }

        /// <summary>
        /// There are no configuration pages, so no controls are returned.
        /// </summary>
        public override UserControl[] Pages
        {
            get { return null; }
        }

        #endregion

        /// <summary>
        /// Nothing to initialize at the moment.
        /// </summary>
        public override void Initialize(bool afterInstallation)
        {
        }

        #endregion

        #region Console Control Methods

        /// <summary>
        /// There are no commands for the console interface.
        /// </summary>
        public override string ConfigurationOption
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// There are no pages to respond to commands from the console interface.
        /// </summary>
        /// <param name="pair"></param>
        public override bool SetConfigurationValue(string[] pair)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Performs the background configuration: installs the sample databases on the first running server.
        /// </summary>
        protected override void BackgroundConfigure(object sender, DoWorkEventArgs e)
        {
            // First time here, find out if we need to do anything.
            if (databasesToInstall == null)
            {
                // The scan runs only on the first pass; later passes reuse the same list, whose
                // Installed flags keep finished databases from running twice.
                CheckForFeaturesToConfigure();
            }

            // Exit, we're done.
            if (databasesToInstall.Count == 0)
            {
                ReportStatus(ConfigurationEventType.Success, Resources.ConfigSuccessNoFeaturesToConfig, 100);
                return;
            }

            // Find MySQL Server...
            if (GetOwningCatalogsAndRelatedServerProducts()) GetInstalledServers();
            if (!GetRunningServers()) return;

            // Use the first server object we find that is running.  Get its connection string.
            Product prod = runningServers[0];
            // Assumes every product in runningServers carries a
            // ServerProductConfigurationController, since GetRunningServers already relied on the
            // same cast.
            ServerProductConfigurationController control = prod.Controller as ServerProductConfigurationController;
            // An empty result means the connection string could not be built, and nothing is run
            // against the server.
            connectionString = control.GetConnectionString(true);

            // Something didn't go right, abort.
            if (String.IsNullOrEmpty(connectionString))
            {
                ReportStatus(ConfigurationEventType.Error, Resources.ConfigErrorServerBadConnectionString, 100);
                return;
            }

            // Configure the MySQL Server for features we know how to configure.
            RunDatabaseScripts();
        }

        /// <summary>
        /// Performs groupwide cleanup after configuration is completed.
        /// </summary>
        public override void PostAction()
        {
            // PostAction fills owningCatalogs, relatedServers and installedServers;
            // BackgroundConfigure fills them again, since it may run first.
            if (!GetOwningCatalogsAndRelatedServerProducts()) return;
            if (!GetInstalledServers()) return;
            CurrentState = ConfigState.ConfigurationComplete;
        }

        /// <summary>
        /// Gets a list of all of the server products that are listed in our list of product catalogs.
        /// Necessary so that we know where to go to get the configuration information that we need
        /// in order to complete our own configuration.
        /// </summary>
        private void GetRelatedServers()
        {
            // Computed once; a second call keeps the first list even if the catalogs have changed
            // since.
            if (relatedServers != null) return;
            if (owningCatalogs == null) return;

            relatedServers = new List<Product>();

            foreach (ProductCatalog cat in owningCatalogs)
            {
                foreach (CatalogProduct prod in cat.Products)
                {
                    if (prod.ReferencedProduct.IsServerProduct)
                    {
                        relatedServers.Add(prod.ReferencedProduct);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the set of related servers that are currently running.
        /// </summary>
        private bool GetRunningServers()
        {
            runningServers = new List<Product>();

            // No installed servers ends the run silently; only the case of servers installed but
            // none running is reported as an error.
            if (installedServers == null || installedServers.Count == 0) return false;
            foreach (Product prod in installedServers)
            {
                ServerProductConfigurationController controller = prod.Controller as ServerProductConfigurationController;
                if (controller.IsRunning) runningServers.Add(prod);
            }

            // Only the first running server is used later, so with several servers running the
            // samples go to whichever comes first in installedServers.
            if (runningServers == null || runningServers.Count == 0)
            {
                ReportStatus(ConfigurationEventType.Error, Resources.ConfigErrorServerNotRunning, 100);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Looks for installed sample databases, each in its own directory with a schema script and an optional data script.
        /// </summary>
        private void CheckForFeaturesToConfigure()
        {
            databasesToInstall = new List<SampleDatabase>();
            ReportStatus(ConfigurationEventType.Info, Resources.ConfigInfoCheckingFeaturesToConfigure, 10);

            // Get the installation path for the databases.
            string path = Owner.GetInstalledProductRegistryKey("Sample Databases");
            // A missing registry entry is treated the same as having no sample databases: the list
            // stays empty and BackgroundConfigure reports success.
            if (String.IsNullOrEmpty(path))
            {
                ReportStatus(ConfigurationEventType.Info, Resources.ConfigInfoNoSampleDbsToConfigure, 10);
                return;
            }

            // Enumerate the different sub-product directories.
            string[] dirs = Directory.GetDirectories(path);
            // Each immediate subdirectory is one candidate database; files lying directly in the
            // root path are not examined.
            foreach (string dir in dirs)
            {
                SampleDatabase db = new SampleDatabase();
                db.Path = dir;
                db.Installed = false;

                // Look for schema and data scripts...ignore other scripts.
                string[] scriptFiles = Directory.GetFiles(dir);
                foreach (string scriptFile in scriptFiles)
                {
                    // Lower-cased so that suffixes such as "-SCHEMA.SQL" also match.
                    string script = scriptFile.ToLowerInvariant();
                    // If a directory holds several files with the same suffix, the last one
                    // enumerated wins.
                    if (script.EndsWith("-schema.sql"))
                    {
                        db.SchemaFile = scriptFile;
                    }
                    else if (script.EndsWith("-data.sql"))
                    {
                        db.DataFile = scriptFile;
                    }
                }

                // Schema files are required...
                if (!String.IsNullOrEmpty(db.SchemaFile))
                {
                    databasesToInstall.Add(db);
                }
            }
        }

        /// <summary>
        /// Runs the schema and data scripts of each sample database that is not installed yet.
        /// </summary>
        private void RunDatabaseScripts()
        {
            // Open a MySQL connection first.  If it cannot be opened, report the error and abort.
            using (MySqlConnection conn = new MySqlConnection(connectionString))
            {
                // Any failure to open ends the whole run; no database is attempted.
                try
                {
                    conn.Open();
                }
                catch
                {
                    ReportError(Resources.ConfigErrorCouldNotOpenDatabase);
                    return;
                }

                // One script object and one connection are shared by all databases, so statements
                // that change the session, such as USE, carry over into the scripts that run after
                // them.
                MySqlScript script = new MySqlScript(conn);
                foreach (SampleDatabase db in databasesToInstall)
                {
                    // Databases that already ran successfully are skipped, which keeps repeated
                    // runs from executing their scripts again.
                    if (!db.Installed && !String.IsNullOrEmpty(db.SchemaFile))
                    {
                        // A failure here affects only this database: the error is reported and the
                        // loop goes on with the next one.
                        try
                        {
                            // The scripts are read as Latin-1 (ISO-8859-1).
                            StreamReader reader = new StreamReader(db.SchemaFile, Encoding.GetEncoding(28591));

                            // Read the schema file...may have multiple statements...
                            string query = reader.ReadToEnd();
                            reader.Close();

                            // Run the queries...
                            script.Query = query;
                            // The schema runs before the data script, because the data script
                            // needs the tables the schema creates.
                            script.Execute();

                            // If we have a data file, run it now...
                            if (!String.IsNullOrEmpty(db.DataFile))
                            {
                                // Code page 28591 decodes every byte to the character of the same
                                // value, so no byte in the file is rejected or replaced.
                                reader = new StreamReader(db.DataFile, Encoding.GetEncoding(28591));
                                query = reader.ReadToEnd();
                                reader.Close();

                                // Run the queries...
                                script.Query = query;
                                script.Execute();
                            }

                            // DB is installed.
                            db.Installed = true;
                        }
                        catch (Exception ex)
                        {
                            // The full exception text, including the stack trace, goes into the
                            // wizard's error message.
                            ReportError(String.Format(Resources.ConfigErrorInstallingSampleDatabase, ex.ToString()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For the set of server products related to the catalogs in which this product lives, get those that are actually
        /// installed.  Requires the related servers to be populated.
        /// </summary>
        /// <returns>true if we found at least one installed server, false otherwise</returns>
        private bool GetInstalledServers()
        {
            installedServers = new List<Product>();
            // Throws if relatedServers is null, so GetOwningCatalogsAndRelatedServerProducts has
            // to succeed first, as PostAction and BackgroundConfigure ensure.
            foreach (Product prod in relatedServers)
            {
                if (prod.Installed)
                {
                    installedServers.Add(prod);
                }
            }
            if (installedServers == null || installedServers.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Convenience method that finds the owning catalogs and then the server products they list.
        /// </summary>
        private bool GetOwningCatalogsAndRelatedServerProducts()
        {
            GetOwningCatalogs();
            // An empty catalog list still gets cached, so this check fails again on every later
            // call.
            if (owningCatalogs == null || owningCatalogs.Count == 0) return false;
            GetRelatedServers();
            if (relatedServers == null || relatedServers.Count == 0) return false;
            return true;
        }

        /// <summary>
        /// Gets the product catalogs that reference this product installation. Requires that Owner be
        /// already populated.
        /// </summary>
        private void GetOwningCatalogs()
        {
            if (owningCatalogs != null) return;

            owningCatalogs = new List<ProductCatalog>();
            
            // Look at each product catalog.
            foreach (ProductCatalog cat in ProductManager.Catalogs)
            {
                // Within each catalog, look at each CatalogProduct object.  If it has us as a referenced product, add the catalog.
                foreach (CatalogProduct prod in cat.Products)
                {
                    // Compared by reference, so only the very Owner instance counts, not an equal
                    // copy.
                    if (prod.ReferencedProduct == this.Owner)
                    {
                        // A catalog that lists Owner more than once is added once for each entry,
                        // and its servers then show up more than once in relatedServers.
                        owningCatalogs.Add(cat);
                    }
                }
            }
        }
    }
}
