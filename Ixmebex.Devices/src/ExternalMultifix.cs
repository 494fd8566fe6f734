/*
 * Estimates a direction vector (Kx, Ky), a fit residual and a quality code from quadrature samples
 * on five receiver elements. Calibrated phase differences of the neighbouring pairs A-B, B-C, C-D,
 * D-E and E-A become cycle counts in a shared daQ array [element, sample]. BestFit solves daQ by
 * least squares against a pentagon geometry built by InitDistance, and CalculateVectorWeight or
 * CalculateVectorBest then keeps only fits below QBSUM_LIMIT. Narrowband input resolves whole
 * cycles per sample in CalcQ. Wideband input first interpolates each element's magnitude peak and
 * fills only daQ column 0. On a poor fit it falls back to peak phase alone, then to the per-sample
 * route, and the quality code records which route produced the vector.
 */
using System;

/// <summary>
/// Every member is static, so calls share no state and pass data only through the arrays handed
/// between methods.
/// </summary>
public class ExternalMultifix
{
    /// <summary>
                                                                         /// Nominal number of DPSK raw samples each channel will send from Pinnacle
                                                                         /// </summary>
    const int NUMBER_OF_SAMPLES = 8;

    /// <summary> Is the precise value used to determine if there is enough agreement in the calculations </summary>
    const double QBSUM_LIMIT = 0.025;

    /// <summary>
    /// Performs the Multifix algorithm
    /// <para>
    /// This is a managed version of the LX3 10Hz processing run on Transceiver - specific driver code may 
    /// use another implementaion
    /// </para>
    /// </summary>
    /// <param name="naPhaseData">[Is, Slot, Sample]</param>   
    /// <param name="FrequencyHz">Nominal receive frequency in Hz</param>   
    /// <param name="bIsWideband">Set to true to use broadband receiver</param>   
    /// <param name="daCalibrationPhaseData">[Slot] Reference channel phase data - from a previous calibration</param>   
    /// <param name="eResolverType">(DPSK Only) Identifies the type of resolver algorithm to use (None | Standard | Extended)</param>   
    /// <param name="dHeadSizeMeters">Size of the vector head in meters</param>   
    /// <returns>Optimal solution found by the algorithm</returns>
    public static MultifixResult Multifix(int[,,] naPhaseData, double FrequencyHz, bool bIsWideband, double[] daCalibrationPhaseData, AmbiguityResolverType eResolverType, double dHeadSizeMeters)

    {
        // Passing NaN for both predictions means CalculateVectorWeight takes its starting point
        // from the first acceptable sample instead of a predicted vector.
        return Multifix(naPhaseData, FrequencyHz, bIsWideband, daCalibrationPhaseData, eResolverType, dHeadSizeMeters, double.NaN, double.NaN);
    }

    /// <summary>
    /// Performs the Multifix algorithm
    /// <para>
    /// This is a managed version of the LX3 10Hz processing run on Transceiver - specific driver code may 
    /// use another implementaion
    /// </para>
    /// </summary>
    /// <param name="naPhaseData">[Is, Slot, Sample]</param>   
    /// <param name="FrequencyHz">Nominal receive frequency in Hz</param>   
    /// <param name="bIsWideband">Set to true to use broadband receiver</param>   
    /// <param name="daCalibrationPhaseData">[Slot] Reference channel phase data - from a previous calibration</param>   
    /// <param name="eResolverType">(DPSK Only) Identifies the type of resolver algorithm to use (None | Standard | Extended)</param>   
    /// <param name="dHeadSizeMeters">Size of the vector head in meters</param>   
    /// <param name="dPredictedKx">The estimated angle component in the direction of the X axis</param>
    /// <param name="dPredictedKy">The estimated angle component in the direction of the Y axis</param>
    public static MultifixResult Multifix
        (int[,,] naPhaseData,
        double FrequencyHz,
        bool bIsWideband,
        double[] daCalibrationPhaseData,
        AmbiguityResolverType eResolverType,
        double dHeadSizeMeters,
        double dPredictedKx,
        double dPredictedKy)

