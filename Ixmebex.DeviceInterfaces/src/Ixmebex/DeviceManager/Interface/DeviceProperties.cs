/*
 * The settings every device has (its UID, device class, name, generation, whether it is subsea
 * and whether settings are to be forced onto the hardware), and the base of each device-specific
 * settings class. It also records which settings have changed: setters mark DevicePropertyModified
 * flags, and listeners of a property update ask which flags are set. The All flag stands for every
 * setting, so it matches any other flag from either side. Copies carry the flags with them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class DeviceProperties
    {
        private DeviceUID m_DeviceUID;
        private Type m_DeviceType;
        private string m_sName = string.Empty;
        private DeviceGeneration m_eGeneration = DeviceGeneration.Unknown;
        protected bool m_bForceSettings;
        private bool m_bIsSubsea = true;
        private readonly HashSet<DevicePropertyModified> m_ModifiedProperties = new HashSet<DevicePropertyModified>();

        public DeviceProperties()
        {
        }

        /// <summary>
        /// Copies the common settings and the modified flags; a null source leaves the defaults.
        /// </summary>
        public DeviceProperties(DeviceProperties deviceProperties)
        {
            if (deviceProperties != null)
            {
                m_DeviceUID = deviceProperties.m_DeviceUID;
                m_DeviceType = deviceProperties.m_DeviceType;
                m_sName = deviceProperties.m_sName;
                m_eGeneration = deviceProperties.m_eGeneration;
                m_bForceSettings = deviceProperties.m_bForceSettings;
                m_bIsSubsea = deviceProperties.m_bIsSubsea;
                ModifiedPropertiesCopy = deviceProperties.ModifiedPropertiesCopy;
            }
        }

        public DeviceProperties(DeviceUID deviceUID, Type deviceType, string sName)
        {
            m_DeviceUID = deviceUID;
            m_DeviceType = deviceType;
            m_sName = sName;
        }

        public virtual DeviceProperties Clone()
        {
            return new DeviceProperties(this);
        }

        public DeviceUID DeviceUID
        {
            get { return m_DeviceUID; }
            set
            {
                m_DeviceUID = value;
                SetModifiedProperties(DevicePropertyModified.UID);
            }
        }

        public Type DeviceType
        {
            get { return m_DeviceType; }
            set
            {
                m_DeviceType = value;
                SetModifiedProperties(DevicePropertyModified.DeviceType);
            }
        }

        public string Name
        {
            get { return m_sName; }
            set
            {
                m_sName = value;
                SetModifiedProperties(DevicePropertyModified.DeviceName);
            }
        }

        public DeviceGeneration Generation
        {
            get { return m_eGeneration; }
            set
            {
                m_eGeneration = value;
                SetModifiedProperties(DevicePropertyModified.DeviceGeneration);
            }
        }

        /// <summary>
        /// True when the settings are to be sent to the device even where they look unchanged.
        /// </summary>
        public bool ForceSettings
        {
            get { return m_bForceSettings; }
            set
            {
                m_bForceSettings = value;
                SetModifiedProperties(DevicePropertyModified.ForceSettings);
            }
        }

        /// <summary>
        /// True (the default) for a device under water; a device on a surface vessel is marked
        /// false.
        /// </summary>
        public bool IsSubsea
        {
            get { return m_bIsSubsea; }
            set { m_bIsSubsea = value; }
        }

        #region Persistence

        /// <summary>
        /// The common settings are persisted by the device itself; a derived class loads and saves
        /// its own settings on the device's element.
        /// </summary>
        public virtual bool Load(XmlElement xmlSettings)
        {
            return xmlSettings != null;
        }

        public virtual bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            return doc != null && SettingsElement != null;
        }

        public virtual bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
        {
            return doc != null && SettingsElement != null;
        }

        #endregion

        #region Modified flags

        /// <summary>
        /// A copy of the set flags; setting it replaces them with a copy of the given set.
        /// </summary>
        public HashSet<DevicePropertyModified> ModifiedPropertiesCopy
        {
            get
            {
                lock (m_ModifiedProperties)
                {
                    return new HashSet<DevicePropertyModified>(m_ModifiedProperties);
                }
            }
            set
            {
                lock (m_ModifiedProperties)
                {
                    m_ModifiedProperties.Clear();
                    if (value != null)
                    {
                        m_ModifiedProperties.UnionWith(value.Where(p => p != null));
                    }
                }
            }
        }

        public void SetModifiedProperties(params DevicePropertyModified[] modifiedProperties)
        {
            SetModifiedProperties((IEnumerable<DevicePropertyModified>)modifiedProperties);
        }

        public void SetModifiedProperties(IEnumerable<DevicePropertyModified> modifiedProperties)
        {
            if (modifiedProperties == null)
            {
                return;
            }
            lock (m_ModifiedProperties)
            {
                m_ModifiedProperties.UnionWith(modifiedProperties.Where(p => p != null));
            }
        }

        public void ClearModifiedPropertyFlags()
        {
            lock (m_ModifiedProperties)
            {
                m_ModifiedProperties.Clear();
            }
        }

        public int GetPropertiesModifiedCount()
        {
            lock (m_ModifiedProperties)
            {
                return m_ModifiedProperties.Count;
            }
        }

        public bool AreAnyPropertiesModified()
        {
            return GetPropertiesModifiedCount() > 0;
        }

        /// <summary>
        /// True when any of the given flags is set.
        /// </summary>
        public bool ArePropertiesModified(params DevicePropertyModified[] propertiesToCheck)
        {
            return ArePropertiesModified((IEnumerable<DevicePropertyModified>)propertiesToCheck);
        }

        public bool ArePropertiesModified(IEnumerable<DevicePropertyModified> propertiesToCheck)
        {
            if (propertiesToCheck == null)
            {
                return false;
            }
            lock (m_ModifiedProperties)
            {
                if (m_ModifiedProperties.Count == 0)
                {
                    return false;
                }
                bool bAllSet = m_ModifiedProperties.Contains(DevicePropertyModified.All);
                foreach (DevicePropertyModified property in propertiesToCheck)
                {
                    if (property != null && (bAllSet || property.Equals(DevicePropertyModified.All) || m_ModifiedProperties.Contains(property)))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True when the set flags are exactly the given ones.
        /// </summary>
        public bool AreOnlyThesePropertiesModified(params DevicePropertyModified[] properties)
        {
            if (properties == null)
            {
                return false;
            }
            lock (m_ModifiedProperties)
            {
                return m_ModifiedProperties.Count > 0 && m_ModifiedProperties.SetEquals(properties.Where(p => p != null));
            }
        }

        /// <summary>
        /// True when a flag other than the given ones is set.
        /// </summary>
        public bool AreAnyPropertiesModifiedExceptThese(params DevicePropertyModified[] properties)
        {
            HashSet<DevicePropertyModified> excluded = new HashSet<DevicePropertyModified>(properties ?? new DevicePropertyModified[0]);
            if (excluded.Contains(DevicePropertyModified.All))
            {
                return false;
            }
            lock (m_ModifiedProperties)
            {
                return m_ModifiedProperties.Any(p => !excluded.Contains(p));
            }
        }

        #endregion
    }
}
