/*
 * Pairs an object holding data to be logged with the LoggingType that selects the database write
 * method. Both values are fixed at construction and exposed read-only.
 */
namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Container type used to indicate if data has been inserted or merged.
    /// </summary>
    public class LoggingDataContainer
    {
        #region Constructors

        /// <summary>
        /// Constructs an instance of the <seealso cref="LoggingDataContainer"/> type. 
        /// </summary>
        /// <param name="objectToWrite">The data to log.</param>
        /// <param name="eLoggingType">The database logging method to use.</param>
        public LoggingDataContainer(object objectToWrite, LoggingType eLoggingType)
        {
            // The object is stored as given, with no type or null check, so interpreting it
            // according to LoggingType is left to the consumer.
            m_ObjectToWrite = objectToWrite;
            // The initializer of m_eLoggingType to LoggingType.Unknown is always overwritten here,
            // since this is the only constructor.
            m_eLoggingType = eLoggingType;
        }


        #endregion


        #region Properties

        /// <summary>
        /// Gets the method used to log data.
        /// </summary>
        public LoggingType LoggingType
        {
            get { return m_eLoggingType; }
        }

        /// <summary>
        /// Gets the object containing the data to be logged.
        /// </summary>
        public object ObjectToLog
        {
            get { return m_ObjectToWrite; }
        }
        #endregion


        #region Private data

        /// <summary>
        /// The data to log.
        /// </summary>
        private object m_ObjectToWrite;


        /// <summary>
        /// The method used to log data.
        /// </summary>
        private LoggingType m_eLoggingType = LoggingType.Unknown;

        #endregion
    }
}
