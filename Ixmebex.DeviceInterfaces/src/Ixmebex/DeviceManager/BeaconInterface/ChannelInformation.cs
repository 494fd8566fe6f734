/*
 * Pairs one interrogate channel with its reply channels and turnaround times, and orders such
 * entries by the interrogate channel's ChannelID.
 */
using System;
using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.DeviceManager.BeaconInterface
{
    [Serializable]
    public class ChannelInformation : IComparable<ChannelInformation>
    {
        /// <summary>
        /// Monte carlo usage for limiting combinations subject to turn around times and interrogate channel type.
        /// Hence, sorted by InterrogateChannel
        /// </summary>
        public IChannel InterrogateChannel = null;
        public IChannel[] ReplyChannels = null;
        public double[] TurnAroundTimes = null;

        public override string ToString()
        {
            // The fields start out null, so this throws NullReferenceException if
            // InterrogateChannel was never set.
            return InterrogateChannel.ToString();
        }

        /// <summary>
        /// IComparable<ChannelInformation>... Monte carlo usage for limiting combinations subject to turn around times and interrogate channel type.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(ChannelInformation other)
        {
            // Only ChannelIDs are compared, so entries with the same interrogate ID compare as 0
            // whatever their replies; IDs 3 and 7 give -1, 7 and 3 give 1.
            int comparison = 0;
            if (InterrogateChannel.ChannelID < other.InterrogateChannel.ChannelID)
            {
                comparison = -1;
            }
            else if (InterrogateChannel.ChannelID > other.InterrogateChannel.ChannelID)
            {
                comparison = 1;
            }
            return comparison;
        }
    }
}
