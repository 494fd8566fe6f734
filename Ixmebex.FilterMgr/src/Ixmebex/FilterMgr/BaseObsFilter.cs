/*
 * Runs a linear Kalman filter over a fixed-length observation vector, optionally extended with one
 * rate term per component. Subclasses fix the vector length, supply plant noise and log messages,
 * then call Filter for each observation. Filter either seeds the state from the observation or
 * predicts to the observation time, then gates and applies the update. Consecutive rejections are
 * counted, and reaching m_RejectMax makes the next observation reseed the state. Predict
 * extrapolates to a requested time under a read lock without changing the state, while Filter
 * writes under the same lock.
 */
using System;
using System.Collections.Generic;
using CenterSpace.NMath.Core;
using Ixmebex.ApplicationSettings;
using Ixmebex.EventModel;
using Ixmebex.Helpers;
using Ixmebex.NTracker;
using Ixmebex.UID;

namespace Ixmebex.FilterMgr {
    abstract class BaseObsFilter {
        LevelledReaderWriterLockSlim m_BaseObsFilterUpdateLock = new LevelledReaderWriterLockSlim(0, "BaseObsFilterUpdateLock");
        /// <summary>
        /// Per-component plant noise, m_nStateCount square. It is built on first use from the
        /// subclass property, so later setting changes are not picked up.
        /// </summary>
        DoubleMatrix m_Pg = null;
        /// <summary>
        /// The observed components come first, followed by their rates in WITH_VELOCITY mode, so
        /// the length is twice m_nStateCount in that mode.
        /// </summary>
        DoubleVector m_X = null;
        DoubleMatrix m_P = null;
        /// <summary>
        /// MinValue means no state yet: Filter then seeds from the next observation, and Predict
        /// reports nothing.
        /// </summary>
        InstrumentTime m_LastUpdateTime = InstrumentTime.MinValue;
        InstrumentTime m_LastGoodTime = InstrumentTime.MinValue;
        FilterMode m_Mode;
        protected uint m_RejectMax = 3;
        uint m_RejectCount = 0;
        List<DeviceUID> m_devices = new List<DeviceUID>();
        protected ITracker m_tracker;
        /// <summary>
        /// Number of observed components, never doubled. m_Pg and the value and sd vectors all use
        /// this length.
        /// </summary>
        int m_nStateCount = 0;
        

        public BaseObsFilter(ITracker tracker, int nStateCount, FilterMode mode) {
            m_tracker = tracker;
            m_Mode = mode;
            m_nStateCount = nStateCount;
            if (mode == FilterMode.WITH_VELOCITY) {
                nStateCount = nStateCount * 2;
            }
            m_X = new DoubleVector(nStateCount, 0);
            m_P = new DoubleMatrix(nStateCount, nStateCount, 0);
        }

        protected void AddDevice(DeviceUID device) {
            m_devices.Add(device);
        }

        /// <summary>
        /// Returns the list itself rather than a copy, so changes made by callers affect this
        /// filter.
        /// </summary>
        public List<DeviceUID> GetDevices() {
            return m_devices;
        }

        /// <summary>
        /// Every ID is followed by the separator, so two devices give "A / B / ".
        /// </summary>
        public string GetDeviceUIDS() {
            string strUIDS = "";
            foreach (DeviceUID dev in m_devices) {
                strUIDS += dev.ValueAsBase64String() + " / ";
            }
            return strUIDS;
        }

        private void InitPlantNoise() {
            if (m_Pg == null) {
                double plantNoise;
                if (m_Mode == FilterMode.WITH_VELOCITY) {
                    plantNoise = PlantNoiseForVelocity;
                } else {
                    plantNoise = PlantNoise;
                }
                m_Pg = DoubleMatrix.Identity(m_nStateCount) * plantNoise;
            }
        }

