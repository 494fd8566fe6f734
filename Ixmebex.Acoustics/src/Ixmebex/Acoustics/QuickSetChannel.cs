/*
 * Defines three MF-band quick-set interrogate channels. Each holds an address, a turn-around time
 * and a reply channel on top of its wideband family settings. Their constructors store these
 * values and then set the signal type, which overrides the base constructor's choice. The three
 * differ only in signal type and in GetTurnAroundTime: only the WSM channel replaces the stored
 * time in responder mode.
 */
using System;
using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Acoustics
{
    /// <summary>
    /// A wideband channel that can be used for setting up the rigs DNT size performing range calculations that will be used to determine a transponders 
    /// turn around time and allocated settings for range.  This DNT size will be passed back to the Project Client and makes range calculations easier and
    /// more consistent, specially across Projects.
    /// </summary>
    [Serializable()]
    public class WSMQuickSetChannel : WidebandCommonInterrogateChannel, IQuickSetChannel
    {
        public int Address { get; set; }
        public double TurnAroundTime { get; set; }
        /// <summary>
        /// Stored as given without a check, so it may be null.
        /// </summary>
        public IChannel ReplyChannel { get; set; }

        public WSMQuickSetChannel(int nAddress
                                 , ChannelEnumerate eChannelID
                                 , int nChannelNum
                                 , int nFamily
                                 , double dTAT
                                 , IChannel iReplyChannel)
                                : base(eChannelID, nChannelNum, nFamily, Frequency_Band.MF)
        {
            Address = nAddress;
            TurnAroundTime = dTAT;
            ReplyChannel = iReplyChannel;
            m_eSignalType = SignalType.WSM;
            m_frequencyBand = Frequency_Band.MF;
        }

        /// <summary>
        /// In responder mode, a fixed 125 is returned in place of the stored TurnAroundTime.
        /// </summary>
        public double GetTurnAroundTime(bool bResponderMode)
        {
            double turnAroundTime = TurnAroundTime;
            if (bResponderMode)
            {
                turnAroundTime = 125;
            }
            return turnAroundTime;
        }
   }
}

namespace Ixmebex.Acoustics
{
    /// <summary>
    /// Interrogate channel of a WSM6 band split system used when setting up a new vehicle.  The DNT Size is set and passed back up to the PPC to automatically
    /// set the DNT that will be passed down to the vehicle and used when performing range calculations.  
    /// </summary>
    [Serializable()]
    public class WSM6QuickSetChannel : WidebandCommonInterrogateChannel, IQuickSetChannel
    {
        public int Address { get; set; }
        public double TurnAroundTime { get; set; }
        public IChannel ReplyChannel { get; set; }

        public WSM6QuickSetChannel(int nAddress
                                      , ChannelEnumerate eChannelID
                                      , int nChannelNum
                                      , int nFamily
                                      , double dTAT
                                      , IChannel iReplyChannel)
                                : base(eChannelID, nChannelNum, nFamily, Frequency_Band.MF)
        {
            Address = nAddress;
            TurnAroundTime = dTAT;
            ReplyChannel = iReplyChannel;
            // The band is not set here; it comes from the MF value passed to the base constructor.
            m_eSignalType = SignalType.WSM6;
        }

        /// <summary>
        /// The responder-mode flag is ignored, and the stored time is always returned.
        /// </summary>
        public double GetTurnAroundTime(bool bResponderMode)
        {
            return TurnAroundTime;
        }
    }
}


namespace Ixmebex.Acoustics
{
    /// <summary>
    /// Interrogate channel of a DPT band split system used when setting up a new vehicle.  The DNT Size is set and passed back up to the PPC to automatically
    /// set the DNT that will be passed down to the vehicle and used when performing range calculations.  
    /// </summary>
    [Serializable()]
    public class DPTQuickSetChannel : WidebandCommonInterrogateChannel, IQuickSetChannel
    {
        public int Address { get; set; }
        public double TurnAroundTime { get; set; }
        public IChannel ReplyChannel { get; set; }

        public DPTQuickSetChannel(int nAddress
                                  , ChannelEnumerate eChannelID
                                  , int nChannelNum
                                  , int nFamily
                                  , double dTAT
                                  , IChannel iReplyChannel)
                                : base(eChannelID, nChannelNum, nFamily, Frequency_Band.MF)
        {
            Address = nAddress;
            TurnAroundTime = dTAT;
            ReplyChannel = iReplyChannel;
            // Uses the same WSM signal type as WSMQuickSetChannel.
            m_eSignalType = SignalType.WSM;
        }

        /// <summary>
        /// Ignores the responder-mode flag, as the WSM6 channel does.
        /// </summary>
        public double GetTurnAroundTime(bool bResponderMode)
        {
            return TurnAroundTime;
        }
    }
}
