/*
 * Keeps the set of connected peer instances and routes messages between them and the rest of the
 * system manager. A watcher reports peers appearing and vanishing. Each new peer is added to a
 * dictionary keyed by its address text, given its InstanceInfo and connected as a client. Local
 * TCP servers receive the peers' data, which is reassembled into complete messages for
 * DataReceivedEvent. The dictionary is guarded by a static reader-writer lock, and readers take
 * snapshot lists so iteration happens outside it. Enabling or disabling dual redundancy persists
 * the flag and then starts or tears down servers, watcher and peers in a fixed order.
 */
using System;
using System.Net;
using System.Text;
using System.Collections.Generic;
using Ixmebex.Helpers;
using Ixmebex.Time;

namespace Ixmebex.SystemManager
{
    internal class RemoteSystems : EverlastingMarshalByRefObject
    {
        #region Private variable
        /// <summary>
        /// Overwritten from the stored setting in the constructor before anything uses it. It stays
        /// true when the setting is missing or unreadable.
        /// </summary>
        private bool m_bDualRedundancyEnabled = true;
        private ISystemManagerCore m_ISystemManagerCore = null;
        private ITimeProvider m_TimeProvider = null;

        /// <summary>
        /// Static, so one lock is shared by every instance of this class. Lookups take it for
        /// reading, and adds, removes and clears take it for writing.
        /// </summary>
        private static LevelledReaderWriterLockSlim m_RemoteMarksmanListLock = new LevelledReaderWriterLockSlim(3, "m_RemoteMarksmanListLock");           

        protected TCPIPServerManager m_ServerManager = new TCPIPServerManager();
        private List<IPEndPoint> m_ServerEndPoints = null;
        /// <summary>
        /// Holds text received but not yet closed by the end tag, for the endpoint being processed.
        /// Pending text is kept per endpoint in m_MsgDataBuffers.
        /// </summary>
        private string m_sMsgDataBuffer = string.Empty; // hold the incoming strings to prepend to
        private Dictionary<string, string> m_MsgDataBuffers = new Dictionary<string, string>();

        // contain all our recently visited systems indexed by IPAddress
        private Dictionary<string, RemoteMarksman> RemoteMarksmanList = new Dictionary<string, RemoteMarksman>();

        public DualRedundantSystemWatcher m_DualRedundantSystemWatcher = null;

        #endregion
        #region Private Contructor methods
        /// <summary>
        /// Settings are read first, so the stored flag decides whether servers and the watcher
        /// start. The watcher object is created either way, so NetworkChanged and the diagnostics
        /// still have it.
        /// </summary>
        public RemoteSystems(ISystemManagerCore iSystemManagerCore, ITimeProvider itp)
        {
            
            m_ISystemManagerCore = iSystemManagerCore;
            m_TimeProvider = itp;

            m_DualRedundantSystemWatcher = new DualRedundantSystemWatcher();

            InitialiseApplicationSettings();

            if (m_bDualRedundancyEnabled)
            {
                Initialise();
            }
        }
        #endregion
        #region Public methods
        public void NetworkChanged()
        {
            // While redundancy is disabled nothing is rebound, but the network change is still
            // logged.
            if (m_bDualRedundancyEnabled)
            {
                if (null != m_DualRedundantSystemWatcher)
                {
                    // The server manager rebinds with the same three callbacks and returns the new
                    // listening endpoints. The watcher receives them before it is told that the
                    // network changed.
                    m_DualRedundantSystemWatcher.DualRedundantServerEndPoints = m_ServerManager.NotifyNetworkChanged(OnNotifyServerClosed, OnNotifyServerAccepted, OnNotifyDataReceived);
                    m_DualRedundantSystemWatcher.OnNetworkChanged();
                }
            }

            DualRedundantManager.LogDataToDisk("DR_Event: OnNetworkChanged");
        }
        public bool DualRedundancyEnabled
        {
            get { return m_bDualRedundancyEnabled; }
            set
            {
                try
                {
                    // Assigning the current value does nothing: nothing is saved and nothing is
                    // restarted.
                    if (value != m_bDualRedundancyEnabled)
                    {
                        m_bDualRedundancyEnabled = value;
                        SaveApplicationSettings();

                        if (!m_bDualRedundancyEnabled)
                        {
                            // Disabling tears down the watcher, the servers and every peer, and
                            // then clears all alarms.
                            Uninitialise();
                        }
                        else
                        {
                            // The local role is reset before start-up, so the node rejoins as not
                            // dual redundant.
                            Redundancy.State = DualRedundantState.NotDualRedundant;                           
                            Initialise();
                        }
                    }
                }
                catch (Exception exp)
                {
                    DualRedundantManager.LogDataToDisk("DR_Exception: DualRedundancyEnabled exception :-" + exp.ToString());
                }
            }
        }

