/*
 * Turns position updates for the vessel relative to its destination waypoint into route guidance
 * sentences and hands them to a guidance device to transmit. The device's property-change events,
 * and a job-load call, set the origin waypoint, the destination waypoint and the enabled flag.
 * Setting a destination moves a filter-manager position subscription onto that waypoint, measured
 * relative to the vessel. Each matching position event converts the vessel, origin and destination
 * to latitude and longitude, works out range, bearing, cross-track error, closing speed and
 * arrival status, and formats one sentence. A short, locked history of timestamped distances
 * supplies the closing speed and is cleared whenever the destination changes or the provider shuts
 * down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using Ixmebex.DeviceManager.GuidanceInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.RMBInterface;
using Ixmebex.DeviceManager.SystemStatusInterface;
using Ixmebex.FilterMgr;
using Ixmebex.Filters;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.SystemManager;
using Ixmebex.UID;

namespace SystemStatus
{
    /// <summary>
    /// Class to handle RMB Sentence Generation
    /// </summary>
    internal class NMEA_RMB : IGuidanceProvider
    {
        #region Private Member Variables
        /// <summary>
        /// A guidance interface that allows access to a device that will transmit the RMB data
        /// </summary>
        IGuidance m_iDevice;

        /// <summary>
        /// The vessel the device is mounted on
        /// </summary>
        ReferenceFrameUID m_shipUID;

        /// <summary>
        /// The way point the vessel has just departed
        /// </summary>
        ReferenceFrameUID m_OriginWayPointUID;

        /// <summary>
        /// The way point the vessel is currently heading towards
        /// </summary>
        ReferenceFrameUID m_DestWayPointUID;

        /// <summary>
        /// reference frame manager interface reference
        /// </summary>
        IReferenceFrameManager m_ReferenceFrameManager;

        /// <summary>
        /// Filter manager interface
        /// </summary>
        IFilterManager m_iFilterManager;

        /// <summary>
        /// Tracker interface
        /// </summary>
        ITracker m_iTracker;

        /// <summary>
        /// if the RMB is enabled
        /// A transponder will not issue messages while this is disabled
        /// </summary>
        bool m_Enabled;

        /// <summary>
        /// A timer to calculate how much time requested to calculate the closing velocity
        /// </summary>
        Timer m_Timer = new Timer(1000);
        /// <summary>
        /// Timestamped great-circle distances to the destination in metres, oldest first. Only
        /// entries within 10 seconds of the newest update are kept, and the 10 is just the starting
        /// capacity, not a limit.
        /// </summary>
        readonly List<Tuple<InstrumentTime, double>> m_DistanceToDestinationHistory = new List<Tuple<InstrumentTime, double>>(10);
        /// <summary>
        /// Timestamp of the last position observation processed; an update with the same timestamp
        /// is treated as a duplicate and ignored.
        /// </summary>
        InstrumentTime m_LastUpdateTime = InstrumentTime.MinValue;
        #endregion Private Member Variables

        /// <summary>
        /// Constructor currently takes in device to inject RMB messages
        /// </summary>
        /// <param name="iTracker"></param>
        /// <param name="iGuidance"></param>
        public NMEA_RMB(ITracker iTracker, IGuidance iGuidance)
        {
            // The reference frame and filter managers are read from the tracker once here, so the
            // tracker must already provide them when the provider is built.
            m_iTracker = iTracker;
            m_iDevice = iGuidance;
            m_ReferenceFrameManager = m_iTracker.ReferenceFrameManagerInterface;
            m_iFilterManager = m_iTracker.FilterManagerInterface;
            // Only a device that also implements IDevice raises property changes; otherwise the
            // waypoints and enabled flag are set only by JobFinishLoading.
            if(m_iDevice is IDevice guidanceDevice)
            {
                guidanceDevice.SubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler, 0, false);
            }
        }

        /// <summary>
        /// retrieve our vessel UID, if it hasn't been set up yet!
        /// </summary>
        /// <returns></returns>
        private ReferenceFrameUID GetVesselUid()
        {
            // The vessel frame is looked up on first use and cached. If the device is not an
            // IDevice the field stays null, and every later call tries again and returns null.
            if(m_shipUID == null)
            {
                if(m_iDevice is IDevice device)
                {
                    // The vessel is the top-most reference frame above the device, so guidance
                    // describes the whole vessel rather than the device's own mounting frame.
                    m_shipUID = m_ReferenceFrameManager.GetTopMostReferenceFrameFromDevice(device.UID);
                }
            }

            return m_shipUID;
        }

        /// <summary>
        /// Moves the position-change subscription to a new destination waypoint, watched relative
        /// to the vessel. If the vessel is not yet known it returns without recording the waypoint,
        /// so a later call with the same value will still subscribe.
        /// </summary>
        void HandleDestinationWayPointUpdate(ReferenceFrameUID destinationWayPointUid)
        {
            try
            {
                // get our vessel
                ReferenceFrameUID vesselUID = GetVesselUid();
                if(vesselUID == null)
                {
                    return;
                }

                // Sending the current destination again does nothing, which keeps one subscription
                // per waypoint instead of stacking duplicate handlers.
                if (destinationWayPointUid != m_DestWayPointUID)
                {
                    // The old subscription is dropped first so events for the previous destination
                    // stop arriving. A null new value leaves no destination, which makes
                    // ReferenceFramePositionChanged return early.
                    if (m_DestWayPointUID != null)
                    {
                        m_iFilterManager.UnSubscribeTo_ReferenceFramePositionChanged(ReferenceFramePositionChanged, m_DestWayPointUID, vesselUID);
                    } // if we already have a destination Way point

                    if (destinationWayPointUid != null)
                    {
                        m_iFilterManager.SubscribeTo_ReferenceFramePositionChanged(ReferenceFramePositionChanged, 0, destinationWayPointUid, vesselUID, nameof(NMEA_RMB));
                    } // if we have been sent in a destination way point

                    // Recorded only after subscribing succeeds; an exception from the filter
                    // manager leaves the previous value in place and is only logged.
                    m_DestWayPointUID = destinationWayPointUid;
                } // if the way point has changed
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Handle all change for Guidance devices
        /// </summary>
        void DevicePropertyChangedHandler(object o, IList<EventArgs> eaList)
        {
            try
            {
                // Only property updates from a guidance device that carry GuidanceProperties are
                // acted on; other event types in the batch are skipped.
                foreach (EventArgs ea in eaList)
                {
                    if (ea is DevicePropertyUpdateEventArgs dpea &&
                        dpea.UpdatedDeviceUID is GuidanceDeviceUID &&
                        dpea.UpdatedDeviceProperties is GuidanceProperties gp)
                    {
                        // A new destination resets the distance history, because distances to the
                        // old waypoint would give a meaningless closing speed against the new one.
                        if (gp.ArePropertiesModified(GuidancePropertyModified.DestWayPointsChanged))
                        {
                            HandleDestinationWayPointUpdate((ReferenceFrameUID)gp.DestinationWayPointUID);

                            // clear history
                            ClearHistory();
                        } // if we have been sent in a new destination way point

                        if (gp.ArePropertiesModified(GuidancePropertyModified.OriginWayPointsChanged))
                        {
                            m_OriginWayPointUID = (ReferenceFrameUID)gp.OriginWayPointUID;
                        } // if we have been sent in a new origin way point

                        // The enabled flag is refreshed from every matching update, whatever
                        // property changed.
                        m_Enabled = gp.Enabled;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        } // DevicePropertyChangedHandler

        public void UnInitialise()
        {
            try
            {
                // Unsubscribing uses the same vessel frame as the subscription; if the vessel was
                // never resolved, no subscription was made.
                if (m_DestWayPointUID != null && GetVesselUid() != null)
                {
                    m_iFilterManager.UnSubscribeTo_ReferenceFramePositionChanged(ReferenceFramePositionChanged, m_DestWayPointUID, GetVesselUid());
                }

                if (m_iDevice != null)
                {
                    (m_iDevice as IDevice)?.UnSubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler);
                    // Clearing the device reference makes any later position event return at the
                    // first check in ReferenceFramePositionChanged.
                    m_iDevice = null;
                }

                ClearHistory();
            } // try
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            } // catch
        }

        /// <summary>
        /// Clear history
        /// </summary>
        private void ClearHistory()
        {
            // This lock is the same one CalcClosingVelocity takes, so a clear cannot interleave
            // with its trimming and appending.
            lock (m_DistanceToDestinationHistory)
            {
                m_DistanceToDestinationHistory.Clear();
            }
        }

        /// <summary>
        /// Converts a frame's world-frame position to latitude and longitude. Both outputs stay NaN
        /// when the frame cannot be placed in the world frame, is not found, or the conversion
        /// fails, and that NaN then carries through every value derived from it.
        /// </summary>
        private void GetReferenceFrameLatLong(ReferenceFrameUID wayPointUid, out double latitude, out double longitude)
        {
            latitude = double.NaN;
            longitude = double.NaN;

            // is that Reference Frame positionable in the world space frame?
            ReferenceFrameUID vesselUid = null;
            if (m_ReferenceFrameManager.IsPositionableInWorldFrame(wayPointUid, out vesselUid))
            {
                // get the Reference Frame
                IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame(wayPointUid);
                if (referenceFrame != null)
                {
                    // get the world Reference Frame UID
                    WorldReferenceFrameUID worldReferenceFrameUid = WorldReferenceFrameUID.WorldUID;
                    // The offset from the world frame is used as UTM coordinates, with Y passed as
                    // northing and X as easting, and converted in the current UTM zone.
                    IPositionXYZ utmPosition = referenceFrame.GetDistanceFromGivenReferenceFrame(worldReferenceFrameUid);
                    if(utmPosition != null && 
                        m_iTracker.GeodesyManagerInterface.ConvertUTMtoLatLongUsingCurrentUTMZone(utmPosition.Y, utmPosition.X, out double dLat, out double dLon))
                    {
                        latitude = dLat;
                        longitude = dLon;
                    }
                }
            }
        }
        /// <summary>
        /// Position change
        /// </summary>
        public void ReferenceFramePositionChanged(object sender, IList<EventArgs> eaList)
        {
            // Nothing is sent after UnInitialise, while disabled, or without a destination.
            if (m_iDevice == null || !m_Enabled || m_DestWayPointUID == null)
            {
                return;
            }

            // An RMB device also needs an origin, since cross-track error is measured along the
            // origin-to-destination track.
            if(m_iDevice.IsRMB() && m_OriginWayPointUID == null)
            {
                return;
            }

            foreach (EventArgs ea in eaList)
            {
                try
                {
                    if (ea is ReferenceFramePositionChangedEventArgs rfpea)
                    {
                        if (rfpea.RelativeTo == GetVesselUid())
                        {
                            IGridPositionObs observation = rfpea.Position;
                            // A repeated timestamp skips only this event; later events in the
                            // same batch are still handled.
                            if (m_LastUpdateTime.Ticks == observation.TimeStamp.Ticks)
                            {
                                continue;
                            }
                            m_LastUpdateTime = observation.TimeStamp;

                            // The subscription reports the destination relative to the vessel.
                            // Only events whose parent is the current destination are used, so
                            // late events for an earlier destination are ignored.
                            if (rfpea.Position.ParentUID == m_DestWayPointUID)
                            {
                                // convert our lat/lons from reference Frames into decimals
                                GetReferenceFrameLatLong(GetVesselUid(), out double currentPosLat, out double currentPosLong);
                                GetReferenceFrameLatLong(m_DestWayPointUID, out double destinationWpLat, out double destinationWpLong);
                                GetReferenceFrameLatLong(m_OriginWayPointUID, out double originWpLat, out double originWpLong);

                                // Calculate Distance
                                double dDistance = Utils.Haversine(destinationWpLat, destinationWpLong, currentPosLat, currentPosLong, 6371000.0);

                                // The distance is in metres, from a 6371000 m Earth radius. Its
                                // absolute value is converted to nautical miles and capped at
                                // 999.9 for the range field.
                                double nmDistance = Utils.MetersToNauticalMilesWithMaxLimit(Math.Abs(dDistance),999.9);

                                // Calculate Bearing
                                double dBearing = Utils.Bearing(destinationWpLat, destinationWpLong, currentPosLat, currentPosLong) * 180 / Math.PI;
                                // The helper returns the bearing in radians; it is converted to
                                // degrees and then normalised to a compass bearing.
                                dBearing = Utils.NormaliseToCompassBearing(dBearing);

                                // Calculate Status
                                string strStatus = observation.Valid ? "A" : "V";
                                // Calculate Cross Track Error & Direction
                                double dCrossTrackError = CrossTrackError(currentPosLat, currentPosLong, originWpLat, originWpLong, destinationWpLat, destinationWpLong, 6371000.0);
                                // CrossTrackError finds the angular distance from origin to vessel
                                // on a unit sphere, takes asin(sin(distance) × sin(vessel bearing
                                // − track bearing)), and scales by the radius to give metres. With
                                // clockwise bearings, a positive result means the vessel lies
                                // right of the track and is reported as L; zero also gives L. For
                                // example, a vessel bearing 10° clockwise of the track gives a
                                // positive value and L.
                                string strDirection = (dCrossTrackError >= 0) ? "L" : "R";
                                // The direction field carries the sign, so only the magnitude is
                                // sent, in nautical miles capped at 9.99.
                                double crossTrackErrorNM = Utils.MetersToNauticalMilesWithMaxLimit(Math.Abs(dCrossTrackError), 9.99);

                                // A frame that cannot be found gives an empty identifier, which
                                // leaves that field blank.
                                string strOriginWpId = GetReferenceFrameName(m_OriginWayPointUID);
                                string strDestinationWpId = GetReferenceFrameName(m_DestWayPointUID);

                                string strClosingVelocity = string.Empty;
                                // This must run exactly once per accepted update, since each call
                                // also appends this distance to the history.
                                double dClosingVelocity = CalcClosingVelocity(observation.TimeStamp, dDistance);
                                // The result is NaN on the first sample after a reset or when no
                                // time has passed, and then the closing-speed field is left empty.
                                if (!double.IsNaN(dClosingVelocity))
                                {
                                    // Convert closing velocity to absolute value in Knots
                                    var dKiVelocity = Utils.MetersPerSecToKnots(dClosingVelocity);
                                    // Only the magnitude is sent, so moving away from the waypoint
                                    // at 2 knots is reported the same as closing at 2 knots.
                                    dKiVelocity = Math.Abs(dKiVelocity);
                                    strClosingVelocity = string.Format("{0:F3}", dKiVelocity);
                                }

                                // Arrival compares the uncapped metre distance with the device's
                                // arrival circle value. With a circle of 500, a distance of 480
                                // gives A and 520 gives V.
                                string strArrivalStatus = dDistance < m_iDevice.ArrivalCircle ? "A" : "V";
                                string strModeIndicator = "A";

                                // Format Lat & Lon to deg and decimal minutes
                                string strLat = Utils.FormatLatitude(destinationWpLat);
                                string strLon = Utils.FormatLongitude(destinationWpLong);

                                // RMB sentance formulate
                                // Obsolute UTM Ixmebex Sentence Format:
                                //$SNRMB,A,0343405522.00,R,SEVILLA,
                                //  MALAGA,4759014594.32,02976048281.66,-0000000466.28,230.2,302.713,A,A*63
                                // address, field #1: status
                                // field #2: cross track error
                                // field #3: direction of correction
                                // field #4: origin wp id
                                // field #5: destination wp id
                                // field #6: destination wp latitude
                                // field #7: destination wp longitude
                                // field #8: range
                                // field #9; true bearing
                                // field #10: closing velocity
                                // field #11: arrival circle
                                // field #12: mode indicator (A,D,E=autonomous, N=data not valid)
                                //
                                // in degrees and decimal minutes with checksum

                                string strData = $"$SNRMB,{strStatus},{crossTrackErrorNM:F4}," +
                                                $"{strDirection},{strOriginWpId},{strDestinationWpId},{strLat},{strLon},{nmDistance:F5}," +
                                                $"{dBearing:F1},{strClosingVelocity},{strArrivalStatus},{strModeIndicator}*";
                                // The sentence ends with '*' and no checksum digits are added
                                // here. An example of its shape is
                                // $SNRMB,A,0.5000,L,WP1,WP2,lat,lon,1.25000,42.0,3.500,V,A*.
                                m_iDevice?.TransmitData(strData);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Retrieve Reference Frame Name from UID
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        private string GetReferenceFrameName(ReferenceFrameUID uid)
        {
            string strRef = string.Empty;
            IReferenceFrame origFrame = m_ReferenceFrameManager.GetReferenceFrame(uid);
            // An unknown frame yields an empty string rather than null, so the caller can place
            // the result straight into the sentence.
            if (origFrame != null)
            {
                strRef = origFrame.GetName();
            }
            return strRef;
        }

        /// <summary>
        /// Calculate Cross Track Error (by passing in origin, destination, and current positions)
        /// </summary>
        /// <param name="currentPosLat"></param>
        /// <param name="currentPosLong"></param>
        /// <param name="wp1Lat"></param>
        /// <param name="wp1Long"></param>
        /// <param name="wp2Lat"></param>
        /// <param name="wp2Long"></param>
        /// <param name="radius"></param>
        /// <returns></returns>
        private static double CrossTrackError(double currentPosLat, double currentPosLong,
            double wp1Lat, double wp1Long, double wp2Lat,
            double wp2Long, double radius)
        {
            // get Haversine 
            var distFromWp1ToShip = Utils.Haversine(wp1Lat, wp1Long, currentPosLat, currentPosLong, 1.0);

            // get Bearing from origin wp to current position (wp1 to ship)
            var bearingFromWp1ToShip = Utils.Bearing(wp1Lat, wp1Long, currentPosLat, currentPosLong);

            // get Bearing from origin wp to destination wp (wp1 to wp2)
            var bearingFromWp1ToWp2 = Utils.Bearing(wp1Lat, wp1Long, wp2Lat, wp2Long);

            // garner CTE from asin
            return Math.Asin(Math.Sin(distFromWp1ToShip) * Math.Sin(bearingFromWp1ToShip - bearingFromWp1ToWp2)) * radius;
        }

        /// <summary>
        /// Applies the device's current guidance properties after a job loads, the same way a
        /// property-change event would, so guidance starts without waiting for a change.
        /// </summary>
        public void JobFinishLoading(string sJobName)
        {
            //retrieve our destination wp on job load
            try
            {
                // retrieve the RMB app inside the transponder
                GuidanceProperties rmbProperties = m_iDevice?.GetProperties();

                // A null device or null properties fails this test and leaves the state unchanged.
                if (rmbProperties is GuidanceProperties gp)
                {
                    HandleDestinationWayPointUpdate((ReferenceFrameUID)gp.DestinationWayPointUID);
                    m_OriginWayPointUID = (ReferenceFrameUID)gp.OriginWayPointUID;
                    // Unlike the event handler, this always overwrites the origin, even with null.
                    m_Enabled = gp.Enabled;

                    // clear history
                    ClearHistory();
                }
            } // try
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            } // catch

            return;
        }

        /// <summary>
        /// Closing velocity is positive if the reference frame's are getting closer together
        /// </summary>
        /// <param name="time"></param>
        /// <param name="dCurrentDistToWaypoint"></param>
        /// <returns></returns>
        private double CalcClosingVelocity(InstrumentTime time, double dCurrentDistToWaypoint)
        {
            // Returns metres per second, positive when the distance is shrinking, or NaN when
            // there is no usable earlier sample.
            double closingVelocity = double.NaN;
            try
            {
                Tuple<InstrumentTime,double> past = null;
                lock (m_DistanceToDestinationHistory)
                {
                    // Entries more than 10 seconds older than this update are removed from the
                    // front, which relies on the list being kept in time order.
                    while(m_DistanceToDestinationHistory.Count > 0 &&
                        m_DistanceToDestinationHistory[0].Item1 < time - TimeSpan.FromSeconds(10))
                    {
                        m_DistanceToDestinationHistory.RemoveAt(0);
                    }

                    var current = new Tuple<InstrumentTime, double>(time, dCurrentDistToWaypoint);
                    m_DistanceToDestinationHistory.Add(current);

                    // If there is only current measurement don't have enough information to calculate closing velocity
                    if (m_DistanceToDestinationHistory.Count > 1)
                    {
                        // The oldest sample left in the window is used, so the difference spans up
                        // to 10 seconds rather than only the last step. For example, 500 m at t
                        // and 480 m at t+8 s give (500−480)/8 = 2.5 m/s.
                        past = m_DistanceToDestinationHistory[0];
                    }
                }
                if (past != null)
                {
                    double dDistance = (past.Item2 - dCurrentDistToWaypoint);
                    double dElapsedTimeSecs = ((time - past.Item1).TotalSeconds);
                    // Guards against dividing by zero when the oldest sample has the same
                    // timestamp as this one.
                    if (Math.Abs(dElapsedTimeSecs) > 0)
                    {
                        closingVelocity = dDistance / dElapsedTimeSecs;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return closingVelocity;
        }
    }
}