    {
        // Both branches assign a new result, so a normal return never yields null.
        MultifixResult oMultifixResult = null;
        int nQualityControl = 0;
        // Holds one row per element index and one column per sample. The wideband builders write
        // only column 0, and each later builder overwrites earlier values in place, so the last
        // builder called decides what BestFit sees.
        double[,] daQ = new double[TransceiverElements.MaxElements, NUMBER_OF_SAMPLES];

        double dKx, dKy, dQbSum;

        if (!bIsWideband)
        {
            // Fills every column, one per sample, with calibrated and ambiguity-resolved pair
            // rotations in cycles.
            CalcQ(naPhaseData, daCalibrationPhaseData, eResolverType, ref daQ);

            double[] daKx;
            double[] daKy;
            double[] daQbSum;
            // Passing false fits all NUMBER_OF_SAMPLES columns, which gives eight independent
            // vectors, each with its own residual.
            BestFit(ref daQ, dHeadSizeMeters, out daKx, out daKy, out daQbSum, false);

            // With a prediction, only accepted samples within distance 2 of it are averaged. The
            // returned count of averaged samples, 0 to 8, becomes the quality code directly, and 0
            // comes with all outputs set to zero.
            nQualityControl = CalculateVectorWeight(daKx, daKy, daQbSum, dPredictedKx, dPredictedKy, out dKx, out dKy, out dQbSum, NUMBER_OF_SAMPLES);
            // The result keeps both the combined vector and the per-sample arrays it was built
            // from.
            oMultifixResult = new MultifixResult(dKx, dKy, dQbSum, nQualityControl, daQbSum, daKx, daKy);
        }
        else
        {
            #region Calculate Quadrature Peak
            // Per element: the fractional sample position of the magnitude peak, and the complex
            // sample interpolated at that position.
            double[] daQPeak = new double[TransceiverElements.MaxElements];
            double[] daPeakReal = new double[TransceiverElements.MaxElements];
            double[] daPeakImag = new double[TransceiverElements.MaxElements];
            for (int Index = 0; Index < TransceiverElements.MaxElements; Index++)
            {
                // Magnitude sqrt(re² + im²) of each sample for this element. Entries after the
                // point where the search stops stay zero, and they are never read because
                // interpolation only uses the peak's neighbours.
                double[] daSquares = new double[NUMBER_OF_SAMPLES];
                {
                    #region Find index of element with the maximum magnitude of real and imaginary components
                    // A sample must have magnitude strictly above zero to become the peak, so an
                    // all-zero channel keeps index 0 and takes the end-point path below.
                    double dcMax = 0;
                    byte cMaxElementindex = 0;
                    double curValue;
                    // The loop tracks the strict running maximum and stops at the first
                    // non-increasing sample from index 3 on. For magnitudes 1, 3, 5, 4, … it stops
                    // at i = 3 with peak index 2. Every sample read before the stop is at most the
                    // maximum, so s[m+1] ≤ s[m] whenever m is an interior index.
                    for (int i = 0; i < NUMBER_OF_SAMPLES; i++)
                    {
                        double dReal = naPhaseData[QuadratureType.Real, Index, i];
                        double dImag = naPhaseData[QuadratureType.Imag, Index, i];
                        daSquares[i] = Math.Sqrt(dReal * dReal + dImag * dImag);
                        curValue = daSquares[i];
                        if (curValue > dcMax)
                        {
                            cMaxElementindex = (byte)i;
                            dcMax = curValue;
                        }
                        else if (i >= 3)
                        {
                            break;  // map of maximum occurs in the middle, so once we pass the middle we have what we need 
                        }
                    }
                    #endregion

                    #region Calculate Quadrature Peak

                    // if cMaxElementIndex is 0 or 7 we are done - no interpolation for CIR end points
                    if ((cMaxElementindex == 0) || (cMaxElementindex == NUMBER_OF_SAMPLES - 1))
                    {
                        // A peak on the first or last sample has no neighbour on one side, so the
                        // integer index and the raw sample are used as the peak, with no blending.
                        daQPeak[Index] = cMaxElementindex;
                        daPeakReal[Index] = naPhaseData[QuadratureType.Real, Index, cMaxElementindex];
                        daPeakImag[Index] = naPhaseData[QuadratureType.Imag, Index, cMaxElementindex];
                        continue; //No interpolation possible so we've got the peak already.
                    }

                    {
                        //  we not at the end points - do a 3-point interpolation
                        #region Interpolate based on which other interpolation point has the higher magnitude

                        if (daSquares[cMaxElementindex - 1] == daSquares[cMaxElementindex + 1])
                        {
                            // Equal neighbours put the parabola vertex on the maximum itself. The
                            // weight below is then zero, so the raw peak sample is used.
                            daQPeak[Index] = cMaxElementindex;
                        }
                        else if (daSquares[cMaxElementindex - 1] > daSquares[cMaxElementindex + 1])
                        {
                            // The left neighbour is larger, so the offset is negative and at most
                            // half a sample. For s[m-1] = 4, s[m] = 6 and s[m+1] = 2: (2 − 4) /
                            // (2·(6 − 2)) = −0.25, which places the peak at m − 0.25.
                            daQPeak[Index] = cMaxElementindex + (daSquares[cMaxElementindex + 1] - daSquares[cMaxElementindex - 1]) / (2 * (daSquares[cMaxElementindex] - daSquares[cMaxElementindex + 1]));
                            // Moves the base index to the left neighbour so the blend below runs
                            // between m−1 and m. In the example the weight is 0.75, giving
                            // 0.25·x[m−1] + 0.75·x[m].
                            cMaxElementindex -= 1;
                        }
                        else
                        {
                            // The right neighbour is larger. For s[m-1] = 2, s[m] = 6 and s[m+1] =
                            // 4: (4 − 2) / (2·(2 − 6)) = −0.25, subtracted to place the peak at m
                            // + 0.25. The weight is then 0.25 toward x[m+1].
                            daQPeak[Index] = cMaxElementindex - (daSquares[cMaxElementindex + 1] - daSquares[cMaxElementindex - 1]) / (2 * (daSquares[cMaxElementindex - 1] - daSquares[cMaxElementindex]));
                        }
                        #endregion

                        // The weight always lies in [0, 1] because the interpolated offset never
                        // exceeds half a sample and the base index is the sample just left of the
                        // peak.
                        double dWeight = daQPeak[Index] - cMaxElementindex;
                        double dOneMinusWeight = 1 - dWeight;

                        // A linear blend of the two neighbouring complex samples gives a phasor at
                        // the fractional peak. Later code uses it only through Atan2 for its
                        // phase.
                        daPeakReal[Index] = (naPhaseData[QuadratureType.Real, Index, cMaxElementindex] * dOneMinusWeight) +
                                          (naPhaseData[QuadratureType.Real, Index, cMaxElementindex + 1] * dWeight);

                        daPeakImag[Index] = (naPhaseData[QuadratureType.Imag, Index, cMaxElementindex] * dOneMinusWeight) +
                                          (naPhaseData[QuadratureType.Imag, Index, cMaxElementindex + 1] * dWeight);
                    }
                    #endregion

                }
            }
            #endregion

            // These are declared before the branches because every path below assigns them through
            // out parameters before the result is built.
            double[] daKx;
            double[] daKy;
            double[] daQbSum;
            // interpolation complete - now we need to determine a phase correction to the nominal D1,D2 and S values received
            if (CalcQWideband(daCalibrationPhaseData, ref daQ,
               daQPeak, daPeakReal, daPeakImag, dHeadSizeMeters, FrequencyHz))
            {
                // We have a good phase correction we can use so we just calculate the vector
                BestFit(ref daQ, dHeadSizeMeters, out daKx, out daKy, out daQbSum);

                #region Confirm Vector Results

                // A single wideband fit whose residual exceeds QBSUM_LIMIT means the whole-cycle
                // counts chosen from peak timing did not fit the head geometry.
                if (daQbSum[0] > QBSUM_LIMIT)
                {
                    #region We didn't get a good fit so we need to reset
                    // The second attempt ignores peak timing and resolves cycles from the
                    // interpolated peak phases alone, overwriting column 0.
                    CalculateQPeakPhase(daCalibrationPhaseData, ref daQ, daPeakReal, daPeakImag);
                    BestFit(ref daQ, dHeadSizeMeters, out daKx, out daKy, out daQbSum);
                    if (daQbSum[0] > QBSUM_LIMIT)
                    {
                        // The last resort rebuilds every column from the raw samples, as in the
                        // narrowband route.
                        CalcQ(naPhaseData, daCalibrationPhaseData, eResolverType, ref daQ);
                        BestFit(ref daQ, dHeadSizeMeters, out daKx, out daKy, out daQbSum, false);
                        nQualityControl = CalculateVectorBest(daKx, daKy, daQbSum, out dKx, out dKy, out dQbSum);

                        if (nQualityControl > 0)
                        {
                            // Any usable vector from this last resort is recoded as 5, which marks
                            // that both peak-based wideband attempts failed.
                            nQualityControl = 5;
                        }
                    }
                    else
                    {
                        // With nSamples = 1 this returns 8 or 0, because the one accepted sample
                        // is scaled by NUMBER_OF_SAMPLES / 1. It is recoded as 7 to show that the
                        // peak-phase retry succeeded after the timing-based fit failed.
                        nQualityControl = CalculateVectorWeight(daKx, daKy, daQbSum, double.NaN, double.NaN, out dKx, out dKy, out dQbSum, 1);
                        if (nQualityControl > 0)
                        {
                            nQualityControl = 7;
                        }
                    }
                    #endregion
                }
                else
                {
                    // A direct success keeps the value 8 from CalculateVectorWeight, the highest
                    // wideband code. It is 0 only when the residual equals QBSUM_LIMIT exactly,
                    // since acceptance needs a strictly smaller value.
                    nQualityControl = CalculateVectorWeight(daKx, daKy, daQbSum, double.NaN, double.NaN, out dKx, out dKy, out dQbSum, 1);
                }
                #endregion
            }
            else
            {
                #region Calculate the Phase closest to the Wideband data 
                // CalcQWideband reported a high cost or an exception, so the coarse timing values
                // it left in column 0 are replaced by peak-phase rotations.
                CalculateQPeakPhase(daCalibrationPhaseData, ref daQ, daPeakReal, daPeakImag);
                #endregion

                #region Confirm Vector Results
                BestFit(ref daQ, dHeadSizeMeters, out daKx, out daKy, out daQbSum);

                if (daQbSum[0] > QBSUM_LIMIT)
                {
                    #region We didn't get a good fit so we need to reset

                    // The peak-phase fit also failed, so the per-sample narrowband construction is
                    // the remaining option.
                    CalcQ(naPhaseData, daCalibrationPhaseData, eResolverType, ref daQ);
                    BestFit(ref daQ, dHeadSizeMeters, out daKx, out daKy, out daQbSum, false);

                    nQualityControl = CalculateVectorBest(daKx, daKy, daQbSum, out dKx, out dKy, out dQbSum);

                    if (nQualityControl > 0)
                    {
                        // Recoded as 4, the lowest nonzero wideband code: timing was unusable and
                        // peak phase failed, so the vector came from the per-sample route.
                        nQualityControl = 4;
                    }

                    #endregion
                }
                else
                {
                    nQualityControl = CalculateVectorWeight(daKx, daKy, daQbSum, double.NaN, double.NaN, out dKx, out dKy, out dQbSum, 1);
                    if (nQualityControl > 0)
                    {
                        // Recoded as 6: timing was unusable but peak phase alone gave an
                        // acceptable fit.
                        nQualityControl = 6;
                    }
                }
                #endregion
            }

            // The per-sample arrays stored here come from the last BestFit call on whichever route
            // ran.
            oMultifixResult = new MultifixResult(dKx, dKy, dQbSum, nQualityControl, daQbSum, daKx, daKy);
        }

        return oMultifixResult;
    }

