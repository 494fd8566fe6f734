/*
 * The modem settings that beacons and gateway transceivers carry: port, master mode and retries,
 * missed subframes, data, modem and uplink delays, telemetry scheme and inter-character time. The
 * owning properties forward their IModemProperties members here. Save writes the values as one
 * ModemProperties child element of the device's settings element; Load reads that element back.
 */
using System;
using System.Xml;
using Ixmebex.Helpers;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class ModemProperties
    {
        public int Port { get; set; }
        public int MasterMode { get; set; }
        public int MasterRetries { get; set; }
        public int SubframesMissed { get; set; }
        public int DataDelay { get; set; }
        public int ModemDelay { get; set; }
        public int UplinkDelay { get; set; }
        public int TelemetryScheme { get; set; }
        public int InterCharacterTime { get; set; }

        /// <summary>
        /// Reads the values from a ModemProperties element; a missing attribute keeps its value.
        /// </summary>
        public bool Load(XmlElement xmlModem)
        {
            if (xmlModem == null)
            {
                return false;
            }
            Port = XMLHelper.LoadAttribute(xmlModem, "Port", Port);
            MasterMode = XMLHelper.LoadAttribute(xmlModem, "MasterMode", MasterMode);
            MasterRetries = XMLHelper.LoadAttribute(xmlModem, "MasterRetries", MasterRetries);
            SubframesMissed = XMLHelper.LoadAttribute(xmlModem, "SubframesMissed", SubframesMissed);
            DataDelay = XMLHelper.LoadAttribute(xmlModem, "DataDelay", DataDelay);
            ModemDelay = XMLHelper.LoadAttribute(xmlModem, "ModemDelay", ModemDelay);
            UplinkDelay = XMLHelper.LoadAttribute(xmlModem, "UplinkDelay", UplinkDelay);
            TelemetryScheme = XMLHelper.LoadAttribute(xmlModem, "TelemetryScheme", TelemetryScheme);
            InterCharacterTime = XMLHelper.LoadAttribute(xmlModem, "InterCharacterTime", InterCharacterTime);
            return true;
        }

        /// <summary>
        /// Appends a ModemProperties element holding the values to the settings element.
        /// </summary>
        public bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            if (doc == null || SettingsElement == null)
            {
                return false;
            }
            XmlElement xmlModem = doc.CreateElement("ModemProperties");
            XMLHelper.SaveAttribute(ref doc, ref xmlModem, "Port", Port);
            XMLHelper.SaveAttribute(ref doc, ref xmlModem, "MasterMode", MasterMode);
            XMLHelper.SaveAttribute(ref doc, ref xmlModem, "MasterRetries", MasterRetries);
            XMLHelper.SaveAttribute(ref doc, ref xmlModem, "SubframesMissed", SubframesMissed);
            XMLHelper.SaveAttribute(ref doc, ref xmlModem, "DataDelay", DataDelay);
            XMLHelper.SaveAttribute(ref doc, ref xmlModem, "ModemDelay", ModemDelay);
            XMLHelper.SaveAttribute(ref doc, ref xmlModem, "UplinkDelay", UplinkDelay);
            XMLHelper.SaveAttribute(ref doc, ref xmlModem, "TelemetryScheme", TelemetryScheme);
            XMLHelper.SaveAttribute(ref doc, ref xmlModem, "InterCharacterTime", InterCharacterTime);
            SettingsElement.AppendChild(xmlModem);
            return true;
        }
    }
}
