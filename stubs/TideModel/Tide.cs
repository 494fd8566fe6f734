/*
 * Stand-in for the outside tide-prediction library that UnitTestProject1's tests call. Its tidal constituent
 * data is not to be had here, so it predicts no tide: every height is NaN.
 */
using System;
using System.Linq;

namespace TideModel
{
    public class Tide
    {
        public double GetTideHeight(double latitude, double longitude, DateTime time)
        {
            return double.NaN;
        }

        public double[] GetTideHeight(double latitude, double longitude, DateTime[] times)
        {
            return times.Select(t => GetTideHeight(latitude, longitude, t)).ToArray();
        }
    }
}
