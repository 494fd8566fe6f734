/*
 * Provides the abstract base that concrete devices derive from. It keeps a table of per-capability
 * status under a reader-writer lock, and it publishes the whole table whenever an entry changes.
 * Attitude and heading observations are buffered for interpolated lookup, and each observation is
 * sent to the subscriber groups whose subscription-type flags match. Alarms, events and
 * command-sequence states go out only after the owner injects delegates through SetEventsDelegate
 * and SetAlarmsDelegate, and every publisher returns early once m_bDeviceRunning is false. A
 * manual-reset event provides exclusive mode, and TransmitAllowed decides from the redundancy
 * state whether alarm clearances may be sent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Timers;
using System.Xml;
using Ixmebex.ApplicationSettings;
using Ixmebex.Communication;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex;
using AlarmModel = Ixmebex.AlarmModel;
using SystemManager = Ixmebex.SystemManager;

#region Assembler Attributes
[assembly: CLSCompliant(true)]
#endregion

	/// <summary>
	/// Derived devices must assign m_CurrentDeviceProperties before calling the observable,
	/// property-broadcast or default-property methods, because those methods dereference it
	/// directly.
	/// </summary>
	[Serializable]
	public abstract class Device_Base :
		EverlastingMarshalByRefObject,
		IDeviceAlarmsAndEventsPublisher,
		IDevice2
	{
		#region Instance Variables

		/// <summary>
		/// Started each time AcquireExclusiveMode takes the lock; m_ExclusiveLockTimer_Elapsed does
		/// nothing but stop it.
		/// </summary>
		private NonReEntrantTimer m_ExclusiveLockTimer = new NonReEntrantTimer();

        /// <summary>
        /// GetPropertiesCopy clones this object, and its modified-property flags are cleared after
        /// each property broadcast.
        /// </summary>
        protected DeviceProperties m_CurrentDeviceProperties = null;
		protected DeviceProperties m_DesiredDeviceProperties = null;

		/// <summary>
		/// A key's presence means the device reports that capability. Every read and write through
		/// the capability methods takes m_DeviceCapabilitiesAndStatusLock, and GetCapability reads
		/// a missing key as NOT_READY.
		/// </summary>
		protected Dictionary<DeviceCapability, DeviceCapabilityStatus> m_DeviceCapabilitiesAndStatus = new Dictionary<DeviceCapability, DeviceCapabilityStatus>();
		protected LevelledReaderWriterLockSlim m_DeviceCapabilitiesAndStatusLock = new LevelledReaderWriterLockSlim(2.0, "m_DeviceCapabilitiesAndStatusLock");

		public static IQueryDeviceStatus m_queryDeviceStatusInterface = null;
		protected bool m_bUserCancelled = false;
		protected DeviceUID m_DeviceInstanceUID = null;
		/// <summary>
		/// Starts true; every publish method checks it and returns without firing when it is false.
		/// </summary>
		protected bool m_bDeviceRunning = true;
        
		/// <summary>
		/// AddAidingDevice fills this list without duplicates, and GetAidingDevice searches it by
		/// the runtime type of each device's UID.
		/// </summary>
		private List<IDevice> m_AidingDeviceUIDList = new List<IDevice>();
		protected List<IDevice> m_ObservationBroadcasterUIDList = new List<IDevice>();
		
		/// <summary>
		/// Sized in the constructor; AddDeviceObservation fills it only while DoesRequireLogging is
		/// true, and GetObservation interpolates from it.
		/// </summary>
		protected InterpolationBuffer m_ObservationQueue = null;
        /// <summary>
        /// Deduplicated by UID in SetPassThroughDevice; GetPassThroughDevices copies it under a
        /// lock on the list itself.
        /// </summary>
        private List<IDevice> m_PassthroughDeviceList = new List<IDevice>();
        private DiagnosticOutput m_Diagnostics = new DiagnosticOutput("[DM]");
		/// <summary>
		/// Holds one SuperDelegate per distinct flag combination. A broadcast reaches every entry
		/// whose key shares at least one bit with the broadcast mask.
		/// </summary>
		protected Dictionary<DeviceSubscriptionTypes, SuperDelegate> m_ObservationSubscriptions = new Dictionary<DeviceSubscriptionTypes, SuperDelegate>();
		protected LevelledReaderWriterLockSlim m_ObservationSubscriptionsLock = new LevelledReaderWriterLockSlim(2.0, "m_ObservationSubscriptionsLock");

		public SuperDelegate m_PropertyUpdatedDelegate = null;
		/// <summary>
		/// Created here rather than injected, so SubscribeTo_DeviceCommands has a delegate to
		/// register with from construction onward.
		/// </summary>
		private SuperDelegate m_DeviceCommandsDelegate = new SuperDelegate("Scheduled Device Commands Delegate");
		/// <summary>
		/// Assigned from the constructor's commandSequenceStateChangedDelegate argument and fired
		/// only by NotifyInitialisationComplete.
		/// </summary>
		private SuperDelegate m_InitialisationCompleteDelegate;
		private SuperDelegate m_OperationalStatusChangedDelegate;
		/// <summary>
		/// The last state PublishCommandSequenceEvent accepted; it compares each new state against
		/// this to suppress repeats.
		/// </summary>
		protected Ixmebex.DeviceManager.Interface.CommandSequenceState m_eCommandSequenceState = Ixmebex.DeviceManager.Interface.CommandSequenceState.Idle;
		
		private Ixmebex.Time.ITimeProvider m_TimeProvider;
        /// <summary>
        /// Last known state per alarm. The two-argument PublishAlarm compares against it to
        /// suppress repeats, and the three-argument one overwrites it without comparing.
        /// </summary>
        private Dictionary<DeviceAlarms, DeviceAlarmState> m_AlarmsStates = new Dictionary<DeviceAlarms, DeviceAlarmState>();
		protected Device m_DeviceContainer;
		protected Stopwatch m_TimerStopWatch = new Stopwatch();
        private bool m_bIsReceivingData;

		/// <summary>
		/// Signalled means unlocked. AcquireExclusiveMode resets it and ReleaseExclusiveMode sets
		/// it again.
		/// </summary>
		private ManualResetEvent m_ExclusiveModeLock = new ManualResetEvent(true);
		/// <summary>
		/// Held for writing around the wait-then-reset in AcquireExclusiveMode, so two callers
		/// cannot both see the event signalled and both take exclusive mode.
		/// </summary>
		private LevelledReaderWriterLockSlim m_DeviceCommandLock = new LevelledReaderWriterLockSlim(1.0, "m_DeviceCommandLock");
        private SuperDelegate m_AlarmsDelegate;
		private SuperDelegate m_EventsDelegate;

		/// <summary>
		/// The observation types this device declares. Changes made through the Add/Remove methods
		/// mark the Observables property as modified.
		/// </summary>
		private HashSet<Type> m_DeviceObservables = new HashSet<Type>();

		/// <summary>
		/// Signalled means no blocking transaction is in progress; InBlockingTransaction and
		/// WaitForBlockingTransaction only test it.
		/// </summary>
		protected ManualResetEvent m_notInBlockingTransaction = new ManualResetEvent(true);

		/// <summary>
		/// Set by Suspend and not cleared anywhere in this class; while true, BroadcastObservations
		/// delivers nothing.
		/// </summary>
		protected bool m_bSuspended = false;
		/// <summary>
		/// While true, PublishCommandSequenceEvent rewrites CANCELLATION_STARTED to IDLE before
		/// comparing and publishing.
		/// </summary>
		protected bool m_bSuspendCommandSequenceState_Started_WithCancel = false;
		#endregion Instance Variables

		/// <summary>
		/// Default Device_Base Constructor
		/// </summary>
		public Device_Base()
		{
		}

		/// <summary>
		/// Constructor for Device_Base abstract class
		/// </summary>
		public Device_Base(
			Device device, 
			DeviceUID DeviceInstanceUID,
			SuperDelegate PropertyUpdatedDelegate, 
			SuperDelegate commandSequenceStateChangedDelegate,
			SuperDelegate operationalStatusChangedDelegate,
			ITimeProvider itp)
		{
			// Default capacity, used when no settings serializer can be opened.
			int nInterpolationBufferSize = 30000;
			ApplicationSerializer applicationSerializer = ApplicationSerializer.Open(false);

			if (applicationSerializer != null)
			{
				// int.Parse throws if the stored setting is not an integer, so construction fails
				// instead of falling back to 30000.
				nInterpolationBufferSize = int.Parse(applicationSerializer.GetSettingsData("DeviceManager", "InterpolationBufferSize"));
			}

			m_ObservationQueue = new InterpolationBuffer(nInterpolationBufferSize);
			m_DeviceInstanceUID = DeviceInstanceUID;
			m_PropertyUpdatedDelegate = PropertyUpdatedDelegate;
			// The delegate passed as commandSequenceStateChangedDelegate is the one
			// NotifyInitialisationComplete fires.
			m_InitialisationCompleteDelegate = commandSequenceStateChangedDelegate;
			m_OperationalStatusChangedDelegate = operationalStatusChangedDelegate;
			m_eCommandSequenceState = CommandSequenceState.Idle;
			m_DeviceContainer = device;
			m_TimeProvider = itp;
		}

		/// <summary>
		/// Products without dual redundancy may always transmit. With dual redundancy, transmitting
		/// is allowed only when this node's state is ACTIVE or ON_WATCH, and every other state
		/// returns false.
		/// </summary>
		public static bool TransmitAllowed()
		{
			bool bAllowed = false;

			if (ProductSettings.SupportsDualRedundancy())
			{
				if (SystemManager.Redundancy.State == SystemManager.DualRedundantState.ACTIVE ||
					SystemManager.Redundancy.State == SystemManager.DualRedundantState.ON_WATCH)
				{
					bAllowed = true;
				}
			}
			else
			{
				bAllowed = true;
			}

			return bAllowed;
		}

		/// <summary>
		/// Converts each model alarm through the three-argument PublishAlarm, so no repeat check
		/// applies and all alarms share sParameterList. An OK alarm is sent only when
		/// TransmitAllowed is true, a NOTACCEPTED alarm is sent regardless, and any other state is
		/// skipped.
		/// </summary>
		public void PublishAlarm(List<AlarmModel.IAlarm> iIAlarmList, List<string> sParameterList)
		{
			foreach (AlarmModel.IAlarm iAlarm in iIAlarmList)
			{
				if (iAlarm.State == AlarmModel.eState.Inactive)
				{
					if (TransmitAllowed())
					{
						// AlarmTypeID is cast directly to DeviceAlarms, so the model's type IDs
						// must use the same numbering as that enum.
						PublishAlarm((DeviceAlarms)iAlarm.AlarmTypeID, DeviceAlarmState.OK, sParameterList);
					}
				}
				else if (iAlarm.State == AlarmModel.eState.Active)
				{
					// A NOTACCEPTED model state is published as DeviceAlarmState.NOTACCEPTABLE.
					PublishAlarm((DeviceAlarms)iAlarm.AlarmTypeID, DeviceAlarmState.NOTACCEPTABLE, sParameterList);
				}
			}
		}

		public bool DeviceRunning
		{
			get { return m_bDeviceRunning; }
		}
		/// <summary>
		/// Starts at frame 1 to skip this method and prints at most nMaxDepth - 1 frames; for
		/// example, nMaxDepth 5 prints frames 1 to 4. It stops after the first frame that has no
		/// file name, and that frame is still printed.
		/// </summary>
		private string GetStackTrace(int nMaxDepth)
		{
			string sTrace = string.Empty;
			StackTrace stackTrace = new StackTrace(true);
			sTrace += "\nDBGXXX ----- Begin Stack --------\n";
			for (int nTrace = 1; nTrace < stackTrace.FrameCount && nTrace < nMaxDepth; nTrace++)
			{
				StackFrame frame = stackTrace.GetFrame(nTrace);
				string sFile = frame.GetFileName();
				sTrace += string.Format("DBGXXX               {0}, {1}, {2}\n", System.IO.Path.GetFileName(sFile), frame.GetFileLineNumber(), frame.GetMethod());
				if (sFile == null || sFile == string.Empty)
				{
					break;
				}
			}
			sTrace += "DBGXXX -----   End Stack --------\n";
			return sTrace;
		}
		#region Set Device Properties
		public virtual void SetHealthCheckPeriod(TimeSpan period) { }

		#region Device Device Transaction Management

		/// <summary>
		/// WaitOne(0) tests the event without blocking, so an unsignalled event reports a
		/// transaction in progress.
		/// </summary>
		public virtual bool InBlockingTransaction()
		{
			// returns True if the device is in the middle of a transaction.

			return !m_notInBlockingTransaction.WaitOne(0);
		}

		/// <summary>
		/// Returns true as soon as the event is signalled, or false if millisecondsTimeout passes
		/// first; Timeout.Infinite waits indefinitely.
		/// </summary>
		public bool WaitForBlockingTransaction(int millisecondsTimeout)
		{
			// Waits for the device to finish its transactions (up to a specified number of ms - return False if timoeut expires before all transactions complete)
			return m_notInBlockingTransaction.WaitOne(millisecondsTimeout);
		}

		#endregion

		#endregion


		#region Add functions and state management functions

		/// <summary>
		/// Returns the live set rather than a copy, so changes made through it neither mark the
		/// Observables flag nor trigger a property broadcast.
		/// </summary>
		public virtual HashSet<Type> GetDeviceObservables()
		{
			return m_DeviceObservables;
		}

		/// <summary>
		/// Adds only the types not already present, then marks Observables and broadcasts once. For
		/// example, passing {A, B} when A is already present adds B and sends one update. When
		/// bBroadcastPropertyUpdate is false, the flag stays set until a later broadcast or
		/// ClearCurrentPropertyModifiedFlags.
		/// </summary>
		public void AddDeviceObservables(IEnumerable<Type> types, bool bBroadcastPropertyUpdate = true)
		{
			bool bAddedNewTypes = false;
			foreach (var type in types)
			{
				if (!m_DeviceObservables.Contains(type))
				{
					m_DeviceObservables.Add(type);
					bAddedNewTypes = true;
				}
			}

			if (bAddedNewTypes)
			{
				m_CurrentDeviceProperties.SetModifiedProperties(DevicePropertyModified.Observables);

				if (bBroadcastPropertyUpdate)
				{
					BroadcastDevicePropertyUpdate(
						new DevicePropertyUpdateEventArgs(this.GetDeviceInstanceUID(), this.GetPropertiesCopy()));
				}
			}
		}
		/// <summary>
		/// The single-type form always broadcasts when it adds the type, and it does nothing at all
		/// if the type is already present.
		/// </summary>
		public void AddDeviceObservables(Type type)
		{
			if (!m_DeviceObservables.Contains(type))
			{
				m_DeviceObservables.Add(type);

				m_CurrentDeviceProperties.SetModifiedProperties(DevicePropertyModified.Observables);

				BroadcastDevicePropertyUpdate(
					new DevicePropertyUpdateEventArgs(this.GetDeviceInstanceUID(), this.GetPropertiesCopy()));
			}
		}

		public bool ContainsDeviceObservables(Type type)
		{
			return m_DeviceObservables.Contains(type);
		}

		/// <summary>
		/// Marks and broadcasts only when the type was actually present, so removing an unknown
		/// type is silent.
		/// </summary>
		public void RemoveDeviceObservables(Type type)
		{
			if (m_DeviceObservables.Contains(type))
			{
				m_DeviceObservables.Remove(type);

				m_CurrentDeviceProperties.SetModifiedProperties(DevicePropertyModified.Observables);

				BroadcastDevicePropertyUpdate(
					new DevicePropertyUpdateEventArgs(this.GetDeviceInstanceUID(), this.GetPropertiesCopy()));
			}
		}
		#region Device Status
		/// <summary>
		/// Writes eStatus into every capability and publishes once, only if at least one entry
		/// changed; an empty table publishes nothing.
		/// </summary>
		protected virtual void SetAllCapabilityStates(CapabilityStatus eStatus)
		{
			bool bStatusModified = false;

			using (m_DeviceCapabilitiesAndStatusLock.EnterWrite())
			{
				foreach (KeyValuePair<DeviceCapability, DeviceCapabilityStatus> pair in m_DeviceCapabilitiesAndStatus)
				{
					if (eStatus != pair.Value.CurrentStatus)
					{
						pair.Value.CurrentStatus = eStatus;
						bStatusModified = true;
					}
				}
			}
			if (bStatusModified)
			{
				// Called after the write lock is released; PublishOperationalStatus takes the read
				// lock itself through GetDeviceCapabilitiesAndStatus.
				PublishOperationalStatus();
			}
		}

		/// <summary>
		/// Ignores null and any device the list already contains under List.Contains equality.
		/// </summary>
		public virtual void AddAidingDevice(IDevice iDevice)
		{
			if (iDevice != null)
			{
				if (!m_AidingDeviceUIDList.Contains(iDevice))
				{
					m_AidingDeviceUIDList.Add(iDevice);
				}
			}
		}

		public virtual void AddObservationBroadcasterDevice(IDevice txDevice)
		{
			if (txDevice != null)
			{
				if (!m_ObservationBroadcasterUIDList.Contains(txDevice))
				{
					m_ObservationBroadcasterUIDList.Add(txDevice);
				}
			}
		}

		public virtual void RemoveObservationBroadcasterDevice(IDevice txDevice)
		{
			if (txDevice != null)
			{
				if (m_ObservationBroadcasterUIDList.Contains(txDevice))
				{
					m_ObservationBroadcasterUIDList.Remove(txDevice);
				}
			}
		}

		/// <summary>
		/// Matches the exact runtime type of each device's UID, not derived types, and returns the
		/// first match. A null t, or no match, returns null.
		/// </summary>
		public virtual IDevice GetAidingDevice(Type t)
		{
			IDevice iAidDevice = null;
			if (t != null)
			{
				iAidDevice = 
					m_AidingDeviceUIDList.Find(
					delegate(IDevice device) { return (device.UID).GetType() == t; });
			}
			return iAidDevice;
		}

		/// <summary>
		/// An unregistered capability reports NOT_READY rather than throwing.
		/// </summary>
		public CapabilityStatus GetCapability(DeviceCapability toLookFor)
		{
			CapabilityStatus eRV = CapabilityStatus.Unknown;
			using (m_DeviceCapabilitiesAndStatusLock.EnterRead())
			{
				if (m_DeviceCapabilitiesAndStatus.ContainsKey(toLookFor))
				{
					eRV = m_DeviceCapabilitiesAndStatus[toLookFor].CurrentStatus;
				}
			}
			return eRV;
		}

		/// <summary>
		/// Method used to set corresponding DeviceCapability and its status
		/// 
		/// When we Add a Key and Value pair, it means we are also enforcing (implicitly) that we watch this device and will update the 
		/// DeviceStatus of this capability.
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		protected void SetDeviceCapabilityAndStatus(DeviceCapability key, CapabilityStatus value)
		{
			// A new key is stored with a MinValue timestamp and published. Without a TimeProvider,
			// pcNow stays MinValue, so only an actual status change republishes.
			bool bTouched = false;
			PCInstrumentTime pcNow = PCInstrumentTime.MinValue;
			using (m_DeviceCapabilitiesAndStatusLock.EnterWrite())
			{
				if (m_DeviceCapabilitiesAndStatus.ContainsKey(key))
				{
					// Only the presence of TimeProvider is checked; the time itself comes from
					// PCInstrumentTime.Now.
					if (TimeProvider != null)
						pcNow = PCInstrumentTime.Now;

					//update Only if its a change
					if ((m_DeviceCapabilitiesAndStatus[key].CurrentStatus != value) ||
						(pcNow - m_DeviceCapabilitiesAndStatus[key].LastUpdateTime).TotalSeconds > 5.0)
					{
						m_DeviceCapabilitiesAndStatus[key].CurrentStatus = value;
						m_DeviceCapabilitiesAndStatus[key].LastUpdateTime = pcNow;
						bTouched = true;
					}
				}
				else
				{
					m_DeviceCapabilitiesAndStatus.Add(key, new DeviceCapabilityStatus(PCInstrumentTime.MinValue, value));
					bTouched = true;
				}
			}
			if (bTouched)
			{
				PublishOperationalStatus();
			}
		}

		/// <summary>
		/// Publishes only when the key existed, so removing an unknown capability fires nothing.
		/// </summary>
		protected void RemoveDeviceCapability(DeviceCapability key)
		{
			using (m_DeviceCapabilitiesAndStatusLock.EnterWrite())
			{
				if (m_DeviceCapabilitiesAndStatus.ContainsKey(key))
				{
					m_DeviceCapabilitiesAndStatus.Remove(key);
					PublishOperationalStatus();
				}
			}
		}

		/// <summary>
		/// Returns the live table without taking the lock; GetDeviceCapabilitiesAndStatus returns a
		/// copy taken under the read lock.
		/// </summary>
		public Dictionary<DeviceCapability, DeviceCapabilityStatus> GetDeviceOperationalStatus()
		{
			return m_DeviceCapabilitiesAndStatus;
		}
		#endregion

		#region Exclusive Upgrade Mode

        /// <summary>
        /// The array is built under the list lock, so callers can iterate it while the list
        /// changes.
        /// </summary>
        public IEnumerable<IDevice> GetPassThroughDevices()
        {
            lock (m_PassthroughDeviceList)
                return m_PassthroughDeviceList.ToArray();
        }

        /// <summary>
        /// Ignores null. A device whose UID, cast to BaseUID, compares equal with == to one already
        /// held is not added again, even if it is a different object.
        /// </summary>
        public void SetPassThroughDevice(IDevice iPassThroughDevice)
        {
            if (iPassThroughDevice != null)
            {
                //Check for Already Contained
                if (m_PassthroughDeviceList.Find(
                delegate(IDevice d)
                {
                    return ((BaseUID)d.UID) == ((BaseUID)iPassThroughDevice.UID);
                }) == null)
                {
                    //Not Found  -  Add
                    m_PassthroughDeviceList.Add(iPassThroughDevice);
                }
            }
        }

        #endregion

		#region Device Properties
		public virtual void ApplyCleanUpActions(bool bSuccess)
		{

		}
		/// <summary>
		/// Property consumers get a clone, so their edits do not reach the current properties.
		/// </summary>
		public virtual DeviceProperties GetPropertiesCopy()
		{
			return m_CurrentDeviceProperties.Clone();
		}

		public virtual void SetProperties(DeviceProperties deviceProperties)
		{

		}

		/// <summary>
		/// The factory is asked for base DeviceProperties keyed by the current DeviceUID; the 'as
		/// T' cast yields null if that object is not a T.
		/// </summary>
		public virtual T GetDefaultProperties<T>() where T : DeviceProperties
		{
			return PropertyFactory.CreateDefaultProperties<DeviceProperties>(m_CurrentDeviceProperties.DeviceUID) as T;
		}
		/// <summary>
		/// Derived classes implement InitialiseDevice; this public entry point only forwards to it.
		/// </summary>
		public virtual void Initialise()
		{
			InitialiseDevice();
		}

		protected abstract void InitialiseDevice();
		#endregion
		#region Exclusive Mode

		/// <summary>
		/// Under the command write lock, waits up to Device_Communicable.MAXCOMMANDTIMEOUT for the
		/// device to be unlocked, then resets the event to lock it and starts the timer. It returns
		/// false if the wait times out. If an exception occurs, the error is logged, the event ends
		/// up set again (unlocked), and false is returned.
		/// </summary>
		public virtual bool AcquireExclusiveMode()
		{
			bool bRV = false;
			try
			{
				using (m_DeviceCommandLock.EnterWrite())
				{
					if (m_ExclusiveModeLock.WaitOne(Device_Communicable.MAXCOMMANDTIMEOUT))
					{
						m_ExclusiveModeLock.Reset();
						m_ExclusiveLockTimer.Start();
						bRV = true;
					}
				}
			}
			catch (Exception excep)
			{
				WindowsEvent.Log(excep.Message);
				m_ExclusiveModeLock.Reset();
				ReleaseExclusiveMode();
			}
			return bRV;
		}

		/// <summary>
		/// An unsignalled exclusive-mode event means some caller holds exclusive mode.
		/// </summary>
		public bool IsDeviceLocked()
		{
			return !m_ExclusiveModeLock.WaitOne(0);
		}

		private void m_ExclusiveLockTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			m_ExclusiveLockTimer.Stop();
		}

		/// <summary>
		/// Setting the event unlocks the device and lets the next AcquireExclusiveMode waiter
		/// through. The return value is the result of ManualResetEvent.Set, and the timer is left
		/// as it is.
		/// </summary>
		public virtual bool ReleaseExclusiveMode()
		{
			return m_ExclusiveModeLock.Set();
		}

		public bool IsTransceiverLocked()
		{
			return IsDeviceLocked();
		}
		#endregion
		#endregion

		#region Broadcasters
		public Ixmebex.DeviceManager.Interface.CommandSequenceState GetCommandSequenceState()
		{
			return m_eCommandSequenceState;
		}
		/// <summary>
		/// Returns OK only if every capability is OK, so an empty table is also OK; the first
		/// non-OK entry makes the result BAD.
		/// </summary>
		public OperationalStatus GetOperationalStatus()
		{
			OperationalStatus eOpStatus = OperationalStatus.Operational;
			foreach (KeyValuePair<DeviceCapability, DeviceCapabilityStatus> item in m_DeviceCapabilitiesAndStatus)
			{
				if (item.Value.CurrentStatus != CapabilityStatus.Good)
				{
					eOpStatus = OperationalStatus.NonOperational;
					break;
				}
			}
			return eOpStatus;
		}

		public virtual void ReBroadcastDeviceProperties()
		{

		}

		public virtual void Suspend()
		{
			m_bSuspended = true;
		}


		/// <summary>
		/// Falls back to an empty string when there is no container device; every published event
		/// and alarm carries this name as its first parameter.
		/// </summary>
		public virtual string GetComputedDeviceDisplayName()
		{
			string sRV = string.Empty;

			if (m_DeviceContainer != null)
			{
				sRV = m_DeviceContainer.Name;
			}

			return sRV;
		}
		/// <summary>
		/// Stamps this device's UID on the carried properties, fires the delegate and logs any
		/// exception. The modified flags are cleared afterwards even when firing threw or the
		/// arguments were null, but only if a delegate is set.
		/// </summary>
		public void BroadcastDevicePropertyUpdate(DevicePropertyUpdateEventArgs devicePropertyupdateEventArgs)
		{
			if (m_PropertyUpdatedDelegate != null)
			{
				try
				{
					//Null Check before we access devicePropertyUpdateEventArgs
					if (devicePropertyupdateEventArgs != null)
					{
						//Null Check before we access
						if (devicePropertyupdateEventArgs.UpdatedDeviceProperties != null)
						{
							//Set UID in the Device Properties
							devicePropertyupdateEventArgs.UpdatedDeviceProperties.DeviceUID = this.GetDeviceInstanceUID();
							//NOTE: Alternative may be - We obtain m_CurrentDeviceProperties and explicitly set its UID?
						}
						m_PropertyUpdatedDelegate.Fire(this, devicePropertyupdateEventArgs);
					}
				}
				catch (Exception excep)
				{
					WindowsEvent.Log(excep.ToString());
				}
				m_CurrentDeviceProperties.ClearModifiedPropertyFlags();
			}
		}

		public void BroadcastObservations(EventArgs deviceObservationEventArgs)
		{
			// The complement of NONE shares a bit with every non-empty subscription key, so every
			// subscriber group receives the observations.
			BroadcastObservations(deviceObservationEventArgs, ~DeviceSubscriptionTypes.None);
		}
		/// <summary>
		/// Gathers the matching delegates under the read lock and fires them after releasing it, so
		/// a handler can subscribe or unsubscribe, which takes the write lock. For example, a key
		/// of 0b011 matches a mask of 0b010 but not 0b100. Nothing is delivered while the device is
		/// suspended.
		/// </summary>
		public virtual void BroadcastObservations(EventArgs eventArgs, DeviceSubscriptionTypes dst)
		{

			List<SuperDelegate> subscribersList = new List<SuperDelegate>();
			using (m_ObservationSubscriptionsLock.EnterRead())
			{
				if (m_ObservationSubscriptions != null && m_bSuspended == false)
				{
					foreach (KeyValuePair<DeviceSubscriptionTypes, SuperDelegate> pair in m_ObservationSubscriptions)
					{
						if ((pair.Key & dst) != DeviceSubscriptionTypes.None)
						{
							subscribersList.Add(pair.Value);
						}
					}
				}
			}
			foreach (SuperDelegate sd in subscribersList)
			{
				sd.Fire(this, eventArgs);
			}
		}

		#endregion
		#region Device Setup
		/// <summary>
		/// public override method to get the DeviceInstanceUID
		/// </summary>
		/// <returns></returns>
		public DeviceUID GetDeviceInstanceUID()
		{
			return m_DeviceInstanceUID;
		}
		/// <summary>
		/// This is the default implementation to post incoming observations to those peers looking for the notification
		/// Override this method to do things in the Device specific representation of m_ObservationSubscription
		/// </summary>
		/// <param name="iDeviceObservations"></param>
		public void AddDeviceObservation(List<IDataItem> iDeviceObservations)
		{
			// Passes the complement of NONE as the mask, so the observations reach every
			// subscriber group.
			AddDeviceObservation(iDeviceObservations, ~DeviceSubscriptionTypes.None);
		}
		/// <summary>
		/// Null or empty lists do nothing. Each item is buffered only when DoesRequireLogging is
		/// true, but the whole list is always broadcast. Exceptions from buffering or from
		/// subscribers are logged and not rethrown.
		/// </summary>
		public void AddDeviceObservation(List<IDataItem> iDeviceObservations, DeviceSubscriptionTypes dst)
		{
			try
			{
				if ((iDeviceObservations != null) && (iDeviceObservations.Count > 0))
				{
					foreach (IDataItem id in iDeviceObservations)
					{
						if (DoesRequireLogging())
						{
							m_ObservationQueue.Add(id);
						}
					}
					BroadcastObservations(new DeviceObservationEventArgs(iDeviceObservations), dst);
				}
			}
			catch (Exception excep)
			{
				WindowsEvent.Log(excep);
			}
		}

        /// <summary>
        /// True when the device declares IPitchRollHeadingObs, IPitchRollObs or IHeadingObs; only
        /// these devices keep observations for GetObservation to interpolate.
        /// </summary>
        private bool DoesRequireLogging()
        {
            return m_DeviceObservables.Contains(typeof(IPitchRollHeadingObs)) ||
                   m_DeviceObservables.Contains(typeof(IPitchRollObs)) ||
                   m_DeviceObservables.Contains(typeof(IHeadingObs));
            
        }

		/// <summary>
		/// Public property to set/get TimeProvider for Observation time accounting
		/// </summary>
		public ITimeProvider TimeProvider
		{
			// The getter is protected while the setter is public; SetProperties-independent
			// callers set the provider through the setter or through SetTimeSource.
			protected get { return m_TimeProvider; }
			set { m_TimeProvider = value; }
		}

		/// <summary>
		/// Using method 
		/// </summary>
		/// <param name="itp"></param>
		public void SetTimeSource(ITimeProvider itp)
		{
			m_TimeProvider = itp;
		}
		#endregion

		protected void DiagnosticTrace(DiagnosticsTraceType eTraceType, string sDiagnosticMessage)
		{
		}
		#region Publishers
		public bool ReceivingData
		{
			get { return m_bIsReceivingData; }
			set { m_bIsReceivingData = value; }
		}
		/// <summary>
		/// Registers the handler with a rate of 0. It returns false only when the subscription
		/// throws, and that error is logged.
		/// </summary>
		public bool SubscribeTo_DeviceCommands(BaseSuperDelegate handler)
		{
			bool bRV = false;
			try
			{
				if (m_DeviceCommandsDelegate != null)
				{
					m_DeviceCommandsDelegate.SubscribeTo(handler, 0);
					bRV = true;
				}
			}
			catch (Exception excpt)
			{
				WindowsEvent.Log(excpt.Message);
			}
			return bRV;
		}

		public void UnSubscribeTo_DeviceCommands(BaseSuperDelegate handler)
		{
			try
			{
				if (m_DeviceCommandsDelegate != null)
				{
					m_DeviceCommandsDelegate.UnSubscribeTo(handler);

				}
			}
			catch (Exception excpt)
			{
				WindowsEvent.Log(excpt.Message);
			}
		}
		/// <summary>
		/// Subscriptions are keyed by the exact dst value. An existing handler is unsubscribed
		/// first, so a repeat call re-registers it with the new rate. The same handler under two
		/// keys is fired once per matching key on a single broadcast. Always returns true.
		/// </summary>
		public virtual bool SubscribeTo_DeviceObservations(BaseSuperDelegate handler, long nRate, DeviceSubscriptionTypes dst)
		{
			SuperDelegate sDelegate = null;
			using (m_ObservationSubscriptionsLock.EnterWrite())
			{
				if (m_ObservationSubscriptions.ContainsKey(dst))
				{
					sDelegate = m_ObservationSubscriptions[dst];
					sDelegate.UnSubscribeTo(handler);

				}
				else
				{
					sDelegate = new SuperDelegate("m_ObservationSubscriptions<dst,SuperDelegate>");
					m_ObservationSubscriptions.Add(
						dst,
						sDelegate
						);
				}
				sDelegate.SubscribeTo(handler, nRate);
			}
			return true;
		}

		public virtual bool SubscribeTo_DeviceObservations(BaseSuperDelegate handler, long nRate)
		{
			return SubscribeTo_DeviceObservations(
				handler,
				nRate,
				~DeviceSubscriptionTypes.None
				);
		}

		/// <summary>
		/// Drops the key once its last subscriber leaves, so empty delegates are not kept in the
		/// table. An unknown dst is ignored, and the method always returns true.
		/// </summary>
		public virtual bool UnSubscribeTo_DeviceObservations(BaseSuperDelegate handler, DeviceSubscriptionTypes dst)
		{
			using (m_ObservationSubscriptionsLock.EnterWrite())
			{
				if (m_ObservationSubscriptions.ContainsKey(dst))
				{
					SuperDelegate sDelegate = m_ObservationSubscriptions[dst];
					sDelegate.UnSubscribeTo(handler);

					if (sDelegate.SubscriberCount == 0)
					{
						//Remove Key from Dictionary
						m_ObservationSubscriptions.Remove(dst);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Interpolates a value from the buffer at iDI's timestamp. It returns null when the buffer
		/// is empty, and also when anything throws (including a null iDI), after logging the
		/// exception.
		/// </summary>
		public virtual IDataItem GetObservation(IDataItem iDI, ITimeConverter timeConverter)
		{
			IDataItem iRV = null;
			try
			{
				if ((m_ObservationQueue != null) && (m_ObservationQueue.Count > 0))
				{
					iRV = m_ObservationQueue.GetInterpolatedValue(iDI.TimeStamp, timeConverter);
				}
			}
			catch (Exception excep)
			{
				WindowsEvent.Log(excep);
			}
			return iRV;
		}
		/// <summary>
		/// Since m_DeviceCommandsDelegate is Not MessageProcessor.DataItem aware, we just use
		/// param1 and param2 or null == sCommand
		/// </summary>
		/// <param name="sCommand">The Command to publish to those interested in it</param>
		protected void PublishCommandToBeScheduled(DeviceUID deviceUID, string sCommand, int nMaxWait)
		{
			if (m_DeviceCommandsDelegate != null)
			{
				//Null Sender -  We might want to send Device Initialization Commands to the Hardware Discoverer
				// and we are not sure if someone has subscribed to this Device (UID) Yet
				m_DeviceCommandsDelegate.Fire(null, new DeviceCommandEventArgs(deviceUID, sCommand, nMaxWait));
			}
		}

		/// <summary>
		/// The event carries only this device's UID; nothing fires if no delegate was passed to the
		/// constructor.
		/// </summary>
		public void NotifyInitialisationComplete()
		{
			if (m_InitialisationCompleteDelegate != null)
			{
				m_InitialisationCompleteDelegate.Fire(this, new InitialisationCompleteEventArgs(m_DeviceInstanceUID));
			}
		}
		/// <summary>
		/// The overall status argument is always UNINITIALISED. The per-capability detail travels
		/// in a new dictionary copied under the read lock, whose DeviceCapabilityStatus values are
		/// the same objects held in the table.
		/// </summary>
		public virtual void PublishOperationalStatus()
		{
			if (m_bDeviceRunning == false)
			{
				return;
			}
			if (m_OperationalStatusChangedDelegate != null)
			{
				m_OperationalStatusChangedDelegate.Fire(this, new OperationalStatusChangedEventArgs(m_DeviceInstanceUID, OperationalStatus.Unknown, GetDeviceCapabilitiesAndStatus()));
			}
		}
		/// <summary>
		/// Maps the overall status onto every capability and goes through SetAllCapabilityStates,
		/// so a publish happens only when some capability actually changes; an unmapped value
		/// becomes NOT_READY.
		/// </summary>
		public virtual void PublishOperationalStatus(OperationalStatus status)
		{
			if (m_bDeviceRunning == false)
			{
				return;
			}

			CapabilityStatus cStatus = CapabilityStatus.Unknown;
			switch (status)
			{
				case OperationalStatus.NonOperational:
					{
						cStatus = CapabilityStatus.Bad;
						break;
					}
				case OperationalStatus.Operational:
					{
						cStatus = CapabilityStatus.Good;
						break;
					}
				case OperationalStatus.Unknown:
					{
						cStatus = CapabilityStatus.Unknown;
						break;
					}
			}
			SetAllCapabilityStates(cStatus);
		}

		public Dictionary<DeviceCapability, DeviceCapabilityStatus> GetDeviceCapabilitiesAndStatus()
		{
			Dictionary<DeviceCapability, DeviceCapabilityStatus> capabilitiesAndStatus = new Dictionary<DeviceCapability, DeviceCapabilityStatus>();
			using (m_DeviceCapabilitiesAndStatusLock.EnterRead())
			{
				foreach (KeyValuePair<DeviceCapability, DeviceCapabilityStatus> pair in m_DeviceCapabilitiesAndStatus)
				{
					capabilitiesAndStatus.Add(pair.Key, pair.Value);
				}
			}
			return capabilitiesAndStatus;
		}

		/// <summary>
		/// The display name always comes first and param is appended only when non-empty. The
		/// trailing -1 fills the slot where PublishCommandSequenceEvent passes its state.
		/// </summary>
		public void PublishEvent(DeviceEvents eventID, string param)
		{
			if (m_bDeviceRunning == false)
			{
				return;
			}

			//Null Check
			//m_EventsDelegate could be null if SetEventsDelegate is not yet called.
			if (m_EventsDelegate != null)
			{
				String sDeviceDisplayName = GetComputedDeviceDisplayName();
				List<string> psList = new List<string>();
				psList.Add(sDeviceDisplayName);
				if(!String.IsNullOrEmpty(param))
					psList.Add(param);
				m_EventsDelegate.Fire(this, new DeviceEventEventArgs(m_DeviceInstanceUID, eventID, psList, -1));
			}
		}

		/// <summary>
		/// Does the Device Specific command(s) being sent SchedularDevice
		/// related work of publishing Device Events - corresponding to Device command sequence.
		/// </summary>
		public void PublishCommandSequenceEvent(CommandSequenceState status, string sStateDescription, bool bForce = false, bool bPublishState = true)
		{
			// bForce lets a state through after the device has stopped running.
			if (!m_bDeviceRunning && bForce == false)
			{
				return;
			}

			//Skip Device State Publishing if Requested!!
			if (bPublishState == false)
			{
				// Returns before m_eCommandSequenceState is updated, so a skipped state does not
				// count as the last one for repeat checks.
				return;
			}

			//Push Abort --> Idle transition while DeviceSuspended
			if (m_bSuspendCommandSequenceState_Started_WithCancel && (status == CommandSequenceState.Started_WithCancel))
			{
				//Force Idle instead
				status = CommandSequenceState.Idle;
			}
			// Repeats of a state are dropped except for COMPLETED and CANCELLATION_STARTED. For
			// example, IDLE sent twice publishes once. The stored state is updated even when no
			// events delegate is set.
			if (m_eCommandSequenceState != status
				|| (status == CommandSequenceState.Finished_OK)   // Always publish these states, even if unchanged.
				|| (status == CommandSequenceState.Started_WithCancel))
			{
				m_eCommandSequenceState = status;
				//NULL Check
				//m_EventsDelegate could be null if SetEventsDelegate is not yet called.

				//Post Command Sequence Event
				if (m_EventsDelegate != null)
				{
					String sDeviceDisplayName = GetComputedDeviceDisplayName();
					List<String> sPublishList = new List<String>();
					sPublishList.Add(sDeviceDisplayName);
					sPublishList.Add(sStateDescription);

					// Every state maps to COMMAND_SEQUENCE_STARTED except CALIBRATION_COMPLETED
					// and CANCELLATION_COMPLETED, which map to COMMAND_SEQUENCE_ENDED; the numeric
					// state is sent as the last argument.
					DeviceEvents de = DeviceEvents.COMMAND_SEQUENCE_STARTED;

					if (status == CommandSequenceState.Finished_OK ||
						status == CommandSequenceState.Cancelled)
					{
						de = DeviceEvents.COMMAND_SEQUENCE_ENDED;
					}
					m_EventsDelegate.Fire(this, new DeviceEventEventArgs(m_DeviceInstanceUID, de, sPublishList, (int)status));

				}
			}
		}

		/// <summary>
		/// Inserts the display name at the front of the caller's own list, so the list passed in is
		/// modified; a null list is replaced by a new one.
		/// </summary>
		public void PublishEvent(DeviceEvents eventID, List<string> paramslist)
		{
			if (m_bDeviceRunning == false)
			{
				return;
			}
			//Null Check
			//m_EventsDelegate could be null if SetEventsDelegate is not yet called.
			if (m_EventsDelegate != null)
			{
				String sDeviceDisplayName = GetComputedDeviceDisplayName();
				if (paramslist == null)
					paramslist = new List<String>();
				paramslist.Insert(0, sDeviceDisplayName);
				m_EventsDelegate.Fire(this, new DeviceEventEventArgs(m_DeviceInstanceUID, eventID, paramslist, -1));
			}
		}

		public void PublishEvent(DeviceEvents nEventID)
		{
			if (m_bDeviceRunning == false)
			{
				return;
			}
			//Null Check
			//m_EventsDelegate could be null if SetEventsDelegate is not yet called.
			if (m_EventsDelegate != null)
			{
				String sDeviceDisplayName = GetComputedDeviceDisplayName();
				List<string> psList = new List<string>();
				psList.Insert(0, sDeviceDisplayName);
				m_EventsDelegate.Fire(this, new DeviceEventEventArgs(m_DeviceInstanceUID, nEventID, psList, -1));
			}
		}

		/// <summary>
		/// The first report of an alarm always publishes, and later reports publish only when the
		/// state differs from the stored one. The state is recorded even when no alarms delegate is
		/// set, so a change made before SetAlarmsDelegate is never sent.
		/// </summary>
		public virtual void PublishAlarm(DeviceAlarms eAlarmUID, DeviceAlarmState eState)
		{
			if (m_bDeviceRunning == false)
			{
				return;
			}

			DeviceAlarmState eOldState;
			bool bPublish = false;
			
            if (m_AlarmsStates.ContainsKey(eAlarmUID))
			{
				eOldState = m_AlarmsStates[eAlarmUID];

				if (eOldState != eState)
				{
					m_AlarmsStates[eAlarmUID] = eState;
					bPublish = true;
				}
			}
			else
			{
				m_AlarmsStates.Add(eAlarmUID, eState);
				bPublish = true;
			}

			if (bPublish)
			{
				List<string> sParams = new List<string>();
				string sDeviceUniqueName = GetComputedDeviceDisplayName();
				sParams.Add(sDeviceUniqueName);

				// For these two alarm IDs, each accepted change also increments the alarms usage
				// counter for this device, whether or not a delegate is set.
				if ((int)eAlarmUID == 2100 || (int)eAlarmUID == 2101)
				{
					Ixmebex.UsageCounters.UsageCounterManager.IncrementCounter(Ixmebex.UsageCounters.Category.Alarms, 
															new List<Ixmebex.UsageCounters.NameValue>{new Ixmebex.UsageCounters.NameValue("Device", sDeviceUniqueName, Ixmebex.UsageCounters.Type.STRING)},
															1, false);
				}

				//Null Check
				//m_AlarmsDelegate could be null if SetAlarmsDelegate is not yet called.
				if (m_AlarmsDelegate != null)
				{
					m_AlarmsDelegate.Fire(this, new DeviceAlarmEventArgs(
						m_DeviceInstanceUID, eAlarmUID, eState, sParams));
				}
			}			
		}

		/// <summary>
		/// No repeat check. The state is recorded and published only when an alarms delegate is
		/// set, so calls made before SetAlarmsDelegate leave m_AlarmsStates untouched.
		/// </summary>
		public virtual void PublishAlarm(DeviceAlarms eAlarmUID, DeviceAlarmState eState, List<string> sParams)
		{
			if (m_bDeviceRunning == false)
			{
				return;
			}

			//Null Check
			//m_AlarmsDelegate could be null if SetAlarmsDelegate is not yet called.
			if (m_AlarmsDelegate != null)
			{
				m_AlarmsStates[eAlarmUID] = eState;

				m_AlarmsDelegate.Fire(this, new DeviceAlarmEventArgs(m_DeviceInstanceUID,
																	eAlarmUID, eState, sParams));
			}
		}

		/// <summary>
		/// Stores the caller's SuperDelegate instance, so every event from this device fires on
		/// that shared object; the ref parameter is only read.
		/// </summary>
		public void SetEventsDelegate(ref SuperDelegate EventsDelegate)
		{
			m_EventsDelegate = EventsDelegate;
		}

		/// <summary>
		/// Until this is called, both PublishAlarm overloads send nothing; the two-argument one
		/// still records states.
		/// </summary>
		public void SetAlarmsDelegate(ref SuperDelegate AlarmsDelegate)
		{
			m_AlarmsDelegate = AlarmsDelegate;
		}

		/// <summary>
		/// Clears the flags without broadcasting, for example after an AddDeviceObservables call
		/// that suppressed its broadcast.
		/// </summary>
		public virtual void ClearCurrentPropertyModifiedFlags()
		{
			m_CurrentDeviceProperties.ClearModifiedPropertyFlags();
		}

		#endregion

		#region IDevice Members

		/// <summary>
		/// Abstract members that each concrete device implements for operator responses, XML
		/// persistence, applying settings and shutdown.
		/// </summary>
		public abstract void Ignore();

		public abstract void Retry();

		public abstract void Fail();

		public abstract bool Load(System.Xml.XmlElement e);

		public abstract bool Save(System.Xml.XmlDocument doc, ref XmlElement SettingsElement);

		public abstract bool SaveDeviceTemplateData(System.Xml.XmlDocument doc, ref XmlElement SettingsElement);

		public abstract bool Apply();

		public abstract void ShutDown();

		#endregion
	}
