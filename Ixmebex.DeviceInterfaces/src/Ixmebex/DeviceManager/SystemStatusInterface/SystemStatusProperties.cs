/*
 * Holds the configuration for a device's system status outputs: an overall enable flag, one enable
 * flag per output, the position output mode, the output period in seconds and a system ID. Every
 * property setter stores the new value and then calls SetModifiedProperties with the matching
 * SystemStatusPropertyModified marker, so the base class learns which single setting changed.
 * Clone goes through the copy constructor, which copies every field. If the source is null, the
 * new object keeps the declared defaults: all flags true, Geographic mode, a period of 5 and an
 * empty ID.
 */
using System;
using Ixmebex.DeviceManager.Interface;

namespace Ixmebex.DeviceManager.SystemStatusInterface
{
    /// <summary>
    /// Marked serializable, so any field added here must be of a serializable type, or serializing
    /// the object will fail.
    /// </summary>
    [Serializable]
    public class SystemStatusProperties : DeviceProperties
    {
        #region Properties

        /// <summary>
        /// Gets or sets the system ID
        /// </summary>
        private string m_sSystemID = String.Empty;

        /// <summary>
        /// Gets or sets whether sonar status enabled output is enabled
        /// </summary>
        private bool m_bSystemStatusEnabled = true;
        /// <summary>
        /// Gets or sets whether status role output is enabled
        /// </summary>
        private bool m_bDeviceStatusOutputEnabled = true;
        /// <summary>
        /// Gets or sets whether heading role output is enabled
        /// </summary>
        private bool m_bHeadingOutputEnabled = true;
        /// <summary>
        /// Gets or sets whether alarm role output is enabled
        /// </summary>
        private bool m_bAlarmOutputEnabled = true;
        /// <summary>
        /// Gets or sets whether event role output is enabled
        /// </summary>
        private bool m_bEventOutputEnabled = true;
        /// <summary>
        /// Gets or sets the Position role output mode
        /// </summary>
        private Position_OutputMode m_PositionOutputMode = Position_OutputMode.Geographic;
        /// <summary>
        /// Gets or sets the StatusPeriod.  The number of seconds between outputs from each active output role (if any are active).
        /// </summary>
        private long m_OutputPeriod = 5;
        /// <summary>
        /// Gets or sets whether battery role output is enabled
        /// </summary>
        private bool m_BatteryOutputEnabled = true;
        /// <summary>
        /// Gets or sets whether system resource output is enabled
        /// </summary>
        private bool m_SystemResourceOutputEnabled = true;
        /// <summary>
        /// Gets or sets whether transceiver diagnostic output is enabled
        /// </summary>
        private bool m_TcvrDiagnosticsOutputEnabled = true;
        /// <summary>
        /// Gets or sets whether deployment machine output is enabled
        /// </summary>
        private bool m_DeploymentMachineOutputEnabled = true;
        /// <summary>
        /// Gets or sets whether ALS output is enabled
        /// </summary>
        public bool m_ALSOutputEnabled = true;

        #region Public Properties

