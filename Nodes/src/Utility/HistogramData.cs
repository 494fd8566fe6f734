/*
 * Counts how often each exact sample value occurs, and a timer tick sends those counts as
 * ChartPoints JSON over a UdpNode. A ChartCommand that arrives with a matching UID clears them.
 * The node and the logging flags are static, so all instances share one node and one on/off state,
 * while each instance keeps its own counts and UID. Because the timer, the receive loop and
 * callers of AddData run on different threads, every change to the counts takes a lock on the
 * dictionary.
 */
using HistogramGenerator;
using Newtonsoft.Json;
using Nodes.Communication;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Timers;

namespace Utility
{
    public class HistogramData
    {
        private static UdpNode m_udpNode;
        private static readonly object m_nodeLock = new object();
        readonly SortedDictionary<double, double> m_histogramData = new SortedDictionary<double, double>();
        private readonly long m_nUid;
        private readonly String m_sName;
        private static bool m_bEnableLogging;
        System.Timers.Timer m_updateTimer = new System.Timers.Timer();
        private static bool m_bStartLogging;
        private bool m_bHaveSubscribedForCommands;

        public HistogramData(int nPortToPublish, String sTitle)
        {
            this.m_sName = sTitle;
            // The constructor argument serves only as the UID sent with snapshots and matched by
            // clear commands; the transmit port is set separately.
            this.m_nUid = nPortToPublish;
            m_updateTimer.Interval = 100;
            m_updateTimer.Elapsed += OnTimerTick;
            m_updateTimer.Start();
        }

        private void OnTimerTick(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            m_bEnableLogging = false;

            // Exceptions are discarded, and the next tick runs as normal.
            lock (m_nodeLock)
            try
            {
                if (m_bEnableLogging)
                {
                    // The first enabled tick builds the shared node, and it must be configured
                    // before Open, which binds using ReceivePort.
                    if (m_udpNode == null)
                    {
                        m_udpNode = new UdpNode();
                        String sIPAddress = "127.0.0.1";

                        m_udpNode.Settings.IpAddress = IPAddress.Parse(sIPAddress);
                        m_udpNode.Settings.TransmitPort = 55555;
                        m_udpNode.Settings.ReceivePort = 44444;
                        m_udpNode.Read(ReadHandler);

                        String actualMode = "Broadcast";
                        // The string is compared against each mode name; with "Broadcast" only the
                        // first branch matches.
                        if (actualMode == "Broadcast")
                        {
                            m_udpNode.Settings.Mode = UDPMode.Broadcast;
                        }

                        if (actualMode == "Multicast")
                        {
                            m_udpNode.Settings.Mode = UDPMode.Multicast;
                        }

                        if (actualMode == "Unicast")
                        {
                            m_udpNode.Settings.Mode = UDPMode.Unicast;
                        }

                        m_udpNode.Open();
                        // From here on AddData counts; samples given earlier were dropped.
                        m_bStartLogging = true;
                    }

                    if (m_udpNode != null)
                    {
                        if (m_bHaveSubscribedForCommands == false)
                        {
                            m_udpNode.Read(ReadHandler);
                            m_bHaveSubscribedForCommands = true;
                        }
                        // Encoding.ASCII turns any non-ASCII character in the title into '?'.
                        m_udpNode.Write(Encoding.ASCII.GetBytes(this.ToString()));
                    }
                }
                else
                {
                    if (m_udpNode != null)
                    {
                        // Closing ends the receive loop, and the resets below make the next
                        // enabled tick rebuild, resubscribe and stop counting until then.
                        m_udpNode.Close();
                    }

                    m_bHaveSubscribedForCommands = false;
                    m_udpNode = null;
                    m_bStartLogging = false;
                }
            }
            catch (Exception)
            {
                if (m_bStartLogging == false && m_udpNode != null)
                {
                    m_udpNode.Close();
                    m_udpNode = null;
                }
            }
        }

        /// <summary>
        /// Runs on the receive thread. With {"UID":5}, only an instance constructed with 5 clears
        /// its counts. Malformed JSON throws; the receive loop drops that datagram and goes on.
        /// </summary>
        private void ReadHandler(byte[] bytes)
        {
            var validString = Encoding.ASCII.GetString(bytes);

            var obj = JsonConvert.DeserializeObject<ChartCommand>(validString);

            if (m_nUid == obj.UID)
            {
                lock (m_histogramData)
                {
                    m_histogramData.Clear();
                }
            }
        }

        /// <summary>
        /// Keys are exact doubles: adding 2.5, 2.5 and 3 gives {2.5: 2, 3: 1}, while 2.5000001
        /// would get its own entry.
        /// </summary>
        public void AddData(double dataItem)
        {
            if(m_bStartLogging == false)
            {
                return;
            }

            lock (m_histogramData)
            {
                if (m_histogramData.ContainsKey(dataItem))
                {
                    m_histogramData[dataItem]++;
                }
                else
                {
                    m_histogramData[dataItem] = 1;
                }
            }
        }

        public override String ToString()
        {
            String output;

            // Serializing inside the lock keeps a snapshot from seeing a half-applied AddData or
            // Clear.
            lock (m_histogramData)
            {
                output = JsonConvert.SerializeObject(new ChartPoints(m_nUid, m_sName, m_histogramData));
            }

            return output;
        }


    }
}
