/*
 * Holds one set of transmit power and receive gain settings (navigation, start and telemetry
 * power, and linear gain), plus an operational range, a device generation and a list of levels for
 * each setting. Int32.MinValue marks a value that was never set. The four levels can be changed
 * after construction, but the operational range can only be set through a constructor. The list
 * accessors return the live internal lists, so a caller that edits a returned list changes this
 * object.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.DeviceManager.Interface
{
    /// <summary>
    /// Small class to hold Power and Gain values
    /// </summary>
    [Serializable]
    public class PowerAndGain
    {
        #region Private Variables
        /// <summary>
        /// Device Generation of this unit
        /// </summary>
        private DeviceGeneration m_eDeviceGeneration;
        /// <summary>
        /// Operational range of the device
        /// </summary>
        private int m_nOperationalRange = Int32.MinValue;
        /// <summary>
        /// Int32.MinValue until set by the five-argument constructor or the setter.
        /// </summary>
        private int m_nNavigationPower = Int32.MinValue;
        /// <summary>
        /// The start power level - launch pings are instructed to use this power setting.
        /// </summary>
        private int m_nStartPower = Int32.MinValue;
        /// <summary>
        /// Int32.MinValue until set.
        /// </summary>
        private int m_nTelemetryPower = Int32.MinValue;
        /// <summary>
        /// Int32.MinValue until set.
        /// </summary>
        private int m_nLinearGain = Int32.MinValue;

        /// <summary>
        /// The navigation power levels
        /// </summary>
        private List<int> m_NavigationPowerList = new List<int>();        
        /// <summary>
        /// Start power levels, empty until a caller fills the list returned by GetStartPowerList.
        /// </summary>
        private List<int> m_StartPowerList = new List<int>();
        /// <summary>
        /// The telemetry power levels
        /// </summary>
        private List<int> m_TelemetryPowerList = new List<int>();
        /// <summary>
        /// Linear gain levels, empty until a caller fills the list returned by GetLinearGainList.
        /// </summary>
        private List<int> m_LinearGainList = new List<int>();
        #endregion
        #region Construction / Destruction
        /// <summary>
        /// Sets only the generation (Six if omitted); every level and the range stay at
        /// Int32.MinValue, and all lists start empty.
        /// </summary>
        public PowerAndGain(DeviceGeneration eDeviceGeneration = DeviceGeneration.Six)
        {
            m_eDeviceGeneration = eDeviceGeneration;
        }

        /// <summary>
        /// Sets the range and the four levels, but not the generation, which stays at
        /// default(DeviceGeneration) instead of the Six used by the other constructor.
        /// </summary>
        public PowerAndGain(int nOperationlRange, int nNavigationPower, int nStartPowerm, int nTelemetryPower, int nLinearGain)
        {
            m_nOperationalRange = nOperationlRange;
            m_nNavigationPower = nNavigationPower;
            m_nStartPower = nStartPowerm;
            m_nTelemetryPower = nTelemetryPower;
            m_nLinearGain = nLinearGain;
        }

        /// <summary>
        /// Copies the scalar values and the generation only. The four level lists are not copied,
        /// so the new object starts with empty lists. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public PowerAndGain(PowerAndGain copy)
        {
            m_nOperationalRange = copy.m_nOperationalRange;
            m_nNavigationPower = copy.m_nNavigationPower;
            m_nStartPower = copy.m_nStartPower;
            m_nTelemetryPower = copy.m_nTelemetryPower;
            m_nLinearGain = copy.m_nLinearGain;
            m_eDeviceGeneration = copy.m_eDeviceGeneration;

        }
        #endregion
        #region Getters and Setters
        /// <summary>
        /// Read-only; only the five-argument constructor and the copy constructor set it.
        /// </summary>
        public int OperationalRange { get { return m_nOperationalRange; } }

        public int NavigationPower
        {
            get { return m_nNavigationPower; }
            set { m_nNavigationPower = value; }
        }

        public int StartPowerLevel
        {
            get { return m_nStartPower; }
            set { m_nStartPower = value; }
        }

        public int TelemetryPower
        {
            get { return m_nTelemetryPower; }
            set { m_nTelemetryPower = value; }
        }

        public int LinearGain
        {
            get { return m_nLinearGain; }
            set { m_nLinearGain = value; }
        }

        /// <summary>
        /// Returns the internal list itself, not a copy.
        /// </summary>
        public List<int> GetNavigationPowerList()
        { 
            return m_NavigationPowerList;

        }
        /// <summary>
        /// Replaces the navigation list's contents with the given items: it clears the list, then
        /// appends them. Passing the list returned by GetNavigationPowerList leaves it empty,
        /// because Clear runs first. A null argument throws ArgumentNullException after the clear
        /// has already emptied the list.
        /// </summary>
        public void GetNavigationPowerList(List<int> navigationPowerList)
        {
            m_NavigationPowerList.Clear();
            m_NavigationPowerList.AddRange(navigationPowerList);
        }

        /// <summary>
        /// Live internal list; no other method here fills it.
        /// </summary>
        public List<int> GetStartPowerList()
        { 
            return m_StartPowerList;
        }

        public List<int> GetTelemetryPowerList()
        { 
            return m_TelemetryPowerList;
        }
        
        /// <summary>
        /// Live internal list; no other method here fills it.
        /// </summary>
        public List<int> GetLinearGainList()
        { 
            return m_LinearGainList;
        }

        #endregion
        #region Public Interfaces
        public override string ToString()
        {
            // For example, levels 3, 2, 1 and 10 give "NPL3,SPL2,TPL1,LG10", and an unset level
            // prints as -2147483648. The range and generation are left out.
            return String.Format("NPL{0},SPL{1},TPL{2},LG{3}", m_nNavigationPower, m_nStartPower, m_nTelemetryPower, m_nLinearGain);
        }
        #endregion
    }
}