    /// <summary>
    /// For each sample column it converts each element's phasor to a phase angle and removes that
    /// element's calibration phase. It takes the five cyclic neighbour differences in cycles, wraps
    /// each to [−0.5, 0.5), and lets CalculatePhase add a whole-cycle correction. Rows are written
    /// in place into Q.
    /// </summary>
    static void CalcQ(int[,,] naPhaseData, double[] daCalibrationPhaseData, AmbiguityResolverType eResolverType, ref double[,] Q)
    {
        double dPri = 0;
        double dSec = 0;
        double dTer = 0;
        double dQuad = 0;
        double[] daRotation = new double[TransceiverElements.MaxElements];

        try
        {
            // Each sample is handled independently, so the columns of Q are separate measurements
            // of the same geometry.
            for (int l = 0; l < NUMBER_OF_SAMPLES; l++)
            {
                dPri = CalculatePhaseAngle(naPhaseData[QuadratureType.Real, TransceiverElements.Element_A, l], naPhaseData[QuadratureType.Imag, TransceiverElements.Element_A, l]);
                // Subtracting the stored calibration phase removes each channel's fixed offset
                // before any differences are taken.
                dPri -= daCalibrationPhaseData[TransceiverElements.Element_A];

                dSec = CalculatePhaseAngle(naPhaseData[QuadratureType.Real, TransceiverElements.Element_B, l], naPhaseData[QuadratureType.Imag, TransceiverElements.Element_B, l]);
                dSec -= daCalibrationPhaseData[TransceiverElements.Element_B];

                // Divides by 2π to express the difference in cycles. ReduceRange then wraps it:
                // for example, 0.7 becomes −0.3 and −0.6 becomes 0.4.
                dQuad = (dPri - dSec) / (2 * Math.PI);
                daRotation[TransceiverElements.Element_A] = ReduceRange(dQuad);

                dTer = CalculatePhaseAngle(naPhaseData[QuadratureType.Real, TransceiverElements.Element_C, l], naPhaseData[QuadratureType.Imag, TransceiverElements.Element_C, l]);
                dTer -= daCalibrationPhaseData[TransceiverElements.Element_C];

                dQuad = (dSec - dTer) / (2 * Math.PI);
                daRotation[TransceiverElements.Element_B] = ReduceRange(dQuad);

                // dSec and dTer are reused so that only the current and previous element phases
                // are held. dPri keeps A's phase for the closing pair.
                dSec = CalculatePhaseAngle(naPhaseData[QuadratureType.Real, TransceiverElements.Element_D, l], naPhaseData[QuadratureType.Imag, TransceiverElements.Element_D, l]);
                dSec -= daCalibrationPhaseData[TransceiverElements.Element_D];

                dQuad = (dTer - dSec) / (2 * Math.PI);
                daRotation[TransceiverElements.Element_C] = ReduceRange(dQuad);

                dTer = CalculatePhaseAngle(naPhaseData[QuadratureType.Real, TransceiverElements.Element_E, l], naPhaseData[QuadratureType.Imag, TransceiverElements.Element_E, l]);
                dTer -= daCalibrationPhaseData[TransceiverElements.Element_E];

                dQuad = (dSec - dTer) / (2 * Math.PI);
                daRotation[TransceiverElements.Element_D] = ReduceRange(dQuad);

                // The closing pair E-A closes the loop. The five unwrapped differences sum to
                // zero, so the wrapped ones sum to a whole number of cycles.
                dQuad = (dTer - dPri) / (2 * Math.PI);
                daRotation[TransceiverElements.Element_E] = ReduceRange(dQuad);

                // Each pair's rotation is combined with the rotations two and three pairs ahead,
                // cyclically: A with C and D, B with D and E, and so on. This lets the resolver
                // pick that pair's whole-cycle count.
                Q[TransceiverElements.Element_A, l] = CalculatePhase(daRotation[TransceiverElements.Element_A],
                                                                  daRotation[TransceiverElements.Element_C],
                                                                  daRotation[TransceiverElements.Element_D]
                                                                  , eResolverType);

                Q[TransceiverElements.Element_B, l] = CalculatePhase(daRotation[TransceiverElements.Element_B],
                                                                  daRotation[TransceiverElements.Element_D],
                                                                  daRotation[TransceiverElements.Element_E]
                                                                  , eResolverType);

                Q[TransceiverElements.Element_C, l] = CalculatePhase(daRotation[TransceiverElements.Element_C],
                                                                  daRotation[TransceiverElements.Element_E],
                                                                  daRotation[TransceiverElements.Element_A]
                                                                  , eResolverType);

                Q[TransceiverElements.Element_D, l] = CalculatePhase(daRotation[TransceiverElements.Element_D],
                                                                  daRotation[TransceiverElements.Element_A],
                                                                  daRotation[TransceiverElements.Element_B]
                                                                  , eResolverType);

                Q[TransceiverElements.Element_E, l] = CalculatePhase(daRotation[TransceiverElements.Element_E],
                                                                  daRotation[TransceiverElements.Element_B],
                                                                  daRotation[TransceiverElements.Element_C]
                                                                  , eResolverType);
            }
        }
        catch (Exception exception)
        {
            // The exception is logged and swallowed. Q keeps whatever columns were written before
            // the failure, and an unknown resolver type thrown by CalculatePhase ends up here as
            // well.
            Ixmebex.Helpers.WindowsEvent.Log(exception);
        }
    }

