/*
 * Decodes serial packets from two pressure-sensor models into depth readings. Each class writes
 * its default unit, atmospheric correction and allowed units into both desired and current
 * settings at construction, flags those properties as modified, and broadcasts a property update.
 * The framework then passes each received packet to ExtractData. ExtractData matches the packet
 * with a regex, parses the pressure, converts it with ConvertPressureToDepth and broadcasts the
 * depth with the manual error value. Every packet, decoded or not, is recorded in DecodedReplies
 * under its timestamp unless that timestamp is already there.
 */
using Ixmebex.Communication;
using Ixmebex.Depth.Interface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using static Ixmebex.Environmental.Converters;

namespace Ixmebex.DeviceManager.Depth
{
    [Serializable]
    class DigiQuartzPressureSensor : PressureSensor
    {
        /// <summary>
        /// Matches an asterisk, a two-digit destination address, a two-digit source address and a
        /// reading that must contain a decimal point. For example, "*0102123.456" gives addresses
        /// 01 and 02 and reading 123.456. The match is not anchored, so text before or after it is
        /// allowed, and a reading with no decimal point does not match.
        /// </summary>
        public static Regex DigiQuartzPressureParser = new Regex(
            "\\*(?<DestinationAddress>\\d{2})" +
            "(?<SourceAddress>\\d{2})" +
            "(?<SensorReading>\\d+\\.\\d+)",
            RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>
        /// Defaults to bar with atmospheric correction on, and offers bar, psi, metre and fsw.
        /// Desired and current settings get the same values so they start in step, and the modified
        /// flags are set before the update is built and broadcast.
        /// </summary>
        public DigiQuartzPressureSensor(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            this.GetComputedDeviceDisplayName();
            this.DesiredSettings.ApplyAtmosphericPressure = true;
            this.CurrentSettings.ApplyAtmosphericPressure = true;
            this.DesiredSettings.PressureDepthUnit = PressureUnit.Bar;
            this.CurrentSettings.PressureDepthUnit = PressureUnit.Bar;
            this.DesiredSettings.AvailableUnits = new List<PressureUnit> { PressureUnit.Bar, PressureUnit.PSI, PressureUnit.Depth, PressureUnit.Fsw };
            this.CurrentSettings.AvailableUnits = new List<PressureUnit> { PressureUnit.Bar, PressureUnit.PSI, PressureUnit.Depth, PressureUnit.Fsw };
            (this.CurrentSettings as PressureDepthSensorProperties).SetModifiedProperties(DevicePropertyModified.Observables);
            (this.CurrentSettings as PressureDepthSensorProperties).SetModifiedProperties(PressureDepthSensorPropertyModified.PressureUnit);
            (this.CurrentSettings as PressureDepthSensorProperties).SetModifiedProperties(PressureDepthSensorPropertyModified.ApplyAtmosphericPressure);
            (this.CurrentSettings as PressureDepthSensorProperties).SetModifiedProperties(PressureDepthSensorPropertyModified.AvailableUnits);
            DevicePropertyUpdateEventArgs devicePropertyUpdateEventArgs = new DevicePropertyUpdateEventArgs(this.GetDeviceInstanceUID(), base.GetPropertiesCopy());
            base.BroadcastDevicePropertyUpdate(devicePropertyUpdateEventArgs);
        }

        public override void ExtractData(ref bool bDecodedOk, SortedList<InstrumentTime, string> DecodedReplies, DataPacket dataPacket, string sPacket)
        {
            double PressureInMetres = 0.0f;
            double PressureAsDouble;

            if (DigiQuartzPressureSensor.DigiQuartzPressureParser.IsMatch(sPacket))
            {
                // The invariant culture makes '.' the decimal separator whatever the machine
                // locale is.
                if (double.TryParse(DigiQuartzPressureSensor.DigiQuartzPressureParser.Match(sPacket).Groups["SensorReading"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out PressureAsDouble))
                {
                    // With an Unknown unit the raw reading is broadcast unconverted, as though it
                    // were already a depth.
                    if (this.CurrentSettings.PressureDepthUnit != PressureUnit.Unknown)
                    {
                        PressureInMetres = ConvertPressureToDepth(PressureAsDouble, this.CurrentSettings.PressureDepthUnit, this.CurrentSettings.ApplyAtmosphericPressure);
                    }
                    else
                    {
                        PressureInMetres = PressureAsDouble;
                    }

                    // The error sent is always the configured manual error value; none is derived
                    // from the reading.
                    base.BroadcastDepth(dataPacket.Timestamp, PressureInMetres, this.CurrentSettings.ManualErrorValue);
                    bDecodedOk = true;
                    // On the first decoded packet the sensor switches to manual error and
                    // broadcasts its settings once. Later packets skip this block because the flag
                    // then stays true.
                    if (this.CurrentSettings.UsingManualError == false)
                    {
                        this.CurrentSettings.UsingManualError = true;
                        DevicePropertyUpdateEventArgs devicePropertyUpdateEventArgs = new DevicePropertyUpdateEventArgs(this.GetDeviceInstanceUID(), base.GetPropertiesCopy());
                        BroadcastDevicePropertyUpdate(devicePropertyUpdateEventArgs);
                        this.CurrentSettings.LastUpdateTime = this.TimeProvider.GetApproximateCommonTime();
                    }
                }
            }
            // Runs even when the packet failed to match or parse. The check avoids the exception
            // SortedList.Add throws on a duplicate key, so the first packet stored for a timestamp
            // is kept.
            if (!DecodedReplies.ContainsKey(dataPacket.Timestamp))
            {
                DecodedReplies.Add(dataPacket.Timestamp, sPacket);
            }
        }

        public override string ToString()
        {
            return "Digiquartz Pressure";
        }
    }

    [Serializable]
    class ValeportMidasSVX2PressureSensor : PressureSensor
    {
        /// <summary>
        /// Fixed to metres with atmospheric correction off, and metres is the only offered unit.
        /// Unlike the DigiQuartz constructor, this one does not call GetComputedDeviceDisplayName.
        /// </summary>
        public ValeportMidasSVX2PressureSensor(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            this.DesiredSettings.ApplyAtmosphericPressure = false;
            this.CurrentSettings.ApplyAtmosphericPressure = false;
            this.DesiredSettings.PressureDepthUnit = PressureUnit.Depth;
            this.CurrentSettings.PressureDepthUnit = PressureUnit.Depth;
            this.DesiredSettings.AvailableUnits = new List<PressureUnit> { PressureUnit.Depth };
            this.CurrentSettings.AvailableUnits = new List<PressureUnit> { PressureUnit.Depth };
            (this.CurrentSettings as PressureDepthSensorProperties).SetModifiedProperties(DevicePropertyModified.Observables);
            (this.CurrentSettings as PressureDepthSensorProperties).SetModifiedProperties(PressureDepthSensorPropertyModified.PressureUnit);
            (this.CurrentSettings as PressureDepthSensorProperties).SetModifiedProperties(PressureDepthSensorPropertyModified.ApplyAtmosphericPressure);
            (this.CurrentSettings as PressureDepthSensorProperties).SetModifiedProperties(PressureDepthSensorPropertyModified.AvailableUnits);
            DevicePropertyUpdateEventArgs devicePropertyUpdateEventArgs = new DevicePropertyUpdateEventArgs(this.GetDeviceInstanceUID(), base.GetPropertiesCopy());
            base.BroadcastDevicePropertyUpdate(devicePropertyUpdateEventArgs);
        }

        public override void ExtractData(ref bool bDecodedOk, SortedList<InstrumentTime, string> DecodedReplies, DataPacket dataPacket, string sPacket)
        {
            double PressureInMetres = 0.0f;
            double Pressure = 0.0f;

            // Reuses the sound-velocity regex from SoundSpeed and reads only its Pressure group.
            if (SoundSpeed.Valeport2_Regex.IsMatch(sPacket))
            {
                // Parsed with the invariant culture, like the DigiQuartz reading.
                if (double.TryParse(SoundSpeed.Valeport2_Regex.Match(sPacket).Groups["Pressure"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out Pressure))
                {
                    // The unit passed is always Metre whatever the settings say, so only the
                    // atmospheric flag, off by default, affects the conversion.
                    PressureInMetres = ConvertPressureToDepth(Pressure, PressureUnit.Depth, this.CurrentSettings.ApplyAtmosphericPressure);
                    BroadcastDepth(dataPacket.Timestamp, PressureInMetres, CurrentSettings.ManualErrorValue);
                    // If the current unit has been changed away from metres, it is forced back,
                    // flagged as modified and broadcast.
                    if (this.CurrentSettings.PressureDepthUnit != PressureUnit.Depth)
                    {
                        this.CurrentSettings.PressureDepthUnit = PressureUnit.Depth;
                        (this.CurrentSettings as PressureDepthSensorProperties).SetModifiedProperties(PressureDepthSensorPropertyModified.PressureUnit);
                        DevicePropertyUpdateEventArgs devicePropertyUpdateEventArgs = new DevicePropertyUpdateEventArgs(this.GetDeviceInstanceUID(), base.GetPropertiesCopy());
                        base.BroadcastDevicePropertyUpdate(devicePropertyUpdateEventArgs);
                    }
                    bDecodedOk = true;
                    // This stamps the desired settings' update time, whereas the DigiQuartz class
                    // stamps the current settings.
                    this.DesiredSettings.LastUpdateTime = this.TimeProvider.GetApproximateCommonTime();
                }
                else
                {
                    // When the Pressure group does not parse, no depth is broadcast, and the last
                    // update and ping times are both set to the same PC time.
                    m_LastUpdateTime = PCInstrumentTime.Now;
                    m_LastPingTime = m_LastUpdateTime;
                }
            }
            // Records the packet whether or not it decoded, keeping the first packet for any
            // timestamp.
            if (!DecodedReplies.ContainsKey(dataPacket.Timestamp))
            {
                DecodedReplies.Add(dataPacket.Timestamp, sPacket);
            }
        }

        public override string ToString()
        {
            return "Midas SVX2 Pressure";
        }
    }
}
