/*
 * Turns three beam velocity readings into one horizontal current speed, a direction relative to
 * the device (beta) and a compass heading. CalculateWaterCurrentFromBeamData first rejects
 * unavailable or invalid collections, then CheckBeamStatus marks beams that fail the SD or SNR
 * limits, and two or more bad beams end the call. Each beam pair without a bad beam gets a speed
 * from a CalcW method, a direction from a CalcB method, a heading, and a weight from
 * GetFigureOfMerit. With one bad beam the surviving pair is returned; otherwise disagreeing pairs
 * are dropped and the rest are weight-averaged. The Status bits gathered along the way can be
 * turned into text by GetStatusDescription, and all thresholds are shared static fields.
 */
using System;
using Ixmebex.Observations;

namespace Ixmebex.Aquadopp
{
    /// <summary>
    /// Holds only static members, so it is used without instances and every call shares the
    /// threshold fields at the bottom.
    /// </summary>
    public class AquadoppResolver
    {
        /// <summary>
        /// One resolve call ORs these bits together: bits 0–2 mark low SNR per beam, 3–5 high SD,
        /// 6–8 a dropped outlier pair, 9–11 the single pair used, then bad heading and dispute.
        /// NotAvailable and Invalid are returned alone by the resolver, and GetStatusDescription
        /// matches the top three values by equality.
        /// </summary>
        [FlagsAttribute]
        public enum Status : uint
        {
            /// <summary>
            /// Zero, so it means no bit is set and is the starting value that every flag is ORed
            /// onto.
            /// </summary>
            Good = 0,
            BadSNR1 = 1,
            BadSNR2 = 2,
            BadSNR3 = 4,
            BadSD1 = 8,
            BadSD2 = 16,
            BadSD3 = 32,
            OutlierW12 = 64,
            OutlierW13 = 128,
            OutlierW23 = 256,
            /// <summary>
            /// Set only on the one-bad-beam path, naming the pair whose result was returned.
            /// </summary>
            UsingOnlyW12 = 512,
            UsingOnlyW13 = 1024,
            UsingOnlyW23 = 2048,
            /// <summary>
            /// Set when two or more pair directions could not be resolved; the outputs are then
            /// left as NaN.
            /// </summary>
            BadHdg = 4096,
            /// <summary>
            /// Set when no two pair speeds agree within MaxAllowedVelocityDiff_mm_s.
            /// </summary>
            Dispute = 8192,
            NotAvailable = 536870912,
            Invalid = 1073741824,
            Unknown = 2147483648,
        }

