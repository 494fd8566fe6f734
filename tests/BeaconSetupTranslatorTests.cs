/*
 * The wizard/device-manager translators of the add-beacon wizard (assembly BeaconSetup) and of
 * the quick-track tool (assembly WpfQuickTrack), run under Mono: the setup record a wizard or
 * quick-track click hands to CreateBeacons, the address prefixes by signal type, the LMF band
 * variants, the status and frequency band pairs and their defaults.
 */
extern alias QuickTrack;
using System.Collections.Generic;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.BeaconSetup;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UI;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using QT = QuickTrack::Ixmebex.BeaconSetup;

namespace Tests
{
    [TestClass]
    public class BeaconSetupTranslatorTests
    {
        [TestMethod]
        public void AddBeaconWizard_SetupRecordReachesTheDeviceManagerWithPrefixedAddresses()
        {
            // As OnFinish builds it: two WB2 cells and one Quickset WB1 cell picked in the grid,
            // several addresses on a CIS type, so multiple beacon tracking with a directional transducer.
            var bsi = new BeaconSetupInformation();
            bsi.BeaconTypeName = "Compatt 6";
            bsi.TransducerType = TransducerType.Directional;
            bsi.OperatingScenario = Scenario.MultipleBeaconTracking;
            bsi.SelectedBeaconAddresses.Add(new BeaconAddressInfo("2501", "", "", BandType.WB2, Status.Selected, UiFrequencyBand.MF));
            bsi.SelectedBeaconAddresses.Add(new BeaconAddressInfo("2502", "", "", BandType.WB2, Status.Selected, UiFrequencyBand.MF));
            bsi.SelectedBeaconAddresses.Add(new BeaconAddressInfo("0012", "", "", BandType.QuickSetWB1, Status.Selected, UiFrequencyBand.MF));
            bsi.AlreadyUsedAddresses.Add(new BeaconAddressInfo("1911", "", "", BandType.HPR300_400, Status.Used, UiFrequencyBand.MF));

            DM_BeaconSetupInformation dm = Translator.TranslateBeaconSetupInformation(bsi);

            Assert.AreEqual(3, dm.SelectedBeaconAddresses.Count);
            Assert.AreEqual("IRS 2501", dm.SelectedBeaconAddresses[0].Address);
            Assert.AreEqual(SignalType.Wideband2, dm.SelectedBeaconAddresses[0].SignalType);
            Assert.AreEqual(Frequency_Band.MF, dm.SelectedBeaconAddresses[0].FrequencyBand);
            Assert.AreEqual(DM_BeaconStatus.Selected, dm.SelectedBeaconAddresses[0].State);
            Assert.AreEqual("Qs0012", dm.SelectedBeaconAddresses[2].Address);
            Assert.AreEqual(SignalType.Wideband1Quickset, dm.SelectedBeaconAddresses[2].SignalType);
            Assert.AreEqual("1911", dm.AlreadyUsedAddresses[0].Address);
            Assert.AreEqual(SignalType.HPR, dm.AlreadyUsedAddresses[0].SignalType);
            Assert.AreEqual(Ixmebex.DeviceManager.BeaconInterface.TransducerType.Directional, dm.TransducerType);
            Assert.AreEqual(DM_BeaconScenario.MultipleBeaconTracking, dm.OperatingScenario);
            Assert.AreEqual("Compatt 6", dm.BeaconTypeName);

            // And back: the prefixes come off again and the record keeps its bands.
            BeaconSetupInformation back = Translator.TranslateBeaconSetupInformation(dm);
            Assert.AreEqual("2501", back.SelectedBeaconAddresses[0].Address);
            Assert.AreEqual(BandType.WB2, back.SelectedBeaconAddresses[0].BandType);
            Assert.AreEqual("0012", back.SelectedBeaconAddresses[2].Address);
            Assert.AreEqual(BandType.QuickSetWB1, back.SelectedBeaconAddresses[2].BandType);
            Assert.AreEqual(TransducerType.Directional, back.TransducerType);
            Assert.AreEqual(Scenario.MultipleBeaconTracking, back.OperatingScenario);
        }

