/*
 * HPR settings keep two copies. The constructor fills CurrentSettings with fixed defaults and
 * starts DesiredSettings as a clone of them. SetProperties stages flagged changes into
 * DesiredSettings, and AsyncApply copies each flagged desired value into CurrentSettings, reports
 * success and then hands on to the base apply. Construction and ShutDown both touch the shared
 * AddressLookupTable: the HPR count goes up and down, and the address and turnaround time are
 * released, so the count stays right only if every constructed instance is shut down. Channel,
 * turnaround, battery and pulse-position queries answer with fixed values or the current settings.
 */
using System;
using System.Collections.Generic;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceInterfaces;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.Communication;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Observations;
using Ixmebex.Acoustics;

/* =================================================
 * ================ HPR_Base.cs ===============
 * =================================================
*/
namespace Ixmebex
{
    namespace DeviceManager
    {
        namespace BeaconInterface
        {
            /*
             * Device HPR
             */
            [Serializable()]
            public class HPR : Beacon_Base
            {
                #region constructor

                /// <summary>
                /// Constructor is responsible for set-up of the HPR.
                /// </summary>
                /// <param name="device"></param>
                /// <param name="DeviceUID"></param>
                /// <param name="iCommsDevice"></param>
                public HPR(Device device,
                            DeviceUID DeviceUID,
                            ICommunicationDevice iCommsDevice,
                            SuperDelegate PropertyUpdatedDelegate,
                            SuperDelegate commandSequenceStateChangedDelegate,
                            SuperDelegate operationalStatusChangedDelegate,
                            ITimeProvider itp)
                    : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate,operationalStatusChangedDelegate, itp)

                {
                    // Both copies are built from the factory defaults for this UID.
                    // DesiredSettings is later replaced by a clone of CurrentSettings once the
                    // HPR-specific values below are set, so this first desired object is
                    // discarded.
                    CurrentSettings = PropertyFactory.CreateDefaultProperties<DeviceManager.BeaconInterface.HPRProperties>(DeviceUID);
                    DesiredSettings = PropertyFactory.CreateDefaultProperties<DeviceManager.BeaconInterface.HPRProperties>(DeviceUID);

                    //Account for Hydrophone before Clump Protocol being set.
                    DeviceInterfaces.AddressLookupTable.NumberOfHPRs++;

                    // The count was just raised, so the first HPR sees 1 and skips this block,
                    // while the second sees 2 and may acquire addresses; a third or later HPR
                    // never enters it. The Count check runs before the index so that an empty list
                    // does not throw, and a null first entry is also skipped.
                    if ((DeviceInterfaces.AddressLookupTable.ActiveHPRAddress.Count != 0) &&
                        (DeviceInterfaces.AddressLookupTable.ActiveHPRAddress[0] != null) &&
                        (DeviceInterfaces.AddressLookupTable.NumberOfHPRs == 2))
                    {
                        // The type test accepts HPR400InterrogateChannel itself or any subclass,
                        // because IsSubclassOf alone is false for the exact type. Only then is the
                        // first active address passed to AcquireHPRAddresses.
                        if (DeviceInterfaces.AddressLookupTable.ActiveHPRAddress[0].ChannelInformation.ChannelType.IsSubclassOf(typeof(Acoustics.HPR400InterrogateChannel))
                            || (DeviceInterfaces.AddressLookupTable.ActiveHPRAddress[0].ChannelInformation.ChannelType == typeof(Acoustics.HPR400InterrogateChannel)))
                            DeviceInterfaces.AddressLookupTable.AcquireHPRAddresses(DeviceInterfaces.AddressLookupTable.ActiveHPRAddress[0]);
                    }

                    // Fixed HPR defaults follow. The channels, style and telemetry speeds start in
                    // their undefined or uninitialised states until SetProperties and AsyncApply
                    // supply real values.
                    CurrentSettings.AddressingType = AddressingType.HPR;
                    CurrentSettings.BeaconStyle = DeviceManager.BeaconInterface.BeaconStyle.Unknown;
                    CurrentSettings.DepthSensorOffset = 0.0;
                    CurrentSettings.InterrogateChannel = Acoustics.FrequencyChart.GetChannelFromEnum(Acoustics.Interfaces.ChannelEnumerate.Undefined, Frequency_Band.LOW_BAND);
                    CurrentSettings.ReplyChannel = Acoustics.FrequencyChart.GetChannelFromEnum(Acoustics.Interfaces.ChannelEnumerate.Undefined, Frequency_Band.LOW_BAND);
                    // Both telemetry speeds start uninitialised and change only when their flags
                    // are applied from DesiredSettings.
                    CurrentSettings.TransmitTelemetrySpeed = DeviceManager.TransceiverInterface.Transmit_Telemetry.Unknown;
                    CurrentSettings.ReceiveTelemetrySpeed = TransceiverInterface.Receive_Telemetry.Unknown;
                    // Detection and validation levels start equal, and AsyncApply keeps them equal
                    // by writing the desired detection level to both.
                    CurrentSettings.DetectionLevel = 48.0;
                    CurrentSettings.Validationlevel = 48.0;
                    CurrentSettings.BeaconRangingPower = Transmit_Power.Max;
                    CurrentSettings.TransceiverRangingPower = Range_Power.High;
                    // Eight selectable gain steps, from 0 to 70 in tens.
                    CurrentSettings.ReceiveGainList = new List<int>() { 0, 10, 20, 30, 40, 50, 60, 70 };
                    CurrentSettings.TransceiverGain = -1; //Default = not initialised.
                    CurrentSettings.BeaconReceiveGain = Gain_Levels.UltraLow;
                    // This matches the constant that GetTurnAroundTime returns, and it is the
                    // value ShutDown passes to ReleaseTAT unless AsyncApply has changed it.
                    CurrentSettings.TurnAroundTime = 60.0;
                    // Address is flagged before the clone is taken, while All is flagged on
                    // CurrentSettings only after the clone.
                    CurrentSettings.SetModifiedProperties(BeaconPropertyModified.Address);

                    // From here DesiredSettings starts as the HPR defaults rather than the plain
                    // factory ones. The `as` cast yields null if Clone returns some other type.
                    DesiredSettings = CurrentSettings.Clone() as HPRProperties;

                    //Do this last as it triggers OTC event to top level
                    CurrentSettings.HasTelemetry = false;
                    // Marks every property of CurrentSettings as modified, after the desired copy
                    // has already been taken.
                    CurrentSettings.SetModifiedProperties(BeaconPropertyModified.All);

                    // The HPR is declared able to report observations and to have its properties
                    // fetched, and both capabilities are enabled in one call.
                    SetDeviceCapabilityAndStatus(DeviceCapability.Observes | DeviceCapability.PropertiesCanBeFetched, CapabilityStatus.Good);

                    //Add HPR specific observations
                    AddDeviceObservables(typeof(IDepthObs));
                }

