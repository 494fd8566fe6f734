/*
 * Maps beacon model names to beacon types and back through one shared lookup table, and separately
 * decides from a model name alone whether a beacon is supported. Both lookups scan the table in
 * order and return the first match or null. The support check uses its own fixed list of names
 * rather than the table.
 */
using Ixmebex.DeviceManager.BeaconInterface;
#region Using Governance

using System;
using Devices;

#endregion

namespace Ixmebex.DeviceManager.TransceiverInterface
{
    /// <summary>
    /// Internal Helper Class - Shouldnt be used by any external classes
    /// Helper Class to convert a string to a type or a type to a string
    /// </summary>
    public static class ProtocolHelper
    {
        #region Public Static Methods

        /// <summary>
        /// Method to get the string representation of a beacons type
        /// </summary>
        /// <param name="type">The type</param>
        /// <returns></returns>
        public static String GetStringFromType(Type type)
        {
            // Linear scan where the first entry whose type equals the given one wins; several
            // entries carry no type, so a null argument matches the first of those.
            foreach (TypeAndName tn in s_TypeAndNameArray)
            {
                if (tn.BeaconType == type)
                {
                    return tn.BeaconName;
                }
            }
            // Null when no entry holds the type.
            return null;
        }

        /// <summary>
        /// method to get the beacon type from its string representation
        /// </summary>
        /// <param name="sType">The string representation to get the type from</param>
        /// <returns>The beacon type</returns>
        public static Type GetTypeFromString(String sType)
        {
            foreach (TypeAndName tn in s_TypeAndNameArray)
            {
                // The match ignores case under the current culture, so "rt 6" finds the "RT 6"
                // entry.
                if (String.Equals(tn.BeaconName, sType, StringComparison.CurrentCultureIgnoreCase))
                {
                    return tn.BeaconType;
                }
            }
            // Null both for unknown names and for table names that map to no type, such as "Modem"
            // or "Unknown"; callers cannot tell these apart from the result.
            return null;
        }

        /// <summary>
        /// Method used to work out if a beacon is supported or not 
        /// </summary>
        /// <param name="bp">The LPT Beacon properties instance</param>
        /// <returns></returns>
        public static Supported IsBeaconSupported(this LPTBeaconProperties bp)
        {
            Supported retVal = Supported.None;

            // BeaconTypeString must not be null, since Equals is called on it.
            string sType = bp.BeaconTypeString;
            // Exact, case-sensitive comparisons against a fixed list kept apart from
            // s_TypeAndNameArray. A name that maps to a type there, such as "SST 6" or "Nano 6",
            // still comes back NotSupported.
            if (sType.Equals("Compatt 6") ||
                sType.Equals("WMT") ||
                sType.Equals("DPT 6") ||
                sType.Equals("DPTi 6") ||
                sType.Equals("AvTrak 6") ||
                sType.Equals("AvTrak 6") ||
                sType.Equals("GyroCompatt 6") ||
                sType.Equals("RovNav 6") ||
                sType.Equals("WSM 6+") ||
                sType.Equals("PGT 6") ||
                sType.Equals("Compatt 6 Mega") ||
                sType.Equals("RT 6") ||
                sType.Equals("AvTrak 6 Nano") ||
                sType.Equals("Marker 6") ||
                sType.Equals("RT 6-6000 (LMF)") ||
                sType.Equals("OEM Modem")
                )
                {
                    retVal = Supported.Fully;
                }
            // NotSupported unless one of the listed names matched.
            return retVal;
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// Array of known beacon types
        /// </summary>
        public static TypeAndName[] s_TypeAndNameArray = {
            new TypeAndName("GyroCompatt 6", typeof(GyroCompatt6)),
            new TypeAndName("Compatt 6", typeof(Compatt6)),
            new TypeAndName("DPT 6", typeof(DPT_6G)),
            new TypeAndName("DPTi 6", typeof(DPTi_6G)),
            new TypeAndName("WMT", typeof(WMT)),
            new TypeAndName("AMT", null),
            new TypeAndName("SST", typeof(SST)),
            new TypeAndName("PIES", null),
            new TypeAndName("AVNAV", null),
            new TypeAndName("AvTrak 6", typeof(AvTrak6)),
            new TypeAndName("HPT", null),
            new TypeAndName("Modem", null),
            new TypeAndName("Custom", null),
            new TypeAndName("Dunker 6", null),
            new TypeAndName("Fetch", null),
            new TypeAndName("SLT", null),
            new TypeAndName("RovNav 6", typeof(RovNav6Beacon)),
            new TypeAndName("WSM 6+", typeof(WSM6Plus)),
            new TypeAndName("RT 6", typeof(RT_6)),
            new TypeAndName("PGT 6", typeof(PGT6)),
            new TypeAndName("Compatt 6 Mega", typeof(Compatt6Mega)),
            new TypeAndName("Nano 6", typeof(NanoTransponderV2)),
            new TypeAndName("AvTrak 6 Nano", typeof(AvTrak6Nano)),
            new TypeAndName("SST 6", typeof(SST6)),
            new TypeAndName("Marker 6", typeof(Marker6)),
            new TypeAndName("RT 6-6000 (LMF)", typeof(RT_6_6000)),
            new TypeAndName("OEM Modem", typeof(SixGOemModem)),
            new TypeAndName("Unknown", null)};

        #endregion

        #region TypeAndName - Internal class

        /// <summary>
        /// Internal helper class to link a string with a type
        /// </summary>
        public class TypeAndName
        {
            /// <summary>
            /// Name as matched by GetTypeFromString and returned by GetStringFromType.
            /// </summary>
            public String BeaconName;
            /// <summary>
            /// May be null for models the table knows by name but maps to no class.
            /// </summary>
            public Type BeaconType;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="s">The string representation</param>
            /// <param name="t">The Type</param>
            public TypeAndName(String s, Type t)
            {
                BeaconName = s;
                BeaconType = t;
            }
        }

        #endregion
    }
}