        private void SaveApplicationSettings()
        {
            try
            {
                // Save failures are swallowed by the empty catch; the in-memory flag has already
                // changed and stays changed.
                Ixmebex.ApplicationSettings.ApplicationSerializer appSerializer = Ixmebex.ApplicationSettings.ApplicationSerializer.Open(false);
                if (null != appSerializer)
                {
                    appSerializer.SaveSettingsData("DualRedundancy", "Enabled", m_bDualRedundancyEnabled.ToString());
                }
            }
            catch
            {
            }
        }

        private void InitialiseApplicationSettings()
        {
            // default value
            bool bEnabledSetting = true;

            try
            {
                Ixmebex.ApplicationSettings.ApplicationSerializer appSerializer = Ixmebex.ApplicationSettings.ApplicationSerializer.Open(false);
                if (null != appSerializer)
                {
                    // bool.Parse accepts only true or false text, ignoring case. Anything else,
                    // such as "no", throws, and the empty catch then keeps the default true;
                    // "False" gives false.
                    bEnabledSetting = bool.Parse(appSerializer.GetSettingsData("DualRedundancy", "Enabled"));
                }
            }
            catch
            {
            }

            // set the internal setting without the save being made
            m_bDualRedundancyEnabled = bEnabledSetting;
        }


        #region private methods


        public void Initialise()
        {
            InitialiseWatcher();            
        }

        //-------------------------------------------------------------------------------------------------------------------
        public void Uninitialise()
        {
            // Discovery stops first so no new peers are added during teardown. Then the servers
            // stop, every peer is uninitialised and dropped, and finally all alarms are cleared.
            UnInitialiseWatcher();
            StopServers();
            RemoveAllRemoteSystems();
            Ixmebex.SystemManager.Alarms.ClearAll();
        }

        //-------------------------------------------------------------------------------------------------------------------
        private void InitialiseWatcher()
        {
            if (null != m_DualRedundantSystemWatcher)
            {
                // Servers start before watching begins, so the watcher already holds the local
                // server endpoints when it starts.
                m_DualRedundantSystemWatcher.DualRedundantServerEndPoints = StartServers();
                m_DualRedundantSystemWatcher.SubscribeTo_DualRedundantSystemAvailability(DualRedundantSystemAvailabilityEvent);
                m_DualRedundantSystemWatcher.StartWatching();
                m_DualRedundantSystemWatcher.StartDualRedundantEndPointUpdate();
            }
        }

        //-------------------------------------------------------------------------------------------------------------------
        private void UnInitialiseWatcher()
        {
            if (null != m_DualRedundantSystemWatcher)
            {
                // The watcher's endpoints are cleared before it stops. Unsubscribing afterwards
                // ensures no late availability event adds a peer.
                m_DualRedundantSystemWatcher.DualRedundantServerEndPoints = null;
                m_DualRedundantSystemWatcher.StopWatching();
                m_DualRedundantSystemWatcher.StopDualRedundantEndPointUpdate();
                m_DualRedundantSystemWatcher.UnSubscribeTo_DualRedundantSystemAvailability(DualRedundantSystemAvailabilityEvent);
            }

            StopServers();
        }

        //-------------------------------------------------------------------------------------------------------------------
        private List<IPEndPoint> StartServers()
        {
            List<IPEndPoint> endPoints = null;

            if (null != m_ServerManager)
            {
                // The three callbacks route server closure, acceptance and incoming data back to
                // this object. The result is null only when no server manager exists.
                endPoints = m_ServerManager.Start(true, OnNotifyServerClosed, OnNotifyServerAccepted, OnNotifyDataReceived);
            }

            return endPoints;
        }

        //-------------------------------------------------------------------------------------------------------------------
        private void StopServers()
        {
            if (null != m_ServerManager)
            {
                m_ServerManager.Stop();
            }

            if (null != m_ServerEndPoints)
            {
                m_ServerEndPoints.Clear();	
            }
        }

