/*
 * Pairs one ship sample with one transceiver sample so both sides of a transceiver-to-ship
 * comparison travel in a single event. The ship part holds an observation count, raw pitch and
 * roll, and a time stamp. The transceiver part adds corrections and standard deviations. Time
 * stamps are InstrumentTime values rather than DateTime, and the constructor sets every field
 * once.
 */
namespace Ixmebex.UI
{
    using System;
    using Ixmebex.Helpers;

    [Serializable]
    public class CompositeTcvrToShipDataSampleEventArgs : EventArgs
    {
        private int             m_nNumberShipObs;
        private double          m_dShipPitchRaw;
        private double          m_dShipRollRaw;
        private InstrumentTime  m_dtShipTimeStamp = InstrumentTime.MinValue;
        private int             m_nNumberTcvrObs;
        private double          m_dTcvrPitch;
        private double          m_dTcvrRoll;
        private double          m_dTcvrPitchCorrection;
        private double          m_dTcvrRollCorrection;
        private double          m_dTcvrPitchSD;
        private double          m_dTcvrRollSD;
        private InstrumentTime  m_dtTcvrTimeStamp = InstrumentTime.MinValue;

        /// <summary>
        /// The first four arguments describe the ship sample and the remaining eight the
        /// transceiver sample; within each group, pitch comes before roll.
        /// </summary>
        public CompositeTcvrToShipDataSampleEventArgs(
            int nNumberShipObs, double dShipPitchRaw, double dShipRollRaw, InstrumentTime dtShipTimeStamp,
            int nNumberTcvrObs, double dTcvrPitch, double dTcvrRoll,
            double dTcvrPitchCorrection, double dTcvrRollCorrection,
            double dTcvrPitchSD, double dTcvrRollSD, InstrumentTime dtTcvrTimeStamp)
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

        public int NumberShipObservations
        {
            get { return m_nNumberShipObs; }
        }

        /// <summary>
        /// Returns the raw ship pitch passed in; no correction is applied.
        /// </summary>
        public double ShipPitch
        {
            get { return m_dShipPitchRaw; }
        }

        public double ShipRoll
        {
            get { return m_dShipRollRaw; }
        }
        public InstrumentTime ShipTimeStamp
        {
            get { return m_dtShipTimeStamp; }
        }

        public int NumberTranceiverObservations
        {
            get { return m_nNumberTcvrObs; }
        }

        public double TransceiverPitch
        {
            get { return m_dTcvrPitch; }
        }

        public double TransceiverRoll
        {
            get { return m_dTcvrRoll; }
        }
        /// <summary>
        /// Stored as given; TransceiverPitch is not adjusted by it.
        /// </summary>
        public double TransceiverPitchCorrection
        {
            get { return m_dTcvrPitchCorrection; }
        }

        public double TransceiverRollCorrection
        {
            get { return m_dTcvrRollCorrection; }
        }

        public double TransceiverPitchSD
        {
            get { return m_dTcvrPitchSD; }
        }

        public double TransceiverRollSD
        {
            get { return m_dTcvrRollSD; }
        }

        public InstrumentTime TransceiverTimeStamp
        {
            get { return m_dtTcvrTimeStamp; }
        }
    }
}
