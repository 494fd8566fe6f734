/*
 * Reads and writes a beacon's settings as XML attributes on one settings element, on top of the
 * shared beacon base. Load reads the battery check time, beacon ID, release type, telemetry flag,
 * three sensor flags and the functionality list. It puts them into the current settings, and puts
 * the sensor flags into the desired settings as well. It then has CurrentSettings and
 * DesiredSettings load from the same element and returns the base's result. Save writes the same
 * attribute names from the current settings, then the base's data, and returns
 * CurrentSettings.Save's result.
 */
using System;
using System.Xml;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;

    /// <summary>This is the Bellerophon_base class
    /// </summary>
    public abstract class Bellerophon_base : Beacon_Base {
        /// <summary>
        /// Passes every argument through to the base unchanged and adds no state of its own.
        /// </summary>
        public Bellerophon_base(
            Device device,
            DeviceUID DeviceUID,
            Ixmebex.Communication.ICommunicationDevice iCommsDevice,
            SuperDelegate PropertyUpdatedDelegate,
            SuperDelegate commandSequenceStateChangedDelegate,
            SuperDelegate operationalStatusChangedDelegate,
            ITimeProvider itp)
            : base(
            device,
            DeviceUID,
            iCommsDevice,
            PropertyUpdatedDelegate,
            commandSequenceStateChangedDelegate,
            operationalStatusChangedDelegate,
            itp) { }

        /// <summary>
        /// Load from a file all properties held by a beacon device
        /// </summary>
        /// <param name="e">The element where properties are stored.</param>
        /// <returns> Return TRUE if at least one node of the Xml element if found, so false for legacy that should be still loaded;
        /// Return FALSE if the Xml element is empty i.e. there is not a single setting to be loaded in the node. happens if a newer OS saves properties. </returns>
        public override bool Load(XmlElement e) {
            // A file without this attribute gives CommonTime.MinValue.
            m_LastBatteryCheckTime =
                CommonTime.LoadAttribute(e, "BatteryCheckTime", CommonTime.MinValue);

            // A missing attribute leaves the beacon ID as an empty string.
            GetCurrentSettings().BeaconID = XMLHelper.LoadAttribute(e, "BeaconUID", string.Empty);
            // The default covers a missing attribute; the check on the next statement also covers
            // an attribute that is present but empty.
            string loadedReleaseType =
                XMLHelper.LoadAttribute(
                    e,
                    "ReleaseType",
                    ReleaseType.Burn.ToString());
            // Enum.Parse throws for a name that is not a ReleaseType member, so a misspelled value
            // stops the load. For example, ReleaseType="" becomes Burn.
            GetCurrentSettings().ReleaseFitted = (ReleaseType)
                Enum.Parse(
                    typeof(ReleaseType),
                    loadedReleaseType != string.Empty ? loadedReleaseType : ReleaseType.Burn.ToString());
            // Telemetry defaults to true when the attribute is absent, while the sensor flags
            // below default to false.
            GetCurrentSettings().HasTelemetry = XMLHelper.LoadAttribute(e, "HasTelemetry", true);
            // Each sensor flag is read into both current and desired settings, so the two agree
            // right after loading; Save writes only the current value.
            GetCurrentSettings().GyroHRPEnabled = XMLHelper.LoadAttribute(e, "GyroHRPEnabled", false);
            GetDesiredSettings().GyroHRPEnabled = XMLHelper.LoadAttribute(e, "GyroHRPEnabled", false);
            GetCurrentSettings().GyroDepthEnabled = XMLHelper.LoadAttribute(e, "GyroDepthEnabled", false);
            GetDesiredSettings().GyroDepthEnabled = XMLHelper.LoadAttribute(e, "GyroDepthEnabled", false);
            GetCurrentSettings().GyroSoundSpeedEnabled = XMLHelper.LoadAttribute(e, "GyroSoundSpeedEnabled", false);
            GetDesiredSettings().GyroSoundSpeedEnabled = XMLHelper.LoadAttribute(e, "GyroSoundSpeedEnabled", false);
            // Functionality is loaded into the current settings only.
            GetCurrentSettings().Functionality =
                XMLHelper.LoadEnumCollection<Functionality>("Functionality", e);

            // These run after the attribute reads above and use the same element e.
            CurrentSettings.Load(e);
            DesiredSettings.Load(e);

            // The value returned depends only on the base's Load.
            return base.Load(e);
        }

        /// <summary>
        /// Save to a file all properties held by a beacon device
        /// </summary>
        /// <param name="doc">XML Document</param>
        /// <param name="SettingsElement">The element where the settings must be saved to.</param>
        /// <returns>returns true if the settings can be saved to the file.</returns>
        public override bool Save(XmlDocument doc, ref XmlElement SettingsElement) {
            // All attributes are added to SettingsElement, which the caller provides.
            m_LastBatteryCheckTime.SaveAttribute(ref doc, ref SettingsElement, "BatteryCheckTime");
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "BeaconUID", GetCurrentSettings().BeaconID);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "HasTelemetry", GetCurrentSettings().HasTelemetry);
            XMLHelper.SaveEnumAttribute(ref doc, ref SettingsElement, "ReleaseType", GetCurrentSettings().ReleaseFitted);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "GyroHRPEnabled", GetCurrentSettings().GyroHRPEnabled);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "GyroDepthEnabled", GetCurrentSettings().GyroDepthEnabled);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "GyroSoundSpeedEnabled", GetCurrentSettings().GyroSoundSpeedEnabled);
            XMLHelper.SaveEnumCollection(ref doc, ref SettingsElement, "Functionality", GetCurrentSettings().Functionality);

            // The base's return value is discarded, so the result depends only on
            // CurrentSettings.Save.
            base.Save(doc, ref SettingsElement);
            return CurrentSettings.Save(doc, ref SettingsElement);
        }
    }
