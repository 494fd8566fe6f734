/*
 * Supplies the shared behaviour of passive attitude sensors. The constructor registers pitch/roll
 * and pitch/roll/heading observables and sets the telemetry and attitude capabilities to
 * NotActive. The property setters keep those observables and the broadcast device properties in
 * step with the user's choices. Load and Save round-trip the two standard deviations and the
 * heading and message-time flags as XML attributes, and template saving reuses Save. The protected
 * UpdateTime overloads stamp each observation with its message time only when three things hold:
 * the time provider is UTC-synchronised, the message time parsed, and UseMessageTime is on.
 * Otherwise they stamp the arrival time and clear both UTC telegram time alarms.
 */
namespace Ixmebex.DeviceManager.AttitudeInterface
{
    using DeviceManager.Interface;
    using Generic.DataTypes.Primitives;
    using Observations;
    using System;
    using System.Xml;
    using Communication;
    using Helpers;
    using UID;
    using System.Collections.Generic;
    using Time;
    using Ixmebex.DeviceInterfaces;

    /// <summary>
    /// Passive attitude device base class
    /// @ingroup psassed
    /// </summary>
    public class Attitude_Base : Device_Communicable, IAttitude
    {
        /// <summary>
        /// Desired message time record
        /// </summary>
        private bool m_messageContainsUtcTime;

        /// <summary>
        /// Desired use message time value
        /// </summary>
        private bool m_useMessageTime;

        /// <summary>
        /// Flag to indicate if the user can change the use heading flag
        /// </summary>
        protected bool m_bUseHeadingFlag = true;

        /// <summary>
        /// Flag to indicate if we need to use the gyro heading
        /// </summary>
        protected bool m_bUseHeading = true;

        /// <summary>
        /// Flag to indicate if the device hardware has a heading output
        /// </summary>
        protected bool m_bHasHeading = true;

        /// <summary>
        /// The attitude standard deviation
        /// (in degrees)
        /// </summary>
        private double m_dAttitudeSD = 0.1; // Degrees

        /// <summary>
        /// The heading standard deviation
        /// (in degrees)
        /// </summary>
        private double m_dHeadingSD = 0.1; // Degrees

        /// <summary>
        /// @ref Attitude_Base.Attitude_Base "Attitude_Base" constructor.
        /// </summary>
        public Attitude_Base(
            Device device,
            DeviceUID DeviceUID,
            ICommunicationDevice iCommsDevice,
            SuperDelegate PropertyUpdatedDelegate,
            SuperDelegate commandSequenceStateChangedDelegate,
            SuperDelegate operationalStatusChangedDelegate,
            ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // The required update rate depends on the product: 5 Hz when the product-settings
            // check returns true, 10 Hz otherwise.
            if (Ixmebex.ProductSettings.IsRanger2MiniOrMicro())
            {
                SetRequiredUpdateRateHz(5);
            }
            else
            {
                SetRequiredUpdateRateHz(10);
            }
            // Caps how many telegrams are averaged together; if telegrams arrive at the required
            // rate, ten of them cover 1 s at 10 Hz or 2 s at 5 Hz.
            MaxNumberOfTelegramsInAveragingWindow = 10;

            // Marks the command sequence Complete from the start; nothing in this class runs a
            // command sequence that would move it there later.
            m_eCommandSequenceState = CommandSequenceState.Finished_OK;

            //Add available observables
            AddDeviceObservables(typeof(IPitchRollObs));
            // Both observables are registered up front, matching the defaults of UseHeading and
            // HasHeading being true; the UseHeading setter later removes or re-adds the heading
            // one.
            AddDeviceObservables(typeof(IPitchRollHeadingObs));

            // Passive devices have Telemetry End Point so that EX-Link etc will call Apply() and spin up
            SetDeviceCapabilityAndStatus(DeviceCapability.Telemetry, CapabilityStatus.NotApplicable);

            // Allow Attitude to be read
            SetDeviceCapabilityAndStatus(DeviceCapability.HeadingPitchRoll, CapabilityStatus.NotApplicable);
        }

        #region Properties
        /// <summary>
        /// Gets or sets a flag to indicate if we can change the use heading value
        /// </summary>
        public bool UseHeadingFlag
        {
            get { return m_bUseHeadingFlag; }
            set { m_bUseHeadingFlag = value; }
        }

