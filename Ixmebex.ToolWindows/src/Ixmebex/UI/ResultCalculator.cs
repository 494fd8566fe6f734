/*
 * Estimates the fixed rotation between a reference attitude sensor and a sensor being calibrated,
 * and reports how far each device deviates from a reference. Process first checks the observation
 * lists and zeroes the angles that are not valid. It converts every observation into a timestamped
 * quaternion on a shared time base. It then interpolates the calibrating device's attitudes at the
 * reference timestamps, averages the per-sample transition quaternions and returns that average as
 * pitch, roll and heading. The fields hold the observation lists and a progress counter. Process
 * and CalculateStatisticsRelativeTo both change those lists in place as they run.
 */
using CenterSpace.NMath.Core;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.INS.Interface;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;

namespace Ixmebex.UI
{
    /// <summary>
    /// Calculate the transform offsets
    /// </summary>
    public class ResultCalculator
    {

        /// <summary>
        /// Reference pitch/roll/heading observations. The time Originator of the first item is used
        /// to map interpolated times back into this list. In the two-device path the list is
        /// replaced by merged observations.
        /// </summary>
        private List<IDataItem> m_ReferencePitchRollHeadingObservations;

        /// <summary>
        /// Observations from a heading-only reference. A non-empty list switches Process into the
        /// two-device path. A null or empty list converts to an empty quaternion list, so Process
        /// then uses the single-device path.
        /// </summary>
        private List<IDataItem> m_ReferenceHeadingObservations;

        /// <summary>
        /// Observations from the device being calibrated. The Originator of its first item is the
        /// time base that every reference timestamp is converted into.
        /// </summary>
        private List<IDataItem> m_CalibratingPitchRollHeadingObservations;

        /// <summary>
        /// Delegate definition
        /// </summary>
        /// <param name="nPercentDone"></param>
        public delegate void UpdateProgressDelegate(int nPercentDone);

        /// <summary>
        /// Event for progress reporting
        /// </summary>
        public event UpdateProgressDelegate UpdateProgressEvent;

        /// <summary>
        /// Counts every UpdateProgress call made by conversion, interpolation and averaging.
        /// Process resets it to zero at the start of each run.
        /// </summary>
        private int m_nProgressCounter;

        /// <summary>
        /// Scale factor in the percent formula. The total work is taken to be this many progress
        /// calls per reference observation.
        /// </summary>
        private int m_nPlacesCounterIsIncremented = 10; 

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="del"></param>
        /// <param name="reference1Observations">If a single PRH device is used in the calculation, set this parameter only</param>
        /// <param name="reference2Observations">If 2 devices are used in the calculation, set this parameter to the heading measuring device</param>
        /// <param name="calibratingObservations"></param>
        public ResultCalculator( UpdateProgressDelegate del,
                                 List<IDataItem> reference1Observations,
                                 List<IDataItem> reference2Observations,
                                 List<IDataItem> calibratingObservations )
        {
            // The delegate is added, not assigned. A null delegate leaves the event null, so no
            // progress is counted or reported.
            UpdateProgressEvent += del; // register delegate(s)
            m_nProgressCounter = 0;
            // The lists are kept by reference, not copied. Preprocessing and interpolation change
            // the caller's observation objects and lists.
            m_ReferencePitchRollHeadingObservations = reference1Observations;
            m_ReferenceHeadingObservations = reference2Observations;
            m_CalibratingPitchRollHeadingObservations = calibratingObservations;
        }

        /// <summary>
        /// With this constructor the observation lists stay null. Process then throws inside its
        /// try block, logs the error and returns false. CalculateStatisticsRelativeTo takes its
        /// data as parameters instead.
        /// </summary>
        public ResultCalculator()
        {

        }

        /// <summary>
        /// Does nothing when no handler is registered, so the counter only advances when progress
        /// is being reported.
        /// </summary>
        private void UpdateProgress()
        {
            if ( UpdateProgressEvent != null )
            {
                m_nProgressCounter++;

                    // Reports on every 1000th call only, which keeps UI updates down inside the
                    // tight per-sample loops.
                    if ( m_nProgressCounter % 1000 == 0 )
                    {
                        int nDone = GetPercentDoneFromCount();

                        UpdateProgressEvent( nDone );
                    }
            } // END   if ( UpdateProgressEvent != null )
        } // END   private void UpdateProgress()

        /// <summary>
        /// Convert the progress counter into a percentage of the expected work
        /// </summary>
        /// <returns>percentage done</returns>
        private int GetPercentDoneFromCount()
        {
            int nCount = m_ReferencePitchRollHeadingObservations.Count;

            if ( nCount == 0 )
            {
                return 100;
            }

            // Integer arithmetic, truncated and not capped at 100. With 2000 reference
            // observations the denominator is 20000, so a counter of 5000 reports 25.
            return m_nProgressCounter * 100 / ( nCount * m_nPlacesCounterIsIncremented );
        }

