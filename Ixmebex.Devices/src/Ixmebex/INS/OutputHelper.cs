/*
 * Helpers shared by the sentence builders. One computes the XOR checksum of an NMEA-style
 * sentence; the others find beacons by UID.
 */
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.INS.Interface;
using Ixmebex.UID;
using System.Collections.Generic;
using System;

namespace Ixmebex.INS
{
    public class OutputHelper
    {
        /// <summary>
        /// XORs every character after '$' up to, but not including, '*', and gives the result as
        /// two uppercase hex digits. Example: "$AB*" gives 0x41^0x42 = 0x03, so the result is "03".
        /// </summary>
        public static string CalculateChecksum(string sentence) {
            int checksum = -1;

            if (sentence.Length > 2) {
                checksum = Convert.ToByte(sentence[sentence.IndexOf('$') + 1]);

                for (int i = (sentence.IndexOf('$') + 2); i < sentence.IndexOf('*'); i++) {
                    checksum = checksum ^ Convert.ToByte(sentence[i]);
                }
            }

            return checksum.ToString("X2");
        }

        /// <summary>
        /// Each list is searched for its first entry with this UID. The result is true only when
        /// both lists hold a match. The out values are set even when only one match is found.
        /// </summary>
        public static bool FindBeacon(BaseUID UID, IEnumerable<LodestarBeacon> lodestarbeacons, List<IBeacon> beaconslist, out LodestarBeacon lodestarBeacon, out IBeacon iBeacon) {
            bool bFound = false;
            lodestarBeacon = null;
            iBeacon = null;

            if (lodestarbeacons != null) {
                foreach (var beacon in lodestarbeacons) {
                    if (beacon.UID == UID) {
                        lodestarBeacon = beacon;
                        break;
                    }
                }
            }

            if (beaconslist != null) {
                foreach (var beacon in beaconslist) {
                    var device = (beacon as IDevice);
                    if (device != null) {
                        if (device.UID == UID) {
                            iBeacon = beacon;
                            break;
                        }
                    }
                }
            }

            if (lodestarBeacon != null && iBeacon != null)
                bFound = true;

            return bFound;
        }

        // Finds the last beacon with a given UID, null returned if none found
        public static IBeacon FindBeacon(List<IBeacon> iBeaconlist, BaseUID duid) {
            IBeacon iBeacon = null;

            foreach (var Beacom in iBeaconlist) {
                // Entries that are not IDevice cannot carry a UID and are skipped.
                var device = (Beacom as IDevice);
                if (device != null) {
                    if (device.UID == duid) {
                        iBeacon = Beacom;
                    }
                }
            }
            return iBeacon;
        }
    }
}
