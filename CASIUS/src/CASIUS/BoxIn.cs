/*
 * Pairs acoustic fixes with surface antenna positions by equal time stamps, then fits the beacon
 * position, a sound velocity scale and the horizontal transceiver lever arm by weighted iterative
 * least squares in DoBoxIn. DoTransceiverAttitude then reuses the box-in results in m_BoxStore to
 * fit pitch, roll and heading alignment corrections in a second least-squares loop.
 * InitialiseMaths must run first, then DoBoxIn, then DoTransceiverAttitude. Each stage keeps its
 * results in its own store and sets that store back to null on failure, so the Have*Results
 * methods and the property getters tell callers which results exist.
 */
using System;
using System.Collections;
using CenterSpace.NMath.Core;

using Ixmebex.Utilities;

namespace CASIUS
{
	public class BoxIn
	{
		/// <summary>
		/// Box-in working vectors and results; null until InitialiseMaths fills it, and set back to
		/// null whenever a stage fails or no fixes match.
		/// </summary>
		private MathsStore m_BoxStore;
		/// <summary>
		/// Attitude working vectors and results; null until DoTransceiverAttitude succeeds.
		/// </summary>
		private AttitudeMathsStore m_AtStore;
		private Settings m_SettingsStored;
		/// <summary>
		/// Number of acoustic fixes that found a position record with the same time; it sizes every
		/// per-fix vector in both stores.
		/// </summary>
		private int m_nRowCount;
    
		public BoxIn()
		{
			m_BoxStore = null;
			m_SettingsStored = null;
		}
		public int RowCount
		{
			get{return m_nRowCount;}
		}
		/// <summary>
		/// Builds m_BoxStore from each data set and must be called before DoBoxIn. Throws
		/// CasiusException when no acoustic record shares a time with a position record.
		/// </summary>
		public bool InitialiseMaths(ArrayList Data, Settings settings)
		{
			m_SettingsStored = settings.BinaryCopyOut();
			m_SettingsStored.Check();

			int nTotal = 0;
			foreach(DataSet d in Data)
			{
				OrderedArrayList aco = d.GetAcousticData();
				nTotal += aco.Count;
			}
			m_nRowCount = 0;
			m_BoxStore = new MathsStore(nTotal);

			ArrayList at = m_BoxStore.Time;

			foreach(DataSet d in Data)
			{
				DoubleVector sr = m_BoxStore.SlantRange;
				DoubleVector rx = m_BoxStore.RawX;
				DoubleVector ry = m_BoxStore.RawY;
				DoubleVector rz = m_BoxStore.RawZ;
				DoubleVector ro = m_BoxStore.Pitch;
				DoubleVector pi = m_BoxStore.Roll;
				DoubleVector he = m_BoxStore.Heading;
				DoubleVector qua = m_BoxStore.Quality;
				DoubleVector In = m_BoxStore.AntennaEasting;
				DoubleVector Nn = m_BoxStore.AntennaNorthing;
				OrderedArrayList pos = d.GetPositionData();
				OrderedArrayList aco = d.GetAcousticData();

				int k = 0;
				int j = 0;
				// Merge-style walk over two time-ordered lists that advances whichever side has
				// the earlier time. For example, acoustic times 1, 2, 4 and position times 2, 3, 4
				// give rows for times 2 and 4 only. Records at equal times are paired one to one.
				while ((k < aco.Count) && (j < pos.Count))
				{
					GeneralAcousticRecord aco1 = aco[k] as GeneralAcousticRecord;
					GeneralPositionRecord pos1 = pos[j] as GeneralPositionRecord;
					if (aco1.Time == pos1.Time)
					{
						at.Add(aco1.Time);
						sr[m_nRowCount] = aco1.SlantRange;
						rx[m_nRowCount] = aco1.X;
						ry[m_nRowCount] = aco1.Y;
						rz[m_nRowCount] = aco1.Z;
						ro[m_nRowCount] = aco1.Pitch;
						pi[m_nRowCount] = aco1.Roll;
						// Heading is stored with the grid convergence from settings taken off, so
						// later rotations into easting and northing use this corrected value.
						he[m_nRowCount] = aco1.Heading - settings.Convergence;
						qua[m_nRowCount] = aco1.Quality;
						In[m_nRowCount] = (double)pos1.E;
						Nn[m_nRowCount] = (double)pos1.N;
						k++;
						j++;
						m_nRowCount++;
					}
					else if (aco1.Time < pos1.Time)
					{
						k++;
					}
					else
					{
						j++;
					}
				}
			}
			// Rows beyond m_nRowCount were never written, so the store is cut to the matched count
			// before any vector arithmetic.
			m_BoxStore.Resize(m_nRowCount);
			if (m_nRowCount == 0)
			{
				m_BoxStore = null;
				throw new CasiusException("No Data to process");
			}
			return true;
		}
    