        /// <summary>
        /// Calculate the pitch, roll and heading transform offsets
        /// </summary>
        /// <param name="ct">Allows this process to be cancelled</param>
        /// <param name="pitchTransformDegrees"></param>
        /// <param name="rollTransformDegrees"></param>
        /// <param name="headingTransformDegrees"></param>
        /// <param name="PRHCalibratingDevice"></param>
        /// <returns>true if the calculation succeeded</returns>
        public bool Process( CancellationToken ct,
                             out double pitchTransformDegrees,
                             out double rollTransformDegrees,
                             out double headingTransformDegrees,
                             IDevice PRHCalibratingDevice 
                             )
        {
            bool bSuccessfulCalculation = false;

            m_nProgressCounter = 0;
            // Every early return or caught exception leaves all three outputs as NaN.
            pitchTransformDegrees = rollTransformDegrees = headingTransformDegrees = double.NaN;
            try 
            {
                //
                // This method preprocesses the observation lists.
                //
                bSuccessfulCalculation = PreProcessObservationLists();

                if ( ct.IsCancellationRequested )
                {
                    return false;
                }

                if ( bSuccessfulCalculation )
                {
                    // One snapshot is used for every conversion in this run, so all timestamps are
                    // mapped with the same clock relationship.
                    ITimeConverter timeConverter = TimeReference.GetTimeConverterSnapshot();

                    if (m_CalibratingPitchRollHeadingObservations.Count == 0)
                    {
                        return false;
                    }

                    // Both reference lists are converted into the calibrating device's time base
                    // p. The calibrating list is converted with a null converter below and keeps
                    // its own timestamps, so all three lists become comparable.
                    long p = m_CalibratingPitchRollHeadingObservations[0].TimeStamp.Originator;



                    // convert the reference and calibrating observations to quaternion timestamped lists
                    List<QuaternionTimeStamped> referencePitchRollHeadingQuaternions = ConvertObservations( ct, m_ReferencePitchRollHeadingObservations, timeConverter, p );
                    // An empty or null heading list gives an empty result here rather than null.
                    List<QuaternionTimeStamped> referenceHeadingQuaternions = ConvertObservations( ct, m_ReferenceHeadingObservations, timeConverter, p );
                    List<QuaternionTimeStamped> calibratingPitchRollHeadingQuaternions = ConvertObservations( ct, m_CalibratingPitchRollHeadingObservations, null, 0 );

                    // ConvertObservations returns null only when it is cancelled. A conversion
                    // that fails part way instead returns a partial list.
                    if ( 
                        referencePitchRollHeadingQuaternions == null ||
                        referenceHeadingQuaternions == null || 
                        calibratingPitchRollHeadingQuaternions == null )
                    {
                        return false;
                    }

                    // Two-device case: heading comes from the heading device and pitch/roll from
                    // the PRH reference. They are merged into one reference list before the main
                    // comparison.
                    if ( referenceHeadingQuaternions.Count > 0 ) // yes, using 2 devices as reference
                    {
                        // This holds the heading device's quaternions interpolated at each PRH
                        // reference timestamp. The interpolation also trims
                        // referencePitchRollHeadingQuaternions to the heading device's time span.
                        List<QuaternionTimeStamped> pitchRollForHeadingInterpolatedQuaternions;

                        // interpolate the observations
                        pitchRollForHeadingInterpolatedQuaternions = InterpolateQuaternionList( 
							ct, referencePitchRollHeadingQuaternions, referenceHeadingQuaternions );

                        if ( pitchRollForHeadingInterpolatedQuaternions == null )
                        {
                            return false;
                        }

                        // Merged reference observations, one per interpolated sample, built in
                        // time order.
                        List<IDataItem> observations = new List<IDataItem>();

                        foreach( QuaternionTimeStamped interpolatedQTS in pitchRollForHeadingInterpolatedQuaternions )
                        {
                            UpdateProgress();

                            TransformationHomogeneous transform = interpolatedQTS.Quaternion.ToMatrix();

                            // get Q as euler angles
                            double dPitch = 0.0;
                            double dRoll = 0.0;
                            double dHeading = 0.0;

                            // Only dHeading is kept from this decomposition. dPitch and dRoll are
                            // overwritten from the matched reference observation below.
                            transform.UnPitchRollHeadingForDynamicAnglesCbn( out dPitch, out dRoll, out dHeading );

                            IPitchRollObs pitchRollObs = null;

                            IDataItem beforeiDataItem = null;
                            IDataItem afteriDataItem = null;

                            // Maps the shared-base time back into the PRH reference device's own
                            // time, so it can be found in the unconverted observation list.
                            InstrumentTime instTime = timeConverter.ConvertToInstrumentTime( interpolatedQTS.TimeStamp, m_ReferencePitchRollHeadingObservations[0].TimeStamp.Originator );

                            BinarySearch( m_ReferencePitchRollHeadingObservations, instTime, out beforeiDataItem, out afteriDataItem );

                            // A match needs a gap under 0.1 ms. The after neighbour is tried only
                            // when no before neighbour exists. When before exists but is too far
                            // away, no match is made.
                            if ( beforeiDataItem != null )
                            {
                                TimeSpan ts = instTime - beforeiDataItem.TimeStamp;
                                if ( Math.Abs( ts.TotalMilliseconds ) < 0.1 )
                                {
                                    pitchRollObs = beforeiDataItem as IPitchRollObs;
                                }
                            }
                            else if ( afteriDataItem != null )
                            {
                                TimeSpan ts = instTime - afteriDataItem.TimeStamp;
                                if ( Math.Abs( ts.TotalMilliseconds ) < 0.1 )
                                {
                                    pitchRollObs = afteriDataItem as IPitchRollObs;
                                }
                            }

                            // The merged observation reuses the reference item's identifiers and
                            // timestamp. Only the heading is replaced by the interpolated one.
                            if ( pitchRollObs != null )
                            {
                                dPitch = pitchRollObs.Pitch;
                                dRoll = pitchRollObs.Roll;
                                IPitchRollHeadingObs newObservation = new PitchRollHeadingObs(
                                            new Ixmebex.UID.PitchRollHeadingObsUID( pitchRollObs.ObsUID.Value ),
                                            pitchRollObs.SourceUID, pitchRollObs.ParentUID, pitchRollObs.AssocUID,
                                            pitchRollObs.TimeStamp,
                                            dPitch, true, dRoll, true, dHeading, true);

                                observations.Add( newObservation );

                                bSuccessfulCalculation = true;
                            }
                            else
                            {
                                // A single unmatched sample stops the merge, and Process then
                                // returns false.
                                WindowsEvent.Log("Result Calculator.cs, Process(). Using 2 reference devices. Cant find matching IPitchRollObs for interpolated IHeadingObs");
                                bSuccessfulCalculation = false;
                                break;
                            }
                        } // END   foreach( QuaternionTimeStamped interpolatedQTS in interpolatedQuaternions )

                        if ( bSuccessfulCalculation )
                        {
                            // This replacement also changes the count that GetPercentDoneFromCount
                            // divides by.
                            m_ReferencePitchRollHeadingObservations = observations;

                            // convert the reference observations to quaternion timestamped lists
                            referencePitchRollHeadingQuaternions = ConvertObservations( ct, m_ReferencePitchRollHeadingObservations, timeConverter, p );

                            if ( referencePitchRollHeadingQuaternions == null )
                            {
                                return false;
                            }
                        }
                    } // END   if ( m_ReferenceHeadingObservations.Count > 0 ) // yes, using 2 devices as reference

                    // In the single-device case the flag still holds the preprocessing result.
                    if ( bSuccessfulCalculation )
                    {
                        // interpolate the observations
                        List<QuaternionTimeStamped> interpolatedQuaternions = InterpolateQuaternionList( ct, referencePitchRollHeadingQuaternions, calibratingPitchRollHeadingQuaternions );

                        // The interpolated list holds calibrating attitudes at the trimmed
                        // reference times. CalculateAverageTransitionQuaternion pairs it with the
                        // reference list index for index.
                        if ( interpolatedQuaternions == null )
                        {
                            return false;
                        }

                        Quaternion avgPreMultiplierQuaternion;
                        Quaternion avgPostMultiplierQuaternion;

                        // Returns false on cancellation or when no pair could be compared. Both
                        // averages are produced, but only the pre-multiplier is turned into the result below.
                        if ( !CalculateAverageTransitionQuaternion( ct, referencePitchRollHeadingQuaternions, interpolatedQuaternions, out avgPreMultiplierQuaternion, out avgPostMultiplierQuaternion ) )
                        {
                            return false;
                        }

                        TransformationHomogeneous preMultiplierTM = avgPreMultiplierQuaternion.ToMatrix();

                        // Runs only for devices whose UID is an INSDeviceUID and whose properties
                        // copy casts successfully. Any other device gets the raw averaged offset.
                        if ( PRHCalibratingDevice != null && PRHCalibratingDevice.UID is INSDeviceUID )
                        {
                            LodestarProperties prop = PRHCalibratingDevice.GetPropertiesCopy() as LodestarProperties;
                            

                            if ( prop != null )
                            {
                                //  set the correct mounting user offsets
                                TransformationHomogeneous lodestarToIxmebexOperationQm = new TransformationHomogeneous(
                                        -prop.LodestarToShipPitchCorrection, -prop.LodestarToShipRollCorrection, -prop.LodestarToShipHeadingCorrection, 0, 0, 0 );

                                // The negated correction angles are built into a transform with
                                // zero for the remaining three arguments. It is multiplied on the
                                // left, so it is applied after the averaged offset. The heading
                                // that follows is left unnormalised, in the range −180..180.
                                preMultiplierTM = TransformationHomogeneous.Product( lodestarToIxmebexOperationQm, preMultiplierTM );
                            }
                        }

                        // set the final out parameters
                        GetPitchRollHeading( preMultiplierTM, false, out pitchTransformDegrees, out rollTransformDegrees, out headingTransformDegrees );
                    } // END   if ( bSuccessfulCalculation ) ...
                } // END   if ( bSuccessfulCalculation ) ......
            }
            catch ( Exception ex )
            {
                // Any exception is logged. The calculation then counts as failed and the outputs
                // stay NaN.
                WindowsEvent.Log( ex );
                bSuccessfulCalculation = false;
            }

            return bSuccessfulCalculation;
        }


        #region Matrix Helpers

        // Local helper functions
        private static DoubleMatrix LodestarToOrFromIxmebex()
        {
            // Swaps the X and Y axes and negates Z. The matrix is its own inverse (S·S = I), so
            // S·m·S converts a rotation in either direction.
            DoubleMatrix M = new DoubleMatrix( 3, 3 );
            
            M[0, 0] = 0.0;  M[0, 1] = 1.0;  M[0, 2] = 0.0;

            M[1, 0] = 1.0;  M[1, 1] = 0.0;  M[1, 2] = 0.0;
            
            M[2, 0] = 0.0;  M[2, 1] = 0.0;  M[2, 2] = -1.0;
            
            return M;
        }

        public static DoubleMatrix Product( DoubleMatrix A, DoubleMatrix B, DoubleMatrix C )
        {
            // Computes A·(B·C). Because matrix products are associative, this equals (A·B)·C.
            return NMathFunctions.Product( A, NMathFunctions.Product( B, C ) );
        }


