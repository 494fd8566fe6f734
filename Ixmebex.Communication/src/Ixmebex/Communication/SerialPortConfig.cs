/*
 * Holds the serial link settings and keeps a change flag that the setters raise when a new value
 * differs from the old one. UpdateDetails copies another SerialPortConfig into this one through
 * those setters, reports whether the flag was raised, and clears it. That tells the caller whether
 * the copy altered any flagged setting.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.IO.Ports;

    /// <summary>
    /// class to hold serial COM port configurations
    /// </summary>
    public class SerialPortConfig : ISerialConfig
    {
        /// <summary>
        /// COM port connection
        /// </summary>
        public string Port
        {
            get { return m_Port; }
            set
            {
                if (m_Port != value)
                {
                    m_Port = value;
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// BaudRate
        /// </summary>
        public int BaudRate
        {
            get { return m_BaudRate; }
            set
            {
                if (m_BaudRate != value)
                {
                    m_BaudRate = value;
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// Databits
        /// </summary>
        public int DataBits
        {
            get
            {
                return m_DataBits;
            }
            set
            {
                if (m_DataBits != value)
                {
                    m_DataBits = value;
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// Stop-bit settings
        /// </summary>
        public StopBits StopBits
        {
            get { return m_StopBits; }
            set
            {
                if (m_StopBits != value)
                {
                    m_StopBits = value;
                    m_bChanged = true;
                }
            }
        }

        public Parity Parity
        {
            get { return m_Parity; }
            set
            {
                if (m_Parity != value)
                {
                    m_Parity = value;
                    m_bChanged = true;
                }
            }
        }

        public int BreakDuration
        {
            get { return m_BreakDuration; }
            set
            {
                if (m_BreakDuration != value)
                {
                    m_BreakDuration = value;
                    m_bChanged = true;
                }
            }
        }
        #region members
        /// <summary>
        /// Raised by the setters when a value differs, and read and cleared only by UpdateDetails.
        /// </summary>
        private bool m_bChanged;
        private int m_BaudRate;
        private int m_DataBits;
        private StopBits m_StopBits;
        private Parity m_Parity;
        private string m_Port = String.Empty;
        private int m_BreakDuration;
        #endregion
        /// <summary>
        /// Defaults go through the property setters, so m_bChanged is already true on a new object.
        /// The first UpdateDetails call therefore returns true even when the incoming settings are
        /// identical.
        /// </summary>
        public SerialPortConfig()
        {
            Port = "COM1";
            BaudRate = 9600;
            DataBits = 8;
            StopBits = StopBits.One;
            Parity = Parity.None;
            BreakDuration = 80;
        }

        public bool UpdateDetails(IPortConfig pc)
        {
            bool updated = false;
            try
            {
                // The as cast yields null for any other config type, so this object stays
                // untouched and the method returns false.
                SerialPortConfig newConfig = pc as SerialPortConfig;
                if (newConfig != null)
                {
                    this.Port = newConfig.Port;
                    this.BaudRate = newConfig.BaudRate;
                    this.DataBits = newConfig.DataBits;
                    this.StopBits = newConfig.StopBits;
                    this.Parity = newConfig.Parity;
                    this.BreakDuration = newConfig.BreakDuration;
                    // For example, a call that only moves BaudRate from 9600 to 19200 returns
                    // true, and an immediate second call with the same object returns false
                    // because the flag was cleared.
                    updated = (m_bChanged == true);
                    m_bChanged = false;
                }
            }
            catch (Exception e)
            {
            }
            return updated;
        }

        public override string ToString()
        {
            // Returns the link type label, not the settings.
            return "Serial";
        }

    }
}
