/*
 * Models a simple responder on top of Beacon_Base that has no channel queries, battery commands or
 * enable and disable commands of its own. Its settings are NanoBeaconProperties with Nano
 * addressing and mostly placeholder defaults. Changes arrive through SetProperties, which copies
 * into CurrentSettings only the fields whose modified flags are set. Apply then marks the settings
 * fully set when the command mode asks for activation, and reports a finished sequence and normal
 * status without any device exchange. Load rebroadcasts properties after base loading, and
 * ShutDown returns the turnaround time and address before the base shutdown runs.
 */
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.UID;
using Ixmebex.Acoustics;
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.Time;
using System;
using Ixmebex.DeviceManager.Interface;
using System.Xml;
using Ixmebex;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceInterfaces;
using System.Collections.Generic;

/// <summary>
/// An interface class which defines behaviours for Tape's including Compatt's.
/// </summary>
/// 
[Serializable]
public class NanoResponder : Beacon_Base
{
    #region CONSTRUCTOR, DESTRUCTOR

    /// <summary>
    /// Constructor
    /// </summary>
    public NanoResponder( Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice,
            SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate,
            ITimeProvider itp )
        : base( device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp )
    {
        // do not ever assign these beacon properties to the base device properties as they are special
        CurrentSettings  = PropertyFactory.CreateDefaultProperties<NanoBeaconProperties>( DeviceUID );
        // Both settings objects come from the same factory call for NanoBeaconProperties, which
        // GetDefaultProperties below repeats to rebuild defaults.
        DesiredSettings  = PropertyFactory.CreateDefaultProperties<NanoBeaconProperties>( DeviceUID );

        // Nano addressing is set on both the current and the desired settings so that the two
        // agree from the start.
        CurrentSettings.AddressingType = AddressingType.NanoResponder;
        DesiredSettings.AddressingType = AddressingType.NanoResponder;

        // Both channels start as the Unknown channel in the Unknown band. No real interrogate and
        // reply pair exists until SetProperties delivers one under the InterrogateChannel or
        // ReplyChannel flag.
        CurrentSettings.InterrogateChannel   = FrequencyChart.GetChannelFromEnum( Ixmebex.Acoustics.Interfaces.ChannelEnumerate.Unknown, Frequency_Band.Unknown );
        CurrentSettings.ReplyChannel         = FrequencyChart.GetChannelFromEnum( Ixmebex.Acoustics.Interfaces.ChannelEnumerate.Unknown, Frequency_Band.Unknown );
        CurrentSettings.TransmitTelemetrySpeed        = Transmit_Telemetry.Default;
        CurrentSettings.ReceiveTelemetrySpeed         = Receive_Telemetry.Default;

        // Detection and validation levels both start at 48. SetProperties can later change
        // DetectionLevel, but never Validationlevel.
        CurrentSettings.DetectionLevel   = 48;
        CurrentSettings.Validationlevel  = 48;
        // Settings marked not supported still receive fixed values (Disabled, High and -1), so the
        // properties object never leaves them unset.
        CurrentSettings.BeaconRangingPower         = Transmit_Power.Unknown;  // not supported
        CurrentSettings.TransceiverRangingPower    = Range_Power.High;         // not supported
        // Eight selectable gain steps run from 0 to 70 in steps of 10.
        CurrentSettings.ReceiveGainList = new List<int>() { 0, 10, 20, 30, 40, 50, 60, 70 };
        CurrentSettings.TransceiverGain = -1;                                  // not supported
        CurrentSettings.BeaconReceiveGain          = Gain_Levels.Medium;

        CurrentSettings.HasTelemetry = false;

        // The responder trigger defaults to on. SetProperties changes it only when the
        // ResponderMode flag is set.
        CurrentSettings.ResponderTrigger = true;

        CurrentSettings.BeaconStyle = BeaconStyle.Unknown;

        // Flags every property as modified, so the whole default set counts as changed rather than
        // only the fields assigned above.
        CurrentSettings.SetModifiedProperties(DevicePropertyModified.All);
    }

    #endregion CONSTRUCTOR, DESTRUCTOR

    /// <summary>
    /// Initialise the beacon abstract properties; just the important ones for the initial construction.
    /// As device properties change info is propagated to this class and our representative members are updated.
    /// </summary>
    public override bool Load( XmlElement e )
    {
        // The base result is returned unchanged, and both rebroadcasts below still run when
        // loading failed.
        bool success = base.Load( e );
        
        // Be sure to tell listeners that our properties have been updated
        ReBroadcastDeviceProperties();

        // A second notification goes through BeaconPropertiesUpdated, carrying the device instance
        // UID and the result of GetPropertiesCopy.
        BeaconPropertiesUpdated( new DevicePropertyUpdateEventArgs( GetDeviceInstanceUID(), GetPropertiesCopy() ) );

        return success;
    }

