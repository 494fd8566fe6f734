/*
 * Holds the calibration data model: the estimated state with its sigmas and result counters, the
 * solver settings, and per-set acoustic, attitude and position series. Per-beacon values are 3-row
 * matrices with one column per beacon, and per-transceiver values are arrays or columns indexed by
 * transceiver. Time series are parallel arrays that share one sample index. Constructors size
 * these from counts, and classes without constructors leave their members null until the caller
 * fills them.
 */
using System;
using System.Collections.Generic;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Interpolation;
using Ixmebex.Helpers;

namespace CASIUS6
{
    public class Xstate
    {
        public Matrix<double> m_BPosXYZ = Matrix<double>.Build.Dense(3, 1);
        public Matrix<double> m_BPosLLH = Matrix<double>.Build.Dense(3, 1);
        public Matrix<double> m_BPosNED = Matrix<double>.Build.Dense(3, 1);
        public long[] m_UidBea = new long[1];

        public Matrix<double> m_Gps2UsblOffsetFSD = Matrix<double>.Build.Dense(3, 1);
        public double[] m_Alpha = new double[1];
        public double[] m_Beta = new double[1];
        public double[] m_Gamma = new double[1];
        public long[] m_UidUsbl = new long[1];

        public double m_SoS, m_SoSusbl, m_SoSsurf;
        public string m_VesselName;

        public double m_kt;
        public double m_kn = 1.0;
        public double m_kbt = 1.0;
        public double[][] CasiusPitchRollHeading { get; set; }
        public Sigmas m_Sigmas;

        public CasiusResult m_result;

        /// <summary>
        /// Replaces the one-column defaults with storage for nBea beacons and nUsbl transceivers;
        /// for example, nBea 4 gives 3×4 position matrices and a four-entry UID array. If an
        /// allocation throws, such as on a negative count, the error is logged, later fields keep
        /// their defaults, and m_Sigmas and m_result stay null.
        /// </summary>
        public Xstate(int nBea, int nUsbl)
        {
            try
            {
                m_UidBea = new long[nBea];

                m_BPosXYZ = Matrix<double>.Build.Dense(3, nBea);
                m_BPosLLH = Matrix<double>.Build.Dense(3, nBea);
                m_BPosNED = Matrix<double>.Build.Dense(3, nBea);
                // Each column is one transceiver's offset, at the same index used in m_Alpha,
                // m_Beta, m_Gamma and m_UidUsbl.
                m_Gps2UsblOffsetFSD = Matrix<double>.Build.Dense(3, nUsbl);

                m_Alpha = new double[nUsbl];
                m_Beta = new double[nUsbl];
                m_Gamma = new double[nUsbl];
                m_UidUsbl = new long[nUsbl];

                m_Sigmas = new Sigmas(nBea, nUsbl);
                m_result = new CasiusResult();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception.", 81001);
            }
        }
    }

    public class Sigmas
    {
        public Matrix<double> m_BPosNEDSig = Matrix<double>.Build.Dense(3, 1);

        public double[] m_AlphaSig;
        public double[] m_BetaSig;
        public double[] m_GammaSig;

        public double m_SoSSig = 100.0;

        public Matrix<double> m_UsblOffsetFSD = Matrix<double>.Build.Dense(3, 1);

        public double m_KnSig = 1.0e-7;
        public double m_KbtSig = 1.0e-7;

