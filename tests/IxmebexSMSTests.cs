/*
 * Tests of the SMS payload decoder. Payloads are built here by packing each field's bits
 * most-significant-bit first in the documented order and widths (primary 8,26,25,6,4,27,18,18,16,
 * 8,12; secondary 6,4,14,18,18,16,8,12), so expected values follow from the documented scaling.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using Ixmebex.SMS;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class IxmebexSMSTests
    {
        private static readonly int[] PrimaryWidths = { 8, 26, 25, 6, 4, 27, 18, 18, 16, 8, 12 };
        private static readonly int[] SecondaryWidths = { 6, 4, 14, 18, 18, 16, 8, 12 };

        private static string Pack(int[] widths, params long[] values)
        {
            var bits = new StringBuilder();
            for (int i = 0; i < widths.Length; i++)
            {
                for (int b = widths[i] - 1; b >= 0; b--)
                {
                    bits.Append(((values[i] >> b) & 1) != 0 ? '1' : '0');
                }
            }

            var hex = new StringBuilder();
            for (int i = 0; i < bits.Length; i += 8)
            {
                hex.Append(Convert.ToByte(bits.ToString(i, 8), 2).ToString("X2"));
            }

            return hex.ToString();
        }

        [TestMethod]
        public void Decode_PrimaryRecordGivesScaledFormattedLine()
        {
            string payload = Pack(PrimaryWidths, 0x5A, 12345678, 5123456, 12, 3, 3599999, 1234, 567, 655, 25, 0xABC);
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                var verifier = new SMSPayloadVerifier(payload);

                Assert.AreEqual(
                    "[Id=5A,Lon=123.45678,Lat=51.23456,Addr=1203,Ts=3599999,dE=123.4,dN=56.7,Depth=65.5,Sd=2.5,User=ABC]",
                    verifier.Decode());
                Assert.AreEqual(0, verifier.GetNumberOfSecondaryBlocks());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [TestMethod]
        public void Decode_SignExtendsSignedFieldsOnlyAndReadsEachSecondaryRecordAtItsOffset()
        {
            string payload = Pack(PrimaryWidths, 1, -5000000, -1, 0, 0, 134217727, -1, -131072, 65535, 255, 4095)
                + Pack(SecondaryWidths, 63, 15, -2, -12345, 0, 100, 1, 1)
                + Pack(SecondaryWidths, 1, 2, 8191, 131071, -131072, 0, 0, 0xFFF);
            var verifier = new SMSPayloadVerifier(payload);

            verifier.Decode();

            FormattedPrimaryBlock p = verifier.GetFormattedPrimaryBlock();
            Assert.AreEqual(-50.0, p.Lon, 1e-9);
            Assert.AreEqual(-0.00001, p.Lat, 1e-12);
            Assert.AreEqual(134217727u, p.Ts);
            Assert.AreEqual(-0.1, p.dE, 1e-9);
            Assert.AreEqual(-13107.2, p.dN, 1e-9);
            Assert.AreEqual(6553.5, p.Depth, 1e-9);
            Assert.AreEqual((ushort)4095, p.User);

            Assert.AreEqual(2, verifier.GetNumberOfSecondaryBlocks());
            FormattedSecondaryBlock s0 = verifier.GetFormattedSeconaryBlock(0);
            Assert.AreEqual((ushort)6315, s0.Addr);
            Assert.AreEqual(-0.002, s0.dT, 1e-12);
            Assert.AreEqual(-1234.5, s0.dE, 1e-9);
            FormattedSecondaryBlock s1 = verifier.GetFormattedSeconaryBlock(1);
            Assert.AreEqual((ushort)102, s1.Addr);
            Assert.AreEqual(8.191, s1.dT, 1e-12);
            Assert.AreEqual(13107.1, s1.dE, 1e-9);
            Assert.AreEqual(-13107.2, s1.dN, 1e-9);
            Assert.AreEqual((ushort)0xFFF, s1.User);
        }

        [TestMethod]
        public void Constructor_PartialSecondaryRecordThrowsFormatException()
        {
            string payload = Pack(PrimaryWidths, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0) + new string('0', 2 * 19);

            Assert.ThrowsException<FormatException>(() => new SMSPayloadVerifier(payload));
        }
    }
}
