/*
 * Loads the monitoring and riser profiling settings from XML, or resets them to defaults. It turns
 * beacon sensor and water current observations into per-frame stored readings, operator events,
 * threshold checks and profiling log rows. Offset-corrected, heading-rotated pitch/roll and tilt
 * are computed from the readings last stored on each device reference frame, so a reading must be
 * stored before those helpers run. The riser profiling mode is the shared switch: events and log
 * rows need an interactive run on a frame with a known node type, or an automatic run. The checks
 * need any mode other than Not_Started.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Ixmebex.Aquadopp;
using Ixmebex.Helpers;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.NReferenceFrame
{
    public partial class ReferenceFrameManager : IArchive, IReferenceFrameManager
    {
        /// <summary>
        /// Reads the first MonitoringData element found anywhere under the document root and passes
        /// each attribute through its setter. An absent attribute takes the default given beside
        /// it. If there is no such element, the XmlNodeList indexer returns null and every setting
        /// keeps its current value. The document is passed by ref but never reassigned here.
        /// </summary>
        protected void LoadXMLMonitoringExtensions(ref XmlDocument doc)
        {
            XmlElement monitorElement = doc.DocumentElement.GetElementsByTagName("MonitoringData")[0] as XmlElement;
            if (monitorElement != null)
            {
                bool BOPToLFJMonitoringEnabled = XMLHelper.LoadAttribute(monitorElement, "BOPToLFJMonitoringEnabled", false);
                SetBOPToLFJMonitoringEnabled(BOPToLFJMonitoringEnabled);
                double BOPToLFJWarningThresholdAngle = XMLHelper.LoadAttribute(monitorElement, "BOPToLFJWarningThresholdAngle", 0.5);
                SetBOPToLFJWarningThresholdAngle(BOPToLFJWarningThresholdAngle);
                bool BOPToLFJWarningThresholdEnabled = XMLHelper.LoadAttribute(monitorElement, "BOPToLFJWarningThresholdEnabled", false);
                SetBOPToLFJWarningThresholdEnabled(BOPToLFJWarningThresholdEnabled);
                // The critical angle and its enable flag are read from attributes named without
                // "Critical" (BOPToLFJThresholdAngle, BOPToLFJThresholdEnabled), so saved files
                // must use those names.
                double BOPToLFJCriticalThresholdAngle = XMLHelper.LoadAttribute(monitorElement, "BOPToLFJThresholdAngle", 1.0);
                SetBOPToLFJCriticalThresholdAngle(BOPToLFJCriticalThresholdAngle);
                bool BOPToLFJCriticalThresholdEnabled = XMLHelper.LoadAttribute(monitorElement, "BOPToLFJThresholdEnabled", false);
                SetBOPToLFJCriticalThresholdEnabled(BOPToLFJCriticalThresholdEnabled);

                // The profiling mode loaded here gates almost everything below: events, log rows
                // and the Check calls all test it on every observation.
                RiserProfilingMode profilingMode = XMLHelper.LoadEnumAttribute<RiserProfilingMode>(monitorElement, "RiserProfilingMode", RiserProfilingMode.Not_Started);
                SetRiserProfilingMode(profilingMode);
                // The repeat period and separation interval are both in seconds, with defaults of
                // 7200 and 600.
                double repeatPeriod = XMLHelper.LoadAttribute(monitorElement, "RiserProfilingAutomaticRepeatPeriodSeconds", 7200.0);
                SetRiserProfilingAutomaticRepeatPeriodSeconds(repeatPeriod);
                double separationInterval = XMLHelper.LoadAttribute(monitorElement, "RiserProfilingSeparationIntervalSeconds", 600.0);
                SetRiserProfilingSeparationIntervalSeconds(separationInterval);
                int maxRetries = XMLHelper.LoadAttribute(monitorElement, "RiserProfilingMaxRetries", 3);
                SetRiserProfilingMaxRetries(maxRetries);
                double profilingThresholdAngle = XMLHelper.LoadAttribute(monitorElement, "RiserProfilingThresholdAngle", 0.6);
                SetRiserProfilingThresholdAngle(profilingThresholdAngle);
                bool profilingThresholdEnabled = XMLHelper.LoadAttribute(monitorElement, "RiserProfilingThresholdEnabled", false);
                SetRiserProfilingThresholdEnabled(profilingThresholdEnabled);
                bool fastCollectionMode = XMLHelper.LoadAttribute(monitorElement, "RiserProfilingFastCollectionMode", false);
                SetRiserProfilingFastCollectionMode(fastCollectionMode);
                // The averaging count is narrowed to a byte, so the setting holds 0 to 255; the
                // default of 100 fits.
                byte avg = (byte)XMLHelper.LoadAttribute(monitorElement, "RiserProfilingADOPAveragingSamples", 100);
                SetRiserProfilingADOPAveragingSamples(avg);

                double sd = XMLHelper.LoadAttribute(monitorElement, "RiserProfilingADOP_SDLimit_mm_s", 200.0);
                SetRiserProfilingADOP_SDLimit_mm_s(sd);

                double diff =  XMLHelper.LoadAttribute(monitorElement, "RiserProfilingADOP_MaxBeamVelocityDiff_mm_s", 50);
                SetRiserProfilingADOP_MaxBeamVelocityDiff_mm_s(diff);

                // Both heading values are in degrees. The riser-to-BOP offset is added into the
                // rotation in GetRotatedAndCorrectedPitchRoll and into the water current bearing,
                // while the physical BOP heading is passed only to RPSLog.Log in this code.
                double physicalBOPHeading = XMLHelper.LoadAttribute(monitorElement, "PhysicalBOPHeading", 0.0);
                SetPhysicalBOPHeading(physicalBOPHeading);

                double physicalRiserToBopHeadingOffset = XMLHelper.LoadAttribute(monitorElement, "PhysicalRiserToBOPHeadingOffset", 0.0);
                SetPhysicalRiserToBOPHeadingOffset(physicalRiserToBopHeadingOffset);

                // Each BSM delta value below is paired with its own enable flag further down, and
                // all of them default to zero and disabled.
                bool bsmEnabled = XMLHelper.LoadAttribute(monitorElement, "BeaconSensorMonitoringEnabled", false);
                SetBeaconSensorMonitoringEnabled(bsmEnabled);

                double bsmDeltaDepth = XMLHelper.LoadAttribute(monitorElement, "BeaconSensorMonitoringDeltaDepth", 0.0);
                SetBeaconSensorMonitoringDeltaDepth(bsmDeltaDepth);

                double bsmDeltaAngle = XMLHelper.LoadAttribute(monitorElement, "BeaconSensorMonitoringDeltaAngle", 0.0);
                SetBeaconSensorMonitoringDeltaAngle(bsmDeltaAngle);

                double bsmDeltaTemperature = XMLHelper.LoadAttribute(monitorElement, "BeaconSensorMonitoringDeltaTemperature", 0.0);
                SetBeaconSensorMonitoringDeltaTemperature(bsmDeltaTemperature);

                double bsmDeltaSoundSpeed = XMLHelper.LoadAttribute(monitorElement, "BeaconSensorMonitoringDeltaSoundSpeed", 0.0);
                SetBeaconSensorMonitoringDeltaSoundSpeed(bsmDeltaSoundSpeed);

                bool bsmDeltaDepthEnabled = XMLHelper.LoadAttribute(monitorElement, "BeaconSensorMonitoringDeltaDepthEnabled", false);
                SetBeaconSensorMonitoringDeltaDepthEnabled(bsmDeltaDepthEnabled);

                bool bsmDeltaAngleEnabled = XMLHelper.LoadAttribute(monitorElement, "BeaconSensorMonitoringDeltaAngleEnabled", false);
                SetBeaconSensorMonitoringDeltaAngleEnabled(bsmDeltaAngleEnabled);

                bool bsmDeltaTemperatureEnabled = XMLHelper.LoadAttribute(monitorElement, "BeaconSensorMonitoringDeltaTemperatureEnabled", false);
                SetBeaconSensorMonitoringDeltaTemperatureEnabled(bsmDeltaTemperatureEnabled);

                bool bsmDeltaSoundSpeedEnabled = XMLHelper.LoadAttribute(monitorElement, "BeaconSensorMonitoringDeltaSoundSpeedEnabled", false);
                SetBeaconSensorMonitoringDeltaSoundSpeedEnabled(bsmDeltaSoundSpeedEnabled);

            }
        }

        /// <summary>
        /// Writes defaults straight into RFMData rather than going through the setters the XML
        /// loader uses. Each value equals the loader's default for the same setting, so a new
        /// configuration and a file lacking these attributes start alike for these fields.
        /// </summary>
        protected void NewMonitoringExtensions()
        {
            RFMData.BOPToLFJMonitoringEnabled = false;
            RFMData.BOPToLFJCriticalThresholdAngle = 1.0;
            RFMData.BOPToLFJCriticalThresholdEnabled = false;
            RFMData.RiserProfilingMode = RiserProfilingMode.Not_Started;
            RFMData.RiserProfilingAutomaticRepeatPeriodSeconds = 7200.0;
            RFMData.RiserProfilingSeparationIntervalSeconds = 600.0;
            RFMData.RiserProfilingMaxRetries = 3;
            RFMData.RiserProfilingThresholdAngle = 0.6;
            RFMData.RiserProfilingThresholdEnabled = false;
            RFMData.RiserProfilingFastCollectionMode = false;
            RFMData.RiserProfilingADOPAveragingSamples = 100;
            RFMData.RiserProfilingADOP_SDLimit_mm_s = 200;
            RFMData.RiserProfilingADOP_MaxBeamVelocityDiff_mm_s = 50;
            RFMData.PhysicalBOPHeading = 0;
            RFMData.PhysicalRiserToBOPHeadingOffset = 0;
        }

        /// <summary>
        /// Call this method to return the angles of the node after
        /// 1) correction to the installation position
        /// 2) after installation profiling correction (NCE offset correction part 1)
        /// Uses Last Sensor Pitch / Roll/ RiserProfilingPitch / RiserProfilingRoll / HeadingOffsetToRiser
        /// sets 0.0 if data not available
        /// </summary>
        /// <param name="iDRF"></param>
        /// <param name="dRollQCorrected"></param>
        /// <param name="dPitchPCorrected"></param>
        public void GetRotatedAndCorrectedPitchRoll(IDeviceReferenceFrame iDRF, out double dRollQCorrected, out double dPitchPCorrected)
        {
            // Zero start values are what the caller receives when any input is NaN, and the
            // rotation below keeps a zero vector at zero.
            dRollQCorrected = 0.0;
            dPitchPCorrected = 0.0;

            // Available data based angles ensuring value present, apply installation
            // orientation after sensor convention correction 
            // Pitch_P ^
            // Roll_Q  ->
            double dPitchSensor = iDRF.GetBeaconLastSensorReadingPitch();
            double dPitchProfilingOffset = iDRF.GetRiserProfilingPitchOffset();
            double dRollSensor = iDRF.GetBeaconLastSensorReadingRoll();
            double dRollProfilingOffset = iDRF.GetRiserProfilingRollOffset();

            // All four values must be present; if even one is NaN, no partial correction is
            // applied and both outputs stay zero.
            if ((!double.IsNaN(dPitchSensor) && !double.IsNaN(dPitchProfilingOffset)) &&  // Use default initialised zero
                (!double.IsNaN(dRollSensor) && (!double.IsNaN(dRollProfilingOffset))))
            {
                // Removes the offsets captured during installation profiling. For example, a pitch
                // reading of 1.0 with offset 0.2 gives 0.8, and a roll reading of 0.5 with offset
                // 0.1 gives 0.4, before the sensor convention correction is applied in place.
                dPitchPCorrected = dPitchSensor - dPitchProfilingOffset;
                dRollQCorrected = dRollSensor - dRollProfilingOffset;
                CorrectRollPitchForIxmebexSensorConvention(ref dRollQCorrected, ref dPitchPCorrected);
            }

            // Rotate vector offset by installation orientation
            // Total rotation is orientation in install mode to riser + riser to bop + bop to seabed
            double dRotHyp = Math.Sqrt(dRollQCorrected * dRollQCorrected + dPitchPCorrected * dPitchPCorrected);
            // The vector is put into polar form. Atan2 takes pitch as y and roll as x and keeps
            // the quadrant, and for a zero vector it returns 0, so the output stays zero.
            double dRotAngle = Math.Atan2(dPitchPCorrected, dRollQCorrected);
            // The total rotation is the frame's profiled heading offset to the riser plus the
            // manager-wide riser-to-BOP offset, both in degrees.
            double dTotRotationAngleDeg = iDRF.GetRiserProfilingHeadingOffsetToRiser() + GetPhysicalRiserToBOPHeadingOffset();
            // Adding the degrees converted to radians rotates the vector counter-clockwise while
            // its length stays unchanged. For example, roll 1, pitch 0 and a total of 90 degrees
            // give an angle of 90 degrees, so pitch becomes 1 and roll becomes almost 0.
            dRotAngle += dTotRotationAngleDeg * Math.PI / 180.0;
            dPitchPCorrected = dRotHyp * Math.Sin(dRotAngle);
            dRollQCorrected = dRotHyp * Math.Cos(dRotAngle);
        }

        /// <summary>
        /// Calculate tilt for single beacon reference frame
        /// </summary>
        /// <param name="iDRF"></param>
        /// <returns></returns>
        public double CalculateTilt(IDeviceReferenceFrame iDRF)
        {
            // Unlike GetRotatedAndCorrectedPitchRoll, missing data gives NaN rather than zero, so
            // callers must test the result with double.IsNaN.
            double dTilt = double.NaN;
            // Available data based angles ensuring values present
            // Pitch_P ^
            // Roll_Q  ->
            double dPitchSensor = iDRF.GetBeaconLastSensorReadingPitch();
            double dPitchProfilingOffset = iDRF.GetRiserProfilingPitchOffset();
            double dRollSensor = iDRF.GetBeaconLastSensorReadingRoll();
            double dRollProfilingOffset = iDRF.GetRiserProfilingRollOffset();

            if ((!double.IsNaN(dPitchSensor) && !double.IsNaN(dPitchProfilingOffset)) &&  // Use default initialised zero
                (!double.IsNaN(dRollSensor) && (!double.IsNaN(dRollProfilingOffset))))
            {
                // Only the profiling offsets are removed here, with no heading rotation. Rotation
                // does not change the tilt magnitude.
                double dPitchP = dPitchSensor - dPitchProfilingOffset;
                double dRollQ = dRollSensor - dRollProfilingOffset;
                dTilt = CalculateTilt(ref dRollQ, ref dPitchP);
            }

            return dTilt;
        }

        /// <summary>
        /// Returns the magnitude of tilt of Z-Axis from vertical using the roll and pitch (degrees) from the beacon device.
        /// </summary>
        /// <param name="dRollDegrees"></param>
        /// <param name="dPitchDegrees"></param>
        /// <returns></returns>
        private double CalculateTilt(ref double dRollDegrees, ref double dPitchDegrees)
        {
            // Computes tilt as acos(sqrt(1 - sin²roll - sin²pitch)) and returns it in degrees. For
            // example, roll 3 and pitch 4 give 0.00274 + 0.00487 = 0.00761, sqrt(0.99239) =
            // 0.99619, and a tilt of about 5.0 degrees. The ref arguments are only read.
            double rollRad = dRollDegrees * Math.PI / 180.0;
            double sinRoll = Math.Sin(rollRad);

            double pitchRad = dPitchDegrees * Math.PI / 180.0;
            double sinPitch = Math.Sin(pitchRad);

            double temp = sinRoll * sinRoll + sinPitch * sinPitch;

            double cosTilt = 0.0;
            // When the squared sines sum above 1 (roll 60 and pitch 60 give 0.75 + 0.75 = 1.5),
            // the square root would be of a negative number. Forcing the cosine to 0 makes the
            // result exactly 90 degrees instead of NaN.
            if (temp > 1.0)
            {
                cosTilt = 0.0;  // Over-tilt
            }
            else
            {
                cosTilt = Math.Sqrt(1.0 - temp);
            }
            double tiltRad = Math.Acos(cosTilt);
            return 180.0 * tiltRad / Math.PI;
        }


        private void ProcessBeaconSensorObservation(IReadOnlyCollection<IDataItem> observations)
        {
            // Stores each item as the frame's latest observation of its kind. Items whose source
            // does not resolve to a device reference frame, or whose kind matches none of the five
            // interfaces, are skipped.
            foreach (IDataItem di in observations)
            {
                IPitchRollObs pr = di as IPitchRollObs;
                IDepthObs d = di as IDepthObs;
                ITemperatureObs t = di as ITemperatureObs;
                ISoundSpeedObs ss = di as ISoundSpeedObs;
                IPitchRollHeadingObs prh = di as IPitchRollHeadingObs;

                // SourceUID is cast with as, so a source of any other UID type becomes null before
                // the lookup.
                ReferenceFrameUID referenceFrameUID = di.SourceUID as ReferenceFrameUID;
                IDeviceReferenceFrame referenceFrame = GetReferenceFrame(referenceFrameUID) as IDeviceReferenceFrame;
                if (referenceFrame != null)
                {
                    // Only the first matching branch runs, so an item implementing several of
                    // these interfaces is stored under one kind only. Pitch/roll/heading is tested
                    // before pitch/roll, so an item that is both is kept as pitch/roll/heading.
                    if (t != null)
                    {
                        referenceFrame.LastBeaconTemperatureObservation = t;
                    }
                    else if (d != null)
                    {
                        referenceFrame.LastBeaconDepthObservation = d;
                    }
                    else if (ss != null)
                    {
                        referenceFrame.LastBeaconSoundSpeedObservation = ss;
                    }
                    else if (prh != null)
                    {
                        referenceFrame.LastBeaconPitchRollHeadingObservation = prh;
                    }
                    else if (pr != null)
                    {
                        referenceFrame.LastBeaconPitchRollObservation = pr;
                    }
                }
            }
        }

        /// <summary>
        /// Handles each quantity only if the observation requested it. A valid value is stored on
        /// the frame, announced while profiling covers this frame, and checked while profiling is
        /// running. An invalid value raises a MissingReferenceFrameData event naming the quantity.
        /// Afterwards one profiling log row is written, and any exception is logged and swallowed.
        /// </summary>
        private void ProcessBeaconSensorObs(IBeaconSensorObs beaconSensorObs)
        {
            try
            {
                // The frame is looked up once and shared by every block below, so all quantities
                // in one observation update the same frame.
                ReferenceFrameUID referenceFrameUID = beaconSensorObs.SourceUID as ReferenceFrameUID;
                IDeviceReferenceFrame referenceFrame = GetReferenceFrame(referenceFrameUID) as IDeviceReferenceFrame;

                // The stored value is set before the check call, so CheckBSMTemperature works on
                // the new reading; the sound speed and depth blocks follow the same order.
                if (beaconSensorObs.TemperatureRequested)
                {
                    if (beaconSensorObs.TemperatureValid)
                    {
                        double temperature = beaconSensorObs.Temperature;
                        referenceFrame.SetBeaconLastSensorReadingTemperature(temperature);

                        // This is the profiling gate repeated throughout. In interactive mode only
                        // frames given a node type are reported, while automatic mode reports
                        // every frame.
                        if ((GetRiserProfilingMode() == RiserProfilingMode.Riser_Profiling_Interactive && referenceFrame.GetRiserProfilingNodeType() != RiserProfilingNodeType.Unknown) ||
                             GetRiserProfilingMode() == RiserProfilingMode.Riser_Profiling_Automatic)
                        {
                            string msg = referenceFrame.GetName() + " : Temperature=" + temperature.ToString("F1");
                            m_Tracker.RaiseEvent(ReferenceFrameManagerEvents.ReferenceFrame, msg);
                        }

                        // Checks run in both interactive and automatic modes, even for frames
                        // without a node type, unlike the event gate above.
                        if (GetRiserProfilingMode() != RiserProfilingMode.Not_Started)
                        {
                            CheckBSMTemperature(referenceFrame);
                        }
                    }
                    else
                    {
                        // Raised without a value, only the frame name and the quantity label.
                        string msg = referenceFrame.GetName();
                        m_Tracker.RaiseEvent(ReferenceFrameManagerEvents.MissingReferenceFrameData, msg, "Temperature");
                    }
                }
                if (beaconSensorObs.SoundSpeedRequested)
                {
                    if (beaconSensorObs.SoundSpeedValid)
                    {
                        double dSoundSpeed = beaconSensorObs.SoundSpeed;
                        referenceFrame.SetBeaconLastSensorReadingSoundSpeed(dSoundSpeed);

                        if ((GetRiserProfilingMode() == RiserProfilingMode.Riser_Profiling_Interactive && referenceFrame.GetRiserProfilingNodeType() != RiserProfilingNodeType.Unknown) || 
                             GetRiserProfilingMode() == RiserProfilingMode.Riser_Profiling_Automatic)
                        {
                            string msg = referenceFrame.GetName() + " : SoundSpeed=" + dSoundSpeed.ToString("F1");
                            m_Tracker.RaiseEvent(ReferenceFrameManagerEvents.ReferenceFrame, msg);
                        }

                        if (GetRiserProfilingMode() != RiserProfilingMode.Not_Started)
                        {
                            CheckBSMSoundSpeed(referenceFrame);
                        }
                    }
                    else
                    {
                        string msg = referenceFrame.GetName();
                        m_Tracker.RaiseEvent(ReferenceFrameManagerEvents.MissingReferenceFrameData, msg, "Sound Speed");
                    }
                }
                if (beaconSensorObs.DepthRequested)
                {
                    if (beaconSensorObs.DepthValid)
                    {
                        double dDepth = beaconSensorObs.Depth;
                        referenceFrame.SetBeaconLastSensorReadingDepth(dDepth);

                        if ((GetRiserProfilingMode() == RiserProfilingMode.Riser_Profiling_Interactive && referenceFrame.GetRiserProfilingNodeType() != RiserProfilingNodeType.Unknown ) ||
                             GetRiserProfilingMode() == RiserProfilingMode.Riser_Profiling_Automatic)
                        {
                            string msg = referenceFrame.GetName() + " : Depth=" + dDepth.ToString("F1");
                            m_Tracker.RaiseEvent(ReferenceFrameManagerEvents.ReferenceFrame, msg);
                        }

                        if (GetRiserProfilingMode() != RiserProfilingMode.Not_Started)
                        {
                            CheckBSMDepth(referenceFrame);
                        }
                    }
                    else
                    {
                        string msg = referenceFrame.GetName();
                        m_Tracker.RaiseEvent(ReferenceFrameManagerEvents.MissingReferenceFrameData, msg, "Depth");
                    }
                }
                // Pitch and roll are handled only as a pair and must both be valid. Heading is
                // handled only inside this block, so a heading reading without pitch/roll is never
                // stored.
                if (beaconSensorObs.PitchRequested && beaconSensorObs.RollRequested)
                {
                    if (beaconSensorObs.PitchValid && beaconSensorObs.RollValid)
                    {
                        double dPitch = beaconSensorObs.Pitch;
                        double dRoll = beaconSensorObs.Roll;

                        // Set values, and log if necessary
                        // Compared as BaseUIDs as
                        // ReferenceFrameUID not transported between CTs and MTs
                        bool bIsBOPOrLFJ = false;

                        // While BOP-to-LFJ monitoring is on, a reading from the BOP or LFJ beacon
                        // is stored on that beacon and announced with a fixed BOP or LFJ label.
                        // The flag then keeps the generic store and the per-frame profiling
                        // message below from running for it.
                        if (GetBOPToLFJMonitoringEnabled())
                        {
                            IDeviceReferenceFrame bop = GetBOPBeacon();
                            IDeviceReferenceFrame lfj = GetLFJBeacon();

                            // Both sides are cast to BaseUID before comparing, for the reason
                            // given in the comment above. If one frame is both the BOP and LFJ
                            // beacon, both branches run.
                            if ((bop != null) && ((BaseUID)bop.GetUID() == (BaseUID)referenceFrameUID))
                            {
                                bIsBOPOrLFJ = true;
                                bop.SetBeaconLastSensorReadingPitchRoll(dPitch, dRoll);
                                string msg = "BOP : Pitch=" + dPitch.ToString("F3") + " Roll=" + dRoll.ToString("F3");
                                m_Tracker.RaiseEvent(ReferenceFrameManagerEvents.ReferenceFrame, msg);
                            }
                            if ((lfj != null) && ((BaseUID)lfj.GetUID() == (BaseUID)referenceFrameUID))
                            {
                                bIsBOPOrLFJ = true;
                                lfj.SetBeaconLastSensorReadingPitchRoll(dPitch, dRoll);
                                string msg = "LFJ : Pitch=" + dPitch.ToString("F3") + " Roll=" + dRoll.ToString("F3");
                                m_Tracker.RaiseEvent(ReferenceFrameManagerEvents.ReferenceFrame, msg);
                            }
                        }

                        // Any other frame stores its reading here, so pitch/roll is stored exactly
                        // once on the normal path before the tilt helpers read it.
                        if (!bIsBOPOrLFJ)
                        {
                            referenceFrame.SetBeaconLastSensorReadingPitchRoll(dPitch, dRoll);
                        }
 
                        // The heading is stored whenever it is requested and valid, whatever the
                        // profiling mode is.
                        if (beaconSensorObs.HeadingRequested && beaconSensorObs.HeadingValid)
                        {
                            referenceFrame.SetBeaconLastSensorReadingHeading(beaconSensorObs.Heading);
                        }

                        // Uses the same profiling gate as above, with BOP and LFJ readings left
                        // out since they were already announced with their own labels.
                        if (( (GetRiserProfilingMode() == RiserProfilingMode.Riser_Profiling_Interactive && referenceFrame.GetRiserProfilingNodeType() != RiserProfilingNodeType.Unknown) || 
                        GetRiserProfilingMode() == RiserProfilingMode.Riser_Profiling_Automatic ) && !bIsBOPOrLFJ )
                        {
                            referenceFrame.SetBeaconLastSensorReadingPitchRoll(dPitch, dRoll);

                            double dRollQCorrected = Double.NaN;
                            double dPitchPCorrected = Double.NaN;
                            GetRotatedAndCorrectedPitchRoll(referenceFrame, out dRollQCorrected, out dPitchPCorrected);
                            double dTilt = CalculateTilt(referenceFrame);
                            string msg = referenceFrame.GetName() + " : Pitch=" + dPitch.ToString("F3") + " Roll=" + dRoll.ToString("F3");
                            m_Tracker.RaiseEvent(ReferenceFrameManagerEvents.ReferenceFrame, msg);

                            // An invalid heading raises its own missing data event only inside
                            // this profiling branch. Outside profiling, an invalid heading is
                            // silently ignored.
                            if (beaconSensorObs.HeadingRequested)
                            {
                                if (beaconSensorObs.HeadingValid)
                                {
                                    double dHeading = beaconSensorObs.Heading;
                                    referenceFrame.SetBeaconLastSensorReadingHeading(dHeading);
                                    msg = referenceFrame.GetName() + " : Heading=" + dHeading.ToString("F1");
                                    m_Tracker.RaiseEvent(ReferenceFrameManagerEvents.ReferenceFrame, msg);
                                }
                                else
                                {
                                    string temp = referenceFrame.GetName();
                                    m_Tracker.RaiseEvent(ReferenceFrameManagerEvents.MissingReferenceFrameData, temp, "Heading");
                                }
                            }
                        }

                        // Runs after the new pitch/roll has been stored, so the riser and BSM
                        // angle checks see this observation's values.
                        if (GetRiserProfilingMode() != RiserProfilingMode.Not_Started)
                        {
                            CheckRiserAngle(referenceFrame);
                            CheckBSMAngle(referenceFrame);
                        }
                    }
                    else
                    {
                        // The missing data label names heading as well when it was requested,
                        // since a failed pitch/roll also leaves the heading unhandled.
                        if (beaconSensorObs.HeadingRequested)
                        {
                            string temp = referenceFrame.GetName();
                            m_Tracker.RaiseEvent(ReferenceFrameManagerEvents.MissingReferenceFrameData, temp, "Pitch/Roll/Heading");
                        }
                        else
                        {
                            string temp = referenceFrame.GetName();
                            m_Tracker.RaiseEvent(ReferenceFrameManagerEvents.MissingReferenceFrameData, temp, "Pitch/Roll");
                        }
                    }
                }

                // Writes one profiling row per observation while profiling covers this frame, even
                // if this observation carried no pitch/roll. The corrected and tilt values then
                // come from the frame's earlier stored readings.
                if (GetRiserProfilingMode() != RiserProfilingMode.Not_Started)
                {
                    if ((GetRiserProfilingMode() == RiserProfilingMode.Riser_Profiling_Interactive && referenceFrame.GetRiserProfilingNodeType() != RiserProfilingNodeType.Unknown) ||
                             GetRiserProfilingMode() == RiserProfilingMode.Riser_Profiling_Automatic)
                    {
                        // A manually entered depth replaces the sensor depth when it is enabled.
                        // Otherwise the last stored depth is used, which may come from an earlier
                        // observation.
                        bool manualDepth = referenceFrame.GetRiserProfilingManuaDepthEnabled();
                        double depth = 0.0;

                        if (manualDepth)
                        {
                            depth = referenceFrame.GetRiserProfilingManuaDepth();
                        }
                        else
                        {
                            depth = referenceFrame.GetBeaconLastSensorReadingDepth();
                        }

                        // Calculate vertical and total tilt angles
                        double dRollQCorrected = Double.NaN;
                        double dPitchPCorrected = Double.NaN;
                        // The corrected pitch/roll and tilt come from the frame's stored readings,
                        // but the raw pitch, roll and temperature in the row come straight from
                        // this observation.
                        GetRotatedAndCorrectedPitchRoll(referenceFrame, out dRollQCorrected, out dPitchPCorrected);
                        double dTilt = CalculateTilt(referenceFrame);

                        RPSLog.Log(beaconSensorObs.TimeStamp,
                            referenceFrame.GetName(),
                            depth,
                            beaconSensorObs.Pitch,
                            beaconSensorObs.Roll,
                            dPitchPCorrected,
                            dRollQCorrected,
                            dTilt,
                            beaconSensorObs.Temperature,
                            referenceFrame.GetRiserProfilingPitchOffset(),
                            referenceFrame.GetRiserProfilingRollOffset(),
                            GetPhysicalBOPHeading(),
                            GetPhysicalRiserToBOPHeadingOffset(),
                            referenceFrame.GetRiserProfilingHeadingOffsetToRiser());
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including one from a lookup that found no frame, is written to the
                // Windows event log and swallowed. Steps after the failing one are skipped for
                // this observation.
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// A valid collection is converted to a speed, standard deviation and direction, stored on
        /// the frame and announced while profiling covers the frame. An invalid one raises a
        /// missing data event. In either case a profiling row is logged from the values stored on
        /// the frame.
        /// </summary>
        private void ProcessWaterCurrentObs(IWaterCurrentObs iWaterCurrentObs)
        {
            try
            {
                ReferenceFrameUID referenceFrameUID = iWaterCurrentObs.SourceUID as ReferenceFrameUID;
                IDeviceReferenceFrame referenceFrame = GetReferenceFrame(referenceFrameUID) as IDeviceReferenceFrame;

                // Only a valid collection is resolved, so an invalid observation leaves the
                // frame's previously stored water current untouched.
                if (iWaterCurrentObs.WaterCurrentSensorDataCollection.Valid)
                {
                    if (( (GetRiserProfilingMode() == RiserProfilingMode.Riser_Profiling_Interactive && referenceFrame.GetRiserProfilingNodeType() != RiserProfilingNodeType.Unknown) ||
                        GetRiserProfilingMode() == RiserProfilingMode.Riser_Profiling_Automatic ) && GetRiserProfilingMode() != RiserProfilingMode.Not_Started)
                    {
                        double offsetSpeed, offsetStdDev;
                        double OffsetSignalAmplitude = 0;
                        double offsetDirection;
                        // The signal amplitude offset passed to the resolver is always 0 here. The
                        // returned status is stored with the results rather than tested, so a
                        // non-OK status still updates the frame.
                        AquadoppResolver.Status aquadoppstatus = AquadoppResolver.CalculateWaterCurrentFromBeamData(iWaterCurrentObs.WaterCurrentSensorDataCollection, OffsetSignalAmplitude, out offsetSpeed, out offsetStdDev, out offsetDirection);

                        // The raw collection is stored with the results, so the logging block
                        // below can read the per-entry values back from the frame.
                        referenceFrame.SetRiserProfilingWaterCurrent(offsetSpeed, offsetStdDev, offsetDirection, aquadoppstatus, iWaterCurrentObs.WaterCurrentSensorDataCollection);

                        // display bearing relative to bop
                        double dBearingVelocity360Rel = (referenceFrame.GetRiserProfilingHeadingOffsetToRiser() + GetPhysicalRiserToBOPHeadingOffset() - offsetDirection + 360) % 360;

                        // The bearing relative to the BOP is the frame's heading offset plus the
                        // riser-to-BOP offset minus the current direction, wrapped by adding 360
                        // and taking the remainder. For example, 30 + 10 - 70 + 360 = 330. The
                        // result stays in 0 to 360 only while offsets minus direction stay above
                        // -360, since the C# remainder keeps the sign.
                        string msg = referenceFrame.GetName() + " : WaterCurrent Speed=" + offsetSpeed.ToString("F0") + ", HeadingRelToBop=" + dBearingVelocity360Rel.ToString("F2");
                        m_Tracker.RaiseEvent(ReferenceFrameManagerEvents.ReferenceFrame, msg);
                    }
                }
                else // Failed Water Current
                {
                    string temp = referenceFrame.GetName();
                    m_Tracker.RaiseEvent(ReferenceFrameManagerEvents.MissingReferenceFrameData, temp, "Water Current");
                }

                // Logging reads back what is stored on the frame, so after an invalid observation
                // the row repeats the last stored water current under this observation's
                // timestamp.
                if (GetRiserProfilingMode() != RiserProfilingMode.Not_Started)
                {
                    if ((GetRiserProfilingMode() == RiserProfilingMode.Riser_Profiling_Interactive && referenceFrame.GetRiserProfilingNodeType() != RiserProfilingNodeType.Unknown) ||
                             GetRiserProfilingMode() == RiserProfilingMode.Riser_Profiling_Automatic)
                    {
                        // Depth is chosen the same way as for sensor observations: the manual
                        // value when enabled, otherwise the last stored sensor depth.
                        bool manualDepth = referenceFrame.GetRiserProfilingManuaDepthEnabled();
                        double depth = 0.0;

                        if (manualDepth)
                        {
                            depth = referenceFrame.GetRiserProfilingManuaDepth();
                        }
                        else
                        {
                            depth = referenceFrame.GetBeaconLastSensorReadingDepth();
                        }
                        double offsetSpeed = 0.0;
                        double offsetStdDev = 0.0;
                        double offsetDirection = 0.0;
                        WaterCurrentSensorDataCollection dataCollections = null;
                        AquadoppResolver.Status waterCurrentStatus = AquadoppResolver.Status.Good;
                        // The initial values are overwritten by the out parameters.
                        referenceFrame.GetRiserProfilingWaterCurrent(out offsetSpeed, out offsetStdDev, out offsetDirection, out waterCurrentStatus, out dataCollections);

                        // display bearing relative to bop
                        double dBearingVelocity360Rel = (referenceFrame.GetRiserProfilingHeadingOffsetToRiser() + GetPhysicalRiserToBOPHeadingOffset() - offsetDirection + 360) % 360;

                        // A row is written only when the stored collection has entries. The first
                        // three entries each give velocity, standard deviation and amplitude to
                        // the log.
                        if (dataCollections.Current != null)
                        {
                            RPSLog.Log(iWaterCurrentObs.TimeStamp,
                            referenceFrame.GetName(),
                            depth,
                            dataCollections.Current[0].Velocity,
                            dataCollections.Current[0].StdDev,
                            dataCollections.Current[0].Amplitude,
                            dataCollections.Current[1].Velocity,
                            dataCollections.Current[1].StdDev,
                            dataCollections.Current[1].Amplitude,
                            dataCollections.Current[2].Velocity,
                            dataCollections.Current[2].StdDev,
                            dataCollections.Current[2].Amplitude,
                            offsetSpeed,
                            dBearingVelocity360Rel, 
                            waterCurrentStatus,
                            GetPhysicalBOPHeading(),
                            GetPhysicalRiserToBOPHeadingOffset(),
                            referenceFrame.GetRiserProfilingHeadingOffsetToRiser()); 
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The same catch-all as for sensor observations: the exception is logged, and the
                // rest of this observation's handling is skipped.
                WindowsEvent.Log(e);
            }

        }

        private static readonly string NoFile = "«None»";

        public static readonly int MaxGroupInterrogates = 16;

        public static string s__AddAcousticDevicesToSameVesseTooltipMessage = "Cannot add a beacon and transceiver to the same vehicle";

        /// <summary>
        /// Sorts device reference frames in ascending order of the numeric value of their profiling
        /// node type.
        /// </summary>
        private class RiserProfilingNodeTypeComparer : IComparer<IDeviceReferenceFrame>
        {
            public int Compare(IDeviceReferenceFrame x, IDeviceReferenceFrame y)
            {
                // A null frame throws ArgumentException, so a list sorted with this comparer must
                // not contain nulls.
                if ((x == null) || (y == null))
                {
                    throw new ArgumentException();
                }

                // Frames of equal node type compare as 0. List.Sort is unstable, so their relative
                // order is not kept.
                if (x.GetRiserProfilingNodeType() < y.GetRiserProfilingNodeType())
                {
                    return -1;
                }
                if (x.GetRiserProfilingNodeType() > y.GetRiserProfilingNodeType())
                {
                    return 1;
                }
                return 0;
            }
        }

    }
}
