/*
 * Keeps the reference-frame manager's monitoring settings and turns threshold breaches into raised
 * or cleared alarms. Defaults are set in RFMData first. Beacon drift alarms (depth, angle,
 * temperature, sound speed) and the riser profiling alarm are tracked per device frame through a
 * set flag on that frame. The two BOP-to-LFJ alarms keep their flags in RFMData and are raised
 * against the BOP beacon's UID. Every raise or clear checks its flag first, so repeated calls do
 * nothing until the state changes, and all but the WithoutTransaction variants then fire a
 * RemoteNodes change event. The trigonometric helpers turn pitch and roll pairs into differential
 * tilt, azimuth and corrected tilt, and the settings are finally written as attributes of one
 * MonitoringData XML element.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Drawing;

using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.NTracker;

using Ixmebex.Acoustics;
using Ixmebex.AlarmModel;
using Ixmebex.Communication;
using Ixmebex.Filters;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.NReferenceFrame
{
    //-----------------------------------------------------------------------------
    //-- This class implements a manager for all of the system's reference frames
    //-----------------------------------------------------------------------------
    public partial class ReferenceFrameManager : IArchive, IReferenceFrameManager
    {
        //-- > Begin: Private monitoring methods
        //-- >> Misc. overrides

        //----------------------------------------------------------------------
        protected void InitializeRFMToDefaultValues()
        {
            //-- Initialize to defaults.
            RFMData.BOPToLFJMonitoringEnabled                    = false;
            // The warning threshold starts below the critical one (0.5° against 1.0°). Both
            // threshold checks start disabled with their alarms clear, and the overall BOP-to-LFJ
            // monitoring switch is also off.
            RFMData.BOPToLFJWarningThresholdAngle                = 0.5;
            RFMData.BOPToLFJWarningThresholdEnabled              = false;
            RFMData.BOPToLFJWarningAlarmSet                      = false;
            RFMData.BOPToLFJCriticalThresholdAngle               = 1.0;
            RFMData.BOPToLFJCriticalThresholdEnabled             = false;
            RFMData.BOPToLFJCriticalAlarmSet                     = false;
            // NaN marks tilt and azimuth as not yet computed. If a BOP-to-LFJ alarm is raised
            // before a value is stored, its message shows NaN followed by the degree sign instead
            // of a number.
            RFMData.BOPToLFJDifferentialTilt                     = Double.NaN;
            RFMData.AbsoluteBOPToLFJAzimuth                      = Double.NaN;
            // Both status fields start Normal, matching the cleared alarm flags above.
            RFMData.BOPToLFJWarningDifferentialTiltStatus        = DifferentialTiltStatus.Normal;
            RFMData.BOPToLFJCriticalDifferentialTiltStatus       = DifferentialTiltStatus.Normal;
            // With NotSet, CheckGyroCompattsHaveBSMEnabled raises its alarm for every gyro beacon,
            // because only Automatic mode can clear it.
            RFMData.RiserProfilingMode                           = RiserProfilingMode.NotSet;
            // Timing values are in seconds: the 7200 s repeat period is two hours and the 600 s
            // separation interval is ten minutes.
            RFMData.RiserProfilingAutomaticRepeatPeriodSeconds   = 7200.0;
            RFMData.RiserProfilingSeparationIntervalSeconds      = 600.0;
            RFMData.RiserProfilingMaxRetries                     = 3;
            // The 0.6° threshold is what the riser profiling angle alarm shows, to three decimals;
            // its enable flag starts off.
            RFMData.RiserProfilingThresholdAngle                 = 0.6;
            RFMData.RiserProfilingThresholdEnabled               = false;
            RFMData.RiserProfilingFastCollectionMode             = false;
            RFMData.RiserProfilingADOPAveragingSamples           = 100;
            // The two mm/s limits are held as numbers here but written to XML through int casts by
            // SaveXMLMonitoringExtensions.
            RFMData.RiserProfilingADOP_SDLimit_mm_s              = 250.0;
            RFMData.RiserProfilingADOP_MaxBeamVelocityDiff_mm_s  = 50.0;
            RFMData.PhysicalBOPHeading                           = 0.0;
            RFMData.PhysicalRiserToBOPHeadingOffset              = 0.0;
            RFMData.BeaconSensorMonitoringEnabled                = false;
            // Per-quantity drift limits are 5 m depth, 1° angle, 2° temperature and 5 m/s sound
            // speed, matching the units the raise methods append. Each limit has its own enable
            // flag below, all off, as is the master switch above.
            RFMData.BeaconSensorMonitoringDeltaDepth             = 5.0;
            RFMData.BeaconSensorMonitoringDeltaAngle             = 1.0;
            RFMData.BeaconSensorMonitoringDeltaTemperature       = 2.0;
            RFMData.BeaconSensorMonitoringDeltaSoundSpeed        = 5.0;
            RFMData.BeaconSensorMonitoringDeltaDepthEnabled      = false;
            RFMData.BeaconSensorMonitoringDeltaAngleEnabled      = false;
            RFMData.BeaconSensorMonitoringDeltaTemperatureEnabled = false;
            RFMData.BeaconSensorMonitoringDeltaSoundSpeedEnabled = false;

            // The editor backdrop is reset to no image and a zero offset;
            // SaveXMLMonitoringExtensions does not write these three fields.
            RFMData.EditorDataBackdropAsString           = "";
            RFMData.EditorDataBackdropFileName           = "";
            RFMData.EditorDataBackdropOffset             = new PointF(0, 0);
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void RaiseBeaconSensorMonitoringAngleAlarm(IDeviceReferenceFrame iDRF)
        {
            // A null frame is ignored. The frame's own alarm-set flag makes this method
            // idempotent: once the alarm is raised, later calls return without re-raising it or
            // firing another change event until the matching clear resets the flag.
            if (iDRF != null)
            {
                if (iDRF.GetBeaconSensorMonitoringAngleAlarmSet() == false)
                {
                    List<string> alParams = new List<string>();

                    // The riser profiling offsets are subtracted from the last accepted pitch and
                    // roll, so tilt is measured from the offsets rather than from level. For
                    // example, a pitch of 2.0° with an offset of 0.5° gives 1.5°.
                    double dRiserProfilingPitchOffset = iDRF.GetRiserProfilingPitchOffset();
                    double dRiserProfilingRollOffset  = iDRF.GetRiserProfilingRollOffset();

                    //-- Beacon's last accepted reading tilt compensated
                    double dBeaconPitch = (iDRF.GetBeaconLastSensorReadingPitch() - dRiserProfilingPitchOffset);
                    double dBeaconRoll  = (iDRF.GetBeaconLastSensorReadingRoll()  - dRiserProfilingRollOffset);

                    //-- Correct convention to Ixmebex's
                    CorrectRollPitchForIxmebexSensorConvention(ref dBeaconRoll, ref dBeaconPitch);

                    // Tilt magnitude is the root of the sum of squares of the corrected angles.
                    // Roll 0.8° and pitch 1.5° give sqrt(0.64 + 2.25) = 1.70°, which the
                    // convention correction barely changes at such small angles.
                    double dDifferentialTilt = Math.Sqrt(dBeaconRoll * dBeaconRoll + dBeaconPitch * dBeaconPitch);

                    // The limit and current tilt are shown with two decimals and a degree sign, so
                    // 1.0 becomes "1.00°".
                    string sAlarm  = GetBeaconSensorMonitoringDeltaAngle().ToString("F2") + "°";
                    string sBState = dDifferentialTilt.ToString("F2") + "°";

                    // The name, limit and measured value are added as one three-value block and
                    // then repeated, giving six parameters. The depth, temperature and sound speed
                    // alarms use the same doubled layout, so any change to the block must be made
                    // in both copies.
                    alParams.Add(iDRF.GetName());
                    alParams.Add(sAlarm);
                    alParams.Add(sBState);

                    alParams.Add(iDRF.GetName());
                    alParams.Add(sAlarm);
                    alParams.Add(sBState);

                    // The flag is set only after the alarm is raised, and the change event fires
                    // last, so listeners see the frame already marked as in alarm.
                    iDRF.RaiseAlarm(eTrackerAlarms.beaconSensorMonitoringAngle, eSeverity.High, alParams, null);
                    iDRF.SetBeaconSensorMonitoringAngleAlarmSet(true);

                    ReferenceFrameManagerChangedEventArgs eSingle = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RemoteNodes);
                    FireReferenceFrameManagerChanged(eSingle, false);
                }
            }
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void ClearBeaconSensorMonitoringAngleAlarm(IDeviceReferenceFrame iDRF)
        {
            if (iDRF != null)
            {
                // Clearing acts only when the flag is set, so clearing an alarm that was never
                // raised does nothing and fires no event.
                if (iDRF.GetBeaconSensorMonitoringAngleAlarmSet() == true)
                {
                    iDRF.ClearAlarm(eTrackerAlarms.beaconSensorMonitoringAngle);
                    iDRF.SetBeaconSensorMonitoringAngleAlarmSet(false);

                    ReferenceFrameManagerChangedEventArgs eSingle = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RemoteNodes);
                    FireReferenceFrameManagerChanged(eSingle, false);
                }
            }
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void ClearBeaconSensorMonitoringAngleAlarmWithoutTransaction(IDeviceReferenceFrame iDRF)
        {
            // Clears the alarm and the flag exactly as the method above does, but fires no change
            // event, so listeners are not notified of this change.
            if (iDRF != null)
            {
                if (iDRF.GetBeaconSensorMonitoringAngleAlarmSet() == true)
                {
                    iDRF.ClearAlarm(eTrackerAlarms.beaconSensorMonitoringAngle);
                    iDRF.SetBeaconSensorMonitoringAngleAlarmSet(false);
                }
            }
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void RaiseBeaconSensorMonitoringDepthAlarm(IDeviceReferenceFrame iDRF)
        {
            if (iDRF != null)
            {
                // The depth alarm follows the angle alarm's pattern: a null frame or an
                // already-set flag makes the call a no-op.
                if (iDRF.GetBeaconSensorMonitoringDepthAlarmSet() == false)
                {
                    List<string> alParams = new List<string>();

                    // Values carry an "m" suffix and two decimals. The reported state is the raw
                    // last depth reading, not a difference, so a limit of 5 and a depth of 152.3
                    // give "5.00m" and "152.30m".
                    string sAlarm  = GetBeaconSensorMonitoringDeltaDepth().ToString("F2") + "m";
                    string sBState = iDRF.GetBeaconLastSensorReadingDepth().ToString("F2") + "m";

                    alParams.Add(iDRF.GetName());
                    alParams.Add(sAlarm);
                    alParams.Add(sBState);

                    alParams.Add(iDRF.GetName());
                    alParams.Add(sAlarm);
                    alParams.Add(sBState);

                    iDRF.RaiseAlarm(eTrackerAlarms.beaconSensorMonitoringDepth, eSeverity.High, alParams, null);
                    // The flag is set after raising, and it is what blocks later calls until
                    // ClearBeaconSensorMonitoringDepthAlarm resets it.
                    iDRF.SetBeaconSensorMonitoringDepthAlarmSet(true);

                    ReferenceFrameManagerChangedEventArgs eSingle = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RemoteNodes);
                    FireReferenceFrameManagerChanged(eSingle, false);
                }
            }
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void ClearBeaconSensorMonitoringDepthAlarm(IDeviceReferenceFrame iDRF)
        {
            if (iDRF != null)
            {
                // This does nothing unless the depth flag is set; on clearing, it resets the flag
                // and notifies listeners.
                if (iDRF.GetBeaconSensorMonitoringDepthAlarmSet() == true)
                {
                    iDRF.ClearAlarm(eTrackerAlarms.beaconSensorMonitoringDepth);
                    iDRF.SetBeaconSensorMonitoringDepthAlarmSet(false);

                    ReferenceFrameManagerChangedEventArgs eSingle = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RemoteNodes);
                    FireReferenceFrameManagerChanged(eSingle, false);
                }
            }
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void ClearBeaconSensorMonitoringDepthAlarmWithoutTransaction(IDeviceReferenceFrame iDRF)
        {
            if (iDRF != null)
            {
                // Same clear as above, without firing the RemoteNodes change event.
                if (iDRF.GetBeaconSensorMonitoringDepthAlarmSet() == true)
                {
                    iDRF.ClearAlarm(eTrackerAlarms.beaconSensorMonitoringDepth);
                    iDRF.SetBeaconSensorMonitoringDepthAlarmSet(false);
                }
            }
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void RaiseBeaconSensorMonitoringTemperatureAlarm(IDeviceReferenceFrame iDRF)
        {
            if (iDRF != null)
            {
                // The temperature alarm follows the same pattern as the depth alarm; both its
                // limit and its last reading are suffixed with a degree sign.
                if (iDRF.GetBeaconSensorMonitoringTemperatureAlarmSet() == false)
                {
                    List<string> alParams = new List<string>();

                    // With the default limit of 2.0 and a reading of 4.25, the parameters read
                    // "2.00°" and "4.25°".
                    string sAlarm  = GetBeaconSensorMonitoringDeltaTemperature().ToString("F2") + "°";
                    string sBState = iDRF.GetBeaconLastSensorReadingTemperature().ToString("F2") + "°";

                    alParams.Add(iDRF.GetName());
                    alParams.Add(sAlarm);
                    alParams.Add(sBState);

                    alParams.Add(iDRF.GetName());
                    alParams.Add(sAlarm);
                    alParams.Add(sBState);

                    iDRF.RaiseAlarm(eTrackerAlarms.beaconSensorMonitoringTemperature, eSeverity.High, alParams, null);
                    iDRF.SetBeaconSensorMonitoringTemperatureAlarmSet(true);

                    ReferenceFrameManagerChangedEventArgs eSingle = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RemoteNodes);
                    FireReferenceFrameManagerChanged(eSingle, false);
                }
            }
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void ClearBeaconSensorMonitoringTemperatureAlarm(IDeviceReferenceFrame iDRF)
        {
            if (iDRF != null)
            {
                // This does nothing unless the temperature flag is set; on clearing, it resets the
                // flag and fires the change event.
                if (iDRF.GetBeaconSensorMonitoringTemperatureAlarmSet() == true)
                {
                    iDRF.ClearAlarm(eTrackerAlarms.beaconSensorMonitoringTemperature);
                    iDRF.SetBeaconSensorMonitoringTemperatureAlarmSet(false);

                    ReferenceFrameManagerChangedEventArgs eSingle = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RemoteNodes);
                    FireReferenceFrameManagerChanged(eSingle, false);
                }
            }
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void ClearBeaconSensorMonitoringTemperatureAlarmWithoutTransaction(IDeviceReferenceFrame iDRF)
        {
            if (iDRF != null)
            {
                // Same clear as above, without notifying listeners.
                if (iDRF.GetBeaconSensorMonitoringTemperatureAlarmSet() == true)
                {
                    iDRF.ClearAlarm(eTrackerAlarms.beaconSensorMonitoringTemperature);
                    iDRF.SetBeaconSensorMonitoringTemperatureAlarmSet(false);
                }
            }
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void RaiseBeaconSensorMonitoringSoundSpeedAlarm(IDeviceReferenceFrame iDRF)
        {
            if (iDRF != null)
            {
                // The sound speed alarm follows the same pattern, with both values suffixed "m/s".
                if (iDRF.GetBeaconSensorMonitoringSoundSpeedAlarmSet() == false)
                {
                    List<string> alParams = new List<string>();

                    // The default 5.0 limit shows as "5.00m/s"; the state is the last absolute
                    // sound speed reading, for example "1500.00m/s".
                    string sAlarm  = GetBeaconSensorMonitoringDeltaSoundSpeed().ToString("F2") + "m/s";
                    string sBState = iDRF.GetBeaconLastSensorReadingSoundSpeed().ToString("F2") + "m/s";

                    alParams.Add(iDRF.GetName());
                    alParams.Add(sAlarm);
                    alParams.Add(sBState);

                    alParams.Add(iDRF.GetName());
                    alParams.Add(sAlarm);
                    alParams.Add(sBState);

                    iDRF.RaiseAlarm(eTrackerAlarms.beaconSensorMonitoringSoundSpeed, eSeverity.High, alParams, null);
                    iDRF.SetBeaconSensorMonitoringSoundSpeedAlarmSet(true);

                    ReferenceFrameManagerChangedEventArgs eSingle = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RemoteNodes);
                    FireReferenceFrameManagerChanged(eSingle, false);
                }
            }
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void ClearBeaconSensorMonitoringSoundSpeedAlarm(IDeviceReferenceFrame iDRF)
        {
            if (iDRF != null)
            {
                // Acts only when the sound speed flag is set, then clears the alarm, resets the
                // flag and fires the change event.
                if (iDRF.GetBeaconSensorMonitoringSoundSpeedAlarmSet() == true)
                {
                    iDRF.ClearAlarm(eTrackerAlarms.beaconSensorMonitoringSoundSpeed);
                    iDRF.SetBeaconSensorMonitoringSoundSpeedAlarmSet(false);

                    ReferenceFrameManagerChangedEventArgs eSingle = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RemoteNodes);
                    FireReferenceFrameManagerChanged(eSingle, false);
                }
            }
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void ClearBeaconSensorMonitoringSoundSpeedAlarmWithoutTransaction(IDeviceReferenceFrame iDRF)
        {
            if (iDRF != null)
            {
                // Same clear as above, without the change event.
                if (iDRF.GetBeaconSensorMonitoringSoundSpeedAlarmSet() == true)
                {
                    iDRF.ClearAlarm(eTrackerAlarms.beaconSensorMonitoringSoundSpeed);
                    iDRF.SetBeaconSensorMonitoringSoundSpeedAlarmSet(false);
                }
            }
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void RaiseRiserProfilingAngleAlarm(IDeviceReferenceFrame iDRF)
        {
            if (iDRF != null)
            {
                // Only the frame name and the threshold go into this message, added twice for four
                // parameters; no measured angle is included.
                if (iDRF.GetRiserProfilingAngleAlarmSet() == false)
                {
                    List<string> alParams = new List<string>();

                    // The threshold uses three decimals, unlike the two used by the sensor alarms,
                    // so the default 0.6 shows as "0.600°".
                    string sAlarm = GetRiserProfilingThresholdAngle().ToString("F3") + "°";

                    alParams.Add(iDRF.GetName());
                    alParams.Add(sAlarm);

                    alParams.Add(iDRF.GetName());
                    alParams.Add(sAlarm);

                    // Raised under the beaconProfilingAngle alarm id and tracked by the frame's
                    // own riser profiling flag, which blocks re-raising.
                    iDRF.RaiseAlarm(eTrackerAlarms.beaconProfilingAngle, eSeverity.High, alParams, null);
                    iDRF.SetRiserProfilingAngleAlarmSet(true);

                    ReferenceFrameManagerChangedEventArgs eSingle = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RemoteNodes);
                    FireReferenceFrameManagerChanged(eSingle, false);
                }
            }
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void ClearRiserProfilingAngleAlarm(IDeviceReferenceFrame iDRF)
        {
            if (iDRF != null)
            {
                // Acts only when the riser profiling flag is set; the flag is reset before the
                // change event fires.
                if (iDRF.GetRiserProfilingAngleAlarmSet() == true)
                {
                    iDRF.ClearAlarm(eTrackerAlarms.beaconProfilingAngle);
                    iDRF.SetRiserProfilingAngleAlarmSet(false);

                    ReferenceFrameManagerChangedEventArgs eSingle = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RemoteNodes);
                    FireReferenceFrameManagerChanged(eSingle, true);
                }
            }
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void ClearRiserProfilingAngleAlarmWithoutTransaction(IDeviceReferenceFrame iDRF)
        {
            if (iDRF != null)
            {
                // Same clear as above, but no change event is fired.
                if (iDRF.GetRiserProfilingAngleAlarmSet() == true)
                {
                    iDRF.ClearAlarm(eTrackerAlarms.beaconProfilingAngle);
                    iDRF.SetRiserProfilingAngleAlarmSet(false);
                }
            }
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void RaiseBOPToLFJWarningAlarm()
        {
            // The BOP beacon is looked up before the flag check. The alarm is attached to the
            // beacon's UID through the manager's RaiseAlarm rather than through a frame method.
            IDeviceReferenceFrame iBOP = GetBOPBeacon();

            //-- If already raised, don't re-raise.
            if (RFMData.BOPToLFJWarningAlarmSet == true)
                return;

            // With no BOP beacon, or with BOP-to-LFJ monitoring disabled, nothing is raised and
            // the flag stays false, so a later call can still raise the alarm.
            if (iBOP != null)
            {
                if (RFMData.BOPToLFJMonitoringEnabled == true)
                {
                    List<string> alParams = new List<string>();

                    // One decimal place is used, so a stored tilt of 0.56° shows as "0.6°" against
                    // a "0.5°" limit. The tilt shown is whatever RFMData.BOPToLFJDifferentialTilt
                    // holds at call time, so that value needs to be stored before this method
                    // runs.
                    string sAlarm  = GetBOPToLFJWarningThresholdAngle().ToString("F1") + "°";
                    string sBState = RFMData.BOPToLFJDifferentialTilt.ToString("F1") + "°";

                    // The limit and tilt go in twice, giving four parameters and no frame name,
                    // since the flag and tilt are held once in RFMData.
                    alParams.Add(sAlarm);
                    alParams.Add(sBState);

                    alParams.Add(sAlarm);
                    alParams.Add(sBState);

                    RaiseAlarm(iBOP.GetUID(), eTrackerAlarms.differentialTiltWarningAlarm, eSeverity.Critical, alParams);
                    // This flag lives in RFMData, not on a frame, so the manager has exactly one
                    // warning state.
                    RFMData.BOPToLFJWarningAlarmSet = true;

                    ReferenceFrameManagerChangedEventArgs eSingle = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RemoteNodes);
                    FireReferenceFrameManagerChanged(eSingle, false);
                }
            }
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void ClearBOPToLFJWarningAlarm()
        {
            // Only the flag is checked before GetBOPBeacon is called, so the BOP beacon has to be
            // available whenever a set warning alarm is cleared.
            if (RFMData.BOPToLFJWarningAlarmSet == true)
            {
                ClearAlarm(GetBOPBeacon().GetUID(), eTrackerAlarms.differentialTiltWarningAlarm);
                RFMData.BOPToLFJWarningAlarmSet = false;

                ReferenceFrameManagerChangedEventArgs eSingle = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RemoteNodes);
                FireReferenceFrameManagerChanged(eSingle, false);
            }
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void ClearBOPToLFJWarningAlarmWithoutTransaction()
        {
            // Same clear as above, without the RemoteNodes change event.
            if (RFMData.BOPToLFJWarningAlarmSet == true)
            {
                ClearAlarm(GetBOPBeacon().GetUID(), eTrackerAlarms.differentialTiltWarningAlarm);
                RFMData.BOPToLFJWarningAlarmSet = false;
            }
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void RaiseBOPToLFJCriticalAlarm()
        {
            // Mirrors the warning raise, using the critical threshold and the
            // differentialTiltCriticalAlarm id. The two flags are independent, so a tilt above
            // both limits can have both alarms set at once.
            IDeviceReferenceFrame iBOP = GetBOPBeacon();

            //-- If already raised, don't re-raise.
            if (RFMData.BOPToLFJCriticalAlarmSet == true)
                return;

            if (iBOP != null)
            {
                if (RFMData.BOPToLFJMonitoringEnabled == true)
                {
                    List<string> alParams = new List<string>();

                    // Formatted with one decimal, like the warning alarm, so the default 1.0 shows
                    // as "1.0°".
                    string sAlarm  = GetBOPToLFJCriticalThresholdAngle().ToString("F1") + "°";
                    string sBState = RFMData.BOPToLFJDifferentialTilt.ToString("F1") + "°";

                    alParams.Add(sAlarm);
                    alParams.Add(sBState);

                    alParams.Add(sAlarm);
                    alParams.Add(sBState);

                    RaiseAlarm(iBOP.GetUID(), eTrackerAlarms.differentialTiltCriticalAlarm, eSeverity.Critical, alParams);
                    RFMData.BOPToLFJCriticalAlarmSet = true;

                    ReferenceFrameManagerChangedEventArgs eSingle = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RemoteNodes);
                    FireReferenceFrameManagerChanged(eSingle, false);
                }
            }
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void ClearBOPToLFJCriticalAlarm()
        {
            // Like the warning clear, this checks only the RFMData flag before calling
            // GetBOPBeacon().GetUID().
            if (RFMData.BOPToLFJCriticalAlarmSet == true)
            {
                ClearAlarm(GetBOPBeacon().GetUID(), eTrackerAlarms.differentialTiltCriticalAlarm);
                RFMData.BOPToLFJCriticalAlarmSet = false;

                ReferenceFrameManagerChangedEventArgs eSingle = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RemoteNodes);
                FireReferenceFrameManagerChanged(eSingle, false);
            }
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void ClearBOPToLFJCriticalAlarmWithoutTransaction()
        {
            // Same clear as above, without the change event.
            if (RFMData.BOPToLFJCriticalAlarmSet == true)
            {
                ClearAlarm(GetBOPBeacon().GetUID(), eTrackerAlarms.differentialTiltCriticalAlarm);
                RFMData.BOPToLFJCriticalAlarmSet = false;
            }
        }
        //----------------------------------------------------------------------
        //-- << Misc. overrides

        //-- >> Monitoring analysis / mathematical methods

        //----------------------------------------------------------------------
        protected double DegToRad(double degrees)
        {
            // Converts degrees to radians: 180 gives π and 90 gives π/2.
            return (degrees * Math.PI/180.0);
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected double RadToDeg(double radians)
        {
            // The inverse of DegToRad: π gives 180.
            return (180.0 * radians/Math.PI);
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected double CalculateBOPToLFJDifferentialTilt(double dBOPPitch, double dBOPRoll, double dLFJPitch, double dLFJRoll)
        {
           // Returns the angle in degrees between two inclinations, each given as pitch and roll.
           // Each inclination becomes the vector (sin roll, -sin pitch, sqrt(1 - sin²roll -
           // sin²pitch)); delta is the dot product of the two vectors, and its arccosine is the
           // angle between them. Despite its name, cosDiffTilt ends up holding that angle in
           // degrees, not a cosine.
           double cosDiffTilt = 0.0;
           double delta;

           //-- Calculate bounds for arg sin to be within -1 and 1 - do some first for combined acos
           double dBOPRollRad    = Math.Sin(DegToRad(dLFJRoll));
           double dBOPPitchRad   = (-(Math.Sin(DegToRad(dLFJPitch))));

           double dLFJRollRad  = Math.Sin(DegToRad(dBOPRoll));
           double dLFJPitchRad = (-(Math.Sin(DegToRad(dBOPPitch))));

           // Math.Sin keeps finite input within -1 and 1, so this check fails only for NaN or
           // infinite angles, which give 0.0.
           if ((dBOPRollRad >= -1) && (dBOPRollRad <= 1) && (dBOPPitchRad >= -1) && (dBOPPitchRad <= 1) && (dLFJRollRad >= -1) && (dLFJRollRad <= 1) && (dLFJPitchRad >= -1) && (dLFJPitchRad <= 1))
           {
               // Math.Abs keeps the square root real when one factor is negative. That happens
               // when the squared sines sum above 1: roll and pitch both at 60° give 1 - 0.75 -
               // 0.75 = -0.5.
               double dSquareRootDeltaValue = Math.Abs((1-(dLFJRollRad * dLFJRollRad)-(dLFJPitchRad * dLFJPitchRad)) * (1-(dBOPRollRad * dBOPRollRad)-(dBOPPitchRad * dBOPPitchRad)));

               // Worked example with a level BOP and an LFJ roll of 1°: the cross terms give 0,
               // the root gives sqrt(1 × (1 - sin²1°)) = cos 1° ≈ 0.99985, and acos returns 1.0°.
               delta = ((dBOPRollRad * dLFJRollRad) + (dBOPPitchRad * dLFJPitchRad)) + (Math.Sqrt(dSquareRootDeltaValue));

               // Rounding can push delta just past 1 for nearly identical inclinations, where
               // Math.Acos would return NaN, so 0.0 is returned instead.
               if ((delta >= -1) && (delta <= 1))
               {
                   cosDiffTilt = RadToDeg(Math.Acos(delta));
               }
               else
               {
                   cosDiffTilt = 0.0;
               }
           }
           else
           {
               cosDiffTilt = 0.0;
           }

           return (cosDiffTilt);
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected double CalculateAbsoluteBOPToLFJAzimuth(double dBOPHeading, double dBOPPitch, double dBOPRoll, double dLFJPitch, double dLFJRoll)
        {
            //-- Use arc tan 2 to calculate proper quadrant results.
            //--    The x and y are reversed per below convention changing
            //--    atan2's returned from negative angles to positive as well,
            //--    so this just gets converted to azimuth.
            double dRadAngle = Math.Atan2(  (Math.Sin(DegToRad(dLFJRoll))  - Math.Sin(DegToRad(dBOPRoll))),
                                            -(Math.Sin(DegToRad(dLFJPitch)) - Math.Sin(DegToRad(dBOPPitch))) );
            // Atan2 gives the direction of the difference between the two roll and pitch sines in
            // (-180°, 180°], and adding the BOP heading makes it absolute. For example, an LFJ
            // roll of 1° and pitch of -1° over a level BOP make both arguments ≈ 0.01745, giving
            // 45°; with a heading of 350°, the sum of 395° wraps to 35°.
            double dTempAzimuth = RadToDeg(dRadAngle) + dBOPHeading;
            // One wrap in each direction brings the result into 0 to 360 only when the heading
            // itself lies in that range. A result of exactly 360 is kept, and a NaN heading passes
            // both checks and returns NaN.
            if (dTempAzimuth < 0)
                dTempAzimuth += 360;
            if (dTempAzimuth > 360)
                dTempAzimuth -= 360;

            return dTempAzimuth;
        }
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        protected void CorrectRollPitchForIxmebexSensorConvention(ref double dRollDegrees, ref double dPitchDegrees)
        {
            // Rescales roll and pitch so their combined tilt matches the inclination implied by
            // the two axis angles, keeping their direction. The sines give the horizontal
            // components, acos(sqrt(1 - sum of their squares)) gives the actual tilt, and both
            // angles are multiplied by actual over current tilt.
            double dCurrentTilt = Math.Sqrt(dRollDegrees * dRollDegrees + dPitchDegrees * dPitchDegrees);

            double dArcSineRollRadians  = Math.Sin(dRollDegrees  * Math.PI / 180);
            double dArcSinePitchRadians = Math.Sin(dPitchDegrees * Math.PI / 180);

            // For roll 30° and pitch 40°, the sines 0.5 and 0.643 give 0.663, and sqrt(1 - 0.663)
            // = 0.580, whose acos is 54.5°. The naive 50° tilt therefore scales both angles by
            // 1.09, to 32.7° and 43.6°.
            double dHypotenuseValue = dArcSineRollRadians * dArcSineRollRadians + dArcSinePitchRadians * dArcSinePitchRadians;

            double dTransformValue;
            // When the squared sines exceed 1, no real tilt exists, so the transform is pinned to
            // 0 and the actual tilt becomes 90°. Roll and pitch both at 60° then scale to about
            // 63.6° each.
            if (dHypotenuseValue > 1)
            {
                dTransformValue = 0;
            }
            else
            {
                dTransformValue = Math.Sqrt(1 - dHypotenuseValue);
            }

            double dActualTilt = 180 * Math.Acos(dTransformValue) / Math.PI;

            // A zero tilt would divide by zero, so both angles are set to 0.0 directly.
            if (dCurrentTilt > 0)
            {
                dRollDegrees  = dRollDegrees  * (dActualTilt / dCurrentTilt);
                dPitchDegrees = dPitchDegrees * (dActualTilt / dCurrentTilt);
            }
            else
            {
                dRollDegrees = 0.0;
                dPitchDegrees = 0.0;
            }
        }
        //----------------------------------------------------------------------
        //-- << Monitoring analysis / mathematical methods

        internal void CheckGyroCompattsHaveBSMEnabled()
        {
            // Walks every beacon reference frame whose device properties are GyroCompatt5 or
            // GyroCompatt6. It raises gyroCompattWithoutBSM unless riser profiling is Automatic
            // and the frame's node type is Compatt, in which case it clears the alarm. When the
            // switch is off, the whole check is skipped and any existing alarms are left as they
            // are.
            if (m_bAlarmWhenGyroCompattWithoutBSM == false)
            {
                return;
            }


            foreach (ReferenceFrameUID rfUID in GetAllReferenceFrames())
            {
                // Only beacon device UIDs are considered; all other reference frames are skipped.
                if (rfUID is BeaconDeviceUID)
                {
                    IDevice device = GetDevice((rfUID as DeviceUID));

                    if (device != null)
                    {
                        // The properties copy is used only for its type test, so nothing here
                        // changes the device.
                        DeviceProperties properties = device.GetPropertiesCopy();

                        if((properties is GyroCompatt5Properties) || (properties is GyroCompatt6Properties))
                        {
                            IDeviceReferenceFrame iDRF = (GetReferenceFrame(rfUID) as IDeviceReferenceFrame);

                            // Both conditions must hold to clear the alarm; under the default
                            // NotSet mode, every gyro beacon raises it.
                            if (GetRiserProfilingMode() != RiserProfilingMode.Automatic || iDRF.GetRiserProfilingNodeType() != RiserProfilingNodeType.Compatt)
                            {
                                // The frame name is added twice, the same doubled layout the other
                                // alarms use.
                                List<string> alParams = new List<string>();
                                alParams.Add(iDRF.GetName());
                                alParams.Add(iDRF.GetName());

                                // No set flag is checked here, so RaiseAlarm or ClearAlarm is
                                // called on every pass while the switch is on, and no change event
                                // is fired.
                                iDRF.RaiseAlarm(eTrackerAlarms.gyroCompattWithoutBSM, eSeverity.High, alParams, null);
                            }
                            else
                            {
                                iDRF.ClearAlarm(eTrackerAlarms.gyroCompattWithoutBSM);
                            }
                        }
                    }
                }
            }
        }
        //-- > End: Private monitoring methods

        //-- >> SaveXMLExtensions
        //--
        //-----------------------------------------------------------------------
        protected void SaveXMLMonitoringExtensions(ref XmlDocument doc, ref XmlElement root)
        {
            // All monitoring settings go on one MonitoringData element appended under root; doc
            // and root are passed by ref but never reassigned here.
            XmlElement elemMonitoringData = doc.CreateElement("MonitoringData");
            root.AppendChild(elemMonitoringData);

            // Thresholds are written as doubles and switches as booleans. Only settings are saved,
            // not the alarm flags or the computed tilt and azimuth.
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "BeaconSensorMonitoringEnabled",                 RFMData.BeaconSensorMonitoringEnabled);
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "BeaconSensorMonitoringDeltaDepth",              (double)RFMData.BeaconSensorMonitoringDeltaDepth);
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "BeaconSensorMonitoringDeltaAngle",              (double)RFMData.BeaconSensorMonitoringDeltaAngle);
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "BeaconSensorMonitoringDeltaTemperature",        (double)RFMData.BeaconSensorMonitoringDeltaTemperature);
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "BeaconSensorMonitoringDeltaSoundSpeed",         (double)RFMData.BeaconSensorMonitoringDeltaSoundSpeed);
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "BeaconSensorMonitoringDeltaDepthEnabled",       RFMData.BeaconSensorMonitoringDeltaDepthEnabled);
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "BeaconSensorMonitoringDeltaAngleEnabled",       RFMData.BeaconSensorMonitoringDeltaAngleEnabled);
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "BeaconSensorMonitoringDeltaTemperatureEnabled", RFMData.BeaconSensorMonitoringDeltaTemperatureEnabled);
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "BeaconSensorMonitoringDeltaSoundSpeedEnabled",  RFMData.BeaconSensorMonitoringDeltaSoundSpeedEnabled);

            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "BOPToLFJMonitoringEnabled",          RFMData.BOPToLFJMonitoringEnabled);
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "BOPToLFJWarningThresholdAngle",      (double)RFMData.BOPToLFJWarningThresholdAngle);
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "BOPToLFJWarningThresholdEnabled",    RFMData.BOPToLFJWarningThresholdEnabled);
            // The critical threshold and its switch are written under the names
            // BOPToLFJThresholdAngle and BOPToLFJThresholdEnabled, without "Critical", so any
            // reader of this element must use those names.
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "BOPToLFJThresholdAngle",             (double)RFMData.BOPToLFJCriticalThresholdAngle);
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "BOPToLFJThresholdEnabled",           RFMData.BOPToLFJCriticalThresholdEnabled);

            // The mode goes through the generic enum helper, unlike the other values, which use
            // SaveAttribute.
            XMLHelper.SaveEnumAttribute<RiserProfilingMode>(ref doc, ref elemMonitoringData, "RiserProfilingMode", RFMData.RiserProfilingMode);

            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "RiserProfilingAutomaticRepeatPeriodSeconds",  (double)RFMData.RiserProfilingAutomaticRepeatPeriodSeconds);
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "RiserProfilingSeparationIntervalSeconds",     (double)RFMData.RiserProfilingSeparationIntervalSeconds);
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "RiserProfilingMaxRetries",                    RFMData.RiserProfilingMaxRetries);
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "RiserProfilingThresholdAngle",                (double)RFMData.RiserProfilingThresholdAngle);
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "RiserProfilingThresholdEnabled",              RFMData.RiserProfilingThresholdEnabled);
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "RiserProfilingFastCollectionMode",            RFMData.RiserProfilingFastCollectionMode);
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "RiserProfilingADOPAveragingSamples",          (int)RFMData.RiserProfilingADOPAveragingSamples);
            // The int casts drop any fractional part, so a limit of 250.7 mm/s would be saved as
            // 250; the defaults are whole numbers and lose nothing.
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "RiserProfilingADOP_SDLimit_mm_s",             (int)RFMData.RiserProfilingADOP_SDLimit_mm_s);
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "RiserProfilingADOP_MaxBeamVelocityDiff_mm_s", (int)RFMData.RiserProfilingADOP_MaxBeamVelocityDiff_mm_s);

            // Both heading values are saved as doubles in degrees, the last two attributes of the
            // element.
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "PhysicalBOPHeading",                 (double)RFMData.PhysicalBOPHeading);
            XMLHelper.SaveAttribute(ref doc, ref elemMonitoringData, "PhysicalRiserToBOPHeadingOffset",    (double)RFMData.PhysicalRiserToBOPHeadingOffset);
        }
    }
}
