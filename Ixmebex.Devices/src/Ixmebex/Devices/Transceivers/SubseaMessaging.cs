/*
 * Runs commands against a transceiver on behalf of one remote beacon: status queries, setting and
 * storing telemetry and modem parameters, and acoustic data exchanges. Each private Get or Set
 * helper builds one TypeIVCommandSet command and runs it through the transceiver's
 * ExecuteCommands. It returns an empty string on success and error text otherwise. The thread
 * methods chain those helpers, stop at the first error and pass the final text to a callback given
 * as the thread parameter. A data exchange first aligns the transceiver's telemetry wait with an
 * acoustic timeout, then loads the local buffer and sends, passing any reply to the data handler
 * given at construction.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.Time;

namespace Ixmebex.Devices.Transceivers
    {
    public class SubseaMessaging : ISubseaMessaging
        {
        /// <summary>
        /// Passed to the VS command when reading battery status, and exposed through TimeProvider.
        /// </summary>
        private ITimeProvider m_TimeProvider;

        /// <summary>
        /// For Unit test
        /// </summary>
        public static Action<int> s_actSleep;

        /// <summary>
        /// Calls s_actSleep when one is assigned, so a test can record or skip the wait. Otherwise
        /// it blocks the calling thread for nDuration milliseconds.
        /// </summary>
        private static void Sleep (int nDuration)
            {
            if (s_actSleep != null)
                s_actSleep.Invoke (nDuration);
            else
                Thread.Sleep (nDuration);
            }

        /// <summary>
        /// Transceiver that executes every command, and below it the remote beacon those commands
        /// address. Both are fixed at construction.
        /// </summary>
        private ITransceiver m_iTransceiver;
        private IBeacon m_iBeacon;

        /// <summary>
        /// Uses an action to report subsea data to an application. 
        /// </summary>
        /// <param name="byte[]">Subsea data transferred over the acoustic link. </param>
        private Action<byte[]> m_DataHandler;

        private int m_nRetries = 1;
        /// <summary>
        /// Worker thread used by StartThread. A new one is started only after the previous one has
        /// ended.
        /// </summary>
        private Thread m_MsgThread;
        private bool m_bBusy;

        /// <summary>
        /// Creates transceiver subsea messaging object that contains message send and receive functions.
        /// </summary>
        /// <param name="iTcvr">TCVR status message interface.</param>
        /// <param name="iBeacon">Beacon properties.</param>
        /// <param name="DataHandler">Data handler callback.</param>
        /// <param name="itp">Time provider.</param>
        public SubseaMessaging (ITransceiver iTcvr, IBeacon iBeacon, Action<byte[]> DataHandler, ITimeProvider itp)
            {
            m_iTransceiver = iTcvr;
            m_iBeacon = iBeacon;
            m_DataHandler = DataHandler;
            m_TimeProvider = itp;
            }

        /// <summary>
        /// Time Provider.
        /// </summary>
        public ITimeProvider TimeProvider
            {
            get { return m_TimeProvider; }
            }

        /// <summary>
        /// Are we doing some coms? Or can we change coms partners?
        /// </summary>
        public bool ShouldChange (IBeacon iBeacon, Action<byte[]> DataHandler)
            {
            // Returns true only when no exchange is marked busy and either the beacon, compared by
            // reference, or the handler delegate differs from the current one. The same pairing
            // returns false.
            bool bChange = !m_bBusy;

            if (bChange && iBeacon == m_iBeacon && DataHandler == m_DataHandler)
                bChange = false;

            return bChange;
            }

        #region Immediate commands

        /// <summary>
        /// Returns whether the beacon has an ID. When the cached BeaconID is empty it runs an FS
        /// query and checks the same properties object again. The query's error text is ignored, so
        /// a failed query just yields false.
        /// </summary>
        private bool CheckUID ()
            {
            var bHasUID = false;

            var tbProperties = m_iBeacon.GetCurrentSettings ();
            if (String.IsNullOrEmpty (tbProperties.BeaconID))
                {
                GetFS ();
                bHasUID = !String.IsNullOrEmpty (tbProperties.BeaconID);
                }
            else
                bHasUID = true;
            return bHasUID;
            }

        /// <summary>
        /// Every Get and Set helper below has this shape. An empty string means the command
        /// succeeded. When ExecuteCommands reports failure, the command's last error is returned.
        /// When the transceiver is null or not initialised, "No Transceiver" is returned and
        /// nothing is sent.
        /// </summary>
        private string GetFS ()
            {
            var sErr = "";
            if (m_iTransceiver != null && m_iTransceiver.IsInitialised)
                {
                Command cmd = new TypeIVCommandSet.FS_Command (m_iTransceiver, m_iBeacon, false, m_nRetries, -1);
                if (!m_iTransceiver.ExecuteCommands (new List<Command> { cmd }))
                    sErr = cmd.GetLastError ();
                }
            else
                sErr = "No Transceiver";
            return sErr;
            }

        private string GetCS ()
            {
            var sErr = "";
            if (m_iTransceiver != null && m_iTransceiver.IsInitialised)
                {
                Command cmd = new TypeIVCommandSet.CS_Command (m_iTransceiver, m_iBeacon,
                                                               false, CommandMode.Get, false);
                if (!m_iTransceiver.ExecuteCommands (new List<Command> { cmd }))
                    sErr = cmd.GetLastError ();
                }
            else
                sErr = "No Transceiver";
            return sErr;
            }

        private string GetMS ()
            {
            var sErr = "";
            if (m_iTransceiver != null && m_iTransceiver.IsInitialised)
                {
                Command cmd = new TypeIVCommandSet.MS_Command (m_iTransceiver, m_iBeacon,
                                                               false, CommandMode.Get);
                if (!m_iTransceiver.ExecuteCommands (new List<Command> { cmd }))
                    sErr = cmd.GetLastError ();
                }
            else
                sErr = "No Transceiver";
            return sErr;
            }

        private string GetVS ()
            {
            var sErr = "";
            if (m_iTransceiver != null && m_iTransceiver.IsInitialised)
                {
                Command cmd = new TypeIVCommandSet.VS_Command (m_iTransceiver, m_iBeacon, false, TimeProvider, CommandMode.Get);
                if (!m_iTransceiver.ExecuteCommands (new List<Command> { cmd }))
                    sErr = cmd.GetLastError ();
                }
            else
                sErr = "No Transceiver";
            return sErr;
            }

        private string GetALS ()
            {
            var sErr = "";
            if (m_iTransceiver != null && m_iTransceiver.IsInitialised)
                {
                Command cmd = new TypeIVCommandSet.ALS_Command (m_iTransceiver, m_iBeacon, false, false, 0);
                if (!m_iTransceiver.ExecuteCommands (new List<Command> { cmd }))
                    sErr = cmd.GetLastError ();
                }
            else
                sErr = "No Transceiver";
            return sErr;
            }

        private string SendStore ()
            {
            var sErr = "";
            if (m_iTransceiver != null && m_iTransceiver.IsInitialised)
                {
                // Stores the current settings on the device. The set threads run it only after a
                // successful set and a confirmed beacon ID.
                Command cmd = new TypeIVCommandSet.SC_Command (m_iTransceiver, m_iBeacon, false, true, true);
                if (!m_iTransceiver.ExecuteCommands (new List<Command> { cmd }))
                    sErr = cmd.GetLastError ();
                }
            else
                sErr = "No Transceiver";
            return sErr;
            }

        private string SetMS ()
            {
            var sErr = "";
            if (m_iTransceiver != null && m_iTransceiver.IsInitialised)
                {
                Command cmd = new TypeIVCommandSet.MS_Command (m_iTransceiver, m_iBeacon,
                                                               false, CommandMode.Set);
                if (!m_iTransceiver.ExecuteCommands (new List<Command> { cmd }))
                    sErr = cmd.GetLastError ();
                }
            else
                sErr = "No Transceiver";
            return sErr;
            }

        private string SetCS ()
            {
            var sErr = "";
            if (m_iTransceiver != null && m_iTransceiver.IsInitialised)
                {
                Command cmd = new TypeIVCommandSet.CS_Command (m_iTransceiver, m_iBeacon,
                                                               false, CommandMode.Set, false);
                if (!m_iTransceiver.ExecuteCommands (new List<Command> { cmd }))
                    sErr = cmd.GetLastError ();
                }
            else
                sErr = "No Transceiver";
            return sErr;
            }

        /// <summary>
        /// Derives the reply timeout in milliseconds from the telemetry wait (its numeric value
        /// times 1000) and the modem delay. It starts at the wait, raised to at least 6000. A wait
        /// shorter than delay plus 2000 is replaced by delay plus 2000. A wait above 6000 is cut to
        /// 6000 while the delay is under 6000. Examples: wait 3 with delay 5000 gives 7000; wait 10
        /// with delay 0 gives 6000; wait 10 with delay 7000 gives 10000; wait 3 with delay 0 gives
        /// 6000.
        /// </summary>
        private int AcousticTimeout (int nModemDelay)
            {
            int Timeout;
            int nRxw = (int) m_iTransceiver.GetCurrentSettings ().TelemetryWait * 1000;

            if ((Timeout = nRxw) < 6000)
                Timeout = 6000;

            if (nRxw < nModemDelay + 2000)
                Timeout = nModemDelay + 2000;
            else if (nRxw > 6000 && nModemDelay < 6000) 
                Timeout = 6000;

            // The telemetry wait is held in whole seconds, so round up to match it.
            return (Timeout + 999) / 1000 * 1000;
            }

        /// <summary>
        /// Rewrites the transceiver's telemetry wait only when it differs from the computed
        /// timeout, so the stored wait matches the timeout used for the exchange. With wait 3 and
        /// delay 5000 the timeout is 7000, so the wait becomes 7.
        /// </summary>
        private string CheckRXW (int nModemDelay)
            {
            var sErr = "";
            int nRxw = (int) m_iTransceiver.GetCurrentSettings().TelemetryWait * 1000;
            int nTimeout = AcousticTimeout (nModemDelay);

            if (nRxw != nTimeout)
                sErr = SetLocalCS (nTimeout);
            
            return sErr;
            }

        /// <summary>
        /// Writes rxw/1000 into the cached settings; integer division turns 2500 into 2. It then
        /// pushes the settings through IDevice and sends a local CS set. A failed send returns
        /// "NO_REPLY" and clears IsInitialised, so later helpers return "No Transceiver" until it
        /// is set again. Null settings, or a transceiver that is not an IDevice, change nothing and
        /// return an empty string.
        /// </summary>
        private string SetLocalCS (int rxw)
            {
            var sErr = "";
            TransceiverProperties prop = m_iTransceiver.GetCurrentSettings ();
            if (prop != null)
                {
                prop.TelemetryWait = (Telemetry_Wait) (rxw/1000);
                var device = m_iTransceiver as IDevice;
                if (device != null)
                    {
                    device.SetProperties (prop);
                    Command cmd = new TypeIVCommandSet.CS_Command (m_iTransceiver, null, true, CommandMode.Set, false);
                    if (!m_iTransceiver.ExecuteCommands (new List<Command> { cmd }))
                        {
                        sErr = "NO_REPLY";
                        m_iTransceiver.IsInitialised = false;
                        }
                    }
                }
            return sErr;
            }
        #endregion

        #region Threads

        /// <summary>
        /// Queries FS, CS and MS in that order and stops at the first error. The callback receives
        /// that error or an empty string.
        /// </summary>
        private void threadGetAll (object myParams)
            {
            // Every thread method expects its parameter to be its callback. Any other object makes
            // this cast throw on the worker thread.
            var act = (Action<string>) myParams;
            var sErr = GetFS ();
            if (String.IsNullOrEmpty (sErr))
                sErr = GetCS ();
            if (String.IsNullOrEmpty (sErr))
                sErr = GetMS ();
            act (sErr);
            }

        private void threadGetFS (object myParams)
            {
            var act = (Action<string>) myParams;
            var sErr = GetFS ();
            act (sErr);
            }

        private void threadGetCS (object myParams)
            {
            var act = (Action<string>) myParams;
            var sErr = GetCS ();
            act (sErr);
            }

        private void threadGetMS (object myParams)
            {
            var act = (Action<string>) myParams;
            var sErr = GetMS ();
            act (sErr);
            }

        private void threadGetBatteryStatus (object myParams)
            {
            var act = (Action<string>) myParams;
            var sErr = GetVS ();
            act (sErr);
            }

        private void threadGetALS (object myParams)
            {
            var act = (Action<string>) myParams;
            var sErr = GetALS ();
            act (sErr);
            }

        private void threadSendStore (object myParams)
            {
            var act = (Action<string>) myParams;
            var sErr = SendStore ();
            act (sErr);
            }

        /// <summary>
        /// Sets MS, then stores only when the beacon ID is known. Without an ID the store is
        /// skipped and "Unknown Device" is reported. A failed set reports its own error and skips
        /// the ID check.
        /// </summary>
        private void threadSetMS (object myParams)
            {
            var act = (Action<string>) myParams;
            var sErr = SetMS ();
            if (String.IsNullOrEmpty (sErr))
                {
                if (CheckUID ())
                    sErr = SendStore ();
                else
                    sErr = "Unknown Device";
                }
            act (sErr);
            }

        private void threadSetCS (object myParams)
            {
            var act = (Action<string>) myParams;
            var sErr = SetCS ();
            if (String.IsNullOrEmpty (sErr))
                {
                if (CheckUID ())
                    sErr = SendStore ();
                else
                    sErr = "Unknown Device";
                }
            act (sErr);
            }

        /// <summary>
        /// Sends CS before MS. Either failure stops the chain before the ID check and the store.
        /// </summary>
        private void threadSetAll (object myParams)
            {
            var act = (Action<string>) myParams;

            var sErr = SetCS ();
            if (String.IsNullOrEmpty (sErr))
                sErr = SetMS ();
            if (String.IsNullOrEmpty (sErr))
                {
                if (CheckUID ())
                    sErr = SendStore ();
                else
                    sErr = "Unknown Device";
                }
            act (sErr);
            }

        /// <summary>
        /// Item1 of the parameter tuple is the completion callback, taking error text, reply length
        /// and a more-data flag. Item2 holds the bytes to send; null skips loading the local
        /// buffer. Item3 is the modem delay fed to AcousticTimeout.
        /// </summary>
        private void threadSendData (object myParams)
            {
            var myState = myParams as Tuple<Action<string, int, bool>, byte[], int>;
            var sErr = "";
            var nAck = 0;
            var bMoreData = false;

            if (m_iTransceiver != null && m_iTransceiver.IsInitialised)
                {
                try
                    {
                    bool bContinue = true;

                    // Aligning the telemetry wait comes first. A failure here stops the exchange
                    // before any data is loaded.
                    sErr = CheckRXW (myState.Item3);
                    if (!String.IsNullOrEmpty (sErr))
                        bContinue = false;

                    // Run a command to add data to local buffer
                    TypeIVCommandSet.MDFT_Command cmd = null;
                    if (bContinue && myState.Item2 != null)
                        {
                        // Write local buffer (by using reset function) 
                        cmd = new TypeIVCommandSet.MDFT_Command (m_iTransceiver,
                            myState.Item2, TypeIVCommandSet.MDFT_Command.MDFT_Reset.ResetLocalBuffer);
                        // Loading the buffer gets a fixed 2000 ms limit instead of the acoustic
                        // timeout.
                        cmd.Timeout = 2000;
                        if (m_iTransceiver.ExecuteCommands (new List<Command> {cmd}))
                            {
                            // A command can run and still report busy or failed. Busy takes
                            // priority in the error text.
                            if (cmd.IsBusy || cmd.HasFailed)
                                {
                                sErr = cmd.IsBusy ? "BUSY" : "FAILED";
                                bContinue = false;
                                }
                            }
                        else
                            {
                            sErr = cmd.GetLastError ();
                            // A timeout is reported as "NO_REPLY" and marks the transceiver
                            // uninitialised. Other errors are passed back as the command returned
                            // them.
                            if (sErr.Contains ("TIMED_OUT"))
                                {
                                sErr = "NO_REPLY";
                                m_iTransceiver.IsInitialised = false;
                                }
                            bContinue = false;
                            }
                        }

                    // Send and receive data
                    if (bContinue)
                        {
                        // Sends to the beacon with an empty string and no reset, under a limit
                        // from AcousticTimeout for the same modem delay.
                        cmd = new TypeIVCommandSet.MDFT_Command (m_iTransceiver, m_iBeacon, "",
                            TypeIVCommandSet.MDFT_Command.MDFT_Reset.ResetNone);
                        cmd.Timeout = AcousticTimeout (myState.Item3);

                        if (m_iTransceiver.ExecuteCommands (new List<Command> {cmd}))
                            {
                            // A reply counts only when a data handler exists: nAck becomes its
                            // byte count and bMoreData comes from the command. Without a handler
                            // the reply is dropped, and the busy, failed and no-reply checks
                            // decide the result.
                            if (cmd.ReceivedData != null && m_DataHandler != null)
                                {
                                m_DataHandler.Invoke (cmd.ReceivedData);
                                nAck = cmd.ReceivedData.Length;
                                bMoreData = cmd.IsMoreDataAvailable;
                                }
                            else if (cmd.IsBusy || cmd.HasFailed)
                                {
                                sErr = cmd.IsBusy ? "BUSY" : "FAILED";
                                bContinue = false;
                                }
                            else if (cmd.NoReply)
                                sErr = "NO_REPLY";
                            }
                        else
                            {
                            sErr = cmd.GetLastError ();
                            if (sErr.Contains ("TIMED_OUT"))
                                {
                                sErr = "NO_REPLY";
                                m_iTransceiver.IsInitialised = false;
                                }
                            }
                        }
                    }
                catch (Exception ex)
                    {
                    // Exceptions are logged and swallowed, so the callback below still runs with
                    // the error text set before the throw, or "FAILED" when none was set.
                    WindowsEvent.Log (ex);
                    if (String.IsNullOrEmpty (sErr))
                        sErr = "FAILED";
                    }
                }

            // Notify caller that data exchange has finished
            myState.Item1 (sErr, nAck, bMoreData);
            }

        /// <summary>
        /// Sends a remote-buffer reset to the beacon, with the timeout for a zero modem delay (at
        /// least 6000 ms). Any reply goes to the data handler and its length is reported, and
        /// more-data is always false. Unlike the send path, a failed command keeps its raw error
        /// text and leaves IsInitialised unchanged.
        /// </summary>
        private void threadClearDataBuffer (object myParams)
            {
            var act = (Action<string, int, bool>) myParams;
            var sErr = "";

            var nAck = 0;

            if (m_iTransceiver != null && m_iTransceiver.IsInitialised)
                {
                try
                    {
                    TypeIVCommandSet.MDFT_Command cmd = null;
                    {
                    cmd = new TypeIVCommandSet.MDFT_Command (m_iTransceiver, m_iBeacon, "",
                        TypeIVCommandSet.MDFT_Command.MDFT_Reset.ResetRemoteBuffer);
                    cmd.Timeout = AcousticTimeout (0);

                    if (m_iTransceiver.ExecuteCommands (new List<Command> {cmd}))
                        {
                        if (cmd.ReceivedData != null && m_DataHandler != null)
                            {
                            m_DataHandler.Invoke (cmd.ReceivedData);
                            nAck = cmd.ReceivedData.Length;
                            }
                        else if (cmd.IsBusy || cmd.HasFailed)
                            sErr = cmd.IsBusy ? "BUSY" : "FAILED";
                        else if (cmd.NoReply)
                            sErr = "NO_REPLY";
                        }
                    else
                        sErr = cmd.GetLastError ();
                    }
                    }
                catch (Exception ex)
                    {
                    WindowsEvent.Log (ex);
                    if (String.IsNullOrEmpty (sErr))
                        sErr = "FAILED";
                    }
                }

            // Notify caller that exchange has finished
            act (sErr, nAck, false);
            }

        #endregion

        /// <summary>
        /// Sets (OV1) or clears (OV0) the beacon's battery override flag through a remote secure
        /// config command. The callback gets the error text and the override state the beacon
        /// holds afterwards, as decoded from the SC reply.
        /// </summary>
        private void threadSetBattery (object myParams)
            {
            var myState = (Tuple<Action<string, bool>, bool>) myParams;
            var sErr = "";
            if (m_iTransceiver != null && m_iTransceiver.IsInitialised)
                {
                Command cmd = new TypeIVCommandSet.SC_Command (m_iTransceiver, m_iBeacon, false,
                    myState.Item2 ? TypeIVCommandSet.SC_Command.SCParameter.eBatteryOverrideFlag
                                  : TypeIVCommandSet.SC_Command.SCParameter.eResetBatteryOverrideFlag);
                if (!m_iTransceiver.ExecuteCommands (new List<Command> { cmd }))
                    sErr = cmd.GetLastError ();
                }
            else
                sErr = "No Transceiver";
            myState.Item1 (sErr, m_iBeacon.GetCurrentSettings ().BatteryTiltFlagOverride);
            }

        /// <summary>
        /// Puts power and gain into the beacon's desired settings, which the remote CS set reads;
        /// the property setters flag both as modified. The device values are converted through the
        /// beacon's IType4Properties; without it nothing changes.
        /// </summary>
        private void UpdateCS (int nPower, int nGain)
            {
            BeaconProperties props = m_iBeacon.GetDesiredSettings ();
            var type4 = props as IType4Properties;
            if (type4 != null)
                {
                props.BeaconRangingPower = type4.GetEnumFromRangePower (nPower);
                props.BeaconReceiveGain = type4.GetEnumFromTelemetryLinearGain (nGain);
                }
            }

        /// <summary>
        /// Puts modem delay and telemetry scheme into the beacon's desired settings and flags them,
        /// since the modem setters raise no flags and the remote MS set sends only flagged fields.
        /// </summary>
        private void UpdateMS (int nModemDelay, int nTelemetryScheme)
            {
            BeaconProperties props = m_iBeacon.GetDesiredSettings ();
            if (props != null)
                {
                IModemProperties modem = props;
                modem.ModemDelay = nModemDelay;
                modem.TelemetryScheme = nTelemetryScheme;
                props.SetModifiedProperties (ModemPropertyModified.ModemDelay, ModemPropertyModified.TelemetryScheme);
                }
            }

        /// <summary>
        /// Starts the worker, marked busy, with a callback that clears the flag just before
        /// passing the result on. When StartThread refuses, the caller gets "BUSY" at once on its
        /// own thread, and the flag is left to the running worker.
        /// </summary>
        private void Start (Action<object> oFunc, Action<string> actResponse)
            {
            Action<string> act = sErr => { m_bBusy = false; actResponse (sErr); };
            if (!StartThread (oFunc, act))
                actResponse ("BUSY");
            }

        #region Implementation of ISubseaMessaging
        void ISubseaMessaging.GetAll (Action<string> actResponse)
            {
            Start (threadGetAll, actResponse);
            }

        void ISubseaMessaging.GetFS (Action<string> actResponse)
            {
            Start (threadGetFS, actResponse);
            }

        void ISubseaMessaging.GetCS (Action<string> actResponse)
            {
            Start (threadGetCS, actResponse);
            }

        void ISubseaMessaging.GetMS (Action<string> actResponse)
            {
            Start (threadGetMS, actResponse);
            }

        void ISubseaMessaging.GetBatteryStatus (Action<string> actResponse)
            {
            Start (threadGetBatteryStatus, actResponse);
            }

        void ISubseaMessaging.GetALS (Action<string> actResponse)
            {
            Start (threadGetALS, actResponse);
            }

        /// <summary>
        /// The set calls update the desired settings before the worker starts, so the command it
        /// sends carries the new values.
        /// </summary>
        void ISubseaMessaging.SetCS (Action<string> actResponse, int nPower, int nGain)
            {
            if (m_MsgThread != null && m_MsgThread.IsAlive)
                {
                actResponse ("BUSY");
                return;
                }
            UpdateCS (nPower, nGain);
            Start (threadSetCS, actResponse);
            }

        void ISubseaMessaging.SetMS (Action<string> actResponse, int nModemDelay, int nTelemetryScheme)
            {
            if (m_MsgThread != null && m_MsgThread.IsAlive)
                {
                actResponse ("BUSY");
                return;
                }
            UpdateMS (nModemDelay, nTelemetryScheme);
            Start (threadSetMS, actResponse);
            }

        void ISubseaMessaging.SetAll (Action<string> actResponse, int nPower, int nGain, int nModemDelay, int nTelemetryScheme)
            {
            if (m_MsgThread != null && m_MsgThread.IsAlive)
                {
                actResponse ("BUSY");
                return;
                }
            UpdateCS (nPower, nGain);
            UpdateMS (nModemDelay, nTelemetryScheme);
            Start (threadSetAll, actResponse);
            }

        void ISubseaMessaging.SetBattery (Action<string, bool> actResponse, bool bSet)
            {
            Action<string, bool> act = (sErr, bOverride) => { m_bBusy = false; actResponse (sErr, bOverride); };
            if (!StartThread (threadSetBattery, Tuple.Create (act, bSet)))
                actResponse ("BUSY", false);
            }

        void ISubseaMessaging.SendStore (Action<string> actResponse)
            {
            Start (threadSendStore, actResponse);
            }

        void ISubseaMessaging.SendData (Action<string, int, bool> actResponse, byte[] data, int nModemDelay)
            {
            Action<string, int, bool> act = (sErr, nAck, bMore) => { m_bBusy = false; actResponse (sErr, nAck, bMore); };
            if (!StartThread (threadSendData, Tuple.Create (act, data, nModemDelay)))
                actResponse ("BUSY", 0, false);
            }

        void ISubseaMessaging.ClearDataBuffer (Action<string, int, bool> actResponse)
            {
            Action<string, int, bool> act = (sErr, nAck, bMore) => { m_bBusy = false; actResponse (sErr, nAck, bMore); };
            if (!StartThread (threadClearDataBuffer, act))
                actResponse ("BUSY", 0, false);
            }
        #endregion

        /// <summary>
        /// Allows one worker at a time. A new thread starts only when none exists or the last one
        /// has ended; otherwise false is returned.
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
        }
    }
