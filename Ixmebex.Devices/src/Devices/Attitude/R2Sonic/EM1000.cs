/*
 * Decodes a binary attitude telegram stream into pitch, roll and heading observations. Incoming
 * bytes build up in m_Buffer across calls. Leading bytes are dropped until the buffer starts with
 * 0x00 then 0x90, and each complete ten-byte telegram is then cut from the front and decoded. Each
 * telegram also marks attitude corrections as functioning, marks heading corrections as
 * functioning or unused, feeds UpdateTelegramRate and adds a log entry. All observations from one
 * call go to AddDeviceObservation together.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Ixmebex.Helpers;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.AttitudeInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Time;
using DeviceCapability = Ixmebex.DeviceManager.Interface.DeviceCapability;
using CapabilityStatus = Ixmebex.DeviceManager.Interface.CapabilityStatus;

namespace Devices.Attitude.R2Sonic
{
    [Serializable()]
    public class EM1000 : Attitude_Base
    {
        /// <summary>
        /// Every telegram is this many bytes: two header bytes, roll, pitch, two bytes that are not
        /// read, then heading.
        /// </summary>
        private static int LengthOfEM1000Msg = 10;

        /// <summary>
        /// Holds bytes not yet consumed, with their timestamps. A partial telegram stays here until
        /// a later call supplies the rest.
        /// </summary>
        private List<DataByte> m_Buffer = new List<DataByte>();

        /// <param name="device"></param>
        /// <param name="DeviceUID"></param>
        /// <param name="iCommsDevice"></param>
        /// <param name="PropertyUpdatedDelegate"></param>
        /// <param name="commandSequenceStateChangedDelegate"></param>
        /// <param name="operationalStatusChangedDelegate"></param>
        /// <param name="itp"></param>
        public EM1000(Device device, DeviceUID DeviceUID, Ixmebex.Communication.ICommunicationDevice iCommsDevice,
            SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate,
            SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate,
            commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            m_bLogDataInHexadecimal = true;
        }

        private short GetVal(byte MSB, byte LSB)
        {
            // The second argument becomes the high byte, whatever the parameter names say. The
            // cast to short makes values above 0x7FFF negative: GetVal(0x18, 0xFC) is 0xFC18, read
            // as -1000, which scales to -10.00 degrees.
            return (short)((((short)LSB) << 8) + (MSB));
        }

        private bool FirstHeaderByteInvalid()
        {
            // Returns false on an empty buffer, which lets the trimming loop end.
            return (m_Buffer.Count >= 1 && (m_Buffer[0].Data != 0));
        }

        private bool SecondHeaderByteInvalid()
        {
            return (m_Buffer.Count >= 2 && (m_Buffer[1].Data != 0x90));
        }

        private void RemoveAnyNonHeaderBytesAtStart()
        {
            // Drops one byte at a time until the buffer is empty, holds only a valid first byte,
            // or starts with 0x00 0x90. For 0x05 0x00 0x90, the 0x05 is removed and the loop
            // stops.
            while (FirstHeaderByteInvalid() || SecondHeaderByteInvalid())
            {
                m_Buffer.RemoveAt(0);
            }
        }

        /// <param name="czTelegram"></param>
        /// <returns></returns>
        private bool GetEM1000Telegram(out List<DataByte> czTelegram)
        {
            bool gotTelegram = false;
            czTelegram = null;

            // Needs a full ten bytes with the header at the front. With fewer bytes the buffer is
            // left untouched for the next call.
            if (m_Buffer.Count >= LengthOfEM1000Msg && m_Buffer[0].Data == 0 && m_Buffer[1].Data == 0x90)
            {
                czTelegram = m_Buffer.GetRange(0, LengthOfEM1000Msg);
                m_Buffer.RemoveRange(0, LengthOfEM1000Msg);
                gotTelegram = true;
            }

            return gotTelegram;
        }

        /// <param name="receivedData"></param>
        /// <param name="bDecodedOk"></param>
        /// <param name="ePortAllocation"></param>
        /// <returns></returns>
        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(
            ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
        {
            bDecodedOk = false;
            // New bytes are appended before trimming, so a header split across two receives is
            // still found.
            m_Buffer.AddRange(receivedData.DataPkt.RawData);
            RemoveAnyNonHeaderBytesAtStart();

            SortedList<InstrumentTime, string> logData = new SortedList<InstrumentTime, string>();

            List<DataByte> czTelegram = null;
            List<IDataItem> rObservations = new List<IDataItem>();

            // Ends when fewer than ten bytes remain or when the bytes after a telegram do not
            // start with the header. In the second case those bytes are trimmed on the next call.
            while (GetEM1000Telegram(out czTelegram))
            {
                if (czTelegram != null)
                {
                    DataPacket dataPkt = new DataPacket(czTelegram.GetRange(0, LengthOfEM1000Msg));

                    // Roll comes from bytes 2-3 and pitch from bytes 4-5, both as signed
                    // hundredths of a degree. Bytes 0x10 0x27 give 10000, which is 100.00 degrees.
                    double dRollDegrees = GetVal(czTelegram[2].Data, czTelegram[3].Data) * 0.01D;
                    double dPitchDegrees = GetVal(czTelegram[4].Data, czTelegram[5].Data) * 0.01D;

                    IPitchRollHeadingObs rObs = new PitchRollHeadingObs();
                    rObs.AttitudeType = AttitudeType.ToolBox;
                    rObs.SourceUID = GetDeviceInstanceUID();
                    // The observation takes the timestamp of the telegram's first byte, which is
                    // also its log key.
                    rObs.TimeStamp = czTelegram[0].TimeStamp;

                    UpdateTelegramRate(czTelegram[0].TimeStamp);

                    SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.Good);

                    // Heading status follows the container's UseHeading, read on every telegram,
                    // so a change takes effect with the next telegram.
                    if ((m_DeviceContainer as IAttitude).UseHeading)
                    {
                        SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Good);
                    }
                    else
                    {
                        SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.NotApplicable);
                    }

                    // Telegram spans 0 to 360 degrees.
                    double dHeadingDegrees = (ushort)GetVal(czTelegram[8].Data, czTelegram[9].Data) * 0.01D;

                    rObs.Pitch = dPitchDegrees;
                    rObs.Roll = dRollDegrees;
                    // Heading was read as unsigned, so it covers 0 to 655.35. Bytes 0x50 0x8C give
                    // 35920, which is 359.20 degrees and not a negative value.
                    rObs.Heading = dHeadingDegrees;
                    rObs.HeadingType = HeadingType.Compass;
                    rObs.HeadingSD = HeadingSD;
                    rObs.AttitudeSD = AttitudeSD;
                    rObs.HeadingValid = UseHeading;

                    rObservations.Add(rObs);

                    bDecodedOk = true;

                    // Only the first telegram with a given timestamp is logged, though every
                    // telegram yields an observation.
                    if (!logData.ContainsKey(czTelegram[0].TimeStamp))
                    {
                        logData.Add(czTelegram[0].TimeStamp, Encoding.Default.GetString(dataPkt.GetBytes()));
                    }
                }
            }

            if (rObservations.Count > 0)
            {
                // All observations from this call go to AddDeviceObservation in one batch, and
                // only when at least one telegram was decoded.
                AddDeviceObservation(rObservations);
            }

            return logData;
        }

        private static string EM1000ToString(List<byte> data)
        {
            String strReturn = "";

            foreach (byte b in data)
            {
                // Each byte becomes two upper-case hex digits and a space, so 0x00 0x90 gives "00
                // 90 ".
                strReturn += b.ToString("X2") + " ";
            }

            return strReturn;
        }
    }
}