        /// <summary>
        /// GetPitchRollHeadingForDynamicAngles
        /// pitch, roll, and heading have been swapped from the result calculations, 
        /// as the heading for LHI is measured in YXZ move.
        /// </summary>
        /// <param name="m">The matrix rotation</param>
        /// <param name="bNormalizeHeading">true to normalize the heading into the 0 .. 360 degree range, false to allow heading to remain unbounded.</param>
        /// <param name="pitchDegrees">out: pitch component of result in the YXZ move allready defined in the raw result</param>
        /// <param name="rollDegrees">out: roll component of result in (Intermediate point) derived from XZY euler system</param>
        /// <param name="headingDegrees">out: heading component of result</param>
        public static void GetPitchRollHeadingForDynamicAngles(
            DoubleMatrix m, bool bNormalizeHeading,
            out double pitchDegrees, out double rollDegrees, out double headingDegrees )
        {
            // Re-expresses m in the swapped axis system before the angles are extracted.
            DoubleMatrix S = LodestarToOrFromIxmebex();
            DoubleMatrix mult = Product( S, m, S );

            double dBuffer;
            // A first-pass angle about the X axis, taken from row 2. It is corrected for the Y
            // tilt further down.
            double pitch = Math.Atan2( mult[2, 1], mult[2, 2] );

            // Rounding can push the sine slightly past ±1, where Asin would return NaN. These
            // branches clamp it to ∓90°. For example, 1.0000001 gives −90°.
            if ( mult[2, 0] > 1.0 )
            {
                dBuffer = -Math.PI * 0.5;
            }
            else if ( mult[2, 0] < -1 )
            {
                dBuffer = Math.PI * 0.5;
            }
            else
            {
                // Example: mult[2,0] = 0.5 gives −30°.
                dBuffer = -1 * Math.Asin( mult[2, 0] );
            }
            // Heading comes from the first column, so it falls in −180..180.
            double heading = Math.Atan2( mult[1, 0], mult[0, 0] );

            // Scales the first-pass angle by the cosine of the Y tilt. At a Y tilt of 0 it is
            // unchanged; at ±90° it collapses to 0.
            pitch = Math.Asin( Math.Sin( pitch ) * Math.Cos( dBuffer ) );

            // The outputs are swapped relative to the local variable names. dBuffer is reported as
            // pitch, and the corrected local pitch as roll.
            pitchDegrees = dBuffer * ( 180.0 / Math.PI );
            rollDegrees = (pitch) * ( 180.0 / Math.PI );
            headingDegrees = heading * ( 180.0 / Math.PI );
            // Example: −90 becomes 270, and 90 stays 90.
            if ( bNormalizeHeading )
            {
                // normalize heading from [-180, 180] to [0, 360].
                headingDegrees = (headingDegrees + 360)%360;
            }
        }

        public static void GetPitchRollHeading( DoubleMatrix m, bool bNormalizeHeading,
            out double pitchDegrees, out double rollDegrees, out double headingDegrees )
        {
            // The outputs start as NaN, so an exception during extraction leaves NaN in every
            // angle not yet set.
            pitchDegrees = rollDegrees = headingDegrees = double.NaN;

            try
            {
                // calculate pitch, roll, heading (in GPS space)
                pitchDegrees = Math.Asin( m[2, 1] ) * 180.0 / Math.PI;
                // Math.Asin returns NaN for an input outside [−1, 1] instead of throwing, so a
                // badly scaled matrix gives NaN here rather than reaching the catch.
                rollDegrees = -Math.Asin( m[2, 0] ) * 180.0 / Math.PI;
                // Uses both off-diagonal and both diagonal entries. For a pure Z rotation [[c, s],
                // [−s, c]] this is atan2(2s, 2c). At 30° that gives atan2(1, 1.732) = 30°.
                headingDegrees = Math.Atan2( m[0, 1] - m[1, 0], m[0, 0] + m[1, 1] ) * 180.0 / Math.PI;
                if ( bNormalizeHeading )
                {
                    // normalize heading from [-180, 180] to [0, 360].
                    headingDegrees = (headingDegrees + 360) % 360;
                }
            }
            catch ( Exception ex )
            {
                WindowsEvent.Log( ex );
            }
        }

        public static void GetPitchRollHeading( TransformationHomogeneous m, bool bNormalizeHeading,
            out double pitchDegrees, out double rollDegrees, out double headingDegrees )
        {
            // Same formulas as the DoubleMatrix overload, read from the homogeneous transform's
            // indexer.
            pitchDegrees = rollDegrees = headingDegrees = double.NaN;

            try
            {
                // calculate pitch, roll, heading (in GPS space)
                pitchDegrees = Math.Asin( m[2, 1] ) * 180.0 / Math.PI;
                rollDegrees = -Math.Asin( m[2, 0] ) * 180.0 / Math.PI;
                // Heading falls in −180..180 unless normalisation is requested.
                headingDegrees = Math.Atan2( m[0, 1] - m[1, 0], m[0, 0] + m[1, 1] ) * 180.0 / Math.PI;
                if ( bNormalizeHeading )
                {
                    // normalize heading from [-180, 180] to [0, 360].
                    headingDegrees = (headingDegrees + 360) % 360;
                }
            }
            catch ( Exception ex )
            {
                WindowsEvent.Log( ex );
            }
        }
        #endregion



        /// <summary>
        /// Calculate the average pre and post multiplier transition quaternions
        /// between the reference quaternions and the interpolated calibrating quaternions.
        /// </summary>
        /// <param name="ct"></param>
        /// <param name="referenceQuaternions"></param>
        /// <param name="interpolatedCalibratingQuaternions"></param>
        /// <param name="avgPreMultiplierQuaternion"></param>
        /// <param name="avgPostMultiplierQuaternion"></param>
        /// <returns>false if the process was cancelled or no pair could be compared</returns>
        private bool CalculateAverageTransitionQuaternion(
            CancellationToken ct,
            List<QuaternionTimeStamped> referenceQuaternions,
            List<QuaternionTimeStamped> interpolatedCalibratingQuaternions,
            out Quaternion avgPreMultiplierQuaternion,
            out Quaternion avgPostMultiplierQuaternion )
        {
            // Both outputs are null until the averages are built. A cancellation returns false
            // with them still null.
            avgPreMultiplierQuaternion = null;
            avgPostMultiplierQuaternion = null;

            try
            {
                //
                // Populate quaternions and calc offset transform quaternions
                //
                List<Quaternion> preMultipliersQuaternions = new List<Quaternion>();
                List<Quaternion> postMultipliersQuaternions = new List<Quaternion>();

                // Precondition: interpolatedCalibratingQuaternions has at least as many entries as
                // referenceQuaternions, with matching times at each index. Otherwise the indexer
                // throws and that pair is logged and skipped.
                for ( int n = 0; n < referenceQuaternions.Count; n++ )
                {
                    UpdateProgress();

                    try
                    {
                        // user interreption with cancel button detection
                        if ( ct.IsCancellationRequested )
                        {
                            return false;
                        }

                        QuaternionTimeStamped referenceQT = referenceQuaternions[n];
                        QuaternionTimeStamped calibratingQT = interpolatedCalibratingQuaternions[n];

                        //
                        // Pre Multiplier Quaternion
                        //
                        Quaternion preMultiplierTM = Quaternion.TransitionPreMultiplier( calibratingQT.Quaternion, referenceQT.Quaternion );

                        // The result is used only for its logging here. A NaN quaternion is still
                        // added to the averages.
                        IsQuatNaN( preMultiplierTM );

                        //
                        // Post Multiplier Quaternion
                        //
                        Quaternion postMultiplierTM = Quaternion.TransitionPostMultiplier( calibratingQT.Quaternion, referenceQT.Quaternion );

                        IsQuatNaN( postMultiplierTM );

                        // create the multipliers
                        preMultipliersQuaternions.Add( preMultiplierTM );
                        postMultipliersQuaternions.Add( postMultiplierTM );
                    }
                    catch ( Exception ex )
                    {
                        // A failed pair is skipped after logging, so the multiplier lists can be
                        // shorter than the reference list.
                        WindowsEvent.Log( ex );
                    }
                }

                if ( preMultipliersQuaternions.Count == 0 )
                {
                    return false;
                }

                //
                // This algorithm averages the axis and the angle of
                // each quaternion, hence reducing the scrambling of the
                // operational angle.
                // 

                {
				    // Calculate the average quaternion angle and axis 
                    CenterSpace.NMath.Core.DoubleVector vec = new CenterSpace.NMath.Core.DoubleVector(3);
                    // Averages each component of the rotation axes and the angles in degrees
                    // separately, instead of averaging quaternion components.
                    double dAngle = 0.0;

                    foreach ( Quaternion q in preMultipliersQuaternions )
                    {
                        if ( ct.IsCancellationRequested )
                        {
                            return false;
                        }

                        CenterSpace.NMath.Core.DoubleVector tvec = q.Axis;
                        double tAngle = q.RotationAngleDegrees;

                        // An out-of-range W or a NaN angle is only logged. The value is still
                        // added to the sums.
                        if ( q.W < -1 || q.W > 1 || Double.IsNaN( q.W ) || Double.IsNaN( tAngle ) )
                        {
                            WindowsEvent.Log("tQ or angle is bad:  X=" + q.X.ToString() + ", Y=" + q.Y.ToString() + ", Z=" + q.Z.ToString() + ", W=" + q.W.ToString() + ", Angle=" + tAngle.ToString() );
                        }

                        dAngle += tAngle;
                        vec[0] += tvec[0];
                        vec[1] += tvec[1];
                        vec[2] += tvec[2];
                    } // END   foreach ( Quaternion q in preMultipliersQuaternions )

                    // normalize
                    dAngle /= preMultipliersQuaternions.Count;
                    // Example: axes (0,0,1) and (0,0,1) with angles 2° and 4° average to the axis
                    // (0,0,1) and 3°. The list is never empty here.
                    vec[0] /= preMultipliersQuaternions.Count;
                    vec[1] /= preMultipliersQuaternions.Count;
                    vec[2] /= preMultipliersQuaternions.Count;

                    // create the quaternion
                    avgPreMultiplierQuaternion = new Quaternion( vec, dAngle );
                    // The averaged axis and angle are rebuilt into a quaternion and checked only
                    // by logging.
                    IsQuatNaN( avgPreMultiplierQuaternion );
                }
                          
                {
				    // Calculate the average quaternion angle and axis 
                    CenterSpace.NMath.Core.DoubleVector vec = new CenterSpace.NMath.Core.DoubleVector(3);
                    // The post-multipliers are averaged by the same axis-and-angle method as the
                    // pre-multipliers.
                    double dAngle = 0.0;

                    foreach ( Quaternion q in postMultipliersQuaternions )
                    {
                        if ( ct.IsCancellationRequested )
                        {
                            return false;
                        }

                        CenterSpace.NMath.Core.DoubleVector tvec = q.Axis;
                        double tAngle = q.RotationAngleDegrees;

                        if ( q.W < -1 || q.W > 1 || Double.IsNaN( q.W ) || Double.IsNaN( tAngle ) )
                        {
                            WindowsEvent.Log("tQ or angle is bad:  X=" + q.X.ToString() + ", Y=" + q.Y.ToString() + ", Z=" + q.Z.ToString() + ", W=" + q.W.ToString() + ", Angle=" + tAngle.ToString() );
                        }


                        dAngle += tAngle;
                        vec[0] += tvec[0];
                        vec[1] += tvec[1];
                        vec[2] += tvec[2];
                    } // END   foreach ( Quaternion q in postMultipliersQuaternions )

                    // normalize
                    dAngle /= postMultipliersQuaternions.Count;
                    vec[0] /= postMultipliersQuaternions.Count;
                    vec[1] /= postMultipliersQuaternions.Count;
                    vec[2] /= postMultipliersQuaternions.Count;

                    // create the quaternion
                    avgPostMultiplierQuaternion = new Quaternion( vec, dAngle );
                    // The post-multiplier average is checked the same way.
                    IsQuatNaN( avgPostMultiplierQuaternion );
                }
            }
            catch ( Exception ex )
            {
                WindowsEvent.Log( ex );
            }

            // Returns true even when the averaging hit an exception. False means that the work
            // was cancelled or that no pair could be compared.
            return true;
        }



