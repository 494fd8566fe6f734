/*
 * Builds and owns the system's core components at start-up, wiring the tracker, device manager,
 * scheduler, remote control and logger to one shared alarm manager, event manager and time
 * provider, and hands them out through properties and getters. A background thread creates the
 * security manager while the constructor waits up to five seconds for it. Authentication changes
 * then flow through ProcessUpdatedSecuritySettings into the dongle and carrier alarm logic, which
 * keeps at most one UID per alarm kind in fields and clears stale ones. After construction the
 * host calls LoadLastJob to restore the previous job on a pool thread, StartResourceMonitorSystem
 * to launch the monitor process, OnTimeChanged repeatedly to refresh its control file, and
 * Shutdown last. The job details are archived as XML, usage minutes are counted on a timer, and a
 * patches list is built from the file versions in the install folder.
 */
using Microsoft.Win32;
using Ixmebex.AlarmModel;
using Ixmebex.ApplicationSettings;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.IBase;
using Ixmebex.NLogger;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.RemoteControl;
using Ixmebex.Scheduler;
using Ixmebex.Security;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.UsageCounters;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using System.Xml;
using eSeverity = Ixmebex.AlarmModel.eSeverity;

namespace Ixmebex.SystemManager
{
	/// <summary>
	/// The smc provides an administrative point of control for the system.  It provides the following functions:-
	/// 1) Configures system on start up/shutdown
	/// </summary>
	public partial class SystemManagerCore : ISystemManagerCore, InterfaceBase, IArchive
	{
		/// <summary>
		/// True only between StartResourceMonitorSystem and StopResourceMonitorSystem;
		/// WriteResourceMonitorControlFile writes nothing while it is false, and the flag is
		/// changed and tested under s_readWriteLock.
		/// </summary>
		private bool m_bResourceMonitorEnabled;
		/// <summary>
		/// Counts OnTimeChanged calls; the control file is rewritten whenever this is a multiple of
		/// ten before the increment, so on the first call and every tenth call after it.
		/// </summary>
		private long m_lTimerState;
		private TrackerCore m_oTracker;
		private DeviceManagerCore m_oDeviceMgr;
		private SchedulerCore m_oMS;
		private RemoteControlCore m_oRemoteControlCore;
		private LoggerCore m_oLogger;
		private JobFileManager m_oJobFileMgr;
		private JobDetails m_oJobDetails;
		private DataObjectUID m_oCompUID;
		private EventManager m_oEventMgr;
		private AlarmManager m_oAlarmMgr;
		private DeviceManagerEventAlarmProxy m_oDeviceMgrAlarmProxy;
		/// <summary>
		/// Security manager assigned by the StartSecurity thread; it stays null if creating it
		/// throws, and every caller checks it for null before use.
		/// </summary>
		private ISMS m_oSMS;
		/// <summary>
		/// Guard flags that make RegisterWithAlarmMgr and RegisterWithEventMgr register only once;
		/// a failed attempt leaves them false so a later call tries again.
		/// </summary>
		private bool m_bAlarmMgrSubscribed;
		private bool m_bEventMgrSubscribed;
		/// <summary>
		/// UIDs of the dongle and carrier alarms this component has raised; null means that alarm
		/// is not raised. The raise helpers fill a field only while it is null, and the clear
		/// helpers pass the UID to the alarm manager and set the field back to null.
		/// </summary>
		private DataObjectUID m_oDongleNoneAttachedAlarm;
		private DataObjectUID m_oDongleAlreadyExpiredAlarm;
		private DataObjectUID m_oDongleExpireAlarm;
		private DataObjectUID m_oDongleAboutToExpireAlarm;
		private DataObjectUID m_oDongleExpiringIn60MinAlarm;
		private DataObjectUID m_oDongleExpiresWithin5DaysAlarm;
		private DataObjectUID m_oDongleExpiresTodayAlarm;
		private DataObjectUID m_oDongleExpiresTodayIn60MinAlarm;
		private DataObjectUID m_oCarrierNotConnectedAlarm;
		private DataObjectUID m_oNoCarrierUnitConnected;
		private ITimeProvider m_oTimeProvider;
		/// <summary>
		/// Incremented by HostStillThereCheck, so each call returns a value one higher than the
		/// previous call.
		/// </summary>
		private long m_nSystemManagerStateId;
		private DualRedundantManager m_oDualRedundantManager;
		private AlarmMonitorSink m_oDeviceAlarmSink;
		private SystemStatusManager m_oSysStateMonitor;
		private HardWareMonitor m_oHardWareMonitor;
		/// <summary>
		/// Set by CreatePatchesFile when at least one patched file was found; GetPatchesFilePath
		/// returns an empty string while it is false.
		/// </summary>
		private bool m_bPatchesInstalled;

		private SuperDelegate mSaveJobDelegate = new SuperDelegate(JOB_SAVE_REQUEST_DELEGATE_NAME);
		/// <summary>
		/// Fired with empty arguments by ProcessUpdatedSecuritySettings, after the new dongle
		/// settings have been stored and the alarms updated.
		/// </summary>
		private SuperDelegate moSuperDel_AuthenticationChanged = new SuperDelegate(AUTHENTICATION_CHANGED_DELEGATE_NAME);
		private SuperDelegate moSuperDel_Reserved = new SuperDelegate(RESERVED_DELEGATE_NAME);
		private readonly string m_sResourceMonitorName = COMPONENTS_RESOURCE_MONITOR_NAME;
		/// <summary>
		/// Cleared by the constructor for a forced new job or for Control+Shift held at start-up;
		/// ProcessLoadMessage returns it to decide whether the last job is restored.
		/// </summary>
		private bool m_bLoadLastJob = true;
		/// <summary>
		/// Starts unsignalled; StartSecurity sets it once the security manager exists and is
		/// subscribed, which releases the constructor's wait.
		/// </summary>
		private ManualResetEvent moSyncSignal = new ManualResetEvent(false);
		/// <summary>
		/// Fires every UsageCounterManager.TimerIntervalMinutes, and each tick adds that many
		/// minutes to the usage counters.
		/// </summary>
		private NonReEntrantTimer m_oUsageCounterTimer = new NonReEntrantTimer();
		/// <summary>
		/// Raw outer XML of the open job's UI settings element; SaveToXML appends it verbatim under
		/// the root element and LoadFromXML refills it.
		/// </summary>
		private string m_sJobSpecificUISettingsXMLString = "";
		private string m_sPatchesFileName = PATCHES_FILE_NAME;
		/// <summary>
		/// Full version string shared by the most scanned files, filled by FindPatchedFiles; it
		/// stays empty until then, or when no version could be read.
		/// </summary>
		private string m_sMajoritySoftwareVersion = string.Empty;

		/// <summary>
		/// Matches the text "jacket /j" followed by digits and captures those digits in the named
		/// group jacket, while the outer unnamed group holds the whole phrase; StartResourceMonitor
		/// uses it to pass the number on to the monitor.
		/// </summary>
		private static readonly Regex s_regex = new Regex(@"(jacket /j (?<jacket>\d+))",
														RegexOptions.IgnorePatternWhitespace | RegexOptions.Compiled | RegexOptions.CultureInvariant);

		/// <summary>
		/// Static, so one lock is shared by every instance; it serialises writing and deleting the
		/// resource monitor control file together with changes to m_bResourceMonitorEnabled.
		/// </summary>
		private static LevelledReaderWriterLockSlim s_readWriteLock = new LevelledReaderWriterLockSlim(3.0, "SystemManagerCore:ResourceMonitor");

		#region Properties

		/// <summary>
		/// Time Provider.  
		/// </summary>
		public ITimeProvider TimeProvider
		{
			get
			{
				return m_oTimeProvider;
			}
		}

		/// <summary>
		/// Provides access to the live device manager core
		/// </summary>
		public IDeviceProvider DeviceProviderCore
		{
			get
			{
				return m_oDeviceMgr;
			}
		}

		/// <summary>
		/// Provides access to the live tracker core
		/// </summary>
		public ITrackerCore TrackerCore
		{
			get
			{
				return m_oTracker;
			}
		}

		/// <summary>
		/// Provides access to the live Scheduler
		/// </summary>
		public IScheduler SchedulerCore
		{
			get
			{
				return m_oMS;
			}
		}

		/// <summary>
		/// Provides access to a live Logger
		/// </summary>
		public ILoggerCore LoggerCore
		{
			get
			{
				return m_oLogger;
			}
		}

		/// <summary>
		/// Provides access to a live remote control logger
		/// </summary>
		public IRemoteControlCore RemoteControlCore
		{
			get
			{
				return m_oRemoteControlCore;
			}
		}

