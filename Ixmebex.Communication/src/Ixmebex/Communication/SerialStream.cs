/*
 * Runs a serial link behind Connection using the Serialport wrapper. Open copies the ISerialConfig
 * values into the port, subscribes the base class status and reception handlers, then opens it;
 * Close reverses those steps. Failures are not thrown but kept as the last error text for
 * getLastError. Status updates from the port set m_Connected, which gates Write, and SendBreak
 * hands its duration to the port's break timer.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.IO.Ports;

    /// <summary>
    /// Connection over a serial COM port
    /// </summary>
    public class SerialStream : Connection
    {
        protected Serialport m_Port;
        protected ISerialConfig m_PortConfig;
        private Parity[] m_ParityList = new Parity[] { Parity.None, Parity.Mark,
                                                       Parity.Even, Parity.Odd,
                                                       Parity.Space };

        public SerialStream(ISerialConfig sp)
            : base(sp)
        {
            // The port object is created once here and reused across every Open and Close; only
            // its settings are refreshed on each Open.
            m_Port = new Serialport();
            m_PortConfig = sp;
        }

        public override void Open()
        {
            try
            {
                // Without a config nothing is set up or opened.
                if (m_PortConfig != null)
                {
                    m_Port.BaudRate = m_PortConfig.BaudRate;
                    m_Port.DataBits = m_PortConfig.DataBits;
                    m_Port.Parity = m_PortConfig.Parity;
                    m_Port.StopBits = m_PortConfig.StopBits;
                    m_Port.PortName = m_PortConfig.Port;
                    m_Port.UnsubscribeToConnectionStatus(this.ConnectionUpdate);
                    m_Port.UnSubscribeForReception(this.DataReceived);
                    m_Port.SubscribeToConnectionStatus(this.ConnectionUpdate);
                    m_Port.SubscribeForReception(this.DataReceived);
                    // Because m_Port is typed as Serialport, this resolves to Serialport.Open,
                    // which hides the SerialPort method.
                    m_Port.Open();
                }
            }
            catch (Exception e)
            {
                setError(e.ToString());
            }
        }

        public override void UpdateConfig(IPortConfig sp)
        {
            // Only stores the new settings; they reach the port on the next Open. A config that is
            // not an ISerialConfig throws InvalidCastException before the base copy is made.
            m_PortConfig = (ISerialConfig)sp;
            base.UpdateConfig(sp);
        }

        public override void Close()
        {
            try
            {
                if (m_Port != null)
                {
                    m_Port.UnSubscribeForReception(this.DataReceived);
                    m_Port.Close();
                    m_Port.UnsubscribeToConnectionStatus(this.ConnectionUpdate);
                }
                base.Close();
            }
            catch (Exception e)
            {
                setError(e.ToString());
            }
        }

        public override void Write(byte[] data)
        {
            if (m_Connected == ConnectionStatus.Connected)
            {
                base.Write(data);
                // The send is started asynchronously and this call returns at once. Completion and
                // its errors are handled inside Serialport.
                m_Port.WriteAsync(data);
            }
        }

        public override void GetCounters(ref int nReceivedBytes, ref int nSentBytes)
        {
            // m_Port is set in the constructor and never replaced in this class, so no null check
            // is made here.
            m_Port.GetCounters(ref nReceivedBytes, ref nSentBytes);
        }

        public override void SendBreak(int nDuration)
        {
            if (m_Port != null && m_Port.IsOpen)
            {
                // The duration is stored on the port first because Serialport.SendBreak reads it
                // to set its timer interval. A value of zero or less keeps the previous interval.
                m_Port.m_nBreakDuration = nDuration;
                m_Port.SendBreak();
            }
        }

        /// <summary>
        /// Converts a parity name to its value, None if not recognised
        /// </summary>
        /// <param name="p">parity name</param>
        /// <returns>the matching parity</returns>
        private Parity ConvertParityFromString(string p)
        {
            Parity parity = Parity.None;
            foreach (Parity candidate in m_ParityList)
            {
                if (p == candidate.ToString())
                {
                    parity = candidate;
                    break;
                }
            }
            return parity;
        }
    }
}