    /// <summary>
    /// Builds wrapped rotations from the interpolated peak phasors and a coarse cycle estimate from
    /// the differences in peak positions. It fits the coarse estimate and, if the cost is at most
    /// 0.5, replaces each coarse value with the wrapped rotation plus the nearest whole number of
    /// cycles. It returns true only in that case.
    /// </summary>
    static bool CalcQWideband(double[] daCalibrationPhaseData,
                                    ref double[,] daQ,
                                    double[] daPeakSample,
                                    double[] daPeakReal,
                                    double[] daPeakImag,
                                    double dHeadSizeMeters,
                                    double dRxFrequencyHz)
    {
        bool bLowConvergence = false;
        double dPri = 0;
        double dSec = 0;
        double dTer = 0;
        double dQuad = 0;
        double[] daRotation = new double[TransceiverElements.MaxElements];
        double dScale;
        double dFirstKx;
        double dFirstKy;
        double[] daAmb = new double[TransceiverElements.MaxElements];
        double dCost;

        try
        {
            //  We want to measure:
            //    phiA-phiB = 2*pi*m_ab+2*pi/c*vx*(DA-DB)+2*pi/c*vy*(SA-SB)
            dPri = CalculatePhaseAngle(daPeakReal[TransceiverElements.Element_A], daPeakImag[TransceiverElements.Element_A]);
            // The same calibration subtraction and cyclic differencing as in CalcQ, applied once
            // to the peak phasor of each element instead of to each sample.
            dPri -= daCalibrationPhaseData[TransceiverElements.Element_A];
            dSec = CalculatePhaseAngle(daPeakReal[TransceiverElements.Element_B], daPeakImag[TransceiverElements.Element_B]);
            dSec -= daCalibrationPhaseData[TransceiverElements.Element_B];
            dQuad = (dPri - dSec) / (2 * Math.PI);
            daRotation[TransceiverElements.Element_A] = ReduceRange(dQuad);

            dTer = CalculatePhaseAngle(daPeakReal[TransceiverElements.Element_C], daPeakImag[TransceiverElements.Element_C]);
            dTer -= daCalibrationPhaseData[TransceiverElements.Element_C];
            dQuad = (dSec - dTer) / (2 * Math.PI);
            daRotation[TransceiverElements.Element_B] = ReduceRange(dQuad);

            dSec = CalculatePhaseAngle(daPeakReal[TransceiverElements.Element_D], daPeakImag[TransceiverElements.Element_D]);
            dSec -= daCalibrationPhaseData[TransceiverElements.Element_D];
            dQuad = (dTer - dSec) / (2 * Math.PI);
            daRotation[TransceiverElements.Element_C] = ReduceRange(dQuad);

            dTer = CalculatePhaseAngle(daPeakReal[TransceiverElements.Element_E], daPeakImag[TransceiverElements.Element_E]);
            dTer -= daCalibrationPhaseData[TransceiverElements.Element_E];
            dQuad = (dSec - dTer) / (2 * Math.PI);
            daRotation[TransceiverElements.Element_D] = ReduceRange(dQuad);
            dQuad = (dTer - dPri) / (2 * Math.PI);
            daRotation[TransceiverElements.Element_E] = ReduceRange(dQuad);

            // Scales peak-position differences, measured in samples, by the receive frequency so
            // they can be compared with cycle-valued rotations. For example, at 25 000 Hz the
            // scale is 1.6, so a half-sample difference gives 0.8 cycles.
            dScale = 6.4e-05 * dRxFrequencyHz;

            // The same cyclic pairing as the rotations, A−B through E−A, so each coarse entry
            // lines up with its wrapped rotation.
            daQ[TransceiverElements.Element_A, 0] = (daPeakSample[TransceiverElements.Element_A] - daPeakSample[TransceiverElements.Element_B]) * dScale;
            daQ[TransceiverElements.Element_B, 0] = (daPeakSample[TransceiverElements.Element_B] - daPeakSample[TransceiverElements.Element_C]) * dScale;
            daQ[TransceiverElements.Element_C, 0] = (daPeakSample[TransceiverElements.Element_C] - daPeakSample[TransceiverElements.Element_D]) * dScale;
            daQ[TransceiverElements.Element_D, 0] = (daPeakSample[TransceiverElements.Element_D] - daPeakSample[TransceiverElements.Element_E]) * dScale;
            daQ[TransceiverElements.Element_E, 0] = (daPeakSample[TransceiverElements.Element_E] - daPeakSample[TransceiverElements.Element_A]) * dScale;
            // Only the residual of this fit is used, as a measure of how consistent the coarse
            // timing estimates are with the head geometry.
            SingleBestFitAdjust(ref daQ, out dFirstKx, out dFirstKy, out dCost, dHeadSizeMeters);
            // A high cost leaves the coarse timing values in column 0 and returns false, so the
            // caller switches to peak phase alone.
            if (dCost > 0.5)
            {
                bLowConvergence = false;
            }
            else
            {
                bLowConvergence = true;
                // Chooses the whole number of cycles that brings the wrapped rotation closest to
                // the coarse value. For coarse 1.3 and rotation −0.4: floor(1.7 + 0.5) = 2.
                daAmb[TransceiverElements.Element_A] = Math.Floor(daQ[TransceiverElements.Element_A, 0] - daRotation[TransceiverElements.Element_A] + 0.5);
                daAmb[TransceiverElements.Element_B] = Math.Floor(daQ[TransceiverElements.Element_B, 0] - daRotation[TransceiverElements.Element_B] + 0.5);
                daAmb[TransceiverElements.Element_C] = Math.Floor(daQ[TransceiverElements.Element_C, 0] - daRotation[TransceiverElements.Element_C] + 0.5);
                daAmb[TransceiverElements.Element_D] = Math.Floor(daQ[TransceiverElements.Element_D, 0] - daRotation[TransceiverElements.Element_D] + 0.5);
                daAmb[TransceiverElements.Element_E] = Math.Floor(daQ[TransceiverElements.Element_E, 0] - daRotation[TransceiverElements.Element_E] + 0.5);
                // Adds the chosen cycles back to the precise wrapped rotation. In the example the
                // result is −0.4 + 2 = 1.6, which keeps the fine phase and takes only the
                // whole-cycle count from timing.
                daQ[TransceiverElements.Element_A, 0] = daRotation[TransceiverElements.Element_A] + daAmb[TransceiverElements.Element_A];
                daQ[TransceiverElements.Element_B, 0] = daRotation[TransceiverElements.Element_B] + daAmb[TransceiverElements.Element_B];
                daQ[TransceiverElements.Element_C, 0] = daRotation[TransceiverElements.Element_C] + daAmb[TransceiverElements.Element_C];
                daQ[TransceiverElements.Element_D, 0] = daRotation[TransceiverElements.Element_D] + daAmb[TransceiverElements.Element_D];
                daQ[TransceiverElements.Element_E, 0] = daRotation[TransceiverElements.Element_E] + daAmb[TransceiverElements.Element_E];
            }
        }
        catch (Exception exception)
        {
            // Any failure is reported as not converged, so the caller falls back to the peak-phase
            // route.
            bLowConvergence = false;
            Ixmebex.Helpers.WindowsEvent.Log(exception);
        }
        return bLowConvergence;
    }
    /// <summary>
                                /// Calculates the rotation between the given rotations
                                /// </summary>
                                /// <param name="dRotation1">Rotation between Primary and Secondary elements in rotations</param>
                                /// <param name="dRotation2">Rotation between Secondary and Tertiary elements in rotations</param>
                                /// <param name="dRotation3">Rotation between Tertiary and Quaternary elements in rotations</param>
                                /// <returns>Resultant rotation</returns>
    static double CalculatePhase(double dRotation1, double dRotation2, double dRotation3)
    {
        // Used by CalculateQPeakPhase, so the peak-phase route always applies the Standard
        // resolver, whatever resolver the caller asked for.
        return CalculatePhase(dRotation1, dRotation2, dRotation3, AmbiguityResolverType.Standard);
    }