		#endregion
		#region Constructors
		/// <summary>
		/// Order matters here: the alarm manager, event manager and component UID must exist before
		/// registration, the job file manager before CreatePatchesFile, and the security thread is
		/// started before the components are created so the dongle state is usually known by then.
		/// Passing bForceNewJob as true stops the last job from being restored.
		/// </summary>
		public SystemManagerCore(bool bForceNewJob)
		{

			

			//Instantiate the core Time provider
			m_oTimeProvider=new TimeProvider();

			//load time updates from the setting file
			ApplicationSerializer timeSettingsFile = ApplicationSerializer.Open(false);
			// A null serializer leaves both time settings as the time provider already has them;
			// each value is applied only if it parses, so a malformed entry is skipped rather than
			// failing start-up.
			if (timeSettingsFile != null)
			{
				//Update Interval time
				string timeUpdateTime = timeSettingsFile.GetSettingsData(ApplicationSerializer.TIME_SECTION, ApplicationSerializer.TIME_SECTION_INTERVAL,
																		 ApplicationSerializer.TIME_SECTION_INTERVAL_DEFAULT);
				 string offsetThreshold = timeSettingsFile.GetSettingsData(ApplicationSerializer.TIME_SECTION, ApplicationSerializer.TIME_SECTION_OFFSET_THRESHOLD,
																		 ApplicationSerializer.TIME_SECTION_OFFSET_THRESHOLD_DEFAULT);
				int updateInterval;
				// The interval must parse as a whole number of minutes and the threshold as a
				// double in milliseconds, as the property names say; if parsing fails the property
				// is not assigned.
				if (int.TryParse(timeUpdateTime,out updateInterval))
				{
					m_oTimeProvider.PCSystemTimeUpdateIntervalMinutes = updateInterval;
				}
				double offsetThresholdValue;
				if (double.TryParse(offsetThreshold, out offsetThresholdValue))
				{
					m_oTimeProvider.MaximumTimeOffsetAcceptanceThresholdMs = offsetThresholdValue;
				}
			}
			if (bForceNewJob)
			{
				//we have been started with a new job so reset the flag (to stop a job being loaded) 
				m_bLoadLastJob = false;
			}
			else
			{
				//This is only available if installed as a windows service -- it isn't possible to press keys while a service is loading.
				// If control + shift is pressed during the start up then do not load the last job
				if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
				{
					// Control.ModifierKeys reads the keyboard at this instant, so both Control and
					// Shift must be held while the constructor runs for job loading to be turned
					// off.
					if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
					{
						//control and shift pressed on the login which will turn off job loading
						m_bLoadLastJob = false;
					}					
				}
			}

			bool settingsFileCreated = ApplicationSerializer.CreateIfNotFound();

			m_oCompUID = null;
			m_oEventMgr = new EventManager(m_oTimeProvider);
			m_oAlarmMgr = new AlarmManager(m_oTimeProvider);

			//setup the initial state so this can be asserted in SubscribeWithAlarmMgr and SubscribeWithEventMgr.
			m_bAlarmMgrSubscribed = false;
			m_bEventMgrSubscribed = false;

			//Sort the UID for the component as early on in the start up process as possible
			try
			{
				// The UID value is the hash code of the type's full name string. If this throws,
				// the failure is logged and m_oCompUID stays null, and that null is what every
				// later registration and alarm call receives.
				m_oCompUID = new DataObjectUID(typeof(SystemManagerCore).ToString().GetHashCode());
			}
			catch (Exception Ex)
			{
				WindowsEvent.Log(Ex,"",(int)eLogEventIDs.LOG_COMPONENT_LOAD_FAIL);
			}

			//Subscribe to the alarm and event managers
			RegisterWithEventMgr();
			// Event registration runs before alarm registration; neither outcome stops start-up,
			// because failures are only logged inside the two methods.
			bool alarmMgrSubscribe = RegisterWithAlarmMgr();

			m_oJobDetails = new JobDetails();
			// The job file manager is given the same alarm manager, event manager and component
			// UID as this component, so all three must be set up before this point.
			m_oJobFileMgr = new DualRedundantJobFileManager(this, m_oTimeProvider);
			m_oJobFileMgr.AlarmMgr = m_oAlarmMgr;
			m_oJobFileMgr.EventMgr = m_oEventMgr;
			m_oJobFileMgr.CompUID = m_oCompUID;

			//Make sure the thread is synchronized with us before starting the thread					
			bool bResult = moSyncSignal.Reset();

			// The event was reset just above, so only StartSecurity's Set can end the wait that
			// follows; the thread sets it only after the security manager has been created and
			// subscribed.
			Thread threadStart = new Thread(StartSecurity);
			threadStart.Start();

			//Wait for up to 5 seconds to allow the license checking component to initialise. This will always be in this case because loading the settings file with a compressed filestore on
			//an embedded windows OS (HVA3000) takes about 5 seconds.
			if (!moSyncSignal.WaitOne(5000))
			{
				// Reached when the signal was not set within 5000 ms, either because the thread is
				// slow or because creating the security manager threw. Start-up continues anyway,
				// and m_oSMS may still be assigned later by the thread.
				string str = string.Format("Unable to get the state of the security key in {0}ms", 5000);
				WindowsEvent.Log(str);
			}

			//Create the owned objects and subscribe where required for data updates.
			m_oTracker = new TrackerCore();
			// The device manager is created with both arguments null. Every component is
			// constructed before any SetInterfaces call, so each one receives live references to
			// the others.
			m_oDeviceMgr = new DeviceManagerCore(null, null);
			m_oMS = new SchedulerCore();
			m_oRemoteControlCore = new RemoteControlCore();
			m_oLogger = new LoggerCore();

			// Create and set up interfaces to components
			m_oTracker.SetInterfaces(m_oDeviceMgr, m_oLogger, m_oAlarmMgr, m_oEventMgr);
			// Each component receives only the collaborators it uses: the tracker gets the device
			// manager and logger, the scheduler gets the tracker and device manager, and remote
			// control gets all of them plus the job file manager and time provider.
			m_oMS.SetInterfaces(m_oTracker, m_oDeviceMgr, m_oAlarmMgr, m_oEventMgr);
			m_oRemoteControlCore.SetInterfaces(m_oTracker, m_oDeviceMgr, m_oMS, m_oLogger, m_oJobFileMgr, m_oAlarmMgr, m_oEventMgr, m_oTimeProvider);			
			m_oLogger.SetInterfaces(m_oAlarmMgr, m_oEventMgr);

			//couple the event manager logger to the same logger our LoggerCore delegates to
			m_oEventMgr.LoggerInterface = m_oLogger.LoggerInterface;
			
			// Couple the Alarm Manager to the Event Manager and set the EventManager's Logger client.
			m_oAlarmMgr.EventManagerInterface = GetEventManager();		
			// Must come after the logger is created and wired, so the alarm manager uses the same
			// logger interface that was given to the event manager above.
			m_oAlarmMgr.UseLogger(m_oLogger.LoggerInterface);

			// Created only after all four of its arguments exist, including the tracker's
			// interface.
			m_oDeviceMgrAlarmProxy = new DeviceManagerEventAlarmProxy(m_oDeviceMgr, m_oAlarmMgr, m_oEventMgr, m_oTracker.TrackerInterface);

			// Needs m_oJobFileMgr, created earlier, because the patches list is written into that
			// manager's archive folder.
			CreatePatchesFile();


			//set up the alarm monitor sink that emits alarms for various device conditions
			m_oDeviceAlarmSink = new AlarmMonitorSink(m_oDeviceMgr, m_oAlarmMgr);
			// Both monitors share the alarm manager; the hardware monitor also receives this
			// component's UID.
			m_oHardWareMonitor = new HardWareMonitor(m_oAlarmMgr, m_oCompUID);

			//set up the system state monitor
			m_oSysStateMonitor = new SystemStatusManager(this);

			// If redundant create a manager and add it
			if (ProductSettings.SupportsDualRedundancy())
			{
				// Only products that support dual redundancy get a manager; it shares the UID,
				// alarm manager and event manager, subscribes at once and is handed to the
				// tracker. Otherwise the global redundancy state is marked UnSupported and
				// m_oDualRedundantManager stays null, which Shutdown, RequestPermissionToSuspend
				// and InitialiseJobAsync all check for.
				m_oDualRedundantManager = new DualRedundantManager(this, m_oTimeProvider);
				m_oDualRedundantManager.CompUID = m_oCompUID;
				m_oDualRedundantManager.AlarmMgr = m_oAlarmMgr;
				m_oDualRedundantManager.EventMgr = m_oEventMgr;
				m_oDualRedundantManager.Subscribe();

				m_oTracker.DualRedundantManagerInterface = m_oDualRedundantManager;
			}
			else
			{
				Redundancy.State = DualRedundantState.UnSupported;
			}

			//Set up the usage counter timer on a 5 minute cycle. This fires periodically but it also called during a shutdown to ensure time tracking is up to date. 
			m_oUsageCounterTimer.Interval = (UsageCounterManager.TimerIntervalMinutes * 60 * 1000);  // Convert minutes to milliseconds
			// The interval is in milliseconds: a setting of 5 minutes gives 5 × 60 × 1000 =
			// 300000. The same number of minutes is added to the counters on each tick.
			m_oUsageCounterTimer.Elapsed += OnUsageCounterTimerFired;
			m_oUsageCounterTimer.Start();


		}


		#endregion Constructors

		public bool IsComponentHealthOK()
		{
			return true;
		}

		/// <summary>
		/// Timer callback for usage counter tracking. 
		/// </summary>
		private void OnUsageCounterTimerFired(object sender, ElapsedEventArgs e)
		{			
			// Each tick adds one full interval to the powered-on counter. It adds the same amount
			// to the acoustic counter only while the reference frame manager reports acoustic
			// tracking. Both counters are then written to disk in a single save.
			try
			{
				//increase acoustic usage time according to if the system is tracking acoustically or not.
				if (m_oTracker.TrackerInterface.ReferenceFrameManagerInterface.IsSystemTrackingAcoustically())
				{
						UsageCounterManager.IncrementCounter(Category.AcousticTrackerTimeMinutes, UsageCounterManager.TimerIntervalMinutes, false);
				}

				//increase powered on time
				UsageCounterManager.IncrementCounter(Category.SystemTimeMinute, UsageCounterManager.TimerIntervalMinutes, false);

				//save the modified counters to disk
				UsageCounterManager.SaveAllUsageCounters();
			}
			catch(Exception Ex)
			{
				// Any exception from the tracker query or the counter store is logged here and
				// does not leave the timer callback.
				WindowsEvent.Log(Ex);				
			}
		}


		public List<InterfaceBase> GetServers()
		{
			// Builds a new list on every call, with this component first, then the tracker, device
			// manager, scheduler, remote control and logger.
			List<InterfaceBase> lstComponents = new List<InterfaceBase>();
			lstComponents.Add(this);
			lstComponents.Add(m_oTracker);
			lstComponents.Add(m_oDeviceMgr);
			lstComponents.Add(m_oMS);
			lstComponents.Add(m_oRemoteControlCore);
			lstComponents.Add(m_oLogger);

			return lstComponents;
		}

		#region IISManagerEventProvider members
		public void SubscribeTo_AuthenticationChanged(BaseSuperDelegate del)
		{
			moSuperDel_AuthenticationChanged.SubscribeTo(del);
		}
		public void UnSubscribeTo_AuthenticationChanged(BaseSuperDelegate del)
		{
			moSuperDel_AuthenticationChanged.UnSubscribeTo(del);
		}

		public void AuthenticationChangedEvent(object sender, IList<EventArgs> eaList)
		{
			// Entries that are not AuthenticationEventArgs are skipped. Each matching entry is
			// processed in turn, so when there are several, the last one's settings are the ones
			// left in ProductSettings.
			foreach (EventArgs e in eaList)
			{
				AuthenticationEventArgs args = e as AuthenticationEventArgs;
				if (args != null)
				{
					bool bAuthenticated = args.Authenticated;
					DeNovo sett = args.settings;
					ProcessUpdatedSecuritySettings(bAuthenticated, sett);
				}
			}
		}
		#endregion
		#region SystemManager specific members / methods

		public IJobFileManager GetJobFileManager()
		{
			return m_oJobFileMgr;
		}

		public IDualRedundantManager GetDualRedundantManager()
		{
			return m_oDualRedundantManager;
		}

		public IJobFileDetails GetJobDetails()
		{
			return m_oJobDetails;
		}

		/// <summary>
		/// The counter starts at zero, so this returns 1 on the first call, 2 on the second, and so
		/// on.
		/// </summary>
		public long HostStillThereCheck()
		{
			//increment the state id - to ensure we always call back and cause a remote event to trigger
			m_nSystemManagerStateId++;
			return m_nSystemManagerStateId;
		}

		#endregion

		#region Member Access methods
		/// <summary>
		/// This gives access to the component through the interface.
		/// </summary>
		public IDeviceProvider GetDeviceManager()
		{
			return m_oDeviceMgr;
		}
		/// <summary>
		/// This gives access to the component through the interface.
		/// </summary>
		private ITrackerCore GetTracker()
		{
			return m_oTracker;
		}
		#endregion

		#region EventModel stuff
		/// <summary>
		/// returns an EventManager interface.  This does not return the local Manager, as Managers
		/// are not cloneable.  However, there is a singleton object compiled into each, which by the
		/// nature of being static, collates messages from all managers into a single queue.
		/// </summary>
		/// <returns>An IEventManager, linked to the singleton/static EvenManager</returns>
		public virtual IEventManager GetEventManager()
		{
			return m_oEventMgr;
		}

		/// <summary>
		/// returns an EventRaiser interface.  This does not return the local Manager, as Managers
		/// are not cloneable.  However, there is a singleton object compiled into each, which by the
		/// nature of being static, collates messages from all managers into a single queue.
		/// </summary>
		/// <returns>An IEventManager, linked to the singleton/static EvenManager</returns>
		public virtual IEventRaiser GetEventManagerClient()
		{
			return m_oEventMgr;
		}

		/// <summary>
		/// returns an EventViewer interface.  This does not return the local Manager, as Managers
		/// are not cloneable.  However, there is a singleton object compiled into each, which by the
		/// nature of being static, collates messages from all managers into a single queue.
		/// </summary>
		/// <returns>An IEventManager, linked to the singleton/static EvenManager</returns>
		public virtual IEventUI GetEventManagerUI()
		{
			return m_oEventMgr;
		}

		#endregion

		#region AlarmModel stuff
		/// <summary>
		/// Returns an AlarmManager interface.  This does not return the local Manager, as Managers
		/// are not cloneable.  However, there is a singleton object compiled into each, which by the
		/// nature of being static, collates messages from all managers into a single set of objects.
		/// </summary>
		/// <returns>An IAlarmManager, linked to the singleton/static AlarmManager</returns>
		public virtual IAlarmManager GetAlarmManager()
		{
			return m_oAlarmMgr;
		}

		/// <summary>
		/// Returns an AlarmManager interface.  This does not return the local Manager, as Managers
		/// are not cloneable.  However, there is a singleton object compiled into each, which by the
		/// nature of being static, collates messages from all managers into a single set of objects.
		/// </summary>
		/// <returns>An IAlarmManager, linked to the singleton/static AlarmManager</returns>
		public virtual IAlarmManagerClientComponent GetAlarmManagerClient()
		{
			return m_oAlarmMgr;
		}

