/*
 * Stores a guidance setup: an enable switch, the origin and destination waypoint UIDs and an
 * arrival circle value. Each setter stores its value and then reports a GuidancePropertyModified
 * token through the base SetModifiedProperties. Clone builds its copy through the copy
 * constructor.
 */
using System;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UID;
using Ixmebex.DeviceManager.SystemStatusInterface;

namespace Ixmebex.DeviceManager.RMBInterface
{

    [Serializable]
    public class GuidanceProperties : DeviceProperties
    {

        /// <summary>
        /// Guidance starts enabled; the waypoint UIDs and the arrival circle keep their type
        /// defaults until set.
        /// </summary>
        private bool m_bEnabled = true;
        private BaseUID m_OriginWayPointUID;
        private BaseUID m_DestinationWayPointUID;
        private double m_dArrivalCircle;

        public Boolean Enabled
        {
            get { return m_bEnabled; }
            set { m_bEnabled = value; SetModifiedProperties(GuidancePropertyModified.Enabled); }
        }

        public BaseUID OriginWayPointUID
        {
            set
            {
                m_OriginWayPointUID = value;
                SetModifiedProperties(GuidancePropertyModified.OriginWayPointsChanged);
            }
            get { return m_OriginWayPointUID; }
        }

        public BaseUID DestinationWayPointUID
        {
            set
            {
                m_DestinationWayPointUID = value;
                SetModifiedProperties(GuidancePropertyModified.DestWayPointsChanged);
            }
            get { return m_DestinationWayPointUID; }
        }

        /// <summary>
        /// The copy constructor reads this value under the property name as spelled here, so a
        /// rename must be carried there too.
        /// </summary>
        public double ArivalCircle
        {
            set
            {
                m_dArrivalCircle = value;
                SetModifiedProperties(GuidancePropertyModified.ArrivalCircle);
            }
            get { return m_dArrivalCircle; }
        }

        /// <summary>
        /// Copies through the property getters, which only read fields, so no tokens are reported.
        /// With a null source the block is skipped and the defaults remain.
        /// </summary>
        public GuidanceProperties(GuidanceProperties properties) : base(properties)
        {
            if (properties != null)
            {
                m_bEnabled = properties.Enabled;
                m_DestinationWayPointUID = properties.DestinationWayPointUID;
                m_OriginWayPointUID = properties.OriginWayPointUID;
                m_dArrivalCircle = properties.ArivalCircle;
            }
        }

        public override DeviceProperties Clone()
        {
            return new GuidanceProperties(this);
        }

        public GuidanceProperties()
        {
        }

        public GuidanceProperties(DeviceUID deviceUID, Type deviceType, string sName) : base(deviceUID, deviceType, sName)
        {
        }
    }
}