    /// <summary>
                                /// Calculates the rotation between the given rotations
                                /// </summary>
                                /// <param name="dRotation1">Rotation between Primary and Secondary elements in rotations</param>
                                /// <param name="dRotation2">Rotation between Secondary and Tertiary elements in rotations</param>
                                /// <param name="dRotation3">Rotation between Tertiary and Quaternary elements in rotations</param>
                                /// <param name="eResolverType">Ambiguity Resolver Type (None | Standard | Extended)</param>
                                /// <returns>Resultant rotation</returns>
    static double CalculatePhase(double dRotation1, double dRotation2, double dRotation3, AmbiguityResolverType eResolverType)
    {
        // Combines the golden-ratio-weighted own rotation with the two companion rotations and
        // wraps the sum. For r1 = 0.4, r2 = 0.1 and r3 = 0.05: 0.647 + 0.15 = 0.797, which wraps
        // to −0.203.
        double dRotation = ReduceRange(GoldenRatio() * dRotation1 + dRotation2 + dRotation3);

        int nQ = 0;// stores corresponding integer part

        switch (eResolverType)
        {
            case AmbiguityResolverType.Standard:
                // Scales by φ + 1 (about 2.618) and rounds to the nearest integer. In the example,
                // −0.203 × 2.618 = −0.531, which rounds to nQ = −1, so the result is 0.4 − 1 =
                // −0.6.
                dRotation = (GoldenRatio() + 1) * dRotation;
                nQ = (int)Math.Floor(dRotation + 0.5);
                break;
            case AmbiguityResolverType.Extended:
                // Maps the wrapped combination straight to a cycle count through fixed thresholds.
                // For example, 0.2 falls between 0.118 and 0.309 and gives nQ = −2.
                if (dRotation > 0.309) { nQ = 1; }
                else if (dRotation > 0.118) { nQ = -2; }
                else if (dRotation > -0.118) { nQ = 0; }
                else if (dRotation > -0.309) { nQ = 2; }
                else { nQ = -1; }

                break;
            case AmbiguityResolverType.None:
                // No correction: the wrapped pair rotation is returned unchanged.
                break;
            default:
                // Thrown for any other enum value. Both callers catch it inside their own try
                // blocks and log it.
                throw new Exception("Ambiguity Resolver Type Unknown.");

        }
        // Only the integer correction is taken from the combination. The fractional part always
        // comes from the pair's own wrapped rotation.
        return nQ + dRotation1;
    }


    /// <summary>
    /// Returns the phase of the specified signal as a wrapped angle
    /// </summary>
    /// <param name="dReal">The real portion of the signal</param>
    /// <param name="dImag">The imaginary portion of the signal</param>
    /// <returns>The phase angle of the given values in radians [-π - π]</returns>
    static double CalculatePhaseAngle(double dReal, double dImag)
    {
        // Atan2 takes the imaginary part first and returns radians in (−π, π]. A zero phasor gives
        // 0.
        return Math.Atan2(dImag, dReal);
    }


    /// <summary>
    /// Reduces the given value to between -1/2 and 1/2
    /// </summary>
    /// <param name="dValue">Value to reduce</param>
    /// <returns>A rotation reduced to the range [-0.5, 0.5] </returns>
    static double ReduceRange(double dValue)
    {
        // Subtracts the nearest integer, so the result lies in [−0.5, 0.5). Exactly 0.5 maps to
        // −0.5, and 1.2 maps to 0.2.
        return dValue - Math.Floor(dValue + 0.5);
    }


