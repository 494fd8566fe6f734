/*
 * Wraps an alarm-report device behind the IALR interface, forwarding each IALR call to the inner
 * m_ALR. SetDeviceType creates m_ALR from a type, and it stays null until then. While m_ALR is
 * null, property getters return null, Apply returns false, and transmit and subscription calls do
 * nothing. GetDefaultProperties and SetProperties assume the inner device is an NMEA_AlarmReport.
 * AssociateDevice records the partner's UID, and SetDeviceType announces a newly created inner
 * device through m_DeviceInstanceReadyDelegate.
 */
using System;
using System.ComponentModel;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ALRInterface;
using Ixmebex.UID;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Devices;
using System.Xml.Serialization;

namespace Ixmebex.Devices
{
    [Serializable()]
    public class AlarmReportImpl : Device, IALR
    {
        /// <summary>
        /// The inner device that does the real work. It is null until SetDeviceType creates one and
        /// is replaced when a different type is set.
        /// </summary>
        IALR m_ALR = null;

        /// <summary>
        /// Construtors required for serialization - do not delete even if not called
        /// </summary>
        public AlarmReportImpl() : base() { }

        /// <summary>
        /// Object constructor
        /// </summary>
        public AlarmReportImpl(DeviceUID InstanceUID):base(InstanceUID) { }

        /// <summary>
        /// This method returns a reference to the current properties.
        /// The reference must be used to modify any values then apply these
        /// properties by calling Apply.
        /// </summary>
        /// <returns></returns>
        public ALRProperties GetALRProperties()
        {
            // Returns the inner device's live current set, or null when there is no inner device.
            ALRProperties rProperties = null;

            if (m_ALR != null)
            {
                rProperties = m_ALR.GetALRProperties();
            }
            return rProperties;
        }

        /// <summary>
        /// Gets a copy of the current properties.
        /// Properties will not be modified by this copy.
        /// </summary>
        /// <returns></returns>
        public ALRProperties GetALRPropertiesCopy()
        {
            ALRProperties rProperties = null;

            if (m_ALR != null)
            {
                rProperties = m_ALR.GetALRPropertiesCopy();
            }
            return rProperties;
        }

		/// <summary>
		/// Returns default values
		/// </summary>
		/// <returns></returns>
		public override T GetDefaultProperties<T>()
        {
            // Throws NullReferenceException when m_ALR is not an NMEA_AlarmReport, because the
            // as-cast then gives null.
            if (m_ALR == null)
            {
                return default(T);
            }
            return (m_ALR as NMEA_AlarmReport).GetDefaultProperties<T>();
        }

        /// <summary>
        /// Method to transmit articfical telegrams
        /// </summary>
        /// <param name="sData"></param>
        public void TransmitData(string sData)
        {
            // Drops the text without notice when there is no inner device. Otherwise the inner
            // device's TransmitData does the framing and sending.
            if (m_ALR != null)
            {
                m_ALR.TransmitData(sData);
            }
        }

        /// <summary>
        /// Used to subscribe to IALR data
        /// </summary>
        /// <param name="handler"></param>
        public void SubscribeTo_ALRData(BaseSuperDelegate handler)
        {
            // With no inner device the handler is not stored anywhere, so subscribing only takes
            // effect after SetDeviceType has created one.
            if (m_ALR != null)
            {
                m_ALR.SubscribeTo_ALRData(handler);
            }
        }

        /// <summary>
        /// Used to Unsubscribe from IALR data
        /// </summary>
        /// <param name="handler"></param>
        public void UnSubscribeTo_ALRData(BaseSuperDelegate handler)
        {
            if (m_ALR != null)
            {
                m_ALR.UnSubscribeTo_ALRData(handler);
            }
        }

        public override DeviceProperties Reset()
        {
            // Returns null instead of a properties set, and nothing is reset.
            return null;
        }

        /// <summary>
        /// Apply Properties to the Device
        /// </summary>
        public override bool Apply()
        {
            bool bReturn = false;

            if (m_ALR != null)
            {
                // Returns the inner device's Apply result, or false when there is no inner device.
                bReturn = m_ALR.Apply();
            }

            return bReturn;
        }

