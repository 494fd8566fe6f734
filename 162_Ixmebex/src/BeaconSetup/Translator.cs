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
                        case BandType.BogieStandby:
                        case BandType.BogieStandard:
                        case BandType.BogieStandardT:
                            // If the address is shorter than the count, Remove throws
                            // ArgumentOutOfRangeException, and the catch below logs it and the
                            // method returns null.
                            address = dmBAI.Address.Remove(0, 2);
                            break;
                        case BandType.IrsStandard:
                        case BandType.IrsStandby:
                        case BandType.Short:
                        case BandType.IrsStandbyT:
                            address = dmBAI.Address.Remove(0, 4);
                            break;
                        // BSA addresses carry no prefix and are used whole.
                        case BandType.Bsa:
                            break;
                        // AIS beacons are always reported as Active, whatever state the device
                        // manager gave.
                        case BandType.Ais:
                            currentStatus = Status.Active;
                            break;
                        case BandType.BathyStandard:
                            // Eight characters is the length of the "SST Int " prefix added in the
                            // reverse direction.
                            address = dmBAI.Address.Remove(0, 8);
                            break;
                        case BandType.Int:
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
                        case SignalType.BogieStandby:
                        case SignalType.BogieStandard:
                            // "Qs" is two characters, matching Remove(0, 2) when translating back.
                            address = "Qs" + address;
                            break;
                        case SignalType.IrsStandard:
                        case SignalType.IrsStandby:
                        case SignalType.Short:
                            // "IRS " is four characters with its trailing space, matching
                            // Remove(0, 4); "5" becomes "IRS 5".
                            address = "IRS " + address;
                            break;
                        // BSA and AIS addresses are sent without any prefix.
                        case SignalType.Bsa:
                        case SignalType.Ais:
                            break;
                        case SignalType.BathyStandard:
                            // Eight characters, including the trailing space, matching Remove(0,
                            // 8) for BathyStandard.
                            address = "SST Int " + address;
                            break;
                        case SignalType.IrPinger2_0:
                            // IrPinger2_0 comes only from the Int band; the four-character prefix
                            // matches Remove(0, 4) for Int.
                            address = "Int " + address;
                            break;
                    }
                    // Every address is sent with CompatibleMessageWithFullStatus as its reply
                    // type, whatever the input holds.
                    dmBai = new DM_BeaconAddressInfo(address, dmSignalType, frequencyBand,
                        bai.InterrogateChannel, bai.ReplyChannel, status, CompattDataReplyType.CompatibleMessageWithFullStatus);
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
            Status status = Status.Active;
            try
            {
                // Each value is matched by name to its same-named counterpart, so the two enums do
                // not need matching numeric values.
                switch (dmBeaconStatus)
                {
                    case DM_BeaconStatus.Configurable:
                        status = Status.Configurable;
                        break;
                    case DM_BeaconStatus.PassiveActive:
                        status = Status.PassiveActive;
                        break;
                    case DM_BeaconStatus.Active:
                        status = Status.Active;
                        break;
                    case DM_BeaconStatus.Asleep:
                        status = Status.Asleep;
                        break;
                    case DM_BeaconStatus.Sleeping:
                        status = Status.Sleeping;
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
            DM_BeaconStatus dmStatus = DM_BeaconStatus.Active;
            try
            {
                // Names are matched one to one, so a status round-trips unchanged through both
                // overloads.
                switch (status)
                {
                    case Status.Configurable:
                        dmStatus = DM_BeaconStatus.Configurable;
                        break;
                    case Status.PassiveActive:
                        dmStatus = DM_BeaconStatus.PassiveActive;
                        break;
                    case Status.Active:
                        dmStatus = DM_BeaconStatus.Active;
                        break;
                    case Status.Asleep:
                        dmStatus = DM_BeaconStatus.Asleep;
                        break;
                    case Status.Sleeping:
                        dmStatus = DM_BeaconStatus.Sleeping;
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
            BandType bt = BandType.Standard;
            try
            {
                switch (dmSignalType)
                {
                    // Both compatibility signal types become Standard. Because Standard translates
                    // back as FullCompatibility, ICompatibility does not survive a round trip.
                    case SignalType.FullCompatibility:
                        bt = BandType.Standard;
                        break;
                    case SignalType.ICompatibility:
                        bt = BandType.Standard;
                        break;
                    case SignalType.Bsa:
                        bt = BandType.Bsa;
                        break;
                    case SignalType.Ais:
                        bt = BandType.Ais;
                        break;
                    // Only four signal types look at the band: High selects the T variant, and any
                    // other band selects the plain one.
                    case SignalType.IrsStandard:
                        if (band == Frequency_Band.High)
                        {
                            bt = BandType.IrsStandardT;
                        }
                        else
                        {
                            bt = BandType.IrsStandard;
                        }
                        break;
                    // BogieStandby ignores the band, so even a high-band BogieStandby maps to
                    // plain BogieStandby.
                    case SignalType.BogieStandby:
                        bt = BandType.BogieStandby;
                        break;
                    case SignalType.IrsStandby:
                        if (band == Frequency_Band.High)
                        {
                            bt = BandType.IrsStandbyT;
                        }
                        else
                        {
                            bt = BandType.IrsStandby;
                        }
                        break;
                    case SignalType.BogieStandard:
                        if (band == Frequency_Band.High)
                        {
                            bt = BandType.BogieStandardT;
                        }
                        else
                        {
                            bt = BandType.BogieStandard;
                        }
                        break;
                    case SignalType.Short:
                        if (band == Frequency_Band.High)
                        {
                            bt = BandType.ShortT;
                        }
                        else
                        {
                            bt = BandType.Short;
                        }
                        break;
                    case SignalType.BathyStandard:
                        bt = BandType.BathyStandard;
                        break;
                    // IrPinger2_0 is shown as Int without looking at the band.
                    case SignalType.IrPinger2_0:
                        bt = BandType.Int;
                        break;
                    case SignalType.BeaconMiniStandard:
                        bt = BandType.BeaconMiniStandard;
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
            SignalType signalType = SignalType.FullCompatibility;
            // The out parameter is set before the try, so it has a value on every path, including
            // after a caught exception.
            frequencyType = Frequency_Band.Low;
            try
            {
                switch (bandType)
                {
                    case BandType.Standard:
                        signalType = SignalType.FullCompatibility;
                        break;
                    case BandType.Bsa:
                        signalType = SignalType.Bsa;
                        break;
                    case BandType.Ais:
                        signalType = SignalType.Ais;
                        break;
                    case BandType.IrsStandard:
                        signalType = SignalType.IrsStandard;
                        break;
                    case BandType.BogieStandby:
                        signalType = SignalType.BogieStandby;
                        break;
                    case BandType.IrsStandby:
                        signalType = SignalType.IrsStandby;
                        break;
                    case BandType.BogieStandard:
                        signalType = SignalType.BogieStandard;
                        break;
                    case BandType.Short:
                        signalType = SignalType.Short;
                        break;
                    // Each T variant maps to its base signal type plus High, the inverse of the
                    // band checks in the other overload.
                    case BandType.IrsStandbyT:
                        signalType = SignalType.IrsStandby;
                        frequencyType = Frequency_Band.High;
                        break;
                    case BandType.BogieStandardT:
                        signalType = SignalType.BogieStandard;
                        frequencyType = Frequency_Band.High;
                        break;
                    case BandType.ShortT:
                        signalType = SignalType.Short;
                        frequencyType = Frequency_Band.High;
                        break;
                    case BandType.IrsStandardT:
                        signalType = SignalType.IrsStandard;
                        frequencyType = Frequency_Band.High;
                        break;
                    case BandType.BathyStandard:
                        signalType = SignalType.BathyStandard;
                        break;
                    // Int always goes out as Low_Ext here, whereas
                    // TranslateBandTypeToFrequencyBand gives Low_Ext only for the OBC and LRT
                    // beacon types.
                    case BandType.Int:
                        signalType = SignalType.IrPinger2_0;
                        frequencyType = Frequency_Band.Low_Ext;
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
            Frequency_Band frequencyType = Frequency_Band.Low;
            try
            {
                switch (bandType)
                {
                    // Standard yields None here, while the SignalType overload reports Low for the
                    // same band.
                    case BandType.Standard:
                        frequencyType = Frequency_Band.None;
                        break;
                    case BandType.Bsa:
                        frequencyType = Frequency_Band.Low;
                        break;
                    case BandType.Ais:
                        frequencyType = Frequency_Band.Low;
                        break;
                    case BandType.IrsStandard:
                        frequencyType = Frequency_Band.Low;
                        break;
                    case BandType.BogieStandby:
                        frequencyType = Frequency_Band.Low;
                        break;
                    case BandType.IrsStandby:
                        frequencyType = Frequency_Band.Low;
                        break;
                    case BandType.BogieStandard:
                        frequencyType = Frequency_Band.Low;
                        break;
                    case BandType.Short:
                        frequencyType = Frequency_Band.Low;
                        break;
                    // These T variants give High, matching the out band the SignalType overload
                    // sets for them.
                    case BandType.IrsStandbyT:
                        frequencyType = Frequency_Band.High;
                        break;
                    case BandType.BogieStandardT:
                        frequencyType = Frequency_Band.High;
                        break;
                    case BandType.BathyStandard:
                        frequencyType = Frequency_Band.Low;
                        break;
                    case BandType.Int:
                        // The check compares exact Type objects, so a type derived from OBC or
                        // LRT, or a null beaconType, gets Low.
                        if ((beaconType == typeof(OBC)) || (beaconType == typeof(LRT)))
                        {
                            frequencyType = Frequency_Band.Low_Ext;
                        }
                        else
                        {
                            frequencyType = Frequency_Band.Low;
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