        /// <summary>
        /// Builds display text for a status. Single-value states return fixed text, and BadHdg
        /// overrides every other bit; otherwise parts are appended in the order dispute, outliers,
        /// low signal, high SD, joined by commas. UsingOnly bits add no text, so a status holding
        /// only those gives an empty string. Example: OutlierW12 | BadSNR2 gives "Minor Turbulence,
        /// Velocity Outlier [1-2 ], Low Signal [2 ]".
        /// </summary>
        public static string GetStatusDescription(AquadoppResolver.Status status)
        {
            string valueString = string.Empty;

            // These four use ==, so they match only when no other bit is set; Unknown combined
            // with other bits falls through to the flag handling below.
            if (status == AquadoppResolver.Status.Good)
            {
                valueString = "Good";
            }
            else if (status == AquadoppResolver.Status.Unknown)
            {
                valueString = "Unknown";
            }
            else if (status == AquadoppResolver.Status.NotAvailable)
            {
                valueString = "Not Fitted to Beacon";
            }
            else if (status == AquadoppResolver.Status.Invalid)
            {
                valueString = "Data Not Valid";
            }
            else if ((status & AquadoppResolver.Status.BadHdg) != 0)
            {
                // Any outlier, SNR or SD bits set alongside BadHdg are not described.
                valueString = "Heading Not Specified";
            }
            else
            {
                // Dispute is checked first, so its text leads whenever it is present.
                if ((status & AquadoppResolver.Status.Dispute) != 0)
                {
                    if (valueString.Length > 0)
                    {
                        valueString += ", ";
                    }
                    valueString += "Bad Turbulence";
                }
                if ((status & (AquadoppResolver.Status.OutlierW12 | AquadoppResolver.Status.OutlierW13 | AquadoppResolver.Status.OutlierW23)) != 0)
                {
                    if (valueString.Length > 0)
                    {
                        valueString += ", Velocity Outlier [";
                    }
                    else
                    {
                        // The "Minor Turbulence" prefix appears only when the outlier text comes
                        // first, that is, when there is no dispute text before it.
                        valueString += "Minor Turbulence, Velocity Outlier [";
                    }
                    // Pairs are listed 1-2, 2-3, 1-3, and each entry but the last ends in a space,
                    // so the bracket can close after a trailing space.
                    if ((status & AquadoppResolver.Status.OutlierW12) != 0)
                    {
                        valueString += "1-2 ";
                    }
                    if ((status & AquadoppResolver.Status.OutlierW23) != 0)
                    {
                        valueString += "2-3 ";
                    }
                    if ((status & AquadoppResolver.Status.OutlierW13) != 0)
                    {
                        valueString += "1-3";
                    }
                    valueString += "]";
                }
                // Lists the beam numbers whose SNR fell below MinSNR_dB, in the same
                // trailing-space style.
                if ((status & (AquadoppResolver.Status.BadSNR1 | AquadoppResolver.Status.BadSNR2 | AquadoppResolver.Status.BadSNR3)) != 0)
                {
                    if (valueString.Length > 0)
                    {
                        valueString += ", ";
                    }
                    valueString += "Low Signal [";
                    if ((status & AquadoppResolver.Status.BadSNR1) != 0)
                    {
                        valueString += "1 ";
                    }
                    if ((status & AquadoppResolver.Status.BadSNR2) != 0)
                    {
                        valueString += "2 ";
                    }
                    if ((status & AquadoppResolver.Status.BadSNR3) != 0)
                    {
                        valueString += "3";
                    }
                    valueString += "]";
                }
                if ((status & (AquadoppResolver.Status.BadSD1 | AquadoppResolver.Status.BadSD2 | AquadoppResolver.Status.BadSD3)) != 0)
                {
                    if (valueString.Length > 0)
                    {
                        valueString += ", ";
                    }
                    else
                    {
                        // When high SD is the first part it gets this prefix; BadSD3 alone gives
                        // "Turbulence, High SD [3]".
                        valueString += "Turbulence, ";
                    }
                    valueString += "High SD [";
                    if ((status & AquadoppResolver.Status.BadSD1) != 0)
                    {
                        valueString += "1 ";
                    }
                    if ((status & AquadoppResolver.Status.BadSD2) != 0)
                    {
                        valueString += "2 ";
                    }
                    if ((status & AquadoppResolver.Status.BadSD3) != 0)
                    {
                        valueString += "3";
                    }
                    valueString += "]";
                }
            }
            return valueString;
        }


        /// <summary>
        /// Weights a pair by the inverse of its two beams' SDs combined in quadrature. Example: SDs
        /// 30 and 40 give √(900 + 1600) = 50, so the weight is 0.02; a pair with SDs 3 and 4 gets
        /// 0.2 and counts ten times as much in the averages.
        /// </summary>
        private static double GetFigureOfMerit(WaterCurrentSensorData wcA, WaterCurrentSensorData wcB)
        {
            double fom = 0; // figure of merit, to be used as weighted average weighting

            // baseline figure of merit on combined reported standard deviation of velocity estimates
            double comboStdDev = Math.Sqrt((wcA.StdDev * wcA.StdDev) + (wcB.StdDev * wcB.StdDev));
            // The 1e-10 floor keeps two zero SDs from dividing by zero; the cap of 1e10 then makes
            // that pair outweigh any pair with a real SD.
            if (comboStdDev > 0.0000000001)
            {
                fom = 1 / comboStdDev;
            }
            else
            {
                fom = 1e10;
            }
            return fom;
        }


