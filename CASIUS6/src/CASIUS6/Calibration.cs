/*
 * The calibration engine. CasiusProcess turns the selected data sets of a .cas2 file into per-set
 * acoustic, GNSS and attitude series (GNSS linearly interpolated in ECEF and attitude linearly in
 * angle at each ping's transmit and receive time) and solves, by weighted Gauss-Newton least
 * squares, the beacon positions, the mean sound speed and each transceiver's GNSS-to-transceiver
 * offset (forward, starboard, down) and alignment angles (alpha about forward, beta about
 * starboard, gamma about down). A ping's two-way travel time is modelled as the sum of the
 * transmit-to-beacon and beacon-to-receive distances over the sound speed, and its direction
 * cosines (slowness Jx, Jy times the surface sound speed, or times the mean sound speed with
 * refraction correction) as the beacon direction seen in the transceiver frame. The first stage
 * (box-in) uses ranges only and solves beacons and sound speed; the second also uses directions
 * and solves offsets and angles. The solved state is relative to the attitude sensor;
 * xsAtt2xsShip turns it into the ship frame. BeaconPositions back-plots each ping as a beacon fix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.Casius;
using Ixmebex.Helpers;
using MathNet.Numerics.LinearAlgebra;

namespace CASIUS6
{
    public class Calibration
    {
        private const double c_Deg = Math.PI / 180.0;
        private const double c_A = 6378137.0;
        private const double c_F = 1.0 / 298.257223563;
        private static readonly double c_E2 = c_F * (2.0 - c_F);

        /// <summary>
        /// One selected ping with the ship position (ECEF) and body-to-ECEF rotation at its
        /// transmit (tot) and receive (toa) time.
        /// </summary>
        private class Ping
        {
            public int m_Set, m_Obs, m_Usbl, m_Bea;
            public double m_Twt, m_L, m_M, m_SigT, m_SigLM;
            public double[] m_GpsTot, m_GpsToa;
            public double[,] m_CbeTot, m_CbeToa;
            public bool m_Used = true;
        }

        /// <summary>
        /// Runs the calibration on the selected data. Returns the estimated state (relative to the
        /// attitude sensor), or null when there is no solution; dataSets receives the processed
        /// sets (empty when no valid data) and xsStart the starting state.
        /// </summary>
        public static Xstate CasiusProcess(Casius2XMLFile data, EngineSettings settings, DataSelection sel, out List<DataSet> dataSets, out Xstate xsStart)
        {
            dataSets = new List<DataSet>();
            xsStart = null;
            try
            {
                int nBea = sel.m_beaUid.Count;
                int nUsbl = sel.m_usblUid.Count;
                double sosSurf = settings.m_SosAuto ? data.SoundSpeed.SurfaceSoundSpeedAuto : data.SoundSpeed.SurfaceSoundSpeed;
                double sosAvg = settings.m_SosAuto ? data.SoundSpeed.AverageSoundSpeedAuto : data.SoundSpeed.AverageSoundSpeed;
                double sosAvgErr = settings.m_SosAuto ? data.SoundSpeed.AverageSoundSpeedErrorAuto : data.SoundSpeed.AverageSoundSpeedError;

                List<Ping> pings = new List<Ping>();
                double[] origin = null;
                foreach (int setIndex in sel.m_setIndices)
                {
                    DataSet ds = BuildDataSet(data, settings, sel, setIndex, sosSurf, pings, dataSets.Count);
                    if (ds != null)
                    {
                        if (origin == null)
                        {
                            origin = Column(ds.m_GpsPositionCol.m_Gps_tgps.m_XYZ, 0);
                        }
                        dataSets.Add(ds);
                    }
                }
                if (pings.Count == 0)
                {
                    return null;
                }

                // Starting state: file beacons and sound speed, and the file's ship-frame offsets
                // and angles turned into the attitude-sensor frame.
                int nPar = 3 * nBea + 1 + 6 * nUsbl;
                double[] p0 = new double[nPar];
                double[] prior = Enumerable.Repeat(double.NaN, nPar).ToArray();
                double[][] beaBase = new double[nBea][];
                double[][,] beaCne = new double[nBea][,];
                for (int b = 0; b < nBea; b++)
                {
                    Casius2XMLFileBeacon beacon = data.GetBeacon(sel.m_beaUid[b]);
                    beaBase[b] = LlhToEcef(beacon.Latitude, beacon.Longitude, -beacon.Depth);
                    beaCne[b] = Cne(beacon.Latitude, beacon.Longitude);
                    prior[3 * b] = prior[3 * b + 1] = beacon.PositionError;
                    prior[3 * b + 2] = beacon.DepthError;
                }
                int iSos = 3 * nBea;
                p0[iSos] = sosAvg;
                prior[iSos] = sosAvgErr;
                Casius2XMLFileGNSSs gnss = data.GNSSs.FirstOrDefault(g => g.UID == sel.m_gpsUid);
                double[,] cas = AttToShip(data, sel);
                for (int u = 0; u < nUsbl; u++)
                {
                    Casius2XMLFileTransceiver t = data.GetTransceiver(sel.m_usblUid[u]);
                    int k = iSos + 1 + 6 * u;
                    double[] offShip =
                    {
                        t.ForwardOffset - (gnss != null ? gnss.ForwardOffset : 0.0),
                        t.StarboardOffset - (gnss != null ? gnss.StarboardOffset : 0.0),
                        t.DepthOffset + (gnss != null ? gnss.HeightOffset : 0.0)
                    };
                    double[] off = MulT(cas, offShip);
                    double[,] cua = MulT(cas, Euler(t.TransceiverToShipRollCorrection * c_Deg, t.TransceiverToShipPitchCorrection * c_Deg, t.TransceiverToShipHeadingCorrection * c_Deg));
                    double[] abg = Angles(cua);
                    Array.Copy(off, 0, p0, k, 3);
                    Array.Copy(abg, 0, p0, k + 3, 3);
                    prior[k] = prior[k + 1] = t.OffsetError;
                    prior[k + 2] = t.DepthError;
                }

                xsStart = MakeState(p0, null, null, sel, beaBase, beaCne, origin, sosSurf, data);
                xsStart.m_Sigmas.m_SoSSig = sosAvgErr;
                for (int b = 0; b < nBea; b++)
                {
                    for (int c = 0; c < 3; c++)
                    {
                        xsStart.m_Sigmas.m_BPosNEDSig[c, b] = prior[3 * b + c];
                    }
                }
                for (int u = 0; u < nUsbl; u++)
                {
                    for (int c = 0; c < 3; c++)
                    {
                        xsStart.m_Sigmas.m_UsblOffsetFSD[c, u] = prior[iSos + 1 + 6 * u + c];
                    }
                }

                // Stages: box-in (ranges; beacons and sound speed), then the full solution with
                // directions, offsets and angles.
                List<bool> stages = new List<bool>();
                if (settings.m_Mode == EngMode.Boxin || settings.m_two_step)
                {
                    stages.Add(false);
                }
                if (settings.m_Mode != EngMode.Boxin)
                {
                    stages.Add(true);
                }
                bool refract = settings.m_Mode == EngMode.Calibration && settings.m_refraction_correct;

                double[] p = (double[])p0.Clone();
                CasiusResult result = new CasiusResult();
                Matrix<double> cov = null;
                List<int> est = null;
                for (int s = 0; s < stages.Count; s++)
                {
                    bool full = stages[s];
                    est = new List<int>();
                    for (int k = 0; k < iSos + 1; k++)
                    {
                        est.Add(k);
                    }
                    if (full)
                    {
                        for (int u = 0; u < nUsbl; u++)
                        {
                            int k = iSos + 1 + 6 * u;
                            est.Add(k);
                            est.Add(k + 1);
                            if (settings.m_est_height_offset && u > 0)
                            {
                                est.Add(k + 2);
                            }
                            est.Add(k + 3);
                            est.Add(k + 4);
                            est.Add(k + 5);
                        }
                    }

                    int excluded = 0;
                    for (int pass = 0; pass < 10; pass++)
                    {
                        cov = Solve(p, p0, prior, est, pings, full, refract, sosSurf, beaBase, beaCne, settings, out bool converged, out int nIter);
                        result.m_ConvergenceFlag[s] = converged;
                        result.m_NumIter[s] = nIter;
                        int newlyExcluded = settings.m_ExcludeOutlier ? ExcludeOutliers(p, pings, full, refract, sosSurf, beaBase, beaCne, settings.m_MAD_Threshold) : 0;
                        excluded += newlyExcluded;
                        if (newlyExcluded == 0)
                        {
                            break;
                        }
                    }
                    result.m_NumObs[s] = pings.Count(pg => pg.m_Used);
                    result.m_NumExcl[s] = excluded;

                    double sumT = 0.0, sumLM = 0.0;
                    int nT = 0, nLM = 0;
                    foreach (Ping pg in pings.Where(pg => pg.m_Used))
                    {
                        double[] r = PingResiduals(p, pg, full, refract, sosSurf, beaBase, beaCne);
                        sumT += Math.Pow(r[0] / p[iSos], 2);
                        nT++;
                        if (full)
                        {
                            sumLM += r[1] * r[1] + r[2] * r[2];
                            nLM += 2;
                        }
                    }
                    result.m_yTwtRms = nT > 0 ? Math.Sqrt(sumT / nT) : 0.0;
                    result.m_LMRms = nLM > 0 ? Math.Sqrt(sumLM / nLM) : 0.0;
                }

                foreach (Ping pg in pings)
                {
                    dataSets[pg.m_Set].m_plotItem[pg.m_Obs] = pg.m_Used;
                }
                if (p.Any(double.IsNaN))
                {
                    return null;
                }
                return MakeState(p, cov, est, sel, beaBase, beaCne, origin, sosSurf, data, result);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81200);
                return null;
            }
        }

        /// <summary>
        /// Turns a state relative to the attitude sensor into the ship frame through the mounting
        /// offsets of the selected pitch-roll and heading sensors.
        /// </summary>
        public static Xstate xsAtt2xsShip(Xstate xs, Casius2XMLFile data, DataSelection sel)
        {
            int nBea = xs.m_UidBea.Length;
            int nUsbl = xs.m_UidUsbl.Length;
            Xstate ship = new Xstate(nBea, nUsbl);
            ship.m_BPosXYZ = xs.m_BPosXYZ.Clone();
            ship.m_BPosLLH = xs.m_BPosLLH.Clone();
            ship.m_BPosNED = xs.m_BPosNED.Clone();
            ship.m_UidBea = (long[])xs.m_UidBea.Clone();
            ship.m_UidUsbl = (long[])xs.m_UidUsbl.Clone();
            ship.m_SoS = xs.m_SoS;
            ship.m_SoSusbl = xs.m_SoSusbl;
            ship.m_SoSsurf = xs.m_SoSsurf;
            ship.m_VesselName = xs.m_VesselName;
            ship.m_kt = xs.m_kt;
            ship.m_kn = xs.m_kn;
            ship.m_kbt = xs.m_kbt;
            ship.m_Sigmas = xs.m_Sigmas;
            ship.m_result = xs.m_result;

            double[,] cas = AttToShip(data, sel);
            for (int u = 0; u < nUsbl; u++)
            {
                double[] off = Mul(cas, new[] { xs.m_Gps2UsblOffsetFSD[0, u], xs.m_Gps2UsblOffsetFSD[1, u], xs.m_Gps2UsblOffsetFSD[2, u] });
                for (int c = 0; c < 3; c++)
                {
                    ship.m_Gps2UsblOffsetFSD[c, u] = off[c];
                }
                double[] abg = Angles(Mul(cas, Euler(xs.m_Alpha[u], xs.m_Beta[u], xs.m_Gamma[u])));
                ship.m_Alpha[u] = abg[0];
                ship.m_Beta[u] = abg[1];
                ship.m_Gamma[u] = abg[2];
            }
            return ship;
        }

        /// <summary>
        /// Converts the alignment angles (radians) into the pitch, roll and heading corrections of
        /// the earlier calibration tool, whose pitch and roll are the sines of the tilted vertical
        /// axis and whose heading is applied before the tilt.
        /// </summary>
        public static double[] EulerBeAlGa2CasCorrBeAlGa(double beta, double alpha, double gamma)
        {
            // Ship-to-transceiver rotation in starboard, forward, up axes.
            double[,] m = Mul(Mul(RotY(-alpha), RotX(-beta)), RotZ(gamma));
            double spp = -m[1, 2];
            double spr = -m[0, 2];
            double cpcr = Math.Sqrt(Math.Max(0.0, 1.0 - spp * spp - spr * spr));
            double o = 1.0 + cpcr;
            double[,] tilt =
            {
                { 1.0 - spr * spr / o, -spr * spp / o, -spr },
                { -spp * spr / o, 1.0 - spp * spp / o, -spp },
                { spr, spp, cpcr }
            };
            double[,] rh = MulT(tilt, m);
            return new[] { Math.Asin(spp), Math.Asin(-spr), Math.Atan2(rh[0, 1], rh[0, 0]) };
        }

        /// <summary>
        /// Back-plots every ping to the given beacon as a beacon fix (ship position, offset,
        /// attitude, alignment and the measured direction at half the two-way range), one BeaPos
        /// per data set; rejected pings are left out unless includeRejected. Percentiles are of the
        /// horizontal distances of the fixes from the state's beacon position.
        /// </summary>
        public static List<BeaPos> BeaconPositions(Xstate xs, List<DataSet> dataSets, long beaconUid, bool includeRejected, out PosPercentiles percentiles)
        {
            List<BeaPos> list = new List<BeaPos>();
            List<double> dist = new List<double>();
            int b = Array.IndexOf(xs.m_UidBea, beaconUid);
            double[] bea = Column(xs.m_BPosXYZ, b);
            double[,] cne = Cne(xs.m_BPosLLH[0, b], xs.m_BPosLLH[1, b]);
            foreach (DataSet ds in dataSets)
            {
                Acoustic ac = ds.m_Acoustic;
                List<int> idx = new List<int>();
                for (int i = 0; i < ac.m_toa.Length; i++)
                {
                    if (ac.m_nodes[2, i] == beaconUid && (includeRejected || ds.m_plotItem[i]))
                    {
                        idx.Add(i);
                    }
                }
                int n = idx.Count;
                BeaPos bp = new BeaPos
                {
                    m_Xyz = Matrix<double>.Build.Dense(3, n),
                    m_Ned = Matrix<double>.Build.Dense(3, n),
                    m_Usbl2BeaBt = Matrix<double>.Build.Dense(3, n),
                    m_BoresightAngle = Matrix<double>.Build.Dense(1, n),
                    m_UsblAzimuth = Matrix<double>.Build.Dense(1, n),
                    m_qjsum = Matrix<double>.Build.Dense(1, n),
                    m_UsblTxUid = new long[n],
                    m_UsblRxUid = new long[n],
                    m_Index = ds.m_Index
                };
                GpsPositionCol.GpsPosition gps = ds.m_GpsPositionCol.m_GPS_toa;
                AttitudeCol.Attitude att = ds.m_AttitudeCol.m_AttToa;
                for (int j = 0; j < n; j++)
                {
                    int i = idx[j];
                    int u = Array.IndexOf(xs.m_UidUsbl, ac.m_nodes[1, i]);
                    double range = xs.m_SoS * ac.m_twt[i] / 2.0;
                    double n2 = Math.Max(0.0, 1.0 - ac.m_L[i] * ac.m_L[i] - ac.m_M[i] * ac.m_M[i]);
                    double[] vu = { ac.m_L[i] * range, ac.m_M[i] * range, Math.Sqrt(n2) * range };
                    double[,] cbe = Mul(Cne(gps.m_LLH[0, i], gps.m_LLH[1, i]), Euler(att.m_RollE[i], att.m_PitchE[i], att.m_HeadingE[i]));
                    double[] off = { xs.m_Gps2UsblOffsetFSD[0, u], xs.m_Gps2UsblOffsetFSD[1, u], xs.m_Gps2UsblOffsetFSD[2, u] };
                    double[] vb = Add(off, Mul(Euler(xs.m_Alpha[u], xs.m_Beta[u], xs.m_Gamma[u]), vu));
                    double[] fix = Add(Column(gps.m_XYZ, i), Mul(cbe, vb));
                    double[] ned = MulT(cne, Sub(fix, bea));
                    for (int c = 0; c < 3; c++)
                    {
                        bp.m_Xyz[c, j] = fix[c];
                        bp.m_Ned[c, j] = ned[c];
                        bp.m_Usbl2BeaBt[c, j] = vu[c];
                    }
                    bp.m_BoresightAngle[0, j] = Math.Acos(Math.Sqrt(n2));
                    bp.m_UsblAzimuth[0, j] = Math.Atan2(ac.m_M[i], ac.m_L[i]);
                    bp.m_qjsum[0, j] = ac.m_qjsum[i];
                    bp.m_UsblTxUid[j] = ac.m_nodes[0, i] != 0 ? ac.m_nodes[0, i] : ac.m_nodes[1, i];
                    bp.m_UsblRxUid[j] = ac.m_nodes[1, i];
                    dist.Add(Math.Sqrt(ned[0] * ned[0] + ned[1] * ned[1]));
                }
                list.Add(bp);
            }
            dist.Sort();
            percentiles = new PosPercentiles
            {
                m_pct39p4 = Percentile(dist, 39.4),
                m_pct50p0 = Percentile(dist, 50.0),
                m_pct63p2 = Percentile(dist, 63.2),
                m_pct86p5 = Percentile(dist, 86.5),
                m_pct95p0 = Percentile(dist, 95.0)
            };
            return list;
        }

        /// <summary>
        /// Builds one processed data set from the file's set at setIndex and appends its valid
        /// pings; null when the set has too little GNSS data or no valid ping.
        /// </summary>
        private static DataSet BuildDataSet(Casius2XMLFile data, EngineSettings settings, DataSelection sel, int setIndex, double sosSurf, List<Ping> pings, int setNumber)
        {
            Casius2XMLFileDataSet fs = data.DataSets[setIndex];
            List<Casius2XMLFileGNSSRecord> gnss = fs.GNSSDataList.Where(g => g.UID == sel.m_gpsUid).OrderBy(g => g.Time).ToList();
            if (gnss.Count < 2)
            {
                return null;
            }
            List<Casius2XMLFileAHRSRecord> pr = fs.AHRSDataList.Where(a => a.UID == sel.m_attitudeUid && !double.IsNaN(a.Pitch) && !double.IsNaN(a.Roll)).OrderBy(a => a.Time).ToList();
            List<Casius2XMLFileAHRSRecord> hd = fs.AHRSDataList.Where(a => a.UID == sel.m_headingUid && !double.IsNaN(a.Heading)).OrderBy(a => a.Time).ToList();
            long t0 = gnss[0].Time.Ticks;
            Func<CommonTime, double> sec = t => (t.Ticks - t0) / (double)TimeSpan.TicksPerSecond;

            double[] tg = gnss.Select(g => sec(g.Time)).ToArray();
            double[][] xyz = gnss.Select(g => LlhToEcef(g.Latitude, g.Longitude, settings.m_fix_gps_height ? g.GeoidalSeparation : g.Altitude + g.GeoidalSeparation)).ToArray();
            double[] tPr = pr.Select(a => sec(a.Time)).ToArray();
            double[] pitch = pr.Select(a => a.Pitch * c_Deg).ToArray();
            double[] roll = pr.Select(a => a.Roll * c_Deg).ToArray();
            double[] tHd = hd.Select(a => sec(a.Time)).ToArray();
            double[] heading = Unwrap(hd.Select(a => a.Heading * c_Deg).ToArray());

            List<Casius2XMLFileAcousticRecord> acs = fs.AcousticDataList.Where(r =>
                sel.m_usblUid.Contains(r.Node2Uid) && sel.m_beaUid.Contains(r.Node3Uid) &&
                r.TravelTimeMs > 0.0 && !double.IsNaN(r.Jx) && !double.IsNaN(r.Jy)).ToList();
            List<double> tot = new List<double>(), toa = new List<double>();
            List<Casius2XMLFileAcousticRecord> valid = new List<Casius2XMLFileAcousticRecord>();
            foreach (Casius2XMLFileAcousticRecord r in acs)
            {
                double ta = sec(r.Time);
                double twt = 2.0 * r.TravelTimeMs / 1000.0;
                double tat = double.IsNaN(r.TurnAroundTime) ? 0.0 : r.TurnAroundTime / 1000.0;
                double tt = ta - twt - tat;
                if (tt >= tg[0] && ta <= tg[tg.Length - 1] && InSpan(tPr, tt, ta) && InSpan(tHd, tt, ta))
                {
                    valid.Add(r);
                    tot.Add(tt);
                    toa.Add(ta);
                }
            }
            if (valid.Count == 0)
            {
                return null;
            }

            int n = valid.Count;
            DataSet ds = new DataSet { m_Index = setIndex, m_Acoustic = new Acoustic(n), m_plotItem = Enumerable.Repeat(true, n).ToArray() };
            ds.m_GpsPositionCol = new GpsPositionCol
            {
                m_Gps_tgps = new GpsPositionCol.GpsPosition(gnss.Count),
                m_GPS_toa = new GpsPositionCol.GpsPosition(n),
                m_GPS_tot = new GpsPositionCol.GpsPosition(n)
            };
            ds.m_AttitudeCol = new AttitudeCol
            {
                m_AttTimeOfGps = new AttitudeCol.Attitude(gnss.Count),
                m_AttToa = new AttitudeCol.Attitude(n),
                m_AttTot = new AttitudeCol.Attitude(n)
            };
            for (int i = 0; i < gnss.Count; i++)
            {
                SetGps(ds.m_GpsPositionCol.m_Gps_tgps, i, tg[i], xyz[i], gnss[i].Sigma);
                SetAtt(ds.m_AttitudeCol.m_AttTimeOfGps, i, tg[i], tPr, pitch, roll, tHd, heading);
            }

            Acoustic ac = ds.m_Acoustic;
            for (int i = 0; i < n; i++)
            {
                Casius2XMLFileAcousticRecord r = valid[i];
                ac.m_toa[i] = toa[i];
                ac.m_twt[i] = 2.0 * r.TravelTimeMs / 1000.0;
                ac.m_tat[i] = double.IsNaN(r.TurnAroundTime) ? 0.0 : r.TurnAroundTime / 1000.0;
                ac.m_L[i] = r.Jx * sosSurf;
                ac.m_M[i] = r.Jy * sosSurf;
                ac.m_qjsum[i] = r.QjSum;
                ac.m_nodes[0, i] = r.Node1Uid;
                ac.m_nodes[1, i] = r.Node2Uid;
                ac.m_nodes[2, i] = r.Node3Uid;
                Casius2XMLFileTransceiver t = data.GetTransceiver(r.Node2Uid);
                double rangeErr = t != null ? t.RangeErrorMetres : double.NaN;
                ac.m_sigmaTwT[i] = r.SigmaTT > 0.0 ? 2.0 * r.SigmaTT / 1000.0 : rangeErr > 0.0 ? 2.0 * rangeErr / sosSurf : 1.0e-4;
                ac.m_sigmaLM[i] = r.SigmaUSBL > 0.0 ? r.SigmaUSBL : 1.0e-3;
                double deweight = Math.Asin(Math.Min(1.0, Math.Sqrt(ac.m_L[i] * ac.m_L[i] + ac.m_M[i] * ac.m_M[i]))) / c_Deg;
                if (deweight > settings.m_DeWeightAngle)
                {
                    ac.m_sigmaLM[i] *= 10.0;
                }

                SetGps(ds.m_GpsPositionCol.m_GPS_tot, i, tot[i], Interp(tg, xyz, tot[i]), double.NaN);
                SetGps(ds.m_GpsPositionCol.m_GPS_toa, i, toa[i], Interp(tg, xyz, toa[i]), double.NaN);
                SetAtt(ds.m_AttitudeCol.m_AttTot, i, tot[i], tPr, pitch, roll, tHd, heading);
                SetAtt(ds.m_AttitudeCol.m_AttToa, i, toa[i], tPr, pitch, roll, tHd, heading);

                pings.Add(new Ping
                {
                    m_Set = setNumber,
                    m_Obs = i,
                    m_Usbl = sel.m_usblUid.IndexOf(r.Node2Uid),
                    m_Bea = sel.m_beaUid.IndexOf(r.Node3Uid),
                    m_Twt = ac.m_twt[i],
                    m_L = ac.m_L[i],
                    m_M = ac.m_M[i],
                    m_SigT = ac.m_sigmaTwT[i],
                    m_SigLM = ac.m_sigmaLM[i],
                    m_GpsTot = Column(ds.m_GpsPositionCol.m_GPS_tot.m_XYZ, i),
                    m_GpsToa = Column(ds.m_GpsPositionCol.m_GPS_toa.m_XYZ, i),
                    m_CbeTot = Cbe(ds.m_GpsPositionCol.m_GPS_tot, ds.m_AttitudeCol.m_AttTot, i),
                    m_CbeToa = Cbe(ds.m_GpsPositionCol.m_GPS_toa, ds.m_AttitudeCol.m_AttToa, i)
                });
            }
            return ds;
        }

        /// <summary>
        /// Gauss-Newton iterations on the estimated parameters until the largest update is below
        /// the convergence threshold; returns the covariance of the estimated parameters.
        /// </summary>
        private static Matrix<double> Solve(double[] p, double[] p0, double[] prior, List<int> est, List<Ping> pings, bool full, bool refract,
            double sosSurf, double[][] beaBase, double[][,] beaCne, EngineSettings settings, out bool converged, out int nIter)
        {
            converged = false;
            nIter = 0;
            Matrix<double> j = null;
            while (nIter < settings.m_Max_Iterations)
            {
                double[] r = Residuals(p, p0, prior, est, pings, full, refract, sosSurf, beaBase, beaCne, settings.m_use_priors);
                j = Matrix<double>.Build.Dense(r.Length, est.Count);
                for (int c = 0; c < est.Count; c++)
                {
                    int k = est[c];
                    double h = IsAngle(k, beaBase.Length) ? 1.0e-7 : 1.0e-4;
                    double keep = p[k];
                    p[k] = keep + h;
                    double[] rp = Residuals(p, p0, prior, est, pings, full, refract, sosSurf, beaBase, beaCne, settings.m_use_priors);
                    p[k] = keep - h;
                    double[] rm = Residuals(p, p0, prior, est, pings, full, refract, sosSurf, beaBase, beaCne, settings.m_use_priors);
                    p[k] = keep;
                    for (int i = 0; i < r.Length; i++)
                    {
                        j[i, c] = (rp[i] - rm[i]) / (2.0 * h);
                    }
                }
                Vector<double> dx = j.QR().Solve(-Vector<double>.Build.DenseOfArray(r));
                nIter++;
                double max = 0.0;
                for (int c = 0; c < est.Count; c++)
                {
                    p[est[c]] += dx[c];
                    max = Math.Max(max, Math.Abs(dx[c]));
                }
                if (double.IsNaN(max))
                {
                    return null;
                }
                if (max < settings.m_Conv_Threshold)
                {
                    converged = true;
                    break;
                }
            }
            return j != null ? j.TransposeThisAndMultiply(j).Inverse() : null;
        }

        private static bool IsAngle(int k, int nBea)
        {
            int q = k - (3 * nBea + 1);
            return q >= 0 && q % 6 >= 3;
        }

        /// <summary>
        /// Standardised residuals of the used pings (range; and L, M for the full stage), then the
        /// prior rows of the estimated parameters that have a positive sigma.
        /// </summary>
        private static double[] Residuals(double[] p, double[] p0, double[] prior, List<int> est, List<Ping> pings, bool full, bool refract,
            double sosSurf, double[][] beaBase, double[][,] beaCne, bool usePriors)
        {
            List<double> rows = new List<double>();
            double sos = p[3 * beaBase.Length];
            foreach (Ping pg in pings)
            {
                if (!pg.m_Used)
                {
                    continue;
                }
                double[] r = PingResiduals(p, pg, full, refract, sosSurf, beaBase, beaCne);
                rows.Add(r[0] / (sos * pg.m_SigT));
                if (full)
                {
                    rows.Add(r[1] / pg.m_SigLM);
                    rows.Add(r[2] / pg.m_SigLM);
                }
            }
            if (usePriors)
            {
                foreach (int k in est)
                {
                    if (prior[k] > 0.0)
                    {
                        rows.Add((p[k] - p0[k]) / prior[k]);
                    }
                }
            }
            return rows.ToArray();
        }

        /// <summary>
        /// Range misclosure (metres) and, for the full stage, the L and M misclosures of one ping.
        /// </summary>
        private static double[] PingResiduals(double[] p, Ping pg, bool full, bool refract, double sosSurf, double[][] beaBase, double[][,] beaCne)
        {
            int nBea = beaBase.Length;
            double sos = p[3 * nBea];
            int k = 3 * nBea + 1 + 6 * pg.m_Usbl;
            double[] off = { p[k], p[k + 1], p[k + 2] };
            double[] bea = Add(beaBase[pg.m_Bea], Mul(beaCne[pg.m_Bea], new[] { p[3 * pg.m_Bea], p[3 * pg.m_Bea + 1], p[3 * pg.m_Bea + 2] }));
            double[] uTot = Add(pg.m_GpsTot, Mul(pg.m_CbeTot, off));
            double[] uToa = Add(pg.m_GpsToa, Mul(pg.m_CbeToa, off));
            double[] d = Sub(bea, uToa);
            double[] r = new double[3];
            r[0] = sos * pg.m_Twt - (Norm(Sub(bea, uTot)) + Norm(d));
            if (full)
            {
                double[] v = MulT(Euler(p[k + 3], p[k + 4], p[k + 5]), MulT(pg.m_CbeToa, d));
                double len = Norm(v);
                double scale = refract ? sos / sosSurf : 1.0;
                r[1] = pg.m_L * scale - v[0] / len;
                r[2] = pg.m_M * scale - v[1] / len;
            }
            return r;
        }

        /// <summary>
        /// Marks as rejected the pings whose largest standardised residual lies more than
        /// threshold MADs from the median and more than threshold sigmas from zero.
        /// </summary>
        private static int ExcludeOutliers(double[] p, List<Ping> pings, bool full, bool refract, double sosSurf, double[][] beaBase, double[][,] beaCne, double threshold)
        {
            List<Ping> used = pings.Where(pg => pg.m_Used).ToList();
            double sos = p[3 * beaBase.Length];
            double[] z = used.Select(pg =>
            {
                double[] r = PingResiduals(p, pg, full, refract, sosSurf, beaBase, beaCne);
                double v = Math.Abs(r[0] / (sos * pg.m_SigT));
                return full ? Math.Max(v, Math.Max(Math.Abs(r[1]), Math.Abs(r[2])) / pg.m_SigLM) : v;
            }).ToArray();
            double med = Median(z);
            double mad = 1.4826 * Median(z.Select(v => Math.Abs(v - med)).ToArray());
            int n = 0;
            for (int i = 0; i < used.Count; i++)
            {
                if (z[i] > threshold && Math.Abs(z[i] - med) > threshold * mad)
                {
                    used[i].m_Used = false;
                    n++;
                }
            }
            return n;
        }

        private static Xstate MakeState(double[] p, Matrix<double> cov, List<int> est, DataSelection sel, double[][] beaBase, double[][,] beaCne,
            double[] origin, double sosSurf, Casius2XMLFile data, CasiusResult result = null)
        {
            int nBea = beaBase.Length;
            int nUsbl = sel.m_usblUid.Count;
            Xstate xs = new Xstate(nBea, nUsbl);
            double[] llhO = EcefToLlh(origin);
            double[,] cneO = Cne(llhO[0], llhO[1]);
            Func<int, double> sig = k =>
            {
                int c = est != null && cov != null ? est.IndexOf(k) : -1;
                return c >= 0 ? Math.Sqrt(Math.Abs(cov[c, c])) : 0.0;
            };
            for (int b = 0; b < nBea; b++)
            {
                double[] xyz = Add(beaBase[b], Mul(beaCne[b], new[] { p[3 * b], p[3 * b + 1], p[3 * b + 2] }));
                double[] llh = EcefToLlh(xyz);
                double[] ned = MulT(cneO, Sub(xyz, origin));
                for (int c = 0; c < 3; c++)
                {
                    xs.m_BPosXYZ[c, b] = xyz[c];
                    xs.m_BPosLLH[c, b] = llh[c];
                    xs.m_BPosNED[c, b] = ned[c];
                    xs.m_Sigmas.m_BPosNEDSig[c, b] = sig(3 * b + c);
                }
                xs.m_UidBea[b] = sel.m_beaUid[b];
            }
            int iSos = 3 * nBea;
            xs.m_SoS = p[iSos];
            xs.m_Sigmas.m_SoSSig = sig(iSos);
            xs.m_SoSsurf = sosSurf;
            xs.m_SoSusbl = sosSurf;
            for (int u = 0; u < nUsbl; u++)
            {
                int k = iSos + 1 + 6 * u;
                for (int c = 0; c < 3; c++)
                {
                    xs.m_Gps2UsblOffsetFSD[c, u] = p[k + c];
                    xs.m_Sigmas.m_UsblOffsetFSD[c, u] = sig(k + c);
                }
                xs.m_Alpha[u] = p[k + 3];
                xs.m_Beta[u] = p[k + 4];
                xs.m_Gamma[u] = p[k + 5];
                xs.m_Sigmas.m_AlphaSig[u] = sig(k + 3);
                xs.m_Sigmas.m_BetaSig[u] = sig(k + 4);
                xs.m_Sigmas.m_GammaSig[u] = sig(k + 5);
                xs.m_UidUsbl[u] = sel.m_usblUid[u];
            }
            xs.m_VesselName = data.Settings.VesselName;
            if (result != null)
            {
                xs.m_result = result;
            }
            return xs;
        }

        /// <summary>
        /// Attitude-sensor-to-ship rotation: the transpose of the mounting rotation built from the
        /// selected sensors' offsets (degrees; heading from the heading sensor).
        /// </summary>
        private static double[,] AttToShip(Casius2XMLFile data, DataSelection sel)
        {
            Casius2XMLFileAHRS pr = data.AHRSs.FirstOrDefault(a => a.UID == sel.m_attitudeUid);
            Casius2XMLFileAHRS hd = data.AHRSs.FirstOrDefault(a => a.UID == sel.m_headingUid);
            double[,] m = Euler(pr != null ? pr.RollOffset * c_Deg : 0.0, pr != null ? pr.PitchOffset * c_Deg : 0.0, hd != null ? hd.HeadingOffset * c_Deg : 0.0);
            return Transpose(m);
        }

        private static void SetGps(GpsPositionCol.GpsPosition g, int i, double t, double[] xyz, double sigma)
        {
            double[] llh = EcefToLlh(xyz);
            for (int c = 0; c < 3; c++)
            {
                g.m_XYZ[c, i] = xyz[c];
                g.m_LLH[c, i] = llh[c];
            }
            g.m_t[i] = t;
            g.m_sigma3D[i] = sigma;
        }

        private static void SetAtt(AttitudeCol.Attitude a, int i, double t, double[] tPr, double[] pitch, double[] roll, double[] tHd, double[] heading)
        {
            a.m_t[i] = t;
            a.m_PitchE[i] = Interp(tPr, pitch, t);
            a.m_RollE[i] = Interp(tPr, roll, t);
            a.m_HeadingE[i] = Interp(tHd, heading, t);
        }

        private static double[,] Cbe(GpsPositionCol.GpsPosition g, AttitudeCol.Attitude a, int i)
        {
            return Mul(Cne(g.m_LLH[0, i], g.m_LLH[1, i]), Euler(a.m_RollE[i], a.m_PitchE[i], a.m_HeadingE[i]));
        }

        /// <summary>
        /// True when the series is empty (the angle is taken as zero) or covers [from, to].
        /// </summary>
        private static bool InSpan(double[] t, double from, double to)
        {
            return t.Length == 0 || (t.Length > 1 && from >= t[0] && to <= t[t.Length - 1]);
        }

        private static double Interp(double[] t, double[] v, double x)
        {
            if (t.Length == 0)
            {
                return 0.0;
            }
            int i = Segment(t, x);
            if (i < 0)
            {
                return v[0];
            }
            double f = (x - t[i]) / (t[i + 1] - t[i]);
            return v[i] + f * (v[i + 1] - v[i]);
        }

        private static double[] Interp(double[] t, double[][] v, double x)
        {
            int i = Segment(t, x);
            if (i < 0)
            {
                return (double[])v[0].Clone();
            }
            double f = (x - t[i]) / (t[i + 1] - t[i]);
            return new[] { v[i][0] + f * (v[i + 1][0] - v[i][0]), v[i][1] + f * (v[i + 1][1] - v[i][1]), v[i][2] + f * (v[i + 1][2] - v[i][2]) };
        }

        private static int Segment(double[] t, double x)
        {
            if (t.Length < 2)
            {
                return -1;
            }
            int i = Array.BinarySearch(t, x);
            if (i < 0)
            {
                i = ~i - 1;
            }
            return Math.Max(0, Math.Min(i, t.Length - 2));
        }

        private static double[] Unwrap(double[] a)
        {
            for (int i = 1; i < a.Length; i++)
            {
                a[i] -= 2.0 * Math.PI * Math.Round((a[i] - a[i - 1]) / (2.0 * Math.PI));
            }
            return a;
        }

        private static double Median(double[] v)
        {
            if (v.Length == 0)
            {
                return 0.0;
            }
            double[] s = v.OrderBy(x => x).ToArray();
            return s.Length % 2 == 1 ? s[s.Length / 2] : 0.5 * (s[s.Length / 2 - 1] + s[s.Length / 2]);
        }

        private static double Percentile(List<double> sorted, double pct)
        {
            if (sorted.Count == 0)
            {
                return 0.0;
            }
            double x = pct / 100.0 * (sorted.Count - 1);
            int i = (int)Math.Floor(x);
            return i + 1 < sorted.Count ? sorted[i] + (x - i) * (sorted[i + 1] - sorted[i]) : sorted[i];
        }

        // WGS84 geodesy: latitude and longitude in degrees, height in metres above the ellipsoid.
        private static double[] LlhToEcef(double lat, double lon, double h)
        {
            double sp = Math.Sin(lat * c_Deg), cp = Math.Cos(lat * c_Deg);
            double n = c_A / Math.Sqrt(1.0 - c_E2 * sp * sp);
            return new[] { (n + h) * cp * Math.Cos(lon * c_Deg), (n + h) * cp * Math.Sin(lon * c_Deg), (n * (1.0 - c_E2) + h) * sp };
        }

        private static double[] EcefToLlh(double[] x)
        {
            double p = Math.Sqrt(x[0] * x[0] + x[1] * x[1]);
            double lon = Math.Atan2(x[1], x[0]);
            double lat = Math.Atan2(x[2], p * (1.0 - c_E2));
            double h = 0.0;
            for (int i = 0; i < 10; i++)
            {
                double sp = Math.Sin(lat);
                double n = c_A / Math.Sqrt(1.0 - c_E2 * sp * sp);
                h = p / Math.Cos(lat) - n;
                lat = Math.Atan2(x[2], p * (1.0 - c_E2 * n / (n + h)));
            }
            return new[] { lat / c_Deg, lon / c_Deg, h };
        }

        /// <summary>
        /// North-east-down to ECEF rotation at the given latitude and longitude (degrees).
        /// </summary>
        private static double[,] Cne(double lat, double lon)
        {
            double sp = Math.Sin(lat * c_Deg), cp = Math.Cos(lat * c_Deg);
            double sl = Math.Sin(lon * c_Deg), cl = Math.Cos(lon * c_Deg);
            return new[,]
            {
                { -sp * cl, -sl, -cp * cl },
                { -sp * sl, cl, -cp * sl },
                { cp, 0.0, -sp }
            };
        }

        /// <summary>
        /// Rotation Rz(about down) · Ry(about starboard) · Rx(about forward), radians: the
        /// body-to-level rotation for roll, pitch and heading, and the transceiver-to-body
        /// rotation for alpha, beta and gamma.
        /// </summary>
        private static double[,] Euler(double x, double y, double z)
        {
            return Mul(Mul(RotZ(z), RotY(y)), RotX(x));
        }

        /// <summary>
        /// Inverse of Euler: alpha (about forward), beta (about starboard), gamma (about down).
        /// </summary>
        private static double[] Angles(double[,] m)
        {
            return new[] { Math.Atan2(m[2, 1], m[2, 2]), -Math.Asin(Math.Max(-1.0, Math.Min(1.0, m[2, 0]))), Math.Atan2(m[1, 0], m[0, 0]) };
        }

        private static double[,] RotX(double a)
        {
            double c = Math.Cos(a), s = Math.Sin(a);
            return new[,] { { 1.0, 0.0, 0.0 }, { 0.0, c, -s }, { 0.0, s, c } };
        }

        private static double[,] RotY(double a)
        {
            double c = Math.Cos(a), s = Math.Sin(a);
            return new[,] { { c, 0.0, s }, { 0.0, 1.0, 0.0 }, { -s, 0.0, c } };
        }

        private static double[,] RotZ(double a)
        {
            double c = Math.Cos(a), s = Math.Sin(a);
            return new[,] { { c, -s, 0.0 }, { s, c, 0.0 }, { 0.0, 0.0, 1.0 } };
        }

        private static double[,] Mul(double[,] a, double[,] b)
        {
            double[,] m = new double[3, 3];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    m[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j];
                }
            }
            return m;
        }

        private static double[,] MulT(double[,] a, double[,] b)
        {
            return Mul(Transpose(a), b);
        }

        private static double[,] Transpose(double[,] a)
        {
            double[,] m = new double[3, 3];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    m[i, j] = a[j, i];
                }
            }
            return m;
        }

        private static double[] Mul(double[,] a, double[] v)
        {
            return new[]
            {
                a[0, 0] * v[0] + a[0, 1] * v[1] + a[0, 2] * v[2],
                a[1, 0] * v[0] + a[1, 1] * v[1] + a[1, 2] * v[2],
                a[2, 0] * v[0] + a[2, 1] * v[1] + a[2, 2] * v[2]
            };
        }

        private static double[] MulT(double[,] a, double[] v)
        {
            return Mul(Transpose(a), v);
        }

        private static double[] Add(double[] a, double[] b)
        {
            return new[] { a[0] + b[0], a[1] + b[1], a[2] + b[2] };
        }

        private static double[] Sub(double[] a, double[] b)
        {
            return new[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] };
        }

        private static double Norm(double[] a)
        {
            return Math.Sqrt(a[0] * a[0] + a[1] * a[1] + a[2] * a[2]);
        }

        private static double[] Column(Matrix<double> m, int c)
        {
            return new[] { m[0, c], m[1, c], m[2, c] };
        }
    }
}