		/// <summary>
		/// Returns an AlarmManager interface.  This does not return the local Manager, as Managers
		/// are not cloneable.  However, there is a singleton object compiled into each, which by the
		/// nature of being static, collates messages from all managers into a single set of objects.
		/// </summary>
		/// <returns>An IAlarmManager, linked to the singleton/static AlarmManager</returns>
		public virtual IAlarmManagerClientUI GetAlarmManagerUI()
		{
			return m_oAlarmMgr;
		}

		/// <summary>
		/// Returns an AlarmManager interface.  This does not return the local Manager, as Managers
		/// are not cloneable.  However, there is a singleton object compiled into each, which by the
		/// nature of being static, collates messages from all managers into a single set of objects.
		/// </summary>
		/// <returns>An IAlarmManager, linked to the singleton/static AlarmManager</returns>
		public virtual IAlarmManagerHistory GetAlarmManagerHistory()
		{
			return m_oAlarmMgr;
		}


		/// <summary>
		/// Registers the system manager to see alarms raised by the alarm manager for each component.
		/// </summary>
		/// <returns>True when subscribed successfully</returns>
		public virtual bool RegisterWithAlarmMgr()
		{
            // Starts from the stored flag, so a second call returns true without registering
            // again; with no alarm manager the stored flag is returned unchanged.
            bool result = m_bAlarmMgrSubscribed;
			if (m_oAlarmMgr != null)
			{
				if (!result)
				{
					try
					{
						// The resource lookup throws if the resource set is missing, and GetObject
						// returns null for a missing entry, which makes ToString throw. Either way
						// the catch logs the error and leaves the flag false, so a later call
						// retries. On success, all of this component's alarm descriptions are
						// registered in one call under the component UID.
						ResourceManager resourceLookup = new ResourceManager("Ixmebex.SystemManager.SystemManagerCore.AlarmDescriptions", typeof(SystemManagerCore).Assembly);

						if (resourceLookup != null)
						{
							// Have to use a completely different method as the strings are all in a comma separated list, as we have too many strings to keep 
							// separate
							string sAlarmList = resourceLookup.GetObject("AlarmResource").ToString();

							// register the alarms for this component 
							m_oAlarmMgr.Register(m_oCompUID, "Ixmebex", sAlarmList);

							result = true;
						}
					}
					catch (System.Exception Ex)
					{
						WindowsEvent.Log(Ex,"",(int)eLogEventIDs.LOG_ALARM_REGISTRATION_FAIL);
						result = false;
					}
				}
			}
			m_bAlarmMgrSubscribed = result;
			return result;
		}

		/// <summary>
		/// Registers the system manager to see events raised by the event manager.
		/// </summary>
		/// <returns></returns>
		public virtual bool RegisterWithEventMgr()
		{
			// Follows the same pattern as RegisterWithAlarmMgr, but reads the EventResource entry
			// of the same resource set and registers it with the event manager under an extra
			// short label.
			bool result = m_bEventMgrSubscribed;			
			if (m_oEventMgr != null)
			{
				if (!result)
				{
					try
					{
						ResourceManager resourceLookup = new ResourceManager("Ixmebex.SystemManager.SystemManagerCore.AlarmDescriptions", typeof(SystemManagerCore).Assembly);
						if (resourceLookup != null)
						{
							string sEventList = resourceLookup.GetObject("EventResource").ToString();
							// register the events for this component 
							m_oEventMgr.Register(m_oCompUID, "Ixmebex", "Smc", sEventList);
							result = true;
						}
					}
					catch (System.Exception Ex)
					{
						WindowsEvent.Log(Ex,"",(int)eLogEventIDs.LOG_EVENT_REGISTRATION_FAIL);
						result = false;
					}
				}
			}
			m_bEventMgrSubscribed = result;
			return result;
		}
		#endregion

		//ArchiveModel releated stuff
		#region IArchive stuff
		public virtual IArchive GetArchive()
		{
			return (IArchive)this;
		}

		public string ArchiveName
		{
			get
			{
				return ComponentNames.SystemManagerCoreName;
			}
		}

		/// <summary>
		/// Close any open job, then Initialise the Project to a new state.
		/// </summary>
		/// <param name="sXMLInstallationData"></param>
		public virtual void New(string sXMLInstallationData)
		{
			// The installation data is not read; starting a new job only closes the current one.
			Close();
		}

		/// <summary>
		/// Close any open job, then Initialise the Project to a new state.
		/// </summary>
		public virtual void New()
		{
			Close();
		}

		/// <summary>
		/// Close the open job, clearing out all data.
		/// </summary>
		public virtual void Close()
		{
			// Clears the UI settings before re-initialising the job details, so a SaveToXML after
			// Close writes no UI settings and whatever values Initialise leaves in the job
			// details.
			JobSpecificUISettingsXMLString = string.Empty;
			m_oJobDetails.Initialise();
		}

		public string JobSpecificUISettingsXMLString
		{
			get
			{
				return m_sJobSpecificUISettingsXMLString;
			}
			set
			{
				m_sJobSpecificUISettingsXMLString = value;
			}
		}


		/// <summary>
		/// Save the current Settings as an XML string, which can then be used to restore the settigs
		/// when an Open request is received.
		/// </summary>
		/// <returns>An XML string representing the current settings</returns>
		public virtual string SaveToXML()
		{
			// Returns null instead of throwing if building the document fails, so callers must
			// handle a null result.
			string sXmlString = null;
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				// Add xml descriptor & root node <Project>
				XmlElement xmlRootNode = xmlDoc.CreateElement(ArchiveName);
				// The root element is named by ArchiveName, and LoadFromXML checks that name
				// before reading anything back.
				XmlNode insertedNode = xmlDoc.AppendChild(xmlRootNode);


				//Attributes
				// Create attribute store project Name & Write Directory
				string sVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
				// Store Job specific Attributes against Project Root
				XmlAttribute xmlVersionAttribute = xmlDoc.CreateAttribute(ComponentNames.VERSION_ATTRIBUTE);
				// The stored version is that of the assembly running this code, read at save time.
				xmlVersionAttribute.Value = sVersion;
				XmlAttribute xmlAttr = xmlRootNode.Attributes.Append(xmlVersionAttribute);

				//Job Details Element
				XmlElement xmlJobDetailsElement = xmlDoc.CreateElement(ComponentNames.JOBDETAILS_ELEMENT);
				XmlNode jobDetailsXmlNode = xmlRootNode.AppendChild(xmlJobDetailsElement);
				//Save Job Details
				XMLHelper.SaveAttribute(ref xmlDoc, ref xmlJobDetailsElement, ComponentNames.sCONFIGNAME_ATTRIBUTE, m_oJobDetails.Name);
				XMLHelper.SaveAttribute(ref xmlDoc, ref xmlJobDetailsElement, ComponentNames.s_sDESCRIPTION_ATTRIBUTE, m_oJobDetails.Description);
				XMLHelper.SaveAttribute(ref xmlDoc, ref xmlJobDetailsElement, ComponentNames.sCreatedFromTemplateAttributeName, m_oJobDetails.CreatedFromTemplate);
				BaseUID.SaveUIDToXML(ref xmlDoc, ref xmlJobDetailsElement, ComponentNames.JOBUID_ELEMENT, m_oJobDetails.JobUID);

				//Need to check if we need to generate UISettings for when we save the job
				xmlRootNode.InnerXml += JobSpecificUISettingsXMLString;

				// Appending the UI settings string to InnerXml re-parses the root's content, so a
				// malformed string throws and the catch returns null, while an empty string adds
				// nothing. The document's InnerXml then holds the whole tree, with no XML
				// declaration.
				sXmlString = xmlDoc.InnerXml;
			}
			catch (Exception exCommon)
			{
				WindowsEvent.Log(exCommon, "SaveToXML");
			}

			return sXmlString;
		}

		/// <summary>
		/// Open the project from an Xml string.
		/// </summary>
		/// <param name="XmlStr">Xml string representing the Project to be opened</param>
		public virtual void LoadFromXML(string XmlStr)
		{
			// Clearing the resolver stops LoadXml from fetching external entities or DTDs. LoadXml
			// throws on malformed input, and that exception is not caught here.
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(XmlStr);

			// UI settings are cleared first, so a document with a different root name or no job
			// details leaves them empty while the job details keep their previous values.
			JobSpecificUISettingsXMLString = string.Empty;
			if (xmlDoc.DocumentElement.Name == ArchiveName)
			{
				// Only the first JobDetails element found anywhere below the root is read;
				// attributes missing from it fall back to empty strings and false.
				XmlElement jobDetailsElement = xmlDoc.DocumentElement.GetElementsByTagName(ComponentNames.JOBDETAILS_ELEMENT)[0] as XmlElement;
				if (jobDetailsElement != null)
				{
					m_oJobDetails.Name = XMLHelper.LoadAttribute(jobDetailsElement, ComponentNames.sCONFIGNAME_ATTRIBUTE, "");
					m_oJobDetails.Description = XMLHelper.LoadAttribute(jobDetailsElement, ComponentNames.s_sDESCRIPTION_ATTRIBUTE, "");
					m_oJobDetails.CreatedFromTemplate = XMLHelper.LoadAttribute(jobDetailsElement, ComponentNames.sCreatedFromTemplateAttributeName, false);

					XmlElement xmlJobUIDElement = jobDetailsElement.GetElementsByTagName(ComponentNames.JOBUID_ELEMENT)[0] as XmlElement;
					if (xmlJobUIDElement != null)
					{
						// JobUID is replaced only when a UID element exists, otherwise the
						// previous UID is kept; a UID of another type becomes null through the as
						// cast.
						m_oJobDetails.JobUID = BaseUID.GenerateUIDFromXML(xmlJobUIDElement) as DataObjectUID;
					}

					//Handle UI Settings
					XmlElement uiSettingsElement = xmlDoc.DocumentElement.SelectSingleNode(ComponentNames.s_sUISettingsXMLElementName) as XmlElement;
					// SelectSingleNode with the element name looks only at the root's direct
					// children. The whole element, including its own tag, is kept so SaveToXML can
					// append it back unchanged.
					if (uiSettingsElement != null)
					{
						JobSpecificUISettingsXMLString = uiSettingsElement.OuterXml;
					}
					else
					{
						JobSpecificUISettingsXMLString = string.Empty;
					}
				}
			}
		}

		/// <summary>
		/// Update the open project with the settings in the Xml string.
		/// </summary>
		/// <param name="XmlStr">Xml string representing the Project to be opened</param>
		public virtual void UpdateFromXML(string XmlStr)
		{
		}

		public string GetTemplateData()
		{
			string sResult = string.Empty;
			return sResult;
		}

		public virtual bool ContainsTemplateData()
		{
			return false;
		}

		public virtual void SetAsTemplate(bool bTemplate)
		{
			if (m_oJobDetails != null)
			{
				m_oJobDetails.CreatedFromTemplate = bTemplate;
			}
		}
		#endregion


		#region Additional Exposed Methods

        /// <summary>
		/// Ready for a job to open enables us to potentially remove alarms or events that we wish
		/// to see at startup, but once the job is open, hide from view
		/// </summary>
		/// <param name="sJobName"></param>
		public virtual void JobStartLoading(string sJobName)
		{
			// The alarm and event managers are told the logger is unavailable for the duration of
			// the load; JobFinishLoading reverses this, so the two calls come as a pair.
			m_oAlarmMgr.LoggerUnavailable();
			m_oEventMgr.LoggerUnavailable();
		}

		/// <summary>
		/// Job has finished loading if necessary state can be set
		/// </summary>
		/// <param name="sJobName"></param>
		public virtual void JobFinishLoading(string sJobName)
		{
			// now the job file has opened we need to get the logger interface so that
			// the tracker is able to record its initial target data in records that
			// the logger will then keep.
			m_oAlarmMgr.LoggerAvailable();
			m_oEventMgr.LoggerAvailable();

			// Unlike NewJobFinishLoading, finishing a restored or opened job also notifies the
			// system status monitor.
			m_oSysStateMonitor.JobFinishLoading(sJobName);

		}

