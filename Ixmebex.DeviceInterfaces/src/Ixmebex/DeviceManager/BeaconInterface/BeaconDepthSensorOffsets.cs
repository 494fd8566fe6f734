/*
 * Chooses the fixed depth-sensor offset in meters for a beacon from the type of its current
 * settings object and its transducer type. GetStandardSensorOffset reads the beacon's settings
 * once, walks an ordered chain of checks and returns one of the static offset values below. It
 * returns zero when no settings are available.
 */
using Ixmebex.DeviceManager.TransceiverInterface;

namespace Ixmebex.DeviceManager.BeaconInterface
{
    /// <summary>
    /// BeaconDepthSensorOffsets - The distinct internal depth sensor offsets of each beacon type, which are applied
    /// to field measurements when the (Standard) settings are active.
    /// </summary>
    public static class BeaconDepthSensorOffsets
    {
        #region Public Properties

        // These are the offsets to the Sensor - to which the standard mode data is relative.

        /// <summary>
        /// Non-standard High pressure units 'black-stick'.
        /// Standard deployment 'white-stick'
        /// </summary>
        public static readonly double GyroCompattDepthSensorOffset_METERS = 0.155;
        
        /// <summary>
        /// DPT and XPT share values: omni is 0.802 for both and directional is 0.824 for both. The
        /// settings type decides which field is read, but not the number returned.
        /// </summary>
        public static readonly double DPTStandardDepthSensorOffset_METERS = 0.802;
        public static readonly double DPTDirectionalDepthSensorOffset_METERS = 0.824;
        public static readonly double XPTStandardDirectionalDepthSensorOffset_METERS = 0.824;
        public static readonly double XPTStandardOmniDepthSensorOffset_METERS = 0.802;

        // 8.2.0 Add RovNav and WMV.
        public static readonly double ZeroDepthSensorOffset_METERS = 0.0;

        /// <summary>
        /// Order matters: HPR settings are checked first, then GyroCompatt 5 or 6, and only then
        /// the directional or omni branch, where WMT and RovNav give zero before the IType4 check.
        /// For example, directional IType4 settings that are neither WMT nor RovNav yield 0.824.
        /// </summary>
        public static double GetStandardSensorOffset(IBeacon iBeacon)
        {
            double dRetVal = 0.0;
            // iBeacon itself must not be null, because GetCurrentSettings is called on it
            // directly.
            BeaconProperties beaconProperties = iBeacon.GetCurrentSettings();
            if (beaconProperties != null)
            {
                // Independent characteristic XPT.
                bool bIndependentIndicator = beaconProperties is IType4Properties;
                // GyroCompatt5Properties is reached through global::, so it is resolved from the
                // global namespace rather than this one.
                bool bIsGyroCompattType = beaconProperties is GyroCompatt6Properties || beaconProperties is global::GyroCompatt5Properties;
                
                if (beaconProperties is HPRProperties)
                {
                    dRetVal = ZeroDepthSensorOffset_METERS;
                }
                else if (bIsGyroCompattType)
                {
                    dRetVal = GyroCompattDepthSensorOffset_METERS;
                }
                else if (beaconProperties.TransducerType == TransducerType.Directional)
                {
                    if (beaconProperties.IsWMT || beaconProperties.IsRovNav)
                    {
                        dRetVal = ZeroDepthSensorOffset_METERS;
                    }
                    else if (bIndependentIndicator)
                    {
                        dRetVal = XPTStandardDirectionalDepthSensorOffset_METERS;
                    }
                    else
                    {
                        dRetVal = DPTDirectionalDepthSensorOffset_METERS;
                    }
                }
                else
                {
                    if (beaconProperties.IsWMT || beaconProperties.IsRovNav)
                    {
                        dRetVal = ZeroDepthSensorOffset_METERS;
                    }
                    else if (bIndependentIndicator)
                    {
                        dRetVal = XPTStandardOmniDepthSensorOffset_METERS;
                    }
                    else
                    {
                        dRetVal = DPTStandardDepthSensorOffset_METERS;
                    }
                }
            }
            return dRetVal;
        }
        #endregion // Public Properties
    }
}
