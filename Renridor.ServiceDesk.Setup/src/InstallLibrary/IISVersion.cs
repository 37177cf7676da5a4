namespace Renridor.ServiceDesk.InstallLibrary
{
    #region using
    using System;
    #endregion using

    /// <summary>
    /// Enum for IIS version.
    /// </summary>
    public enum IISVersion
    {
        /// <summary>
        /// IIS7 version.
        /// </summary>
        IIS7,

        /// <summary>
        /// IIS6 version.
        /// </summary>
        IIS6,

        /// <summary>
        /// IIS51 version.
        /// </summary>
        IIS51,

        /// <summary>
        /// IIS5 version.
        /// </summary>
        IIS5,

        /// <summary>
        /// IIS4 version.
        /// </summary>
        IIS4,

        /// <summary>
        /// Unknown version.
        /// </summary>
        Unknown,

        /// <summary>
        /// Indicates that IIS isn't installed.
        /// </summary>
        None
    }
}