        protected bool Filter(InstrumentTime ObsTime, DoubleVector value, DoubleVector sd) {
            InitPlantNoise();
            // value and sd must each have one entry per observed component; any other length
            // throws.
            if (value.Length != sd.Length || value.Length != m_Pg.Cols) {
                throw new Exception("Wrong length");
            }
            bool FilterAccepted = true;
            // The originator check, prediction, update and seeding are serialised against readers.
            using (m_BaseObsFilterUpdateLock.EnterWrite(33000)) {
                // Reset if the observation comes from a different originator
                if (m_LastUpdateTime.Originator != ObsTime.Originator) {
                    m_LastUpdateTime = InstrumentTime.MinValue;
                    m_RejectCount = 0;
                    ResetMessage();
                }
                if (m_LastUpdateTime != InstrumentTime.MinValue && m_Mode != FilterMode.NO_FILTER) {
                    double dT = (ObsTime - m_LastUpdateTime).TotalSeconds;
                    Predict(dT, out m_X, out m_P);
                    FilterAccepted = Update(dT, value, sd);
                }
                // Also reached after Update hits m_RejectMax, because IncrementRejectCount clears
                // m_LastUpdateTime, so the observation that triggered the reset seeds the state
                // here. Rate entries are left at zero with zero variance.
                if (m_LastUpdateTime == InstrumentTime.MinValue || m_Mode == FilterMode.NO_FILTER) {
                    m_X *= 0;
                    m_P *= 0;
                    for (int i = 0; i < m_Pg.Cols; i++) {
                        m_X[i] = value[i];
                        m_P[i, i] = sd[i] * sd[i];
                    }
                }
                // Advances even on rejection, so the next prediction starts from this time using
                // the predicted state kept in m_X and m_P.
                m_LastUpdateTime = ObsTime;
                if (FilterAccepted) {
                    m_LastGoodTime = ObsTime;
                }
            }

            return FilterAccepted;
        }

        void Predict(double dT, out DoubleVector NewX, out DoubleMatrix NewP) {
            InitPlantNoise();
            // G maps noise onto the state: dT per component without velocity, or dT²/2 on the
            // component and dT on its rate with velocity. A adds dT times the rate to each
            // component. Example without velocity, with dT = 2 and noise 0.0025: each diagonal of
            // G·Pg·Gᵀ is 4 × 0.0025 = 0.01.
            DoubleMatrix DMPlantNoiseChange = new DoubleMatrix(m_X.Length, m_Pg.Cols, 0);
            DoubleMatrix A = DoubleMatrix.Identity(m_X.Length);
            for (int i = 0; i < m_Pg.Cols; i++) {
                if (m_Mode == FilterMode.WITHOUT_VELOCITY) {
                    DMPlantNoiseChange[i, i] = dT;
                } else {
                    DMPlantNoiseChange[i, i] = dT * dT / 2;
                    DMPlantNoiseChange[i + m_Pg.Cols, i] = dT;
                    A[i + m_Pg.Cols, i + m_Pg.Cols] = 1;
                    A[i, i + m_Pg.Cols] = dT;
                }
            }
            DoubleMatrix currentNoise = NMathFunctions2.Product(DMPlantNoiseChange, m_Pg, DMPlantNoiseChange.Transpose());
            NewX = NMathFunctions.Product(A, m_X);
            NewP = NMathFunctions2.Product(A, m_P, A.Transpose()) + currentNoise;
        }

        /// <summary>
        /// Reaching m_RejectMax clears the timestamp and the count and raises the reset message, so
        /// the next Filter call reseeds the state.
        /// </summary>
        protected void IncrementRejectCount() {
            m_RejectCount++;
            if (m_RejectCount >= m_RejectMax) {
                m_LastUpdateTime = InstrumentTime.MinValue;
                m_RejectCount = 0;
                ResetMessage();
            }
        }
        