        /// <summary>
        /// Turns a device-relative direction into a compass heading by subtracting it from the
        /// device heading and wrapping with modulo 360. A NaN beta gives NaN, which the resolver
        /// treats as a bad heading.
        /// </summary>
        private static double CalculateWaterCurrentHeading(double aquadoppDeviceHeading, double beta)
        {
            double waterCurrentHeading = double.NaN;

            if (double.IsNaN(beta))
            {
                return double.NaN;
            }

            // Example: heading 10 and beta 30 give (10 − 30 + 360) % 360 = 340. C# % keeps the
            // dividend's sign, so the result lies in [0, 360) only while heading − beta is above
            // −360.
            waterCurrentHeading = (aquadoppDeviceHeading - beta + 360) % 360;

            return waterCurrentHeading;
        }


        // returns count of beams exceeding bad (SD or SNR) threshold
        private static int CheckBeamStatus(WaterCurrentSensorDataCollection waterCurrents,
                                           out bool bBeam1Bad, out bool bBeam2Bad, out bool bBeam3Bad,
                                           out Status status)
        {
            // A beam counts once in badCount even when both SD and SNR fail; the flags and bools
            // use beamId 1–3, so a fourth or later entry can still raise the count but sets no
            // flag.
            int badCount = 0;
            status = Status.Good;
            bBeam1Bad = false;
            bBeam2Bad = false;
            bBeam3Bad = false;

            // A null array means no readings: all beams are marked bad and NotAvailable replaces
            // the status, so the caller's badCount > 1 test returns it.
            if (waterCurrents.Current == null)
            {
                status = Status.NotAvailable;
                bBeam1Bad = true;
                bBeam2Bad = true;
                bBeam3Bad = true;
                badCount = 3;
            }
            else
            {
                for (int beamIndex = 0; beamIndex < waterCurrents.Current.Length; beamIndex++)
                {
                    WaterCurrentSensorData wcData = waterCurrents.Current[beamIndex];
                    int beamId = beamIndex + 1; // indexed by 1,2,3

                    // check SD and SNR
                    int idBad = 0;
                    // Both tests are strict, so an SD exactly at MaxStdDev_mm_s (250) or an SNR
                    // exactly at MinSNR_dB (5) passes.
                    if (wcData.StdDev > MaxStdDev_mm_s)
                    {
                        idBad++;
                        switch (beamId)
                        {
                            case 1:
                                status = status | Status.BadSD1;
                                bBeam1Bad = true;
                                break;
                            case 2:
                                status = status | Status.BadSD2;
                                bBeam2Bad = true;
                                break;
                            case 3:
                                status = status | Status.BadSD3;
                                bBeam3Bad = true;
                                break;
                        }
                    }
                    if (wcData.SNR < MinSNR_dB)
                    {
                        idBad++;
                        switch (beamId)
                        {
                            case 1:
                                status = status | Status.BadSNR1;
                                bBeam1Bad = true;
                                break;
                            case 2:
                                status = status | Status.BadSNR2;
                                bBeam2Bad = true;
                                break;
                            case 3:
                                status = status | Status.BadSNR3;
                                bBeam3Bad = true;
                                break;
                        }
                    }
                    if (idBad > 0)
                    {
                        badCount++;
                    }
                }
            }
            return badCount;
        }

