/*
 * Names one device setting that has changed. Each marker is a single shared instance holding a uid
 * string; the device-specific sets (beacon, transceiver, PAN, ...) derive from this class and add
 * their own markers. Markers compare by their type and uid so that copies made by serialization
 * still match. All stands for every setting at once.
 */
using System;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class DevicePropertyModified
    {
        private readonly string m_sUid;

        protected DevicePropertyModified(string propertyUid)
        {
            m_sUid = propertyUid;
        }

        /// <summary>
        /// The name of the marked setting.
        /// </summary>
        public string Uid
        {
            get { return m_sUid; }
        }

        public static readonly DevicePropertyModified All = new DevicePropertyModified("All");
        public static readonly DevicePropertyModified DeviceGeneration = new DevicePropertyModified("DeviceGeneration");
        public static readonly DevicePropertyModified DeviceName = new DevicePropertyModified("DeviceName");
        public static readonly DevicePropertyModified DeviceType = new DevicePropertyModified("DeviceType");
        public static readonly DevicePropertyModified ForceSettings = new DevicePropertyModified("ForceSettings");
        /// <summary>
        /// Another name for DeviceName, the flag the Name setter raises.
        /// </summary>
        public static readonly DevicePropertyModified Name = DeviceName;
        public static readonly DevicePropertyModified Observables = new DevicePropertyModified("Observables");
        public static readonly DevicePropertyModified UID = new DevicePropertyModified("UID");

        public override bool Equals(object obj)
        {
            DevicePropertyModified other = obj as DevicePropertyModified;
            return other != null && other.GetType() == GetType() && other.m_sUid == m_sUid;
        }

        public override int GetHashCode()
        {
            return m_sUid == null ? 0 : m_sUid.GetHashCode();
        }

        public override string ToString()
        {
            return m_sUid;
        }
    }
}
