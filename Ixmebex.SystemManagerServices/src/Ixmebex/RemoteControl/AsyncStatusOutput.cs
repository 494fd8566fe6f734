// ReSharper disable RedundantUsingDirective
using System;
using System.Xml;

using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.SystemManager;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.NTracker;
using Ixmebex.NReferenceFrame;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.EventModel;
using Ixmebex.AlarmModel;
using Ixmebex.TrackerObservations;
using Ixmebex.Observations;

// ReSharper restore RedundantUsingDirective

namespace Ixmebex.RemoteControl
{
    public class AsyncStatusOutput
    {
        public RemoteControl RemoteControl { get; set; }
        private PositionStatus m_PositionStatus = new PositionStatus();
        public PositionStatus PositionOutputStatus
        {
            get { return m_PositionStatus; }
        }
        private DeviceStatus m_DeviceStatus = new DeviceStatus();
        private EventsState m_EventState = new EventsState();
        private AlarmsState m_AlarmsState = new AlarmsState();
        private CasiusStatus m_CasiusStatus = new CasiusStatus();
        private Action<XmlDocument> m_TransmitAsyncMsg;
        private int m_nOutputRateSeconds = Int32.MaxValue;
        private System.Timers.Timer m_Timer = new System.Timers.Timer(Int32.MaxValue);
        private IReferenceFrameManager m_iReferenceFrameManager;


        public void SetOutputRate(int nSecs)
        {
            if (m_nOutputRateSeconds != nSecs)
            {
                m_nOutputRateSeconds = nSecs;
                m_Timer.Stop();
                m_Timer.Interval = Double.MaxValue;
                if (nSecs > 0)
                {
                    m_Timer.Interval = nSecs * 1000;
                    m_Timer.Start();
                }
            }
        }

        public void SetCasiusState(bool bCasiusOn)
        {
            if (m_CasiusStatus != null)
                m_CasiusStatus.SetCasiusState(bCasiusOn);
        }

        public AsyncStatusOutput()
        {
            m_Timer.Elapsed += Timer_Tick;
            m_DeviceStatus.DataUpdateEventHandler += M_DeviceStatus_DataUpdateEventHandler;
            m_DeviceStatus.DevicePropertyUpdateHandler += M_DeviceStatus_DevicePropertyChangedHandler;
            m_DeviceStatus.CommandReplyReceivedHandler += M_DeviceStatus_CommandReplyReceivedHandler;
            m_EventState.DataUpdateEventHandler += M_EventState_DataUpdateEventHandler;
            m_AlarmsState.DataUpdateEventHandler += M_AlarmsState_DataUpdateEventHandler;
            m_CasiusStatus.MeasuredRangeReceivedHandler += M_Casius_MeasuredRangeReceivedHandler;
            m_PositionStatus.TimeProvider = RemoteControl.TimeProvider;
            m_DeviceStatus.TimeProvider = RemoteControl.TimeProvider;
            m_EventState.TimeProvider = RemoteControl.TimeProvider;
            m_AlarmsState.TimeProvider = RemoteControl.TimeProvider;
            m_PositionStatus.OutputGridPositionData = OutputGridPositionData;
            m_PositionStatus.OutputgeographicPositionData = OutputGeographicPositionData;
        }

        /// <summary>
        /// Alarm status is pushed here only in push-on-change mode (rate zero); when the timer is
        /// running, alarms go out from OutputData instead. A null element means there is nothing to
        /// send.
        /// </summary>
        void M_AlarmsState_DataUpdateEventHandler(object sender, EventArgs e)
        {
            if (RemoteControl.AsyncAlarmOutputEnabled && (m_nOutputRateSeconds == 0))
            {
                XmlDocument valueDoc = new XmlDocument();
                XmlElement eData = m_AlarmsState.GetAlarmStatusXML(ref valueDoc);
                if (eData != null)
                    OutputXML(valueDoc, eData);
            }
        }

        /// <summary>
        /// Event status follows the same rule as alarms: it is sent here only while the rate is
        /// zero, and a null element is skipped.
        /// </summary>
        void M_EventState_DataUpdateEventHandler(object sender, EventArgs e)
        {
            if (RemoteControl.AsyncEventOutputEnabled && (m_nOutputRateSeconds == 0))
            {
                XmlDocument valueDoc = new XmlDocument();
                XmlElement eData = m_EventState.GetEventStatusXML(ref valueDoc);
                if (eData != null)
                    OutputXML(valueDoc, eData);
            }
        }

