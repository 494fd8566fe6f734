/*
 * Watches one drive's free space against three byte thresholds, reached in the order minimum, then
 * warning, then critical as space falls. Six WMI event watchers are used, one pair per level: the
 * set watcher fires when free space falls through the level and the clear watcher fires when it
 * rises back. Initialise builds the watchers from the current drive, period and thresholds.
 * StartMonitoring reads the current free space and starts only the watchers that fit the band it
 * falls in, raising any alarms already due. Each event handler then swaps which watchers run,
 * raises or clears its alarm and fires the housekeeping delegate. The alarm id fields hold the
 * shared state, and StopMonitoring stops every watcher and clears whatever alarms are still held.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Management;
using System.Xml;
using Ixmebex.UID;
using Ixmebex.AlarmModel;
using Ixmebex.NLogger;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;

namespace Ixmebex.NLogger.Admin
{
  /// <summary>
  /// Monitors the free disk space of a disk drive.
  /// </summary>
  [Serializable]
  public class DiskSpaceMonitor : EverlastingMarshalByRefObject, IDiskSpaceMonitor, IMonitor
  {
    #region member variables

    /// <summary>
    /// One gibibyte, 1073741824 bytes. The product 1024*1024*1024 still fits in an int, and because
    /// the field is long, expressions such as 10 * nGB are computed in long without overflow.
    /// </summary>
    private static long                      nGB = 1024*1024*1024; // nGb in bytes
    /// <summary>
    /// Until LoggerAlarmAndEvents is set this stays null, and every alarm raise, alarm clear and
    /// start/stop event is silently skipped.
    /// </summary>
    private IAlarmsAndEvents                 m_AlarmEventMgrs = null; // The logger alrams and events provider.
    private ITimeProvider                    m_TimeProvider = null; // The ptp provided by environment service.
    /// <summary>
    /// The three thresholds are byte counts of free space. The watcher logic assumes minimum &gt;
    /// warning &gt; critical, so a fall in free space crosses them in that order.
    /// </summary>
    private long                             m_FreeDiskSpaceMinimumThreshold = 0; // Minimum allowed free disk space.
    private long                             m_FreeDiskSpaceWarningThreshold = 0; // Warning threshold of free disk space.
    private long                             m_FreeDiskSpaceCriticalThreshold = 0; // Critical threshold of free disk space.
    /// <summary>
    /// Each level has a set watcher, which fires on a fall through the threshold, and a clear
    /// watcher, which fires on a rise back above it. Only the watchers that match the current band
    /// are started at any one time, and the event handlers swap them as bands change.
    /// </summary>
    private ManagementEventWatcher           m_FreeDiskSpaceMinimumThresholdSetWatcher = null; // The minimum free disk space set watcher.
    private ManagementEventWatcher           m_FreeDiskSpaceMinimumThresholdClearWatcher = null; // The minimum free disk space clear watcher.
    private ManagementEventWatcher           m_FreeDiskSpaceWarningThresholdSetWatcher = null; // The warning free disk space set watcher.
    private ManagementEventWatcher           m_FreeDiskSpaceWarningThresholdClearWatcher = null; // The warning free disk space clear watcher.
    private ManagementEventWatcher           m_FreeDiskSpaceCriticalThresholdSetWatcher = null; // The critical free disk space set watcher.
    private ManagementEventWatcher           m_FreeDiskSpaceCriticalThresholdClearWatcher = null; // The critical free disk space clear watcher.
    /// <summary>
    /// Each of these holds the id returned by RaiseAlarm while its alarm is active. Non-null means
    /// raised: it stops the same alarm being raised twice, and it is the id passed back when the
    /// alarm is cleared.
    /// </summary>
    private DataObjectUID                    m_MinimumDiskSpaceThresholdAlarm = null; // The minimum free disk space alarm.
    private DataObjectUID                    m_WarningDiskSpaceThresholdAlarm = null; // The warning free disk space alarm.
    private DataObjectUID                    m_CriticalDiskSpaceThresholdAlarm = null; // The critical free disk space alarm.
    /// <summary>
    /// Used as the WMI WITHIN polling interval, in whole seconds, when Initialise builds its
    /// queries.
    /// </summary>
    private TimeSpan                         m_MonitorPeriod; // The schedule check.
    private String                           m_MonitoredDiskDrive; // The monitored disk drive.
    /// <summary>
    /// Set from the result of StartMonitoring and reset by a successful StopMonitoring.
    /// </summary>
    private bool                             m_bMonitoring = false; // The monitoring flag.
    /// <summary>
    /// Passed to RaiseAlarm as the frame the alarms belong to; derived from the drive text by
    /// SetMonitoredDriveUID.
    /// </summary>
    private ReferenceFrameUID                m_DriveUID; // The alarm frame id.

    // Define a collection of DiskSpaceEvent delegates.
    private SuperDelegate m_HouseKeepingDelegate = new SuperDelegate("m_HouseKeepingDelegate");

    #endregion // member variables

    #region public methods

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="itp">The pointer to the environment service time provider.</param>
    public DiskSpaceMonitor(ITimeProvider itp)
    {
      // Store the time provider first, because the alarm raisers read it to timestamp their
      // parameters.
      m_TimeProvider = itp;

      // Set default monitored disk to main boot drive of the machine.
      MonitoredItem = "C:";
      // The MonitoredItem setter has already computed the UID when the drive changed from null;
      // this call sets it again with the same result.
      SetMonitoredDriveUID();
      
      // Set default period to 30s.
      MonitorPeriod = new TimeSpan(0, 0, 30);
      
      // Set default thresholds to 10 = warn, 5 = alarm, 1gb = critical.
      MinimumThreshold = (10 * nGB);
      // These are free-space levels in bytes: 10, 5 and 1 GiB. They must keep the minimum >
      // warning > critical order that StartMonitoring and the handlers rely on.
      WarningThreshold = (5 * nGB);
      CriticalThreshold = (1 * nGB);

      // A new monitor is idle until StartMonitoring succeeds.
      m_bMonitoring = false;
    } // End of DiskSpaceMonitor().

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="DiskDrive">The disk drive to monitor.</param>
    /// <param name="itp">The pointer to the environment service time provider.</param>
    public DiskSpaceMonitor(String DiskDrive, ITimeProvider itp)
    {
      // The same setup as the default constructor, but with the caller's drive text, for example
      // "D:".
      m_TimeProvider = itp;

      // Set the monitored disk.
      MonitoredItem = DiskDrive;
      SetMonitoredDriveUID();
      
      // Set default period to 30s.
      MonitorPeriod = new TimeSpan(0, 0, 30);
      
      // Set default thresholds to 10 = warn, 5 = alarm, 1gb = critical.
      MinimumThreshold = (10 * nGB);
      WarningThreshold = (5 * nGB);
      CriticalThreshold = (1 * nGB);

      m_bMonitoring = false;
    } // End of DiskSpaceMonitor().

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="DiskDrive">The disk drive to monitor.</param>
    /// <param name="Period">The monitor period.</param>
    /// <param name="itp">The pointer to the environment service time provider.</param>
    public DiskSpaceMonitor(String DiskDrive, TimeSpan Period, ITimeProvider itp)
    {
      // The same setup as the constructor above, but with the caller's period instead of 30
      // seconds.
      m_TimeProvider = itp;

      // Set the monitored disk.
      MonitoredItem = DiskDrive;
      SetMonitoredDriveUID();
      
      // Set the monitor period.
      MonitorPeriod = Period;
      
      // Set default thresholds to 10 = warn, 5 = alarm, 1gb = critical.
      MinimumThreshold = (10 * nGB);
      WarningThreshold = (5 * nGB);
      CriticalThreshold = (1 * nGB);

      m_bMonitoring = false;
    } // End of DiskSpaceMonitor().

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="DiskDrive">The disk drive to monitor.</param>
    /// <param name="Period">The monitor period.</param>
    /// <param name="MinimumFreeDiskSpace">The minimum free space threshold.</param>
    /// <param name="WarningFreeDiskSpace">The warning free space threshold.</param>
    /// <param name="CriticalFreeDiskSpace">The critical free space threshold.</param>
    /// <param name="HouseKeepingEventDel">The house keeping event delegate.</param>
    /// <param name="itp">The pointer to the environment service time provider.</param>
    public DiskSpaceMonitor(String DiskDrive, TimeSpan Period, long MinimumFreeDiskSpace, long WarningFreeDiskSpace, long CriticalFreeDiskSpace, BaseSuperDelegate HouseKeepingEventDel, ITimeProvider itp)
    {
      // The thresholds come in unchecked here, so the caller must pass them in the minimum >
      // warning > critical order.
      m_TimeProvider = itp;

      // Set the monitored disk.
      MonitoredItem = DiskDrive;
      SetMonitoredDriveUID();
      
      // Set the monitor period.
      MonitorPeriod = Period;
      
      // Set the thresholds.
      MinimumThreshold = MinimumFreeDiskSpace;
      WarningThreshold = WarningFreeDiskSpace;
      CriticalThreshold = CriticalFreeDiskSpace;

      // Add an event notifier.
      if (m_HouseKeepingDelegate != null && HouseKeepingEventDel != null)
      {
        // A null delegate is ignored, leaving no subscriber; one can still be added later with
        // SubscribeToDiskSpaceEvent or SetHouseKeeper.
        m_HouseKeepingDelegate.SubscribeTo(HouseKeepingEventDel, 0);
      } // if (m_HouseKeepingDelegate != null && HouseKeepingEventDel != null)

      m_bMonitoring = false;
    } // End of DiskSpaceMonitor().

    /// <summary>
    /// Set the monitored disk drive uid.
    /// </summary>
    private void SetMonitoredDriveUID()
    {
      // Any failure, such as a null drive (a NullReferenceException) or an empty string (index out
      // of range), is logged and falls back to a general UID.
      try
      {
        // A network path has no drive letter so use a general object.
        if (m_MonitoredDiskDrive.Contains("\\\\"))
        {
          // The C# literal "\\\\" is two backslashes, so a UNC path such as \\server\share takes
          // this branch.
          m_DriveUID = new ReferenceFrameUID();
        } // if (m_MonitoredDiskDrive.Contains("\\\\"))
        else
        {
          // Convert the drive letter into an ascii character code so we have a unique ID.
          char driveletter = m_MonitoredDiskDrive[0];
          // The first character's code is the id: for "C:", 'C' gives 67, and every path on the
          // same letter shares that UID.
          m_DriveUID = new ReferenceFrameUID((long)driveletter);
        } // else (m_MonitoredDiskDrive.Contains("\\\\"))
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown when setting monitor drive uid.", 51093);
        // The fallback keeps m_DriveUID non-null, so later RaiseAlarm calls still have a frame.
        m_DriveUID = new ReferenceFrameUID();
      } // End of catch (Exception ex).
    } // End of SetMonitoredDriveUID().

    #endregion // public methods
    #region private methods

    /// <summary>
    /// Escape a value for use inside a quoted WMI string.
    /// </summary>
    /// <param name="value">The value to escape.</param>
    /// <returns>The escaped value.</returns>
    private static String EscapeWql(String value)
    {
      // A null value passes through unchanged. The String.Format that embeds it then yields an
      // empty quoted device id.
      if (value == null)
      {
        return value;
      } // if (value == null)

      // Backslashes are doubled first so that the backslashes added before quotes are not doubled
      // again: C:\a"b becomes C:\\a\"b.
      return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
    } // End of EscapeWql().

    /// <summary>
    /// Stop and dispose a watcher.
    /// </summary>
    /// <param name="watcher">The watcher to release, may be null.</param>
    private static void ReleaseWatcher(ManagementEventWatcher watcher)
    {
      if (watcher != null)
      {
        watcher.Stop();
        watcher.Dispose();
      } // if (watcher != null)
    } // End of ReleaseWatcher().

    /// <summary>
    /// Raise an alarm.
    /// </summary>
    private void RaiseMinimumThresholdAlarm()
    {
      try
      {
        // The null check on the alarm id makes repeat calls harmless while the alarm is already
        // up; StartMonitoring and the set handler can both call this.
        if (m_AlarmEventMgrs != null && m_MinimumDiskSpaceThresholdAlarm == null)
        {
          // Specify a short alarm period - not important here as long as we use raise minimum disk space threshold event to show alarm is active.
          const int nAlarmPeriod = 5000;
          // The threshold is shown in GiB to one decimal place: 10 * nGB gives "10.0 GB" and
          // 5368709120 gives "5.0 GB".
          String format = String.Format("{0:F1} GB", (double)m_FreeDiskSpaceMinimumThreshold/nGB);
          List<String> Params = new List<String>();
          Params.Add(format);
          Params.Add(m_MonitoredDiskDrive);

          // The timestamp comes from the environment time provider when one was given, otherwise
          // from the local clock in UTC.
          if (m_TimeProvider != null)
          {
            Params.Add(m_TimeProvider.GetApproximateCommonTime().ToString());
          } // if (m_TimeProvider != null)
          else
          {
            Params.Add(DateTime.UtcNow.ToString());
          } // else (m_TimeProvider != null)

          // Repeat the threshold param again.
          Params.Add(format);

          // The parameter order is threshold, drive, time, threshold. The returned id is kept so
          // that ClearMinimumThresholdAlarm can clear this exact alarm.
          m_MinimumDiskSpaceThresholdAlarm = (DataObjectUID)m_AlarmEventMgrs.RaiseAlarm(null, m_DriveUID, null, eSeverity.Warning, nAlarmPeriod, Params);
        } // if (m_AlarmEventMgrs != null && m_MinimumDiskSpaceThresholdAlarm == null)
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown when raising min threshold alarm.", 51094);
      } // End of catch (Exception ex).
    } // End of RaiseMinimumThresholdAlarm().

    /// <summary>
    /// Raise an alarm.
    /// </summary>
    private void RaiseWarningThresholdAlarm()
    {
      try
      {
        if (m_AlarmEventMgrs != null && m_WarningDiskSpaceThresholdAlarm == null)
        {
          // Specify a short alarm period - not important here as long as we use raise minimum disk space threshold event to show alarm is active.
          const int nAlarmPeriod = 5001;
          // The parameters are built the same way as for the minimum alarm, but from the warning
          // threshold.
          String format = String.Format("{0:F1} GB", (double)m_FreeDiskSpaceWarningThreshold/nGB);
          List<String> Params = new List<String>();
          Params.Add(format);
          Params.Add(m_MonitoredDiskDrive);

          if (m_TimeProvider != null)
          {
            Params.Add(m_TimeProvider.GetApproximateCommonTime().ToString());
          } // if (m_TimeProvider != null)
          else
          {
            Params.Add(DateTime.UtcNow.ToString());
          } // else (m_TimeProvider != null)

          // Repeat the threshold param again.
          Params.Add(format);

          m_WarningDiskSpaceThresholdAlarm = (DataObjectUID)m_AlarmEventMgrs.RaiseAlarm(null, m_DriveUID, null, eSeverity.Warning, nAlarmPeriod, Params);
        } // if (m_AlarmEventMgrs != null && m_WarningDiskSpaceThresholdAlarm == null)
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown when raising warning threshold alarm.", 51095);
      } // End of catch (Exception ex).
    } // End of RaiseWarningThresholdAlarm().
    
    /// <summary>
    /// Raise an alarm.
    /// </summary>
    private void RaiseCriticalThresholdAlarm()
    {
      try
      {
        if (m_AlarmEventMgrs != null && m_CriticalDiskSpaceThresholdAlarm == null)
        {
          // Specify a short alarm period - not important here as long as we use raise minimum disk space threshold event to show alarm is active.
          const int nAlarmPeriod = 5002;
          // The parameters are built the same way as for the minimum alarm, but from the critical
          // threshold.
          String format = String.Format("{0:F1} GB", (double)m_FreeDiskSpaceCriticalThreshold/nGB);
          
          List<String> Params = new List<String>();
          Params.Add(format);
          Params.Add(m_MonitoredDiskDrive);

          if (m_TimeProvider != null)
          {
            Params.Add(m_TimeProvider.GetApproximateCommonTime().ToString());
          } // if (m_TimeProvider != null)
          else
          {
            Params.Add(DateTime.UtcNow.ToString());
          } // else (m_TimeProvider != null)

          // Repeat the threshold param again.
          Params.Add(format);

          // The critical alarm is raised with the same severity value as the other two; its own
          // alarm period value is what sets it apart.
          m_CriticalDiskSpaceThresholdAlarm = (DataObjectUID)m_AlarmEventMgrs.RaiseAlarm(null, m_DriveUID, null, eSeverity.Warning, nAlarmPeriod, Params);
        } // if (m_AlarmEventMgrs != null && m_CriticalDiskSpaceThresholdAlarm == null)
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown when raising critical threshold alarm.", 51096);
      } // End of catch (Exception ex).
    } // End of RaiseCriticalThresholdAlarm().

    /// <summary>
    /// Clear the minimum threshold alarm.
    /// </summary>
    private void ClearMinimumThresholdAlarm()
    {
      try
      {
        // Clearing when no alarm is held does nothing, so StopMonitoring and the clear handlers
        // can call this freely.
        if (m_AlarmEventMgrs != null && m_MinimumDiskSpaceThresholdAlarm != null)
        {
          m_AlarmEventMgrs.ClearAlarm(m_MinimumDiskSpaceThresholdAlarm, null, 0);
          // Nulling the id lets the next fall through this threshold raise a fresh alarm.
          m_MinimumDiskSpaceThresholdAlarm = null; // Reset for next time.
        } // if (m_AlarmEventMgrs != null && m_MinimumDiskSpaceThresholdAlarm != null)
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown when clearing min threshold alarm.", 51097);
      } // End of catch (Exception ex).
    } // End of ClearMinimumThresholdAlarm().

    /// <summary>
    /// Clear the warning threshold alarm.
    /// </summary>
    private void ClearWarningThresholdAlarm()
    {
      try
      {
        if (m_AlarmEventMgrs != null && m_WarningDiskSpaceThresholdAlarm != null)
        {
          // As with the minimum alarm, the id is cleared and then nulled so a later fall can raise
          // again.
          m_AlarmEventMgrs.ClearAlarm(m_WarningDiskSpaceThresholdAlarm, null, 0);
          m_WarningDiskSpaceThresholdAlarm = null; // Reset for next time.
        } // if (m_AlarmEventMgrs != null && m_WarningDiskSpaceThresholdAlarm != null)
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown when clearing warning threshold alarm.", 51098);
      } // End of catch (Exception ex).
    } // End of ClearWarningThresholdAlarm().
    
    /// <summary>
    /// Clear the critical threshold alarm.
    /// </summary>
    private void ClearCriticalThresholdAlarm()
    {
      try
      {
        if (m_AlarmEventMgrs != null && m_CriticalDiskSpaceThresholdAlarm != null)
        {
          // As with the minimum alarm, the id is cleared and then nulled so a later fall can raise
          // again.
          m_AlarmEventMgrs.ClearAlarm(m_CriticalDiskSpaceThresholdAlarm, null, 0);
          m_CriticalDiskSpaceThresholdAlarm = null; // Reset for next time.
        } // if (m_AlarmEventMgrs != null && m_CriticalDiskSpaceThresholdAlarm != null)
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown when clearing critical threshold alarm.", 51099);
      } // End of catch (Exception ex).
    } // End of ClearCriticalThresholdAlarm().

    /// <summary>
    /// Check the current available disk space on the specified disk drive.
    /// Actually this returns the number of unused bytes on the disk not just
    /// those which the current users could use. If the quota is in force
    /// then not all of the unused bytes may be available to any one user.
    /// </summary>
    /// <param name="drive">The disk drive to query.</param>
    /// <returns>The available free bytes.</returns>
    public virtual long CheckFreeDiskSpace(String drive)
    {
      long iResult = 0;

      try
      {
        // The path selects the Win32_LogicalDisk instance whose DeviceID is the drive text, for
        // example win32_logicaldisk.deviceid="C:".
        using (ManagementObject diskquery = new ManagementObject(String.Format("win32_logicaldisk.deviceid=\"{0}\"", EscapeWql(drive))))
        {
          diskquery.Get();
          // FreeSpace is a WMI uint64 byte count; Convert.ToInt64 turns it into a long.
          iResult = Convert.ToInt64(diskquery["FreeSpace"]);
        } // using (diskquery)
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown when checking free disk space.", 51100);
      } // End of catch (Exception ex).

      // Any failure, such as an unknown drive or a WMI error, is logged and returns 0. Callers
      // then treat the drive as below every positive threshold.
      return iResult;
    } // End of CheckFreeDiskSpace().

    /// <summary>
    /// Initialises the monitor.
    /// </summary>
    /// <returns>Whether the monitor was initialised.</returns>
    public virtual bool Initialise()
    {
      // Returns true only when all six queries and watchers were built and hooked; a failure is
      // logged and returns false.
      bool bResult = false;

      try
      {
        // The disk utilisation monitor WMI query is based on the monitor period.
        const String strDiskUtilisationMonitorQuery1 = 
          "SELECT * FROM __InstanceModificationEvent WITHIN {0} WHERE TargetInstance ISA 'Win32_LogicalDisk' AND TargetInstance.DeviceId = \"{1}\" AND TargetInstance.FreeSpace < {2} AND PreviousInstance.FreeSpace > {2}";

        // The odd-numbered templates detect a fall, where the new FreeSpace is below {2} and the
        // previous one was above it. The even-numbered ones detect a rise. The comparisons are
        // strict, so stopping exactly on a threshold fires nothing.
        const String strDiskUtilisationMonitorQuery2 = 
          "SELECT * FROM __InstanceModificationEvent WITHIN {0} WHERE TargetInstance ISA 'Win32_LogicalDisk' AND TargetInstance.DeviceId = \"{1}\" AND TargetInstance.FreeSpace > {2} AND PreviousInstance.FreeSpace < {2}";
        
        const String strDiskUtilisationMonitorQuery3 = 
          "SELECT * FROM __InstanceModificationEvent WITHIN {0} WHERE TargetInstance ISA 'Win32_LogicalDisk' AND TargetInstance.DeviceId = \"{1}\" AND TargetInstance.FreeSpace < {2} AND PreviousInstance.FreeSpace > {2}";

        const String strDiskUtilisationMonitorQuery4 = 
          "SELECT * FROM __InstanceModificationEvent WITHIN {0} WHERE TargetInstance ISA 'Win32_LogicalDisk' AND TargetInstance.DeviceId = \"{1}\" AND TargetInstance.FreeSpace > {2} AND PreviousInstance.FreeSpace < {2}";

        const String strDiskUtilisationMonitorQuery5 = 
          "SELECT * FROM __InstanceModificationEvent WITHIN {0} WHERE TargetInstance ISA 'Win32_LogicalDisk' AND TargetInstance.DeviceId = \"{1}\" AND TargetInstance.FreeSpace < {2} AND PreviousInstance.FreeSpace > {2}";

        const String strDiskUtilisationMonitorQuery6 = 
          "SELECT * FROM __InstanceModificationEvent WITHIN {0} WHERE TargetInstance ISA 'Win32_LogicalDisk' AND TargetInstance.DeviceId = \"{1}\" AND TargetInstance.FreeSpace > {2} AND PreviousInstance.FreeSpace < {2}";

        // The drive is escaped because it is embedded inside double quotes in every query.
        String sDrive = EscapeWql(m_MonitoredDiskDrive);

        // With a 30 second period and the 10 GiB default this becomes WITHIN 30 ... FreeSpace <
        // 10737418240 AND PreviousInstance.FreeSpace > 10737418240, so WMI compares snapshots
        // taken about 30 s apart.
        String sQuery1 = String.Format(strDiskUtilisationMonitorQuery1, MonitorPeriod.TotalSeconds, sDrive, m_FreeDiskSpaceMinimumThreshold);
        String sQuery2 = String.Format(strDiskUtilisationMonitorQuery2, MonitorPeriod.TotalSeconds, sDrive, m_FreeDiskSpaceMinimumThreshold);

        String sQuery3 = String.Format(strDiskUtilisationMonitorQuery3, MonitorPeriod.TotalSeconds, sDrive, m_FreeDiskSpaceWarningThreshold);
        String sQuery4 = String.Format(strDiskUtilisationMonitorQuery4, MonitorPeriod.TotalSeconds, sDrive, m_FreeDiskSpaceWarningThreshold);
        
        String sQuery5 = String.Format(strDiskUtilisationMonitorQuery5, MonitorPeriod.TotalSeconds, sDrive, m_FreeDiskSpaceCriticalThreshold);
        String sQuery6 = String.Format(strDiskUtilisationMonitorQuery6, MonitorPeriod.TotalSeconds, sDrive, m_FreeDiskSpaceCriticalThreshold);

        // Create event watchers.
        WqlEventQuery query1 = new WqlEventQuery(sQuery1);
        // Queries 1 to 6 pair up as minimum set/clear, warning set/clear and critical set/clear,
        // matching the watcher fields below.
        WqlEventQuery query2 = new WqlEventQuery(sQuery2);
        WqlEventQuery query3 = new WqlEventQuery(sQuery3);
        WqlEventQuery query4 = new WqlEventQuery(sQuery4);
        WqlEventQuery query5 = new WqlEventQuery(sQuery5);
        WqlEventQuery query6 = new WqlEventQuery(sQuery6);

        // New watchers replace whatever the fields held, so they always reflect the thresholds and
        // period in force when Initialise ran.
        ReleaseWatcher(m_FreeDiskSpaceMinimumThresholdSetWatcher);
        ReleaseWatcher(m_FreeDiskSpaceMinimumThresholdClearWatcher);
        ReleaseWatcher(m_FreeDiskSpaceWarningThresholdSetWatcher);
        ReleaseWatcher(m_FreeDiskSpaceWarningThresholdClearWatcher);
        ReleaseWatcher(m_FreeDiskSpaceCriticalThresholdSetWatcher);
        ReleaseWatcher(m_FreeDiskSpaceCriticalThresholdClearWatcher);
        m_FreeDiskSpaceMinimumThresholdSetWatcher = new ManagementEventWatcher(query1);
        m_FreeDiskSpaceMinimumThresholdClearWatcher = new ManagementEventWatcher(query2);
        m_FreeDiskSpaceWarningThresholdSetWatcher = new ManagementEventWatcher(query3);
        m_FreeDiskSpaceWarningThresholdClearWatcher = new ManagementEventWatcher(query4);
        m_FreeDiskSpaceCriticalThresholdSetWatcher = new ManagementEventWatcher(query5);
        m_FreeDiskSpaceCriticalThresholdClearWatcher = new ManagementEventWatcher(query6);

        // Register for events.
        m_FreeDiskSpaceMinimumThresholdSetWatcher.EventArrived += new EventArrivedEventHandler(onDiskSpaceMinimumThresholdSetEvent);
        // Handlers are hooked now, but no watcher runs until StartMonitoring or a handler calls
        // Start on it.
        m_FreeDiskSpaceMinimumThresholdClearWatcher.EventArrived += new EventArrivedEventHandler(onDiskSpaceMinimumThresholdClearEvent);
        m_FreeDiskSpaceWarningThresholdSetWatcher.EventArrived += new EventArrivedEventHandler(onDiskSpaceWarningThresholdSetEvent);
        m_FreeDiskSpaceWarningThresholdClearWatcher.EventArrived += new EventArrivedEventHandler(onDiskSpaceWarningThresholdClearEvent);
        m_FreeDiskSpaceCriticalThresholdSetWatcher.EventArrived += new EventArrivedEventHandler(onDiskSpaceCriticalThresholdSetEvent);
        m_FreeDiskSpaceCriticalThresholdClearWatcher.EventArrived += new EventArrivedEventHandler(onDiskSpaceCriticalThresholdClearEvent);

        // This is reached only after every watcher exists, which StartMonitoring and
        // StopMonitoring need before they call Start or Stop.
        bResult = true;
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown when initialising DSM.", 51101);
      } // End of catch (Exception ex).

      return bResult;
    } // End of Initialise().

    /// <summary>
    /// Subscribe a delegate to the disk space events.
    /// </summary>
    /// <param name="del">The delegate to subscribe to this monitor.</param>
    public virtual bool SubscribeToDiskSpaceEvent(BaseSuperDelegate del)
    {
      bool bResult = false;

      try
      {
        // Returns false for a null delegate, as well as when subscribing throws.
        if (m_HouseKeepingDelegate != null && del != null)
        {
          m_HouseKeepingDelegate.SubscribeTo(del, 0);
          bResult = true;
        } // if (m_HouseKeepingDelegate != null && del != null)
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Failed to subscribe to Disk Space Events delegate.");
        bResult = false;
      } // End of catch (Exception ex).

      return bResult;
    } // End of SubscribeToDiskSpaceEvent().

    /// <summary>
    /// Load configuration.
    /// </summary>
    /// <param name="e">The xml element to load from.</param>
    public virtual void Load(XmlElement e)
    {
      try
      {
        // Going through DiskDrive and MonitoredItem also refreshes the drive UID when the loaded
        // drive differs.
        DiskDrive = XMLHelper.LoadAttribute(e, "DiskDrive", "C:");
        // The attribute defaults are byte counts: 5368709120 is 5 * nGB, 2147483648 is 2 * nGB and
        // 1073741824 is 1 * nGB. A non-numeric value throws, so the remaining settings are skipped
        // and the error is logged.
        MinimumThreshold = Convert.ToInt64(XMLHelper.LoadAttribute(e, "MinimumThreshold", "5368709120"));
        WarningThreshold = Convert.ToInt64(XMLHelper.LoadAttribute(e, "WarningThreshold", "2147483648"));
        CriticalThreshold = Convert.ToInt64(XMLHelper.LoadAttribute(e, "CriticalThreshold", "1073741824"));
        // The period is stored in TimeSpan ticks of 100 ns, so the default 300000000 is 30
        // seconds.
        MonitorPeriod = new TimeSpan(Convert.ToInt64(XMLHelper.LoadAttribute(e, "MonitorPeriod", "300000000")));
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown when loading xml job settings.", 51102);
      } // End of catch (Exception ex).
    } // End of Load().

    /// <summary>
    /// Save configuration.
    /// </summary>
    /// <param name="doc">The document containing the target element.</param>
    /// <param name="e">The xml element to save to.</param>
    public virtual void Save(ref XmlDocument doc, ref XmlElement e)
    {
      try
      {
        // Each value is written in the same unit Load reads: the thresholds in bytes and the
        // period in ticks.
        XMLHelper.SaveAttribute(ref doc, ref e, "DiskDrive", DiskDrive);
        XMLHelper.SaveAttribute(ref doc, ref e, "MinimumThreshold", MinimumThreshold.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "WarningThreshold", WarningThreshold.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "CriticalThreshold", CriticalThreshold.ToString());
        // The period is saved as ticks, not seconds, to match the TimeSpan(long) constructor in
        // Load.
        XMLHelper.SaveAttribute(ref doc, ref e, "MonitorPeriod", MonitorPeriod.Ticks.ToString());
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown when saving dsm job data.", 51103);
      } // End of catch (Exception ex).
    } // End of Save().

    /// <summary>
    /// Set/Get the disk drive letter to monitor.
    /// </summary>
    public virtual String DiskDrive
    {
      // This is an alias of MonitoredItem, so the same change check and UID refresh apply.
      set {MonitoredItem = value;}
      get {return(MonitoredItem);}
    }

    /// <summary>
    /// Set/Get the minimum amount of allowable disk space.
    /// </summary>
    public virtual long MinimumThreshold
    {
      // Changing a threshold does not rebuild the watchers; the new value takes effect only at the
      // next Initialise, which StartMonitoring performs.
      set {m_FreeDiskSpaceMinimumThreshold = value;}
      get {return(m_FreeDiskSpaceMinimumThreshold);}
    }
    
    /// <summary>
    /// Set/Get the warning amount of disk space.
    /// </summary>
    public virtual long WarningThreshold
    {
      set {m_FreeDiskSpaceWarningThreshold = value;}
      get {return(m_FreeDiskSpaceWarningThreshold);}
    }
    
    /// <summary>
    /// Set/Get the critical amount of disk space.
    /// </summary>
    public virtual long CriticalThreshold
    {
      set {m_FreeDiskSpaceCriticalThreshold = value;}
      get {return(m_FreeDiskSpaceCriticalThreshold);}
    }

    /// <summary>
    /// Starts monitoring the target object using the currently set
    /// monitoring interval.
    /// </summary>
    /// <returns>Whether able to start monitoring object.</returns>
    public virtual bool StartMonitoring()
    {
      bool bResult = false;

      try
      {
        // Initialise rebuilds the watchers from the current drive, period and thresholds. Its
        // result is not checked: if it failed, the Start calls below throw, the exception is
        // caught and the method returns false.
        Initialise();
        // The current space chooses the starting band. Because CheckFreeDiskSpace returns 0 on
        // failure, a failed read lands in the lowest band when the critical threshold is positive.
        long lCurrentFreeDiskSpace = CheckFreeDiskSpace(m_MonitoredDiskDrive);

        // All is fine.
        if (lCurrentFreeDiskSpace > MinimumThreshold)
        {
          // Above the minimum only a fall through the minimum matters, so just that set watcher
          // runs. With the defaults, 20 GiB free takes this branch.
          m_FreeDiskSpaceMinimumThresholdSetWatcher.Start();
          bResult = true;
        } // if (lCurrentFreeDiskSpace > MinimumThreshold)
        else if (lCurrentFreeDiskSpace > WarningThreshold && lCurrentFreeDiskSpace < MinimumThreshold)
        {
          // Between warning and minimum (7 GiB with the defaults) the monitor waits for either a
          // rise back over the minimum or a further fall through the warning level, and the
          // minimum alarm is due now.
          m_FreeDiskSpaceMinimumThresholdClearWatcher.Start();
          m_FreeDiskSpaceWarningThresholdSetWatcher.Start();

          RaiseMinimumThresholdAlarm();
          bResult = true;
        } // else if (lCurrentFreeDiskSpace > WarningThreshold && lCurrentFreeDiskSpace < MinimumThreshold)
        else if (lCurrentFreeDiskSpace > CriticalThreshold && lCurrentFreeDiskSpace < WarningThreshold)
        {
          // Between critical and warning (3 GiB with the defaults) both upper levels need clear
          // watchers and the critical level needs its set watcher, and the two upper alarms are
          // raised.
          m_FreeDiskSpaceMinimumThresholdClearWatcher.Start();
          m_FreeDiskSpaceWarningThresholdClearWatcher.Start();
          m_FreeDiskSpaceCriticalThresholdSetWatcher.Start();

          RaiseMinimumThresholdAlarm();
          RaiseWarningThresholdAlarm();
          bResult = true;
        } // else if (lCurrentFreeDiskSpace > CriticalThreshold && lCurrentFreeDiskSpace < WarningThreshold)
        else if (lCurrentFreeDiskSpace < CriticalThreshold)
        {
          // Below critical (0.5 GiB with the defaults) only rises matter, so all three clear
          // watchers run and all three alarms are raised. Free space exactly equal to any
          // threshold matches no branch, and the method returns false with no watcher started.
          m_FreeDiskSpaceMinimumThresholdClearWatcher.Start();
          m_FreeDiskSpaceWarningThresholdClearWatcher.Start();
          m_FreeDiskSpaceCriticalThresholdClearWatcher.Start();

          RaiseMinimumThresholdAlarm();
          RaiseWarningThresholdAlarm();
          RaiseCriticalThresholdAlarm();

          // Send a notification event across any application domains.
          if (m_HouseKeepingDelegate != null && m_HouseKeepingDelegate.SubscriberCount > 0)
          {
            // Housekeeping subscribers are told at once that space is low, as the critical set
            // handler would tell them.
            m_HouseKeepingDelegate.Fire(this, new MonitoredDiskEventArgs(eMonitoredDiskEvent.CriticalThresholdSet, m_MonitoredDiskDrive));
          } // if (m_HouseKeepingDelegate != null && m_HouseKeepingDelegate.SubscriberCount > 0)
          
          bResult = true;
        } // else if (lCurrentFreeDiskSpace < CriticalThreshold)

        // Bug Fix CR-1281.
        m_bMonitoring = bResult;
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown when starting monitor.", 51104);
      } // End of catch (Exception ex).

      // Send event notification to observers.
      if (m_AlarmEventMgrs != null)
      {
        try 
        {
          List<String> Params = new List<String>();
          Params.Add(m_MonitoredDiskDrive);

          // A success and a failure are reported as different event values, with the drive as the
          // only parameter.
          int eVerbosity = 50000;
          if (!bResult)
          {
            eVerbosity = 50001;
          } // if (!bResult)
          
          // The start event is raised whether or not the monitor started, provided an alarm and
          // events provider is set.
          m_AlarmEventMgrs.RaiseEvent(null, null, null, eVerbosity, Params);
        } // End of try.
        catch (Exception ex)
        {
          WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown when raising start monitor event.", 51105);
        } // End of catch (Exception ex).
      } // End of if (m_AlarmEventMgrs != null).

      return bResult;
    } // End of StartMonitoring().

    /// <summary>
    /// Starts monitoring the target object using the specified interval.
    /// </summary>
    /// <param name="monitorperiod">The interval to use in the monitoring process.</param>
    /// <returns>Whether able to start monitoring object.</returns>
    public virtual bool StartMonitoring(TimeSpan monitorperiod)
    {
      bool bResult = false;

      try
      {
        // Set the user space monitor timer period.
        MonitorPeriod = monitorperiod;

        bResult = StartMonitoring();
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown when calling start monitoring.", 51106);
      } // End of catch (Exception ex).

      return bResult;
    } // End of StartMonitoring().

    /// <summary>
    /// Stops monitoring the target object.
    /// </summary>
    /// <returns>Whether able to stop monitoring object.</returns>
    public virtual bool StopMonitoring()
    {
      bool bResult = false;

      try
      {
        // Disable
        m_FreeDiskSpaceMinimumThresholdSetWatcher.Stop();
        // Every watcher is stopped, whatever band the monitor was in. If Initialise never ran,
        // these fields are null, the call throws and the method returns false with m_bMonitoring
        // unchanged.
        m_FreeDiskSpaceMinimumThresholdClearWatcher.Stop();
        m_FreeDiskSpaceWarningThresholdSetWatcher.Stop();
        m_FreeDiskSpaceWarningThresholdClearWatcher.Stop();
        m_FreeDiskSpaceCriticalThresholdSetWatcher.Stop();
        m_FreeDiskSpaceCriticalThresholdClearWatcher.Stop();
        
        // Clear any alarms.
        if (m_MinimumDiskSpaceThresholdAlarm != null)
        {
          // Only alarms still held are cleared, so stopping leaves no alarm raised by this monitor
          // active.
          ClearMinimumThresholdAlarm();
        } // if (m_MinimumDiskSpaceThresholdAlarm != null)
        
        if (m_WarningDiskSpaceThresholdAlarm != null)
        {
          ClearWarningThresholdAlarm();
        } // if (m_WarningDiskSpaceThresholdAlarm != null)
        
        if (m_CriticalDiskSpaceThresholdAlarm != null)
        {
          ClearCriticalThresholdAlarm();
        } // if (m_CriticalDiskSpaceThresholdAlarm != null)
        
        // This is reached only if every Stop and clear call returned normally.
        m_bMonitoring = false;
        bResult = true;
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown when calling stop monitoring.", 51107);
      } // End of catch (Exception ex).

      // Send event notification to observers.
      if (m_AlarmEventMgrs != null)
      {
        try 
        {
          List<String> Params = new List<String>();
          Params.Add(m_MonitoredDiskDrive);

          // As in StartMonitoring, the event value differs between a successful and a failed stop.
          int eVerbosity = 50002;
          if (!bResult)
          {
            eVerbosity = 50003;
          } // if (!bResult)

          m_AlarmEventMgrs.RaiseEvent(null, null, null, eVerbosity, Params);
        } // End of try.
        catch (Exception ex)
        {
          WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown when raising start monitoring event.", 51108);
        } // End of catch (Exception ex).
      } // End of if (m_AlarmEventMgrs != null).

      return bResult;
    } // End of StopMonitoring().

    /// <summary>
    /// Performs the free disk space check.
    /// </summary>
    /// <returns>Whether the check succeeded or not.</returns>
    public virtual bool Check()
    {
      bool bResult = false;
      
      try
      {
        // A one-off read that starts no watcher and raises no alarm.
        long lCurrentFreeDiskSpace = CheckFreeDiskSpace(m_MonitoredDiskDrive);
        // The check passes only when free space is strictly above the minimum threshold; the 0
        // returned by a failed read always fails it.
        if (lCurrentFreeDiskSpace > MinimumThreshold)
        {
          bResult = true;
        } // if (lCurrentFreeDiskSpace > MinimumThreshold)
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown when checking free disk space.", 51109);
      } // End of catch (Exception ex).
      
      return bResult;
    } // End of Check().
    
    /// <summary>
    /// Get/Set the monitor period.
    /// </summary>
    public TimeSpan MonitorPeriod
    {
      // Like the thresholds, a new period reaches the WMI queries only at the next Initialise.
      set { m_MonitorPeriod = value;}
      get { return(m_MonitorPeriod);}
    }

    /// <summary>
    /// Get/Set the monitored item.
    /// </summary>
    public String MonitoredItem
    {
      set 
      {
        // The UID is recomputed only on a real change, so setting the same drive again does no
        // work.
        if (m_MonitoredDiskDrive != value)
        {
          m_MonitoredDiskDrive = value;
          SetMonitoredDriveUID();
        } // if (m_MonitoredDiskDrive != value)
      } // set
      get { return(m_MonitoredDiskDrive);}
    }
    
    /// <summary>
    /// Determine whether monitoring has been started.
    /// </summary>
    public virtual bool IsMonitoring
    {
      // True only after a StartMonitoring that matched a band, and until StopMonitoring succeeds.
      get{return(m_bMonitoring);}
    } // IsMonitoring().
    
    /// <summary>
    /// Set the house keeper/disk monitor event delegate.
    /// </summary>
    /// <param name="HouseKeepingEventDel">The housekeeping delegate intance.</param>
    public void SetHouseKeeper(BaseSuperDelegate HouseKeepingEventDel)
    {
      try
      {
        // Adds a subscriber the same way as SubscribeToDiskSpaceEvent, but gives no result; a
        // failure is only logged.
        if (m_HouseKeepingDelegate != null && HouseKeepingEventDel != null)
        {
          m_HouseKeepingDelegate.SubscribeTo(HouseKeepingEventDel, 0);
        } // if (m_HouseKeepingDelegate != null && HouseKeepingEventDel != null)
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      } // End of catch (Exception ex).
    } // End of SetHouseKeeper().
   
    /// <summary>
    /// Handle disk space minimum threshold set event.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event args.</param>
    public void onDiskSpaceMinimumThresholdSetEvent(Object sender, EventArrivedEventArgs e)
    {
      try
      {
        // Free space has just fallen below the minimum, so this watcher stops and the monitor
        // waits for a rise back over the minimum or a fall through the warning level.
        m_FreeDiskSpaceMinimumThresholdSetWatcher.Stop();
        m_FreeDiskSpaceMinimumThresholdClearWatcher.Start();
        m_FreeDiskSpaceWarningThresholdSetWatcher.Start();
        
        // This alarm is raised after the watchers are swapped; an exception while raising is
        // caught inside RaiseMinimumThresholdAlarm and does not undo the swap.
        RaiseMinimumThresholdAlarm();
        
        // Send a notification event across any application domains.
        if (m_HouseKeepingDelegate != null && m_HouseKeepingDelegate.SubscriberCount > 0)
        {
          // Subscribers may be in other application domains; the event carries the drive text.
          m_HouseKeepingDelegate.Fire(this, new MonitoredDiskEventArgs(eMonitoredDiskEvent.MinimumThresholdSet, m_MonitoredDiskDrive));
        } // if (m_HouseKeepingDelegate != null && m_HouseKeepingDelegate.SubscriberCount > 0)
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown calling onDiskSpaceMinimumThresholdSetEvent().", 59100);
      } // End of catch (Exception ex).
    } // End of onDiskSpaceMinimumThresholdSetEvent().

    /// <summary>
    /// Handle disk space minimum threshold clear event.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event args.</param>
    public void onDiskSpaceMinimumThresholdClearEvent(Object sender, EventArrivedEventArgs e)
    {
      try
      {
        // Back above the minimum, the monitor returns to the starting state, with only the minimum
        // set watcher running.
        m_FreeDiskSpaceMinimumThresholdSetWatcher.Start();
        m_FreeDiskSpaceMinimumThresholdClearWatcher.Stop();
        // The warning set watcher is stopped too, since a fall through warning cannot come before
        // a new fall through the minimum.
        m_FreeDiskSpaceWarningThresholdSetWatcher.Stop();
        
        ClearMinimumThresholdAlarm();
        
        // Send a notification event across any application domains.
        if (m_HouseKeepingDelegate != null && m_HouseKeepingDelegate.SubscriberCount > 0)
        {
          // The normal event tells subscribers the drive is back above every threshold.
          m_HouseKeepingDelegate.Fire(this, new MonitoredDiskEventArgs(eMonitoredDiskEvent.MinimumThresholdClear, m_MonitoredDiskDrive));
        } // if (m_HouseKeepingDelegate != null && m_HouseKeepingDelegate.SubscriberCount > 0)
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown calling onDiskSpaceMinimumThresholdClearEvent().", 59101);
      } // End of catch (Exception ex).
    } // End of onDiskSpaceMinimumThresholdClearEvent().

    /// <summary>
    /// Handle disk space warning threshold set event.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event args.</param>
    public void onDiskSpaceWarningThresholdSetEvent(Object sender, EventArrivedEventArgs e)
    {
      try
      {
        // Below warning, the monitor now waits for a rise back over warning or a fall through the
        // critical level.
        m_FreeDiskSpaceWarningThresholdSetWatcher.Stop();
        m_FreeDiskSpaceWarningThresholdClearWatcher.Start();
        // The minimum clear watcher started earlier keeps running, so a large rise can still clear
        // the minimum alarm.
        m_FreeDiskSpaceCriticalThresholdSetWatcher.Start();
        
        RaiseWarningThresholdAlarm();
        
        // Send a notification event across any application domains.
        if (m_HouseKeepingDelegate != null && m_HouseKeepingDelegate.SubscriberCount > 0)
        {
          m_HouseKeepingDelegate.Fire(this, new MonitoredDiskEventArgs(eMonitoredDiskEvent.WarningThresholdSet, m_MonitoredDiskDrive));
        } // if (m_HouseKeepingDelegate != null && m_HouseKeepingDelegate.SubscriberCount > 0)
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown calling onDiskSpaceWarningThresholdSetEvent().", 59102);
      } // End of catch (Exception ex).
    } // End of onDiskSpaceWarningThresholdSetEvent().
    
    /// <summary>
    /// Handle minimum disk space warning threshold clear event.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event args.</param>
    public void onDiskSpaceWarningThresholdClearEvent(Object sender, EventArrivedEventArgs e)
    {
      try
      {
        // Back above warning, the monitor re-arms the warning set watcher; the critical set
        // watcher started by the warning set handler is left running.
        m_FreeDiskSpaceWarningThresholdClearWatcher.Stop();
        m_FreeDiskSpaceWarningThresholdSetWatcher.Start();
        
        ClearWarningThresholdAlarm();
        
        // Send a notification event across any application domains.
        if (m_HouseKeepingDelegate != null && m_HouseKeepingDelegate.SubscriberCount > 0)
        {
          m_HouseKeepingDelegate.Fire(this, new MonitoredDiskEventArgs(eMonitoredDiskEvent.WarningThresholdClear, m_MonitoredDiskDrive));
        } // if (m_HouseKeepingDelegate != null && m_HouseKeepingDelegate.SubscriberCount > 0)
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown calling onDiskSpaceWarningThresholdClearEvent().", 59103);
      } // End of catch (Exception ex).
    } // End of onDiskSpaceWarningThresholdClearEvent().

    /// <summary>
    /// Handle critical disk space critical threshold set event.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event args.</param>
    public void onDiskSpaceCriticalThresholdSetEvent(Object sender, EventArrivedEventArgs e)
    {
      try
      {
        // Below critical, the monitor waits only for a rise back over the critical level.
        m_FreeDiskSpaceCriticalThresholdClearWatcher.Start();
        m_FreeDiskSpaceCriticalThresholdSetWatcher.Stop();
        
        RaiseCriticalThresholdAlarm();
        
        // Send a notification event across any application domains.
        if (m_HouseKeepingDelegate != null && m_HouseKeepingDelegate.SubscriberCount > 0)
        {
          // The same low-space event StartMonitoring sends when it starts below critical.
          m_HouseKeepingDelegate.Fire(this, new MonitoredDiskEventArgs(eMonitoredDiskEvent.CriticalThresholdSet, m_MonitoredDiskDrive));
        } // if (m_HouseKeepingDelegate != null && m_HouseKeepingDelegate.SubscriberCount > 0)
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown calling onDiskSpaceCriticalThresholdSetEvent().", 59104);
      } // End of catch (Exception ex).
    } // End of onDiskSpaceCriticalThresholdSetEvent().

    /// <summary>
    /// Handle disk space critical threshold clear event.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event args.</param>
    public void onDiskSpaceCriticalThresholdClearEvent(Object sender, EventArrivedEventArgs e)
    {
      try
      {
        // Back above critical, the set watcher is re-armed so that a later fall raises the
        // critical alarm again.
        m_FreeDiskSpaceCriticalThresholdClearWatcher.Stop();
        m_FreeDiskSpaceCriticalThresholdSetWatcher.Start();

        ClearCriticalThresholdAlarm();
        
        // Send a notification event across any application domains.
        if (m_HouseKeepingDelegate != null && m_HouseKeepingDelegate.SubscriberCount > 0)
        {
          m_HouseKeepingDelegate.Fire(this, new MonitoredDiskEventArgs(eMonitoredDiskEvent.CriticalThresholdClear, m_MonitoredDiskDrive));
        } // if (m_HouseKeepingDelegate != null && m_HouseKeepingDelegate.SubscriberCount > 0)
      } // End of try.
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[DSM] Unexpected exception thrown calling onDiskSpaceCriticalThresholdClearEvent().", 59105);
      } // End of catch (Exception ex).
    } // End of onDiskSpaceCriticalThresholdClearEvent().

    /// <summary>
    /// Set loggers alrams and events provider.
    /// </summary>
    public IAlarmsAndEvents LoggerAlarmAndEvents 
    { 
      // This is write-only; it must be set before StartMonitoring for the start event and any
      // alarms to be raised.
      set { m_AlarmEventMgrs = value; }  
    } // LoggerAlarmAndEvents

    #endregion // private methods
  } // End of DiskSpaceMonitor class.
} // End of namespace.