        //-------------------------------------------------------------------------------------------------------------------
        public long GetLocalHagglerID()
        {
            // The local identifier comes from the watcher, not from this class.
            return m_DualRedundantSystemWatcher.HagglerID;
        }

        //-------------------------------------------------------------------------------------------------------------------
        private RemoteMarksman AddRemoteSystem(IPAddress IPAddress)
        {
            // Returns the new peer, or null if the address was already present. The count is taken
            // inside the lock, but the list-changed event fires after the lock is released, so
            // handlers never run while it is held.
            RemoteMarksman RMObj = null;
            int remoteSystemCount = -1;

            using (m_RemoteMarksmanListLock.EnterWrite(33000))
            {
                // The key is the address text alone, so there is one entry per address whatever
                // the port.
                string sKey = IPAddress.ToString();

                if (false == RemoteMarksmanList.ContainsKey(sKey))
                {
                    RMObj = new RemoteMarksman(IPAddress);
                    RemoteMarksmanList.Add(sKey, RMObj);
                    remoteSystemCount = RemoteMarksmanList.Count;
                }
            }

            // A count of -1 means nothing was added, and no event is raised.
            if (remoteSystemCount != -1)
            {
                if (null != RemoteMarksmanListChangedEvent)
                {
                    RemoteMarksmanListChangedEvent(remoteSystemCount);
                }
            }

            return RMObj;
        }

        //-------------------------------------------------------------------------------------------------------------------
        private void RemoveRemoteSystem(IPAddress IPAddress)
        {
            int remoteSystemCount = -1;
            try
            {
                using (m_RemoteMarksmanListLock.EnterWrite(33000))
                {
                    // found and remove from list
                    if (RemoteMarksmanList.ContainsKey(IPAddress.ToString()))
                    {
                        // The peer is uninitialised before removal, so its watchdog stops and its
                        // connection closes while the entry is still reachable under the lock.
                        RemoteMarksmanList[IPAddress.ToString()].Uninitialise();
                        RemoteMarksmanList.Remove(IPAddress.ToString());
                        remoteSystemCount = RemoteMarksmanList.Count;
                    }
                }

                if (remoteSystemCount != -1)
                {
                    if (null != RemoteMarksmanListChangedEvent)
                    {
                        RemoteMarksmanListChangedEvent(remoteSystemCount);
                    }
                }
            }
            catch (Exception exp)
            {
                DualRedundantManager.LogDataToDisk("DR_Exception: RemoveRemoteSystem : " + exp.ToString());
            }
        }

        private void RemoveAllRemoteSystems()
        {
            try
            {
                using (m_RemoteMarksmanListLock.EnterWrite(33000))
                {
                    // Every peer is uninitialised inside the write lock before the dictionary is
                    // cleared, so no reader sees a half-torn-down list.
                    foreach (KeyValuePair<string, RemoteMarksman> kvp in RemoteMarksmanList)
                    {
                        RemoteMarksman RMObj = kvp.Value;

                        if (null != RMObj)
                        {
                            RMObj.Uninitialise();
                        }
                    }

                    RemoteMarksmanList.Clear();
                }

                if (null != RemoteMarksmanListChangedEvent)
                {
                    RemoteMarksmanListChangedEvent(RemoteMarksmanList.Count);
                }
            }
            catch (Exception exp)
            {
                DualRedundantManager.LogDataToDisk("DR_Exception: RemoveAllRemoteSystems : " + exp.ToString());
            }
        }

        public delegate void RemoteMarksmanListChanged(int nListCount);
        public event RemoteMarksmanListChanged RemoteMarksmanListChangedEvent;

