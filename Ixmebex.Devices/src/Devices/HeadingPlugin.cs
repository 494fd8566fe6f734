/*
 * Registers the heading devices as a selectable plugin and supplies the device object that stands
 * in for whichever heading sensor is chosen. _Heading lists the four decoder types and always
 * realises a HeadingImpl. HeadingImpl starts with no concrete decoder and creates one when
 * SetDeviceType is given a type other than Autodetect. HeadingSD and GetDeviceType are passed
 * through to that decoder, and give 0.0 and null while none exists.
 */
using System;
using System.ComponentModel;

using Ixmebex.DeviceManager;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Generic.DataTypes;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.HeadingInterface;
using Ixmebex;
namespace Devices
{
    /// <summary>
    /// Plugin entry named "Heading", whose type list is exactly what GetAvailablePluginTypes
    /// returns.
    /// </summary>
    [Serializable]
    public class _Heading : FusionPlugin, IDisposable
    {
        #region Constructors
        public _Heading()
            : base()
        {
            Name = "Heading";
            // A decoder type appears in GetAvailablePluginTypes only if it is listed in this
            // array.
            m_AvailablePluginType = new Type[] {            typeof(NMEA), 
                                                            typeof(SGBrown_Ascii),
                                                            typeof(SGBrown_Binary),
                                                            typeof(RobertsonSKR82)
                                               };
        }

        #endregion

        #region IDisposable

        void IDisposable.Dispose()
        {
            
        }

        #endregion

        #region FusionPlugin

        /// <summary>
        /// Returns the same array on every call, whatever bReturnAllPluginType is.
        /// </summary>
        public override System.Type[] GetAvailablePluginTypes(bool bReturnAllPluginType = false )
        {
            return(m_AvailablePluginType);
        }

        /// <summary>
        /// Will create a Heading autodetect with invalid UID.
        /// </summary>
        /// <returns></returns>
        public override FusionInstance Realize()
        {
            return new HeadingImpl();
        }

        /// <summary>
        /// Will create a Heading of type "type", with invalid UID.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override FusionInstance Realize(Type type)
        {
            // The type argument is not used, because the concrete decoder is created only by
            // HeadingImpl.SetDeviceType.
            return new HeadingImpl();
        }

        /// <summary>
        /// Wil return a Heading with specific aboveUID
        /// </summary>
        /// <param name="InstanceUID"></param>
        /// <returns></returns>
        public override FusionInstance Realize(DeviceUID InstanceUID)
        {
            // Returns null for a null UID or when construction throws, and the exception is
            // logged.
            FusionInstance instance = null;

            try
            {
                if (InstanceUID != null)
                {
                    instance = new HeadingImpl(InstanceUID);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e.ToString());
            }

            return instance;
        }
        #endregion
    }

    /// <summary>
    /// Device wrapper that owns at most one concrete heading decoder in m_Heading and forwards that
    /// decoder's standard deviation.
    /// </summary>
    [Serializable]
    public class HeadingImpl : Device, IHeading
    {
        #region Constructors


        public HeadingImpl() :
            base()
        {
            m_Heading = null;
        }

        /// <summary>
        /// This constructor also leaves m_Heading null until SetDeviceType is called.
        /// </summary>
        public HeadingImpl(DeviceUID InstanceUID)
            : base(InstanceUID)
        {}
        #endregion

        #region Device
        /// <summary>
        /// Returns null, and Apply below always reports success, because the wrapper itself holds
        /// no settings.
        /// </summary>
        public override DeviceProperties Reset()
        {
            return null;
        }

        public override bool Apply()
        {
            return true;
        }

        public override void Ignore()
        {
            
        }
        public override void Retry()
        {

        }
        public override void Fail()
        {

        }
        #endregion

        #region Utilities
        /// <summary>
        /// Every wrapper receives a new TYPE_1 heading UID.
        /// </summary>
        public override DeviceUID CreateUID()
        {
            return new HeadingDeviceUID(UIDType.TYPE_1);
        }

        public override void SetProperties(DeviceProperties deviceProperties)
        {
        }

        [CategoryAttribute("Heading"),
        DescriptionAttribute("Current"),
        ReadOnlyAttribute(true)]
        public virtual double Heading
        {
            get
            {
                // Always 0.0, because headings leave the decoders as observations, not through
                // this property.
                return 0.0;

            }
            set
            {
            }
        }

        /// <summary>
        /// Reads as 0.0 and discards writes while no decoder exists.
        /// </summary>
        public double HeadingSD
        {
            get
            {
                double retVal = 0.0;

                if (m_Heading != null)
                    retVal = m_Heading.HeadingSD;

                return retVal;
            }
            set
            {
                if (m_Heading != null)
                    m_Heading.HeadingSD = value;
            }
        }

        /// <summary>
        /// Null until a decoder has been created by SetDeviceType.
        /// </summary>
        protected override Type GetDeviceType()
        {
            Type retVal = null;

            if (m_Heading != null)
                retVal = m_Heading.GetType();

            return retVal;
        }

        public override bool SetDeviceType(Type HeadingType)
        {
            // Autodetect is ignored: no decoder is created or shut down, and the result is still
            // true.
            if (HeadingType != typeof(Autodetect))
            {
                // The current decoder is shut down only when the requested type differs, and all
                // four listed types derive from Device_Communicable.
                if (m_Heading != null && m_Heading.GetType() != HeadingType)
                    (m_Heading as Device_Communicable).ShutDown();

                if (m_Heading == null || m_Heading.GetType() != HeadingType)
                {
                    // The result becomes the decoder only if it implements IHeading; otherwise
                    // m_Heading becomes null and the ready event is not fired.
                    m_Heading = CreateDevice(HeadingType) as IHeading;

                    // Fire that the device information is ready now type has been determined
                    //
                    if (m_Heading != null)
                        m_DeviceInstanceReadyDelegate.Fire(this, new DeviceInstanceReadyEventArgs(m_InstanceUID, GetPropertiesCopy(), GetDeviceObservables()));
                }
            }
            // Always true, even when no decoder was created.
            return true;
        }

        #endregion

        #region Member variables
        /// <summary>
        /// The concrete decoder, which stays null until SetDeviceType receives a type other than
        /// Autodetect.
        /// </summary>
        private IHeading m_Heading;
        #endregion

     }
}
