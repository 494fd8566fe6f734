/*
 * The names EnvironmentalManager works with: the attributes and element of its job XML, the
 * application-settings sections and keys it reads, the default profiles shipped with the product
 * (never kept as the job's own profile), the number format of the atlas profile header, and the
 * names of its change notifiers.
 */
namespace Ixmebex.Environmental
{
    public partial class EnvironmentalManager
    {
        public const string MaximumRangeAttribute = "MaximumRange";
        public const string AtmosphericPressureAttribute = "AtmosphericPressure";
        public const string SoundSensor = "SoundSensor";
        public const string Method = "Method";
        public const string MeanSoundSpeedAttribute = "MeanSoundSpeed";
        public const string MeanSoundSpeedSalinityAttribute = "MeanSoundSpeedSalinity";
        public const string MeanSoundSpeedTemperatureAttribute = "MeanSoundSpeedTemperature";
        public const string MeanSoundSpeedDepthAttribute = "MeanSoundSpeedDepth";
        public const string SurfaceSoundSpeedAttribute = "SurfaceSoundSpeed";
        public const string SurfaceSoundSpeedSalinityAttribute = "SurfaceSoundSpeedSalinity";
        public const string SurfaceSoundSpeedTemperatureAttribute = "SurfaceSoundSpeedTemperature";
        public const string SurfaceSoundSpeedDepthAttribute = "SurfaceSoundSpeedDepth";
        public const string AutoLatitudeAttribute = "AutoLatitude";
        public const string UpdateAutoLatitudeAttribute = AutoLatitudeAttribute;
        public const string AutoLongitudeAttribute = "AutoLongitude";
        public const string AutoLatitudeDecimalDegrees = "AutoLatitudeDecimalDegrees";
        public const string AutoLatLongAttribute = "AutoLatLong";

        public const string EnvironmentalManagerFolders = "Paths";
        public const string SoundSpeedProfilePath = "SoundSpeedProfiles";
        public const string RangingLimits = "Job";
        public const string MaximumRangeSetting = "DefaultOperatingDepthMetres";

        public const string DefaultOperatingConditionsFileName = "DefaultOperatingConditions";
        public const string DefaultWior89FileName = "Wior89";
        public const string DefaultWoa91File = "Woa91";

        private const string LatLongFormat = "F6";

        private const string JobUpdateEventDelegateName = "EnvironmentalManager.JobUpdateEvent";
        private const string MeanSoundSpeedChangedDelegateName = "EnvironmentalManager.MeanSoundSpeedChanged";
        private const string SurfaceSoundSpeedChangedDelegateName = "EnvironmentalManager.SurfaceSoundSpeedChanged";
        private const string MaximumRangeChangedDelegateName = "EnvironmentalManager.MaximumRangeChanged";
        private const string SoundSpeedMethodChangedDelegateName = "EnvironmentalManager.SoundSpeedMethodChanged";
        private const string PressureToDepthLatChangedDelegateName = "EnvironmentalManager.PressureToDepthLatChanged";
        private const string GpsAvailabilityChangedDelegateName = "EnvironmentalManager.GpsAvailabilityChanged";
        private const string SSProfileChangedDelegateName = "EnvironmentalManager.SSProfileChanged";
    }
}
