/*
 * Turns each noise measurement from the attached transceiver into three traces and publishes them
 * to display subscribers. InitialiseForNewTransceiver attaches a transceiver, subscribes
 * ReceiveNoiseObservation to its observations and starts collection. SubscribeTo_NoiseData creates
 * the outgoing delegate. Under the write lock, ReceiveNoiseObservation widens the frequency span,
 * folds each reading into the per-frequency peak and rolling-average dictionaries, and fires one
 * event with the current, peak and average lists. The dictionaries and span persist across
 * observations until a transceiver change or ResetPeakAverageTraces clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;

namespace Ixmebex.UI
{
    [Serializable]
    public class NoisePlotTool : MarshalByRefObject
    {
        // ***************
        // Constructors...
        // ***************
        // InitializeLifetimeService - called automatically on an MarshalByRefObject, to
        // determine how long it survives without use.  If we return null,
        // we are saying it lasts forever. Without this, was timing out after 5 minutes
        public override object InitializeLifetimeService()
        {
            return null;
        }

        // ********
        // Fields
        // ********
        private enum eRxAtteunation
        {
            /// <summary>
            /// The integer values 0 to 3 act as a power-of-two exponent in
            /// CalculateSpectrumAxisOffset, so their order matters; Atten_END_MARKER takes the next
            /// value, 4.
            /// </summary>
            Atten_30_dB = 0,
            Atten_20_dB = 1,
            Atten_10_dB = 2,
            Atten_0_dB = 3,
            Atten_END_MARKER
        }

        private ITransceiver m_TransceiverToTest = null;
        private SuperDelegate m_DataDelegate = null;
        /// <summary>
        /// Overwritten from each observation's NarrowBandGaindB, then read by
        /// CalculateSpectrumAxisOffset and sent to subscribers, so it always reflects the latest
        /// observation.
        /// </summary>
        private int m_nBandwidth;

        // peak dictionary - lifespan of application, key is frequency, element is a peak value
        private readonly SortedDictionary<double, double> m_peakDictionary = new SortedDictionary<double, double>();
        // average dictionary - lifespan of application, key is frequency, element is a List<> of the last s_AverageCount values
        private readonly SortedDictionary<double, List<double>> m_averageDictionary = new SortedDictionary<double, List<double>>();
        /// <summary>
        /// Zero means no frequency seen yet; UpdateMinMaxFrequencies relies on that sentinel and
        /// InitialiseForNewTransceiver restores it.
        /// </summary>
        private double m_dLowestFrequency = 0.0;
        private double m_dHighestFrequency = 0.0;

        private const int s_lockLevel = 1;
        private LevelledReaderWriterLockSlim m_NoisePlotLock
            = new LevelledReaderWriterLockSlim(s_lockLevel, nameof(m_NoisePlotLock));

        /// <summary>
        /// Window length for the rolling average; each frequency keeps at most this many recent
        /// values.
        /// </summary>
        private static int s_AverageCount = 8;

        public NoisePlotTool()
        {
            // clear down singleton dictionaries...
            m_peakDictionary.Clear();
            m_averageDictionary.Clear();
        }

        public void ReceiveNoiseObservation(Object sender, IList<EventArgs> eaList)
        {

            // only process if we want the data...  
            foreach (EventArgs earg in eaList)
            {
                // The lock is taken once per event argument, so the dictionaries and span never
                // change partway through building one published event.
                using (m_NoisePlotLock.EnterWrite(33000))
                {
                    // Nothing is processed unless a transceiver is attached and someone is
                    // subscribed. The exact-type comparison skips subclasses of
                    // DeviceObservationEventArgs.
                    if (m_TransceiverToTest != null && earg != null &&
                        earg.GetType() == typeof(DeviceObservationEventArgs)
                        && m_DataDelegate != null && m_DataDelegate.SubscriberCount > 0)
                    {
                        foreach (IDataItem obs in (earg as DeviceObservationEventArgs).DeviceObservations)
                        {
                            // Again an exact type match, so derived observation types are ignored.
                            if (obs.GetType() == typeof(NoiseMeasurmentObs))
                            {
                                NoiseMeasurmentObs nmObs = obs as NoiseMeasurmentObs;
                                if (nmObs != null)
                                {
                                    m_nBandwidth = nmObs.NarrowBandGaindB;

                                    int atten = nmObs.NarrowBandGaindB;
                                    double dSpecrumAxisOffset = CalculateSpectrumAxisOffset();
                                    string sAttenDescription = GetRxAttenuationDescription(atten);
                                    // Copying into a new SortedDictionary means the loop below
                                    // visits frequencies in ascending order, so currentList comes
                                    // out sorted.
                                    SortedDictionary<double, double> nmoToUse = new SortedDictionary<double, double>(nmObs.NoiseMeasurementData);

                                    if (nmoToUse != null && nmoToUse.Count > 0)
                                    {
                                        // so we need to update the corresponding 3 data sets as necessary

                                        // so a list of the current data and points clipping it as we go...
                                        List<NoiseReading> currentList = new List<NoiseReading>();
                                        List<NoiseReading> peakList = new List<NoiseReading>();
                                        List<NoiseReading> averageList = new List<NoiseReading>();

                                        foreach (var kvp in nmoToUse)
                                        {
                                            // update min and max frequencies...
                                            UpdateMinMaxFrequencies(kvp.Key);

                                            // peaks...  so check if the frequency is already in the peak dictionary...
                                            currentList.Add(new NoiseReading(kvp.Key, kvp.Value));

                                            // A peak only ever rises; it stays until
                                            // ResetPeakAverageTraces or a new transceiver clears
                                            // the dictionary.
                                            if (m_peakDictionary.ContainsKey(kvp.Key))
                                            {
                                                // is it ?  If so, check that this new one isn't bigger...
                                                if (m_peakDictionary[kvp.Key] < kvp.Value)
                                                {
                                                    // put the new peak in...
                                                    m_peakDictionary[kvp.Key] = kvp.Value;
                                                }
                                            }
                                            else
                                            {
                                                // no - put the current value in the peak dictionary...
                                                m_peakDictionary.Add(kvp.Key, kvp.Value);
                                            }


                                            // averages...  so check if the frequency is already in the average dictionary...
                                            if (m_averageDictionary.ContainsKey(kvp.Key))
                                            {
                                                List<double> thisF = m_averageDictionary[kvp.Key];
                                                thisF.Add(kvp.Value);

                                                // Keeps the last s_AverageCount values, oldest
                                                // first. With 8 values stored, a ninth makes Count
                                                // 9, so index 0, the oldest, is dropped.
                                                if (thisF.Count > s_AverageCount)
                                                {
                                                    thisF.RemoveAt(0);
                                                }
                                            }
                                            else
                                            {
                                                // Every list starts with one value, so the Average
                                                // call below never sees an empty list.
                                                List<double> thisF = new List<double>(10);
                                                m_averageDictionary.Add(kvp.Key, thisF);
                                                thisF.Add(kvp.Value);
                                            }
                                        }

                                        // convert latest peak and average data to List<> formats ...
                                        foreach (double peakF in m_peakDictionary.Keys)
                                        {
                                            // Peak and average lists cover every frequency seen
                                            // since the last clear, not just this observation's,
                                            // so those traces can span more points than
                                            // currentList.
                                            peakList.Add(new NoiseReading(peakF, m_peakDictionary[peakF]));
                                        }

                                        // calculate averages...
                                        foreach (double avgF in m_averageDictionary.Keys)
                                        {
                                            List<double> dataList = m_averageDictionary[avgF];
                                            averageList.Add(new NoiseReading(avgF, dataList.Average()));
                                        }

                                        // fire delegate with current, peak and average data
                                        m_DataDelegate.Fire(this, new NoisePlotEventArgsUI(m_nBandwidth, peakList, averageList, currentList,
                                            m_dLowestFrequency, m_dHighestFrequency, dSpecrumAxisOffset, atten, sAttenDescription));
                                    }
                                }
                            }
                        }

                        continue;
                    }
                }
            }
        }

        // calcuate the correspodning offset to add co the RX noise figure for the main trace
        private double CalculateSpectrumAxisOffset()
        {
            // so, initially bandwidth is 100, 200 (default), 400 and 800 Hz, which returns atten settings of 0, 1, 2, and 3dB for each respectively..

            int bandwidthIndex = (int)eRxAtteunation.Atten_20_dB;

            // Values other than 100, 200, 400 and 800 keep the Atten_20_dB default index.
            switch (m_nBandwidth)
            {
                case 100:
                    bandwidthIndex = (int)eRxAtteunation.Atten_30_dB;
                    break;

                case 200:
                    bandwidthIndex = (int)eRxAtteunation.Atten_20_dB;
                    break;

                case 400:
                    bandwidthIndex = (int)eRxAtteunation.Atten_10_dB;
                    break;

                case 800:
                    bandwidthIndex = (int)eRxAtteunation.Atten_0_dB;
                    break;
            }

            // Computes 10·log10(200·2^index). Index 0 gives 200, about 23.01; the default index 1
            // gives 400, about 26.02; index 3 gives 1600, about 32.04. Adding 0.5 before the cast
            // rounds the Pow result to an integer.
            return 10.0 * Math.Log10((200.0 * ((int)(Math.Pow(2, bandwidthIndex) + 0.5))));
        }


        private void UpdateMinMaxFrequencies(double dNewFrequency)
        {
            // normally only 1 frequency band is measured per command - but there can be 3 returned, with 1250Hz gaps between the center and outer bands...
            // so, if new frequency less than m_dLowestFrequency or m_dLowestFrequency is zero, set m_dLowestFrequency to this freq (within lock)
            // same treatment with m_dHighestFrequency...

            if (dNewFrequency < m_dLowestFrequency || m_dLowestFrequency == 0)
            {
                m_dLowestFrequency = dNewFrequency;
            }

            if (dNewFrequency > m_dHighestFrequency || m_dHighestFrequency == 0)
            {
                m_dHighestFrequency = dNewFrequency;
            }
        }

        private string GetRxAttenuationDescription(int atten)
        {
            string sAttenDescritption = "Unknown";
            // Only exact values 0, 10, 20 and 30 get a label; anything else is reported as
            // "Unknown".
            switch (atten)
            {
                case 0:
                    sAttenDescritption = "0 dB";
                    break;
                case 10:
                    sAttenDescritption = "10 dB";
                    break;
                case 20:
                    sAttenDescritption = "20 dB";
                    break;
                case 30:
                    sAttenDescritption = "30 dB";
                    break;
            }

            return sAttenDescritption;
        }

        public void InitialiseForNewTransceiver(IDevice transceiver)
        {
            // The previous transceiver is stopped and unsubscribed before its state is cleared, so
            // no further readings from it reach the dictionaries.
            if (m_TransceiverToTest != null)
            {
                m_TransceiverToTest.StopNoiseMeasurementCollection();
                (m_TransceiverToTest as IDevice).UnSubscribeTo_DeviceObservations(new BaseSuperDelegate(ReceiveNoiseObservation));
            }

            using (m_NoisePlotLock.EnterWrite(33000))
            {
                // reset min and max frequency members
                m_dLowestFrequency = 0.0;
                m_dHighestFrequency = 0.0;

                // clear previous peak and average data...
                m_peakDictionary.Clear();
                m_averageDictionary.Clear();

                // A device that is not an ITransceiver leaves m_TransceiverToTest null, so nothing is
                // subscribed or started, and ReceiveNoiseObservation ignores later events.
                m_TransceiverToTest = transceiver as ITransceiver;
            }

            if (m_TransceiverToTest != null)
            {
                (m_TransceiverToTest as IDevice).SubscribeTo_DeviceObservations(
                    new BaseSuperDelegate(this.ReceiveNoiseObservation), 0);
                m_TransceiverToTest.StartNoiseMeasurementCollection();
            }
        }

        public void StopNoiseMeasurements(IDevice iDevice)
        {
            // Only stops collection on the given device; subscriptions and stored traces stay
            // untouched, and it does not have to be the attached transceiver.
            if (iDevice != null)
            {
                ITransceiver transceiver = iDevice as ITransceiver;
                if (transceiver != null)
                {
                    transceiver.StopNoiseMeasurementCollection();
                }
            }
        }

        public void ResetPeakAverageTraces()
        {
            // Takes the same lock as ReceiveNoiseObservation, so a clear cannot land partway
            // through building an event. The frequency span is left as it is.
            using (m_NoisePlotLock.EnterWrite(33000))
            {
                // clear previous peak and average data...
                m_peakDictionary.Clear();
                m_averageDictionary.Clear();
            }
        }

        public void SaveSuggestedAttenuation(int atten)
        {
        }
        #region Eventing Delegate Code
        /// Subscribers to receive peak, average and live noise data
        public void SubscribeTo_NoiseData(BaseSuperDelegate dataHandler)
        {
            // The delegate is created lazily on first subscription; ReceiveNoiseObservation
            // publishes nothing while it is null or has no subscribers.
            if (m_DataDelegate == null)
            {
                m_DataDelegate = new SuperDelegate("m_DataDelegate");
            }

            m_DataDelegate.SubscribeTo(dataHandler, 0);
        }

        /// <summary>
        /// Unsubscribe from new messages arriving from the <see cref="ITransceiver"/>
        /// </summary>
        /// <param name="dataHandler"></param>
        public void UnSubscribeTo_NoiseData(BaseSuperDelegate dataHandler)
        {
            using (m_NoisePlotLock.EnterWrite(33000))
            {
                if (m_DataDelegate != null)
                {
                    m_DataDelegate.UnSubscribeTo(dataHandler);
                    // Setting the delegate to null drops any remaining subscribers too, so
                    // publishing stops until SubscribeTo_NoiseData creates a new delegate.
                    m_DataDelegate = null;
                }

                // Also stops collection and detaches the transceiver, so
                // InitialiseForNewTransceiver must be called again before data flows.
                if (m_TransceiverToTest != null)
                {
                    // and stop transceiver Noise Collection...
                    m_TransceiverToTest.StopNoiseMeasurementCollection();

                    (m_TransceiverToTest as IDevice).UnSubscribeTo_DeviceObservations(new BaseSuperDelegate(ReceiveNoiseObservation));
                    m_TransceiverToTest = null;
                }
            }
        }
        #endregion
    }
}
