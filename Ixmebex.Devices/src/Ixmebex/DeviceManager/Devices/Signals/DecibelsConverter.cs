/*
 * Converts detection thresholds between percent and decibels, and each method inverts the other.
 * Example: 50 percent gives 0.25, then 0.25 / 0.75 = 0.333, then 10 log10 of that is -4.77, and
 * adding 20.97 gives 16.20 dB. Going back, 16.20 dB gives 0.333, then sqrt(0.333 / 1.333) = 0.5,
 * which is 50 percent.
 */
using System;

namespace Ixmebex.DeviceManager.Devices.Signals
{
    public class DecibelsConverter
    {
        /// <summary>
        /// Converts Decibels to percentage units
        /// </summary>
        /// <param name="dDecibels"></param>
        /// <returns></returns>
        static public double DecibelsToPercentage(double dDecibels)
        {
            double dPower = dDecibels - 20.97;
            dPower = Math.Pow(10.0, dPower/10.0);
            dPower = Math.Sqrt(dPower/(1.0 + dPower));
            return dPower * 100.0;
        }

        /// <summary>
        /// Converts percentage units to Decibels
        /// </summary>
        /// <param name="dPercentage"></param>
        /// <returns></returns>
        static public double PercentageToDecibels(double dPercentage)
        {
            double dPower = dPercentage / 100.0;
            dPower *= dPower;
            dPower /= (1.0 - dPower);
            // 4.3429 times the natural log equals ten times the base-ten log. At 100 percent the
            // division gives infinity; 0 percent gives negative infinity, and values above 100
            // give NaN.
            dPower = 4.3429 * Math.Log(dPower) + 20.97;
            return dPower;
        }
    }
}
