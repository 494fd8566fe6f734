/*
 * Bundles the latest ship (VRU) and transceiver attitude into one event, so a display can show
 * both sides of the calibration together. The calibration tool builds one from its running data
 * sets each time both devices have delivered a new observation. The ship values and transceiver
 * raw values are the most recent samples, the corrections are the running mean of
 * VRU-minus-transceiver differences, and the standard deviations come from the transceiver
 * samples. All values are fixed at construction.
 */
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using System;

namespace Ixmebex.UI
{
    [Serializable()]
    public class CompositeTcvrToShipDataSampleEventArgs : EventArgs
    {
        #region Properties: Private
        /// <summary>
        /// These counts are running totals since the start of the run, not the number of samples in
        /// this event.
        /// </summary>
        private int m_nNumberShipObs;
        private double m_dShipPitchRaw;
        private double m_dShipRollRaw;
        private InstrumentTime m_dtShipTimeStamp = InstrumentTime.MinValue;

        private int m_nNumberTcvrObs;
        private double m_dTcvrPitch;
        private double m_dTcvrRoll;
        /// <summary>
        /// The corrections are the means of the correction series at the moment of the event; they
        /// only change when a calibration state is broadcast, so several data events can carry the
        /// same correction.
        /// </summary>
        private double m_dTcvrPitchCorrection;
        private double m_dTcvrRollCorrection;
        private double m_dTcvrPitchSD;
        private double m_dTcvrRollSD;
        private InstrumentTime m_dtTcvrTimeStamp = InstrumentTime.MinValue;
        #endregion Properties: Private

        #region Properties: Pulbic
        public int NumberShipObservations { get { return m_nNumberShipObs; } }
        public double ShipPitch { get { return m_dShipPitchRaw; } }
        public double ShipRoll { get { return m_dShipRollRaw; } }
        public InstrumentTime ShipTimeStamp { get { return m_dtShipTimeStamp; } }

        public int NumberTranceiverObservations { get { return m_nNumberTcvrObs; } }
        public double TransceiverPitch { get { return m_dTcvrPitch; } }
        public double TransceiverRoll { get { return m_dTcvrRoll; } }
        public double TransceiverPitchCorrection { get { return m_dTcvrPitchCorrection; } }
        public double TransceiverRollCorrection { get { return m_dTcvrRollCorrection; } }
        public double TransceiverPitchSD { get { return m_dTcvrPitchSD; } }
        public double TransceiverRollSD { get { return m_dTcvrRollSD; } }
        public InstrumentTime TransceiverTimeStamp { get { return m_dtTcvrTimeStamp; } }
        #endregion Properties: Pulbic

        /// <summary>
        /// There are twelve positional parameters, ship group first and then transceiver group; the
        /// pitch and roll pairs share a type, so a transposed argument still compiles.
        /// </summary>
        public CompositeTcvrToShipDataSampleEventArgs(int nNumberShipObs,
                                                      double dShipPitchRaw,
                                                      double dShipRollRaw,
                                                      InstrumentTime dtShipTimeStamp,
                                                      int nNumberTcvrObs,
                                                      double dTcvrPitch,
                                                      double dTcvrRoll,
                                                      double dTcvrPitchCorrection,
                                                      double dTcvrRollCorrection,
                                                      double dTcvrPitchSD,
                                                      double dTcvrRollSD,
                                                      InstrumentTime dtTcvrTimeStamp)
        {
            m_nNumberShipObs = nNumberShipObs;
            m_dShipPitchRaw = dShipPitchRaw;
            m_dShipRollRaw = dShipRollRaw;
            m_dtShipTimeStamp = dtShipTimeStamp;

            m_nNumberTcvrObs = nNumberTcvrObs;
            m_dTcvrPitch = dTcvrPitch;
            m_dTcvrRoll = dTcvrRoll;
            m_dTcvrPitchCorrection = dTcvrPitchCorrection;
            m_dTcvrRollCorrection = dTcvrRollCorrection;
            m_dTcvrPitchSD = dTcvrPitchSD;
            m_dTcvrRollSD = dTcvrRollSD;
            m_dtTcvrTimeStamp = dtTcvrTimeStamp;
        }
    }
}
