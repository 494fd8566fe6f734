/*
 * Decodes the same ten-byte attitude telegram layout as EM1000, but accepts 0x90 or 0x91 as the
 * first header byte, always followed by 0x90. Bytes build up in m_Buffer between calls, and every
 * read or change of the buffer happens inside m_BufferLock, taken for writing with a timeout
 * argument of 33000. DecodeReceiveStream appends the received bytes, trims unusable bytes from the
 * front, and cuts off and decodes each whole telegram. It updates capability status and the
 * telegram rate, and hands the batch of observations to AddDeviceObservation after the lock is
 * released.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Ixmebex.Helpers;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.AttitudeInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Time;
using DeviceCapability = Ixmebex.DeviceManager.Interface.DeviceCapability;
using CapabilityStatus = Ixmebex.DeviceManager.Interface.CapabilityStatus;

namespace Devices.Attitude.R2Sonic
{
    [Serializable()]
    public class EM3000 : Attitude_Base
    {
        private static int LengthOfEM3000Msg = 10;

        /// <summary>
        /// Guards m_Buffer. The helpers below take it again while DecodeReceiveStream already holds
        /// it, so within one call the lock is entered in nested fashion.
        /// </summary>
        private LevelledReaderWriterLockSlim m_BufferLock = new LevelledReaderWriterLockSlim(4.0, "m_BufferLock");

        /// <summary>
        /// Holds bytes not yet consumed, with their timestamps. An incomplete telegram waits here
        /// for the next receive.
        /// </summary>
        private List<DataByte> m_Buffer = new List<DataByte>();

        /// <param name="device"></param>
        /// <param name="DeviceUID"></param>
        /// <param name="iCommsDevice"></param>
        /// <param name="PropertyUpdatedDelegate"></param>
        /// <param name="commandSequenceStateChangedDelegate"></param>
        /// <param name="operationalStatusChangedDelegate"></param>
        /// <param name="itp"></param>
        public EM3000(Device device, DeviceUID DeviceUID, Ixmebex.Communication.ICommunicationDevice iCommsDevice,
            SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate,
            SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate,
            commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            m_bLogDataInHexadecimal = true;
        }

        private short GetVal(byte MSB, byte LSB)
        {
            // Same byte order as in EM1000: the second argument is the high byte. GetVal(0x10,
            // 0x27) is 10000, and 0x18 0xFC gives -1000 after the short cast.
            return (short)((((short)LSB) << 8) + (MSB));
        }

        private bool FirstHeaderByteInvalid()
        {
            // A first byte of 0x90 or 0x91 passes. Both checks are false on an empty buffer, which
            // lets the trimming loop end.
            return (m_Buffer.Count >= 1) && (m_Buffer[0].Data != 0x90) && (m_Buffer[0].Data != 0x91);
        }

        private bool SecondHeaderByteInvalid()
        {
            return (m_Buffer.Count >= 2) && (m_Buffer[1].Data != 0x90);
        }

        private void RemoveAnyNonHeaderBytesAtStart()
        {
            using (m_BufferLock.EnterWrite(33000))
            {
                // Stops at a valid header, an empty buffer, or a single valid first byte. For 0x91
                // 0x91 0x90, the first 0x91 is dropped, leaving 0x91 0x90.
                while (FirstHeaderByteInvalid() || SecondHeaderByteInvalid())
                {
                    if ((m_Buffer != null) && (m_Buffer.Count > 0))
                    {
                        m_Buffer.RemoveAt(0);
                    }
                }
            }
        }

        /// <param name="EM3000Msg"></param>
        /// <returns></returns>
        private bool GetEM3000Telegram(out List<DataByte> EM3000Msg)
        {
            bool bReturn = false;
            EM3000Msg = null;

            using (m_BufferLock.EnterWrite(33000))
            {
                // Leaves the buffer untouched unless ten bytes are present and the header is
                // valid.
                if (m_Buffer.Count >= LengthOfEM3000Msg)
                {
                    if ((m_Buffer[0].Data == 0x90) || (m_Buffer[0].Data == 0x91))
                    {
                        if (m_Buffer[1].Data == 0x90)
                        {
                            EM3000Msg = m_Buffer.GetRange(0, LengthOfEM3000Msg);
                            m_Buffer.RemoveRange(0, LengthOfEM3000Msg);
                            bReturn = true;
                        }
                    }
                }
            }

            return bReturn;
        }

        /// <param name="receivedData"></param>
        /// <param name="bDecodedOk"></param>
        /// <param name="ePortAllocation"></param>
        /// <returns></returns>
        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(
            ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
        {
            bDecodedOk = false;

            SortedList<InstrumentTime, string> logData = new SortedList<InstrumentTime, string>();

            List<IDataItem> rObservations = new List<IDataItem>();
            using (m_BufferLock.EnterWrite(33000))
            {
                try
                {

                    // Null arguments or packets are skipped, so an empty log is returned with
                    // bDecodedOk false.
                    if ((receivedData != null) && (receivedData.DataPkt != null) && (receivedData.DataPkt.RawData != null))
                    {
                        m_Buffer.AddRange(receivedData.DataPkt.RawData);
                        // Trimming happens after appending, so a header split across two receives
                        // is still recognised.
                        RemoveAnyNonHeaderBytesAtStart();

                        List<DataByte> EM3000Msg = null;

                        // Ends when fewer than ten bytes remain or when the next bytes are not a
                        // header. Those bytes are trimmed on the next call.
                        while (GetEM3000Telegram(out EM3000Msg))
                        {
                            if (EM3000Msg != null)
                            {
                                // Roll comes from bytes 2-3 and pitch from bytes 4-5, as signed
                                // hundredths of a degree. Bytes 6-7 are not read.
                                double dRollDegrees = GetVal(EM3000Msg[2].Data, EM3000Msg[3].Data) * 0.01D;
                                double dPitchDegrees = GetVal(EM3000Msg[4].Data, EM3000Msg[5].Data) * 0.01D;

                                // Telegram spans 0 to 360 degrees.
                                double dHeadingDegrees = (ushort)GetVal(EM3000Msg[8].Data, EM3000Msg[9].Data) * 0.01D;

                                IPitchRollHeadingObs rObs = new PitchRollHeadingObs();
                                rObs.AttitudeType = AttitudeType.ToolBox;
                                rObs.SourceUID = GetDeviceInstanceUID();
                                rObs.TimeStamp = EM3000Msg[0].TimeStamp;

                                SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.Good);

                                // The container is cast to IAttitude on every telegram, and
                                // heading status follows its UseHeading.
                                if ((m_DeviceContainer as IAttitude).UseHeading)
                                {
                                    SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Good);
                                }
                                else
                                {
                                    SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.NotApplicable);
                                }

                                // The rate is fed the first byte's timestamp, not the time of
                                // decoding.
                                UpdateTelegramRate(EM3000Msg[0].TimeStamp);

                                rObs.Pitch = dPitchDegrees;
                                rObs.Roll = dRollDegrees;
                                // Heading was read as unsigned, so bytes 0x50 0x8C give 35920,
                                // which is 359.20 degrees.
                                rObs.Heading = dHeadingDegrees;
                                rObs.HeadingType = HeadingType.Compass;
                                rObs.HeadingSD = HeadingSD;
                                rObs.AttitudeSD = AttitudeSD;
                                rObs.HeadingValid = UseHeading;

                                rObservations.Add(rObs);

                                bDecodedOk = true;

                                // The log entry holds the ten telegram bytes decoded with
                                // Encoding.Default, keyed by the first byte's timestamp. A
                                // repeated timestamp is not logged again.
                                DataPacket dataPkt = new DataPacket(EM3000Msg.GetRange(0, LengthOfEM3000Msg));
                                if (dataPkt != null)
                                {
                                    if (!logData.ContainsKey(EM3000Msg[0].TimeStamp))
                                    {
                                        logData.Add(EM3000Msg[0].TimeStamp, Encoding.Default.GetString(dataPkt.GetBytes()));
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                    // On any error the whole buffer is cleared, discarding any partial telegram,
                    // so decoding restarts on fresh bytes. Observations decoded before the error
                    // are still added below.
                    m_Buffer.Clear();
                }
            }
            // Observations are handed over in one batch after the lock is released.
            if (rObservations.Count > 0)
            {
                AddDeviceObservation(rObservations);
            }

            return logData;
        }

        private static string EM3000ToString(List<byte> data)
        {
            String strReturn = "";

            foreach (byte b in data)
            {
                // Each byte becomes two upper-case hex digits and a space, so 0x91 0x90 gives "91
                // 90 ".
                strReturn += b.ToString("X2") + " ";
            }

            return strReturn;
        }
    }
}
