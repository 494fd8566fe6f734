/*
 * Describes one tracked device by its UID, its own update rate and whether it is a calibrating
 * beacon. All three values are supplied together through the constructor and may be changed
 * afterward through the properties. Comparison by UID.Value lets a sorted set of these devices
 * keep them in order and drop repeats of the same UID.
 */
using System;
using Ixmebex.UID;
using System.Xml.Serialization;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// A device (beacon, transceiver, or mobile device) to track.
    /// </summary>
    [Serializable]
    public class DeviceListDevice : IDeviceListDevice, IComparable
    {
        private DeviceUID m_UID;
        private bool m_bIsCalibratingBeacon = false;
        /// <summary>
        /// The NaN default never survives construction, because the only constructor always
        /// overwrites it with the given rate, which may itself be NaN.
        /// </summary>
        private double m_dUpdateRateSeconds = double.NaN;

        /// <summary>
        /// A constructor using DeviceListDevice information.
        /// </summary>
        /// <param name="uid">The subject device's UID.</param>
        /// <param name="dUpdateRateSeconds">The subject device's update rate.</param>
        /// <param name="bIsCalibratingBeacon">The subject device's calibrating-status.</param>
        public DeviceListDevice(DeviceUID uid, double dUpdateRateSeconds, bool bIsCalibratingBeacon)
        {
            m_UID = uid;
            m_dUpdateRateSeconds = dUpdateRateSeconds;
            m_bIsCalibratingBeacon = bIsCalibratingBeacon;
        }

        /// <summary>
        /// Gets or sets the subject device's update rate.
        /// </summary>
        public double UpdateRateSeconds
        {
            get { return m_dUpdateRateSeconds; }
            set { m_dUpdateRateSeconds = value; }
        }

        /// <summary>
        /// Gets or sets if the device (beacon) is currently configured for calibration.
        /// </summary>
        public bool IsCalibratingBeacon
        {
            get { return m_bIsCalibratingBeacon; }
            set { m_bIsCalibratingBeacon = value; }
        }

        /// <summary>
        /// Gets or sets the subject device's UID.
        /// </summary>
        public DeviceUID UID
        {
            get { return m_UID; }
            set { m_UID = value; }
        }

        /// <summary>
        /// Returns 1 when obj is null, so a device sorts after null, and an argument of another
        /// type makes the cast throw. Two devices with the same UID.Value return 0 even when their
        /// rates or calibration flags differ, so a sorted set keeps only the first one added.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            DeviceListDevice otherDevice = (DeviceListDevice)obj;

            if (otherDevice == null)
            {
                return 1;
            }

            return this.UID.Value.CompareTo(otherDevice.UID.Value);
        }

    }
}
