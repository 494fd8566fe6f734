/*
 * Provides the shared machinery for output devices that send position telegrams: per-item output
 * settings held in a ReportProperties object, saving and loading them as XML, the single send
 * path, and alarm checks over the selected trackable items. Setters and the Add, Remove and Set
 * calls change m_ReportProperties and then broadcast a cloned snapshot through
 * BroadcastDevicePropertyUpdate, taking m_ReportPropertiesLock around the snapshot. Derived
 * classes build telegram bytes and must hand them to SendTelegram, which waits out the minimum
 * spacing, flushes the link now and then, and records when the estimated transmission ends. A
 * timer started in the constructor calls BuildSequenceString every 20 seconds under
 * m_PositionHistoryLock and sends any non-null result under m_IOWriteLock until ShutDown stops it.
 * Index -1 marks an item as not output, and the index, alarm and fixed-beacon checks all skip such
 * items.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using System.Xml;
using System.IO.Ports;

using Ixmebex;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.Communication;

using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ReportsInterface;

using Ixmebex.SystemManager;


namespace Ixmebex.Reports
{
    /// <summary>
    /// Abstract: derived outputs must supply SupportsMultipleOutputs, NewUpdateHandler,
    /// IsSensorReport and RequiresMRAMSUpdates, and override the GetAvailable lists and telegram
    /// builders they need, since the base versions return empty lists or null.
    /// </summary>
    public abstract class ReportBase : Device_Communicable, IReport
    {
        #region Protected members:

        /// <summary>
        /// Nothing in this class sets this to true; SetIndex only reads it and resets it after
        /// publishing the surface vessel clear, so that clear is published once per raise.
        /// </summary>
        protected bool m_bAlarmRaised = false;

        /// <summary>
        /// Holds the global output options and one ReportTrackableItemProperties entry per
        /// trackable item; Load clears and refills the entries, and most changes broadcast a
        /// CloneReport snapshot of it.
        /// </summary>
        protected ReportProperties m_ReportProperties = new ReportProperties(null, null, string.Empty);
        
        /// <summary>
        /// Used to protect m_ReportProperties
        /// </summary>
        protected LevelledReaderWriterLockSlim m_ReportPropertiesLock = new LevelledReaderWriterLockSlim(4, "m_ReportPropertiesLock");

        /// <summary>
        /// Serialises writes to the communication device; the sequence path holds it around
        /// SendTelegram so a whole telegram goes out without being interleaved with other writers
        /// that take this lock.
        /// </summary>
        protected LevelledReaderWriterLockSlim m_IOWriteLock = new LevelledReaderWriterLockSlim(3.5, "m_IOWriteLock");

        /// <summary>
        /// Held for writing by SequenceTelegramDelegate while BuildSequenceString reads position
        /// data and the result is sent.
        /// </summary>
        protected LevelledReaderWriterLockSlim m_PositionHistoryLock = new LevelledReaderWriterLockSlim(5, "m_PositionHistoryLock");

        /// <summary>
        /// Estimated moment the last telegram finished leaving the port: set after each send and,
        /// for non-UDP links, pushed forward by the computed serial transmission time.
        /// EnforceMinimumTelegramSpacing measures the gap from here.
        /// </summary>
        private PCInstrumentTime m_oTimeOfLastTelegram = PCInstrumentTime.MinValue;

        /// <summary>
        /// Fires SequenceTelegramDelegate on a thread-pool thread; kept as a field so ShutDown can
        /// stop it.
        /// </summary>
        private Timer m_SequenceTimer;
        /// <summary>
        /// Re-entry guard: a tick that arrives while the previous one is still building or sending
        /// returns at once instead of starting a second send.
        /// </summary>
        private bool m_bSequenceActive = false;

        /// <summary>
        /// Backs AllowMultipleIndexes, stored in XML under the name AllowDuplicateIndices. When
        /// true, GetUnusedIndices offers indices that are already in use.
        /// </summary>
        private bool m_bAllowMultipleIndexes = false;
        /// <summary>
        /// Backs AllowSSBOnSubseaVehicle; written by Save and read by Load with a default of false.
        /// </summary>
        private bool m_bAllowSSBOnSubseaVehicle = false;
        private bool m_bSendZeroForBlankFields = false;

        /// <summary>
        /// Null until assigned or loaded; Load replaces it only when a
        /// BeaconDefaultFrameOfReference element exists, and a UID of another type becomes null
        /// through the as-cast.
        /// </summary>
        private ReferenceFrameUID m_beaconDefaultSelectedFrameOfReference;
        /// <summary>
        /// Not initialised here, so it holds the enum's zero value until set or loaded; Load falls
        /// back to ReportOrientation.Any.
        /// </summary>
        private ReportOrientation m_beaconDefaultOrientation;

        #endregion

        #region Properties inherited from hardware IO IReport interface

        /// <summary>
        /// Flag which denotes whether the current report type supports multiple outputs
        /// to the same PC via commx
        /// </summary>
        public abstract bool SupportsMultipleOutputs
        { get; }

        #endregion

        #region Hardware data reporting functions

        /// <summary>
        /// Pass a report update into the report class.
        /// Something has updated from active sources.
        /// </summary>
        /// <param name="oPosition"></param>
        public abstract void NewUpdateHandler(ReportPosition oPosition);

        #endregion

        #region Device_Common_Base abstract members

        /// <summary>
        /// Returns if this report is a sensor report, updated from another device
        /// rather than directly polling Beacons etc.
        /// </summary>
        /// <returns></returns> 
        public abstract bool IsSensorReport();

        #endregion

        #region Constructors:

        /// <summary>
        /// The sequence timer starts here, first tick 20 000 ms after construction and then every
        /// 20 000 ms, so BuildSequenceString overrides run on a thread-pool thread rather than the
        /// thread that delivers position updates.
        /// </summary>
        public ReportBase(Device device, DeviceUID DeviceUID, Ixmebex.Communication.ICommunicationDevice iCommsDevice,
            SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp) :
                                         base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            TimerCallback sequenceTimerDelegate = new TimerCallback(SequenceTelegramDelegate);

            // Repeating timer should call at 20 second intervals
            // Used for sequence string (which is the sequence data up until the last position)
            m_SequenceTimer = new Timer(sequenceTimerDelegate, null, 20000, 20000);
        }

        #endregion

        #region Device initialisation and properties

        /// <summary>
        /// Stops the inherited data check timer when one exists, then marks initialisation
        /// complete; no port or hardware setup happens at this level.
        /// </summary>
        protected override void InitialiseDevice()
        {
            if (m_DataCheckTimer != null)
            {
                m_DataCheckTimer.Stop();
            }

            m_bDeviceInitialisationComplete = true;
        }

        public override void Suspend()
        {
            base.Suspend();
        }

        public override DeviceProperties GetPropertiesCopy()
        {
            return m_ReportProperties.Clone();
        }

        #endregion

        #region Heading helpers

        /// <summary>
        /// Wraps a heading into the range 0 up to but not including 360: negatives are raised by
        /// whole turns, then the remainder removes extra turns. Example: -30 gives 330, 725 gives
        /// 5, -720.5 gives 359.5 after two additions.
        /// </summary>
        public float NormalizeHeading(float dHeading)
        {
            while (dHeading < 0f)
            {
                dHeading += 360f;
            }

            // C# % keeps the sign of the dividend, which is why negatives are lifted first; after
            // the loop the value is non-negative, so exactly 360 maps to 0.
            dHeading %= 360f;

            return dHeading;
        }

        /// <summary>
        /// Rounds before wrapping so a value that rounds up to 360 comes out as 0: 359.96 at one
        /// decimal place rounds to 360.0 and then normalises to 0.0. Math.Round uses
        /// round-half-to-even by default.
        /// </summary>
        public float NormalizeHeading(float dHeading, byte nDecimalPlaces)
        {
            dHeading = (float)Math.Round(dHeading, nDecimalPlaces);

            return NormalizeHeading(dHeading);
        }

        /// <summary>
        /// Double version with the same rule as the float overload; for example -1.0 gives 359.0
        /// and 360.0 gives 0.0.
        /// </summary>
        public double NormalizeHeading(double dHeading)
        {
            while (dHeading < 0.0)
            {
                dHeading += 360.0;
            }

            dHeading %= 360.0;

            return dHeading;
        }

        /// <summary>
        /// Same round-then-wrap order as the float overload, so 359.996 at two places becomes
        /// 360.00 and then 0.
        /// </summary>
        public double NormalizeHeading(double dHeading, byte nDecimalPlaces)
        {
            dHeading = Math.Round(dHeading, nDecimalPlaces);

            return NormalizeHeading(dHeading);
        }

        #endregion

        #region ReportsTrackableItemProperty support functions

        /// <summary>
        /// Clears the m_PropertyModifiedFlag in earlier classes of inheritance
        /// </summary>
        public override void ClearCurrentPropertyModifiedFlags()
        {
            // Recall that this function is being called here from any earlier base classes,
            // so we need to first clear our own dictionaries' property modified flags, before
            // clearing the underlying base class property modified flag

            m_ReportProperties.ClearModifiedPropertyFlags();

            //Clear the property modified flag in Device_Base
            base.ClearCurrentPropertyModifiedFlags();

            return;
        }

        /// <summary>
        /// The base lists are all empty; derived outputs override these to publish what their
        /// protocol can carry. GetUnusedIndices and SetNextAvailableReportIndex build on
        /// GetAvailableIndices, so without an override only -1 is offered and no index is ever
        /// auto-assigned.
        /// </summary>
        public virtual List<int> GetAvailableIndices(ReferenceFrameUID refFrameToOutputFor)
        {
            return new List<int>();
        }

        public virtual List<Type> GetAvailableFrameOfReferenceTypes(ReferenceFrameUID refFrameToOutputFor)
        {
            return new List<Type>();
        }

        public virtual List<ReportOrientation> GetAvailableOrientations(ReferenceFrameUID refFrameToOutputFor)
        {
            return new List<ReportOrientation>();
        }

        public virtual List<ReportSource> GetAvailableSources(ReferenceFrameUID refFrameToOutputFor)
        {
            return new List<ReportSource>();
        }

        public virtual List<ReportMobilityStatus> GetAvailableMobilityStatuses(ReferenceFrameUID refFrameToOutputFor)
        {
            return new List<ReportMobilityStatus>();
        }

        public virtual List<ReportTrackingStatus> GetAvailableTrackingStatuses(ReferenceFrameUID refFrameToOutputFor)
        {
            return new List<ReportTrackingStatus>();
        }

        /// <summary>
        /// Indicates if a report requires mobiltity updates
        /// </summary>
        /// <returns></returns>
        public abstract bool RequiresMRAMSUpdates();

        /// <summary>
        /// Pass a mobility update into the report class. This will be used to update the
        /// MobilityStatus property of the default trackable item/frame of reference pairing for outputs
        ///  that have a dropdown for changing the frames of reference a device will output on.
        /// </summary>
        /// <param name="oMRAMS"></param>
        public virtual void MRAMSUpdateHandler(ReportMRAMSUpdate oMRAMS)
        {

        }

        #endregion

        #region General reports properties

        /// <summary>
        /// Indicates that the output protocol supports more than one instance of
        /// a trackable item / frame of reference pair
        /// </summary>
        public bool AllowMultipleIndexes
        {
            get
            { return m_bAllowMultipleIndexes; }

            set
            { m_bAllowMultipleIndexes = value; }
        }

        /// <summary>
        /// Settable only from this class or derived classes; the base never assigns it, so it stays
        /// false unless a derived class sets it.
        /// </summary>
        public bool HasIndexProperty //Existed because of transponder hack (which has gone now) 
        {
            get;
            protected set;
        }

        /// <summary>
        /// Indicates that the output protocol supports BeaconSelf as a TrackableItem option on
        /// a subsea vehicle
        /// </summary>
        public bool AllowSSBOnSubseaVehicle
        {
          get
          { return m_bAllowSSBOnSubseaVehicle; }

          set
          { m_bAllowSSBOnSubseaVehicle = value; }
        }

        /// <summary>
        /// Indicates if blank fields should be sent as blank or zero from the report
        /// </summary>
        public bool SendZeroForBlankFields
        {
            get
            { return m_bSendZeroForBlankFields; }

            set
            { m_bSendZeroForBlankFields = value; }
        }

        #endregion

        #region Beacon defaults for some outputs that primarily report beacon data in a fixed frame of reference, mobility status, etc.

        /// <summary>
        /// The beacon frame of reference to use when it has not been explicitly selected by the user
        /// </summary>
        public ReferenceFrameUID BeaconDefaultSelectedFrameOfReference
        {
            get
            { return m_beaconDefaultSelectedFrameOfReference; }

            set
            { m_beaconDefaultSelectedFrameOfReference = value; }

        }

        /// <summary>
        /// The beacon orientation to use when not explicitly set by the user
        /// </summary>
        public ReportOrientation BeaconDefaultOrientation
        {
            get
            { return m_beaconDefaultOrientation; }

            set
            { m_beaconDefaultOrientation = value; }
        }

        /// <summary>
        /// The beacon source to use for beacons in the frame of reference read when not explicitly set by
        /// the user
        /// </summary>
        public ReportSource BeaconDefaultSource
        {
            // Backed by m_beaconDefaultSource, initialised to ImmediateWithMiddle, the same
            // fallback Load uses when the attribute is absent.
            get
            { return m_beaconDefaultSource; }

            set
            { m_beaconDefaultSource = value; }
        }

        /// <summary>
        /// The beacon tracking status to use when not explicitly selected by the user
        /// </summary>
        public ReportTrackingStatus BeaconDefaultTrackingStatus
        {
            // Backed by m_beaconDefaultTrackingSource, initialised to TrackingIdle; unlike the
            // other beacon defaults it is neither written by Save nor read by Load.
            get
            { return m_beaconDefaultTrackingSource; }

            set
            { m_beaconDefaultTrackingSource = value; }
        }

        #endregion

        #region ReportProperties access functions

        /// <summary>
        /// Gets and Sets what is output by the beacons
        /// </summary>
        public bool InvertPitch
        {
            get
            { return m_ReportProperties.InvertPitch; }

            // Pattern shared by the setters here: compare and assign under the write lock (timeout
            // argument 33000), build the snapshot while still locked so it matches the assigned
            // value, then broadcast after release so listeners never run while the lock is held.
            // Writing the current value broadcasts nothing.
            set
            {
                DevicePropertyUpdateEventArgs arguments = null;

                using (m_ReportPropertiesLock.EnterWrite(33000))
                {
                    if (m_ReportProperties.InvertPitch != value)
                    {
                        m_ReportProperties.InvertPitch = value;

                        // Broadcast an update of the device properties
                        arguments = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), m_ReportProperties.CloneReport());
                    }
                }

                if (arguments != null)
                    BroadcastDevicePropertyUpdate(arguments);
            }
        }

        /// <summary>
        /// Constant true and not virtual, so derived outputs cannot change what it reports.
        /// </summary>
        public bool SupportsCommonProperties
        {
            get { return true; }
        }

        /// <summary>
        /// Gets and Sets what is output by the beacons
        /// </summary>
        public bool InvertRoll
        {
            get 
            { return m_ReportProperties.InvertRoll; }

            // Same locked compare, assign and snapshot sequence as InvertPitch; only a real change
            // is broadcast.
            set
            {
                DevicePropertyUpdateEventArgs arguments = null;

                using (m_ReportPropertiesLock.EnterWrite(33000))
                {
                    if (m_ReportProperties.InvertRoll != value)
                    {
                        m_ReportProperties.InvertRoll = value;

                        // Broadcast an update of the device properties
                        arguments = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), m_ReportProperties.CloneReport());
                    }
                }

                if (arguments != null)
                    BroadcastDevicePropertyUpdate(arguments);  
            }
        }

        /// <summary>
        /// Scale factor used for the raw standard deviation of a beacon fix before being sent in a telegram
        /// A value of 1.0 means no scaling
        /// </summary>
        public double SDScaleFactor
        {
            get
            { return m_ReportProperties.SDScaleFactor; }

            // Exact floating-point comparison: any change, however small, triggers a broadcast.
            // Load resets this to 1.0 when the attribute is missing.
            set
            {
                DevicePropertyUpdateEventArgs arguments = null;

                using (m_ReportPropertiesLock.EnterWrite(33000))
                {
                    if (m_ReportProperties.SDScaleFactor != value)
                    {
                        m_ReportProperties.SDScaleFactor = value;

                        // Broadcast an update of the device properties
                        arguments = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), m_ReportProperties.CloneReport());
                    }
                }

                if (arguments != null)
                    BroadcastDevicePropertyUpdate(arguments);
            }
        }

        /// <summary>
        /// The threshold standard deviation applied before a telegram will be output
        /// A value of Double.MaxValue indicates that telegrams will be output regardless
        /// of the standard deviation. IOW the normal telegram output policy applies
        /// </summary>
        public double TelegramOutputSDLimit_m
        {
            get
            { return m_ReportProperties.TelegramOutputSDLimit_m; }

            // Load falls back to 8.0 when the attribute is absent, not to Double.MaxValue, so a
            // settings file without it gets a finite limit.
            set
            {
                DevicePropertyUpdateEventArgs arguments = null;

                using (m_ReportPropertiesLock.EnterWrite(33000))
                {
                    if (m_ReportProperties.TelegramOutputSDLimit_m != value)
                    {
                        m_ReportProperties.TelegramOutputSDLimit_m = value;

                        // Broadcast an update of the device properties
                        arguments = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), m_ReportProperties.CloneReport());
                    }
                }

                if (arguments != null)
                    BroadcastDevicePropertyUpdate(arguments);
            }
        }


        /// <summary>
        /// Minimum gap enforced by EnforceMinimumTelegramSpacing before every SendTelegram. Even at
        /// 0, the Load default, a serial send still waits while the previous telegram's estimated
        /// transmission time has not yet run out.
        /// </summary>
        public int MinTelegramSpacingMilliseconds
        {
            get
            { return m_ReportProperties.MinTelegramSpacingMilliseconds; }

            set
            {
                DevicePropertyUpdateEventArgs arguments = null;

                using (m_ReportPropertiesLock.EnterWrite(33000))
                {
                    if (m_ReportProperties.MinTelegramSpacingMilliseconds != value)
                    {
                        m_ReportProperties.MinTelegramSpacingMilliseconds = value;

                        // Broadcast an update of the device properties
                        arguments = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), m_ReportProperties.CloneReport());
                    }
                }

                if (arguments != null)
                    BroadcastDevicePropertyUpdate(arguments);
            }
        }

        /// <summary>
        /// number of telegrams to send (in addition to 1st one), to avoid lost telegrams
        /// </summary>
        public int TelegramCount
        {
            get
            { return m_ReportProperties.TelegramCount; }

            // Only stored, broadcast and persisted at this level; SendTelegram sends each buffer
            // it is given exactly once.
            set
            {
                DevicePropertyUpdateEventArgs arguments = null;

                using (m_ReportPropertiesLock.EnterWrite(33000))
                {
                    if (m_ReportProperties.TelegramCount != value)
                    {
                        m_ReportProperties.TelegramCount = value;

                        // Broadcast an update of the device properties
                        arguments = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), m_ReportProperties.CloneReport());
                    }
                }

                if (arguments != null)
                    BroadcastDevicePropertyUpdate(arguments);
            }
        }

        #endregion

        #region Connections to other devices

        /// <summary>
        /// No-op in the base; overrides receive the current device list.
        /// </summary>
        public virtual void UpdateSensorSubscriptions(List<IDevice> devices)
        {

        }

        #endregion


        /// <summary>
        /// Returns if the supplied uid has any outputs defined for it
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public bool IsReferenceUsed(ReferenceFrameUID uid)
        {
            bool isUsed = false;

            using (m_ReportPropertiesLock.EnterWrite(33000))
            {
                isUsed = m_ReportProperties.IsReferenceUsed(uid);
            }

            return isUsed;
        }

        /// <summary>
        /// This getter and the ones below read m_ReportProperties directly without taking
        /// m_ReportPropertiesLock.
        /// </summary>
        public ReportTrackableItemProperties GetReportTrackableItemProperty(ReferenceFrameUID uid)
        {
            return m_ReportProperties.GetReportTrackableItemProperty(uid);
        }

        public ReferenceFrameUID GetFrameOfReference(ReferenceFrameUID uid)
        {
            return m_ReportProperties.GetFrameOfReferenceUID(uid);
        }

        /// <summary>
        /// Each Set call below changes the entry first and then takes only a read lock to clone a
        /// snapshot; the broadcast always happens, even if the value did not change.
        /// </summary>
        public void SetFrameOfReference(ReferenceFrameUID uid, ReferenceFrameUID frameOfRef)
        {
            m_ReportProperties.SetFrameOfReferenceUID(uid, frameOfRef);

            // Broadcast an update of the device properties
            DevicePropertyUpdateEventArgs arguments = null;
            using (m_ReportPropertiesLock.EnterRead())
            {
                arguments = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), m_ReportProperties.CloneReport());
            }
            BroadcastDevicePropertyUpdate(arguments);
        }

        public ReportOrientation GetOrientation(ReferenceFrameUID uid)
        {
            return m_ReportProperties.GetOrientation(uid);
        }

        public void SetOrientation(ReferenceFrameUID uid, ReportOrientation orient)
        {
            m_ReportProperties.SetOrientation(uid, orient);

            // Broadcast an update of the device properties
            DevicePropertyUpdateEventArgs arguments = null;
            using (m_ReportPropertiesLock.EnterRead())
            {
                arguments = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), m_ReportProperties.CloneReport());
            }
            BroadcastDevicePropertyUpdate(arguments);
        }

        public ReportSource GetSource(ReferenceFrameUID uid)
        {
            return m_ReportProperties.GetSource(uid);
        }

        public void SetSource(ReferenceFrameUID uid, ReportSource rs)
        {
            m_ReportProperties.SetSource(uid, rs);

            // Broadcast an update of the device properties
            DevicePropertyUpdateEventArgs arguments = null;
            using (m_ReportPropertiesLock.EnterRead())
            {
                arguments = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), m_ReportProperties.CloneReport());
            }
            BroadcastDevicePropertyUpdate(arguments);
        }

        public ReportMobilityStatus GetReportMobilityStatus(ReferenceFrameUID uid)
        {
            return m_ReportProperties.GetReportMobilityStatus(uid);
        }

        public void SetReportMobilityStatus(ReferenceFrameUID uid, ReportMobilityStatus rs)
        {
            m_ReportProperties.SetReportMobilityStatus(uid, rs);

            // Broadcast an update of the device properties
            DevicePropertyUpdateEventArgs arguments = null;
            using (m_ReportPropertiesLock.EnterRead())
            {
                arguments = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), m_ReportProperties.CloneReport());
            }
            BroadcastDevicePropertyUpdate(arguments);
        }

        public ReportTrackingStatus GetReportTrackingStatus(ReferenceFrameUID uid)
        {
            return m_ReportProperties.GetReportTrackingStatus(uid);
        }

        public void SetReportTrackingStatus(ReferenceFrameUID uid, ReportTrackingStatus rts)
        {
            m_ReportProperties.SetReportTrackingStatus(uid, rts);

            // Broadcast an update of the device properties
            DevicePropertyUpdateEventArgs arguments = null;
            using (m_ReportPropertiesLock.EnterRead())
            {
                arguments = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), m_ReportProperties.CloneReport());
            }
            BroadcastDevicePropertyUpdate(arguments);
        }

        public int GetRealIndex(ReferenceFrameUID uid)
        {
            return m_ReportProperties.GetRealIndex(uid);
        }

        public int GetIndex(ReferenceFrameUID uid)
        {
            return m_ReportProperties.GetIndex(uid);
        }

        /// <summary>
        /// Index -1 switches output off for the item, as IsOutputEnabled and the alarm checks treat
        /// it; any other value is passed to ReportProperties as given.
        /// </summary>
        public void SetIndex(ReferenceFrameUID uid, int index)
        {
            m_ReportProperties.SetIndex(uid, index);

            // Publish any surface vessel alarms - bit hacky - bit of a workaround
            if (index == -1 && m_bAlarmRaised)
            {
                // Only surface vessel items clear this alarm; the flag is reset right after
                // publishing so a later -1 on another item does not publish a second clear.
                if (uid is SurfaceVesselReferenceFrameUID)
                {
                    PublishAlarm(DeviceAlarms.NoOutputLocationForSuraceVessel, DeviceAlarmState.Clear);
                    m_bAlarmRaised = false;
                }
            }

            // Broadcast an update of the device properties
            DevicePropertyUpdateEventArgs arguments = null;
            using (m_ReportPropertiesLock.EnterRead())
            {
                arguments = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), m_ReportProperties.CloneReport());
            }
            BroadcastDevicePropertyUpdate(arguments);
        }

        /// <summary>
        /// An item is output only when its index is not -1; the index is read through GetIndex
        /// without the lock.
        /// </summary>
        protected bool IsOutputEnabled(ReferenceFrameUID uid)
        {
            bool isOutputEnabled = false;

            if (GetIndex(uid) != -1)
            {
                isOutputEnabled = true;
            }

            return isOutputEnabled;
        }

        /// <summary>
        /// Adds every item under one write lock and broadcasts once, so listeners see the whole
        /// batch rather than each addition; an empty array still broadcasts.
        /// </summary>
        public void AddReferences(ReferenceFrameUID[] range)
        {
            DevicePropertyUpdateEventArgs arguments = null;

            using (m_ReportPropertiesLock.EnterWrite(33000))
            {
                foreach (ReferenceFrameUID uid in range)
                {
                    m_ReportProperties.AddReportTrackableItemProperty(uid);
                }

                // Broadcast an update of the device properties
                arguments = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), m_ReportProperties.CloneReport());
            }

            if (arguments != null)
                BroadcastDevicePropertyUpdate(arguments);
        }

        /// <summary>
        /// Single-item variant: the add runs outside the lock and only the snapshot is taken under
        /// a read lock.
        /// </summary>
        public void AddReference(ReferenceFrameUID uid)
        {
            // By default, put all references to auto match beacons with their unit number.
            m_ReportProperties.AddReportTrackableItemProperty(uid);

            // Broadcast an update of the device properties
            DevicePropertyUpdateEventArgs arguments = null;
            using (m_ReportPropertiesLock.EnterRead())
            {
                arguments = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), m_ReportProperties.CloneReport());
            }
            BroadcastDevicePropertyUpdate(arguments);
        }

        /// <summary>
        /// Builds the choices offered for an item's index, with -1 (no output) always first. With
        /// AllowMultipleIndexes every available index is offered, even ones in use; otherwise used
        /// ones and -1 are dropped. Example: available 1, 2, 3 with 2 already used gives -1, 1, 3.
        /// </summary>
        public List<int> GetUnusedIndices(ReferenceFrameUID trackableItemUID)
        {
            List<int> unusedIndices = new List<int>();

            unusedIndices.Add(-1);

            //Cache reading operations
            using (m_ReportPropertiesLock.EnterRead())
            {
                // The GetAvailableIndices override runs while this read lock is held.
                List<int> availableIndices = GetAvailableIndices(trackableItemUID);

                foreach (int availableIndex in availableIndices)
                {
                    if (AllowMultipleIndexes)
                    {
                        unusedIndices.Add(availableIndex);
                    }
                    else
                    {
                        // Skipping -1 here keeps it from appearing twice, since it was added up
                        // front.
                        if ((availableIndex != -1) &&
                            (!m_ReportProperties.TrackableItemPropertyContainerContainsIndex(availableIndex)))
                        {
                            // We'll include a -1 index option too in addition to the others
                            unusedIndices.Add(availableIndex);
                        }
                    }
                }

                // Do a a sanity check that there is at least one index in the 
                // list (availableIndices is never supposed to be empty) and 
                // add the first one found if necessary (shouldn't be necessary)
                if ((unusedIndices.Count == 0) && (availableIndices.Count > 0))
                {
                    unusedIndices.Add(availableIndices[0]);
                }
            }

            return unusedIndices;
        }

        /// <summary>
        /// Picks an index for outputRefFrameUID whose last two decimal digits equal nAddress,
        /// tested with i % 100. Example: free real indices 101, 203, 305 and nAddress 3 give 203.
        /// Nothing is assigned when no real index is free, and exceptions are logged rather than
        /// thrown.
        /// </summary>
        public void SetNextAvailableReportIndex(ReferenceFrameUID outputRefFrameUID, int nAddress)
        {
            List<int> unusedRealIndices = GetUnusedRealIndices(outputRefFrameUID);

            // GetUnusedRealIndices never returns -1, so in practice this only requires at least
            // one free real index.
            if (unusedRealIndices.Count > 0 && unusedRealIndices[0] != -1)
            {
                try
                {
                    List<int> unusedRealIndicesCopy = new List<int>(unusedRealIndices);

                    int index = -1;

                    if (!this.AllowMultipleIndexes)
                    {
                        // Find returns 0 when no element matches, which the Contains test below
                        // catches unless 0 is itself a free index.
                        index = unusedRealIndicesCopy.Find(
                            delegate(int i)
                            {
                                return (i % 100 == (nAddress));
                            });

                        // No address match: take the first free real index instead, so free 101,
                        // 203 with nAddress 7 gives 101.
                        if (!unusedRealIndices.Contains(index))
                        {
                            //Allow duplicate indices
                            index = unusedRealIndicesCopy[0];
                        }
                    }
                    else
                    {
                        // Here all available indices are searched, used or not; an unmatched
                        // nAddress falls back to the first free real index.
                        List<int> availableIndices = GetAvailableIndices(outputRefFrameUID);
                        int matchPosition = availableIndices.FindIndex(
                            delegate(int i)
                            {
                                return (i % 100 == (nAddress));
                            });

                        index = (matchPosition >= 0) ? availableIndices[matchPosition] : unusedRealIndicesCopy[0];
                    }

                    this.SetIndex(outputRefFrameUID, index);
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc);
                }
            }
        }

        /// <summary>
        /// Like GetUnusedIndices without the leading -1 or the AllowMultipleIndexes shortcut, and
        /// it checks real indices rather than indices. Example: available -1, 1, 2 with real index
        /// 1 in use gives just 2.
        /// </summary>
        private List<int> GetUnusedRealIndices(ReferenceFrameUID trackableItemUID)
        {
            List<int> unusedIndices = new List<int>();

            //Cache reading operations
            using (m_ReportPropertiesLock.EnterRead())
            {
                List<int> availableIndices = GetAvailableIndices(trackableItemUID);

                foreach (int availableIndex in availableIndices)
                {
                    if ((availableIndex != -1) &&
                        (!m_ReportProperties.TrackableItemPropertyContainerContainsRealIndex(availableIndex)))
                    {
                        unusedIndices.Add(availableIndex);
                    }
                }
            }

            return unusedIndices;
        }

        /// <summary>
        /// Removes the item's entry outside the lock, then broadcasts a snapshot taken under a read
        /// lock.
        /// </summary>
        public void RemoveReference(ReferenceFrameUID uid)
        {
            m_ReportProperties.RemoveReportTrackableItemProperty(uid);

            // Broadcast an update of the device properties
            DevicePropertyUpdateEventArgs arguments = null;
            using (m_ReportPropertiesLock.EnterRead())
            {
                arguments = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), m_ReportProperties.CloneReport());
            }
            BroadcastDevicePropertyUpdate(arguments);
        }

        #region Device_Common_Base Virtual members

        /// <summary>
        /// Ignore, Retry and Fail do nothing at this level.
        /// </summary>
        public override void Ignore()
        {

        }

        public override void Retry()
        {

        }

        public override void Fail()
        {

        }

        #endregion

        /// <summary>
        /// Template data is written with exactly the same content as the normal settings.
        /// </summary>
        public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
        {
            return Save(doc, ref SettingsElement);
        }

        /// <summary>
        /// Writes the global options as attributes on SettingsElement and one DictionaryEntry child
        /// per item under a TrackableItemPropertyContainer element; attribute names must match
        /// those read in Load. On an exception the error is logged and false returned, and anything
        /// already appended stays in SettingsElement.
        /// </summary>
        public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            bool bResult = false;

            try
            {
                //Save defaults for outputs not supporting selecting a specified frame of reference
                BaseUID.SaveUIDToXML(ref doc, ref SettingsElement, "BeaconDefaultFrameOfReference", m_beaconDefaultSelectedFrameOfReference);
                XMLHelper.SaveEnumAttribute<ReportOrientation>(ref doc, ref SettingsElement, "BeaconDefaultOrientation", m_beaconDefaultOrientation);
                XMLHelper.SaveEnumAttribute<ReportSource>(ref doc, ref SettingsElement, "BeaconDefaultSource", m_beaconDefaultSource);

                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "AllowSSBOnSubseaVehicle", m_bAllowSSBOnSubseaVehicle);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "SendZeroForBlankFields", m_bSendZeroForBlankFields);
                // The XML name differs from the property name; keep it in step with Load or saved
                // settings will not be read back.
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "AllowDuplicateIndices", m_bAllowMultipleIndexes);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "InvertPitch", m_ReportProperties.InvertPitch);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "InvertRoll", m_ReportProperties.InvertRoll);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "TelegramOutputSDLimit", m_ReportProperties.TelegramOutputSDLimit_m);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "MinTelegramSpacingMilliseconds", m_ReportProperties.MinTelegramSpacingMilliseconds);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "TelegramCount", m_ReportProperties.TelegramCount);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "SDScaleFactor", m_ReportProperties.SDScaleFactor);

                // Set-up a new element for the beacon selected to track entries
                XmlElement TrackableItemPropertyContainerElement = doc.CreateElement("TrackableItemPropertyContainer");

                // Append the new element to the input SettingsElement
                SettingsElement.AppendChild(TrackableItemPropertyContainerElement);

                // For each dictionary element, save the key and values in a new element
                foreach (ReportTrackableItemProperties pair in m_ReportProperties.GetAllReportTrackableItemProperties())
                {
                    // Each entry carries both UIDs as child elements and the enums and indices as
                    // attributes; Load skips any entry that lacks either UID element.
                    XmlElement DictionaryElement = doc.CreateElement("DictionaryEntry");
                    TrackableItemPropertyContainerElement.AppendChild(DictionaryElement);

                    // Save the key and value of the dictionary entry in the new element
                    BaseUID.SaveUIDToXML(ref doc, ref DictionaryElement, "TrackableItemUID", pair.TrackableItemUID);
                    BaseUID.SaveUIDToXML(ref doc, ref DictionaryElement, "FrameOfReferenceUID", pair.FrameOfReferenceUID);
                    XMLHelper.SaveEnumAttribute<ReportOrientation>(ref doc, ref DictionaryElement, "Orientation", pair.Orientation);
                    XMLHelper.SaveEnumAttribute<ReportSource>(ref doc, ref DictionaryElement, "Source", pair.Source);
                    XMLHelper.SaveEnumAttribute<ReportMobilityStatus>(ref doc, ref DictionaryElement, "MobilityStatus", pair.MobilityStatus);
                    XMLHelper.SaveAttribute(ref doc, ref DictionaryElement, "Index", pair.Index);
                    XMLHelper.SaveEnumAttribute<ReportTrackingStatus>(ref doc, ref DictionaryElement, "TrackingStatus", pair.TrackingStatus);
                    // Written after Index; Load defaults RealIndex to Index when the attribute is
                    // missing.
                    XMLHelper.SaveAttribute(ref doc, ref DictionaryElement, "RealIndex", pair.RealIndex);
                }

                bResult = true;
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.ToString());
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Restores what Save wrote; missing attributes take the defaults given here, so a file
        /// lacking some of them still loads. Entries are replaced, not merged, and the container is
        /// cleared even when no TrackableItemPropertyContainer element exists. Errors are logged
        /// and return false, keeping whatever was assigned before the failure.
        /// </summary>
        public override bool Load(XmlElement xmlSettings)
        {
            bool bResult = false;

            try
            {
                // GetElementsByTagName searches all descendants, and indexing an empty XmlNodeList
                // yields null, so a missing element leaves the current default frame untouched.
                XmlElement BeaconDefaultFrameOfReferenceElements = (xmlSettings.GetElementsByTagName("BeaconDefaultFrameOfReference")[0] as XmlElement);
                if (BeaconDefaultFrameOfReferenceElements != null)
                {
                    this.m_beaconDefaultSelectedFrameOfReference = (BaseUID.GenerateUIDFromXML(BeaconDefaultFrameOfReferenceElements) as ReferenceFrameUID);
                }

                m_beaconDefaultOrientation = XMLHelper.LoadEnumAttribute<ReportOrientation>(xmlSettings, "BeaconDefaultOrientation", ReportOrientation.Any);
                m_beaconDefaultSource = XMLHelper.LoadEnumAttribute<ReportSource>(xmlSettings, "BeaconDefaultSource", ReportSource.ImmediateWithMiddle);
                m_bAllowMultipleIndexes = XMLHelper.LoadAttribute(xmlSettings, "AllowDuplicateIndices", false);
                m_bAllowSSBOnSubseaVehicle = XMLHelper.LoadAttribute(xmlSettings, "AllowSSBOnSubseaVehicle", false);
                m_bSendZeroForBlankFields = XMLHelper.LoadAttribute(xmlSettings, "SendZeroForBlankFields", false);
                m_ReportProperties.InvertPitch = XMLHelper.LoadAttribute(xmlSettings, "InvertPitch", false);
                m_ReportProperties.InvertRoll = XMLHelper.LoadAttribute(xmlSettings, "InvertRoll", false);
                m_ReportProperties.TelegramOutputSDLimit_m = XMLHelper.LoadAttribute(xmlSettings, "TelegramOutputSDLimit", 8.0);
                m_ReportProperties.MinTelegramSpacingMilliseconds = XMLHelper.LoadAttribute(xmlSettings, "MinTelegramSpacingMilliseconds", 0);
                m_ReportProperties.TelegramCount = XMLHelper.LoadAttribute(xmlSettings, "TelegramCount", 0);
                m_ReportProperties.SDScaleFactor = XMLHelper.LoadAttribute(xmlSettings, "SDScaleFactor", 1.0);

                XmlElement TrackableTypeElement = (xmlSettings.GetElementsByTagName("TrackableItemPropertyContainer")[0] as XmlElement);

                // Cleared before reading so reloading replaces entries instead of adding to them.
                m_ReportProperties.ClearAllReportTrackableItemProperties();

                if (TrackableTypeElement != null)
                {
                    XmlNodeList TrackableTypeEntries = TrackableTypeElement.GetElementsByTagName("DictionaryEntry");
                    if (TrackableTypeEntries != null)
                    {
                        for (int i = 0; i < TrackableTypeEntries.Count; i++)
                        {
                            XmlElement DictionaryElement = (TrackableTypeEntries[i] as XmlElement);
                            if (DictionaryElement != null)
                            {
                                XmlElement TrackableItemUIDElement = (DictionaryElement.GetElementsByTagName("TrackableItemUID")[0] as XmlElement);
                                XmlElement FrameOfReferenceUIDElement = (DictionaryElement.GetElementsByTagName("FrameOfReferenceUID")[0] as XmlElement);

                                // Entries without both UID elements are skipped silently rather
                                // than failing the whole load.
                                if ((TrackableItemUIDElement != null) && (FrameOfReferenceUIDElement != null))
                                {
                                    ReferenceFrameUID trackableItemUID = (BaseUID.GenerateUIDFromXML(TrackableItemUIDElement) as ReferenceFrameUID);
                                    ReferenceFrameUID frameOfReferenceUID = (BaseUID.GenerateUIDFromXML(FrameOfReferenceUIDElement) as ReferenceFrameUID);
                                    ReportOrientation orientation = XMLHelper.LoadEnumAttribute<ReportOrientation>(DictionaryElement, "Orientation", ReportOrientation.Any);
                                    ReportSource source = XMLHelper.LoadEnumAttribute<ReportSource>(DictionaryElement, "Source", ReportSource.ImmediateWithMiddle);
                                    ReportMobilityStatus mobilityStatus = XMLHelper.LoadEnumAttribute<ReportMobilityStatus>(DictionaryElement, "MobilityStatus", ReportMobilityStatus.UseCurrentBeaconMobility);
                                    int index = XMLHelper.LoadAttribute(DictionaryElement, "Index", -1);
                                    ReportTrackingStatus trackingStatus = XMLHelper.LoadEnumAttribute<ReportTrackingStatus>(DictionaryElement, "TrackingStatus", ReportTrackingStatus.NotTracked);
                                    // A file without RealIndex gets the same value as Index for
                                    // each entry.
                                    int realIndex = XMLHelper.LoadAttribute(DictionaryElement, "RealIndex", index);

                                    m_ReportProperties.AddReportTrackableItemProperty(trackableItemUID,
                                        frameOfReferenceUID, orientation, source, mobilityStatus, index, realIndex, trackingStatus);
                                }
                            }
                        }
                    }
                }

                bResult = true;

                // The broadcast happens only after a complete load; when an exception is caught
                // nothing is broadcast.
                DevicePropertyUpdateEventArgs arguments = new DevicePropertyUpdateEventArgs(this.GetDeviceInstanceUID(),
                                                                                       this.m_ReportProperties.CloneReport());

                // Broadcast an update of the device properties
                BroadcastDevicePropertyUpdate(arguments);

            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.ToString());
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Always reports false; nothing is applied at this level.
        /// </summary>
        public override bool Apply()
        {
            return false;
        }

        /// <summary>
        /// Sends a telegram. Clients MUST send telegrams using this method rather than accessing m_ICommunicationDevice directly
        /// </summary>
        /// <param name="bBytes"></param>
        protected void SendTelegram(byte[] bBytes)
        {
            // A null buffer or missing communication device makes the call a silent no-op: no wait
            // and no timestamp update.
            if (bBytes != null && m_ICommunicationDevice != null)
            {
                // Waits before taking the start time, so the flush check and the timestamp reflect
                // when the send actually starts.
                EnforceMinimumTelegramSpacing();

                PCInstrumentTime start = PCInstrumentTime.Now;

                // The first send only starts the flush clock; the first Flush happens on a send
                // more than one minute later, before that send's data is written.
                if (m_oTimeOfLastFlush == PCInstrumentTime.MinValue)
                    m_oTimeOfLastFlush = start;

                //UDP can start to block even when an idle timeout is dmade - 1 minute timeout is sensible
                if ((start - m_oTimeOfLastFlush) > TimeSpan.FromMinutes(1))
                {
                    m_oTimeOfLastFlush = start;
                    m_ICommunicationDevice.Flush();
                }

                TransmitData(bBytes, InstrumentTime.MinValue);

                // Stamped after TransmitData returns; for UDP this is the final value, and for
                // serial links the estimated wire time is added below.
                m_oTimeOfLastTelegram = PCInstrumentTime.Now;

                // Links are told apart only by whether the device name contains "UDP"; every other
                // device is treated as a serial port and its framing settings are read.
                if (!m_ICommunicationDevice.GetName().Contains("UDP"))
                {
                    // Counts one start bit, then adds the data bits.
                    int bitsPerByte = 1;
                    bitsPerByte += m_ICommunicationDevice.Databits;

                    // Any parity setting other than None, which is zero, adds one bit.
                    if ((int)m_ICommunicationDevice.Parity != 0)
                        bitsPerByte++;

                    // One stop bit adds one; any other StopBits value is counted as two.
                    if (m_ICommunicationDevice.Stopbits == StopBits.One)
                        bitsPerByte++;
                    else
                        bitsPerByte += 2;

                    // BaudRate must be non-zero for the division below.
                    int baud = m_ICommunicationDevice.BaudRate;

                    //This is a close enough estimation of time taken to send telegram based on baud rate 
                    long elapsedTime = 10000000L * bBytes.Length * bitsPerByte / baud;
                    // TimeSpan ticks are 100 ns, 10 000 000 per second. Example: 8 data bits, no
                    // parity, one stop bit gives 10 bits per byte; 20 bytes at 9600 baud gives 10
                    // 000 000 × 20 × 10 / 9600 = 208 333 ticks, about 20.8 ms added.
                    m_oTimeOfLastTelegram += new TimeSpan(elapsedTime);
                }
            }
        }

        /// <summary>
        /// Uses the runtime type, so each derived output gets its own default port settings from
        /// ReportHelpers.
        /// </summary>
        public PortSettings GetDefaultPortConfig()
        {
            return ReportHelpers.GetDefaultPortSettings(GetType());
        }

        #region Telegram management - Spacing/Resend/Sequence

        /// <summary>
        /// Ensures that the telegram spacing - ie. the time since the last telegram was sent
        /// from this device is not less than the TelegramSpacing property
        /// </summary>
        private void EnforceMinimumTelegramSpacing()
        {
            // Subtracts the time elapsed since m_oTimeOfLastTelegram from the minimum spacing.
            // Example: spacing 100 ms and the last telegram estimated to have finished 30 ms ago
            // gives a 70 ms sleep; a timestamp still in the future lengthens the wait.
            TimeSpan sleepFor = TimeSpan.FromMilliseconds(MinTelegramSpacingMilliseconds) - (PCInstrumentTime.Now - m_oTimeOfLastTelegram);

            // Zero, negative or sub-millisecond remainders are not slept.
            if (sleepFor >= TimeSpan.FromMilliseconds(1))
                Thread.Sleep(sleepFor);
        }

        /// <summary>
        /// Last time SendTelegram flushed the communication device; MinValue until the first send.
        /// </summary>
        private PCInstrumentTime m_oTimeOfLastFlush = PCInstrumentTime.MinValue;

        /// <summary>
        /// Stopping the timer prevents further ticks but does not wait for one already in progress,
        /// which may still send after this returns.
        /// </summary>
        public override void ShutDown()
        {
            //Stop the report sequence timer from firing - this will stop background
            // activity in the device on the next callback and allow the device CommS device
            // to de-initialise
            m_SequenceTimer.Change(System.Threading.Timeout.Infinite,
                                   System.Threading.Timeout.Infinite);

            base.ShutDown();
        }

        /// <summary>
        /// Invoked by the SendSequenceTimer, used to send the sequence telegeram, repeated at regular intervals
        /// BuildSequenceString may return a null value if only one device is supported
        /// </summary>
        /// <param name="stateInfo"></param>
        private void SequenceTelegramDelegate(Object stateInfo)
        {
            // Overlapping ticks return here; the flag is cleared in finally so an exception never
            // leaves it stuck at true.
            if (m_bSequenceActive)
                return;

            m_bSequenceActive = true;

            try
            {
                // Only one thread (in this case the senqeunce telegram timer thread) should really be in here at any time...
                using (m_PositionHistoryLock.EnterWrite(33000))
                {
                    // A null result means there is no sequence telegram this tick, and nothing is
                    // sent.
                    byte[] bSequenceTelegram = BuildSequenceString();

                    if (bSequenceTelegram != null)
                    {
                        // Lock order here is m_PositionHistoryLock then m_IOWriteLock; code that
                        // takes both the other way round could deadlock with this tick.
                        using (m_IOWriteLock.EnterWrite(33000))
                        {
                            SendTelegram(bSequenceTelegram);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions are logged instead of escaping the timer callback; the next tick
                // tries again.
                WindowsEvent.Log(exception);
            }
            finally
            {

                m_bSequenceActive = false;
            }
        }

        #endregion

        #region Report telegrams - must be implemented by inheriting outputs classes

        /// <summary>
        /// Returns null in the base; derived outputs override it to supply watchdog bytes.
        /// </summary>
        protected virtual byte[] BuildWatchdogString()
        {
            return null;
        }

        /// <summary>
        /// SequenceTelegramDelegate treats the null returned here as nothing to send.
        /// </summary>
        protected virtual byte[] BuildSequenceString()
        {
            return null;
        }

        #endregion

        //***************************************** Helper functions to be re-located ***************************************//

        protected double Round(double dbl)
        {
            // Rounds half away from zero and truncates to int: 2.5 gives 3, -2.5 gives -3, 2.4
            // gives 2. The result is returned as a double.
            return (dbl > 0) ? (int)(dbl + 0.5f) : (int)(dbl - 0.5f);
        }

        /// <summary>
        /// Two substitutions: values at or above 1e300 become 9e99, and magnitudes below dfLimit
        /// become 0. Example: Clip(0.004, 0.01) gives 0, Clip(-0.02, 0.01) keeps -0.02.
        /// </summary>
        protected double Clip(double dfValue, double dfLimit)
        {
            double result = dfValue;

            if (result >= 1e300)
                result = 9e99;
            else if (Math.Abs(result) < dfLimit)
                result = 0;

            return result;
        }

        /// <summary>
        /// Reads the shared simulation flag from DeviceSimulationMode.
        /// </summary>
        protected bool IsSimulating()
        {
            return DeviceSimulationMode.IsSimulating;
        }

        /// <summary>
        /// Default for BeaconDefaultSource; matches the fallback Load uses.
        /// </summary>
        private ReportSource m_beaconDefaultSource = ReportSource.ImmediateWithMiddle;

        /// <summary>
        /// Backs BeaconDefaultTrackingStatus; not written or read by Save and Load.
        /// </summary>
        private ReportTrackingStatus m_beaconDefaultTrackingSource = ReportTrackingStatus.NotTracked;

        protected double GetUpdateRate(ReferenceFrameUID oVehicle)
        {
            double result = 0.0;

            return result;
        }

        /// <summary>
        /// Optional Over-ride to perform checks to see if an Output (Report) device
        /// is reporting data on a Fixed Beacon on a Stationary Vessel
        /// Derived outputs classes need to over-ride this to do something, if relevant
        /// </summary>
        /// <param name="pitch"></param>
        /// <param name="roll"></param>
        /// <param name="heading"></param>
        public virtual void ReportWatchdogUpdate(double pitch, double roll, double heading)
        {

        }

        /// <summary>
        /// Checks if an IOutput device is outputting on a fixed beacon on a 
        /// stationary vessel per the SISBUG 2013/021 policy rule.
        /// </summary>
        public virtual void CheckTelegramsWrtVehicleReferencePointsFlag()
        {
            // Not applicable unless over-ridden
        }

        /// <summary>
        /// Indicates that a dual redundant slave was selected (for which this Report
        /// device will be disabled)
        /// </summary>
        /// <returns></returns>
        protected bool IsDualRedundantSlave()
        {
            // True only when the product supports dual redundancy and the redundancy state is
            // Slave or SlaveWaitingForConfiguration; otherwise false.
            bool result = false;

            if (ProductSettings.SupportsDualRedundancy())
            {
                if ((SystemManager.Redundancy.State == DualRedundantState.Slave) ||
                    (SystemManager.Redundancy.State == DualRedundantState.SlaveWaitingForConfiguration))
                {
                    result = true;
                }
            }

            return result;

        }

        /// <summary>
        /// Is there an associated device to this frame of reference which has a valid
        /// position, standard deviation and mobility status?
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        private bool IsPositioningPossibleForSelectedFrameOfReference(ReferenceFrameUID uid)
        {
            // A null status interface counts as the frame of reference not being available.
            return m_queryDeviceStatusInterface?.IsSelectedFrameOfReferenceAvailable(uid) ?? false;
        }

        public bool IsFixedBeacon(BeaconDeviceUID uid)
        {
            // With no status interface every beacon counts as not fixed.
            return m_queryDeviceStatusInterface?.IsFixedBeacon(uid) ?? false;
        }

        /// <summary>
        /// Is a valid fixed beacon available as a trackable item?
        /// </summary>
        /// <returns></returns>
        protected bool IsFixedBeaconSelected()
        {
            // Scans output items (index not -1) whose trackable item is a BeaconDeviceUID and
            // stops at the first fixed one; other UID types are ignored. An exception is logged
            // and the result so far, false, is returned.
            bool result = false;

            try
            {
                foreach (ReportTrackableItemProperties pair in m_ReportProperties.GetAllReportTrackableItemProperties())
                {
                    if (pair.Index != -1)
                    {
                        BeaconDeviceUID uid = pair.TrackableItemUID as BeaconDeviceUID;

                        if (uid != null)
                        {
                            if (IsFixedBeacon(uid))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }

            return result;
        }

        protected bool IsSelectedBeaconTracked()
        {
            // Same scan as IsFixedBeaconSelected, but asks whether each output beacon is currently
            // tracked; a null status interface counts as not tracked.
            bool result = false;

            try
            {
                foreach (ReportTrackableItemProperties pair in m_ReportProperties.GetAllReportTrackableItemProperties())
                {
                    if (pair.Index != -1)
                    {
                        BeaconDeviceUID uid = pair.TrackableItemUID as BeaconDeviceUID;

                        if (uid != null)
                        {
                            if (m_queryDeviceStatusInterface?.IsBeaconTracked(uid) ?? false)
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }

            return result;
        }

        /// <summary>
        /// Is positioning possible for every selected frame of reference that is output?
        /// </summary>
        /// <returns></returns>
        protected bool IsPositioningPossibleForSelectedFrameOfReference()
        {
            // Starts true, so with no output items positioning counts as possible; it turns false
            // at the first output item whose frame of reference has no usable device. On exception
            // the value so far is returned.
            bool result = true;

            try
            {
                foreach (ReportTrackableItemProperties pair in m_ReportProperties.GetAllReportTrackableItemProperties())
                {
                    if (pair.Index != -1)
                    {
                        if (IsPositioningPossibleForSelectedFrameOfReference(pair.FrameOfReferenceUID) == false)
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }

            return result;
        }

        /// <summary>
        /// Is a valid fixed beacon available in world or DP frame of reference as a trackable item?
        /// </summary>
        /// <returns></returns>
        protected bool IsFixedBeaconWithWorldOrDPRefSelected()
        {
            // Like IsFixedBeaconSelected, but the item's frame of reference must also be a world
            // or DP waypoint frame; a fixed beacon output in any other frame does not count.
            bool result = false;

            try
            {
                foreach (ReportTrackableItemProperties pair in m_ReportProperties.GetAllReportTrackableItemProperties())
                {
                    if (pair.Index != -1)
                    {
                        BeaconDeviceUID uid = pair.TrackableItemUID as BeaconDeviceUID;

                        if (uid != null)
                        {
                            if (IsFixedBeacon(uid))
                            {
                                if ((pair.FrameOfReferenceUID is WorldReferenceFrameUID) ||
                                    (pair.FrameOfReferenceUID is DPRefWayPointReferenceFrameUID))
                                {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }

            return result;
        }

        /// <summary>
        /// Raises NoTelegramPositionAvailable only when some output beacon is tracked yet some
        /// output frame cannot be positioned; every other case publishes Clear, on every call.
        /// Example: with no beacon tracked the alarm is cleared even if no frame is available.
        /// </summary>
        protected virtual void CheckReportAlarmStatus()
        {
            if (this.IsSelectedBeaconTracked() && this.IsPositioningPossibleForSelectedFrameOfReference() == false)
            {
                PublishAlarm(DeviceAlarms.NoTelegramPositionAvailable, DeviceAlarmState.Raised);
            }
            else
            {
                PublishAlarm(DeviceAlarms.NoTelegramPositionAvailable, DeviceAlarmState.Clear);
            }
        }
    }
}