        /// <summary>
        /// Interpolate from the referenceQuaternions list 
        /// </summary>
        /// <param name="ct"></param>
        /// <param name="referenceQuaternions"></param>
        /// <param name="calibratingQuaternions"></param>
        /// <returns></returns>
        private List<QuaternionTimeStamped> InterpolateQuaternionList(
            CancellationToken ct,
            List<QuaternionTimeStamped> referenceQuaternions,
            List<QuaternionTimeStamped> calibratingQuaternions )
        {
            // Each entry gets a reference timestamp, so the list lines up with the trimmed
            // reference list.
            List<QuaternionTimeStamped> interpolatedQuaternions = new List<QuaternionTimeStamped>();

            try
            {
                // With fewer than three samples on either side, an empty list comes back and the
                // reference list is not trimmed.
                if ( referenceQuaternions.Count < 3 ||
                     calibratingQuaternions.Count < 3 )
                {
                    return interpolatedQuaternions;
                }

                // remove reference observations that have time stamps that aren't bounded by timestamps in calibrating observations.
                for ( int n = 0; n < referenceQuaternions.Count; n++ )
                {
                    UpdateProgress();
                    QuaternionTimeStamped referenceQT = referenceQuaternions[n];

                    if ( ct.IsCancellationRequested )
                    {
                        return null;
                    }

                    // The loop removes from the caller's reference list in place, and n-- revisits
                    // the index that moved down. Example: calibrating times 100..900 and reference
                    // times 50, 120, 950 leave only 120.
                    if ( calibratingQuaternions[0].TimeStamp > referenceQT.TimeStamp )
                    {
                        referenceQuaternions.RemoveAt( n );
                        n--;
                    }
                    else if ( calibratingQuaternions[calibratingQuaternions.Count - 1].TimeStamp < referenceQT.TimeStamp )
                    {
                        referenceQuaternions.RemoveAt( n );
                        n--;
                    }
                } // END   for ( int n = 0; n < referenceQuaternions.Count; n++ )

                // Iterates the trimmed list. Every timestamp now lies within the first and last
                // calibrating timestamps.
                foreach ( QuaternionTimeStamped referenceQT in referenceQuaternions )
                {
                    UpdateProgress();

                    QuaternionTimeStamped before = null;
                    QuaternionTimeStamped after = null;

                    if ( ct.IsCancellationRequested )
                    {
                        return null;
                    }

                    BinarySearch( calibratingQuaternions, referenceQT.TimeStamp, out before, out after );
                    // An entry is added only when both neighbours are found. A reference time
                    // equal to the last calibrating time has no after neighbour and is skipped.
                    if ( before != null && after != null )
                    {
                        if ( before != after )
                        {
                            TimeSpan tsBF = referenceQT.TimeStamp - before.TimeStamp;
                            TimeSpan tsAF = after.TimeStamp - before.TimeStamp;
                            // Linear time weight. Example: before at 100 ms, after at 200 ms and
                            // reference at 125 ms give alpha 0.25. An exact match gives 0.
                            double dAlpha = tsBF.TotalMilliseconds / tsAF.TotalMilliseconds;
                            Quaternion intepolatedQ = Quaternion.Lerp( before.Quaternion, after.Quaternion, dAlpha );
                            IsQuatNaN( intepolatedQ );
                            interpolatedQuaternions.Add( new QuaternionTimeStamped( intepolatedQ, referenceQT.TimeStamp ) );
                        }
                        else
                        {
                            // Reached only when the same object is found at both neighbouring
                            // positions. The stored item keeps its own timestamp.
                            interpolatedQuaternions.Add( before );
                        } // END   if ( before != after )...
                    } // END   if ( before != null && after != null )
                } // END   foreach ( Quaternion ...
            }
            catch ( Exception ex )
            {
                // An exception returns whatever was interpolated before it, not null. Only
                // cancellation returns null.
                WindowsEvent.Log( ex );
            }

            return interpolatedQuaternions;
        }


