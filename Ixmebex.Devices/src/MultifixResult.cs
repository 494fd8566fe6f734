/*
 * Holds the mean Kx, mean Ky and mean QB sum of a multi-fix, together with the number of good
 * samples and the arrays of QB sums, Kx and Ky values. Values are set only by a constructor and
 * read through getters. The default constructor leaves every number zero and every array null.
 */
using System;

public class MultifixResult
{
    private double m_dMeanKx;
    private double m_dMeanKy;
    private double m_dMeanQbSum;
    private Int32 m_nNumberOfGoodSamples;
    private double[] m_daQBSums;
    private double[] m_daKxs;
    private double[] m_daKys;

    public MultifixResult()
    {
        m_dMeanKx = 0;
        m_dMeanKy = 0;
        m_dMeanQbSum = 0;
        m_nNumberOfGoodSamples = 0;
        m_daQBSums = null;
        m_daKxs = null;
        m_daKys = null;
    }

    public MultifixResult(double dMeanKx, double dMeanKy, double dMeanQbSum, Int32 nNumberOfGoodSamples,
        double[] daQBSums, double[] daKxs, double[] daKys)
    {
        m_dMeanKx = dMeanKx;
        m_dMeanKy = dMeanKy;
        m_dMeanQbSum = dMeanQbSum;
        m_nNumberOfGoodSamples = nNumberOfGoodSamples;

        // Each array is copied, so later changes by the caller do not reach this object; a null or
        // empty input leaves the field null.
        if (daQBSums != null && daQBSums.Length > 0)
        {
            m_daQBSums = new double[daQBSums.Length];
            daQBSums.CopyTo(m_daQBSums, 0);
        }

        if (daKxs != null && daKxs.Length > 0)
        {
            m_daKxs = new double[daKxs.Length];
            daKxs.CopyTo(m_daKxs, 0);
        }

        if (daKys != null && daKys.Length > 0)
        {
            m_daKys = new double[daKys.Length];
            daKys.CopyTo(m_daKys, 0);
        }
    }

    public double MeanKx { get { return m_dMeanKx; } }

    public double MeanKy { get { return m_dMeanKy; } }

    public double MeanQbSum { get { return m_dMeanQbSum; } }

    public Int32 GoodSamples { get { return m_nNumberOfGoodSamples; } }

    /// <summary>
    /// The getters return the stored arrays themselves, which may be null.
    /// </summary>
    public double[] QBSums { get { return m_daQBSums; } }

    public double[] Kxs { get { return m_daKxs; } }

    public double[] Kys { get { return m_daKys; } }
}
