/*
 * Matches a channel when any entry in its FrequencyHz list equals the frequency given at
 * construction. A null channel or an empty list never matches.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public class FindChannelByFrequency
    {
        private readonly int m_nFrequencyHz;

        public bool IsMatch(IChannel channel)
        {
            bool bMatch = false;

            if (channel != null)
            {
                // The loop keeps going after a hit, so a frequency listed twice gives the same
                // result.
                foreach (int i in channel.FrequencyHz)
                {
                    if (i == m_nFrequencyHz)
                    {
                        bMatch = true;
                    }
                }
            }

            return bMatch;
        }

        public FindChannelByFrequency(int nFrequencyHz)
        {
            m_nFrequencyHz = nFrequencyHz;
        }
    }
}