        [TestMethod]
        public void WizardTranslator_BandsPrefixesStatusesAndFrequencyBands()
        {
            // The LMF band gives the LMF tab of the wideband and quickset WB2 signals; other bands keep the plain tab.
            Assert.AreEqual(BandType.WB2LMF, Translator.TranslateBandType(SignalType.Wideband2, Frequency_Band.LMF));
            Assert.AreEqual(BandType.QuickSetWB2LMF, Translator.TranslateBandType(SignalType.Wideband2Quickset, Frequency_Band.LMF));
            Assert.AreEqual(BandType.WB2, Translator.TranslateBandType(SignalType.Wideband2, Frequency_Band.HF));
            Assert.AreEqual(BandType.None, Translator.TranslateBandType(SignalType.Tone, Frequency_Band.MF));
            Frequency_Band fb;
            Assert.AreEqual(SignalType.Wideband1, Translator.TranslateBandType(BandType.WB1LMF, out fb));
            Assert.AreEqual(Frequency_Band.LMF, fb);
            Assert.AreEqual(SignalType.VLCT, Translator.TranslateBandType(BandType.VLCT, out fb));
            Assert.AreEqual(Frequency_Band.LF, fb);
            Assert.AreEqual(SignalType.None, Translator.TranslateBandType(BandType.None, out fb));
            Assert.AreEqual(Frequency_Band.MF, fb);

            // SST 6 group-and-cell addresses go out as "URS GGCC", SST as "SST Int ", VLCT as "Int ".
            var nodal = Translator.TranslateBeaconAddressInfo(new BeaconAddressInfo("0312", "", "", BandType.NodalMember, Status.Selected, UiFrequencyBand.MF), Scenario.SingleBeaconTracking);
            Assert.AreEqual("URS 0312", nodal.Address);
            Assert.AreEqual(SignalType.Nodal, nodal.SignalType);
            Assert.AreEqual("3", Translator.TranslateBeaconAddressInfo(new DM_BeaconAddressInfo("SST Int 3", SignalType.SST, Frequency_Band.MF), DM_BeaconScenario.SingleBeaconTracking).Address);
            var vlct = Translator.TranslateBeaconAddressInfo(new DM_BeaconAddressInfo("Int 7", SignalType.VLCT, Frequency_Band.LF), DM_BeaconScenario.SingleBeaconTracking);
            Assert.AreEqual("7", vlct.Address);
            Assert.AreEqual(UiFrequencyBand.LF, vlct.FrequencyBand);
            // The wizard's own band wins over the one the band type implies.
            var rt6 = Translator.TranslateBeaconAddressInfo(new BeaconAddressInfo("2501", "", "", BandType.WB2, Status.Selected, UiFrequencyBand.LMF), Scenario.SingleBeaconTracking);
            Assert.AreEqual(Frequency_Band.LMF, rt6.FrequencyBand);

            // The LMF tabs come back from the device manager without the prefix they went out with.
            foreach (BandType lmf in new[] { BandType.QuickSetWB2LMF, BandType.WB1LMF, BandType.WB2_PlusLMF, BandType.WB2LMF })
            {
                var dmLmf = Translator.TranslateBeaconAddressInfo(new BeaconAddressInfo("2501", "", "", lmf, Status.Selected, UiFrequencyBand.LMF), Scenario.SingleBeaconTracking);
                var backLmf = Translator.TranslateBeaconAddressInfo(dmLmf, DM_BeaconScenario.SingleBeaconTracking);
                Assert.AreEqual("2501", backLmf.Address, lmf.ToString());
                Assert.AreEqual(lmf, backLmf.BandType, lmf.ToString());
            }

            // HPR addresses keep their text, and their state is forced whatever the device manager says.
            var hpr = Translator.TranslateBeaconAddressInfo(new DM_BeaconAddressInfo("1911", SignalType.HPR, Frequency_Band.MF, "", "", DM_BeaconStatus.Used), DM_BeaconScenario.SingleBeaconTracking);
            Assert.AreEqual("1911", hpr.Address);
            Assert.AreEqual(Status.UsedByPulsePositionMode, hpr.State);
            // A device manager address too short for its prefix gives no record.
            Assert.IsNull(Translator.TranslateBeaconAddressInfo(new DM_BeaconAddressInfo("IR", SignalType.Wideband2, Frequency_Band.MF), DM_BeaconScenario.SingleBeaconTracking));
            Assert.IsNull(Translator.TranslateBeaconAddressInfo((DM_BeaconAddressInfo)null, DM_BeaconScenario.SingleBeaconTracking));

            // Statuses pair by member; the two frequency bands line up by number, unknown going to MF.
            foreach (Status s in new[] { Status.Invalid, Status.Unused, Status.UsedByPulsePositionMode, Status.Used, Status.Selected })
            {
                Assert.AreEqual(s, Translator.TranslateStatus(Translator.TranslateStatus(s)));
                Assert.AreEqual((int)s, (int)Translator.TranslateStatus(s));
            }
            foreach (Frequency_Band b in new[] { Frequency_Band.MF, Frequency_Band.LMF, Frequency_Band.HMF, Frequency_Band.HF, Frequency_Band.LF })
            {
                Assert.AreEqual((int)b, (int)Translator.TranslateFreqBandType(b));
                Assert.AreEqual(b, Translator.TranslateFreqBandType(Translator.TranslateFreqBandType(b)));
            }
            Assert.AreEqual(UiFrequencyBand.MF, Translator.TranslateFreqBandType(Frequency_Band.Unknown));
        }

