/*
 * Holds one position report for a reference frame, either a beacon or a vessel, built in a single
 * constructor call and then read through getters. Most values stay fixed once built; only
 * OutputEnabled, RepeatCount, HorizontalPositionSD and the time stamps on the held observations
 * can change afterwards. Repeat timing needs MarkAsSent to be called first: until then
 * GetTimeUntilRepeat returns TimeSpan.MinValue, and after it the wait is measured from the
 * recorded send time plus RepeatRate. Getters that read the grid position, pitch/roll or heading
 * observations fall back to 0 when the observation is null or flagged invalid, so a 0 from them
 * cannot be told apart from a real zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.ApplicationSettings;
using Ixmebex.Helpers;

namespace Ixmebex.DeviceManager.ReportsInterface
{
    [Serializable]
    public class ReportPosition
    {
        /// <summary>
        /// Optional grid observation; when null, X, Y, Depth and VerticalPositionSD read 0, the
        /// typed observation getters return null and the valid-time calls do nothing.
        /// </summary>
        private IGridPositionObs m_Position;
        /// <summary>
        /// Optional; ArbitrarySurfaceVehiclePitch and ArbitrarySurfaceVehicleRoll read 0 while this
        /// is null or while its own pitch or roll valid flag is false.
        /// </summary>
        private IPitchRollObs m_ArbitrarySurfaceVehiclePitchRoll = null;
        /// <summary>
        /// Optional; ArbitrarySurfaceVehicleHeading reads 0 while this is null or HeadingValid is
        /// false.
        /// </summary>
        private IHeadingObs m_ArbitrarySurfaceVehicleHeading = null;
        private ReferenceFrameUID m_ArbitrarySurfaceVehicle;
        private DeviceUID m_DeviceUID;
        private ReferenceFrameUID m_ReferenceFrameUID;
        private ReferenceFrameUID m_FrameOfReference;
        private ReportOrientation m_orientation;
        /// <summary>
        /// PCInstrumentTime.MaxValue marks a report that has never been sent; GetTimeUntilRepeat
        /// checks for exactly this value, and only MarkAsSent replaces it.
        /// </summary>
        private PCInstrumentTime m_TimeSent = PCInstrumentTime.MaxValue;
        /// <summary>
        /// This initializer never survives, since the constructor always assigns repeatRate.
        /// </summary>
        private TimeSpan m_RepeatRate = TimeSpan.MaxValue;
        /// <summary>
        /// Nothing in this class increments this; it changes only through the RepeatCount setter.
        /// </summary>
        private int m_nRepeatCount = 0;
        private bool m_bMobile;
        /// <summary>
        /// The constructor leaves this false; only the OutputEnabled setter turns it on.
        /// </summary>
        private bool m_bOutputEnabled = false;
        private ILatLongObs m_LatLong;
        private bool m_bIsLFJBeacon = false;
        private double m_dLFJ_BOPTilt = double.NaN;
        private double m_dLFJ_BOPCourseToSteer = double.NaN;
        private double m_dLFJ_BOPDiffPitch = double.NaN;
        private double m_dLFJ_BOPDiffRoll = double.NaN;
        private string m_sReferenceFrameName = "";
        private List<ReferenceFrameUID> m_Tracked;
        private bool m_bHeadingOK = true;
        private bool m_LFJDataValid = false;
        private bool m_MRAMSEnabled = false;
        /// <summary>
        /// Copied once from the position at construction and left at 0.0 when there is none; after
        /// that it is independent of the observation and changes only through the setter.
        /// </summary>
        private double m_HorizontalPositionSD = 0.0;
        private double m_dConvergence;
        private bool m_bIsGpsInUse = false;
        private double m_dThisReferenceFramePitch = double.NaN;
        private double m_dThisReferenceFrameRoll = double.NaN;
        private double m_dThisReferenceFrameHeading = double.NaN;

        /// <summary>
        /// Initializes a new instance of ReportPosition
        /// </summary>
        /// <param name="deviceuid">Uid of device/owner</param>
        /// <param name="uid">Uid of reference frame providing observation</param>
        /// <param name="FrameOfReference">reference for data supplied</param>
        /// <param name="position">position to send</param>
        /// <param name="ArbitrarySurfaceVehiclePitchRoll">The optional Pitch and Roll for the configured Arbitrary Surface Vehicle</param>
        /// <param name="ArbitrarySurfaceVehicleHeading">The optional Heading for the configured Arbitrary Surface Vehicle</param>
        /// <param name="ArbitrarySurfaceVehicle">The Reference Frame UID of this reference frames Arbitrary Surface Vehicle (eg for GraphView)</param>
        /// <param name="bMobile">true if this reference frame is a mobile reference frame</param>
        /// <param name="latlong">true aka wgs84 pos</param>
        /// <param name="bIsLFJBeacon">true if LFJ Beacon</param>
        /// <param name="tracked">The reference frames being tracked by this driver</param>
        /// <param name="LFJDataValid">true if LFJ data is valid</param>
        /// <param name="mRAMSEnabled">If MRAMS is enabled</param>
        /// <param name="bHeadingOk">Default true. If heading reliable</param>
        /// <param name="repeatRate">The rate at which the position is repeated</param>
        public ReportPosition(
            DeviceUID deviceuid,
            ReferenceFrameUID uid,
            ReferenceFrameUID FrameOfReference,
            ReportOrientation orientation,
            IGridPositionObs position,
            IPitchRollObs ArbitrarySurfaceVehiclePitchRoll,
            IHeadingObs ArbitrarySurfaceVehicleHeading,
            ReferenceFrameUID ArbitrarySurfaceVehicle,
            bool bMobile,
            ILatLongObs latlong,
            bool bIsLFJBeacon,
            double dLFJ_BOPTilt,
            double dLFJ_BOPCourseToSteer,
            double dLFJ_BOPDiffPitch,
            double dLFJ_BOPDiffRoll,
            string sName,
            List<ReferenceFrameUID> tracked,
            bool LFJDataValid,
            bool mRAMSEnabled,
            bool bHeadingOk,
            TimeSpan repeatRate,
            double dConvergence,
            double dThisReferenceFramePitch,
            double dThisReferenceFrameRoll,
            double dThisReferenceFrameHeading,
            bool bIsGpsInUse)
        {
            m_bIsGpsInUse = bIsGpsInUse;

            m_DeviceUID = deviceuid;
            m_ReferenceFrameUID = uid;
            m_Position = position;
            // The position is optional, so its standard deviation is read only when one was given;
            // otherwise the field keeps 0.0.
            if (position != null)
            {
                m_HorizontalPositionSD = position.HorizontalPositionSD;
            }
            m_ArbitrarySurfaceVehiclePitchRoll = ArbitrarySurfaceVehiclePitchRoll;
            m_ArbitrarySurfaceVehicleHeading = ArbitrarySurfaceVehicleHeading;
            m_ArbitrarySurfaceVehicle = ArbitrarySurfaceVehicle;
            m_FrameOfReference = FrameOfReference;
            m_orientation = orientation;
            m_bMobile = bMobile;
            m_LatLong = latlong;
            m_bIsLFJBeacon = bIsLFJBeacon;
            m_dLFJ_BOPTilt = dLFJ_BOPTilt;
            m_dLFJ_BOPCourseToSteer = dLFJ_BOPCourseToSteer;
            m_dLFJ_BOPDiffPitch = dLFJ_BOPDiffPitch;
            m_dLFJ_BOPDiffRoll = dLFJ_BOPDiffRoll;
            m_sReferenceFrameName = sName;
            // The list is stored by reference, so TrackedRefFrames hands out this same list and
            // later changes made by the caller show through.
            m_Tracked = tracked;
            m_LFJDataValid = LFJDataValid;
            m_MRAMSEnabled = mRAMSEnabled;
            m_bHeadingOK = bHeadingOk;
            m_RepeatRate = repeatRate;
            m_dConvergence = dConvergence;

            m_dThisReferenceFramePitch = dThisReferenceFramePitch;
            m_dThisReferenceFrameRoll = dThisReferenceFrameRoll;
            m_dThisReferenceFrameHeading = dThisReferenceFrameHeading;
        }

        public double ThisReferenceFramePitch { get { return m_dThisReferenceFramePitch; } }
        public double ThisReferenceFrameRoll { get { return m_dThisReferenceFrameRoll; } }
        public double ThisReferenceFrameHeading { get { return m_dThisReferenceFrameHeading; } }


        public TimeSpan RepeatRate { get { return m_RepeatRate; } }

        /// <summary>
        /// A BowUp orientation makes the heading count as reliable whatever flag was passed: with
        /// bHeadingOk false and BowUp this returns true, with any other orientation it returns
        /// false.
        /// </summary>
        public bool HeadingOK { get { return m_bHeadingOK || Orientation == ReportOrientation.BowUp; } }
        public bool MRAMSEnabled { get { return m_MRAMSEnabled; } }

        public bool LFJDataValid { get { return m_LFJDataValid; } }

        public bool OutputEnabled
        {
            get { return m_bOutputEnabled; }
            set { m_bOutputEnabled = value; }
        }

        public bool IsMobile
        {
            get { return m_bMobile; }
        }

        public bool IsLFJBeacon { get { return m_bIsLFJBeacon; } }
        public double LFJ_BOPTilt { get { return m_dLFJ_BOPTilt; } }
        public double LFJ_BOPCourseToSteer { get { return m_dLFJ_BOPCourseToSteer; } }
        public double LFJ_BOPDiffPitch { get { return m_dLFJ_BOPDiffPitch; } }
        public double LFJ_BOPDiffRoll { get { return m_dLFJ_BOPDiffRoll; } }

        /// <summary>
        /// Retrieves orientation of heading in this position
        /// </summary>
        public ReportOrientation Orientation { get { return m_orientation; } }

        public DeviceUID DeviceUID { get { return m_DeviceUID; } }
        /// <summary>
        /// Returns the UID given as uid, which may also be a beacon UID, as IsNotBeaconPosition
        /// tests for.
        /// </summary>
        public ReferenceFrameUID VehicleUID { get { return m_ReferenceFrameUID; } }

        public string ReferenceFrameName { get { return m_sReferenceFrameName; } }

        public List<ReferenceFrameUID> TrackedRefFrames { get { return m_Tracked; } }

        /// <summary>
        /// Sets number of times this report has been repeated
        /// </summary>
        public int RepeatCount { set { m_nRepeatCount = value; } get { return m_nRepeatCount; } }

        /// <summary>
        /// Determines when report is to be repeated
        /// </summary>
        /// <param name="now">The current time</param>
        /// <param name="delay">The time need to report</param>
        /// <returns>The time until repeat is required, or TimeSpan.MinValue if repeat not required</returns>
        public TimeSpan GetTimeUntilRepeat(PCInstrumentTime now, TimeSpan delay)
        {
            // MinValue is returned unchanged when the report has never been sent, so no repeat
            // time is computed for it.
            TimeSpan ts = TimeSpan.MinValue;
            if (m_TimeSent != PCInstrumentTime.MaxValue)
            {
                // Adds the repeat interval and the caller's reporting delay to the send time and
                // subtracts now: sent at 10 s, RepeatRate 5 s, delay 1 s and now 14 s gives 2 s; a
                // negative result means the repeat time has already passed.
                ts = m_TimeSent + this.m_RepeatRate + delay - now;
            }
            return ts;
        }

        /// <summary>
        /// Marks this report as being sent
        /// </summary>
        /// <param name="now">The time the report was reported</param>
        public void MarkAsSent(PCInstrumentTime now)
        {
            // Each call restarts the repeat interval from now, and the first call is what makes
            // GetTimeUntilRepeat return a real value.
            m_TimeSent = now;
        }

        /// <summary>
        /// Retrieves latitude and longitude
        /// </summary>
        public ILatLongObs GetLatLongObs()
        {
            return m_LatLong;
        }

        /// <summary>
        /// Retrives position as a grid position observation - SingleRangeObs, SingleDepthObs, GENIotObs or SprintObs
        /// </summary>
        private IGridPositionObs GetGridPositionObs()
        {
            // Single access point to the grid observation for every getter below, each of which
            // null-checks its result.
            return m_Position;
        }

        /// <summary>
        /// Retrieves the range observation. Only valid if this instance was intialized with a SingleRangeObs observation.
        /// Will return null otherwise
        /// </summary>
        public SingleRangeObs SingleRangeObs
        {
            // The as cast makes this null, never an exception, when there is no position or its
            // Tag holds another type; SingleDepthObs and SprintObs behave the same way.
            get { return GetGridPositionObs()?.Tag as SingleRangeObs; }
        }

        /// <summary>
        /// Retrieves the depth observation. Only valid if this instance was intialized with a SingleDepthObs observation.
        /// Will return null otherwise
        /// </summary>
        public SingleDepthObs SingleDepthObs
        {
            get { return GetGridPositionObs()?.Tag as SingleDepthObs; }
        }

        /// <summary>
        /// Retrieves the sprint observation. Only valid if this instance was intialized with a Sprint observation.
        /// Will return null otherwise
        /// </summary>
        public SprintObs SprintObs
        {
            get { return GetGridPositionObs()?.Tag as SprintObs; }
        }

        /// <summary>
        /// Retrieves the x position. Will be non-zero for GeneriotObs observation or observations derived from it.
        /// </summary>
        public double X
        {
            // Returns 0 when there is no position; Y below works the same way.
            get { double dfVal = 0; var position = GetGridPositionObs(); if (position != null) { dfVal = position.X; } return dfVal; }
        }

        /// <summary>
        /// Retrieves the y position. Will be non-zero for GeneriotObs observation or observations derived from it.
        /// </summary>
        public double Y
        {
            get { double dfVal = 0; var position = GetGridPositionObs(); if (position != null) { dfVal = position.Y; } return dfVal; }
        }

        /// <summary>
        /// Retrieves the depth position. Will be non-zero for GENIotObs observation or observations derived from it.
        /// </summary>
        public double Depth
        {
            // Z is negated, so a Z of -30 gives a Depth of 30; Depth is 0 when there is no
            // position or ZValid is false.
            get { double dfVal = 0; var position = GetGridPositionObs(); if (position != null && position.ZValid) { dfVal = position.Z * -1; } return dfVal; }
        }

        /// <summary>
        /// Each of these three getters checks both null and the observation's own valid flag before
        /// reading, falling back to 0.
        /// </summary>
        public double ArbitrarySurfaceVehicleRoll { get { double dfVal = 0; if (m_ArbitrarySurfaceVehiclePitchRoll != null && m_ArbitrarySurfaceVehiclePitchRoll.RollValid) dfVal = m_ArbitrarySurfaceVehiclePitchRoll.Roll; return dfVal; } }
        public double ArbitrarySurfaceVehiclePitch { get { double dfVal = 0; if (m_ArbitrarySurfaceVehiclePitchRoll != null && m_ArbitrarySurfaceVehiclePitchRoll.PitchValid) dfVal = m_ArbitrarySurfaceVehiclePitchRoll.Pitch; return dfVal; } }
        public double ArbitrarySurfaceVehicleHeading { get { double dfVal = 0; if (m_ArbitrarySurfaceVehicleHeading != null && m_ArbitrarySurfaceVehicleHeading.HeadingValid) dfVal = m_ArbitrarySurfaceVehicleHeading.Heading; return dfVal; } }

        public double Convergence { get { return m_dConvergence; } }

        public ReferenceFrameUID ArbitrarySurfaceVehicle { get { return m_ArbitrarySurfaceVehicle; } }

        /// <summary>
        /// True for any reference frame UID that is not a BeaconDeviceUID, including a null one,
        /// since is gives false for null.
        /// </summary>
        public bool IsNotBeaconPosition
        {
            get
            {
                bool res = true;
                if (m_ReferenceFrameUID is BeaconDeviceUID)
                    res = false;
                return res;
            }
        }

        public bool IsSurfaceVehiclePosition
        {
            get
            {
                bool res = false;
                // Also matches types derived from SurfaceVesselReferenceFrameUID; a null UID gives
                // false.
                if (m_ReferenceFrameUID is SurfaceVesselReferenceFrameUID)
                    res = true;
                return res;
            }
        }

        /// <summary>
        /// Sets the time when the position is valid for
        /// </summary>
        /// <param name="ValidTime">The valid time, per <see cref="InstrumentTime"/></param>
        public void SetValidTime( InstrumentTime ValidTime )
        {
            // Writes the time stamp on the held observation itself; with no position the call does
            // nothing and GetValidTime keeps returning MinValue.
            IGridPositionObs pos = GetGridPositionObs();
            if (pos != null)
                pos.TimeStamp = ValidTime;
        }

        /// <summary>
        /// Gets the valid time of this position
        /// </summary>
        /// <returns>The valid time of this position</returns>
        public InstrumentTime GetValidTime()
        {
            // MinValue is returned when there is no grid position.
            InstrumentTime valTime = InstrumentTime.MinValue;
            IGridPositionObs pos = GetGridPositionObs();
            if (pos != null)
                valTime = pos.TimeStamp;
            return valTime;
        }

        /// <summary>
        /// Lat/long counterpart of SetValidTime: sets the time stamp on the held lat/long
        /// observation and does nothing when there is none.
        /// </summary>
        public void SetValidTimeLatLong( InstrumentTime ValidTime )
        {
            ILatLongObs latLongObs = GetLatLongObs();
            if ( latLongObs != null )
                latLongObs.TimeStamp = ValidTime;
        }

        /// <summary>
        /// Gets the valid time of this position for lat/long position, if it exists
        /// </summary>
        /// <returns>The valid time of this position</returns>
        public InstrumentTime GetValidTimeLatLong()
        {
            InstrumentTime valTime = InstrumentTime.MinValue;
            ILatLongObs latLongObs = GetLatLongObs();
            if ( latLongObs != null )
                valTime = latLongObs.TimeStamp;
            return valTime;
        }

        /// <summary>
        /// Determines if this position is UTM based or not (true or false)
        /// </summary>
        public bool IsUTM
        {
            get
            {
                bool isUTM = false;
                // True only when the frame of reference is a WorldReferenceFrameUID or derives
                // from one; a null or any other frame gives false.
                if (m_FrameOfReference as WorldReferenceFrameUID != null)
                    isUTM = true;
                
                return isUTM;
            }
        }

        /// <summary>
        /// Getter and Setter for the Horizontal Position SD
        /// </summary>
        public double HorizontalPositionSD
        {
            get { return m_HorizontalPositionSD; }
            // Setting this changes only this report's copy, not the observation's own standard
            // deviation.
            set { m_HorizontalPositionSD = value; }
        }

        /// <summary>
        /// Getter for the Vertical Position SD
        /// </summary>
        public double VerticalPositionSD
        {
            // Unlike HorizontalPositionSD, this is read live from the observation on every call,
            // and is 0 when there is no position.
            get { double dfVal = 0; var position = GetGridPositionObs(); if (position != null) { dfVal = position.VerticalPositionSD; } return dfVal; }
        }

        /// <summary>
        /// Getter for whether GPS is actually in use.
        /// </summary>
        public bool IsGpsInUse
        {
            get { return m_bIsGpsInUse; }
        }
    }
}
