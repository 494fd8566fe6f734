/*
 * Holds one read-only snapshot of ALS readings for an RxNode and TxNode pair: cross-correlation,
 * signal-to-noise, amplitude and interference values, together with the instrument time they
 * belong to.
 */
using Ixmebex.Helpers;
using Ixmebex.Time;
using System.Dynamic;

namespace Ixmebex.SystemManager
{
    class AlsStatusItem
    {
        /// <summary>
        /// All fields are set only in the constructor, so an instance never changes after it is
        /// created.
        /// </summary>
        InstrumentTime m_time;

        int m_alsCrossCorrelationValue;
        double m_alsSignalToNoiseValue;
        int m_alsAmplitudeValue;
        int m_alsInterferenceLevelValue;
        /// <summary>
        /// The constructor overwrites these empty-string defaults, so the node names are null if
        /// null is passed in.
        /// </summary>
        string m_sRxNode = string.Empty;
        string m_sTxNode = string.Empty;

        public int CrossCorrelationValue
        {
            get { return m_alsCrossCorrelationValue; }
        }
        public double SignalToNoiseValue
        {
            get { return m_alsSignalToNoiseValue; }
        }
        public int AmplitudeValue
        {
            get { return m_alsAmplitudeValue; }
        }
        public int InterferenceLevelValue
        {
            get { return m_alsInterferenceLevelValue; }
        }
        public string TxNode
        {
            get { return m_sTxNode; }
        }
        public string RxNode
        {
            get
            {
                return m_sRxNode;
            }
        }
        /// <summary>
        /// Returns the time given at construction, since nothing updates it later.
        /// </summary>
        public InstrumentTime TimeLastUpdated
        {
            get { return m_time; }
        }

        /// <summary>
        /// The RxNode name comes before the TxNode name in the argument order, although the fields
        /// are assigned the other way round.
        /// </summary>
        public AlsStatusItem(InstrumentTime time, string sRxNode, string sTxNode, int crossCorrelationValue, double signalToNoiseValue, int amplitudeValue, int interferenceLevelValue)
        {
            m_time = time;
            m_sTxNode = sTxNode;
            m_sRxNode = sRxNode;
            m_alsCrossCorrelationValue = crossCorrelationValue;
            m_alsSignalToNoiseValue = signalToNoiseValue;
            m_alsAmplitudeValue = amplitudeValue;
            m_alsInterferenceLevelValue = interferenceLevelValue;
        }
    }
}