        /// <summary>
        /// Master flag for status output, true by default. The setter makes no comparison with the
        /// old value, so assigning the same value still reports a change.
        /// </summary>
        public bool SystemStatusEnabled
        {
            get
            {
                return m_bSystemStatusEnabled;
            }
            set
            {
                m_bSystemStatusEnabled = value;
                // A one-element array: each setter reports only its own marker, never a group of
                // them.
                SetModifiedProperties(new DevicePropertyModified[]{SystemStatusPropertyModified.SystemStatusEnabled});
            }
        }
        /// <summary>
        /// Device status output flag, true by default; each assignment is reported with its own
        /// marker.
        /// </summary>
        public bool DeviceStatusOutputEnabled
        {
            get
            {
                return m_bDeviceStatusOutputEnabled;
            }
            set
            {
                m_bDeviceStatusOutputEnabled = value;
                SetModifiedProperties(new DevicePropertyModified[]{SystemStatusPropertyModified.DeviceStatusOutputEnabled});
            }
        }
        /// <summary>
        /// Alarm output flag, true by default.
        /// </summary>
        public bool AlarmOutputEnabled
        {
            get
            {
                return m_bAlarmOutputEnabled;
            }
            set
            {
                m_bAlarmOutputEnabled = value; 
                SetModifiedProperties(new DevicePropertyModified[]{SystemStatusPropertyModified.AlarmOutputEnabled});
            }
        }
        /// <summary>
        /// Event output flag, true by default.
        /// </summary>
        public bool EventOutputEnabled
        {
            get
            {
                return m_bEventOutputEnabled;
            }
            set
            {
                m_bEventOutputEnabled = value; 
                SetModifiedProperties(new DevicePropertyModified[]{SystemStatusPropertyModified.EventOutputEnabled});
            }
        }
        /// <summary>
        /// Heading output flag, true by default.
        /// </summary>
        public bool HeadingOutputEnabled
        {
            get
            {
                return m_bHeadingOutputEnabled;
            }
            set
            {
                m_bHeadingOutputEnabled = value;
                SetModifiedProperties(new DevicePropertyModified[]{SystemStatusPropertyModified.HeadingOutputEnabled});
            }
        }
        /// <summary>
        /// Seconds between outputs from each active output, 5 by default. Any long is stored as
        /// given, including zero or a negative value, because no range check is made here.
        /// </summary>
        public long OutputPeriod
        {
            get
            {
                return m_OutputPeriod;
            }
            set
            {
                m_OutputPeriod = value;
                SetModifiedProperties(new DevicePropertyModified[]{SystemStatusPropertyModified.OutputPeriod});
            }
        }
        /// <summary>
        /// Position output mode, Geographic by default.
        /// </summary>
        public Position_OutputMode PositionOutputMode
        {
            get
            {
                return m_PositionOutputMode;
            }
            set
            {
                m_PositionOutputMode = value;
                SetModifiedProperties(new DevicePropertyModified[]{SystemStatusPropertyModified.PositionOutputMode});
            }
        }
          /// <summary>
          /// Starts as an empty string. A null assignment is stored and reported like any other
          /// value.
          /// </summary>
          public string SystemID
        {
            get
            {
                return m_sSystemID;
            }
            set
            {
                m_sSystemID = value;
                SetModifiedProperties(new DevicePropertyModified[]{SystemStatusPropertyModified.SystemID});
            }
        }
        /// <summary>
        /// Battery output flag, true by default.
        /// </summary>
        public bool BatteryOutputEnabled
        {                                                              
            get
            {                                                          
                return m_BatteryOutputEnabled;
            }                                                          
            set
            {                                                          
                m_BatteryOutputEnabled = value;                                                          
                SetModifiedProperties(new DevicePropertyModified[]{SystemStatusPropertyModified.BatteryOutputEnabled});
            }                                                          
        }
        /// <summary>
        /// System resource output flag, true by default.
        /// </summary>
        public bool SystemResourceOutputEnabled
        {                                                              
            get
            {                                                          
                return m_SystemResourceOutputEnabled;
            }                                                          
            set
            {                                                          
                m_SystemResourceOutputEnabled = value;                                                          
                SetModifiedProperties(new DevicePropertyModified[]{SystemStatusPropertyModified.SystemResourceOutputEnabled});
            }                                                          
        }
        /// <summary>
        /// Transceiver diagnostics output flag, true by default.
        /// </summary>
        public bool TcvrDiagnosticsOutputEnabled
        {                                                              
            get
            {                                                          
                return m_TcvrDiagnosticsOutputEnabled;
            }                                                          
            set
            {                                                          
                m_TcvrDiagnosticsOutputEnabled = value;                                                          
                SetModifiedProperties(new DevicePropertyModified[]{SystemStatusPropertyModified.TcvrDiagnosticsOutputEnabled});
            }                                                          
        }
        /// <summary>
        /// Deployment machine output flag, true by default.
        /// </summary>
        public bool DeploymentMachineOutputEnabled
        {                                                              
            get
            {                                                          
                return m_DeploymentMachineOutputEnabled;
            }                                                          
            set
            {                                                          
                m_DeploymentMachineOutputEnabled = value;                                                          
                SetModifiedProperties(new DevicePropertyModified[]{SystemStatusPropertyModified.DeploymentMachineOutputEnabled});
            }                                                          
        }
        /// <summary>
        /// The backing field is public, so code that assigns the field directly does not call
        /// SetModifiedProperties. Only this setter reports the ALSOutputEnabled marker.
        /// </summary>
        public bool ALSOutputEnabled
        {                                                              
            get
            {                                                          
                return m_ALSOutputEnabled;
            }                                                          
            set
            {                                                          
                m_ALSOutputEnabled = value;                                                          
                SetModifiedProperties(new DevicePropertyModified[]{SystemStatusPropertyModified.ALSOutputEnabled});
            }                                                          
        }
        
