using System;
using System.Collections.Generic;
using System.Diagnostics;       // for Trace
using System.Text;		// ASCIIEncoding
using System.Threading;         // for AutoResetEvent
using System.Timers;
using System.IO;                // for FileNotFoundException
using System.Net;               // for EndPoint
using System.Net.Sockets;
using System.Xml;               // used for message deserialisation

using Ixmebex;                // For : IPHelpers
using Ixmebex.Helpers;        // for : NonReEntrantTimer, LevelledReaderWriterLockSlim
using Ixmebex.Security;   // for eDeNovoProductType

namespace Ixmebex
{
	/// <summary>
	/// This class implements a peer to peer negotiation protocol to automatically establish a 
	/// unique IP address from a pool of available addresses for a variable number of PC's 
	/// without the need to refer to a central point of authority.
	/// </summary>
	[Serializable]
	public class Haggler : MarshalByRefObject, IDisposable
	{
		// Hagglng communications protocol settings
		private const string HagglerMulticastAddress = "229.228.227.226";
		private const int HagglerMulticastPort = 37691;
		private const int HagglerMulticastTTL = 6;
		private const double HaggleTimerIntervalMS = 4000;
		private const int HagglerDeadTimeoutSeconds = 12;	// Need three attempts to resend via UDP (implementation is 4 seconds)

		/// <summary>
		/// private class that holds all of the info required to allow multicasting 
		/// from all available network adaptors 
		/// </summary>
		private class AdapterThreadInfo
		{
			public IPEndPoint TCPEndpoint { get; set; }
			public TcpListener TcpServer { get; set; }
			public bool Running { get; set; }
			public AutoResetEvent Accepting { get; set; }
		}

		volatile private bool m_bDirty;
		public bool Dirty { get { return m_bDirty; } set { if (m_bDirty != value) { m_bDirty = value; } } }
		public bool IsStarted { get; set; }         // when stop just refuse to start Haggling again.

		// Event handlers
		public delegate void InstanceInfoDelegate(InstanceInfo instanceInfo);
		public event InstanceInfoDelegate RemoteInstanceInfoAddedEvent;
		public event InstanceInfoDelegate RemoteInstanceInfoChangedEvent;
		public event InstanceInfoDelegate RemoteInstanceInfoRemovedEvent;
		public event InstanceInfoDelegate InstanceAssignedEvent;
		//#########################################################################
		// Initialisations
		//#########################################################################

		private NonReEntrantTimer m_HaggleTimer;
		private bool m_bHagglingComplete;

		// Instance info for this instance
		private LevelledReaderWriterLockSlim m_MyInstanceInfoLock = new LevelledReaderWriterLockSlim(1.0, "m_MyInstanceInfoLock");
		private InstanceInfo m_MyInstanceInfo;

		// My Haggler multicast sender
		private IPMulticastSender m_IPMulticastSender;

		// My Haggler multicast receiver
		private IPMulticastReceiver m_IPMulticastReceiver;

		// Instance info from other instances
		private LevelledReaderWriterLockSlim m_ReceivedInstanceInfoLock = new LevelledReaderWriterLockSlim(2.0, "m_ReceivedInstanceInfoLock");
		private Dictionary<long, InstanceInfo> m_ReceivedInstanceInfo;

		// IP Addresses of our TCP/IP Adapter threads so that we can always receive TCP/IP Haggle packets to 
		// any of our addresses on any of our NIC cards
		private LevelledReaderWriterLockSlim m_AdapterThreadInfoLock = new LevelledReaderWriterLockSlim(3.0, "m_AdapterThreadInfoLock");
		private List<AdapterThreadInfo> m_AdapterThreadInfo;

		// Haggle settings
		private long m_LowestHaggleValue;
		private bool m_bMulticastOnLocalHost;
		private long m_HighestHaggleValue;
		private int m_HaggleValueStepSize;

		// List of remote endpoints for DuRed servers
		private List<IPEndPoint> m_DualRedundantServerEndPoints;

		//#########################################################################
		// Properties
		//#########################################################################

		/// <summary>
		/// Product type this instance was started as
		/// </summary>
		public eDeNovoProductType ApplicationStartupType
		{
			get
			{
				if (m_MyInstanceInfo != null)
				{
					Trace.WriteLine("Haggler.ApplicationStartupType.get returning " + m_MyInstanceInfo.ApplicationStartupType.ToString());
					return m_MyInstanceInfo.ApplicationStartupType;
				}
				Trace.WriteLine("Haggler.ApplicationStartupType.get returning unknown because m_MyInstanceInfo is null");
				return eDeNovoProductType.eProductUnknown;
			}
			set
			{
				if (m_MyInstanceInfo != null)
				{
					m_MyInstanceInfo.ApplicationStartupType = value;
					Trace.WriteLine("Haggler.ApplicationStartupType.set " + value.ToString());
				}
			}
		}

