namespace Ixmebex.DeviceInterfaces.IWand.Enumerates
{
    /// <summary>
    /// Provides a list of modes for importing beacon information into iTools.
    /// </summary>
    public enum iWandImportMode
    {
        /// <summary>
        /// Opening new, unique beacon information.
        /// </summary>
        New,

        /// <summary>
        /// Updating from existing information with the same Unique.
        /// </summary>
        Update
    }
}