		/// <summary>
		/// Runs up to 21 Gauss-Newton passes of weighted least squares over six unknowns: beacon
		/// easting, northing and depth, sound velocity, and transceiver starboard and forward of
		/// antenna. Prior estimates from settings act as extra weighted observations. It succeeds
		/// only when the largest correction falls to 0.01 or less.
		/// </summary>
		public bool DoBoxIn()
		{
			try
			{
				Settings params1 = m_SettingsStored;
				int nIter = 0;
				double ThisMaxEst = double.PositiveInfinity;
				// Lever arm from antenna to transceiver. Only the two horizontal parts are fitted.
				// The vertical part mo3 stays fixed: negative transceiver depth offset minus
				// antenna height.
				double mo1 = params1.TransceiverStarboardOffset - params1.AntennaStarboardOffset;
				double mo2 = params1.TransceiverForwardOffset - params1.AntennaForwardOffset;
				double mo3 = -params1.TransceiverDepthOffset - params1.AntennaHeightOffset;
				m_BoxStore.ObsResult = new Obs(params1.BeaconEastings,
					params1.BeaconNorthings,
					params1.BeaconDepth,
					params1.SoundVelocityEstimate,
					mo1,
					mo2);
				double soundVelocityScale = 1000000.0;
				do 
				{
					// Turns the current lever-arm estimate into per-fix east, north and height
					// offsets, using each fix's pitch, roll and heading.
					GARLATIXUtils.PitchRollHeading(m_BoxStore.Pitch, m_BoxStore.Roll, m_BoxStore.Heading, m_BoxStore.ObsResult.TransceiverStarboardOfAntenna, m_BoxStore.ObsResult.TransceiverForwardOfAntenna, mo3, true, m_BoxStore.TransceiverEastFromAntenna, m_BoxStore.TransceiverNorthFromAntenna, m_BoxStore.TransceiverHeightFromAntenna);
					m_BoxStore.TransceiverEasting = m_BoxStore.AntennaEasting + m_BoxStore.TransceiverEastFromAntenna;
					m_BoxStore.TransceiverNorthing = m_BoxStore.AntennaNorthing + m_BoxStore.TransceiverNorthFromAntenna;
					// The vertical separation comes from the fixed TransceiverDepth setting, not
					// from the per-fix height offset.
					m_BoxStore.CalculatedSlantRange = NMathFunctions.Sqrt(NMathFunctions.Pow(m_BoxStore.TransceiverEasting - m_BoxStore.ObsResult.BeaconEasting, 2) + NMathFunctions.Pow(m_BoxStore.TransceiverNorthing - m_BoxStore.ObsResult.BeaconNorthing, 2) + NMathFunctions.Pow(params1.TransceiverDepth - m_BoxStore.ObsResult.BeaconDepth, 2));

					// Ratio of horizontal distance squared to slant range squared, that is the
					// squared sine of the angle off vertical.
					m_BoxStore.H2R2 = (NMathFunctions.Pow(m_BoxStore.TransceiverEasting - m_BoxStore.ObsResult.BeaconEasting, 2) + NMathFunctions.Pow(m_BoxStore.TransceiverNorthing - m_BoxStore.ObsResult.BeaconNorthing, 2))/NMathFunctions.Pow(m_BoxStore.CalculatedSlantRange, 2);
					for (int i = 0; i < m_nRowCount; i++)
					{
						m_BoxStore.LimitedH2R2[i] = Math.Min(0.9999, m_BoxStore.H2R2[i]);
					}

					// Partial derivatives of computed range with respect to the beacon
					// coordinates, taken as components of the unit vector between beacon and
					// transceiver.
					m_BoxStore.A_BeaconEasting = (m_BoxStore.TransceiverEasting - m_BoxStore.ObsResult.BeaconEasting)/m_BoxStore.CalculatedSlantRange;
					m_BoxStore.A_BeaconNorthing = (m_BoxStore.TransceiverNorthing - m_BoxStore.ObsResult.BeaconNorthing)/m_BoxStore.CalculatedSlantRange;

					m_BoxStore.A_BeaconDepth = (params1.TransceiverDepth - m_BoxStore.ObsResult.BeaconDepth)/m_BoxStore.CalculatedSlantRange;
					m_BoxStore.A_SoundVelocity = m_BoxStore.CalculatedSlantRange/soundVelocityScale;

					// Rotates the negated unit-vector partials back through the inverse attitude
					// to give range partials with respect to the starboard and forward offsets.
					GARLATIXUtils.PitchRollHeading(-m_BoxStore.Pitch, -m_BoxStore.Roll, -m_BoxStore.Heading, -m_BoxStore.A_BeaconEasting, -m_BoxStore.A_BeaconNorthing, -m_BoxStore.A_BeaconDepth, false, m_BoxStore.A_AntennaStarboardOffset, m_BoxStore.A_AntennaForwardOffset, null);

					// Rescales measured ranges from the velocity used during collection to the
					// current estimate. For example, 1500 over 1490 stretches every range by about
					// 0.67 percent.
					m_BoxStore.SoundVelocityScale = m_BoxStore.ObsResult.SoundVelocity/params1.SoundVelocityDuringCollection;
					// B is the misclosure: scaled measured range minus computed range.
					m_BoxStore.B = m_BoxStore.SlantRange*m_BoxStore.SoundVelocityScale - m_BoxStore.CalculatedSlantRange;
					m_BoxStore.RangeGateError = NMathFunctions.Abs(m_BoxStore.B) - params1.RangeGateError;
					for (int i = 0; i < m_nRowCount; i++)
					{
						m_BoxStore.RangeGateError[i] = Math.Max(0.0, m_BoxStore.RangeGateError[i]);
					}

					// Weight is the inverse of the summed variance. The depth term uses 1 - 2s +
					// s² = (1 - s)², where s = sqrt(LimitedH2R2), so depth error matters most for
					// near-vertical rays.
					m_BoxStore.W = 1.0/(Math.Pow(params1.RangeError, 2) + m_BoxStore.LimitedH2R2 + NMathFunctions.Pow(m_BoxStore.RangeGateError, 2) + Math.Pow(params1.BeaconDepthError, 2)*(1.0 - 2.0*NMathFunctions.Sqrt(m_BoxStore.LimitedH2R2) + m_BoxStore.LimitedH2R2));
					// Prior rows: each unknown's departure from its starting value in settings is
					// treated as an observation, which holds poorly determined unknowns near their
					// priors.
					m_BoxStore.BTopSet(m_BoxStore.ObsResult.BeaconEasting - params1.BeaconEastings, m_BoxStore.ObsResult.BeaconNorthing - params1.BeaconNorthings,
						m_BoxStore.ObsResult.BeaconDepth - params1.BeaconDepth, (params1.SoundVelocityEstimate - m_BoxStore.ObsResult.SoundVelocity)*soundVelocityScale/m_BoxStore.ObsResult.SoundVelocity,
						m_BoxStore.ObsResult.TransceiverStarboardOfAntenna - mo1, m_BoxStore.ObsResult.TransceiverForwardOfAntenna - mo2);
	   
					// Prior weights are 1/σ² for each unknown. The sound velocity sigma is
					// expressed in the same parts-per-million units as its column.
					m_BoxStore.WTopSet(Math.Pow(1.0/params1.BeaconPositionError, 2), Math.Pow(1.0/params1.BeaconPositionError, 2), Math.Pow(1.0/params1.BeaconDepthError, 2), Math.Pow(m_BoxStore.ObsResult.SoundVelocity/(params1.SoundVelocityError*soundVelocityScale), 2), Math.Pow(1.0/params1.TransceiverOffsetError, 2), Math.Pow(1.0/params1.TransceiverOffsetError, 2));
	   
					m_BoxStore.B2W = NMathFunctions.Pow(m_BoxStore.B, 2)*m_BoxStore.W;
					// Scales each of the six design columns by the full weight vector, so the
					// transpose below forms AᵀW for the normal equations.
					for (int j = 0; j < 6; j++)
					{
						m_BoxStore.AWFull[Slice.All, j] = m_BoxStore.AFull[Slice.All, j]*m_BoxStore.WFull;
					}

					var aw = m_BoxStore.AWFull.Transpose();
                    var ata = NMathFunctions.Inverse(NMathFunctions.Product(aw, m_BoxStore.AFull));
					var btb = NMathFunctions.Product(aw, m_BoxStore.BFull);
					var obsDel = new Obs(NMathFunctions.Product(ata, btb));
					
					obsDel.SoundVelocity = (m_BoxStore.ObsResult.SoundVelocity*obsDel.SoundVelocity)/soundVelocityScale;
					// Convergence test uses the largest absolute correction across all six
					// unknowns after the sound velocity conversion.
					ThisMaxEst = NMathFunctions.MaxAbsValue(obsDel);
					// Mean weighted squared misclosure, used both as the reported residual and as
					// the variance factor for the error estimates.
					double p1i = NMathFunctions.Mean(m_BoxStore.B2W);
					m_BoxStore.BoxResidual = p1i;
					m_BoxStore.ObsError = new Obs(NMathFunctions.Sqrt(ata.Diagonal()*p1i));
					m_BoxStore.ObsError.SoundVelocity = (m_BoxStore.ObsResult.SoundVelocity*m_BoxStore.ObsError.SoundVelocity)/soundVelocityScale;
					// Corrections are subtracted because B was formed as measured minus computed,
					// matching the sign of the partials.
					m_BoxStore.ObsResult[Slice.All] = m_BoxStore.ObsResult - obsDel;
					nIter++;
				}
				while ((nIter <= 20) && ((ThisMaxEst > 0.01) || (nIter < 2)));
				if (ThisMaxEst <= 0.01)
				{
					m_BoxStore.BoxIterations = nIter;
					m_BoxStore.BoxFixes = m_BoxStore.SlantRange.Length;
					// Adds the antenna offsets back, turning fitted transceiver-minus-antenna
					// offsets into offsets in the ship frame.
					m_BoxStore.TransceiverStarboardOffset = m_BoxStore.ObsResult.TransceiverStarboardOfAntenna + params1.AntennaStarboardOffset;
					m_BoxStore.TransceiverForwardOffset = m_BoxStore.ObsResult.TransceiverForwardOfAntenna + params1.AntennaForwardOffset;
					GARLATIXUtils.PitchRollHeading(-params1.TransceiverToShipPitchCorrection, -params1.TransceiverToShipRollCorrection, -params1.TransceiverToShipHeadingCorrection, m_BoxStore.RawX, m_BoxStore.RawY, m_BoxStore.RawZ, true, m_BoxStore.TempX, m_BoxStore.TempY, m_BoxStore.TempZ);
					GARLATIXUtils.PitchRollHeading(m_BoxStore.Pitch, m_BoxStore.Roll, 0.0, m_BoxStore.TempX, m_BoxStore.TempY, m_BoxStore.TempZ, true, m_BoxStore.TempX, m_BoxStore.TempY, m_BoxStore.TempZ);
					GARLATIXUtils.PitchRollHeading(m_BoxStore.Pitch, m_BoxStore.Roll, mo1, mo2, mo3, m_BoxStore.TempX2, m_BoxStore.TempY2, m_BoxStore.TempZ2);
					// Heading rotation into grid axes. At heading 90, easting becomes antenna
					// easting plus the Y sum and northing becomes antenna northing minus the X
					// sum.
					m_BoxStore.BackPlotE = m_BoxStore.AntennaEasting + (m_BoxStore.TempX + m_BoxStore.TempX2) * NMathFunctions.Cos(m_BoxStore.Heading*Math.PI/180.0) + (m_BoxStore.TempY + m_BoxStore.TempY2) * NMathFunctions.Sin(m_BoxStore.Heading*Math.PI/180.0);
					m_BoxStore.BackPlotN = m_BoxStore.AntennaNorthing + (m_BoxStore.TempY + m_BoxStore.TempY2) * NMathFunctions.Cos(m_BoxStore.Heading*Math.PI/180.0) - (m_BoxStore.TempX + m_BoxStore.TempX2) * NMathFunctions.Sin(m_BoxStore.Heading*Math.PI/180.0);
					m_BoxStore.Residual = NMathFunctions.Sqrt(NMathFunctions.Pow(m_BoxStore.BackPlotE - m_BoxStore.ObsResult.BeaconEasting, 2) + NMathFunctions.Pow(m_BoxStore.BackPlotN - m_BoxStore.ObsResult.BeaconNorthing, 2));
					// Sorted ascending so ScatterStatisticsBefore can read percentiles by index.
					m_BoxStore.Residual = NMathFunctions.Sort(m_BoxStore.Residual);
					return true;
				}
				else
				{
					// Clearing the store makes HaveBoxInResults false and makes every box-in
					// getter throw instead of returning partial results.
					m_BoxStore = null;
					throw new CasiusException("Box-In failed to converge - check the input data and parameters");
				}
			}
			catch (CasiusException e2)
			{
				m_BoxStore = null;
				throw e2;
			}
			catch (System.Exception)
			{
				m_BoxStore = null;
				throw new CasiusException("Box-In Calibration failed - check the input data and parameters");
			}
		}
    
