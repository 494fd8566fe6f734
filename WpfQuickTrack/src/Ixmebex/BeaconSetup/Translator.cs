/*
 * Converts beacon setup data in both directions between the DeviceManager types (the DM_ ones) and
 * the types the tracking tool uses. The setup-information translators copy the plain fields and
 * send every used and selected address through the address translators. The address translators in
 * turn call the status and band translators. Going to the tool side, a band-specific text prefix
 * is stripped from each address; going back, the same prefix is added, so the two directions must
 * be changed together. Every method catches all exceptions, logs them with WindowsEvent.Log, and
 * returns what it had built or its default instead of throwing.
 */
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UI;
using System;
using System.Collections.Generic;
using Ixmebex.Helpers;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Holds no state: every method is static and depends only on its arguments, so the translators
    /// can be called in any order.
    /// </summary>
    public class Translator
    {
        #region BeaconSetupInformation

        /// <summary>
        /// Translates from the BeaconSetupInformation class that comes from DeviceManager to the most
        /// current one used inside devices such as Homing & QTT ETC
        /// </summary>
        /// <param name="dmBSI">The BeaconSetupInformation to translate</param>
        /// <returns>The translated BeaconSetupInformation</returns>
        public static BeaconSetupInformation TranslateBeaconSetupInformation(

            DM_BeaconSetupInformation dmBSI)
        {
            // Stays null when the input is null, so callers must handle a null result.
            BeaconSetupInformation bsi = null;
            try
            {
                if (dmBSI != null)
                {
                    // The Add calls below need the new object to already hold both address lists.
                    bsi = new BeaconSetupInformation();
                    if (dmBSI.AlreadyUsedAddresses != null)
                    {
                        foreach (DM_BeaconAddressInfo dmAddress in dmBSI.AlreadyUsedAddresses)
                        {
                            // A null list element gives a null result here, and the next line then
                            // throws. That ends the whole copy in the catch below, leaving a
                            // partly filled object.
                            BeaconAddressInfo bai = TranslateBeaconAddressInfo(dmAddress, dmBSI.OperatingScenario);
                            bai.ResponderMode = dmAddress.ResponderMode;
                            bai.ResponderPort = dmAddress.ResponderPort;
                            bsi.AlreadyUsedAddresses.Add(bai);
                        }
                    }
                    // Range and beacon type identity fields are copied as they are, without
                    // conversion.
                    bsi.OperatingRange = dmBSI.OperatingRange;
                    bsi.BeaconType = dmBSI.BeaconType;
                    bsi.BeaconTypeName = dmBSI.BeaconTypeName;
                    bsi.BeaconTypeId = dmBSI.BeaconTypeId;
                    // Only Omni stays Omni; every other device-manager transducer value becomes
                    // Directional.
                    bsi.TransducerType = dmBSI.TransducerType == Ixmebex.DeviceManager.BeaconInterface.TransducerType.Omni ?
                        TransducerType.Omni : TransducerType.Directional;
                    if (dmBSI.SelectedBeaconAddresses != null)
                    {
                        foreach (DM_BeaconAddressInfo dmAddress in dmBSI.SelectedBeaconAddresses)
                        {
                            BeaconAddressInfo bai = TranslateBeaconAddressInfo(dmAddress, dmBSI.OperatingScenario);
                            bai.ResponderMode = dmAddress.ResponderMode;
                            bai.ResponderPort = dmAddress.ResponderPort;
                            bsi.SelectedBeaconAddresses.Add(bai);
                        }
                    }
                    // Only SingleBeaconTracking is kept; any other device-manager scenario becomes
                    // MultipleBeaconTracking.
                    bsi.OperatingScenario = dmBSI.OperatingScenario == DM_BeaconScenario.SingleBeaconTracking ?
                        Scenario.SingleBeaconTracking : Scenario.MultipleBeaconTracking;
                    // Vehicle, naming and transceiver fields pass through unchanged.
                    bsi.IsAttachedToVehicle = dmBSI.IsAttachedToVehicle;
                    bsi.VehicleUID = dmBSI.VehicleUID;
                    bsi.BeaconNamePrefix = dmBSI.BeaconNamePrefix;
                    bsi.TransceiverUID = dmBSI.TransceiverUID;
                }
            }
            catch (Exception exc)
            {
                // The exception is logged, not rethrown, so the caller gets the object only as far
                // as it was filled.
                WindowsEvent.Log(exc);
            }
            return bsi;
        }

        /// <summary>
        /// Translates from a BeaconSetupInformation class to a DM_BeaconSetupInformation
        /// </summary>
        /// <param name="bsi">The BeaconSetupInformation.</param>
        /// <returns>The translated DM_BeaconSetupInformation</returns>
        public static DM_BeaconSetupInformation TranslateBeaconSetupInformation(BeaconSetupInformation bsi)
        {
            // Mirrors the method above: null in gives null out, and the same fields are copied in
            // the opposite direction.
            DM_BeaconSetupInformation dmBSI = null;
            try
            {
                if (bsi != null)
                {
                    dmBSI = new DM_BeaconSetupInformation();
                    if (bsi.AlreadyUsedAddresses != null)
                    {
                        foreach (BeaconAddressInfo bai in bsi.AlreadyUsedAddresses)
                        {
                            // Each address gets the setup's scenario and beacon type, and the
                            // address translator adds back the band prefix that the other
                            // direction strips.
                            DM_BeaconAddressInfo dmAddress = TranslateBeaconAddressInfo(bai, bsi.OperatingScenario, bsi.BeaconType);
                            dmAddress.ResponderMode = bai.ResponderMode;
                            dmAddress.ResponderPort = bai.ResponderPort;
                            dmBSI.AlreadyUsedAddresses.Add(dmAddress);
                        }
                    }
                    dmBSI.OperatingRange = bsi.OperatingRange;
                    dmBSI.BeaconType = bsi.BeaconType;
                    dmBSI.BeaconTypeName = bsi.BeaconTypeName;
                    dmBSI.BeaconTypeId = bsi.BeaconTypeId;
                    // Anything other than Omni is sent as Directional.
                    dmBSI.TransducerType = bsi.TransducerType == TransducerType.Omni ?
                        Ixmebex.DeviceManager.BeaconInterface.TransducerType.Omni : Ixmebex.DeviceManager.BeaconInterface.TransducerType.Directional;
                    if (bsi.SelectedBeaconAddresses != null)
                    {
                        foreach (BeaconAddressInfo bai in bsi.SelectedBeaconAddresses)
                        {
                            DM_BeaconAddressInfo dmAddress = TranslateBeaconAddressInfo(bai, bsi.OperatingScenario, bsi.BeaconType);
                            dmAddress.ResponderMode = bai.ResponderMode;
                            dmAddress.ResponderPort = bai.ResponderPort;
                            dmBSI.SelectedBeaconAddresses.Add(dmAddress);
                        }
                    }
                    // Any scenario other than SingleBeaconTracking is sent as
                    // MultipleBeaconTracking.
                    dmBSI.OperatingScenario = bsi.OperatingScenario == Scenario.SingleBeaconTracking ?
                        DM_BeaconScenario.SingleBeaconTracking : DM_BeaconScenario.MultipleBeaconTracking;
                    dmBSI.IsAttachedToVehicle = bsi.IsAttachedToVehicle;
                    dmBSI.VehicleUID = bsi.VehicleUID;
                    dmBSI.BeaconNamePrefix = bsi.BeaconNamePrefix;
                    dmBSI.TransceiverUID = bsi.TransceiverUID;
                }
            }
            catch (Exception exc)
            {
                // As in the other direction, a failure is logged and the partly built object is
                // returned.
                WindowsEvent.Log(exc);
            }
            return dmBSI;
        }
        #endregion BeaconSetupInformation

        #region BeaconAddressInfo
        /// <summary>
        /// Translates from the BeaconAddressInfo class that comes from DeviceManager to the most
        /// current one used inside devices such as Homing & QTT ETC
        /// </summary>
        /// <param name="dmBAI">The DeviceManager BeaconAddressInfo to translate</param>
        /// <param name="dmScenario">The operating scenario</param>
        /// <returns>The translated BeaconAddressInfo</returns>
        public static BeaconAddressInfo TranslateBeaconAddressInfo(
            DM_BeaconAddressInfo dmBAI, DM_BeaconScenario dmScenario)
        {
            // Returns null when the input or its address is null, so Remove below never runs on a
            // null string.
            BeaconAddressInfo beaconAI = null;
            try
            {
                if ((dmBAI != null) && (dmBAI.Address != null))
                {
                    // Status and band are found first because the band decides how much of the
                    // address to strip and, for AIS, replaces the status.
                    Status currentStatus = TranslateStatus(dmBAI.State);
                    // Signal type and frequency band together pick the band, so a high-band
                    // IrsStandard, IrsStandby, BogieStandard or Short becomes its T variant.
                    BandType bt = TranslateBandType(dmBAI.SignalType, dmBAI.FrequencyBand);
                    string address = dmBAI.Address;
                    // Each case removes, by character count, the prefix that the reverse
                    // translator adds. Bogie bands drop two characters, so "Qs12" becomes "12".
                    // Irs, Short and Int drop four, so "IRS 7" becomes "7". BathyStandard drops
                    // eight.
                    switch (bt)
                    {
                        case BandType.QuickSetWB1:
                        case BandType.QuickSetWB2:
                        case BandType.QuickSetWB2LMF:
                            // If the address is shorter than the count, Remove throws
                            // ArgumentOutOfRangeException, and the catch below logs it and the
                            // method returns null.
                            address = dmBAI.Address.Remove(0, 2);
                            break;
                        case BandType.WB1:
                        case BandType.WB2:
                        case BandType.WB2_Plus:
                        case BandType.WB2LMF:
                        case BandType.WB1LMF:
                        case BandType.WB2_PlusLMF:
                            address = dmBAI.Address.Remove(0, 4);
                            break;
                        // BSA addresses carry no prefix and are used whole.
                        case BandType.AODC:
                            break;
                        // AIS beacons are always reported as Active, whatever state the device
                        // manager gave.
                        case BandType.HPR300_400:
                            currentStatus = Status.UsedByPulsePositionMode;
                            break;
                        case BandType.SST:
                            // Eight characters is the length of the "SST Int " prefix added in the
                            // reverse direction.
                            address = dmBAI.Address.Remove(0, 8);
                            break;
                        case BandType.VLCT:
                            address = dmBAI.Address.Remove(0, 4);
                            break;

                        // Any other band, Standard among them, keeps the address exactly as
                        // received.
                        default:
                            break;
                    }
                    // The constructor takes the stripped address, both channels, the band and the
                    // status; the responder fields are set after it.
                    beaconAI = new BeaconAddressInfo(address, dmBAI.InterrogateChannel,
                        dmBAI.ReplyChannel, bt, currentStatus);
                    beaconAI.ResponderMode = dmBAI.ResponderMode;
                    beaconAI.ResponderPort = dmBAI.ResponderPort;
                }
            }
            catch (Exception exc)
            {
                // Any exception, such as from Remove on a short address, is logged and null is
                // returned.
                WindowsEvent.Log(exc);
            }
            return beaconAI;
        }

        /// <summary>
        /// Translates BeaconAddressInfo to DM_BeaconAddressInfo
        /// </summary>
        /// <param name="bai">The BeaconAddressInfo.</param>
        /// <param name="scenario">The scenario.</param>
        /// <param name="beaconType">Type of the beacon.</param>
        /// <returns></returns>
        public static DM_BeaconAddressInfo TranslateBeaconAddressInfo(BeaconAddressInfo bai, Scenario scenario,
            Type beaconType)
        {
            // Null input gives a null result. The address itself is not checked, and in C#
            // prefixing a null string yields just the prefix.
            DM_BeaconAddressInfo dmBai = null;
            try
            {
                if (bai != null)
                {
                    // The band is split into a signal type and an out frequency band, so a T
                    // variant keeps its difference only as Frequency_Band.High.
                    DM_BeaconStatus status = TranslateStatus(bai.State);
                    SignalType dmSignalType = TranslateBandType(bai.BandType, out Frequency_Band frequencyBand);
                    string address = bai.Address;
                    // The switch is on the signal type, not the band, so a T variant gets the
                    // prefix of its plain form. For example, BogieStandardT becomes BogieStandard
                    // and is then prefixed with "Qs".
                    switch (dmSignalType)
                    {
                        case SignalType.Wideband1Quickset:
                        case SignalType.Wideband2Quickset:
                            // "Qs" is two characters, matching Remove(0, 2) when translating back.
                            address = "Qs" + address;
                            break;
                        case SignalType.Wideband1:
                        case SignalType.Wideband2:
                        case SignalType.Wideband2Plus:
                            // "IRS " is four characters with its trailing space, matching
                            // Remove(0, 4); "5" becomes "IRS 5".
                            address = "IRS " + address;
                            break;
                        // BSA and AIS addresses are sent without any prefix.
                        case SignalType.AODC:
                        case SignalType.HPR:
                            break;
                        case SignalType.SST:
                            // Eight characters, including the trailing space, matching Remove(0,
                            // 8) for BathyStandard.
                            address = "SST Int " + address;
                            break;
                        case SignalType.VLCT:
                            // IrPinger2_0 comes only from the Int band; the four-character prefix
                            // matches Remove(0, 4) for Int.
                            address = "Int " + address;
                            break;
                    }
                    // Every address is sent with CompatibleMessageWithFullStatus as its reply
                    // type, whatever the input holds.
                    dmBai = new DM_BeaconAddressInfo(address, dmSignalType, frequencyBand,
                        bai.InterrogateChannel, bai.ReplyChannel, status, CompattDataReplyType.HighDataRate);
                    dmBai.ResponderMode = bai.ResponderMode;
                    dmBai.ResponderPort = bai.ResponderPort;
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
            return dmBai;
        }

        #endregion BeaconAddressInfo

        #region Status
        /// <summary>
        /// Translates the DM_BeaconStatus from the device manger to the BeaconAddressInfo Status so we can use it
        /// inside the tray & forms
        /// </summary>
        /// <param name="dmBeaconStatus">The DeviceManager value for current status</param>
        /// <returns>The BeaconAddressInfo value for current status</returns>
        public static Status TranslateStatus(DM_BeaconStatus dmBeaconStatus)
        {
            // Active is both the start value and the result for any device-manager status the
            // switch does not list.
            Status status = Status.UsedByPulsePositionMode;
            try
            {
                // Each value is matched by name to its same-named counterpart, so the two enums do
                // not need matching numeric values.
                switch (dmBeaconStatus)
                {
                    case DM_BeaconStatus.Invalid:
                        status = Status.Invalid;
                        break;
                    case DM_BeaconStatus.Unused:
                        status = Status.Unused;
                        break;
                    case DM_BeaconStatus.UsedByPulsePositionMode:
                        status = Status.UsedByPulsePositionMode;
                        break;
                    case DM_BeaconStatus.Used:
                        status = Status.Used;
                        break;
                    case DM_BeaconStatus.Selected:
                        status = Status.Selected;
                        break;
                }
            }
            catch (Exception exc)
            {
                // A failure here leaves the result at Active.
                WindowsEvent.Log(exc);
            }
            return status;
        }
        /// <summary>
        /// Converts a Ixmebex.UI.Status into the DeviceManager version.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <returns>converted DM_BeaconStatus</returns>
        public static DM_BeaconStatus TranslateStatus(Status status)
        {
            // Same rule as the other direction: any value not listed becomes Active.
            DM_BeaconStatus dmStatus = DM_BeaconStatus.UsedByPulsePositionMode;
            try
            {
                // Names are matched one to one, so a status round-trips unchanged through both
                // overloads.
                switch (status)
                {
                    case Status.Invalid:
                        dmStatus = DM_BeaconStatus.Invalid;
                        break;
                    case Status.Unused:
                        dmStatus = DM_BeaconStatus.Unused;
                        break;
                    case Status.UsedByPulsePositionMode:
                        dmStatus = DM_BeaconStatus.UsedByPulsePositionMode;
                        break;
                    case Status.Used:
                        dmStatus = DM_BeaconStatus.Used;
                        break;
                    case Status.Selected:
                        dmStatus = DM_BeaconStatus.Selected;
                        break;
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
            return dmStatus;
        }
        #endregion Status

        #region BandType
        /// <summary>
        /// Translates from Acoustic.Interfaces.SignalType to Ixmebex.UI.BandType and maintains the 
        /// difference between X & T
        /// </summary>
        /// <param name="dmSignalType">The DeviceManager SignalType</param>
        /// <param name="band">The Frequency Band so we know if its X or T</param>
        /// <returns>The BandType to be used inside the UI</returns>
        public static BandType TranslateBandType(SignalType dmSignalType,
            Frequency_Band band)
        {
            // Standard is returned for any signal type the switch does not list.
            BandType bt = BandType.None;
            try
            {
                switch (dmSignalType)
                {
                    // Both compatibility signal types become Standard. Because Standard translates
                    // back as FullCompatibility, ICompatibility does not survive a round trip.
                    case SignalType.None:
                        bt = BandType.None;
                        break;
                    case SignalType.Tone:
                        bt = BandType.None;
                        break;
                    case SignalType.AODC:
                        bt = BandType.AODC;
                        break;
                    case SignalType.HPR:
                        bt = BandType.HPR300_400;
                        break;
                    // Only four signal types look at the band: High selects the T variant, and any
                    // other band selects the plain one.
                    case SignalType.Wideband1:
                        if (band == Frequency_Band.LMF)
                        {
                            bt = BandType.WB1LMF;
                        }
                        else
                        {
                            bt = BandType.WB1;
                        }
                        break;
                    // BogieStandby ignores the band, so even a high-band BogieStandby maps to
                    // plain BogieStandby.
                    case SignalType.Wideband1Quickset:
                        bt = BandType.QuickSetWB1;
                        break;
                    case SignalType.Wideband2:
                        if (band == Frequency_Band.LMF)
                        {
                            bt = BandType.WB2LMF;
                        }
                        else
                        {
                            bt = BandType.WB2;
                        }
                        break;
                    case SignalType.Wideband2Quickset:
                        if (band == Frequency_Band.LMF)
                        {
                            bt = BandType.QuickSetWB2LMF;
                        }
                        else
                        {
                            bt = BandType.QuickSetWB2;
                        }
                        break;
                    case SignalType.Wideband2Plus:
                        if (band == Frequency_Band.LMF)
                        {
                            bt = BandType.WB2_PlusLMF;
                        }
                        else
                        {
                            bt = BandType.WB2_Plus;
                        }
                        break;
                    case SignalType.SST:
                        bt = BandType.SST;
                        break;
                    // IrPinger2_0 is shown as Int without looking at the band.
                    case SignalType.VLCT:
                        bt = BandType.VLCT;
                        break;
                    case SignalType.Nodal:
                        bt = BandType.NodalMember;
                        break;
                }
            }
            catch (Exception exc)
            {
                // A failure here leaves the result at Standard.
                WindowsEvent.Log(exc);
            }
            return bt;
        }
        /// <summary>
        /// Converts to Acoustics.Interfaces.SignalType from a Ixmebex.UI.BandType
        /// </summary>
        /// <param name="bandType">Band is standard, short, or int</param>
        /// <param name="frequencyType">The type of band</param>
        /// <returns>acosutic signal, and out frequency type {low/high}</returns>
        public static SignalType TranslateBandType(BandType bandType, out Frequency_Band frequencyType)
        {
            // FullCompatibility with Low is returned for any band type the switch does not list.
            SignalType signalType = SignalType.None;
            // The out parameter is set before the try, so it has a value on every path, including
            // after a caught exception.
            frequencyType = Frequency_Band.MF;
            try
            {
                switch (bandType)
                {
                    case BandType.None:
                        signalType = SignalType.None;
                        break;
                    case BandType.AODC:
                        signalType = SignalType.AODC;
                        break;
                    case BandType.HPR300_400:
                        signalType = SignalType.HPR;
                        break;
                    case BandType.WB1:
                        signalType = SignalType.Wideband1;
                        break;
                    case BandType.QuickSetWB1:
                        signalType = SignalType.Wideband1Quickset;
                        break;
                    case BandType.WB2:
                        signalType = SignalType.Wideband2;
                        break;
                    case BandType.QuickSetWB2:
                        signalType = SignalType.Wideband2Quickset;
                        break;
                    case BandType.WB2_Plus:
                        signalType = SignalType.Wideband2Plus;
                        break;
                    // Each T variant maps to its base signal type plus High, the inverse of the
                    // band checks in the other overload.
                    case BandType.WB2LMF:
                        signalType = SignalType.Wideband2;
                        frequencyType = Frequency_Band.LMF;
                        break;
                    case BandType.QuickSetWB2LMF:
                        signalType = SignalType.Wideband2Quickset;
                        frequencyType = Frequency_Band.LMF;
                        break;
                    case BandType.WB2_PlusLMF:
                        signalType = SignalType.Wideband2Plus;
                        frequencyType = Frequency_Band.LMF;
                        break;
                    case BandType.WB1LMF:
                        signalType = SignalType.Wideband1;
                        frequencyType = Frequency_Band.LMF;
                        break;
                    case BandType.SST:
                        signalType = SignalType.SST;
                        break;
                    // Int always goes out as Low_Ext here, whereas
                    // TranslateBandTypeToFrequencyBand gives Low_Ext only for the OBC and LRT
                    // beacon types.
                    case BandType.VLCT:
                        signalType = SignalType.VLCT;
                        frequencyType = Frequency_Band.LF;
                        break;
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
            return signalType;
        }
        /// <summary>
        /// Picks a frequency band from the band type alone, except for Int, where the beacon type
        /// decides. Low is both the start value and the result for any band type not listed.
        /// </summary>
        public static Frequency_Band TranslateBandTypeToFrequencyBand(BandType bandType, Type beaconType)
        {
            Frequency_Band frequencyType = Frequency_Band.MF;
            try
            {
                switch (bandType)
                {
                    // Standard yields None here, while the SignalType overload reports Low for the
                    // same band.
                    case BandType.None:
                        frequencyType = Frequency_Band.Unknown;
                        break;
                    case BandType.AODC:
                        frequencyType = Frequency_Band.MF;
                        break;
                    case BandType.HPR300_400:
                        frequencyType = Frequency_Band.MF;
                        break;
                    case BandType.WB1:
                        frequencyType = Frequency_Band.MF;
                        break;
                    case BandType.QuickSetWB1:
                        frequencyType = Frequency_Band.MF;
                        break;
                    case BandType.WB2:
                        frequencyType = Frequency_Band.MF;
                        break;
                    case BandType.QuickSetWB2:
                        frequencyType = Frequency_Band.MF;
                        break;
                    case BandType.WB2_Plus:
                        frequencyType = Frequency_Band.MF;
                        break;
                    // These T variants give High, matching the out band the SignalType overload
                    // sets for them.
                    case BandType.WB2LMF:
                        frequencyType = Frequency_Band.LMF;
                        break;
                    case BandType.QuickSetWB2LMF:
                        frequencyType = Frequency_Band.LMF;
                        break;
                    case BandType.SST:
                        frequencyType = Frequency_Band.MF;
                        break;
                    case BandType.VLCT:
                        // The check compares exact Type objects, so a type derived from OBC or
                        // LRT, or a null beaconType, gets Low.
                        if ((beaconType == typeof(OBC)) || (beaconType == typeof(LRT)))
                        {
                            frequencyType = Frequency_Band.LF;
                        }
                        else
                        {
                            frequencyType = Frequency_Band.MF;
                        }
                        break;
                }
            }
            catch (Exception exc)
            {
                // A failure leaves the result at Low.
                WindowsEvent.Log(exc);
            }
            return frequencyType;
        }

        #endregion BandType
    }
}
