using System.Collections.Generic;

using Ixmebex.Observations;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Writer access implementation
    /// </summary>
    public interface IWriteData
    {
        /// <summary>
        /// Writes a Data Set to the Active Logger Data Repository
        /// </summary>
        /// <param name="dataset">the data items to write</param>
        /// <returns>True if Successful, otherwise False</returns>
        bool WriteDataSet(IEnumerable<ILoggerDataItem> dataset);
        /// <summary>
        /// Writes an Event to the Active Event Repository
        /// </summary>
        /// <param name="anEvent">the event to write</param>
        /// <returns>True if Successful, otherwise False</returns>
        bool WriteEvent(ILoggerDataItem anEvent);
        /// <summary>
        /// Writes an Alarm to the Active Event Repository
        /// </summary>
        /// <param name="anAlarm">the alarm to write</param>
        /// <returns>True if Successful, otherwise False</returns>
        bool WriteAlarm(ILoggerDataItem anAlarm);
        /// <summary>
        /// Writes an Alarm State Change to the Active Event Repository
        /// </summary>
        /// <param name="anAlarmStateChange">the alarm state change to write</param>
        /// <returns>True if Successful, otherwise False</returns>
        bool WriteAlarmStateChange(ILoggerDataItem anAlarmStateChange);
        /// <summary>
        /// Writes an Job to the Active Event Repository
        /// </summary>
        /// <param name="aJob">the Job to write</param>
        /// <returns>True if Successful, otherwise False</returns>
        bool WriteJob(ILoggerDataItem aJob);
    }

    /// <summary>
    /// Defines access to read Logger Writing configurations.
    /// </summary>
    public interface IWriteDataConfig
    {
        /// <summary>
        /// Attempts to set the Active Logger & Event Log Paths
        /// </summary>
        /// <param name="repository">The repository to sets as the Active Log</param>
        /// <returns>If Success returns TRUE</returns>
        bool SetActiveLog(IRepositoryDetails repository);
        /// <summary>
        /// Gets the Active Log for the requested type.
        /// </summary>
        /// <param name="eType">the log type requested</param>
        IRepositoryDetails GetActiveLog(eLogType eType);
        /// <summary>
        /// Attempts to Find Active Log Paths if them already exist
        /// </summary>
        /// <returns>if Success returns TRUE</returns>
        bool VerifyActiveLogSettings();
    }
}
