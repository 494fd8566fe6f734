/*
 * Declares the contract for tracking a pinger through one transceiver. Callers assign the
 * transceiver, channel and acoustic parameters, then start and stop tracking, and control a
 * separate FFT stream. The tracker interface extends the events interface, so any tracker also
 * accepts subscriptions to vector and noise observations, each with a maximum notify interval in
 * milliseconds. Two small read-only shapes describe the noise and position observations.
 */
using Ixmebex;
using Ixmebex.Communication;
using Ixmebex.Generic;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;

namespace PingerTracking
{
    public interface IPingerTracker : IPingerTrackerEvents
    {
        int DefaultPulseLengthMs { get; }
        /// <summary>
        /// Write-only: the transceiver can be assigned through this interface but never read back.
        /// </summary>
        DeviceUID TransceiverUID { set; }
        IChannel Channel { get; set; }
        double Depth { get; set; }
        double SoundSpeed { get; set; }
        double Frequency { get; set; }
        int PulseLengthMs { get; set; }
        int TransceiverGain { get; set; }

        void StartPingerTracking();
        void StopPingerTracking();

        /// <summary>
        /// A frequency can be chosen from a channel enum or from an address and numeric channel
        /// type, always within a given band.
        /// </summary>
        void SetFrequencyByEnum(ChannelEnumerate eChannel, Frequency_Band band);
        void SetFrequencyByAddressAndBand(string sAddress, int nChannelType, Frequency_Band band);
        int GetFrequencyOfChannelByEnum(ChannelEnumerate eChannelEnum, Frequency_Band band);

        void StopFFTStream();
        bool StartFFTStream();
        void RestartFFTStream();

        /// <summary>
        /// Both limits come back through out parameters, so both are assigned on every normal
        /// return.
        /// </summary>
        void GetTransceiverGainMinMax(out int nMinGain, out int nMaxGain);
    }
    public interface IPingerTrackerEvents 
    {
        void SubscribeTo_UsblVectorObservations(BaseSuperDelegate handler, long nMaxNotifyRateMs);
        void UnSubscribeTo_UsblVectorObservations(BaseSuperDelegate handler);
        
        void SubscribeTo_NoiseMeasurment(BaseSuperDelegate handler, long nMaxNotifyRateMs);
        void UnSubscribeTo_NoiseMeasurments(BaseSuperDelegate handler);
    }
    public interface IPingerTrackerNoiseObs
    {
        double Frequency { get; }
        double Noise { get; }
    }
    public interface IPingerTrackerPositionObs
    {
        double L { get; }
        double M { get; }
        double Elevation { get; }
        double SNR { get; }
        double dBV { get; }

        bool Valid { get; }
    }
}
