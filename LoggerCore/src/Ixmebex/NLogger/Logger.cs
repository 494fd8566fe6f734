/*
 * Acts as a single remotable front object over four helper components: a repository, an admin
 * component, a set of UDP listeners and a data exporter. The constructor creates each of them with
 * a reference back to this logger. Every public operation forwards to one of these components
 * inside a try/catch. Any exception is passed to WindowsEvent.Log with a message and a number that
 * differs per method, then replaced by a default result: null for a DataObjectUID, false for a
 * bool, nothing for void methods. The alarm-and-event managers and the read-only and full-load
 * flags are held here and copied into the components by write-only setters, so they should be set
 * through this class to keep the components in step. Because the class derives from
 * MarshalByRefObject and its lease never expires, remote clients keep calling the same instance
 * and the same components for its whole life.
 */
using System;
using System.Collections.Generic;

using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger.Admin;
using Ixmebex.NLogger.Repository;
using Ixmebex.NLogger.Listener;
using Ixmebex.AlarmModel;
using Ixmebex.NLogger.DataExport;
using Ixmebex.NLogger.Helper;
using Ixmebex.UID;
using System.Net;
using Ixmebex.Helpers;
using Ixmebex.Observations;

namespace Ixmebex.NLogger
{
   /// <summary>
   /// Logger class deals with external components such as host etc.
   /// </summary>
   [Serializable]
   public class Logger : MarshalByRefObject, ILogger, IWrite, IRead, IReplay, IExport, IDisposable
   {
      #region Data

      /// <summary>
      /// Holds the logger administration interface
      /// </summary>
      private LoggerAdmin m_LoggerAdmin;

      /// <summary>
      /// Holds the logger repository interface
      /// </summary>
      private Repository.LoggerRepository m_LoggerRepository;

      /// <summary>
      /// Holds the LoggerUDPListeners interface
      /// </summary>
      private LoggerUDPListeners m_UDPListeners;

      /// <summary>
      /// Holds the logger Data Export interface
      /// </summary>
      private LoggerDataExport m_LoggerDataExport;

      /// <summary>
      /// Holds the logger Alarm and Event Managers
      /// </summary>
      private IAlarmsAndEvents m_AlarmEventMgrs;

      /// <summary>
      /// Holds read only flag
      /// </summary>
      private bool m_bReadOnly = false;

      /// <summary>
      /// Holds full load flag
      /// </summary>
      private bool m_bFullLoad = false;

      #endregion Data

      #region Constructor/Destructor
      /// <summary>
      /// Constructor
      /// </summary>
      public Logger(Ixmebex.Time.ITimeProvider itp)
      {
         // Create the logger repository interface object
         m_LoggerRepository = new Repository.LoggerRepository(this, itp);

         // Create the logger admin interface object
         m_LoggerAdmin = new LoggerAdmin(this, itp);

         // Create the logger udp listeners
         m_UDPListeners = new LoggerUDPListeners(this);

         // Create the logger data export object
         m_LoggerDataExport = new LoggerDataExport(this);
      }
      /// <summary>
      /// Dispose method tidies up any unmanaged resources
      /// </summary>
      private void Dispose()
      {
         if (m_UDPListeners != null)
         {
            m_UDPListeners.DestroyAllUDPListeners();
            m_UDPListeners = null;
         }
      }
      /// <summary>
      /// IDisposable implementation releasing the UDP listeners
      /// </summary>
      void IDisposable.Dispose()
      {
         Dispose();
      }
      #endregion Constructor/Destructor

      #region MarshalByRefObject Override
      /// <summary>
      /// Lifetime mgr for remoting service.
      /// MUST be overridden else is value ia 2 mins.
      /// </summary>
      /// <returns></returns>
      public override object InitializeLifetimeService()
      {
         //returning null designates an infinite non-expiring lease.
         //Therefore the object will have to wait until the AppDomain 
         //itself has been torn down, but this is not typical. 
         return null;
      }
      #endregion MarshalByRefObject Override

      #region ILogger
      /// <summary>
      /// Set Logger's alarm and event managers
      /// </summary>
      public IAlarmsAndEvents LoggerAlarmAndEvents
      {
         // The value fans out to the admin, repository and export components but not to the UDP
         // listeners. The local field is set first, so ComponentUID reflects the new managers
         // right away. Setting null clears them everywhere, and ComponentUID then returns null
         // again.
         set
         {
            m_AlarmEventMgrs = value;
            m_LoggerAdmin.LoggerAlarmAndEvents = value;
            m_LoggerRepository.LoggerAlarmAndEvents = value;
            m_LoggerDataExport.LoggerAlarmAndEvents = value;
         }
      }

