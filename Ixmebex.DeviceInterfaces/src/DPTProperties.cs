/*
 * Describes a beacon with receiver modes, power levels, timing waits, telemetry scheme lists and
 * channel pairings built per address from the wideband channel tables. Each settable value starts
 * at a sentinel (Unknown, double.MinValue or false), and the copy constructor carries every one
 * across so Clone keeps them. Channel information depends only on the address and this beacon's
 * FrequencyBand: common interrogate channels are paired with address-specific replies, and
 * address-specific interrogate channels with common replies. Compatibility rests on whether the
 * transceiver reports current settings while this beacon has no telemetry.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;

[Serializable()]
public class DPTProperties : BeaconProperties
{
    #region Private Members

    /// <summary>
    /// These fields are copied one by one in the copy constructor, so a new field must be added
    /// there too or Clone will drop it.
    /// </summary>
    private bool m_bEightChannelReceiverFitted;
    private bool m_bJitterSupressionEnabled;
    private bool m_bLowPowerTransmit;
    private string m_sFirmwareversion = string.Empty;
    private Reply_Mode m_ReplyMode = Reply_Mode.Unknown;
    private Power_Levels m_TotalPowerLevel = Power_Levels.Unknown;
    private Power_Levels m_LBLPowerLevel = Power_Levels.Unknown;
    private Power_Levels m_USBLPowerLevel = Power_Levels.Unknown;
    private Power_Levels m_StartPowerLevel = Power_Levels.Unknown;
    private Power_Levels m_JitterSupressionPowerLevel = Power_Levels.Unknown;
    /// <summary>
    /// double.MinValue marks a wait that has not been set.
    /// </summary>
    private double m_dWaitBeforeTransmission = double.MinValue;
    private double m_dWaitDuringReception = double.MinValue;
    private double m_dWaitDuringCycle = double.MinValue;
    private Receiver_Mode m_bCommonInterrogateReceiverEnabled = Receiver_Mode.Unknown;
    private Receiver_Mode m_bIndividualInterrogateReceiverEnabled = Receiver_Mode.Unknown;
    private Receiver_Mode m_bHPRReceiverEnabled = Receiver_Mode.Unknown;

    #endregion

    #region Construction

    //---------------------------------------------------------------------------
    /// <summary>
    /// Constructor
    /// </summary>
    public DPTProperties()
    {
        // Remove warning. This should never be necessary, but the MAMII beacon types derive from DPT
        Generation = DeviceGeneration.Five;
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// Copy constructor
    /// </summary>
    /// <param name="properties"></param>
    public DPTProperties(DPTProperties properties) : base(properties)
    {
        // A null source is still passed to the base constructor, and the fields below then stay at
        // their defaults.
        if (properties != null)
        {
            m_bEightChannelReceiverFitted                   = properties.m_bEightChannelReceiverFitted;
            m_bJitterSupressionEnabled                      = properties.m_bJitterSupressionEnabled;
            m_bLowPowerTransmit                             = properties.m_bLowPowerTransmit;
            m_sFirmwareversion                              = properties.m_sFirmwareversion;
            m_ReplyMode                                     = properties.m_ReplyMode;
            m_TotalPowerLevel                               = properties.m_TotalPowerLevel;
            m_LBLPowerLevel                                 = properties.m_LBLPowerLevel;
            m_USBLPowerLevel                                = properties.m_USBLPowerLevel;
            m_StartPowerLevel                               = properties.m_StartPowerLevel;
            m_JitterSupressionPowerLevel                    = properties.m_JitterSupressionPowerLevel;
            m_dWaitBeforeTransmission                       = properties.m_dWaitBeforeTransmission;
            m_dWaitDuringReception                          = properties.m_dWaitDuringReception;
            m_dWaitDuringCycle                              = properties.m_dWaitDuringCycle;
            m_bCommonInterrogateReceiverEnabled             = properties.m_bCommonInterrogateReceiverEnabled;
            m_bIndividualInterrogateReceiverEnabled         = properties.m_bIndividualInterrogateReceiverEnabled;
            m_bHPRReceiverEnabled                           = properties.m_bHPRReceiverEnabled;
        }
    }
    #endregion Construction

    #region DeviceProperties

    /// <summary>
    /// A derived instance that does not override Clone gets a DPTProperties back;
    /// GyroCompatt5Properties overrides it.
    /// </summary>
    public override DeviceProperties Clone()
    {
        return new DPTProperties(this);
    }

    #endregion

    #region DPTProperties

    /// <summary>
    /// CIFReceiverEnabled, IIFReceiverEnabled and HPRReceiverEnabled are plain accessors over enum
    /// fields that start at Receiver_Mode.Unknown, and nothing here validates the values.
    /// </summary>
    public Receiver_Mode CIFReceiverEnabled
    {
        get { return m_bCommonInterrogateReceiverEnabled; }
        set { m_bCommonInterrogateReceiverEnabled = value; }
    }

    public Receiver_Mode IIFReceiverEnabled
    {
        get { return m_bIndividualInterrogateReceiverEnabled; }
        set { m_bIndividualInterrogateReceiverEnabled = value; }
    }

    public Receiver_Mode HPRReceiverEnabled
    {
        get { return m_bHPRReceiverEnabled; }
        set { m_bHPRReceiverEnabled = value; }
    }

    /// <summary>
    /// Assigns only when the value differs, which stores the same result as a plain assignment; no
    /// other state is touched.
    /// </summary>
    public double WaitBeforeTransmission
    {
        get { return m_dWaitBeforeTransmission; }
        set
        {
            if (m_dWaitBeforeTransmission != value)
            {
                m_dWaitBeforeTransmission = value;
            }
        }
    }

    public double WaitDuringReception
    {
        get { return m_dWaitDuringReception; }
        set { m_dWaitDuringReception = value; }
    }

    public double WaitDuringCycle
    {
        get { return m_dWaitDuringCycle; }
        set { m_dWaitDuringCycle = value; }
    }

    /// <summary>
    /// The bool settings default to false, which is also what an unset value reads as.
    /// </summary>
    public bool EightChannelReceiver
    {
        get { return m_bEightChannelReceiverFitted; }
        set { m_bEightChannelReceiverFitted = value; }
    }

    public bool JitterSupression
    {
        get { return m_bJitterSupressionEnabled; }
        set { m_bJitterSupressionEnabled = value; }
    }

    public bool LowPowerTransmit
    {
        get { return m_bLowPowerTransmit; }
        set { m_bLowPowerTransmit = value; }
    }

    /// <summary>
    /// The power properties store any level given and read Power_Levels.Unknown until set.
    /// </summary>
    public Power_Levels TotalPower
    {
        get { return m_TotalPowerLevel; }
        set { m_TotalPowerLevel = value; }
    }

    public Power_Levels LBLPower
    {
        get { return m_LBLPowerLevel; }
        set { m_LBLPowerLevel = value; }
    }

    public Power_Levels USBLPower
    {
        get { return m_USBLPowerLevel; }
        set { m_USBLPowerLevel = value; }
    }

    public Power_Levels StartPower
    {
        get { return m_StartPowerLevel; }
        set { m_StartPowerLevel = value; }
    }

    public Power_Levels JitterSupressionPower
    {
        get { return m_JitterSupressionPowerLevel; }
        set { m_JitterSupressionPowerLevel = value; }
    }

    /// <summary>
    /// Starts at Reply_Mode.Unknown and is copied by the copy constructor like the other settings.
    /// </summary>
    public Reply_Mode Replymode
    {
        get { return m_ReplyMode; }
        set { m_ReplyMode = value; }
    }

    #endregion //DPTProperties

    #region BeaconProperties
    /// <summary>
    /// Offers all five transmit powers, from UltraLow to Max.
    /// </summary>
    public override List<Transmit_Power> GetRangePowerList()
    {
        return new List<Transmit_Power>()
        {
            Transmit_Power.UltraLow,
            Transmit_Power.Low,
            Transmit_Power.Med,
            Transmit_Power.High,
            Transmit_Power.Max
        };
    }
    #endregion //BeaconProperties

    #region BeaconPropertiesBase

    //---------------------------------------------------------------------------
    /// <summary>
    /// Gets the list of Channel information for requested address
    /// </summary>
    /// <param name="nAddress"></param>
    /// <returns></returns>
    public override List<ChannelInformation> GetChannelInfoForAddress(int nAddress, bool bGetFullList = false)
    {
        // Addresses below 101 are raised to 101, e.g. 5 or -3 both look up the channels for
        // address 101; higher addresses pass through unchanged.
        if (nAddress < 101)
        {
            nAddress = 101;
        }

        // Fourteen turnaround choices, 62.5 times 1 through 14, running from 62.5 to 875; every
        // entry built below gets its own copy of the full set.
        List<double> turnaroundTime = new List<double>() { 62.5, 125, 187.5, 250, 312.5, 375, 437.5, 500, 562.5, 625, 687.5, 750, 812.5, 875 };
        List<ChannelInformation> channelInfo = new List<ChannelInformation>();
        // Only wideband common interrogate channels in this beacon's FrequencyBand are gathered.
        List<IChannel> WBEInterrogateChannels = FrequencyChart.GetChannelsOfType(new Type[] { typeof(WidebandCommonInterrogateChannel) }, FrequencyBand);
        
        foreach (IChannel channel in WBEInterrogateChannels)
        {
            ChannelInformation channelInformation = new ChannelInformation();

            // This lookup does not depend on the loop channel, so each qualifying entry receives
            // the same reply channels for the address.
            List<IChannel> replyChannelsForAddress = FrequencyChart.GetChannelsOfTypeAndChannel(typeof(WidebandIndividualReplyChannel), nAddress, FrequencyBand);
            // Channels with ID 1600 or above are skipped, and a non-null but empty reply list
            // still adds an entry with no reply channels.
            if (replyChannelsForAddress != null && channel.ChannelID < 1600)
            {
                channelInformation.InterrogateChannel = channel;
                // ToArray gives each entry its own array, so entries do not share a reply array.
                channelInformation.ReplyChannels = replyChannelsForAddress.ToArray();
                channelInformation.TurnAroundTimes = turnaroundTime.ToArray();
                channelInfo.Add(channelInformation);
            }
        }

        // Entries for address-specific interrogate channels are appended after the common ones, so
        // callers see the common-interrogate pairings first.
        List<IChannel> wideBandInterrogateChannelsForSpecificAddresses = FrequencyChart.GetChannelsOfTypeAndChannel(typeof(WidebandIndividualInterrogateChannel), nAddress, FrequencyBand);

        foreach (IChannel channel in wideBandInterrogateChannelsForSpecificAddresses)
        {
            ChannelInformation channelInformation = new ChannelInformation();
            // Common reply channels are matched by family using the address, with
            // Frequency_Band.Unknown rather than this beacon's band.
            List<IChannel> replyChannels = FrequencyChart.GetChannelsOfTypeAndFamily(typeof(WidebandCommonReplyChannel), nAddress, Frequency_Band.Unknown);
            if (replyChannels != null)
            {
                channelInformation.InterrogateChannel = channel;
                channelInformation.ReplyChannels = replyChannels.ToArray();
                channelInformation.TurnAroundTimes = turnaroundTime.ToArray();
                channelInfo.Add(channelInformation);
            }
        }

        // May be empty when no channel tables match the address; the list is new on every call,
        // unlike the shared static tables of the other beacon types.
        return channelInfo;
    }
    #endregion //BeaconPropertiesBase

    #region ITransceiverBase

    /// <summary>
    /// Both parameters are ignored, and the result is the fixed set of scheme descriptions in this
    /// order, built fresh on each call.
    /// </summary>
    public override string[] GetTransmitTelemetrySchemes(bool bAddTelemetryTrackingSpeeds, bool bOverrideForWidebandE = false)
    {
        return (new List<string>() 
        {
            EnumSupport.GetDescriptionAttributeFromEnumValue(Transmit_Telemetry.PulsePosition), 
            EnumSupport.GetDescriptionAttributeFromEnumValue(Transmit_Telemetry.VerySlow), 
            EnumSupport.GetDescriptionAttributeFromEnumValue(Transmit_Telemetry.Slow),  
            EnumSupport.GetDescriptionAttributeFromEnumValue(Transmit_Telemetry.Medium), 
            EnumSupport.GetDescriptionAttributeFromEnumValue(Transmit_Telemetry.MediumFast), 
            EnumSupport.GetDescriptionAttributeFromEnumValue(Transmit_Telemetry.Fast), 
            EnumSupport.GetDescriptionAttributeFromEnumValue(Transmit_Telemetry.VeryFast), 
            EnumSupport.GetDescriptionAttributeFromEnumValue(Transmit_Telemetry.RPSK)
        }).ToArray();
    }

    /// <summary>
    /// Same fixed approach as the transmit schemes: four descriptions, parameters unused.
    /// </summary>
    public override string[] GetReceiveTelemetrySchemes(bool bAddTelemetryTrackingSpeeds, bool bOverrideForWidebandE = false)
    {
        return (new List<string>()
        {
            EnumSupport.GetDescriptionAttributeFromEnumValue(Receive_Telemetry.Slow), 
            EnumSupport.GetDescriptionAttributeFromEnumValue(Receive_Telemetry.Normal), 
            EnumSupport.GetDescriptionAttributeFromEnumValue(Receive_Telemetry.Fast), 
            EnumSupport.GetDescriptionAttributeFromEnumValue(Receive_Telemetry.RPSK)
        }).ToArray();
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// Can this transceiver be used on a particular instrument.
    /// </summary>
    /// <param name="iTransceiver"></param>
    /// <returns></returns>
    public override bool IsCompatible(ITransceiver iTransceiver)
    {
        // Starts true and becomes false only when the transceiver is non-null, reports current
        // settings, and this beacon's HasTelemetry is false; a null transceiver therefore counts
        // as compatible.
        bool isCompatible = true;

        //SPS200 doesn't define telemetry so if there's no current settings BUT
        //the transceiver does define telemetry then return false.
        if (iTransceiver != null &&
            iTransceiver.GetCurrentSettings() != null &&
            HasTelemetry == false)
            isCompatible = false;

        return isCompatible;
    }

    #endregion ITransceiverBase
}