        bool Update(double dT, DoubleVector value, DoubleVector sd) {
            InitPlantNoise();
            bool FilterAccepted = true;
            // H is the identity, with zero on each rate column in velocity mode because m_X is
            // already predicted. The innovation Z is taken directly against the component entries
            // of m_X.
            DoubleMatrix H = new DoubleMatrix(m_Pg.Cols, m_X.Length, 0);
            DoubleMatrix R = new DoubleMatrix(m_Pg.Cols, m_Pg.Cols, 0);
            DoubleVector Z = new DoubleVector(m_Pg.Cols, 0);
            for (int i = 0; i < m_Pg.Cols; i++) {

                // Compute difference between predicted and calculated-will be used every time so compute once here
                R[i, i] = sd[i] * sd[i];
                H[i, i] = 1;
                Z[i] = value[i] - m_X[i];
                if (m_Mode == FilterMode.WITH_VELOCITY) {
                    H[i, i + m_Pg.Cols] = 0;
                }
            }

            DoubleMatrix S = NMathFunctions2.Product(H, m_P, H.Transpose()) + R;

            // A component is rejected when its innovation exceeds two standard deviations of S.
            // Example: S[i,i] = 0.04 gives a limit of 0.4, so Z = 0.5 rejects. The first failing
            // component stops the check. S entries below 1E-16 are never gated, and with
            // m_RejectMax of 0 nothing is ever rejected.
            for (int i = 0; i < m_Pg.Cols; i++) {
                if ((m_RejectCount < m_RejectMax) && (S[i,i] >= 1E-16) && (Math.Abs(Z[i]) > 2 * Math.Sqrt(S[i,i]))) {

                    FilterAccepted = false;
                    IncrementRejectCount();

                    RejectingMessage(i, Z[i], 2 * Math.Sqrt(S[i, i]), value[i], m_X[i]);
                    break;
                }
            }
            if (FilterAccepted) {
                // Only the last component is passed to AcceptingMessage.
                int i = Z.Length - 1;
                AcceptingMessage(i, Z[i], 2 * Math.Sqrt(S[i, i]), value[i], m_X[i]);
                m_RejectCount = 0;
                // When S cannot be inverted, the update is skipped but the observation still
                // counts as accepted, leaving the predicted state in place.
                if (S.Invertable()) {
                    DoubleMatrix K = NMathFunctions2.Product(m_P, H.Transpose(), S.Inverse());
                    m_P -= NMathFunctions2.Product(K, H, m_P);
                    m_X += NMathFunctions.Product(K, Z);
                }
            }
            return FilterAccepted;
        }

        /// <summary>
        /// Passing MinValue returns a copy of the current state. Any other time is extrapolated
        /// into locals, leaving m_X and m_P unchanged. Before the first observation, returns false
        /// with a null value. In velocity mode the returned vector includes the rate entries.
        /// </summary>
        protected bool Predict(InstrumentTime PredictTime, out DoubleVector value, out InstrumentTime LastGood) {
            bool GotState = false;
            value = null;
            LastGood = InstrumentTime.MinValue;
            if (m_LastUpdateTime != InstrumentTime.MinValue) {
                GotState = true;
                using (m_BaseObsFilterUpdateLock.EnterRead()) {
                    if (PredictTime == InstrumentTime.MinValue) {
                        value = m_X.Clone();
                    } else {
                        double dT = (PredictTime - m_LastUpdateTime).TotalSeconds;
                        DoubleMatrix tmpNewP;
                        Predict(dT, out value, out tmpNewP);
                    }
                }
            }
            if (GotState) {
                LastGood = m_LastGoodTime;
            }
            return GotState;
        }

        /// <summary>
        /// Read once by InitPlantNoise. PlantNoiseForVelocity is used instead in WITH_VELOCITY
        /// mode.
        /// </summary>
        public abstract double PlantNoise {
            get;
        }

        public abstract double PlantNoiseForVelocity {
            get;
        }

        public abstract void ResetMessage();
        public abstract void RejectingMessage(int i, double Z, double ZLimit, double obs, double X);
        public abstract void AcceptingMessage(int i, double Z, double ZLimit, double obs, double X);


    }
}