      /// <summary>
      /// Set Read only flag
      /// </summary>
      public bool ReadOnly
      {
         // Only the admin and repository components receive this flag; the export component and
         // the UDP listeners are left as they were. There is no getter, so callers cannot read the
         // current value back through this property.
         set
         {
            m_bReadOnly = value;
            m_LoggerAdmin.ReadOnly = value;
            m_LoggerRepository.ReadOnly = value;
         }
      }

      /// <summary>
      /// Full Load flag
      /// </summary>
      public bool FullLoad
      {
         // Like ReadOnly, the flag is copied to the admin and repository components only. Each
         // setter assigns the value to them one after another, so they share the last value
         // written.
         set
         {
            m_bFullLoad = value;
            m_LoggerAdmin.FullLoad = value;
            m_LoggerRepository.FullLoad = value;
         }
      }

      /// <summary>
      /// ILogger interface getter for logger unique ID
      /// </summary>
      /// <returns></returns>
      public virtual DataObjectUID ComponentUID
      {
         // The logger's identity comes from the alarm-and-event managers rather than being stored
         // here. It therefore stays null until LoggerAlarmAndEvents has been set with a non-null
         // value.
         get
         {
            DataObjectUID logUID = null;
            // Guards the case where no managers have been assigned yet or they were cleared with
            // null; the getter then returns null instead of throwing.
            if (m_AlarmEventMgrs != null)
            {
               logUID = m_AlarmEventMgrs.ComponentUID;
            }
            return logUID;
         }
      }

      /// <summary>
      /// ILogger interface getter for the admin interface
      /// </summary>
      /// <returns></returns>
      public virtual ILoggerAdmin LoggerAdminInterface
      {
         // Returns the same admin instance that was built in the constructor, exposed through its
         // interface, so every caller shares its state, including the flags and managers pushed in
         // by the setters above.
         get { return m_LoggerAdmin; }
      }

      /// <summary>
      /// ILogger interface getter for the repository interface
      /// </summary>
      /// <returns></returns>
      public virtual ILoggerRepository LoggerRepositoryInterface
      {
         // Returns the shared repository instance that all Log and Read calls in this class also
         // use, so work done through this interface and through the logger acts on one store.
         get { return m_LoggerRepository; }
      }

      /// <summary>
		/// Logs data into the repository
		/// </summary>
		/// <param name="data"></param>
		public virtual void Log(IEnumerable<ILoggerDataItem> data)
      {
         // The enumerable is handed over unchanged. If it is lazily evaluated, it is enumerated
         // inside WriteDataSet, so exceptions thrown during enumeration are caught and logged here
         // too. The caller gets no result back and learns of a failure only through the event log.
         try
         {
            //Write the data to the repository
            m_LoggerRepository.WriteDataSet(data);
         }
         catch (Exception e)
         {
            // Swallowing the exception keeps a failed write from reaching the calling client; the
            // numeric argument lets this failure be told apart from the other methods' log
            // entries.
            WindowsEvent.Log(e, "[LOG]:[L] Unexpected exception thrown when trying to log data.",
                                    51015);
         }
      }

		/// <summary>
		/// Log Event
		/// </summary>
		/// <param name="anEvent"></param>
		public virtual void LogEvent(ILoggerDataItem anEvent)
      {
         // Events go to the repository's own WriteEvent path rather than WriteDataSet. A failure
         // is logged and then dropped, the same way as in Log.
         try
         {
            //Write the event to the repository
            m_LoggerRepository.WriteEvent(anEvent);
         }
         catch (Exception e)
         {
            WindowsEvent.Log(e, "[LOG]:[L] Unexpected exception thrown when trying to log event data.",
                                    51016);
         }
      }

		/// <summary>
		/// Log alarm
		/// </summary>
		/// <param name="anAlarm"></param>
		public virtual void LogAlarm(ILoggerDataItem anAlarm)
      {
         // Alarms take a separate repository path from events and from alarm state changes, so the
         // logging method has to match the kind of item being passed in.
         try
         {
            //Write the alarm to the repository
            m_LoggerRepository.WriteAlarm(anAlarm);
         }
         catch (Exception e)
         {
            WindowsEvent.Log(e, "[LOG]:[L] Unexpected exception thrown when trying to log alarm data.",
                                    51017);
         }
      }