    /// <summary>
    /// The turnaround time and address released are whatever CurrentSettings holds at shutdown,
    /// meaning the last values SetProperties wrote. Both are released before base.ShutDown runs.
    /// </summary>
    public override void ShutDown()
    {
        // release our tat
        ReleaseTAT( CurrentSettings.TurnAroundTime );

        AddressLookupTable.ReleaseAddress( CurrentSettings.Address );
        base.ShutDown();
    }

    public override bool Apply()
    {
        // Check Command Mode for activation flag
        CommandMode cm = GetCurrentSettings().CommandMode;
        // HasFlag is true whenever Activate is among the set flags, even alongside others.
        // IsFullySet is only ever set to true here and is never cleared.
        if ( cm.HasFlag(global::CommandMode.Activate) )
        {
            CurrentSettings.IsFullySet = true;
        }

        // Update command sequence and operational status
        PublishCommandSequenceEvent( CommandSequenceState.Finished_OK, "Command sequence complete" );
        PublishOperationalStatus( OperationalStatus.Operational );

        return true;
    }

    #region DEVICE PROPERTIES

    // SetProperties is called when ForceSettings is true. This is ok for specific beacons we only set those properties
    // we know we have and can be set. This may be slightly different for Compatts as necessary
    public override void SetProperties( Ixmebex.DeviceManager.Interface.DeviceProperties deviceProperties )
    {
        // ForceSettings is cleared before any check, so it stays false when the method returns
        // early below.
        BeaconProperties bp = deviceProperties as BeaconProperties;

        CurrentSettings.ForceSettings = false;

        // With no modified flags, nothing is copied, and ForceSettings and CommandMode at the end
        // are not updated either.
        if ( !bp.AreAnyPropertiesModified() )
        {
            return;
        }
        if ( bp.ArePropertiesModified( DevicePropertyModified.DeviceName ) )
        {
            CurrentSettings.Name = bp.Name;
        }
        bp.ArePropertiesModified( BeaconPropertyModified.TelemetryTransceiver );

        if ( bp.ArePropertiesModified( BeaconPropertyModified.TransmitTelemetry ) )
        {
            CurrentSettings.TransmitTelemetrySpeed = bp.TransmitTelemetrySpeed;
        }
        if ( bp.ArePropertiesModified( BeaconPropertyModified.ReceiveTelemetry ) )
        {
            CurrentSettings.ReceiveTelemetrySpeed = bp.ReceiveTelemetrySpeed;
        }
        if ( bp.ArePropertiesModified( BeaconPropertyModified.InterrogateChannel ) )
        {
            CurrentSettings.InterrogateChannel = bp.InterrogateChannel;
            // A Type4QuickSet interrogate channel brings its turnaround time along, even when the
            // TurnAroundTime flag is not set.
            if ( bp.InterrogateChannel is Type4QuickSet )
            {
                CurrentSettings.TurnAroundTime = bp.TurnAroundTime;
            }
        }
        if ( bp.ArePropertiesModified( BeaconPropertyModified.ReplyChannel ) )
        {
            CurrentSettings.ReplyChannel = bp.ReplyChannel;
        }
        // When both flags are set, the turnaround time is written twice with the same value from
        // bp.
        if ( bp.ArePropertiesModified( BeaconPropertyModified.TurnAroundTime ) )
        {
            CurrentSettings.TurnAroundTime = bp.TurnAroundTime;
        }
        if ( bp.ArePropertiesModified( BeaconPropertyModified.BeaconTransmitPower ) )
        {
            CurrentSettings.BeaconRangingPower = bp.BeaconRangingPower;
        }
        if ( bp.ArePropertiesModified( BeaconPropertyModified.BeaconReceiveGain ) )
        {
            CurrentSettings.BeaconReceiveGain = bp.BeaconReceiveGain;
        }
        if ( bp.ArePropertiesModified( BeaconPropertyModified.FirmwareVersion ) )
        {
            CurrentSettings.FirmwareVersion = bp.FirmwareVersion;
        }
        if ( bp.ArePropertiesModified( BeaconPropertyModified.ChannelInformation ) )
        {
            CurrentSettings.ChannelInformation = bp.ChannelInformation;
        }
        if ( bp.ArePropertiesModified( BeaconPropertyModified.TransceiverRangePower ) )
        {
            CurrentSettings.TransceiverRangingPower = bp.TransceiverRangingPower;
        }
        if ( bp.ArePropertiesModified( BeaconPropertyModified.TransceiverGain ) )
        {
            CurrentSettings.TransceiverGain = bp.TransceiverGain;
        }
        if ( bp.ArePropertiesModified( BeaconPropertyModified.Address ) )
        {
            CurrentSettings.Address = bp.Address;
        }
        if ( bp.ArePropertiesModified( BeaconPropertyModified.DetectionLevel ) )
        {
            CurrentSettings.DetectionLevel = bp.DetectionLevel;
        }
        // The BatteryCount flag also carries the battery voltage, which has no flag of its own
        // here.
        if(bp.ArePropertiesModified(BeaconPropertyModified.BatteryCount))
        {
            CurrentSettings.BatteryCount = bp.BatteryCount;
            CurrentSettings.BatteryVoltage = bp.BatteryVoltage;
        }
        if(bp.ArePropertiesModified(BeaconPropertyModified.BatteryType))
        {
            CurrentSettings.BatteryType = bp.BatteryType;
        }
        if(bp.ArePropertiesModified(BeaconPropertyModified.BatteryLow))
        {
            CurrentSettings.BatteryLow = bp.BatteryLow;
        }
        if ( bp.ArePropertiesModified( BeaconPropertyModified.TelemetryWait ) )
        {
            CurrentSettings.TelemetryWait = bp.TelemetryWait;
        }
        if ( bp.ArePropertiesModified( BeaconPropertyModified.TelemetryPower ) )
        {
            CurrentSettings.TelemetryPower = bp.TelemetryPower;
        }
        if ( bp.ArePropertiesModified( BeaconPropertyModified.TelemetryGain ) )
        {
            CurrentSettings.TelemetryGain = bp.TelemetryGain;
        }
        // The ResponderMode flag controls the ResponderTrigger value.
        if(bp.ArePropertiesModified(BeaconPropertyModified.ResponderMode))
        {
            CurrentSettings.ResponderTrigger = bp.ResponderTrigger;
        }
        if(bp.ArePropertiesModified(BeaconPropertyModified.ResponderLatency))
        {
            CurrentSettings.ResponderLatency = bp.ResponderLatency;
        }

        // ForceSettings and CommandMode are copied regardless of flags once any property was
        // modified. This is how Apply sees the caller's activation request.
        CurrentSettings.ForceSettings = bp.ForceSettings;

        CurrentSettings.CommandMode = bp.CommandMode;
    }