        /// <summary>
        /// Handles a batch of availability changes. For an available peer, an existing entry is
        /// reused or a new one added; its InstanceInfo is assigned, because Connect reads the
        /// endpoint from it, and a connection is attempted. A failed connection is only logged. An
        /// unavailable peer is removed by address.
        /// </summary>
        public void DualRedundantSystemAvailabilityEvent(object sender, IList<EventArgs> eaList )
        {
            foreach (EventArgs ea in eaList)
            {

                DualRedundantSystemAvailabilityEventArgs drsaea = ea as DualRedundantSystemAvailabilityEventArgs;

                if (null != drsaea)
                {
                    InstanceInfo info = drsaea.Info;
                    // The key comes from the dual-redundant protocol endpoint address, the same
                    // text AddRemoteSystem uses as the dictionary key.
                    IPAddress UnitAddress = info.DualRedundantProtocolEndPoint.Address;
                    
                    if (true == drsaea.Available)
                    {
                        DualRedundantManager.LogDataToDisk("DR_Event, Remote system: " + info.Name + " detected. Attempting to add a connection\n");

                        RemoteMarksman RMObj = GetRemoteSystemBykey(UnitAddress.ToString());
                        
                        if (null == RMObj)
                        {
                            RMObj = AddRemoteSystem(UnitAddress);
                        }

                        if (null != RMObj)
                        {
                            // Assigned every time, so a reappearing peer connects with its newest
                            // endpoint.
                            RMObj.InstanceInfo = info;

                            bool connect_ok = RMObj.Connect();

                            if (true == connect_ok)
                            {
                                DualRedundantManager.LogDataToDisk("DR_Event, Connection to " + info.Name + " succeeded");
                            }
                            else
                            {
                                DualRedundantManager.LogDataToDisk("DR_Event, Connection to " + info.Name + " failed");
                            }
                        }
                    }
                    else // IPEndPoint is not available so remove the remote system connection
                    {
                        DualRedundantManager.LogDataToDisk("DR_Event, Remote system: " + info.Name + " no longer present so drop the connection");
                        RemoveRemoteSystem( UnitAddress );
                    }
                }
            }
        }

        //-------------------------------------------------------------------------------------
        public void OnNotifyServerAccepted(IPEndPoint ep)
        {
            DualRedundantManager.LogDataToDisk("DR_Event: OnNotifyServerAccepted:" + ep.Address.ToString());
        }

        private RemoteMarksman GetRemoteSystemBykey(string sKey)
        {
            RemoteMarksman RMObj = null;

            // Read lock: lookups can run alongside each other but not alongside adds or removes.
            using (m_RemoteMarksmanListLock.EnterRead())
            {
                if (RemoteMarksmanList.ContainsKey(sKey))
                {
                    RMObj = RemoteMarksmanList[sKey];
                }
            }

            return RMObj;
        }
        //-------------------------------------------------------------------------------------
        public delegate void DataReceived(RemoteMarksman RemoteSystem, String sReceivedXML); 
        //This is the delegate that is exposed to external application to receive data
        //For external app to subscribe to new data event being sent by this object(i.e RemoteMarksman)
        public event DataReceived DataReceivedEvent;
        /// <summary>
        /// Called by the server manager for each received chunk. The bytes are decoded as ASCII and
        /// trailing NUL padding is trimmed. Chunks from an address with no dictionary entry are
        /// discarded. Otherwise the chunk joins the pending buffer, and every complete message
        /// ending in the MarksmanMessage end tag is cut out and handed to DataReceivedEvent in
        /// arrival order.
        /// </summary>
        public void OnNotifyDataReceived(IPEndPoint ep, byte[] dataBuffer)
        {
            ASCIIEncoding encoding = new ASCIIEncoding();
            String sReceivedXML = encoding.GetString(dataBuffer);
            sReceivedXML = sReceivedXML.TrimEnd('\x0');

            RemoteMarksman RemSys = GetRemoteSystemBykey(ep.Address.ToString());

            if (null != RemSys)
            {
              lock (m_MsgDataBuffers)
              {
                string sBufKey = ep.ToString();
                string sPending;
                m_MsgDataBuffers.TryGetValue(sBufKey, out sPending);
                m_sMsgDataBuffer = (sPending ?? string.Empty) + sReceivedXML;

                bool exitLoop = false;
                // Example: a buffer of "<MarksmanMessage>A</MarksmanMessage><Mark" yields one
                // message and keeps "<Mark" until a later chunk completes it.
                while ((m_sMsgDataBuffer.Length > 0) && (false == exitLoop))
                {
                    string markEndString = "</MarksmanMessage>";
                    int iIdxEOMS = m_sMsgDataBuffer.IndexOf(markEndString);
                    if (iIdxEOMS != -1) //we have a complete message
                    {
                        // The substring includes the end tag, and any text before the opening tag
                        // stays part of the message.
                        string compMsg = m_sMsgDataBuffer.Substring(0, iIdxEOMS + markEndString.Length);
                        m_sMsgDataBuffer = m_sMsgDataBuffer.Remove(0, compMsg.Length);
                        if (compMsg.Length > 0)
                        {
                            // A message is logged only when a subscriber exists; with no
                            // subscriber it is dropped without a log entry.
                            if (null != DataReceivedEvent)
                            {
                                DataReceivedEvent(RemSys, compMsg);
                                DualRedundantManager.LogDataToDisk("IN : " + compMsg);
                            }
                        }
                    }
                    else
                        exitLoop = true;
                }
                if (m_sMsgDataBuffer.Length > 0)
                    m_MsgDataBuffers[sBufKey] = m_sMsgDataBuffer;
                else
                    m_MsgDataBuffers.Remove(sBufKey);
              }
            }
        }
        //-------------------------------------------------------------------------------------
        public void OnNotifyServerClosed(IPAddress address, string reason)
        {
            DualRedundantManager.LogDataToDisk("DR_Event: RemoteSystems: OnNotifyServerClosed:" + address.ToString());
        }

