/*
 * Wraps a device driver object (m_DeviceBase, a Device_Base built by reflection in CreateDevice)
 * behind a stable IDevice facade. Nearly every public member forwards to that driver when it
 * exists and otherwise returns a fixed default such as false, null, an empty value, OS_ERROR,
 * STATE_ENDED or UNSUPPORTED. Primary and secondary communication devices are held both here and
 * in the driver: SetCommsInterface writes both, while GetCommsInterface prefers the driver's copy.
 * Alarm, event, property, ready, initialisation and status delegates are owned here and handed to
 * each new driver, whereas observation, command and communications subscriptions live in the
 * driver, so CreateDevice must run before those. Save and SaveDeviceTemplateData write one Device
 * XML element, which Load, Update and LoadCommsSettingsFromXML read back.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.IO.Ports;

// Ixmebex references
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceInterfaces;
using Ixmebex.UID;
using Ixmebex.Observations;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex;

    /// <summary>
    /// Derived classes supply the UID, the device type and the Apply, Ignore, Retry, Fail and Reset
    /// actions. The type passed to CreateDevice must be a Device_Base, and the communications
    /// members also cast the driver to Device_Communicable.
    /// </summary>
    [Serializable]
    public abstract class Device : FusionInstance, IDevice 
    {
        #region Member Variables
        // NonSerializable ones are created dynamically at run time - so do not need to be serialised.
        [NonSerialized]
        public SuperDelegate m_DeviceEventDelegate;
        /// <summary>
        /// The [NonSerialized] attribute above applies only to m_DeviceEventDelegate, so this field
        /// and the other delegate fields below take part in serialisation. Both constructors build
        /// all seven delegates anew.
        /// </summary>
        public SuperDelegate m_DeviceAlarmDelegate;

        /// <summary>
        /// Passed to the driver's constructor in CreateDevice and fired directly by SetName when no
        /// driver exists. SubscribeTo_DevicePropertyChanged adds handlers to it.
        /// </summary>
        public SuperDelegate m_PropertyUpdateDelegate;
        /// <summary>
        /// Only subscribed to and unsubscribed from in this class. SubscribeTo_DeviceInstanceReady
        /// can also send a one-off ready event to a single new handler through a temporary
        /// delegate.
        /// </summary>
        public SuperDelegate m_DeviceInstanceReadyDelegate;
        /// <summary>
        /// Handed to the driver's constructor by CreateDevice. SubscribeTo_InitialisationComplete
        /// attaches handlers here, so they can be added before the driver exists.
        /// </summary>
        public SuperDelegate m_InitialisationCompleteDelegate;
        /// <summary>
        /// Handed to the driver's constructor. A subscription through
        /// SubscribeTo_OperationalStatusChanged makes the driver publish its status right after the
        /// handler joins.
        /// </summary>
        public SuperDelegate m_OperationalStatusChangedDelegate;
        /// <summary>
        /// Only tested for null before communications subscriptions are forwarded. The handlers
        /// themselves are registered with the driver's Device_Communicable, not added to this
        /// delegate.
        /// </summary>
        public SuperDelegate m_CommunicationsDelegate;

        /// <summary>
        /// Primary port. CreateDevice passes it to the driver's constructor, and SetDataRate,
        /// UpdateDataRate, SetSerialPortSettings and DataPort use it directly.
        /// </summary>
        protected ICommunicationDevice m_iCurrentCommsDevice = null;
        /// <summary>
        /// Secondary port. It reaches the driver only through SetCommsInterface, because
        /// CreateDevice passes only the primary port.
        /// </summary>
        protected ICommunicationDevice m_iSecondaryCommsDevice = null;

        /// <summary>
        /// Written only by SetCommsTimeout, in milliseconds.
        /// </summary>
        private int m_nCommsTimeoutMs = 0;
        /// <summary>
        /// Static, so a single event is shared by every Device instance, and each constructor
        /// replaces it with a new unsignalled ManualResetEvent.
        /// </summary>
        private static ManualResetEvent m_TransmitEvent = null;
        /// <summary>
        /// AssociateDevice sets this together with m_AssociatedDeviceUID and clears both when the
        /// association cannot be made. Load and Update can set the UID alone from XML, without this
        /// reference.
        /// </summary>
        protected IDevice m_AssociatedDevice = null;
        protected DeviceUID m_AssociatedDeviceUID = null;
        /// <summary>
        /// Kept here so that a driver created later by CreateDevice receives the provider even when
        /// TimeProvider was assigned first.
        /// </summary>
        protected ITimeProvider m_TimeProvider = null;
        protected IDevicePropertyController m_DevicePropertyController = null;
        /// <summary>
        /// The driver. It is null until CreateDevice succeeds, and each CreateDevice call shuts
        /// down and replaces it. Most members test it for null and return a default instead of
        /// forwarding.
        /// </summary>
        protected Device_Base m_DeviceBase;
        protected bool m_bTestMode;
        /// <summary>
        /// Backs ConfigDataItem. Save writes it as an attribute, and Load and Update read it back
        /// with a default of false.
        /// </summary>
        protected bool m_bConfigDataItem;
        #endregion

        #region Base Class Override Members
        //
        // Base members to be overidded in children types
        //
        public abstract void SetProperties(DeviceProperties deviceProps);
        public abstract bool Apply();
        public abstract void Ignore();
        public abstract void Retry();
        public abstract void Fail();
        public abstract DeviceProperties Reset();
        /// <summary>
        /// Called from the parameterless constructor. The derived override therefore runs before
        /// the derived class's own constructor body, so it must not rely on fields that body
        /// initialises.
        /// </summary>
        public abstract DeviceUID CreateUID();
        /// <summary>
        /// Backs DeviceType. The string form of that type is what Save writes and what
        /// SetDeviceTypeFromString resolves back into a Type.
        /// </summary>
        protected abstract Type GetDeviceType();
        public abstract bool SetDeviceType(System.Type type);
        #endregion

        #region Construction and Destruction Methods
        //
        // Construction and Destruction
        //

        /// <summary>
        /// Default device constructor - Should NEVER be called (is only here because of Serialisation)
        /// </summary>
        public Device()
        {
            m_InstanceUID = CreateUID();
            m_nCommsTimeoutMs = 0;
            m_TransmitEvent = new ManualResetEvent(false);
            m_TimeProvider = null;
            m_DevicePropertyController = null;

            // Initialise delegates
            m_DeviceInstanceReadyDelegate = new SuperDelegate("m_DeviceInstanceReadyDelegate");
            // This delegate is labelled with the command-sequence name. Handlers reach it through
            // SubscribeTo_InitialisationComplete, whose parameter carries the same name.
            m_InitialisationCompleteDelegate = new SuperDelegate("m_CommandSequenceStateChangedDelegate");
            m_OperationalStatusChangedDelegate = new SuperDelegate("m_OperationalStatusChangedDelegate");
            m_CommunicationsDelegate = new SuperDelegate("m_CommunicationsDelegate");
            m_PropertyUpdateDelegate = new SuperDelegate("m_PropertyUpdateDelegate");
            m_DeviceAlarmDelegate = new SuperDelegate("m_DeviceAlarmDelegate");
            m_DeviceEventDelegate = new SuperDelegate("m_DeviceEventDelegate");
        }


        /// <summary>
        /// Device constructor used by the factory to create a device 
        /// </summary>
        /// <param name="InstanceUID"></param>
        public Device(DeviceUID InstanceUID)
        {
            // The factory supplies the UID here, so unlike the parameterless constructor this one
            // never calls CreateUID.
            m_InstanceUID = InstanceUID;
            m_nCommsTimeoutMs = 0;
            m_TransmitEvent = new ManualResetEvent(false);
            m_TimeProvider = null;
            m_DevicePropertyController = null;

            // Initialise delegates
            m_DeviceInstanceReadyDelegate = new SuperDelegate("m_DeviceInstanceReadyDelegate");
            m_InitialisationCompleteDelegate = new SuperDelegate("m_CommandSequenceStateChangedDelegate");
            m_OperationalStatusChangedDelegate = new SuperDelegate("m_OperationalStatusChangedDelegate");
            m_CommunicationsDelegate = new SuperDelegate("m_CommunicationsDelegate");
            m_PropertyUpdateDelegate = new SuperDelegate("m_PropertyUpdateDelegate");
            m_DeviceAlarmDelegate = new SuperDelegate("m_DeviceAlarmDelegate");
            m_DeviceEventDelegate = new SuperDelegate("m_DeviceEventDelegate");
        }
        #endregion

        #region Public Methods
        public void SetHealthCheckPeriod(TimeSpan period)
        {
            // Forwarded only and not stored here. A period set before CreateDevice therefore never
            // reaches a driver created afterwards.
            if (m_DeviceBase != null)
            {
                m_DeviceBase.SetHealthCheckPeriod(period);
            }
        }

        /// <summary>
        /// Returns default device properties
        /// </summary>
        /// <returns></returns>
        public virtual T GetDefaultProperties<T>() where T : DeviceProperties
        {
            // Return default propeties for this device
            return PropertyFactory.CreateDefaultProperties<DeviceProperties>(this.UID) as T;
        }

        /// <summary>
        /// Clears the modified device properties flags.
        /// </summary>
        public void ClearCurrentModifiedPropertyFlags()
        {
            // Unlike most forwards in this class it has no null check, so it needs CreateDevice to
            // have produced a driver first.
            m_DeviceBase.ClearCurrentPropertyModifiedFlags();
        }

        /// <summary>
        /// Sets the time provider for this device and its device base
        /// </summary>
        public ITimeProvider TimeProvider
        {
            set
            {
                // Stored as well as forwarded, so CreateDevice can pass the provider to a driver
                // built later. Setting the provider before or after CreateDevice gives the same
                // result.
                m_TimeProvider = value;
                if (m_DeviceBase != null)
                {
                    m_DeviceBase.TimeProvider = value;
                }
            }
        }

        public bool ReconnectingPrimaryPort { get; set; }

        public bool ReconnectingSecondaryPort { get; set; }

        public IDevicePropertyController DevicePropertyController
        {
            // Only stored; nothing in this class passes it to the driver.
            set { m_DevicePropertyController = value; }
        }

        /// <summary>
        /// True once the device base has been created
        /// </summary>
        public virtual bool IsFullyCreated
        {
            get
            {
                // The setter ignores assignments, so the value always follows whether m_DeviceBase
                // is null.
                if (m_DeviceBase == null)
                {
                    return false;
                }
                return true;
            }
            set
            {
            }
        }

        public void PublishCommandSequenceEvent(CommandSequenceState status, string sStateDescription, bool bForce = false, bool bPublishState = true)
        {
            // Without a driver the command-sequence event is dropped silently.
            if (m_DeviceBase != null)
            {
                m_DeviceBase.PublishCommandSequenceEvent(status, sStateDescription, bForce, bPublishState);
            }
        }

        public bool InBlockingTransaction()
        {
            // Without a driver there can be no transaction in progress, so false is returned.
            bool bRet = false;
            if (m_DeviceBase != null)
            {
                bRet = m_DeviceBase.InBlockingTransaction();
            }
            return bRet;
        }

        public bool WaitForBlockingTransaction(int millisecondsTimeout)
        {
            // Defaults to true when there is no driver, so a caller waiting on a blocking
            // transaction carries on at once instead of waiting for the timeout.
            bool bRet = true;
            if (m_DeviceBase != null)
            {
                bRet = m_DeviceBase.WaitForBlockingTransaction(millisecondsTimeout);
            }
            return bRet;
        }

        public virtual bool HighPriorityComms
        {
            get { return false; }
        }
        #endregion

        #region Properties

        [System.ComponentModel.Description("UID")]
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Category("Device Settings")]
        public virtual DeviceUID UID
        {
            // Reads and writes the InstanceUID inherited from FusionInstance. The ReadOnly
            // attribute affects only editing in a property grid, not code.
            get { return this.InstanceUID; }
            set { this.InstanceUID = value; }
        }
        /// <summary>
        /// 
        /// </summary>
        [System.ComponentModel.Description("Name")]
        [System.ComponentModel.ReadOnly(false)]
        [System.ComponentModel.Category("Device Settings")]
        public virtual string Name
        {
            // Name has no setter. SetName changes the name and notifies subscribers, while
            // SetNameWithoutNotification changes it silently.
            get { return this.InstanceName; }

        }
        public virtual void SetName(string value)
        {
            // If the name is unchanged the method returns at once, so no property update is
            // broadcast.
            if (InstanceName != value)
            {
                this.InstanceName = value;
                DeviceProperties deviceProps;

                // Push name change out to the device base class
                if (m_DeviceBase != null)
                {
                    // Takes the driver's full copy of the properties and marks it with the
                    // DeviceName modified flag, so subscribers can tell which field changed. The
                    // driver's broadcast path then delivers it.
                    deviceProps = m_DeviceBase.GetPropertiesCopy();
                    deviceProps.SetModifiedProperties(DevicePropertyModified.DeviceName);
                    m_DeviceBase.BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(this.m_InstanceUID, deviceProps));
                }
                else
                {
                    // No device just fire and event with a default set of properties and the "name" flag set
                    deviceProps = PropertyFactory.CreateDefaultProperties<DeviceProperties>(GetPropertiesCopy().DeviceUID);
                    // Without a driver, a default property set is fired straight on
                    // m_PropertyUpdateDelegate. Its UID comes from the fallback GetPropertiesCopy,
                    // and this is the same delegate the driver would use once it exists.
                    if ((this.m_PropertyUpdateDelegate != null) && (deviceProps != null))
                    {
                        // only the name will be updated
                        deviceProps.SetModifiedProperties(DevicePropertyModified.DeviceName);
                        this.m_PropertyUpdateDelegate.Fire(this, new DevicePropertyUpdateEventArgs(this.UID, deviceProps));
                    }
                }
            }
        }
        public void SetNameWithoutNotification(string sName)
        {
            // Changes InstanceName only. Unlike SetName, no property update is broadcast.
            InstanceName = sName;
        }

        [System.ComponentModel.Description("Type")]
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Category("Device Settings")]
        public virtual System.Type DeviceType
        {
            get { return GetDeviceType(); }
            // The bool returned by SetDeviceType is discarded, so a rejected type fails silently
            // through this setter.
            set { SetDeviceType(value); }
        }

        /// <summary>
        /// This tells the device to pretty much shut down and suspend all activity
        /// </summary>
        public void Suspend()
        {
            if (m_DeviceBase != null)
            {
                m_DeviceBase.Suspend();
            }
        }

        /// <summary>
        /// Returns the default data port for this device
        /// </summary>
        /// <returns></returns>
        public virtual string GetDefaultDataPort()
        {
            return string.Empty;
        }

        /// <summary>
        /// Sets the data port for this device 
        /// </summary>
        /// <param name="sPort"></param>
        /// <returns></returns>
        public virtual bool SetDataPort(string sPort)
        {
            return false;
        }

        /// <summary>
        /// Returns the data channels assigned to this device
        /// </summary>
        /// <returns></returns>
        public virtual List<string> GetAssignedDataChannels()
        {
            // Returns null rather than an empty list, so callers must check for null before
            // enumerating.
            return null;
        }

        /// <summary>
        /// Sets the communications interface for this device - overrides ICommunication method.
        /// </summary>
        /// <param name="iCommsDevice"></param>
        /// <returns></returns>
        public virtual bool SetCommsInterface(ICommunicationDevice iCommsDevice, PortAllocation ePortAllocation)
        {
            // Stays true for an allocation that is neither PRIMARY nor SECONDARY, in which case
            // nothing is stored.
            bool bRet = true;

            if (ePortAllocation == PortAllocation.Primary)
            {
                // The port is stored before the driver is told. With no driver it is still kept,
                // and CreateDevice later passes it to the new driver's constructor.
                m_iCurrentCommsDevice = iCommsDevice;

                if (m_DeviceBase != null)
                {
                    try
                    {
                        ((Device_Communicable) m_DeviceBase).SetCommunicationsInterface(iCommsDevice, ePortAllocation);
                    }
                    catch (Exception e)
                    {
                        // If the driver rejects the port, or the driver is not a
                        // Device_Communicable and the cast throws, the stored port is cleared and
                        // false is returned. The local field therefore never keeps a port the
                        // driver refused.
                        m_iCurrentCommsDevice = null;
                        WindowsEvent.Log(e, "SetCommsInterface Failed");
                        bRet = false;
                    }
                }
            }
            else if( ePortAllocation == PortAllocation.Secondary)
            {
                // The secondary port only gets to a driver through this call, because CreateDevice
                // passes only the primary port to the driver's constructor.
                m_iSecondaryCommsDevice = iCommsDevice;

                if (m_DeviceBase != null)
                {
                    try
                    {
                        ((Device_Communicable) m_DeviceBase).SetCommunicationsInterface(iCommsDevice, ePortAllocation);
                    }
                    catch (Exception e)
                    {
                        m_iSecondaryCommsDevice = null;
                        WindowsEvent.Log(e, "SetCommsInterface Failed");
                        bRet = false;
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Get the communications interface for this device
        /// </summary>
        /// <returns></returns>
        public virtual ICommunicationDevice GetCommsInterface(PortAllocation ePortAlloc)
        {
            ICommunicationDevice iCommsDevice = null;

            // Get the comms from the base class as UDP stuff may be stored there instead
            if (m_DeviceBase != null)
            {
                // Once a driver exists, its copy is authoritative and the local fields are
                // ignored. The cast throws if the driver is not a Device_Communicable, and nothing
                // here catches it.
                iCommsDevice = ((Device_Communicable) m_DeviceBase).GetCommunicationsInterface(ePortAlloc);
            }
            else // Otherwide get it from here
            {
                // With no driver, any allocation other than PRIMARY or SECONDARY returns null.
                if( ePortAlloc == PortAllocation.Primary )
                    iCommsDevice = m_iCurrentCommsDevice;
                else if( ePortAlloc == PortAllocation.Secondary )
                    iCommsDevice = m_iSecondaryCommsDevice;
            }

            return iCommsDevice;
        }

        /// <summary>
        /// Returns the port IDs for the communications interfaces
        /// </summary>
        /// <returns></returns>
        public virtual string DataPort(PortAllocation ePortAlloc)
        {
            // Returns empty unless a driver exists and reports DeviceRunning. The name then comes
            // from the locally stored port, not the driver's copy, and any allocation other than
            // PRIMARY reads the secondary port.
            string sPort = string.Empty;

            // Its not just comms device - could also be udp etc or send directly to the port being active and not an ICommsDevice.
            if (m_DeviceBase != null && m_DeviceBase.DeviceRunning)
            {
                if (ePortAlloc == PortAllocation.Primary)
                {
                    if (m_iCurrentCommsDevice != null)
                    {
                        sPort = m_iCurrentCommsDevice.GetName();
                    }
                }
                else
                {
                    if (m_iSecondaryCommsDevice != null)
                    {
                        sPort = m_iSecondaryCommsDevice.GetName();
                    }
                }
            }

            return sPort;
        }

        /// <summary>
        /// Returns the current data rate of the port
        /// </summary>
        /// <returns></returns>
        public virtual int GetDataRate()
        {
            // int.MinValue marks an unknown rate, so it cannot be mistaken for a real baud rate.
            return (int.MinValue); // Default invalid port baud rate
        }

        /// <summary>
        /// Sets the data rate for this port - we do this as there are several places that store the data rate.
        /// </summary>
        /// <param name="nDataRate"></param>
        /// <returns></returns>
        public virtual bool SetDataRate(int nDataRate)
        {
            bool bRet = false;

            // UpdateDataRate is virtual, so a derived class can push the rate to other places. Any
            // exception from it is logged and swallowed, and the finally block still leaves the
            // primary port at nDataRate. Example: with the port at 9600, SetDataRate(19200) has
            // UpdateDataRate write 19200; the finally block then finds the rates equal, skips the
            // write and returns true.
            try
            {
                UpdateDataRate(nDataRate);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e.ToString());
            }
            finally
            {
                if (m_iCurrentCommsDevice != null)
                {
                    if (m_iCurrentCommsDevice.BaudRate != nDataRate)
                    {
                        m_iCurrentCommsDevice.BaudRate = nDataRate;
                    }
                    // The result only reports whether a primary port exists. It is false without a
                    // port even when a derived UpdateDataRate succeeded elsewhere.
                    bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// USED BY SET DATARATE
        /// </summary>
        /// <param name="nDataRate"></param>
        /// <returns></returns>
        protected virtual bool UpdateDataRate(int nDataRate)
        {
            bool bRet = false;

            if (m_iCurrentCommsDevice != null)
            {
                // The base behaviour only writes the primary port's baud rate. SetDataRate ignores
                // this return value.
                m_iCurrentCommsDevice.BaudRate = nDataRate;
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Sets all serial port properties.
        /// This is required to be separate to SetDataRate because not all currently connected devices utilise the serial port for communication.
        /// </summary>
        /// <param name="nBaudRate"> Communication port baud rate (bits per second)</param>
        /// <param name="nDataBits"> Communication port data bits (must be num >= 5 and num <= 8)</param>
        /// <param name="eParity">Communication port parity (None, Odd, Even, Mark, Space)</param>
        /// <param name="eStopBits"> Communication port stop bits (None, One, Two, OnePointFive) </param>
        /// <param name="eSerialPortSettings"> Communication port settings (CBR_2400, CBR_4800) </param>
        public virtual void SetSerialPortSettings(int nBaudRate, int nDataBits, Parity eParity, StopBits eStopBits, DataParityStop eSerialPortSettings)
        {
            // Each setting is compared before it is written, so unchanged values are not rewritten
            // and the broadcast happens only when at least one value differed.
            bool bChanged = false;
            try
            {
                if (m_iCurrentCommsDevice != null)
                {
                    if (m_iCurrentCommsDevice.BaudRate != nBaudRate)
                    {
                        // The baud rate goes through SetDataRate, so a derived UpdateDataRate also
                        // sees the change.
                        this.SetDataRate(nBaudRate);
                        bChanged = true;
                    }
                    if (m_iCurrentCommsDevice.Databits != nDataBits)
                    {
                        m_iCurrentCommsDevice.Databits = nDataBits;
                        bChanged = true;
                    }
                    if (m_iCurrentCommsDevice.Stopbits != eStopBits)
                    {
                        m_iCurrentCommsDevice.Stopbits = eStopBits;
                        bChanged = true;
                    }
                    if (m_iCurrentCommsDevice.DataParityStop != eSerialPortSettings)
                    {
                        m_iCurrentCommsDevice.DataParityStop = eSerialPortSettings;
                        bChanged = true;
                    }

                    if (bChanged)
                    {
                        // Broadcasts a property update with null properties. Any exception here or
                        // above, including one caused by a missing driver, is caught below and
                        // only logged.
                        m_DeviceBase.BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(m_InstanceUID, null));
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e.ToString());
            }
        }


        /// <summary>
        /// Create a new device of type "DeviceType" .
        /// </summary>
        /// <param name="DeviceType"></param>
        /// <returns></returns>
        public virtual object CreateDevice(System.Type DeviceType)
        {
            try
            {
                // The existing driver is shut down and dropped first, so switching types never
                // leaves two drivers alive.
                if( m_DeviceBase != null )
                {
                    // modeless switch
                    m_DeviceBase.ShutDown();
                    m_DeviceBase = null;
                }

                // A null DeviceType only tears down the current driver, leaving m_DeviceBase null
                // and returning null.
                if( DeviceType != null )
                {
                    // find the new class and create it
                    m_DeviceBase = (Device_Base)Activator.CreateInstance(DeviceType,
                                                                            this,    // Needed to get hook into some IDevice functions and reference to the device wrapper class
                                                                            m_InstanceUID,
                                                                            m_iCurrentCommsDevice,
                                                                            this.m_PropertyUpdateDelegate,
                                                                            this.m_InitialisationCompleteDelegate,
                                                                            this.m_OperationalStatusChangedDelegate,
                                                                            m_TimeProvider);
                    // Activator needs a public constructor on DeviceType that takes exactly these
                    // seven arguments in this order. If construction throws, the exception is
                    // logged and null is returned. If Initialise throws, the new driver is shut
                    // down and dropped, the exception is logged and null is returned.
                    try
                    {
                        m_DeviceBase.Initialise();
                    }
                    catch
                    {
                        Device_Base failedDeviceBase = m_DeviceBase;
                        m_DeviceBase = null;
                        failedDeviceBase.ShutDown();
                        throw;
                    }
                }

                if (m_DeviceBase != null)
                {
                    // hookup the alarmdelegate and events
                    m_DeviceBase.SetAlarmsDelegate(ref m_DeviceAlarmDelegate);
                    m_DeviceBase.SetEventsDelegate(ref m_DeviceEventDelegate);
                }

            }
            catch(Exception e)
            {
                WindowsEvent.Log(e.ToString());
            }
            return m_DeviceBase;
        }

        /// <summary>
        /// Starts up the device 
        /// </summary>
        /// <returns></returns>
        public virtual bool Startup()
        {
            return (false);
        }

        /// <summary>
        /// No debug configuration item is defined (DeviceConfigItem has no values), so there is
        /// nothing to switch.
        /// </summary>
        public virtual void SetDebugConfigItem(DeviceConfigItem item, bool bEnable)
        {
        }

        /// <summary>
        /// Shuts down the device
        /// </summary>
        /// <returns></returns>
        public virtual bool ShutDown()
        {
            // Returns true whenever a driver exists, whatever its ShutDown did. The driver
            // reference is kept, not set to null, so IsFullyCreated stays true afterwards.
            bool bRet = false;
            if (m_DeviceBase != null)
            {
                m_DeviceBase.ShutDown();
                bRet = true;
            }

            return (bRet);
        }

        /// <summary>
        /// Gets the associated device
        /// </summary>
        /// <returns></returns>
        public virtual DeviceUID GetAssociatedDeviceUID()
        {
            return m_AssociatedDeviceUID;
        }

        /// <summary>
        /// Forwards only when the pass-through device is non-null, its UID differs from this
        /// device's under BaseUID's != operator, and a driver exists. The outer if has no braces,
        /// so it governs the whole inner if. Nothing is stored locally.
        /// </summary>
        public void SetPassThroughDevice(IDevice iPassThroughDevice)
        {
            // Called by Primary device to associate itself with pass through device (e.g. this could be a ixmebex base link)

            // check for pass through to self
            if ((iPassThroughDevice != null) && ((BaseUID)iPassThroughDevice.UID != (BaseUID)UID))

                if (m_DeviceBase != null)
                {
                    m_DeviceBase.SetPassThroughDevice(iPassThroughDevice);
                }
        }

        /// <summary>
        /// Associates two devices.
        /// </summary>
        /// <param name="DeviceToAssociate"></param>
        /// <returns></returns>
        public virtual bool AssociateDevice(IDevice DeviceToAssociate)
        {
            // The driver link and the stored association are both set only when a device and a
            // driver exist. Otherwise the stored association is cleared, so passing null removes
            // an association, and so does a call made before CreateDevice.
            bool bRet = false;
            // Called by device to associate itself with another device (e.g. this could be a base link -> RT)
            if ((DeviceToAssociate != null) && (m_DeviceBase != null))
            {
                m_DeviceBase.SetPassThroughDevice(DeviceToAssociate);

                // Store it here as well
                m_AssociatedDevice = DeviceToAssociate;
                m_AssociatedDeviceUID = DeviceToAssociate.UID;

                bRet = true;
            }
            else
            {
                m_AssociatedDevice = null;
                m_AssociatedDeviceUID = null;
            }

            return bRet;
        }


        #endregion

        #region Protected and Private Methods
        #region Private Methods
        /// <summary>
        /// Transmit a command, with timeouts and retries.
        /// </summary>
        /// <param name="sCommand">Command to be transmitted to the device.</param>
        /// <param name="nTimeout">Timeout period in milliseconds.</param>
        /// <param name="nRetries">The number of times to retry transmitting the command if no response has been received from the device.</param>
        /// <returns></returns>
        protected bool TransmitCommand(string sCommand, int nTimeout, int nRetries)
        {
            return true;
        }

        /// <summary>
        /// Sets the comms timeout - for use only with TMtransmit Command
        /// </summary>
        /// <param name="nCommsTimeout"></param>
        protected void SetCommsTimeout(int nCommsTimeout)
        {
            m_nCommsTimeoutMs = nCommsTimeout;
        }

        internal void DebugTrace(string sDebugMessage)
        {
            DateTime Now = DateTime.Now;
            // Builds a time stamp with two-digit hour, minute and second and three-digit
            // milliseconds. For example, 9 h 5 min 3 s 7 ms gives 09:05:03.007.
            string time = string.Format("{0}:{1}:{2}.{3}",
                                        Now.Hour.ToString("D2"),
                                        Now.Minute.ToString("D2"),
                                        Now.Second.ToString("D2"),
                                        Now.Millisecond.ToString("D3"));
        }
        #endregion

        #region Shared External Interface
        /// <summary>
        /// Subscribe for the commands sent to this device.
        /// </summary>
        /// <param name="DeviceCommandsHandler">The delegate to be called when a command is sent</param>
        /// <returns>Always false.</returns>
        public bool SubScribeTo_DeviceCommands(BaseSuperDelegate DeviceCommandsHandler)
        {
            bool bRet = false;
            // Pass the commands on
            if ((m_DeviceBase != null) && (DeviceCommandsHandler != null))
            {
                // Command handlers go straight to the driver. They are ignored when there is no
                // driver or the handler is null, and nothing is remembered for a later driver.
                m_DeviceBase.SubscribeTo_DeviceCommands(DeviceCommandsHandler);
            }
            return bRet;
        }

        public void UnSubscribeTo_DeviceCommands(BaseSuperDelegate DeviceCommandsHandler)
        {
            // Pass the commands on
            if ((m_DeviceBase != null) && (DeviceCommandsHandler != null))
            {
                m_DeviceBase.UnSubscribeTo_DeviceCommands(DeviceCommandsHandler);
            }
        }

        public bool SubscribeTo_DeviceObservations(BaseSuperDelegate handler, long nRate, DeviceSubscriptionTypes dst)
        {
            // Observation subscriptions are held by the driver. Before CreateDevice this returns
            // false, and nothing is kept to be replayed to a driver created later.
            bool bRet = false;

            // Pass the subscribe on...
            if (m_DeviceBase != null)
                bRet = m_DeviceBase.SubscribeTo_DeviceObservations(handler, nRate, dst);

            return bRet;
        }

        /// <summary>
        /// Subscribe for observations based on the observation subscription type
        /// All DataTypes
        /// </summary>
        /// <param name="handler">The observation handler, subscribing or re-reading observations</param>
        /// <param name="nRate">The notify rate between observations</param>
        /// <returns>True if success, false otherwise</returns>
        public bool SubscribeTo_DeviceObservations(BaseSuperDelegate handler, long nRate)
        {
            // Behaves like the three-argument overload with DeviceSubscriptionTypes.All.
            bool bRet = false;

            // Pass the subscribe on...
            if (m_DeviceBase != null)
                bRet = m_DeviceBase.SubscribeTo_DeviceObservations(handler, nRate, DeviceSubscriptionTypes.All);

            return bRet;
        }

        public bool UnSubscribeTo_DeviceObservations(BaseSuperDelegate handler, DeviceSubscriptionTypes dst)
        {
            bool bRet = false;

            // Pass the subscribe on...
            if (m_DeviceBase != null)
                bRet = m_DeviceBase.UnSubscribeTo_DeviceObservations(handler, dst);

            return bRet;
        }

        public bool UnSubscribeTo_DeviceObservations(BaseSuperDelegate handler)
        {
            // Removes only the AllData registration. A handler registered with another
            // DeviceSubscriptionTypes value needs the two-argument overload.
            bool bRet = false;

            // Pass the subscribe on...
            if (m_DeviceBase != null)
                bRet = m_DeviceBase.UnSubscribeTo_DeviceObservations(handler, DeviceSubscriptionTypes.All);

            return bRet;
        }

        /// <summary>
        /// Method to request a specific observation from the device's observation cache
        /// </summary>
        /// <param name="iDI"></param>
        /// <returns></returns>
        public IDataItem GetObservation(IDataItem iDI, ITimeConverter timeConverter)
        {
            IDataItem dataItem = null;
            if (m_DeviceBase != null)
            {
                // Returns null without a driver, so callers must check the result before using it.
                dataItem = m_DeviceBase.GetObservation(iDI, timeConverter);
            }
            return dataItem;            
        }

        /// <summary>
        /// Retreive the device (communication) display name.
        /// This can include custom names assigned by the user.
        /// The format of the return value takes on the following form: [DeviceType]@[Port]
        /// For example, DEVICE861@COM3
        /// </summary>
        /// <returns>The device display name.</returns>
        public string GetComputedDeviceDisplayName()
        {
            if (m_DeviceBase != null)
            {
                return m_DeviceBase.GetComputedDeviceDisplayName();
            }

            // Returns empty when there is no driver, because the driver computes the display name.
            return string.Empty;
        }

        /// <summary>
        /// Subscribe for device communications, specifying a minimum notify Rate.
        /// </summary>
        /// <param name="DeviceCommunications">The communications callback delegate</param>
        /// <param name="nMaxNotifyRate">The minimum notify rate, in milliseconds</param>
        /// <returns>True if successful</returns>
        public virtual bool SubscribeTo_DeviceCommunications(BaseSuperDelegate DeviceCommunications, long nMaxNotifyRate)
        {
            bool bRet = false;

            // m_CommunicationsDelegate is only tested for null. The handler and rate are
            // registered with the driver's Device_Communicable, and the cast throws if the driver
            // is of another kind.
            if (m_CommunicationsDelegate != null)
            {
                if (m_DeviceBase != null)
                {
                    Device_Communicable dc = (Device_Communicable)m_DeviceBase;
                    if (dc != null)
                    {
                        dc.SubScribeTo_DeviceCommunications(DeviceCommunications, nMaxNotifyRate);
                        bRet = true;
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Unsubscribe for device communications.
        /// </summary>
        /// <param name="DeviceCommunications">The commmunications callback delegate</param>
        /// <returns>True if unsubscribed successfully</returns>
        public virtual bool UnSubscribeTo_DeviceCommunications(BaseSuperDelegate DeviceCommunications)
        {
            bool bRet = false;
            if (m_CommunicationsDelegate != null)
            {
                if (m_DeviceBase != null)
                {
                    Device_Communicable dc = (Device_Communicable)m_DeviceBase;
                    if (dc != null)
                    {
                        dc.UnSubScribeTo_DeviceCommunications(DeviceCommunications);
                        bRet = true;
                    }
                }
            }

            return bRet;
        }


        public virtual bool SubscribeTo_DeviceAlarms(BaseSuperDelegate DeviceAlarmHandler, long nMaxNotifyRate)
        {
            bool bRet = false;
            if (m_DeviceAlarmDelegate != null)
            {
                // Alarm handlers join the wrapper-owned delegate, so they can subscribe before
                // CreateDevice runs. True is returned whenever the delegate exists, which both
                // constructors guarantee.
                m_DeviceAlarmDelegate.SubscribeTo(DeviceAlarmHandler, nMaxNotifyRate);
                bRet = true;
            }

            return bRet;
        }

        public virtual bool UnSubscribeTo_DeviceAlarms(BaseSuperDelegate DeviceAlarmHandler)
        {
            bool bRet = false;
            if (m_DeviceAlarmDelegate != null)
            {
                m_DeviceAlarmDelegate.UnSubscribeTo(DeviceAlarmHandler);
                bRet = true;
            }

            return bRet;
        }

        public virtual bool SubscribeTo_DeviceEvents(BaseSuperDelegate DeviceEventHandler, long nMaxNotifyRate)
        {
            bool bRet = false;
            if (m_DeviceEventDelegate != null)
            {
                // Same pattern as alarms: the handler joins m_DeviceEventDelegate, which
                // CreateDevice hands to every new driver.
                m_DeviceEventDelegate.SubscribeTo(DeviceEventHandler, nMaxNotifyRate);
                bRet = true;
            }

            return bRet;
        }

        public virtual bool UnSubscribeTo_DeviceEvents(BaseSuperDelegate DeviceEventHandler)
        {
            bool bRet = false;
            if (m_DeviceEventDelegate != null)
            {
                m_DeviceEventDelegate.UnSubscribeTo(DeviceEventHandler);
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Subscribe for device property changes, optionally firing the current properties on subscription
        /// </summary>
        public virtual bool SubscribeTo_DevicePropertyChanged(BaseSuperDelegate PropertyUpdateHandler, long nRate,  bool bFireOnSubscribe)
        {
            bool bRet = false;

            if (m_PropertyUpdateDelegate != null)
            {
                // The handler joins the shared delegate first, so it receives every later update
                // whatever bFireOnSubscribe says.
                m_PropertyUpdateDelegate.SubscribeTo(PropertyUpdateHandler, nRate);
                bRet = true;

                // As they are not registered with the device when the properties are changed, we need to broadcast the properties
                if (m_DeviceBase != null)
                {
                    // Required when calling setProperties before subscription to properties, e.g. device wrapper setting Property Controller and then wanting a cached copy of the device properties.
                    if (bFireOnSubscribe)
                    {
                        // Fires a temporary delegate that holds only the new handler, so existing
                        // subscribers do not get a duplicate copy of the current properties. The
                        // handler is added with rate 0 and removed again straight after the single
                        // fire.
                        SuperDelegate TempDelegate = new SuperDelegate("dTemp");
                        if (TempDelegate != null)
                        {
                            TempDelegate.SubscribeTo(PropertyUpdateHandler, 0);
                            // This branch needs a driver, so the properties come from the driver's
                            // caches. Without a driver nothing is fired, even when
                            // bFireOnSubscribe is true.
                            DevicePropertyUpdateEventArgs args = new DevicePropertyUpdateEventArgs(m_InstanceUID, GetPropertiesCopy());
                            TempDelegate.Fire(this, args);
                            TempDelegate.UnSubscribeTo(PropertyUpdateHandler);
                        }
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Ready event is fired via this function
        /// </summary>
        /// <param name="e"></param>
        /// <param name="nRate"></param>
        /// <returns></returns>
        public virtual bool SubscribeTo_DeviceInstanceReady(BaseSuperDelegate e, long nRate, bool bFireOnSubscribe)
        {
            bool bRet = false;

            if (m_DeviceInstanceReadyDelegate != null)
            {
                // Unlike the property subscription, the one-off ready event fires even without a
                // driver. GetPropertiesCopy and GetDeviceObservables then fall back to basic
                // properties built from UID, DeviceType and Name, and to an empty set of types.
                m_DeviceInstanceReadyDelegate.SubscribeTo(e, nRate);

                // Required when calling setProperties before subscription to properties, e.g. device wrapper setting Property Controller and then wanting a cached copy of the device properties.
                if (bFireOnSubscribe)
                {
                    SuperDelegate TempDelegate = new SuperDelegate("dTemp");
                    if (TempDelegate != null)
                    {
                        TempDelegate.SubscribeTo(e, 0);
                        TempDelegate.Fire(this, new DeviceInstanceReadyEventArgs(m_InstanceUID, GetPropertiesCopy(), GetDeviceObservables()));
                        TempDelegate.UnSubscribeTo(e);
                    }
                }

                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Subscribe for the initialisation complete event
        /// </summary>
        /// <param name="CommandSequenceStateChangedHandler">The callback function delegate</param>
        /// <param name="nMaxNotifyRateMs">The maximum time in MS between events, 0 for no limit</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool SubscribeTo_InitialisationComplete(BaseSuperDelegate CommandSequenceStateChangedHandler, long nMaxNotifyRateMs)
        {
            bool bRet = false;

            if (m_InitialisationCompleteDelegate != null)
            {
                // The handler joins the wrapper delegate that CreateDevice passes to the driver's
                // constructor, so subscribing before the driver exists still works.
                m_InitialisationCompleteDelegate.SubscribeTo(CommandSequenceStateChangedHandler, nMaxNotifyRateMs);
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Subscribe for the operational status changed event
        /// </summary>
        /// <param name="CommandSequenceStateChangedHandler">The callback function delegate</param>
        /// <param name="nMaxNotifyRateMs">The maximum time in MS between events, 0 for no limit</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool SubscribeTo_OperationalStatusChanged(BaseSuperDelegate CommandSequenceStateChangedHandler, long nMaxNotifyRateMs)
        {
            bool bRet = false;

            if (m_OperationalStatusChangedDelegate != null)
            {
                m_OperationalStatusChangedDelegate.SubscribeTo(CommandSequenceStateChangedHandler, nMaxNotifyRateMs);
                if(m_DeviceBase != null)
                {
                    // The driver is asked to publish its operational status only after the handler
                    // has joined, so the new subscriber is among the receivers of that publish.
                    m_DeviceBase.PublishOperationalStatus();
                }
                bRet = true;
            }

            return bRet;
        }

        public virtual bool UnSubscribeTo_DevicePropertyChanged(BaseSuperDelegate PropertyUpdateHandler)
        {
            bool bRet = false;

            if (m_PropertyUpdateDelegate != null)
            {
                try
                {
                    // Failures while unsubscribing are logged and not rethrown.
                    m_PropertyUpdateDelegate.UnSubscribeTo(PropertyUpdateHandler);
                    bRet = true;
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e.ToString());
                }
            }

            return bRet;
        }

        public virtual bool UnSubscribeTo_DeviceInstanceReady(BaseSuperDelegate e)
        {
            bool bRet = false;

            if (m_DeviceInstanceReadyDelegate != null)
            {
                m_DeviceInstanceReadyDelegate.UnSubscribeTo(e);
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Unsubscribe for the Command Sequence Changed event
        /// </summary>
        /// <param name="CommandSequenceStateChangedHandler">The callback function delegate</param>
        /// <returns>True if success, false otherwise</returns>
        public bool UnSubscribeTo_InitialisationComplete(BaseSuperDelegate CommandSequenceStateChangedHandler)
        {
            bool bRet = false;

            if (m_InitialisationCompleteDelegate != null)
            {
                m_InitialisationCompleteDelegate.UnSubscribeTo(CommandSequenceStateChangedHandler);
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Unsubscribe for the operational status changed event
        /// </summary>
        /// <param name="CommandSequenceStateChangedHandler">The callback function delegate</param>
        /// <returns>True if success, false otherwise</returns>
        public bool UnSubscribeTo_OperationalStatusChanged(BaseSuperDelegate CommandSequenceStateChangedHandler)
        {
            bool bRet = false;

            if (m_OperationalStatusChangedDelegate != null)
            {
                m_OperationalStatusChangedDelegate.UnSubscribeTo(CommandSequenceStateChangedHandler);
                bRet = true;
            }

            return bRet;
        }
        #endregion 

        #region Public, overrideable methods
        /// <summary>
        /// Returns the device name.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns InstanceName through Name, so a renamed device shows its new name here.
            return Name;
        }
        #endregion
        /// <summary>
        /// Returns a human readable string of the device type
        /// </summary>
        /// <returns></returns>
        protected string GetDeviceTypeAsString()
        {
            string sTypeString = string.Empty;

            try
            {
                // Type.ToString gives the namespace-qualified type name, which Save writes as
                // DeviceType and SetDeviceTypeFromString resolves with Assembly.GetType.
                // Exceptions from a derived GetDeviceType are logged, and an empty string is
                // returned.
                if (DeviceType != null) // Should never be null
                {
                    sTypeString = DeviceType.ToString();
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e.ToString());
            }

            return (sTypeString);
        }

        #endregion


        #region Device Capabilities
        /// <summary>
        /// Returns the status of the given capability
        /// </summary>
        /// <param name="toLookFor"></param>
        /// <returns></returns>
        public CapabilityStatus GetCapability(DeviceCapability toLookFor)
        {
            // Returns UNSUPPORTED without a driver, so capabilities are reported only once
            // CreateDevice has run.
            if (m_DeviceBase != null)
                return m_DeviceBase.GetCapability(toLookFor);
            else
                return CapabilityStatus.NotApplicable;
        }
        #endregion

        #region Device Information
        /// <summary>
        /// Is the device receiving data?
        /// There could be a lot of ways to determine this - one is to look at its operational status
        /// </summary>
        /// <returns></returns>
        public bool IsReceivingData()
        {
            // False without a driver; otherwise the driver's ReceivingData flag is returned.
            if (m_DeviceBase == null)
            {
                return false;
            }

            return m_DeviceBase.ReceivingData;
        }
        #endregion

        #region Public methods exposing the device caches

        public void BroadcastObservations(EventArgs deviceObservationEventArgs)
        {
            if (m_DeviceBase != null)
            {
                m_DeviceBase.BroadcastObservations(deviceObservationEventArgs);
            }
        }

        /// <summary>
        /// Returns a summary of the device's properties
        /// </summary>
        /// <returns></returns>
        public virtual DeviceProperties GetPropertiesCopy()
        {
            DeviceProperties props = null;

            // Let the device base construct the device properties from its cache.
            // Device information can come from various cached values.
            if (m_DeviceBase != null)
            {
                // With a driver, the properties come from its caches. Without one, a minimal set
                // is built from UID, DeviceType and Name, and SetName and
                // SubscribeTo_DeviceInstanceReady rely on that set.
                props = m_DeviceBase.GetPropertiesCopy();
            }
            else
            {
                props = new DeviceProperties(UID, DeviceType, Name);
            }

            return props;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public virtual HashSet<Type> GetDeviceObservables()
        {
            HashSet<Type> dTypeList;

            if (m_DeviceBase != null)
            {
                dTypeList = m_DeviceBase.GetDeviceObservables();
            }
            else
            {
                // Returns an empty set rather than null, so callers can enumerate the result
                // without a check.
                dTypeList = new HashSet<Type>();
            }

            return (dTypeList);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public CommandSequenceState GetCommandSequenceState()
        {
            // STATE_ENDED is reported when there is no driver.
            CommandSequenceState commandSequenceState = CommandSequenceState.Finished_OK;

            if (m_DeviceBase != null)
            {
                commandSequenceState = m_DeviceBase.GetCommandSequenceState();
            }

            return (commandSequenceState);
        }


        public OperationalStatus GetOperationalStatus()
        {
            // OS_ERROR is reported when there is no driver.
            OperationalStatus operationalStatus = OperationalStatus.NonOperational;
            if (m_DeviceBase != null)
            {
                operationalStatus = m_DeviceBase.GetOperationalStatus();
            }

            return operationalStatus;
        }

        public virtual bool IsWorking
        {
            get
            {
                OperationalStatus operationalStatus = OperationalStatus.NonOperational;
                if (m_DeviceBase != null)
                {
                    operationalStatus = m_DeviceBase.GetOperationalStatus();
                }

                // Only OS_HEALTHY counts as working. Any other status, including the OS_ERROR
                // default used without a driver, gives false.
                return (operationalStatus == OperationalStatus.Operational);
            }
        }

        /// <summary>
        /// Returns the device type for the given type name
        /// </summary>
        /// <param name="sDeviceType"></param>
        /// <returns></returns>
        private Type GetDeviceTypeFromString(string sDeviceType)
        {
            // Nothing to do here
            return (typeof(IDevice));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sType"></param>
        public virtual void SetDeviceTypeFromString(string sType)
        {
            try
            {
                // A null or empty name is ignored, leaving the current type in place.
                if (!string.IsNullOrEmpty(sType))
                {
                    // The lookup searches the assembly of the runtime type, which is the derived
                    // class's assembly, and needs the full namespace-qualified name that
                    // GetDeviceTypeAsString writes. An unknown name gives null and leaves the type
                    // unchanged, and any exception is swallowed.
                    Type deviceType = this.GetType().Assembly.GetType(sType);
                    if (deviceType != null)
                    {
                        this.SetDeviceType(deviceType);
                    }
                }
            }
            catch (Exception e)
            {
                e.ToString();  // to stop compiler bitching
            }
        }
        #endregion

        #region Save and Load
        /// <summary>
        /// Save the template data for saveing to disk
        /// </summary>
        /// <returns>A string containing the XML</returns>
        public string SaveDeviceTemplateData()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement MainElement = xmlDoc.CreateElement("Device");
            xmlDoc.AppendChild(MainElement);
            // Builds a new document whose root is a Device element, fills it through the
            // two-argument overload and returns the serialised XML.
            SaveDeviceTemplateData(xmlDoc, MainElement);
            return xmlDoc.InnerXml;
        }

        /// <summary>
        /// Only saves the device template
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual bool SaveDeviceTemplateData(XmlDocument doc, XmlElement e)
        {
            // Save Main attributes.
            XMLHelper.SaveAttribute(ref doc, ref e, "Name", InstanceName);
            // The layout matches Save. The root carries the Name, DeviceType and ConfigDataItem
            // attributes and a UID, followed by the driver's Settings, then Communication and
            // SecondaryCommunication, then AssociatedDeviceUID.
            XMLHelper.SaveAttribute(ref doc, ref e, "DeviceType", this.GetDeviceTypeAsString());
            XMLHelper.SaveAttribute(ref doc, ref e, "ConfigDataItem", this.ConfigDataItem);
            BaseUID.SaveUIDToXML(ref doc, ref e, "UID", this.m_InstanceUID);

            // Deal with the device base.
            if (m_DeviceBase != null)
            {
                XmlElement DeviceBaseElement = doc.CreateElement("Settings");
                e.AppendChild(DeviceBaseElement);
                // The driver's Settings element is appended before the port elements, which also
                // contain a Settings child. Load and Update take the first Settings element in
                // document order, so this order must be kept.
                m_DeviceBase.SaveDeviceTemplateData(doc, ref DeviceBaseElement);
            }

            // Now comms
            ICommunicationDevice iPrimaryComms = GetCommsInterface(PortAllocation.Primary);
            if (iPrimaryComms != null)
            {
                SaveCommunicationPort(doc, e, iPrimaryComms, "Communication");
            }

            // GetCommsInterface prefers the driver's copy, so the saved ports are the ones the
            // driver actually uses.
            ICommunicationDevice iSecondaryComms = GetCommsInterface(PortAllocation.Secondary);
            if (iSecondaryComms != null)
            {
                SaveCommunicationPort(doc, e, iSecondaryComms, "SecondaryCommunication");
            }

            // Associated devices UID
            BaseUID.SaveUIDToXML(ref doc, ref e, "AssociatedDeviceUID", m_AssociatedDeviceUID);

            return true;
        }

        /// <summary>
        /// Saves the device to
        /// </summary>
        /// <returns></returns>
        public string Save()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement MainElement = xmlDoc.CreateElement("Device");
            xmlDoc.AppendChild(MainElement);
            Save(xmlDoc, MainElement);
            return xmlDoc.InnerXml;
        }

        /// <summary>
        /// Save this device to the XML document - used in backup code
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual bool Save(XmlDocument doc, XmlElement e)
        {
            // Save Main attributes.
            XMLHelper.SaveAttribute(ref doc, ref e, "Name", InstanceName);
            XMLHelper.SaveAttribute(ref doc, ref e, "DeviceType", this.GetDeviceTypeAsString());
            XMLHelper.SaveAttribute(ref doc, ref e, "ConfigDataItem", this.ConfigDataItem);
            BaseUID.SaveUIDToXML(ref doc, ref e, "UID", this.m_InstanceUID);

            // Deal with the device base.
            if (m_DeviceBase != null)
            {
                XmlElement DeviceBaseElement = doc.CreateElement("Settings");
                e.AppendChild(DeviceBaseElement);
                // The only difference from SaveDeviceTemplateData is here: the driver's full Save
                // is called instead of its template save.
                m_DeviceBase.Save(doc, ref DeviceBaseElement);
            }

            // Now comms
            ICommunicationDevice iPrimaryComms = GetCommsInterface(PortAllocation.Primary);
            if (iPrimaryComms != null)
            {
                SaveCommunicationPort(doc, e, iPrimaryComms, "Communication");
            }

            ICommunicationDevice iSecondaryComms = GetCommsInterface(PortAllocation.Secondary);
            if (iSecondaryComms != null)
            {
                SaveCommunicationPort(doc, e, iSecondaryComms, "SecondaryCommunication");
            }

            // Associated devices UID
            BaseUID.SaveUIDToXML(ref doc, ref e, "AssociatedDeviceUID", m_AssociatedDeviceUID);

            return true;
        }

        private bool SaveCommunicationPort(XmlDocument doc, XmlElement e, ICommunicationDevice iCommsDevice, string sName)
        {
            if (iCommsDevice != null)
            {
                XmlElement CommsElement = doc.CreateElement(sName);
                e.AppendChild(CommsElement);
                // Port stores GetName of the communication device, and the Type attribute below
                // stores its ToString.
                XMLHelper.SaveAttribute(ref doc, ref CommsElement, "Port", iCommsDevice.GetName());

                XmlElement SettingElement = doc.CreateElement("Settings");
                CommsElement.AppendChild(SettingElement);
                XMLHelper.SaveAttribute(ref doc, ref SettingElement, "Type", iCommsDevice.ToString());    // this calls an overidden method

                if (iCommsDevice != null)
                {
                    XMLHelper.SaveAttribute(ref doc, ref SettingElement, "BaudRate", iCommsDevice.BaudRate);
                    XMLHelper.SaveAttribute(ref doc, ref SettingElement, "DataBits", iCommsDevice.Databits);
                    XMLHelper.SaveEnumAttribute<Parity>(ref doc, ref SettingElement, "Parity", iCommsDevice.Parity);
                    XMLHelper.SaveEnumAttribute<StopBits>(ref doc, ref SettingElement, "StopBits", iCommsDevice.Stopbits);
                    XMLHelper.SaveEnumAttribute<Handshake>(ref doc, ref SettingElement, "FlowControl", iCommsDevice.FlowControl);
                    // IpAddress is written only when it is set, while MacAddress is always
                    // written. LoadCommsSettingsFromXML skips a missing IpAddress and treats a
                    // missing MacAddress as long.MinValue.
                    if (iCommsDevice.IpAddress != null)
                    {
                        XMLHelper.SaveAttribute(ref doc, ref SettingElement, "IpAddress", iCommsDevice.IpAddress.ToString());
                    }
                    XMLHelper.SaveAttribute(ref doc, ref SettingElement, "MacAddress", iCommsDevice.MacAddress);
                }
            }

            return true;
        }

        public bool Load(string XMLStr)
        {
            bool bRet = false;

            XmlDocument doc = new XmlDocument();
            // There is no try/catch, so malformed XML or a missing DeviceType or Name attribute
            // throws to the caller.
            doc.LoadXml(XMLStr);
            XmlElement rootElement = doc.DocumentElement;
            string sDeviceType = rootElement.Attributes["DeviceType"].Value;
            // The device type is applied before the UID is checked, so it changes even when the
            // XML belongs to a different device.
            this.SetDeviceTypeFromString(sDeviceType);


            // GetElementsByTagName searches all descendants. When nothing matches, the indexer
            // returns null, which the as-cast and null check handle.
            XmlElement UIDElement = rootElement.GetElementsByTagName("UID")[0] as XmlElement;
            if (UIDElement != null)
            {
                BaseUID uid = BaseUID.GenerateUIDFromXML(UIDElement);
                // Name, ConfigDataItem, the associated UID and the driver settings are loaded only
                // when the stored UID equals this instance's UID under BaseUID's == operator.
                // Otherwise false is returned.
                if (uid == this.m_InstanceUID)
                {
                    this.InstanceName = rootElement.Attributes["Name"].Value;


                    m_bConfigDataItem = XMLHelper.LoadAttribute(rootElement, "ConfigDataItem", false);

                    // Load the associated device, if this is empty leave it as is
                    XmlElement AssociatedDeviceUIDElement = rootElement.GetElementsByTagName("AssociatedDeviceUID")[0] as XmlElement;
                    // A missing AssociatedDeviceUID element leaves the current association
                    // untouched.
                    if (AssociatedDeviceUIDElement != null)
                    {
                        DeviceUID newUID = BaseUID.GenerateUIDFromXML(AssociatedDeviceUIDElement) as DeviceUID;
                        m_AssociatedDeviceUID = newUID;
                    }

                    if (m_DeviceBase != null)
                    {
                        // The first Settings element in document order is the driver's, because
                        // Save appends it before the port elements. If no driver Settings was
                        // saved, this would find the primary port's Settings instead.
                        XmlElement DeviceBaseElement = rootElement.GetElementsByTagName("Settings")[0] as XmlElement;
                        // The result is the driver's Load result. Without a driver, Load returns
                        // false even though the name and other values were applied.
                        bRet = m_DeviceBase.Load(DeviceBaseElement);
                    }
                }
            }

            return (bRet);
        }

        /// <summary>
        /// Updates the point 
        /// </summary>
        /// <param name="XMLStr"></param>
        /// <returns></returns>
        /// <exception cref="System.Exception">Thrown when a problem occurs.</exception>
        public bool Update(string XMLStr)
        {
            bool bRet = false;

            XmlDocument doc = new XmlDocument();
            // Unlike Load, no UID check is made, so the values are applied whatever UID the XML
            // carries.
            doc.LoadXml(XMLStr);
            XmlElement rootElement = doc.DocumentElement;

            // Name - only for bases for AUs we dont want to change the name as its used to draw them (and must be unique).
            if ((m_InstanceUID is BeaconDeviceUID) || (m_InstanceUID is ReportDeviceUID))
            {
                // The name is taken from the XML only for BeaconDeviceUID or ReportDeviceUID
                // instances; every other device keeps its name.
                InstanceName = rootElement.Attributes["Name"].Value;
            }

            // Type
            string sCurrentDeviceTypeString = string.Empty;
            if (DeviceType != null)
            {
                sCurrentDeviceTypeString = DeviceType.ToString();
            }
            string sNewDeviceTypeString = XMLHelper.LoadAttribute(rootElement, "DeviceType", string.Empty);
            // The type is reset only when the saved string differs from the current type's string,
            // so an unchanged type is not re-applied. A missing attribute gives an empty string,
            // which SetDeviceTypeFromString ignores.
            if (sNewDeviceTypeString != sCurrentDeviceTypeString)
            {
                SetDeviceTypeFromString(sNewDeviceTypeString);
            }
            // A missing ConfigDataItem attribute resets the flag to false.
            m_bConfigDataItem = XMLHelper.LoadAttribute(rootElement, "ConfigDataItem", false);

            // Associated device - no need to notify because user will have selected it in the navigation tree
            XmlElement AssociatedDeviceUIDElement = rootElement.GetElementsByTagName("AssociatedDeviceUID")[0] as XmlElement;
            if (AssociatedDeviceUIDElement != null)
            {
                DeviceUID newUID = BaseUID.GenerateUIDFromXML(AssociatedDeviceUIDElement) as DeviceUID;
                m_AssociatedDeviceUID = newUID;
            }

            // DeviceBase - Load the settings.
            if (m_DeviceBase != null)
            {
                XmlElement DeviceBaseElement = rootElement.GetElementsByTagName("Settings")[0] as XmlElement;
                bRet = m_DeviceBase.Load(DeviceBaseElement);
            }

            return (bRet);
        }

        /// <summary>
        /// Loads the communications settings from XML
        /// </summary>
        /// <param name="CommsElement"></param>
        /// <returns></returns>
        public bool LoadCommsSettingsFromXML(XmlElement CommsElement, PortAllocation ePortAllocation)
        {
            bool bRet = false;
            if (CommsElement != null)
            {
                // Uses the first Settings element under the given port element, and
                // GetCommsInterface chooses the port that matches ePortAllocation.
                XmlElement SettingElement = CommsElement.GetElementsByTagName("Settings")[0] as XmlElement;
                ICommunicationDevice iCommsDevice = GetCommsInterface(ePortAllocation);
                try
                {
                    if (iCommsDevice != null && SettingElement != null)
                    {
                        bool bChanged = false;
                        // Missing attributes fall back to 9600 baud, 8 data bits, no parity, one
                        // stop bit and no flow control. An element that omits a value therefore
                        // resets that setting rather than leaving it as it was.
                        int nNewBaudRate = XMLHelper.LoadAttribute(SettingElement, "BaudRate", 9600);
                        if( nNewBaudRate != iCommsDevice.BaudRate)
                        {
                            iCommsDevice.BaudRate = nNewBaudRate;
                            bChanged = true;
                        }

                        int nNewDataBits = XMLHelper.LoadAttribute(SettingElement, "DataBits", 8);
                        if (nNewDataBits != iCommsDevice.Databits)
                        {
                            iCommsDevice.Databits = nNewDataBits;
                            bChanged = true;
                        }

                        // Each enum attribute is read twice, once to compare with the port and
                        // once to assign.
                        if (XMLHelper.LoadEnumAttribute<Parity>(SettingElement, "Parity", Parity.None) != iCommsDevice.Parity)
                        {
                            iCommsDevice.Parity = XMLHelper.LoadEnumAttribute<Parity>(SettingElement, "Parity", Parity.None);
                            bChanged = true;
                        }
                        if (XMLHelper.LoadEnumAttribute<StopBits>(SettingElement, "StopBits", StopBits.One) != iCommsDevice.Stopbits)
                        {
                            iCommsDevice.Stopbits = XMLHelper.LoadEnumAttribute<StopBits>(SettingElement, "StopBits", StopBits.One);
                            bChanged = true;
                        }
                        if (XMLHelper.LoadEnumAttribute<Handshake>(SettingElement, "FlowControl", Handshake.None) != iCommsDevice.FlowControl)
                        {
                            iCommsDevice.FlowControl = XMLHelper.LoadEnumAttribute<Handshake>(SettingElement, "FlowControl", Handshake.None);
                            bChanged = true;
                        }

                        string sIpAddress = XMLHelper.LoadAttribute(SettingElement, "IpAddress", string.Empty, false);
                        // An IP address is applied only when it is present and parses. bChanged is
                        // then set even if the address equals the current one.
                        if (!string.IsNullOrEmpty(sIpAddress))
                        {
                            System.Net.IPAddress ipAddress = null;
                            if (System.Net.IPAddress.TryParse(sIpAddress, out ipAddress))
                            {
                                iCommsDevice.IpAddress = ipAddress;
                                bChanged = true;
                            }
                        }

                        long nMacAddress = XMLHelper.LoadAttribute(SettingElement, "MacAddress", long.MinValue);
                        // long.MinValue marks a missing MacAddress, in which case the port's value
                        // is left unchanged.
                        if (nMacAddress != long.MinValue)
                        {
                            iCommsDevice.MacAddress = nMacAddress;
                            bChanged = true;
                        }

                        // SetDataRate and SetSerialPortSettings act on the primary port field
                        // m_iCurrentCommsDevice, so they are only called for the primary port,
                        // using the values just loaded.
                        if (ePortAllocation == PortAllocation.Primary)
                        {
                            SetDataRate(nNewBaudRate);
                            SetSerialPortSettings(
                                iCommsDevice.BaudRate, 
                                iCommsDevice.Databits, 
                                iCommsDevice.Parity,
                                iCommsDevice.Stopbits, 
                                PortSettings.CombineDataParityStop(
                                    iCommsDevice.Databits, 
                                    iCommsDevice.Parity,
                                    iCommsDevice.Stopbits
                                    ));
                        }

                        if (bChanged)
                        {
                            // One property update with null properties is broadcast for all the
                            // changes. Any exception here or above is logged, and bRet stays false
                            // because it is set only after this point.
                            m_DeviceBase.BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(m_InstanceUID, null));
                        }

                        bRet = true;
                    }

                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e.ToString());
                }
            }

            return (bRet);
        }


        /// <summary>
        /// Save writes this flag, and Load and Update read it back with a default of false.
        /// </summary>
        public bool ConfigDataItem
        {
            get
            {
                return (m_bConfigDataItem);
            }
            set
            {
                m_bConfigDataItem = value;
            }
        }
        #endregion


        #region Publish Alarms
        /// <summary>
        /// 
        /// </summary>
        /// <param name="alarmUID"></param>
        /// <param name="eDeviceAlarmState"></param>
        public void PublishAlarm(DeviceAlarms alarmUID, DeviceAlarmState eDeviceAlarmState)
        {
            if(m_DeviceBase != null)
            {
                // Alarms are published by the driver. Without a driver the alarm is dropped.
                m_DeviceBase.PublishAlarm(alarmUID, eDeviceAlarmState);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="alarmUID"></param>
        /// <param name="eDeviceAlarmState"></param>
        public void PublishAlarm(DeviceAlarms alarmUID, DeviceAlarmState eDeviceAlarmState, List<string> sParams)
        {
            if (m_DeviceBase != null)
            {
                m_DeviceBase.PublishAlarm(alarmUID, eDeviceAlarmState, sParams);
            }
        }
        #endregion

        #region Publish Events
        /// <summary>
        /// 
        /// </summary>
        /// <param name="eventUID"></param>
        /// <param name="sParams"></param>
        public void PublishEvent(DeviceEvents eventUID, List<string> sParams)
        {
            if (m_DeviceBase != null)
            {
                // Events are also published by the driver, and are dropped silently when there is
                // none.
                m_DeviceBase.PublishEvent(eventUID, sParams);
            }
        }
        #endregion

        public Dictionary<DeviceCapability, DeviceCapabilityStatus> GetDeviceOperationalStatus()
        {
            // An empty dictionary, not null, is returned when there is no driver.
            Dictionary<DeviceCapability, DeviceCapabilityStatus> dOperationalCapabilityStatus = new Dictionary<DeviceCapability, DeviceCapabilityStatus>();

            if (m_DeviceBase != null)
            {
                dOperationalCapabilityStatus = m_DeviceBase.GetDeviceOperationalStatus();
            }

            return dOperationalCapabilityStatus;
        }

        #region IDevice Publish Device Properties
        public void BroadcastProperties()
        {
            if (m_DeviceBase != null)
            {
                // Asks the driver to send its current properties again; without a driver this does
                // nothing.
                m_DeviceBase.ReBroadcastDeviceProperties();
            }
        }

        public void BroadcastDevicePropertyUpdate(DevicePropertyUpdateEventArgs devicePropertyupdateEventArgs)
        {
            if (m_DeviceBase != null)
            {
                m_DeviceBase.BroadcastDevicePropertyUpdate(devicePropertyupdateEventArgs);
            }
        }
        #endregion

        #region IDevice Aiding Replication
        /// <summary>
        /// Devices can cahce like observations (position)
        /// Those observations can be cached from Acoustic RT's whilst things like Survey RT's and USBLs use them.
        /// The replication is driven by the receiving device.
        /// </summary>
        /// <param name="iDevice"></param>
        public void AddAidingDevice(IDevice iDevice)
        {
            if( m_DeviceBase != null )
            {
                // The aiding and broadcaster lists live in the driver, so devices added before
                // CreateDevice are not kept for a later driver.
                m_DeviceBase.AddAidingDevice(iDevice);
            }
        }

        public void AddObservationBroadcasterDevice(IDevice txDevice)
        {
            if (m_DeviceBase != null)
            {
                m_DeviceBase.AddObservationBroadcasterDevice(txDevice);
            }
        }

        public void RemoveObservationBroadcasterDevice(IDevice txDevice)
        {
            if (m_DeviceBase != null)
            {
                m_DeviceBase.RemoveObservationBroadcasterDevice(txDevice);
            }
        }

        /// <summary>
        /// Get an aiding device for replication
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public IDevice GetAidingDevice(Type t)
        {
            IDevice iRet = null;
            if (m_DeviceBase != null)
            {
                // Returns null without a driver.
                iRet = m_DeviceBase.GetAidingDevice(t);
            }

            return ( iRet );
        }

        #endregion

}
