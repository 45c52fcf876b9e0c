namespace WexInstaller.Plugins
{
    #region Enumerations

    /// <summary>
    /// Defines the optional pages we allow to be added after our mandatory pages
    /// </summary>
    public enum OptionalPage
    {
        /// <summary>
        /// Logs is the value the logging panel passes when asking the controller for its step
        /// label, so renaming it touches that call.
        /// </summary>
        Logs
    }

    /// <summary>
    /// Database Authentication type.
    /// </summary>
    public enum ServerAuthType
    {
        /// <summary>
        /// Uses MySQL style of authentication (only method w/ MySQL &lt; 4.1).
        /// </summary>
        MySQL,
        /// <summary>
        /// Uses Windows to do the authentication as the user currently logged in
        /// or egisters the service to start up using a particular user.
        /// </summary>
        Windows
    }

    /// <summary>
    /// Server installation type.
    /// </summary>
    public enum ServerInstallationType
    {
        /// <summary>
        /// Used for development situations.
        /// </summary>
        Developer,
        /// <summary>
        /// For installation on a server from the vendor (MySQL gold only).
        /// </summary>
        Server,
        /// <summary>
        /// For installation on a dedicated MySQL server.
        /// </summary>
        Dedicated
    }
    #endregion // Enumerations
}
