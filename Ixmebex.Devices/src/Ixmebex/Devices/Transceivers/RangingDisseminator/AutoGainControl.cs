/*
 * Adjusts acoustic gain automatically from the measured amplitude of range replies. Results are
 * stored per device, event and band-plus-channel key in one static table that all transceivers
 * share, and limits and step sizes come once from application settings. SetGainLevelForChannel and
 * SetGainLevelForTelemetry each read the stored gain through GetGainLevelForChannel, move it in
 * CalculateGainLevelFromdBV and write it back with AddValueToDictionary. The telemetry path also
 * pushes the result into beacon telemetry gain. Stored values expire: a read more than 30 seconds
 * after the previous one can clear the table, and reads then fall back to a noise-derived default.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.ApplicationSettings;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.Interface;

#endregion

namespace Ixmebex.Devices.Transceivers.RangingDisseminator
{
    /// <summary>
    /// Holds tuning values read once, on first use of the class, from the DeviceManager section of
    /// application settings. The static constructor always replaces the int.MinValue initialisers,
    /// using the given default strings when a setting is absent.
    /// </summary>
    public static class AutoGainControlLimits
    {
        #region Static Members

        /// <summary>
        /// Field initialisers run before the static constructor body, so this is already open when
        /// the constructor reads from it.
        /// </summary>
        private static ApplicationSerializer s__ApplicationSettings = ApplicationSerializer.Open(false);

        #endregion

        #region Public Members

        public static int DESIRED_GAIN_VALUE = int.MinValue;
        public static int GAIN_CHANGE_VALUE = int.MinValue;
        public static int LIMIT_1 = int.MinValue;
        public static int LIMIT_2 = int.MinValue;
        public static int LIMIT_3 = int.MinValue;
        public static int LIMIT_4 = int.MinValue;
        public static int MAX_GAIN = int.MinValue;
        public static int MIN_GAIN = int.MinValue;
        public static int MIN_REF_NOISE = int.MinValue;
        /// <summary>
        /// Multiplier that folds a frequency band into a channel key. For example, band 2 with
        /// channel 506 gives 2 × 10000000 + 506 = 20000506, so equal channel numbers in different
        /// bands stay distinct.
        /// </summary>
        public static int FREQBAND_CHANNELID_OFFSET = 10000000;
        #endregion

        #region Constructor

        static AutoGainControlLimits()
        {
            // Convert.ToInt32 throws on a non-numeric setting, which surfaces as a
            // TypeInitializationException on first use of the class. Defaults are: target −15,
            // step 10, dBV limits −3, −10, −20 and −39, gain range 0 to 70, and reference-noise
            // floor 40.
            DESIRED_GAIN_VALUE = Convert.ToInt32(s__ApplicationSettings.GetSettingsData("DeviceManager", "DesiredGainValue", "-15"));
            GAIN_CHANGE_VALUE = Convert.ToInt32(s__ApplicationSettings.GetSettingsData("DeviceManager", "GainChangeValue", "10"));
            LIMIT_1 = Convert.ToInt32(s__ApplicationSettings.GetSettingsData("DeviceManager", "dBVLimit1", "-3"));
            LIMIT_2 = Convert.ToInt32(s__ApplicationSettings.GetSettingsData("DeviceManager", "dBVLimit2", "-10"));
            LIMIT_3 = Convert.ToInt32(s__ApplicationSettings.GetSettingsData("DeviceManager", "dBVLimit3", "-20"));
            LIMIT_4 = Convert.ToInt32(s__ApplicationSettings.GetSettingsData("DeviceManager", "dBVLimit4", "-39"));
            MAX_GAIN = Convert.ToInt32(s__ApplicationSettings.GetSettingsData("DeviceManager", "MaximumGain", "70"));
            MIN_GAIN = Convert.ToInt32(s__ApplicationSettings.GetSettingsData("DeviceManager", "MinimumGain", "0"));
            MIN_REF_NOISE = Convert.ToInt32(s__ApplicationSettings.GetSettingsData("DeviceManager", "MinimumRefNoise", "40"));
        }

        #endregion
    }

    /// <summary>
    /// Gain per combined band-and-channel key for one device and one event.
    /// </summary>
    class GainStatus
    {
        #region Public Members

        /// <summary>
        /// Gets/Sets the gain level for a particular channel
        /// </summary>
        public int this[int nChannel]
        {
            set { m_ChannelToGainLevelDictionary[nChannel] = value; }
            // A channel with no entry reads as MAX_GAIN, not as the noise-derived default of
            // GetGainLevelForChannel, so a new channel on a known event starts at maximum gain.
            get
            {
                int nGainLevel = AutoGainControlLimits.MAX_GAIN;
                if (m_ChannelToGainLevelDictionary.ContainsKey(nChannel))
                {
                    nGainLevel = m_ChannelToGainLevelDictionary[nChannel];
                }
                return nGainLevel;
            }
        }

        /// <summary>
        /// Gets the channels currently associated with
        /// this structure
        /// </summary>
        public Dictionary<int, int> Channels
        {
            get
            {
                // Returns a copy, so callers can enumerate it while the original changes.
                return new Dictionary<int, int>(m_ChannelToGainLevelDictionary);
            }
        }
        #endregion

        #region Public Methods

        public GainStatus(int nChannelID, int nGainLevel)
        {
            this[nChannelID] = nGainLevel;
        }

        public void Reset()
        {
            // Keys are copied with ToList first, because assigning into a Dictionary while
            // enumerating its keys throws InvalidOperationException on .NET Framework.
            foreach (int nChannel in m_ChannelToGainLevelDictionary.Keys.ToList())
            {
                m_ChannelToGainLevelDictionary[nChannel] = AutoGainControlLimits.MAX_GAIN;
            }
        }

        #endregion

        #region Private Members

        private Dictionary<int, int> m_ChannelToGainLevelDictionary = new Dictionary<int, int>();

        #endregion
    }

    public class AutoGainControl
    {
        #region Public Methods

        /// <summary>
        /// Works on the weakest valid reply in the batch. Every element of rangeList must be an
        /// IUSBLRangeObs, or Cast fails during ToList and the catch only logs it. The resulting
        /// gain is stored in the shared telemetry slot rather than under the reply's channel, then
        /// written into beacon telemetry gain.
        /// </summary>
        public static void SetGainLevelForTelemetry(ITransceiver iTransceiver, ICollection<IBeacon> beaconList, List<IRangeObs> rangeList)
        {
            if (iTransceiver == null) return;
            if (beaconList == null || beaconList.Count <= 0) return;
            if (rangeList == null || rangeList.Count <= 0) return;

            try
            {
                List<IUSBLRangeObs> uSBLRangeObs = rangeList.Cast<IUSBLRangeObs>().ToList();

                if (uSBLRangeObs.Count > 0)
                {
                    //Ignore all ranges that do not have a valid travel time.
                    uSBLRangeObs.RemoveAll(r => !r.TravelTimeValid);

                    if (uSBLRangeObs.Count > 0)
                    {
                        // Smallest amplitude of the remaining replies: with −12, −25 and −8 this
                        // is −25, and Find then takes the first reply with that value.
                        int mindBv = uSBLRangeObs.Min(d => d.Diagnostics.AmplitudeValue);

                        IUSBLRangeObs range = uSBLRangeObs.Find(r => r.Diagnostics.AmplitudeValue == mindBv);

                        if (range != null && range.TravelTimeValid)
                        {
                            // Matches the beacon whose address equals the reply's channel ID and
                            // whose band equals the reply's band. When none matches, the gain is
                            // still computed and stored below, but no beacon is changed.
                            IBeacon iBeacon = beaconList.FirstOrDefault(b => b.GetCurrentSettings().Address.Value == range.ChannelID && (int)b.GetCurrentSettings().FrequencyBand == range.FrequencyBand);

                            int nGainLevel = CalculateGainLevelFromdBV((ITransceiver)iTransceiver, range.ChannelID, range.FrequencyBand, mindBv, range);

                            // Stored with SmsEventIdOffset.Offset as the channel, and events at or
                            // past the offset are clamped to it. This is the same slot
                            // GetGainLevelForChannel reads for such events.
                            AddValueToDictionary(((Device_Base)iTransceiver).GetDeviceInstanceUID(), range.EventID, SmsEventIdOffset.Offset, range.FrequencyBand, nGainLevel);

                            if (iBeacon != null)
                            {
                                // Exact type test, so a subclass of WidebandCommonReplyChannel
                                // takes the else branch. On a common reply channel, the computed
                                // gain is applied only while the current telemetry gain is still
                                // unset (−1).
                                if (iBeacon.ReplyChannel.GetType() == typeof(WidebandCommonReplyChannel))
                                {
                                    if (iBeacon.GetCurrentSettings().TelemetryGain == -1)
                                    {
                                        iBeacon.GetDesiredSettings().TelemetryGain = nGainLevel;
                                    }
                                }
                                else
                                {
                                    // One telemetry gain is shared: the largest current
                                    // transceiver gain across beacons, raised to the computed gain
                                    // only if some beacon still has TransceiverGain −1. For
                                    // example, gains 20, 30 and −1 with a computed 40 give 40,
                                    // while gains 20 and 30 alone give 30.
                                    int maxCurrentTelemetryGain = beaconList.Max(b => b.GetCurrentSettings().TransceiverGain);

                                    int newTelemetryGain = Math.Max(maxCurrentTelemetryGain, nGainLevel);

                                    if (!beaconList.ToList().Exists(b => b.GetCurrentSettings().TransceiverGain == -1))
                                    {
                                        newTelemetryGain = maxCurrentTelemetryGain;
                                    }

                                    // Only beacons whose desired reply channel is exactly
                                    // WidebandIndividualReplyChannel receive the shared value.
                                    foreach (IBeacon beacon in beaconList)
                                    {
                                        if (beacon.GetDesiredSettings().ReplyChannel.GetType() == typeof(WidebandIndividualReplyChannel))
                                        {
                                            beacon.GetDesiredSettings().TelemetryGain = newTelemetryGain;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // No reply had a valid travel time, so the whole table is cleared for
                        // every device, not only this transceiver.
                        foreach (IRangeObs iRange in rangeList)
                        {
                            lock (s__GainValues)
                            {
                                s__GainValues.Clear();
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure is logged; entries written before it remain.
                WindowsEvent.Log(exception.Message);
            }
        }

        /// <summary>
        /// Records a gain for one beacon's channel, for later reads through GetGainLevelForChannel.
        /// It acts only for a beacon without a fixed gain (BeaconGain −1) on a 6G transceiver. The
        /// band comes from the beacon's interrogate channel, and nothing is stored when the reply's
        /// channel ID maps to no channel in that band.
        /// </summary>
        public static void SetGainLevelForChannel(ITransceiver iTransceiver, IBeacon iBeacon, IRangeObs iRange)
        {
            if (iTransceiver == null) return;
            if (iBeacon == null) return;
            if (iRange == null) return;
            if (iBeacon.BeaconGain != -1) return;  //don't control gain of beacons with a specified gain!
            if (iTransceiver.GetCurrentSettings() == null) return;
            if (!iTransceiver.GetCurrentSettings().Is6GTransceiver) return;   //v6.1 devices only ATM
            {
                Frequency_Band frequencyBand = iBeacon.InterrogateChannel.Band;
                IChannel iChannel = FrequencyChart.GetChannelFromAddress(iRange.ChannelID, frequencyBand);
                if (iChannel != null)
                {
                    // A range of neither observation type is evaluated as 0 dBV, which is at or
                    // above the default LIMIT_1 of −3, so it counts as saturated or as a missed
                    // detection.
                    int nDBv = 0;

                    if (iRange is IUSBLRangeObs)
                    {
                        nDBv = (iRange as IUSBLRangeObs).Range.Diagnostics.AmplitudeValue;
                    }
                    else if (iRange is ILBLRangeObs)
                    {
                        nDBv = (iRange as ILBLRangeObs).Range.Diagnostics.AmplitudeValue;
                    }

                    int nGainLevel = CalculateGainLevelFromdBV((ITransceiver)iTransceiver, iChannel.ChannelID, (int)frequencyBand, nDBv, iRange);

                    // Keyed by the resolved channel's ID rather than the raw channel ID of the
                    // range.
                    AddValueToDictionary(((Device_Base)iTransceiver).GetDeviceInstanceUID(), iRange.EventID, iChannel.ChannelID, (int)frequencyBand, nGainLevel);
                }
            }
        }

        private static void AddValueToDictionary(DeviceUID duid, int nEventID, int nChannelID, int nFreqBand, int nGainLevel)
        {
            // All events at or beyond SmsEventIdOffset.Offset share one slot.
            if (nEventID >= SmsEventIdOffset.Offset) nEventID = SmsEventIdOffset.Offset;

            int nActualChannelID = AutoGainControlLimits.FREQBAND_CHANNELID_OFFSET * nFreqBand + nChannelID;

            // Every read and write of s__GainValues locks on the dictionary itself, which all
            // transceivers share.
            lock (s__GainValues)
            {
                if (!s__GainValues.ContainsKey(duid))
                {
                    s__GainValues[duid] = new Dictionary<int, GainStatus>();
                }

                // A new event starts with just this channel; otherwise the channel's value is
                // added or replaced.
                if (!s__GainValues[duid].ContainsKey(nEventID))
                {
                    s__GainValues[duid][nEventID] = new GainStatus(nActualChannelID, nGainLevel);
                }
                else
                {
                    s__GainValues[duid][nEventID][nActualChannelID] = nGainLevel;
                }
            }
        }
        /// <summary>
        /// Returns the stored gain for a device, event and channel, or the noise-based default from
        /// GetMaxGainRefNoise when nothing is stored or the data are stale. Every call with a
        /// usable transceiver restarts the shared 30-second timer, whichever device makes it.
        /// </summary>
        public static int GetGainLevelForChannel(ITransceiver iTransceiver, int nEvent, int nChannelID, int nFreqBand)
        {
            //if transceiver is NOT 6.1G then the absolute gain can be written straight to the MTH device (for anything else should use this function!).
            int nGainLevel = GetMaxGainRefNoise(iTransceiver);  //initial levels based on noise, and limits
            // Events at or past the offset read the shared telemetry slot, matching how
            // SetGainLevelForTelemetry stores them.
            if (nEvent >= SmsEventIdOffset.Offset)
            {
                nEvent = SmsEventIdOffset.Offset;
                nChannelID = SmsEventIdOffset.Offset;
            }

            // A global channel has at least five digits and ends in 00. For example, 102400
            // qualifies (102400 / 10000 = 10, 102400 % 10000 % 100 = 0), but 2456 does not.
            bool bGlobalChannel = false;

            //queried if its a global channel, the channel to gain map is made with all global channels
            if (nChannelID / 10000 > 0 && nChannelID % 10000 % 100 == 0)
            {
                bGlobalChannel = true;
            }

            try
            {
                if (iTransceiver != null && iTransceiver.GetCurrentSettings() != null)
                {
                    PCInstrumentTime time = PCInstrumentTime.Now;
                    TimeSpan span = time - s__LastUpdateTime;

                    // The timer is static, so a call after 30 quiet seconds from any device takes
                    // the else branch and returns the default.
                    if (span.TotalSeconds < 30)
                    {
                        DeviceUID duid = ((Device_Base)iTransceiver).GetDeviceInstanceUID();

                        int nActualChannelID = AutoGainControlLimits.FREQBAND_CHANNELID_OFFSET * nFreqBand + nChannelID;
                        //not a crazy array size, it will never be more than 10 entries in the dictionary
                        lock (s__GainValues)
                        {
                            if (s__GainValues.ContainsKey(duid) && s__GainValues[duid].ContainsKey(nEvent))
                            {
                                if (!bGlobalChannel)
                                {
                                    // A channel missing from a known event yields MAX_GAIN through
                                    // the GainStatus indexer.
                                    nGainLevel = s__GainValues[duid][nEvent][nActualChannelID];
                                }
                                else
                                {
                                    //we are going to map all channels with a frequency to its gain requirement
                                    //eg B1_Channel_256 = 30, B2_Channel_256 = 12
                                    //so we need to filter out all globalchannels and get the channelid and the
                                    //frequency band. the frequency band is the high numbers for the channelID,
                                    //the channel id will end with 00 if its global eg 102400 is band 1 channel 256
                                    int nFrequency = nChannelID % 10000 / 100;

                                    // Keys are compared by key % 10000 / 100, which drops the
                                    // band: key 10002400 gives 24, matching 102400, and the same
                                    // digits in any band match too. The largest gain wins; with no
                                    // match, or only gains at 0 or below, the result is 0 rather
                                    // than the noise default.
                                    Dictionary<int, int> channelsToGain = s__GainValues[duid][nEvent].Channels;
                                    int nMaxGain = 0;
                                    foreach (KeyValuePair<int, int> channelToGain in channelsToGain)
                                    {
                                        //find all channels that have the same frequency as nFrequency, check which has the max gain
                                        //and then return that gain value
                                        if (channelToGain.Key % 10000 / 100 == nFrequency)
                                        {
                                            if (channelToGain.Value > nMaxGain)
                                            {
                                                nMaxGain = channelToGain.Value;
                                            }
                                        }
                                    }
                                    nGainLevel = nMaxGain;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Stale data: the diagnostic is published, and the table for every device
                        // is dropped, but only if this device and event had entries.
                        OutputDiagnostics(iTransceiver, DeviceEvents.AutoGainControllerClearBuffer);

                        DeviceUID duid = ((Device_Base)iTransceiver).GetDeviceInstanceUID();
                        lock (s__GainValues)
                        {
                            if (s__GainValues.ContainsKey(duid) && s__GainValues[duid].ContainsKey(nEvent))
                            {
                                s__GainValues.Clear();
                            }
                        }
                    }

                    // Updated even after clearing, so the next call within 30 seconds reads
                    // normally.
                    s__LastUpdateTime = time;
                }
            }
            catch (Exception exception)
            {
                // A failure, such as the cast to Device_Base, is logged and the default is
                // returned.
                WindowsEvent.Log(exception.Message);
            }

            return nGainLevel;
        }

        /// <summary>
        /// Calculates the gain from the gain lookup table in the DeviceInterface dll.
        /// </summary>
        /// <param name="iTransceiver"></param>
        /// <param name="nChannel"></param>
        /// <param name="nFreqBand"></param>
        /// <param name="dOperatingRange"></param>
        /// <returns></returns>
        public static int GetGainFromChannel(ITransceiver iTransceiver, int nChannel, int nFreqBand, double dOperatingRange = 2000)
        {
            // Default from the 6G omni lookup table at the operating range (2000 unless given),
            // used when the device has no stored entries.
            int nGain = PowerAndGainLookupTable.GetPowerAndGain(DeviceGeneration.Six, TransducerType.Omni, dOperatingRange).LinearGain;

            DeviceUID duid = iTransceiver.GetCurrentSettings().DeviceUID;

            int nActualChannelID = AutoGainControlLimits.FREQBAND_CHANNELID_OFFSET * nFreqBand + nChannel;
            //not a crazy array size, it will never be more than 10 entries in the dictionary
            lock (s__GainValues)
            {
                if (s__GainValues.ContainsKey(duid))
                {
                    // Reads only the first event entry in enumeration order and stops; a channel
                    // missing from it yields MAX_GAIN.
                    foreach (KeyValuePair<int, GainStatus> keyPair in s__GainValues[duid])
                    {
                        nGain = keyPair.Value[nActualChannelID];
                        break;
                    }
                }
            }
            return nGain;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The missed-detection counter and the settled-diagnostic flag are static and shared by
        /// every device and channel, so replies from different channels advance the same counter.
        /// </summary>
        private static bool s__SentFinalMessage = false;
        private static int s__NoDetects = 0;
        private static PCInstrumentTime s__LastUpdateTime = PCInstrumentTime.MinValue;
        /// <summary>
        /// Device → event ID → GainStatus, keyed by band × FREQBAND_CHANNELID_OFFSET + channel.
        /// </summary>
        private static Dictionary<DeviceUID, Dictionary<int, GainStatus>> s__GainValues = new Dictionary<DeviceUID, Dictionary<int, GainStatus>>();

        /// <summary>
        /// Starts from the stored gain and moves it according to where the amplitude falls against
        /// the four limits. With defaults (limits −3, −10, −20, −39; step 10; target −15), the
        /// rules are: at −3 or above with a travel time, the gain drops by 10; at −39 or below it
        /// rises by 10; between −10 and −3, or between −39 and −20, it moves by −15 minus the
        /// amplitude; between −20 and −10 it is left alone.
        /// </summary>
        private static int CalculateGainLevelFromdBV(ITransceiver iTransceiver, int nChannelID, int nFreqBand, int ndBV, IRangeObs iRange)
        {
            TimeSpan ts = iRange.TravelTime;

            // This call also runs the staleness check and restarts the shared timer.
            int nGainLevel = GetGainLevelForChannel(iTransceiver, iRange.EventID, nChannelID, nFreqBand);

            // A strong signal without a travel time counts as a missed detection. Only the third
            // in a row raises the gain, so the first two return it unchanged.
            if (ndBV >= AutoGainControlLimits.LIMIT_1 && (ts.TotalMilliseconds <= 0))
            {
                s__NoDetects++;
                if (s__NoDetects >= 3)
                {
                    nGainLevel = nGainLevel + AutoGainControlLimits.GAIN_CHANGE_VALUE;
                    nGainLevel = Math.Min(nGainLevel, AutoGainControlLimits.MAX_GAIN);
                    s__SentFinalMessage = false;
                    OutputDiagnostics(iTransceiver, DeviceEvents.AutoGainIncreaseOnNoDectects, new List<string>() { nChannelID.ToString(), nGainLevel.ToString() });
                    s__NoDetects = 0;
                }
            }
            else
            {
                s__NoDetects = 0;
                // Saturated reply: step down, not below MIN_GAIN, so 40 becomes 30.
                if (ndBV >= AutoGainControlLimits.LIMIT_1 && (ts.TotalMilliseconds > 0))
                {
                    s__SentFinalMessage = false;
                    nGainLevel = nGainLevel - AutoGainControlLimits.GAIN_CHANGE_VALUE;
                    nGainLevel = Math.Max(nGainLevel, AutoGainControlLimits.MIN_GAIN);
                    OutputDiagnostics(iTransceiver, DeviceEvents.AutoGainSetGainWithdBVLimit1, new List<string>() { nChannelID.ToString(), ndBV.ToString(), nGainLevel.ToString() });
                }
                else if (ndBV <= AutoGainControlLimits.LIMIT_4 && (ts.TotalMilliseconds > 0))
                {
                    // Too weak: step up, not above MAX_GAIN. An amplitude at or below LIMIT_4 with
                    // no travel time changes nothing.
                    s__SentFinalMessage = false;
                    nGainLevel = nGainLevel + AutoGainControlLimits.GAIN_CHANGE_VALUE;
                    nGainLevel = Math.Min(nGainLevel, AutoGainControlLimits.MAX_GAIN);
                    OutputDiagnostics(iTransceiver, DeviceEvents.AutoGainSetGainWithdBVLimit1, new List<string>() { nChannelID.ToString(), ndBV.ToString(), nGainLevel.ToString() });
                }
                //Functional Spec says:DesiredGain = < On - Channel - Gain in dBVSt> – < Desired Gain in dBVSt>
                else if ((ndBV < AutoGainControlLimits.LIMIT_1 && ndBV > AutoGainControlLimits.LIMIT_2) ||
                         (ndBV > AutoGainControlLimits.LIMIT_4 && ndBV < AutoGainControlLimits.LIMIT_3 && ts.TotalMilliseconds > 0))
                {
                    //between desired gain and 1st limit so add to gain level
                    s__SentFinalMessage = false;
                    // Moves toward the target in one step. A stored 40 at −5 gives 40 + (−15 −
                    // (−5)) = 30, and at −30 gives 40 + 15 = 55, then clamps. The −10 to −3 band
                    // needs no travel time; the −39 to −20 band does.
                    nGainLevel = nGainLevel + (AutoGainControlLimits.DESIRED_GAIN_VALUE - ndBV);
                    nGainLevel = Math.Max(nGainLevel, AutoGainControlLimits.MIN_GAIN);
                    nGainLevel = Math.Min(nGainLevel, AutoGainControlLimits.MAX_GAIN);
                    OutputDiagnostics(iTransceiver, DeviceEvents.AutoGainSetGainWithdBVLimit1, new List<string>() { nChannelID.ToString(), ndBV.ToString(), nGainLevel.ToString() });
                }
                else if (ndBV > AutoGainControlLimits.LIMIT_3 && ndBV < AutoGainControlLimits.LIMIT_2 && (s__SentFinalMessage == false ))
                {
                    //ideal conditions, thats the desired gain no need to change
                    s__SentFinalMessage = true;
                    // Inside the target band the gain is kept and the diagnostic is sent once,
                    // then suppressed until another branch clears the flag. Amplitudes exactly at
                    // −10 or −20 match no branch and leave the gain unchanged.
                    OutputDiagnostics(iTransceiver, DeviceEvents.AutoGainSetGainWithdBVLimit1, new List<string>() { nChannelID.ToString(), ndBV.ToString(), nGainLevel.ToString() });
                }
            }

            // Only logs; the value is returned even when outside 0 to 70.
            if (nGainLevel > 70 || nGainLevel < 0)
            {
                WindowsEvent.Log(string.Format("Gain level of {0} is beyond the specified limits of Min {1} or Max {2}.", nGainLevel, AutoGainControlLimits.MIN_GAIN, AutoGainControlLimits.MAX_GAIN));
            }
            return nGainLevel;
        }

        /// <summary>
        /// Default gain from the transceiver's reference noise: 173 − (MaxGainRefNoise + 10),
        /// capped at MAX_GAIN and raised to at least MIN_REF_NOISE. For example, 100 gives 63, and
        /// 130 gives 33, which becomes 40; a null transceiver starts from 70.
        /// </summary>
        private static int GetMaxGainRefNoise(ITransceiver iTransceiver)
        {
            int nGain = 70;

            if (iTransceiver != null && iTransceiver.GetCurrentSettings() != null)
            {
                nGain = (173 - (iTransceiver.GetCurrentSettings().MaxGainRefNoise + 10));
            }

            nGain = Math.Min(nGain, AutoGainControlLimits.MAX_GAIN);
            // Applied last, so MIN_REF_NOISE wins if it exceeds MAX_GAIN.
            nGain = Math.Max(nGain, AutoGainControlLimits.MIN_REF_NOISE);

            return nGain;
        }

        /// <summary>
        /// Publishes only when the object is a Device_Base; otherwise nothing is reported.
        /// </summary>
        private static void OutputDiagnostics(object iDeviceObject, DeviceEvents eventID, List<string> paramsList = null)
        {
            // Attach the diagnostics message to the device.
            Device_Base dev = iDeviceObject as Device_Base;
            if (dev != null)
            {
                // Attach the diagnostics message to the device.
                dev.PublishEvent(eventID, paramsList);
            }
        }

        #endregion
    }
}