        /// <summary>
        /// Zero the invalid components of the observations and check that the
        /// reference and calibrating observation types can be compared.
        /// </summary>
        /// <returns>true if the observation lists can be processed</returns>
        private bool PreProcessObservationLists()
        {
            // Stays false unless one of the type pairings at the end is accepted.
            bool bErrorFree = false;

            if ( m_ReferencePitchRollHeadingObservations.Count < 1 ||
                 m_CalibratingPitchRollHeadingObservations.Count < 1 )
            {
                return bErrorFree;
            }

            // Only the first item of each list decides the observation type and which components
            // are valid for the whole list.
            IDataItem refObject = m_ReferencePitchRollHeadingObservations[0];
            IDataItem calRefObject = m_CalibratingPitchRollHeadingObservations[0];

            // The first cast that succeeds, in the order PRH, pitch-roll, heading, decides which
            // validity flags are read.
            IPitchRollHeadingObs refPRHObject = refObject as IPitchRollHeadingObs;
            IPitchRollObs refPRObject = refObject as IPitchRollObs;
            IHeadingObs refHObject = refObject as IHeadingObs;

            IPitchRollHeadingObs calPRHObject = calRefObject as IPitchRollHeadingObs;
            IPitchRollObs calPRObject = calRefObject as IPitchRollObs;
            IHeadingObs calHObject = calRefObject as IHeadingObs;

            bool bRefPitchRollValid = false;
            bool bRefHeadingValid = false;
            bool bCalPitchRollValid = false;
            bool bCalHeadingValid = false;

            if ( refPRHObject != null )
            {
                bRefPitchRollValid = refPRHObject.PitchRollValid;
                bRefHeadingValid = refPRHObject.HeadingValid;
            }
            else if ( refPRObject != null )
            {
                bRefPitchRollValid = refPRObject.PitchRollValid;
                bRefHeadingValid = false;
            }
            else if ( refHObject != null )
            {
                bRefPitchRollValid = false;
                bRefHeadingValid = refHObject.HeadingValid;
            }

            if ( calPRHObject != null )
            {
                bCalPitchRollValid = calPRHObject.PitchRollValid;
                bCalHeadingValid = calPRHObject.HeadingValid;
            }
            else if ( calPRObject != null )
            {
                bCalPitchRollValid = calPRObject.PitchRollValid;
                bCalHeadingValid = false;
            }
            else if ( calHObject != null )
            {
                bCalPitchRollValid = false;
                bCalHeadingValid = calHObject.HeadingValid;
            }

            // The zeroing below edits the caller's observation objects, so every later step sees
            // zeros for the invalid components.
            if ( bRefPitchRollValid == false )
            {
                foreach ( IDataItem obj in m_ReferencePitchRollHeadingObservations )
                {
                    IPitchRollHeadingObs obj2 = obj as IPitchRollHeadingObs;
                    IPitchRollObs obj3 = obj as IPitchRollObs;
                    if ( obj2 != null )
                    {
                        // set values to 0
                        obj2.Pitch = 0.0;
                        obj2.Roll = 0.0;
                    }
                    else if ( obj3 != null )
                    {
                        // set values to 0
                        obj3.Pitch = 0.0;
                        obj3.Roll = 0.0;
                    }
                }
            }

            if ( bRefHeadingValid == false )
            {
                foreach ( IDataItem obj in m_ReferencePitchRollHeadingObservations )
                {
                    IPitchRollHeadingObs obj2 = obj as IPitchRollHeadingObs;
                    IHeadingObs obj3 = obj as IHeadingObs;
                    if ( obj2 != null )
                    {
                        // set values to 0
                        obj2.Heading = 0.0;
                    }
                    else if ( obj3 != null )
                    {
                        // set values to 0
                        obj3.Heading = 0.0;
                    }
                }
            }

            if ( bCalPitchRollValid == false )
            {
                foreach ( IDataItem obj in m_CalibratingPitchRollHeadingObservations )
                {
                    IPitchRollHeadingObs obj2 = obj as IPitchRollHeadingObs;
                    IPitchRollObs obj3 = obj as IPitchRollObs;
                    if ( obj2 != null )
                    {
                        // set values to 0
                        obj2.Pitch = 0.0;
                        obj2.Roll = 0.0;
                    }
                    else if ( obj3 != null )
                    {
                        // set values to 0
                        obj3.Pitch = 0.0;
                        obj3.Roll = 0.0;
                    }
                }
            }

            if ( bCalHeadingValid == false )
            {
                foreach ( IDataItem obj in m_CalibratingPitchRollHeadingObservations )
                {
                    IPitchRollHeadingObs obj2 = obj as IPitchRollHeadingObs;
                    IHeadingObs obj3 = obj as IHeadingObs;

                    if ( obj2 != null )
                    {
                        // set values to 0
                        obj2.Heading = 0.0;
                    }
                    else if ( obj3 != null )
                    {
                        // set values to 0
                        obj3.Heading = 0.0;
                    }
                }
            }

            // Pairing rules: a PRH reference accepts any calibrating type. A pitch-roll reference
            // accepts only pitch-roll, and a heading reference only heading. Any other combination
            // returns false.
            if ( refPRHObject != null )
            {
                if ( calPRHObject != null )
                {
                    // ensure heading for all reference observations = 0
                    if ( bCalHeadingValid == false )
                    {
                        foreach ( IDataItem obj in m_ReferencePitchRollHeadingObservations )
                        {
                            IPitchRollHeadingObs prh = obj as IPitchRollHeadingObs;
                            if ( prh != null )
                            {
                                prh.Heading = 0.0;
                            }
                        }
                    }
                    bErrorFree = true;
                }
                else if ( calPRObject != null )
                {
                    // set all reference headings to 0
                    foreach ( IDataItem obj in m_ReferencePitchRollHeadingObservations )
                    {
                        // The calibrating device has no heading, so the reference heading is
                        // cleared to keep both sides at zero.
                        IPitchRollHeadingObs prh = obj as IPitchRollHeadingObs;
                        if ( prh != null )
                        {
                            prh.Heading = 0;
                        }
                    }
                    bErrorFree = true;
                }
                else if ( calHObject != null )
                {
                    // set all reference pitch and rolls to 0
                    foreach ( IDataItem obj in m_ReferencePitchRollHeadingObservations )
                    {
                        // The calibrating device has heading only, so the reference pitch and roll
                        // are cleared to match.
                        IPitchRollHeadingObs prh = obj as IPitchRollHeadingObs;
                        if ( prh != null )
                        {
                            prh.Pitch = 0.0;
                            prh.Roll = 0.0;
                        }
                    }
                    bErrorFree = true;
                }
            }
            else if ( refPRObject != null )
            {
                if ( calPRObject != null )
                {
                    bErrorFree = true;
                }
            }
            else if ( refHObject != null )
            {
                if ( calHObject != null )
                {
                    bErrorFree = true;
                }
            }
            // True only for an accepted pairing of observation types.
            return bErrorFree;
        }


        /// <summary>
        /// Convert the observations into reporesentative quaternion values
        /// </summary>
        /// <param name="ct"></param>
        /// <param name="observations"></param>
        /// <param name="itc">optional time converter</param>
        /// <param name="nTimeOriginator"></param>
        /// <returns></returns>
        private List<QuaternionTimeStamped> ConvertObservations( 
            CancellationToken ct,
            List<IDataItem> observations,
            ITimeConverter itc, long nTimeOriginator )
        {
            // One quaternion for each observation, in list order.
            List<QuaternionTimeStamped> quaternions = new List<QuaternionTimeStamped>();

            try
            {
                // Headings are unwrapped first, so neighbouring samples never jump by 360 and the
                // quaternions interpolate smoothly across north.
                List<PRHT> prhtList = GenerateSmoothedHeadingPRHTListFromObservations( observations );

                foreach ( PRHT prht in prhtList )
                {
                    UpdateProgress();

                    // user interreption with cancel button detection
                    if ( ct.IsCancellationRequested )
                    {
                        return null;
                    }

                    DoubleMatrix transform = null;
                    // Builds the pitch/roll rotation with heading fixed at 0. Heading is applied
                    // separately below.
                    CalculateTransformMatrixForDynamicAngles( prht.Pitch, prht.Roll, 0, out transform );
                    Quaternion tQPitchRoll = new Quaternion( transform );

                    // A rotation about the Z axis (0, 0, 1) by the unwrapped heading.
                    Quaternion tQHeading = new Quaternion( new CenterSpace.NMath.Core.DoubleVector( 3 ) { [0] = 0, [1] = 0, [2] = 1 }, prht.Heading );

                    // The pitch/roll rotation is the left factor of the product and the heading
                    // rotation the right. Normalising keeps the result a unit quaternion despite
                    // rounding.
                    Quaternion tQ = tQPitchRoll * tQHeading;

                    tQ.Normalize();

                    IsQuatNaN( tQ );

                    InstrumentTime instTime = prht.TimeStamp;
                    // A null converter keeps the observation's own timestamp. This is how Process
                    // leaves calibrating times unchanged.
                    if ( itc != null )
                    {
                        instTime = itc.ConvertToInstrumentTime( instTime, nTimeOriginator );
                    }
                    quaternions.Add( new QuaternionTimeStamped( tQ, instTime ) );

                } // END   foreach ( IDataItem ...
            }
            catch ( Exception ex )
            {
                // An exception returns the quaternions converted so far.
                WindowsEvent.Log( ex );
            }

            return quaternions;
        }