		/// <summary>
		/// Version string of this instance
		/// </summary>
		public string MyVersion
		{
			get
			{
				if (m_MyInstanceInfo != null)
				{
					return m_MyInstanceInfo.Version;
				}
				return String.Empty;
			}
			set
			{
				if (m_MyInstanceInfo != null)
				{
					m_MyInstanceInfo.Version = value;
				}
			}
		}

		/// <summary>
		/// Instance info for this instance
		/// </summary>
		public InstanceInfo MyInstance
		{
			get { return m_MyInstanceInfo; }
		}

		/// <summary>
		/// Copies of the instance info received from all remote instances
		/// </summary>
		public List<InstanceInfo> RemoteInstances
		{
			get
			{
				List<InstanceInfo> remoteInstances = new List<InstanceInfo>();
				if (m_ReceivedInstanceInfo != null)
				{
					using (m_ReceivedInstanceInfoLock.EnterRead())
					{
						foreach (InstanceInfo remoteInst in m_ReceivedInstanceInfo.Values)
						{
							remoteInstances.Add(new InstanceInfo(remoteInst));
						}
					}
				}
				return remoteInstances;
			}
		}

		/// <summary>
		/// Whether the DeNovo core is running on this instance
		/// </summary>
		public bool DeNovoCoreRunning
		{
			get { return m_MyInstanceInfo != null && m_MyInstanceInfo.DeNovoCoreRunning; }
			set
			{
				if (m_MyInstanceInfo != null && m_MyInstanceInfo.DeNovoCoreRunning != value)
				{
					m_MyInstanceInfo.DeNovoCoreRunning = value;
					Dirty = true;
				}
			}
		}

		/// <summary>
		/// Whether the local UI is running on this instance
		/// </summary>
		public bool LocalUIRunning
		{
			get { return m_MyInstanceInfo != null && m_MyInstanceInfo.LocalUIRunning; }
			set
			{
				if (m_MyInstanceInfo != null && m_MyInstanceInfo.LocalUIRunning != value)
				{
					m_MyInstanceInfo.LocalUIRunning = value;
					Dirty = true;
				}
			}
		}

		/// <summary>
		/// Endpoints of the DuRed servers
		/// </summary>
		public List<IPEndPoint> DualRedundantServerEndPoints
		{
			get { return m_DualRedundantServerEndPoints; }
			set
			{
				try
				{
					using (m_MyInstanceInfoLock.EnterWrite(33000))
					{
						m_DualRedundantServerEndPoints = value;
					}
					Dirty = true;
				}
				catch (Exception) { }
			}
		}

		//#########################################################################
		// Constuctor
		//#########################################################################

		/// <summary>
		/// Constructor
		/// </summary>
		public Haggler()
		{
			IsStarted = false;
			m_MyInstanceInfo = null;
			m_IPMulticastSender = null;
			m_IPMulticastReceiver = null;
			m_AdapterThreadInfo = null;
			m_ReceivedInstanceInfo = null;
			m_HaggleTimer = new NonReEntrantTimer();
			m_HaggleTimer.Elapsed += new System.Timers.ElapsedEventHandler(m_HaggleTimer_Elapsed);
		}

		//#########################################################################
		// Public methods
		//#########################################################################

		/// <summary>
		/// Dispose method from IDisposable interface
		/// </summary>
		public void Dispose()
		{
			Stop();
		}