        // resolve three velocity estimates into final water velocity calculation
        public static Status CalculateWaterCurrentFromBeamData(WaterCurrentSensorDataCollection waterCurrents, double aquadoppDeviceHeading, out double waterCurrentVelocity, out double waterCurrentHeading, out double beta)
        {
            // Outputs start as NaN so every early return leaves them NaN.
            waterCurrentVelocity = double.NaN;
            waterCurrentHeading = double.NaN;
            beta = double.NaN;
            // Available is tested before Valid, so a collection that is neither reports
            // NotAvailable.
            if (!waterCurrents.Available)
            {
                return Status.NotAvailable;
            }
            if (!waterCurrents.Valid)
            {
                return Status.Invalid;
            }


            bool bBeam1Bad = false, bBeam2Bad = false, bBeam3Bad = false;
            Status status = Status.Good;
            // The status from CheckBeamStatus carries the per-beam SD and SNR bits into every
            // later return. Its bools come in array order, and Current[1] is V3 and Current[2] is
            // V2, so the second and third go to bBeam3Bad and bBeam2Bad to follow the V numbering.
            int badCount = CheckBeamStatus(waterCurrents, out bBeam1Bad, out bBeam3Bad, out bBeam2Bad, out status);




            // continue only with at most one beam with low SNR or high SD
            if (badCount > 1)
            {
                // Holds the SD/SNR bits of the failing beams, or NotAvailable when there was no
                // array.
                return status;
            }


            // Pair results stay NaN and their weights 0 unless both beams of the pair pass; the
            // one-bad-beam branch relies on a NaN W to find the surviving pair.
            double W12 = double.NaN;
            double W13 = double.NaN;
            double W23 = double.NaN;
            double B12 = double.NaN;
            double B13 = double.NaN;
            double B23 = double.NaN;
            double waterCurrentHeading12 = double.NaN;
            double waterCurrentHeading13 = double.NaN;
            double waterCurrentHeading23 = double.NaN;
            double fom12 = 0;
            double fom13 = 0;
            double fom23 = 0;
            double absDiff13 = double.NaN;
            double absDiff23 = double.NaN;

            // use negation of every velocity since they have opposite sign to normal.. 
            // normally reported velocity is negated (they are reported by the device opposite to actual)
            double V1 = -waterCurrents.Current[0].Velocity;
            // V2 comes from Current[2] and V3 from Current[1]; the CalcW and CalcB formulas, the
            // bad-beam bools and the GetFigureOfMerit pairs use this V numbering, while the Status
            // SD and SNR bits use array order.
            double V2 = -waterCurrents.Current[2].Velocity;
            double V3 = -waterCurrents.Current[1].Velocity;

            

            // in methodology the two quasi-synchronous estimates of water velocity are averaged in the horizontal plane
            // where f(V1, V2) is weighted some greater of lesser amount than f(V1,V3), for example.
            // so, could trivially have pairings of 1,2 1,3 and 2,3 and then average them in some way

            // W12, W13 and W23 are described as water velocities in their respective quasi-synchonous pair
            // calculate the magntiude of weighted average of the water velocity estimate made from quasi-synchronous readings
            if (!(bBeam1Bad || bBeam2Bad))
            {
                // B12 can be NaN even when W12 is a number, which then makes the pair heading NaN.
                W12 = CalcW12(V1, V2);
                B12 = CalcB12(V1, V2);
                waterCurrentHeading12 = CalculateWaterCurrentHeading(aquadoppDeviceHeading, B12);

                // to be used as weighted average weighting
                fom12 = GetFigureOfMerit(waterCurrents.Current[0], waterCurrents.Current[2]);
            }

            if (!(bBeam1Bad || bBeam3Bad))
            {
                W13 = CalcW13(V1, V3);
                B13 = CalcB13(V1, V3);
                waterCurrentHeading13 = CalculateWaterCurrentHeading(aquadoppDeviceHeading, B13);

                // to be used as weighted average weighting
                fom13 = GetFigureOfMerit(waterCurrents.Current[0], waterCurrents.Current[1]);
            }

            if (!(bBeam2Bad || bBeam3Bad))
            {
                W23 = CalcW23(V2, V3);
                B23 = CalcB23(V2, V3);
                waterCurrentHeading23 = CalculateWaterCurrentHeading(aquadoppDeviceHeading, B23);

                // to be used as weighted average weighting
                fom23 = GetFigureOfMerit(waterCurrents.Current[1], waterCurrents.Current[2]);
            }


            // With one bad beam, the pairs that include it are skipped and the first computed pair
            // in W12, W13, W23 order is returned as is, with no weighting or outlier test; the
            // final else takes W23 without testing it.
            if (badCount == 1)
            {
                // one of the combinations could not be calculated due to one of the pair being bad

                // use the pair that could be calculated as the water velocity
                if (!double.IsNaN(W12))
                {
                    waterCurrentVelocity = W12;
                    waterCurrentHeading = waterCurrentHeading12;
                    beta = B12;
                    status = status | Status.UsingOnlyW12;
                }
                else if (!double.IsNaN(W13))
                {
                    waterCurrentVelocity = W13;
                    waterCurrentHeading = waterCurrentHeading13;
                    beta = B13;
                    status = status | Status.UsingOnlyW13;
                }
                else
                {
                    waterCurrentVelocity = W23;
                    waterCurrentHeading = waterCurrentHeading23;
                    beta = B23;
                    status = status | Status.UsingOnlyW23;
                }
            }
            else
            {
                // normal path


                int countBadHdg = 0; // count of bad headings 
                // All three pairs were computed here, so a NaN heading comes only from an
                // unresolved direction; zeroing its weight gives that pair's speed no share in the
                // averages below.
                if (double.IsNaN(waterCurrentHeading12))
                {
                    fom12 = 0;
                    countBadHdg++;
                }
                if (double.IsNaN(waterCurrentHeading13))
                {
                    fom13 = 0;
                    countBadHdg++;
                }
                if (double.IsNaN(waterCurrentHeading23))
                {
                    fom23 = 0;
                    countBadHdg++;
                }


                // Two or more unresolved directions leave at most one usable pair, so the reading
                // is rejected with BadHdg and NaN outputs.
                if (countBadHdg > 1)
                {
                    // more than one bad heading!
                    status = status | Status.BadHdg;
                    return status;
                }

                // all three estimates are good, so look for a dispute.

                // calc absolute value of differences between all pairs of velocities, doing this is the first stage in closing in a dispute
                double absDiff12 = Math.Abs(W12 - W13);
                absDiff13 = Math.Abs(W12 - W23);
                absDiff23 = Math.Abs(W13 - W23);


                // there is an amount of allowed water velocity variation between the pairs, beyond which they are considered not good enough
                if (absDiff12 < MaxAllowedVelocityDiff_mm_s)
                {
                    if (absDiff13 < MaxAllowedVelocityDiff_mm_s)
                    {
                        // standard path
                        double combinedFom = fom12 + fom13 + fom23;
                        waterCurrentVelocity = (fom12 * W12 + fom13 * W13 + fom23 * W23) / combinedFom;
                        // Beta is averaged with the same weights and converted to a heading once,
                        // instead of averaging the per-pair headings.
                        double combinedBeta = (fom12 * B12 + fom13 * B13 + fom23 * B23) / combinedFom;
                        waterCurrentHeading = CalculateWaterCurrentHeading(aquadoppDeviceHeading, combinedBeta);
                        beta = combinedBeta;
                    }
                    else
                    {
                        if (absDiff23 < MaxAllowedVelocityDiff_mm_s)
                        {
                            double combinedFom = fom12 + fom13 + fom23;
                            waterCurrentVelocity = (fom12 * W12 + fom13 * W13 + fom23 * W23) / combinedFom;
                            double combinedBeta = (fom12 * B12 + fom13 * B13 + fom23 * B23) / combinedFom;
                            waterCurrentHeading = CalculateWaterCurrentHeading(aquadoppDeviceHeading, combinedBeta);
                            beta = combinedBeta;
                        }
                        else
                        {
                            //outlier W23
                            double combinedFom = fom12 + fom13;
                            // Only the two agreeing pairs are weighted; W23 leaves both numerator
                            // and denominator.
                            waterCurrentVelocity = (fom12 * W12 + fom13 * W13) / combinedFom;
                            double combinedBeta = (fom12 * B12 + fom13 * B13) / combinedFom;
                            waterCurrentHeading = CalculateWaterCurrentHeading(aquadoppDeviceHeading, combinedBeta);
                            beta = combinedBeta;
                            status = status | Status.OutlierW23;
                        }
                    }
                }
                else if (absDiff13 < MaxAllowedVelocityDiff_mm_s)
                {
                    if (absDiff23 < MaxAllowedVelocityDiff_mm_s)
                    {
                        double combinedFom = fom12 + fom13 + fom23;
                        waterCurrentVelocity = (fom12 * W12 + fom13 * W13 + fom23 * W23) / combinedFom;
                        double combinedBeta = (fom12 * B12 + fom13 * B13 + fom23 * B23) / combinedFom;
                        waterCurrentHeading = CalculateWaterCurrentHeading(aquadoppDeviceHeading, combinedBeta);
                        beta = combinedBeta;
                    }
                    else
                    {
                        // outlier W13
                        double combinedFom = fom12 + fom23;
                        // W13 is left out of both sums, and only the W12 and W23 weights divide.
                        waterCurrentVelocity = (fom12 * W12 + fom23 * W23) / combinedFom;
                        double combinedBeta = (fom12 * B12 + fom23 * B23) / combinedFom;
                        waterCurrentHeading = CalculateWaterCurrentHeading(aquadoppDeviceHeading, combinedBeta);
                        beta = combinedBeta;
                        status = status | Status.OutlierW13;
                    }
                }
                else if (absDiff23 < MaxAllowedVelocityDiff_mm_s)
                {
                    // outlier W12
                    double combinedFom = fom13 + fom23;
                    // W12 disagrees with both others, so only W13 and W23 are averaged.
                    waterCurrentVelocity = (fom13 * W13 + fom23 * W23) / combinedFom;
                    double combinedBeta = (fom13 * B13 + fom23 * B23) / combinedFom;
                    waterCurrentHeading = CalculateWaterCurrentHeading(aquadoppDeviceHeading, combinedBeta);
                    beta = combinedBeta;
                    status = status | Status.OutlierW12;
                }
                else
                {
                    // all beams Out of Water Tolerance .. so dispute.
                    waterCurrentVelocity = double.NaN;
                    waterCurrentHeading = double.NaN;
                    beta = double.NaN;
                    status = status | Status.Dispute;
                }
            }
            // The status may combine one failing beam's SD/SNR bits with a UsingOnly, outlier or
            // dispute bit.
            return status;
        }