    static double GoldenRatio()
    {
        // φ ≈ 1.618, recomputed on every call.
        return (Math.Sqrt(5) + 1) / 2;
    }


    /// <summary>
    /// Performs a least squares fit on Q using the 5x2 distance matrix and its 2x5 inverse to calculate Jx and Jy
    /// </summary>
    /// <param name="Q">Rotations in cycles</param>
    /// <param name="daKx">OvNSE wander of beacon in the direction of axis X per processing iteration {x, y, z}</param>
    /// <param name="daKy">OvNSE wander of beacon in the direction of axis Y per processing iteration {x, y, z}</param>
    static void BestFit(ref double[,] Q,
                        double dHeadSizeMeters,
                        out double[] daKx,
                        out double[] daKy,
                        out double[] daQbSum)
    {
        // Always passes true, so callers of this overload get a fit for column 0 only. The
        // remaining entries of the out arrays stay at zero.
        BestFit(ref Q, dHeadSizeMeters, out daKx, out daKy, out daQbSum, true);
    }

    static void SingleBestFitAdjust(ref double[,] Q,
                    out double dKx,
                    out double dKy,
                    out double dQbSum,
                    double dHeadSizeMeters)
    {
        // Wideband mode limits the fit to column 0, which is the only column the coarse timing
        // estimate fills.
        bool bIsWideband = true;

        double[] daKx;
        double[] daKy;
        double[] daQbSum;
        BestFit(ref Q, dHeadSizeMeters, out daKx, out daKy, out daQbSum, bIsWideband);

        // Returns only the first entries, since those are the only ones computed.
        dKx = daKx[0];
        dKy = daKy[0];
        dQbSum = daQbSum[0];
    }

    static void BestFit(ref double[,] Q, double dHeadSizeMeters, out double[] daKx, out double[] daKy, out double[] daQbSum, bool bIsWideband)
    {
        // Allocated before the try, so the out arrays are always non-null and full of zeros for
        // any column not fitted or after an exception.
        daKx = new double[NUMBER_OF_SAMPLES];
        daKy = new double[NUMBER_OF_SAMPLES];
        daQbSum = new double[NUMBER_OF_SAMPLES];

        try
        {
            double[,] daDistance; //X, Y
            double[,] daInverseDistance;
            //X on indexes 0, Y on indexes 1
            InitDistance(out daDistance, out daInverseDistance, dHeadSizeMeters);

            // Narrowband fits every sample column. Wideband fits only column 0, which holds the
            // single peak-based measurement.
            int nEndIndex = NUMBER_OF_SAMPLES;
            if (bIsWideband)
                nEndIndex = 1;

            for (int l = 0; l < nEndIndex; l++) // NUMBER_OF_SAMPLES (8) by default  but 1 for wide-band
            {
                daKx[l] = 0;
                daKy[l] = 0;
                daQbSum[l] = 0;
                // Multiplies the 2x5 pseudo-inverse by the column of five rotations to get the
                // least-squares Kx and Ky in a single pass.
                daKx[l] += (daInverseDistance[0, 0] * Q[TransceiverElements.Element_A, l]);
                daKy[l] += (daInverseDistance[1, 0] * Q[TransceiverElements.Element_A, l]);
                daKx[l] += (daInverseDistance[0, 1] * Q[TransceiverElements.Element_B, l]);
                daKy[l] += (daInverseDistance[1, 1] * Q[TransceiverElements.Element_B, l]);
                daKx[l] += (daInverseDistance[0, 2] * Q[TransceiverElements.Element_C, l]);
                daKy[l] += (daInverseDistance[1, 2] * Q[TransceiverElements.Element_C, l]);
                daKx[l] += (daInverseDistance[0, 3] * Q[TransceiverElements.Element_D, l]);
                daKy[l] += (daInverseDistance[1, 3] * Q[TransceiverElements.Element_D, l]);
                daKx[l] += (daInverseDistance[0, 4] * Q[TransceiverElements.Element_E, l]);
                daKy[l] += (daInverseDistance[1, 4] * Q[TransceiverElements.Element_E, l]);

                // Residual of each pair: the measured rotation minus the rotation predicted by the
                // fitted vector through that pair's row of daDistance. The squares are summed into
                // daQbSum, which is the value compared against QBSUM_LIMIT.
                double Qc = Q[TransceiverElements.Element_A, l] - (daDistance[0, 0] * daKx[l]) - (daDistance[0, 1] * daKy[l]);
                daQbSum[l] += Math.Pow(Qc, 2);
                Qc = Q[TransceiverElements.Element_B, l] - (daDistance[1, 0] * daKx[l]) - (daDistance[1, 1] * daKy[l]);
                daQbSum[l] += Math.Pow(Qc, 2);
                Qc = Q[TransceiverElements.Element_C, l] - (daDistance[2, 0] * daKx[l]) - (daDistance[2, 1] * daKy[l]);
                daQbSum[l] += Math.Pow(Qc, 2);
                Qc = Q[TransceiverElements.Element_D, l] - (daDistance[3, 0] * daKx[l]) - (daDistance[3, 1] * daKy[l]);
                daQbSum[l] += Math.Pow(Qc, 2);
                Qc = Q[TransceiverElements.Element_E, l] - (daDistance[4, 0] * daKx[l]) - (daDistance[4, 1] * daKy[l]);
                daQbSum[l] += Math.Pow(Qc, 2);
            }
        }
        catch (Exception exception)
        {
            // Logs and continues, returning the zero-filled or partly filled arrays.
            Ixmebex.Helpers.WindowsEvent.Log(exception);
        }
    }

