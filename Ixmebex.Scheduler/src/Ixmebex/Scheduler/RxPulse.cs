/*
 * Describes a pulse that a transducer is to listen for. The base Pulse holds the absolute start
 * time, duration, channel, cycle UID and instrument. This subclass adds the detection and
 * validation thresholds, the fixed receive attenuation, the predicted travel time and the offset
 * of the pulse within the round-trip cycle. Everything except the predicted travel time is fixed
 * at construction, so a different threshold or offset means building a new pulse, while
 * PredictedTT can be revised in place.
 */
using System;

using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Acoustics.Interfaces;
using System.Xml.Serialization;

namespace Ixmebex.Scheduler
{
    /// <summary>
    /// A class representing a pulse to be received by a transducer
    /// </summary>
    [Serializable]
    public class RxPulse : Pulse
    {
        /// <summary>
        /// The constructor replaces these three initial values with its own arguments.
        /// </summary>
        private double m_dfDetection_dB = 13;
        private double m_dfValidation_dB = 15;
        private int m_eAttenuation = 10;
        /// <summary>
        /// When seen as an pseudo observation the range is the travel time, but may be
        /// human entered and as such can exceptionally not be used in internal
        /// calculations as the true travel time.
        /// </summary>
        private TimeSpan m_PredictedTravelTime = TimeSpan.FromMilliseconds(0);
        /// <summary>
        // Time in the round trip cycle when Inst Tx is sent (or considered to be sent in the case of RD)
        /// </summary>
        private TimeSpan m_StartTimeRelative = TimeSpan.FromMilliseconds(0);

        /// <summary>
        /// Creates an instance of a pulse
        /// </summary>
        /// <param name="Start"></param>
        /// <param name="Stop"></param>
        /// <param name="pChannel"></param>
        public RxPulse(PCInstrumentTime StartTime, TimeSpan pDuration, IChannel pChannel, 
                        TimeSpan Prediction, DataObjectUID pCycleUID,
                        DeviceUID oInstrument,
                        double dfDetection_dB, double dfValidation_dB, Int32 RxAttenuation, 
                        TimeSpan startTimeRelative)
            : base(StartTime, pDuration, pChannel, pCycleUID, oInstrument )
        {
            // These assignments run after the base Pulse constructor has stored timing, channel,
            // cycle and instrument. RxAttenuation is stored as given, with no range check.
            m_PredictedTravelTime = Prediction;
            m_StartTimeRelative = startTimeRelative;
            m_dfDetection_dB = dfDetection_dB;
            m_dfValidation_dB = dfValidation_dB;
            m_eAttenuation = RxAttenuation;
        }
        /// <summary>
        /// The predicted travel time when converted by the Speed of sound.
        /// </summary>
        public TimeSpan PredictedTT
        {
            get
            {
                return m_PredictedTravelTime;
            }
            set
            {
                // This is the only value that can change after construction, so a refined
                // travel-time prediction can update an existing pulse without rebuilding it.
                m_PredictedTravelTime = value;
            }
        }
        /// <summary>
        /// Time in the round trip cycle when Inst Tx is sent (or considered to be sent in the case of RD)
        /// </summary>
        public TimeSpan StartTimeRelative
        {
            get
            {
                return m_StartTimeRelative;
            }
        }
        /// <summary>
        /// The Sensitivity of the transducer when detecting transmissions. Present in the transducer command.
        /// Used in the simulator this is the Absolute sensitivity. Note the Telesonar INS has a dB offset table which is used to
        /// subtabct form this value to form the actual detection sensitivity
        /// </summary>
        public double Detection_dB
        {
            get
            {
                return m_dfDetection_dB;
            }
        }
        /// <summary>
        /// The rx attenuation achieved with fixed analogue attenuators (plus fixed digital attenuation)
        /// </summary>
        public Int32 RxAttenuation_dB
        {
            get
            {
                return m_eAttenuation;
            }
        }
        /// <summary>
        /// The Validation threshold expressed in SNR (Signal to noise ratio)
        /// </summary>
        public double Validation_dB
        {
            get
            {
                return m_dfValidation_dB;
            }
        }
        /// <summary>
        /// Fixed at false for every receive pulse. It does not depend on thresholds, timing or any
        /// other instance state.
        /// </summary>
        public override bool IsScheduledCommand
        {
            get { return (false); }
        }
    }
}
