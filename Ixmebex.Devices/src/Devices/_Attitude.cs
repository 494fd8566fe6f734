/*
 * Registers the attitude device plugin and the wrapper device it creates. _Attitude holds the full
 * list of attitude driver classes, but offers only Lodestar and SON2 unless the product settings
 * allow third-party attitude sensors. Each Realize call builds an AttitudeImpl. AttitudeImpl is a
 * generic Device that gets its concrete attitude driver from SetDeviceType and forwards every
 * IAttitude property to that driver, answering with fixed defaults while no driver is set. A
 * device type must be set before property writes take effect, because setters on an empty wrapper
 * discard their values.
 */
using System;


using Ixmebex.UID;
using Ixmebex.Communication;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.AttitudeInterface;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.Helpers;
using Ixmebex;

namespace Devices
{
    namespace Attitude
    {
        [Serializable]
        public class _Attitude : global::Ixmebex.FusionPlugin
        {
            public _Attitude()
            {
                Name = "Attitude";

                // The full driver list, offered only when third-party attitude is supported; the
                // order here is the order callers receive.
                m_AvailablePluginType = new Type[]{
                                                    typeof(Lodestar), 
                                                    typeof(SON2), 
                                                    typeof(TSS.TSS1), 
                                                    typeof(TSS.TSS2),
                                                    typeof(TSS.TSS3), 
                                                    typeof(R2Sonic.EM1000),
                                                    typeof(R2Sonic.EM3000),
                                                    typeof(Javad),
                                                    typeof(Phins.PRDID),
                                                    typeof(Phins.Octans.PHOCT),
                                                    typeof(Phins.Octans.OCTANS_STD1),
                                                    typeof(PASHR_TSS),
                                                    typeof(PASHR_TateBryant),
                                                    typeof(Phins.Octans.PSXN)
                                                  };
            }

            /// <summary>
            /// Returns the m_AvailablePluginType array itself when
            /// ProductSettings.SupportsThirdPartyAttitude() is true. Otherwise it returns a new
            /// two-element array with only Lodestar and SON2.
            /// </summary>
            public override Type[] GetAvailablePluginTypes(bool bReturnAllPluginType = false)
            {
                Type[] types;

                if (global::Ixmebex.ProductSettings.SupportsThirdPartyAttitude())
                {
                    types = m_AvailablePluginType;
                }
                else
                {
                    types = new Type[] { typeof(Lodestar), typeof(SON2) };
                }
                return types;
            }

			 /// <summary>
			 /// Returns a new AttitudeImpl with no driver attached; a driver is added only through
			 /// SetDeviceType.
			 /// </summary>
			 public override global::Ixmebex.FusionInstance Realize()
            {
                return new AttitudeImpl();
            }

            /// <summary>
            /// Like the parameterless overload, this returns a driverless AttitudeImpl, and the
            /// requested type is not applied here.
            /// </summary>
            public override global::Ixmebex.FusionInstance Realize(Type type)
            {
                return new AttitudeImpl();
            }

            /// <summary>
            /// Returns null when InstanceUID is null or when the constructor throws. In the second
            /// case the exception text is written with WindowsEvent.Log instead of being rethrown.
            /// </summary>
            public override global::Ixmebex.FusionInstance Realize(DeviceUID InstanceUID)
            {
                AttitudeImpl instance = null;
                try
                {
                    if (InstanceUID != null)
                        instance = new AttitudeImpl(InstanceUID);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e.ToString());
                }
                return instance;
            }
        }

         /// <summary>
         /// Wrapper device whose IAttitude members all delegate to the driver held in m_Attitude.
         /// </summary>
         class AttitudeImpl : Device, IAttitude
        {
            /// <summary>
            /// The concrete driver created by SetDeviceType. It is null until then, and every
            /// property below falls back to a fixed default while it is null.
            /// </summary>
            private IAttitude m_Attitude;

            public AttitudeImpl()
            {
                this.m_Attitude = null;
            }

            /// <summary>
            /// Like the parameterless constructor, this leaves m_Attitude null, so a type must
            /// still be set through SetDeviceType.
            /// </summary>
            public AttitudeImpl(DeviceUID InstanceUID) : base(InstanceUID) { }

            /// <summary>
            /// Every new wrapper gets a PitchRollDeviceUID built with 0.
            /// </summary>
            public override DeviceUID CreateUID()
            {
                return new PitchRollDeviceUID(0);
            }