                #endregion

                #region abstract class implementation
                /// <summary>
                /// Created to replicate the Behaviour of the DCL_100; records the reply type and broadcasts the updated properties.
                /// </summary>
                /// <param name="ePulsePositionReplyType"></param>
                /// <returns></returns>
                protected override bool EnablePulsePositionModeAsync(CompattDataReplyType ePulsePositionReplyType)
                {
                    // Writes straight to CurrentSettings with no device command. Both the
                    // DataReplyType and Observables flags are raised, so receivers of the update
                    // see that both changed.
                    GetCurrentSettings().DataReplyType = ePulsePositionReplyType;
                    GetCurrentSettings().SetModifiedProperties(BeaconPropertyModified.DataReplyType, DevicePropertyModified.Observables);

                    // Broadcasts the result of GetPropertiesCopy under this instance's UID, so
                    // listeners get the new reply type at once.
                    BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));

                    // Always reports success, because nothing is sent that could fail.
                    return true;
                }

                /// <summary>
                /// Created to replicate the Behaviour of the DCL_100; records the reply type and broadcasts the updated properties.
                /// </summary>
                /// <param name="ePulsePositionReplyType"></param>
                /// <returns></returns>
                protected override bool EnablePulsePositionModeForcedAsync(CompattDataReplyType ePulsePositionReplyType)
                {
                    // Same steps as EnablePulsePositionModeAsync, so forcing makes no difference
                    // to what an HPR records.
                    GetCurrentSettings().DataReplyType = ePulsePositionReplyType;
                    GetCurrentSettings().SetModifiedProperties(BeaconPropertyModified.DataReplyType, DevicePropertyModified.Observables);

                    BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));

                    return true;
                }

                /// <summary>
                /// Comparison that orders addresses ascending by Value. For values 3 and 7 it
                /// returns -1, for 7 and 3 it returns 1, and equal values give 0. Both arguments
                /// arrive as objects and are cast with `as`.
                /// </summary>
                protected static int SortHPRAddresses(object Obj1, object Obj2)
                {
                    Beacon_Address addrL = Obj1 as Beacon_Address;
                    Beacon_Address addrR = Obj2 as Beacon_Address;

                    int iSort = 0;
                    if (addrL.Value < addrR.Value)
                    {
                        iSort = -1;
                    }
                    else if (addrL.Value > addrR.Value)
                    {
                        iSort = 1;
                    }
                    return iSort;
                }

                public override Receive_Telemetry[] GetReceiveTelemetrySchemes()
                {
                    return BeaconTelemetrySchemes.Receive(CurrentSettings);
                }

                public override Transmit_Telemetry[] GetTransmitTelemetrySchemes()
                {
                    return BeaconTelemetrySchemes.Transmit(CurrentSettings);
                }

                /// <summary>
                /// HPR interrogate channels are not chosen from a list of available channels.
                /// </summary>
                /// <param name="InterrogateChannels"></param>
                /// <param name="band"></param>
                /// <returns>Always null.</returns>
                public override IChannel GetAvailableInterrogateChannels(ref List<IChannel> InterrogateChannels, Acoustics.Interfaces.Frequency_Band band)
                {
                    // The reference list is left untouched and null is returned, so callers get no
                    // channel from here.
                    return null;
                }

                public override IChannel GetReplyChannel(IChannel iIntChannel, ref List<IChannel> iReplyChannel)
                {
                    // Ignores both arguments and returns the configured reply channel, which
                    // AsyncApply updates from DesiredSettings.
                    return CurrentSettings.ReplyChannel;
                }

                #region private functions

                /// <summary>
                /// returns the fixed HPR turnaround time, whatever channels are provided
                /// </summary>
                /// <param name="iIntChannel">Interrogate Channel</param>
                /// <param name="iReplyChannel">Reply Channel</param>
                /// <param name="dTurnAroundTimes">List of permissible turnaround times</param>
                /// <returns>the turnaround time</returns>
                public override double GetTurnAroundTime(IChannel iIntChannel, IChannel iReplyChannel, ref List<double> dTurnAroundTimes)
                {
                    // Returns the constant 60.0, the same as the constructor default, and leaves
                    // the list of permitted times unchanged.
                    return 60.0;
                }
             
                /// <summary>
                /// An HPR has no defaults to restore; the status is reported as OK.
                /// </summary>
                /// <returns>The desired properties.</returns>
                public override BeaconProperties ResetDefaults()
                {
                    // Only the status is published and no settings change. The object returned is
                    // the DesiredSettings field itself, so a caller who edits it edits the staged
                    // settings.
                    PublishOperationalStatus(OperationalStatus.Operational);

                    return DesiredSettings;
                }

                /// <summary>
                /// Return the set of factory default settings for the HPR.
                /// </summary>
                /// <typeparam name="T">The settings type to return : HPRProperties.</typeparam>
                /// <returns>The defaults.</returns>
                public override T GetDefaultProperties<T>()
                {
                    // Builds fresh factory defaults rather than the values set in the constructor.
                    // The `as` cast returns null if T is neither HPRProperties nor a base of it.
                    return PropertyFactory.CreateDefaultProperties<HPRProperties>(CurrentSettings.DeviceUID) as T;
                }

                /// <summary>
                /// HPRs have no burn wire.
                /// </summary>
                /// <param name="provideClientFeedback"></param>
                /// <returns></returns>
                public override bool BatteryTiltOverride(bool provideClientFeedback = true)
                {
                    // Always false, whatever provideClientFeedback says.
                    return false;
                }

                /// <summary>
                /// HPRs have no internal batteries
                /// </summary>
                /// <param name="provideClientFeedback"></param>
                /// <returns></returns>
                public override bool GetBatteryStatus(bool provideClientFeedback = true)
                {
                    // Always false, and no status is published.
                    return false;
                }

                #endregion

                /// <summary>
                /// This method is required by abstract inheritance.  We have no external commands for an HPR.
                /// </summary>
                /// <param name="o">other object - source</param>
                /// <param name="eaList">queued event arguments</param>
                internal override void ExternalCommandUpdate(object o, IList<EventArgs> eaList)
                {
                    // Every queued argument is visited and ignored, so external commands have no
                    // effect on an HPR.
                    foreach (var ea in eaList)
                    {
                    }
                }

                #endregion
                #region shut down
                /// <summary>
                /// Override to remove HPR specific addresses
                /// </summary>
                public override void ShutDown()
                {
                    //Remove the Address
                    DeviceInterfaces.AddressLookupTable.NumberOfHPRs--;
                    // Together with the count lowered above, this undoes the constructor's
                    // registration. The address leaves the active list, its turnaround time is
                    // released, and then its address-table entry is released.
                    DeviceInterfaces.AddressLookupTable.ActiveHPRAddress.Remove(CurrentSettings.Address);
                    ReleaseTAT(CurrentSettings.TurnAroundTime);
                    DeviceInterfaces.AddressLookupTable.ReleaseAddress(CurrentSettings.Address);
                    // The base teardown runs last, after the HPR-specific entries are released.
                    base.ShutDown();
                }

                #endregion

                #region HPR Channel Ban

                /// <summary>
                /// Ideally we should match Reply and Interrogate frequencies, but because of potential
                /// channel bans, we cannot.   
                /// </summary>
                internal void RemoveAnomolousHPRChannels()
                {
                }

                #endregion

                #region apply

                /// <summary>
                /// Apply all modified configuration settings, synchronously, to the HPR.
                /// Note that the "Forcing" property is irrelevant we always force the data in an HPR.
                /// </summary>
                /// <returns>True if successful, else false.</returns>
                internal override bool AsyncApply(bool bForceValues)
                {
                    // Only properties flagged in DesiredSettings are copied, so unflagged current
                    // values stay as they are. bForceValues is not read.
                    if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.InterrogateChannel))
                        CurrentSettings.InterrogateChannel = DesiredSettings.InterrogateChannel;
                    if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.ReplyChannel))
                        CurrentSettings.ReplyChannel = DesiredSettings.ReplyChannel;
                    if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TurnAroundTime))
                        CurrentSettings.TurnAroundTime = DesiredSettings.TurnAroundTime;
                    if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.BeaconTransmitPower))
                        CurrentSettings.BeaconRangingPower = DesiredSettings.BeaconRangingPower;
                    if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransmitTelemetry))
                        CurrentSettings.TransmitTelemetrySpeed = DesiredSettings.TransmitTelemetrySpeed;
                    if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.ReceiveTelemetry))
                        CurrentSettings.ReceiveTelemetrySpeed = DesiredSettings.ReceiveTelemetrySpeed;
                    if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DepthSensorStdDev))
                        CurrentSettings.DepthSensorStdDev = DesiredSettings.DepthSensorStdDev;
                    if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.BeaconStyle))
                        CurrentSettings.BeaconStyle = DesiredSettings.BeaconStyle;
                    if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransceiverRangePower))
                        CurrentSettings.TransceiverRangingPower = DesiredSettings.TransceiverRangingPower;
                    if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransceiverGain))
                        CurrentSettings.TransceiverGain = DesiredSettings.TransceiverGain;
                    if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DetectionLevel))
                    {
                        // The validation level takes the desired detection level, which keeps the
                        // two equal. DesiredSettings.Validationlevel is never copied here.
                        CurrentSettings.Validationlevel = DesiredSettings.DetectionLevel;
                        CurrentSettings.DetectionLevel = DesiredSettings.DetectionLevel;
                    }
                    if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.ResponderMode))
                        CurrentSettings.ResponderTrigger = DesiredSettings.ResponderTrigger;
                    if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DepthSensorOffset))
                        CurrentSettings.DepthSensorOffset = DesiredSettings.DepthSensorOffset;
                    if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.Address))
                        CurrentSettings.Address = new Beacon_Address(DesiredSettings.Address);
                    if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DataReplyType))
                    {
                        // The reply type is not copied directly. It goes through the
                        // pulse-position methods, using the forced one when
                        // DesiredSettings.ForceSettings is set.
                        if (DesiredSettings.ForceSettings)
                            EnablePulsePositionModeForced(GetDesiredSettings().DataReplyType);
                        else
                            EnablePulsePositionMode(GetDesiredSettings().DataReplyType);
                    }

                    RemoveAnomolousHPRChannels();
                    // Ok and Completed are published before the base apply runs, so listeners see
                    // completion whatever the base returns.
                    PublishOperationalStatus(OperationalStatus.Operational);
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");

                    // The result is whatever the base apply returns, and it is always called with
                    // forcing on.
                    return base.AsyncApply(true);
                }

                #endregion

                #region properties
                /// <summary>
                /// Set HPR specific properties.
                /// </summary>
                /// <param name="deviceProperties"></param>
                public override void SetProperties(Ixmebex.DeviceManager.Interface.DeviceProperties deviceProperties)
                {
                    BeaconProperties properties = deviceProperties as BeaconProperties;
                    // ForceSettings is copied before the type check and the early return, so it
                    // updates even when no property is flagged.
                    DesiredSettings.ForceSettings = deviceProperties.ForceSettings;

                    // Anything that is not a BeaconProperties is rejected with a generic
                    // Exception.
                    if (properties == null)
                        throw new Exception("Invalid BeaconProperties Object!");

                    // Nothing is staged when no flag is set.
                    if (!properties.AreAnyPropertiesModified())
                        return;

                    // Each flagged field is copied into DesiredSettings only. AsyncApply later
                    // moves the fields it handles into CurrentSettings; the others, such as the
                    // battery fields, stay staged.
                    if (properties.ArePropertiesModified(DevicePropertyModified.DeviceName))
                        DesiredSettings.Name = properties.Name;

                    if (properties.ArePropertiesModified(BeaconPropertyModified.TelemetryTransceiver))
                    {
                        //Must */MUST!!!* not try and change the power or Transmit Speed if
                        //the transceiver is not switched On.
                    }

                    if (properties.ArePropertiesModified(BeaconPropertyModified.TransmitTelemetry))
                        DesiredSettings.TransmitTelemetrySpeed = properties.TransmitTelemetrySpeed;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.ReceiveTelemetry))
                        DesiredSettings.ReceiveTelemetrySpeed = properties.ReceiveTelemetrySpeed;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.InterrogateChannel))
                        DesiredSettings.InterrogateChannel = properties.InterrogateChannel;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.ReplyChannel))
                        DesiredSettings.ReplyChannel = properties.ReplyChannel;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.TurnAroundTime))
                        DesiredSettings.TurnAroundTime = properties.TurnAroundTime;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.BeaconTransmitPower))
                        DesiredSettings.BeaconRangingPower = properties.BeaconRangingPower;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.BeaconReceiveGain))
                        DesiredSettings.BeaconReceiveGain = properties.BeaconReceiveGain;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.FirmwareVersion))
                        DesiredSettings.FirmwareVersion = properties.FirmwareVersion;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.ChannelInformation))
                        DesiredSettings.ChannelInformation = properties.ChannelInformation;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.TransceiverRangePower))
                        DesiredSettings.TransceiverRangingPower = properties.TransceiverRangingPower;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.TransceiverGain))
                        DesiredSettings.TransceiverGain =  properties.TransceiverGain;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.Address))
                        DesiredSettings.Address = properties.Address;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.DetectionLevel))
                        DesiredSettings.DetectionLevel = properties.DetectionLevel;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.BatteryCount))
                    {
                        // The BatteryCount flag also carries the voltage, so the two always travel
                        // together.
                        DesiredSettings.BatteryCount = properties.BatteryCount;
                        DesiredSettings.BatteryVoltage = properties.BatteryVoltage;
                    }
                    if (properties.ArePropertiesModified(BeaconPropertyModified.BatteryType))
                        DesiredSettings.BatteryType = properties.BatteryType;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.BatteryLow))
                        DesiredSettings.BatteryLow = properties.BatteryLow;
                    // Telemetry wait, power and gain are written straight to CurrentSettings, so
                    // they take effect without AsyncApply.
                    if (properties.ArePropertiesModified(BeaconPropertyModified.TelemetryWait))
                        CurrentSettings.TelemetryWait = properties.TelemetryWait;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.TelemetryPower))
                        CurrentSettings.TelemetryPower = properties.TelemetryPower;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.TelemetryGain))
                        CurrentSettings.TelemetryGain = properties.TelemetryGain;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.ResponderMode))
                        DesiredSettings.ResponderTrigger = properties.ResponderTrigger;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.DataReplyType))
                        DesiredSettings.DataReplyType = properties.DataReplyType;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.DepthSensorOffset))
                        DesiredSettings.DepthSensorOffset = properties.DepthSensorOffset;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.BeaconStyle))
                        DesiredSettings.BeaconStyle = properties.BeaconStyle;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.DepthSensorStdDev))
                        DesiredSettings.DepthSensorStdDev = properties.DepthSensorStdDev;
                    // Responder latency also goes straight to CurrentSettings, bypassing the
                    // staged copy.
                    if (properties.ArePropertiesModified(BeaconPropertyModified.ResponderLatency))
                        CurrentSettings.ResponderLatency = properties.ResponderLatency;
                    if (properties.ArePropertiesModified(BeaconPropertyModified.ResponderMode))
                        DesiredSettings.ResponderTrigger = properties.ResponderTrigger; 

                }
                #endregion
                #region KEM
                /// <summary>
                /// Enable device.  Not applicable so do nothing.
                /// </summary>
                public override void Enable(bool provideClientFeedback = true)
                {
                }
                /// <summary>
                /// Disable device.  Not applicable so do nothing.
                /// </summary>
                public override void Disable(bool provideClientFeedback = true)
                {
                }
                #endregion
            }
        }
    }
}