        /// <summary>
        /// Logs any NaN component. The return value only reports this, and callers in this class
        /// ignore it.
        /// </summary>
        private bool IsQuatNaN( Quaternion quat )
        {
            if ( Double.IsNaN( quat.X ) ||
                 Double.IsNaN( quat.Y ) ||
                 Double.IsNaN( quat.Z ) ||
                 Double.IsNaN( quat.W ) )
            {
                WindowsEvent.Log("quat is bad:  X=" + quat.X.ToString() + ", Y=" + quat.Y.ToString() + ", Z=" + quat.Z.ToString() + ", W=" + quat.W.ToString() );
                return true;
            }

            return false;
        }

        #region Static Matrix Functions

        /// <summary>
        /// Calculation of the 3x3 rotation matrix for dynamic angles
        /// </summary>
        public static void CalculateTransformMatrixForDynamicAngles( double dPitch, double dRoll, double dHeading, out DoubleMatrix rTransform )
        {
            // The rotation is a homogeneous transform, so only its rotational part is wanted.
            TransformationHomogeneous rotation = TransformationHomogeneous.GetRotationMatrixForDynamicAnglesCbn( dPitch, dRoll, dHeading );
            // NMath Range bounds are inclusive, so this copies rows and columns 0 through 2, the
            // 3×3 rotation block.
            rTransform = rotation[new CenterSpace.NMath.Core.Range( 0, 2 ), new CenterSpace.NMath.Core.Range( 0, 2 )];
        }


        /// <summary>
        /// Calculation of the transform matrix from pitch, roll and heading angles in degrees
        /// </summary>
        public static void CalculateTransformMatrix( double dPitch, double dRoll, double dHeading, out DoubleMatrix rTransform )
        {
            // If an exception occurs, the result stays the identity matrix.
            rTransform = DoubleMatrix.Identity( 3 );

            try
            {
                // declare temp transformation matrices
                DoubleMatrix Cmatrix = DoubleMatrix.Identity( 3 );
                DoubleMatrix Hmatrix = DoubleMatrix.Identity( 3 );

                // Convert from degress to radians
                dPitch = dPitch * ( Math.PI / 180.0 );
                dRoll = dRoll * ( Math.PI / 180.0 );
                dHeading = dHeading * ( Math.PI / 180.0 );

                // The roll sine is negated, which sets the sign of the roll terms in the C-matrix
                // below.
                double dSinRoll = -Math.Sin( dRoll );
                double dSinPitch = Math.Sin( dPitch );

                // calculate C-matrix
                double dCheck = dSinRoll * dSinRoll + dSinPitch * dSinPitch;
                // Stays 0 when the two squared sines add up to more than 1. For example, pitch 60°
                // and roll 60° give 0.75 + 0.75 = 1.5.
                double dUnit = 0;

                // Otherwise dUnit is the cosine of the combined tilt. At pitch 30° and roll 0 it
                // is sqrt(1 − 0.25) = 0.866.
                if ( dCheck <= 1 )
                {
                    dUnit = Math.Sqrt( 1.0 - (dCheck) );           // j3
                }

                // Example, pitch 30° and roll 0: [1,1] = 1 − 0.25/1.866 = 0.866, [1,2] = −0.5,
                // [2,1] = 0.5 and [2,2] = 0.866. This is a rotation of 30° about X, and the roll
                // terms vanish.
                Cmatrix[0, 0] = 1.0 - (dSinRoll * dSinRoll) / (dUnit + 1.0);
                Cmatrix[0, 1] = -(dSinRoll * dSinPitch / (dUnit + 1.0));
                Cmatrix[0, 2] = -(dSinRoll);
                Cmatrix[1, 0] = -(dSinRoll * dSinPitch / (dUnit + 1.0));
                Cmatrix[1, 1] = 1 - (dSinPitch * dSinPitch) / (dUnit + 1.0);
                Cmatrix[1, 2] = -(dSinPitch);
                Cmatrix[2, 0] = (dSinRoll);
                Cmatrix[2, 1] = (dSinPitch);
                Cmatrix[2, 2] = (dUnit);

                // calculate H-matrix
                Hmatrix[0, 0] = Math.Cos( dHeading );
                // The heading rotation uses the top-left 2×2 block, and the Z row stays at the
                // identity.
                Hmatrix[0, 1] = Math.Sin( dHeading );           // j3
                Hmatrix[1, 0] = -Math.Sin( dHeading );         // j2                             
                Hmatrix[1, 1] = Math.Cos( dHeading );

                // Heading times C applies the tilt first and then the heading.
                rTransform = NMathFunctions.Product( Hmatrix, Cmatrix );
            }
            catch ( Exception ex )
            {
                WindowsEvent.Log( ex );
            }
        }

        #endregion


        /// <summary>
        /// Reads pitch, roll, heading and timestamp from each observation, with missing components
        /// left at 0. It then unwraps the headings so that consecutive samples differ by at most
        /// 180°.
        /// </summary>
        public static List<PRHT> GenerateSmoothedHeadingPRHTListFromObservations( List<IDataItem> observations )
        {
            // create an unfiltered list of PRHT data items
            List<PRHT> prhtList = new List<PRHT>();
            foreach ( IDataItem obj in observations )
            {
                double dPitch = 0;
                double dRoll = 0;
                double dHeading = 0;
                InstrumentTime instrumentTime = obj.TimeStamp;

                // The first cast that succeeds, in the order PRH, pitch-roll, heading, supplies
                // the values. An item of any other type contributes zeros with its timestamp.
                IPitchRollHeadingObs obj2 = obj as IPitchRollHeadingObs;
                IPitchRollObs obj3 = obj as IPitchRollObs;
                IHeadingObs obj4 = obj as IHeadingObs;
                if ( obj2 != null )
                {
                    dPitch = obj2.Pitch;
                    dRoll = obj2.Roll;
                    dHeading = obj2.Heading;
                }
                else if ( obj3 != null )
                {
                    dPitch = obj3.Pitch;
                    dRoll = obj3.Roll;
                }
                else if ( obj4 != null )
                {
                    dHeading = obj4.Heading;
                }
                PRHT prht = new PRHT( dPitch, dRoll, dHeading, instrumentTime );
                prhtList.Add( prht );
            }

            // Each sample is compared with the already-adjusted previous one. Adjustments
            // therefore carry forward across repeated wraps.
            if ( prhtList.Count > 0 )
            {
                // ensure all the observations are 'stretched' on the heading axis
                // as the heading is between 0-360 degrees, there can be 
                // times when the observation wraps around
                //
                for ( int n = 1; n < prhtList.Count; n++ )
                {
                    // round the difference in heading as a multiple of 360.
                    double dModulusDiff = Math.Round( Math.Abs( prhtList[n].Heading - prhtList[n - 1].Heading ) / 360.0 ) * 360.0;

                    // Example: 359 followed by 1 gives −358, so 1 becomes 361, and a following 3
                    // becomes 363. In the other direction, 10 followed by 350 turns 350 into −10.
                    // PRHT is a class, so the indexer lets the list element be edited in place.
                    if ( prhtList[n].Heading - prhtList[n - 1].Heading > 180.0 )
                    {
                        prhtList[n].Heading -= dModulusDiff;
                    }
                    else if ( prhtList[n].Heading - prhtList[n - 1].Heading < -180.0 )
                    {
                        prhtList[n].Heading += dModulusDiff;
                    }
                } // END   for ( int n = 1; n < prhtList.Count; n++ )
            } // END   if ( prhtList.Count > 0 )

            return prhtList;
        }


        /// <summary>
        /// The list must be in ascending timestamp order. With fewer than two items, both outputs
        /// stay null.
        /// </summary>
        private void BinarySearch( List<QuaternionTimeStamped> items, InstrumentTime keyTime,
            out QuaternionTimeStamped before, out QuaternionTimeStamped after )
        {
            before = null;
            after = null;

            if ( items.Count >= 2 )
            {
                // The returned index is an exact match or the last middle position probed. The
                // comparison below decides which neighbour it is.
                int iFound = BinarySearch( items, keyTime, 0, items.Count - 1 );
                if ( iFound >= 0 )
                {
                    QuaternionTimeStamped found = items[iFound];
                    // Example with times 10, 20, 30, 40. A key of 25 returns index 2 (30), giving
                    // before 20 and after 30. A key of 45 gives before 40 and after null. A key of
                    // 5 gives before null and after 10.
                    if ( found.TimeStamp <= keyTime )
                    {
                        before = found;
                        if ( iFound < ( items.Count - 1 ) )
                        {
                            after = items[iFound + 1];
                        }
                        else
                        {
                            after = null;
                        }
                    }
                    else
                    {
                        if ( iFound > 0 )
                        {
                            before = items[iFound - 1];
                        }
                        else
                        {
                            before = null;
                        }
                        after = found;
                    }
                }
            }
        }