        // Component in the XY-plane of V-Axis 1 and 2 and 3 velocities
        public static double CalcV1(double w, double B)
        {
            // Forward model: a horizontal speed w at angle B degrees gives beam 1 w·cos B, beam 2
            // w·cos(Alpha + B) and beam 3 w·cos(Alpha − B); the CalcW and CalcB methods invert
            // these relations.
            return w * Math.Cos(DegreesToRadians(B));
        }

        public static double CalcV2(double w, double B)
        {
            // Example: w = 100 and B = 0 give V2 = 100·cos 60 = 50.
            return w * Math.Cos(DegreesToRadians(Alpha + B));
        }

        public static double CalcV3(double w, double B)
        {
            return w * Math.Cos(DegreesToRadians(Alpha - B));
        }

        // For a Quasi-synchronous pairing of 1 and 2, calculate the horizontal water velocity magnitude. 
        public static double CalcW12(double V1, double V2)
        {
            // Under the CalcV1/CalcV2 model, V1² − V1·V2 + V2² equals 0.75·w² for any B, so
            // scaling the root by WFactor returns w. Example: V1 = 100, V2 = 50 give √7500 ≈
            // 86.60, and 86.60 × 1.1547 ≈ 100.
            return WFactor * Math.Sqrt(V1 * V1 - V1 * V2 + V2 * V2);
        }

