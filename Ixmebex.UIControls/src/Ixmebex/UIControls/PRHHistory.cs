/*
 * Keeps the last few pitch/roll/heading observations of one attitude source so that a sample of
 * another source can be paired with the one taken at the same moment. Lookup matches time stamps
 * of the same originator directly and converts those of different originators to common time
 * first. CalculateHeadingDifference gives a minus b folded into -180..180 degrees.
 */
using System.Collections.Generic;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;

namespace Ixmebex.UIControls
{
    public class PRHHistory
    {
        private readonly int m_nSize;
        private readonly ITimeProvider m_TimeProvider;
        private readonly Queue<PRHTime> m_History = new Queue<PRHTime>();

        public PRHHistory(int nSize, ITimeProvider timeProvider)
        {
            m_nSize = nSize;
            m_TimeProvider = timeProvider;
        }

        public void Add(IPitchRollHeadingObs prh)
        {
            m_History.Enqueue(new PRHTime(prh.Pitch, prh.Roll, prh.Heading, prh.TimeStamp));
            while (m_History.Count > m_nSize)
            {
                m_History.Dequeue();
            }
        }

        public PRHTime Lookup(InstrumentTime time)
        {
            if (ReferenceEquals(time, null))
            {
                return null;
            }

            ITimeConverter converter = null;
            foreach (PRHTime entry in m_History)
            {
                if (ReferenceEquals(entry.TimeStamp, null))
                {
                    continue;
                }
                if (entry.TimeStamp.Originator == time.Originator)
                {
                    if (entry.TimeStamp == time)
                    {
                        return entry;
                    }
                }
                else if (m_TimeProvider != null)
                {
                    if (converter == null)
                    {
                        converter = m_TimeProvider.GetTimeConverterSnapshot();
                    }
                    if (converter.ConvertToCommonTime(entry.TimeStamp).Ticks == converter.ConvertToCommonTime(time).Ticks)
                    {
                        return entry;
                    }
                }
            }
            return null;
        }

        public static double CalculateHeadingDifference(double dHeadingA, double dHeadingB)
        {
            double dDifference = (dHeadingA - dHeadingB) % 360.0;
            if (dDifference > 180.0)
            {
                dDifference -= 360.0;
            }
            else if (dDifference <= -180.0)
            {
                dDifference += 360.0;
            }
            return dDifference;
        }
    }
}