        /// <summary>
        /// Shapes the sigma storage like Xstate for the same counts, with one column per beacon and
        /// one entry per transceiver, while the scalar sigmas keep their field defaults. If an
        /// allocation fails, the error is logged and the angle arrays may stay null.
        /// </summary>
        public Sigmas(int nBea, int nUsbl)
        {
            try
            {
                m_BPosNEDSig = Matrix<double>.Build.Dense(3, nBea);
                m_UsblOffsetFSD = Matrix<double>.Build.Dense(3, nUsbl);
                m_AlphaSig = new double[nUsbl];
                m_BetaSig = new double[nUsbl];
                m_GammaSig = new double[nUsbl];
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81002);
            }
        }
    }

    public class CasiusResult
    {
        /// <summary>
        /// Fixed at length two, so only indexes 0 and 1 are valid whatever the beacon or
        /// transceiver count.
        /// </summary>
        public bool[] m_ConvergenceFlag = new bool[2];
        public int[] m_NumIter = new int[2];
        public int[] m_NumObs = new int[2];
        public int[] m_NumExcl = new int[2];
        public double m_yTwtRms = 0.0;
        public double m_LMRms = 0.0;
    }

    public class XstateInfo
    {
        public bool[] m_xflag;
        public List<String> m_ParameterTypes;
    }

    public class Observation
    {
        public double M;
        public double L;
        public double twtt;
    }

    public class DataSelection
    {
        public List<long> m_beaUid;
        public long m_attitudeUid;
        public long m_headingUid;
        public long m_gpsUid;
        public List<long> m_usblUid;
        public int[] m_setIndices;

        /// <summary>
        /// Keeps the given list and array references without copying them, so later changes the
        /// caller makes show up here; null arguments are stored as null.
        /// </summary>
        public DataSelection(List<long> beaUid, long attitudeUid, long headingUid, long gpsUid, List<long> usblUid, int[] setIndices)
        {
            m_beaUid = beaUid;
            m_attitudeUid = attitudeUid;
            m_headingUid = headingUid;
            m_gpsUid = gpsUid;
            m_usblUid = usblUid;
            m_setIndices = setIndices;
        }
    }

    public class AttitudeCol
    {
        public class Attitude
        {
            public double[] m_t;
            public double[] m_PitchE;
            public double[] m_RollE;
            public double[] m_HeadingE;

            /// <summary>
            /// Allocates four parallel arrays of length n, where entry i of each belongs to the
            /// sample at m_t[i].
            /// </summary>
            public Attitude(int n)
            {
                m_t = new double[n];
                m_PitchE = new double[n];
                m_RollE = new double[n];
                m_HeadingE = new double[n];
            }
        }

        /// <summary>
        /// The class never creates these three, so they stay null until assigned.
        /// </summary>
        public Attitude m_AttTimeOfGps;
        public Attitude m_AttToa;
        public Attitude m_AttTot;
    }

    /// <summary>
    /// All four fields are null until the caller sets them; nothing here links the spline to the
    /// arrays.
    /// </summary>
    public class TideSpline
    {
        public List<DateTime> m_tideDateTimeList;
        public double[] m_tideSeconds;
        public double[] m_tideHeight;
        public CubicSpline m_splineTide;
    }

    public class GpsPositionCol
    {
        public class GpsPosition
        {
            public Matrix<double> m_LLH;
            public Matrix<double> m_XYZ;
            public double[] m_t;

            public double[] m_sigma3D;

            /// <summary>
            /// Column i of m_LLH and m_XYZ, together with entry i of m_t and m_sigma3D, describe
            /// the same fix. An allocation failure, such as a negative n, is logged and leaves the
            /// remaining members null.
            /// </summary>
            public GpsPosition(int n)
            {
                try
                {
                    m_LLH = Matrix<double>.Build.Dense(3, n);
                    m_XYZ = Matrix<double>.Build.Dense(3, n);
                    m_t = new double[n];
                    m_sigma3D = new double[n];
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "CASIUS Exception", 81003);
                }
            }
        }

        public GpsPosition m_Gps_tgps;
        public GpsPosition m_GPS_toa;
        public GpsPosition m_GPS_tot;
    }

    public class BeaPos
    {
        public Matrix<double> m_Xyz;
        public Matrix<double> m_Usbl2BeaBt;
        public Matrix<double> m_Ned;
        public Matrix<double> m_BoresightAngle;
        public Matrix<double> m_UsblAzimuth;
        public Matrix<double> m_qjsum;
        public long[] m_UsblTxUid;
        public long[] m_UsblRxUid;
        public int m_Index;
    }

    public class Acoustic
    {
        public double[] m_toa;
        public double[] m_tat;
        public double[] m_twt;
        public double[] m_L;
        public double[] m_M;
        public double[] m_qjsum;
        /// <summary>
        /// Three rows by n columns, so column i holds the three node entries of observation i.
        /// </summary>
        public long[,] m_nodes;

        public double[] m_sigmaLM;
        public double[] m_sigmaTwT;

        /// <summary>
        /// Sizes every per-observation array to n so that index i refers to the same observation
        /// throughout. Unlike the other constructors it has no try/catch, so a bad n throws to the
        /// caller.
        /// </summary>
        public Acoustic(int n)
        {
            m_toa = new double[n];
            m_tat = new double[n];
            m_twt = new double[n];
            m_L = new double[n];
            m_M = new double[n];
            m_qjsum = new double[n];
            m_nodes = new long[3, n];

            m_sigmaLM = new double[n];
            m_sigmaTwT = new double[n];
        }
    }

    public class DataSet
    {
        public Acoustic m_Acoustic;
        public AttitudeCol m_AttitudeCol;
        public GpsPositionCol m_GpsPositionCol;
        public int m_Index;
        public bool[] m_plotItem;
    }

    /// <summary>
    /// A new instance allows at most 30 iterations, uses a 1e-4 convergence threshold and an
    /// outlier threshold of 10 with exclusion on, and leaves m_Mode at its enum's zero value.
    /// </summary>
    public class EngineSettings
    {
        public EngMode m_Mode;
        public int m_Max_Iterations = 30;
        public double m_Conv_Threshold = 1e-4;
        public double m_MAD_Threshold = 10.0;
        public bool m_ExcludeOutlier = true;

        public bool m_tide_aiding = false;

        public bool m_est_height_offset = false;
        public bool m_fix_gps_height = false;

        public bool m_use_priors = true;
        public bool m_two_step = true;
        public bool m_blunder_correct = true;
        public bool m_refraction_correct = true;
        public double m_DeWeightAngle = 90;
        public bool m_SosAuto = false;
        public int m_NObsSigmaThr = 100;
        public bool m_plotRejectedPoints = false;
    }

    public class PosPercentiles
    {
        public double m_pct39p4;
        public double m_pct50p0;
        public double m_pct63p2;
        public double m_pct86p5;
        public double m_pct95p0;
    }
}