        public static double CalcW13(double V1, double V3)
        {
            // Same form as W12, since V3 = w·cos(Alpha − B) is also offset from beam 1 by Alpha.
            return WFactor * Math.Sqrt(V1 * V1 - V1 * V3 + V3 * V3);
        }

        public static double CalcW23(double V2, double V3)
        {
            // With V2 = w·cos(60 + B) and V3 = w·cos(60 − B), V2² + V2·V3 + V3² also equals
            // 0.75·w², which is why the middle term is added here.
            return WFactor * Math.Sqrt(V2 * V2 + V2 * V3 + V3 * V3);
        }

        public static double CalcB12(double V1, double V2)
        {
            double W12 = CalcW12(V1, V2);
            // this value values gives a line of velocities that constitute a well conditioned answer
            if (Math.Abs(W12) < WThreshold)
            {
                // The direction of a near-zero speed is not well determined, so speeds below
                // WThreshold get NaN.
                return double.NaN;
            }
            // Acos only returns 0–180 degrees, so each beam gives two candidate angles: from V1 =
            // W·cos B, B is ±B1; from V2 = W·cos(Alpha + B), B is ±B2 − Alpha. A ratio outside
            // [−1, 1] makes Acos return NaN, and NaN fails every test below.
            double B1 = RadiansToDegrees(Math.Acos(V1 / W12));
            double B2 = RadiansToDegrees(Math.Acos(V2 / W12));
            double Baa = B1;
            double Bba = -B1;
            double Bab = B2 - Alpha;
            double Bbb = -B2 - Alpha;
            // Beam-2 candidates are wrapped into (−180, 180] so they can be compared with the
            // beam-1 candidates, which already lie in [−180, 180].
            if (Bab <= -180d)
            {
                Bab = (Bab + 360);
            }
            else if (Bab > 180)
            {
                Bab = (Bab - 360);
            }
            if (Bbb <= -180d)
            {
                Bbb = (Bbb + 360);
            }
            else if (Bbb > 180)
            {
                Bbb = (Bbb - 360);
            }
            double Beta = double.NaN;
            // The first beam-1 candidate that agrees with a beam-2 candidate within BThreshold is
            // returned; none agreeing leaves NaN. Example: V1 = 100, V2 = 50 give B1 = 0, B2 = 60,
            // so Bab = 0 matches Baa and Beta = 0.
            if (Math.Abs(Baa - Bab) < BThreshold)
            {
                Beta = Baa;
            }
            else if (Math.Abs(Bba - Bbb) < BThreshold)
            {
                Beta = Bba;
            }
            else if (Math.Abs(Baa - Bbb) < BThreshold)
            {
                Beta = Baa;
            }
            else if (Math.Abs(Bba - Bab) < BThreshold)
            {
                Beta = Bba;
            }
            return Beta;
        }

