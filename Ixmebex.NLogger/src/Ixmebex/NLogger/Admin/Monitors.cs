/*
 * Keeps two keyed collections of storage monitors, one of disk free-space monitors keyed by drive
 * string and one of log size/age monitors keyed by log name, and drives their lifecycle. Each
 * Create call builds a monitor, hands it the shared time provider, alarm manager and callbacks,
 * starts it and then registers it. Start, Stop, Remove and Reset look a monitor up by key and do
 * nothing, returning false, when the key is unknown. Every public method catches its own
 * exceptions, writes them through WindowsEvent.Log and reports failure as false. Only disk
 * monitors are written to or read back from the job XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixmebex.Time;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;

namespace Ixmebex.NLogger.Admin
{
    /// <summary>
    /// Owns every monitor it creates: removing or clearing an entry stops it first, and nothing
    /// else here keeps a reference to it.
    /// </summary>
    [Serializable]
    class Monitors
    {
        /// <summary>
        /// Only stored and returned through LoggerInterface; no monitor receives it.
        /// </summary>
        ILogger                     m_ILogger               = null;
        /// <summary>
        /// Kept so that monitors created after the LoggerAlarmAndEvents setter runs still get the
        /// same alarm manager.
        /// </summary>
        IAlarmsAndEvents			m_AlarmEventMgrs        = null;
        /// <summary>
        /// One time provider shared by every disk and log monitor built here.
        /// </summary>
        ITimeProvider				m_TimeProvider          = null;
        /// <summary>
        /// Keys are compared exactly (default string comparer), so "C:" and "c:\" would be two
        /// separate monitors.
        /// </summary>
        Dictionary<string, DiskSpaceMonitor> m_DiskMonitors = null;
        /// <summary>
        /// Holds both LogMonitor and EventLogMonitor instances behind ILogMonitor; the concrete
        /// type follows the log's LogType.
        /// </summary>
        Dictionary<string, ILogMonitor>		m_LogMonitors   = null;				
        /// <summary>
        /// Given to every disk monitor, both those created directly and those loaded from the job.
        /// </summary>
        BaseSuperDelegate			m_HouseKeepingEventDelegate = null;	
        
        /// <summary>
        /// Only the dictionaries, the time provider and the housekeeping callback are set here; the
        /// alarm manager and logger interface stay null until their setters run.
        /// </summary>
        public Monitors( BaseSuperDelegate HouseKeepingEventDel, ITimeProvider itp )
        {
            m_TimeProvider      = itp;
            m_DiskMonitors      = new Dictionary<string, DiskSpaceMonitor>();
            m_LogMonitors       = new Dictionary<string, ILogMonitor>();
            m_HouseKeepingEventDelegate = HouseKeepingEventDel;
        }

        /// <summary>
        /// Start monitoring tasks
        /// </summary>
        public bool StartMonitors()
        {
            bool    bResult = false;

            try
            {
                // Disk monitors are started before log monitors; if any start throws, the rest are
                // skipped, the ones already started keep running and the method returns false.
                foreach ( KeyValuePair<string, DiskSpaceMonitor> kp in m_DiskMonitors )
                {
                    kp.Value.StartMonitoring();
                }
                foreach( KeyValuePair<string, ILogMonitor> kp in m_LogMonitors )
                {
                    kp.Value.StartMonitoring();
                }
                // Reached only when no monitor threw; a monitor returning false from
                // StartMonitoring still counts as success here.
                bResult = true;
            }
            catch(Exception ex )
            {
                WindowsEvent.Log( ex, "[LOG]:[M] Unexpected exception thrown starting monitors.", 51165 );
            }

            return bResult;
        }

        /// <summary>
        /// Stop monitoring tasks
        /// </summary>
        public bool StopMonitors()
        {
            bool    bResult = false;

            try
            {
                foreach ( KeyValuePair<string, DiskSpaceMonitor> kp in m_DiskMonitors )
                {
                    kp.Value.StopMonitoring();
                }
                foreach( KeyValuePair<string, ILogMonitor> kp in m_LogMonitors )
                {
                    kp.Value.StopMonitoring();
                }
                bResult = true;
            }
            catch(Exception ex )
            {
                WindowsEvent.Log( ex, "[LOG]:[M] Unexpected exception thrown stopping monitors.", 51166 );
            }

            return bResult;
        }

        /// <summary>
        /// Remove monitoring tasks
        /// </summary>
        public bool RemoveMonitors()
        {
            bool    bResult = false;

            try
            {
                // StopMonitors catches its own exceptions, so both collections are cleared even
                // when a stop fails.
                StopMonitors();
                m_DiskMonitors.Clear();
                m_LogMonitors.Clear();
                bResult = true;
            }
            catch(Exception ex )
            {
                WindowsEvent.Log( ex, "[LOG]:[M] Unexpected exception thrown removing monitors.", 51167 );
            }

            return bResult;
        }
		
        /// <summary>
        /// Creates and starts a monitor of the free space on a disk drive.
        /// </summary>
        /// <param name="sDrive">Disk drive or volume name eg c:\ or "f:\ for mapped mount"</param>
        /// <param name="nPeriod">Monitoring period in seconds</param>
        /// <param name="MinFreeDiskSpace">Minimum MB that can remain on the monitored drive</param>
        /// <param name="WarnFreeDiskSpace">When this level is met the logger will start issuing warning events</param>
        /// <param name="CritFreeDiskSpace">When this level is met the logger stop loggin and start issuing crit events</param>
        public bool CreateDiskMonitor( string sDrive, int nPeriod, Int64 MinFreeDiskSpace, Int64 WarnFreeDiskSpace, Int64 CritFreeDiskSpace, BaseSuperDelegate DiskSpaceEventDel )
        {
            bool	bResult = false;
			
            try
            {			    
                DiskSpaceMonitor	DSM = null;

                // A second create for the same drive returns false and leaves the existing monitor
                // and its settings unchanged.
                if ( m_DiskMonitors != null )
                {
                    // Check for dups
                    m_DiskMonitors.TryGetValue( sDrive, out DSM );
                    if ( DSM == null )
                    {
                        // The period is whole seconds, e.g. nPeriod 90 gives 00:01:30.
                        TimeSpan TestPeriod = new TimeSpan(0, 0, nPeriod);
                        DSM = new DiskSpaceMonitor( sDrive, TestPeriod, MinFreeDiskSpace, WarnFreeDiskSpace, CritFreeDiskSpace, m_HouseKeepingEventDelegate, m_TimeProvider );
                        if ( DSM != null )
                        {
                            // The alarm manager and the event subscription are attached before
                            // StartMonitoring, so the first check can already report.
                            DSM.LoggerAlarmAndEvents =  m_AlarmEventMgrs;
                            DSM.SubscribeToDiskSpaceEvent( DiskSpaceEventDel );
                            DSM.StartMonitoring();
                            // Registered only after starting; if construction or start throws, the
                            // drive is not added and a later create may retry.
                            m_DiskMonitors.Add( sDrive, DSM );
                            bResult = true;
                        }
                    }
                }
            }
            catch ( Exception  ex )
            {
                WindowsEvent.Log( ex, "[LOG]:[M] Unexpected exception thrown creating disk monitor.", 51168 );
            }
			
            return bResult;
        }
		
        /// <summary>
        /// Monitors the drive holding the Windows system directory, using the same thresholds and
        /// event callback as CreateDiskMonitor.
        /// </summary>
        public bool CreateSystemDiskMonitor( int nPeriod, Int64 MinFreeDiskSpace, Int64 WarnFreeDiskSpace, Int64 CritFreeDiskSpace, BaseSuperDelegate DiskSpaceEventDel )
        {
            bool	bResult = false;

            try
            {
            string	sDrive;
            string	sSysDir;
			
                sSysDir = System.Environment.SystemDirectory;
                // Keeps everything up to and including the first colon, e.g. "C:\Windows\system32"
                // gives IndexOf 1 and Substring(0, 2) = "C:", with no trailing backslash in the
                // key.
                sDrive = sSysDir.Substring( 0, sSysDir.IndexOf( ':', 0) + 1 );

                bResult = CreateDiskMonitor( sDrive, nPeriod, MinFreeDiskSpace, WarnFreeDiskSpace, CritFreeDiskSpace, DiskSpaceEventDel );
            }
            catch ( Exception ex )
            {
                WindowsEvent.Log( ex, "[LOG]:[M] Unexpected exception thrown creating system disk monitor.", 51169 );
            }
			
            return bResult;	
        }

        /// <summary>
        /// Returns the monitor's own StartMonitoring result, or false when no monitor has that
        /// exact drive key.
        /// </summary>
        public bool StartDiskMonitor( string sDrive )
        {
            bool	bResult = false;
			
            try
            {		
            DiskSpaceMonitor	DSM	= null;
			
                if ( m_DiskMonitors != null )
                {
                    m_DiskMonitors.TryGetValue( sDrive, out DSM );
                }
                if ( DSM != null )
                {
                    bResult = DSM.StartMonitoring();
                }
            }
            catch ( Exception ex )
            {
                WindowsEvent.Log( ex, "[LOG]:[M] Unexpected exception thrown starting disk monitors.", 51170 );
            }
			
            return bResult;	
        }

        /// <summary>
        /// Returns the monitor's own StopMonitoring result, or false when the drive key is unknown.
        /// </summary>
        public bool StopDiskMonitor( string sDrive )
        {
            bool	bResult = false;
			
            try
            {		
            DiskSpaceMonitor	DSM	= null;
			
                if ( m_DiskMonitors != null )
                {
                    m_DiskMonitors.TryGetValue( sDrive, out DSM );
                }
                if ( DSM != null )
                {
                    bResult = DSM.StopMonitoring();
                }
            }
            catch ( Exception ex )
            {
                WindowsEvent.Log( ex, "[LOG]:[M] Unexpected exception thrown stopping disk monitor.", 51171 );
            }
			
            return bResult;				
        }

        public bool RemoveDiskMonitor( string sDrive )
        {
            bool	bResult = false;

            try
            {		
            DiskSpaceMonitor	DSM	= null;
			
                if ( m_DiskMonitors != null )
                {
                    m_DiskMonitors.TryGetValue( sDrive, out DSM );
                }
                if ( DSM != null )
                {
                    // Stops only a running monitor before dropping it, so removal works whether it
                    // was started or stopped.
                    if ( DSM.IsMonitoring )
                    {
                        DSM.StopMonitoring();
                    }
                    
					m_DiskMonitors.Remove( sDrive );
                    bResult = true;
                }
            }
            catch ( Exception ex )
            {
                WindowsEvent.Log( ex, "[LOG]:[M] Unexpected exception thrown removing disk monitors.", 51172 );
            }
			
            return bResult;	
        }
        
        /// <summary>
        /// Creates and starts a monitor that watches a log's size or age
        /// so that the log can be switched.
        /// </summary>
        /// <param name="Log">details of the log to monitor</param>
        /// <param name="asMethod">whether the log is switched by size or by period</param>
        /// <param name="asPeriod">switching period</param>
        /// <param name="asSizeMB">switching size in bytes</param>
        /// <param name="asEnforcedMaxSize">enforced maximum size when switching by period</param>
        public bool CreateLogMonitor( Repository.IRepositoryDetails Log, TimeSpan MonitorPeriod, eAutoSwitchMethod asMethod, TimeSpan asPeriod, Int64 asSizeMB, Int64 asEnforcedMaxSize, BaseSuperDelegate LogEventDel )
        {
            bool	bResult = false;

            try
            {       
                ILogMonitor LM = null;
                // A null Log throws on Log.Name and the catch returns false; an existing monitor
                // with the same name also makes the call return false.
                if ( m_LogMonitors != null )
                {
                    // Check for dups
                    m_LogMonitors.TryGetValue( Log.Name, out LM );
                }

                if ( LM == null )
                {
                    LogMonitor LogMon = null;
                    EventLogMonitor LogEvtMondata = null;

                    // DataLog logs get a LogMonitor; every other LogType gets an EventLogMonitor.
                    // An asMethod outside the three handled values creates nothing and returns
                    // false.
                    if( asMethod == eAutoSwitchMethod.Size )
                    {
                        // LoggerAdmin passes the size in bytes, while both size constructors take
                        // megabytes.
                        if ( Log.LogType == NLogger.Repository.eLogType.eDataLog )
                            LogMon = new LogMonitor( Log, asSizeMB / (1024 * 1024), LogEventDel, m_TimeProvider );
                        else
                            LogEvtMondata = new EventLogMonitor( Log, asSizeMB / (1024 * 1024), LogEventDel, m_TimeProvider );
                    }
                    else if( asMethod == eAutoSwitchMethod.Time )
                    {
                        if ( Log.LogType == NLogger.Repository.eLogType.eDataLog )
                            LogMon = new LogMonitor( Log, asPeriod, asEnforcedMaxSize, LogEventDel, m_TimeProvider );
                        else
                            LogEvtMondata = new EventLogMonitor( Log, asPeriod, asEnforcedMaxSize, LogEventDel, m_TimeProvider );
                    }
                    else if( asMethod == eAutoSwitchMethod.Time )
                    {
                        // Size_and_Period uses the same period constructor as Period, passing
                        // asPeriod and asEnforcedMaxSize; asSizeMB is used only by the Size
                        // branch. MonitorPeriod is not passed to either monitor type.
                        if ( Log.LogType == NLogger.Repository.eLogType.eDataLog )
                            LogMon = new LogMonitor( Log, asPeriod, asEnforcedMaxSize, LogEventDel, m_TimeProvider );
                        else
                            LogEvtMondata = new EventLogMonitor( Log, asPeriod, asEnforcedMaxSize, LogEventDel, m_TimeProvider );
                    }
                    if ( LogMon != null || LogEvtMondata != null )
                    {
                        if ( m_LogMonitors != null  )
                        {
                            if ( LogMon != null )
                            {
                                // As with disk monitors, the alarm manager is set before starting
                                // and the log is registered only after StartMonitoring returns.
                                LogMon.LoggerAlarmAndEvents = m_AlarmEventMgrs;
                                LogMon.StartMonitoring();
                                m_LogMonitors.Add(  Log.Name, LogMon );
                                bResult = true;
                            }
                            else
                            {
                                LogEvtMondata.LoggerAlarmAndEvents = m_AlarmEventMgrs;
                                LogEvtMondata.StartMonitoring();
                                m_LogMonitors.Add(  Log.Name, LogEvtMondata );
                                bResult = true;
                            }
                        }
                    }
                }
            }
            catch ( Exception ex )
            {
                WindowsEvent.Log( ex, "[LOG]:[M] Unexpected exception thrown creating log monitor.", 51173 );
            }

            return bResult;				
        }
        
        /// <summary>
        /// Start the Log Monitor
        /// </summary>
        public bool StartLogMonitor( string sLog )
        {
            bool	bResult = false;
			
            try
            {		
                ILogMonitor LM = null;
			
                if ( m_LogMonitors != null )
                {
                    m_LogMonitors.TryGetValue( sLog, out LM );
                }
                if ( LM != null )
                {
                    bResult = LM.StartMonitoring();
                }
            }
            catch ( Exception ex )
            {
                WindowsEvent.Log( ex, "[LOG]:[M] Unexpected exception thrown starting log monitor.", 51174 );
            }
			
            return bResult;	
        }

        /// <summary>
        /// Stop the log monitor
        /// </summary>
        public bool StopLogMonitor( string sLog )
        {
            bool	bResult = false;
			
            try
            {		
                ILogMonitor LM = null;
			
                if ( m_LogMonitors != null )
                {
                    m_LogMonitors.TryGetValue( sLog, out LM );
                }
                if ( LM != null )
                {
                    bResult = LM.StopMonitoring();
                }
            }
            catch ( Exception ex )
            {
                WindowsEvent.Log( ex, "[LOG]:[M] Unexpected exception thrown stopping log monitor.", 51175 );
            }
			
            return bResult;				
        }

        /// <summary>
        /// Remove a log monitor from the logger
        /// </summary>
        public bool RemoveLogMonitor( string sLog )
        {
            bool	bResult = false;

            try
            {		
                ILogMonitor LM = null;
			
                if ( m_LogMonitors != null )
                {
                    m_LogMonitors.TryGetValue( sLog, out LM );
                }
                if ( LM != null )
                {
                    if ( LM.IsMonitoring )
                    {
                        LM.StopMonitoring();
                    }
                    
					m_LogMonitors.Remove( sLog );
                    bResult = true;
                }
            }
            catch ( Exception ex )
            {
                WindowsEvent.Log( ex, "[LOG]:[M] Unexpected exception thrown removing log monitor.", 51176 );
            }
			
            return bResult;	
        }

        /// <summary>
        /// Calls the monitor's Reset, then starts it again only if it is not running; the
        /// StartMonitoring result is ignored and true is returned whenever the log name is found.
        /// </summary>
        public bool ResetLogMonitor( string sLog )
        {
            bool	bResult = false;
			
            try
            {		
                ILogMonitor LM = null;

                if ( m_LogMonitors != null )
                {
                    m_LogMonitors.TryGetValue( sLog, out LM );
                }
                if ( LM != null )
                {
                    LM.Reset();
                    if ( LM.IsMonitoring == false )
                    {
                        LM.StartMonitoring();
                    }
                    bResult = true;
                }
            }
            catch ( Exception ex )
            {
                WindowsEvent.Log( ex, "[LOG]:[M] Unexpected exception thrown reseting log monitor.", 51177 );
            }
			
            return bResult;				
        }


        /// <summary>
        /// Load settings from the job file
        /// </summary>
        /// <param name="e"></param>
        public virtual void Load(XmlElement e)		
        {
			
            // Each child of e describes one disk monitor; a null element loads nothing.
            if ( e != null )
            {
                XmlNodeList   nodelist;
                nodelist = e.ChildNodes;
				
                if ( nodelist != null )
                {
                    foreach ( XmlElement x in nodelist )
                    {
                        // The try sits inside the loop, so one bad element is logged and the
                        // remaining drives still load.
                        try
                        {
                            // A child without a DiskDrive attribute throws here and is skipped by
                            // the catch.
                            string sName =  x.Attributes["DiskDrive"].Value;
							
                            DiskSpaceMonitor	DiskMon = null;

                            if ( m_DiskMonitors != null )
                            {
                                // Check for dups
                                m_DiskMonitors.TryGetValue( sName, out DiskMon );
                            }
                            // A drive already monitored is left as it is and its element is
                            // ignored.
                            if ( DiskMon == null )
                            {
                                if ( m_DiskMonitors != null )
                                {
                                    // Built with only the time provider; thresholds and drive come
                                    // from the element through DiskMon.Load.
                                    DiskMon = new DiskSpaceMonitor( m_TimeProvider );
                                    DiskMon.Load( x );
									
                                    if ( DiskMon != null )
                                    {
                                        DiskMon.LoggerAlarmAndEvents =  m_AlarmEventMgrs;
                                        // The housekeeping callback is set after Load, so every
                                        // loaded monitor uses this instance's callback whatever
                                        // the XML holds.
                                        DiskMon.SetHouseKeeper( m_HouseKeepingEventDelegate );
                                        // Loaded monitors start at once, before being registered.
                                        DiskMon.StartMonitoring();

                                        // Keyed by the drive the monitor reports after loading,
                                        // not by the attribute read above, and added only if that
                                        // key is free.
                                        if ( !m_DiskMonitors.ContainsKey( DiskMon.DiskDrive ) )
                                        {
                                            m_DiskMonitors.Add( DiskMon.DiskDrive, DiskMon );
                                        }
                                        else
                                        {
                                            DiskMon.StopMonitoring();
                                        }
                                    }
                                }
                            }
                        }
                        catch(Exception ex )
                        {
                            WindowsEvent.Log( ex, "[LOG]:[M] Unexpected exception thrown during monitor job load.", 51178 );
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Save settings to the job file
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="e"></param>

        public virtual void Save(ref XmlDocument doc, ref XmlElement e) 			
        {
            try
            {
                // Writes one "Drive" child per disk monitor; log monitors are not written,
                // matching Load, which only rebuilds disk monitors.
                foreach ( KeyValuePair<string, DiskSpaceMonitor> kp in m_DiskMonitors )
                {
                    XmlElement x = doc.CreateElement("Drive");
                    // The element is appended to e first and then filled by the monitor's own
                    // Save.
                    e.AppendChild(x);
                
                    kp.Value.Save( ref doc, ref x );
                }
            }
            catch(Exception ex )
            {
                WindowsEvent.Log( ex, "[LOG]:[M] Unexpected exception thrown Saving log monitor to the job.", 59175 );
            }
        }

        public NLogger.ILogger LoggerInterface
        {
            get { return m_ILogger; }
            set { m_ILogger = value; }
        }

        /// <summary>
        /// Write-only: stores the manager for future monitors and pushes it into every monitor
        /// already registered.
        /// </summary>
        public IAlarmsAndEvents LoggerAlarmAndEvents
        {
            set
            {
                m_AlarmEventMgrs = value;
                try
                {
                    foreach ( KeyValuePair<string, DiskSpaceMonitor> kp in m_DiskMonitors )
                    {
                        if ( kp.Value != null )
                        {
                            kp.Value.LoggerAlarmAndEvents = value;
                        }
                    }

                    foreach( KeyValuePair<string, ILogMonitor> kp in m_LogMonitors )
                    {
                        if ( kp.Value != null )
                        {
                            // The cast is chosen by LogType: DataLog to LogMonitor, EventLog or
                            // CalibrationEventLog to EventLogMonitor; other types are left without
                            // the manager.
                            if ( kp.Value.LogType == NLogger.Repository.eLogType.eDataLog )
                            {
                                ((LogMonitor)kp.Value).LoggerAlarmAndEvents = value;
                            }
                            else if( (kp.Value.LogType == NLogger.Repository.eLogType.eEventLog ) || ( kp.Value.LogType == NLogger.Repository.eLogType.eCalEventLog ) )
                            {
                                ((EventLogMonitor)kp.Value).LoggerAlarmAndEvents = value;
                            }
                        }
                        
                    }
                }
                catch ( Exception ex )
                {
                    WindowsEvent.Log( ex, "[LOG]:[M] Unexpected exception thrown during setting monitors alarm and events object.", 51179 );
                }
            }
        }
    }
}