		/// <summary>
		/// Start
		/// </summary>
		/// <param name="name"></param>
		/// <param name="user"></param>
		/// <param name="hagglerID"></param>
		/// <param name="lowestHaggleValue"></param>
		/// <param name="highestHaggleValue"></param>
		/// <param name="haggleStepSize"></param>
		public void Start(string name, string user, long hagglerID, long lowestHaggleValue, long highestHaggleValue, int haggleStepSize)
		{
			// Save the haggle values
			m_LowestHaggleValue = lowestHaggleValue;
			m_HighestHaggleValue = highestHaggleValue;
			m_HaggleValueStepSize = haggleStepSize;
			m_bHagglingComplete = false;

			// Create lists
			m_AdapterThreadInfo = new List<AdapterThreadInfo>();
			m_ReceivedInstanceInfo = new Dictionary<long, InstanceInfo>();

			// Create our instance information
			using (m_MyInstanceInfoLock.EnterWrite(33000))
			{
				m_MyInstanceInfo = new InstanceInfo();
				m_MyInstanceInfo.Name = name;
				m_MyInstanceInfo.User = user;
				m_MyInstanceInfo.ApplicationStartupType = eDeNovoProductType.eProductUnknown;
				m_MyInstanceInfo.Version = "VersionUnknown";
				m_MyInstanceInfo.HaggledValue = GetInitialHaggleValue(hagglerID, lowestHaggleValue, highestHaggleValue, haggleStepSize);
				m_MyInstanceInfo.HagglerID = hagglerID;
				m_MyInstanceInfo.HagglerEndPoint = null;
				m_MyInstanceInfo.State = InstanceState.Unassigned;
				Console.WriteLine(m_MyInstanceInfo.ToString());
			}
			Trace.WriteLine("Haggler.Start() m_MyInstanceInfo created !!");

			// The group, and whether to haggle on the loopback adapter alone (instances on one PC),
			// may be set in the DualRedundancy section of the application settings
			ApplicationSettings.ApplicationSerializer appSettings = ApplicationSettings.ApplicationSerializer.Open(true);
			string sMulticastAddress = appSettings?.GetSettingsData("DualRedundancy", "HagglerMulticastAddress", HagglerMulticastAddress) ?? HagglerMulticastAddress;
			bool.TryParse(appSettings?.GetSettingsData("DualRedundancy", "HagglerMulticastOnLocalHost", "false"), out m_bMulticastOnLocalHost);

			// Create and start the multicast sender
			// Must do this before starting receiver otherwise we will never see our own instance info
			m_IPMulticastSender = new IPMulticastSender();
			m_IPMulticastSender.MultiCastGroupDottedAddress = sMulticastAddress;
			m_IPMulticastSender.MulticastTTL = HagglerMulticastTTL;
			m_IPMulticastSender.MulticastSendPortStart = HagglerMulticastPort;
			m_IPMulticastSender.MulticastSendPortEnd = HagglerMulticastPort;
			m_IPMulticastSender.MulticastOnLocalHost = m_bMulticastOnLocalHost;
			m_IPMulticastSender.Start();

			// Create and start the multicast receiver
			m_IPMulticastReceiver = new IPMulticastReceiver();
			m_IPMulticastReceiver.MultiCastGroupDottedAddress = sMulticastAddress;
			m_IPMulticastReceiver.MaxMulticastReceiveSize = 8192;
			m_IPMulticastReceiver.MulticastReceivePort = HagglerMulticastPort;
			m_IPMulticastReceiver.ReceivedIPMulticastEvent += new IPMulticastReceiver.ReceivedIPMulticastDelegate(m_IPMulticastReceiver_ReceivedIPMulticastEvent);
			m_IPMulticastReceiver.MulticastOnLocalHost = m_bMulticastOnLocalHost;
			m_IPMulticastReceiver.Start();  
			
			// Create AND START a TCP/IP listener and reply-thread on each viable adapter 
			List<IPAddress> knownAddresses = GetHaggleAddresses();
			using (m_AdapterThreadInfoLock.EnterWrite(33000))
			{
				foreach(IPAddress knownAddr in knownAddresses)
					AddNetworkAdapter(knownAddr);
			}

			// block here until all network adapter threads are initialised and running
			foreach (AdapterThreadInfo ati in m_AdapterThreadInfo)
				ati.Accepting.WaitOne();

			// Do this to make sure that network adapters are fully running
			// before we send our first multicast packet.  Without a delay
			// we regularly miss the first packet sent by the computer with the
			// lowest IP address.
			Thread.Sleep(10);

			// Jump start discovery by sending our instance info once!
			SendMyInstanceInfoViaMulticast();

			// Start the non re-entrant timer to update Hagg
			m_HaggleTimer.Interval = HaggleTimerIntervalMS;
			m_HaggleTimer.Start();
			IsStarted = true;
		}

		/// <summary>
		/// Stop
		/// </summary>
		public void Stop()
		{
			if (IsStarted)  // only stop once.
			{
				// Stop the haggle timer
				m_HaggleTimer.Stop();

				// Stop the multicast sender
				m_IPMulticastSender.Stop();

				// Stop the multicast threads
				m_IPMulticastReceiver.Stop();

				// Stop the network adapater threads
				using (m_AdapterThreadInfoLock.EnterWrite(33000))
				{

					foreach (AdapterThreadInfo ati in m_AdapterThreadInfo)
					{
						ati.Running = false;
						TryStopAdapterThread(ati);
					}

					// Clear this list after stopping our adapter threads (adapter threads access this list)
					m_AdapterThreadInfo.Clear();
				}

				// Clean up instance variables
				m_MyInstanceInfo = null;
				using (m_ReceivedInstanceInfoLock.EnterWrite(33000))
				{
					m_ReceivedInstanceInfo.Clear();
					m_ReceivedInstanceInfo = null;
				}
				IsStarted = false;
			}
		}

		/// <summary>
		/// The adapters to haggle on: the loopback adapter alone when the settings keep the haggle on
		/// this PC, otherwise every available one
		/// </summary>
		private List<IPAddress> GetHaggleAddresses()
		{
			return m_bMulticastOnLocalHost ? new List<IPAddress> { IPAddress.Loopback } : IPHelpers.GetAvailableIPAddresses(false);
		}

