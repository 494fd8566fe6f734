/*
 * Wraps two IPv4 UDP sockets, one for sending and one bound for receiving, both configured through
 * the mutable Settings object. Callers fill in Settings, register handlers with Read, and then
 * call Open. Open binds the receive port, applies the options for Mode and starts a receive loop
 * on a thread-pool thread. That loop copies each datagram into its own array and passes it to
 * every registered handler. Write sends a whole buffer to IpAddress and TransmitPort, and Close
 * shuts both sockets, which also ends the receive loop.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Nodes.Communication
{
    /// <summary>
    /// UDPSettings defines the addressing mode, ip address and
    /// udp port numbers for transmitting and receiving.
    /// </summary>
    public class UDPSettings
    {
        /// <summary>
        /// UDP Address
        /// </summary>
        public IPAddress IpAddress { get; set; }

        /// <summary>
        /// Destination UDP Port
        /// </summary>
        public int TransmitPort { get; set; }

        /// <summary>
        /// Local Bind UDP Port
        /// </summary>
        public int ReceivePort { get; set; }

        /// <summary>
        /// Broadcast | Unicast | Multicast
        /// </summary>
        public UDPMode Mode { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public UDPSettings() { }
    }

    /// <summary>
    /// UdpNode Delivers Packets over UDP
    /// </summary>
    public class UdpNode
    {
        #region Private Fields

        private Socket TransmitSocket { get; set; }
        private Socket ReceiveSocket { get; set; }
        /// <summary>
        /// The same delegate may be added more than once, and it is then called once for each time
        /// it was added.
        /// </summary>
        private readonly List<Action<byte[]>> m_receivers = new List<Action<byte[]>>();


        #endregion

        #region Constructor

        /// <summary>
        /// UdpNode is Node for UDP Communications 
        /// over IP4 addressing
        /// </summary>
        public UdpNode()
        {
            // build a settings object
            Settings = new UDPSettings();

            // default to IPV4
            TransmitSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            ReceiveSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            // default settings
            Settings = new UDPSettings();
        }

        public UDPSettings Settings { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Open the UDP Channel
        /// </summary>
        public void Open()
        {

            // Bind reads ReceivePort as it is now, so Settings must be filled in first; if the
            // port is taken, Bind throws and Open stops before setting options or starting the
            // loop.
            ReceiveSocket.Bind(new IPEndPoint(IPAddress.Any, Settings.ReceivePort));

            // for broadcast modes enable broadcast
            switch (Settings.Mode)
            {
                case UDPMode.Broadcast:
                    TransmitSocket.EnableBroadcast = true;
                    break;

                case UDPMode.Unicast:
                    TransmitSocket.EnableBroadcast = false;
                    break;

                case UDPMode.Multicast:
                    // Set multicast  options
                    TransmitSocket.EnableBroadcast = false;
                    // Both sockets join the group named by IpAddress, so in this mode IpAddress
                    // must be a multicast address.
                    TransmitSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(Settings.IpAddress));
                    ReceiveSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(Settings.IpAddress));
                    break;
            }

            ThreadPool.QueueUserWorkItem(ReceiveUdpTraffic, ReceiveSocket);
        }

        /// <summary>
        /// Close the UDP Channel
        /// </summary>
        public void Close()
        {
            TransmitSocket.Close();
            ReceiveSocket.Close();
        }

        public void RemoveReadHandler(Action<byte[]> readHandler)
        {
            // Removes only the first matching registration; an unknown handler is ignored.
            lock (m_receivers)
            {
                m_receivers.Remove(readHandler);
            }
        }

        /// <summary>
        /// Read a datagram
        /// </summary>
        /// <param name="readHandler">The handler is a function that takes a byte buffer</param>
        public void Read(Action<byte[]> readHandler)
        {
            lock (m_receivers)
            {
                m_receivers.Add(readHandler);
            }
        }

        /// <summary>
        /// Write to the transmit socket
        /// </summary>
        /// <param name="bytetowrite"></param>
        public void Write(byte[] bytetowrite)
        {
            if (bytetowrite == null || TransmitSocket == null)
            { return; }

            // A new endpoint is built on every call, so a change to IpAddress or TransmitPort
            // takes effect on the next Write.
            TransmitSocket.SendTo(bytetowrite, bytetowrite.Length, SocketFlags.None, new IPEndPoint(Settings.IpAddress, Settings.TransmitPort));
        }

        #endregion

        #region Private Methods
        private void ReceiveUdpTraffic(object o)
        {
            Socket receiveSocket = o as Socket;

            // Any socket exception, including the one thrown when Close shuts a blocked socket, leaves
            // the loop through the empty catch and stops receiving for good.
            try
            {
                var buffer = new byte[2048];
                // ReceiveFrom overwrites ep with the sender's address.
                EndPoint ep = new IPEndPoint(IPAddress.Any, Settings.ReceivePort);

                while (receiveSocket != null && receiveSocket.IsBound)
                {
                    int bytesReceived = ReceiveSocket.ReceiveFrom(buffer, ref ep);

                    // Handlers get exactly the payload: a 37-byte datagram yields a 37-byte array,
                    // and the rest of the 2048-byte buffer is ignored.
                    var data = new byte[bytesReceived];
                    Buffer.BlockCopy(buffer, 0, data, 0, bytesReceived);

                    // Iterating over a copy means a handler that calls Read or RemoveReadHandler
                    // does not break the foreach.
                    List<Action<byte[]>> receivers;
                    lock (m_receivers)
                    {
                        receivers = new List<Action<byte[]>>(m_receivers);
                    }
                    foreach (var receiver in receivers)
                    {
                        try
                        {
                            receiver.Invoke(data);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
