namespace WexInstaller.Core
{
    /// <summary>
    /// This enumeration is used to determine the type of server we 
    /// are building an INI file for 
    /// </summary>
    public enum IniServerType
    {
        /// <summary>
        /// Order matters if values are stored or compared as integers; add new members at the end.
        /// </summary>
        Developer,
        Server,
        Dedicated,
        InternalUnitTest
    }
}