            /// <summary>
            /// Apply always reports success, and Reset returns null.
            /// </summary>
            public override bool Apply()
            {
                return true;
            }

            public override DeviceProperties Reset()
            {
                return null;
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

            public override void SetProperties(DeviceProperties deviceProperties)
            {

            }

            /// <summary>
            /// Reads false and discards writes until a driver exists.
            /// </summary>
            public bool UseHeadingFlag
            {
                get
                {
                    bool b = false;
                    if (this.m_Attitude != null)
                        b = this.m_Attitude.UseHeadingFlag;
                    return b;
                }

                set
                {
                    if (this.m_Attitude != null)
                        this.m_Attitude.UseHeadingFlag = value;
                }
            }

            /// <summary>
            /// With no driver, UseMessageTime and UseHeading read true, while the other flags read
            /// false.
            /// </summary>
            public bool UseMessageTime
            {
                get
                {
                    bool b = true;
                    if (this.m_Attitude != null)
                        b = this.m_Attitude.UseMessageTime;
                    return b;
                }

                set
                {
                    if (this.m_Attitude != null)
                        this.m_Attitude.UseMessageTime = value;
                }
            }

            public bool MessageContainsUtcTime
            {
                get
                {
                    bool b = false;
                    if (this.m_Attitude != null)
                        b = this.m_Attitude.MessageContainsUtcTime;
                    return b;
                }

                set
                {
                    if (this.m_Attitude != null)
                        this.m_Attitude.MessageContainsUtcTime = value;
                }
            }

            /// <summary>
            /// Defaults to true without a driver, so a heading is treated as wanted until a driver
            /// answers otherwise.
            /// </summary>
            public bool UseHeading
            {
                get
                {
                    bool b = true;
                    if (this.m_Attitude != null)
                        b = this.m_Attitude.UseHeading;
                    return b;
                }

                set
                {
                    if (this.m_Attitude != null)
                        this.m_Attitude.UseHeading = value;
                }
            }

            /// <summary>
            /// Read-only, because whether a heading exists is decided by the driver.
            /// </summary>
            public bool HasHeading
            {
                get
                {
                    bool b = false;
                    if (this.m_Attitude != null)
                        b = this.m_Attitude.HasHeading;
                    return b;
                }
            }

            /// <summary>
            /// Both standard deviations read 0 and discard writes while no driver is set.
            /// </summary>
            public double HeadingSD
            {
                get
                {
                    double d = 0;
                    if (this.m_Attitude != null)
                        d = this.m_Attitude.HeadingSD;
                    return d;
                }

                set
                {
                    if (this.m_Attitude != null)
                    {
                        this.m_Attitude.HeadingSD = value;
                    }
                }
            }

            public double AttitudeSD
            {
                get
                {
                    double d = 0;
                    if (this.m_Attitude != null)
                        d = this.m_Attitude.AttitudeSD;
                    return d;
                }

                set
                {
                    if (this.m_Attitude != null)
                    {
                        this.m_Attitude.AttitudeSD = value;
                    }
                }
            }

            /// <summary>
            /// Returns the concrete driver's runtime type, or null before SetDeviceType has created
            /// a driver.
            /// </summary>
            protected override Type GetDeviceType()
            {
                Type type = null;
                if (this.m_Attitude != null)
                    type = this.m_Attitude.GetType();
                return type;
            }

            /// <summary>
            /// Ignores the Autodetect type. It also keeps the current driver when the requested
            /// type already matches, so repeating the same type neither rebuilds the driver nor
            /// fires the ready delegate again. Otherwise CreateDevice builds a new driver; if the
            /// result does not implement IAttitude, the as-cast leaves m_Attitude null and no ready
            /// event fires. The method always returns true.
            /// </summary>
            public override bool SetDeviceType(Type AttitudeType)
            {
                if (AttitudeType != typeof(Autodetect))
                {
                    if (this.m_Attitude == null || this.m_Attitude.GetType() != AttitudeType)
                    {
                        this.m_Attitude = CreateDevice(AttitudeType) as IAttitude;
                        // The ready notification carries the instance UID, the result of
                        // GetPropertiesCopy and the device observables, so listeners see the new
                        // driver's setup.
                        if (this.m_Attitude != null)
                            m_DeviceInstanceReadyDelegate.Fire(this, new DeviceInstanceReadyEventArgs(m_InstanceUID, GetPropertiesCopy(), GetDeviceObservables()));
                    }
                }
                return true;
            }
        }

        
    }
}
