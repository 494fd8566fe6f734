/*
 * Provides the base types for plug-in devices. FusionInstance carries the name and DeviceUID of
 * each device object a plugin creates. FusionPluginInformation describes one device type a plugin
 * offers. FusionPlugin keeps the live instances in a dictionary keyed by DeviceUID. A concrete
 * plugin supplies GetAvailablePluginTypes and the Realize overloads. CreateInstance calls Realize
 * inside the write section of m_InstanceLock and registers the result under its own UID, while
 * lookup, enumeration and removal go through the same lock. Callers keep only DeviceUIDs and fetch
 * the object with GetInterface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Permissions;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.Interface;
using System.Diagnostics;

namespace Ixmebex
{
    #region Fusion UID

    /// <summary>
    /// Base of every device object FusionPlugin stores. The object is keyed by InstanceUID, so
    /// Realize must return it with that UID set, because adding a null key to the Dictionary
    /// throws.
    /// </summary>
    [Serializable] 
    public class FusionInstance : EverlastingMarshalByRefObject 
    {
        protected string m_sInstanceName;
        protected DeviceUID m_InstanceUID;

        #region Constructors
        /// <summary>
        /// InstanceName starts empty, and InstanceUID stays null until a subclass or caller sets
        /// it.
        /// </summary>
        public FusionInstance()
        {
            InstanceName = string.Empty;
        }

        ~FusionInstance()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Browsable(false) keeps the UID and name out of property grids that honour
        /// System.ComponentModel attributes.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public virtual DeviceUID InstanceUID
        {
            get
            {
                return m_InstanceUID;
            }
            set
            {
                m_InstanceUID = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public virtual string InstanceName
        {
            get
            {
                return m_sInstanceName;
            }
            set
            {
                m_sInstanceName = value;
            }
        }

        #endregion
    }

    /// <summary>
    /// Class FusionPluginInformation
    /// Defines plugin device.
    /// </summary>
    public class FusionPluginInformation
    {
        private Type m_AssociatedDeviceType;
        private Type m_Type;
        private string m_sName = string.Empty;
        private List<string> m_PortIdentifiers = new List<string>();
        private bool m_bAssociatedDeviceRequired;
        private bool m_bIs6GBeacon;

        #region Constructors

        /// <summary>
        /// This overload leaves AssociatedDeviceRequired false and AssociatedDeviceType null.
        /// </summary>
        public FusionPluginInformation(Type type, string sFriendlyName, List<string> PortIdentifiers, bool bIs6GDevice)
        {
            m_Type = type;
            m_sName = sFriendlyName;
            // The caller's list is stored, not copied, so later changes to it show through
            // PortIdentifiers, and a null argument replaces the empty default.
            m_PortIdentifiers = PortIdentifiers;
            m_bIs6GBeacon = bIs6GDevice;
        }

        public FusionPluginInformation(Type type, string sFriendlyName, List<string> PortIdentifiers, bool bAssociatedDeviceRequired, bool bIs6GDevice, Type associatedDeviceType = null)
        {
            m_Type = type;
            m_sName = sFriendlyName;
            m_PortIdentifiers = PortIdentifiers;
            m_bAssociatedDeviceRequired = bAssociatedDeviceRequired;
            m_AssociatedDeviceType = associatedDeviceType;
            m_bIs6GBeacon = bIs6GDevice;
        }

        #endregion

        public Type AssociatedDeviceType
        {
            get { return m_AssociatedDeviceType; }
        }

        public bool Is6GDevice
        {
            get
            {
                return m_bIs6GBeacon;
            }
        }

        public Type DeviceType
        {
            get { return m_Type; }
        }

        public string Name
        {
            get { return m_sName; }
        }

        public List<string> PortIdentifiers
        {
            get { return m_PortIdentifiers; }
        }

        public bool AssociatedDeviceRequired
        {
            get { return m_bAssociatedDeviceRequired; }
        }

        public override string ToString()
        {
            return m_sName;
        }
    }

    #endregion

    public abstract class FusionPlugin
    {
        protected Dictionary<DeviceUID, FusionInstance> m_Instances;
        private string m_sName;
        protected Type[] m_AvailablePluginType;

        /// <summary>
        /// This one lock guards m_Instances for every registration, lookup, enumeration and removal
        /// below.
        /// </summary>
        private readonly LevelledReaderWriterLockSlim m_InstanceLock = new LevelledReaderWriterLockSlim(0.9, "Device instances lock");

        #region Constructors

        public FusionPlugin()
        {
            m_Instances = new Dictionary<DeviceUID, FusionInstance>();
        }

        ~FusionPlugin()
        {
            m_Instances.Clear();
            IDisposable dp = m_Instances as IDisposable;
            if (dp != null)
                dp.Dispose();
        }
        #endregion

        /// <summary>
        /// Linear search by Type equality over m_AvailablePluginType, which the subclass must have
        /// filled first, because foreach over a null array throws.
        /// </summary>
        protected bool TypeExists(Type t)
        {
            bool bFound = false;
            foreach (Type pt in m_AvailablePluginType)
                if (pt == t)
                {
                    bFound = true;
                    break;
                }

            return bFound;
        }

        // Required to prevent the .NET framework from destroying this instance after
        // one minute of inactivity
        public virtual object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Gets the list of available devices from the plugin.
        /// </summary>
        public virtual List<FusionPluginInformation> AvailableDeviceTypes()
        {
            List<FusionPluginInformation> availableDevices = new List<FusionPluginInformation>();

            // not implemented in base; child class should override.

            return availableDevices;
        }

        // pure virtual
        public abstract Type[] GetAvailablePluginTypes(bool bReturnAllPluginType = false);
        public abstract FusionInstance Realize();
        public abstract FusionInstance Realize(Type type);
        public abstract FusionInstance Realize(DeviceUID InstanceUID);

        /// <summary>
        /// Realizes a new instance and registers it under its own UID, returning that UID. It
        /// returns null, and keeps nothing, when Realize gives null or that UID is already
        /// registered. A warning is logged in both cases.
        /// </summary>
        public virtual DeviceUID CreateInstance()
        {
            DeviceUID mReturnUID = null;

            using (m_InstanceLock.EnterWrite())
            {
                FusionInstance pFI = this.Realize();
                if (pFI != null)
                {
                    if (!InstanceExists(pFI.InstanceUID))
                    {
                        m_Instances.Add(pFI.InstanceUID, pFI);
                        mReturnUID = pFI.InstanceUID;
                    }
                }
                else
                    WindowsEvent.Log("FusionPlugin.CreateInstance() : unable to Realize fusioninstance", EventLogEntryType.Warning);
            }

            if (mReturnUID == null)
                WindowsEvent.Log("FusionPlugin.CreateInstance() : unable to Realize fusioninstance or find instance, therefore returning null InstanceUID", EventLogEntryType.Warning);

            return mReturnUID;
        }

        /// <summary>
        /// Realizes an instance without registering it, so the object never appears in
        /// GetAllDeviceUids or GetInterface and only the caller holds it.
        /// </summary>
        public FusionInstance CreateTemporaryInstance()
        {
            FusionInstance pItf = null;
            using (m_InstanceLock.EnterWrite())
                pItf = this.Realize();
            return pItf;
        }

        /// <summary>
        /// Returns the realized instance's UID when a new entry was added, and otherwise the
        /// argument unchanged. For example, passing a UID that is already registered returns that
        /// same UID and leaves the existing instance in place.
        /// </summary>
        public virtual DeviceUID CreateInstance(DeviceUID InstanceUID)
        {
            using (m_InstanceLock.EnterWrite())
            {
                FusionInstance pFI = this.Realize(InstanceUID);
                if (pFI != null)
                {
                    if (!InstanceExists(pFI.InstanceUID))
                    {
                        m_Instances.Add(pFI.InstanceUID, pFI);
                        InstanceUID = pFI.InstanceUID;
                    }
                }
                else
                    WindowsEvent.Log(string.Format("FusionPlugin.CreateInstance(DeviceUID) : unable to Realize fusioninstance using InstanceUID '{0}'", InstanceUID), EventLogEntryType.Warning);
            }

            return InstanceUID;
        }

        /// <summary>
        /// Disposes the stored instance if it implements IDisposable, then removes its entry.
        /// Returns false for a null or unknown UID, and an entry holding null is left in place.
        /// </summary>
        public virtual bool RemoveInstance(DeviceUID PluginInstanceUID)
        {
            bool bResult = false;

            using (m_InstanceLock.EnterWrite())
            {
                if (InstanceExists(PluginInstanceUID))
                {
                    FusionInstance pTemp = m_Instances[PluginInstanceUID] as FusionInstance;

                    if (pTemp != null)
                    {
                        IDisposable dp = pTemp as IDisposable;

                        if (dp != null)
                            dp.Dispose();

                        pTemp = null;
                        bResult = true;
                    }

                    if (bResult)
                        m_Instances.Remove(PluginInstanceUID);
                }
            }
            return bResult;
        }

        public List<DeviceUID> GetAllDeviceUids()
        {
            List<DeviceUID> uids = new List<DeviceUID>();
            using (m_InstanceLock.EnterRead())
            {
                // The keys are copied under the read lock, so the caller gets a snapshot that
                // later adds or removals do not change.
                uids.AddRange(m_Instances.Keys.Cast<DeviceUID>().ToList());
            }
            return uids;
        }

        /// <summary>
        /// A null UID returns false without touching the lock or the map, so ContainsKey never
        /// receives a null key.
        /// </summary>
        public virtual bool InstanceExists(DeviceUID PluginInstanceUID)
        {
            bool result = false;
            if (m_Instances != null && PluginInstanceUID != null)
            {
                using (m_InstanceLock.EnterRead())
                {
                    result = m_Instances.ContainsKey(PluginInstanceUID);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null for a null or unregistered UID, because TryGetValue leaves instance null on
        /// a miss.
        /// </summary>
        public FusionInstance GetInterface(DeviceUID InterfaceUID)
        {
            FusionInstance instance = null;

            using (m_InstanceLock.EnterRead())
            {
                if (InterfaceUID != null)
                {
                    m_Instances.TryGetValue(InterfaceUID, out instance);
                }
            }

            return instance;
        }

        /// <summary>
        /// Reports the plugin name and the number of registered instances on one CRLF-terminated
        /// line.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Name={0}, Current Instances={1}\r\n", m_sName, m_Instances.Count.ToString());
            return sb.ToString();
        }

        #region Properties

        public virtual string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        #endregion
    }
}
