/*
 * Holds the periodic report settings for a device: an enable flag (true by default), a periodic
 * output flag (false by default) and an output period in seconds (5 by default). Each setter
 * stores the value and then reports the matching ALRPropertyModified marker through
 * SetModifiedProperties. Clone uses the copy constructor, which reads the source's getters into
 * the fields, so no markers are raised while copying.
 */
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.SystemStatusInterface;

namespace Ixmebex.DeviceManager.ALRInterface
{
    /// <summary>
    /// Marked serializable, so every field added here must be of a serializable type.
    /// </summary>
    [System.Serializable]
    public class ALRProperties : DeviceProperties
    {
        #region Properties
        /// <summary>
        /// Gets or sets whether ALR enabled output is enabled
        /// </summary>
        private bool m_bALREnabled = true;

        /// <summary>
        /// Gets or sets whether periodic enabled output is enabled, true = on
        /// </summary>
        private bool m_PeriodicOutputEnabled = false;

        /// <summary>
        /// True by default. Every assignment is reported, even when it does not change the value.
        /// </summary>
        public bool ALREnabled
        {
            get
            {
                return m_bALREnabled;
            }
            set
            {
                m_bALREnabled = value;
                SetModifiedProperties(new DevicePropertyModified[]{ALRPropertyModified.AlrEnabled});
            }
        }

        /// <summary>
        /// Off by default, unlike the enable flag.
        /// </summary>
        public bool PeriodicOutputEnabled
        {
            get
            {
                return m_PeriodicOutputEnabled;
            }
            set
            {
                m_PeriodicOutputEnabled = value;
                SetModifiedProperties(new DevicePropertyModified[]{ALRPropertyModified.PeriodicOutputEnabled});
            }
        }
    
        /// <summary>
        /// Gets or sets the StatusPeriod.  The number of seconds between outputs from each active output role (if any are active).
        /// </summary>
        private long m_OutputPeriod = 5;

        /// <summary>
        /// Any long is stored as given, including zero or a negative value, because no range check
        /// is made here.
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
                SetModifiedProperties(new DevicePropertyModified[]{ALRPropertyModified.OutputPeriod});
            }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// The base constructor runs first with the same source, then the three settings are copied
        /// into the fields directly.
        /// </summary>
        public ALRProperties(ALRProperties properties)
            : base(properties)
        {
            // A null source leaves the declared defaults: enabled, periodic output off, a period
            // of 5.
            if (properties != null)
            {
                // A new setting needs a matching line here, or Clone will reset it to its default.
                m_bALREnabled                   = properties.ALREnabled;
                m_PeriodicOutputEnabled         = properties.PeriodicOutputEnabled;
                m_OutputPeriod                  = properties.OutputPeriod;
            }
        }
        /// <summary>
        /// Interface function to clone this object to another
        /// </summary>
        /// <returns></returns>
        public override DeviceProperties Clone()
        {
            // The copy has its own values, because all three settings here are value types.
            return new ALRProperties(this);
        }
        
        
        /// <summary>
        /// Every setting starts at its declared default.
        /// </summary>
        public ALRProperties()
            :base()
        {
            
        }
        /// <summary>
        /// Identity and device type go to the base class; every setting starts at its default.
        /// </summary>
        public ALRProperties(UID.DeviceUID deviceUID, System.Type deviceType, string sName)
            :base(deviceUID, deviceType, sName)
        {
        }
        #endregion
    }
}
