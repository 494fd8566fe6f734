/*
 * Filters three-component direction observations between two devices through the base filter, with
 * one standard deviation shared by all three components. The rejection limit and plant noise come
 * from the Tracker settings. Resets and rejections are raised as tracker events tagged with the
 * device IDs.
 */
using System.Globalization;
using Ixmebex.ApplicationSettings;
using Ixmebex.Helpers;
using Ixmebex.UID;
using CenterSpace.NMath.Core;
using Ixmebex.NTracker;

namespace Ixmebex.FilterMgr {
    class LMNFilter : BaseObsFilter {
        public LMNFilter(ITracker tracker, FilterMode mode, DeviceUID dev1, DeviceUID dev2)
            : base(tracker, 3, mode) {
            AddDevice(dev1);
            AddDevice(dev2);
            ApplicationSerializer filSerializer = ApplicationSerializer.Open(false);
            if (filSerializer != null) {
                // Replaces the base default of three. uint.Parse throws if the stored setting is
                // not a non-negative integer.
                m_RejectMax = uint.Parse(filSerializer.GetSettingsData("Tracker", "ObsFilter:LMNRejectMax"));
            }
        }

        public override double PlantNoise {
            get {
                ApplicationSerializer filSerializer = ApplicationSerializer.Open(false);
                // The default is used only when the settings cannot be opened. The stored value is
                // parsed with the invariant culture, so it needs '.' as the decimal separator.
                double retVal = 0.0025;
                if (filSerializer != null) {
                    retVal = double.Parse(filSerializer.GetSettingsData("Tracker", "ObsFilter:PlantNoiseLMN"), CultureInfo.InvariantCulture);
                }
                return retVal;
            }
        }

        public override double PlantNoiseForVelocity {
            get {
                ApplicationSerializer filSerializer = ApplicationSerializer.Open(false);
                double retVal = 0.004;
                if (filSerializer != null) {
                    retVal = double.Parse(filSerializer.GetSettingsData("Tracker", "ObsFilter:PlantNoiseLMNForVelocity"), CultureInfo.InvariantCulture);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Returns false when the observation is rejected; the state has still been advanced to
        /// ObsTime.
        /// </summary>
        public bool Filter(InstrumentTime ObsTime, double dL, double dM, double dN, double dSD) {
            bool FilterAccepted = false;
            DoubleVector dvValue = new DoubleVector(3);
            dvValue[0] = dL;
            dvValue[1] = dM;
            dvValue[2] = dN;
            DoubleVector dvSD = new DoubleVector(3, dSD);
            if (base.Filter(ObsTime, dvValue, dvSD)) {
                FilterAccepted = true;
            }
            return FilterAccepted;
        }

        /// <summary>
        /// Counts an unusable observation as a rejection without touching the state, so repeated
        /// calls can trigger a reset.
        /// </summary>
        public void InvalidLMN() {
            IncrementRejectCount();
        }

        public override void ResetMessage() {
            string strUIDS = GetDeviceUIDS();
            m_tracker.RaiseEvent(EventModel.eEventType.trace, "OBS RESET *LMN* " + strUIDS);
        }

        public override void AcceptingMessage(int i, double Z, double ZLimit, double obs, double X) {
            // Not needed
        }

        /// <summary>
        /// The component index is appended to the tag, so a rejected second component logs as
        /// "LMN1".
        /// </summary>
        public override void RejectingMessage(int i, double Z, double ZLimit, double obs, double X) {
            string strUIDS = GetDeviceUIDS();
            m_tracker.RaiseEvent(EventModel.eEventType.trace, "OBS REJECT *LMN" + i + "* " + obs + " " + X + " " + Z + " " + ZLimit + " " + strUIDS);
        }
    }
}
