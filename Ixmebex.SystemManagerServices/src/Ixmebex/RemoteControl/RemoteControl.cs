/*
 * Receives XML requests from the RCD link, checks each request's protocol version, sends each
 * child command to the get, set, add, remove or action processor, and transmits one XML reply per
 * request. All state is static, so every instance shares the same managers, processors, link and
 * job state. Subscribe stores the managers, wires the processors and registers for job,
 * reference-frame and device events. When the job turns on, or when an RCD frame appears or
 * disappears, UpdateRCDDeviceAvailability re-resolves the RCD device under a write lock. It then
 * rebinds the request handler and creates or removes the asynchronous status output, which sends
 * its documents back through TransmitReturnDoc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.SystemManager;
using Ixmebex.DeviceManager.RCDInterface;
using Ixmebex.Observations;
using Ixmebex.EventModel;
using Ixmebex.DeviceManager.SystemStatusInterface;
using Ixmebex.AlarmModel;
using Ixmebex.Time;

using Ixmebex.NTracker;
using Ixmebex.Scheduler;
using Ixmebex.FilterMgr;


using Ixmebex.NReferenceFrame;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.RemoteControl
{
	/// <summary>
	/// Returning null from InitializeLifetimeService gives the remoting lease no expiry, so a
	/// remote client can keep calling this object as long as any reference remains.
	/// </summary>
	public class RemoteControl : MarshalByRefObject, IRemoteControl, IDisposable
	{
		private static Ixmebex.Time.ITimeProvider	m_TimeProvider = null;

		private static Ixmebex.NTracker.ITrackerCore	m_TrackerCore = null;
		private static Ixmebex.Scheduler.IScheduler	m_SchedulerCore = null;
		private static Ixmebex.DeviceManager.Interface.IDeviceProvider	m_DeviceManagerCore = null;
		private static Ixmebex.SystemManager.IJobFileManager	m_JobFileManager = null;
		private static Ixmebex.NReferenceFrame.IReferenceFrameManager	m_ReferenceFrameManager = null;

		private static Ixmebex.FilterMgr.IFilterManager	m_FilterManager = null;
		private static Ixmebex.TrackerObservations.IObservationManager m_ObservationManager = null;
		private static Ixmebex.EventModel.IEventManager m_EventManager = null;
		private static Ixmebex.AlarmModel.IAlarmManager m_AlarmManager = null;
		/// <summary>
		/// Subscribe sets this component identity; LogUserTransaction raises every remote-control
		/// log event under it.
		/// </summary>
		private static Ixmebex.UID.DataObjectUID	m_ComponentUIDForEvents = null;

		/// <summary>
		/// Mirrors the job file manager's state as the events report it; the device and frame
		/// handlers only react while it is On.
		/// </summary>
		private static JobState m_LocalJobState = JobState.UnLoaded;

		/// <summary>
		/// This field is written only inside UpdateRCDDeviceAvailability under the write lock;
		/// UnSubscribe also takes the write lock before detaching the data handler from it.
		/// </summary>
		private static IRCD			m_RCDInterface = null;
		// Reader-writer lock permits concurrent read accesses to m_RCDInterface, and exclusive write access
		private static LevelledReaderWriterLockSlim m_RCDInterfaceLock = new LevelledReaderWriterLockSlim(10d, "m_RCDInterfaceLock");

		/// <summary>
		/// Exists only while an RCD device is resolved; UpdateRCDDeviceAvailability creates it and
		/// clears it.
		/// </summary>
		private static AsyncStatusOutput m_AsyncStatusOutput = null;

		/// <summary>
		/// The processors are built once per process and wired in Subscribe; each appends its
		/// results into the reply document it is given.
		/// </summary>
		private static GetCommandProcessor		m_GetCommandProcessor = new GetCommandProcessor();
		private static SetCommandProcessor		m_SetCommandProcessor = new SetCommandProcessor();
		private static AddCommandProcessor		m_AddCommandProcessor = new AddCommandProcessor();
		private static RemoveCommandProcessor	m_RemoveCommandProcessor = new RemoveCommandProcessor();
		private static ActionCommandProcessor	m_DeviceActionCommandProcessor = new ActionCommandProcessor();

		/// <summary>
		/// Only JobState.Loaded counts, so Opening or Opened report false.
		/// </summary>
		public bool IsJobLoaded { get { return (m_LocalJobState == JobState.Loaded); } }

		public RemoteControl()
		{
		}

		#region IDisposable
		void IDisposable.Dispose()
		{
		}
		#endregion

		#region Interface
		public void Subscribe(DataObjectUID componentUIDForEvents, ITrackerCore trackerCore, IScheduler schedulerCore, IDeviceProvider deviceManagerCore, Ixmebex.SystemManager.IJobFileManager iJFM, IEventManager iEventManager,
			IAlarmManager iAlarmManager, ITimeProvider timeProvider, Ixmebex.NLogger.ILoggerCore iLog)
		{
			m_ComponentUIDForEvents = componentUIDForEvents;
			m_AlarmManager = iAlarmManager;
			m_EventManager = iEventManager;
			m_TrackerCore = trackerCore;
			m_SchedulerCore = schedulerCore;
			m_DeviceManagerCore = deviceManagerCore;
			m_JobFileManager = iJFM;
			m_TimeProvider = timeProvider;

			// These three managers come from the tracker core, so trackerCore must be non-null or
			// Subscribe throws before any wiring is done.
			m_ReferenceFrameManager = m_TrackerCore.TrackerInterface.ReferenceFrameManagerInterface;
			m_FilterManager = m_TrackerCore.TrackerInterface.FilterManagerInterface;
			m_ObservationManager = m_TrackerCore.TrackerInterface.ObservationManagerInterface;

			// An exception in this block is only logged, and the frame and device subscriptions
			// below still run.
			try {
				m_GetCommandProcessor.Subscribe(m_ReferenceFrameManager,
													m_DeviceManagerCore,
													m_JobFileManager,
													m_SchedulerCore.GetIFSchedulerConfig(),
													m_TrackerCore.TrackerInterface.EnvironmentalManagerInterface,
													m_TrackerCore.TrackerInterface.GeodesyManagerInterface
													);
				m_SetCommandProcessor.Subscribe(m_ReferenceFrameManager,
													m_DeviceManagerCore,
													m_JobFileManager,
													m_SchedulerCore.GetIFSchedulerConfig(),
													m_TrackerCore.TrackerInterface.EnvironmentalManagerInterface,
													timeProvider,
													iLog,
													m_TrackerCore,
													m_EventManager
													);
				m_AddCommandProcessor.Subscribe(m_ReferenceFrameManager,
													m_DeviceManagerCore,
													m_JobFileManager,
													m_TrackerCore.TrackerInterface.EnvironmentalManagerInterface
													);
				m_RemoveCommandProcessor.Subscribe(m_ReferenceFrameManager,
													m_DeviceManagerCore,
													m_JobFileManager
													);
				m_DeviceActionCommandProcessor.Subscribe(m_ReferenceFrameManager,
													m_DeviceManagerCore,
													m_JobFileManager,
													m_SchedulerCore,
													m_TrackerCore.TrackerInterface.EnvironmentalManagerInterface);
				// These job events are registered without a matching removal first, so calling
				// Subscribe twice would register them twice.
				m_JobFileManager.SubscribeTo_JobStateChanged(JobStateChangedHandler);
				m_JobFileManager.SubscribeTo_JobNameChanged(JobNameChangedHandler);

				// Each processor gets a back-reference to this instance, so properties such as the
				// async output flags are read and written through this object.
				m_GetCommandProcessor.RemoteControl = this;
				m_SetCommandProcessor.RemoteControl = this;
				m_AddCommandProcessor.RemoteControl = this;
				m_RemoveCommandProcessor.RemoteControl = this;
				m_DeviceActionCommandProcessor.RemoteControl = this;
				
			}
			catch (Exception e) {
				WindowsEvent.Log(e);
			}

			// Each handler is removed before it is added, so a repeated Subscribe leaves exactly
			// one registration instead of two.
			try {
				m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
				m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
				m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
				m_DeviceManagerCore.UnSubscribeTo_DeviceInstanceReady(DeviceInstanceReadyHandler);
				m_ReferenceFrameManager.SubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler, 0);
				m_ReferenceFrameManager.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0);
				m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0);
				m_DeviceManagerCore.SubscribeTo_DeviceInstanceReady(DeviceInstanceReadyHandler, 0);
			}
			catch (Exception e) {
				WindowsEvent.Log(e);
				// A failure here ends Subscribe before the job-state replay below.
				return;
			}

			// If a job is already on when subscribing, no state-change event will arrive, so the
			// handlers are called directly to resolve the RCD device straight away.
			try {
				JobState js = m_JobFileManager.JobState;
				if (js == JobState.Loaded) {
					JobStateChangedHandler(this, new List<EventArgs>() { new JobStateChangedEventArgs(js) });
					JobNameChangedHandler(this, new List<EventArgs>() { new JobNameChangedEventArgs(m_JobFileManager.LastJobName) });
				}
			}
			catch (Exception e) {
				WindowsEvent.Log(e);
				return;
			}
		}

		/// <summary>
		/// The processors are detached first. The RCD request handler is then removed under the
		/// write lock, and the manager subscriptions last; a failure among those is logged and
		/// leaves the rest registered.
		/// </summary>
		public void UnSubscribe()
		{
			m_GetCommandProcessor.UnSubscribe();
			m_SetCommandProcessor.UnSubscribe();
			m_AddCommandProcessor.UnSubscribe();
			m_RemoveCommandProcessor.UnSubscribe();
			m_DeviceActionCommandProcessor.UnSubscribe();

			using (m_RCDInterfaceLock.EnterWrite(33000))
			{
				if (m_RCDInterface != null) {
					m_RCDInterface.UnSubscribeTo_RemoteControlData(RemoteControlDataHandler);
				}
				DeleteAsyncStatusOutput();
			}
			try {
				m_DeviceManagerCore.UnSubscribeTo_DeviceInstanceReady(DeviceInstanceReadyHandler);
				m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
				m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
				m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
				m_JobFileManager.UnSubscribeTo_JobStateChanged(JobStateChangedHandler);
				m_JobFileManager.UnSubscribeTo_JobNameChanged(JobNameChangedHandler);
			}
			catch (Exception e) {
				WindowsEvent.Log(e);
			}
		}
		#endregion

		#region Internal
		/// <summary>
		/// UpdateRCDDeviceAvailability calls this each time it finds an RCD device. The output rate
		/// comes from AsyncOutputInterval, which is 0 when no RCD properties are found.
		/// </summary>
		private void CreateAsyncStatusOutput()
		{
			try {
				m_AsyncStatusOutput = new AsyncStatusOutput();
				m_AsyncStatusOutput.RemoteControl = this;
				m_AsyncStatusOutput.SetOutputRate(AsyncOutputInterval);
				// Async status documents go out through TransmitReturnDoc, the same path the
				// request replies use.
				m_AsyncStatusOutput.SetTransmitAsyncAction(
					new Action<XmlDocument>(TransmitReturnDoc));
				m_AsyncStatusOutput.Subscribe(m_TrackerCore, 
												m_DeviceManagerCore,
												m_EventManager,
												m_AlarmManager);
			}
			catch (Exception e) {
				WindowsEvent.Log(e);
			}
		}

		/// <summary>
		/// Unsubscribes the output before dropping the reference; calling it when nothing exists
		/// does nothing.
		/// </summary>
		private void DeleteAsyncStatusOutput()
		{
			if (m_AsyncStatusOutput != null) {
				m_AsyncStatusOutput.UnSubscribe();
				m_AsyncStatusOutput = null;
			}
		}
		#endregion

		#region Event Handlers
		public override object InitializeLifetimeService()
		{	// No Initialise Lifetime Services, we want it running until
			// all references are removed, which means it will hang around
			// forever.
			return null;
		}

		public void JobNameChangedHandler(object sender, IList<EventArgs> eaList)
		{
			foreach (EventArgs ea in eaList) {
			}
		}

		/// <summary>
		/// Only a change to On triggers device resolution; every other state is just recorded.
		/// </summary>
		public void JobStateChangedHandler(object sender, IList<EventArgs> eaList)
		{
			foreach (EventArgs ea in eaList) {
				try {
					// An argument that is not a JobStateChangedEventArgs makes the cast yield
					// null, so reading State throws; the catch logs it and m_LocalJobState keeps
					// its previous value.
					m_LocalJobState = (ea as JobStateChangedEventArgs).State;

					switch (m_LocalJobState) {
						case JobState.Loaded:
							UpdateRCDDeviceAvailability();
							break;
						case JobState.UnLoading:
							break;
						case JobState.UnLoaded:
							break;
						case JobState.Loading:
							break;
					}
				}
				catch (Exception e) {
					WindowsEvent.Log(e);
				}
			}
		}

		public void DeviceInstanceReadyHandler(object sender, IList<EventArgs> eaList)
		{
			// The flag gathers a whole batch into at most one UpdateRCDDeviceAvailability call,
			// for example three RCD-ready events in one list give a single refresh.
			bool flag = false;
			foreach (EventArgs ea in eaList) {
				try {
					DeviceInstanceReadyEventArgs diea = ea as DeviceInstanceReadyEventArgs;
					if (diea != null) {
						if (m_LocalJobState == JobState.Loaded) {
							if (diea.InstanceUID is RCDDeviceUID)
								flag = true;
						}
					}
				}
				catch (Exception e) {
					WindowsEvent.Log(e);
				}
			}
			// Runs after the loop so the refresh happens once per batch, outside the per-item try.
			if (flag) UpdateRCDDeviceAvailability();
		}

		public void ReferenceFrameAddedHandler(object sender, IList<EventArgs> eaList)
		{
			bool flag = false;
			foreach (EventArgs ea in eaList) {
				try {
					ReferenceFrameAddedEventArgs rfae = ea as ReferenceFrameAddedEventArgs;
					if (m_LocalJobState == JobState.Loaded) {
						if (rfae.UID is RCDDeviceUID)
							flag = true;
					}
				}
				catch (Exception e) {
					WindowsEvent.Log(e);
				}
			}
			if (flag) UpdateRCDDeviceAvailability();
		}

		/// <summary>
		/// A delete-all event always triggers a refresh; a targeted delete triggers one only when
		/// at least one of its UIDs is an RCD frame. The refresh then finds no RCD frame and tears
		/// down the link and async output.
		/// </summary>
		public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
		{
			bool flag = false;
			foreach (EventArgs ea in eaList) {
				try {
					ReferenceFrameDeletedEventArgs rfda = ea as ReferenceFrameDeletedEventArgs;
					ReferenceFrameDeletedAllEventArgs rfdaEA = ea as ReferenceFrameDeletedAllEventArgs;
					// The inner loop stops at the first RCD UID, because one match is enough to
					// require a refresh.
					if (rfda != null) {
						bool found = false;
						foreach (ReferenceFrameUID frameUID in rfda.UIDs) {
							if (frameUID is RCDDeviceUID) {
								found = true;
								break;
							}
						}
						if (found) flag = true;
					}
					else if (rfdaEA != null) flag = true;
				}
				catch (Exception e) {
					WindowsEvent.Log(e);
				}
			}
			if (flag) UpdateRCDDeviceAvailability();
		}

		public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
		{
			foreach (EventArgs ea in eaList) {
				try {
					ReferenceFrameChangedEventArgs rfsea = ea as ReferenceFrameChangedEventArgs;
					if (rfsea.UID is RCDDeviceUID) {
						if (((long)rfsea.ModifiedField & (long)ReferenceFramePropertyField.eENABLED) != 0) {
						}
						else if ((((long)rfsea.ModifiedField & (long)ReferenceFramePropertyField.OperationalStatus) != 0)) {
						}
					}
				}
				catch (Exception e) {
					WindowsEvent.Log(e);
				}
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Only the first RCD frame returned by the reference frame manager is consulted; with no
		/// RCD frame the getter returns false.
		/// </summary>
		public bool RCDEnabled {
			get
			{
				bool enabled = false;
				List<ReferenceFrameUID> referenceFrames = m_ReferenceFrameManager.GetAllReferenceFrames();
				foreach (ReferenceFrameUID frameUID in referenceFrames) {
					if (frameUID is RCDDeviceUID) {
						enabled = ((m_DeviceManagerCore.GetDevice(frameUID as DeviceUID) as IRCD).GetRCDProperties().RCDEnabled);
						break;
					}
				}
				return enabled;
			}
			set
			{
				// The change is pushed through the device property controller; with no RCD frame
				// the list stays empty and an empty update is sent.
				List<ReferenceFrameUID> referenceFrames = m_ReferenceFrameManager.GetAllReferenceFrames();
				List<RCDProperties> d = new List<RCDProperties>();
				foreach (ReferenceFrameUID frameUID in referenceFrames) {
					if (frameUID is RCDDeviceUID) {
						RCDProperties props = (m_DeviceManagerCore.GetDevice(frameUID as DeviceUID) as IRCD).GetRCDProperties();
						props.RCDEnabled = value;
						d.Add(props);
						break;
					}
				}
				m_DeviceManagerCore.GetPropertyController().UpdateDeviceProperties<RCDProperties>(d);
			}
		}

		/// <summary>
		/// The three position flags feed one output mode, so each setter recomputes the mode after
		/// changing its flag.
		/// </summary>
		public bool AsyncGeographicPositionOutputEnabled {
			get
			{
				return GetRCDProperties()?.AsyncGeographicPositionOutputEnabled ?? false;
			}
			set
			{
				RCDProperties p = GetRCDProperties();
				if (p != null) p.AsyncGeographicPositionOutputEnabled = value;
				UpdateAsyncPositionoutputMode();
			}
		}

		public bool AsyncGridPositionOutputEnabled {
			get
			{
				return (GetRCDProperties()?.AsyncGridPositionOutputEnabled ?? false);
			}
			set
			{
				RCDProperties p = GetRCDProperties();
				if (p != null) p.AsyncGridPositionOutputEnabled = value;
				UpdateAsyncPositionoutputMode();
			}
		}

		public bool AsyncShipRelativePositionOutputEnabled {
			get
			{
				return (GetRCDProperties()?.AsyncShipGridPositionOutputEnabled ?? false);
			}
			set
			{
				RCDProperties p = GetRCDProperties();
				if (p != null) p.AsyncShipGridPositionOutputEnabled = value;
				UpdateAsyncPositionoutputMode();
			}
		}

		/// <summary>
		/// Precedence is geographic, then grid, then ship-relative. For example, with both
		/// geographic and grid enabled the mode becomes GeographicPosition; with none enabled it
		/// becomes None. Each branch calls GetRCDProperties again, which scans the frames again.
		/// </summary>
		private void UpdateAsyncPositionoutputMode()
		{
			if (m_AsyncStatusOutput == null) return;
			if (GetRCDProperties()?.AsyncGeographicPositionOutputEnabled ?? false) {
				m_AsyncStatusOutput.PositionOutputStatus.OutputMode = Position_OutputMode.Geographic;
			}
			else if (GetRCDProperties()?.AsyncGridPositionOutputEnabled ?? false) {
				m_AsyncStatusOutput.PositionOutputStatus.OutputMode = Position_OutputMode.Projected;
			}
			else if (GetRCDProperties()?.AsyncShipGridPositionOutputEnabled ?? false) {
				m_AsyncStatusOutput.PositionOutputStatus.OutputMode = Position_OutputMode.ShipRelative;
			}
			else {
				m_AsyncStatusOutput.PositionOutputStatus.OutputMode = Position_OutputMode.None;
			}
		}

		public bool AsyncDeviceStatusOutputEnabled {
			get
			{
				return (GetRCDProperties()?.AsyncDeviceStatusOutputEnabled ?? false);
			}
			set
			{
				RCDProperties p = GetRCDProperties();
				if (p != null) p.AsyncDeviceStatusOutputEnabled = value;
			}
		}

		public bool SmsSubscriptionEnabled {
			get
			{
				return (GetRCDProperties()?.SmsSubscriptionEnabled ?? false);
			}
			set
			{
				RCDProperties p = GetRCDProperties();
				if (p != null) p.SmsSubscriptionEnabled = value;
			}
		}

		public bool AsyncAlarmOutputEnabled {
			get
			{
				return (GetRCDProperties()?.AsyncAlarmOutputEnabled ?? false);
			}
			set
			{
				RCDProperties p = GetRCDProperties();
				if (p != null) p.AsyncAlarmOutputEnabled = value;
			}
		}

		public bool AsyncEventOutputEnabled {
			get
			{
				return (GetRCDProperties()?.AsyncEventOutputEnabled ?? false);
			}
			set
			{
				RCDProperties p = GetRCDProperties();
				if (p != null) p.AsyncEventOutputEnabled = value;
			}
		}

		/// <summary>
		/// The getter returns 0 when no RCD properties are found.
		/// </summary>
		public int AsyncOutputInterval {
			get
			{
				return GetRCDProperties()?.AsyncOutputInterval ?? 0;
			}
			set
			{
				RCDProperties p = GetRCDProperties();
				if (p != null) p.AsyncOutputInterval = value;
				// Also pushes the new rate to a live async output; with no output only the
				// property is changed.
				m_AsyncStatusOutput?.SetOutputRate(value);
			}
		}

		public static ITimeProvider TimeProvider {
			get
			{
				return m_TimeProvider;
			}
		}

		public void SetCasiusState(bool bCasiusOn)
		{
			m_AsyncStatusOutput?.SetCasiusState(bCasiusOn);
		}
		#endregion

		#region Private
		/// <summary>
		/// Returns null when there is no RCD frame, when the device is not an IRCD, or when the
		/// lookup throws (which is logged). Every nullable property above relies on this.
		/// </summary>
		private RCDProperties GetRCDProperties()
		{
			RCDProperties props = null;
			try {
				List<ReferenceFrameUID> referenceFrames = m_ReferenceFrameManager.GetAllReferenceFrames();
				foreach (ReferenceFrameUID frameUID in referenceFrames) {
					if (frameUID is RCDDeviceUID) {
						// The null-conditional keeps a device that is not an IRCD from throwing,
						// so props stays null in that case.
						props = (m_DeviceManagerCore.GetDevice(frameUID as DeviceUID) as IRCD)?.GetRCDProperties();
						break;
					}
				}
			}
			catch (Exception e) {
				WindowsEvent.Log(e);
			}
			return props;
		}

		/// <summary>
		/// Called on job start and on RCD frame or device changes. It picks the first RCD frame,
		/// binds its device as the link, re-registers the request handler and rebuilds the async
		/// output. With no RCD frame it clears the link and removes the output.
		/// </summary>
		private void UpdateRCDDeviceAvailability()
		{
			// The write lock makes the lookup, the field assignment and the handler
			// re-registration one step with respect to other lock holders.
			using (m_RCDInterfaceLock.EnterWrite(33000))
			{
				try {
					if (m_RCDInterface != null) m_RCDInterface.UnSubscribeTo_RemoteControlData(RemoteControlDataHandler);
					bool found = false;
					List<ReferenceFrameUID> referenceFrames = m_ReferenceFrameManager.GetAllReferenceFrames();
					foreach (ReferenceFrameUID frameUID in referenceFrames) {
						if (frameUID is RCDDeviceUID) {
							// m_RCDInterface is assigned before the null check, so a device that
							// is not an IRCD leaves the field null and takes the else branch.
							m_RCDInterface = (m_DeviceManagerCore.GetDevice(frameUID as DeviceUID) as IRCD);
							found = true;
							break;
						}
					}
					if (found && m_RCDInterface != null) {
						try {
							// Removing before adding keeps exactly one registration when this runs
							// repeatedly for the same device.
							m_RCDInterface.UnSubscribeTo_RemoteControlData(RemoteControlDataHandler);
							m_RCDInterface.SubscribeTo_RemoteControlData(RemoteControlDataHandler);

							DeleteAsyncStatusOutput();
							CreateAsyncStatusOutput();
						}
						catch (Exception e) {
							WindowsEvent.Log(e);
						}
					}
					else {
						m_RCDInterface = null;
						DeleteAsyncStatusOutput();
					}
				}
				catch (Exception e) {
					WindowsEvent.Log(e);
				}
			}
		}

		/// <summary>
		/// System.Version compares component by component. If our version were 4.1.0, a request
		/// saying 4.0.5 would pass and 4.2.0 would fail. An unset build part counts lower than
		/// zero, so "4.1" is below "4.1.0". A malformed string makes the constructor throw, and the
		/// caller records that as an exception error.
		/// </summary>
		private bool ProtocolVersionIsGood(string externalSystemVersion)
		{
			// Expecting protocol versions of the form Major.Minor.Revision  (e.g 4.1.0)
			Version exV = new Version(externalSystemVersion);
			Version ourV = new Version(XmlLabels.ProtocolVersionValue);

			return (ourV >= exV);
		}

		/// <summary>
		/// Each event argument is one request and gets its own reply document. The reply skeleton,
		/// a root with the protocol version plus empty SynchStatus and Errors elements, is built
		/// first, so CRC, parse and version failures still produce a reply.
		/// </summary>
		private void RemoteControlDataHandler(object sender, IList<EventArgs> eventArgList)
		{
			foreach (EventArgs ea in eventArgList) {
				try {
					XmlDocument rxDoc = new XmlDocument();
					XmlElement returnRootNode = rxDoc.CreateElement(XmlLabels.RootNode);
					rxDoc.AppendChild(returnRootNode);
					rxDoc.PreserveWhitespace = false;
					XMLHelper.SaveAttribute(ref rxDoc, ref returnRootNode, XmlLabels.ProtocolVersion, XmlLabels.ProtocolVersionValue);

					XmlElement returnSyncStatus = rxDoc.CreateElement(XmlLabels.SynchStatus);
					XmlElement returnErrors = rxDoc.CreateElement(XmlLabels.Errors);
					returnRootNode.AppendChild(returnSyncStatus);
					returnRootNode.AppendChild(returnErrors);

					bool ThingsAreGood = false;
					RemoteControlDataEventArgs data = ea as RemoteControlDataEventArgs;
					// A missing argument or missing payload skips this request without
					// sending a reply.
					if (data == null || data.Data == null) {
						WindowsEvent.Log("RemoteControlDataEventArgs is null");
						continue;
					}
					
					if (data.Data.CrcError) {
						AddErrorToReturnDoc(rxDoc, returnErrors, XmlLabels.CommunicationError, "CRC Error detected in request packet.");
						ThingsAreGood = false;
					}
					else ThingsAreGood = true;

					XmlDocument doc = new XmlDocument();
					// With a null resolver, LoadXml fetches no external DTDs or entities named in
					// the request text.
					doc.XmlResolver = null;

					// Check if the xml can be parsed
					if (ThingsAreGood) {
						try {
							doc.LoadXml(data.Data.Text);
							ThingsAreGood = true;
						}
						catch (Exception e) {
							AddErrorToReturnDoc(rxDoc, returnErrors, XmlLabels.XMLParserError, e.Message);
							ThingsAreGood = false;
						}
					}

					if (ThingsAreGood) {
						try {
							// Parsed ok , verify all is well
							XmlElement rootnode = doc.DocumentElement;
							string dummy = rootnode.Name;
							bool protocolVersionPresent = false;
							string protocolVersionValue = XMLHelper.LoadStringAttribute(rootnode, XmlLabels.ProtocolVersion, out protocolVersionPresent);

							// A missing version attribute and a version newer than ours are
							// reported the same way, and then no command in the request runs.
							if (protocolVersionPresent && ProtocolVersionIsGood(protocolVersionValue)) {
								// Child commands run in document order and all write into the same
								// reply. Elements whose names match none of the five labels are
								// skipped without an error entry.
								foreach (XmlElement element in rootnode.ChildNodes.OfType<XmlElement>()) {
									if (element.Name == XmlLabels.Get) {
										m_GetCommandProcessor.ProcessCommand(element, rxDoc, returnSyncStatus, returnErrors);
									}
									else if (element.Name == XmlLabels.Set) {
										m_SetCommandProcessor.ProcessCommand(element, rxDoc, returnSyncStatus, returnErrors);
									}
									else if (element.Name == XmlLabels.Add) {
										m_AddCommandProcessor.ProcessCommand(element, rxDoc, returnSyncStatus, returnErrors);
									}
									else if (element.Name == XmlLabels.Remove) {
										m_RemoveCommandProcessor.ProcessCommand(element, rxDoc, returnSyncStatus, returnErrors);
									}
									else if (element.Name == XmlLabels.DeviceAction) {
										m_DeviceActionCommandProcessor.ProcessCommand(element, rxDoc, returnSyncStatus, returnErrors);
									}
								}
							}
							else {
								AddErrorToReturnDoc(rxDoc, returnErrors, XmlLabels.SyntaxError, "The ProtocolVersion was either not specified or is more recent than the version supported.");
							}
						}
						catch (Exception e) {
							AddErrorToReturnDoc(rxDoc, returnErrors, XmlLabels.ExceptionError, e.Message);
							WindowsEvent.Log(e);
						}
					}
					// Sent exactly once per request, whatever errors were collected above.
					TransmitReturnDoc(rxDoc);
				}
				catch (Exception e) {
					WindowsEvent.Log(e);
				}
			}
		}

		/// <summary>
		/// Adds one Error element to the Errors list, with an attribute named by errorAttr (an
		/// error category label) whose value is the description text.
		/// </summary>
		private void AddErrorToReturnDoc(XmlDocument returnDoc, XmlElement returnErrors, string errorAttr, string description)
		{
			try {
				XmlElement newError = returnDoc.CreateElement(XmlLabels.Error);
				XMLHelper.SaveAttribute(ref returnDoc, ref newError, errorAttr, description);

				returnErrors.AppendChild(newError);
			}
			catch (Exception e) {
				WindowsEvent.Log(e);
			}
		}

		/// <summary>
		/// Serializes the whole document with InnerXml and sends it over the current link. With no
		/// link bound the document is dropped, and send failures are only logged.
		/// </summary>
		private void TransmitReturnDoc(XmlDocument returnDoc)
		{
			try {

				string returnPacketText = returnDoc.InnerXml;

				IRCD rcdInterface = m_RCDInterface;
				if (rcdInterface != null)
				{
					rcdInterface.TransmitData(new RemoteControlData(returnPacketText));
				}
			}
			catch (Exception e) {
				WindowsEvent.Log(e);
			}
		}
		#endregion

		/// <summary>
		/// Static, so the processors can call it without an instance. Before Subscribe sets the
		/// event manager it does nothing. Otherwise the text, prefixed with "RemoteControl: ",
		/// becomes the single argument of the event.
		/// </summary>
		public static void LogUserTransaction(string cmd)
		{	// log remote control messages
			try {
				if (m_EventManager != null) {
					List<string> args = new List<string>();
					cmd = "RemoteControl: " + cmd;
					args.Add(cmd);
					m_EventManager.RaiseEvent(null, null, null, m_ComponentUIDForEvents,
												(int)StandardEvents.eType.ZenritroRemoteControl, args);
				}
			}
			catch (Exception e) {
				WindowsEvent.Log(e);
			}
		}
	}
}