		/// <summary>
		/// Log alarm state change
		/// </summary>
		/// <param name="anAlarm"></param>
		public virtual void LogAlarmStateChange(ILoggerDataItem anAlarm)
      {
         // Records a change of state for an alarm through WriteAlarmStateChange, which is kept
         // apart from WriteAlarm. The item is passed straight through with no checks on its
         // content here.
         try
         {
            //Write the alarm to the repository
            m_LoggerRepository.WriteAlarmStateChange(anAlarm);
         }
         catch (Exception e)
         {
            WindowsEvent.Log(e, "[LOG]:[L] Unexpected exception thrown when trying to log alarm state change data.",
                                    51018);
         }
      }

		/// <summary>
		/// Log job
		/// </summary>
		/// <param name="aJob"></param>
		public virtual void LogJob(ILoggerDataItem aJob)
      {
         // Jobs are written through WriteJob. As with the other writes, nothing is returned to the
         // caller whether or not the write succeeds.
         try
         {
            //Write the job to the repository
            m_LoggerRepository.WriteJob(aJob);
         }
         catch (Exception e)
         {
            WindowsEvent.Log(e, "[LOG]:[L] Unexpected exception thrown when trying to job data.",
                                    51019);
         }
      }

      /// <summary>
      /// Create a new UDP listener thread to receive UDP data
      /// </summary>
      /// <param name="ipaddress"></param>
      /// <param name="Port"></param>
      /// <returns></returns>
      public virtual bool CreateUDPConnection(ref System.Net.IPAddress ipaddress, ref int Port)
      {
         // Both arguments are passed by reference, so anything CreateUDPListener assigns to them
         // reaches the caller, including any assignment made before an exception was thrown.
         try
         {
            // Create the new UDP Listener
            return m_UDPListeners.CreateUDPListener(ref ipaddress, ref Port);
         }
         catch (Exception e)
         {
            // Only exceptions are logged. A listener that declines to open without throwing
            // returns false without any log entry.
            WindowsEvent.Log(e, "[LOG]:[L] Unexpected exception thrown when trying to create UDP connection.",
                                51020);
         }
         // False covers both a refusal by the listener set and an exception, so a caller cannot
         // tell the two apart from the return value.
         return false;
      }

		/// <summary>
		/// Remove UDP listener thread that is connected to the Port
		/// </summary>
		/// <param name="Port"></param>
		/// <returns></returns>
		public virtual bool RemoveUDPConnection(int Port)
      {
         try
         {
            // A listener is found by port number alone; the address given at creation plays no
            // part in removing it.
            return m_UDPListeners.DestroyUDPListener(Port);
         }
         catch (Exception e)
         {
            WindowsEvent.Log(e, "[LOG]:[L] Unexpected exception thrown when trying to remove UDP connection.",
                                    51021);
         }
         // Reached only after an exception; the listener's state after a partly completed removal
         // is whatever DestroyUDPListener left behind.
         return false;
      }

      /// <summary>
		/// Read date time range
		/// This data is read asynchronously and the client must handle and acknowledge 
		/// the data read or the LoggerDataConnector will block indefinitely.
		/// </summary>
		/// <param name="DataItemTypes"></param>
		/// <param name="Sources"></param>
		/// <param name="DateTimeHandler"></param>
		public virtual DataObjectUID ReadDateTimeRange(List<DataItemType> DataItemTypes,
                                                                List<PhysicalObjectUID> Sources,
                                                                BaseSuperDelegate DateTimeHandler)
      {
         // Stays null unless the repository call returns normally, so a null result can mean
         // either an exception or a null from the repository.
         DataObjectUID uid = null;
         try
         {
            // The result arrives later through DateTimeHandler; the returned UID is a
            // DataObjectUID of the kind CancelReadThread accepts.
            uid = m_LoggerRepository.ReadDateTimeRange(DataItemTypes, Sources, DateTimeHandler);
         }
         catch (Exception e)
         {
            WindowsEvent.Log(e, "[LOG]:[L] Unexpected exception thrown when trying to read datetime range.",
                                    51022);
         }
         // Callers should test for null before using the UID, for example before passing it to
         // CancelReadThread.
         return uid;
      }

