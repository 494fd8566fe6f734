/*
 * Carries one riser angle reading from a beacon: battery level, internal and external roll and
 * pitch, sensor error and validity flags, and the attitude source. Everything the full constructor
 * takes is read-only afterwards. Only the no-reply flag and the two ping counts can be set later,
 * and both constructors leave them at false and 0.
 */
using Ixmebex.Observations;

namespace Ixmebex.DeviceManager.BeaconInterface
{
    [System.Serializable]
    public class RiserAngleStatusData
    {
        /// <summary>
        /// Casting -1 gives the measurement type used for an empty reading; both the field
        /// initializer and the default constructor assign it.
        /// </summary>
        private const AttitudeType NoMeasurementType = (AttitudeType)(-1);

        private bool m_bBatteryValid;
        private bool m_bNoReplyFromLastCommand;
        private bool m_bSensorError;
        private bool m_bIsExternalInclinometerDataValid;
        private byte m_Battery;
        private double m_InternalRoll;
        private double m_InternalPitch;
        private double m_ExternalRoll;
        private double m_ExternalPitch;
        private int m_TelemetryPingCount;
        private int m_RangingPingCount;
        private AttitudeType m_MeasurementType = NoMeasurementType;

        /// <summary>
        /// An empty reading: all values are 0, BatteryValid and IsExternalInclinometerDataValid are
        /// false, and MeasurementType holds the -1 marker.
        /// </summary>
        public RiserAngleStatusData()
        {
            m_Battery = 0;
            m_InternalRoll = 0;
            m_InternalPitch = 0;
            m_ExternalRoll = 0;
            m_ExternalPitch = 0;
            m_bBatteryValid = false;
            m_MeasurementType = NoMeasurementType;
        }

        /// <summary>
        /// The validity flags are stored beside the values they qualify, and nothing here checks
        /// them. Battery and the external angles are returned as given even when flagged invalid.
        /// </summary>
        public RiserAngleStatusData( byte Battery, bool bBatteryValid, double InternalRoll, double InternalPitch, double ExternalRoll, double ExternalPitch, bool bIsExternalInclinometerDataValid, bool bSensorError, AttitudeType attitudeSource )
        {
            m_Battery = Battery;
            m_InternalRoll = InternalRoll;
            m_InternalPitch = InternalPitch;
            m_ExternalRoll = ExternalRoll;
            m_ExternalPitch = ExternalPitch;
            m_bIsExternalInclinometerDataValid = bIsExternalInclinometerDataValid;
            m_bSensorError = bSensorError;
            m_bBatteryValid = bBatteryValid;
            m_MeasurementType = attitudeSource;
        }

        public bool BatteryValid
        {
            get { return ( m_bBatteryValid ); }
        }

        public double InternalRoll
        {
            get { return ( m_InternalRoll ); }
        }

        public double InternalPitch
        {
            get { return ( m_InternalPitch ); }
        }

        public double ExternalRoll
        {
            get { return ( m_ExternalRoll ); }
        }

        public double ExternalPitch
        {
            get { return ( m_ExternalPitch ); }
        }

        public byte Battery
        {
            get { return ( m_Battery ); }
        }

        public bool IsExternalInclinometerDataValid
        {
            get { return m_bIsExternalInclinometerDataValid; }
        }

        public bool SensorError
        {
            get { return m_bSensorError; }
        }

        public AttitudeType MeasurementType
        {
            get { return m_MeasurementType; }
        }

        /// <summary>
        /// These three setters are the only way to change a reading after construction, and neither
        /// constructor takes their values.
        /// </summary>
        public bool NoReplyFromLastCommand
        {
            get { return m_bNoReplyFromLastCommand; }
            set { m_bNoReplyFromLastCommand = value; }
        }
        public int TelemetryPingCount
        {
            get { return m_TelemetryPingCount; }
            set { m_TelemetryPingCount = value; }
        }
        public int RangingPingCount
        {
            get { return m_RangingPingCount; }
            set { m_RangingPingCount = value; }
        }
    };
}
