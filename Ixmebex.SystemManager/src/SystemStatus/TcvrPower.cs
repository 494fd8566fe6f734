/*
 * Keeps the latest transceiver supply voltage and current together with the lowest and highest
 * values seen. Each UpdateStatus call stores the supply status. Only for statuses other than Off,
 * DynamicallyPowered and Unknown does it keep the reading and widen the min/max range. Otherwise
 * it sets the latest values to NaN and leaves the range as it was. The two getters build arrays of
 * latest, min and max from this shared state, so they reflect whatever the most recent update left
 * behind.
 */
using System;
using System.Dynamic;
using System.Linq;
using Ixmebex.Communication;
 
namespace SystemStatus
{
    internal class TcvrPower
    {

        private PSUStatus m_PsuStatus = PSUStatus.Unknown;
        /// <summary>
        /// NaN marks a bound that has not been set yet; UpdateMaxMinValues replaces it with the
        /// first accepted reading.
        /// </summary>
        private double m_dVoltageMax = Double.NaN;
        private double m_dVoltageMin = Double.NaN;
        /// <summary>
        /// Latest values go back to NaN whenever a reading is discarded, while the bounds keep
        /// their values through Off periods.
        /// </summary>
        private double m_dVoltageLatest = Double.NaN;
        private double m_dCurrentMax = Double.NaN;
        private double m_dCurrentMin = Double.NaN;
        private double m_dCurrentLatest = Double.NaN;

        /// <summary>
        /// Updates the voltage and current values with the most recent values received
        /// </summary>
        /// <param name="dVoltage">The most recently received voltage value</param>
        /// <param name="dCurrent">The most recently received current value</param>
        public void UpdateStatus(PSUStatus psuStatus, double dVoltage, double dCurrent)
        {
            // The status is stored before the filtering, so PsuStatus also reports states whose
            // readings were discarded.
            m_PsuStatus = psuStatus;

            // Check status of PSU to show likely power consumption from TCVR - if the TCVR is unpowered and then switched on
            //  the first reading will say dynamic, the next will say statically on, but showing a very large power spike
            //  so we don't want to record this as it gives details way off the scale

            if(psuStatus == PSUStatus.Off || psuStatus == PSUStatus.DynamicallyPowered 
                || psuStatus == PSUStatus.Unknown)
            {
                // Store NaN values so that if we are polled for these values we can just use these
                m_dVoltageLatest = Double.NaN;
                m_dCurrentLatest = Double.NaN;
            }
            else
            {
                // The system status page is designed to show information relative to the TCVR that service engineers might find useful.
                //   Measuring the power consumption from the 24v bus will not explicitly give what the TCVR is using as the 12v bus also uses
                //   power. This information can be heavily skewed if the TCVR is not providing an active communications link too
                m_dVoltageLatest = dVoltage;
                m_dCurrentLatest = dCurrent;

                // Update the measurement min/max values
                UpdateMaxMinValues(dVoltage, ref m_dVoltageMin, ref m_dVoltageMax);
                UpdateMaxMinValues(dCurrent, ref m_dCurrentMin, ref m_dCurrentMax);
            }
        }

        public PSUStatus PsuStatus
        {
            get
            {
                return m_PsuStatus;
            }
        }

        /// <summary>
        /// Get the values associated with voltage measurements: voltage, min value, max value
        /// </summary>
        /// <returns>Array of voltage values: (latest, min, max)</returns>
        public double[] GetVoltageVals()
        {
            double[] dVoltageVals = null;
            // Either none of the values at all are NaN.
            // A NaN in latest measurement should mean this is also a NaN, because the update function at the top makes them all NaN.
            // The max and min values will be set to an actual value when it is first received.
            if (!m_dVoltageLatest.Equals(Double.MinValue))
            {
                // A new array is built on each call, so callers can change it without touching the
                // stored values. After a discarded reading the first element is NaN while min and
                // max keep the earlier extremes. Before any accepted reading all three are NaN.
                dVoltageVals = new double[] { m_dVoltageLatest, m_dVoltageMin, m_dVoltageMax};
            }
            return dVoltageVals;
        }

        /// <summary>
        /// Get the values associated with current measurements: Voltage, min value, max value
        /// </summary>
        /// <returns>Array of current values: (latest, min, max)</returns>
        public double[] GetCurrentVals()
        {
            double[] dCurrentVals = null;

            // Either none of the values at all are NaN.
            // A NaN in latest measurement should mean this is also a NaN, because the update function at the top makes them all NaN.
            // The max and min values will be set to an actual value when it is first received.
            if (!m_dCurrentLatest.Equals(Double.MinValue))
            {
                dCurrentVals = new double[] { m_dCurrentLatest, m_dCurrentMin, m_dCurrentMax };
            }
            return dCurrentVals;
        }

        /// <summary>
        /// Returns a new value for min and max if the new updated value exceeds an existing boundary.
        /// Assumes that updated value is not NaN
        /// </summary>
        /// <param name="dUpdatedVal">The real updated value</param>
        /// <param name="minVal">The previous min value - may be updated if dUpdatedVal is lower</param>
        /// <param name="maxVal">The previous max value - may be updated if dUpdatedVal is greater</param>
        private static void UpdateMaxMinValues(double dUpdatedVal, ref double minVal, ref double maxVal)
        {
            // Both NaN checks run before the comparisons because any comparison with NaN is false,
            // so a NaN bound would never be replaced by them.
            if(Double.IsNaN(maxVal))
            {
                // Max has not been set since last clear - set to the first received value
                maxVal = dUpdatedVal;
            }
            if(Double.IsNaN(minVal))
            {
                // Min has not been set since last clear - set to the first received value
                minVal = dUpdatedVal;
            }

            // The first accepted value sets both bounds, so these comparisons change nothing for
            // it and only later values can widen the range.
            if(dUpdatedVal > maxVal)
            {
                // The value has increased - update the max to match
                maxVal = dUpdatedVal;
            }
            if (dUpdatedVal < minVal)
            {
                // The value has decreased - update the min to match
                minVal = dUpdatedVal;
            }
        }
    }
}
