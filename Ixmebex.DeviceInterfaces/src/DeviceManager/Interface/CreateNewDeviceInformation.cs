/*
 * Carries the choices made when asking for a new device: the type to create, up to two port names,
 * whether an associated device is wanted and of which type, and the IsStandaloneLodestar flag. The
 * constructor fixes every value except AssociatedDeviceUID, which the caller sets afterwards when
 * an associated device is to be created. The class is marked Serializable so instances can be
 * serialized.
 */
using System;

namespace DeviceManager.Interface
{
    /// <summary>
    /// Contains the Type and Ports to use when creating a new Device
    /// </summary>
    [Serializable]
    public class CreateNewDeviceInformation
    {
        private Type m_AssociatedDeviceType;
        private Ixmebex.UID.DeviceUID m_AssociatedDeviceUID;
        private Type m_DeviceTypeToCreate;
        private bool m_bIsLodestarTransceiver;
        private bool m_bIsStandaloneLodestar;
        /// <summary>
        /// The constructor always replaces these string.Empty initialisers, so a null port argument
        /// leaves Port0 or Port1 null.
        /// </summary>
        private string m_sPortToUse0 = string.Empty;
        private string m_sPortToUse1 = string.Empty;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceType">device to create</param>
        /// <param name="sPortName0">port 0 to use</param>
        /// <param name="sPortName1">port 1 to use</param>
        /// <param name="bHasAssociatedDevice">indicates the device has an associated device</param>
        /// <param name="isStandaloneLodestar">indicates standalone lodestar</param>
        /// <param name="associatedDeviceType">device type that is associated to deviceType</param>
        public CreateNewDeviceInformation(Type deviceType,string sPortName0,string sPortName1,bool bHasAssociatedDevice, bool isStandaloneLodestar = false ,Type associatedDeviceType = null)
        {
            m_DeviceTypeToCreate = deviceType;
            m_sPortToUse0 = sPortName0;
            m_sPortToUse1 = sPortName1;
            // The bHasAssociatedDevice argument is kept in m_bIsLodestarTransceiver, and that
            // field is what HasAssociatedDevice returns; no other member writes it.
            m_bIsLodestarTransceiver = bHasAssociatedDevice;
            // associatedDeviceType defaults to null when omitted, so AssociatedDeviceType is null
            // unless the caller names one, whatever the bHasAssociatedDevice flag says.
            m_AssociatedDeviceType = associatedDeviceType;
            m_bIsStandaloneLodestar = isStandaloneLodestar;
        }

        /// <summary>
        /// Readonly property to determine if device should be a standalone lodestar (no beacon/lrt/obctriton behind Lodestar)
        /// </summary>
        public bool IsStandaloneLodestar
        {
            get { return m_bIsStandaloneLodestar; }
        }

        /// <summary>
        /// Readonly property to determine what the associated device type is
        /// </summary>
        public Type AssociatedDeviceType
        {
            get { return m_AssociatedDeviceType; }
        }

        /// <summary>
        /// Readonly property to get the device type to create
        /// </summary>
        public Type DeviceType
        {
            get { return m_DeviceTypeToCreate; }
        }

        /// <summary>
        /// Readonly property to get the port 0 to use
        /// </summary>
        public String Port0
        {
            get { return m_sPortToUse0; }
        }

        /// <summary>
        /// Readonly property to get the port 1 to use 
        /// </summary>
        public String Port1
        {
            get { return m_sPortToUse1; }
        }

        /// <summary>
        /// does the device want to create an associated device such as OBC or LRT
        /// </summary>
        public bool HasAssociatedDevice
        {
            get { return m_bIsLodestarTransceiver; }
        }

        /// <summary>
        /// get/set the associated device uid to create. Default value is null. This value will 
        /// only be used if HasAssociateDevice is true.
        /// </summary>
        public Ixmebex.UID.DeviceUID AssociatedDeviceUID
        {
            // The constructor does not set this value; the caller assigns it after construction.
            get { return m_AssociatedDeviceUID; }
            set { m_AssociatedDeviceUID = value; }
        }
    }
}
