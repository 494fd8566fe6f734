using System;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ilogger = Ixmebex.NLogger.ILogger;
using Observations = Ixmebex.Observations;

using Ixmebex.Observations;
using Ixmebex.NLogger;
using Ixmebex.Helpers;
using ErrorCodes = Ixmebex.Helpers.ErrorCodes;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Listener
{
    #region LoggerUDPListeners


    /// <summary>
    /// Logger UDP client listener interface.
    /// </summary>
    [Serializable]
    public class LoggerUDPListeners : EverlastingMarshalByRefObject, ILoggerUDPListeners
    {
        /// <summary>
        /// The starting port number for the UDP comms command connections
        /// </summary>
        static int StartPortNumber = 2222;   // default port number to start with

        ilogger m_ILogger;
        IAlarmsAndEvents m_AlarmEventMgrs;

        /// <summary>
        /// List of UDP connections which the component has
        /// </summary>
        List<UDPListener> m_Listeners;
        int NextPortNumber;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ilogger">Handle to our ILogger interface</param>
        public LoggerUDPListeners(ilogger ilogger)
        {
            m_ILogger = ilogger;
            m_Listeners = new List<UDPListener>();

            NextPortNumber = StartPortNumber;
        }

        
        /// <summary>
        /// Destructor
        /// </summary>
        ~LoggerUDPListeners()
        {
            DestroyAllUDPListeners();
        }

        
        /// <summary>
        /// Creates a UDP Listener on a specified IP address and a unique port
        /// </summary>
        /// <param name="ipaddress">IP address to pass back to the user for the new listener</param>
        /// <param name="Port">Port to definie for the new listener</param>
        /// <returns>True if successful otherwise false</returns>
        public virtual bool CreateUDPListener(ref IPAddress ipaddress, ref int Port)
        {
            bool success = false;

            try
            {
                Port = NextPortNumber;
                UDPListener hUDPListener = new UDPListener(m_ILogger, ipaddress, Port);
                if (hUDPListener != null)
                {
                    m_Listeners.Add(hUDPListener);
                    NextPortNumber++;
                    IPHostEntry hostEntry;
                    hostEntry = Dns.GetHostEntry(Dns.GetHostName());
                    ipaddress = IPAddress.Parse(hostEntry.AddressList.GetValue(0).ToString());
                    success = true;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[LUL] Unexpected exception thrown when trying to create a UDP listener.", (int)ErrorCodes.LUL_CREATE_UDP_LISTENER);
            }
            return success;
        }

        /// <summary>
        /// Destroys a UDP listener at the given port
        /// </summary>
        /// <param name="Port">Port of the UDP listener to destroy</param>
        /// <returns>True if successful otherwise false</returns>
        public virtual bool DestroyUDPListener(int Port)
        {
            bool success = false;
            int nIndex = Port - StartPortNumber;

            try
            {
                UDPListener hUDPListener = m_Listeners[nIndex];
                if (hUDPListener != null)
                {
                    hUDPListener.StopListening();
                    hUDPListener = null;
                    m_Listeners[nIndex] = null;
                    success = true;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[LUL] Unexpected exception thrown when trying to destroy a UDP listener.", (int)ErrorCodes.LUL_DESTROY_UDP_LISTENER);
            }
            return success;
        }
        
        /// <summary>
        /// Destroys all the created UDP listeners
        /// </summary>
        /// <returns>True if successful otherwise false</returns>
        public virtual bool DestroyAllUDPListeners()
        {
            bool success = false;

            try
            {
                foreach (UDPListener hUDPListener in m_Listeners)
                {
                    if (hUDPListener != null)
                    {
                        hUDPListener.StopListening();
                    }
                }
                m_Listeners.Clear();
                NextPortNumber = StartPortNumber;
                success = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[LUL] Unexpected exception thrown when trying to destroy all UDP listeners.", (int)ErrorCodes.LUL_DESTROY_ALL_UDP_LISTENER);
            }
            return success;
        }

        /// <summary>
        /// Starts DGRAM listening
        /// </summary>
        /// <param name="Port">Port of DGRAM to start listening</param>
        /// <returns>True if successful otherwise false</returns>
        public virtual bool StartListening(int Port)
        {
            bool success = false;
            int nIndex = Port - StartPortNumber;

            try
            {
                UDPListener hUDPListener = m_Listeners[nIndex];
                if (hUDPListener != null)
                {
                    success = hUDPListener.StartListening();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[LUL] Unexpected exception thrown when trying to start a UDP listener.", (int)ErrorCodes.LUL_START_LISTENING_ON_UDP_LISTENER);
            }
            return success;
        }

        /// <summary>
        /// Stops DGRAM listening
        /// </summary>
        /// <param name="Port">Port of DGRAM to stop listening</param>
        /// <returns>True if successful otherwise false</returns>
        public virtual bool StopListening(int Port)
        {
            bool success = false;
            int nIndex = Port - StartPortNumber;

            try
            {
                UDPListener hUDPListener = m_Listeners[nIndex];
                if (hUDPListener != null)
                {
                    success = hUDPListener.StopListening();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[LUL] Unexpected exception thrown when trying to stop a UDP listener.", (int)ErrorCodes.LUL_STOP_LISTENING_ON_UDP_LISTENER);
            }
            return success;
        }

        #region Member functions

        /// <summary>
        /// Sets ths IAlarmsAndEvents interface
        /// </summary>
        public IAlarmsAndEvents LoggerAlarmAndEvents
        {
            set { m_AlarmEventMgrs = value; }
        }

        /// <summary>
        /// Destroys the DGRAM sockets etc
        /// </summary>
        private void Dispose()
        {
            DestroyAllUDPListeners();
        }

        #endregion


        

    }//class LoggerUDPListeners

    #endregion LoggerUDPListeners


    #region UDPListener
    [Serializable]
    internal class UDPListener
    {
        /// <summary>
        /// Identifies the maximum size of the datagram receive buffer
        /// </summary>
        private const ushort MAX_RECEIVE_BUFFER_SIZE = 8192;

        /// <summary>
        /// Handle to the ILogger interface
        /// </summary>
        [NonSerialized]
        ilogger m_ILogger;

        /// <summary>
        /// Thread handle for the receive reading thread
        /// </summary>
        [NonSerialized]
        Thread m_ReadThread;
        
        /// <summary>
        /// Socket handle for receiving datagrams
        /// </summary>
        [NonSerialized]
        Socket m_ReceiveDataSocket;

        /// <summary>
        /// IPEndPoint instance for receiving datagrams
        /// </summary>
        IPEndPoint m_fromEndPoint;

        /// <summary>
        /// Indicates whether the receive thread should be stopped or not
        /// </summary>
        bool m_bLoggerReadUDPDataRunning;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ilogger">Handle to our ILogger interface</param>
        /// <param name="ipaddress">IP address to listen to</param>
        /// <param name="nPort">Port to listen on</param>
        public UDPListener(ilogger ilogger, IPAddress ipaddress, int nPort)
        {
            m_ILogger = ilogger;
            m_ReadThread = null;
            m_ReceiveDataSocket = null;
            m_bLoggerReadUDPDataRunning = false;
            InitializeListener(ipaddress, nPort);
        }

        /// <summary>
        /// Destuctor
        /// </summary>
        ~UDPListener()
        {
            StopListening();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        private void Dispose()
        {
            StopListening();
        }

        /// <summary>
        /// Initialises and configures the Listener object for receiving datagram comms
        /// </summary>
        /// <param name="ipaddress">IP address to listen to</param>
        /// <param name="nPort">Port to listen on</param>
        /// <returns></returns>
        private ushort InitializeListener(IPAddress ipaddress, int nPort)
        {
            try
            {
                // Create the data receive socket
                m_ReceiveDataSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

                // Bind the data receive socket to the receive endpoint
                m_fromEndPoint = new IPEndPoint(ipaddress, nPort);
                m_ReceiveDataSocket.Bind(m_fromEndPoint);

                // Create and start the thread for reading data from the network
                m_bLoggerReadUDPDataRunning = true;
                m_ReadThread = new Thread(new ThreadStart(ReadUDPDataItems));
                if (m_ReadThread != null)
                {
                    m_ReadThread.Start();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                throw;
            }
            return 0;
        }

        /// <summary>
        /// DGRAM receive
        /// </summary>
        private void ReadUDPDataItems()
        {
            try
            {
                // Create an UPD reception buffer
                byte[] receiveBuffer = new byte[MAX_RECEIVE_BUFFER_SIZE];
                m_ReceiveDataSocket.ReceiveBufferSize = MAX_RECEIVE_BUFFER_SIZE;

                // Supposed to loop until IP connection is closed/dropped
                while (m_bLoggerReadUDPDataRunning)
                {
                    int nNumBytes = 0;
                    EndPoint from = m_fromEndPoint;
                    try
                    {
                        nNumBytes = m_ReceiveDataSocket.ReceiveFrom(receiveBuffer, ref from);
                    }
                    catch (SocketException socketException)
                    {
                        if (socketException.SocketErrorCode != SocketError.MessageSize)
                        {
                            throw;
                        }
                        WindowsEvent.Log(socketException);
                        continue;
                    }

                    MemoryStream memStreamInput = new MemoryStream(receiveBuffer);
                    BinaryFormatter formatter = new BinaryFormatter();
                    // Any host can reach the port, so only the types a list of logger data items
                    // holds may be created; another type ends in the catch below.
                    formatter.Binder = new LoggerDataItemsBinder();

                    List<ILoggerDataItem> observationItems = null;
                    try
                    {
                        observationItems = (List<ILoggerDataItem>)formatter.Deserialize(memStreamInput);
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "[LOG]:[LUL] Unexpected exception thrown when trying to read dataitems from a UDP connection.", (int)ErrorCodes.LUL_READ_UDP_DATAITEMS);
                        continue;
                    }

                    if (observationItems != null)
                    {
                        m_ILogger.Log(observationItems);
                    }

                }


            }
            catch (Exception ex)
            {
                if (m_bLoggerReadUDPDataRunning)
                    WindowsEvent.Log(ex, "[LOG]:[LUL] Unexpected exception thrown when trying to read UDP data items.", (int)ErrorCodes.LUL_READ_UDP_DATAITEMS_OUTER);
                if (m_ReceiveDataSocket != null)
                {
                    m_ReceiveDataSocket.Close();
                    m_ReceiveDataSocket = null;
                }
            }
        }

        /// <summary>
        /// Starts listening on the DGRAM comms thread
        /// </summary>
        /// <returns>True if successful otherwise falses</returns>
        public bool StartListening()
        {
            bool result = false;
            try
            {
                if ((m_ReadThread != null) && (m_ReadThread.IsAlive))
                {
                    result = true;
                }
                else
                {
                    m_bLoggerReadUDPDataRunning = true;
                    if (m_ReadThread != null)
                    {
                        if (m_ReceiveDataSocket == null)
                        {
                            m_ReceiveDataSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                            m_ReceiveDataSocket.Bind(m_fromEndPoint);
                        }
                        m_ReadThread = new Thread(new ThreadStart(ReadUDPDataItems));
                        m_ReadThread.Start();
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Stops listening on the DGRAM comms thread
        /// </summary>
        /// <returns>True if successful otherwise false</returns>
        public bool StopListening()
        {
            bool result = false;

            try
            {
                m_bLoggerReadUDPDataRunning = false;
                if (m_ReceiveDataSocket != null)
                {
                    m_ReceiveDataSocket.Close();
                }
                if ((m_ReadThread != null) && (m_ReadThread.IsAlive))
                {
                    m_ReadThread.Join();
                    result = true;
                }
                else
                {
                    result = true;
                }
                m_ReceiveDataSocket = null;

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Restricts the types BinaryFormatter may create from a datagram to those a list of
        /// logger data items holds, as accepted by IsAllowed.
        /// </summary>
        private sealed class LoggerDataItemsBinder : SerializationBinder
        {
            /// <summary>
            /// Unknown and disallowed types both end in a SerializationException, which the
            /// receive loop logs before it waits for the next datagram.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("Type not allowed: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Array element types and every generic argument must pass as well as the type itself.
            /// The data items and everything they hold come from the Ixmebex assemblies; from the
            /// framework they use primitives, enums, strings, decimal, DateTime, TimeSpan, the
            /// generic collections with their comparers, and Type values, which BinaryFormatter
            /// writes as a UnitySerializationHolder.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                if (type.IsGenericType)
                {
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsAllowed(argument))
                        {
                            return false;
                        }
                    }
                    type = type.GetGenericTypeDefinition();
                }
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan)
                    || type == typeof(Type) || type.FullName == "System.UnitySerializationHolder")
                {
                    return true;
                }
                // HashSet<T> lives in System.Core on .NET Framework, the other collections in the
                // core library assembly.
                if (type.Namespace == "System.Collections.Generic"
                    && (type.Assembly == typeof(object).Assembly || type.Assembly == typeof(HashSet<>).Assembly))
                {
                    return true;
                }
                return type.Assembly.GetName().Name.StartsWith("Ixmebex.", StringComparison.Ordinal);
            }
        }
    }
    #endregion //private class UDPListener

    

}//namespace Ixmebex.NLogger.Listener
