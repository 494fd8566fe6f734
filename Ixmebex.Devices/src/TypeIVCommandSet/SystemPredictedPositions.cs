/*
 * Formats a predicted ship position and a list of predicted beacon positions into one semicolon-
 * and comma-delimited text payload. The ship part comes first, as SPOS:1 with latitude and
 * longitude to five decimals, and each beacon then appends a comma and its own fields. The
 * constructor reads the EnableSMSAck setting once per instance, and that setting decides whether
 * each beacon entry carries its message exchange status.
 */
using System;
using System.Collections.Generic;
using Ixmebex.ApplicationSettings;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Helpers;

namespace TypeIVCommandSet
{
    public class SystemPredictedPositions : ICommandParameters
    {
        private readonly ApplicationSerializer s_AppSerialiser = ApplicationSerializer.Open(false);
        private readonly bool m_bAcknowledgePayload = true;

        public SystemPredictedPositions()
        {
            m_bAcknowledgePayload = bool.Parse(s_AppSerialiser.GetSettingsData("DeviceManager", "EnableSMSAck", "true"));
        }
        public LatLongPositionParameters Ship { get; set; }
        public List<LatLongPositionParameters> Beacons { get; set; }

        /// <summary>
        /// Convert CommandParameters Into hexadecimal Payload.
        /// </summary>
        /// <returns></returns>
        public string ConvertToSmsHexPayload()
        {
            // Nothing is produced unless a ship and at least one beacon are set, so a ship alone
            // yields an empty string.
            if (Ship == null || Beacons == null || Beacons.Count == 0)
            {
                return string.Empty;
            }

            var smsPayload = ConvertShipParametersToSmsPayload();

            if (Beacons.Count > 0)
            {
                smsPayload += ConvertBeaconParametersToSmsPayload();
            }

            return smsPayload;
        }

        private string ConvertShipParametersToSmsPayload()
        {
            if (Beacons==null)
            {
                return string.Empty;
            }

            var longitude = (double)Ship.LongituteDegrees;
            var latitude = (double)Ship.LatitudeDegrees;

            return FormattableString.Invariant($"SPOS:{1};{latitude:F5};{longitude:F5}");
        }

        private string ConvertBeaconParametersToSmsPayload()
        {
            if (Beacons == null || Beacons.Count == 0)
            {
                return string.Empty;
            }

            string result = string.Empty;

            foreach (var item in Beacons)
            {
                var address = item.Address;
                var time = item.Time;
                var latitude = item.LatitudeDegrees;
                var longitude = item.LongituteDegrees;
                var depth = item.Depth;
                var drms = item.HorizontalSd;

                var messageExchangeStatus = item.MessageExchangeStatus;
                var spare = item.SpareDigits;

                var seperator = ",";
                if (m_bAcknowledgePayload)
                {
                    // Example: address 12, depth 35.27 and drms 1.04 give 0012, then the time,
                    // then latitude and longitude to six decimals, then 35.3 and 1.0, followed by
                    // the status and spare values.
                    result += FormattableString.Invariant($"{seperator}{address:D4};{time:HHmmss.fff};{latitude:F6};{longitude:F6};{depth:F1};{drms:F1};{messageExchangeStatus};{spare}");
                }
                else
                {
                    // Same layout without the message exchange status field, so each entry has one
                    // field fewer.
                    result += FormattableString.Invariant($"{seperator}{address:D4};{time:HHmmss.fff};{latitude:F6};{longitude:F6};{depth:F1};{drms:F1};{spare}");
                }
            }
            return result;
        }
    }
}
