/*
 * Filters the range between two devices, given as a TimeSpan, as a single-component base filter
 * working in milliseconds. Filter converts the range and its standard deviation to milliseconds,
 * and Predict converts the extrapolated value back to a TimeSpan. The settings supply the reject
 * limit and plant noise, so those values apply to millisecond quantities.
 */
using System;
using Ixmebex.ApplicationSettings;
using Ixmebex.EventModel;
using Ixmebex.Helpers;
using Ixmebex.UID;
using CenterSpace.NMath.Core;
using Ixmebex.NTracker;
using System.Globalization;

namespace Ixmebex.FilterMgr {
    class RangeFilter : BaseObsFilter {
        public RangeFilter(ITracker tracker, FilterMode mode, DeviceUID dev1, DeviceUID dev2)
            : base(tracker, 1, mode) {
            AddDevice(dev1);
            AddDevice(dev2);
            ApplicationSerializer filSerializer = ApplicationSerializer.Open(false);
            if (filSerializer != null) {
                // Replaces the base limit of three when settings open; uint.Parse throws on a
                // non-integer value.
                m_RejectMax = uint.Parse(filSerializer.GetSettingsData("Tracker", "ObsFilter:RangeRejectMax"));
            }
        }

        public override double PlantNoise {
            get {
                ApplicationSerializer filSerializer = ApplicationSerializer.Open(false);
                // Fallback used when the settings cannot be opened; it applies to the
                // millisecond-valued state.
                double retVal = 3;
                if (filSerializer != null) {
                    retVal = double.Parse(filSerializer.GetSettingsData("Tracker", "ObsFilter:PlantNoiseRange_2"), CultureInfo.InvariantCulture);
                }
                return retVal;
            }
        }

        public override double PlantNoiseForVelocity {
            get {
                ApplicationSerializer filSerializer = ApplicationSerializer.Open(false);
                double retVal = 0.001;
                if (filSerializer != null) {
                    retVal = double.Parse(filSerializer.GetSettingsData("Tracker", "ObsFilter:PlantNoiseRangeForVelocity"), CultureInfo.InvariantCulture);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Both the range and the SD are converted with TotalMilliseconds, keeping fractions of a
        /// millisecond.
        /// </summary>
        public bool Filter(InstrumentTime ObsTime, TimeSpan dRange, TimeSpan dSD) {
            bool FilterAccepted = false;
            DoubleVector dvValue = new DoubleVector(1, dRange.TotalMilliseconds);
            DoubleVector dvSD = new DoubleVector(1, dSD.TotalMilliseconds);
            if (base.Filter(ObsTime, dvValue, dvSD)) {
                FilterAccepted = true;
            }
            return FilterAccepted;
        }

        /// <summary>
        /// Records an unusable range as a rejection without feeding the filter.
        /// </summary>
        public void InvalidRange() {
            IncrementRejectCount();
        }

        /// <summary>
        /// Extrapolates the range to ObsTime, or returns the current state when ObsTime is
        /// MinValue. When there is no state, returns false with dRange set to TimeSpan.MinValue.
        /// </summary>
        public bool Predict(InstrumentTime ObsTime, out TimeSpan dRange, out InstrumentTime LastGood) {
            bool GotState = false;
            dRange = TimeSpan.MinValue;
            LastGood = InstrumentTime.MinValue;
            DoubleVector dvValue;
            if (base.Predict(ObsTime, out dvValue, out LastGood)) {
                // Converts milliseconds back to ticks (10000 per ms), truncated by the cast:
                // 12.34567 ms becomes 123456 ticks. Only element 0 is used; in velocity mode
                // element 1 holds the rate.
                dRange = TimeSpan.FromTicks((long)(dvValue[0] * TimeSpan.TicksPerMillisecond));
                GotState = true;
            }
            return GotState;
        }

        public override void ResetMessage() {
            string strUIDS = GetDeviceUIDS();
            m_tracker.RaiseEvent(eEventType.trace, "OBS RESET *RANGE* " + strUIDS);
        }

        public override void AcceptingMessage(int i, double Z, double ZLimit, double obs, double X) {
            // not needed
        }

        /// <summary>
        /// No component index is logged, since there is only one component.
        /// </summary>
        public override void RejectingMessage(int i, double Z, double ZLimit, double obs, double X) {
            string strUIDS = GetDeviceUIDS();
            m_tracker.RaiseEvent(eEventType.trace, "OBS REJECT *RANGE* " + obs + " " + X + " " + Z + " " + ZLimit + " " + strUIDS);
        }
  }
}
