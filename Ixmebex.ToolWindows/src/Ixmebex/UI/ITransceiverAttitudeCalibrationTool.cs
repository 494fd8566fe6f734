/*
 * Contract for a two-half attitude calibration: start for a duration, resume after the rotate
 * pause, stop, commit and switch devices. It also lets callers subscribe and unsubscribe for state
 * and per-reading data events, with UnSubscribe as the final clean-up.
 */
namespace Ixmebex.UI
{
    using DeviceManager.Interface;
    using DeviceManager.TransceiverInterface;
    using Generic.DataTypes.Primitives;
    using Helpers;
    using Observations;

    public interface ITransceiverAttitudeCalibrationTool
    {                                   
        void Start(int CalibrationDuration);
        void Resume();
        void Stop();
        void Commit();
        void InitialiseForNewCalibration(IDevice transceiverToCalibrate);

        void SubscribeTo_CalibrationState(BaseSuperDelegate calibrationStateHandler);
        void SubscribeTo_CalibrationData(BaseSuperDelegate calibrationDataHandler);
        void UnSubscribeTo_CalibrationState(BaseSuperDelegate calibrationStateHandler);
        void UnSubscribeTo_CalibrationData(BaseSuperDelegate calibrationDataHandler);
        void UnSubscribe();
    }
}
