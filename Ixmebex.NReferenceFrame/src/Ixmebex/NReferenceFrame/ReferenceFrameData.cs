/*
 * Holds every persisted and display value for one reference frame in public fields. These cover
 * identity and tree links, placement relative to the parent, tracking state, sensor device
 * choices, depth and watch circle alarms, beacon sensor monitoring, riser profiling readings,
 * offsets and manual MRAMS values. Most live readings start as NaN and timestamps as
 * CommonTime.MinValue, so unset values can be told apart from real ones. The static constants give
 * fixed negative ids and display names for built-in UI categories and groups, and UICategory holds
 * the one that applies to this frame.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Xml.Serialization;
using Ixmebex.Tracking;
using Ixmebex.UID;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Aquadopp;
using Ixmebex.Helpers;
using Ixmebex.Observations;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Object holding the data associated with an <see cref="IReferenceFrame"/> instance.
    /// </summary>
    [Serializable]
    public class ReferenceFrameData
    {
        #region Constants

        /// <summary>
        /// Pseudo-category corrsponding to those categories returned from a deployment
        /// </summary>
        [NonSerialized]
        public static readonly long UICategoryDefinedByDeployment = 0;
        /// <summary>
        /// Built-in categories take negative ids counting down from -1, with 0 kept for the
        /// deployment-defined case; any new constant needs an id that no other constant here uses.
        /// </summary>
        [NonSerialized]
        public static readonly long UICategoryIWAND  = -1;
        [NonSerialized]
        public static readonly long UICategoryDiscovered  = -2;
        [NonSerialized]
        public static readonly long UICategoryRemoteControl = -3;
        [NonSerialized]
        public static readonly long UICategoryRiserProfiling = -4;
        [NonSerialized]
        public static readonly long UICategoryMRAMS = -5;
        /// <summary>
        /// Category to use for transceivers participating in QT
        /// </summary>
        [NonSerialized]
        public static readonly long UICategoryQuickTrack = -6;

        /// <summary>
        /// Group ids form a separate band from -10 to -15, between the category ids -6 and -16, so
        /// -7 to -9 are the only unused values among them.
        /// </summary>
        [NonSerialized]
        public static readonly long UIidMobile = -10;
        [NonSerialized]
        public static readonly long UIidCalibrating = -11;
        [NonSerialized]
        public static readonly long UIidFixed = -12;
        [NonSerialized]
        public static readonly long UIidNewArray = -13;
        [NonSerialized]
        public static readonly long UIidNewUserCategory = -14;
        [NonSerialized]
        public static readonly long UIidAttached = -15;


        /// <summary>
        /// These two continue the category ids after the group band, at -16 and -17.
        /// </summary>
        [NonSerialized]
        public static readonly long UICategorySystemStatus = -16;
        [NonSerialized]
        public static readonly long UICategoryALR = -17;


        /// <summary>
        /// Display names pair with the id constants of the same suffix; for example,
        /// UICategoryIWAND (-1) goes with UICategoryNameIWAND.
        /// </summary>
        [NonSerialized]
		public static readonly string UICategoryNameDefinedByDeployment = "<CategoryNameDefinedByDeployment>";
        [NonSerialized]
        public static readonly string UICategoryNameIWAND  = "iWAND";
        [NonSerialized]
		public static readonly string UICategoryNameDiscovered  = "Discovered";
        [NonSerialized]
		public static readonly string UICategoryNameRemoteControl = "Remote Control";
        [NonSerialized]
        public static readonly string UICategoryNameSystemStatus = "System Status";
        [NonSerialized]
        public static readonly string UICategoryNameALR = "Alarm Report";


        /// <summary>
        /// Names for the group ids -10 to -15 above, paired by suffix.
        /// </summary>
        [NonSerialized]
		public static readonly string UINameMobile = "Mobile";
        [NonSerialized]
		public static readonly string UINameCalibrating = "Calibrating";
        [NonSerialized]
		public static readonly string UINameFixed = "Fixed";
        [NonSerialized]
        public static readonly string UINameNewArray = "«New Array»";
        [NonSerialized]
        public static readonly string UINameNewUserCategory = "«New Mobile Group»";
        [NonSerialized]
		public static readonly string UINameAttached = "Attached";

        [NonSerialized]
        public static readonly string UICategoryNameQuickTrack = "Quick Track";

        #endregion

  #region Display Data

        /// <summary>
        /// The three device lists start empty rather than null, so code can enumerate them on a
        /// freshly built instance.
        /// </summary>
        public List<NameUIDPair> AvailablePitchRollDevices = new List<NameUIDPair>();
        public List<NameUIDPair> AvailableHeadingDevices   = new List<NameUIDPair>();
        public List<NameUIDPair> AvailableDepthDevices     = new List<NameUIDPair>();
		public Color KeyColor = Color.Black;
        /// <summary>
        /// The default editor shape is 30 by 120 and its origin offset is (15, 30), so the offset's
        /// x sits at exactly half the default width.
        /// </summary>
        public SizeF EditorDataSizeMetres = new SizeF(30.0f, 120.0f);
        public PointF EditorDataCrpToShapeOrigin = new PointF(15.0f, 30.0f);
        public Color EditorDataColor = Color.FromArgb(255, 255, 148, 81);
        /// <summary>
        /// Shape file name and shape text both start as empty strings, not null.
        /// </summary>
        public string EditorDataShapeFileName = string.Empty;
        public string EditorDataShapeAsString = string.Empty;

        #endregion
        
        #region Constructor

        /// <summary>
        /// Default empty constructor.
        /// </summary>
        public ReferenceFrameData()
        {
        }

        #endregion

		#region Serializable Data

        /// <summary>
        /// UID and ParentUID have no initializer and stay null until set.
        /// </summary>
        public ReferenceFrameUID UID;
        public bool IsAutoCreatedNodalBeacon;
        /// <summary>
        /// Flag to indicate whether the ReferenceFrame was created as a waypoint associated with
        /// constraining the control from an array planner sheet
        /// </summary>
        public bool IsArrayPlannerWaypoint = false;
        /// <summary>
        /// Indicates whether the reference frame is to be shown on the tracking bar
        /// </summary>
        public bool IsOnTrackingBar = true;
        /// <summary>
        /// Indicates whether the reference frame is to be shown on the text display
        /// </summary>
        public bool IsOnTextDisplay = true;
        public string Name = string.Empty;
        /// <summary>
        /// Prefix (when applicable) to use in conjunction with beacon's own name for display on tracking bar/list.
        /// </summary>
        public string BeaconPrefix = string.Empty;
        /// <summary>
        /// List of <see cref="ReferenceFrameUID"/> of reference frames that are children of this one.
        /// </summary>
        public List<ReferenceFrameUID> Children = new List<ReferenceFrameUID>();
        /// <summary>
        /// Nothing in this class links ParentUID to the parent's Children list, so whoever edits
        /// them must keep the two in step.
        /// </summary>
        public ReferenceFrameUID ParentUID;
        /// <summary>
        /// Offset and orientation start as newly constructed default values, not null.
        /// </summary>
        public PositionXYZ         DistanceFromParent = new PositionXYZ();
        public PitchRollHeading    Orientation        = new PitchRollHeading();
        public bool Cloak = false;

        /// <summary>
        /// A new frame starts with its location update pending, qualifier OK and beacon calibration
        /// READY.
        /// </summary>
        public State           State            = State.LOCATION_UPDATE_PENDING;
        public StateQualifier           StateQualifier            = StateQualifier.OK;
        public BeaconCalibrationState BeaconCalibrationState = BeaconCalibrationState.READY;
        public bool ConfigDataItem = false;
        public double UpdateRateSeconds = 2;
        public int UpdateRateSyncIntervals = 1;

	    /// <summary>
	    /// The selected device UIDs start null, so no pitch/roll, heading or depth device is chosen
	    /// until set; the Available lists above hold the choices.
	    /// </summary>
	    public DeviceUID SelectedPitchRollDeviceUID;
	    public DeviceUID SelectedHeadingDeviceUID;
	    public DeviceUID SelectedDepthDeviceUID;

        /// <summary>
        /// Depth threshold alarm: off by default, with a threshold of 40, hysteresis of 2 and an In
        /// transition; the float literals convert exactly to 40.0 and 2.0.
        /// </summary>
        public bool DepthThresholdAlarmEnabled = false;
        public ReferenceFrameUID DepthThresholdMonitoredObjectUID;
        /// <summary>
        /// Has no initializer, so it starts at Unknown, the enum's first value.
        /// </summary>
        public DepthThresholdMonitoredObjectLocation DepthThresholdMonitoredObjectLocation;
        public double DepthThreshold = 40.0f;
        public double DepthThresholdHysteresis = 2.0f;
        public DepthThresholdTransition DepthThresholdTransition = DepthThresholdTransition.In;

        public bool WatchCircleAlarmEnabled = false;
        public ReferenceFrameUID WatchCircleMonitoredObjectUID;
        /// <summary>
        /// Has no initializer, so it starts at its enum's zero value; the alarm defaults to a
        /// radius of 40, an Out transition and hysteresis of 2.
        /// </summary>
        public WatchCircleMonitoredObjectLocation WatchCircleMonitoredObjectLocation;
        public double WatchCircleAlarmRadius = 40.0f;
        public WatchCircleTransition WatchCircleTransition = WatchCircleTransition.Out;
        public double WatchCircleHysteresis = 2.0f;

        //! \brief Flag to indicate whether the warning radius alarm is enabled.
        public bool WatchCircleWarningEnabled = false;
        /// <summary>
        /// The warning circle has its own location field and enable flag, and its default radius of
        /// 20 is half the alarm radius of 40.
        /// </summary>
        public WatchCircleMonitoredObjectLocation WatchCircleWarningMonitoredObjectLocation;
        public double WatchCircleWarningRadius = 20.0;
            
        #region BCM

        /// <summary>
        /// Calibrated depth, tilt, temperature and sound speed have no initializer and so start at
        /// 0.0, unlike the live readings below, which start at NaN. The manager-wide delta limits
        /// and enable flags for these four are in ReferenceFrameManagerData.
        /// </summary>
        public double BeaconSensorMonitoringCalibratedDepth;
        public double BeaconSensorMonitoringCalibratedTilt;
        public double BeaconSensorMonitoringCalibratedTemperature;
        public double BeaconSensorMonitoringCalibratedSoundSpeed;

        /// <summary>
        /// The alarm-set flags for the four monitored quantities all start cleared.
        /// </summary>
        public bool BeaconSensorMonitoringAngleAlarmSet = false;
        public bool BeaconSensorMonitoringDepthAlarmSet = false;
        public bool BeaconSensorMonitoringTemperatureAlarmSet = false;
        public bool BeaconSensorMonitoringSoundSpeedAlarmSet = false;

        /// <summary>
        /// Each status starts as Unknown, and each live reading as NaN with its last update time at
        /// CommonTime.MinValue.
        /// </summary>
        public DifferentialTiltStatus BeaconSensorMonitoringTiltStatus = DifferentialTiltStatus.Unknown;
        public double BeaconSensorMonitoringSoundSpeed = double.NaN;
        public CommonTime BeaconSensorMonitoringSoundSpeedLastUpdateTime = CommonTime.MinValue;
        public double BeaconSensorMonitoringHeading = double.NaN;
        public CommonTime BeaconSensorMonitoringHeadingLastUpdateTime = CommonTime.MinValue;
        public DifferentialDepthStatus BeaconSensorMonitoringDepthStatus = DifferentialDepthStatus.Unknown;
        public DifferentialTemperatureStatus BeaconSensorMonitoringTemperatureStatus = DifferentialTemperatureStatus.Unknown;
        public DifferentialSoundSpeedStatus BeaconSensorMonitoringSoundSpeedStatus = DifferentialSoundSpeedStatus.Unknown;
        #endregion

        #region RPM
        public RiserProfilingNodeType RiserProfilingNodeType = RiserProfilingNodeType.None;

        public double RiserProfilingHeadingOffsetToRiser = double.NaN;

        /// <summary>
        /// All riser profiling readings start at NaN, and NaN compared with &lt; or &gt; is always
        /// false, so check with double.IsNaN before using them.
        /// </summary>
        public double RiserProfilingDepth = double.NaN;
        /// <summary>
        /// This field and RiserProfilingManuaDepthEnabled match the names of the getters the
        /// depth-and-name comparer uses to prefer a manual depth over the sensor depth.
        /// </summary>
        public double RiserProfilingManuaDepth = double.NaN;
        public double RiserProfilingPitch = double.NaN;
        public double RiserProfilingRoll = double.NaN;
        public double RiserProfilingTemperature = double.NaN;
        public double RiserProfilingWaterCurrentVelocity = double.NaN;
        public double RiserProfilingWaterCurrentHeading = double.NaN;
        public double RiserProfilingWaterCurrentBeta = double.NaN;
        /// <summary>
        /// Water current status starts as Invalid, and the raw data starts as a new collection, not
        /// null.
        /// </summary>
        public AquadoppResolver.Status RiserProfilingWaterCurrentStatus = AquadoppResolver.Status.Invalid;
        public WaterCurrentSensorDataCollection RiserProfilingWaterCurrentRawData = new WaterCurrentSensorDataCollection();
        /// <summary>
        /// Pitch and roll offsets start at 0, not NaN, so they are usable values from the start,
        /// unlike the readings.
        /// </summary>
        public double RiserProfilingPitchOffset = 0.0d;
        public double RiserProfilingRollOffset = 0.0d;
        public bool RiserProfilingManuaDepthEnabled = false;

        public bool RiserProfilingAngleAlarmSet = false;
        public DifferentialTiltStatus RiserProfilingTiltStatus = DifferentialTiltStatus.Unknown;
        public CommonTime RiserProfilingHeadingOffsetToRiserLastUpdateTime = CommonTime.MinValue;
        public CommonTime RiserProfilingPitchRollLastUpdateTime = CommonTime.MinValue;
        public CommonTime RiserProfilingDepthLastUpdateTime = CommonTime.MinValue;
        public CommonTime RiserProfilingTemperatureLastUpdateTime = CommonTime.MinValue;
        public CommonTime RiserProfilingWaterCurrentLastUpdateTime = CommonTime.MinValue;
        #endregion

        #region System Status
        /// <summary>
        /// These eight offsets have no initializer and start at 0.0.
        /// </summary>
        public double ERABlueStackPOffset;
        public double ERABlueStackQOffset;
        public double ERABlueRiserPOffset;
        public double ERABlueRiserQOffset;
        public double ERAYellowStackPOffset;
        public double ERAYellowStackQOffset;
        public double ERAYellowRiserPOffset;
        public double ERAYellowRiserQOffset;
        #endregion


        #region MRAMS

        /// <summary>
        /// Manual depth and heading start at NaN with their use flags off; the MRAMS collection
        /// interval defaults to 30 seconds.
        /// </summary>
        public double ManualDepth = Double.NaN;
        public double ManualHeading = Double.NaN;

        public double MRAMSCollectionIntervalSeconds = 30.0;
        public bool UseManualDepth = false;
        public bool UseManualHeading = false;
        #endregion
        #endregion

        #region Public Properties

        /// <summary>
        /// Id of the UI group to which the reference frame belongs.
        /// <para>
        /// The value indicates the category of the group to which the refbeacon currently belongs:
        /// RubberBand, IWAND o Category.
        /// </para>
        /// </summary>
        public long UICategory = UICategoryDefinedByDeployment;

        #endregion
    }
}