		public bool HaveBoxInResults()
		{
			return m_BoxStore != null;
		}
		public bool HaveAttitudeResults()
		{
			return m_AtStore != null;
		}
    
		/// <summary>
		/// This getter and the ones below throw CasiusException while their store is null rather
		/// than returning defaults.
		/// </summary>
		public DoubleMatrix BackPlotENBefore
		{
			get
			{
				if (m_BoxStore == null)
				{
					throw new CasiusException("No Box-In results available");
				}
				return m_BoxStore.BackPlotEN;
			}
		}
		public DoubleMatrix BackPlotENAfter
		{
			get
			{
				if (m_AtStore == null)
				{
					throw new CasiusException("No Attitude results available");
				}
				return m_AtStore.BackPlotEN;
			}
		}
		public double TransceiverStarboardOffset
		{
			get
			{
				if (m_BoxStore == null)
				{
					throw new CasiusException("No Box-In results available");
				}
				return m_BoxStore.TransceiverStarboardOffset;
			}
		}
		public double TransceiverForwardOffset
		{
			get
			{
				if (m_BoxStore == null)
				{
					throw new CasiusException("No Box-In results available");
				}
				return m_BoxStore.TransceiverForwardOffset;
			}
		}
		/// <summary>
		/// Returns the residual at a percentile of the sorted list, so dPercentage is expected in 0
		/// to 100. For 101 residuals, 95 gives index 95. Math.Round rounds halves to even, so 4
		/// residuals at 50 gives 1.5 and then index 2.
		/// </summary>
		public double ScatterStatisticsBefore(double dPercentage)
		{
			if (m_BoxStore == null)
			{
				throw new CasiusException("No Box-In results available");
			}
			return m_BoxStore.Residual[(int)Math.Round(((m_BoxStore.Residual.Length - 1) * dPercentage)/100.0)];
		}
		public double ScatterStatisticsAfter(double dPercentage)
		{
			if (m_AtStore == null)
			{
				throw new CasiusException("No Attitude results available");
			}
			return m_AtStore.Residual[(int)Math.Round(((m_AtStore.Residual.Length - 1) * dPercentage)/100.0)];
		}
		public ArrayList Time
		{
			get
			{
				if (m_BoxStore == null)
				{
					throw new CasiusException("No Box-In results available");
				}
				return m_BoxStore.Time;
			}
		}
		public Obs ObsResult
		{
			get
			{
				if (m_BoxStore == null)
				{
					throw new CasiusException("No Box-In results available");
				}
				return m_BoxStore.ObsResult;
			}
		}
		public Obs ObsError
		{
			get
			{
				if (m_BoxStore == null)
				{
					throw new CasiusException("No Box-In results available");
				}
				return m_BoxStore.ObsError;
			}
		}
		public AtObs AtObsResult
		{
			get
			{
				if (m_AtStore == null)
				{
					throw new CasiusException("No Attitude results available");
				}
				return m_AtStore.AtObsResult;
			}
		}
		public AtObs AtObsError
		{
			get
			{
				if (m_AtStore == null)
				{
					throw new CasiusException("No Attitude results available");
				}
				return m_AtStore.AtObsError;
			}
		}
		/// <summary>
		/// Holds the settings stored by InitialiseMaths, or null before it has run.
		/// </summary>
		public Settings settings
		{
			get
			{
				return m_SettingsStored;
			}
		}
		public int BoxInIterations
		{
			get
			{
				if (m_BoxStore == null)
				{
					throw new CasiusException("No Box-In results available");
				}
				return m_BoxStore.BoxIterations;
			}
		}
		public int BoxInFixes
		{
			get
			{
				if (m_BoxStore == null)
				{
					throw new CasiusException("No Box-In results available");
				}
				return m_BoxStore.BoxFixes;
			}
		}
		public double BoxInResidual
		{
			get
			{
				if (m_BoxStore == null)
				{
					throw new CasiusException("No Box-In results available");
				}
				return m_BoxStore.BoxResidual;
			}
		}
		public int AttitudeIterations
		{
			get
			{
				if (m_AtStore != null)
				{
					return m_AtStore.AtIterations;
				}
				throw new CasiusException("No Attitude results available");
			}
		}
		public int AttitudeFixes
		{
			get
			{
				if (m_AtStore == null)
				{
					throw new CasiusException("No Attitude results available");
				}
				return m_AtStore.AtFixes;
			}
		}
		public int AttitudeDepthAided
		{
			get
			{
				if (m_AtStore == null)
				{
					throw new CasiusException("No Attitude results available");
				}
				return m_AtStore.AtDepthAided;
			}
		}
		public double AttitudeResidual
		{
			get
			{
				if (m_AtStore == null)
				{
					throw new CasiusException("No Attitude results available");
				}
				return m_AtStore.AtResidual;
			}
		}
    
