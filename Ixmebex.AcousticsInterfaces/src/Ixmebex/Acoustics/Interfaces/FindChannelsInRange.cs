/*
 * Matches channels that have at least one frequency inside a closed window around a centre
 * frequency. IsMatch tests one channel at a time, and a null channel never matches.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public class FindChannelsInRange
    {
        private readonly int m_nMaxRange;
        private readonly int m_nMinRange;

        public bool IsMatch(IChannel channel)
        {
            bool bMatch = false;

            if (channel != null)
            {
                foreach (int i in channel.FrequencyHz)
                {
                    if (i >= m_nMinRange && i <= m_nMaxRange)
                    {
                        bMatch = true;
                    }
                }
            }

            return bMatch;
        }

        /// <summary>
        /// The window is inclusive. nFrequency 30000 with nRange 500 gives 29500 to 30500, and a
        /// negative nRange leaves the window empty.
        /// </summary>
        public FindChannelsInRange(int nFrequency, int nRange)
        {
            m_nMaxRange = nFrequency + nRange;
            m_nMinRange = nFrequency - nRange;
        }
    }
}