        /// <summary>
        /// Gets or sets a flag to indicate if we need to use the heading or not
        /// </summary>
        public virtual bool UseHeading
        {
            get { return m_bUseHeading; }
            set
            {
                // The guard means setting the same value again changes no observables and sends no
                // property broadcast.
                if (m_bUseHeading != value)
                {
                    m_bUseHeading = value;

                    // Heading observations are offered only when heading is both wanted and
                    // available, so UseHeading=true with HasHeading=false still removes the
                    // heading observable; changing HasHeading afterwards does not re-run this
                    // check.
                    if (m_bUseHeading && m_bHasHeading)
                    {
                        AddDeviceObservables(typeof(IPitchRollHeadingObs));
                    }
                    else
                    {
                        RemoveDeviceObservables(typeof(IPitchRollHeadingObs));
                    }

                    m_CurrentDeviceProperties.SetModifiedProperties(DevicePropertyModified.DeviceName);

                    // Broadcasts the full property set for this device instance so listeners see
                    // the new heading state.
                    BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                }
            }
        }

        /// <summary>
        /// Gets or sets the attitude standard deviation
        /// (degrees)
        /// </summary>
        public double AttitudeSD
        {
            get
            {
                return m_dAttitudeSD;
            }
            set
            {
                // Exact floating comparison: only a different value triggers the broadcast, so
                // setting 0.1 again at the default does nothing.
                if (m_dAttitudeSD != value)
                {
                    m_dAttitudeSD = value;

                    m_CurrentDeviceProperties.SetModifiedProperties(DevicePropertyModified.DeviceName);

                    BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                }
            }
        }