        //-------------------------------------------------------------------------------------------------------------------
        private bool GetRemoteSystemByState(out RemoteMarksman obj, DualRedundantState State)
        {
            bool state_found = false;
            obj = null;

            List<RemoteMarksman> RMarray = GetRemoteSystemsList();
            
            foreach (RemoteMarksman rm in RMarray)
            { 
                if ((null != rm) && ( rm.DRState == State))
                {
                    state_found = true;
                    obj = rm;
                    break;
                }
            }

            return state_found;
        }

        //-------------------------------------------------------------------------------------------------------------------
        public void SendMessageToRemoteSystems(String sMessage)
        {
            try
            {
                // Working on the snapshot lets each WriteData, which can wait on a lock and the
                // network, run without holding the list lock.
                List<RemoteMarksman> RMarray = GetRemoteSystemsList();

                foreach (RemoteMarksman rm in RMarray)
                {
                    if (null != rm)
                    {
                        rm.WriteData(sMessage);

                        // Raised once per peer, after the write and whatever its outcome; with
                        // three peers, the same message is logged three times.
                        if (null != LogDualRedundantCommsSentEvent)
                        {
                            PCInstrumentTime CommonNow = m_TimeProvider.ConvertToPCInstrumentTime(m_TimeProvider.GetApproximateCommonTime());
                            LogDualRedundantCommsSentEvent(CommonNow, sMessage);
                        }
                    }
                }
            }
            catch(Exception exp)
            {
            	        DualRedundantManager.LogDataToDisk("DR_Exception: SendMessageToRemoteSystems : " + exp.ToString());
            }

        }
        //-------------------------------------------------------------------------------------------------------------------
        public event LogDualRedundantCommsDelgate LogDualRedundantCommsSentEvent;       
        //-------------------------------------------------------------------------------------------------------------------
        public bool GetRemoteMaster(out RemoteMarksman obj)
        {
            return GetRemoteSystemByState(out obj, DualRedundantState.Master);
        }

        //-------------------------------------------------------------------------------------------------------------------
        public bool GetRemoteSlave(out RemoteMarksman obj)
        {
            return GetRemoteSystemByState(out obj, DualRedundantState.Slave);
        }

        //-------------------------------------------------------------------------------------------------------------------
        public int Count()
        {
            // The number of peers in the dictionary, or zero if the dictionary is absent.
            int count = 0;

            if (null != RemoteMarksmanList)
            {
                count = RemoteMarksmanList.Count;
            }
            
            return count;
        }
        //-------------------------------------------------------------------------------------------------------------------
        private bool GetRemoteSystemByInstanceInfo(out RemoteMarksman obj, InstanceInfo info)
        {
            bool state_found = false;
            obj = null;

            if (null != info)
            {
                List<RemoteMarksman> RMarray = GetRemoteSystemsList();

                foreach (RemoteMarksman rm in RMarray)
                {
                    if ((null != rm) && (null != rm.InstanceInfo) && (rm.InstanceInfo.HagglerEndPoint.Address.Equals(info.HagglerEndPoint.Address)) && (rm.InstanceInfo.HagglerEndPoint.Port == info.HagglerEndPoint.Port))
                    {
                        state_found = true;
                        obj = rm;
                        break;
                    }
                }
            }

            return state_found;
        }