        /// <summary>
        /// Device status is sent on every update whenever its flag is on, with no rate check. In
        /// timed mode, device status therefore also goes out on each timer tick, as well as here.
        /// </summary>
        void M_DeviceStatus_DataUpdateEventHandler(object sender, EventArgs e)
        {
            if ((RemoteControl != null) && RemoteControl.AsyncDeviceStatusOutputEnabled)
            {
                XmlDocument valueDoc = new XmlDocument();
                XmlElement eData = m_DeviceStatus.GetDeviceStatusXML(ref valueDoc);
                OutputXML(valueDoc, eData);
            }
        }

        /// <summary>
        /// This replies to a remote property request. The args are cast to RemoteRequestEventArgs,
        /// and the cast gives null for any other args type.
        /// </summary>
        void M_DeviceStatus_DevicePropertyChangedHandler(object sender, EventArgs e)
        {
            if (RemoteControl != null)
            {
                XmlDocument valueDoc = new XmlDocument();
                XmlElement eData = m_DeviceStatus.GetRemoteRequestReplyXML(ref valueDoc, e as RemoteRequestEventArgs);
                OutputXML(valueDoc, eData);
            }
        }

        /// <summary>
        /// The reply builder is chosen by the runtime type of the args: manual command, then SMS,
        /// then MDFT, and the first match returns. SMS replies are also gated on the SMS
        /// subscription flag, so they can be dropped silently. Args of any other type produce no
        /// output.
        /// </summary>
        void M_DeviceStatus_CommandReplyReceivedHandler(object sender, EventArgs e)
        {
            if (RemoteControl != null)
            {
                XmlDocument valueDoc = new XmlDocument();
                ManualCommandReplyEventArgs iMsg = e as ManualCommandReplyEventArgs;
                if (iMsg != null)
                {
                    OutputXML(valueDoc, m_DeviceStatus.GetManualCommandReplyXML(ref valueDoc, iMsg));
                    return;
                }
                SMSEventArgs smsMsg = e as SMSEventArgs;
                if (smsMsg != null)
                {
                    if (RemoteControl.SmsSubscriptionEnabled)
                        OutputXML(valueDoc, m_DeviceStatus.GetSMSCommandReplyXML(ref valueDoc, smsMsg));
                    return;
                }
                MDFTEventArgs mdftMsg = e as MDFTEventArgs;
                if (mdftMsg != null)
                {
                    OutputXML(valueDoc, m_DeviceStatus.GetMDFTCommandReplyXML(ref valueDoc, mdftMsg));
                    return;
                }
            }
        }

        /// <summary>
        /// Each measured range entry goes out as a separate message in its own new document. This
        /// is needed because OutputXML appends a root element to the document it is given, and an
        /// XmlDocument can hold only one root.
        /// </summary>
        void M_Casius_MeasuredRangeReceivedHandler(object sender, EventArgs e)
        {
            if (RemoteControl != null)
            {
                MeasuredRangesEventArgs msg = e as MeasuredRangesEventArgs;
                if (msg != null)
                {
                    foreach (RangeDisplayInfo ri in msg.RangeInfo)
                    {
                        XmlDocument valueDoc = new XmlDocument();
                        XmlElement eData = m_CasiusStatus.GetMeasuredRangeInformation(ref valueDoc, ri);
                        if (eData != null)
                            OutputXML(valueDoc, eData);
                    }
                }
            }
        }

        // Called if the Asynchronous output timer is set, and
        // will call various functions to onbtain the data that
        // each is responsible for
        private void Timer_Tick(object sender, EventArgs e)
        {
            OutputData();
        }


