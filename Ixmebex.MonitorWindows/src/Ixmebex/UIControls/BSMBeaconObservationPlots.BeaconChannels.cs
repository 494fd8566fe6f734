/*
 * Maintains time-series plots for monitored beacons. Each beacon gets one channel per view port,
 * keyed by the string form of its UID, and every later update, alarm change and removal finds its
 * channel by that key. AddBeacon creates the channels and RemoveBeacon deletes them, and both
 * rebuild the legend afterwards. The Update methods append a point stamped with the common time
 * provider's time, then either zoom the selected graph to fit or slide its shared time axis to
 * keep the newest point in view. Tilt inputs come from pitch and roll: offsets are subtracted, the
 * pair is rescaled to a true tilt magnitude and then rotated by a heading offset.
 */
using Ixmebex;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;


namespace Ixmebex.UIControls
{
    public partial class BSMBeaconObservationPlots : BaseUserControl
    {

        #region Public functions - CBSMBeaconObservationPlots

        /// <summary>
        /// Creates only the channels that are missing for this frame's UID, so calling it again for
        /// a beacon already shown adds nothing. Each channel is built in its own try block, so a
        /// failure on one plot is logged and the rest are still created. iDRF comes from an
        /// as-cast; if the frame is not an IDeviceReferenceFrame, reading iDRF.Data throws inside
        /// each block and every channel is skipped with a log entry.
        /// </summary>
        private void AddBeacon(IReferenceFrame iReferenceFrame)
        {
            string strName = iReferenceFrame.GetName();
            ReferenceFrameUID uid = iReferenceFrame.GetUID();
            IDeviceReferenceFrame iDRF = iReferenceFrame as IDeviceReferenceFrame;

            // The UID string is both the channel's name and the key that GetChannel uses in every
            // other method here.
            if (m_ViewPortDepth.GetChannel(uid.ToString()) == null)
            {
                try
                {
                    // The key colour fills all three colour arguments, so a beacon looks the same
                    // in every plot. Depth passes 0 and the default operating depth, converted to
                    // display units, where the other channels pass their own fixed pairs.
                    GraphingChannelWithDateTime channelDepth = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Depth, true, true, true, false, true, uid.ToString(), 1.0f, iDRF.Data.KeyColor,
                        iDRF.Data.KeyColor, iDRF.Data.KeyColor, (float)1.5, GraphingChannelWithDateTime.Style.Markers, Orientation.Vertical, 2, false, 0, 0, m_XScaleDepth_DateTime,
                        m_YScaleDepth_Base10, m_TimeProvider.GetApproximateCommonTime().DateTime, new TimeSpan(), 0, //iDRF.GetTriggerDepthMetres() can be NAN 
                        DisplayUnits.ConvertInternalToDisplayValue(UnitType.Depth, m_dDefaultOperatingDepthMetres), false, true);
                    // Every channel gets the same RingBufferSize, set after construction and
                    // before it is added to its view port.
                    channelDepth.RingBufferSize = RINGBUFFERSIZE;
                    m_ViewPortDepth.AddChannel(channelDepth);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

            // Pitch, roll and PR heading are added together only when none of the three view ports
            // has a channel for this UID; if any one already has it, none of the three is added.
            // All three share m_XScalePitchRollHeading_DateTime, so moving that scale moves all
            // three plots.
            if (m_ViewPortPitch.GetChannel(uid.ToString()) == null && m_ViewPortRoll.GetChannel(uid.ToString()) == null && m_ViewPortPRHeading.GetChannel(uid.ToString()) == null)
            {

                try
                {
                    GraphingChannelWithDateTime channelPitch = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Pitch, true, true, true, false, true, uid.ToString(), 1.0f, iDRF.Data.KeyColor,
                        iDRF.Data.KeyColor, iDRF.Data.KeyColor, (float)1.5, GraphingChannelWithDateTime.Style.Markers, Orientation.Vertical, 2, false, 0, 0, m_XScalePitchRollHeading_DateTime,
                        m_YScalePitch_Base10, m_TimeProvider.GetApproximateCommonTime().DateTime, new TimeSpan(), -2, 4, false, true);
                    channelPitch.RingBufferSize = RINGBUFFERSIZE;
                    m_ViewPortPitch.AddChannel(channelPitch);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
                try
                {
                    GraphingChannelWithDateTime channelRoll = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Roll, true, true, true, false, true, uid.ToString(), 1.0f, iDRF.Data.KeyColor,
                        iDRF.Data.KeyColor, iDRF.Data.KeyColor, (float)1.5, GraphingChannelWithDateTime.Style.Markers, Orientation.Vertical, 2, false, 0, 0, m_XScalePitchRollHeading_DateTime,
                        m_YScaleRoll_Base10, m_TimeProvider.GetApproximateCommonTime().DateTime, new TimeSpan(), -2, 4, false, true);
                    channelRoll.RingBufferSize = RINGBUFFERSIZE;
                    m_ViewPortRoll.AddChannel(channelRoll);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
                try
                {
                    // This heading channel belongs to the pitch/roll group and uses
                    // m_YScalePRHeading_Base10. A second heading channel for the same beacon goes
                    // to m_ViewPortVector below, with the tilt scales.
                    GraphingChannelWithDateTime channelVector = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Heading, true, true, true, false, true, uid.ToString(), 1.0f, iDRF.Data.KeyColor,
                        iDRF.Data.KeyColor, iDRF.Data.KeyColor, (float)1.5, GraphingChannelWithDateTime.Style.Markers, Orientation.Vertical, 2, false, 0, 0, m_XScalePitchRollHeading_DateTime, 
                        m_YScalePRHeading_Base10, m_TimeProvider.GetApproximateCommonTime().DateTime, new TimeSpan(), 0, 360, false, true);
                    channelVector.RingBufferSize = RINGBUFFERSIZE;
                    m_ViewPortPRHeading.AddChannel(channelVector);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

            // Tilt and the tilt heading in m_ViewPortVector share m_XScaleTiltHeading_DateTime,
            // but each is checked and added on its own.
            if (m_ViewPortTilt.GetChannel(uid.ToString()) == null)
            {
                try
                {
                    GraphingChannelWithDateTime channelTilt = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Tilt, true, true, true, false, true, uid.ToString(), 1.0f, iDRF.Data.KeyColor,
                       iDRF.Data.KeyColor, iDRF.Data.KeyColor, (float)1.5, GraphingChannelWithDateTime.Style.Markers, Orientation.Vertical, 2, false, 0, 0, m_XScaleTiltHeading_DateTime,
                       m_YScaleTilt_Base10, m_TimeProvider.GetApproximateCommonTime().DateTime, new TimeSpan(), -2, 4, false, true);
                    channelTilt.RingBufferSize = RINGBUFFERSIZE;
                    m_ViewPortTilt.AddChannel(channelTilt);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }


            if (m_ViewPortVector.GetChannel(uid.ToString()) == null)
            {
                
                try
                {
                    GraphingChannelWithDateTime channelVector2 = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Heading, true, true, true, false, true, uid.ToString(), 1.0f, iDRF.Data.KeyColor,
                        iDRF.Data.KeyColor, iDRF.Data.KeyColor, (float)1.5, GraphingChannelWithDateTime.Style.Markers, Orientation.Vertical, 2, false, 0, 0, m_XScaleTiltHeading_DateTime, 
                        m_YScaleHeading_Base10, m_TimeProvider.GetApproximateCommonTime().DateTime, new TimeSpan(), 0, 360, false, true);
                    channelVector2.RingBufferSize = RINGBUFFERSIZE;
                    m_ViewPortVector.AddChannel(channelVector2);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

            if (m_ViewPortTemperature.GetChannel(uid.ToString()) == null)
            {

                try
                {

                    // Temperature limits are written in internal units and converted for display,
                    // in the same way as the sound speed channel below.
                    GraphingChannelWithDateTime channeltemperature = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Temperature, true, true, true, false, true, uid.ToString(), 1.0f, iDRF.Data.KeyColor,
                        iDRF.Data.KeyColor, iDRF.Data.KeyColor, (float)1.5, GraphingChannelWithDateTime.Style.Markers, Orientation.Vertical, 2, false, 0, 0, m_XScaleTemperature_DateTime, 
                        m_YScaleTemperature_Base10, m_TimeProvider.GetApproximateCommonTime().DateTime, new TimeSpan(), DisplayUnits.ConvertInternalToDisplayValue(UnitType.Temperature, -5), DisplayUnits.ConvertInternalToDisplayValue(UnitType.Temperature, 30), false, true);
                    channeltemperature.RingBufferSize = RINGBUFFERSIZE;
                    m_ViewPortTemperature.AddChannel(channeltemperature);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }


            if (m_ViewPortSoundSpeed.GetChannel(uid.ToString()) == null)
            {

                try
                {

                    GraphingChannelWithDateTime channelSoundSpeed = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.SoundSpeed, true, true, true, false, true, uid.ToString(), 1.0f, iDRF.Data.KeyColor,
                        iDRF.Data.KeyColor, iDRF.Data.KeyColor, (float)1.5, GraphingChannelWithDateTime.Style.Markers, Orientation.Vertical, 2, false, 0, 0, m_XScaleSoundSpeed_DateTime, 
                        m_YScaleSoundSpeed_Base10, m_TimeProvider.GetApproximateCommonTime().DateTime, new TimeSpan(), DisplayUnits.ConvertInternalToDisplayValue(UnitType.SoundSpeed, 1300), DisplayUnits.ConvertInternalToDisplayValue(UnitType.SoundSpeed, 300), false, true);
                    channelSoundSpeed.RingBufferSize = RINGBUFFERSIZE;
                    m_ViewPortSoundSpeed.AddChannel(channelSoundSpeed);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

            // The legend is rebuilt once, after all view ports are done, so it lists the beacon
            // even if some channels failed.
            PopulateLegend();
        }

        /// <summary>
        /// Deletes this UID's channels wherever they exist. Each one is looked up again by the UID
        /// string to get the channel's own UID for RemoveChannel. The removal runs in a single try
        /// block, so an exception partway leaves the later plots and the legend unchanged.
        /// </summary>
        private void RemoveBeacon(ReferenceFrameUID uid)
        {
            try
            {
                if (m_ViewPortDepth.GetChannel(uid.ToString()) != null)
                {
                    m_ViewPortDepth.RemoveChannel(m_ViewPortDepth.GetChannel(uid.ToString()).UID);
                }
                // Pitch, roll and PR heading are removed only when all three are present, and tilt
                // with tilt heading only when both are present. A group with any member missing is
                // left in place.
                if ((m_ViewPortPitch.GetChannel(uid.ToString()) != null) && (m_ViewPortRoll.GetChannel(uid.ToString()) != null) && (m_ViewPortPRHeading.GetChannel(uid.ToString()) != null))
                {
                    m_ViewPortPitch.RemoveChannel(m_ViewPortPitch.GetChannel(uid.ToString()).UID);
                    m_ViewPortRoll.RemoveChannel(m_ViewPortRoll.GetChannel(uid.ToString()).UID);
                    m_ViewPortPRHeading.RemoveChannel(m_ViewPortPRHeading.GetChannel(uid.ToString()).UID);
                }
                if ((m_ViewPortTilt.GetChannel(uid.ToString()) != null) && (m_ViewPortVector.GetChannel(uid.ToString()) != null))
                {
                    m_ViewPortTilt.RemoveChannel(m_ViewPortTilt.GetChannel(uid.ToString()).UID);
                    m_ViewPortVector.RemoveChannel(m_ViewPortVector.GetChannel(uid.ToString()).UID);
                }
                if (m_ViewPortTemperature.GetChannel(uid.ToString()) != null)
                {
                    m_ViewPortTemperature.RemoveChannel(m_ViewPortTemperature.GetChannel(uid.ToString()).UID);
                }
                if (m_ViewPortSoundSpeed.GetChannel(uid.ToString()) != null)
                {
                    m_ViewPortSoundSpeed.RemoveChannel(m_ViewPortSoundSpeed.GetChannel(uid.ToString()).UID);
                }
                PopulateLegend();

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Combines roll and pitch in degrees into one tilt in degrees: acos(sqrt(1 - sin²roll -
        /// sin²pitch)). The two locals hold sines, not radians. Example: roll 3 and pitch 4 give
        /// sines 0.0523 and 0.0698. Their squares sum to 0.0076, the square root is 0.9962 and the
        /// tilt is about 5.0 degrees.
        /// </summary>
        private double CalculateTilt(double dRollDegrees, double dPitchDegrees)
        {
            double dRollRadians = Math.Sin(dRollDegrees * Math.PI / 180);
            double dPitchRadians = Math.Sin(dPitchDegrees * Math.PI / 180);
            double sum = dRollRadians * dRollRadians + dPitchRadians * dPitchRadians;
            double sumsq;
            // When the squared sines add up to more than 1, the square root would be NaN. The
            // cosine is therefore clamped to 0 and the result is 90 degrees: roll 60 and pitch 60
            // give 0.75 + 0.75 = 1.5, hence 90.
            if (sum > 1.0)
            {
                sumsq = 0;
            }
            else
            {
                sumsq = Math.Sqrt(1.0 - sum);
            }
            return (180 * Math.Acos(sumsq) / Math.PI);
        }

        /// <summary>
        /// Produces the beacon's latest pitch and roll after offset correction and rotation into
        /// the riser-profiled orientation. Both outputs start at 0. If any reading or offset is
        /// NaN, the correction is skipped and the rotation runs on zeros, so the method returns 0
        /// and 0. An exception is logged and leaves whatever was last assigned.
        /// </summary>
        private void GetRotatedAndCorrectedPitchRoll(IDeviceReferenceFrame iDRF, out double dRollQCorrected, out double dPitchPCorrected)
        {
            dRollQCorrected = 0;
            dPitchPCorrected = 0;

            try
            {
                //Correction
                //Corrects the tilt input by the Offset defined for the beacon.
                //This corrected tiltis used for all the calculations on the tilt and heading

                double dPitchP = iDRF.GetBeaconLastSensorReadingPitch();
                double dPOffset = iDRF.GetRiserProfilingPitchOffset();
                double dRollQ = iDRF.GetBeaconLastSensorReadingRoll();
                double dQOffset = iDRF.GetRiserProfilingRollOffset();

                // The offsets are subtracted first, so
                // CorrectRollPitchForDataWellianSensorConvention rescales the offset-corrected
                // angles rather than the raw readings.
                if (!double.IsNaN(dPitchP) && !double.IsNaN(dPOffset) && !double.IsNaN(dRollQ) && !double.IsNaN(dQOffset))
                {
                    dPitchPCorrected = dPitchP - dPOffset;
                    dRollQCorrected = dRollQ - dQOffset;
                    CorrectRollPitchForDataWellianSensorConvention(ref dRollQCorrected, ref dPitchPCorrected);
                }

                //=========================================================================
                //Rotation
                //Finds the radial length r and angle Q
                //Calculates the Pitch and Roll from the IUTM at the Riser Profiled Orientation
                //The results are the Physcal Angles of the Tiltmeter IUTM with respect to the Tiltmeter Riser Profiled Orientation.

                double dMagnitude = (Math.Sqrt(dRollQCorrected * dRollQCorrected + dPitchPCorrected * dPitchPCorrected));
                // Atan2 takes pitch as y and roll as x. The angle is measured from the roll axis
                // towards the pitch axis, from minus pi to pi.
                double dAngleQ = Math.Atan2(dPitchPCorrected, dRollQCorrected); // angle q (radians)

                double dHeadingOffset = iDRF.GetRiserProfilingHeadingOffsetToRiser();
                // A missing heading offset counts as no rotation.
                if (double.IsNaN(dHeadingOffset))
                {
                    dHeadingOffset = 0;
                }

                // Adding the offset rotates the vector without changing its length. Example: roll
                // 3 and pitch 0 with a 90 degree offset give an angle of pi/2, which becomes pitch
                // 3 and roll about 0.
                dAngleQ = dAngleQ + (dHeadingOffset * Math.PI / 180);

                dPitchPCorrected = dMagnitude * Math.Sin(dAngleQ); //pitch corrected = P
                dRollQCorrected = dMagnitude * Math.Cos(dAngleQ);  //roll corrected = Q
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Applies the same offset correction, rescaling and rotation as
        /// GetRotatedAndCorrectedPitchRoll to the values passed in, and rewrites them in place. The
        /// values are never reset to 0. If an offset is NaN, the inputs go straight to the rotation
        /// without offset subtraction or rescaling. A NaN input stays NaN through the square root
        /// and Atan2.
        /// </summary>
        private void GetRotatedAndCorrectedPitchRollForHistory(IDeviceReferenceFrame iDRF, ref double dRollQCorrected, ref double dPitchPCorrected)
        {
            try
            {
                // Corrects the tilt input by the Offset defined for the beacon.
                // This corrected tiltis used for all the calculations on the tilt and heading
                double dPOffset = iDRF.GetRiserProfilingPitchOffset();
                double dQOffset = iDRF.GetRiserProfilingRollOffset();

                // The offsets are subtracted and the pair rescaled only when both inputs and both
                // offsets are numbers.
                if (!double.IsNaN(dRollQCorrected) && !double.IsNaN(dPOffset) && !double.IsNaN(dPitchPCorrected) && !double.IsNaN(dQOffset))
                {
                    dPitchPCorrected = dPitchPCorrected - dPOffset;
                    dRollQCorrected = dRollQCorrected - dQOffset;
                    CorrectRollPitchForDataWellianSensorConvention(ref dRollQCorrected, ref dPitchPCorrected);
                }

                //Rotation
                //Finds the radial length r and angle Q
                //Calculates the Pitch and Roll from the IUTM at the Riser Profiled Orientation
                //The results are the Physcal Angles of the Tiltmeter IUTM with respect to the Tiltmeter Riser Profiled Orientation.

                double dMagnitude = Math.Sqrt(dRollQCorrected * dRollQCorrected + dPitchPCorrected * dPitchPCorrected);
                double dAngleQ = Math.Atan2(dPitchPCorrected, dRollQCorrected); // angle q (radians)

                double dHeadOffset = iDRF.GetRiserProfilingHeadingOffsetToRiser();
                if (double.IsNaN(dHeadOffset))
                    dHeadOffset = 0;

                dAngleQ = dAngleQ + (dHeadOffset * Math.PI / 180);

                dPitchPCorrected = dMagnitude * Math.Sin(dAngleQ); //pitch corrected = P
                dRollQCorrected = dMagnitude * Math.Cos(dAngleQ);  //roll corrected = Q
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Turns the direction of the corrected roll/pitch vector into a heading in degrees, in [0,
        /// 360). Atan2 gives -180 to 180 from the roll axis. Adding 450 (360 plus 90) keeps the
        /// operand of % positive and shifts zero by 90 degrees. Examples: roll 1, pitch 0 gives 450
        /// % 360 = 90. Pitch 1 gives 180, roll -1 gives 270, and pitch -1 gives 360 % 360 = 0.
        /// </summary>
        private double GetTiltHeading(double dRollQCorrected, double dPitchPCorrected)
        {
            return (((Math.Atan2(dPitchPCorrected, dRollQCorrected)) * 180 / Math.PI) + 450) % 360; // angle q (degrees)
        }

        /// <summary>
        /// Keeps the direction of the roll/pitch vector but replaces its length with the tilt from
        /// the CalculateTilt formula, computed inline. Example: roll 30 and pitch 40 have length
        /// 50. Their sines, 0.5 and 0.643, give a tilt of about 54.5, so both angles are scaled by
        /// 1.09 to roughly 32.7 and 43.6. For small angles the factor is near 1: roll 3 and pitch 4
        /// stay close to 3 and 4.
        /// </summary>
        private void CorrectRollPitchForDataWellianSensorConvention(ref double dRollDegrees, ref double dPitchDegrees)
        {
            double dMagnitudeT = Math.Sqrt(dRollDegrees * dRollDegrees + dPitchDegrees * dPitchDegrees);
            double dRollRadians = Math.Sin(dRollDegrees * Math.PI / 180);
            double dPitchRadians = Math.Sin(dPitchDegrees * Math.PI / 180);
            double sum = dRollRadians * dRollRadians + dPitchRadians * dPitchRadians;
            double sumsq;
            // This uses the same clamp as CalculateTilt: squared sines above 1 give a tilt of 90
            // degrees.
            if (sum > 1.0)
            {
                sumsq = 0;
            }
            else
            {
                sumsq = Math.Sqrt(1.0 - sum);
            }
            double newTilt = 180 * Math.Acos(sumsq) / Math.PI;

            // A zero-length vector has no direction, and dividing by dMagnitudeT would give NaN,
            // so both angles are set to 0.
            if (dMagnitudeT > 0)
            {
                dRollDegrees = dRollDegrees * (newTilt / dMagnitudeT);
                dPitchDegrees = dPitchDegrees * (newTilt / dMagnitudeT);
            }
            else
            {
                dRollDegrees = 0;
                dPitchDegrees = 0;
            }
        }

        /// <summary>
        /// Copies the beacon's calibrated sound speed, offset by the manager's sound speed delta,
        /// into the channel's alarm thresholds. It returns silently when the beacon has no sound
        /// speed channel. iDRF is only read, never reassigned.
        /// </summary>
        private void UpdateSoundSpeedAlarmThresholds(ReferenceFrameUID uid, ref IDeviceReferenceFrame iDRF)
        {
            GraphingChannelWithDateTime channelSoundSpeed = m_ViewPortSoundSpeed.GetChannel(uid.ToString());
            if (channelSoundSpeed == null)
            {
                return;
            }
            channelSoundSpeed.AlarmThresholdLower = (float)(iDRF.GetBeaconSensorMonitoringCalibratedSoundSpeed() - m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaSoundSpeed());
            channelSoundSpeed.AlarmThresholdUpper = (float)(iDRF.GetBeaconSensorMonitoringCalibratedSoundSpeed() + m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaSoundSpeed());
        }

        /// <summary>
        /// Uses the sound speed pattern, with the calibrated temperature and the manager's
        /// temperature delta.
        /// </summary>
        private void UpdateTemperatureAlarmThresholds(ReferenceFrameUID uid, ref IDeviceReferenceFrame iDRF)
        {
            GraphingChannelWithDateTime channelTemperature = m_ViewPortTemperature.GetChannel(uid.ToString());
            if (channelTemperature == null)
            {
                return;
            }
            channelTemperature.AlarmThresholdLower = (float)(iDRF.GetBeaconSensorMonitoringCalibratedTemperature() - m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaTemperature());
            channelTemperature.AlarmThresholdUpper = (float)(iDRF.GetBeaconSensorMonitoringCalibratedTemperature() + m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaTemperature());
        }

        /// <summary>
        /// Tilt thresholds use the calibrated tilt, with GetBeaconSensorMonitoringDeltaAngle as the
        /// delta.
        /// </summary>
        private void UpdateTiltAlarmThresholds(ReferenceFrameUID uid, ref IDeviceReferenceFrame iDRF)
        {
            GraphingChannelWithDateTime channelTilt = m_ViewPortTilt.GetChannel(uid.ToString());
            if (channelTilt == null)
            {
                return;
            }
            channelTilt.AlarmThresholdLower = (float)(iDRF.GetBeaconSensorMonitoringCalibratedTilt() - m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaAngle());
            channelTilt.AlarmThresholdUpper = (float)(iDRF.GetBeaconSensorMonitoringCalibratedTilt() + m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaAngle());
        }

        /// <summary>
        /// The depth band runs from calibrated depth minus delta to calibrated depth plus delta.
        /// For example, a calibrated 1200 with a delta of 5 gives lower 1195 and upper 1205.
        /// </summary>
        private void UpdateDepthAlarmThresholds(ReferenceFrameUID uid, ref IDeviceReferenceFrame iDRF)
        {
            GraphingChannelWithDateTime channelDepth = m_ViewPortDepth.GetChannel(uid.ToString());
            if (channelDepth == null)
            {
                return;
            }
            channelDepth.AlarmThresholdLower = (float)(iDRF.GetBeaconSensorMonitoringCalibratedDepth() - m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaDepth());
            channelDepth.AlarmThresholdUpper = (float)(iDRF.GetBeaconSensorMonitoringCalibratedDepth() + m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaDepth());
        }

        /// <summary>
        /// Sets whether the sound speed band is drawn and refreshes its thresholds in the same
        /// call, so turning the band on shows current calibrated values rather than stale ones. The
        /// arithmetic matches UpdateSoundSpeedAlarmThresholds.
        /// </summary>
        private void UpdateSoundSpeedAlarmVisibility(ReferenceFrameUID uid, ref IDeviceReferenceFrame iDRF, bool bVisible)
        {
            GraphingChannelWithDateTime channelSoundSpeed = m_ViewPortSoundSpeed.GetChannel(uid.ToString());
            if (channelSoundSpeed == null)
            {
                return;
            }
            channelSoundSpeed.AlarmThresholdsVisible = bVisible;
            channelSoundSpeed.AlarmThresholdLower = (float)(iDRF.GetBeaconSensorMonitoringCalibratedSoundSpeed() - m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaSoundSpeed());
            channelSoundSpeed.AlarmThresholdUpper = (float)(iDRF.GetBeaconSensorMonitoringCalibratedSoundSpeed() + m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaSoundSpeed());

        }

        /// <summary>
        /// Sets temperature band visibility and refreshes its thresholds, with the same arithmetic
        /// as UpdateTemperatureAlarmThresholds.
        /// </summary>
        private void UpdateTemperatureAlarmVisibility(ReferenceFrameUID uid, ref IDeviceReferenceFrame iDRF, bool bVisible)
        {
            GraphingChannelWithDateTime channelTemperature = m_ViewPortTemperature.GetChannel(uid.ToString());
            if (channelTemperature == null)
            {
                return;
            }
            channelTemperature.AlarmThresholdsVisible = bVisible;
            channelTemperature.AlarmThresholdLower = (float)(iDRF.GetBeaconSensorMonitoringCalibratedTemperature() - m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaTemperature());
            channelTemperature.AlarmThresholdUpper = (float)(iDRF.GetBeaconSensorMonitoringCalibratedTemperature() + m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaTemperature());
        }

        /// <summary>
        /// Sets tilt band visibility and refreshes its thresholds from the calibrated tilt and the
        /// angle delta.
        /// </summary>
        private void UpdateTiltAlarmVisibility(ReferenceFrameUID uid, ref IDeviceReferenceFrame iDRF, bool bVisible)
        {
            GraphingChannelWithDateTime channelTilt = m_ViewPortTilt.GetChannel(uid.ToString());
            if (channelTilt == null)
            {
                return;
            }
            channelTilt.AlarmThresholdsVisible = bVisible;
            channelTilt.AlarmThresholdLower = (float)(iDRF.GetBeaconSensorMonitoringCalibratedTilt() - m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaAngle());
            channelTilt.AlarmThresholdUpper = (float)(iDRF.GetBeaconSensorMonitoringCalibratedTilt() + m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaAngle());
        }

        /// <summary>
        /// Sets depth band visibility and refreshes the band as calibrated depth minus and plus the
        /// depth delta.
        /// </summary>
        private void UpdateDepthAlarmVisibility(ReferenceFrameUID uid, ref IDeviceReferenceFrame iDRF, bool bVisible)
        {
            GraphingChannelWithDateTime channelDepth = m_ViewPortDepth.GetChannel(uid.ToString());
            if (channelDepth == null)
            {
                return;
            }
            channelDepth.AlarmThresholdsVisible = bVisible;
            channelDepth.AlarmThresholdLower = (float)(iDRF.GetBeaconSensorMonitoringCalibratedDepth() - m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaDepth());
            channelDepth.AlarmThresholdUpper = (float)(iDRF.GetBeaconSensorMonitoringCalibratedDepth() + m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaDepth());
        }

        #endregion Public functions - CBSMBeaconObservationPlots

        #region Graph value functions

        /// <summary>
        /// Appends one pitch point stamped with the common time provider's current time. It returns
        /// without plotting if the beacon has no pitch channel. The value is plotted as given, with
        /// no unit conversion and no NaN check.
        /// </summary>
        private void UpdatePitch(ReferenceFrameUID uid, double pitch)
        {
            try
            {
                GraphingChannelWithDateTime channelPitch = m_ViewPortPitch.GetChannel(uid.ToString());
                if (channelPitch == null)
                {
                    return;
                }

                GraphingChannelItemWithDateTime graphingChannelItemPitch = new GraphingChannelItemWithDateTime(uid, "", m_TimeProvider.GetApproximateCommonTime().DateTime, pitch, "");
                channelPitch.Add(graphingChannelItemPitch);

                // The axis moves only while the pitch/roll/heading graph is selected. Points still
                // build up in the channel while it is hidden.
                if (m_bPitchRollHeadingGraphSelected)
                {
                    if (m_bZoomToFit)
                    {
                        m_ViewPortPitch.ZoomToFit(true, m_bZoomToFit);
                    }
                    else
                    {
                        // Pins the right edge near now: the start is set 97% of the current span
                        // before the present time, leaving 3% as margin. With a 10 minute span the
                        // start becomes now minus 9.7 minutes, so the newest point sits 18 seconds
                        // from the right edge. The handler is then called directly with null
                        // arguments.
                        m_XScalePitchRollHeading_DateTime.StartUnits = m_TimeProvider.GetApproximateCommonTime().DateTime - System.TimeSpan.FromMilliseconds(m_XScalePitchRollHeading_DateTime.SpanUnits.TotalMilliseconds * 0.97);
                        m_XScalePitchRollHeading_DateTime_ScaleChangedEvent(this, null);
                    }
                } 
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Follows the same flow as UpdatePitch for roll. Because the x-scale is shared, a roll
        /// update also scrolls the pitch and heading plots, but ZoomToFit here rezooms only the
        /// roll view port.
        /// </summary>
        private void UpdateRoll(ReferenceFrameUID uid, double roll)
        {
            try
            {
                GraphingChannelWithDateTime channelRoll = m_ViewPortRoll.GetChannel(uid.ToString());
                if (channelRoll == null)
                {
                    return;
                }

                GraphingChannelItemWithDateTime graphingChannelItemRoll = new GraphingChannelItemWithDateTime(uid, "", m_TimeProvider.GetApproximateCommonTime().DateTime, roll, "");
                channelRoll.Add(graphingChannelItemRoll);

                if (m_bPitchRollHeadingGraphSelected)
                {
                    if (m_bZoomToFit)
                    {
                        m_ViewPortRoll.ZoomToFit(true, m_bZoomToFit);
                    }
                    else
                    {
                        m_XScalePitchRollHeading_DateTime.StartUnits = m_TimeProvider.GetApproximateCommonTime().DateTime - System.TimeSpan.FromMilliseconds(m_XScalePitchRollHeading_DateTime.SpanUnits.TotalMilliseconds * 0.97);
                        m_XScalePitchRollHeading_DateTime_ScaleChangedEvent(this, null);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Appends a heading point to the pitch/roll group. The item is built before the check, but
        /// a NaN heading is neither added nor allowed to move the axis.
        /// </summary>
        private void UpdatePRHeading(ReferenceFrameUID uid, double heading)
        {
            try
            {
                GraphingChannelWithDateTime channelPRHeading = m_ViewPortPRHeading.GetChannel(uid.ToString());
                if (channelPRHeading == null)
                {
                    return;
                }

                GraphingChannelItemWithDateTime graphingChannelItemHeading = new GraphingChannelItemWithDateTime(uid, "", m_TimeProvider.GetApproximateCommonTime().DateTime, heading, "");
                    
                if (!double.IsNaN(heading))
                {
                    channelPRHeading.Add(graphingChannelItemHeading);

                    if (m_bPitchRollHeadingGraphSelected)
                    {
                        // Zoom-to-fit rezooms all three view ports of the group, so a heading
                        // update brings pitch and roll into range too.
                        if (m_bZoomToFit)
                        {
                            m_ViewPortPRHeading.ZoomToFit(true, m_bZoomToFit);
                            m_ViewPortRoll.ZoomToFit(true, m_bZoomToFit);
                            m_ViewPortPitch.ZoomToFit(true, m_bZoomToFit);
                        }
                        else
                        {
                            m_XScalePitchRollHeading_DateTime.StartUnits = m_TimeProvider.GetApproximateCommonTime().DateTime - System.TimeSpan.FromMilliseconds(m_XScalePitchRollHeading_DateTime.SpanUnits.TotalMilliseconds * 0.97);
                            m_XScalePitchRollHeading_DateTime_ScaleChangedEvent(this, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Appends the given tilt to the tilt plot. When the tilt/heading graph is selected, it
        /// zooms or scrolls m_XScaleTiltHeading_DateTime, which also moves the tilt heading plot.
        /// </summary>
        private void UpdateTilt(ReferenceFrameUID uid, double tilt)
        {
            try
            {
                GraphingChannelWithDateTime channelTilt = m_ViewPortTilt.GetChannel(uid.ToString());
                if (channelTilt == null)
                {
                    return;
                }

                GraphingChannelItemWithDateTime graphingChannelItemTilt = new GraphingChannelItemWithDateTime(uid, "", m_TimeProvider.GetApproximateCommonTime().DateTime, tilt, "");
                channelTilt.Add(graphingChannelItemTilt);

                if (m_bTiltHeadingGraphSelected)
                {
                    if (m_bZoomToFit)
                    {
                        m_ViewPortTilt.ZoomToFit(true, m_bZoomToFit);
                    }
                    else
                    {
                        // Uses the same 97% placement as the pitch/roll plots, on the tilt
                        // x-scale.
                        m_XScaleTiltHeading_DateTime.StartUnits = m_TimeProvider.GetApproximateCommonTime().DateTime - System.TimeSpan.FromMilliseconds(m_XScaleTiltHeading_DateTime.SpanUnits.TotalMilliseconds * 0.97);
                        m_XScaleTiltHeading_DateTime_ScaleChangedEvent(this, null);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Feeds the heading channel in m_ViewPortVector, which uses the tilt x-scale rather than
        /// the pitch/roll one. Unlike UpdatePRHeading, it adds NaN values as given.
        /// </summary>
        private void UpdateTiltHeading(ReferenceFrameUID uid, double heading)
        {
            try
            {
                GraphingChannelWithDateTime channelTiltHeading = m_ViewPortVector.GetChannel(uid.ToString());
                if (channelTiltHeading == null)
                {
                    return;
                }

                GraphingChannelItemWithDateTime graphingChannelItemHeading = new GraphingChannelItemWithDateTime(uid, "", m_TimeProvider.GetApproximateCommonTime().DateTime, heading, "");
                channelTiltHeading.Add(graphingChannelItemHeading);

                if (m_bTiltHeadingGraphSelected)
                {
                    if (m_bZoomToFit)
                    {
                        m_ViewPortVector.ZoomToFit(true, m_bZoomToFit);
                    }
                    else
                    {
                        m_XScaleTiltHeading_DateTime.StartUnits = m_TimeProvider.GetApproximateCommonTime().DateTime - System.TimeSpan.FromMilliseconds(m_XScaleTiltHeading_DateTime.SpanUnits.TotalMilliseconds * 0.97);
                        m_XScaleTiltHeading_DateTime_ScaleChangedEvent(this, null);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Depth is the only value converted with DisplayUnits before plotting. The depth channel's
        /// axis values were also converted when AddBeacon created it.
        /// </summary>
        private void UpdateDepth(ReferenceFrameUID uid, double depth)
        {
            try
            {
                GraphingChannelWithDateTime channelDepth = m_ViewPortDepth.GetChannel(uid.ToString());
                if (channelDepth == null)
                {
                    return;
                }

                GraphingChannelItemWithDateTime graphingChannelItemDepth = new GraphingChannelItemWithDateTime(uid, "", m_TimeProvider.GetApproximateCommonTime().DateTime, DisplayUnits.ConvertInternalToDisplayValue(UnitType.Depth, depth), "");
                channelDepth.Add(graphingChannelItemDepth);

                // The depth x-scale belongs to this plot alone, so scrolling here moves no other
                // graph.
                if (m_bDepthGraphSelected)
                {
                    if (m_bZoomToFit)
                    {
                        m_ViewPortDepth.ZoomToFit(true, m_bZoomToFit);
                    }
                    else
                    {
                        // Uses the same 97% placement as the other plots, keeping the newest depth
                        // point just inside the right edge.
                        m_XScaleDepth_DateTime.StartUnits = m_TimeProvider.GetApproximateCommonTime().DateTime - System.TimeSpan.FromMilliseconds(m_XScaleDepth_DateTime.SpanUnits.TotalMilliseconds * 0.97);
                        m_XScaleDepth_DateTime_ScaleChangedEvent(this, null);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion Graph value functions
    }
}
