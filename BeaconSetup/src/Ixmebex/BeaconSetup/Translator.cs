/*
 * Converts beacon setup data in both directions between the wizard's types and the device
 * manager's DM_ types. The top-level pair copies every field of a setup record and passes each
 * entry of its two address lists through the per-address pair. The per-address pair uses the
 * status, band-type and frequency-band translators. On the device manager side an address string
 * carries a prefix chosen by signal type; the prefix is stripped on the way in and added on the
 * way out. Each method catches and logs its own exceptions, then returns whatever it had built, or
 * a default value.
 */
using System;
using System.Collections.Generic;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Helpers;
using Ixmebex.UI;

namespace Ixmebex.BeaconSetup
{
    using Acoustics = Ixmebex.Acoustics.Interfaces;
    /// <summary>
    /// All members are static and keep no state, so the methods can be called in any order without
    /// an instance.
    /// </summary>
    public class Translator
    {
        /// <summary>
        /// Converts a DM_BeaconSetupInformation result into a BeaconSetupInformation object
        /// </summary>
        /// <param name="dmBSI">Input DM_BeaconSetupInformation</param>
        /// <returns>Created BeaconSetupInformation object</returns>
        public static BeaconSetupInformation TranslateBeaconSetupInformation(DM_BeaconSetupInformation dmBSI)
        {
            // Stays null only when dmBSI is null. Otherwise a new object is returned even if a
            // later step throws, but then only the fields set before the exception are filled.
            BeaconSetupInformation bsi = null;

            try
            {
                if (dmBSI != null)
                {
                    bsi = new BeaconSetupInformation();
                    // The BeaconSetupInformation constructor already creates empty lists, so a
                    // null input list just leaves the output list empty.
                    if (dmBSI.AlreadyUsedAddresses != null)
                    {
                        foreach (DM_BeaconAddressInfo dmBAI in dmBSI.AlreadyUsedAddresses)
                        {
                            // Each entry is translated using the record's scenario. An entry that
                            // is null or has a null Address yields null here, so the next
                            // assignment throws and the copy stops. The catch below logs the
                            // exception, and the remaining fields keep their constructor defaults.
                            BeaconAddressInfo bai = TranslateBeaconAddressInfo(dmBAI, dmBSI.OperatingScenario);
                            bai.ResponderMode = dmBAI.ResponderMode;
                            bai.ResponderPort = dmBAI.ResponderPort;
                            bsi.AlreadyUsedAddresses.Add(bai);
                        }
                    }
                    bsi.OperatingRange = dmBSI.OperatingRange;
                    bsi.BeaconType = dmBSI.BeaconType;
                    bsi.BeaconTypeName = dmBSI.BeaconTypeName;
                    bsi.BeaconTypeId = dmBSI.BeaconTypeId;
                    // Only Omni maps to Omni; any other device manager transducer value, including
                    // values not named in the enum, becomes Lodir.
                    bsi.TransducerType = dmBSI.TransducerType == Ixmebex.DeviceManager.BeaconInterface.TransducerType.Omni
                                                              ? BeaconSetup.TransducerType.Omni
                                                              : BeaconSetup.TransducerType.Directional;
                    // Selected addresses are handled exactly like the already-used ones, so the
                    // same null-entry behaviour applies.
                    if (dmBSI.SelectedBeaconAddresses != null)
                    {
                        foreach (DM_BeaconAddressInfo dmBAI in dmBSI.SelectedBeaconAddresses)
                        {
                            BeaconAddressInfo bai = TranslateBeaconAddressInfo(dmBAI, dmBSI.OperatingScenario);
                            bai.ResponderMode = dmBAI.ResponderMode;
                            bai.ResponderPort = dmBAI.ResponderPort;
                            bsi.SelectedBeaconAddresses.Add(bai);
                        }
                    }
                    // Only SingleBeaconTracking maps across unchanged; every other scenario value
                    // becomes MultipleBeaconTracking.
                    bsi.OperatingScenario = dmBSI.OperatingScenario == DM_BeaconScenario.SingleBeaconTracking
                                                                     ? Scenario.SingleBeaconTracking
                                                                     : Scenario.MultipleBeaconTracking;
                    bsi.IsAttachedToVehicle = dmBSI.IsAttachedToVehicle;
                    bsi.VehicleUID = dmBSI.VehicleUID;
                    bsi.BeaconNamePrefix = dmBSI.BeaconNamePrefix;
                    bsi.TransceiverUID = dmBSI.TransceiverUID;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so callers get a partly filled object
                // and no error.
                WindowsEvent.Log(ex);
            }
            return bsi;
        }
        /// <summary>
        /// Converts a BeaconSetupInformation into a DM_BeaconSetupInformation
        /// </summary>
        /// <param name="bsi">Input BeaconSetupInformation</param>
        /// <returns>Created DM_BeaconSetupInformation</returns>
        public static DM_BeaconSetupInformation TranslateBeaconSetupInformation(BeaconSetupInformation bsi)
        {
            // This is the wizard-to-device-manager direction of the method above. A null bsi gives
            // a null result, and an exception after construction returns the partly filled dmbsi.
            DM_BeaconSetupInformation dmbsi = null;

            try
            {
                if (bsi != null)
                {
                    dmbsi = new DM_BeaconSetupInformation();
                    // Entries are appended straight into dmbsi's own AlreadyUsedAddresses list.
                    // That list must therefore exist once the DM_BeaconSetupInformation
                    // constructor returns, or the Add throws and the exception is logged.
                    if (bsi.AlreadyUsedAddresses != null)
                    {
                        foreach (UI.BeaconAddressInfo bai in bsi.AlreadyUsedAddresses)
                        {
                            // This is where each address gains the device manager prefix for its
                            // signal type, for example "URS " in front of a Us address.
                            DM_BeaconAddressInfo dmBAI = TranslateBeaconAddressInfo(bai, bsi.OperatingScenario);
                            dmBAI.ResponderMode = bai.ResponderMode;
                            dmBAI.ResponderPort = bai.ResponderPort;
                            dmbsi.AlreadyUsedAddresses.Add(dmBAI);
                        }
                    }
                    dmbsi.OperatingRange = bsi.OperatingRange;
                    dmbsi.BeaconType = bsi.BeaconType;
                    dmbsi.BeaconTypeName = bsi.BeaconTypeName;
                    // As in the other direction, Omni is kept and anything else becomes Lodir.
                    dmbsi.TransducerType = bsi.TransducerType == BeaconSetup.TransducerType.Omni
                                           ? Ixmebex.DeviceManager.BeaconInterface.TransducerType.Omni
                                           : Ixmebex.DeviceManager.BeaconInterface.TransducerType.Directional;
                    if (bsi.SelectedBeaconAddresses != null)
                    {
                        foreach (UI.BeaconAddressInfo bai in bsi.SelectedBeaconAddresses)
                        {
                            DM_BeaconAddressInfo dmBAI = TranslateBeaconAddressInfo(bai, bsi.OperatingScenario);
                            dmBAI.ResponderMode = bai.ResponderMode;
                            dmBAI.ResponderPort = bai.ResponderPort;
                            dmbsi.SelectedBeaconAddresses.Add(dmBAI);
                        }
                    }
                    // Only SingleBeaconTracking is kept; any other wizard scenario becomes
                    // MultipleBeaconTracking.
                    dmbsi.OperatingScenario = bsi.OperatingScenario == Scenario.SingleBeaconTracking
                                                                          ? DM_BeaconScenario.SingleBeaconTracking
                                                                          : DM_BeaconScenario.MultipleBeaconTracking;
                    dmbsi.IsAttachedToVehicle = bsi.IsAttachedToVehicle;
                    dmbsi.VehicleUID = bsi.VehicleUID;
                    dmbsi.BeaconNamePrefix = bsi.BeaconNamePrefix;
                    // WhatToGetAfterCreation and CreatedBeaconUIDList are not copied in either
                    // direction.
                    dmbsi.TransceiverUID = bsi.TransceiverUID;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return dmbsi;
        }

        /// <summary>
        /// Converts a DM_BeaconAddressInfo into a BeaconAddressInfo
        /// </summary>
        /// <param name="dmBAI">Input DM_BeaconAddressInfo</param>
        /// <returns>Created BeaconAddressInfo</returns>
        public static UI.BeaconAddressInfo TranslateBeaconAddressInfo(DM_BeaconAddressInfo dmBAI,
                                                                   DM_BeaconScenario dmScenario)
        {
            // Returns null for a null dmBAI, for a null Address, or when any step below throws.
            BeaconAddressInfo bai = null;

            try
            {
                if (dmBAI != null)
                {
                    if (dmBAI.Address != null)
                    {
                        // The band type depends on the frequency band as well as the signal type.
                        // With the Low band, Ns, Ix, Ir and Isi become VNs, Vudr, VLir and VLisi.
                        Status state = TranslateStatus(dmBAI.State);
                        BandType band = TranslateBandType(dmBAI.SignalType, dmBAI.FrequencyBand);
                        string address = dmBAI.Address;
                        // The wizard's frequency band is translated on its own from the same
                        // device manager value and stored unchanged in the result.
                        UiFrequencyBand freqBand = TranslateFreqBandType(dmBAI.FrequencyBand);

                        // Each branch strips the prefix that the reverse method adds for the
                        // matching signal type. Ls, Ns and VNs lose the two characters of "Qs", so
                        // "Qs12" becomes "12".
                        if ((band == BandType.QuickSetWB1) || (band == BandType.QuickSetWB2) || (band == BandType.QuickSetWB2LMF))
                        {
                            address = dmBAI.Address.Remove(0, 2);
                        }
                        else
                            if ((band == BandType.WB1) ||
                                (band == BandType.WB2) ||
                                (band == BandType.WB2_Plus) ||
                                (band == BandType.WB2LMF) ||
                                (band == BandType.WB1LMF) ||
                                (band == BandType.WB2_PlusLMF))
                            {
                                // Four characters are removed, the length of "IRS ", so "IRS 7"
                                // becomes "7". VLir, Vudr and VLisi are included because the
                                // reverse method maps them to signal types Ir, Ix and Isi, which
                                // also get "IRS ".
                                address = dmBAI.Address.Remove(0, 4);
                            }
                            else
                                if (band == BandType.HPR300_400)
                                {
                                    // An Unused band keeps its address as given, and its status is
                                    // forced to Disabled whatever the device manager reported.
                                    state = Status.UsedByPulsePositionMode;
                                }
                                else
                                    if (band == BandType.SST)
                                    {
                                        // "SST Int " is eight characters long, so "SST Int 3"
                                        // becomes "3".
                                        address = dmBAI.Address.Remove(0, 8);
                                    }
                                    else
                                        if (band == BandType.VLCT)
                                        {
                                            // Four characters are removed, the length of "Int ".
                                            address = dmBAI.Address.Remove(0, 4);
                                        }
                                        else
                                            if (band == BandType.NodalMember)
                                            {
                                                // Four characters are removed, the length of "URS ".
                                                address = dmBAI.Address.Remove(0, 4);
                                            }

                        // Undefined and Qx reach this point with the address unchanged. If an
                        // address is shorter than the count removed above, Remove throws and the
                        // catch returns null.
                        bai = new BeaconAddressInfo(address,
                                                    dmBAI.InterrogateChannel,
                                                    dmBAI.ReplyChannel,
                                                    band,
                                                    state,
                                                    freqBand);
                        bai.ResponderMode = dmBAI.ResponderMode;
                        bai.ResponderPort = dmBAI.ResponderPort;
                    }
                }
            }
            catch (Exception ex)
            {
                // A too-short address or any other exception ends here, so bai stays null.
                WindowsEvent.Log(ex);
            }
            return bai;
        }
        /// <summary>
        /// Converts a BeaconAddressInfo into a DM_BeaconAddressInfo
        /// </summary>
        /// <param name="bai">Input BeaconAddressInfo</param>
        /// <returns>Created DM_BeaconAddressInfo</returns>
        public static DM_BeaconAddressInfo TranslateBeaconAddressInfo(BeaconAddressInfo bai, Scenario scenario)
        {
            // Returns null for a null bai. Otherwise a result is built for every band type,
            // because the branches below only change the address string.
            DM_BeaconAddressInfo dmBai = null;

            try
            {
                if (bai != null)
                {
                    // Statuses map by name, and anything unrecognised becomes Disabled.
                    DM_BeaconStatus dmStatus = TranslateStatus(bai.State);
                    Acoustics.Frequency_Band freqType;
                    // freqType is an extra result of the band mapping. It is High by default, Wide
                    // for I, and Low for the four V-named band types; for example VLir gives
                    // signal type Ir with Low.
                    Acoustics.SignalType signalType = TranslateBandType(bai.BandType, out freqType);
                    String address = bai.Address;

                    // The prefix is chosen by signal type, not band type. VNs therefore gets "Qs"
                    // like Ns, and VLir, VLisi and Vudr get "IRS " like Ir, Isi and Ix.
                    if ((signalType == Acoustics.SignalType.Wideband1Quickset) || (signalType == Acoustics.SignalType.Wideband2Quickset))
                    {
                        address = "Qs" + address;
                    }
                    else
                        if ((signalType == Acoustics.SignalType.Wideband1) ||
                            (signalType == Acoustics.SignalType.Wideband2) ||
                            (signalType == Acoustics.SignalType.Wideband2Plus))
                        {
                            address = "IRS " + address;
                        }
                        else
                            if ((signalType == Acoustics.SignalType.AODC))
                            {
                            }
                            else
                                if ((signalType == Acoustics.SignalType.SST))
                                {
                                    // Is is the only signal type given the eight-character prefix
                                    // that the forward method strips.
                                    address = "SST Int " + address;
                                }
                                else
                                    if ((signalType == Acoustics.SignalType.VLCT))
                                    {
                                        address = "Int " + address;
                                    }
                                    else
                                        if (signalType == Acoustics.SignalType.Nodal)
                                        {
                                            address = "URS " + address;
                                        }
                    // Qx, Undefined and VLs (the type that Unused maps to) arrive here without a
                    // prefix. The reply type is always Standard.
                    dmBai = new DM_BeaconAddressInfo(address,
                                                     signalType,
                                                     freqType,
                                                     bai.InterrogateChannel,
                                                     bai.ReplyChannel,
                                                     dmStatus,
                                                     CompattDataReplyType.HighDataRate);
                    dmBai.ResponderMode = bai.ResponderMode;
                    dmBai.ResponderPort = bai.ResponderPort;
                    // FrequencyBand is set again from the wizard's own frequency band, so after
                    // this line it holds that translated value and not the freqType that was
                    // passed to the constructor.
                    dmBai.FrequencyBand = TranslateFreqBandType(bai.FrequencyBand);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return dmBai;
        }

        /// <summary>
        /// Converts a DM_BeaconStatus into a Status
        /// </summary>
        /// <param name="dmBeaconStatus">Input DM_BeaconStatus</param>
        /// <returns>Created Status</returns>
        public static Status TranslateStatus(DM_BeaconStatus dmBeaconStatus)
        {
            // Starts at Disabled, so a value not named in the switch comes back as Disabled. The
            // five named values map one to one by name, and the overload below does the reverse.
            Status status = Status.UsedByPulsePositionMode;

            try
            {
                switch (dmBeaconStatus)
                {
                    case DM_BeaconStatus.Invalid:
                        {
                            status = Status.Invalid;
                        }
                        break;
                    case DM_BeaconStatus.Unused:
                        {
                            status = Status.Unused;
                        }
                        break;
                    case DM_BeaconStatus.UsedByPulsePositionMode:
                        {
                            status = Status.UsedByPulsePositionMode;
                        }
                        break;
                    case DM_BeaconStatus.Used:
                        {
                            status = Status.Used;
                        }
                        break;
                    case DM_BeaconStatus.Selected:
                        {
                            status = Status.Selected;
                        }
                        break;
                }
            }

            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return status;
        }
        /// <summary>
        /// Converts a Status into a DM_BeaconStatus
        /// </summary>
        /// <param name="status">Input Status</param>
        /// <returns>Created DM_BeaconStatus</returns>
        public static DM_BeaconStatus TranslateStatus(Status status)
        {
            // Same default as the overload above: any Status value not listed gives Disabled.
            DM_BeaconStatus dmStatus = DM_BeaconStatus.UsedByPulsePositionMode;

            try
            {
                switch (status)
                {
                    case Status.Invalid:
                        {
                            dmStatus = DM_BeaconStatus.Invalid;
                        }
                        break;
                    case Status.Unused:
                        {
                            dmStatus = DM_BeaconStatus.Unused;
                        }
                        break;
                    case Status.UsedByPulsePositionMode:
                        {
                            dmStatus = DM_BeaconStatus.UsedByPulsePositionMode;
                        }
                        break;
                    case Status.Used:
                        {
                            dmStatus = DM_BeaconStatus.Used;
                        }
                        break;
                    case Status.Selected:
                        {
                            dmStatus = DM_BeaconStatus.Selected;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return dmStatus;
        }

        /// <summary>
        /// Converts an Acoustics.SignalType into a BandType
        /// </summary>
        /// <param name="dmSignalType">Input Acoustics.SignalType</param>
        /// <param name="band">Input Frequency_Band</param>
        /// <returns>Created BandType</returns>
        public static BandType TranslateBandType(Acoustics.SignalType dmSignalType, Acoustics.Frequency_Band band)
        {
            // The result is Undefined for Undefined, for VLx and for any signal type not listed.
            BandType bandType = BandType.None;

            try
            {
                switch (dmSignalType)
                {
                    case Acoustics.SignalType.None:
                        {
                            bandType = BandType.None;
                        }
                        break;
                    case Acoustics.SignalType.Tone:
                        {
                            bandType = BandType.None;
                        }
                        break;
                    // VLs becomes Unused, which the per-address method then reports as Disabled.
                    case Acoustics.SignalType.HPR:
                        {
                            bandType = BandType.HPR300_400;
                        }
                        break;
                    case Acoustics.SignalType.Wideband2Quickset:
                        {
                            // With the Low band Ns becomes VNs. Any other band, such as High or
                            // Wide, gives plain Ns.
                            if (band == Acoustics.Frequency_Band.LMF)
                            {
                                bandType = BandType.QuickSetWB2LMF;
                            }
                            else
                            {
                                bandType = BandType.QuickSetWB2;
                            }
                        }
                        break;
                    case Acoustics.SignalType.Wideband1Quickset:
                        {
                            bandType = BandType.QuickSetWB1;
                        }
                        break;
                    case Acoustics.SignalType.Wideband1:
                        {
                            // Ix with the Low band becomes Vudr; any other band keeps Ix.
                            if (band == Acoustics.Frequency_Band.LMF)
                            {
                                bandType = BandType.WB1LMF;
                            }
                            else
                            {
                                bandType = BandType.WB1;
                            }
                        }
                        break;
                    case Acoustics.SignalType.Wideband2:
                        {
                            // Ir with the Low band becomes VLir; any other band keeps Ir.
                            if (band == Acoustics.Frequency_Band.LMF)
                            {
                                bandType = BandType.WB2LMF;
                            }
                            else
                            {
                                bandType = BandType.WB2;
                            }
                        }
                        break;
                    case Acoustics.SignalType.Wideband2Plus:
                        {
                            // Isi with the Low band becomes VLisi; any other band keeps Isi.
                            if (band == Acoustics.Frequency_Band.LMF)
                            {
                                bandType = BandType.WB2_PlusLMF;
                            }
                            else
                            {
                                bandType = BandType.WB2_Plus;
                            }
                        }
                        break;
                    case Acoustics.SignalType.AODC:
                        {
                            bandType = BandType.AODC;
                        }
                        break;
                    case Acoustics.SignalType.SST:
                        {
                            bandType = BandType.SST;
                        }
                        break;
                    case Acoustics.SignalType.VLCT:
                        {
                            bandType = BandType.VLCT;
                        }
                        break;
                    case Acoustics.SignalType.Nodal:
                        {
                            bandType = BandType.NodalMember;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return bandType;
        }
        /// <summary>
        /// Converts a BandType into an Acoustics.SignalType
        /// </summary>
        /// <param name="bandType">Input BandType</param>
        /// <param name="frequencyType">Output frequency type</param>
        /// <returns>Created Acoustics.SignalType</returns>
        public static Acoustics.SignalType TranslateBandType(BandType bandType,
                                                             out Acoustics.Frequency_Band frequencyType)
        {
            Acoustics.SignalType dmSignalType = Acoustics.SignalType.None;

            // The out value is always assigned, starting at High, so callers get a band even for
            // Undefined or an unlisted value.
            frequencyType = Acoustics.Frequency_Band.MF;

            try
            {
                switch (bandType)
                {
                    case BandType.None:
                        {
                            dmSignalType = Acoustics.SignalType.None;
                        }
                        break;
                    // Unused goes back as VLs, the signal type the forward overload turns into
                    // Unused.
                    case BandType.HPR300_400:
                        {
                            dmSignalType = Acoustics.SignalType.HPR;
                        }
                        break;
                    case BandType.QuickSetWB2:
                        {
                            dmSignalType = Acoustics.SignalType.Wideband2Quickset;
                        }
                        break;
                    case BandType.QuickSetWB1:
                        {
                            dmSignalType = Acoustics.SignalType.Wideband1Quickset;
                        }
                        break;
                    case BandType.WB1:
                        {
                            dmSignalType = Acoustics.SignalType.Wideband1;
                        }
                        break;
                    case BandType.WB2:
                        {
                            dmSignalType = Acoustics.SignalType.Wideband2;
                        }
                        break;
                    case BandType.WB2_Plus:
                        {
                            dmSignalType = Acoustics.SignalType.Wideband2Plus;
                        }
                        break;
                    case BandType.AODC:
                        {
                            dmSignalType = Acoustics.SignalType.AODC;
                        }
                        break;
                    case BandType.SST:
                        {
                            dmSignalType = Acoustics.SignalType.SST;
                        }
                        break;
                    case BandType.VLCT:
                        {
                            dmSignalType = Acoustics.SignalType.VLCT;
                            frequencyType = Acoustics.Frequency_Band.LF;
                        }
                        break;
                    case BandType.NodalMember:
                        {
                            dmSignalType = Acoustics.SignalType.Nodal;
                        }
                        break;
                    // The four V-named band types map back to their base signal type with the Low
                    // band, the reverse of the Low cases above. For example, VNs gives Ns with
                    // Low.
                    case BandType.QuickSetWB2LMF:
                        {
                            dmSignalType = Acoustics.SignalType.Wideband2Quickset;
                            frequencyType = Acoustics.Frequency_Band.LMF;
                        }
                        break;
                    case BandType.WB2LMF:
                        {
                            dmSignalType = Acoustics.SignalType.Wideband2;
                            frequencyType = Acoustics.Frequency_Band.LMF;
                        }
                        break;
                    case BandType.WB2_PlusLMF:
                        {
                            dmSignalType = Acoustics.SignalType.Wideband2Plus;
                            frequencyType = Acoustics.Frequency_Band.LMF;
                        }
                        break;
                    case BandType.WB1LMF:
                        {
                            dmSignalType = Acoustics.SignalType.Wideband1;
                            frequencyType = Acoustics.Frequency_Band.LMF;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return dmSignalType;
        }
        /// <summary>
        /// Converts a UI frequency band type into a DM frequency band type
        /// </summary>
        /// <param name="freqBand">Input UI frequency band type</param>
        /// <returns>DM frequency band type</returns>
        public static Acoustics.Frequency_Band TranslateFreqBandType(UiFrequencyBand freqBand)
        {
            // Starts at High, so any UiFrequencyBand value not named below gives High. The five
            // named values map one to one by name.
            Acoustics.Frequency_Band band = Acoustics.Frequency_Band.MF;

            try
            {
                switch (freqBand)
                {
                    case UiFrequencyBand.HF:
                        {
                            band = Acoustics.Frequency_Band.HF;
                        }
                        break;
                    case UiFrequencyBand.MF:
                        {
                            band = Acoustics.Frequency_Band.MF;
                        }
                        break;
                    case UiFrequencyBand.LF:
                        {
                            band = Acoustics.Frequency_Band.LF;
                        }
                        break;
                    case UiFrequencyBand.HMF:
                        {
                            band = Acoustics.Frequency_Band.HMF;
                        }
                        break;
                    case UiFrequencyBand.LMF:
                        {
                            band = Acoustics.Frequency_Band.LMF;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return band;
        }
        /// <summary>
        /// Converts a DM FreqBandType into a UI frequency band type
        /// </summary>
        /// <param name="freqBand">Input DM frequency band type</param>
        /// <returns>UI frequency band type</returns>
        public static UiFrequencyBand TranslateFreqBandType(Acoustics.Frequency_Band freqBand)
        {
            // Same pattern in reverse: a value not named below gives High.
            UiFrequencyBand band = UiFrequencyBand.MF;

            try
            {
                switch (freqBand)
                {
                    case Acoustics.Frequency_Band.HF:
                        {
                            band = UiFrequencyBand.HF;
                        }
                        break;
                    case Acoustics.Frequency_Band.MF:
                        {
                            band = UiFrequencyBand.MF;
                        }
                        break;
                    case Acoustics.Frequency_Band.LF:
                        {
                            band = UiFrequencyBand.LF;
                        }
                        break;
                    case Acoustics.Frequency_Band.HMF:
                        {
                            band = UiFrequencyBand.HMF;
                        }
                        break;
                    case Acoustics.Frequency_Band.LMF:
                        {
                            band = UiFrequencyBand.LMF;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return band;
        }
    }
}
