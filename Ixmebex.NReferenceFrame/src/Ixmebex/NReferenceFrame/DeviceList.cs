/*
 * Holds one reference frame's tracking setup: its UID, an enabled flag, a mobility flag, a vehicle
 * update rate and a sorted set of devices to track. Lists compare by their
 * ReferenceFrameUID.Value, so collections of lists sort by frame identifier. The devices inside
 * each list are ordered by the set that holds them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Ixmebex.UID;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// The list of devices to track for a reference frame.
    /// </summary>
    [Serializable]
    public class DeviceList : IDeviceList, IComparable
    {
        private ReferenceFrameUID m_ReferenceFrameUID;
        /// <summary>
        /// Created empty so Devices starts non-null; the set's comparer decides both order and
        /// duplicates, so two devices that compare as zero are stored once.
        /// </summary>
        private SortedSet<IDeviceListDevice> m_Devices = new SortedSet<IDeviceListDevice>();
        private bool m_bEnabledForTracking = false;
        private bool m_bMobile = true;
        /// <summary>
        /// NaN marks a rate that was never set, and every comparison with NaN is false, so a check
        /// such as rate &gt; 0 fails for an unset value.
        /// </summary>
        private double m_dVehicleUpdateRateSeconds = double.NaN;

        /// <summary>
        /// Gets or sets the reference frame's UID.
        /// </summary>
        public ReferenceFrameUID ReferenceFrameUID
        {
            get { return m_ReferenceFrameUID; }
            set { m_ReferenceFrameUID = value; }
        }
        /// <summary>
        /// Equal ReferenceFrameUID.Value gives zero, so a sorted set treats the two lists as
        /// duplicates. A null argument casts to null and returns 1, placing any list after null,
        /// while an object of another type makes the cast throw InvalidCastException.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            DeviceList otherDevice = (DeviceList)obj;

            if (otherDevice == null)
            {
                return 1;
            }

            return this.ReferenceFrameUID.Value.CompareTo(otherDevice.ReferenceFrameUID.Value);
        }

        /// <summary>
        /// Gets or sets whether this device list is enabled for reference frame tracking.
        /// </summary>
        public bool EnabledForTracking
        {
            get { return m_bEnabledForTracking; }
            set { m_bEnabledForTracking = value; }
        }

        /// <summary>
        /// Gets or sets whether the reference frame is mobile.
        /// </summary>
        public bool Mobile
        {
            get { return m_bMobile; }
            set { m_bMobile = value; }
        }

        /// <summary>
        /// Gets or sets the devices in this list.
        /// </summary>
        public SortedSet<IDeviceListDevice> Devices
        {
            // Returns the live set rather than a copy, so changes made through it alter this list
            // directly; the setter replaces the set along with its comparer.
            get { return m_Devices; }
            set { m_Devices = value; }
        }

        /// <summary>
        /// Gets or sets the vehicle's update rate in seconds.
        /// </summary>
        public double VehicleUpdateRateSeconds
        {
            get { return m_dVehicleUpdateRateSeconds; }
            set { m_dVehicleUpdateRateSeconds = value; }
        }
    }
}