        /// <summary>
        /// Builds diagnostic rows in two passes. The first covers every instance the watcher last
        /// received, the local one included, and fills role and health only when a connected peer
        /// shares its Haggler endpoint. The second adds one row per connected peer, with "* "
        /// prefixed to its system type, so a peer that is both received and connected appears
        /// twice. An empty list is returned when the watcher or its list is null.
        /// </summary>
        public List<RemoteSystemsDiagnosticInfo> GetRemoteSystemsDiagnosticInfoList()
        {
            List<RemoteSystemsDiagnosticInfo> arrRSD = new List<RemoteSystemsDiagnosticInfo>();

            if (null != m_DualRedundantSystemWatcher)
            {
                // Add our system and remote "received" systems

                List<InstanceInfo> instanceInfoList = m_DualRedundantSystemWatcher.GetLastReceivedInstanceInfoList();

                if (null != instanceInfoList)
                {
                    foreach (InstanceInfo info in instanceInfoList)
                    {
                        RemoteSystemsDiagnosticInfo rsd = new RemoteSystemsDiagnosticInfo();

                        rsd.Machine = info.Name;
                        rsd.SystemType = info.ApplicationStartupType.ToString();
                        rsd.HagglerID = info.HagglerID.ToString();
                        rsd.DenovoRunning = info.DeNovoCoreRunning.ToString();

                        // Address and port come from the Haggler endpoint, but they are filled
                        // only when a protocol endpoint exists.
                        if (null != info.DualRedundantProtocolEndPoint)
                        {
                            rsd.DualRedundantEndPoint = info.DualRedundantProtocolEndPoint.ToString();
                            rsd.IPAddress = info.HagglerEndPoint.Address.ToString();
                            rsd.Port = info.HagglerEndPoint.Port.ToString();
                        }

                        RemoteMarksman obj = null;
                        if (GetRemoteSystemByInstanceInfo(out obj, info))
                        {
                            rsd.DualRedundantState = obj.DRState.ToString();
                            rsd.Health = obj.HealthCheckState.ToString();                            
                        }

                        arrRSD.Add(rsd);
                    }

                    // Add the remote "connected" systems

                    List<RemoteMarksman> RMarray = GetRemoteSystemsList();

                    foreach (RemoteMarksman obj in RMarray)
                    {
                        if (null == obj.InstanceInfo)
                        {
                            continue;
                        }

                        RemoteSystemsDiagnosticInfo rsd = new RemoteSystemsDiagnosticInfo();

                        rsd.Machine = obj.InstanceInfo.Name;
                        rsd.SystemType = "* " + obj.InstanceInfo.ApplicationStartupType.ToString();
                        rsd.HagglerID = obj.InstanceInfo.HagglerID.ToString();
                        rsd.DenovoRunning = obj.InstanceInfo.DeNovoCoreRunning.ToString();
                        rsd.DualRedundantState = obj.DRState.ToString();
                        rsd.Health = obj.HealthCheckState.ToString();

                        if (null != obj.InstanceInfo.DualRedundantProtocolEndPoint)
                        {
                            rsd.DualRedundantEndPoint = obj.InstanceInfo.DualRedundantProtocolEndPoint.ToString();
                            rsd.IPAddress = obj.InstanceInfo.HagglerEndPoint.Address.ToString();
                            rsd.Port = obj.InstanceInfo.HagglerEndPoint.Port.ToString();
                        }

                        arrRSD.Add(rsd);
                    }
                }
            }
            
            return arrRSD;
        }    

        //-------------------------------------------------------------------------------------------------------------------
        public List<RemoteMarksman> GetRemoteSystemsList()
        {
            // Values are copied under the read lock, so callers iterate a private list. On an
            // exception, whatever was copied so far is returned.
            List<RemoteMarksman> arrRemoteSystems = new List<RemoteMarksman>();

            try
            {
                using (m_RemoteMarksmanListLock.EnterRead())
                {
                    foreach (KeyValuePair<string, RemoteMarksman> kvp in RemoteMarksmanList)
                    {
                        RemoteMarksman obj = kvp.Value;

                        if (null != obj)
                        {
                            arrRemoteSystems.Add(obj);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                DualRedundantManager.LogDataToDisk("DR_Exception: GetRemoteSystemsList : " + exp.ToString());
            }

            return arrRemoteSystems;
        }
        //-------------------------------------------------------------------------------------------------------------------
        public RemoteMarksman GetRemoteSystem()
        {
            // Returns the first entry of the snapshot, or null when no peer is held.
            RemoteMarksman rm = null;

            List<RemoteMarksman> RMarray = GetRemoteSystemsList();
            
            if (RMarray.Count > 0)
            {
                rm = RMarray[0];
            }

            return rm;
        }
        #endregion
        #endregion
    }
}
