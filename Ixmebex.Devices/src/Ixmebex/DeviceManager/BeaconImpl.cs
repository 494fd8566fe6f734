/*
 * Wraps a driver object, created by type at run time, behind the device, beacon and manual-command
 * interfaces. Almost every member forwards to m_Beacon and returns a neutral value when no driver
 * exists yet. SetDeviceType must run first: it builds the driver through CreateDevice, keeps it as
 * both m_DeviceBase and m_Beacon, and announces it to listeners. Transceivers are collected in
 * m_TransceiverList through AddAvailableTransceivers. Each addition fires
 * m_TransceiverListUpdated, which re-subscribes ExternalCommandHandler to every transceiver's
 * manual-command replies so those replies reach the driver. Trigger and responder-delay commands
 * are written directly to the first transceiver in the list while its exclusive mode is held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Ixmebex.AssetConversion;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Acoustics;
using Ixmebex.UID;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.Observations;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;

using Ixmebex.DeviceManager.Interface;
using Ixmebex.Time;

namespace Ixmebex.DeviceManager
{
    /// <summary>
    /// Holds no beacon logic of its own. m_Beacon stays null until SetDeviceType succeeds. Members
    /// that read m_Beacon without testing it, such as GetDeviceInstanceUID, GetDesiredSettings or
    /// DetectionLevel, need that call to have run first.
    /// </summary>
    [Serializable]
    public class BeaconImpl : Device, IBeacon, IDevice2, ManualCommand.IManualCommand
    {

        /// <summary>
        /// The created driver seen as a Beacon_Base. It is the same object as m_DeviceBase when
        /// that object is a Beacon_Base, and null otherwise, so the forwarding members test this
        /// field rather than m_DeviceBase.
        /// </summary>
        Beacon_Base m_Beacon; 
        /// <summary>
        /// Transceivers offered to this beacon, with nulls and duplicates kept out. Only the first
        /// entry carries trigger and responder-delay commands, but every entry forwards
        /// manual-command replies to the driver.
        /// </summary>
        protected List<ITransceiver> m_TransceiverList = new List<ITransceiver>();
        /// <summary>
        /// Fired by AddAvailableTransceivers; the constructors attach TransceiverListUpdated to it.
        /// </summary>
        protected SuperDelegate m_TransceiverListUpdated = new SuperDelegate("m_TransceiverListUpdated");

        public BeaconImpl() : base()
        {
            // Registered in both constructors, so every instance re-wires its reply handlers
            // whenever the transceiver list changes, whichever constructor built it.
            m_TransceiverListUpdated.SubscribeTo(TransceiverListUpdated, 0);
        }
        public BeaconImpl(DeviceUID InstanceUID) : base(InstanceUID) 
        {
            m_TransceiverListUpdated.SubscribeTo(TransceiverListUpdated, 0);
        }

        /// <summary>
        /// This is a catch all for those "Things" that won't stop when desired.
        /// </summary>
        public override bool ShutDown()
        {
            // Detaches ExternalCommandHandler from every known transceiver before the base
            // shutdown, so transceivers that outlive this device stop calling into its driver.
            // Each transceiver must implement IManualCommand, because it is cast directly.
            foreach (ITransceiver t in m_TransceiverList)
                ((ManualCommand.IManualCommand)t).UnSubscribeTo_ManualCommandReply(ExternalCommandHandler);

            return base.ShutDown();
        }
        #region IDevice2 Members

        public Ixmebex.UID.DeviceUID GetDeviceInstanceUID()
        {
            // Requires SetDeviceType to have created the driver; the UID comes from the driver,
            // not from this wrapper.
            return m_Beacon.GetDeviceInstanceUID();
        }

        public CommonTime LastBatteryCheckTime
        {
            get
            {
                // With no driver the getter reports CommonTime.MinValue and the setter drops the
                // value without error.
                if (m_Beacon != null)
                    return m_Beacon.LastBatteryCheckTime;
                else
                    return CommonTime.MinValue;
            }
            set
            {
                if (m_Beacon != null)
                    m_Beacon.LastBatteryCheckTime = value;
            }
        }

        public override void SetProperties(DeviceProperties deviceProperties)
        {
            if (m_Beacon != null)
                m_Beacon.SetProperties(deviceProperties);
        }

        /// <summary>
        /// GetDefaultProperties and Apply forward without a null test, so both require a driver to
        /// exist.
        /// </summary>
        public override T GetDefaultProperties<T>()
        {
            return m_Beacon.GetDefaultProperties<T>();
        }

        public override bool Apply()
        {
            return m_Beacon.Apply();
        }

        public override DeviceProperties Reset()
        {
            // Returns null when there is no driver; otherwise returns whatever the driver's
            // ResetDefaults produces.
            DeviceProperties deviceProperties = null;
            if (m_Beacon != null)
                deviceProperties = m_Beacon.ResetDefaults();
            return deviceProperties;
        }
        public string GetAddressLabel()
        {
            // An empty label is returned before a driver exists.
            if (m_Beacon != null)
                return m_Beacon.GetAddressLabel();
            else
                return string.Empty;
        }
        /// <summary>
        /// Ignore, Retry and Fail only pass the request on to the driver and do nothing before one
        /// exists.
        /// </summary>
        public override void Ignore()
        {
            if (m_Beacon != null)
                m_Beacon.Ignore();
        }

        public override void Retry()
        {
            if (m_Beacon != null)
                m_Beacon.Retry();
        }
        public override void Fail()
        {
            if (m_Beacon != null)
                m_Beacon.Fail();
        }
        /// <summary>
        /// DeviceToAssociate must implement ITransceiver, because it is cast directly before it
        /// becomes the driver's telemetry transceiver. Passing null detaches the transceiver and
        /// clears the recorded UID. True is returned only when a driver exists to take the change.
        /// </summary>
        public override bool AssociateDevice(IDevice DeviceToAssociate)
        {
            bool bSuccess = false;
            if (DeviceToAssociate != null)
            {//Associate
                if (m_Beacon != null)
                {
                    m_Beacon.TelemetryTransceiver = (ITransceiver)DeviceToAssociate;
                    m_AssociatedDeviceUID = DeviceToAssociate.UID;
                    bSuccess = true;
                }
            }
            else
            {//Disassociate
                if (m_Beacon != null)
                {
                    m_Beacon.TelemetryTransceiver = null;
                    m_AssociatedDeviceUID = null;
                    bSuccess = true;
                }
            }
            // Runs in every case, even when there is no driver and false is returned, so the base
            // bookkeeping always follows the request.
            base.AssociateDevice(DeviceToAssociate);
            return bSuccess;
        }

        //7675 New UID depending on what device is being used
        public override DeviceUID CreateUID()
        {
            // Every beacon instance gets a BeaconDeviceUID created with UIDType.VALID.
            return new BeaconDeviceUID(UIDType.VALID);
        }

        protected override Type GetDeviceType()
        {
            // Reports the run-time type of the created driver, or null before SetDeviceType has
            // built one.
            Type type = null;
            if (m_DeviceBase != null)
                type = m_DeviceBase.GetType();
            return type;
        }
        /// <summary>
        /// Creates the driver on the first call, or replaces it when a different type is requested.
        /// Asking for the type already in use returns false and leaves the driver untouched. For
        /// example, calling with type A and then A again returns true and then false. A later call
        /// with type B shuts A down, builds B and returns true.
        /// </summary>
        public override bool SetDeviceType(Type t)
        {
            bool bSuccess = false;
            // NanoTransponder is mapped to AvTrak6Nano before the comparison below. Asking for
            // NanoTransponder while an AvTrak6Nano driver exists therefore counts as the same type
            // and returns false.
            if (t == typeof(NanoTransponder))
                t = typeof(AvTrak6Nano);
            if (m_DeviceBase == null)
            {
                // The cast requires CreateDevice to return a Device_Communicable or null. A null
                // result leaves bSuccess false and fires no event.
                m_DeviceBase = (Device_Communicable)CreateDevice(t);
                // m_Beacon becomes null when the new driver is not a Beacon_Base, which turns
                // every null-tested forwarding member into a no-op.
                m_Beacon = m_DeviceBase as Beacon_Base;
                if (m_DeviceBase != null)
                {
                    // Tell the User Interface's Device Instance Collection class that the base drive device has been created/recreated.       
                    m_DeviceInstanceReadyDelegate.Fire(this, new DeviceInstanceReadyEventArgs(m_InstanceUID, GetPropertiesCopy(), m_DeviceBase.GetDeviceObservables()));
                    bSuccess = true;
                }
            }
            else if (m_DeviceBase.GetType() != t)
            {
                // The old driver is shut down before the reference to it is dropped and a
                // replacement of the new type is built.
                m_DeviceBase.ShutDown();
                m_DeviceBase = null;
                m_DeviceBase = (Device_Communicable)CreateDevice(t);
                m_Beacon = m_DeviceBase as Beacon_Base;
                if (m_DeviceBase != null)
                {
                    // Tell the User Interface's Device Instance Collection class that the base drive device has been created/recreated.       
                    m_DeviceInstanceReadyDelegate.Fire(this, new DeviceInstanceReadyEventArgs(m_InstanceUID, GetPropertiesCopy(), m_DeviceBase.GetDeviceObservables()));
                    bSuccess = true;
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Predicts the PPM Data based on the located slots
        /// </summary>
        /// <param name="timeSpans"></param>
        public bool PredictPPMData(List<TimeSpan> timeSpans)
        {
            // Like most forwarding methods below, the neutral value set first (false here) is what
            // callers get when no driver exists; otherwise the driver's own result is returned.
            bool bDataPredicted = false;
            if (m_Beacon != null)
                bDataPredicted = m_Beacon.PredictPPMData(timeSpans);
            return bDataPredicted;
        }

        /// <summary>
        /// Common call to overall beacon base driver
        /// Will decode the data packet sent back to the PC in response to an interrogate.
        /// </summary>
        /// <param name="timeSpans"></param>
        public bool DecodeDataReply(List<TimeSpan> timeSpans, TimeSpan OneWayTravelTime, InstrumentTime timeStamp)
        {
            bool bDataDecoded = false;
            if (m_Beacon != null)
                bDataDecoded = m_Beacon.DecodeDataReply(timeSpans, OneWayTravelTime, timeStamp);
            return bDataDecoded;
        }

        /// <summary>
        /// Set up the parameters the Transponder needs to reply to the interrogate from the client and transmit an acoustic interrogate pulse.
        /// </summary>
        public void Enable(bool provideClientFeedback = true)
        {
            // Nothing is sent and no error is raised when the driver is missing; the feedback flag
            // defaults to true.
            if (m_Beacon != null)
                m_Beacon.Enable(provideClientFeedback);
        }

        /// <summary>
        /// Stops the transponder from transmitting acoustic interrogate pulses.
        /// </summary>
        public void Disable(bool provideClientFeedback = true)
        {
            if (m_Beacon != null)
                m_Beacon.Disable(provideClientFeedback);
        }

        /// <summary>
        /// Get the Current Settings of the Beacon driver.
        /// </summary>
        /// <returns></returns>
        public BeaconProperties GetCurrentSettings()
        {
            // Null is returned when there is no driver; otherwise the driver's CurrentSettings
            // object is returned as the driver exposes it.
            BeaconProperties beaconSettings = null;
            if (m_Beacon != null)
                beaconSettings = m_Beacon.CurrentSettings;
            return beaconSettings;
        }

        /// <summary>
        /// Get the Desired Settings of the Beacon driver.
        /// </summary>
        /// <returns></returns>
        public BeaconProperties GetDesiredSettings()
        {
            // Requires a driver, since m_Beacon is read without a test.
            return m_Beacon.DesiredSettings;
        }

        public Transmit_Telemetry TransmitTelemetry
        {
            get
            {
                // Reports NONE when there is no driver, and the setter ignores values until one
                // exists.
                Transmit_Telemetry telemetryOn = Transmit_Telemetry.None;
                if (m_Beacon != null)
                    telemetryOn = m_Beacon.TransmitTelemetry;
                return telemetryOn;
            }
            set
            {
                if (m_Beacon != null)
                    m_Beacon.TransmitTelemetry = value;
            }
        }

        public Receive_Telemetry ReceiveTelemetry
        {
            get
            {
                Receive_Telemetry telemetryOn = Receive_Telemetry.None;
                if (m_Beacon != null)
                    telemetryOn = m_Beacon.ReceiveTelemetry;
                return telemetryOn;
            }
            set
            {
                // The setter requires a driver, while the getter above reports NONE without one.
                m_Beacon.ReceiveTelemetry = value;
            }
        }
        public Beacon_Address Address
        {
            get
            {
                Beacon_Address address = null;
                // Reads and writes Address inside the driver's CurrentSettings object, so a set
                // changes that object directly rather than going through SetProperties.
                if (m_Beacon != null)
                    address = m_Beacon.CurrentSettings.Address;
                return address;
            }
            set
            {
                if (m_Beacon != null)
                    m_Beacon.CurrentSettings.Address = value;
            }
        }

        /// <summary>
        /// Ignore and use the Set() method if the Driver is Disabled.  
        /// </summary>
        public IChannel InterrogateChannel
        {
            get
            {
                IChannel interrogateChannel = null;
                if (m_Beacon != null)
                    interrogateChannel = m_Beacon.InterrogateChannel;
                return interrogateChannel;
            }
            set
            {
                if (m_Beacon != null)
                    m_Beacon.InterrogateChannel = value;
            }
        }

        /// <summary>
        /// Ignore and use the Set() method if the Driver is Disabled.  
        /// </summary>
        public IChannel ReplyChannel
        {
            get
            {
                IChannel replyChannel = null;
                if (m_Beacon != null)
                    replyChannel = m_Beacon.ReplyChannel;
                return replyChannel;
            }
            set
            {
                if (m_Beacon != null)
                    m_Beacon.ReplyChannel = value;
            }
        }

        /// <summary>
        /// Ignore and use the Set() method to change if the Driver is Enabled.  
        /// </summary>
        public double TurnAroundTime
        {
            get
            {
                // -1 is returned as the turnaround time when no driver exists.
                double turnAroundTime = -1;
                if (m_Beacon != null)
                    turnAroundTime = m_Beacon.TurnAroundTime;
                return turnAroundTime;
            }
            set
            {
                if (m_Beacon != null)
                    m_Beacon.TurnAroundTime = value;
            }
        }

        public ITransceiver TelemetryTransceiver
        {
            get
            {
                // This is the same driver slot that AssociateDevice fills, but setting it here
                // leaves m_AssociatedDeviceUID unchanged.
                ITransceiver telemTrans = null;
                if (m_Beacon != null)
                    telemTrans = m_Beacon.TelemetryTransceiver;
                return telemTrans;
            }
            set
            {
                if (m_Beacon != null)
                    m_Beacon.TelemetryTransceiver = value;
            }
        }

        /// <summary>
        /// DetectionLevel through NanoTranponderBadRangeCountInPpm forward without null tests, so
        /// each of them requires SetDeviceType to have run.
        /// </summary>
        public double DetectionLevel
        {
            get
            {
                return m_Beacon.DetectionLevel;
            }
            set
            {
                m_Beacon.DetectionLevel = value;
            }
        }

        public int BeaconGain
        {
            get
            {
                return m_Beacon.BeaconGain;
            }
            set
            {
                m_Beacon.BeaconGain = value;
            }
        }

        public Range_Power RangingPower
        {
            get
            {
                return m_Beacon.RangingPower;
            }
            set
            {
                m_Beacon.RangingPower = value;
            }
        }
        public Telemetry_Wait TelemetryWait
        {
            get
            {
                return m_Beacon.TelemetryWait;
            }

            set
            {
                m_Beacon.TelemetryWait = value;
            }
        }
        public PCInstrumentTime LastUpdateTime
        {
            get
            {
                return m_Beacon.LastUpdateTime;
            }

            set
            {
                m_Beacon.LastUpdateTime = value;
            }
        }

        public Boolean CovertMode
        {
            get
            {
                return m_Beacon.CovertMode;
            }
            set
            {
                m_Beacon.CovertMode = value;
            }
        }

        public TelemetryCapabilities TelemetryCapabilities
        {
            get
            {
                return m_Beacon.TelemetryCapabilities;
            }
        }
        public int NanoTranponderBadRangeCountInPpm
        {
            get
            {
                return m_Beacon.NanoTranponderBadRangeCountInPpm;
            }
            set
            {
                m_Beacon.NanoTranponderBadRangeCountInPpm = value;
            }
        }

        public bool Release(ReleaseType releaseType, bool bEmergency = false, Beacon_Address beaconAddress = null, bool provideClientFeedback = true)
        {
            bool bResult = false;
            // Returns false without contacting the driver when none exists; the optional address
            // and the flags are passed on unchanged.
            if (m_Beacon != null)
                bResult = m_Beacon.Release(releaseType, bEmergency, beaconAddress, provideClientFeedback);

            return bResult;
        }

        public Beacon_Address BeaconAddress
        {
            get
            {
                // This is separate from Address: it uses the driver's BeaconAddress property, not
                // CurrentSettings.Address.
                return m_Beacon != null ? m_Beacon.BeaconAddress : null;
            }
            set
            {
                if (m_Beacon != null)
                    m_Beacon.BeaconAddress = value;
            }
        }

        public bool IsEnabled
        {
            get
            {
                // A beacon without a driver is reported as not enabled.
                bool bEnabled = false;
                if (m_Beacon != null)
                    bEnabled = m_Beacon.IsEnabled;
                return bEnabled;
            }
        }

        public BeaconProperties ResetDefaults()
        {
            return null;
        }

        /// <summary>
        /// Return the Receive schemes for the beacon type present.
        /// </summary>
        /// <returns></returns>
        public Receive_Telemetry[] GetReceiveTelemetrySchemes()
        {
            // Requires a driver, as does GetTransmitTelemetrySchemes below.
            return m_Beacon.GetReceiveTelemetrySchemes();
        }

        /// <summary>
        /// Return the Transmit schemes for the beacon type present.
        /// </summary>
        /// <returns></returns>
        public Transmit_Telemetry[] GetTransmitTelemetrySchemes()
        {
            return m_Beacon.GetTransmitTelemetrySchemes();
        }
        /// <summary>
        /// Gets the Underlying Beacon_Base driver and calls the method to return the available addresses.
        /// </summary>
        /// <param name="Addresses"></param>
        /// <returns></returns>
        public Beacon_Address GetAvailableAddresses(ref List<Beacon_Address> Addresses)
        {
            // With no driver the caller gets a Beacon_Address built from 101, and Addresses stays
            // as it was passed in. Otherwise the driver receives Addresses by reference and its
            // returned address is used.
            Beacon_Address closetAddress = new Beacon_Address(101);
            if (m_Beacon != null)
                closetAddress = m_Beacon.GetAvailableAddresses(ref Addresses);
            return closetAddress;
        }

        /// <summary>
        /// Get the list of available interrogate channels by calling the underlying beacon base driver.
        /// </summary>
        /// <param name="InterrogateChannels"></param>
        /// <param name="band"></param>
        /// <returns></returns>
        public IChannel GetAvailableInterrogateChannels(ref List<IChannel> InterrogateChannels, Frequency_Band band)
        {
            // Returns null and leaves InterrogateChannels as passed in when no driver exists; the
            // band is handed to the driver unchanged.
            IChannel closestInterrogateChannel = null;
            if (m_Beacon != null)
                closestInterrogateChannel = m_Beacon.GetAvailableInterrogateChannels(ref InterrogateChannels, band);
            return closestInterrogateChannel;
        }

        /// <summary>
        /// Get the closest reply channel by calling the underlying beacon base driver.
        /// </summary>
        /// <param name="iIntChannel"></param>
        /// <param name="iReplyChannel"></param>
        /// <returns></returns>
        public IChannel GetReplyChannel(IChannel iIntChannel, ref List<IChannel> iReplyChannel)
        {
            // Returns null without a driver; otherwise the driver gets the interrogate channel and
            // the reply list by reference.
            IChannel closestReplyChannel = null;
            if (m_Beacon != null)
                closestReplyChannel = m_Beacon.GetReplyChannel(iIntChannel, ref iReplyChannel);
            return closestReplyChannel;
        }


        /// <summary>
        /// Get the closest turn around time by calling the underlying beacon base driver.
        /// </summary>
        /// <param name="iIntChannel"></param>
        /// <param name="iReplyChannel"></param>
        /// <param name="dTurnAroundTimes"></param>
        /// <returns></returns>
        public double GetTurnAroundTime(IChannel iIntChannel, IChannel iReplyChannel, ref List<double> dTurnAroundTimes)
        {
            // double.MinValue is returned when there is no driver. This differs from the -1 that
            // TurnAroundTime reports in the same case.
            double closestReplyChannelTime = double.MinValue;
            if (m_Beacon != null)
                closestReplyChannelTime = m_Beacon.GetTurnAroundTime(iIntChannel, iReplyChannel, ref dTurnAroundTimes);
            return closestReplyChannelTime;
        }

        /// <summary>
        /// Handled by the underlying driver
        /// </summary>
        public bool BatteryTiltOverride(bool provideClientFeedback = true)
        {
            // Returns false without a driver; otherwise returns the driver's result for the tilt
            // override request.
            bool bResult = false;
            if (m_Beacon != null)
                bResult = m_Beacon.BatteryTiltOverride(provideClientFeedback);
            return bResult;
        }

        /// <summary>
        /// Sends a battery inquiry telemetry request through the underlying driver.
        /// </summary>
        public bool GetBatteryStatus(bool provideClientFeedback = true)
        {
            bool bResult = false;
            if (m_Beacon != null)
                bResult = m_Beacon.GetBatteryStatus(provideClientFeedback);
            return bResult;
        }

        /// <summary>
        /// Requests the acoustic link status through the underlying driver.
        /// </summary>
        public bool RequestAcousticLinkStatus(LinkStatusMode eMode, bool provideClientFeedback = true)
        {
            bool bResult = false;
            if (m_Beacon != null)
                bResult = m_Beacon.RequestAcousticLinkStatus(eMode, provideClientFeedback); 
            return bResult;
        }

        /// <summary>
        /// Change the beacon lock status.
        /// </summary>
        /// <param name="bLockStatus"></param>
        public bool ChangeBeaconLockStatus(bool bLockStatus, bool bSkipTelemetry)
        {
            // Both flags go to the driver unchanged; false is returned when there is none.
            bool bReturn = false;
            if (m_Beacon != null)
                bReturn = m_Beacon.ChangeBeaconLockStatus(bLockStatus, bSkipTelemetry);
            return bReturn;
        }

        /// <summary>
        /// Schedule a telemetry message to be sent at a user specified time.
        /// </summary>
        /// <param name="time">The transmit time.</param>
        /// <param name="transmitData">The transmit data.</param>
        /// <param name="interrogateChannel">The interrogate channel frequency to use.</param>
        /// <param name="replyChannels">The list of reply channel frequencies to be detected.</param>
        /// <param name="nEventId">An Event ID used to identify an operation (optional).</param>
        public bool ScheduleTelemetry(PCInstrumentTime time, ICommandParameters transmitData, IChannel interrogateChannel, List<IReplyChannelInfo> replyChannels, ushort nEventId)
        {
            bool bReturn = false;
            // Returns false when there is no driver; the time, data, channels and event ID are
            // forwarded unchanged.
            if (m_Beacon != null)
                bReturn = m_Beacon.ScheduleTelemetry(time, transmitData, interrogateChannel, replyChannels, nEventId);
            return bReturn;
        }

        /// <summary>
        /// This method and the Forced variant below call separate driver entry points with the same
        /// reply type; both return false without a driver.
        /// </summary>
        public bool EnablePulsePositionMode(CompattDataReplyType ePulsePositionReplyType)
        {
            bool bReturn = false;
            if (m_Beacon != null)
                bReturn = m_Beacon.EnablePulsePositionMode(ePulsePositionReplyType);
            return bReturn;
        }
        public bool EnablePulsePositionModeForced(CompattDataReplyType ePulsePositionReplyType)
        {
            bool bReturn = false;
            if (m_Beacon != null)
                bReturn = m_Beacon.EnablePulsePositionModeForced(ePulsePositionReplyType);
            return bReturn;
        }
        /// <summary>
        /// Handled by the underlying driver
        /// </summary>
        public bool Execute(PCInstrumentTime TriggerTime, int nEvent, ITimeConverter itp)
        {
            // The trigger time, event number and time converter are passed straight to the driver;
            // false is returned without one.
            bool bReturn = false;
            if (m_Beacon != null)
                bReturn = m_Beacon.Execute(TriggerTime, nEvent, itp);
            return bReturn;
        }
        /// <summary>
        /// Handled by the underlying driver
        /// </summary>
        public PCInstrumentTime GetTimeOfLastTrigger(int nEvent)
        {
            // PCInstrumentTime.MinValue is returned for any event when no driver exists.
            PCInstrumentTime time = PCInstrumentTime.MinValue;
            if (m_Beacon != null)
                time = m_Beacon.GetTimeOfLastTrigger(nEvent);
            return time;
        }

        /// <summary>
        /// Runs the re-wiring once for each queued event. Each transceiver is unsubscribed before
        /// it is subscribed again, so repeated list updates do not pile up handlers on transceivers
        /// already in the list. Every transceiver must implement IManualCommand, because it is cast
        /// directly.
        /// </summary>
        protected void TransceiverListUpdated(object o, IList<EventArgs> eaList)
        {
            foreach (EventArgs e in eaList)
            {
                foreach (ITransceiver t in m_TransceiverList)
                {
                    ((ManualCommand.IManualCommand)t).UnSubscribeTo_ManualCommandReply(ExternalCommandHandler);
                    ((ManualCommand.IManualCommand)t).SubscribeTo_ManualCommandReply(ExternalCommandHandler, 0);
                }
            }
        }

        /// <summary>
        /// Receives manual-command replies from every subscribed transceiver and hands the sender
        /// and event list to the driver unchanged. Replies that arrive while no driver exists are
        /// dropped.
        /// </summary>
        protected void ExternalCommandHandler(object o, IList<EventArgs> eaList)
        {
            if (m_Beacon != null)
                m_Beacon.ExternalCommandUpdate(o, eaList);
        }

        public void AddAvailableTransceivers(ITransceiver iTransceiver)
        {
            // Null and already-listed transceivers are ignored. The update event still fires in
            // every case, so the handlers are re-wired even when the list did not change.
            if ((iTransceiver != null) && !m_TransceiverList.Contains(iTransceiver))
                m_TransceiverList.Add(iTransceiver);
            m_TransceiverListUpdated.Fire(this, new EventArgs());
        }

        public void AddAvailableTriggerPorts(List<Communication.ICommunicationDevice> iCommsDevices)
        {
            // Trigger ports are only handed to the driver; they are dropped when no driver exists.
            if (m_Beacon != null)
                m_Beacon.AddAvailableTriggerPorts(iCommsDevices);
        }
        #endregion

        /// <summary>
        /// Gets a value indicating whether or not this beacon 
        /// is type 4.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this method is a type 4 device; otherwise <c>false</c>.
        /// </returns>
        public bool IsType4Beacon()
        {
            bool bReturn = false;
            // Reports false when there is no driver.
            if (m_Beacon != null)
                bReturn = m_Beacon.IsType4Beacon();
            return bReturn;
        }

        /// <summary>
        /// Gets the current configuration for type four device. If this device transceiver
        /// driver is not a type four instrument, this method will return null.
        /// </summary>
        public IType4Device GetType4DeviceInterface()
        {
            // Null is returned when there is no driver, as well as when the driver itself returns
            // null.
            IType4Device returnConfig = null;
            if (m_Beacon != null)
                returnConfig = m_Beacon.GetType4DeviceInterface();
            return returnConfig;
        }
        #region IStationSensor Members

        public void SetSensorUpdateRate(double dUpdateRateInsecs)
        {
            if (m_Beacon != null)
                m_Beacon.SetSensorUpdateRate(dUpdateRateInsecs);
        }

        public double GetSensorUpdateRate()
        {
            // An update rate of 0 is reported when no driver exists, and SetSensorUpdateRate above
            // drops the value in that case.
            double dUpdateRateInsecs = 0;
            if (m_Beacon != null)
                dUpdateRateInsecs = m_Beacon.GetSensorUpdateRate();
            return dUpdateRateInsecs;
        }


        public virtual bool GetSensorMeasurementSynchronously(List<SensorType> SensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback, out List<IDataItem> measurements, bool bWaitForWarmup = true, int? nMaxWarmupWaitSeconds = null)
        {
            bool bResult = false;
            // measurements is set to null first because an out parameter must be assigned even
            // when no driver exists and false is returned.
            measurements = null;
            if (m_Beacon != null)
                bResult = m_Beacon.GetSensorMeasurementSynchronously(SensorMeasurements, requiredTxTime, bProvideClientFeedback, out measurements, bWaitForWarmup, nMaxWarmupWaitSeconds);
            return bResult;
        }

        public virtual void GetSensorMeasurementAsyncronously(List<SensorType> SensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback)
        {
            // Without a driver no request is made and no measurement ever arrives.
            if (m_Beacon != null)
                m_Beacon.GetSensorMeasurementAsyncronously(SensorMeasurements, requiredTxTime, bProvideClientFeedback);
        }

        public virtual bool StartOrReadAquadoppSynchronously(bool bStartADOP, bool bReadADOP, byte nSamplesToAverage, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback, out List<IDataItem> measurements)
        {
            bool bResult = false;
            // As in the synchronous sensor call, measurements stays null and false is returned
            // when no driver exists.
            measurements = null;
            if (m_Beacon != null)
                bResult = m_Beacon.StartOrReadAquadoppSynchronously(bStartADOP, bReadADOP, nSamplesToAverage, requiredTxTime, bProvideClientFeedback, out measurements);
            return bResult;
        }

        public virtual void StartOrReadAquadoppAsynchronously(bool bStartADOP, bool bReadADOP, byte nSamplesToAverage, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback)
        {
            if (m_Beacon != null)
                m_Beacon.StartOrReadAquadoppAsynchronously(bStartADOP, bReadADOP, nSamplesToAverage,requiredTxTime, bProvideClientFeedback);
        }

        public void EnableSensor(SensorType eSensorType)
        {
            // Enabling and disabling sensors only forwards the sensor type and does nothing
            // without a driver.
            if (m_Beacon != null)
                m_Beacon.EnableSensor(eSensorType);
        }

        public void DisableSensor(SensorType eSensorType)
        {
            if (m_Beacon != null)
                m_Beacon.DisableSensor(eSensorType);
        }

        public void DecodeTelemetry(string sTelemetry)
        {
            // The telemetry string is decoded by the driver; it is ignored when no driver exists.
            if (m_Beacon != null)
                m_Beacon.DecodeTelemetry(sTelemetry);
        }
        #endregion

        /// <summary>
        /// Takes one of two paths, chosen by ProductSettings.IsRanger2MiniWithESH. When that check
        /// is false, a trigger command is sent at once over the first transceiver. When it is true,
        /// nothing is sent and a transmit pulse for nEvent is stored in
        /// TypeIVCommandSet.IT_Command's dictionary instead.
        /// </summary>
        public void TransmitTriggerInformation(TimeSpan ts, int nEvent)
        {
            //Type IV
            if (!ProductSettings.IsRanger2MiniWithESH())
            {
                
                // Only the first transceiver in the list is used; with an empty list the method
                // returns without sending anything.
                ITransceiver t = m_TransceiverList.Count > 0 ? m_TransceiverList[0] : null;
                if (t != null)
                {
                    // Sending also requires Device_Base.TransmitAllowed and an initialised
                    // transceiver; if either check fails, the trigger is dropped without error.
                    if (Device_Base.TransmitAllowed() == true)
                    {
                        if (t.IsInitialised)
                        {
                            DataBuffer result;
                            // Nothing is sent if exclusive mode cannot be acquired. Once it is
                            // acquired, the finally block always releases it, even when formatting
                            // or transmission throws.
                            if (t.AcquireExclusiveMode())
                            {
                                try
                                {
                                    // The command form depends on the transceiver's settings type.
                                    // With IType4Properties it is sent as formatted; otherwise it
                                    // goes through DataFormatters._ByteStuff. In both forms D
                                    // carries ts in milliseconds, the UID follows in base-64, and
                                    // E carries the event number. For example, 1.5 seconds and
                                    // event 3 give D1500 and E3, while 2.5 milliseconds is written
                                    // with its fraction.
                                    string strTransmit = string.Empty;

                                    //Rebuilt to byte stuff properly if not Type 4 beacon.
                                    if (t.GetCurrentSettings() is IType4Properties)
                                        strTransmit = string.Format("<U0,TRG:D{0},[UID:{1}],E{2}\r\n", ts.TotalMilliseconds, UID.ValueAsBase64String(), nEvent);
                                    else
                                        strTransmit = DataFormatters._ByteStuff(string.Format("<TRG;A99,D{0},[UID:{1}],E{2}\r\n", ts.TotalMilliseconds, UID.ValueAsBase64String(), nEvent), true);
                                    t.TransmitReceive(strTransmit, 0, 0, out result, 0, false, InstrumentTime.MinValue);
                                }
                                catch (Exception e)
                                {
                                    // Exceptions are logged through WindowsEvent.Log and not
                                    // rethrown, so callers get no sign that the trigger failed.
                                    WindowsEvent.Log(e);
                                }
                                finally
                                {
                                    t.ReleaseExclusiveMode();
                                }
                            }
                        }
                    }
                }
            }
            else if (m_Beacon != null)
            {
                // The stored pulse time is the requested offset minus the driver's responder
                // latency. For example, ts of 250 ms and a latency of 12 ms give a pulse at 238
                // ms. The frequency band from the driver's current settings is passed in as an
                // integer.
                TimeSpan respondertime = m_Beacon.ResponderLatencyIntegerMilliseconds;
                ITransmitPulse transmitPulse = new TransmitPulse(null, 0, (ts - respondertime).TotalMilliseconds, (int)m_Beacon.GetCurrentSettings().FrequencyBand); //Can't use a value type for GetCurrentSettings
                // The indexer assignment replaces any pulse already stored for the same event
                // number, so the latest call for an event wins.
                TypeIVCommandSet.IT_Command.MR2ResponderModeTxPulsesDictionary[nEvent] = transmitPulse;
            }
        }

        public void SetResponderDelay(TimeSpan ts, int nEvent)
        {
            // Only updates the driver's delay for the event; unlike the ResponderDelay setter,
            // this method sends nothing through a transceiver.
            if (m_Beacon != null)
                m_Beacon.SetResponderDelay(ts, nEvent);
        }

        public TimeSpan GetResponderDelay(int nEvent)
        {
            // TimeSpan.MinValue is returned for any event when no driver exists.
            TimeSpan ts = TimeSpan.MinValue;
            if (m_Beacon != null)
                ts = m_Beacon.GetResponderDelay(nEvent);
            return ts;
        }

        public TimeSpan ResponderLatencyIntegerMillisecondsRemainder
        {
            get
            {
                // TimeSpan.MinValue is reported when there is no driver.
                TimeSpan ts = TimeSpan.MinValue;
                if (m_Beacon != null)
                    ts = m_Beacon.ResponderLatencyIntegerMillisecondsRemainder;
                return ts;
            }
        }

        public TimeSpan ResponderDelay
        {
            get
            {
                // Both accessors require a driver, since m_Beacon is read without a test.
                return m_Beacon.ResponderDelay;
            }
            set
            {
                // The delay is stored in the driver first. If any transceiver is known, an IT
                // command then carries the delay in milliseconds and this device's base-64 UID
                // over the first one; for 40 ms the D field reads D40.
                m_Beacon.ResponderDelay = value;
                if (m_TransceiverList.Count > 0)
                {
                    string sResponderDelay = string.Format("<U0,IT:D{0},UID:{1}\r\n", value.TotalMilliseconds, UID.ValueAsBase64String());
                    DataBuffer recvData;
                    ITransceiver t = m_TransceiverList[0];
                    // If exclusive mode is refused, the driver keeps the new delay but the
                    // transceiver is not told about it.
                    if (t.AcquireExclusiveMode())
                    {
                        try
                        {
                            t.TransmitReceive(sResponderDelay, 0, 0, out recvData, 0, false, InstrumentTime.MinValue);
                        }
                        catch (Exception e)
                        {
                            // Transmission errors are logged and not rethrown, so the setter
                            // completes even when the command failed; the finally block still
                            // releases exclusive mode.
                            WindowsEvent.Log(e);
                        }
                        finally
                        {
                            t.ReleaseExclusiveMode();
                        }
                    }
                }
            }
        }
        public override bool IsFullyCreated
        {
            get
            {
                // Reports false until a driver exists and that driver itself reports that it is
                // fully created; a set before then is dropped.
                return (m_Beacon != null) && m_Beacon.IsFullyCreated;
            }
            set
            {
                if (m_Beacon != null)
                    m_Beacon.IsFullyCreated = value;
            }
        }
        public bool SkipTelemetry
        {
            get
            {
                // Without a driver this reports true, the opposite of the false default that most
                // boolean members here use.
                return m_Beacon != null ? m_Beacon.SkipTelemetry : true;
            }
            set
            {
                if (m_Beacon != null)
                    m_Beacon.SkipTelemetry = value;
            }
        }

        #region IManualCommand Members

        public virtual void SendCommand(string sCommand, PCInstrumentTime TimeToSend, int nTimeOut)
        {
            // Manual commands reach the driver through its IManualCommand interface, so the driver
            // must implement it; nothing is sent before a driver exists.
            if (m_Beacon != null)
                ((IManualCommand)m_Beacon)?.SendCommand(sCommand, TimeToSend, nTimeOut);
        }
        public virtual void TransmitData(byte[] bytesToTransmit)
        {
            if (m_Beacon != null)
                ((IManualCommand)m_Beacon)?.TransmitData(bytesToTransmit);
        }
        public virtual void SubscribeTo_ManualCommandReply(BaseSuperDelegate ManualCommandReplyhandler, long nRate)
        {
            // Subscribing here attaches the handler to the driver's replies, not to any
            // transceiver's; no subscription is made before a driver exists.
            if (m_Beacon != null)
                ((IManualCommand)m_Beacon)?.SubscribeTo_ManualCommandReply(ManualCommandReplyhandler, nRate);
        }
        public virtual void UnSubscribeTo_ManualCommandReply(BaseSuperDelegate ManualCommandReplyhandler)
        {
            if (m_Beacon != null)
                ((IManualCommand)m_Beacon)?.UnSubscribeTo_ManualCommandReply(ManualCommandReplyhandler);
        }

       #endregion

        public bool HasWidebandWakeUp
        {
            get
            {
                // Reports false and ignores sets while no driver exists.
                return m_Beacon != null ? m_Beacon.HasWidebandWakeUp : false;
            }
            set
            {
                if (m_Beacon != null)
                    m_Beacon.HasWidebandWakeUp = value;
            }
        }
    }
}
