/*
 * Defines the fixed set of markers that name each system status setting able to change: the
 * overall enable flag, the per-output enable flags, the position output mode, the output period
 * and the system ID. SystemStatusProperties passes exactly one of these markers to
 * SetModifiedProperties from each property setter, so the marker tells listeners which value
 * changed. Each marker is created once, when the class is first used. OutputPeriod here uses the
 * same identifier string as ALRPropertyModified.OutputPeriod, but the two are separate instances
 * of separate types.
 */
using System;
using Ixmebex.DeviceManager.Interface;

namespace Ixmebex.DeviceManager.SystemStatusInterface
{
    /// <summary>
    /// Sub-class of DevicePropertyModified that defines the property types that can be modified.
    /// </summary>
    [Serializable]
    public class SystemStatusPropertyModified : DevicePropertyModified
    {
        /// <summary>
        /// Protected, so new markers can come only from these static fields or from a subclass. The
        /// identifier string is handed unchanged to DevicePropertyModified, and every field here
        /// passes a different one. A new setting needs a new field here, and the matching setter in
        /// SystemStatusProperties must report it.
        /// </summary>
        protected SystemStatusPropertyModified(string propertyUid) : base(propertyUid) { }

        /// <summary>
        /// Sonar SystemStatus Enabled property
        /// </summary>
        public static readonly SystemStatusPropertyModified SystemStatusEnabled = new SystemStatusPropertyModified("SystemStatusEnabled");

        /// <summary>
        /// Sonar DeviceStatus Enabled property
        /// </summary>
        public static readonly SystemStatusPropertyModified DeviceStatusOutputEnabled = new SystemStatusPropertyModified("DeviceStatusOutputEnabled");

        /// <summary>
        /// Sonar Alarm Enabled property
        /// </summary>
        public static readonly SystemStatusPropertyModified AlarmOutputEnabled = new SystemStatusPropertyModified("AlarmOutputEnabled");

        /// <summary>
        /// Sonar Event Enabled property
        /// </summary>
        public static readonly SystemStatusPropertyModified EventOutputEnabled = new SystemStatusPropertyModified("EventOutputEnabled");

        /// <summary>
        /// Sonar Heading Enabled property
        /// </summary>
        public static readonly SystemStatusPropertyModified HeadingOutputEnabled = new SystemStatusPropertyModified("HeadingOutputEnabled");
        
        /// <summary>
        /// Position output mode property
        /// </summary>
        public static readonly SystemStatusPropertyModified PositionOutputMode = new SystemStatusPropertyModified("PositionOutputMode");

        /// <summary>
        /// Output period property
        /// </summary>
        public static readonly SystemStatusPropertyModified OutputPeriod = new SystemStatusPropertyModified("OutputPeriod");

        /// <summary>
        /// System ID property
        /// </summary>
        public static readonly SystemStatusPropertyModified SystemID = new SystemStatusPropertyModified("SystemID");

        /// <summary>
        /// Sonar Battery Enabled property
        /// </summary>
        public static readonly SystemStatusPropertyModified BatteryOutputEnabled = new SystemStatusPropertyModified("BatteryOutputEnabled");

        /// <summary>
        /// Sonar SystemResource Enabled property
        /// </summary>
        public static readonly SystemStatusPropertyModified SystemResourceOutputEnabled = new SystemStatusPropertyModified("SystemResourceOutputEnabled");

        /// <summary>
        /// Sonar TransceiverDiagnostics Enabled property
        /// </summary>
        public static readonly SystemStatusPropertyModified TcvrDiagnosticsOutputEnabled = new SystemStatusPropertyModified("TcvrDiagnosticsOutputEnabled");

        /// <summary>
        /// Sonar DeploymentMachine Enabled property
        /// </summary>
        public static readonly SystemStatusPropertyModified DeploymentMachineOutputEnabled = new SystemStatusPropertyModified("DeploymentMachineOutputEnabled");

        /// <summary>
        /// Sonar ALS Enabled property
        /// </summary>
        public static readonly SystemStatusPropertyModified ALSOutputEnabled = new SystemStatusPropertyModified("ALSOutputEnabled");
    }

}
