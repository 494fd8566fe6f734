/*
 * Builds one $PSONUOBS text sentence from a USBL range observation. It picks the beacon from the
 * observation's node path, decides an A/V flag, formats the fields, and appends a checksum and
 * CRLF. Both methods follow that path; GeneratePSONUOBS also requires an external-attitude
 * observation and subtracts the beacon's turnaround time before judging the travel time. On any
 * failed check they return a short plain-text reason instead of a sentence, so callers can tell
 * the two apart only by the leading "$".
 */
using System;
using System.Collections.Generic;

using Ixmebex.DeviceManager.BeaconInterface;



namespace Ixmebex.INS
{
	/// <summary>
	/// This class generates PSONUOBS messages.
	/// </summary>
	public class PSONUOBS
	{

		/// <summary>
		/// Generates a PSONUOBS string.
		/// </summary>
		/// <param name="iUSBLRangeObs">USBL range observations.</param>
		/// <param name="iBeacons">List of USBL beacons.</param>
		/// <param name="dTcvrSoundSpeed">Transceiver sound speed.</param>
		/// <param name="dAvgSoundSpeed">Average sound speed.</param>
		/// <param name="dTime">Time of the vector observation.</param>
		/// <param name="bReferenceBeacon">Was this observation made with the reference beacon.</param>
		/// <returns>The PSONUOBS string.</returns>
		public static string GeneratePSONUOBSNonAugmented(Ixmebex.Observations.IUSBLRangeObs iUSBLRangeObs, List<IBeacon> iBeacons, double dTcvrSoundSpeed, double dAvgSoundSpeed, double dTime, bool bReferenceBeacon)
		{
            // Starts empty and is either filled with the full sentence or replaced by a reason
            // text, so every path returns a non-empty string.
            string strPsonuobs = string.Empty;

            // Get the source ID.
            if (iUSBLRangeObs.Nodes.Count >= 2)
            {
                IBeacon iBeacon = null;

                // With three nodes the beacon is the second-to-last node, and with two it is the
                // last, so both cases read index 1. With four or more nodes no lookup runs, the
                // beacon stays null and the method returns the second reason text below.
                if (iUSBLRangeObs.Nodes.Count == 3)
                {
                    iBeacon = OutputHelper.FindBeacon(iBeacons, iUSBLRangeObs.Nodes[iUSBLRangeObs.Nodes.Count - 2].NodeID);
                }
                else if (iUSBLRangeObs.Nodes.Count == 2)
                {
                    iBeacon = OutputHelper.FindBeacon(iBeacons, iUSBLRangeObs.Nodes[iUSBLRangeObs.Nodes.Count - 1].NodeID);
                }

                if (iUSBLRangeObs != null && iBeacon != null)
                {
                    if (iUSBLRangeObs != null)
                    {
                        // "A" is sent only when the travel time is positive and the reference
                        // beacon was used; any other case sends "V". For example, a 0 ms travel
                        // time gives "V" even on the reference beacon.
                        string strLeverArmApplied = "A";

                        // The use of the reference beacon does not necessarily mean we have a valid vector value.
                        if (iUSBLRangeObs.TravelTime.TotalMilliseconds <= 0 || !bReferenceBeacon)
                        {
                            strLeverArmApplied = "V";
                        }

                        // Travel time is written as TotalMilliseconds times 1000, so 1.5 ms
                        // appears as 1500.000. The time gets six decimals, Jx, Jy and QJSum use
                        // exponential notation with eight decimals, and the signal values get one
                        // decimal.
                        strPsonuobs += String.Format("$PSONUOBS,{0:F6},{1},{2:E8},{3:E8},{4:F3},{5:F3},{6:F3},{7:E8},{8:F1},{9:F1},{10},{11}",
                                                    dTime, iBeacon.Address,
                                                    iUSBLRangeObs.Jx, iUSBLRangeObs.Jy, iUSBLRangeObs.TravelTime.TotalMilliseconds * 1000,
                                                    dTcvrSoundSpeed, dAvgSoundSpeed, iUSBLRangeObs.QJSum,
                                                    iUSBLRangeObs.SignalNoiseRatio, iUSBLRangeObs.SignalLevel,
                                                    iUSBLRangeObs.GoodSamples, strLeverArmApplied);

                        // The checksum is computed over everything built so far, including the
                        // leading "$" and this "*", and is placed directly after the "*".
                        strPsonuobs += "*";
                        strPsonuobs += OutputHelper.CalculateChecksum(strPsonuobs) + "\r\n";
                    }
                    else
                    {
                        strPsonuobs = "not a IUSBLRangeObsExternalAttitude";
                    }
                }
                else
                {
                    strPsonuobs = "iUSBLRangeObs != null or iBeacon != null";
                }
            }
            else
            {
                strPsonuobs = "node count failed";
            }

			return strPsonuobs;
		}
        /// <summary>
		/// Generates a PSONUOBS string.
		/// </summary>
		/// <param name="iUSBLRangeObs">USBL range observations.</param>
		/// <param name="iBeacons">List of USBL beacons.</param>
		/// <param name="dTcvrSoundSpeed">Transceiver sound speed.</param>
		/// <param name="dAvgSoundSpeed">Average sound speed.</param>
		/// <param name="dTime">Time of the vector observation.</param>
		/// <param name="bReferenceBeacon">Was this observation made with the reference beacon.</param>
		/// <returns>The PSONUOBS string.</returns>
		public static string GeneratePSONUOBS(Ixmebex.Observations.IUSBLRangeObs iUSBLRangeObs, List<IBeacon> iBeacons, double dTcvrSoundSpeed, double dAvgSoundSpeed, double dTime, bool bReferenceBeacon)
		{
            string strPsonuobs = string.Empty;

            // Get the source ID.
            if (iUSBLRangeObs.Nodes.Count >= 2)
            {
                IBeacon iBeacon = null;

                if (iUSBLRangeObs.Nodes.Count == 3)
                {
                    iBeacon = OutputHelper.FindBeacon(iBeacons, iUSBLRangeObs.Nodes[iUSBLRangeObs.Nodes.Count - 2].NodeID);
                }
                else if (iUSBLRangeObs.Nodes.Count == 2)
                {
                    iBeacon = OutputHelper.FindBeacon(iBeacons, iUSBLRangeObs.Nodes[iUSBLRangeObs.Nodes.Count - 1].NodeID);
                }

                if (iUSBLRangeObs != null && iBeacon != null)
                {
                    // The cast only gates the method: the fields below are still read through
                    // iUSBLRangeObs, so a plain range observation yields the reason text instead
                    // of a sentence.
                    Ixmebex.Observations.IUSBLRangeObsExternalAttitude iUSBLRangeObsExternalAttitude = iUSBLRangeObs as Ixmebex.Observations.IUSBLRangeObsExternalAttitude;
                    if (iUSBLRangeObsExternalAttitude != null)
                    {
                        string strLeverArmApplied = "A";

                        // The turnaround time from the beacon's current settings is subtracted
                        // directly from the travel time in milliseconds.
                        double dTurnAroundTime = iBeacon.GetCurrentSettings().TurnAroundTime;

                        // The use of the reference beacon does not necessarily mean we have a valid vector value.
                        if (iUSBLRangeObs.TravelTime.TotalMilliseconds - dTurnAroundTime <= 0 || !bReferenceBeacon)
                        {
                            strLeverArmApplied = "V";
                        }

                        strPsonuobs += String.Format("$PSONUOBS,{0:F6},{1},{2:E8},{3:E8},{4:F3},{5:F3},{6:F3},{7:E8},{8:F1},{9:F1},{10},{11}",
                                                    dTime, iBeacon.Address,
                                                    iUSBLRangeObs.Jx, iUSBLRangeObs.Jy, iUSBLRangeObs.TravelTime.TotalMilliseconds * 1000,
                                                    dTcvrSoundSpeed, dAvgSoundSpeed, iUSBLRangeObs.QJSum,
                                                    iUSBLRangeObs.SignalNoiseRatio, iUSBLRangeObs.SignalLevel,
                                                    iUSBLRangeObs.GoodSamples, strLeverArmApplied);

                        strPsonuobs += "*";
                        strPsonuobs += OutputHelper.CalculateChecksum(strPsonuobs) + "\r\n";
                    }
                    else
                    {
                        strPsonuobs = "not a IUSBLRangeObsExternalAttitude";
                    }
                }
                else
                {
                    strPsonuobs = "iUSBLRangeObs != null or iBeacon != null";
                }
            }
            else
            {
                strPsonuobs = "node count failed";
            }

			return strPsonuobs;
		}
	}
}
