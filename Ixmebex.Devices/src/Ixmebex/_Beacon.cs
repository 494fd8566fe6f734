/*
 * Publishes the beacon and transponder models the product may work with, and builds beacon
 * instances for the host framework. Two listing methods walk a fixed chain of checks against the
 * shared static ProductSettings and read it afresh on every call. One returns descriptive entries
 * with a display name and a category, the other returns bare types and can ignore the settings.
 * The Realize overloads return a BeaconImpl, either new or rebuilt from a DeviceUID; the restore
 * path logs any construction failure and returns null instead of throwing. The constructor fills
 * the full model type array once, independent of any settings.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using Ixmebex.UID;
using Devices;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Devices;

#endregion // Using Directives

#region Type Aliases

#endregion

namespace Ixmebex
{
    /// <summary>
    /// Plugin for the beacon device family. Nothing it lists is cached: each listing is rebuilt
    /// from ProductSettings on every call, so a settings change takes effect on the next call
    /// without creating a new plugin.
    /// </summary>
    [Serializable()]
    public class _Beacon : FusionPlugin
    {
        #region Construction

        /// <summary>
        /// Sets the plugin's name and its complete model catalogue. Both are fixed when the plugin
        /// is constructed and do not depend on product settings.
        /// </summary>
        public _Beacon() : base()
        {
            Name = "Beacon";

            // Holds every beacon model class, NanoTransponder among them, which neither listing
            // method below returns. The listing methods build their own results and never read
            // this array.
            m_AvailablePluginType = new Type[]
            {
                typeof(Compatt6), typeof(Compatt5), typeof(DPT), typeof(DPTi), typeof(DPT_6G), 
                typeof(DPTi_6G), typeof(GyroCompatt5), typeof(GyroCompatt6), typeof(WSM), typeof(WSM6), 
                typeof(WMT), typeof(NanoResponder), typeof(HPR), typeof(RovNav6Beacon), typeof(AODC),
                typeof(AvTrak2), typeof(AvTrak6), typeof(SST), typeof(Marker6), typeof(PGT), typeof(PVT), 
                typeof(WSM6Plus), typeof(OBC), typeof(WRT), typeof(Compatt6Mega), typeof(PGT6), 
                typeof(NanoTransponder), typeof(NanoTransponderV2), typeof(AvTrak6Nano), typeof(LRT), typeof(SST6), 
                typeof(RT_6), typeof(RT_6_6000), typeof(SixGOemModem)
            };

        }

        #endregion // Construction

        #region Overrides of Fusion<T>

        #region Overrides of Plugin<T>

        /// <summary>
        /// Returns a collection of device types that this plugin supports
        /// </summary>
        /// <returns>A collection of device types (<see cref="Ixmebex.FusionPluginInformation"/>) that the plugin supports</returns>
        public override List<Ixmebex.FusionPluginInformation> AvailableDeviceTypes()
        {
            // A new list is built on every call, so the caller owns the result and can change it
            // without affecting later calls.
            List<Ixmebex.FusionPluginInformation> types = new List<Ixmebex.FusionPluginInformation>();

            if (types != null)
            {
                // Add the supported types only
                if (Ixmebex.ProductSettings.SupportsCompatt6Beacons)
                {
                    // Each entry pairs a model class with its display name, a one-item category
                    // list, and a boolean fourth argument that is passed as written. The category
                    // is always Telemetry Transceiver. Entries follow the order of these checks,
                    // so if only Compatt 6 and RT 6 support are enabled, the result is Compatt 6,
                    // RT 6, RT 6-6000 (LMF).
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(Compatt6), "Compatt 6", new List<string>() { "Telemetry Transceiver" }, true));
                }

                if (Ixmebex.ProductSettings.SupportsCompatt5Beacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(Compatt5), "Compatt 5", new List<string>() { "Telemetry Transceiver" }, false));
                }

                if (Ixmebex.ProductSettings.SupportsDPTBeacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(DPT), "DPT 5", new List<string>() { "Telemetry Transceiver" }, false));
                }

                if (Ixmebex.ProductSettings.SupportsDPTiBeacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(DPTi), "DPTi 5", new List<string>() { "Telemetry Transceiver" }, false));
                }

                if (Ixmebex.ProductSettings.SupportsDPT6Beacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(DPT_6G), "DPT 6", new List<string>() { "Telemetry Transceiver" }, true));
                }

                if (Ixmebex.ProductSettings.SupportsDPT6iBeacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(DPTi_6G), "DPTi 6", new List<string>() { "Telemetry Transceiver" }, true));
                }

                // GyroCompatt 5 and 6 support is read through method calls, while every other
                // model check reads a property.
                if (Ixmebex.ProductSettings.SupportsGyroCompatt5())
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(GyroCompatt5), "GyroCompatt 5", new List<string>() { "Telemetry Transceiver" }, false));
                }

                if (Ixmebex.ProductSettings.SupportsGyroCompatt6())
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(GyroCompatt6), "GyroCompatt 6", new List<string>() { "Telemetry Transceiver" }, true));
                }

                if (Ixmebex.ProductSettings.SupportsWSMBeacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(WSM), "WSM 5", new List<string>() { "Telemetry Transceiver" }, false));
                }

                if (Ixmebex.ProductSettings.SupportsWSM6Beacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(WSM6), "WSM 6", new List<string>() { "Telemetry Transceiver" }, true));
                }

                if (Ixmebex.ProductSettings.SupportsWSM6PlusBeacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(WSM6Plus), "WSM 6+", new List<string>() { "Telemetry Transceiver" }, true));
                }

                if (Ixmebex.ProductSettings.SupportsWMTBeacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(WMT), "WMT", new List<string>() { "Telemetry Transceiver" }, true));
                }

                // NanoResponder is enabled by SupportsNano6Responder, a setting separate from
                // SupportsNano6Beacons, which gates the Nano 6 transponder entry further down.
                if (Ixmebex.ProductSettings.SupportsNano6Responder)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(NanoResponder), "NanoResponder", new List<string>() { "Telemetry Transceiver" }, false));
                }

                if (Ixmebex.ProductSettings.SupportsAvtrak6NanoBeacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(AvTrak6Nano), "AvTrak 6 Nano", new List<string>() { "Telemetry Transceiver" }, true));
                }

                if (Ixmebex.ProductSettings.SupportsHPRBeacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(HPR), "HPR", new List<string>() { "Telemetry Transceiver" }, false));
                }

                if (Ixmebex.ProductSettings.SupportsRovNav6Beacon)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(RovNav6Beacon), "RovNav 6", new List<string>() { "Telemetry Transceiver" }, true));
                }

                if (Ixmebex.ProductSettings.SupportsAODCBeacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(AODC), "AODC", new List<string>() { "Telemetry Transceiver" }, false));
                }

                if (Ixmebex.ProductSettings.SupportsAvTrak2Beacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(AvTrak2), "AvTrak 2", new List<string>() { "Telemetry Transceiver" }, false));
                }

                if (Ixmebex.ProductSettings.SupportsAvTrak6Beacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(AvTrak6), "AvTrak 6", new List<string>() { "Telemetry Transceiver" }, true));
                }

                if (Ixmebex.ProductSettings.SupportsSSTBeacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(SST), "SST", new List<string>() { "Telemetry Transceiver" }, false));
                }

                // Marker 6 is enabled by the SupportsDMBBeacons setting, so changing how Marker 6
                // is enabled means changing that flag.
                if (Ixmebex.ProductSettings.SupportsDMBBeacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(Marker6), "Marker 6", new List<string>() { "Telemetry Transceiver" }, true));
                }

                if (Ixmebex.ProductSettings.SupportsPGTBeacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(PGT), "PGT", new List<string>() { "Telemetry Transceiver" }, false));
                }

                if (Ixmebex.ProductSettings.SupportsPVTBeacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(PVT), "PVT", new List<string>() { "Telemetry Transceiver" }, true));
                }
                if (Ixmebex.ProductSettings.SupportsOBCBeacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(OBC), "OBC", new List<string>() { "Telemetry Transceiver" }, false));
                }

                if (Ixmebex.ProductSettings.SupportsWRTBeacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(WRT), "WRT", new List<string>() { "Telemetry Transceiver" }, true));
                }

                if (Ixmebex.ProductSettings.SupportsPGT6Beacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(PGT6), "PGT 6", new List<string>() { "Telemetry Transceiver" }, true));
                }

                if (Ixmebex.ProductSettings.SupportsC6MegaBeacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(Compatt6Mega), "Compatt 6 Mega", new List<string>() { "Telemetry Transceiver" }, true));
                }

                if (Ixmebex.ProductSettings.SupportsNano6Beacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(NanoTransponderV2), "Nano 6", new List<string>() { "Telemetry Transceiver" }, true));
                }

                if (Ixmebex.ProductSettings.SupportsLRTBeacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(LRT), "LRT", new List<string>() { "Telemetry Transceiver" }, false));
                }

                if (Ixmebex.ProductSettings.SupportsSST6Beacons)
                {
                    types.Add(new Ixmebex.FusionPluginInformation(typeof(SST6), "SST 6", new List<string>() { "Telemetry Transceiver" }, true));
                }

                // The single RT 6 setting enables two models at once, the standard RT 6 and the RT
                // 6-6000 variant, each with its own display name.
                if (ProductSettings.SupportsRT6Beacons)
                {
                    types.Add(new FusionPluginInformation(typeof(RT_6), "RT 6", new List<string>() { "Telemetry Transceiver" }, true));
                    types.Add(new FusionPluginInformation(typeof(RT_6_6000), "RT 6-6000 (LMF)", new List<string>() { "Telemetry Transceiver" }, true));
                }

                if (ProductSettings.Supports6GOemModemBeacons)
                {
                    types.Add(new FusionPluginInformation(typeof(SixGOemModem), "OEM Modem", new List<string>() { "Telemetry Transceiver" }, true));
                }
            }

            // If no model setting is enabled, this returns an empty list, never null.
            return types;
        }

        /// <summary>
        /// Returns an array of Beacon plugins this _Fusion plugin can create.
        /// </summary>
        /// <param name="bReturnAllPluginType">Flag indicating if all plugins should be returned regardless of supported beacon type
        /// or only those which are supported by the application</param>
        /// <returns>A type array (<see cref="Type"/>) of plugins</returns>
        public override Type[] GetAvailablePluginTypes(bool bReturnAllPluginType=false)
        {
            // Runs the same kind of setting checks as AvailableDeviceTypes, but each test is ORed
            // with the flag. Passing true therefore adds every model whatever the settings, and
            // false (the default) adds only the enabled ones.
            List<Type> types = new List<Type>();

            if (types != null)
            {
                // Add the supported types only
                if (ProductSettings.SupportsCompatt6Beacons || bReturnAllPluginType)
                {
                    // Worked example: with the flag false and only SupportsCompatt6Beacons and
                    // SupportsRT6Beacons true, the result is Compatt6, RT_6, RT_6_6000 in that
                    // order. With the flag true, every model checked below is included.
                    types.Add(typeof(Compatt6));
                }

                if (ProductSettings.SupportsCompatt5Beacons || bReturnAllPluginType)
                {
                    types.Add(typeof(Compatt5));
                }

                if (ProductSettings.SupportsDPTBeacons || bReturnAllPluginType)
                {
                    types.Add(typeof(DPT));
                }

                if (ProductSettings.SupportsDPTiBeacons || bReturnAllPluginType)
                {
                    types.Add(typeof(DPTi));
                }

                if (ProductSettings.SupportsDPT6Beacons || bReturnAllPluginType)
                {
                    types.Add(typeof(DPT_6G));
                }

                if (ProductSettings.SupportsDPT6iBeacons || bReturnAllPluginType)
                {
                    types.Add(typeof(DPTi_6G));
                }

                // As in AvailableDeviceTypes, GyroCompatt support comes from method calls. These
                // calls are evaluated before the flag, so they run even when the flag is true.
                if (ProductSettings.SupportsGyroCompatt5() || bReturnAllPluginType)
                {
                    types.Add(typeof(GyroCompatt5));
                }

                if (ProductSettings.SupportsGyroCompatt6() || bReturnAllPluginType)
                {
                    types.Add(typeof(GyroCompatt6));
                }

                if (ProductSettings.SupportsWSMBeacons || bReturnAllPluginType)
                {
                    types.Add(typeof(WSM));
                }

                if (ProductSettings.SupportsWSM6Beacons || bReturnAllPluginType)
                {
                    types.Add(typeof(WSM6));
                }

                // WMT is checked before WSM6Plus here, the reverse of AvailableDeviceTypes.
                // Callers should not pair this array with that list position by position.
                if (ProductSettings.SupportsWMTBeacons || bReturnAllPluginType)
                {
                    types.Add(typeof(WMT));
                }

                if (ProductSettings.SupportsWSM6PlusBeacons || bReturnAllPluginType)
                {
                    types.Add(typeof(WSM6Plus));
                }

                if (ProductSettings.SupportsNano6Responder || bReturnAllPluginType)
                {
                    types.Add(typeof(NanoResponder));
                }

                if (ProductSettings.SupportsNano6Beacons || bReturnAllPluginType)
                {
                    types.Add(typeof(NanoTransponderV2));
                }

                if (ProductSettings.SupportsAvtrak6NanoBeacons || bReturnAllPluginType)
                {
                    types.Add(typeof(AvTrak6Nano));
                }

                if (ProductSettings.SupportsHPRBeacons || bReturnAllPluginType)
                {
                    types.Add(typeof(HPR));
                }

                if (ProductSettings.SupportsRovNav6Beacon || bReturnAllPluginType)
                {
                    types.Add(typeof(RovNav6Beacon));
                }

                if (ProductSettings.SupportsAODCBeacons || bReturnAllPluginType)
                {
                    types.Add(typeof(AODC));
                }

                if (ProductSettings.SupportsAvTrak2Beacons || bReturnAllPluginType)
                {
                    types.Add(typeof(AvTrak2));
                }

                if (ProductSettings.SupportsAvTrak6Beacons || bReturnAllPluginType)
                {
                    types.Add(typeof(AvTrak6));
                }

                if (ProductSettings.SupportsSSTBeacons || bReturnAllPluginType)
                {
                    types.Add(typeof(SST));
                }

                // As above, Marker6 is gated by SupportsDMBBeacons.
                if (ProductSettings.SupportsDMBBeacons || bReturnAllPluginType)
                {
                    types.Add(typeof(Marker6));
                }

                if (ProductSettings.SupportsPGTBeacons || bReturnAllPluginType)
                {
                    types.Add(typeof(PGT));
                }

                if (ProductSettings.SupportsPVTBeacons || bReturnAllPluginType)
                {
                    types.Add(typeof(PVT));
                }

                if (ProductSettings.SupportsOBCBeacons || bReturnAllPluginType)
                {
                    types.Add(typeof(OBC));
                }

                if (ProductSettings.SupportsWRTBeacons || bReturnAllPluginType)
                {
                    types.Add(typeof(WRT));
                }

                if (ProductSettings.SupportsPGT6Beacons || bReturnAllPluginType)
                {
                    types.Add(typeof(PGT6));
                }

                if (ProductSettings.SupportsC6MegaBeacons || bReturnAllPluginType)
                {
                    types.Add(typeof(Compatt6Mega));
                }

                if (ProductSettings.SupportsLRTBeacons || bReturnAllPluginType)
                {
                    types.Add(typeof(LRT));
                }

                if (ProductSettings.SupportsSST6Beacons || bReturnAllPluginType)
                {
                    types.Add(typeof(SST6));
                }

                // One setting adds both RT 6 types, keeping this method aligned with the paired
                // entries in AvailableDeviceTypes.
                if (ProductSettings.SupportsRT6Beacons || bReturnAllPluginType)
                {
                    types.Add(typeof(RT_6));
                    types.Add(typeof(RT_6_6000));
                }

                if (ProductSettings.Supports6GOemModemBeacons || bReturnAllPluginType)
                {
                    types.Add(typeof(SixGOemModem));
                }
            }

            // Copies the list into a new array for the caller. With the flag false and no settings
            // enabled, the array is empty rather than null.
            return types.ToArray();
        }

        #endregion

        #region Overrides of Fusion

        /// <summary>
        /// Creates an instance of the BeaconImpl class
        /// </summary>
        /// <returns>A fusion instance of the type BeaconImpl</returns>
        public override Ixmebex.FusionInstance Realize()
        {
            // Create an instance of the implementation
            return new BeaconImpl();
        }

        /// <summary>
        /// Creates an instance of the BeaconImpl class.
        /// </summary>
        /// <param name="type">The type of beacon that should be restored as</param>
        /// <returns>A fusion instance of the type BeaconImpl</returns>
        public override Ixmebex.FusionInstance Realize(Type type)
        {
            // Returns a new BeaconImpl built exactly as in the parameterless overload, with no
            // constructor argument.
            return new BeaconImpl();
        }

        /// <summary>
        /// Creates a restored instance of the BeaconImpl class.
        /// </summary>
        /// <param name="InstanceUID">The DeviceUID of the device to create</param>
        /// <returns>A fusion instance of the type BeaconImpl</returns>
        public override Ixmebex.FusionInstance Realize(DeviceUID InstanceUID)
        {
            // Stays null unless construction succeeds, so the caller receives null both for a null
            // identifier and for a failed restore and must handle that result.
            FusionInstance fi = null;

            try
            {
                // A null identifier skips construction entirely, so null is returned and nothing
                // is logged.
                if (InstanceUID != null)
                {
                    // BeaconImpl is built from the given identifier. Any exception its constructor
                    // throws is caught below instead of reaching the caller.
                    fi = new BeaconImpl(InstanceUID);
                }
            }
            catch (Exception ex)
            {
                // The exception's ToString output, which includes its type, message and stack
                // trace, goes to Helpers.WindowsEvent.Log. The caller sees only the null result,
                // so this log is the only record of why the restore failed.
                Helpers.WindowsEvent.Log(ex.ToString());
            }

            // Returns the restored instance, or null on either of the paths above.
            return fi;
        }

        #endregion
        #endregion
    }
}