        /// <summary>
        /// Same neighbour search as the quaternion overload, run over raw observations. It requires
        /// ascending timestamps, and with fewer than two items both outputs stay null.
        /// </summary>
        private void BinarySearch( List<IDataItem> items, InstrumentTime keyTime,
            out IDataItem before, out IDataItem after )
        {
            before = null;
            after = null;

            if ( items.Count >= 2 )
            {
                int iFound = BinarySearch( items, keyTime, 0, items.Count - 1 );
                if ( iFound >= 0 )
                {
                    IDataItem found = items[iFound];
                    if ( found.TimeStamp <= keyTime )
                    {
                        before = found;
                        if ( iFound < ( items.Count - 1 ) )
                        {
                            after = items[iFound + 1];
                        }
                        else
                        {
                            after = null;
                        }
                    }
                    else
                    {
                        if ( iFound > 0 )
                        {
                            before = items[iFound - 1];
                        }
                        else
                        {
                            before = null;
                        }
                        after = found;
                    }
                }
            }
        }


        /// <summary>
        /// Standard halving search. It stops on an exact timestamp match, or else returns the last
        /// middle index examined. The result is −1 only when iMin exceeds iMax on entry.
        /// </summary>
        private int BinarySearch( List<QuaternionTimeStamped> items, InstrumentTime keyTime, int iMin, int iMax )
        {
            int iMid = -1;

            while ( iMax >= iMin )
            {
                iMid = ( iMin + iMax ) / 2;
                if ( items[iMid].TimeStamp == keyTime )
                {
                    break;
                }
                else if ( items[iMid].TimeStamp < keyTime )
                {
                    iMin = iMid + 1;
                }
                else
                {
                    iMax = iMid - 1;
                }
            }
            return iMid;
        }

        /// <summary>
        /// Same search over IDataItem timestamps. The list must be sorted by time.
        /// </summary>
        private int BinarySearch( List<IDataItem> items, InstrumentTime keyTime, int iMin, int iMax )
        {
            int iMid = -1;

            while ( iMax >= iMin )
            {
                iMid = ( iMin + iMax ) / 2;
                if ( items[iMid].TimeStamp == keyTime )
                {
                    break;
                }
                else if ( items[iMid].TimeStamp < keyTime )
                {
                    iMin = iMid + 1;
                }
                else
                {
                    iMax = iMid - 1;
                }
            }
            return iMid;
        }

        #region Stats Processing

        /// <summary>
        /// One non-reference device's quaternions. The flags record which angle components its
        /// first observation provides.
        /// </summary>
        public class QTSContainer
        {
            public QTSContainer( UID.ReferenceFrameUID uid, List<QuaternionTimeStamped> qts, bool bPitchValid, bool bRollValid, bool bHeadingValid )
            {
                this.UID = uid;
                this.QTS = qts;
                this.PitchValid = bPitchValid;
                this.RollValid = bRollValid;
                this.HeadingValid = bHeadingValid;
            }

            public UID.ReferenceFrameUID UID { get; set; }
            public List<QuaternionTimeStamped> QTS { get; set; }

            public bool PitchValid { get; set; }
            public bool RollValid { get; set; }
            public bool HeadingValid { get; set; }
        }


