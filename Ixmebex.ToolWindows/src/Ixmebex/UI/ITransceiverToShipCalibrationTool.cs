/*
 * Contract for calibrating a transceiver against a second device, named the vru here. Both devices
 * are supplied together, state and combined-sample events go to subscribers, and each device's
 * collected readings can be read back.
 */
namespace Ixmebex.UI
{
    using System.Collections.Generic;
    using Generic.DataTypes.Primitives;
    using DeviceManager.Interface;
    using Observations;

    public interface ITransceiverToShipCalibrationTool
    {
        /// <summary>
        /// Starts the calibration.
        /// </summary>
        void Start(int CalibrationDuration);

        /// <summary>
        /// Stops the calibration.
        /// </summary>
        void Stop();

        /// <summary>
        /// Initialises the calibration tool for a new calibration operation
        /// </summary>
        void InitialiseForNewCalibration(IDevice vruToCalibrate, IDevice transceiverToCalibrate);

        /// <summary>
        /// Subscribes the state of the calibration tool with an event handler specifided in the call
        /// </summary>
        /// <param name="calibrationStateHandler">A delegate to a method that will be called when the state of the calibration tool changes.</param>
        void SubscribeTo_CalibrationState(BaseSuperDelegate calibrationStateHandler);

        /// <summary>
        ///  Subscribes to the collection events from the calibration tool with an event handler specifided in the call
        /// </summary>
        /// <param name="calibrationDataHandler">A delegate to a method that will be called when more calibration data is emitted by the cailbration tool.</param>
        void SubscribeTo_CompositeCalibrationData(BaseSuperDelegate calibrationDataHandler);

        /// <summary>
        /// Unsubscribes to the state of the calibration tool with an event handler specifided in the call
        /// </summary>
        /// <param name="calibrationStateHandler">A delegate to a method that was used to subscribe to the state of the calibration tool.</param>
        void UnSubscribeTo_CalibrationState(BaseSuperDelegate calibrationStateHandler);

        /// <summary>
        /// Unsubscribes the collection events from the calibration tool with an event handler specifided in the call
        /// </summary>
        /// <param name="calibrationDataHandler">A delegate to a method that was used to subscribe to the collection of calibration data.</param>
        void UnSubscribeTo_CompositeCalibrationData(BaseSuperDelegate calibrationDataHandler);

        /// <summary>
        /// Returns the vru's readings as pitch-roll observations, for comparison with the
        /// transceiver's list below.
        /// </summary>
        List<IPitchRollObs> GetVruObservations();
        /// <summary>
        /// Returns the transceiver's readings in the same form as GetVruObservations.
        /// </summary>
        List<IPitchRollObs> GetTransceiverObservations();
    }
}
