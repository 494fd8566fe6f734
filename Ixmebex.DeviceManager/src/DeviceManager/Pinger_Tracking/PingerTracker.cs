/*
 * Drives pinger tracking on one transceiver obtained from the device provider. It attaches a
 * handler to the device's observation stream and, for 6G transceivers only, queues background
 * requests that start or stop pinger tracking and FFT noise streaming. Each observation batch is
 * split into noise entries and USBL range observations. Range observations that match the current
 * Frequency or Channel are turned into offsets and an elevation by FromUSBLRangeObs and
 * ConversioneTan. The results go to subscribers through two events. Depth, SoundSpeed, Frequency
 * and Channel are shared state that is read while batches arrive, and the SetFrequency methods
 * keep Frequency and Channel in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PingerTracking;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace DeviceManager.Pinger_Tracking
{
    public class PingerTracker:IPingerTracker, IPingerTrackerEvents
    {
        /// <summary>
        /// Fired at most once per observation batch, carrying every noise entry of that batch;
        /// handlers register through SubscribeTo_NoiseMeasurment.
        /// </summary>
        private readonly SuperDelegate m_oPingerNoiseEvent = new SuperDelegate("PingerTracker Noise Update Event");
        /// <summary>
        /// Fired at most once per batch, carrying every accepted position fix built by
        /// FromUSBLRangeObs.
        /// </summary>
        private readonly SuperDelegate m_oUSBLVectorEvent = new SuperDelegate("PingerTracker USBL Vector Event");
        private readonly IDeviceProvider m_oDeviceProvider;
        /// <summary>
        /// The current reply channel that incoming range observations are matched against when
        /// their frequency does not settle the match.
        /// </summary>
        private IChannel m_iChannel;
        /// <summary>
        ///     Pinger tracking uses wide band pulse length of 8ms.
        /// </summary>
        public readonly int s_nDefaultPulseLengthMs = 8;
        /// <summary>
        /// Passed as the gain by StartFFTStream; it starts at int.MinValue, the same value
        /// StopFFTStream sends.
        /// </summary>
        private int m_nTransceiverGain = int.MinValue;
        /// <summary>
        /// Set while ResetFFTStream runs, so a restart requested in the meantime is skipped rather
        /// than adding a second stop and start.
        /// </summary>
        private bool m_bAwaitingFFTStreamReset;
        private DeviceUID m_oTransceiverUID;
        /// <summary>
        /// FromUSBLRangeObs multiplies the tangent of the elevation by this value to get the
        /// horizontal distance, so the offsets come out in the same units as the depth.
        /// </summary>
        private double m_dDepth;
        /// <summary>
        /// Multiplies Jx and Jy before the elevation formula is applied.
        /// </summary>
        private double m_dSoundSpeed;
        /// <summary>
        /// The reply frequency in Hz; range observations within 500 Hz of it are accepted without a
        /// channel lookup.
        /// </summary>
        private double m_dFrequency;
        private int m_nPulseLength;

        /// <summary>
        /// Sound speed starts at 1490 and depth at 100; Channel starts as a fixed band 2 channel,
        /// and Frequency is taken from that channel's first frequency.
        /// </summary>
        public PingerTracker(IDeviceProvider iDeviceProvider)
        {
            m_oDeviceProvider = iDeviceProvider;

            SoundSpeed = 1490;
            Depth = 100;

            //find the default channel from the acoustic classes
            Channel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.eAMUInterrogateWBScan, Frequency_Band.Band2);
            Frequency = Channel.FrequencyHz[0];
        }

        public DeviceUID TransceiverUID
        {
            set => m_oTransceiverUID = value;
            get => m_oTransceiverUID;
        }

        public IChannel Channel
        {
            set => m_iChannel = value;
            get => m_iChannel;
        }

        public double Depth
        {
            set => m_dDepth = value;
            get => m_dDepth;
        }

        public double SoundSpeed
        {
            set => m_dSoundSpeed = value;
            get => m_dSoundSpeed;
        }

        public double Frequency
        {
            set => m_dFrequency = value;
            get => m_dFrequency;
        }

        public int PulseLengthMs
        {
            set => m_nPulseLength = value;
            get => m_nPulseLength;
        }

        public int TransceiverGain
        {
            set => m_nTransceiverGain = value;
            get => m_nTransceiverGain;
        }

        public int DefaultPulseLengthMs => s_nDefaultPulseLengthMs;

        /// <summary>
        /// Returns true when the provider knows the device and the handler has been attached. It
        /// does not store deviceUid, so TransceiverUID must still be set before the start and stop
        /// methods are used.
        /// </summary>
        public bool SetTransceiver(DeviceUID deviceUid)
        {
            if (deviceUid == null)
            {
                return false;
            }

            if (m_oDeviceProvider == null)
            {
                return false;
            }

            var device = m_oDeviceProvider.GetDevice(deviceUid);

            if (device != null)
            {
                // Removing the handler first stops repeated calls from attaching it twice; the
                // result is ignored, so this also works when nothing was attached yet.
                var b = device.UnSubscribeTo_DeviceObservations(NotifyDeviceObservationHandler);

                device.SubscribeTo_DeviceObservations(NotifyDeviceObservationHandler, 0);
            }

            return device != null;
        }

        /// <summary>
        /// Splits one batch into a noise list and a position list, then fires each event once, and
        /// only when its list is not empty; other event and observation types are ignored.
        /// </summary>
        private void NotifyDeviceObservationHandler(object oSender, IList<EventArgs> oEvents)
        {
            var oNoiseObsList = new List<IPingerTrackerNoiseObs>();
            var oPingerTrackerPositionObsList = new List<IPingerTrackerPositionObs>();
            foreach (EventArgs oEvent in oEvents)
            {
                if (oEvent is DeviceObservationEventArgs deviceObsServiceEventArgs)
                {
                    foreach (var dataItem in deviceObsServiceEventArgs.DeviceObservations)
                    {
                        if (dataItem is INoiseMeasurmentObs noiseMeasurmentObs)
                        {
                            foreach (var oValue in noiseMeasurmentObs.NoiseMeasurementData)
                            {
                                var dNoiseObs = new PingerTrackerNoiseObs(oValue.Key, oValue.Value);
                                oNoiseObsList.Add(dNoiseObs);
                            }
                        }
                        else if (dataItem is IUSBLRangeObs oUsblRangeObs)
                        {
                            // Fast path: when the reported frequency is within 500 Hz of
                            // Frequency, the observation is judged on frequency alone. For
                            // example, Frequency 21000 accepts 21400 but sends 21600 on to the
                            // channel lookup. An invalid vector is dropped here without any
                            // lookup.
                            if (oUsblRangeObs.FrequencyHz > 0)
                            {
                                if (Math.Abs(oUsblRangeObs.FrequencyHz - Frequency) < 500)
                                {
                                    if (!oUsblRangeObs.JxJyValid)
                                    {
                                        continue;
                                    }
                                    var oPosition = FromUSBLRangeObs(oUsblRangeObs);
                                    oPingerTrackerPositionObsList.Add(oPosition);
                                    continue;
                                }
                            }
                            // Otherwise the observation's channel ID is resolved to a channel in
                            // its band, using the default wideband signal type for that address.
                            var defaultSignalType =
                                AcousticHelper.GetDefaultWidebandSignalTypeBasedOnAddress(oUsblRangeObs.ChannelID);
                            var oChannel = FrequencyChart.GetChannelFromID(oUsblRangeObs.ChannelID, defaultSignalType,
                                (Frequency_Band) oUsblRangeObs.FrequencyBand);
                            if (oChannel != null)
                            {
                                if (Channel != null)
                                {
                                    // Accepted when the resolved channel equals the current one
                                    // under Channel's equality operator, or when both are AODC
                                    // channels whatever their IDs.
                                    if ((Ixmebex.Acoustics.Channel) oChannel == (Ixmebex.Acoustics.Channel) Channel || 
                                        (oChannel is AODCChannel && Channel is AODCChannel))
                                    {
                                        if (oUsblRangeObs.JxJyValid)
                                        {
                                            var oPosition = FromUSBLRangeObs(oUsblRangeObs);
                                            oPingerTrackerPositionObsList.Add(oPosition);
                                        }
                                    }
                                    else if (oChannel is HPR400InterrogateChannel)
                                    {
                                        // An HPR400 interrogate channel counts as a match when its
                                        // reply channel enum is the current channel's enum.
                                        if ((oChannel as HPR400InterrogateChannel)?.HPRReplyChannel == Channel.ChannelEnum)
                                        {
                                            if (oUsblRangeObs.JxJyValid)
                                            {
                                                var oPosition = FromUSBLRangeObs(oUsblRangeObs);
                                                oPingerTrackerPositionObsList.Add(oPosition);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (oNoiseObsList.Count > 0)
            {
                m_oPingerNoiseEvent.Fire(this, new PingerTrackerNoiseObsEventArgs(oNoiseObsList));
            }
            if (oPingerTrackerPositionObsList.Count > 0)
            {
                m_oUSBLVectorEvent.Fire(this, new PingerTrackerPositionObsEventArgs(oPingerTrackerPositionObsList));
            }
        }

        /// <summary>
        /// Turns the received vector into horizontal offsets. The elevation from ConversioneTan
        /// gives a horizontal distance of tan(elevation) times Depth, and the bearing atan2(y, x)
        /// splits that distance into x and y. For example, 45 degrees at depth 100 with the vector
        /// along x gives x 100 and y 0. If a step throws, the message is logged and x, y and angle
        /// keep the values reached so far.
        /// </summary>
        private IPingerTrackerPositionObs FromUSBLRangeObs(IUSBLRangeObs usblVector)
        {
            var x = usblVector.Jx * SoundSpeed;
            var y = usblVector.Jy * SoundSpeed;

            var angle = 0.0;
            try
            {
                angle = ConversioneTan(x, y);
                var theta = Math.Atan2(y, x);

                var magnitude = Math.Tan(angle * 2.0 * Math.PI / 360.0) * Depth;

                x = Math.Cos(theta);
                y = Math.Sin(theta);
                x = x * magnitude;
                y = y * magnitude;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.Message);
            }

            var oPosition = new PingerTrackerPositionObs(x, y, angle, usblVector.Diagnostics.SignalToNoiseValue,
                usblVector.Diagnostics.AmplitudeValue, usblVector.JxJyValid);
            return oPosition;
        }

        /// <summary>
        /// Returns the angle in degrees from atan(sqrt(x² + y²) / sqrt(1 - (x² + y²))). If either
        /// component exceeds 1 in size, both are first scaled by 0.99 over it, checking x first, so
        /// 1.5 and 0.3 become 0.99 and 0.198. A sum of squares beyond 1 is replaced by
        /// 0.99999. Worked: x 0.6 and y 0 give 0.36, a denominator of 0.8, a ratio of 0.75 and
        /// about 36.87 degrees.
        /// </summary>
        private double ConversioneTan(double dJx, double dJy)
        {
            var dMult = 1.0;
            var dAngle = 0.0;
            try
            {
                if (Math.Abs(dJx) > 1)
                {
                    dMult = 0.99 / Math.Abs(dJx);
                }
                else if (Math.Abs(dJy) > 1)
                {
                    dMult = 0.99 / Math.Abs(dJy);
                }

                dJx = dJx * dMult;
                dJy = dJy * dMult;

                double oldc = dJx * dJx + dJy * dJy;
                if (Math.Abs(oldc) > 1)
                {
                    oldc = 0.99999d;
                }
                var dDenominator = Math.Pow(1 - oldc, 0.5d);
                dAngle = Math.Sqrt(dJx * dJx + dJy * dJy) / dDenominator;

                dAngle = Math.Atan(dAngle);
                dAngle = dAngle * (360.0 / (2.0 * Math.PI));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.Message);
            }

            return dAngle;
        }

        /// <summary>
        /// Reattaches the observation handler, then queues the tracking setup on a background task
        /// for 6G transceivers and returns without waiting. With a Channel, the setup carries the
        /// channel and int.MinValue for frequency and pulse length. Without one, it carries
        /// Frequency truncated to int and PulseLengthMs. Other devices get only the subscription.
        /// </summary>
        public void StartPingerTracking()
        {
            var m_oDevice = m_oDeviceProvider.GetDevice(TransceiverUID);
            if (m_oDevice == null)
            {
                return;
            }
            var retval = m_oDevice.UnSubscribeTo_DeviceObservations(NotifyDeviceObservationHandler);
            var retval2 = m_oDevice.SubscribeTo_DeviceObservations(NotifyDeviceObservationHandler, 0);

            var oTransceiver = m_oDevice as ITransceiver;
            if (oTransceiver != null)
            {
                if (oTransceiver.GetCurrentSettings().Is6GTransceiver)
                {
                    if (Channel != null)
                    {
                        Task.Factory.StartNew(() =>
                            oTransceiver.SetupPingerTracking(new PingerTrackingInfo(Channel, int.MinValue, int.MinValue)));
                    }
                    else
                    {
                        Task.Factory.StartNew(() =>
                            oTransceiver.SetupPingerTracking(new PingerTrackingInfo(null, (int) Frequency,
                                PulseLengthMs)));
                    }
                }
            }
        }

        /// <summary>
        /// Returns true once the stream request is queued for a 6G transceiver, not when the device
        /// confirms it. It returns false for a missing device or other models, although the handler
        /// is still attached to any device found.
        /// </summary>
        public bool StartFFTStream()
        {
            var bRet = false;
            var m_oDevice = m_oDeviceProvider.GetDevice(TransceiverUID);
            if (m_oDevice != null)
            {
                m_oDevice.UnSubscribeTo_DeviceObservations(NotifyDeviceObservationHandler);
                var retval2 = m_oDevice.SubscribeTo_DeviceObservations(NotifyDeviceObservationHandler, 0);

                var oTransceiver = m_oDevice as ITransceiver;
                if (oTransceiver != null)
                {
                    if (oTransceiver.GetCurrentSettings().Is6GTransceiver)
                    {
                        Task.Factory.StartNew(() => oTransceiver.SetupFFTStream(true, false, TransceiverGain));
                        bRet = true;
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Returns at once; the stop, pause and start in ResetFFTStream run on a pool task.
        /// </summary>
        public void RestartFFTStream()
        {
            var oAwaitStreamReset = Task.Factory.StartNew(() => ResetFFTStream());
        }

        /// <summary>
        /// Both outputs stay int.MinValue when no TransceiverUID is set or the device is not a
        /// transceiver; otherwise they are the smallest and largest values in its receive gain
        /// list.
        /// </summary>
        public void GetTransceiverGainMinMax(out int nMinGain, out int nMaxGain)
        {
            nMinGain = int.MinValue;
            nMaxGain = int.MinValue;

            if (TransceiverUID != null)
            {
                if (m_oDeviceProvider.GetDevice(TransceiverUID) is ITransceiver oTransceiver)
                {
                    var oGainList = oTransceiver.GetReceiveGainList();
                    nMinGain = oGainList.Min();
                    nMaxGain = oGainList.Max();
                }
            }
        }

        /// <summary>
        /// Stops the stream, waits 500 ms so the stop request, which is queued on its own task, can
        /// go out first, and then starts the stream again. The flag is cleared when StartFFTStream
        /// returns, which is before its queued request completes.
        /// </summary>
        private void ResetFFTStream()
        {
            if (!m_bAwaitingFFTStreamReset)
            {
                m_bAwaitingFFTStreamReset = true;
                StopFFTStream();
                Thread.Sleep(500);
                var bSetupFFTStreamSuccess = StartFFTStream();
                m_bAwaitingFFTStreamReset = false;
            }
        }

        /// <summary>
        /// An unknown enum and band pair leaves Channel and Frequency unchanged; otherwise
        /// Frequency becomes the channel's first frequency.
        /// </summary>
        public void SetFrequencyByEnum(ChannelEnumerate eChannel, Frequency_Band band)
        {
            var oChannel = FrequencyChart.GetChannelFromEnum(eChannel, band);

            if (oChannel != null)
            {
                m_dFrequency = oChannel.FrequencyHz[0];
                Channel = oChannel;
            }
        }

        /// <summary>
        /// Makes current the reply channel of the first channel whose enum description contains
        /// sAddress, and sets Frequency from that reply channel's first frequency. The OBC, SST and
        /// both WSM quick-set types restrict the search to channels of that type in the band. Any
        /// other code, including unknown ones, searches the whole chart regardless of band. If
        /// nothing matches, everything stays unchanged.
        /// </summary>
        public void SetFrequencyByAddressAndBand(string sAddress, int nChannelType, Frequency_Band band)
        {
            var channelType = GetInterrogateChannelTypeFromReplyType(nChannelType);
            List<IChannel> oChannelsToSearch;
            if (channelType == typeof(OBCInterrogateChannel) || channelType == typeof(SSTInterrogateChannel) ||
                channelType == typeof(WSM6QuickSetChannel) ||
                channelType == typeof(WSMQuickSetChannel)) //if config found use that otherwise search all.
                oChannelsToSearch = FrequencyChart.GetChannelsOfType(channelType, band);
            else
                oChannelsToSearch = FrequencyChart.ChannelList;
            foreach (var oChannel in oChannelsToSearch)
            {
                var oChannelAddress = oChannel.ChannelEnum.GetDescriptionAttributeFromEnumValue();
                if (oChannelAddress.Contains(sAddress))
                {
                    var nChannelID = oChannel.ChannelID;
                    IChannel oInterrogateChannel;
                    // Quick-set channels carry their own reply channel; other channels are mapped
                    // through the frequency chart by ID.
                    if (oChannel is IQuickSetChannel quickSetChannel)
                        oInterrogateChannel = quickSetChannel.ReplyChannel;
                    else
                        oInterrogateChannel = FrequencyChart.GetReplyChannelFromInterrogate(oChannel, nChannelID);
                    Channel = oInterrogateChannel;
                    Frequency = oInterrogateChannel.FrequencyHz[0];
                    break;
                }
            }
        }

        /// <summary>
        /// Maps a single-bit type code to a channel type; codes 1, 4 and 8 share the wideband type,
        /// and any other value gives null.
        /// </summary>
        private Type GetInterrogateChannelTypeFromReplyType(int nInterrogateChannel)
        {
            switch (nInterrogateChannel)
            {
                case 1:
                case 4:
                case 8:
                    return typeof(WidebandIndividualInterrogateChannel);
                case 16:
                    return typeof(HPR400InterrogateChannel);
                case 32:
                    return typeof(WSMQuickSetChannel);
                case 64:
                    return typeof(WSM6QuickSetChannel);
                case 128:
                    return typeof(AODCChannel);
                case 256:
                    return typeof(SSTInterrogateChannel);
                case 512:
                    return typeof(OBCInterrogateChannel);
            }

            return null;
        }

        /// <summary>
        /// The chart's frequency is cast to int, so fractional hertz are dropped.
        /// </summary>
        public int GetFrequencyOfChannelByEnum(ChannelEnumerate eChannelEnum, Frequency_Band band)
        {
            return (int) FrequencyChart.GetFrequencyForChannel(FrequencyChart.GetChannelFromEnum(eChannelEnum, band));
        }

        /// <summary>
        /// Stops tracking by sending a setup with no channel and int.MinValue for frequency and
        /// pulse length. Only 6G transceivers get it, and the observation subscription stays in
        /// place.
        /// </summary>
        public void StopPingerTracking()
        {
            var oTransceiver = m_oDeviceProvider.GetDevice(TransceiverUID) as ITransceiver;
            if (oTransceiver != null)
            {
                if (oTransceiver.GetCurrentSettings().Is6GTransceiver)
                {
                    var oTask = Task.Factory.StartNew(() =>
                        oTransceiver.SetupPingerTracking(new PingerTrackingInfo(null, int.MinValue, int.MinValue)));
                }
            }
        }

        /// <summary>
        /// Queues a setup with the stream flag off and the gain set to int.MinValue; like the start
        /// call, it does not wait.
        /// </summary>
        public void StopFFTStream()
        {
            var oTransceiver = m_oDeviceProvider.GetDevice(TransceiverUID) as ITransceiver;
            if (oTransceiver != null)
            {
                if (oTransceiver.GetCurrentSettings().Is6GTransceiver)
                {
                    var oSetupFFTStream =
                        Task.Factory.StartNew(() => oTransceiver.SetupFFTStream(false, false, int.MinValue));
                }
            }
        }

        /// <summary>
        /// Handlers receive PingerTrackerPositionObsEventArgs; nMaxNotifyRateMs is passed through
        /// to the event for this handler.
        /// </summary>
        public void SubscribeTo_UsblVectorObservations(BaseSuperDelegate handler, long nMaxNotifyRateMs)
        {
            m_oUSBLVectorEvent?.SubscribeTo(handler, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_UsblVectorObservations(BaseSuperDelegate handler)
        {
            m_oUSBLVectorEvent?.UnSubscribeTo(handler);
        }

        /// <summary>
        /// Handlers receive PingerTrackerNoiseObsEventArgs, which hold one entry per frequency and
        /// noise pair in a batch.
        /// </summary>
        public void SubscribeTo_NoiseMeasurment(BaseSuperDelegate handler, long nMaxNotifyRateMs)
        {
            m_oPingerNoiseEvent?.SubscribeTo(handler, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_NoiseMeasurments(BaseSuperDelegate handler)
        {
            m_oPingerNoiseEvent?.UnSubscribeTo(handler);
        }
    }
}
