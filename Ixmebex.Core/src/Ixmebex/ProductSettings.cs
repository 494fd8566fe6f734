/*
 * The product the running application is licensed as, and the features, limits and hardware that
 * licence allows. Everything comes from the settings of the attached security key, which the
 * system manager stores here together with whether the key is valid. The key's licensed features
 * cannot be read without a key, so every feature and product check reads not licensed, every
 * limit reads 0, the product reads NONE and its name is empty. Only the operating system facts
 * come from the machine itself.
 */
namespace Ixmebex
{
    using System;
    using System.Drawing;
    using Ixmebex.Security;

    public static class ProductSettings
    {
        public static DeNovo DeNovoDongleSettings { get; set; } = new DeNovo();

        public static bool IsDongleValid { get; set; }

        public static eDeNovoProductType DeNovoType => DeNovoDongleSettings.DeNovoType;

        public static eDeNovoProductType ApplicationStartupType => DeNovoType;

        /// <summary>
        /// Identifies the key settings that decide the product, so a change of key can be noticed
        /// between runs; the countdown and status are left out because they change while running.
        /// </summary>
        public static int GetDeNovoDongleSettingsHashCode()
        {
            DeNovo s = DeNovoDongleSettings;
            return (((int)s.DeNovoType * 31 + (int)s.DeNovoKeyType) * 31 + (int)s.eType) * 31 + (int)s.ExpiryType;
        }

        public static string GetProductNameFrom(DeNovo settings)
        {
            return settings.DeNovoType == eDeNovoProductType.NONE ? string.Empty : settings.DeNovoType.ToString();
        }

        public static string GetProductName() => GetProductNameFrom(DeNovoDongleSettings);

        public static string Name => GetProductName();

        public static string InstallName => GetProductName();

        public static Icon Icon => null;

        public static Image SplashImage => null;

        public static Image WpfSplashWindowImage => null;

        public static bool Windows7orLater => Environment.OSVersion.Version >= new Version(6, 1);

        public static string OperatingSystem => Environment.OSVersion.Version.Major == 5 ? "XP" : Environment.OSVersion.VersionString;

        public static uint GetMinimumOperatingRangePossible() => 0;
        public static uint GetMaximumOperatingRangePossible() => 0;
        public static uint MaximumNumberOfBeaconsSupported() => 0;
        public static uint MaximumNumberOfTransceiversSupported() => 0;
        public static uint MaximumNumberOfVehiclesSupported() => 0;

        public static bool IsMarksman() => false;
        public static bool IsRanger2DP() => false;
        public static bool IsRanger2Micro() => false;
        public static bool IsRanger2Mini() => false;
        public static bool IsRanger2MiniHF() => false;
        public static bool IsRanger2MiniOrMicro() => false;
        public static bool IsRanger2MiniWithESH() => false;
        public static bool IsRanger2MiniWithNSH() => false;
        public static bool IsRanger2OBC5G() => false;
        public static bool IsRanger2OBC6G() => false;
        public static bool IsRanger2Pro() => false;
        public static bool IsRanger2Robotics() => false;
        public static bool IsRanger2Survey() => false;
        public static bool IsRanger2USBL() => false;

        public static bool IsJobLockingEnforcedDuringTracking => false;
        public static bool RequireConfirmButtonForMobileTrackingOFF => false;
        public static bool RequiresPermanentPower() => false;

        public static bool SupportsArrayPlanner() => false;
        public static bool SupportsAverageFixTool() => false;
        public static bool SupportsBeaconSensorMonitoring() => false;
        public static bool SupportsCIS() => false;
        public static bool SupportsDPFixedFlag() => false;
        public static bool SupportsDualRedundancy() => false;
        public static bool SupportsFrameOfReference() => false;
        public static bool SupportsGeodesy() => false;
        public static bool SupportsGyroCompatt5() => false;
        public static bool SupportsGyroCompatt6() => false;
        public static bool SupportsGyroGDT() => false;
        public static bool SupportsGyroHPT() => false;
        public static bool SupportsHF() => false;
        public static bool SupportsLMF() => false;
        public static bool SupportsLUSBL() => false;
        public static bool SupportsMF() => false;
        public static bool SupportsMRAMS() => false;
        public static bool SupportsMultiUser() => false;
        public static bool SupportsMultipleJobs() => false;
        public static bool SupportsOBC() => false;
        public static bool SupportsResponders() => false;
        public static bool SupportsRiserProfiling() => false;
        public static bool SupportsRovNav5Transceiver() => false;
        public static bool SupportsRovNav6Transceiver() => false;
        public static bool SupportsThirdPartyAttitude() => false;
        public static bool SupportsTransceiverGDT() => false;
        public static bool SupportsTransceiverHPT() => false;
        public static bool SupportsTransceiverHPT2000() => false;
        public static bool SupportsTransceiverHPT3000() => false;
        public static bool SupportsTransceiverMicroRanger() => false;
        public static bool SupportsTransceiverScout_GDT() => false;
        public static bool SupportsUSBL() => false;
        public static bool SupportsVehicleReferencePoints() => false;
        public static bool SupportsWSMNonQuicksetChannels() => false;

        public static bool Supports5G => false;
        public static bool SupportsBackdrops => false;
        public static bool SupportsDeploymentMachine => false;
        public static bool SupportsDPTelegrams => false;
        public static bool SupportsEngineering => false;
        public static bool SupportsERA => false;
        public static bool SupportsExtendedRangePack => false;
        public static bool SupportsPanPort => false;
        public static bool SupportsPCSerialPorts => false;
        public static bool SupportsRadarChartOnly => false;
        public static bool SupportsRemoteControl => false;
        public static bool SupportsRemoteMonitoring => false;
        public static bool SupportsRoboticsPack => false;
        public static bool SupportsTelemetryTracking => false;
        public static bool SupportsUDP => false;

        public static bool Supports6GOemModemBeacons => false;
        public static bool SupportsAODCBeacons => false;
        public static bool SupportsAvTrak2Beacons => false;
        public static bool SupportsAvTrak6Beacons => false;
        public static bool SupportsAvtrak6NanoBeacons => false;
        public static bool SupportsC6MegaBeacons => false;
        public static bool SupportsCompatt5Beacons => false;
        public static bool SupportsCompatt6Beacons => false;
        public static bool SupportsDMBBeacons => false;
        public static bool SupportsDPT6Beacons => false;
        public static bool SupportsDPT6iBeacons => false;
        public static bool SupportsDPTBeacons => false;
        public static bool SupportsDPTiBeacons => false;
        public static bool SupportsHPRBeacons => false;
        public static bool SupportsLRTBeacons => false;
        public static bool SupportsNano6Beacons => false;
        public static bool SupportsNano6Responder => false;
        public static bool SupportsOBCBeacons => false;
        public static bool SupportsPGT6Beacons => false;
        public static bool SupportsPGTBeacons => false;
        public static bool SupportsPVTBeacons => false;
        public static bool SupportsRovNav6Beacon => false;
        public static bool SupportsRT6Beacons => false;
        public static bool SupportsSST6Beacons => false;
        public static bool SupportsSSTBeacons => false;
        public static bool SupportsWMTBeacons => false;
        public static bool SupportsWRTBeacons => false;
        public static bool SupportsWSM6Beacons => false;
        public static bool SupportsWSM6PlusBeacons => false;
        public static bool SupportsWSMBeacons => false;
    }
}