    /// <summary>
                                /// Initialises LSF distance matrix values 
                                /// </summary>
    static void InitDistance(out double[,] daDistance, out double[,] daInverseDistance, double dHeadSizeMeters)
    {
        // Row e is the geometry vector of pair e. Column 0 is x and column 1 is y.
        daDistance = new double[TransceiverElements.MaxElements, 2];  // Q (5x2)
        daInverseDistance = new double[2, TransceiverElements.MaxElements]; //2x5 

        // Scales the head size by sin(π/5). For a 1 m head this gives about 0.588 as the length of
        // every row.
        double dHeadSize = dHeadSizeMeters * Math.Sin(Math.PI / 5);
        // Because the five rows are equal-length vectors spaced 72° apart, DᵀD = (5/2)·h²·I. The
        // pseudo-inverse is therefore just 2/(5h²) times Dᵀ, which is about 1.158 for the 1 m
        // example.
        double dKi = 2.0 / (5 * Math.Pow(dHeadSize, 2));

        // The angles run from 6π/5 in steps of 2π/5, so consecutive pairs A to E are rotated 72°
        // from each other around the full circle.
        daDistance[TransceiverElements.Element_A, 0] = dHeadSize * Math.Cos((6 * Math.PI) / 5);
        daDistance[TransceiverElements.Element_A, 1] = dHeadSize * Math.Sin((6 * Math.PI) / 5);
        daDistance[TransceiverElements.Element_B, 0] = dHeadSize * Math.Cos((8 * Math.PI) / 5);
        daDistance[TransceiverElements.Element_B, 1] = dHeadSize * Math.Sin((8 * Math.PI) / 5);
        daDistance[TransceiverElements.Element_C, 0] = dHeadSize * Math.Cos((10 * Math.PI) / 5);
        daDistance[TransceiverElements.Element_C, 1] = dHeadSize * Math.Sin((10 * Math.PI) / 5);
        daDistance[TransceiverElements.Element_D, 0] = dHeadSize * Math.Cos((12 * Math.PI) / 5);
        daDistance[TransceiverElements.Element_D, 1] = dHeadSize * Math.Sin((12 * Math.PI) / 5);
        daDistance[TransceiverElements.Element_E, 0] = dHeadSize * Math.Cos((14 * Math.PI) / 5);
        daDistance[TransceiverElements.Element_E, 1] = dHeadSize * Math.Sin((14 * Math.PI) / 5);

        // Each entry is the transpose of daDistance scaled by dKi. This equals (DᵀD)⁻¹Dᵀ for this
        // geometry, so no general matrix inversion is needed.
        daInverseDistance[0, TransceiverElements.Element_A] = dKi * daDistance[TransceiverElements.Element_A, 0];
        daInverseDistance[1, TransceiverElements.Element_A] = dKi * daDistance[TransceiverElements.Element_A, 1];
        daInverseDistance[0, TransceiverElements.Element_B] = dKi * daDistance[TransceiverElements.Element_B, 0];
        daInverseDistance[1, TransceiverElements.Element_B] = dKi * daDistance[TransceiverElements.Element_B, 1];
        daInverseDistance[0, TransceiverElements.Element_C] = dKi * daDistance[TransceiverElements.Element_C, 0];
        daInverseDistance[1, TransceiverElements.Element_C] = dKi * daDistance[TransceiverElements.Element_C, 1];
        daInverseDistance[0, TransceiverElements.Element_D] = dKi * daDistance[TransceiverElements.Element_D, 0];
        daInverseDistance[1, TransceiverElements.Element_D] = dKi * daDistance[TransceiverElements.Element_D, 1];
        daInverseDistance[0, TransceiverElements.Element_E] = dKi * daDistance[TransceiverElements.Element_E, 0];
        daInverseDistance[1, TransceiverElements.Element_E] = dKi * daDistance[TransceiverElements.Element_E, 1];
    }

    /// <summary>
    /// Calculates the Q using only the Peak and applying the Calibration data
    /// </summary>
    /// <param name="daQ">[Element, Slot]</param>
    static void CalculateQPeakPhase(double[] daCalibrationData, ref double[,] daQ, double[] daPeakReal, double[] daPeakImag)
    {
        double dPri = 0;
        double dSec = 0;
        double dTer = 0;
        double dQuad = 0;
        double[] daCorrectedPhase = new double[TransceiverElements.MaxElements];

        try
        {
            // The peak phasors get the same calibration subtraction and cyclic pair differencing
            // as in CalcQ, done once instead of per sample.
            dPri = CalculatePhaseAngle(daPeakReal[TransceiverElements.Element_A], daPeakImag[TransceiverElements.Element_A]);
            dPri -= daCalibrationData[TransceiverElements.Element_A];

            dSec = CalculatePhaseAngle(daPeakReal[TransceiverElements.Element_B], daPeakImag[TransceiverElements.Element_B]);
            dSec -= daCalibrationData[TransceiverElements.Element_B];

            dQuad = (dPri - dSec) / (2 * Math.PI);
            daCorrectedPhase[TransceiverElements.Element_A] = ReduceRange(dQuad);

            dTer = CalculatePhaseAngle(daPeakReal[TransceiverElements.Element_C], daPeakImag[TransceiverElements.Element_C]);
            dTer -= daCalibrationData[TransceiverElements.Element_C];

            dQuad = (dSec - dTer) / (2 * Math.PI);
            daCorrectedPhase[TransceiverElements.Element_B] = ReduceRange(dQuad);

            dSec = CalculatePhaseAngle(daPeakReal[TransceiverElements.Element_D], daPeakImag[TransceiverElements.Element_D]);
            dSec -= daCalibrationData[TransceiverElements.Element_D];

            dQuad = (dTer - dSec) / (2 * Math.PI);
            daCorrectedPhase[TransceiverElements.Element_C] = ReduceRange(dQuad);

            dTer = CalculatePhaseAngle(daPeakReal[TransceiverElements.Element_E], daPeakImag[TransceiverElements.Element_E]);
            dTer -= daCalibrationData[TransceiverElements.Element_E];

            dQuad = (dSec - dTer) / (2 * Math.PI);
            daCorrectedPhase[TransceiverElements.Element_D] = ReduceRange(dQuad);

            dQuad = (dTer - dPri) / (2 * Math.PI);
            daCorrectedPhase[TransceiverElements.Element_E] = ReduceRange(dQuad);

            // Only column 0 is written. The other columns keep the values from earlier builders,
            // and the wideband BestFit does not read them.
            daQ[TransceiverElements.Element_A, 0] = CalculatePhase(daCorrectedPhase[TransceiverElements.Element_A], daCorrectedPhase[TransceiverElements.Element_C], daCorrectedPhase[TransceiverElements.Element_D]);
            daQ[TransceiverElements.Element_B, 0] = CalculatePhase(daCorrectedPhase[TransceiverElements.Element_B], daCorrectedPhase[TransceiverElements.Element_D], daCorrectedPhase[TransceiverElements.Element_E]);
            daQ[TransceiverElements.Element_C, 0] = CalculatePhase(daCorrectedPhase[TransceiverElements.Element_C], daCorrectedPhase[TransceiverElements.Element_E], daCorrectedPhase[TransceiverElements.Element_A]);
            daQ[TransceiverElements.Element_D, 0] = CalculatePhase(daCorrectedPhase[TransceiverElements.Element_D], daCorrectedPhase[TransceiverElements.Element_A], daCorrectedPhase[TransceiverElements.Element_B]);
            daQ[TransceiverElements.Element_E, 0] = CalculatePhase(daCorrectedPhase[TransceiverElements.Element_E], daCorrectedPhase[TransceiverElements.Element_B], daCorrectedPhase[TransceiverElements.Element_C]);
        }
        catch (Exception exception)
        {
            // On failure the exception is logged, and column 0 keeps whatever rows were written
            // before it.
            Ixmebex.Helpers.WindowsEvent.Log(exception);
        }
    }