      /// <summary>
      /// Read data count that would be returned from a call to Read
      /// using the supplied parameters
      /// </summary>
      /// <param name="dataItemType"></param>
      /// <param name="Sources"></param>
      /// <param name="Parents"></param>
      /// <param name="Associations"></param>
      /// <param name="DataLimits"></param>
      /// <param name="DataHandler"></param>
      /// <returns></returns>
      public virtual DataObjectUID ReadDataCount(DataItemType dataItemType,
                                                  List<PhysicalObjectUID> Sources,
                                                  List<ReferenceFrameUID> Parents,
                                                  List<AssociationUID> Associations,
                                                  IReadDataLimits DataLimits,
                                                  BaseSuperDelegate DataHandler)
      {
         // Same pattern as the other reads: null is the fallback when an exception is caught.
         DataObjectUID uid = null;
         try
         {
            // Takes the same filter lists as the multi-type Read, minus retrieval method and
            // buffer size, and passes them unchanged to ReadDataCount; the count is not returned
            // from this method.
            uid = m_LoggerRepository.ReadDataCount(dataItemType, Sources,
                                                        Parents, Associations,
                                                        DataLimits, DataHandler);
         }
         catch (Exception e)
         {
            WindowsEvent.Log(e, "[LOG]:[L] Unexpected exception thrown when trying to read data count.",
                                    51023);
         }
         return uid;
      }

		/// <summary>
		/// Read data synchronously between two dates
		/// </summary>
		/// <param name="dataItemType"></param>
		/// <param name="Source"></param>
		/// <param name="Parent"></param>
		/// <param name="Association"></param>
		/// <param name="DataLimits"></param>
		/// <param name="RetrievalMethod"></param>
		/// <param name="BufferSize"></param>
		/// <param name="DataHandler"></param>
		/// <returns></returns>
		public virtual DataObjectUID Read(DataItemType dataItemType,
                                             PhysicalObjectUID Source,
                                             ReferenceFrameUID Parent,
                                             AssociationUID Association,
                                             IReadDataLimits DataLimits,
                                             eDataRetrievalMethod RetrievalMethod,
                                             int BufferSize,
                                             BaseSuperDelegate DataHandler)
      {
         // Holds the repository's result; it keeps its initial null if ReadDataSet throws.
         DataObjectUID uid = null;
         try
         {
            // The single-value overload forwards to the repository's own single-value ReadDataSet.
            // BufferSize and RetrievalMethod are not checked here, so any range rule on them is
            // enforced, if at all, by the repository.
            uid = m_LoggerRepository.ReadDataSet(dataItemType, Source, Parent, Association,
                                                    DataLimits, RetrievalMethod, BufferSize, DataHandler);
         }
         catch (Exception e)
         {
            WindowsEvent.Log(e, "[LOG]:[L] Unexpected exception thrown when trying to read data (1).",
                                51024);
         }
         return uid;
      }

      /// <summary>
      /// Read data synchronously between two dates
      /// </summary>
      /// <param name="DataItemTypes"></param>
      /// <param name="Sources"></param>
      /// <param name="Parents"></param>
      /// <param name="Associations"></param>
      /// <param name="DataLimits"></param>
      /// <param name="RetrievalMethod"></param>
      /// <param name="BufferSize"></param>
      /// <param name="DataHandler"></param>
      /// <returns></returns>
      public virtual DataObjectUID Read(List<DataItemType> DataItemTypes,
                                             List<PhysicalObjectUID> Sources,
                                             List<ReferenceFrameUID> Parents,
                                             List<AssociationUID> Associations,
                                             IReadDataLimits DataLimits,
                                             eDataRetrievalMethod RetrievalMethod,
                                             int BufferSize,
                                             BaseSuperDelegate DataHandler)
      {
         // Null here after the call means the multi-type read failed to start or the repository
         // returned null.
         DataObjectUID uid = null;
         try
         {
            // Same argument order as the single-value overload, but with lists, so one request can
            // cover several types, sources, parents and associations at once.
            uid = m_LoggerRepository.ReadDataSet(DataItemTypes, Sources,
                                                        Parents, Associations,
                                                        DataLimits, RetrievalMethod, BufferSize, DataHandler);
         }
         catch (Exception e)
         {
            WindowsEvent.Log(e, "[LOG]:[L] Unexpected exception thrown when trying to read data (2).",
                                    51025);
         }
         return uid;
      }