		/// <summary>
		/// OnNetworkChanged
		/// 
		/// DeNovoFramework to call this method whenever it receives notification that the
		/// network has changed so that we can re-construct our network sockets and threads
		/// </summary>
		public void OnNetworkChanged()
		{
			// Update our network adapter information
			using (m_AdapterThreadInfoLock.EnterWrite(33000))
			{
				// Get the latest set of available IP Addresses
				List<IPAddress> availableAddrs = GetHaggleAddresses();

				// For any that are not already present we need to create a network adapter thread for Tx and Rx
				foreach (IPAddress ipAddr in availableAddrs)
				{
					if (m_AdapterThreadInfo.Exists(
						delegate (AdapterThreadInfo ati) 
						{ 
							return ati.TCPEndpoint.Address.Equals(ipAddr); 
						}
						) == false)
					{
						AddNetworkAdapter(ipAddr);
					}
				}

				// For any adapter thread that no longer has a valid network adapter we need to stop it
				// We can't modify the list whilst enumerating it so need to use a temp list to
				// hold the AdapterInfo's to stop afterwards
				List<IPAddress> stoppedAdapters = new List<IPAddress>(0);
				foreach(AdapterThreadInfo ati in m_AdapterThreadInfo)
				{
					if (availableAddrs.Exists(
						delegate (IPAddress addr)
						{
							return addr.Equals(ati.TCPEndpoint.Address);
						}
						) == false)
					{
						ati.Running = false;
						TryStopAdapterThread(ati);
						stoppedAdapters.Add(ati.TCPEndpoint.Address);
					}
				}

				// Now remove any stopped adapters from our adapter thread info
				foreach (IPAddress stoppedAddr in stoppedAdapters)
				{
					RemoveNetworkAdapter(stoppedAddr);
				}

				// We also need to stop and restart the mutlicast sender and receivers
				// but only AFTER we have stopped and started our network adapter threads
				m_IPMulticastReceiver.OnNetworkChanged();
				m_IPMulticastSender.OnNetworkChanged();
			}
		}

		/// <summary>
		/// Send My Instance Info Via Multicast
		/// </summary>
		public void SendMyInstanceInfoViaMulticast()
		{
			using (m_AdapterThreadInfoLock.EnterRead())
			{
				foreach (AdapterThreadInfo myAddr in m_AdapterThreadInfo)
				{
					try
					{
						// Need to temporarily set the HagglerEndPoint in our instance 
						// info for this adapter thread before serialising
						// Copy the instance information first, so we can add endpoint
						InstanceInfo myBroadcastInstanceInfo = null;
						byte[] buffer;

						if (m_MyInstanceInfo != null)
						{
							using (m_MyInstanceInfoLock.EnterRead())
							{
								// Copy the latest set of instance info and fill out its endpoint info
								myBroadcastInstanceInfo = new InstanceInfo(m_MyInstanceInfo);
								myBroadcastInstanceInfo.HagglerEndPoint = myAddr.TCPEndpoint;
								if (m_DualRedundantServerEndPoints != null) // This will be null if the DuRed server is disabled (until we know we are running as Standalone)
								{
									foreach (IPEndPoint ep in m_DualRedundantServerEndPoints)
									{
										if (ep.Address.Equals(myAddr.TCPEndpoint.Address))
										{
											myBroadcastInstanceInfo.DualRedundantProtocolEndPoint = ep;
											break;
										}
									}
								}
							}
						}

                        buffer = CreateXMLByteBufferFromInstanceInfo(myBroadcastInstanceInfo);
						if (buffer != null)
						{
							m_IPMulticastSender.Send(myAddr.TCPEndpoint.Address, buffer);
						}
					}
					catch (Exception e)
					{
						Console.WriteLine("Haggler: SendMyInstanceInfoViaMulticast " + e.ToString()); 
					}
				}
			}

			Dirty = false;
		}

        /// <summary>
        /// Creates a TCP/IP listener and its accepting thread for the given
        /// network adapter address and adds it to our adapter list.
        /// </summary>
        /// <param name="address"></param>
		private void AddNetworkAdapter(IPAddress address)
		{
			// create container for network adaptor to listen for tcp/ip and multicasts
			AdapterThreadInfo newAdapter = new AdapterThreadInfo();

			// Create the TCP server on a free port for this IP Address
			int tcpHagglePort = IPHelpers.GetFreePort(address);
			newAdapter.TCPEndpoint = new IPEndPoint(address, tcpHagglePort);
			newAdapter.TcpServer = new TcpListener(address, tcpHagglePort);

			// Set the running flag
			newAdapter.Running = true;

			// Set port to accept
			newAdapter.Accepting = new AutoResetEvent(false);

			// Create a thread for this server to accept and reply to unicast TCP/IP connections.
			Thread tcpThread = new Thread(new ParameterizedThreadStart(NetworkAdapterThread));
			tcpThread.Name = "Adapter " + address.ToString();
			tcpThread.IsBackground = true;

			m_AdapterThreadInfo.Add(newAdapter);
			tcpThread.Start(newAdapter);
		}

