/*
 * Maintains one TCP connection to a device and moves received bytes off the socket threads.
 * Connect opens the socket and waits briefly for ConnectCallback. It then starts a chain of
 * BeginReceive calls whose callback copies each chunk into m_ByteStream and re-arms itself. A
 * separate service thread started by StartDataServiceThread takes chunks from that queue and
 * raises ReceivedData, so listeners never run on socket callback threads. Transmit queues sends
 * with BeginSend. Any connect, receive or send failure leads to Close, which marks the client not
 * connected, tells the service thread to stop and disposes the socket.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.Net;
using System.Collections.Concurrent;
using Ixmebex.Helpers;

/// <summary>
/// Pairs a socket with the buffer that BeginReceive fills, and is passed as the async state to
/// ConnectCallback and ReceiveCallback. The same buffer is reused for every receive, so the bytes
/// read are copied out before the next receive starts.
/// </summary>
public class StateObject
{
    private Socket m_workSocket;
    /// <summary>
    /// Sizes both the buffer array and the count passed to BeginReceive, so one receive delivers at
    /// most this many bytes.
    /// </summary>
    public const int BufferSize = 16348;
    private byte[] m_DataBuffer = new byte[BufferSize];

    public StateObject(Socket workSocket)
    {
        m_workSocket = workSocket;
    }

    public Socket WorkSocket
    {
        get { return m_workSocket; }
    }

    public byte[] DataBuffer
    {
        get { return m_DataBuffer; }
        set { m_DataBuffer = value; }
    }
}

/// <summary>
/// An asynchrnous socket client
/// </summary>
public class AsynchronousEthernetClient
{
    /// <summary>
    /// How long a restart of the service thread waits for the previous loop to report that it has
    /// finished.
    /// </summary>
    const int _THREAD_TIMEOUT = 1000;

    /// <summary>Event handler delegate for connection</summary>
    public delegate void ConnectedDelegate(object sender, EventArgs e);

    /// <summary>
    /// Serialises Connect; it is held for writing during the whole connect attempt, including the
    /// wait of up to 500 ms for the connect callback.
    /// </summary>
    LevelledReaderWriterLockSlim m_ConnectLock = new LevelledReaderWriterLockSlim(6, "m_ConnectLock");
    protected int m_nServerPort = Int32.MinValue;
    /// <summary>
    /// Signalled while no service loop is running. It starts signalled so the first
    /// StartDataServiceThread does not wait; StartDataServiceThread resets it before starting the
    /// loop and ServiceReceiveQueue sets it on exit.
    /// </summary>
    private ManualResetEvent m_ThreadFinished = new ManualResetEvent(true);
    /// <summary>
    /// Auto-reset, so each Set from ConnectCallback releases exactly one wait in Connect.
    /// </summary>
    private AutoResetEvent connectDone = new AutoResetEvent(false);
    /// <summary>
    /// Written from Connect, ConnectCallback and Close on different threads, and read through
    /// Connected and IsOpen.
    /// </summary>
    private ConnectionStatus m_Connected;
    private Socket m_Socket;
    private IPAddress m_IPAddress = IPAddress.None;

    /// <summary>Received data action event</summary>
    public Action<byte[]> ReceivedData;
    /// <summary>Connected event</summary>
    public Action<bool> ConnectedEvent;

    /// <summary>
    /// Enumeration for current connection status
    /// </summary>
    public enum ConnectionStatus
    {
        NotConnected = 0,
        Connecting = 1,
        Connected = 2,
        Failed = 3,
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="ipAddress">IP address</param>
    /// <param name="nPort">port</param>
    public AsynchronousEthernetClient(IPAddress ipAddress, int nPort)
    {
        m_IPAddress = ipAddress;
        m_nServerPort = nPort;
        // The constructor connects at once, so it blocks for up to the connect wait. If the device
        // does not answer, the object is left NotConnected.
        Open();
    }

    /// <summary>
    /// Hand-off queue between the receive callbacks, which add copied chunks, and
    /// ServiceReceiveQueue, which takes them in arrival order.
    /// </summary>
    BlockingCollection<byte[]> m_ByteStream = new BlockingCollection<byte[]>();
    /// <summary>
    /// Run flag for the service loop. StartDataServiceThread sets it true before starting the
    /// loop and StopDataServiceThread clears it; the loop then exits within one 100 ms take
    /// timeout plus the time of any handler still running.
    /// </summary>
    bool m_bServiceByteStream;

    /// <summary>
    /// Start new thread to service data from the network card
    /// </summary>
    void StartDataServiceThread()
    {
        try
        {
            // Clearing the run flag first lets any earlier loop finish. m_ThreadFinished is set
            // once that loop has exited, so the wait below keeps two loops from draining the same
            // queue.
            StopDataServiceThread();
            if (m_ThreadFinished.WaitOne(_THREAD_TIMEOUT))
            {
                // Marks the loop as running before setting the run flag, so a later StartDataServiceThread
                // waits for this loop to end.
                m_ThreadFinished.Reset();
                m_bServiceByteStream = true;
                Ixmebex.Helpers.SimpleThread.Start(ServiceReceiveQueue, true, "Service Rx Queue");
            }
            else
                WindowsEvent.Log("Timed out waiting for receive thread to start");
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex);
        }
    }

    /// <summary>
    /// Stop the byte stream service thread
    /// </summary>
    void StopDataServiceThread()
    {
        m_bServiceByteStream = false;
    }


    /// <summary>
    /// Connect to a given IP address and port
    /// </summary>
    /// <param name="ipAddress">IP address</param>
    /// <param name="nPort">port </param>
    public void Connect(IPAddress ipAddress, int nPort)
    {
        using (m_ConnectLock.EnterWrite(33000))
        {
            // A socket that is already connected is left alone, and ConnectedEvent is not raised
            // again.
            if (m_Socket != null && m_Socket.Connected)
                return;

            try
            {
                m_IPAddress = ipAddress;
                m_nServerPort = nPort;
                // The service thread is started before the socket exists, so it is already
                // draining m_ByteStream when the first receive completes.
                StartDataServiceThread();

                m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                StateObject state = new StateObject(m_Socket);
                if (state.WorkSocket != null)
                {
                    state.WorkSocket.BeginConnect(new IPEndPoint(ipAddress, nPort), ConnectCallback, state);
                    m_Connected = ConnectionStatus.Connecting;

                    // Waits up to 500 ms for ConnectCallback to signal success. On timeout the
                    // status stays Connecting and the finally block closes the socket, so a slow
                    // device needs another call to Connect.
                    if (connectDone.WaitOne(500))
                    {
                        m_Connected = ConnectionStatus.Connected;

                        // Starts the receive chain; each ReceiveCallback re-arms the next receive,
                        // so this first call is the only one made here.
                        state.WorkSocket.BeginReceive(
                            state.DataBuffer,
                            0,
                            StateObject.BufferSize,
                            SocketFlags.None,
                            ReceiveCallback,
                            state);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            finally
            {
                // Every path that did not reach Connected, including exceptions, closes the socket
                // and stops the service thread started above.
                if (m_Connected != ConnectionStatus.Connected)
                    Close();
            }
        }

        try
        {
            // Raised after the write lock is released, so the handler runs without holding it;
            // only success is reported here.
            if (m_Connected == ConnectionStatus.Connected)
                if (ConnectedEvent != null)
                    ConnectedEvent(true);
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex);
        }
    }

    /// <summary>
    /// Open the connection
    /// </summary>
    void Open()
    {
        Connect(m_IPAddress, m_nServerPort);
    }

    /// <summary>
    /// Return whether connection is open or not
    /// </summary>
    /// <returns>True if connection is open, else false</returns>
    public bool IsOpen()
    {
        // True only in the Connected state; Connecting and Failed both report closed.
        bool retVal = false;
        try
        {
            if (Connected == ConnectionStatus.Connected)
                retVal = true;
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex);
        }
        return retVal;
    }

    /// <summary>
    /// Connect callback
    /// </summary>
    /// <param name="ar">result</param>
    private void ConnectCallback(IAsyncResult ar)
    {
        bool bSuccess = false;
        try
        {
            StateObject state = (StateObject)ar.AsyncState;
            if (state != null && state.WorkSocket != null)
            {
                // EndConnect throws if the connection failed, which skips the success steps and
                // leads to Close in the finally block.
                state.WorkSocket.EndConnect(ar);
                m_Connected = ConnectionStatus.Connected;
                connectDone.Set();
                bSuccess = true;
            }
        }
        catch (ObjectDisposedException) { }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex);
        }
        finally
        {
            // A callback for a socket that is no longer the current one leaves the current
            // connection alone; only a failure of the current socket calls Close.
            StateObject owner = ar.AsyncState as StateObject;
            if (!bSuccess && (owner == null || owner.WorkSocket == m_Socket))
                Close();
        }
    }

    /// <summary>
    /// Receive lowest level data thread
    /// </summary>
    /// <param name="o">state</param>
    private void ReceiveThread(Object o)
    {
        StateObject state = o as StateObject;

        while (state.WorkSocket.Connected)
        {
            try
            {
                SocketError se;
                int nBytesRead = state.WorkSocket.Receive(state.DataBuffer, 0, state.DataBuffer.Length, SocketFlags.None, out se);
                if (nBytesRead > 0)
                {
                    byte[] receivedData = new byte[nBytesRead];
                    Array.Copy(state.DataBuffer, receivedData, nBytesRead);
                    m_ByteStream.Add(receivedData);
                }
                else
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
    }


    /// <summary>
    /// Receieve callback
    /// </summary>
    /// <param name="ar">results</param>
    private void ReceiveCallback(IAsyncResult ar)
    {
        bool bOK = true;
        try
        {
            StateObject state = (StateObject)ar.AsyncState;
            if (state != null)
            {
                Socket workSocket = state.WorkSocket;
                // Once Close has run, the socket is no longer connected, so the chain stops here
                // without calling EndReceive.
                if (workSocket != null && workSocket.Connected)
                {
                    // Zero bytes from EndReceive means the remote side shut down the connection,
                    // and the client closes in response.
                    int bytesRead = workSocket.EndReceive(ar);
                    if (bytesRead > 0)
                    {
                        // The chunk is copied out because the next BeginReceive reuses
                        // state.DataBuffer and would overwrite it. Example: reading 37 bytes gives
                        // a new 37-byte array.
                        byte[] receivedData = new byte[bytesRead];
                        Array.Copy(state.DataBuffer, receivedData, bytesRead);
                        m_ByteStream.Add(receivedData);

                        // Go again
                        workSocket.BeginReceive(
                                state.DataBuffer,
                                0,
                                StateObject.BufferSize,
                                SocketFlags.None,
                                ReceiveCallback,
                                state);
                    }
                    else
                    {
                        Close();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex);
            bOK = false;
        }
        finally
        {
            // Any exception, including one from re-arming the receive, closes the connection, so
            // the client is never left marked connected with the receive chain broken.
            if (!bOK)
                Close();
        }
    }



/// <summary>
/// Service the incoming byte stream
/// </summary>
void ServiceReceiveQueue()
    {
        while (m_bServiceByteStream)
        {
            try
            {
                // The 100 ms take timeout bounds how long the loop takes to notice a cleared run
                // flag when no data arrives.
                byte[] readBuffer;
                // Wait for first set of data, returns false if we timeout
                if (m_ByteStream.TryTake(out readBuffer, 100))
                {
                    // ReceivedData runs on this thread, one chunk at a time in arrival order. An
                    // exception thrown by it is logged and the loop keeps going.
                    if (ReceivedData != null)
                        ReceivedData(readBuffer);
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.ToString());
            }
        };

        // Tells StartDataServiceThread that a new loop may now be started.
        m_ThreadFinished.Set();
    }

    /// <summary>
    /// Send callback. Close connection fails.
    /// </summary>
    /// <param name="ar">results</param>
    private void SendCallback(IAsyncResult ar)
    {
        bool bOK = true;  
        try
        {
            // The async state is the socket that Transmit passed to BeginSend.
            Socket Server = (Socket)ar.AsyncState;   
            if( Server != null )
                Server.EndSend(ar);
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex);
            bOK = false;
        }
        finally
        {
            if (!bOK)
                Close();
        }
    }
    
    /// <summary>
    /// Transmit the given bytes
    /// </summary>
    /// <param name="byteData">byte data</param>
    /// <returns>True if queued, else false.</returns>
    public bool Transmit(byte[] byteData)
    {
        bool bOK = true;
        bool bSuccess = false;
        if (m_Socket != null && m_Socket != null)
        {
            try
            {
                if (m_Socket.Connected)
                {
                    // Returns as soon as the send is queued, and completion and errors arrive in
                    // SendCallback. So a return of true means queued, not delivered.
                    m_Socket.BeginSend(byteData, 0, byteData.Length, SocketFlags.None, SendCallback, m_Socket);
                    bSuccess = true;
                }
                else
                {
                    // A socket that exists but is no longer connected is closed, and the call
                    // returns false.
                    Close();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                bOK = false;
            }
            finally
            {
                if (!bOK)
                    Close();
            }
        }
        return bSuccess;
    }

    /// <summary>
    /// Close the connection
    /// </summary>
    /// <returns>True if disconnected else false</returns>
    public bool Close()
    {
        bool bOK = true;

        // Status is cleared first, so IsOpen reports closed even if shutting down the socket
        // throws.
        m_Connected = ConnectionStatus.NotConnected;

        StopDataServiceThread();

        try
        {
            if (m_Socket != null)
            {
                // Shutdown is only valid on a connected socket; otherwise the socket is just
                // closed.
                if (m_Socket.Connected)
                    m_Socket.Shutdown(SocketShutdown.Both);

                m_Socket.Close();
            }
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex);
        }

        // Clearing the field makes Transmit return false and lets Connect create a fresh socket.
        m_Socket = null;

        // Returns true in every case; failures are only logged.
        return bOK;
    }

    /// <summary>
    /// Get the connection status
    /// </summary>
    public ConnectionStatus Connected
    {
        get { return m_Connected; }
    }



}