        /// <summary>
        /// Not Support property yet, does nothing
        /// </summary>
        public override void Ignore() { }

        /// <summary>
        /// Not Support property yet, does nothing
        /// </summary>
		public override void Retry() { }

        /// <summary>
        /// Not Support property yet, does nothing
        /// </summary>
        public override void Fail() { }

        /// <summary>
        /// Creates a UID for this device
        /// </summary>
        /// <returns></returns>
        public override DeviceUID CreateUID()
        {
            return new AlarmReportDeviceUID(UIDType.BaseUID);
        }

        /// <summary>
        /// This is obsolete use GetDesiredProperties to get a data structure that can be modified than apply changes.
        /// Please do not use this method all new instument should support GetLatestAsynchronousPropertyChange().
        /// </summary>
        /// <param name="deviceProperties"></param>
        public override void SetProperties(DeviceProperties deviceProperties)
        {
            // A null m_ALR skips the call. An inner device that is not an NMEA_AlarmReport makes
            // the as-cast null, and the call then throws.
            if (m_ALR != null)
            {
                (m_ALR as NMEA_AlarmReport).SetProperties(deviceProperties);
            }
        }

        /// <summary>
        /// Returns the type of this device
        /// </summary>
        [ReadOnly(true),Category("NMEA_AlarmReport"),Description("Current")]
        protected override Type GetDeviceType()
        {
            // Reports the inner device's runtime type, or null before SetDeviceType has created
            // one.
            Type deviceType = null;
            if (m_ALR != null)
            {
                deviceType = m_ALR.GetType();
            }
            return deviceType;
        }

        /// <summary>
        /// This is called before SetDeviceType so that the
        /// device can do any necessary pre processing before
        /// the implementation is changed.
        /// </summary>
        /// <param name="deviceToAssociate"></param>
        /// <returns></returns>
        public override bool AssociateDevice(IDevice deviceToAssociate)
        {
            // A null partner clears the stored UID. Both branches return true, and the base
            // AssociateDevice runs in either case after the UID is stored.
            bool associationSuccessful = false;

            if (deviceToAssociate != null)
            {
                m_AssociatedDeviceUID = deviceToAssociate.UID;
                associationSuccessful = true;
            }
            else
            {
                m_AssociatedDeviceUID = null;
                associationSuccessful = true;
            }

            base.AssociateDevice(deviceToAssociate);

            return associationSuccessful;
        }

        /// <summary>
        /// This method sets the implementation of this device. All method must re-implemented the Device base class
        /// and call m_Device.Method() for it to function correctly.
        /// </summary>
        /// <param name="type">The type of implementation the device should follow.</param>
        /// <returns></returns>
        public override bool SetDeviceType(Type type)
        {
            // Autodetect is not a concrete type, so the request is ignored and the current inner
            // device is kept.
            if (type != typeof(Autodetect))
            {
                // Forward destroy the current instance of m_ALR
                if ((m_ALR != null) && (m_ALR.GetType() != type))
                {
                    (m_ALR as Device_Communicable).ShutDown();
                }

                // Create a new m_ALR is the class type is incorrect or we have not got an instance of a class
                if ((m_ALR == null) || (m_ALR.GetType() != type))
                {
                    // CreateDevice builds the inner device for the given type. The cast throws
                    // InvalidCastException if the object it returns does not implement IALR.
                    m_ALR = (IALR)CreateDevice(type);
                    if (m_ALR != null)
                    {
                        // Listeners are told only when a new inner device exists. They receive
                        // this wrapper's UID together with the properties and observables now read
                        // through it.
                        m_DeviceInstanceReadyDelegate.Fire(this, new DeviceInstanceReadyEventArgs(m_InstanceUID, GetPropertiesCopy(), GetDeviceObservables()));
                    }
                }
            }

            // Always returns true, including for Autodetect and when CreateDevice returns null.
            return true;
        }
    }
}