        [TestMethod]
        public void QuickTrack_ClickedCellBecomesABeaconOnItsTab()
        {
            // CreateBeacon: a WB2 cell clicked in the quick-track grid becomes a Selected address with
            // a directional transducer, sent to the device manager as an IRS channel of the standard band.
            var bsi = new QT.BeaconSetupInformation();
            bsi.SelectedBeaconAddresses.Add(new BeaconAddressInfo("2501", string.Empty, string.Empty, BandType.WB2LMF, Status.Selected));
            bsi.TransducerType = TransducerType.Directional;
            DM_BeaconSetupInformation dm = QT.Translator.TranslateBeaconSetupInformation(bsi);
            Assert.AreEqual("IRS 2501", dm.SelectedBeaconAddresses[0].Address);
            Assert.AreEqual(SignalType.Wideband2, dm.SelectedBeaconAddresses[0].SignalType);
            Assert.AreEqual(Frequency_Band.LMF, dm.SelectedBeaconAddresses[0].FrequencyBand);
            Assert.AreEqual(DM_BeaconStatus.Selected, dm.SelectedBeaconAddresses[0].State);
            Assert.AreEqual(Ixmebex.DeviceManager.BeaconInterface.TransducerType.Directional, dm.TransducerType);

            // IsBeaconBandType / GetAddressesInUse: a beacon on the transceiver's band counts as the
            // standard band, so an LMF beacon with an LMF transceiver lands on the WB2 tab.
            Assert.AreEqual(BandType.WB2, QT.Translator.TranslateBandType(SignalType.Wideband2, Frequency_Band.MF));
            Assert.AreEqual(BandType.WB2LMF, QT.Translator.TranslateBandType(SignalType.Wideband2, Frequency_Band.LMF));
            Assert.AreEqual(BandType.HPR300_400, QT.Translator.TranslateBandType(SignalType.HPR, Frequency_Band.MF));
            Assert.AreEqual(BandType.None, QT.Translator.TranslateBandType(SignalType.None, Frequency_Band.MF));
        }

        [TestMethod]
        public void QuickTrackTranslator_FrequencyBandsAndDefaults()
        {
            // VLCT takes the LF band only for OBC and LRT; the none band is unknown; others are the standard band.
            Assert.AreEqual(Frequency_Band.LF, QT.Translator.TranslateBandTypeToFrequencyBand(BandType.VLCT, typeof(OBC)));
            Assert.AreEqual(Frequency_Band.LF, QT.Translator.TranslateBandTypeToFrequencyBand(BandType.VLCT, typeof(Ixmebex.DeviceManager.BeaconInterface.LRT)));
            Assert.AreEqual(Frequency_Band.MF, QT.Translator.TranslateBandTypeToFrequencyBand(BandType.VLCT, typeof(Compatt6)));
            Assert.AreEqual(Frequency_Band.Unknown, QT.Translator.TranslateBandTypeToFrequencyBand(BandType.None, null));
            Assert.AreEqual(Frequency_Band.LMF, QT.Translator.TranslateBandTypeToFrequencyBand(BandType.WB2LMF, null));

            // A band the switch does not list goes out as no signal on the standard band.
            Frequency_Band fb;
            Assert.AreEqual(SignalType.None, QT.Translator.TranslateBandType(BandType.NodalMember, out fb));
            Assert.AreEqual(Frequency_Band.MF, fb);
            Assert.AreEqual(SignalType.VLCT, QT.Translator.TranslateBandType(BandType.VLCT, out fb));
            Assert.AreEqual(Frequency_Band.LF, fb);

            // Prefixes: quickset "Qs", the LMF wideband tabs "IRS " both ways, SST "SST Int ", AODC
            // none; the HPR band forces its status.
            var qs = QT.Translator.TranslateBeaconAddressInfo(new DM_BeaconAddressInfo("Qs12", SignalType.Wideband2Quickset, Frequency_Band.LMF), DM_BeaconScenario.SingleBeaconTracking);
            Assert.AreEqual("12", qs.Address);
            Assert.AreEqual(BandType.QuickSetWB2LMF, qs.BandType);
            foreach (BandType lmf in new[] { BandType.WB1LMF, BandType.WB2_PlusLMF, BandType.WB2LMF })
            {
                var dmLmf = QT.Translator.TranslateBeaconAddressInfo(new BeaconAddressInfo("2501", "", "", lmf, Status.Selected), Scenario.SingleBeaconTracking, null);
                Assert.AreEqual("IRS 2501", dmLmf.Address, lmf.ToString());
                Assert.AreEqual("2501", QT.Translator.TranslateBeaconAddressInfo(dmLmf, DM_BeaconScenario.SingleBeaconTracking).Address, lmf.ToString());
            }
            var hpr = QT.Translator.TranslateBeaconAddressInfo(new DM_BeaconAddressInfo("11", SignalType.HPR, Frequency_Band.MF, "", "", DM_BeaconStatus.Used), DM_BeaconScenario.SingleBeaconTracking);
            Assert.AreEqual(Status.UsedByPulsePositionMode, hpr.State);
            var aodc = QT.Translator.TranslateBeaconAddressInfo(new BeaconAddressInfo("0005", "", "", BandType.AODC, Status.Used), Scenario.SingleBeaconTracking, null);
            Assert.AreEqual("0005", aodc.Address);
            Assert.AreEqual(DM_BeaconStatus.Used, aodc.State);
            Assert.AreEqual("SST Int 0005", QT.Translator.TranslateBeaconAddressInfo(new BeaconAddressInfo("0005", "", "", BandType.SST, Status.Used), Scenario.SingleBeaconTracking, null).Address);
        }
    }
}