        /// <summary>
        /// OS or Network layer has detection a network change
        /// So ip addresses we have been using are no longer voild and must be 
        /// removed from our adaptor list. 
        /// The subsequent network scan will allocate them again in a new combination.
        /// </summary>
        /// <param name="address"></param>
		private void RemoveNetworkAdapter(IPAddress address)
		{
			// remove ip addresses that are no longer in our adaptor list
			m_AdapterThreadInfo.RemoveAll(
				delegate (AdapterThreadInfo si) 
				{
					return si.TCPEndpoint.Address.Equals(address);
				}
				);
		}

		//#########################################################################
		// Multicast message event handler thread (called every time a multicast is received)
		//#########################################################################

		/// <summary>
		/// m_IPMulticastReceiver_ReceivedIPMulticastEvent
		/// </summary>
		/// <param name="data"></param>
		void m_IPMulticastReceiver_ReceivedIPMulticastEvent(byte[] data)
		{	
			try
			{
				// We need to access m_MyInstanceInfo in multiple places within this method,
				// but it may be nulled if we are shutting down.  So we must start by copying
				// to a local variable on the heap.
				InstanceInfo myInstanceInfo = m_MyInstanceInfo;

				if (myInstanceInfo != null)
				{
					// Deserialise XML
					InstanceInfo mySetting = CreateInstanceInfoFromXMLByteBuffer(data);

					if (mySetting != null)
					{
						if (mySetting.HagglerID == myInstanceInfo.HagglerID) // Don't listen to yourself broadcasting if you are a multicast sender !
						{
							return;				
						}

						// At least for debbuging
						string whoSent = mySetting.HagglerEndPoint.Address.ToString();

						// Update our table of Haggler participants from multicast received
						ProcessReceivedInstanceInfo(mySetting);

						// send our own instance info back via unicast socket
						switch (mySetting.State)
						{
							case InstanceState.Unassigned:
								SendMyInstanceInfoViaUnicast(mySetting.HagglerEndPoint);
								break;

							case InstanceState.Assigned:
								break;

							default:
								break;
						}
					}
				}
			}
			catch (Exception e)
			{
				// Ignore anything that goes wrong due to race conditions, as it is only multicast traffic
				Console.WriteLine("Haggler: m_IPMulticastReceiver_ReceivedIPMulticastEvent " + e.ToString()); 
			}
		}

		//#########################################################################
		// Tcp Socket receiving thread 
		//#########################################################################

		/// <summary>
		/// NetworkAdapterThread
		/// 
		/// Each configured network adater gets one of these threads.
		/// 
		/// The thread then creates a TCP/IP socket server and waits for a 
		/// connection from any remote endpoints.
		/// </summary>
		/// <param name="data"></param>
		private void NetworkAdapterThread(object data)
		{
			AdapterThreadInfo ati = data as AdapterThreadInfo;
			if (ati == null)
				return;

			try
			{
				ati.TcpServer.Start();
			}
			catch (Exception e)
			{
				WindowsEvent.Log(e, "ati.TcpServer.Start() failed");
				ati.Accepting.Set();
				return;
			}
			// Keep alive and reponding until the haggler thread is stopped
			while (ati.Running)
			{
				TcpClient tcpClient = null;
				try
				{
					// Indicate that this thread is now accepting connections
					//There is a possibility of a thread switch between ati.Accepting.Set()
					// and ati.TcpServer.AcceptTcpClient() but even if this occurs
					// it will only mean that ati.TcpServer.AcceptTcpClient() blocks 
					// until it receives its first connection request.
					ati.Accepting.Set();

					// Block here until a TCP connection is received.
					// Only this thread can seft tcpClient this as a single thread 
					// has complete control over its own adapter.
					System.Console.WriteLine("Haggler: NetworkAdapterThread About to  AcceptTcpClient on : " + ati.TCPEndpoint.ToString());
					tcpClient = ati.TcpServer.AcceptTcpClient();  // call can will return error in event of failure. 
					System.Console.WriteLine("Haggler: NetworkAdapterThread Connected : " + ati.TCPEndpoint.ToString());
				}

				catch (System.InvalidOperationException e)
				{
					Console.WriteLine("Haggler: NetworkAdapterThread " + e.ToString());
					ati.Running = false;
					TryStopAdapterThread(ati);
				}

				catch (System.Net.Sockets.SocketException e)
				{
					Console.WriteLine("Haggler: NetworkAdapterThread " + e.ToString());
					ati.Running = false;
					TryStopAdapterThread(ati);
				}
				catch (Exception e)
				{
					Console.WriteLine("Haggler: NetworkAdapterThread " + e.ToString());
					ati.Running = false;
					TryStopAdapterThread(ati);
				}

				// Client accepted, commence radio silence until
				// next iteration
				if (tcpClient != null)
				{
					// Open a handler thread on this newly connected TCP/IP socket.
					SimpleThread.Start(new ParameterizedThreadStart(ServiceClientRequest), tcpClient, true, "");
				}
			}
		}

