/*
 * Holds one MaxMin for E and one for N, both made in the constructor; Reset and Check pass the
 * same call to each, Check pairing each with the matching member of Limits.
 */
using Ixmebex.Utilities;

namespace CASIUS
{
    public class MinMaxEN
    {
        MaxMin m_E;
        MaxMin m_N;

        public MaxMin E
        {
            get { return m_E; }
            set { m_E = value; }
        }

        public MaxMin N
        {
            get { return m_N; }
            set { m_N = value; }
        }

        public MinMaxEN()
        {
            E = new MaxMin();
            N = new MaxMin();
        }

        public void Reset()
        {
            E.Reset();
            N.Reset();
        }

        /// <summary>
        /// Limits must not be null, or reading Limits.E throws before either range is touched.
        /// </summary>
        public void Check(MinMaxEN Limits)
        {
            E.Check(Limits.E);
            N.Check(Limits.N);
        }

    }
}
