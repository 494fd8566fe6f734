/*
 * Decides whether a beacon's address can sit alongside the other beacons in a device list.
 * CanBeaconBeAdded copies the candidate's properties and walks the list, skipping the entry whose
 * UID matches the candidate's DeviceUID. Each angle-measuring beacon's address is passed, with the
 * candidate's, to a checker chosen by that beacon's DataReplyType. Each checker returns a result
 * object or null, and every check replaces the previous result unless that result is a failure, so
 * the caller gets the first failure or else the last result. A failed supplementary-angle check also publishes a multiple-configurations alarm on the
 * candidate beacon.
 */
using System.Collections.Generic;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Communication;

namespace Ixmebex.DeviceManager
{
    public class BeaconConfigurationManager
    {
        public BeaconConfigurationManager()
        {
        }

        #region Usage Conflicts
        /// <summary>
        /// Returns null when the beacon is null, when its properties are not BeaconProperties, or
        /// when no other beacon in the list reports an angle reply type.
        /// </summary>
        public static IDeviceManagerResult CanBeaconBeAdded(IBeacon iBeacon, List<IDevice> iDeviceList)
        {
            IDeviceManagerResult iResult = null;

            if (iBeacon != null)
            {
                BeaconProperties beaconProperties = (iBeacon as IDevice).GetPropertiesCopy() as BeaconProperties;

                if (beaconProperties != null)
                {
                    foreach (IDevice iDevice in iDeviceList)
                    {
                        if (iDevice is IBeacon)
                        {
                            IBeacon iBeaconB = iDevice as IBeacon;

                            if (iBeaconB != null)
                            {
                                BeaconProperties beaconPropertiesB = iDevice.GetPropertiesCopy() as BeaconProperties;

                                // The candidate may already be in the list, and comparing UIDs
                                // stops it being checked against itself.
                                if (iDevice.UID != beaconProperties.DeviceUID)
                                {
                                    if(beaconPropertiesB.DataReplyType == CompattDataReplyType.RxMainAngle)
                                    {
                                        IDeviceManagerResult iResultPPA = CheckBeaconAddressPPA(beaconProperties.Address.Value, iBeaconB.Address.Value);
                                        if (iResult == null || iResult.Succesful)
                                        {
                                            iResult = iResultPPA;
                                        }
                                    }

                                    if(beaconPropertiesB.DataReplyType == CompattDataReplyType.RxSuppAngle)
                                    {
                                        IDeviceManagerResult iResultAPR = CheckBeaconAddressAPR(beaconProperties.Address.Value, iBeaconB.Address.Value);
                                        if (iResult == null || iResult.Succesful)
                                        {
                                            iResult = iResultAPR;
                                        }

                                        // The alarm is published once for each clashing beacon, so
                                        // several clashes publish it several times.
                                        if (iResultAPR != null && !iResultAPR.Succesful)
                                        {
                                            (iBeacon as IDevice).PublishAlarm(DeviceAlarms.BeaconAddressMultipleConfigurations, DeviceAlarmState.Set);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return iResult;
        }

        private static IDeviceManagerResult CheckBeaconAddressAPR(int addressA, int addressB)
        {
           IDeviceManagerResult iResult = null;

            // the beaconB is configured to provide angles(APR)
            // so we cannot allow address on its angular sector
            int s2 = addressB / 100;
            // An address splits into a sector (the hundreds) and a position (the last two digits),
            // so 305 gives sector 3, position 5.
            int p2 = addressB % 100;
            int s1 = addressA / 100;
            int p1 = addressA % 100;

            // same sector as addressB?
            if (s1 == s2)
            {
                int p3 = p2 + 1;
                int p4 = p2 + 2;

                // With addressB 305, an addressA of 306 or 307 fails; 304 or 308 is in the same
                // sector but leaves the result null, not OK.
                if (p1 == p3 || p1 == p4)
                {
                    iResult = new DeviceManagerResult(
                        string.Format("Beacon {0} is configured to measure pulse\r\nposition angles, the address {1} conflicts with this.\r\n\r\nTracking will be adversely effected.\r\n", addressB, addressA),
                        false);
                }
            }
            else
            {
                iResult = new DeviceManagerResult("OK", true);
            }

            return iResult;
        }

        private static IDeviceManagerResult CheckBeaconAddressPPA(int addressA, int addressB)
        {
            // Always returns null, so an RxMainAngle beacon replaces any earlier non-failing result with null.
            return null;
        }

        #endregion
    }
}