		/// <summary>
		/// TryStopAdapterThread
		/// </summary>
		/// <param name="ati"></param>
		private void TryStopAdapterThread(AdapterThreadInfo ati)
		{
			try
			{
				ati.TcpServer.Stop();
			}
			catch (Exception e)
			{
				Console.WriteLine("Haggler: TryStopAdapterThread " + e.ToString());
			}

		}

		//#########################################################################
		// Tcp Client connection request handler
		//#########################################################################

		/// <summary>
		/// Calls Read method in thread to service each newly accepted TCP/IP
		/// client request.
		/// </summary>
		/// <param name="stateInfo"></param>
		private void ServiceClientRequest(Object stateInfo)
		{
			try
			{
				TcpClient tcpClient = stateInfo as TcpClient;
				NetworkStream networkStream = tcpClient.GetStream();

				Byte[] data = new Byte[32 * 1024];
				Array.Clear(data, 0, data.Length);
				// BLOCK here until we get some data
				try
				{
					int totalRead = 0;
					int bytesRead;
					while (totalRead < data.Length && (bytesRead = networkStream.Read(data, totalRead, data.Length - totalRead)) > 0)
					{
						totalRead += bytesRead;
					}

					// deserialise the buffer and if valid setting found in there then
					// update the settings
					InstanceInfo mySetting = CreateInstanceInfoFromXMLByteBuffer(data);
					if (mySetting != null)
					{
						// record the instance info for future use
						ProcessReceivedInstanceInfo(mySetting);

						// no need to reply here, as it will have been processed by 
						// both the and the multicast receiver
					}
				}
				catch (System.Security.SecurityException e)
				{
					Console.WriteLine("Haggler: ServiceClientRequest " + e.ToString());
				}
				catch (System.Runtime.Serialization.SerializationException e)
				{
					Console.WriteLine("Haggler: ServiceClientRequest " + e.ToString());
				}
				catch (System.ObjectDisposedException e)
				{
					Console.WriteLine("Haggler: ServiceClientRequest " + e.ToString());
				}
				catch (System.IO.IOException e)
				{
					Console.WriteLine("Haggler: ServiceClientRequest " + e.ToString());
				}
				catch (Exception e)
				{
					Console.WriteLine("Haggler: ServiceClientRequest " + e.ToString());
				}
				finally
				{
					// Close the connection and tidy up
					networkStream.Close();
					tcpClient.Close();
				}
			}
			catch (Exception e)
			{
				WindowsEvent.Log(e);
			}

		}

		//#########################################################################
		// Haggled value assignment
		//#########################################################################

		/// <summary>
		/// HaggleForMyValue
		/// </summary>
		private void HaggleForMyValue()
		{
			List<long> AssignedValues = new List<long>();

			using (m_ReceivedInstanceInfoLock.EnterRead())
			{
				// Create a list of values already assigned
				foreach (InstanceInfo remoteInst in m_ReceivedInstanceInfo.Values)
				{
					if (remoteInst.State == InstanceState.Assigned)
					{
						AssignedValues.Add(remoteInst.HaggledValue);
					}
				}

				// If any unassigned instance has a higher HagglerID
				// and is using our value then always adjust us first
				foreach (InstanceInfo remoteInst in m_ReceivedInstanceInfo.Values)
				{
					if (remoteInst.State == InstanceState.Unassigned)
					{
						using (m_MyInstanceInfoLock.EnterRead())
						{
							if (remoteInst.HaggledValue == m_MyInstanceInfo.HaggledValue
								&& remoteInst.HagglerID > m_MyInstanceInfo.HagglerID)
							{
								for (long testValue = m_MyInstanceInfo.HaggledValue; testValue <= m_HighestHaggleValue; testValue += m_HaggleValueStepSize)
								{
									if (!AssignedValues.Contains(testValue))
									{
										AssignedValues.Add(testValue);
										break;
									}
								}
							}
						}
					}
				}

				// Find the first unasssigned value in our haggling range
				using (m_MyInstanceInfoLock.EnterWrite(33000))
				{
					for (long testValue = m_MyInstanceInfo.HaggledValue; testValue <= m_HighestHaggleValue; testValue += m_HaggleValueStepSize)
					{
						if (!AssignedValues.Contains(testValue))
						{
							m_MyInstanceInfo.HaggledValue = testValue;
							break;
						}
					}

					// Always set our instance info as assigned so that we 
					// don't accidentally get kicked out of the haggle range
					// when we are the only instance, even if we failed to 
					// allocate a unique address in the allowed range.
					m_MyInstanceInfo.State = InstanceState.Assigned;
				}
			}

			// Force a complete send of my instance info whenever we become assigned
			SendMyInstanceInfoViaMulticast();

			// Send an event to say that we are now assigned
			if (InstanceAssignedEvent != null)
			{
				InstanceAssignedEvent(new InstanceInfo(m_MyInstanceInfo));
			}
		}

