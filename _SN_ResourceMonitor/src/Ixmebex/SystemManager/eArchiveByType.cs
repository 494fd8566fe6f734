using System.ComponentModel;

namespace Ixmebex.SystemManager
{
    /// <summary>
    /// Define the type of archive that the archive file name represents
    /// </summary>
    public enum eArchiveByType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        [Description ( "Unknown" )]
        Unknown = -1,

        /// <summary>
        /// Archive file belongs to a specific day
        /// </summary>
        [Description ( "Day" )]
        Day,

        /// <summary>
        /// Archive file belongs to a specific session
        /// </summary>
        [Description ( "Session" )]
        Session,

        /// <summary>
        /// Archive file number
        /// </summary>
        [Description ( "Number" )]
        Number
    }
}
