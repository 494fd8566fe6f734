/*
 * Holds the reference frame manager's settings and monitoring state in public fields. These cover
 * the editor backdrop, the BOP-to-LFJ differential tilt thresholds and alarm flags, beacon sensor
 * monitoring limits and riser profiling options. Clone builds a new instance and copies every
 * field across by assignment. Changing a numeric, flag, string or PointF field on the copy leaves
 * the source as it was.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.Helpers;


namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Process specific wrapper class for the data required to uniquely and
    /// completely describe a <see cref="ReferenceFrameManager"/>.
    /// </summary>
    [Serializable]
    public class ReferenceFrameManagerData
    {
        #region Public Properties

        /// <summary>
        /// Each field is named by hand in the initializer, so any field added to the class must
        /// also be added here, or clones will hold its declared default instead.
        /// </summary>
        public ReferenceFrameManagerData Clone()
        {
	        // Example: a source with BOPToLFJWarningThresholdAngle 0.8 gives a clone with 0.8,
	        // where a fresh instance would start at 0.5.
	        ReferenceFrameManagerData data = new ReferenceFrameManagerData
	        {
		        EditorDataBackdropFileName = EditorDataBackdropFileName,
		        EditorDataBackdropAsString = EditorDataBackdropAsString,
		        EditorDataBackdropOffset = EditorDataBackdropOffset,
		        BOPToLFJMonitoringEnabled = BOPToLFJMonitoringEnabled,
		        BOPToLFJWarningThresholdAngle = BOPToLFJWarningThresholdAngle,
		        BOPToLFJWarningThresholdEnabled = BOPToLFJWarningThresholdEnabled,
		        BOPToLFJWarningAlarmSet = BOPToLFJWarningAlarmSet,
		        BOPToLFJCriticalThresholdAngle = BOPToLFJCriticalThresholdAngle,
		        BOPToLFJCriticalThresholdEnabled = BOPToLFJCriticalThresholdEnabled,
		        BOPToLFJCriticalAlarmSet = BOPToLFJCriticalAlarmSet,
		        BOPToLFJDifferentialTilt = BOPToLFJDifferentialTilt,
		        AbsoluteBOPToLFJAzimuth = AbsoluteBOPToLFJAzimuth,
		        BOPToLFJWarningDifferentialTiltStatus = BOPToLFJWarningDifferentialTiltStatus,
		        BOPToLFJCriticalDifferentialTiltStatus = BOPToLFJCriticalDifferentialTiltStatus,
		        BeaconSensorMonitoringEnabled = BeaconSensorMonitoringEnabled,
		        BeaconSensorMonitoringDeltaDepth = BeaconSensorMonitoringDeltaDepth,
		        BeaconSensorMonitoringDeltaAngle = BeaconSensorMonitoringDeltaAngle,
		        BeaconSensorMonitoringDeltaTemperature = BeaconSensorMonitoringDeltaTemperature,
		        BeaconSensorMonitoringDeltaSoundSpeed = BeaconSensorMonitoringDeltaSoundSpeed,
		        BeaconSensorMonitoringDeltaDepthEnabled = BeaconSensorMonitoringDeltaDepthEnabled,
		        BeaconSensorMonitoringDeltaAngleEnabled = BeaconSensorMonitoringDeltaAngleEnabled,
		        BeaconSensorMonitoringDeltaTemperatureEnabled = BeaconSensorMonitoringDeltaTemperatureEnabled,
		        BeaconSensorMonitoringDeltaSoundSpeedEnabled = BeaconSensorMonitoringDeltaSoundSpeedEnabled,
		        RiserProfilingMode = RiserProfilingMode,
		        RiserProfilingAutomaticRepeatPeriodSeconds = RiserProfilingAutomaticRepeatPeriodSeconds,
		        RiserProfilingSeparationIntervalSeconds = RiserProfilingSeparationIntervalSeconds,
		        RiserProfilingMaxRetries = RiserProfilingMaxRetries,
		        RiserProfilingThresholdAngle = RiserProfilingThresholdAngle,
		        RiserProfilingThresholdEnabled = RiserProfilingThresholdEnabled,
		        RiserProfilingFastCollectionMode = RiserProfilingFastCollectionMode,
		        RiserProfilingADOPAveragingSamples = RiserProfilingADOPAveragingSamples,
		        RiserProfilingADOP_SDLimit_mm_s = RiserProfilingADOP_SDLimit_mm_s,
		        RiserProfilingADOP_MaxBeamVelocityDiff_mm_s = RiserProfilingADOP_MaxBeamVelocityDiff_mm_s,
		        PhysicalBOPHeading = PhysicalBOPHeading,
		        PhysicalRiserToBOPHeadingOffset = PhysicalRiserToBOPHeadingOffset
	        };
	        return data;
       }


        /// <summary>
        /// The backdrop file name and the backdrop as text both start as empty strings, not null.
        /// </summary>
        public string EditorDataBackdropFileName = string.Empty;
        public string EditorDataBackdropAsString = string.Empty;

        /// <summary>
        /// Offset the editor backdrop from world (0,0)
        /// </summary>
        public PointF EditorDataBackdropOffset = new PointF(0.0f, 0.0f);

        /// <summary>
        /// Flag to indicate whether BOP-to-LFJ monitoring is enabled
        /// </summary>
        public bool BOPToLFJMonitoringEnabled = false;
        /// <summary>
        /// The absolute angle limit between the BoP and LFJ, at which a warning alarm 
        /// is raised.
        /// </summary>
        public double BOPToLFJWarningThresholdAngle = 0.5;
        /// <summary>
        /// Flag to indicate whether a Warning alarm is enabled for the case when the 
        /// differential tilt between the BoP and LFJ exceeds the warning threshold angle.
        /// </summary>
        public bool BOPToLFJWarningThresholdEnabled = false;
        /// <summary>
        /// Flag to indicate whether a warning threshold alarm has been triggered.
        /// </summary>
        public bool BOPToLFJWarningAlarmSet = false;
        /// <summary>
        /// The absolute angle limit between the BoP and LFJ, at which a critical alarm 
        /// is raised.
        /// </summary>
        public double BOPToLFJCriticalThresholdAngle = 1.0d;
        /// <summary>
        /// Flag to indicate whether a Critical alarm is enabled for the case when the differential
        /// tilt between the BoP and LFJ exceeds the critical threshold angle.
        /// </summary>
        public bool BOPToLFJCriticalThresholdEnabled = false;
        /// <summary>
        /// Flag to indicate whether a critical threshold alarm has been triggered.
        /// </summary>
        public bool BOPToLFJCriticalAlarmSet = false;
        /// <summary>
        /// The absolute angle difference between BOP and LFJ
        /// </summary>
        public double BOPToLFJDifferentialTilt = double.NaN;
        /// <summary>
        /// The orientation of the BOP to LFJ vector
        /// </summary>
        public double AbsoluteBOPToLFJAzimuth = double.NaN;
        /// <summary>
        /// Whether the Warning alarm is streaming
        /// </summary>
        public DifferentialTiltStatus BOPToLFJWarningDifferentialTiltStatus = DifferentialTiltStatus.Unknown;
        /// <summary>
        /// Whether the Critical alarm is streaming
        /// </summary>
        public DifferentialTiltStatus BOPToLFJCriticalDifferentialTiltStatus = DifferentialTiltStatus.Unknown;
        /// <summary>
        /// Beacon sensor monitoring is off by default. The four delta limits default to 5 for
        /// depth, 1 for angle, 2 for temperature and 5 for sound speed, each with its own enable
        /// flag, and all four flags start off.
        /// </summary>
        public bool BeaconSensorMonitoringEnabled = false;
        public double BeaconSensorMonitoringDeltaDepth = 5.0;
        public double BeaconSensorMonitoringDeltaAngle = 1.0;
        public double BeaconSensorMonitoringDeltaTemperature = 2.0;
        public double BeaconSensorMonitoringDeltaSoundSpeed = 5.0;
        public bool BeaconSensorMonitoringDeltaDepthEnabled = false;
        public bool BeaconSensorMonitoringDeltaAngleEnabled = false;
        public bool BeaconSensorMonitoringDeltaTemperatureEnabled = false;
        public bool BeaconSensorMonitoringDeltaSoundSpeedEnabled = false;
        
        /// <summary>
        /// Riser profiling is Off by default; the automatic repeat period is 7200 seconds (two
        /// hours) and the separation interval is 600 seconds (ten minutes).
        /// </summary>
        public RiserProfilingMode RiserProfilingMode = RiserProfilingMode.Off;
        public double RiserProfilingAutomaticRepeatPeriodSeconds = 7200.0d;
        public double RiserProfilingSeparationIntervalSeconds = 600;
        /// <summary>
        /// Specification of the maximum number of retries per node around riser while profiling the riser.
        /// </summary>
        public int RiserProfilingMaxRetries = 3;
        /// <summary>
        /// A threshold angle of 0.6 with its alarm off by default; compare the BOP-to-LFJ defaults
        /// above of 0.5 for warning and 1.0 for critical.
        /// </summary>
        public double RiserProfilingThresholdAngle = 0.6;
        public bool RiserProfilingThresholdEnabled = false;
        public bool RiserProfilingFastCollectionMode = false;
        /// <summary>
        /// A byte, so the number of averaging samples can only be from 0 to 255; the default is
        /// 100.
        /// </summary>
        public byte RiserProfilingADOPAveragingSamples = 100;
        /// <summary>
        /// Defaults: 250 for the SD limit and 50 for the maximum beam velocity difference.
        /// </summary>
        public double RiserProfilingADOP_SDLimit_mm_s = 250.0;
        public double RiserProfilingADOP_MaxBeamVelocityDiff_mm_s = 50.0;
        /// <summary>
        /// Both headings default to 0.
        /// </summary>
        public double PhysicalBOPHeading = 0.0d;
        public double PhysicalRiserToBOPHeadingOffset = 0.0d;
    }
    #endregion
}
