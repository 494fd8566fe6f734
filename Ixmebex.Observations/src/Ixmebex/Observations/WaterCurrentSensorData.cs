/*
 * Models current readings, each a byte amplitude plus a velocity and a spread, with a
 * signal-to-noise figure derived from the amplitude, and groups an array of them with validity,
 * availability, age and sample-count flags. Both classes copy deeply through Clone and render
 * through ToString(type), where the collection builds its spreadsheet header and row by joining
 * each reading's own output and then appending its four status fields. A comparer orders single
 * readings by velocity or by spread, using the other value to break ties.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.Observations {
    [Serializable]
    public class WaterCurrentSensorData {

        #region Constructors

        public WaterCurrentSensorData() {
            Amplitude = 0;
            Velocity = 0.0;
            StdDev = 0.0;
        }

        public WaterCurrentSensorData(byte a, double v, double sd) {
            Amplitude = a;
            Velocity = v;
            StdDev = sd;
        }
        #endregion

        #region Public Properties

        public byte Amplitude {
            get;
            set;
        }

        public double Velocity {
            get;
            set;
        }

        public double StdDev {
            get;
            set;
        }

        /// <summary>
        /// Computed on each read from Amplitude, which is promoted to int, so amplitudes below 20
        /// give negative values: 120 gives (120 - 20) * 0.43 = 43.0, and 0 gives -8.6.
        /// </summary>
        public double SNR {
            get { return ((Amplitude - 20) * 0.43); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// All three fields are value types, so the copy shares no state with this reading.
        /// </summary>
        public WaterCurrentSensorData Clone() {
            return new WaterCurrentSensorData(Amplitude, Velocity, StdDev);
        }

        #endregion

        #region Helper Methods

        public override string ToString() {
            return string.Format("WC(Amplitude={0}, Velocity={1}, StdDev={2})", Amplitude, Velocity, StdDev);
        }

        /// <summary>
        /// The match on type is exact and case-sensitive, and any other value, including null,
        /// falls back to ToString(). Both spreadsheet forms end in a comma so the collection can
        /// append further fields straight after them.
        /// </summary>
        public string ToString(string type) {
            string res = "";

            if (type == "csvheader") {
                res = string.Format("Amplitude,Velocity,StdDev,");
            }
            else if (type == "csv") {
                res = string.Format("{0},{1},{2},", Amplitude, Velocity, StdDev);
            }
            else {
                res = ToString();
            }

            return res;
        }

        #endregion
    }

    [Serializable]
    public class WaterCurrentSensorDataCollection {
        #region Member Data

        /// <summary>
        /// Null until set. The constructor and the Current setter store the caller's array
        /// reference itself, so later changes to that array show through here.
        /// </summary>
        private WaterCurrentSensorData[] m_Currents;
        #endregion

        #region Constructors

        public WaterCurrentSensorDataCollection() {
            m_Currents = null;
            Valid = false;
            // Age -1 and Available false are the defaults until a caller sets them. The array
            // constructor uses the same defaults.
            Age = -1;
            Available = false;
            NumberOfSamples = 0;
        }

        public WaterCurrentSensorDataCollection(WaterCurrentSensorData[] currents, bool bValid) {
            m_Currents = currents;
            Valid = bValid;
            Age = -1;
            Available = false;
            NumberOfSamples = 0;
        }
        #endregion

        #region Public Properties

        public WaterCurrentSensorData[] Current {
            get { return m_Currents; }

            set { m_Currents = value; }
        }

        public bool Valid {
            get;
            set;
        }

        public bool Available {
            get;
            set;
        }

        public int Age {
            get;
            set;
        }

        public byte NumberOfSamples {
            get;
            set;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Builds a new array and clones each reading into it, so the copy and the original can be
        /// changed independently. A null array stays null in the copy.
        /// </summary>
        public WaterCurrentSensorDataCollection Clone() {
            WaterCurrentSensorData[] currentsNew = null;

            if (m_Currents != null) {
                currentsNew = new WaterCurrentSensorData[m_Currents.Length];
                for (int i = 0; i < m_Currents.Length; i++) {
                    currentsNew[i] = m_Currents[i].Clone();
                }
            }

            WaterCurrentSensorDataCollection wsdcNew = new WaterCurrentSensorDataCollection(currentsNew, Valid);
            wsdcNew.Age = Age;
            wsdcNew.Available = Available;
            wsdcNew.NumberOfSamples = NumberOfSamples;

            return wsdcNew;
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Produces text such as "0: WC(Amplitude=..., ...) 1: ... Valid=True Available=False
        /// Age=-1 NumberOfSamples=0", with each reading prefixed by its zero-based index.
        /// </summary>
        public override string ToString() {
            string sEval = string.Empty;

            if (m_Currents != null) {
                for (int i = 0; i < m_Currents.Length; i++) {
                    WaterCurrentSensorData wsd = m_Currents[i];
                    sEval = sEval + i.ToString() + ": " + wsd.ToString() + " ";
                }
            }

            sEval = sEval + "Valid=" + Valid.ToString() + " Available=" + Available.ToString() + " Age=" + Age.ToString() + " NumberOfSamples=" + NumberOfSamples.ToString();

            return sEval;
        }

        public string ToString(string type) {
            string res = "";

            if (type == "csvheader") {
                string hdr = "";
                if (m_Currents != null && m_Currents.Length > 0) {
                    for (int i = 0; i < m_Currents.Length; i++) {
                        string msg = m_Currents[i].ToString("csvheader");
                        // Puts the one-based index before every comma, so for i = 1
                        // "Amplitude,Velocity,StdDev," becomes "Amplitude2,Velocity2,StdDev2,".
                        msg = msg.Replace(",", string.Format("{0},", i + 1));
                        hdr += msg;
                    }
                }
                else {
                    // With no readings, the header falls back to a fixed set of column names for
                    // three readings.
                    hdr = "Amplitude1,Velocity1,StdDev1,Amplitude2,Velocity2,StdDev2,Amplitude3,Velocity3,StdDev3,";
                }

                res = string.Format("{0}Valid,Available,Age,NumberOfSamples,", hdr);
            }
            else if (type == "csv") {
                string msg = "";
                if (m_Currents != null) {
                    for (int i = 0; i < m_Currents.Length; i++) {
                        string hdr = m_Currents[i].ToString("csv");
                        msg += hdr;
                    }
                }
                // The readings' values come first, each ending in a comma, followed by the four
                // status fields with no trailing comma. Booleans print as True or False.
                res = string.Format("{0}{1},{2},{3},{4}", msg, Valid, Available, Age, NumberOfSamples);
            }
            else {
                res = ToString();
            }

            return res;
        }

        #endregion
    }

    /// <summary>
    /// Used to sort readings, for example with List.Sort or Array.Sort. The sort key is chosen once
    /// through the constructor.
    /// </summary>
    public class WaterCurrentSensorDataComparer : IComparer<Observations.WaterCurrentSensorData> {

        public enum Order {
            Velocity,
            StdDev
        }

        #region Constructors

        public WaterCurrentSensorDataComparer(Order order) {
            m_Order = order;
        }

        #endregion

        #region IComparer<T> Members

        public int Compare(Observations.WaterCurrentSensorData x, Observations.WaterCurrentSensorData y) {

            if ((x == null) || (y == null))
                throw new ArgumentException();

            double xv1 = x.Velocity;
            double xv2 = y.Velocity;
            double xv3 = x.StdDev;
            double xv4 = y.StdDev;

            switch (m_Order) {
                case Order.Velocity:
                    // If either velocity is NaN, spread alone decides the order. For example,
                    // x.StdDev 0.2 against y.StdDev 0.5 returns -1, and the result is 0 if a
                    // spread is also NaN.
                    if (Double.IsNaN(xv1) || Double.IsNaN(xv2)) {
                        if (Double.IsNaN(xv3) || Double.IsNaN(xv4))
                            return 0;

                        if (xv3 < xv4) return -1;
                        if (xv3 > xv4) return 1;
                        return 0;
                    }
                    // Equal velocities fall through to spread, so velocities 1.0 and 1.0 with
                    // spreads 0.3 and 0.1 return 1.
                    if (xv1 < xv2) return -1;
                    if (xv1 > xv2) return 1;
                    if (xv3 < xv4) return -1;
                    if (xv3 > xv4) return 1;
                    return 0;

                case Order.StdDev:
                // Mirrors the velocity case with the two keys swapped. Any Order value other than
                // Velocity sorts by spread.
                default:
                    if (Double.IsNaN(xv3) || Double.IsNaN(xv4)) {
                        if (Double.IsNaN(xv1) || Double.IsNaN(xv2))
                            return 0;

                        if (xv1 < xv2) return -1;
                        if (xv1 > xv2) return 1;
                        return 0;
                    }
                    if (xv3 < xv4) return -1;
                    if (xv3 > xv4) return 1;
                    if (xv1 < xv2) return -1;
                    if (xv1 > xv2) return 1;
                    return 0;
            }
        }

        #endregion

        #region Member Data

        private Order m_Order;

        #endregion
    }
}