    internal override bool AsyncApply( bool bForceValues )
    {
        // The argument is ignored, and values are always forced in the base call.
        return base.AsyncApply( true );
    }

    #endregion DEVICE PROPERTIES

    public override Receive_Telemetry[] GetReceiveTelemetrySchemes()
    {
        return BeaconTelemetrySchemes.Receive(CurrentSettings);
    }

    public override Transmit_Telemetry[] GetTransmitTelemetrySchemes()
    {
        return BeaconTelemetrySchemes.Transmit(CurrentSettings);
    }

    /// <summary>
    /// Channel and turnaround queries return null or 0.0 and leave the ref lists untouched.
    /// </summary>
    public override IChannel GetAvailableInterrogateChannels( ref List<IChannel> InterrogateChannels, Frequency_Band band )
    {
        return null;
    }

    public override IChannel GetReplyChannel( IChannel iIntChannel, ref List<IChannel> iReplyChannel )
    {
        return null;
    }

    public override double GetTurnAroundTime( IChannel iIntChannel, IChannel iReplyChannel, ref List<double> dTurnAroundTimes )
    {
        return 0.0;
    }

    /// <summary>
    /// Nothing is rebuilt here. DesiredSettings is returned as it stands after Normal status is
    /// published.
    /// </summary>
    public override BeaconProperties ResetDefaults()
    {
        PublishOperationalStatus( OperationalStatus.Operational );

        return DesiredSettings;
    }

    /// <summary>
    /// Builds fresh defaults for the current DeviceUID on every call. If T cannot hold
    /// NanoBeaconProperties, "as T" yields null.
    /// </summary>
    public override T GetDefaultProperties<T>()
    {
        return PropertyFactory.CreateDefaultProperties<NanoBeaconProperties>( CurrentSettings.DeviceUID ) as T;
    }

    /// <summary>
    /// No battery override is performed, and the call always returns false.
    /// </summary>
    public override bool BatteryTiltOverride( bool provideClientFeedback = true )
    {
        return false;
    }

    public override void Enable( bool provideClientFeedback = true )
    {
        // Nothing required for NR
    }

    public override void Disable( bool provideClientFeedback = true )
    {
        // Nothing required for NR
    }

    internal override void ExternalCommandUpdate( object sender, System.Collections.Generic.IList<EventArgs> eaList )
    {
        foreach ( EventArgs ea in eaList )
        {
            return;
        }
    }

    /// <summary>
    /// Battery status is never queried, and the call always returns false.
    /// </summary>
    public override bool GetBatteryStatus( bool provideClientFeedback = true )
    {
        return false;
    }
}