		/// <summary>
		/// Reads alarm data
		/// This data is read asynchronously and the client must handle and acknowledge 
		/// the data read or the LoggerDataConnector will block indefinitely.
		/// </summary>
		/// <param name="Sources"></param>
		/// <param name="Parents"></param>
		/// <param name="Associations"></param>
		/// <param name="Severities"></param>
		/// <param name="DataLimits"></param>
		/// <param name="RetrievalMethod"></param>
		/// <param name="BufferSize"></param>
		/// <param name="DataHandler"></param>
		/// <returns></returns>
		public virtual DataObjectUID ReadAlarms(List<PhysicalObjectUID> Sources,
                                                List<ReferenceFrameUID> Parents,
                                                List<AssociationUID> Associations,
                                                List<eSeverity> Severities,
                                                IReadDataLimits DataLimits,
                                                eDataRetrievalMethod RetrievalMethod,
                                                int BufferSize,
                                                BaseSuperDelegate DataHandler)
      {
         // The fallback result is null, as in the other read methods.
         DataObjectUID uid = null;
         try
         {
            // Adds a severity filter to the usual source, parent and association lists; all of
            // them are forwarded as given, with no null or empty checks at this level.
            uid = m_LoggerRepository.ReadAlarms(Sources, Parents, Associations, Severities,
                                                    DataLimits, RetrievalMethod, BufferSize, DataHandler);
         }
         catch (Exception e)
         {
            WindowsEvent.Log(e, "[LOG]:[L] Unexpected exception thrown when trying to read alarm data.",
                                    51028);
         }
         return uid;
      }

      /// <summary>
      /// Reads alarm state change data
      /// This data is read asynchronously and the client must handle and acknowledge 
      /// the data read or the LoggerDataConnector will block indefinitely.
      /// </summary>
      /// <param name="Sources"></param>
      /// <param name="Parents"></param>
      /// <param name="Associations"></param>
      /// <param name="AlarmUIDs"></param>
      /// <param name="Severities"></param>
      /// <param name="DataLimits"></param>
      /// <param name="RetrievalMethod"></param>
      /// <param name="BufferSize"></param>
      /// <param name="DataHandler"></param>
      /// <returns></returns>
      public virtual DataObjectUID ReadAlarmStateChanges(List<PhysicalObjectUID> Sources,
                                                          List<ReferenceFrameUID> Parents,
                                                          List<AssociationUID> Associations,
                                                          List<DataObjectUID> AlarmUIDs,
                                                          List<eSeverity> Severities,
                                                          IReadDataLimits DataLimits,
                                                          eDataRetrievalMethod RetrievalMethod,
                                                          int BufferSize,
                                                          BaseSuperDelegate DataHandler)
      {
         // Null fallback, so callers must check the UID before cancelling.
         DataObjectUID uid = null;
         try
         {
            // Differs from ReadAlarms by also taking AlarmUIDs, which are forwarded with the
            // severities in the order the repository method expects.
            uid = m_LoggerRepository.ReadAlarmStateChanges(Sources, Parents, Associations,
                                                            AlarmUIDs, Severities,
                                                            DataLimits, RetrievalMethod, BufferSize, DataHandler);
         }
         catch (Exception e)
         {
            WindowsEvent.Log(e, "[LOG]:[L] Unexpected exception thrown when trying to read alarm state change data.",
                                    51029);
         }
         return uid;
      }

      /// <summary>
      /// Reads event data
      /// This data is read asynchronously and the client must handle and acknowledge 
      /// the data read or the LoggerDataConnector will block indefinitely.
      /// </summary>
      /// <param name="Sources"></param>
      /// <param name="Parents"></param>
      /// <param name="Associations"></param>
      /// <param name="DataLimits"></param>
      /// <param name="RetrievalMethod"></param>
      /// <param name="BufferSize"></param>
      /// <param name="DataHandler"></param>
      /// <returns></returns>
      public virtual DataObjectUID ReadEvents(List<PhysicalObjectUID> Sources,
                                                List<ReferenceFrameUID> Parents,
                                                List<AssociationUID> Associations,
                                                IReadDataLimits DataLimits,
                                                eDataRetrievalMethod RetrievalMethod,
                                                int BufferSize,
                                                BaseSuperDelegate DataHandler)
      {
         // Initial null stands unless the repository returns.
         DataObjectUID uid = null;
         try
         {
            // Unlike ReadAlarms, there is no severity filter here; the remaining arguments are
            // passed through in the same order.
            uid = m_LoggerRepository.ReadEvents(Sources, Parents, Associations, DataLimits,
                                                    RetrievalMethod, BufferSize, DataHandler);
         }
         catch (Exception e)
         {
            WindowsEvent.Log(e, "[LOG]:[L] Unexpected exception thrown when trying to read event data.",
                                51030);
         }
         return uid;
      }