    /// <summary>
    /// Searches for the best vector result available
    /// </summary>
    /// <param name="daKx">Calculated wander per processing iteration in the direction of axis X</param>
    /// <param name="daKy">Calculated wander per processing iteration in the direction of axis Y</param>
    /// <param name="daQbsum">Sum squared residuals (least squares - lowest is better)</param>
    /// <param name="dMeanKx">Selected acceptable wander in the direction of axis X</param>
    /// <param name="dMeanKy">Selected acceptable wander in the direction of axis Y</param>
    /// <param name="dMeanQbsum">Residual for selected fit</param>
    /// <returns>0 (if no valid vector) | 1 (if the best vector was found)</returns>
    static int CalculateVectorBest(double[] daKx, double[] daKy, double[] daQbsum, out double dMeanKx, out double dMeanKy, out double dMeanQbsum)
    {
        int nQualityControl = 0;

        int nSelectedSample = -1;
        // Starting at the limit means only a residual strictly below QBSUM_LIMIT can be selected.
        double dLeastResidual = QBSUM_LIMIT;
        for (int i = 0; i < NUMBER_OF_SAMPLES; i++)
        {
            // A strict comparison keeps the earliest sample when residuals tie.
            if (daQbsum[i] < dLeastResidual)
            {
                dLeastResidual = daQbsum[i];
                nSelectedSample = i;
                nQualityControl = 1;
            }
        }

        // The selected sample's own vector and residual are returned unchanged, without any
        // averaging.
        if (nSelectedSample != -1)
        {
            dMeanKx = daKx[nSelectedSample];
            dMeanKy = daKy[nSelectedSample];
            dMeanQbsum = daQbsum[nSelectedSample];
        }
        else
        {
            // No sample qualified, so zeros are returned with quality code 0.
            dMeanKx = 0;
            dMeanKy = 0;
            dMeanQbsum = 0;
        }
        return nQualityControl;
    }


    //==============================================================================
    /// <summary>
    /// Searches for the best weighted vector result available - providing they agree
    /// </summary>
    /// <param name="daKx">Calculated wander per processing iteration in the direction of axis X</param>
    /// <param name="daKy">Calculated wander per processing iteration in the direction of axis Y</param>
    /// <param name="daQbsum">Sum squared residuals (least sqaures - lowest is better)</param>
    /// <param name="dPredictedKx">Prediction of the wander in direction down sensor surface</param>
    /// <param name="dPredictedKy">Prediction of the wander in direction across sensor surface</param>
    /// <param name="dMeanKx">Selected acceptable wander in the direction of axis X</param>
    /// <param name="dMeanKy">Selected acceptable wander in the direction of axis Y</param>
    /// <param name="dMeanQbSum">Residual for selected fit</param>
    /// <param name="nSamples">Number of interpolated samples (1 or 8)</param>
    static int CalculateVectorWeight(double[] daKx,
                                           double[] daKy,
                                           double[] daQbSum,
                                           double dPredictedKx,
                                           double dPredictedKy,
                                           out double dMeanKx,
                                           out double dMeanKy,
                                           out double dMeanQbSum,
                                           int nSamples)
    {
        double dSumKx = 0;
        double dSumKy = 0;
        double dSumQBInv = 0;
        double dSumSqrtQB = 0;
        double dKx = 0;
        double dKy = 0;
        double dQBInv;
        bool bStartingPoint = false;

        int nWeight = 0; // Number of values found within divergence radius (max 2m)

        // A prediction is used only when both components are present. It then stays fixed as the
        // centre of the acceptance circle for every sample.
        if (!double.IsNaN(dPredictedKx) && !double.IsNaN(dPredictedKy))
        {
            dKx = dPredictedKx;
            dKy = dPredictedKy;
            bStartingPoint = true;
        }

        for (int i = 0; i < nSamples; i++)
        {
            if (daQbSum[i] < QBSUM_LIMIT)
            {
                // The weight is 1/√residual, capped at 100000 for near-zero residuals to avoid
                // dividing by zero. For example, a residual of 0.0004 gives a weight of 50.
                if (daQbSum[i] < 1e-10) dQBInv = 100000;
                else dQBInv = 1 / Math.Sqrt(daQbSum[i]);

                if (bStartingPoint)
                {
                    // Squared distance below 4 means within distance 2 of the starting point.
                    // Samples farther away are skipped even when their residual passes.
                    if (Math.Pow(daKx[i] - dKx, 2) + Math.Pow(daKy[i] - dKy, 2) < 4)
                    {
                        dSumKx += daKx[i] * dQBInv;
                        dSumKy += daKy[i] * dQBInv;
                        dSumQBInv += dQBInv;
                        dSumSqrtQB += Math.Pow(dQBInv, 2);
                        nWeight++;
                    }
                }
                else
                {
                    // Without a prediction, the first accepted sample becomes the fixed centre and
                    // resets the sums. Later samples are tested against it.
                    dKx = daKx[i];
                    dKy = daKy[i];
                    dSumKx = daKx[i] * dQBInv;
                    dSumKy = daKy[i] * dQBInv;
                    dSumQBInv = dQBInv;
                    dSumSqrtQB = Math.Pow(dQBInv, 2);
                    nWeight = 1;
                    bStartingPoint = true;
                }
            }
        }

        if (nWeight > 0)
        {
            // Residual-weighted mean. For Kx values of 1.0 and 1.3 with weights 50 and 25, the
            // result is (50 + 32.5) / 75 = 1.1.
            dMeanKx = dSumKx / dSumQBInv;
            dMeanKy = dSumKy / dSumQBInv;
            // Combined residual (Σw / Σw²)². For weights 50 and 25: 75 / 3125 = 0.024, which
            // squares to 0.000576.
            dMeanQbSum = dSumQBInv / dSumSqrtQB;
            dMeanQbSum = Math.Pow(dMeanQbSum, 2);
        }
        else
        {
            dMeanKx = 0;
            dMeanKy = 0;
            dMeanQbSum = 0;
        }

        // Scales the count so that both modes report on the same 0 to 8 range: eight samples
        // return the count itself, and one sample returns 8 or 0.
        return nWeight * (NUMBER_OF_SAMPLES / nSamples);
    }
}
