/*
 * Sends "$SNBWC" bearing-and-distance sentences from the vessel to the guidance device's
 * destination waypoint. Guidance property changes supply the waypoint and an enabled flag. When
 * the waypoint changes, the filter-manager position subscription moves from the old waypoint to
 * the new one, relative to the vessel frame. Each resulting position event converts the ship and
 * the waypoint to latitude and longitude, computes bearing and distance, and transmits the
 * sentence through the guidance device. JobFinishLoading applies the waypoint once reference
 * frames exist, and UnInitialise drops the subscriptions.
 */
using System;
using System.Collections.Generic;

using Ixmebex.UID;

using Ixmebex.Helpers;
using Ixmebex.DeviceManager.RMBInterface;
using Ixmebex.DeviceManager.SystemStatusInterface;

using Ixmebex.SystemManager;
using Ixmebex.Generic.DataTypes.Primitives;

// ReSharper disable SuggestVarOrType_SimpleTypes

namespace SystemStatus
{
    internal class NMEA_BWC : IGuidanceProvider
    {
        private Ixmebex.DeviceManager.GuidanceInterface.IGuidance m_iDevice;

        /// <summary>
        /// Filled lazily by GetVesselUid. ReferenceFramePositionChanged compares against this field
        /// directly, so it matches nothing until the field is resolved.
        /// </summary>
        private ReferenceFrameUID m_shipUID;
        private ReferenceFrameUID m_DestWayPointUID;

        private Ixmebex.NReferenceFrame.IReferenceFrameManager m_ReferenceFrameManager;
        private Ixmebex.FilterMgr.IFilterManager m_iFilterManager;
        private Ixmebex.NTracker.ITracker m_iTracker;
        private readonly Ixmebex.Time.ITimeProvider m_iTimeProvider;

        /// <summary>
        /// Copied from the guidance properties and checked first by ReferenceFramePositionChanged.
        /// </summary>
        private bool m_Enabled;

        /// <summary>
        /// Events whose timestamp ticks equal this value are skipped as duplicates.
        /// </summary>
        private InstrumentTime m_LastUpdateTime = InstrumentTime.MinValue;

        public NMEA_BWC(Ixmebex.SystemManager.ISystemManagerCore systemManager,
            Ixmebex.NTracker.ITracker iTracker,
            Ixmebex.DeviceManager.GuidanceInterface.IGuidance iGuidance)
        {
            // systemManager and iTracker are dereferenced here, so both must be non-null. Only
            // property changes are subscribed now, and the waypoint subscription waits for a
            // property change or JobFinishLoading.
            m_iTimeProvider = systemManager.TimeProvider;
            m_iTracker = iTracker;
            m_iDevice = iGuidance;

            m_ReferenceFrameManager = m_iTracker.ReferenceFrameManagerInterface;
            m_iFilterManager = m_iTracker.FilterManagerInterface;

            // Subscribe to device property changes
            (m_iDevice as Ixmebex.DeviceManager.Interface.IDevice)
                ?.SubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler, 0, false);
        }

        /// <summary>
        /// Looks up the top-most reference frame for the device UID once and caches it. If the
        /// device is not an IDevice or the lookup gives null, the field stays null and the lookup
        /// is retried on the next call.
        /// </summary>
        private ReferenceFrameUID GetVesselUid()
        {
            if (m_shipUID == null)
                if (m_iDevice is Ixmebex.DeviceManager.Interface.IDevice idev)
                    m_shipUID = m_ReferenceFrameManager.GetTopMostReferenceFrameFromDevice(idev.UID);

            return m_shipUID;
        }

