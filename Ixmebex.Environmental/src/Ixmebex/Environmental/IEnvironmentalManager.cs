/*
 * The tracker's acoustic environment as the rest of the system sees it: sound speed for ranging
 * and ray direction, the mean and surface speeds and their inputs, the method choosing between
 * them, the sound-speed profile and its files, the atlas profile, the pressure-to-depth latitude
 * and change notifications. EnvironmentalManager implements it.
 */
using System.Collections.Generic;
using EnvironmentalHelpers;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.SSProfile;
using Ixmebex.SystemManager;

namespace Ixmebex.Environmental
{
    public interface IEnvironmentalManager
    {
        double GetSV(double dDepth);

        double GetTransceiverSV(double dDepth);

        double GetAverageSVForRange(double dDepth1, double dDepth2);

        double GetAverageSVForRange();

        double GetAverageSVForDirection(double dDepth1, double dDepth2, double dRayConstant);

        double GetAverageSVForDirection(double dRayConstant);

        ISoundSpeedProfile OpenRawSoundSpeedProfile(string SSPfileName, out bool bSuccess, out string status);

        List<IFileDetails> GetAvailableSoundSpeedProfileFileNames();

        string SaveSSPFile(string sFileName, byte[] content);

        ISoundSpeedProfile LoadSspFromWoA();

        void SetAutoSoundSpeedLatLong(double dLatitude, double dLongitude);

        bool ComputedMeanSoundSpeed { get; set; }

        bool ComputedSurfaceSoundSpeed { get; set; }

        double SurfaceComputedSoundSpeed { get; set; }

        double MeanComputedSoundSpeed { get; set; }

        double AutoLatitude { get; set; }

        double AutoLongitude { get; }

        bool AutoLatLong { get; set; }

        ISoundSpeedProfile SoundSpeedProfile { get; set; }

        SoundSpeedMethod SoundSpeedMethod { get; set; }

        double MeanSoundSpeedSalinity { get; set; }

        double MeanSoundSpeedTemperature { get; set; }

        double MeanSoundSpeedDepth { get; set; }

        double SurfaceSoundSpeedSalinity { get; set; }

        double SurfaceSoundSpeedTemperature { get; set; }

        double SurfaceSoundSpeedDepth { get; set; }

        double MeanSoundSpeed { get; set; }

        double SurfaceSoundSpeed { get; set; }

        uint MaximumRange { get; set; }

        double AtmosphericPressure { get; set; }

        SoundSpeedComputationFormula SoundSpeedComputationFormula { get; set; }

        void SubscribeTo_MeanSoundSpeedChanged(BaseSuperDelegate del, long nMaxNotifyRateMs);

        void UnSubscribeTo_MeanSoundSpeedChanged(BaseSuperDelegate del);

        void SubscribeTo_SurfaceSoundSpeedChanged(BaseSuperDelegate del, long nMaxNotifyRateMs);

        void UnSubscribeTo_SurfaceSoundSpeedChanged(BaseSuperDelegate del);

        void SubscribeTo_MaximumRangeChanged(BaseSuperDelegate del, long nMaxNotifyRateMs);

        void UnSubscribeTo_MaximumRangeChanged(BaseSuperDelegate del);

        void SubscribeTo_SSProfileChanged(BaseSuperDelegate del, long nMaxNotifyRateMs);

        void UnSubscribeTo_SSProfileChanged(BaseSuperDelegate del);

        void SubscribeTo_SoundSpeedMethodChanged(BaseSuperDelegate del, long nMaxNotifyRateMs);

        void UnSubscribeTo_SoundSpeedMethodChanged(BaseSuperDelegate del);

        void SubscribeTo_PressureDepthLatitudeChanged(BaseSuperDelegate del, long nMaxNotifyRateMs);

        void UnSubscribeTo_LatitudeChanged(BaseSuperDelegate del);

        void SubscribeTo_GpsAvailabilityChanged(BaseSuperDelegate del, long nMaxNotifyRateMs);

        void UnSubscribeTo_GpsAvailabilityChanged(BaseSuperDelegate del);
    }
}