		/// <summary>
		/// Removes any remote instance that we have not heard from recently
		/// </summary>
		private void CheckForRemoteInstanceTimeouts()
		{
			DateTime now = DateTime.UtcNow;

			using (m_ReceivedInstanceInfoLock.EnterWrite(33000))
			{
				// Build a list of any instances that have timed-out
				List<long> InstancesToRemove = new List<long>();
				foreach (long keyStr in m_ReceivedInstanceInfo.Keys)
				{
					InstanceInfo candidateInfo = m_ReceivedInstanceInfo[keyStr];
					if (now - candidateInfo.LastUpdateTime > new TimeSpan(0,0,0, HagglerDeadTimeoutSeconds))
					{
						InstancesToRemove.Add(keyStr);
					}
				}

				// Remove each timed-out instance from the dictionary, and fire event
				foreach (long keyStr in InstancesToRemove)
				{
					InstanceInfo removeInstance = new InstanceInfo(m_ReceivedInstanceInfo[keyStr]);
					m_ReceivedInstanceInfo.Remove(keyStr);
					if (RemoteInstanceInfoRemovedEvent != null)
					{
						RemoteInstanceInfoRemovedEvent(removeInstance);
					}
				}
			}
		}

		/// <summary>
		/// HaggleUpdateTimer
		/// 
		/// Called at regular time intervals to add or remove assigned IP Addresses
		/// based on its own HaggleValue and the received InstanceInfos from the
		/// process of haggling
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_HaggleTimer_Elapsed(Object sender, ElapsedEventArgs e)
		{
			try
			{
				if (!m_bHagglingComplete)
				{
					HaggleForMyValue();
					m_bHagglingComplete = true;
				}
				else
				{
					// Check again for any timeouts (ie if we haven't heard from a 
					// remote instance in so many seconds then remove it from the dictionary
					CheckForRemoteInstanceTimeouts();
				}

				// Finally, Send our own InstanceInfo info via multicast
				SendMyInstanceInfoViaMulticast();
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Adds or updates the received instance info and fires the matching event
		/// </summary>
		/// <param name="foreignInstanceInfo"></param>
		private void ProcessReceivedInstanceInfo(InstanceInfo foreignInstanceInfo)
		{
			bool bNewInstance = false;

			using (m_ReceivedInstanceInfoLock.EnterWrite(33000))
			{
				foreignInstanceInfo.LastUpdateTime = DateTime.UtcNow;
				if (m_ReceivedInstanceInfo.ContainsKey(foreignInstanceInfo.HagglerID))
				{
					m_ReceivedInstanceInfo[foreignInstanceInfo.HagglerID] = foreignInstanceInfo;
					bNewInstance = false;
				}
				else
				{
					m_ReceivedInstanceInfo.Add(foreignInstanceInfo.HagglerID, foreignInstanceInfo);
					bNewInstance = true;
				}
			}

			if (bNewInstance)
			{
				if (RemoteInstanceInfoAddedEvent != null)
				{
					RemoteInstanceInfoAddedEvent(new InstanceInfo(foreignInstanceInfo));
				}
			}
			else
			{
				if (RemoteInstanceInfoChangedEvent != null)
				{
					RemoteInstanceInfoChangedEvent(new InstanceInfo(foreignInstanceInfo));
				}
			}
		}

		/// <summary>
		/// Used to send our instance info as a response to a received multicast, 
		/// where we want to send it via unicast instead.
		/// </summary>
		/// <param name="foreignEndpoint"></param>
		private void SendMyInstanceInfoViaUnicast(IPEndPoint foreignEndpoint)
		{
			// Wrap in try in case any socket stuff goes wrong
			try
			{
				// Hook up a TCP/IP connection on the same adapter as we received the multicast
				using (TcpClient clientSocket = new TcpClient())
				{
					clientSocket.Connect(foreignEndpoint);

					// Write a well defined length of Setting Data to buff
					NetworkStream networkStream = clientSocket.GetStream();

					// Create an array of bytes to send
					Byte[] data = null;
					IPAddress localAddr = ((IPEndPoint)clientSocket.Client.LocalEndPoint).Address;
					// Not under m_AdapterThreadInfoLock: this runs on the multicast receive thread,
					// which OnNetworkChanged joins while it holds that lock
					AdapterThreadInfo myAdapter = m_AdapterThreadInfo.Find(ati => ati.TCPEndpoint.Address.Equals(localAddr));
					using (m_MyInstanceInfoLock.EnterRead())
					{
						// Copy our instance info and fill out the endpoints for this adapter
						InstanceInfo myUnicastInstanceInfo = new InstanceInfo(m_MyInstanceInfo);
						if (myAdapter != null)
						{
							myUnicastInstanceInfo.HagglerEndPoint = myAdapter.TCPEndpoint;
						}
						if (m_DualRedundantServerEndPoints != null)
						{
							foreach (IPEndPoint ep in m_DualRedundantServerEndPoints)
							{
								if (ep.Address.Equals(localAddr))
								{
									myUnicastInstanceInfo.DualRedundantProtocolEndPoint = ep;
									break;
								}
							}
						}

						// Serialise instance info to the XML string
						// Then Convert this into to a byte array
						data = CreateXMLByteBufferFromInstanceInfo(myUnicastInstanceInfo);
					}

					if (data != null)
					{
						networkStream.Write(data, 0, data.Length);
					}

					// Close the Network stream and the Socket
					networkStream.Close();
					clientSocket.Close();
				}
			}
			catch (Exception e)
			{
				// Log our failure but drop out of method silently
				Console.WriteLine("Haggler: SendMyInstanceInfoViaUnicast " + e.ToString());
			}
		}

		//#########################################################################
		// Utility methods 
		//#########################################################################

		/// <summary>
		/// FNV-1a hash of a byte array
		/// </summary>
		/// <param name="array"></param>
		/// <returns></returns>
		private uint FNVHash(byte[] array)
		{
			uint hash = 2166136261;

			foreach (byte b in array)
				hash = (hash ^ b) * 16777619;

			return hash;
		}

		/// <summary>
		/// Derives a starting haggle value within the range from the haggler ID
		/// </summary>
		/// <param name="hagglerID"></param>
		/// <param name="lowestHaggleValue"></param>
		/// <param name="highestHaggleValue"></param>
		/// <param name="haggleStepSize"></param>
		private long GetInitialHaggleValue(long hagglerID, long lowestHaggleValue, long highestHaggleValue, int haggleStepSize)
		{
			if (hagglerID < 0)
				hagglerID = -hagglerID;

			long range = highestHaggleValue - lowestHaggleValue;
			byte[] intBytes = BitConverter.GetBytes(hagglerID);
			long initialHaggle = FNVHash(intBytes) % range;

			// Calculate the nearest preferred haggle step !!!!!
			initialHaggle = (initialHaggle / haggleStepSize) * haggleStepSize;

			return lowestHaggleValue + initialHaggle;
		}

		/// <summary>
		/// Create a copy of the sent instance info
		/// which the receiver can update and forward
		/// back to the sender as a response
		/// </summary>
		/// <param name="buffer"></param>
		/// <returns></returns>
		private InstanceInfo CreateInstanceInfoFromXMLByteBuffer(Byte[] buffer)
		{
			bool bStatus = false;
			InstanceInfo instanceInfo = null;
			String strRx = String.Empty;

			try
			{
				// Create a local XML document
				strRx = ASCIIEncoding.ASCII.GetString(buffer);
				strRx = strRx.TrimEnd('\0');
				instanceInfo = new InstanceInfo();
				if (strRx.Length > 0)
				{
					bStatus = instanceInfo.LoadFromXML(strRx);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("CreateInstanceInfoFromXMLByteBuffer " + e.ToString());
			}

			if (bStatus == true)
			{
				return instanceInfo;
			}
			else
				return null;
		}

		/// <summary>
		/// Serialise the instance info to an XML byte buffer
		/// </summary>
		/// <param name="instanceInfo"></param>
		/// <returns></returns>
		private Byte[] CreateXMLByteBufferFromInstanceInfo(InstanceInfo instanceInfo)
		{
			Byte[] buff = null;

			try
			{
				// Create an XML String
				String strTx = instanceInfo.SaveToXMLString();

				// Create an array of bytes to send
				buff = ASCIIEncoding.ASCII.GetBytes(strTx);
			}

			catch (Exception e)
			{
				Console.WriteLine("CreateXMLByteBufferFromInstanceInfo " + e.ToString());
			}

			return buff;
		}

		/// <summary>
		/// InitializeLifetimeService
		/// </summary>
		/// <returns></returns>
		public override object InitializeLifetimeService()
		{
			return null; // To keep the object Alive indefinitely
		}
	}
}
