/*
 * Checks that TssStatusDecoder.DecodeStatus turns each single status character into a fixed
 * description string, one test per character, and that a character outside the recognised set
 * gives "Unknown". The tests share no state, so they may run in any order.
 */
namespace DeviceTests
{
    using Assert = Microsoft.VisualStudio.TestTools.UnitTesting.Assert;
    using Devices.Attitude.TSS;
    using Microsoft.VisualStudio.TestTools.UnitTesting;


    [TestClass]
    public class TSSDecodeStatusTest
    {
        [TestMethod]
        public void TSSDecodeStatus_WithNullStatusCharacter_ReturnsInvalidStatusString()
        {
            // The input is a space character, and the expected result is the fallback "Unknown"
            // for a character with no mapping.
            Assert.AreEqual(TssStatusDecoder.DecodeStatus(' '), "Unknown");
        }

        [TestMethod]
        public void TSSDecodeStatus_WithLowercaseUStatusCharacter_CorrectStatusString()
        {
            Assert.AreEqual(TssStatusDecoder.DecodeStatus('u'), "Buffer data");
        }

        [TestMethod]
        public void TSSDecodeStatus_WithLowercasehStatusCharacter_CorrectStatusString()
        {
            Assert.AreEqual(TssStatusDecoder.DecodeStatus('h'), "GPS or EMLog aided Coarse Heading");
        }

        [TestMethod]
        public void TSSDecodeStatus_WithLowercasemStatusCharacter_CorrectStatusString()
        {
            // 'm' maps to the fine-alignment phase while 'M' maps to the ready state, so decoding
            // is case-sensitive.
            Assert.AreEqual(TssStatusDecoder.DecodeStatus('m'), "Manually Course Heading Fine Alignment");
        }

        [TestMethod]
        public void TSSDecodeStatus_WithUppercaseMStatusCharacter_CorrectStatusString()
        {
            Assert.AreEqual(TssStatusDecoder.DecodeStatus('M'), "Manually aided Aligned Ready");
        }

        [TestMethod]
        public void TSSDecodeStatus_WithLowercasegStatusCharacter_CorrectStatusString()
        {
            Assert.AreEqual(TssStatusDecoder.DecodeStatus('g'), "GPS aided Fine Alignment");
        }

        [TestMethod]
        public void TSSDecodeStatus_WithUppercaseGStatusCharacter_CorrectStatusString()
        {
            Assert.AreEqual(TssStatusDecoder.DecodeStatus('G'), "GPS aided aligned Ready");
        }

        [TestMethod]
        public void TSSDecodeStatus_WithUppercaseIStatusCharacter_CorrectStatusString()
        {
            // 'I' and 'L' are the EMLog-aided pair of alignment and ready states, matching the
            // GPS-aided pair 'g' and 'G'.
            Assert.AreEqual(TssStatusDecoder.DecodeStatus('I'), "EMLog aided coarse heading fine alignment");
        }

        [TestMethod]
        public void TSSDecodeStatus_WithUppercaseLStatusCharacter_CorrectStatusString()
        {
            Assert.AreEqual(TssStatusDecoder.DecodeStatus('L'), "EMLog aided aligned Ready");
        }

        [TestMethod]
        public void TSSDecodeStatus_WithLowercasefStatusCharacter_CorrectStatusString()
        {
            // 'f' and 'F' differ only by the trailing "Ready" wording, so the exact string
            // comparison catches the two being swapped.
            Assert.AreEqual(TssStatusDecoder.DecodeStatus('f'), "GPS dropout invalid or rejected during GPS aided fine alignment mode");
        }

        [TestMethod]
        public void TSSDecodeStatus_WithUppercaseFStatusCharacter_CorrectStatusString()
        {
            Assert.AreEqual(TssStatusDecoder.DecodeStatus('F'), "GPS dropout invalid or rejected during GPS aided fine alignment Ready mode");
        }
    }
}
