/*
 * Tests of beacon model identification from status replies: the product-number lookup and its
 * precedence (US, then GS, then FS), each leaf of the FS decision tree over the FL flags,
 * transducer, band, power levels and sensors, and the sensor mapping of the fixed-status entry.
 */
using System.Collections.Generic;
using Ixmebex.AssetConversion;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class IxmebexAssetConversionTests
    {
        [TestMethod]
        public void GetBeaconType_UsesProductNumberFromUsReply()
        {
            Assert.AreEqual("RT 6", _6GAssetConversion.GetBeaconTypeFrom6GCommandReplies(
                "FS:FL6419;BAT13.2 4.9;INT;RATE10;LRF;MF;200;S44538;HRP;INT;US:TYPE8320;SW 7.69 SV3"));
        }

        [DataTestMethod]
        [DataRow("FS:FL005E>US:TYPE8301>GS:TYPE8300>", "DPT 6")]
        [DataRow("FS:FL005E>US:TYPE9999>GS:TYPE8305>", "AMT")]
        [DataRow("FS:FL005E>US:TYPE9999>GS:TYPE8027>", "Compatt 6")]
        [DataRow("US:TYPE9999>", "Custom")]
        [DataRow(">>>", "Custom")]
        public void GetBeaconType_PrecedenceIsUsThenGsThenFs(string replies, string expected)
        {
            Assert.AreEqual(expected, _6GAssetConversion.GetBeaconTypeFrom6GCommandReplies(replies));
        }

        [DataTestMethod]
        [DataRow("FS:FL105E;HRP;INT;TDR;MF;OMNI;10", "GyroCompatt 6")]
        [DataRow("FS:FL105E;HRP;EXT;TDR;MF;OMNI;10", "AMT")]
        [DataRow("FS:FL105E;TDR;MF;DIR;10", "Fetch")]
        [DataRow("FS:FL105A;TDR;MF;OMNI;10", "Custom")]
        [DataRow("FS:FL005E", "Compatt 6")]
        [DataRow("FS:FL101A;TDR;LMF;OMNI;10", "PIES")]
        [DataRow("FS:FL101A;TDR;HMF;OMNI;10", "SLT")]
        [DataRow("FS:FL041B", "AVNAV")]
        [DataRow("FS:FL001B", "AvTrak 6")]
        [DataRow("FS:FL0812;PR300;AC0.1", "RovNav 6")]
        [DataRow("FS:FL0812", "Dunker 6")]
        [DataRow("FS:FL0012;TDR;MF;OMNI;188-194", "WSM 6+")]
        [DataRow("FS:FL0012;TDR;MF;OMNI;10;20;30", "WMT")]
        [DataRow("FS:FL0012;INC-30.0;30.0;AC0.6", "DPTi 6")]
        [DataRow("FS:FL0012", "DPT 6")]
        [DataRow("FS:FL201C", "OEM Modem")]
        [DataRow("FS:FL0014", "AvTrak 6 Nano")]
        [DataRow("FS:FL0010", "Nano 6")]
        [DataRow("FS:FL0009;TDR;MF;OMNI;10", "WRT")]
        [DataRow("FS:FL0002;HUM-5.0;100.0;AC1.0", "PGT 6")]
        [DataRow("FS:FL0009;TDR;HMF;PA7;10;20", "HPT")]
        [DataRow("FS:FL0009", "Dunker Modem")]
        [DataRow("FS:FL0008", "Modem")]
        [DataRow("FS:FL0800", "HPT")]
        [DataRow("FS:FL0080;RL;INC", "RT 6")]
        [DataRow("FS:BAT9.6 2.8;RL;INC", "RT 6")]
        [DataRow("FS:FL0080", "Custom")]
        public void GetBeaconType_FsDecisionTreeByFlagsTransducerBandAndSensors(string reply, string expected)
        {
            Assert.AreEqual(expected, _6GAssetConversion.GetBeaconTypeFrom6GCommandReplies(reply));
        }

        [TestMethod]
        public void GetInstrumentTypeFromFixedStatus_InternalHrpEntryMeansHeadingSensor()
        {
            var power = new List<int> { 10 };

            Assert.AreEqual("GyroCompatt 6", _6GAssetConversion.GetInstrumentTypeFromFixedStatusInformation(
                0x105E, "OMNI", "MF", false, power, new List<string> { "INT" }));
            Assert.AreEqual("AMT", _6GAssetConversion.GetInstrumentTypeFromFixedStatusInformation(
                0x105E, "OMNI", "MF", false, power, new List<string> { "EXT" }));
        }
    }
}