		/// <summary>
		/// Reads generic data
		/// </summary>
		/// <param name="DataLimits"></param>
		/// <param name="SPData"></param>
		/// <param name="DataHandler"></param>
		/// <returns></returns>
		public virtual DataObjectUID ReadGenericData(IReadDataLimits DataLimits,
                                                   IGenericData SPData,
                                                   BaseSuperDelegate DataHandler)
      {
         // Null fallback for a failed generic read.
         DataObjectUID uid = null;
         try
         {
            // SPData is forwarded as given; how it shapes the query is decided by the repository.
            uid = m_LoggerRepository.ReadGenericData(DataLimits, SPData, DataHandler);
         }
         catch (Exception e)
         {
            WindowsEvent.Log(e, "[LOG]:[L] Unexpected exception thrown when trying to read generic data.",
                                    51220);
         }
         return uid;
      }

      /// <summary>
      /// Cancels any asynchronous thread
      /// </summary>
	   /// <param name="threadToCancelUID"></param>
      public virtual void CancelReadThread(DataObjectUID threadToCancelUID)
      {
         // No result is returned, so a cancel that throws is visible only in the event log; a null
         // UID is passed on unchanged.
         try
         {
            m_LoggerRepository.ReadThreadCancel(threadToCancelUID);
         }
         catch (Exception e)
         {
            WindowsEvent.Log(e, "[LOG]:[L] Unexpected exception thrown when trying to cancel a read data thread.",
                                    51683);
         }
      }

      /// <summary>
      /// Asynchronous Data Export using the parameters supplied
      /// </summary>
      /// <param name="exportparams"></param>
      public virtual DataObjectUID ExportData(object exportparams)
		{
         // Null unless the export component returns normally.
         DataObjectUID uid = null;
			try
			{
				// Parameters are typed as object, so any check of their actual type happens inside
				// the export component, not here.
				uid = m_LoggerDataExport.ExportData(exportparams);
			}
			catch(Exception e)
			{
				WindowsEvent.Log(e, "[LOG]:[L] Unexpected exception thrown when trying to export data.", 51031);
			}
         return uid;
		}

      /// <summary>
      /// Cancel a pending data export request
      /// </summary>
      /// <param name="exportUID"></param>
      public virtual void CancelExport(DataObjectUID exportUID)
      {
         // Cancels through the export component, not the repository, so export UIDs and read UIDs
         // go to different cancel methods.
         try
         {
            m_LoggerDataExport.CancelExport(exportUID);
         }
         catch (Exception e)
         {
            WindowsEvent.Log(e, "[LOG]:[L] Unexpected exception thrown when trying to cancel data export.",
                                    51032);
         }
      }
      #endregion ILogger

      #region IReplay
      /// <summary>
      /// IReplay interface setup replay parms such as sources etc.
      /// </summary>
      /// <param name="DataItemTypes"></param>
      /// <param name="Sources"></param>
      /// <param name="From"></param>
      /// <param name="To"></param>
      /// <returns></returns>
      public virtual bool Replay(List<Int64> DataItemTypes,
                                    List<PhysicalObjectUID> Sources,
                                    DateTime From, DateTime To)
      {
         return false;
      }

      /// <summary>
      /// IReplay start replay.
      /// </summary>
      public virtual bool ReplayStart()
      {
         return false;
      }

      /// <summary>
      /// IReplay pause replay.
      /// </summary>
      public virtual bool ReplayPause()
      {
         return false;
      }

      /// <summary>
      /// IReplay stop replay.
      /// </summary>
      public virtual bool ReplayStop()
      {
         return false;
      }

      /// <summary>
      /// IReplay replay set time.
      /// </summary>
      /// <param name="replayTime"></param>
      /// <returns></returns>
      public virtual bool ReplaySetTime(DateTime replayTime)
      {
         return false;
      }

      /// <summary>
      /// IReplay replay playback speed.
      /// </summary>
      /// <param name="Multiplier"></param>
      /// <returns></returns>
      public virtual bool ReplayPlaybackSpeed(short Multiplier)
      {
         return false;
      }
      #endregion IReplay
   }//End Logger class
}//End Ixmebex.NLogger namespace
