/*
 * Extends the HPR418D report with ship-time and ship-position blocks. Each block is written in two
 * forms: a pointer form that returns the number of bytes it wrote, and an array form that advances
 * a shared offset passed by reference. AddShipTime writes a 16-bit ship sequence number, the
 * position's valid time converted to common time, and a zero 16-bit filler. AddShipPosition writes
 * X then Y as doubles.
 */
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using Ixmebex.Reports;

namespace Ixmebex.Devices
{
    [System.Serializable]
    public class REPORT_HPR418F : REPORT_HPR418D
    {
        public REPORT_HPR418F(Device device, DeviceUID DeviceUID, Ixmebex.Communication.ICommunicationDevice iCommsDevice,
            SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate,
            SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
                : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            m_bLogDataInHexadecimal = true;
            HasIndexProperty = true;
        }

        #region Private Methods
        /// <summary>
        /// Each format helper returns how far it advanced, so the return value is the block length
        /// from sequence number through filler.
        /// </summary>
        unsafe protected override int AddShipTime(byte* pDataStart, ReportPosition oPosition)
        {
            byte* ptr = pDataStart;
            ptr += format_short(m_nShipSequenceNumber, ptr);

            // Date/Time
            InstrumentTime instrumentTime = oPosition.GetValidTime();
            // The time provider is cast to ITimeConverter; a provider that does not implement it
            // makes the cast throw.
            var commonTime = ((ITimeConverter)TimeProvider).ConvertToCommonTime(instrumentTime);

            ptr += format_byte((byte)commonTime.Day, ptr);
            ptr += format_byte((byte)commonTime.Month, ptr);
            // Year is reduced by 100 before the cast, and each byte cast keeps only the low 8 bits
            // of its value.
            ptr += format_byte((byte)(commonTime.Year - 100), ptr);
            ptr += format_byte((byte)commonTime.Hour, ptr);
            ptr += format_byte((byte)commonTime.Minute, ptr);
            ptr += format_byte((byte)commonTime.Second, ptr);
            // Milliseconds are sent as tenths of a second by integer division: 750 ms gives 7 and
            // 999 gives 9.
            ptr += format_byte((byte)(commonTime.Millisecond / 100), ptr);

            // filler - unused - set to zero
            int n = 0;
            ptr += format_short((UInt16)n, ptr);

            return (int)(ptr - pDataStart);
        }

        /// <summary>
        /// Writes the same fields in the same order as the pointer form, leaving offset just past
        /// the block so the caller can keep writing.
        /// </summary>
        protected override void AddShipTime(ref byte[] pTgrm, ref int offset, ReportPosition oPosition)
        {
            format_short(m_nShipSequenceNumber, ref pTgrm, ref offset);

            // Date/Time
            InstrumentTime instrumentTime = oPosition.GetValidTime();
            var commonTime = ((ITimeConverter)TimeProvider).ConvertToCommonTime(instrumentTime);

            format_byte((byte)commonTime.Day, ref pTgrm, ref offset);
            format_byte((byte)commonTime.Month, ref pTgrm, ref offset);
            format_byte((byte)(commonTime.Year - 100), ref pTgrm, ref offset);
            format_byte((byte)commonTime.Hour, ref pTgrm, ref offset);
            format_byte((byte)commonTime.Minute, ref pTgrm, ref offset);
            format_byte((byte)commonTime.Second, ref pTgrm, ref offset);
            format_byte((byte)(commonTime.Millisecond / 100), ref pTgrm, ref offset);

            // filler - unused - set to zero
            int n = 0;
            format_short((UInt16)n, ref pTgrm, ref offset);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns the byte count written for the two doubles, X first.
        /// </summary>
        unsafe protected override int AddShipPosition(byte* pDataStart, ReportPosition oPosition)
        {
            byte* ptr = pDataStart;

            ptr += format_double(oPosition.X, ptr);
            ptr += format_double(oPosition.Y, ptr);

            return (int)(ptr - pDataStart);
        }

        /// <summary>
        /// Same X then Y order as the pointer form, with offset left past both values.
        /// </summary>
        protected override void AddShipPosition(ref byte[] pTgrm, ref int offset, ReportPosition oPosition)
        {
            format_double(oPosition.X, ref pTgrm, ref offset);
            format_double(oPosition.Y, ref pTgrm, ref offset);
        }
        #endregion
        public override string ToString()
        {
            return "HPR418F";
        }
    }
}