		/// <summary>
		/// Needs successful DoBoxIn results. If m_BoxStore is null, the dereference fails and is
		/// reported as an attitude calibration failure. Seeds the heading correction, then runs up
		/// to 101 passes that fit pitch, roll and heading from three observation sets (X, Y, Z per
		/// fix) until the largest correction is 0.01 degrees or less.
		/// </summary>
		public bool DoTransceiverAttitude()
		{
			try
			{
				Settings settings1 = m_SettingsStored;
				double Thismax2 = double.PositiveInfinity;
				int nIter = 0;
				double headingFix = 0.0;
				if (settings1.HeadingCorrectionKnown)
				{
					headingFix = settings1.KnownHeadingCorrection;
				}
				m_AtStore = new AttitudeMathsStore(m_nRowCount);
				m_AtStore.AtObsResult = new AtObs(settings1.TransceiverToShipPitchCorrection, settings1.TransceiverToShipRollCorrection, settings1.TransceiverToShipHeadingCorrection);
				m_AtStore.BeaconFromTransceiverEasting = m_BoxStore.ObsResult.BeaconEasting - m_BoxStore.TransceiverEasting;
				m_AtStore.BeaconFromTransceiverNorthing = m_BoxStore.ObsResult.BeaconNorthing - m_BoxStore.TransceiverNorthing;
				// Turns the beacon's east and north offsets from the transceiver into ship X and Y
				// by rotating through the negative heading.
				GARLATIXUtils.Rotate(-m_BoxStore.Heading, m_AtStore.BeaconFromTransceiverEasting, m_AtStore.BeaconFromTransceiverNorthing, m_AtStore.BeaconFromTransceiverX, m_AtStore.BeaconFromTransceiverY);
				DoubleVector dist2 = m_AtStore.BeaconFromTransceiverX * m_AtStore.BeaconFromTransceiverX + m_AtStore.BeaconFromTransceiverY * m_AtStore.BeaconFromTransceiverY;
				dist2 = NMathFunctions.Sort(dist2);
				// Uses fixes whose squared horizontal distance lies strictly between the 90th and
				// 95th percentile. For 100 fixes the bounds are sorted entries 89 and 94.
				int i2 = (int)((dist2.Length * 0.9) - 1.0);
				int i3 = (int)((dist2.Length * 0.95) - 1.0);
				if (i2 > 0 && i3 > 0)
				{
					double d1 = dist2[i2];
					double d2 = dist2[i3];
					dist2 = (m_AtStore.BeaconFromTransceiverX * m_AtStore.BeaconFromTransceiverX) + (m_AtStore.BeaconFromTransceiverY * m_AtStore.BeaconFromTransceiverY);
					double number1 = 0.0;
					double number2 = 0.0;
					int number4 = 0;
					for (int i4 = 0; i4 < m_nRowCount; i4++)
					{
						if (dist2[i4] > d1 && dist2[i4] < d2)
						{
							// Accumulates the circular mean of the angle between the expected
							// beacon bearing and the raw measured bearing, summing sines and
							// cosines so angles near ±180 average correctly.
							double bfsd = Math.Atan2(m_AtStore.BeaconFromTransceiverY[i4], m_AtStore.BeaconFromTransceiverX[i4]);
							double ry = Math.Atan2(m_BoxStore.RawY[i4], m_BoxStore.RawX[i4]);
							double diff = bfsd - ry;
							number1 += Math.Sin(diff);
							number2 += Math.Cos(diff);
							number4++;
						}
					}
					// The seed is used only if the mean resultant length exceeds 0.2. With no
					// fixes in the band, number4 is 0, the test fails, and the configured heading
					// stays.
					if (Math.Abs(m_AtStore.AtObsResult.Pitch) < 90.0 && (Math.Sqrt(number1 * number1 + number2 * number2) > (number4 / 5.0)))
					{
						m_AtStore.AtObsResult.Heading = Math.Atan2(number1, number2) * 180.0 / Math.PI;
					}
				}
				double TransceiverDepthFromBeacon = settings1.TransceiverDepth - m_BoxStore.ObsResult.BeaconDepth;
				// Raw vectors are stretched by the sound velocity ratio from the last box-in pass.
				m_AtStore.BeaconFromTiltedTransceiverFaceX = m_BoxStore.RawX * m_BoxStore.SoundVelocityScale;
				m_AtStore.BeaconFromTiltedTransceiverFaceY = m_BoxStore.RawY * m_BoxStore.SoundVelocityScale;
				m_AtStore.BeaconFromTiltedTransceiverFaceZ = m_BoxStore.RawZ * m_BoxStore.SoundVelocityScale;

				do
				{
					m_AtStore.AtFixes = 0;
					m_AtStore.AtDepthAided = 0;
					// Removes the current alignment estimate from the raw vectors, then applies
					// the vessel pitch and roll to give a stabilised beacon vector.
					GARLATIXUtils.PitchRollHeading(-m_AtStore.AtObsResult.Pitch, -m_AtStore.AtObsResult.Roll, -m_AtStore.AtObsResult.Heading, m_AtStore.BeaconFromTiltedTransceiverFaceX, m_AtStore.BeaconFromTiltedTransceiverFaceY, m_AtStore.BeaconFromTiltedTransceiverFaceZ, true, m_AtStore.Temp1, m_AtStore.Temp2, m_AtStore.Temp3);
					GARLATIXUtils.PitchRollHeading(m_BoxStore.Pitch, m_BoxStore.Roll, 0.0, m_AtStore.Temp1, m_AtStore.Temp2, m_AtStore.Temp3, true, m_AtStore.BeaconFromStabilisedTransceiverFaceX, m_AtStore.BeaconFromStabilisedTransceiverFaceY, m_AtStore.BeaconFromStabilisedTransceiverFaceZ);

					// Factor that rescales the horizontal part to match the horizontal range
					// implied by slant range and known depth difference. For a range of 100, a
					// depth difference of 60 and a horizontal length of 64, the factor is 80/64 =
					// 1.25.
					m_AtStore.DepthAidingPythagScale = NMathFunctions.Sqrt(NMathFunctions.Abs(NMathFunctions.Pow(m_BoxStore.SlantRange*m_BoxStore.SoundVelocityScale, 2.0) - Math.Pow(m_BoxStore.ObsResult.BeaconDepth - settings1.TransceiverDepth, 2))/(NMathFunctions.Pow(m_AtStore.BeaconFromStabilisedTransceiverFaceX, 2) + NMathFunctions.Pow(m_AtStore.BeaconFromStabilisedTransceiverFaceY, 2)));

					// Compared with LimitedH2R2, which is the squared sine of the off-vertical
					// angle, so rays further off vertical than the boresight limit qualify for
					// depth aiding.
					double sin2 = Math.Pow(Math.Sin(settings1.BoresightAngleLimit*Math.PI/180), 2);
					for (int i = 0; i < m_nRowCount; i++)
					{
						// A fix whose stabilised Z misses the known depth difference by more than
						// 100 times the limit gets a zero weight through IgnoreFix. AtFixes counts
						// the rest.
						if (Math.Abs(m_AtStore.BeaconFromStabilisedTransceiverFaceZ[i] - TransceiverDepthFromBeacon) > 100.0*settings1.DepthDifferenceLimit)
						{
							m_AtStore.IgnoreFix[i] = 0.0;
						}
						else
						{
							m_AtStore.AtFixes++;
							m_AtStore.IgnoreFix[i] = 1.0;
						}
						// Off-boresight fixes with a depth mismatch beyond the limit use the known
						// depth for Z and the stretched X and Y. DepthAid 0 then zeroes their Z
						// misclosure and Z angular error.
						if (m_BoxStore.LimitedH2R2[i] > sin2 && Math.Abs(m_AtStore.BeaconFromStabilisedTransceiverFaceZ[i] - TransceiverDepthFromBeacon) > settings1.DepthDifferenceLimit)
						{
							m_AtStore.AtDepthAided++;
							m_AtStore.DepthAid[i] = 0.0;
							m_AtStore.DepthAidedX[i] = m_AtStore.BeaconFromStabilisedTransceiverFaceX[i] * m_AtStore.DepthAidingPythagScale[i];
							m_AtStore.DepthAidedY[i] = m_AtStore.BeaconFromStabilisedTransceiverFaceY[i] * m_AtStore.DepthAidingPythagScale[i];
							m_AtStore.DepthAidedZ[i] = m_BoxStore.ObsResult.BeaconDepth - settings1.TransceiverDepth;
						}
						else
						{
							m_AtStore.DepthAid[i] = 1.0;
							m_AtStore.DepthAidedX[i] = m_AtStore.BeaconFromStabilisedTransceiverFaceX[i];
							m_AtStore.DepthAidedY[i] = m_AtStore.BeaconFromStabilisedTransceiverFaceY[i];
							m_AtStore.DepthAidedZ[i] = m_AtStore.BeaconFromStabilisedTransceiverFaceZ[i];
						}
					}
					// Design partials for small pitch, roll and heading changes, arranged in the
					// cross-product pattern of the vector (BeaconFromTransceiverX,
					// BeaconFromTransceiverY, TransceiverDepthFromBeacon).
					m_AtStore.APx = new DoubleVector(m_nRowCount, 0.0);
					m_AtStore.ARx = new DoubleVector(m_nRowCount, -TransceiverDepthFromBeacon);
					m_AtStore.AHx = m_AtStore.BeaconFromTransceiverY;
					m_AtStore.APy = new DoubleVector(m_nRowCount, TransceiverDepthFromBeacon);
					m_AtStore.ARy = new DoubleVector(m_nRowCount, 0.0);
					m_AtStore.AHy = -m_AtStore.BeaconFromTransceiverX;
					m_AtStore.APz = -m_AtStore.BeaconFromTransceiverY;
					m_AtStore.ARz = m_AtStore.BeaconFromTransceiverX;
					m_AtStore.AHz = new DoubleVector(m_nRowCount, 0.0);

					// <Variance>
					double DepthAidingPercentFactor = settings1.DGPSError;
					// Percentage differences between measured and computed direction cosines for
					// each axis.
					m_AtStore.AngularErrorXpsre = 100.0*NMathFunctions.Abs(m_AtStore.DepthAidedX/m_BoxStore.SlantRange - m_AtStore.BeaconFromTransceiverX/m_BoxStore.CalculatedSlantRange);
					m_AtStore.AngularErrorYpsre = 100.0*NMathFunctions.Abs(m_AtStore.DepthAidedY/m_BoxStore.SlantRange - m_AtStore.BeaconFromTransceiverY/m_BoxStore.CalculatedSlantRange);
					m_AtStore.AngularErrorZpsre = 100.0*NMathFunctions.Abs(m_AtStore.BeaconFromStabilisedTransceiverFaceZ/m_BoxStore.SlantRange - TransceiverDepthFromBeacon/m_BoxStore.CalculatedSlantRange)*m_AtStore.DepthAid;
					m_AtStore.HeadingCorrectionKnown = settings1.HeadingCorrectionKnown;
					for (int i = 0; i < m_nRowCount; i++)
					{
						// Only angular error beyond AngleGate is squared into the variance. Errors
						// inside the gate add nothing.
						m_AtStore.Wx[i] = Math.Pow(Math.Max(m_AtStore.AngularErrorXpsre[i] - settings1.AngleGate, 0.0), 2);
						m_AtStore.Wy[i] = Math.Pow(Math.Max(m_AtStore.AngularErrorYpsre[i] - settings1.AngleGate, 0.0), 2);
						m_AtStore.Wz[i] = Math.Pow(Math.Max(m_AtStore.AngularErrorZpsre[i] - settings1.AngleGate, 0.0), 2);
					}
					// Weight is IgnoreFix over variance, so ignored fixes drop out of all three
					// sets. The Z variance divides by 1 - LimitedH2R2, which the 0.9999 cap from
					// box-in keeps at or above 0.0001.
					m_AtStore.Wx = m_AtStore.IgnoreFix/((10.0*m_AtStore.Wx + NMathFunctions.Pow(m_BoxStore.Quality, 2)) + (Math.Pow(settings1.RangeError, 2) + NMathFunctions.Pow(m_BoxStore.RangeGateError, 2))*m_BoxStore.LimitedH2R2 + Math.Pow(DepthAidingPercentFactor, 2));
					m_AtStore.Wy = m_AtStore.IgnoreFix/((10.0*m_AtStore.Wy + NMathFunctions.Pow(m_BoxStore.Quality, 2)) + (Math.Pow(settings1.RangeError, 2) + NMathFunctions.Pow(m_BoxStore.RangeGateError, 2))*m_BoxStore.LimitedH2R2 + Math.Pow(DepthAidingPercentFactor, 2));
					m_AtStore.Wz = m_AtStore.IgnoreFix/((10.0*m_AtStore.Wz + NMathFunctions.Pow(m_BoxStore.Quality, 2)*m_BoxStore.LimitedH2R2/(1.0 - m_BoxStore.LimitedH2R2)) + (Math.Pow(settings1.RangeError, 2) + NMathFunctions.Pow(m_BoxStore.RangeGateError, 2))*(1.0 - m_BoxStore.LimitedH2R2) + Math.Pow(settings1.TransceiverDepthError, 2));
					// </Variance>

					m_AtStore.Bz0 = (headingFix - m_AtStore.AtObsResult.Heading)*Math.PI/180.0;
					m_AtStore.Bx = m_AtStore.DepthAidedX - m_AtStore.BeaconFromTransceiverX;
					m_AtStore.By = m_AtStore.DepthAidedY - m_AtStore.BeaconFromTransceiverY;
					// Z misclosure is zeroed for depth-aided fixes through DepthAid.
					m_AtStore.Bz = (m_AtStore.BeaconFromStabilisedTransceiverFaceZ - TransceiverDepthFromBeacon)*m_AtStore.DepthAid;
					
					m_AtStore.B2WFull = m_AtStore.WFull*NMathFunctions.Pow(m_AtStore.BFull, 2.0);
					m_AtStore.AWPFull = m_AtStore.APFull*m_AtStore.WFull;
					m_AtStore.AWRFull = m_AtStore.ARFull*m_AtStore.WFull;
					m_AtStore.AWHFull = m_AtStore.AHFull*m_AtStore.WFull;

                    var awTransposeX = m_AtStore.AWxFull.Transpose();
					var awTransposeY = m_AtStore.AWyFull.Transpose();
					var awTransposeZ = m_AtStore.AWzFull.Transpose();

					// Normal equations are summed across the X, Y and Z observation sets before
					// inversion, giving one three-by-three solve for pitch, roll and heading.
					var atwax = NMathFunctions.Inverse(NMathFunctions.Product(awTransposeX, m_AtStore.AxFull)
						+ NMathFunctions.Product(awTransposeY, m_AtStore.AyFull)
						+ NMathFunctions.Product(awTransposeZ, m_AtStore.AzFull));

                    var atwbx = NMathFunctions.Product(awTransposeX, m_AtStore.BxFull)
						+ NMathFunctions.Product(awTransposeY, m_AtStore.ByFull)
						+ NMathFunctions.Product(awTransposeZ, m_AtStore.BzFull);
					var obsDelFull = new AtObs(NMathFunctions.Product(atwax,atwbx));
					// Corrections are solved in radians, so the convergence test converts the
					// largest one to degrees before comparing with 0.01.
					Thismax2 = NMathFunctions.MaxAbsValue(obsDelFull)*180.0/Math.PI;
					double p2i = NMathFunctions.Mean(NMathFunctions.Mean(m_AtStore.B2WFull));
					m_AtStore.AtResidual = p2i;
					m_AtStore.AtObsError = new AtObs(NMathFunctions.Sqrt(atwax.Diagonal() * p2i)*180.0/Math.PI);
					double headingFixRad = m_AtStore.AtObsResult.Heading*Math.PI/180.0;
					double sinPitchErr = Math.Sin(obsDelFull.Pitch);
					double sinRollErr = Math.Sin(obsDelFull.Roll);
					// Rotates the solved pitch and roll corrections through the current heading
					// correction. At 0 they pass through unchanged; at 90 the pitch change takes
					// the roll correction and the roll change takes minus the pitch correction.
					double pitchConv = Math.Asin(sinPitchErr*Math.Cos(headingFixRad) + sinRollErr*Math.Sin(headingFixRad));
					double rollConv = Math.Asin(-sinPitchErr*Math.Sin(headingFixRad) + sinRollErr*Math.Cos(headingFixRad));
					m_AtStore.AtObsResult.Pitch = m_AtStore.AtObsResult.Pitch - pitchConv*180.0/Math.PI;
					m_AtStore.AtObsResult.Roll = m_AtStore.AtObsResult.Roll - rollConv*180.0/Math.PI;
					m_AtStore.AtObsResult.Heading = m_AtStore.AtObsResult.Heading + obsDelFull.Heading*180.0/Math.PI;
					nIter++;
				}
				while (nIter <= 100 && (Thismax2 > 0.01 || nIter < 2));
				if (Thismax2 <= 0.01)
				{
					m_AtStore.AtIterations = nIter;
					// Back-plots depth-aided positions. The XY vector is rotated by heading into
					// easting and northing, then the lever arm and antenna position are added. The
					// -mo3 used here equals the mo3 value in DoBoxIn.
					GARLATIXUtils.Rotate(m_BoxStore.Heading, m_AtStore.DepthAidedX, m_AtStore.DepthAidedY, m_AtStore.BackPlotE, m_AtStore.BackPlotN);
					double mo3 = settings1.TransceiverDepthOffset + settings1.AntennaHeightOffset;
					GARLATIXUtils.PitchRollHeading(m_BoxStore.Pitch, m_BoxStore.Roll, m_BoxStore.Heading, m_BoxStore.ObsResult.TransceiverStarboardOfAntenna, m_BoxStore.ObsResult.TransceiverForwardOfAntenna, -mo3, true, m_AtStore.Temp1, m_AtStore.Temp2, m_AtStore.Temp3);
					m_AtStore.BackPlotE = m_AtStore.BackPlotE + m_AtStore.Temp1 + m_BoxStore.AntennaEasting;
					m_AtStore.BackPlotN = m_AtStore.BackPlotN + m_AtStore.Temp2 + m_BoxStore.AntennaNorthing;
					m_AtStore.Residual = NMathFunctions.Sqrt(NMathFunctions.Pow(m_AtStore.BackPlotE - m_BoxStore.ObsResult.BeaconEasting, 2) + NMathFunctions.Pow(m_AtStore.BackPlotN - m_BoxStore.ObsResult.BeaconNorthing, 2));
					// Sorted ascending for ScatterStatisticsAfter.
					m_AtStore.Residual = NMathFunctions.Sort(m_AtStore.Residual);
					return true;
				}
				else
				{
					m_AtStore = null;
					throw new CasiusException("Attitude Calibration failed to converge - check the input data and parameters");
				}
			}
			catch (CasiusException e3)
			{
				m_AtStore = null;
				throw e3;
			}
			catch (Exception)
			{
				m_AtStore = null;
				throw new CasiusException("Attitude Calibration failed - check the input data and parameters");
			}
		}

	}
}