        #endregion
        
        #region Constructors
        /// <summary>
        /// The base constructor receives the source first. The fields are then filled from the
        /// source's getters and written straight into the backing fields, so copying never calls
        /// SetModifiedProperties or raises change markers.
        /// </summary>
        public SystemStatusProperties(SystemStatusProperties systemStatusProperties)
            : base(systemStatusProperties)
        {
            // With a null source the base constructor is still called with null, and every field
            // here keeps its declared default.
            if (systemStatusProperties != null)
            {
                // Each line reads a getter and writes a field. A new setting needs a matching line
                // here, or Clone will silently reset it to its default.
                m_bSystemStatusEnabled   		= systemStatusProperties.SystemStatusEnabled;
                m_bDeviceStatusOutputEnabled   	= systemStatusProperties.DeviceStatusOutputEnabled;
                m_bHeadingOutputEnabled     	= systemStatusProperties.HeadingOutputEnabled;
                m_bAlarmOutputEnabled   		= systemStatusProperties.AlarmOutputEnabled;
                m_bEventOutputEnabled     		= systemStatusProperties.EventOutputEnabled;
                m_PositionOutputMode  			= systemStatusProperties.PositionOutputMode;
                m_OutputPeriod                  = systemStatusProperties.OutputPeriod;
                m_sSystemID                     = systemStatusProperties.SystemID;
                m_BatteryOutputEnabled          = systemStatusProperties.BatteryOutputEnabled;
                m_SystemResourceOutputEnabled   = systemStatusProperties.SystemResourceOutputEnabled;
                m_TcvrDiagnosticsOutputEnabled  = systemStatusProperties.TcvrDiagnosticsOutputEnabled;
                m_DeploymentMachineOutputEnabled= systemStatusProperties.DeploymentMachineOutputEnabled;
                m_ALSOutputEnabled              = systemStatusProperties.ALSOutputEnabled;
            }
        }
        /// <summary>
        /// Interface function to clone this object to another
        /// </summary>
        /// <returns></returns>
        public override DeviceProperties Clone()
        {
            // Every field declared here is a bool, long, enum or string, so the clone shares no
            // mutable state from this class with the original.
            return new SystemStatusProperties(this);
        }
        
        
        /// <summary>
        /// Every setting starts at its declared default.
        /// </summary>
        public SystemStatusProperties()
            :base()
        {
            
        }
        /// <summary>
        /// Identity and device type go to the base class, and every setting here starts at its
        /// default.
        /// </summary>
        public SystemStatusProperties(UID.DeviceUID deviceUID, Type deviceType, string sName)
            :base(deviceUID, deviceType, sName)
        {
        }
        #endregion
        #endregion
    }
}