        public static double CalcB13(double V1, double V3)
        {
            double W13 = CalcW13(V1, V3);
            // this value values gives a line of velocities that constitute a well conditioned answer
            if (Math.Abs(W13) < WThreshold)
            {
                return double.NaN;
            }
            double B1 = RadiansToDegrees(Math.Acos(V1 / W13));
            double B3 = RadiansToDegrees(Math.Acos(V3 / W13));
            double Baa = B1;
            double Bba = -B1;
            // From V3 = W·cos(Alpha − B), Alpha − B = ±B3, so B is Alpha − B3 or Alpha + B3.
            double Bab = Alpha - B3;
            double Bbb = Alpha + B3;
            if (Bab <= -180d)
            {
                Bab = (Bab + 360);
            }
            else if (Bab > 180)
            {
                Bab = (Bab - 360);
            }
            if (Bbb <= -180d)
            {
                Bbb = (Bbb + 360);
            }
            else if (Bbb > 180)
            {
                Bbb = (Bbb - 360);
            }
            double Beta = double.NaN;
            // Same matching as CalcB12: a beam-1 candidate that a beam-3 candidate confirms within
            // BThreshold.
            if (Math.Abs(Baa - Bab) < BThreshold)
            {
                Beta = Baa;
            }
            else if (Math.Abs(Bba - Bbb) < BThreshold)
            {
                Beta = Bba;
            }
            else if (Math.Abs(Baa - Bbb) < BThreshold)
            {
                Beta = Baa;
            }
            else if (Math.Abs(Bba - Bab) < BThreshold)
            {
                Beta = Bba;
            }
            return Beta;
        }