		/// <summary>
		/// Ready for a job to open enables us to potentially remove alarms or events that we wish
		/// to see at startup, but once the job is open, hide from view
		/// </summary>
		/// <param name="sJobName"></param>
		public virtual void NewJobStartLoading(string sJobName)
		{
			// Same logger hand-off as JobStartLoading, paired with NewJobFinishLoading.
			m_oAlarmMgr.LoggerUnavailable();
			m_oEventMgr.LoggerUnavailable();
		}

		/// <summary>
		/// Job has finished loading if necessary state can be set
		/// </summary>
		/// <param name="sJobName"></param>
		public virtual void NewJobFinishLoading(string sJobName)
		{
			m_oAlarmMgr.LoggerAvailable();
			m_oEventMgr.LoggerAvailable();
		}

		/// <summary>
		/// functionality to be called at the start of the job save
		/// </summary>
		/// <param name="sJobName"></param>
		public virtual void JobSaveAsStart(string sJobName)
		{
		}

		/// <summary>
		/// functionality to be called at the end of the job save
		/// </summary>
		/// <param name="sJobName"></param>
		public virtual void JobSaveAsFinish(string sJobName)
		{
		}

		/// <summary>
		/// Subscribes to the event interface that implements the JobUpdate request. 
		/// </summary>
		/// <param name="JobSaveRequestDelegate"></param>
		public virtual void SubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate)
		{
			mSaveJobDelegate.SubscribeTo(JobSaveRequestDelegate);
		}

		/// <summary>
		/// Unsubscribes to the event interface that implements the JobUpdate request. 
		/// </summary>
		/// <param name="JobSaveRequestDelegate"></param>
		public virtual void UnSubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate)
		{
			mSaveJobDelegate.UnSubscribeTo(JobSaveRequestDelegate);
		}

		/// <summary>
		/// Check whether the attached security keys are valid (only true of the system is starting up)
		/// </summary>
		public virtual void CheckAttachedSecurityKey()
		{
			// Does nothing until the security thread has created the security manager; this call
			// passes false, whereas RequestDongleUpdate passes true.
			if (m_oSMS != null)
			{
				m_oSMS.RequestDDSStatusUpdate(false);
			}
		}

		/// <summary>
		/// Return a string array containing the security keys that are attached to each security manager
		/// </summary>
		/// <returns>
		/// A string array containing the security keys that are attached to each security manager
		/// </returns>
		public virtual string[] GetAttachedSecurityKeys()
		{
			// Returns null when there is no security manager, so callers must accept null as well
			// as an array.
			string[] s = null;
			if (m_oSMS != null)
			{
				s = m_oSMS.GetAttachedSecurityKeys();
			}

			return s;
		}
		/// <summary>
		///  Returns deNovo specific status flags that may be useful for debugging
		/// </summary>
		/// <returns></returns>
		public virtual string[] GetSecurityKeySummary(string clientRef)
		{
			// Returns null when there is no security manager; clientRef is passed through
			// unchanged.
			string[] result = null;
			if (m_oSMS != null)
			{
				result = m_oSMS.GetSecurityKeySummary(clientRef);
			}
			return result;
		}

		/// <summary>
		/// Currently not used.  Stub for development.
		/// </summary>
		public void Reset()
		{

		}

		private void SaveTheJob()
		{
			try
			{
				if (m_oJobFileMgr != null)
				{
					// SaveJob is called with true; any exception is logged under the job save
					// failure ID and is not rethrown, so Shutdown carries on.
					m_oJobFileMgr.SaveJob(true);
				}
			}
			catch (Exception Ex)
			{
				WindowsEvent.Log(Ex, "", (int)eLogEventIDs.LOG_JOB_SAVE_FAIL);
			}
		}

		private bool GetJobSaveStatus()
		{
			bool bState = false;
			if (m_oJobFileMgr != null)
			{
				// Returns false when there is no job file manager, otherwise the manager's
				// PermissionToSuspend answer; Shutdown closes the job only when this is true.
				bState = m_oJobFileMgr.PermissionToSuspend();
			}

			return bState;
		}

		/// <summary>
		/// Give the component the last opportunity to update any state data prior to shut down
		/// </summary>
		public void Shutdown()
		{
			// The resource monitor is disabled first, so its control file is deleted and no later
			// OnTimeChanged call can rewrite it during the rest of the shutdown.
			StopResourceMonitorSystem();

			// Stop the usage counter timer and bring the counters up to date before shutting down.
			m_oUsageCounterTimer.Stop();
			OnUsageCounterTimerFired(this, null);

			Stopwatch stopWatch = new Stopwatch();
			stopWatch.Start();
			//before shutting down any of the owned components we need to save any of the job state 
			//data that is managed at the system manager core level.
			//Correspondingly no other component should be subscribing to this event - no other component should be aware
			// of the existence of a job.

			if (ProcessUserOverrideMessage())
			{
				try
				{
					// Holding Control and Shift at this moment skips the save;
					// ProcessUserOverrideMessage logs this and raises an event when it happens.
					SaveTheJob();
				}
				catch (Exception Ex)
				{
					WindowsEvent.Log(Ex, "", (int)eLogEventIDs.LOG_COMPONENT_SHUTDOWN_FAIL);
				}
			}

			// Redundancy is torn down after the save attempt and before the job is closed.
			if (ProductSettings.SupportsDualRedundancy() && m_oDualRedundantManager != null)
			{
				m_oDualRedundantManager.Uninitialise();
			}

			// The job is closed last, and only when the job file manager grants permission to
			// suspend.
			if (GetJobSaveStatus())
			{
				m_oJobFileMgr.CloseJobOnShutDown();
			}
		}

		public bool IsReady()
		{
			return true;
		}

		/// <summary>
		/// A component can request that the system manager core allow it temporary suspension / closure 
		/// </summary>
		public void RequestPermissionToSuspend()
		{
			// Without dual redundancy support, or without a manager, the request is ignored.
			if (ProductSettings.SupportsDualRedundancy() && m_oDualRedundantManager != null)
			{
				m_oDualRedundantManager.SuspendRequested();
			}
		}
		#region security settings
		/// <summary>
		/// private helper method to raise or clear the dongle and carrier alarms according to the security state
		/// </summary>
		/// <param name="isAuthenticated"></param>
		private void UpdateDualRedundantManager(bool isAuthenticated)
		{
			// Despite its name, this method only raises and clears dongle and carrier alarms. When
			// authenticated, it clears the no-dongle, expired and both carrier alarms, then keeps
			// at most one expiry warning chosen by the expiry type. When not authenticated, it
			// raises alarms from the dongle status flags.
			if (isAuthenticated)
			{
				if (m_oDongleNoneAttachedAlarm != null)
				{
					ClearNoDongleAttachedAlarm();
				}
				if (m_oDongleAlreadyExpiredAlarm != null)
				{
					ClearDongleExpiredAlarm();
				}
				if (m_oCarrierNotConnectedAlarm != null)
					ClearCarrierNotRespondingAlarm();
				if (m_oNoCarrierUnitConnected != null)
					ClearNoCarrierConnectedAlarm();
				
				// The expiry type decides how ExpiryCountDown is read: Calendar uses its upper 16
				// bits as a time, Date uses its upper 16 bits as a day number, and Days uses its
				// lower 16 bits as a day number. Any other type raises and clears no expiry alarm.
				DeNovo currentSettings = ProductSettings.DeNovoDongleSettings;

				//Determine the state of the dongle based on the Expiry type received from Denovo
				if (currentSettings.ExpiryType == eExpiryType.Calendar)
				{
					DeNovo settings = ProductSettings.DeNovoDongleSettings;
					// The upper 16 bits are shifted down and divided by 6.0. For example, an upper
					// field of 300 gives 50.0 hours, which falls in the band between 24 and 120,
					// so the expire alarm is raised with 120 and 50 as its times.
					double hoursToExpiry = ((settings.ExpiryCountDown & 0xFFFF0000) >> 16) / 6.0;
					if (hoursToExpiry < 120.0 && hoursToExpiry > 24.0)
					{
						// Clears every other expiry alarm but keeps this one if it is already
						// raised, so the band's alarm is raised once and not repeated on every
						// update.
						CheckForChangesToDongleAlarms(m_oDongleExpireAlarm);
						if (m_oDongleExpireAlarm == null)
						{

							int alarmCode = (int)eLogEventIDs.LOG_DONGLE_EXPIRE_ALARM;
							RaiseDongleExpiryAlarm(ref m_oDongleExpireAlarm, alarmCode, 120.0, hoursToExpiry);
						}
					}
					else if (hoursToExpiry < 24.0 && hoursToExpiry > 1.0)
					{
						// An upper field of 60 gives 10.0 hours, which lands in this band and
						// replaces any alarm left from the higher band with the about-to-expire
						// alarm.
						CheckForChangesToDongleAlarms(m_oDongleAboutToExpireAlarm);
						if (m_oDongleAboutToExpireAlarm == null)
						{

							int alarmCode = (int)eLogEventIDs.LOG_DONGLE_ABOUT_TO_EXPIRE_ALARM;
							RaiseDongleExpiryAlarm(ref m_oDongleAboutToExpireAlarm, alarmCode, 24.0, hoursToExpiry);
						}
					}
					else if (hoursToExpiry <= 1.0 && hoursToExpiry > 0)
					{
						// An upper field of 3 gives 0.5 hours; the alarm then carries its
						// remaining time in minutes, here 30.
						CheckForChangesToDongleAlarms(m_oDongleExpiringIn60MinAlarm);
						if (m_oDongleExpiringIn60MinAlarm == null)
						{

							int alarmCode = (int)eLogEventIDs.LOG_DONGLE_EXPIRING_IN_60_MINS_ALARM;
							RaiseDongleExpiryAlarm(ref m_oDongleExpiringIn60MinAlarm, alarmCode, 1.0, hoursToExpiry);
						}
					}
					else if (hoursToExpiry == 0.0)
					{
						// A zero countdown clears every expiry warning and raises the
						// already-expired alarm, which the clear-all call does not touch.
						CheckForChangesToDongleAlarms(null);
						if (m_oDongleAlreadyExpiredAlarm == null)
						{
							RaiseDongleAlreadyExpiredAlarm();
						}
					}
					else
					{
						// Values above 120 hours, and any value not matched above, leave no expiry
						// warning raised.
						CheckForChangesToDongleAlarms(null);
					}
				}
				else if (currentSettings.ExpiryType == eExpiryType.Date)
				{
					DeNovo settings = ProductSettings.DeNovoDongleSettings;
					// The upper 16 bits are read as a day count from 1 January 2000, the same
					// origin CurrentStandardDate uses, so the two can be compared directly.
					int expiryDaysOnDongle = (int)((settings.ExpiryCountDown & 0xFFFF0000) >> 16);
					int std = CurrentStandardDate();
					// Minutes from now to the end of the expiry day in UTC; only consulted when
					// that day is today.
					int diff = RemainingMinutesOfExpiryDate(expiryDaysOnDongle);
					// On the expiry day itself, with 30 minutes left before UTC midnight the
					// in-60-minutes alarm replaces any other, and with an hour or more left the
					// expires-today alarm is raised instead.
					if (expiryDaysOnDongle == std)
					{
						// Expiring today
						if (diff < 60)
						{
							CheckForChangesToDongleAlarms(m_oDongleExpiresTodayIn60MinAlarm);
							if (m_oDongleExpiresTodayIn60MinAlarm == null)
							{
								RaiseDongleExpiringIn60MinAlarm();
							}
						}
						else
						{
							CheckForChangesToDongleAlarms(m_oDongleExpiresTodayAlarm);
							if (m_oDongleExpiresTodayAlarm == null)
							{
								RaiseDongleExpireAlarm();
							}
						}
					}
					else if (((expiryDaysOnDongle + 1) - std) <= 5)
					{
						// Will expire in the next 5 days
						CheckForChangesToDongleAlarms(m_oDongleExpiresWithin5DaysAlarm);
						// Reached when the expiry day is up to four days after today: with today
						// at 9000 and expiry at 9004, 9005 − 9000 = 5 passes, while expiry at 9005
						// gives 6, and all warnings are cleared instead.
						if (m_oDongleExpiresWithin5DaysAlarm == null)
						{
							RaiseDongleAboutToExpireAlarm();
						}
					}
					else
					{
						// Not Expire in the next 5 days
						CheckForChangesToDongleAlarms(null);
					}

				}
                //handle 180 day expiry
                else if (currentSettings.ExpiryType == eExpiryType.Days)
                {
                    // The Days type reads the lower 16 bits instead, as a day count from the same
                    // 2000 origin; the checks that follow are the same as for the Date type.
                    int expiryDaysOnDongle = ((int)ProductSettings.DeNovoDongleSettings.ExpiryCountDown & 0xFFFF);
                    int std = CurrentStandardDate();
                    int diff = RemainingMinutesOfExpiryDate(expiryDaysOnDongle);
                    if (expiryDaysOnDongle == std)
                    {
                        // Expiring today
                        if (diff < 60)
                        {
                            CheckForChangesToDongleAlarms(m_oDongleExpiresTodayIn60MinAlarm);
                            if (m_oDongleExpiresTodayIn60MinAlarm == null)
                            {
                                RaiseDongleExpiringIn60MinAlarm();
                            }
                        }
                        else
                        {
                            CheckForChangesToDongleAlarms(m_oDongleExpiresTodayAlarm);
                            if (m_oDongleExpiresTodayAlarm == null)
                            {
                                RaiseDongleExpireAlarm();
                            }
                        }
                    }
                    else if (((expiryDaysOnDongle + 1) - std) <= 5)
                    {
                        // Will expire in the next 5 days
                        CheckForChangesToDongleAlarms(m_oDongleExpiresWithin5DaysAlarm);
                        if (m_oDongleExpiresWithin5DaysAlarm == null)
                        {
                            RaiseDongleAboutToExpireAlarm();
                        }
                    }
                    else
                    {
                        // Not Expiry in the next 5 days
                        CheckForChangesToDongleAlarms(null);
                    }
                }

			}
			else
			{
				// Without authentication, the no-dongle alarm is raised and nothing else is done
				// whenever the product map type is anything but NoSys, or when the product is an
				// evaluation with no key. Only a NoSys map type that is not such an evaluation
				// reaches the status-flag checks below.
				DeNovo currentSettings = ProductSettings.DeNovoDongleSettings;
				//always raise dongle alarm if there is no dongle attached
				//even if it is an evaluation account at this stage
				if (currentSettings.eType != eProductMapType.NoSys || ( currentSettings.DeNovoType == eDeNovoProductType.Evaluation &&
					ProductSettings.DeNovoDongleSettings.DeNovoKeyType == eKeyType.NoKey))
				{

					RaiseNoDongleAttachedAlarm();
					return;
				}

				// The no-dongle alarm is cleared, then each status flag raises its own alarm
				// independently, so the expired, carrier failure and no-carrier alarms can all be
				// raised together.
				if (m_oDongleNoneAttachedAlarm != null)
				{
					ClearNoDongleAttachedAlarm();
				}

				if ((ProductSettings.DeNovoDongleSettings.Status & (int)eStatusFlags.StatusFlag_HasExpired) == (int)eStatusFlags.StatusFlag_HasExpired)
				{
					// Any raised expiry warning is cleared before the expired alarm is raised.
					CheckForChangesToDongleAlarms(null);
					RaiseDongleAlreadyExpiredAlarm();

				}

				//handles the case where the carrier unit has been removed 
				//from a hardware key that has expired i.e. there is no way
				//to check the status of the dongle.
				if ((ProductSettings.DeNovoDongleSettings.Status & (int)eStatusFlags.StatusFlag_CarrierFailure) == (int)eStatusFlags.StatusFlag_CarrierFailure)
				{
					RaiseCarrierNotRespondingAlarm();
				}

				//finally if there is no dongle attached then raise an alarm  - note the carrier
				// unit must be working although we cannot read the status of the dongle.
				if ((ProductSettings.DeNovoDongleSettings.Status & (int)eStatusFlags.StatusFlag_NoCarrier) == (int)eStatusFlags.StatusFlag_NoCarrier)
				{
					RaiseNoCarrierAttachedAlarm();
				}
			}
		}

		/// <summary>
		/// Clears each of the six expiry warning alarms that is raised and differs from the given
		/// UID. Passing the UID of the alarm that should stay keeps just that one, and passing null
		/// clears them all. The no-dongle, expired and carrier alarms are never touched here.
		/// </summary>
		private void CheckForChangesToDongleAlarms(DataObjectUID dataObjectUID)
		{
			//Check current recorded alarms and see if the alarm has changed - if so clear out the old one

            if (m_oDongleExpireAlarm != null)
            {
                if (m_oDongleExpireAlarm != dataObjectUID)
                {
                    //Clear Dongle Expire Alarm 
                    ClearDatObject(ref m_oDongleExpireAlarm, (int)eLogEventIDs.LOG_DONGLE_EXPIRE_ALARM);
                }
            }
            if (m_oDongleAboutToExpireAlarm != null)
            {
                if (m_oDongleAboutToExpireAlarm != dataObjectUID)
                {
                    //Clear Dongle About To Expire Alarm 
                    ClearDatObject(ref m_oDongleAboutToExpireAlarm, (int)eLogEventIDs.LOG_DONGLE_ABOUT_TO_EXPIRE_ALARM);
                }
            }
            if (m_oDongleExpiringIn60MinAlarm != null)
            {
                if (m_oDongleExpiringIn60MinAlarm != dataObjectUID)
                {
                    //Clear Dongle expiring in 60 min Alarm 
                    ClearDatObject(ref m_oDongleExpiringIn60MinAlarm, (int)eLogEventIDs.LOG_DONGLE_EXPIRING_IN_60_MINS_ALARM);
                }
            }
            if (m_oDongleExpiresWithin5DaysAlarm != null)
            {
                if (m_oDongleExpiresWithin5DaysAlarm != dataObjectUID)
                {
                    ClearDatObject(ref m_oDongleExpiresWithin5DaysAlarm, (int)eLogEventIDs.LOG_DONGLE_EXPIRES_WITHIN_5_DAYS_ALARM);
                }
            }
            if (m_oDongleExpiresTodayAlarm != null)
            {
                if (m_oDongleExpiresTodayAlarm != dataObjectUID)
                {
                    ClearDatObject(ref m_oDongleExpiresTodayAlarm, (int)eLogEventIDs.LOG_DONGLE_EXPIRES_TODAY_ALARM);
                }
            }
            if (m_oDongleExpiresTodayIn60MinAlarm != null)
            {
                if (m_oDongleExpiresTodayIn60MinAlarm != dataObjectUID)
                {
                    ClearDatObject(ref m_oDongleExpiresTodayIn60MinAlarm, (int)eLogEventIDs.LOG_DONGLE_EXPIRES_TODAY_IN_60_MINS_ALARM);
                }
            }
		}

        /// <summary>
        /// Counts whole days since midnight on 1 January 2000 UTC. TimeSpan.Days drops the partial
        /// day, so at 23:59 on that first day the result is still 0. If an exception is logged, the
        /// result is 0.
        /// </summary>
        private int CurrentStandardDate()
        {
            int daysFromEpoch = 0;

            DateTime now = DateTime.UtcNow;
            DateTime epoch = new DateTime(2000, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);

            try
            {
                daysFromEpoch = (now - epoch).Days;
            }
            catch (Exception Ex)
            {
                WindowsEvent.Log(Ex);
            }

            return daysFromEpoch;

        }

		/// <summary>
		/// Returns the minutes from now until the UTC midnight that ends the given day, found by
		/// adding one to the day count, so day 0 ends at 2 January 2000 00:00. The cast truncates
		/// the fraction, and int.MaxValue is returned if the span is too large or an exception is
		/// logged.
		/// </summary>
		private int RemainingMinutesOfExpiryDate(int daysFromEpochToExpiryDate)
		{
			int minutesToExpiry = int.MaxValue;
			try
			{
				DateTime now = DateTime.UtcNow;
				DateTime epoch = new DateTime(2000, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);
				TimeSpan diff = (epoch.AddDays((daysFromEpochToExpiryDate + 1)) - now);
				if (diff.TotalMinutes < (double)Int32.MaxValue)
				{
					minutesToExpiry = (int)diff.TotalMinutes;
				}

			}
			catch (Exception Ex)
			{
				WindowsEvent.Log(Ex);
			}
			return minutesToExpiry;
		}

		/// <summary>
		/// Method to be called when the application's time values get changed by the user.  This is connected
		/// from the main thread startup form, for usability.
		/// </summary>
		public void OnTimeChanged()
		{
			// The counter is tested before it is incremented, so the control file is written on
			// calls 1, 11, 21 and so on; writes made while the monitor is disabled are skipped
			// inside WriteResourceMonitorControlFile.
			if (m_lTimerState % 10 == 0)
			{
				WriteResourceMonitorControlFile();
			}

			//Update the loop id whether ot not a time update is carried out - this indicates to 
			// the sys monitor that time has refreshed itself (and should also reset the management connection
			// watch dog timer)
			m_lTimerState++;
		}

        /// <summary>
        /// Refreshes the dongle and security status - Most often called from the 
        /// user interface
        /// </summary>
        public void RequestDongleUpdate()
        {
            //Refresh the security status if required
            try
            {
                // With a security manager, a fresh status is requested and periodic checks are
                // started. Without one, an event is raised and the stored dongle settings are
                // reprocessed as not authenticated, which raises the no-dongle or status-flag
                // alarms.
                if (m_oSMS != null)
                {
					m_oSMS.RequestDDSStatusUpdate(true);
                    m_oSMS.StartPeriodicDDSChecking();
                }
                else
                {
                    RaiseMSEventEvent((int)eLogEventIDs.LOG_REFRESHING_DONGLE_STATUS,string.Empty);
                    ProcessUpdatedSecuritySettings(false, ProductSettings.DeNovoDongleSettings);
                }

            }
            catch (System.Exception Ex)
            {
                WindowsEvent.Log(Ex, "RequestDongleUpdate");
            }
        }
		#endregion security settings
		#region Job Loading Methods
		/// <summary>
		/// Thread is started off by the main application after the threads have been joined used when restoring the job file
		/// </summary>
		public void LoadLastJob()
		{
            // Runs InitialiseJobAsync on a thread-pool thread through the delegate's BeginInvoke
            // and returns at once; failures are caught and logged inside InitialiseJobAsync.
            Action loadJobMethod = delegate ()
            {
                InitialiseJobAsync();
            };
            loadJobMethod.BeginInvoke(null,null);
       }

        /// <summary>
        ///  restore the job data asynchronously.
        /// </summary>
		private void InitialiseJobAsync()
		{
			try
			{
				if (ProductSettings.SupportsDualRedundancy())
				{
					WindowsEvent.Log(SEMC_ENTRY_LOG_MSG+"Product supports Redundancy", EventLogEntryType.Information);

					// get the dual redundant state. This may involve some inter process messaging which may take some time.
					// however we cannot proceed until we know if we need to load a job or not. Therefore there is no point having an event based approach here.
					if (m_oDualRedundantManager != null)
					{
						// Blocks this pool thread until the redundancy state is known. Only a
						// master or still-initialising unit restores the job; any other state
						// skips loading entirely.
						DualRedundantState state = m_oDualRedundantManager.WaitForDualRedundantStateToBeDetermined();

						WindowsEvent.Log(SEMC_LOG_MSG_REDUNDANT_STATE + state, EventLogEntryType.Information);

						if (state == DualRedundantState.Master || state == DualRedundantState.Initialising)
						{
							// need to load the job for an initialising or master unit
							WindowsEvent.Log(SEMC_LOG_MSG_LOAD_JOB, EventLogEntryType.Information);
							InitialiseJobSafely();
						}
					}
					else
					{
						WindowsEvent.Log(SEMC_ERROR_LOG_MSG_NO_RED_MGR);
					}
				}
				else
				{
					WindowsEvent.Log(SEMC_LOG_MSG_NO_REDUNDANCY, EventLogEntryType.Information);
					InitialiseJobSafely();
				}

				// need to enable the dual redundant JobSave Request now. Although we will have restored the job the state could
				// change at any time in the future which would cause an additional un wanted job save.
				if (m_oJobFileMgr != null)
				{
					m_oJobFileMgr.SubscribeToJobUpdateSaveRequest();
				}
				else
				{
					WindowsEvent.Log(SEMC_ERROR_LOG_MSG_NO_JOB_MGR, EventLogEntryType.Error);
				}
			}
			catch (Exception Ex)
			{
				WindowsEvent.Log(Ex, "SystemManagerCore.LoadLastJob()", (int)eLogEventIDs.LOG_LAST_JOB_LOAD_FAIL);
			}
		}

        /// <summary>
        /// Old monitor processes are killed first, which also disables the monitor and deletes the
        /// control file. Only then is the flag set and a fresh control file written, so the new
        /// process finds a current file when it starts.
        /// </summary>
        public void StartResourceMonitorSystem()
        {
            EnsureResourceMonitorCanNotRun();
            m_bResourceMonitorEnabled = true;
            WindowsEvent.Log(SEMC_LOG_MSG_START_RESOURCE_MONITOR, EventLogEntryType.Information );
            WriteResourceMonitorControlFile();
            StartResourceMonitor();
        }
		#region Load Job Helper Methods
		/// <summary>
		/// Raises the expires-today alarm with no parameters and stores its UID; a second call
		/// while that UID is set does nothing. Like the other raise helpers, it uses this
		/// component's UID as the component and, converted, as the physical source, with no
		/// reference frame or station and Normal severity.
		/// </summary>
		private void RaiseDongleExpireAlarm()
		{
			if (m_oDongleExpiresTodayAlarm == null)
			{
				IAlarmManager alarmManager = GetAlarmManager();
				if (alarmManager != null)
				{
					PhysicalObjectUID sourceCode = new PhysicalObjectUID(m_oCompUID.Value);
					List<string> alarmParams = new List<string>();
					m_oDongleExpiresTodayAlarm = alarmManager.RaiseAlarm(m_oCompUID, // Component UDI
																  sourceCode,  // Physical Item UDI
																  null,		   // Reference Frame
																  null,		   // Station
																  eSeverity.Default,
																  (int)eLogEventIDs.LOG_DONGLE_EXPIRES_TODAY_ALARM,
																  alarmParams);
				}
			}
		}

		/// <summary>
		/// The UID is passed by reference, so the caller's field receives the raised alarm and
		/// CheckForChangesToDongleAlarms can recognise it later. Two text parameters are sent: the
		/// band limit first, then the remaining time.
		/// </summary>
		private void RaiseDongleExpiryAlarm(ref DataObjectUID uid, int nAlarmCode, double maxTime, double nTimeValue)
		{
			if (uid == null)
			{
				IAlarmManager alarmManager = GetAlarmManager();
				if (alarmManager != null)
				{
					PhysicalObjectUID sourceCode = new PhysicalObjectUID(m_oCompUID.Value);
					List<string> alarmParams = new List<string>();
					//Convert the time values to a human readable figure before passing as a parameter

					//if the time is greater than maxTime convert to hours / days 
					if (maxTime > 24.0)
					{
						// For the 120-hour band the limit is exactly 5 days, so the leftover hours
						// are 0 and the days-only text is used.
						double hourTime = maxTime / 24.0;
						int days = (int)hourTime;
						double hours = ((hourTime - days) * 24.0);
						if (hours > 1)
							alarmParams.Add(String.Format("{0} days {1} hours", hourTime, hours));
						else
							alarmParams.Add(String.Format("{0} days", hourTime));
					}
					else
					{
						alarmParams.Add(String.Format("{0} hours", maxTime));
					}

					// The remaining time is written in days from 24 hours up, in hours from 1 to
					// 24, and in minutes below 1 hour, so for example 0.25 hours is sent as 15
					// minutes.
					if (nTimeValue >= 24.0)
					{
						double hourTime = nTimeValue / 24.0;
						int days = (int)hourTime;
						double hours = ((hourTime - days) * 24.0);
						if (hours > 1)
							alarmParams.Add(String.Format("{0} days {1} hours", days, hours));
						else
							alarmParams.Add(String.Format("{0} days", days));
					}
					else if (nTimeValue >= 1.0)
					{
						alarmParams.Add(String.Format("{0} hours", nTimeValue));
					}
					else
					{
						//Convert to minutes 
						alarmParams.Add(String.Format("{0} minutes", (nTimeValue * 60)));
					}

					uid = alarmManager.RaiseAlarm(m_oCompUID, // Component UDI
																  sourceCode,  // Physical Item UDI
																  null,		   // Reference Frame
																  null,		   // Station
																  eSeverity.Default,
																  nAlarmCode,
																  alarmParams);
				}
			}
		}

		/// <summary>
		/// Raised for the carrier failure flag with the event ID LOG_DONGLE_NO_CARRIER;
		/// ClearCarrierNotRespondingAlarm clears it with the same ID.
		/// </summary>
		private void RaiseCarrierNotRespondingAlarm()
		{
			if (m_oCarrierNotConnectedAlarm == null)
			{
				IAlarmManager alarmManager = GetAlarmManager();
				if (alarmManager != null)
				{
					PhysicalObjectUID sourceCode = new PhysicalObjectUID(m_oCompUID.Value);
					List<string> alarmParams = new List<string>();

					m_oCarrierNotConnectedAlarm = alarmManager.RaiseAlarm(m_oCompUID, // Component UDI
																  sourceCode,  // Physical Item UDI
																  null,		   // Reference Frame
																  null,		   // Station
																  eSeverity.Default,
																  (int)eLogEventIDs.LOG_DONGLE_NO_CARRIER,
																  alarmParams);
				}
			}
		}

		/// <summary>
		/// Raises the five-day warning and stores it in m_oDongleExpiresWithin5DaysAlarm, the field
		/// the Date and Days branches check.
		/// </summary>
		private void RaiseDongleAboutToExpireAlarm()
		{
			if (m_oDongleExpiresWithin5DaysAlarm == null)
			{
				IAlarmManager alarmManager = GetAlarmManager();
				if (alarmManager != null)
				{
					PhysicalObjectUID sourceCode = new PhysicalObjectUID(m_oCompUID.Value);
					List<string> alarmParams = new List<string>();

					m_oDongleExpiresWithin5DaysAlarm = alarmManager.RaiseAlarm(m_oCompUID, // Component UDI
																  sourceCode,  // Physical Item UDI
																  null,		   // Reference Frame
																  null,		   // Station
																  eSeverity.Default,
																  (int)eLogEventIDs.LOG_DONGLE_EXPIRES_WITHIN_5_DAYS_ALARM,
																  alarmParams);
				}
			}
		}

		/// <summary>
		/// Raises the expires-today-within-60-minutes alarm for the Date and Days branches.
		/// </summary>
		private void RaiseDongleExpiringIn60MinAlarm()
		{
			if (m_oDongleExpiresTodayIn60MinAlarm == null)
			{
				IAlarmManager alarmManager = GetAlarmManager();
				if (alarmManager != null)
				{
					PhysicalObjectUID sourceCode = new PhysicalObjectUID(m_oCompUID.Value);
					List<string> alarmParams = new List<string>();

					m_oDongleExpiresTodayIn60MinAlarm = alarmManager.RaiseAlarm(m_oCompUID, // Component UDI
																  sourceCode,  // Physical Item UDI
																  null,		   // Reference Frame
																  null,		   // Station
																  eSeverity.Default,
																  (int)eLogEventIDs.LOG_DONGLE_EXPIRES_TODAY_IN_60_MINS_ALARM,
																  alarmParams);
				}
			}
		}


		/// <summary>
		/// Raised while not authenticated for most product map types, and cleared as soon as
		/// authentication succeeds.
		/// </summary>
		private void RaiseNoDongleAttachedAlarm()
		{
			if (m_oDongleNoneAttachedAlarm == null)
			{
				IAlarmManager alarmManager = GetAlarmManager();
				if (alarmManager != null)
				{
					PhysicalObjectUID sourceCode = new PhysicalObjectUID(m_oCompUID.Value);
					List<string> alarmParams = new List<string>();

					m_oDongleNoneAttachedAlarm = alarmManager.RaiseAlarm(m_oCompUID, // Component UDI
																  sourceCode,  // Physical Item UDI
																  null,		   // Reference Frame
																  null,		   // Station
																  eSeverity.Default,
																  (int)eLogEventIDs.LOG_DONGLE_NONE_ATTACHED,
																  alarmParams);
				}
			}
		}

		/// <summary>
		/// Raised for the no-carrier status flag with LOG_DONGLE_CARRIER_UNIT_NOT_RESPONDING, the
		/// same ID ClearNoCarrierConnectedAlarm clears it with.
		/// </summary>
		private void RaiseNoCarrierAttachedAlarm()
		{
			if (m_oNoCarrierUnitConnected == null)
			{
				IAlarmManager alarmManager = GetAlarmManager();
				if (alarmManager != null)
				{
					PhysicalObjectUID sourceCode = new PhysicalObjectUID(m_oCompUID.Value);
					List<string> alarmParams = new List<string>();

					m_oNoCarrierUnitConnected = alarmManager.RaiseAlarm(m_oCompUID, // Component UDI
																  sourceCode,  // Physical Item UDI
																  null,		   // Reference Frame
																  null,		   // Station
																  eSeverity.Default,
																  (int)eLogEventIDs.LOG_DONGLE_CARRIER_UNIT_NOT_RESPONDING,
																  alarmParams);
				}
			}
		}

		/// <summary>
		/// Raised both for a zero Calendar countdown and for the expired status flag; only a
		/// successful authentication clears it.
		/// </summary>
		private void RaiseDongleAlreadyExpiredAlarm()
		{
			if (m_oDongleAlreadyExpiredAlarm == null)
			{
				IAlarmManager alarmManager = GetAlarmManager();
				if (alarmManager != null)
				{
					PhysicalObjectUID sourceCode = new PhysicalObjectUID(m_oCompUID.Value);
					List<string> alarmParams = new List<string>();

					m_oDongleAlreadyExpiredAlarm = alarmManager.RaiseAlarm(m_oCompUID, // Component UDI
																  sourceCode,  // Physical Item UDI
																  null,		   // Reference Frame
																  null,		   // Station
																  eSeverity.Default,
																  (int)eLogEventIDs.LOG_DONGLE_EXPIRED_ALARM,
																  alarmParams);
				}
			}
		}



		/// <summary>
		/// The field is reset to null whether or not an alarm manager was available to clear the
		/// alarm.
		/// </summary>
		private void ClearNoDongleAttachedAlarm()
		{
			if (m_oDongleNoneAttachedAlarm != null)
			{
				IAlarmManager alarmManager = GetAlarmManager();
				if (alarmManager != null)
				{
					PhysicalObjectUID sourceCode = new PhysicalObjectUID(m_oCompUID.Value);
					alarmManager.ClearAlarm(m_oCompUID, m_oDongleNoneAttachedAlarm, sourceCode, (int)eLogEventIDs.LOG_DONGLE_NONE_ATTACHED);
				}
				m_oDongleNoneAttachedAlarm = null;
			}
		}

		/// <summary>
		/// Shared clear helper. The ref parameter lets it null the caller's field, and the event
		/// code must be the one the alarm was raised with.
		/// </summary>
		private void ClearDatObject(ref DataObjectUID collectionObj, int nLogEventCode)
		{
			if (collectionObj != null)
			{
				IAlarmManager alarmManager = GetAlarmManager();
				if (alarmManager != null)
				{
					PhysicalObjectUID sourceCode = new PhysicalObjectUID(m_oCompUID.Value);
					alarmManager.ClearAlarm(m_oCompUID, collectionObj, sourceCode, nLogEventCode);
				}
				collectionObj = null;
			}
		}

		private void ClearDongleExpiredAlarm()
		{
			if (m_oDongleAlreadyExpiredAlarm != null)
			{
				IAlarmManager alarmManager = GetAlarmManager();
				if (alarmManager != null)
				{
					PhysicalObjectUID sourceCode = new PhysicalObjectUID(m_oCompUID.Value);
					alarmManager.ClearAlarm(m_oCompUID, m_oDongleAlreadyExpiredAlarm, sourceCode, (int)eLogEventIDs.LOG_DONGLE_EXPIRED_ALARM);
				}
				m_oDongleAlreadyExpiredAlarm = null;
			}
		}

        private void ClearNoCarrierConnectedAlarm()
        {
            if (m_oNoCarrierUnitConnected != null)
            {
                IAlarmManager alarmManager = GetAlarmManager();
                if (alarmManager != null)
                {
                    PhysicalObjectUID sourceCode = new PhysicalObjectUID(m_oCompUID.Value);
                    alarmManager.ClearAlarm(m_oCompUID, m_oNoCarrierUnitConnected, sourceCode, (int)eLogEventIDs.LOG_DONGLE_CARRIER_UNIT_NOT_RESPONDING);
                }
                m_oNoCarrierUnitConnected = null;
            }
        }
        private void ClearCarrierNotRespondingAlarm()
		{
			if (m_oCarrierNotConnectedAlarm != null)
			{
				IAlarmManager alarmManager = GetAlarmManager();
				if (alarmManager != null)
				{
					PhysicalObjectUID sourceCode = new PhysicalObjectUID(m_oCompUID.Value);
					alarmManager.ClearAlarm(m_oCompUID, m_oCarrierNotConnectedAlarm, sourceCode, (int)eLogEventIDs.LOG_DONGLE_NO_CARRIER);
				}
				m_oCarrierNotConnectedAlarm = null;
			}
		}


		/// <summary>
		/// Raises a system manager event
		/// </summary>
		/// <param name="eventID">the event to raise</param>
		/// <param name="vals">the event parameters</param>
		private void RaiseMSEventEvent(int eventID, List<string> vals)
		{
			// The event is raised with no physical object, reference frame or association,
			// identified only by this component's UID.
			IEventManager eventManager = GetEventManager();
			if (eventManager != null)
			{
				eventManager.RaiseEvent(null, // Physical object
										null, // Reference frame
										null, // Association
										m_oCompUID,
										eventID,
										vals);
			}
		}

		/// <summary>
		/// Raises a system manager event with an optional single parameter
		/// </summary>
		/// <param name="eventID">the event to raise</param>
		/// <param name="vals">the event parameter</param>
		private void RaiseMSEventEvent(int eventID, string vals)
		{
			// A null or empty string sends a null parameter list rather than an empty one.
			List<string> lstVals = null;
			if (!string.IsNullOrEmpty(vals))
			{
				lstVals = new List<string>();
				lstVals.Add(vals);
			}
		   
			IEventManager eventManager = GetEventManager();
			if (eventManager != null)
			{
				eventManager.RaiseEvent(null, // Physical object
										null, // Reference frame
										null, // Association
										m_oCompUID,
										eventID,
										lstVals);
			}
		}

		/// <summary>
		///
		/// </summary>
		/// <param name="authenticated">
		/// Must contain authenticated=true if security is ok to run otherwise authenticated=false
		/// </param>
		/// <param name="loginDetails">The security settings</param>
		private void ProcessUpdatedSecuritySettings(bool authenticated, DeNovo loginDetails)
		{

			try
            {
                // The three status flags are read from the settings held before this call, because
                // loginDetails replaces them only afterwards. Any one of those flags being set
                // forces the stored validity to false, even when authenticated is true.
                bool running = authenticated;

                //Raise dongle has expired
                if ((ProductSettings.DeNovoDongleSettings.Status & (int)eStatusFlags.StatusFlag_HasExpired) == (int)eStatusFlags.StatusFlag_HasExpired)
                {
                    running=false;
                }

                //very tricky case This may also give us some hint that the dongle has been removed entirely
                if ((ProductSettings.DeNovoDongleSettings.Status & (int)eStatusFlags.StatusFlag_CarrierFailure) == (int)eStatusFlags.StatusFlag_CarrierFailure)
                {
                    running = false;
                }

                if ((ProductSettings.DeNovoDongleSettings.Status & (int)eStatusFlags.StatusFlag_NoCarrier) == (int)eStatusFlags.StatusFlag_NoCarrier)
                {
                    running = false;
                }

				//Copy in status flags from the DDS
				ProductSettings.DeNovoDongleSettings = loginDetails;
				// Validity is stored before the alarms are updated and the subscribers are
				// notified, so both see the new state.
				ProductSettings.IsDongleValid = running;
				//Raise alarms for dongle / carrier conditions
				UpdateDualRedundantManager(running);

				//notify the subscribers that the security settings have changed
				moSuperDel_AuthenticationChanged.Fire(null, EventArgs.Empty);

			}
			catch (Exception Ex)
			{
				WindowsEvent.Log(Ex, "", (int)eLogEventIDs.LOG_SECURITY_SETTINGS_UPDATE_FAIL);
			}
		}

		// Threading to handle synchronisation when we wait for the secuirty manager to start up
		private void StartSecurity()
		{
			try
			{
				//Start the Security manager
				m_oSMS = new SMS(ProductSettings.ApplicationStartupType);
                // Runs on the thread started by the constructor. The signal is set only after both
                // subscriptions, so once the constructor's wait succeeds the security manager is
                // ready. If construction throws, the signal is never set and the constructor waits
                // the full five seconds.
                if (m_oSMS != null)
				{
                    //subscribers to the events raised by the security store
					m_oSMS.RaiseEventEvent += new RaiseEventDelegate(OnRaiseEventFn);

                    // tell smc about authentication changes
                    m_oSMS.SubscribeTo_AuthenticationChanged(new BaseSuperDelegate(AuthenticationChangedEvent), ProductSettings.ApplicationStartupType);

                    //Everything has been initialised so we cn set the sync event. 
					moSyncSignal.Set();

				}
			}
			catch (Exception Ex)
			{
				WindowsEvent.Log(Ex, SEMC_LOG_MSG_FAILED_TO_CREATE_SMS);
			}
		}

       

		private void OnRaiseEventFn(Object sender, RaiseEventArgs e)
		{
			// Entry and exit tracing events from the security manager are dropped; all others are
			// re-raised as this component's events, with their string parameters.
			if (e.eventID != (int)eLogEventIDs.LOG_ENTRY_EXIT_METHOD)
			{
				RaiseMSEventEvent(e.eventID, e.strparams);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="del">SuperDel  for external subscribers to the dongle activation request</param>
		public virtual void SubscribeTo_DongleActivationRequest(BaseSuperDelegate del)
		{
			// Ignored when the security manager does not exist yet or the delegate is null.
			if (m_oSMS != null)
			{
				if (del != null)
				{
					m_oSMS.SubscribeTo_DongleActivationRequest(del);
				}
			}
		}


		/// <summary>
		/// Unsubscribes the specified @del.
		/// </summary>
		/// <param name="del">del from external subscribers to the dongle activation request.</param>
		public virtual void UnSubscribeTo_DongleActivationRequest(BaseSuperDelegate del)
		{
			if (m_oSMS != null)
			{
				if (del != null)
				{
					m_oSMS.UnSubscribeTo_DongleActivationRequest(del);
				}
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="bActivate"></param>
		public virtual void SetDongleActivation(bool bActivate)
		{
			if (m_oSMS != null)
			{
				m_oSMS.SetDongleActivation(bActivate);
			}
		}
		#endregion
		#endregion

		#endregion

		#region  Helper methods for System Manager Events
        
        #region Load Job


		/// <summary>
		/// Process whether the job should be loaded or not.
		/// </summary>
		/// <returns>True if ok to take the next job restore step</returns>
		private bool ProcessLoadMessage()
		{
			//log if the job will not load.
			if (!m_bLoadLastJob)
			{
				//The component flaged a forced new job
				WindowsEvent.Log(SEMC_LOG_MSG_DO_NOT_LOAD_JOB);
				RaiseMSEventEvent((int)eLogEventIDs.LOG_NEW_JOB_LOAD_OVERRIDDEN,String.Empty);
			}
			// Returns the start-up decision; false means the constructor saw either a forced new
			// job or Control+Shift held down.
			return m_bLoadLastJob;
		}

		/// <summary>
		/// Checks whether the user has overridden the job handling by holding control and shift
		/// </summary>
		/// <returns>True if not overridden</returns>
		private bool ProcessUserOverrideMessage()
		{
			// Unlike the constructor's check, this one reads the keys at the moment Shutdown calls
			// it.
			bool result = true;
			if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
			{
				if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
				{
					WindowsEvent.Log(SEMC_LOG_MSG_CONTROL_SHIFT_PRESSED);
					RaiseMSEventEvent((int)eLogEventIDs.LOG_JOB_OVERRIDDEN_BY_USER, String.Empty);
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Helper method to load the job
		/// </summary>
		private void InitialiseJobSafely()
		{
			try
			{
				// Loads the last job only when loading is allowed and a last job name is recorded;
				// in every other case the job state is set to NewJobNotStartedLoading.
				bool bJobLoadTriggered = false;
				if (ProcessLoadMessage())
				{
                    string componentRecentJobName = m_oJobFileMgr.LastJobName;
					if (!string.IsNullOrEmpty(componentRecentJobName))
					{
						WindowsEvent.Log(SEMC_LOG_MSG_LAST_JOB_FOUND, EventLogEntryType.Information);

						// LoadJob is called with false, and the start-up event that follows
						// carries the job name.
						m_oJobFileMgr.LoadJob(componentRecentJobName,false);
						RaiseMSEventEvent((int)eLogEventIDs.LOG_STARTUP_JOB_LOADED,componentRecentJobName);
						bJobLoadTriggered = true;
					}
					else
					{
						WindowsEvent.Log(SEMC_LOG_MSG_NO_JOB_FOUND, EventLogEntryType.Information);
					}
				}

				if (bJobLoadTriggered)
				{
					// If there is a job to be loaded then remove the temporary reference frame created in the MasterUnit Constructor
					//  which represents the remote companion unit
					// Unlike the remote control window this reference frame will exist at  the base level of the tracker. 
					if (ProductSettings.SupportsDualRedundancy())
					{
						if (Redundancy.IsMaster)
						{
							// On a master unit, every reference frame whose UID type is
							// RCDDeviceUID is deleted in one call; frames of other types stay.
							IReferenceFrameManager referenceFrames = m_oTracker.TrackerInterface.ReferenceFrameManagerInterface;
							if (referenceFrames != null)
							{
								// Remove RCD's BUT NOT Units
								List<ReferenceFrameUID> UIDs = referenceFrames.GetReferenceFramesByType(typeof(RCDDeviceUID));
								if (UIDs.Count > 0)
								{
									referenceFrames.Delete(UIDs);
								}
							}
						}
					}
				}
				else
				{
					m_oJobFileMgr.JobState = JobState.NewJobNotStartedLoading;
				}

			}
			catch (Exception Ex)
			{
				// Any exception, including one from LoadJob, is logged here and does not reach
				// InitialiseJobAsync, so the save-request subscription there still happens.
				WindowsEvent.Log(Ex, SEMC_LOG_MSG_INITIALISE_JOB_FAILED);
			}

		}
		#endregion


        #region Start Resource Monitor

        public string GetResourceMonitorControlFilePath()
        {
            // Joins the common application data folder, a fixed subfolder and the control file
            // name with backslashes, which gives the same path for every user.
            return (System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +"\\Ixmebex\\"+ COMPONENTS_RESOURCE_MONITOR_CONTROL_FILE);
        }

		private void StartResourceMonitor()
		{
			try
			{
				WindowsEvent.Log(m_sResourceMonitorName + " " + SEMC_LOG_MSG_STARTING, EventLogEntryType.Information);
				// The monitor executable is expected beside this assembly, named by
				// m_sResourceMonitorName plus the extension constant.
				string resourceMonitorPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + SEMC_PATH_SEPARATOR + m_sResourceMonitorName + SEMC_EXE_EXTENSION;

				string[] commandLineArgs = Environment.GetCommandLineArgs();
				string commandLines = string.Empty;

				// pre-pend the command line arguments
				if (commandLineArgs.Length > 1)
				{
					// Index 0 is the program's own path, so only the real arguments are joined,
					// each followed by a space.
					for (int i = 1; i < commandLineArgs.Length; i++)
						commandLines = commandLines + commandLineArgs[i] + " ";
				}
				string extra = "";

				//Pass on the jacket number if the application was started with one
				if (s_regex.Match(commandLines).Groups[SMC_PICKLOG_JACKET_REGEX_COMMAND].Value != string.Empty)
				{
					// When the command line contains text matching s_regex, the text of the group
					// named by the constant is placed in front of SMC_ALERT_XML as the monitor's
					// arguments; otherwise only SMC_ALERT_XML is passed.
					extra = s_regex.Match(commandLines).Groups[SMC_PICKLOG_JACKET_REGEX_COMMAND].Value;
				}

				//Set up the process info
				ProcessStartInfo procStart = new ProcessStartInfo(resourceMonitorPath, extra + SMC_ALERT_XML)
												{
													WindowStyle = ProcessWindowStyle.Normal,
													UseShellExecute=false
												};

				// The started process is not tracked; EnsureResourceMonitorCanNotRun later finds
				// running monitors by process name instead.
				Process.Start(procStart);

				WindowsEvent.Log(m_sResourceMonitorName + " " + SEMC_LOG_MSG_STARTED, EventLogEntryType.Information);
			}
			catch (Exception Ex)
			{
				WindowsEvent.Log(Ex, m_sResourceMonitorName + " " + SEMC_LOG_MSG_STARTING);
			}

		}

		#endregion

		#endregion

		#region Resource Monitor

		/// <summary>
		/// Ensures that the resource monitor can not run
		/// </summary>
		private void EnsureResourceMonitorCanNotRun()
		{
            // There may be other processes sharing the same name as the resource monitor that need killing
            Process[] processes = Process.GetProcessesByName(m_sResourceMonitorName);

			// Any running process with the monitor's name is treated as a stale instance,
			// whichever application started it. The monitor is disabled and its control file
			// deleted before the kill.
			if (processes.Length != 0)
			{
                WindowsEvent.Log(@"Stopping old instances of resource monitor (" + m_sResourceMonitorName + ") as there are running for application " +ProductSettings.Name+".....",
                    EventLogEntryType.Information);
				StopResourceMonitorSystem(); 

				//kill all of the resource monitor processes
				foreach (Process process in processes)
				{
					try
					{
						// Each process is killed and waited for before its handle is closed; a
						// failure on one is logged and the loop moves on to the next.
						process.Kill();
						process.WaitForExit();
						process.Close();

                        WindowsEvent.Log(@"Stopped old instances of resource monitor (" + m_sResourceMonitorName + ")...... Process ID:", EventLogEntryType.Information);
					}
					catch (Exception Ex)
					{
						WindowsEvent.Log(Ex, "CheckAndKillTimeSynch()");
					}
				}
			}
		}

		/// <summary>
		/// Writes the control file that the resource monitor watches while it is enabled
		/// </summary>
		private void WriteResourceMonitorControlFile()
		{
			// The write lock is held for both the flag test and the save, so a concurrent
			// StopResourceMonitorSystem cannot delete the file between the two steps.
			using (s_readWriteLock.EnterWrite(33000))
			{
				if (m_bResourceMonitorEnabled)
				{
					try
					{
						string controlFilePath = GetResourceMonitorControlFilePath();
						// The file records three readings of the same moment: UTC wall-clock time,
						// the instrument time in ticks, and that instrument time converted to
						// common time by the time provider.
						PCInstrumentTime instrumentTime = PCInstrumentTime.Now;
						CommonTime commonTime = ((ITimeConverter)m_oTimeProvider).ConvertToCommonTime(instrumentTime);
						ResourceMonitorControl control = new ResourceMonitorControl(DateTime.UtcNow, instrumentTime.Ticks, commonTime.DateTime);
						ResourceMonitorControl.Save(controlFilePath, control);
					}
					catch (Exception Ex)
					{
						WindowsEvent.Log(Ex, SEMC_LOG_MSG_WRITE_CONTROL_FILE_FAILED);
					}
				}
			}
		}

		/// <summary>
		/// Disables the resource monitor and removes its control file
		/// </summary>
		private void StopResourceMonitorSystem()
		{
			// The flag is cleared under the same lock before the delete, so any write that takes
			// the lock afterwards sees the monitor disabled and does not recreate the file.
			using (s_readWriteLock.EnterWrite(33000))
			{
				m_bResourceMonitorEnabled = false;
				string controlFilePath = GetResourceMonitorControlFilePath();
				try
				{
					if (File.Exists(controlFilePath))
					{
						File.Delete(controlFilePath);
						WindowsEvent.Log(SEMC_LOG_MSG_CONTROL_FILE_DELETED, EventLogEntryType.Information);
					}
				}
				catch (Exception Ex)
				{
					WindowsEvent.Log(Ex, SEMC_LOG_MSG_DELETE_CONTROL_FILE_FAILED);
				}
			}
		}
		#endregion

		#region Patches

		/// <summary>
		/// Returns an empty string unless patched files were found; otherwise the path is built
		/// from the job file manager's export path and the patches file name.
		/// </summary>
		public string GetPatchesFilePath()
		{
			string result = string.Empty;
			if (m_bPatchesInstalled)
			{
				result = m_oJobFileMgr.JobExportPath + SEMC_PATH_SEPARATOR + m_sPatchesFileName;
			}
			return result;
		}

		public string GetMajoritySoftwareVersion()
		{
			return m_sMajoritySoftwareVersion;
		}

		/// <summary>
		/// Writes the list of patched files to the archive folder
		/// </summary>
		private void CreatePatchesFile()
		{
			// With no patched files, the written file holds only NO_PATCHES_MESSAGE and
			// m_bPatchesInstalled stays false, so GetPatchesFilePath reports no path even though
			// the file exists.
			List<string> patchedFiles = FindPatchedFiles();
			if (patchedFiles.Count > 0)
			{
				m_bPatchesInstalled = true;
			}
			else
			{
				patchedFiles.Add(NO_PATCHES_MESSAGE);
			}
			m_oJobFileMgr.CreateFileInArchiveFolder(m_sPatchesFileName, ref patchedFiles);
		}

		/// <summary>
		/// Joins the major, minor and build parts with VERSION_SEPARATOR, formatting minor and
		/// build with VERSION_PART_FORMAT; a null argument gives an empty string.
		/// </summary>
		private string GetShortVersionString(FileVersionInfo versionInfo)
		{
			string result = string.Empty;
			if (versionInfo != null)
			{
				string major = versionInfo.FileMajorPart.ToString();
				string minor = versionInfo.FileMinorPart.ToString(VERSION_PART_FORMAT);
				string build = versionInfo.FileBuildPart.ToString(VERSION_PART_FORMAT);
				result = major + VERSION_SEPARATOR + minor + VERSION_SEPARATOR + build;
			}
			return result;
		}

		/// <summary>
		/// The full string is the short string plus a separator and the private part, so a file's
		/// short string is always a prefix of its own full string.
		/// </summary>
		private string GetFullVersionString(FileVersionInfo versionInfo)
		{
			string result = string.Empty;
			if (versionInfo != null)
			{
				string privatePart = versionInfo.FilePrivatePart.ToString();
				result = GetShortVersionString(versionInfo) + VERSION_SEPARATOR + privatePart;
			}
			return result;
		}

		/// <summary>
		/// Adds one FileVersionInfo per file to versionInfos and counts how many files share each
		/// full version string; with a null dictionary nothing is collected.
		/// </summary>
		private void CollectVersionInfo(string[] files, List<FileVersionInfo> versionInfos, Dictionary<string, int> versionCounts)
		{
			if (versionCounts != null)
			{
				foreach (string file in files)
				{
					FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(file);
					if (versionInfo != null)
					{
						string fullVersion = GetFullVersionString(versionInfo);
						if (versionCounts.ContainsKey(fullVersion))
						{
							versionCounts[fullVersion] = versionCounts[fullVersion] + 1;
						}
						else
						{
							versionCounts.Add(fullVersion, 1);
						}
						versionInfos.Add(versionInfo);
					}
				}
			}
		}

		/// <summary>
		/// Finds the installed files whose version differs from the version shared by most files
		/// </summary>
		private List<string> FindPatchedFiles()
		{
			// Scans the libraries, the executables and, if the plugin folder exists, the plugins,
			// then treats the most common full version as the reference version.
			List<string> patchedFiles = new List<string>();
			try
			{
				List<FileVersionInfo> versionInfos = new List<FileVersionInfo>();
				Dictionary<string, int> versionCounts = new Dictionary<string, int>();
				string installFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				string[] files = Directory.GetFiles(installFolder, LIBRARY_SEARCH_PATTERN);
				CollectVersionInfo(files, versionInfos, versionCounts);
				files = Directory.GetFiles(installFolder, EXECUTABLE_SEARCH_PATTERN);
				CollectVersionInfo(files, versionInfos, versionCounts);
				string subFolder = installFolder + PLUGIN_FOLDER;
				if (Directory.Exists(subFolder))
				{
					files = Directory.GetFiles(subFolder, PLUGIN_SEARCH_PATTERN);
					CollectVersionInfo(files, versionInfos, versionCounts);
				}

				//find the version shared by most files
				int highestCount = 0;
				string majorityVersion = string.Empty;
				foreach (KeyValuePair<string, int> versionCount in versionCounts)
				{
					// Because the test is strictly greater-than, the first version to reach the
					// top count is kept, so a tie is decided by the dictionary's enumeration
					// order. With no files at all, the majority version stays empty.
					if (versionCount.Value > highestCount)
					{
						highestCount = versionCount.Value;
						majorityVersion = versionCount.Key;
					}
				}
				m_sMajoritySoftwareVersion = majorityVersion;

				foreach (FileVersionInfo versionInfo in versionInfos)
				{
					try
					{
						// A file is listed only if it has a private build string, a company name
						// containing COMPANY_NAME, a full version different from the majority, and
						// a short string that appears in the majority string. For example, with a
						// majority of parts 1, 2, 3, 40, a file at 1, 2, 3, 41 is listed, while
						// one at 1, 2, 4, 41 is not.
						if (versionInfo.PrivateBuild != null)
						{
							// A null company name makes Contains throw; the inner catch logs the
							// error and moves on to the next file.
							if (versionInfo.CompanyName.Contains(COMPANY_NAME))
							{
								string shortVersion = GetShortVersionString(versionInfo);
								string fullVersion = GetFullVersionString(versionInfo);
								if (fullVersion != majorityVersion)
								{
									if (majorityVersion.Contains(shortVersion))
									{
										// Each entry is the file name followed by its full
										// version, placed between the prefix and suffix constants.
										string patchedFile = Path.GetFileName(versionInfo.FileName) + PATCH_VERSION_PREFIX + fullVersion + PATCH_VERSION_SUFFIX;
										patchedFiles.Add(patchedFile);
									}
								}
							}
						}
					}
					catch (Exception Ex)
					{
						WindowsEvent.Log(Ex);
					}
				}
			}
			catch (Exception Ex)
			{
				// A failure while listing folders or reading versions is logged, and the list
				// gathered up to that point is returned.
				WindowsEvent.Log(Ex);
			}
			return patchedFiles;
		}
		#endregion


	}
}
