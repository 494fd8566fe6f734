/*
 * Defines fixed markers that name the periodic report settings able to change: the report enable
 * flag, the periodic output flag and the output period. ALRProperties passes one of these to
 * SetModifiedProperties from each setter, so listeners can tell which setting changed.
 */
using System;
using Ixmebex.DeviceManager.Interface;

namespace Ixmebex.DeviceManager.SystemStatusInterface
{
    /// <summary>
    /// Sub-class of DevicePropertyModified that defines the property types that can be modified.
    /// </summary>
    [Serializable]
    public class ALRPropertyModified : DevicePropertyModified
    {
        /// <summary>
        /// Protected, so markers come only from the static fields below or from a subclass; each
        /// passes its own identifier string to DevicePropertyModified.
        /// </summary>
        protected ALRPropertyModified(string propertyUid) : base(propertyUid) { }

        /// <summary>
        /// Sonar Alr Enabled property
        /// </summary>
        public static readonly ALRPropertyModified AlrEnabled = new ALRPropertyModified("AlrEnabled");

        /// <summary>
        /// Periodic output enabled property
        /// </summary>
        public static readonly ALRPropertyModified PeriodicOutputEnabled = new ALRPropertyModified("PeriodicOutputEnabled");

        /// <summary>
        /// Output period property
        /// </summary>
        public static readonly ALRPropertyModified OutputPeriod = new ALRPropertyModified("OutputPeriod");
    }
}
