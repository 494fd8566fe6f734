/*
 * The telemetry schemes a beacon driver offers, read from its settings: a beacon without
 * telemetry offers none, otherwise each scheme description its properties list is turned back
 * into the Receive_Telemetry or Transmit_Telemetry value it names.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.TransceiverInterface;

namespace Ixmebex.DeviceManager.BeaconInterface
{
    internal static class BeaconTelemetrySchemes
    {
        public static Receive_Telemetry[] Receive(BeaconProperties properties)
        {
            return properties.HasTelemetry ? FromDescriptions<Receive_Telemetry>(properties.GetReceiveTelemetrySchemes(false)) : new Receive_Telemetry[0];
        }

        public static Transmit_Telemetry[] Transmit(BeaconProperties properties)
        {
            return properties.HasTelemetry ? FromDescriptions<Transmit_Telemetry>(properties.GetTransmitTelemetrySchemes(false)) : new Transmit_Telemetry[0];
        }

        private static T[] FromDescriptions<T>(string[] descriptions) where T : struct
        {
            List<T> schemes = new List<T>();
            foreach (string description in descriptions)
            {
                Enum value = EnumSupport.GetEnumFromDescriptionAttribute(typeof(T), description);
                if (value != null)
                    schemes.Add((T)(object)value);
            }
            return schemes.ToArray();
        }
    }
}
