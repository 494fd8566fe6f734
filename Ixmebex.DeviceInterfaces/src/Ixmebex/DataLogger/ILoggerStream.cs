using Ixmebex.Helpers;

namespace Ixmebex.DataLogger
{
    /// <summary>
    /// Provides a generic interface for logging data to a stream from different message types and sources
    /// </summary>
    public interface ILoggerStream
    {

        /// <summary>
        /// Gets the current sizeof the stream
        /// </summary>
        long CurrentSize();
        
        /// <summary>
        /// Writes the specified log time to the stream
        /// </summary>
        /// <param name="logTime"></param>
        /// <param name="dataToLog"></param>
        /// <param name="bLogDataInHexadecimal"></param>
        /// <param name="sExtraField"></param>
        /// <returns></returns>
        bool Write(InstrumentTime logTime, byte[] dataToLog, bool bLogDataInHexadecimal=false, string sExtraField = "" );
        
        /// <summary>
        /// Writes the specified bytes to log.
        /// </summary>
        /// <param name="BytesToLog">The bytes to log.</param>
        /// <returns></returns>
        bool Write(byte[] BytesToLog);

        /// <summary>
        /// Closes the stream
        /// </summary>
        void Close();
    }
}
