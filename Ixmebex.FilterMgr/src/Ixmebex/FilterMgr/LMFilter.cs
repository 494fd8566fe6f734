/*
 * Two-component direction filter for a device pair: L and M share one standard deviation and pass
 * through the base Kalman filter. Its reject limit and plant noise are read from Tracker settings
 * under LM keys. Resets and rejections are reported as tracker events.
 */
using System.Globalization;
using Ixmebex.ApplicationSettings;
using Ixmebex.FilterMgr;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.NTracker;
using CenterSpace.NMath.Core;

namespace Ixmebex.FilterMgr {
    class LMFilter : BaseObsFilter {
        public LMFilter(ITracker tracker, FilterMode mode, DeviceUID dev1, DeviceUID dev2)
            : base(tracker, 2, mode) {
            AddDevice(dev1);
            AddDevice(dev2);
            ApplicationSerializer filSerializer = ApplicationSerializer.Open(false);
            if (filSerializer != null) {
                // Overrides the base limit of three whenever the settings open; a non-integer
                // setting makes uint.Parse throw.
                m_RejectMax = uint.Parse(filSerializer.GetSettingsData("Tracker", "ObsFilter:LMRejectMax"));
            }
        }

        public override double PlantNoise {
            get {
                ApplicationSerializer filSerializer = ApplicationSerializer.Open(false);
                // 0.0025 applies only when the settings cannot be opened. Otherwise the setting is
                // parsed with the invariant culture.
                double retVal = 0.0025;
                if (filSerializer != null) {
                    retVal = double.Parse(filSerializer.GetSettingsData("Tracker", "ObsFilter:PlantNoiseLM"),CultureInfo.InvariantCulture);
                }
                return retVal;
            }
        }

        public override double PlantNoiseForVelocity {
            get {
                ApplicationSerializer filSerializer = ApplicationSerializer.Open(false);
                // Rate noise for WITH_VELOCITY mode, with 0.004 as the fallback.
                double retVal = 0.004;
                if (filSerializer != null) {
                    retVal = double.Parse(filSerializer.GetSettingsData("Tracker", "ObsFilter:PlantNoiseLMForVelocity"), CultureInfo.InvariantCulture);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Both components get dSD as their standard deviation.
        /// </summary>
        public bool Filter(InstrumentTime ObsTime, double dL, double dM, double dSD) {
            bool FilterAccepted = false;
            DoubleVector dvValue = new DoubleVector(2);
            dvValue[0] = dL;
            dvValue[1] = dM;
            DoubleVector dvSD = new DoubleVector(2,dSD);
            if (base.Filter(ObsTime, dvValue, dvSD)) {
                FilterAccepted = true;
            }
            return FilterAccepted;
        }

        /// <summary>
        /// For observations that cannot be used; it counts towards m_RejectMax just like a gate
        /// rejection.
        /// </summary>
        public void InvalidLM() {
            IncrementRejectCount();
        }

        public override void ResetMessage() {
            string strUIDS = GetDeviceUIDS();
            m_tracker.RaiseEvent(EventModel.eEventType.trace, "OBS RESET *LM* " + strUIDS);
        }

        public override void AcceptingMessage(int i, double Z, double ZLimit, double obs, double X) {
            // Not needed
        }

        /// <summary>
        /// Logs the observation, prediction, innovation and two-sigma limit, with index 0 for L and
        /// 1 for M.
        /// </summary>
        public override void RejectingMessage(int i, double Z, double ZLimit, double obs, double X) {
            string strUIDS = GetDeviceUIDS();
            m_tracker.RaiseEvent(EventModel.eEventType.trace, "OBS REJECT *LM" + i + "* " + obs + " " + X + " " + Z + " " + ZLimit + " " + strUIDS);
        }
  }
}
