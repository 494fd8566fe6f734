/*
 * Describes an HPR beacon whose channel options come from the frequency chart rather than from its
 * address. GetChannelInfo builds one entry for every HPR300 interrogate channel, then one for
 * every HPR400 interrogate channel, in band FB_V. Each entry replies on its own
 * interrogate channel with a single turnaround time. GetChannelInfoForAddress hands back that same
 * list for any address. Compatibility with a transceiver depends only on the IsPGT flag, which the
 * copy constructor carries over after the base copy.
 */
using System.Collections.Generic;
using System.Linq;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.DeviceManager.BeaconInterface
{
    [System.Serializable]
    public class HPRProperties : BeaconProperties
    {
        /// <summary>
        /// Both chart lookups in GetChannelInfo use this band, so changing it changes every list
        /// the class returns.
        /// </summary>
        private const Frequency_Band NormalBand = Frequency_Band.FB_V;

        private bool m_IsPGT;

        public HPRProperties()
            : base()
        {
            // Only the default constructor sets IsHPR; the copy constructor sets nothing itself
            // but m_IsPGT.
            IsHPR = true;
        }
        public HPRProperties( HPRProperties properties )
            : base(properties)
        {
            m_IsPGT = properties.m_IsPGT;
        }
        public override Interface.DeviceProperties Clone()
        {
            return new HPRProperties(this);
        }


        public List<ChannelInformation> GetChannelInfo()
        {
            /* -------------------------
            ! Changes:   2019.05.02 - Rightfully, only HPR300 and later are to be included, not HPRs' predecessors!
            --------------------------*/
            List<double> turnaroundTimes = new List<double>() { 60 };
            List<ChannelInformation> channelInformation = new List<ChannelInformation>();
            List<IChannel> interrogateChannels = FrequencyChart.GetChannelsOfType(
                new System.Type[1] { typeof( HPR300InterrogateChannel ) }, NormalBand );
            // A null from the chart skips that group. When neither lookup yields channels, the
            // method returns an empty list, never null.
            if( interrogateChannels != null )
            {
                foreach( IChannel interrogateChannel in interrogateChannels )
                {
                    ChannelInformation info = new ChannelInformation();
                    List<IChannel> replyChannels = new List<IChannel>();
                    replyChannels.Add( interrogateChannel );
                    // Channels that come back without the HPR300 interface are dropped. Each
                    // remaining one gets an entry whose sole reply channel is the interrogate
                    // channel itself.
                    if( interrogateChannel is IHPR300InterrogateChannel )
                    {
                        info.InterrogateChannel = interrogateChannel;
                        info.ReplyChannels = replyChannels.ToArray();
                        // Each entry gets its own array from ToArray, so changing one entry's
                        // TurnAroundTimes does not reach the others.
                        info.TurnAroundTimes = turnaroundTimes.ToArray();
                        channelInformation.Add( info );
                    }
                }
            }
            List<IChannel> interrogateChannels_HPR400 = FrequencyChart.GetChannelsOfType(
                new System.Type[1] { typeof( HPR400InterrogateChannel ) }, NormalBand );
            if( interrogateChannels_HPR400 != null )
            {
                foreach( IChannel interrogateChannel_HPR400 in interrogateChannels_HPR400 )
                {
                    ChannelInformation info = new ChannelInformation();
                    List<IChannel> replyChannels = new List<IChannel>();
                    replyChannels.Add( interrogateChannel_HPR400 );
                    if( interrogateChannel_HPR400 is IHPR400InterrogateChannel )
                    {
                        info.InterrogateChannel = interrogateChannel_HPR400;
                        info.ReplyChannels = replyChannels.ToArray();
                        info.TurnAroundTimes = turnaroundTimes.ToArray();
                        channelInformation.Add( info );
                    }
                }
            }
            return channelInformation;
        }

        /// <summary>
        /// Both arguments are ignored: every address, and both full and short requests, get the
        /// same freshly built list from GetChannelInfo.
        /// </summary>
        public override List<ChannelInformation> GetChannelInfoForAddress( int nAddress, bool bGetFullList = false )
        {
            /* --------------------
            ! Changes:   2019.05.02 - This override exists only to correct GetChannelInfo() since it adds HPRs predecessor, which shouldn't be considered as suitable
            -------------------- */
            return GetChannelInfo();
        }

        /// <summary>
        /// The transceiver is never looked at; the result is simply the IsPGT flag, which is false
        /// by default.
        /// </summary>
        public override bool IsCompatible(TransceiverInterface.ITransceiver iTransceiver)
        {
            bool bIsCompatible = false;
            if( m_IsPGT )
            {
                bIsCompatible = true;
            }
            return bIsCompatible;
        }

        public bool IsPGT
        {
            get { return m_IsPGT; }
            set { m_IsPGT = value; }
        }
    }
}