        public static double CalcB23(double V2, double V3)
        {
            double W23 = CalcW23(V2, V3);
            // this value values gives a line of velocities that constitute a well conditioned answer
            if (Math.Abs(W23) < WThreshold)
            {
                return double.NaN;
            }
            double B2 = RadiansToDegrees(Math.Acos(V2 / W23));
            double B3 = RadiansToDegrees(Math.Acos(V3 / W23));
            // Both beams carry the Alpha offset, so all four candidates need wrapping before they
            // are compared.
            double Baa = B2 - Alpha;
            double Bba = -B2 - Alpha;
            double Bab = Alpha - B3;
            double Bbb = Alpha + B3;
            if (Baa <= -180d)
            {
                Baa = (Baa + 360);
            }
            else if (Baa > 180)
            {
                Baa = (Baa - 360);
            }
            if (Bba <= -180d)
            {
                Bba = (Bba + 360);
            }
            else if (Bba > 180)
            {
                Bba = (Bba - 360);
            }
            if (Bab <= -180d)
            {
                Bab = (Bab + 360);
            }
            else if (Bab > 180)
            {
                Bab = (Bab - 360);
            }
            if (Bbb <= -180d)
            {
                Bbb = (Bbb + 360);
            }
            else if (Bbb > 180)
            {
                Bbb = (Bbb - 360);
            }
            double Beta = double.NaN;
            // Here the beam-3 candidate of the matching pair is the one returned.
            if (Math.Abs(Bab - Baa) < BThreshold)
            {
                Beta = Bab;
            }
            else if (Math.Abs(Bbb - Bba) < BThreshold)
            {
                Beta = Bbb;
            }
            else if (Math.Abs(Bab - Bba) < BThreshold)
            {
                Beta = Bab;
            }
            else if (Math.Abs(Bbb - Baa) < BThreshold)
            {
                Beta = Bbb;
            }
            return Beta;
        }

        static double DegreesToRadians(double degs)
        {
            return Math.PI * degs / 180.0;
        }

        static double RadiansToDegrees(double rads)
        {
            return 180.0 * rads / Math.PI;
        }
        /// <summary>
        /// Sets the angular offset of beams 2 and 3 from beam 1 in the CalcV formulas and in the B
        /// solvers.
        /// </summary>
        public static readonly double Alpha = 60.0; // beam inclination from vertical, in degrees



        /// <summary>
        /// These limits are public, static and writable, so a change applies to every later call in
        /// the process.
        /// </summary>
        public static double MinSNR_dB = 5;  // beam is too turbid if beam SNR is < 5dB
        /// <summary>
        /// Limit on the spread between pair speeds in the outlier and dispute tests.
        /// </summary>
        public static double MaxAllowedVelocityDiff_mm_s = 50; //mm/s - sensor frame velocity difference.
        public static double MaxStdDev_mm_s = 250; // additioal limit for maximum standard deviation of beam measurement
        /// <summary>
        /// Equals about 1.1547 and scales the root, which is √0.75·w, back to w.
        /// </summary>
        static readonly double WFactor = 2.0 / Math.Sqrt(3); // magnitude of horizontal component of water velocity vector
        /// <summary>
        /// In degrees: the candidate directions from the two beams must agree this closely,
        /// otherwise the pair gets a NaN direction and counts as a bad heading.
        /// </summary>
        static readonly double BThreshold = 0.0001;
        /// <summary>
        /// Used by all three B solvers, in the same units as the beam velocities.
        /// </summary>
        static readonly double WThreshold = 1; // for W12

    }
}
