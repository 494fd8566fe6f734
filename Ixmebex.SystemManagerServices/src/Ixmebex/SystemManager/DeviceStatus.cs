/*
 * Keeps a per-device capability state fed by device-manager status events, and turns it and live
 * device data into dynamic objects and XML elements for a monitoring front end. Subscribe must run
 * first, because it stores the device provider and reference-frame manager that every reader uses.
 * It also hooks the status, property, ready and removed events, plus each transceiver's
 * command-reply events. OperationalStatusChangedHandler writes through UpDateDictionary and raises
 * DataUpdateEventHandler when something changed. Readers take the same lock, skip UIDs with no
 * reference frame and encode a 16-entry status history. Property and reply events are only
 * relayed; the front end passes their args to the matching reply builder.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using BaseSuperDelegate = Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.DeploymentMachineInterface;
using Ixmebex.Observations;
using Ixmebex.Time;

namespace Ixmebex.SystemManager
{
    /// <summary>
    /// Shares one lock, the states dictionary, between the event handlers that write device states
    /// and the readers that serialize them. The reply builders read live device data instead and
    /// take no lock.
    /// </summary>
    public class DeviceStatus
    {
        /// <summary>
        /// The outer key is the runtime type of the UID, so each device lands in exactly one inner
        /// dictionary; the inner key is the UID. This object is also the lock taken by every method
        /// here that reads or writes the states.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<DeviceUID, DeviceState>> m_deviceStatesDictionary
            = new Dictionary<Type, Dictionary<DeviceUID, DeviceState>>();

        /// <summary>
        /// Holds the UIDs of transceivers whose manual, SMS and MDFT reply events already point at
        /// CommandReplyHandler. Both Subscribe and DeviceInstanceReadyHandler check it, so a
        /// transceiver seen by both paths is hooked only once.
        /// </summary>
        private HashSet<DeviceUID> SubscribedToTransceiverUids { get; } = new HashSet<DeviceUID>();

        /// <summary>
        /// Set by Subscribe and used to look up names and to filter out UIDs that no longer have a
        /// reference frame. Before Subscribe has run, any reader that reaches a stored UID throws a
        /// NullReferenceException here, which its catch logs.
        /// </summary>
        private IReferenceFrameManager m_iReferenceFrameManager;

        /// <summary>
        /// Set by Subscribe, even when the argument is null. It is used to enumerate transceivers
        /// and to fetch devices by UID.
        /// </summary>
        private IDeviceProvider m_deviceManagerCore;

        public bool DeviceStatusOutputEnabled { get; set; }

        /// <summary>
        /// Used only by GetManualCommandReplyXML to convert a reply's receive time; the other reply
        /// builders construct their own TimeProvider. If it is null there, the exception is logged
        /// and the reply comes back without its Device child.
        /// </summary>
        public ITimeProvider TimeProvider { get; set; }

        // Creates the EventHandler 
        public event EventHandler DataUpdateEventHandler;
        /// <summary>
        /// Raised asynchronously with a null sender and the RemoteRequestEventArgs as its args,
        /// once for each such entry in a property-changed batch.
        /// </summary>
        public event EventHandler DevicePropertyUpdateHandler;
        /// <summary>
        /// Raised asynchronously with a null sender and the original ManualCommandReplyEventArgs,
        /// SMSEventArgs or MDFTEventArgs, one call per reply. These are the args the matching reply
        /// builder below takes.
        /// </summary>
        public event EventHandler CommandReplyReceivedHandler;

        /// <summary>
        /// Raised with a null sender and null args, so handlers learn only that some state changed.
        /// They must call a reader such as GetDeviceConnectionStatusData to see what changed.
        /// </summary>
        private void FireAsyncUpdateEvent()
        {
            // Fire off an asynchronous event.
            // This is so if the event handling ends up calling us back - we don't
            // create deadlock.
            Utils.BeginInvokeEach(DataUpdateEventHandler, null);
        }

        /// <summary>
        /// Returns one entry per transceiver known to the device provider, in the provider's order.
        /// The list is empty if there are no transceivers or if the enumeration itself fails. Each
        /// entry comes from GetMostRecentPhaseCal, so a transceiver whose data can't be read shows
        /// up as a null element rather than being dropped.
        /// </summary>
        public dynamic GetMostRecentPhaseCalDataAllTransceivers()
        {
            var serializedObject = new List<ExpandoObject>();
            try
            {
                var iTcvrs = m_deviceManagerCore.GetDeviceListByType<ITransceiver>();

                if (iTcvrs != null)
                {
                    foreach (var iTcvr in iTcvrs)
                    { 
                        dynamic mostRecentPhaseCalData = GetMostRecentPhaseCal(iTcvr);
                        serializedObject.Add(mostRecentPhaseCalData);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return serializedObject;
        }

        /// <summary>
        /// Wraps one transceiver's phase-calibration entries with its reference-frame name as N and
        /// its address as A. Returns null for a null transceiver, or when building the data throws;
        /// for example, Average throws InvalidOperationException on a frequency whose sample array
        /// is empty.
        /// </summary>
        private dynamic GetMostRecentPhaseCal(ITransceiver iTcvr)
        {
            dynamic serializedObject = null;
            try
            {
                if (iTcvr != null)
                {
                    var phaseCalData = GetMostRecentPhaseCalData(iTcvr);
                    if (phaseCalData != null)
                    {
                        serializedObject = new ExpandoObject();
                        // GetRFName gives an empty string when the transceiver has no reference
                        // frame, so the entry is still produced, with an empty name.
                        string name = GetRFName(iTcvr.GetTransceiverUID());
                        serializedObject.N = name;
                        serializedObject.A = iTcvr.Address;
                        serializedObject.DATA = phaseCalData;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return serializedObject;
        }

        /// <summary>
        /// Builds one entry per frequency in PhaseCalibrationData, in its enumeration order. A
        /// transceiver with no calibration data yields an empty list, never null.
        /// </summary>
        private dynamic GetMostRecentPhaseCalData(ITransceiver iTcvr)
        {
            var serializedObject = new List<ExpandoObject>();

            if (iTcvr.PhaseCalibrationData != null)
            {
                // Iterate through a collection of phase calibration data, including the most recent sample
                foreach (var iPhaseCalData in iTcvr.PhaseCalibrationData)
                {
                    // Convert the phase calibration data to format suitable for serialization (to json string)
                    int freqInt = (int) iPhaseCalData.Key; // Take the integer component of frequency as a key
                    double[] iPhaseCalDataArray = iPhaseCalData.Value.GetPhaseCalibrationData();
                    // Generate an average value
                    double averagePhaseCal = iPhaseCalDataArray.Average();
                    // Work out the spread between the minimum and maximum values
                    double spread = iPhaseCalData.Value.PhaseCalSpread(iPhaseCalData.Value.GetPhaseCalibrationData());
                    // Serialize
                    dynamic newEntry = new ExpandoObject();
                    // FQ is the truncated key, so a key of 25.9 is sent as 25, and two keys that
                    // differ only in their fraction share the same FQ.
                    newEntry.FQ = freqInt;
                    // Rounding differs by field: the average keeps 4 decimals, while the samples
                    // and the spread keep 3. For example, 10.123456 is sent as 10.1235 for AV and
                    // as 10.123 in DAT.
                    newEntry.AV = Math.Round(averagePhaseCal, 4);
                    newEntry.DAT = iPhaseCalDataArray.Select(v => Math.Round(v, 3)).ToArray();
                    // SPAN is whatever the value's own PhaseCalSpread returns for the samples,
                    // rounded to 3 decimals.
                    newEntry.SPAN = Math.Round(spread, 3);
                    serializedObject.Add(newEntry);
                }
            }
            return serializedObject;
        }

        /// <summary>
        /// Flattens every stored device into one list under the lock, grouped by UID type in the
        /// outer dictionary's order. Each call appends a history entry to every
        /// non-deployment-machine device that has a reference frame, so reading here also changes
        /// state.
        /// </summary>
        public dynamic GetDeviceConnectionStatusData()
        {
            var serializedObject = new List<ExpandoObject>();

            try
            {
                lock (m_deviceStatesDictionary)
                {
                    foreach (var dictionary in m_deviceStatesDictionary.Values)
                    {
                        serializedObject.AddRange(GeInstrumentStates(dictionary));
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return serializedObject;
        }

        /// <summary>
        /// Returns the reference frame's name, or an empty string when the UID has no reference
        /// frame.
        /// </summary>
        private string GetRFName(ReferenceFrameUID uid)
        {
            string deviceName = string.Empty;
            IReferenceFrame iReferenceFrame = m_iReferenceFrameManager.GetReferenceFrame(uid);
            if (iReferenceFrame != null)
            {
                deviceName = iReferenceFrame.GetName();
            }

            return deviceName;
        }

        /// <summary>
        /// Builds one dynamic entry per UID that still has a reference frame. ID is the UID as
        /// Base64, N the frame name, C the one-letter code from GetDeviceTypeChar, S the state as 1
        /// or 0, and H the history. If one device throws, the catch ends the loop, so that device
        /// and every later one in this dictionary are missing.
        /// </summary>
        private List<ExpandoObject> GeInstrumentStates(Dictionary<DeviceUID, DeviceState> dict)
        {
            var serializedObject = new List<ExpandoObject>();
            try
            {
                foreach (DeviceUID dUid in dict.Keys)
                {
                    IReferenceFrame iReferenceFrame = m_iReferenceFrameManager.GetReferenceFrame(dUid);
                    if (iReferenceFrame != null)
                    {
                        dynamic serializedInfo = new ExpandoObject();
                        serializedInfo.ID = dUid.ValueAsBase64String();
                        serializedInfo.N = iReferenceFrame.GetName();
                        serializedInfo.C = GetDeviceTypeChar(dUid);
                        // Deployment machines take S from their power input rather than from the
                        // stored capability status, and always send H as 0.
                        if (dUid is DeploymentMachineDeviceUID)
                        {
                            serializedInfo.S = GetDeploymentMachineStatus(dUid, dict[dUid].CurrentStatus);
                            serializedInfo.H = 0; // We do not want any history
                        }
                        else
                        {
                            // Any status other than Operational, including Initializing or
                            // SwitchingOn, is sent as 0.
                            serializedInfo.S = (dict[dUid].CurrentStatus == CapabilityStatus.Operational) ? 1 : 0;
                            // Both H formats carry the same bitfield: either an int[16] of 1, -1
                            // and 0, or the raw value as a hex string. Either way, this read
                            // pushes one more history entry.
                            if (SystemStatusProvider.m_ConfiguredForWebDemo)
                            {
                                // Data key expected to store int[]
                                serializedInfo.H = dict[dUid].GetHistoryAsArray();
                            }
                            else
                            {
                                serializedInfo.H = dict[dUid].GetHistoryAsHexBitField();
                            }
                        }
                        serializedObject.Add(serializedInfo);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return serializedObject;
        }

        /// <summary>
        /// Returns 1 only when the UID resolves to an IDeploymentMachine whose NoPower input is not
        /// set. A missing device, or a device of another kind, gives 0.
        /// </summary>
        private short GetDeploymentMachineStatus(DeviceUID dUid, CapabilityStatus currentStatus)
        {
            short deploymentMachineStatus = 0;
            IDeploymentMachine iDeploymentMachine = m_deviceManagerCore.GetDevice(dUid) as IDeploymentMachine;
            if (iDeploymentMachine != null)
            {
                if (!iDeploymentMachine.GetCurrentProperties().GetInputStatus(DeploymentMachineInputs.Inputs_NoPower))
                {
                    deploymentMachineStatus = 1;
                }
            }
            return deploymentMachineStatus;
        }

        /// <summary>
        /// True when every stored device that still has a reference frame is healthy: deployment
        /// machines by their power input, all others by being Operational. An empty state gives
        /// true. The first unhealthy device stops both loops. Should a lookup throw before any
        /// failure is found, the catch logs and true is returned, since allOk is cleared only on a
        /// confirmed failure.
        /// </summary>
        public bool AllDeviceStatesOk()
        {
            bool allOk = true;
            try
            {
                lock (m_deviceStatesDictionary)
                {
                    foreach (var dictionary in m_deviceStatesDictionary.Values)
                    {
                        foreach (var dUid in dictionary.Keys)
                        {
                            // Because dictionary also holds old garbage, we need to check that the UID is in the system
                            IReferenceFrame iReferenceFrame = m_iReferenceFrameManager.GetReferenceFrame(dUid);
                            if (iReferenceFrame != null)
                            {
                                if (dUid is DeploymentMachineDeviceUID)
                                {
                                    // A nonzero power status means this machine is fine, so the
                                    // loop moves on to the next UID.
                                    if (GetDeploymentMachineStatus(dUid, dictionary[dUid].CurrentStatus) != 0)
                                    {
                                        continue;
                                    }
                                    allOk = false; // Not good - This device Not ok
                                    break;
                                }
                                else if (dictionary[dUid].CurrentStatus != CapabilityStatus.Operational) // Not good - This device Not ok
                                {
                                    allOk = false;
                                    break;
                                }
                            }
                        }
                        if (!allOk)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return allOk;
        }

        /// <summary>
        /// Builds a DeviceStatus element with one Device child per stored UID that still has a
        /// reference frame. Each child carries UID, Name, Type (the category name) and State as 1
        /// or 0. The element is created by doc but not attached to it, so the caller decides where
        /// to append it. Unlike the dynamic reader, this method leaves the histories untouched.
        /// </summary>
        public XmlElement GetDeviceStatusXML(ref XmlDocument doc)
        {
            XmlElement parent = doc.CreateElement("DeviceStatus");

            try
            {
                lock (m_deviceStatesDictionary)
                {
                    foreach (var dictionary in m_deviceStatesDictionary.Values)
                    {
                        foreach (var dUid in dictionary.Keys)
                        {
                            IReferenceFrame iReferenceFrame = m_iReferenceFrameManager.GetReferenceFrame(dUid);
                            if (iReferenceFrame != null)
                            {
                                XmlElement child = doc.CreateElement("Device");
                                XMLHelper.SaveAttribute(ref doc, ref child, "UID", dUid.ValueAsBase64String());
                                XMLHelper.SaveAttribute(ref doc, ref child, "Name", iReferenceFrame.GetName());
                                XMLHelper.SaveAttribute(ref doc, ref child, "Type", GetDeviceCategoryName(dUid));

                                int state = 0; // Default - Not ok
                                if (dUid is DeploymentMachineDeviceUID)
                                {
                                    state = GetDeploymentMachineStatus(dUid, dictionary[dUid].CurrentStatus);
                                }
                                else
                                {
                                    state = (dictionary[dUid].CurrentStatus == CapabilityStatus.Operational) ? 1 : 0;
                                }
                                XMLHelper.SaveAttribute(ref doc, ref child, "State", state);
                                parent.AppendChild(child);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return parent;
        }

        /// <summary>
        /// Removes the UID from the inner dictionary that holds it. Entries are filed by the UID's
        /// runtime type, so at most one inner dictionary can contain it, and stopping at the first
        /// match loses nothing. An unknown UID is ignored.
        /// </summary>
        public void RemoveDeviceStatusItem(DeviceUID dUid)
        {
            try
            {
                lock (m_deviceStatesDictionary)
                {
                    foreach (var dictionary in m_deviceStatesDictionary.Values)
                    {
                        if (dictionary.ContainsKey(dUid))
                        {
                            dictionary.Remove(dUid);
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Empties every inner dictionary but keeps their type keys, so later updates reuse them.
        /// Histories go with the entries, so a device that reports again starts with an empty
        /// history.
        /// </summary>
        public void RemoveAllDeviceStatusItems()
        {
            try
            {
                lock (m_deviceStatesDictionary)
                { 
                    foreach (var dictionary in m_deviceStatesDictionary.Values)
                    {
                        dictionary.Clear();
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Must be called before any reader or reply builder, because it stores both collaborators.
        /// It subscribes this instance's four handlers to the provider, then hooks the reply events
        /// of transceivers already present. Later transceivers are picked up by
        /// DeviceInstanceReadyHandler, and SubscribedToTransceiverUids keeps the two paths from
        /// subscribing twice. If a subscription call throws, the catch logs it and the
        /// reference-frame manager stays unset.
        /// </summary>
        public void Subscribe(IDeviceProvider deviceManagerCore, IReferenceFrameManager iReferenceFrameManager)
        {
            try
            {
                m_deviceManagerCore = deviceManagerCore;

                if (m_deviceManagerCore != null)
                {
                    m_deviceManagerCore.SubscribeTo_OperationalStatusChanged(OperationalStatusChangedHandler, 0);
                    m_deviceManagerCore.SubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler, 0);
                    m_deviceManagerCore.SubscribeTo_DeviceInstanceReady(DeviceInstanceReadyHandler, 0);
                    m_deviceManagerCore.SubscribeTo_DeviceInstanceRemoved(DeviceInstanceRemovedHandler, 0);

                    // Subscribe to any devices that happen to already be in the system
                    var iTcvrs = m_deviceManagerCore.GetDeviceListByType<ITransceiver>();
                    // The null-conditional makes a null list compare as false, so a missing list
                    // and an empty one are handled alike.
                    if (iTcvrs?.Count > 0)
                    {
                        foreach (var iTcvr in iTcvrs)
                        {
                            if (!SubscribedToTransceiverUids.Contains(iTcvr.GetDeviceInstanceUID()))
                            {
                                // A transceiver is hooked for SMS and MDFT replies only if it also
                                // implements those interfaces. One that isn't an IManualCommand
                                // gets no subscription at all, but is still recorded below.
                                var iManualCommand = iTcvr as IManualCommand;
                                iManualCommand?.SubscribeTo_ManualCommandReply(CommandReplyHandler, 0);
                                (iManualCommand as ISMS)?.SubscribeTo_SMSReplies(CommandReplyHandler, 0);
                                (iManualCommand as IMDFT)?.SubscribeTo_MDFTReplies(CommandReplyHandler, 0);

                                // Remember that we have now subscribed to this transceiver
                                SubscribedToTransceiverUids.Add(iTcvr.GetDeviceInstanceUID());
                            }
                        }
                    }
                }

                m_iReferenceFrameManager = iReferenceFrameManager;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Detaches the four provider-level handlers only. Transceiver reply subscriptions,
        /// SubscribedToTransceiverUids and the stored states are left as they are.
        /// </summary>
        public void UnSubscribe()
        {
            try
            {
                if (m_deviceManagerCore != null)
                {
                    m_deviceManagerCore.UnSubscribeTo_OperationalStatusChanged(OperationalStatusChangedHandler);
                    m_deviceManagerCore.UnSubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler);
                    m_deviceManagerCore.UnSubscribeTo_DeviceInstanceReady(DeviceInstanceReadyHandler);
                    m_deviceManagerCore.UnSubscribeTo_DeviceInstanceRemoved(DeviceInstanceRemovedHandler);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Entries that aren't OperationalStatusChangedEventArgs are ignored. Every capability of a
        /// device writes to the same per-UID entry in turn, so the stored status ends as the last
        /// capability in the collection, and the update event may fire once per capability. For
        /// example, a new UID arriving with Position Operational and then Heading NonOperational
        /// fires twice and is left NonOperational.
        /// </summary>
        public void OperationalStatusChangedHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                foreach (EventArgs ea in eaList)
                {
                    OperationalStatusChangedEventArgs args = ea as OperationalStatusChangedEventArgs;
                    if (args != null)
                    {
                        foreach (KeyValuePair<DeviceCapability, DeviceCapabilityStatus> kvp in args.OperationalStatusCollection)
                        {
                            if (UpDateDictionary(args.UID, kvp.Value))
                            {
                                FireAsyncUpdateEvent();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Only RemoteRequestEventArgs entries are relayed, each through its own asynchronous
        /// DevicePropertyUpdateHandler call; other property changes are ignored here. The relayed
        /// args are what GetRemoteRequestReplyXML takes.
        /// </summary>
        public void DevicePropertyChangedHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                foreach (EventArgs ea in eaList)
                {
                    RemoteRequestEventArgs remoteRequestEventArgs = ea as RemoteRequestEventArgs;
                    if (remoteRequestEventArgs != null)
                    {
                        Utils.BeginInvokeEach(DevicePropertyUpdateHandler, remoteRequestEventArgs);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Relays only manual, SMS and MDFT replies. The args object is passed on unchanged, so the
        /// receiver can test its type.
        /// </summary>
        private void CommandReplyHandler(Object sender, IList<EventArgs> ealist)
        {
            try
            {
                foreach (var ea in ealist)
                {
                    if (ea is ManualCommandReplyEventArgs || ea is SMSEventArgs || ea is MDFTEventArgs)
                    {
                        Utils.BeginInvokeEach(CommandReplyReceivedHandler, ea);
                    }
                }          
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Matches the exact runtime type TransceiverDeviceUID, so subclasses of it are not hooked.
        /// The device is fetched from the provider by UID. If it isn't an IManualCommand, nothing
        /// is subscribed, but the UID is still recorded, so it is not retried on a later ready
        /// event.
        /// </summary>
        private void DeviceInstanceReadyHandler(Object sender, IList<EventArgs> ealist)
        {
            try
            {
                foreach (var ea in ealist)
                {
                    DeviceInstanceReadyEventArgs disrEa = ea as DeviceInstanceReadyEventArgs;
                    if (disrEa != null)
                    {
                        DeviceUID deviceUid = disrEa.InstanceUID;
                        if (deviceUid?.GetType() == typeof(TransceiverDeviceUID))
                        {
                            if (!SubscribedToTransceiverUids.Contains(deviceUid))
                            {
                                var iManualCommand = m_deviceManagerCore.GetDevice(deviceUid) as IManualCommand;
                                
                                iManualCommand?.SubscribeTo_ManualCommandReply(CommandReplyHandler, 0);
                                (iManualCommand as ISMS)?.SubscribeTo_SMSReplies(CommandReplyHandler, 0);
                                (iManualCommand as IMDFT)?.SubscribeTo_MDFTReplies(CommandReplyHandler, 0);

                                // Remember that we have now subscribed to this transceiver
                                SubscribedToTransceiverUids.Add(deviceUid);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Unhooks a departing transceiver's reply handlers and forgets its UID, so a transceiver
        /// that returns is subscribed again. If the provider can no longer return the device, the
        /// null-conditional calls skip the unhooking and only the UID is forgotten. The device's
        /// stored status entry is not touched here.
        /// </summary>
        private void DeviceInstanceRemovedHandler(Object sender, IList<EventArgs> ealist)
        {
            try
            {
                foreach (var ea in ealist)
                {
                    Ixmebex.DeviceManager.Interface.DeviceInstanceRemovedEventArgs dirEa = ea as Ixmebex.DeviceManager.Interface.DeviceInstanceRemovedEventArgs;
                    if (dirEa != null)
                    {
                        var deviceUid = dirEa.UID;
                        if (deviceUid?.GetType() == typeof(TransceiverDeviceUID))
                        {
                            var iManualCommand = m_deviceManagerCore.GetDevice(deviceUid) as IManualCommand;

                            iManualCommand?.UnSubscribeTo_ManualCommandReply(CommandReplyHandler);
                            (iManualCommand as ISMS)?.UnSubscribeTo_SMSReplies(CommandReplyHandler);
                            (iManualCommand as IMDFT)?.UnSubscribeTo_MDFTReplies(CommandReplyHandler);
                            if (SubscribedToTransceiverUids.Contains(deviceUid))
                            {
                                SubscribedToTransceiverUids.Remove(deviceUid);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Returns null for null args; otherwise it returns a DeviceStatus element that gets a
        /// Device child only when the reply's UID has a reference frame. ActionType is always the
        /// TestTransceiver description, whatever the command was. TimeOfValidity and CommandReply
        /// are written only for a completed reply, with the reply's receive time converted through
        /// the TimeProvider property.
        /// </summary>
        public XmlElement GetManualCommandReplyXML(ref XmlDocument doc, ManualCommandReplyEventArgs manualCommandReplyEventArgs)
        {
            if (manualCommandReplyEventArgs == null)
            {
                return null;
            }

            XmlElement parent = doc.CreateElement("DeviceStatus");

            try
            {
                IReferenceFrame iReferenceFrame = m_iReferenceFrameManager.GetReferenceFrame(manualCommandReplyEventArgs.UID);
                if (iReferenceFrame != null)
                {
                    XmlElement child = doc.CreateElement("Device");
                    XMLHelper.SaveAttribute(ref doc, ref child, "UID", manualCommandReplyEventArgs.UID.ValueAsBase64String());
                    XMLHelper.SaveAttribute(ref doc, ref child, "Name", iReferenceFrame.GetName());
                    XMLHelper.SaveAttribute(ref doc, ref child, "Type", GetDeviceCategoryName(manualCommandReplyEventArgs.UID));
                    XMLHelper.SaveAttribute(ref doc, ref child, "ActionType", RemoteRequestType.TestTransceiver.GetDescriptionAttributeFromEnumValue());
                    XMLHelper.SaveAttribute(ref doc, ref child, "Result", manualCommandReplyEventArgs.IsComplete ? "Success" : "Failed");
                    if (manualCommandReplyEventArgs.IsComplete)
                    {
                        var timeOfValidity = TimeProvider.ConvertToCommonTime(manualCommandReplyEventArgs.ReceiveTime);
                        XMLHelper.SaveAttribute(ref doc, ref child, "TimeOfValidity", timeOfValidity.ToString());
                        XMLHelper.SaveAttribute(ref doc, ref child, "CommandReply", manualCommandReplyEventArgs.Reply);
                    }
                    parent.AppendChild(child);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return parent;
        }

        /// <summary>
        /// Unlike the manual reply, the Device child carries no UID, Name or Type. It holds only
        /// the reply text and a TimeOfValidity taken from the PC clock when this runs, not when the
        /// reply arrived.
        /// </summary>
        public XmlElement GetSMSCommandReplyXML(ref XmlDocument doc, SMSEventArgs smsEventArgs)
        {
            if (smsEventArgs == null)
            {
                return null;
            }

            XmlElement parent = doc.CreateElement("DeviceStatus");

            try
            {
                XmlElement child = doc.CreateElement("Device");
                // TimeProvider here names the type: a new instance is built on each call, separate
                // from the TimeProvider property.
                var timeOfValidity =  new TimeProvider().ConvertToCommonTime(PCInstrumentTime.Now);
                XMLHelper.SaveAttribute(ref doc, ref child, "TimeOfValidity", timeOfValidity.ToString());
                XMLHelper.SaveAttribute(ref doc, ref child, "CommandReply", smsEventArgs.Reply);
                parent.AppendChild(child);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return parent;
        }

        /// <summary>
        /// Uses the same layout as the SMS reply: the reply text and the current PC time, with no
        /// device identity.
        /// </summary>
        public XmlElement GetMDFTCommandReplyXML(ref XmlDocument doc, MDFTEventArgs mdftEventArgs)
        {
            if (mdftEventArgs == null)
            {
                return null;
            }

            XmlElement parent = doc.CreateElement("DeviceStatus");

            try
            {
                XmlElement child = doc.CreateElement("Device");
                var timeOfValidity = new TimeProvider().ConvertToCommonTime(PCInstrumentTime.Now);
                XMLHelper.SaveAttribute(ref doc, ref child, "TimeOfValidity", timeOfValidity.ToString());
                XMLHelper.SaveAttribute(ref doc, ref child, "CommandReply", mdftEventArgs.Reply);
                parent.AppendChild(child);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return parent;
        }

        /// <summary>
        /// Returns null for null args. Otherwise the Device child records the request type as
        /// ActionType, Success or Failed, and the current PC time. AddProperties may then add a
        /// Properties sibling under the same DeviceStatus element. Nothing is added if the updated
        /// UID has no reference frame.
        /// </summary>
        public XmlElement GetRemoteRequestReplyXML(ref XmlDocument doc, RemoteRequestEventArgs rrea)
        {
            if (rrea == null)
            {
                return null;
            }

            XmlElement parent = doc.CreateElement("DeviceStatus");

            try
            {
                IReferenceFrame iReferenceFrame = m_iReferenceFrameManager.GetReferenceFrame(rrea.UpdatedDeviceUID);
                if (iReferenceFrame != null)
                {
                    // The device may be null or a non-beacon; the Release check and AddProperties
                    // both allow for that.
                    IDevice iDevice = m_deviceManagerCore.GetDevice(rrea.UpdatedDeviceUID);

                    (iDevice as IBeacon)?.GetCurrentSettings();

                    XmlElement child = doc.CreateElement("Device");
                    XMLHelper.SaveAttribute(ref doc, ref child, "UID", rrea.UpdatedDeviceUID.ValueAsBase64String());
                    XMLHelper.SaveAttribute(ref doc, ref child, "Name", iReferenceFrame.GetName());
                    XMLHelper.SaveAttribute(ref doc, ref child, "Type", GetDeviceCategoryName(rrea.UpdatedDeviceUID));
                    XMLHelper.SaveAttribute(ref doc, ref child, "ActionType", rrea.RequestType.GetDescriptionAttributeFromEnumValue());

                    // A release request on a beacon reporting ReleaseAbsent is reported as Failed,
                    // whatever the device returned. The flag is written back into rrea itself, so
                    // the caller's args object also reads false afterwards.
                    if (rrea.RequestType == RemoteRequestType.Release)
                    {
                        if (iDevice is IBeacon && 
                            ((IBeacon)iDevice).GetCurrentSettings().ReleaseFitted == ReleaseType.None)
                        {
                            rrea.Result = false;
                        }
                    }

                    XMLHelper.SaveAttribute(ref doc, ref child, "Result", rrea.Result ? "Success" : "Failed");

                    // Time of last activity
                    var timeOfValidity = new TimeProvider().ConvertToCommonTime(PCInstrumentTime.Now);
                    XMLHelper.SaveAttribute(ref doc, ref child, "TimeOfValidity", timeOfValidity.ToString());

                    // Device is appended before the properties, so if AddProperties throws, the
                    // reply still holds the Device child.
                    parent.AppendChild(child);

                    // Device Properties
                    AddProperties(ref doc, ref parent, iDevice, rrea.RequestType);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return parent;
        }

        /// <summary>
        /// Adds a Properties element under root for beacon devices that have a reference frame; a
        /// null device, a missing frame or a non-beacon adds nothing. The four request types tested
        /// below carry no properties and also add nothing. Any other request type not listed in the
        /// switch gets an empty Properties element.
        /// </summary>
        private void AddProperties(ref XmlDocument doc, ref XmlElement root, IDevice iDevice, RemoteRequestType requestType)
        {
            if (iDevice == null)
            {
                return;
            }

            IReferenceFrame reference = m_iReferenceFrameManager.GetReferenceFrame(iDevice.UID);
            if (reference == null)
            {
                return;
            }

            var properties = (iDevice as IBeacon)?.GetCurrentSettings();
            if (properties == null)
            {
                return;
            }

            if (requestType != RemoteRequestType.BackgroundNoiseLevel &&
                requestType != RemoteRequestType.PnRSignalData &&
                requestType != RemoteRequestType.Release &&
                requestType != RemoteRequestType.Force_1Hz_Updates)
            {
                XmlElement prop = doc.CreateElement("Properties");
                switch (requestType)
                {
                    case RemoteRequestType.GetAll:
                    case RemoteRequestType.Search:
                        // Both casts assume the settings are LPTBeaconProperties. Other settings
                        // throw InvalidCastException here, which GetRemoteRequestReplyXML catches,
                        // leaving the reply without Properties.
                        XMLHelper.SaveAttribute(ref doc, ref prop, "Type", ((LPTBeaconProperties)properties).BeaconTypeString);
                        XMLHelper.SaveAttribute(ref doc, ref prop, "Transducer", properties.TransducerType.ToString());
                        XMLHelper.SaveAttribute(ref doc, ref prop, "UID", properties.BeaconID);
                        XMLHelper.SaveAttribute(ref doc, ref prop, "SerialNumber", ((LPTBeaconProperties)properties).SerialNumber);
                        XMLHelper.SaveAttribute(ref doc, ref prop, "FirmwareVersion", properties.FirmwareVersion);
                        XMLHelper.SaveAttribute(ref doc, ref prop, "ProtocolVersion", properties.ProtocolVersion);
                        XMLHelper.SaveEnumAttribute(ref doc, ref prop, "State", reference.GetState());
                        XMLHelper.SaveAttribute(ref doc, ref prop, "Address", properties.Address.ToString());
                        XMLHelper.SaveAttribute(ref doc, ref prop, "Interrogate", properties.InterrogateChannel.ToString());
                        XMLHelper.SaveAttribute(ref doc, ref prop, "Reply", properties.ReplyChannel.ToString());
                        // The turnaround time is formatted with the invariant culture, so the
                        // decimal separator is always a dot, and then suffixed with ms, as in
                        // 12.5ms.
                        XMLHelper.SaveAttribute(ref doc, ref prop, "TAT", properties.TurnAroundTime.ToString(System.Globalization.CultureInfo.InvariantCulture) + "ms");
                        XMLHelper.SaveAttribute(ref doc, ref prop, "TransceiverPower", properties.TransceiverRangingPower.ToString());
                        // A gain of -1 is sent as Auto; any other value is sent as its number.
                        XMLHelper.SaveAttribute(ref doc, ref prop, "TransceiverGain", properties.TransceiverGain == -1 ? "Auto" : properties.TransceiverGain.ToString());
                        XMLHelper.SaveAttribute(ref doc, ref prop, "TransceiverTelemetrySpeed", properties.TransmitTelemetrySpeed.GetDescriptionAttributeFromEnumValue());
                        XMLHelper.SaveAttribute(ref doc, ref prop, "BeaconPower", properties.BeaconRangingPower.ToString());
                        XMLHelper.SaveAttribute(ref doc, ref prop, "BeaconGain", properties.BeaconReceiveGain.ToString());
                        XMLHelper.SaveAttribute(ref doc, ref prop, "BeaconTelemetrySpeed", properties.ReceiveTelemetrySpeed.GetDescriptionAttributeFromEnumValue());
                        // PPD is true only for BasicPPD; AdvancedPPD gives false, even though
                        // DataReplyType below names it.
                        XMLHelper.SaveAttribute(ref doc, ref prop, "PPD", (properties.DataReplyType == CompattDataReplyType.EnablePulsePositionDepth));
                        string dataType = DataReplyTypeToString(properties.DataReplyType);
                        XMLHelper.SaveAttribute(ref doc, ref prop, "DataReplyType", dataType);
                        // ActivityTime holds an index, and the helper turns it into the activity
                        // time that is sent.
                        XMLHelper.SaveAttribute(ref doc, ref prop, "ActivityTime", ActivityTimeHelper.GetActivityTimeFromIndex(properties.ActivityTime).ToString());

                        string releaseState;
                        // A ReleaseFitted value that isn't a named member of ReleaseType is sent
                        // as Dual rather than as a number.
                        if (Enum.IsDefined(typeof(ReleaseType), properties.ReleaseFitted))
                        {
                            releaseState = properties.ReleaseFitted.ToString();
                        }
                        else
                        {
                            releaseState = "Dual";
                        }

                        XMLHelper.SaveAttribute(ref doc, ref prop, "Release", releaseState);

                        AddBatteryStatus(ref doc, ref prop, properties);

                        // The calibration description is replaced by Mobile when the reference
                        // frame has no parent.
                        var calibrationState = reference.GetBeaconCalibrationState().GetDescriptionAttributeFromEnumValue();
                        if (reference.GetParentUID() == null)
                        {
                            calibrationState = "Mobile";
                        }
                        XMLHelper.SaveAttribute(ref doc, ref prop, "CalibrationState", calibrationState);
                        // The update rate in seconds gets a sec. suffix, as in 2sec.
                        XMLHelper.SaveAttribute(ref doc, ref prop, "UpdateRate", reference.GetUpdateRateSeconds().ToString() + "sec.");

                        // GetOperationalStatus returns Unknown unless the device has a capability
                        // that matches its UID type.
                        XMLHelper.SaveAttribute(ref doc, ref prop, "OperationalStatus", GetOperationalStatus(iDevice));
                        break;

                    case RemoteRequestType.Sensors:
                        // Numeric readings use the invariant culture, and each one is followed by
                        // its Valid flag written as True or False.
                        IBeaconSensorObs iso = properties.SensorObservationsForRemoteRequest;
                        XMLHelper.SaveAttribute(ref doc, ref prop, "Pitch", iso.Pitch.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        XMLHelper.SaveAttribute(ref doc, ref prop, "PitchValid", iso.PitchValid.ToString());
                        XMLHelper.SaveAttribute(ref doc, ref prop, "Roll", iso.Roll.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        XMLHelper.SaveAttribute(ref doc, ref prop, "RollValid", iso.RollValid.ToString());
                        XMLHelper.SaveAttribute(ref doc, ref prop, "Heading", iso.Heading.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        XMLHelper.SaveAttribute(ref doc, ref prop, "HeadingValid", iso.HeadingValid.ToString());
                        XMLHelper.SaveAttribute(ref doc, ref prop, "AttitudeType", iso.AttitudeType.ToString());
                        XMLHelper.SaveAttribute(ref doc, ref prop, "Depth", iso.Depth.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        XMLHelper.SaveAttribute(ref doc, ref prop, "DepthValid", iso.DepthValid.ToString());
                        XMLHelper.SaveAttribute(ref doc, ref prop, "Temperature", iso.Temperature.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        XMLHelper.SaveAttribute(ref doc, ref prop, "TemperatureValid", iso.TemperatureValid.ToString());
                        XMLHelper.SaveAttribute(ref doc, ref prop, "SoundSpeed", iso.SoundSpeed.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        XMLHelper.SaveAttribute(ref doc, ref prop, "SoundSpeedValid", iso.SoundSpeedValid.ToString());
                        break;

                    case RemoteRequestType.Battery:
                        AddBatteryStatus(ref doc, ref prop, properties);
                        break;

                    case RemoteRequestType.Diagnostics:
                        // The assignment compiles because the settings type implements
                        // IExtendedDiagnostics, so no run-time check happens here.
                        IExtendedDiagnostics iosd = properties;
                        XMLHelper.SaveAttribute(ref doc, ref prop, "DetectionElementValue", iosd.DetectionElementValue.ToString());
                        // Apart from the detection element, these values go to SaveAttribute as
                        // they are, so their text comes from that helper's overload.
                        XMLHelper.SaveAttribute(ref doc, ref prop, "CrossCorrelationValue", iosd.CrossCorrelationValue);
                        XMLHelper.SaveAttribute(ref doc, ref prop, "SignalToNoiseValue", iosd.SignalToNoiseValue);
                        XMLHelper.SaveAttribute(ref doc, ref prop, "AmplitudeValue", iosd.AmplitudeValue);
                        XMLHelper.SaveAttribute(ref doc, ref prop, "InterferenceLevelValue", iosd.InterferenceLevelValue);
                        XMLHelper.SaveAttribute(ref doc, ref prop, "ForwardErrorCorrectionValue", iosd.ForwardErrorCorrectionValue);
                        break;
                }
                // Appended last, so a throw inside the switch leaves root without a Properties
                // element.
                root.AppendChild(prop);
            }
        }

        /// <summary>
        /// Maps a data reply type to the text sent as DataReplyType. CoreTracker, WB1Depth, Light
        /// and any value not named in the switch all give Other.
        /// </summary>
        public static string DataReplyTypeToString(CompattDataReplyType compattDataReplyType)
        {
            string dataType = "Other";
            switch (compattDataReplyType)
            {
                case CompattDataReplyType.WB3Depth:
                    dataType = "WB3Depth";
                    break;
                case CompattDataReplyType.CoreTracker:      // CoreTracker does not get returned from Original model Compatt's
                case CompattDataReplyType.WB1Depth:
                case CompattDataReplyType.Light:
                    // These cases do nothing but break, so they keep the default Other.
                    break;
                case CompattDataReplyType.NoPayload:
                    dataType = "None";
                    break;
                case CompattDataReplyType.EnablePulsePositionDepth:
                    dataType = "PulsePositionDepth";
                    break;
                case CompattDataReplyType.PulsedPositionalDataAngle:
                    dataType = "PulsePositionAngle";
                    break;
            }
            return dataType;
        }

        /// <summary>
        /// Writes the battery attributes onto prop. It is shared by the settings and search reply
        /// and by the battery-status reply, so both report the same fields.
        /// </summary>
        private void AddBatteryStatus(ref XmlDocument doc, ref XmlElement prop, BeaconProperties properties)
        {
            XMLHelper.SaveAttribute(ref doc, ref prop, "BatteryType", properties.BatteryType.ToString());
            // Voltage and remaining charge use the current culture's number format, unlike the
            // invariant-culture fields, with V and % suffixes, as in 12.4V and 80%.
            XMLHelper.SaveAttribute(ref doc, ref prop, "BatteryVoltage", properties.BatteryVoltage.ToString() + "V");

            if (!double.IsNaN(properties.BatteryRemaining))     // remains NaN if not enough time to calculate!
            {
                // The attribute is left out entirely, rather than sent as NaN, until a value
                // exists.
                XMLHelper.SaveAttribute(ref doc, ref prop, "BatteryRemaining", properties.BatteryRemaining.ToString() + "%");
            }
            // The tilt flag and its override go to the helper as raw values.
            XMLHelper.SaveAttribute(ref doc, ref prop, "BatteryTilt", properties.TiltFlag);
            XMLHelper.SaveAttribute(ref doc, ref prop, "BatteryOverride", properties.BatteryTiltFlagOverride);
        }

        /// <summary>
        /// Returns empty for a null device. It walks every capability, rewriting opStatus from each
        /// one's status and setting found when a capability matches the UID type. Transceivers and
        /// beacons need TransceiverCapability, position devices PositionCapability, and heading
        /// devices HeadingCapability. INS devices accept position, pitch-roll or heading, and
        /// pitch-roll devices accept pitch-roll or heading. If found, the result is opStatus as
        /// left after the loop; otherwise it is Unknown, so UID types without a branch, such as
        /// deployment machines, always give Unknown.
        /// </summary>
        private string GetOperationalStatus(IDevice iDevice)
        {
            if (iDevice == null)
            {
                return string.Empty;
            }

            bool found = false;
            string retVal = "Unknown";
            string opStatus = string.Empty;

            try
            {
                Type t = iDevice.UID.GetType();
                var deviceOpStatus = iDevice.GetDeviceOperationalStatus();
                foreach (KeyValuePair<DeviceCapability, DeviceCapabilityStatus> dcc in deviceOpStatus)
                {
                    // Statuses other than these three leave opStatus as the previous capability
                    // set it, or empty for the first capability.
                    switch (dcc.Value.CurrentStatus)
                    {
                        case CapabilityStatus.Bad:
                            opStatus = "NonOperational";
                            break;
                        case CapabilityStatus.Init:
                            opStatus = "Initializing";
                            break;

                        case CapabilityStatus.Operational:
                            opStatus = "Operational";
                            break;
                    }

                    if (t.Equals(typeof(TransceiverDeviceUID)))
                    {
                        if (dcc.Key == DeviceCapability.Transceiver)
                        {
                            found = true;
                        }
                    }
                    else if (t.Equals(typeof(PositionDeviceUID)))
                    {
                        if (dcc.Key == DeviceCapability.Position)
                        {
                            found = true;
                        }
                    }
                    else if (t.Equals(typeof(HeadingDeviceUID)))
                    {
                        if (dcc.Key == DeviceCapability.Heading)
                        {
                            found = true;
                        }
                    }
                    else if (t.Equals(typeof(INSDeviceUID)))
                    {
                        if (dcc.Key == DeviceCapability.Position)
                        {
                            found = true;
                        }
                        else if (dcc.Key == DeviceCapability.PitchRoll)
                        {
                            found = true;
                        }
                        else if (dcc.Key == DeviceCapability.Heading)
                        {
                            found = true;
                        }
                    }
                    else if (t.Equals(typeof(PitchRollDeviceUID)))
                    {
                        if (dcc.Key == DeviceCapability.PitchRoll)
                        {
                            found = true;
                        }
                        else if (dcc.Key == DeviceCapability.Heading)
                        {
                            found = true;
                        }
                    }
                    else if (t.Equals(typeof(BeaconDeviceUID)))
                    {
                        if (dcc.Key == DeviceCapability.Transceiver)
                        {
                            found = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
                // Found may already be true, so after an error Unknown is still returned, through
                // opStatus.
                opStatus = "Unknown";
            }

            if (found)
            {
                retVal = opStatus;
            }
            return retVal;
        }

        /// <summary>
        /// Creates the inner dictionary for the UID's runtime type on first sight, then adds or
        /// updates the UID's entry. Returns true for a new UID or a changed status; an unchanged
        /// status only refreshes LastUpdateTime and returns false. History is not touched here; it
        /// grows only when it is read. A null UID throws inside the try, and the method logs and
        /// returns false.
        /// </summary>
        private bool UpDateDictionary(DeviceUID dUid, DeviceCapabilityStatus scs)
        {
            bool gotNewInformation = false;
            try
            {
                lock (m_deviceStatesDictionary)
                {
                    Type t = dUid.GetType();
                    if (!m_deviceStatesDictionary.ContainsKey(t))
                    {
                        m_deviceStatesDictionary.Add(t, new Dictionary<DeviceUID, DeviceState>());
                    }

                    Dictionary<DeviceUID, DeviceState> stateDictionary;

                    // Always succeeds after the add above; the lookup just fetches the inner
                    // dictionary.
                    if (m_deviceStatesDictionary.TryGetValue(dUid.GetType(), out stateDictionary))
                    {
                        var deviceState = new DeviceState(scs.LastUpdateTime, scs.CurrentStatus);

                        if (stateDictionary.ContainsKey(dUid))
                        {
                            if (stateDictionary[dUid].CurrentStatus != scs.CurrentStatus)
                            {
                                stateDictionary[dUid].CurrentStatus = scs.CurrentStatus;
                                gotNewInformation = true; // We need something to trigger fire an event downstream to say the device status has changed
                            }
                            stateDictionary[dUid].LastUpdateTime = scs.LastUpdateTime;
                        }
                        else
                        {
                            stateDictionary.Add(dUid, deviceState);
                            gotNewInformation = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return gotNewInformation;
        }

        /// <summary>
        /// Gives the single-letter code sent as C. The match is on the exact runtime type, so
        /// subclasses and unlisted types give Unknown, and PitchRollDeviceUID and
        /// ScoutAHRSDeviceUID share A.
        /// </summary>
        private static string GetDeviceTypeChar(DeviceUID dUid)
        {
            string imageFileName = "Unknown";

            try
            {
                Type t = dUid.GetType();

                if (t == typeof(NavControllerDeviceUID)) // Label and nav controller is the same instrument
                {
                    imageFileName = "N";
                }
                else if (t == typeof(INSDeviceUID))
                {
                    imageFileName = "I";
                }
                else if (t == typeof(TransceiverDeviceUID))
                {
                    imageFileName = "T";
                }
                else if (t == typeof(PositionDeviceUID))
                {
                    imageFileName = "G";
                }
                else if (t == typeof(HeadingDeviceUID))
                {
                    imageFileName = "H";
                }
                else if (t == typeof(PitchRollDeviceUID))
                {
                    imageFileName = "A";
                }
                else if (t == typeof(BeaconDeviceUID))
                {
                    imageFileName = "B";
                }
                else if (t == typeof(DeploymentMachineDeviceUID))
                {
                    imageFileName = "D";
                }
                else if (t == typeof(ScoutAHRSDeviceUID))
                {
                    imageFileName = "A";
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return imageFileName;
        }

        /// <summary>
        /// Gives the category name for XML Type attributes, taken from each UID class's static
        /// Name. Unlisted types, including ScoutAHRSDeviceUID, fall back to DeviceUID.Name.
        /// </summary>
        private static string GetDeviceCategoryName(DeviceUID dUid)
        {
            string categoryName = DeviceUID.Name; // This is a catchal - should never be used unless we add a new instrument type

            try
            {
                Type t = dUid.GetType();

                if (t == typeof(NavControllerDeviceUID))
                {
                    categoryName = NavControllerDeviceUID.Name;
                }
                else if (t == typeof(INSDeviceUID))
                {
                    categoryName = INSDeviceUID.Name;
                }
                else if (t == typeof(TransceiverDeviceUID))
                {
                    categoryName = TransceiverDeviceUID.Name;
                }
                else if (t == typeof(PositionDeviceUID))
                {
                    categoryName = PositionDeviceUID.Name;
                }
                else if (t == typeof(HeadingDeviceUID))
                {
                    categoryName = HeadingDeviceUID.Name;
                }
                else if (t == typeof(PitchRollDeviceUID))
                {
                    categoryName = PitchRollDeviceUID.Name;
                }
                else if (t == typeof(BeaconDeviceUID))
                {
                    categoryName = BeaconDeviceUID.Name;
                }
                else if (t == typeof(DeploymentMachineDeviceUID))
                {
                    categoryName = DeploymentMachineDeviceUID.Name;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return categoryName;
        }

        /// <summary>
        /// Holds the latest capability status of one device and a rolling history of at most
        /// NUM_HIST statuses. The history is sampled each time it is read, not each time the status
        /// changes.
        /// </summary>
        private class DeviceState
        {
            /// <summary>
            /// Sixteen entries at 2 bits each fill exactly the 32 bits of an int.
            /// </summary>
            private const int NUM_HIST = 16;

            /// <summary>
            /// The history starts empty; the status given here becomes its first entry on the first
            /// read.
            /// </summary>
            public DeviceState(PCInstrumentTime updateTime, CapabilityStatus capabilityStatus)
            {
                m_lastUpdateTime = updateTime;
                m_eCapabilityStatus = capabilityStatus;
            }

            /// <summary>
            /// Appends the current status and drops the oldest once there are more than NUM_HIST,
            /// so the list holds the latest 16 samples.
            /// </summary>
            public void UpdateCapabilityHistory()
            {
                m_capabilityStatusHistory.Add(m_eCapabilityStatus);
                if (m_capabilityStatusHistory.Count > NUM_HIST)
                {
                    m_capabilityStatusHistory.RemoveAt(0);
                }
            }

            /// <summary>
            /// Setting the status records no history; the new value enters the history on the next
            /// read.
            /// </summary>
            public CapabilityStatus CurrentStatus
            {
                get { return m_eCapabilityStatus; }
                set
                {
                    m_eCapabilityStatus = value;
                }
            }

            public PCInstrumentTime LastUpdateTime
            {
                set { m_lastUpdateTime = value; }
            }

            CapabilityStatus m_eCapabilityStatus;
            PCInstrumentTime m_lastUpdateTime = PCInstrumentTime.MinValue;
            private readonly List<CapabilityStatus> m_capabilityStatusHistory = new List<CapabilityStatus>(NUM_HIST);

            /// <summary>
            /// Samples the current status into the history, then packs the history oldest first at
            /// 2 bits per entry, shifting left before each. The codes are 01 for Operational,
            /// SwitchingOn, Initializing or ShuttingDown, 10 for NonOperational, and 00 for any
            /// other status. For example, Operational then NonOperational gives 1, then
            /// (1&lt;&lt;2)+2 = 6. With 16 entries, a NonOperational oldest entry lands in the sign
            /// bit, making the int negative.
            /// </summary>
            private int GetStatusHistoryAsBitField()
            {
                int retVal = 0;
                try
                {
                    UpdateCapabilityHistory();

                    foreach (CapabilityStatus st in m_capabilityStatusHistory)
                    {
                        retVal <<= 2;
                        if (st == CapabilityStatus.Operational)
                        {
                            retVal++;
                        }
                        else if (st == CapabilityStatus.Bad)
                        {
                            retVal += 2;
                        }
                        else if (st == CapabilityStatus.SwitchingOn)
                        {
                            retVal++;
                        }
                        else if (st == CapabilityStatus.Init)
                        {
                            retVal++;
                        }
                        else if (st == CapabilityStatus.ShuttingDown)
                        {
                            retVal++;
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }

                return retVal;
            }

            public int[] GetHistoryAsArray()
            {
                return FormatHistoryAsArray(GetStatusHistoryAsBitField());
            }

            public string GetHistoryAsHexBitField()
            {
                // {0:X} prints the int's two's-complement digits, so a negative bitfield comes out
                // as eight hex digits. For example, a NonOperational oldest entry followed by
                // fifteen 00 codes gives 80000000.
                return string.Format("{0:X}", GetStatusHistoryAsBitField());
            }

            /// <summary>
            /// Unpacks NUM_HIST 2-bit codes from the low end and inserts each at the front, so the
            /// array runs oldest first: code 1 gives 1, code 2 gives -1 and code 0 gives 0. For
            /// example, 6 gives fourteen 0s followed by 1, -1. Code 3 adds nothing, but the packer
            /// never writes it, so packed input always yields 16 entries.
            /// </summary>
            public static int[] FormatHistoryAsArray(int nHistBitfield)
            {
                List<int> statusArray = new List<int>();
                try
                {
                    int mask = 0x3;
                    int tmp = nHistBitfield;  // copy this so we don't overwrite the original
                    for (int i = 0; i < NUM_HIST; i++)
                    {
                        int instrumentStatus = tmp & mask;      // extract the last 2 bits only
                        if (instrumentStatus == 0)
                        {
                            statusArray.Insert(0, 0);
                        }
                        else if (instrumentStatus == 1)
                        {
                            statusArray.Insert(0, 1);
                        }
                        else if (instrumentStatus == 2)
                        {
                            statusArray.Insert(0, -1);
                        }
                        // Shift the stored status over 2 bits so we can grab the next 2 bits
                        tmp >>= 2;
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }

                return statusArray.ToArray();
            }
        }
    }
}