        /// <summary>
        /// For each device other than the reference, this returns the mean and sample standard
        /// deviation of angle differences against the reference, one Stats entry per device.
        /// Devices with null or empty lists are left out.
        /// </summary>
        public List<Stats> CalculateStatisticsRelativeTo(
            UID.ReferenceFrameUID referenceUID,
            Dictionary<UID.ReferenceFrameUID, List<IDataItem>> observationsDictionary )
        {
            List<Stats> ret = new List<Stats>( 10 );

            ITimeConverter timeConverter = Time.TimeReference.GetTimeConverterSnapshot();

            // The dictionary indexer throws when referenceUID is not a key. An empty reference
            // list returns an empty result.
            if ( observationsDictionary[referenceUID].Count == 0 )
            {
                return ret;
            }

            // create a new cancellation token
            CancellationTokenSource cts = new CancellationTokenSource();

            //
            // time concern
            //
            long nTimeOriginator = observationsDictionary[referenceUID][0].TimeStamp.Originator;

            // convert the reference observations to quaternion timestamped lists
            List<QuaternionTimeStamped> referencePitchRollHeadingQuaternions = ConvertObservations( cts.Token, observationsDictionary[referenceUID], timeConverter, nTimeOriginator );

            // Every device is converted into the reference device's time base, so all are
            // comparable with the reference quaternions.
            List<QTSContainer> calibratingDictionary = new List<QTSContainer>( 10 );

            // look over the dictionary and convert to quaternions first
            // and store them in memory as a list of qaternions
            foreach ( ReferenceFrameUID key in observationsDictionary.Keys )
            {
                // The reference entry itself is skipped.
                if ( key != referenceUID ) // discard the reference quaternions
                {
                    List<IDataItem> list = observationsDictionary[key];
                    if ( list != null && list.Count > 0 )
                    {
                        List<QuaternionTimeStamped> calibratingPitchRollHeadingQuaternions = ConvertObservations( cts.Token, list, timeConverter, nTimeOriginator );

                        // peek at the first item in the list, determine if the calibrating device has missing
                        // items from the list....i.e instruments dont perhaps all have a heading output, etc.

                        IDataItem first = list[0];

                        // As in preprocessing, the first observation decides the component flags
                        // for the whole device. PRH leaves all three true.
                        IPitchRollHeadingObs prh = first as IPitchRollHeadingObs;
                        IPitchRollObs pr = first as IPitchRollObs;
                        IHeadingObs h = first as IHeadingObs;

                        bool bPitchValid = true;
                        bool bRollValid = true;
                        bool bHeadingValid = true;

                        if ( prh == null )
                        {
                            if ( pr != null )
                            {
                                bHeadingValid = false;
                            }
                            else if ( h != null )
                            {
                                bPitchValid = false;
                                bRollValid = false;
                            }
                        }

                        calibratingDictionary.Add(
                            new QTSContainer( key, calibratingPitchRollHeadingQuaternions,
                            bPitchValid, bRollValid, bHeadingValid ) );
                    } // END   if ( list != null && list.Count > 0 )
                } // END   if ( key != referenceUID ) // discard the reference quaternions
            } // END   foreach ( ReferenceFrameUID key in observationsDictionary.Keys )

            // another look over the list of observations, but process each observation
            foreach ( QTSContainer qtsc in calibratingDictionary )
            {
                
                // Running sums for each device. After the loop they become the means of the
                // included deviations.
                double dAvgPitch = 0;
                double dAvgRoll = 0;
                double dAvgHeading = 0;

                int nCount = 0;

                // Raw deviations are kept so the spread can be computed in a second pass.
                List<double> pitchDeviations = new List<double>( 10000 );
                List<double> rollDeviations = new List<double>( 10000 );
                List<double> headingDeviations = new List<double>( 10000 );

                
                // get the interploated quaternions
                List<QuaternionTimeStamped> interpolatedQuaternions = 
                    InterpolateQuaternionList( cts.Token, new List<QuaternionTimeStamped>( referencePitchRollHeadingQuaternions ), qtsc.QTS );


                // These flags are sticky. Once a reference match lacks a component, that component
                // is left out for every later sample of this device.
                bool bIncludeHeading = true;
                bool bIncludePitch = true;
                bool bIncludeRoll = true;

                foreach ( QuaternionTimeStamped qt in interpolatedQuaternions )
                {
                    // These angles come from the interpolated quaternion of the compared device
                    // and go into the *_ref variables. Values read from the matched reference
                    // observation go into *_cal.
                    TransformationHomogeneous tm = qt.Quaternion.ToMatrix();

                    // get Q as euler angles
                    double dPitch_ref = 0.0;
                    double dRoll_ref = 0.0;
                    double dHeading_ref = 0.0;
                    double dPitch_cal = 0.0;
                    double dRoll_cal = 0.0;
                    double dHeading_cal = 0.0;

                    tm.UnPitchRollHeadingForDynamicAnglesCbn( out dPitch_ref, out dRoll_ref, out dHeading_ref );

                    IPitchRollObs pitchRollObs = null;
                    IPitchRollHeadingObs prhObj = null;
                    IHeadingObs __headingObject = null;

                    IDataItem beforeiDataItem = null;
                    IDataItem afteriDataItem = null;

                    // Maps the sample time back to the reference device's own clock, so it can be
                    // searched in the raw reference list.
                    InstrumentTime instTime = timeConverter.ConvertToInstrumentTime( qt.TimeStamp, 
                                                        observationsDictionary[referenceUID][0].TimeStamp.Originator );

                    BinarySearch( observationsDictionary[referenceUID], instTime, out beforeiDataItem, out afteriDataItem );

                    // Same 0.1 ms matching rule as in Process. The after neighbour is tried only
                    // when there is no before neighbour.
                    if ( beforeiDataItem != null )
                    {
                        TimeSpan ts = instTime - beforeiDataItem.TimeStamp;
                        if ( Math.Abs( ts.TotalMilliseconds ) < 0.1 )
                        {
                            prhObj = beforeiDataItem as IPitchRollHeadingObs;
                            pitchRollObs = beforeiDataItem as IPitchRollObs;
                            __headingObject = beforeiDataItem as IHeadingObs;
                        }
                    }
                    else if ( afteriDataItem != null )
                    {
                        TimeSpan ts = instTime - afteriDataItem.TimeStamp;
                        if ( Math.Abs( ts.TotalMilliseconds ) < 0.1 )
                        {
                            prhObj = afteriDataItem as IPitchRollHeadingObs;
                            pitchRollObs = afteriDataItem as IPitchRollObs;
                            __headingObject = afteriDataItem as IHeadingObs;
                        }
                    }

                    // A matched PRH observation supplies all three angles.
                    if ( prhObj != null )
                    {
                        dPitch_cal = prhObj.Pitch;
                        dRoll_cal = prhObj.Roll;
                        dHeading_cal = prhObj.Heading;
                    }
                    else if ( pitchRollObs != null )
                    {
                        // A pitch-roll-only match zeroes both headings and turns off heading for
                        // the rest of this device.
                        dPitch_cal = pitchRollObs.Pitch;
                        dRoll_cal = pitchRollObs.Roll;
                        dHeading_cal = 0.0;
                        dHeading_ref = 0.0;
                        bIncludeHeading = false;
                    }
                    else if ( __headingObject != null )
                    {
                        // A heading-only match zeroes pitch and roll on both sides and turns them
                        // off for the rest of this device.
                        dPitch_cal = 0.0;
                        dRoll_cal = 0.0;
                        dPitch_ref = 0.0;
                        dRoll_ref = 0.0;
                        bIncludePitch = false;
                        bIncludeRoll = false;
                        dHeading_cal = __headingObject.Heading;
                    }
                    else
                    {
                        // When no observation matches, processing of this device stops. The
                        // statistics then use only the samples counted so far.
                        break;
                    }

                    if ( bIncludePitch && qtsc.PitchValid )
                    {
                        // Deviation is the compared device's angle minus the reference
                        // observation's angle.
                        double dpd = dPitch_ref - dPitch_cal;

                        pitchDeviations.Add( dpd );

                        dAvgPitch += dpd;
                    }
                    if ( bIncludeRoll && qtsc.RollValid )
                    {
                        double drd = dRoll_ref - dRoll_cal;

                        rollDeviations.Add( drd );

                        dAvgRoll += drd;
                    }
                    if ( bIncludeHeading && qtsc.HeadingValid ) 
                    {
                        // The raw difference is stored, but the wrapped value is added to the
                        // mean. For example, a raw 350 contributes −10.
                        double dhd = dHeading_ref - dHeading_cal;

                        headingDeviations.Add( dhd );

                        dhd = HeadingPlusMinus180( dhd );

                        dAvgHeading += dhd;
                    }

                    // The count includes a sample even when some components were excluded, and it
                    // is the divisor for every included mean.
                    nCount++;
                } // END   foreach ( QuaternionTimeStamped qt in interpolatedQuaternions )

                // Excluded components keep a mean of 0.
                if (bIncludePitch && qtsc.PitchValid )
                {
                    dAvgPitch /= nCount;
                }
                if (bIncludeRoll && qtsc.RollValid )
                {
                    dAvgRoll /= nCount;
                }
                if (bIncludeHeading && qtsc.HeadingValid )
                {
                    dAvgHeading /= nCount;
                }

                double dPitchStandardDeviation = 0.0;
                double dRollStandardDeviation = 0.0;
                double dHeadingStandardDeviation = 0.0;

                // Assumes each included component has a deviation for every counted sample.
                for ( int deviationsIndex = 0; deviationsIndex < nCount; deviationsIndex++ )
                {
                    if (bIncludePitch && qtsc.PitchValid )
                    {
                        double dTremp = pitchDeviations[deviationsIndex] - dAvgPitch;
                        dPitchStandardDeviation += dTremp * dTremp;
                    }
                    if (bIncludeRoll && qtsc.RollValid )
                    {
                        double dTremp = rollDeviations[deviationsIndex] - dAvgRoll;
                        dRollStandardDeviation += dTremp * dTremp;
                    }
                    if (bIncludeHeading && qtsc.HeadingValid )
                    {
                        double dTremp = headingDeviations[deviationsIndex] - dAvgHeading;
                        // The difference is wrapped again. Example: a raw 350 against a mean of
                        // −10 gives 360, which wraps to 0 instead of counting as a 360° error.
                        dTremp = HeadingPlusMinus180( dTremp );
                        dHeadingStandardDeviation += dTremp * dTremp;
                    }
                }

                // Sample standard deviation, dividing by n − 1. Excluded components divide a zero
                // sum.
                dPitchStandardDeviation = Math.Sqrt( dPitchStandardDeviation / ( nCount - 1 ) );
                dRollStandardDeviation = Math.Sqrt( dRollStandardDeviation / ( nCount - 1 ) );
                dHeadingStandardDeviation = Math.Sqrt( dHeadingStandardDeviation / ( nCount - 1 ) );
                
                // The validity flags tell consumers which of the means and deviations are
                // meaningful.
                Stats stats = new Stats( qtsc.UID, dAvgPitch, dPitchStandardDeviation, dAvgRoll, dRollStandardDeviation, dAvgHeading, dHeadingStandardDeviation );
                stats.PitchValid = bIncludePitch && qtsc.PitchValid;
                stats.RollValid = bIncludeRoll && qtsc.RollValid;
                stats.HeadingValid = bIncludeHeading && qtsc.HeadingValid;

                ret.Add( stats );
            } // END   foreach ( QTSContainer qtsc in calibratingDictionary )

            return ret;
        }

        /// <summary>
        /// Maps any angle into [−180, 180). Examples: 190 gives −170, −190 gives 170, and 180 gives
        /// −180.
        /// </summary>
        public double HeadingPlusMinus180( double before )
        {
            before += 180.0;
            before -= ( 360.0 * Math.Floor( before / 360.0 ) );
            before -= 180.0;
            return before;
        }


        /// <summary>
        /// Pairs an attitude quaternion with the instrument time it applies to.
        /// </summary>
        public class QuaternionTimeStamped
        {
            public Quaternion Quaternion { get; set; }
            public InstrumentTime TimeStamp { get; set; }

            public QuaternionTimeStamped( Quaternion q, InstrumentTime dt )
            {
                this.Quaternion = q;
                this.TimeStamp = dt;
            }

            public override string ToString()
            {
                return this.TimeStamp.ToString() + "  :  " + this.Quaternion.ToString();
            }
        }


        /// <summary>
        /// A class, not a struct, so the heading unwrap can change list elements in place through
        /// the indexer.
        /// </summary>
        public class PRHT
        {
            public double Pitch;
            public double Roll;
            public double Heading;
            public InstrumentTime TimeStamp;

            public PRHT( double p, double r, double h, InstrumentTime t )
            {
                this.Pitch = p;
                this.Roll = r;
                this.Heading = h;
                this.TimeStamp = t;
            }
        }

        #endregion
    } // END   public class ResultCalculator
} // END   namespace Ixmebex.UI