        public void UnInitialise()
        {
            try
            {
                // Unsubscribes with the same waypoint and vessel pair used when subscribing.
                if (null != m_DestWayPointUID && null != GetVesselUid())
                    m_iFilterManager.UnSubscribeTo_ReferenceFramePositionChanged(ReferenceFramePositionChanged,
                        m_DestWayPointUID,
                        GetVesselUid());

                if (null != m_iDevice)
                {
                    (m_iDevice as Ixmebex.DeviceManager.Interface.IDevice)?.UnSubscribeTo_DevicePropertyChanged(
                        DevicePropertyChangedHandler);
                    // Clearing the device stops later transmits and makes JobFinishLoading do
                    // nothing.
                    m_iDevice = null;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        private void DevicePropertyChangedHandler(object o, IList<EventArgs> eaList)
        {
            try
            {
                foreach (EventArgs ea in eaList)
                {
                    Ixmebex.DeviceManager.Interface.DevicePropertyUpdateEventArgs dUpdEa =
                        ea as Ixmebex.DeviceManager.Interface.DevicePropertyUpdateEventArgs;
                    if (dUpdEa?.UpdatedDeviceUID is
                        Ixmebex.UID.GuidanceDeviceUID)
                    {
                        GuidanceProperties properties = dUpdEa.UpdatedDeviceProperties as GuidanceProperties;

                        if (properties != null)
                        {
                            // The waypoint is reconsidered only when the DestWayPointsChanged flag
                            // is set, but the enabled flag is copied on every guidance update.
                            if (properties.ArePropertiesModified(new[] { GuidancePropertyModified.DestWayPointsChanged }))
                                HandleDestinationWayPointUpdate((ReferenceFrameUID)properties.DestinationWayPointUID);

                            m_Enabled = properties.Enabled;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        private void HandleDestinationWayPointUpdate(
            ReferenceFrameUID destinationWayPointUid)

        {
            try
            {
                ReferenceFrameUID vesselUid = GetVesselUid();

                // ignore if we don't know about the vessel
                if (vesselUid == null) return;

                // Identical waypoints do nothing. A null new waypoint only unsubscribes the old
                // one and clears the field.
                if (destinationWayPointUid != m_DestWayPointUID)
                {
                    // UnSubscribe for RF Position changes if we have one
                    if (null != m_DestWayPointUID)
                        m_iFilterManager.UnSubscribeTo_ReferenceFramePositionChanged(ReferenceFramePositionChanged,
                            m_DestWayPointUID,
                            vesselUid);

                    // Subscribe for RF Position changes if we now have one
                    if (null != destinationWayPointUid)
                        m_iFilterManager.SubscribeTo_ReferenceFramePositionChanged(ReferenceFramePositionChanged,
                            0,
                            destinationWayPointUid,
                            vesselUid,
                            "NMEA_BWC");

                    m_DestWayPointUID = destinationWayPointUid;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Both outputs stay NaN when the frame is not positionable in the world frame, cannot be
        /// found, or its Y then X world offset fails UTM conversion.
        /// </summary>
        private void GetReferenceFrameLatLong(ReferenceFrameUID wayPointUid, out double latitude, out double longitude)
        {
            latitude = double.NaN;
            longitude = double.NaN;

            ReferenceFrameUID parentUid = null;
            if (m_ReferenceFrameManager.IsPositionableInWorldFrame(wayPointUid, out parentUid))
            {
                Ixmebex.NReferenceFrame.IReferenceFrame iwayPoint = m_ReferenceFrameManager.GetReferenceFrame(wayPointUid);
                if (null != iwayPoint)
                {
                    WorldReferenceFrameUID worldUid = WorldReferenceFrameUID.WorldUID;
                    Ixmebex.Generic.DataTypes.Primitives.IPositionXYZ Position = iwayPoint.GetDistanceFromGivenReferenceFrame(worldUid);

                    double dwPLatitude, dwPLongitude;

                    if (null != Position && m_iTracker.GeodesyManagerInterface.ConvertUTMtoLatLongUsingCurrentUTMZone(Position.Y, Position.X, out dwPLatitude, out dwPLongitude))
                    {
                        latitude = dwPLatitude;
                        longitude = dwPLongitude;
                    }
                }
            }
        }

        public void ReferenceFramePositionChanged(object sender, IList<EventArgs> eaList)
        {
            // only send BWC string if it's enabled
            if (!m_Enabled) return;

            foreach (EventArgs o in eaList)
            {
                try
                {
                    Ixmebex.Filters.ReferenceFramePositionChangedEventArgs eventArgs = o as Ixmebex.Filters.ReferenceFramePositionChangedEventArgs;
                    // Only position events expressed relative to the cached vessel frame are used.
                    if (eventArgs != null && eventArgs.RelativeTo == m_shipUID)
                    {
                        Ixmebex.Observations.IGridPositionObs newPosition = eventArgs.Position;
                        CommonTime gt = m_iTimeProvider.ConvertToCommonTime(newPosition.TimeStamp);

                        // Trim off any duplicate messages - no point having the same info twice
                        if (m_LastUpdateTime.Ticks == newPosition.TimeStamp.Ticks) continue;

                        // The timestamp is recorded before the waypoint-parent check, so a later
                        // event with the same time is skipped even when no sentence was sent.
                        m_LastUpdateTime = newPosition.TimeStamp;

                        string timeString = gt.ToString("HHmmss.ff");
                        
                        //Perform calcs
                        double shipLat, shipLong;
                        GetReferenceFrameLatLong(m_shipUID, out shipLat, out shipLong);
                        double wpLat, wpLong;
                        GetReferenceFrameLatLong(m_DestWayPointUID, out wpLat, out wpLong);

                        // The bearing from the utility is in radians and is converted to degrees
                        // before compass normalisation. Example: 1.5708 rad gives about 90.0.
                        double dBearing = Utils.Bearing(wpLat, wpLong, shipLat, shipLong) * 180.0 / Math.PI;
                        dBearing = Utils.NormaliseToCompassBearing(dBearing);

                        // The haversine result is taken as metres, made non-negative, converted to
                        // nautical miles and later printed with five decimals.
                        double dDistanceNm = Utils.MetersToNauticalMiles(Math.Abs(
                            Utils.Haversine(wpLat, wpLong, shipLat, shipLong, Utils.EarthRadius)));
                        
                        // NMEA status field is required for OpenCPN, which treats a status of V
                        // in BWC and RMB sentences as an alarm, so it is always set to 'A'
                        string statusForFutureUse = "A"; // not used unless ARCS Wanted

                        // A sentence is sent only for events whose position parent is the current
                        // destination waypoint.
                        if (newPosition.ParentUID == m_DestWayPointUID)
                        {
                            string latitude = Utils.FormatLatitude(wpLat);
                            string longitude = Utils.FormatLongitude(wpLong);

                            string waypointName = GetReferenceFrame(m_DestWayPointUID);
                            // Carries time, waypoint latitude and longitude, true bearing,
                            // distance in nautical miles, waypoint name and status. The
                            // magnetic-bearing fields are left empty.
                            string bwcString =
                                $"$SNBWC,{timeString},{latitude},{longitude},{dBearing:F1},T,,,{dDistanceNm:F5},N,{waypointName},{statusForFutureUse}*";

                            m_iDevice?.TransmitData(bwcString);
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        /// <summary>
        /// Returns the frame's name, or an empty string when the manager or frame is missing.
        /// </summary>
        private string GetReferenceFrame(ReferenceFrameUID uid)
        {
            string name = string.Empty;

            Ixmebex.NReferenceFrame.IReferenceFrame rFrame = m_ReferenceFrameManager?.GetReferenceFrame(uid);
            if (null != rFrame)
                name = rFrame.GetName();

            return name;
        }

        public void JobFinishLoading(string sJobName)
        {
            try
            {
                // Reads the current properties directly, so the destination and enabled flag take
                // effect even when no property-change event arrives after loading.
                GuidanceProperties properties = m_iDevice?.GetProperties();
                if (null != properties)
                {
                    // Force the update now the job has loaded in. GuidanceInterface cannot
                    // determine destination on properties changed as the reference frame manager
                    // isn't started.
                    HandleDestinationWayPointUpdate((ReferenceFrameUID)properties.DestinationWayPointUID);

                    m_Enabled = properties.Enabled;
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }
    }
}
