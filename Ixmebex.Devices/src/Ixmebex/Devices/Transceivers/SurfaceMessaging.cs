/*
 * Configures the transceiver itself from the surface side: reads its FS, CS and MS status, writes
 * telemetry, modem and DB settings, and stores them. Every command is built for the local
 * transceiver with no beacon. Any failed ExecuteCommands returns "NO_REPLY" and clears
 * IsInitialised. A public interface call marks the object busy, updates the cached properties
 * where a setting is given and starts one worker thread. Each worker runs its helper chain, clears
 * the busy flag and then calls the response action. OnInitialiseOperation is registered with the
 * transceiver's ISurfaceOperations as a callback that runs the flagged set steps and a store, and
 * returns whether all succeeded.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;

namespace Ixmebex.Devices.Transceivers
    {
    /// <summary>
    /// Messaging between surface and transceiver.
    /// </summary>
    public class SurfaceMessaging : ISurfaceMessaging
        {
        private ITransceiver m_iTransceiver;
        /// <summary>
        /// The same transceiver seen as ISurfaceOperations. It is null when the transceiver does
        /// not implement that interface, and then SetInitialiseOperation throws.
        /// </summary>
        private ISurfaceOperations m_iOperations;
        private Action<string> m_actInitialiseResponse;

        /// <summary>
        /// It is set before each worker thread starts, and the worker clears it just
        /// before its callback, so isBusy reads true for the whole exchange.
        /// </summary>
        private bool m_bBusy;
        private Thread m_MsgThread;
        private int m_nTimeout = 2000;
        /// <summary>
        /// Steps run by OnInitialiseOperation. All three are on by default.
        /// </summary>
        private InitialisingOperations m_InitialisingOperations = InitialisingOperations.Power |
                                                                  InitialisingOperations.Data |
                                                                  InitialisingOperations.Diagnostics;

        /// <summary>
        /// Creates transceiver surface side messaging object that contains message send and receive functions.
        /// </summary>
        /// <param name="iTcvr">TCVR status message interface.</param>
        public SurfaceMessaging (ITransceiver iTcvr)
            {
            m_iTransceiver = iTcvr;
            m_iOperations = iTcvr as ISurfaceOperations;
            }

        /// <summary>
        /// For each flag present, runs the CS, MS and DB sets in that order and stops at the first
        /// failure. It then stores only if the transceiver ID is known; a missing ID leaves the
        /// result true. Exceptions are logged and count as failure.
        /// </summary>
        private bool OnInitialiseOperation ()
            {
            var bOk = true;
            try
                {
                if (m_InitialisingOperations.HasFlag (InitialisingOperations.Power))
                    bOk = String.IsNullOrEmpty (SetCS ());
                if (bOk && m_InitialisingOperations.HasFlag (InitialisingOperations.Data))
                    bOk = String.IsNullOrEmpty (SetMS ());
                if (bOk && m_InitialisingOperations.HasFlag (InitialisingOperations.Diagnostics))
                    bOk = String.IsNullOrEmpty (SetDB ());
                if (bOk && CheckUID ())
                    bOk = string.IsNullOrEmpty (SendStore ());
                }
            catch (Exception ex)
                {
                WindowsEvent.Log (ex);
                bOk = false;
                }
            
            return  bOk;
            }

        /// <summary>
        /// Same check as for a beacon, but on TransceiverID. An empty ID triggers an FS query, then
        /// the same properties object is checked again. The query's error text is ignored.
        /// </summary>
        private bool CheckUID ()
            {
            var bHasUID = false;

            TransceiverProperties tProperties = m_iTransceiver.GetCurrentSettings ();
            if (String.IsNullOrEmpty (tProperties.TransceiverID))
                {
                GetFS ();
                bHasUID = !String.IsNullOrEmpty (tProperties.TransceiverID);
                }
            else
                bHasUID = true;
            return bHasUID;
            }

        /// <summary>
        /// Every helper here reports a failed ExecuteCommands as "NO_REPLY" rather than the
        /// command's own error. It also clears IsInitialised, so the set and store workers skip
        /// their commands afterwards.
        /// </summary>
        private string GetFS  ()
            {
            var sErr = "";

            Command cmd = new TypeIVCommandSet.FS_Command (m_iTransceiver, true, "");
            if (!m_iTransceiver.ExecuteCommands (new List<Command>{ cmd }))
                {
                sErr = "NO_REPLY";
                m_iTransceiver.IsInitialised = false;
                }
            return sErr;
            }

        private string GetCS ()
            {
            var sErr = "";

            Command cmd = new TypeIVCommandSet.CS_Command (m_iTransceiver, null, true, CommandMode.Get, false);
            if (!m_iTransceiver.ExecuteCommands (new List<Command> { cmd }))
                {
                sErr = "NO_REPLY";
                m_iTransceiver.IsInitialised = false;
                }
            return sErr;
            }

        private string GetMS ()
            {
            var sErr = "";

            Command cmd = new TypeIVCommandSet.MS_Command (m_iTransceiver, null, true, CommandMode.Get);
            if (!m_iTransceiver.ExecuteCommands (new List<Command> { cmd }))
                {
                sErr = "NO_REPLY";
                m_iTransceiver.IsInitialised = false;
                }
            return sErr;
            }

        private string SetCS ()
            {
            var sErr = "";

            Command cmd = new TypeIVCommandSet.CS_Command (m_iTransceiver, null, true, CommandMode.Set, false);
            if (!m_iTransceiver.ExecuteCommands (new List<Command> { cmd }))
                {
                sErr = "NO_REPLY";
                m_iTransceiver.IsInitialised = false;
                }
            return sErr;
            }

        private string SetMS ()
            {
            var sErr = "";

            Command cmd = new TypeIVCommandSet.MS_Command (m_iTransceiver, null, true, CommandMode.Set);
            if (!m_iTransceiver.ExecuteCommands (new List<Command> { cmd }))
                {
                sErr = "NO_REPLY";
                m_iTransceiver.IsInitialised = false;
                }
            return sErr;
            }

        private string SetDB ()
            {
            var sErr = "";

            Command cmd = new TypeIVCommandSet.DB_Command (m_iTransceiver, null, true, CommandMode.Set);
            if (!m_iTransceiver.ExecuteCommands (new List<Command> { cmd }))
                {
                sErr = "NO_REPLY";
                m_iTransceiver.IsInitialised = false;
                }
            return sErr;
            }

        private string SendStore ()
            {
            var sErr = "";

            Command cmd = new TypeIVCommandSet.SC_Command (m_iTransceiver, null, true, true, true);
            if (!m_iTransceiver.ExecuteCommands (new List<Command> { cmd }))
                {
                sErr = "NO_REPLY";
                m_iTransceiver.IsInitialised = false;
                }
            return sErr;
            }

        /// <summary>
        /// The get workers run without checking IsInitialised, unlike the set and store workers
        /// below.
        /// </summary>
        private void threadGetFS (object myParams)
            {
            var act = (Action<string>) myParams;

            var sErr = GetFS ();
            m_bBusy = false;
            act (sErr);
            }

        private void threadGetCS (object myParams)
            {
            var act = (Action<string>) myParams;
            var sErr = GetCS ();
            m_bBusy = false;
            act (sErr);
            }

        private void threadGetMS (object myParams)
            {
            var act = (Action<string>) myParams;
            var sErr = GetMS ();
            m_bBusy = false;
            act (sErr);
            }

        /// <summary>
        /// Runs only on an initialised transceiver; otherwise the callback gets an empty string.
        /// After a successful set, the store follows only when the transceiver ID is known, and a
        /// missing ID is not reported.
        /// </summary>
        private void threadSetMS(object myParams)
            {
            var act = (Action<string>)myParams;
            var sErr = "";
            if (m_iTransceiver != null && m_iTransceiver.IsInitialised)
                {
                try
                    {
                    sErr = SetMS();
                    if (String.IsNullOrEmpty (sErr) && CheckUID())
                        sErr = SendStore();
                    }
                catch (Exception ex)
                    {
                    WindowsEvent.Log (ex);
                    }
                }
            m_bBusy = false;
            act(sErr);
            }

        /// <summary>
        /// Any failure in the set or the store is rewritten as "NO_REPLY" and clears IsInitialised,
        /// whatever error the helper returned.
        /// </summary>
        private void threadSetCS(object myParams)
            {
            var act = (Action<string>) myParams;
            var sErr = "";
            if (m_iTransceiver != null && m_iTransceiver.IsInitialised)
                {
                try
                    {
                    sErr = SetCS();
                    var bOk = String.IsNullOrEmpty(sErr);
                    if (bOk && CheckUID())
                        {
                        sErr = SendStore();
                        bOk = String.IsNullOrEmpty(sErr);
                        }
                    if (!bOk)
                        {
                        sErr = "NO_REPLY";
                        m_iTransceiver.IsInitialised = false;
                        }
                    }
                catch (Exception ex)
                    {
                    WindowsEvent.Log (ex);
                    }
                }
            m_bBusy = false;
            act(sErr);
            }

        /// <summary>
        /// Sets CS, MS and DB in order, stops at the first error, then stores when the ID is known.
        /// Exceptions are logged and the callback still runs.
        /// </summary>
        private void threadSetAll(object myParams)
            {
            var sErr = "";
            var act = (Action<string>) myParams;
            if (m_iTransceiver != null && m_iTransceiver.IsInitialised)
                {
                try
                    {
                    sErr = SetCS();
                    var bOk = String.IsNullOrEmpty(sErr);
                    if (bOk)
                        {
                        sErr = SetMS();
                        bOk = String.IsNullOrEmpty(sErr);
                        }
                    if (bOk)
                        {
                        sErr = SetDB ();
                        bOk = String.IsNullOrEmpty (sErr);
                        }
                    if (bOk && CheckUID())
                        sErr = SendStore();
                    }
                catch (Exception ex)
                    {
                    WindowsEvent.Log (ex);
                    }
                }
            m_bBusy = false;
            act(sErr);
            }

        /// <summary>
        /// Unlike the set workers, this one reports a missing transceiver ID as "Unknown Device".
        /// </summary>
        private void threadSendStore(object myParams)
            {
            var act = (Action<string>) myParams;
            var sErr = "";
            if (m_iTransceiver != null && m_iTransceiver.IsInitialised)
                {
                if (CheckUID())
                    sErr = SendStore();
                else
                    sErr = "Unknown Device";
                }
            m_bBusy = false;
            act(sErr);
            }

        private void threadSetDB(object myParams)
            {
            var act = (Action<string>) myParams;
            var sErr = "";
            if (m_iTransceiver != null && m_iTransceiver.IsInitialised)
                {
                try
                    {
                    sErr = SetDB ();
                    }
                catch (Exception ex)
                    {
                    WindowsEvent.Log (ex);
                    }
                }
            m_bBusy = false;
            act(sErr);
            }
        /// <summary>
        /// Starts a worker only when no earlier thread is alive. Otherwise it returns false and the
        /// caller replies "BUSY".
        /// </summary>
        private bool StartThread (Action<object> oFunc, object oParams)    
            {
            var bStarted = false;

            if (m_MsgThread == null || !m_MsgThread.IsAlive)
                {
                m_MsgThread = new Thread (new ParameterizedThreadStart (oFunc));
                m_bBusy = true;
                m_MsgThread.Start (oParams);
                bStarted = true;
                }

            return bStarted;
            }

        #region Implementation of ISurfaceMessaging
        int ISurfaceMessaging.Timeout
            {
            get { return m_nTimeout; }
            set { m_nTimeout = value; }
            }

        bool ISurfaceMessaging.isBusy
            {
            get { return m_bBusy; }
            }

        /// <summary>
        /// Keeps the response action and registers OnInitialiseOperation with the transceiver's
        /// surface operations.
        /// </summary>
        void ISurfaceMessaging.SetInitialiseOperation (Action<string> actResponse, InitialisingOperations ops)
            {
            m_actInitialiseResponse = actResponse;
            m_InitialisingOperations = ops;
            m_iOperations.SetInitialiseOperation (OnInitialiseOperation);
            }

        /// <summary>
        /// The busy flag is set only when the worker starts. When StartThread refuses, the action
        /// gets "BUSY" at once on the calling thread, and the flag is left to the running worker.
        /// </summary>
        void ISurfaceMessaging.GetFS (Action<string> actResponse)
            {
            if (!StartThread (threadGetFS, actResponse))
                actResponse ("BUSY");
            }

        void ISurfaceMessaging.GetCS (Action<string> actResponse)
            {
            if (!StartThread (threadGetCS, actResponse))
                actResponse ("BUSY");
            }

        void ISurfaceMessaging.GetMS (Action<string> actResponse)
            {
            if (!StartThread (threadGetMS, actResponse))
                actResponse ("BUSY");
            }

        /// <summary>
        /// Updates the cached settings first, so the CS set sent by the worker carries the new
        /// values. Power is converted through HPTTransceiverProperties, so this cast throws if the
        /// settings are another type. Gain is stored as given.
        /// </summary>
        void ISurfaceMessaging.SetCS (Action<string> actResponse, int nPower, int nGain)
            {
            if (m_MsgThread != null && m_MsgThread.IsAlive)
                {
                actResponse ("BUSY");
                return;
                }

            // Access local data to maintain consistency 
            TransceiverProperties tcvrProperties = m_iTransceiver.GetCurrentSettings ();
            if (tcvrProperties != null)
                {
                var tcvrProp = (HPTTransceiverProperties) m_iTransceiver.GetCurrentSettings ();
                tcvrProperties.TelemetryPower = tcvrProp.GetEnumFromTelemetryPower (nPower);
                tcvrProperties.TelemetryGain = nGain;
                (m_iTransceiver as IDevice).SetProperties (tcvrProperties);
                }

            // Enqueue comms
            if (!StartThread (threadSetCS, actResponse))
                actResponse ("BUSY");
            }

        void ISurfaceMessaging.SetDB (Action<string> actResponse)
            {
            if (m_MsgThread != null && m_MsgThread.IsAlive)
                {
                actResponse ("BUSY");
                return;
                }

            // The settings must implement IDBProperties and the transceiver IDevice. Otherwise no
            // property changes, but the DB set is still sent.
            var modem = m_iTransceiver.GetCurrentSettings () as IDBProperties;
            var device = m_iTransceiver as IDevice;
            if (modem != null && device != null)
                {
                modem.Modem = 1;
                device.SetProperties (modem as DeviceProperties);
                }

            // Enqueue
            if (!StartThread (threadSetDB, actResponse))
                actResponse ("BUSY");
            }

        /// <summary>
        /// Copies port, master mode, retries and subframes missed into the cached modem settings
        /// before the worker sends the MS set and the store.
        /// </summary>
        void ISurfaceMessaging.SetMS (Action<string> actResponse, byte nPort,  byte MasterMode,
                                             byte SubframesMissed, byte MasterRetries)
            {
            if (m_MsgThread != null && m_MsgThread.IsAlive)
                {
                actResponse ("BUSY");
                return;
                }

            // Access local data to maintain consistency 
            IModemProperties modem = m_iTransceiver.GetCurrentSettings();
            var device = m_iTransceiver as IDevice;
            if (modem != null && device != null)
                {
                modem.Port = nPort;
                modem.MasterMode = MasterMode;
                modem.MasterRetries = MasterRetries;
                modem.SubframesMissed = SubframesMissed;
                device.SetProperties(modem as DeviceProperties);
                }

            // Enqueue comms
            if (!StartThread (threadSetMS, actResponse))
                actResponse ("BUSY");
            }

        /// <summary>
        /// Sends whatever values are already cached, without changing any first.
        /// </summary>
        void ISurfaceMessaging.SetAll (Action<string> actResponse)
            {
            if (!StartThread(threadSetAll, actResponse))
                actResponse("BUSY");
            }

        /// <summary>
        /// Starts its own thread instead of using StartThread, so it never answers "BUSY" and does
        /// not replace m_MsgThread.
        /// </summary>
        void ISurfaceMessaging.SendStore (Action<string> actResponse)
            {
            m_bBusy = true;
            // Direct thread as we know no thread is active
            Thread tmp = new Thread (new ParameterizedThreadStart (threadSendStore));
            tmp.Start(actResponse);
            }
        #endregion
        }
    }