        /// <summary>
        /// One snapshot is built per enabled kind, each in its own document, and they are sent in
        /// the order device, geographic, grid, event, alarm. Position messages are skipped when the
        /// element has no children, and event and alarm messages are skipped when it is null. Any
        /// exception stops the remaining kinds for this tick and is only logged.
        /// </summary>
        private void OutputData()
        {
            try
            {
                if (RemoteControl != null)
                {
                    XmlDocument statusDoc;
                    if (RemoteControl.AsyncDeviceStatusOutputEnabled)
                    {
                        statusDoc = new XmlDocument();
                        XmlElement deviceStatus = m_DeviceStatus.GetDeviceStatusXML(ref statusDoc);
                        OutputXML(statusDoc, deviceStatus);
                    }
                    if (RemoteControl.AsyncGeographicPositionOutputEnabled)
                    {
                        XmlDocument geographicDoc = new XmlDocument();
                        if (m_PositionStatus.GetMostRecentGeographicPositionDataXml(ref geographicDoc).HasChildNodes)
                            OutputXML(geographicDoc, m_PositionStatus.GetMostRecentGeographicPositionDataXml(ref geographicDoc));
                    }
                    // The grid element serves both the grid and the ship-relative flags, so either
                    // flag sends the same grid snapshot.
                    if (RemoteControl.AsyncGridPositionOutputEnabled || RemoteControl.AsyncShipRelativePositionOutputEnabled)
                    {
                        XmlDocument gridDoc = new XmlDocument();
                        XmlElement positionGridPComputedData = m_PositionStatus.GetMostRecentGridPositionDataXml(ref gridDoc);
                        if (positionGridPComputedData.HasChildNodes)
                            OutputXML(gridDoc, positionGridPComputedData);
                    }
                    if (RemoteControl.AsyncEventOutputEnabled)
                    {
                        XmlDocument eventDoc = new XmlDocument();
                        XmlElement eventComputedData = m_EventState.GetEventStatusXML(ref eventDoc);
                        if (eventComputedData != null)
                            OutputXML(eventDoc, eventComputedData);
                    }
                    if (RemoteControl.AsyncAlarmOutputEnabled)
                    {
                        XmlDocument alarmDoc = new XmlDocument();
                        XmlElement alarmData = m_AlarmsState.GetAlarmStatusXML(ref alarmDoc);
                        if (alarmData != null)
                            OutputXML(alarmDoc, alarmData);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        /// <summary>
        /// This function should be used to transmit an async event
        /// To do this, you must populate the doc with all the neccesary xml.
        /// ie act as if you are populating an xml doc for a reply.
        /// </summary>
        /// <param name="doc"></param>
        public void OutputXML(XmlDocument doc, XmlElement eData)
        {
            try
            {
                // The document is wrapped as root, then async status, then eData. Callers must
                // therefore pass a document that has no root yet, and eData must have been created
                // by that same document. Otherwise AppendChild throws, and the message is only
                // logged.
                XmlElement eRoot = doc.CreateElement(XmlLabels.RootNode);
                doc.AppendChild(eRoot);
                doc.PreserveWhitespace = false;
                // set the protocol attribute
                XMLHelper.SaveAttribute(ref doc, ref eRoot, XmlLabels.ProtocolVersion, XmlLabels.ProtocolVersionValue);
                XmlElement synchState = doc.CreateElement(XmlLabels.AsynchStatus);
                eRoot.AppendChild(synchState);
                synchState.AppendChild(eData);
                // If no transmit action has been set, the finished document is dropped.
                if (m_TransmitAsyncMsg != null)
                    m_TransmitAsyncMsg(doc);
            }
            catch (System.Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }


        /// <summary>
        /// The position status calls this with each batch of new geographic data through the
        /// delegate set in the constructor. It sends only in push mode and only when the built
        /// element has children.
        /// </summary>
        public void OutputGeographicPositionData(IDataItem[] data)
        {

            if (RemoteControl.AsyncGeographicPositionOutputEnabled && (m_nOutputRateSeconds == 0))
            {
                XmlDocument geographicDoc = new XmlDocument();
                XmlElement positionData = m_PositionStatus.GeographicPositionDataToXml(ref geographicDoc, data);
                if (positionData.HasChildNodes)
                {
                    OutputXML(geographicDoc, positionData);
                }


            }
        }

        /// <summary>
        /// Grid and ship-relative output share this path, so either flag turns it on. As with the
        /// geographic path, nothing is sent while a timer rate is set.
        /// </summary>
        public void OutputGridPositionData(IDataItem[] data)
        {
            if ((RemoteControl.AsyncGridPositionOutputEnabled || RemoteControl.AsyncShipRelativePositionOutputEnabled) && (m_nOutputRateSeconds == 0))
            {
                XmlDocument gridDoc = new XmlDocument();
                XmlElement positionData = m_PositionStatus.GridPositionDataToXml(ref gridDoc, data);
 
                
                if (positionData.HasChildNodes)
                {

                    OutputXML(gridDoc, positionData);
                }
            }
        }
        
        /// <summary>
        /// This must run before any status can arrive. It first sets grid Cartesian as the position
        /// output mode, then subscribes each status object to its source. The two reference-frame
        /// subscriptions keep device and position history in step with frame deletions and state
        /// changes. If any step throws, the exception is logged and the following steps are
        /// skipped, which leaves a partial subscription.
        /// </summary>
        public void Subscribe(ITrackerCore iTrackerCore, IDeviceProvider iDeviceProvider, EventModel.IEventManager iEventManager, AlarmModel.IAlarmManager iAlarmManager)
        {
            try
            {
                m_iReferenceFrameManager = iTrackerCore.TrackerInterface.ReferenceFrameManagerInterface;
                m_PositionStatus.OutputMode = DeviceManager.SystemStatusInterface.Position_OutputMode.Projected;
                m_PositionStatus.Subscribe(iTrackerCore);
                m_DeviceStatus.Subscribe(iDeviceProvider, m_iReferenceFrameManager);
                m_EventState.Subscribe(iEventManager as IEventUI);
                m_AlarmsState.Subscribe(iAlarmManager);
                m_CasiusStatus.Subscribe(iTrackerCore);
                // Without a frame manager from the tracker, frame deletions are never seen here,
                // and stored history is kept.
                if (m_iReferenceFrameManager != null)
                {
                    m_iReferenceFrameManager?.SubscribeTo_ReferenceFrameDeleted(new BaseSuperDelegate(ReferenceFrameDeletedHandler), 0);
                    m_iReferenceFrameManager?.SubscribeTo_ReferenceFrameChanged(new BaseSuperDelegate(ReferenceFrameChangedHandler), 0);
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// This stops the timer, detaches from reference-frame events and unsubscribes every status
        /// object. Clearing the two position delegates stops further position data from reaching
        /// this class.
        /// </summary>
        public void UnSubscribe()
        {
            try
            {
                m_Timer.Stop();
                m_Timer = null;
                if (m_iReferenceFrameManager != null)
                {
                    m_iReferenceFrameManager?.UnSubscribeTo_ReferenceFrameDeleted(new BaseSuperDelegate(ReferenceFrameDeletedHandler));
                    m_iReferenceFrameManager?.UnSubscribeTo_ReferenceFrameChanged(new BaseSuperDelegate(ReferenceFrameChangedHandler));
                }
                m_PositionStatus.UnSubscribe();
                m_DeviceStatus.UnSubscribe();
                m_EventState.UnSubscribe();
                m_AlarmsState.UnSubscribe();
                m_PositionStatus.OutputGridPositionData = null;
                m_PositionStatus.OutputgeographicPositionData = null;
                m_CasiusStatus.UnSubscribe();
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// This replaces any earlier action. Passing null stops all transmission, because OutputXML
        /// tests for null before calling the action.
        /// </summary>
        public void SetTransmitAsyncAction(Action<XmlDocument> act)
        {
            m_TransmitAsyncMsg = act;
        }

        // Called when reference frames are deleted

        public void ReferenceFrameDeletedHandler(object sender, System.Collections.Generic.IList<EventArgs> eaList)
        {

            // Each entry in the batch is handled on its own. A delete-all clears all device status
            // and position history. A UID list removes entries only for UIDs that are device UIDs,
            // so other frame types keep whatever is stored.
            foreach (EventArgs eventArgs in eaList)
            {

                ReferenceFrameDeletedEventArgs deletedArgs = eventArgs as ReferenceFrameDeletedEventArgs;

                // The delete-all test comes before the per-UID branch, so args of that type always
                // take the clear-everything path.
                if (eventArgs is ReferenceFrameDeletedAllEventArgs)
                {
                    m_DeviceStatus.RemoveAllDeviceStatusItems();
                    m_PositionStatus.RemoveAllPositionHistory();
                }
                else if (deletedArgs != null)
                {

                    foreach (ReferenceFrameUID deletedUID in deletedArgs.UIDs)
                    {
                        if (deletedUID is DeviceUID)
                        {
                            m_DeviceStatus.RemoveDeviceStatusItem(deletedUID as DeviceUID);
                            m_PositionStatus.RemovePositionHistory(deletedUID as DeviceUID);
                        }
                    }
                }
            }
        }

        // Called when a reference frame changes

        private void ReferenceFrameChangedHandler(object sender, System.Collections.Generic.IList<EventArgs> eaList)
        {

            // Only changes whose flags include the state bit are acted on. Even then, the frame
            // must still be found and report Deleted. Its position history is dropped, but its
            // device status entry is kept.
            foreach (EventArgs eventArgs in eaList)
            {

                ReferenceFrameChangedEventArgs changedArgs = eventArgs as ReferenceFrameChangedEventArgs;

                if (changedArgs != null)
                {
                    // ModifiedField is a bit set. This test is nonzero whenever the state flag is
                    // among the changed fields, even when other flags are set with it.
                    if ((changedArgs.ModifiedField & ReferenceFramePropertyField.TrackingState) != 0)
                    {

                        IReferenceFrame referenceFrame = m_iReferenceFrameManager.GetReferenceFrame(changedArgs.UID);

                        if (referenceFrame != null)
                        {
                            if (referenceFrame.GetState() == Tracking.State.Deleted)
                            {

                                m_PositionStatus.RemovePositionHistory(changedArgs.UID);

                            }
                        }
                    }
                }
            }
        }

    }
}
