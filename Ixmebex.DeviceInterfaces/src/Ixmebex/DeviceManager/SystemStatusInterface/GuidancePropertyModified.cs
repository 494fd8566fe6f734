/*
 * Defines fixed markers that name the route-guidance settings able to change: the enabled state,
 * the destination and origin waypoints, and the waypoint arrival circle. Each marker is built once
 * from its own identifier string through the protected constructor. Code that changes guidance
 * settings can pass one of these to report which setting changed, the same way the status and
 * report property classes use their own markers.
 */
using System;
using Ixmebex.DeviceManager.Interface;

namespace Ixmebex.DeviceManager.SystemStatusInterface
{
    /// <summary>
    /// Sub-class of DevicePropertyModified that defines the property types that can be modified.
    /// </summary>
    [Serializable]
    public class GuidancePropertyModified : DevicePropertyModified
    {
        /// <summary>
        /// Protected, so outside code cannot create new markers; only these static fields or a
        /// subclass can.
        /// </summary>
        protected GuidancePropertyModified(string propertyUid) : base(propertyUid) { }

        /// <summary>
        /// Enabled property
        /// </summary>
        public static readonly GuidancePropertyModified Enabled = new GuidancePropertyModified("Enabled");

        /// <summary>
        /// Destination way point coordinates changed property
        /// </summary>
        public static readonly GuidancePropertyModified DestWayPointsChanged = new GuidancePropertyModified("DestWayPointsChanged");

        /// <summary>
        /// Origin way point coordinates changed property
        /// </summary>
        public static readonly GuidancePropertyModified OriginWayPointsChanged = new GuidancePropertyModified("OriginWayPointsChanged");

        /// <summary>
        /// Way point arrival circle property
        /// </summary>
        public static readonly GuidancePropertyModified ArrivalCircle =new GuidancePropertyModified("ArrivalCircle");

    }

}