        /// <summary>
        /// Gets or sets the heading standard deviation
        /// (degrees)
        /// </summary>
        public double HeadingSD
        {
            get
            {
                return m_dHeadingSD;
            }
            set
            {
                // Same change-only broadcast rule as AttitudeSD, applied to the heading standard
                // deviation.
                if (m_dHeadingSD != value)
                {
                    m_dHeadingSD = value;

                    m_CurrentDeviceProperties.SetModifiedProperties(DevicePropertyModified.DeviceName);

                    BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag to indicate if this device
        /// has a heading output
        /// </summary>
        public bool HasHeading
        {
            get { return m_bHasHeading; }
            // Only stores the flag; observables are re-evaluated only when UseHeading changes, so
            // this must be set before UseHeading is toggled for it to take effect.
            set { m_bHasHeading = value; }
        }

        /// <summary>
        /// Gets or sets whether to use the data messages timestamp, or the acoustic rx time
        /// </summary>
        public bool UseMessageTime
        {
            get { return m_useMessageTime; }

            set
            {
                // Stored even when the value is unchanged, and no property broadcast is sent,
                // unlike the standard deviation setters.
                m_useMessageTime = value;

                // Turning message time off clears both UTC telegram time alarms at once, because
                // arrival-time stamping no longer checks message time against arrival.
                if (!value)
                {
                    ClearUtcTelegramTimeInTheFutureAlarm();
                    ClearUtcTelegramTimeInThePastAlarm();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the device supports UTC time messages
        /// </summary>
        public bool MessageContainsUtcTime
        {
            get { return m_messageContainsUtcTime; }
            set
            {
                m_messageContainsUtcTime = value;

                // Only the false case cascades: setting true leaves UseMessageTime as it was, and
                // the cascade goes through the UseMessageTime setter, so its alarm clearing runs
                // too.
                if (!value)
                {
                    //  can't use the message time if it doesn't contain one
                    UseMessageTime = value;
                }
            }
        }
        #endregion

        #region Methods
        #region Protected
        /// <summary>
        /// Sets all capabilities to the specified CapabilityStatus, updating the bundled instrument status flag
        /// (excluding Attitude, which may have a status of Active/NotActive (depending on UseHeading))
        /// </summary>
        /// <param name="eStatus">
        /// Required status
        /// </param>
        protected override void SetAllCapabilityStates(CapabilityStatus eStatus)
        {
            // Records whether any capability actually changed, so the operational status is
            // published at most once, after the lock is released.
            bool bChanged = false;

            // The whole sweep over capabilities runs under one write lock, entered with the 1000 *
            // 33 argument.
            using (m_DeviceCapabilitiesAndStatusLock.EnterWrite(1000 * 33))
            {
                foreach (KeyValuePair<DeviceCapability, DeviceCapabilityStatus> kvPair in m_DeviceCapabilitiesAndStatus)
                {
                    // Every capability other than Attitude simply takes eStatus whenever it
                    // differs from its current status.
                    if ((eStatus != kvPair.Value.CurrentStatus) && (kvPair.Key != DeviceCapability.HeadingPitchRoll))
                    {
                        kvPair.Value.CurrentStatus = eStatus;
                        bChanged = true;
                    }
                    else if (kvPair.Key == DeviceCapability.HeadingPitchRoll)
                    {
                        // With heading in use, Attitude follows eStatus like every other
                        // capability.
                        if (UseHeading && (eStatus != kvPair.Value.CurrentStatus))
                        {
                            kvPair.Value.CurrentStatus = eStatus;
                            bChanged = true;
                        }
                        else if (!UseHeading)
                        {
                            // Without heading, Attitude is never driven Active. A request for
                            // Active forces NotActive and marks a change even if Attitude was
                            // already NotActive, so status is republished. Any other requested
                            // status, e.g. Failed, leaves Attitude unchanged.
                            if (eStatus == CapabilityStatus.Good)
                            {
                                kvPair.Value.CurrentStatus = CapabilityStatus.NotApplicable;
                                bChanged = true;
                            }
                        }
                    }
                }
            }

            if (bChanged)
            {
                // Published outside the lock, and only when an entry changed or the Attitude rule
                // above forced it.
                PublishOperationalStatus();
            }
        }
        #endregion Protected

        #region Public
        /// <summary>
        /// Ignores any errors that have occurred.
        /// </summary>
        public override void Ignore()
        {

        }

        /// <summary>
        /// Resets the error status so another attempt can be made at connecting or executing the command. 
        /// </summary>
        public override void Retry()
        {

        }

        /// <summary>
        /// Fails the device, entering the failed mode whereby the device no longer attempts to schedule commands and communcations with the device but retains the LastCommandSuccess and LastCommsSuccess flags.
        /// The device can be revived by calling Retry(), Apply() or Reset().
        /// </summary>
        public override void Fail() { }

        /// <summary>
        /// Loads the operational setup from XML
        /// </summary>
        /// <param name="e">Xml element containing the setup</param>
        /// <returns> success flag</returns>
        public override bool Load(XmlElement e)
        {
            bool bLoaded = false;
            try
            {
                // Assignments go through the property setters, so each changed value fires its own
                // property broadcast. The fallbacks equal the field defaults, so a missing
                // attribute restores default behaviour.
                AttitudeSD = XMLHelper.LoadAttribute(e, "AttitudeSD", 0.1);
                HeadingSD = XMLHelper.LoadAttribute(e, "HeadingSD", 0.1);
                // UseHeading here may add or remove the heading observable. MessageContainsUtcTime
                // is not read, so a saved UseMessageTime of true is applied whatever
                // MessageContainsUtcTime currently holds.
                UseHeading = XMLHelper.LoadAttribute(e, "UseHeading", true);
                UseMessageTime = XMLHelper.LoadAttribute(e, "UseMessageTime", false);

                bLoaded = true;
            }
            catch (Exception ex)
            {
                // An exception part-way leaves the attributes read before it already applied; the
                // failure is logged and reported only through the false return.
                WindowsEvent.Log(ex);
                bLoaded = false;
            } 

            return bLoaded;
        }

        /// <summary>
        /// Saves the operational setup to XML
        /// </summary>
        /// <param name="doc">Xml document containing settings</param>
        /// <param name="SettingsElement">Xml element</param>
        /// <returns></returns>
        public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            bool bSaved = false;
            try
            {
                // Writes the same four attributes that Load reads, so saving then loading restores
                // them; MessageContainsUtcTime is not written.
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "AttitudeSD", AttitudeSD);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "HeadingSD", HeadingSD);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "UseHeading", UseHeading);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "UseMessageTime", UseMessageTime);

                bSaved = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                bSaved = false;
            }

            return bSaved;
        }

        /// <summary>
        /// Saves the template data to the doc element provided
        /// </summary>
        /// <param name="doc">Xml document containing settings</param>
        /// <param name="SettingsElement">Xml element</param>
        /// <returns></returns>
        public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
        {
            // Template data is exactly the same four attributes as the operational setup, with the
            // same success flag.
            return Save(doc, ref SettingsElement);
        }

        /// <summary>
        /// Sets device specific properties
        /// </summary>
        /// <param name="deviceProperties">DeviceProperties object</param>
        public override void SetProperties(DeviceProperties deviceProperties) { }

        /// <summary>
        /// Gets the default DeviceProperties object
        /// </summary>
        /// <typeparam name="T">Device specific DeviceProperties object</typeparam>
        /// <returns>Device specific DeviceProperties object</returns>
        public override T GetDefaultProperties<T>()
        {
            // Builds base DeviceProperties for this device's UID and casts with as, so asking for
            // a T more derived than DeviceProperties yields null.
            return PropertyFactory.CreateDefaultProperties<DeviceProperties>(m_CurrentDeviceProperties.DeviceUID) as T;
        }

        /// <summary>
        /// Applies any current setting to the device
        /// </summary>
        /// <returns></returns>
        public override bool Apply()
        {
            // This class has no settings to send to the device, so Apply always reports that
            // nothing was applied.
            return false;
        }
        #endregion Public
        #endregion Methods

        /// <summary>
        /// Decodes the stream and retrieves base data. Base class
        /// </summary>
        /// <param name="receivedData">Data received from device as received object type</param>
        /// <param name="bDecodedOk">bool indicating if decoded ok successfully or not</param>
        /// <param name="ePortAllocation">the transceiver port on which the data was received</param> 
        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
        {
            // The base decoder reports failure and returns no timestamped entries; the out flag is
            // assigned so callers can test it.
            bDecodedOk = false;
            return null;
        }

        /// <summary>
        /// Determines whether this time stamp is the UTC message time or the system message arrival time 
        /// should be used, and updates the observation with the appropriate timestamp.
        /// </summary>
        /// <param name="nHours">Time hours</param>
        /// <param name="nMinutes">Time mins</param>
        /// <param name="dSeconds">Time secs</param>
        /// <param name="observation">Observation object to apply the message based time to</param>
        /// <param name="timeOfArrival">System time of arrival of the message</param>
        /// <param name="bTimeParsedAndUtcSynced">flag to indicate that the message time has been successfully parsed and the surface is also UTC synced</param>
        protected void UpdateTime(int nHours, int nMinutes, double dSeconds, IDataItem observation, InstrumentTime timeOfArrival, bool bTimeParsedAndUtcSynced)
        {
            //check if we are UTC synced and have a message time to apply
            if (TimeProvider.IsUTCSynchronised() & bTimeParsedAndUtcSynced && UseMessageTime)
            {
                //Need to get a UTC InstrumentTime from the messageTimeSpan.
                //we do this by taking the nearest acoustic time of arrival as
                //our reference point, converting this to UTC, then truncating it to
                //our message time of the day.
                var timeSpan = new TimeSpan(nHours, nMinutes, 0) + TimeSpan.FromSeconds(dSeconds);
                // Example: nHours=13, nMinutes=5, dSeconds=7.25 gives a time of day of
                // 13:05:07.25, which GetObservationUTCTime turns into a full UTC InstrumentTime.
                var messageTime = GetObservationUTCTime(timeSpan);

                observation.TimeStamp = messageTime;
                // Both alarm checks compare the message stamp with the arrival time, so the alarms
                // reflect whether the message time sits ahead of or behind arrival.
                CheckForUtcTelegramTimeInTheFuture(observation.TimeStamp, timeOfArrival);
                CheckForUtcTelegramTimeInThePast(observation.TimeStamp, timeOfArrival);
            }
            else
            {
                // Clearing here stops an alarm raised by earlier message-timed data from
                // persisting once arrival time is in use.
                ClearUtcTelegramTimeInTheFutureAlarm();
                ClearUtcTelegramTimeInThePastAlarm();

                // Arrival time is used whenever any of the three conditions fails, e.g.
                // UseMessageTime on but the time provider not UTC-synchronised.
                observation.TimeStamp = timeOfArrival;
            }
        }

        /// <summary>
        /// Determines whether this time stamp is the UTC message time or the system message arrival time 
        /// should be used, and updates the observation with the appropriate timestamp.
        /// </summary>
        /// <param name="messageTime">Message converted to UTC using its arrival time</param>
        /// <param name="observation">Observation object to apply the message based time to</param>
        /// <param name="timeOfArrival">System time of arrival of the message</param>
        /// <param name="bTimeParsedAndUtcSynced">flag to indicate that the message time has been successfully parsed and the surface is also UTC synced</param>
        protected void UpdateTime(InstrumentTime messageTime, IDataItem observation, InstrumentTime timeOfArrival, bool bTimeParsedAndUtcSynced)
        {
            //check if we are UTC synced and have a message time to apply
            if (TimeProvider.IsUTCSynchronised() & bTimeParsedAndUtcSynced && UseMessageTime)
            {
                // The caller has already converted the message time to UTC, so it is stored
                // directly; otherwise this behaves exactly like the hours/minutes/seconds
                // overload.
                observation.TimeStamp = messageTime;
                CheckForUtcTelegramTimeInTheFuture(observation.TimeStamp, timeOfArrival);
                CheckForUtcTelegramTimeInThePast(observation.TimeStamp, timeOfArrival);
            }
            else
            {
                ClearUtcTelegramTimeInTheFutureAlarm();
                ClearUtcTelegramTimeInThePastAlarm();

                observation.TimeStamp = timeOfArrival;
            }
        }
    }
}
