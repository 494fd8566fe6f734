/*
 * Updates the transceiver's firmware from a text file on a background thread. The file has a
 * header block that ends at the first empty line, then two parts; each part starts with a
 * parameter line and runs to the next empty line or the end of the file. Every step goes through
 * LocalSendCommand, which reads the shared m_sCommand and leaves the reply in m_sReply, so steps
 * must run one after another on the download thread. Progress and outcome reach callers only
 * through the subscribed delegate. Two small helpers give a head size by serial-number range and
 * check XOR or additive checksums.
 */
using Devices;
using Ixmebex.DeviceManager.Devices.Signals;
namespace Ixmebex.TCVRs.GDT.FirmwareDownload
{
    using Ixmebex.Communication;
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.DeviceManager.TransceiverInterface;
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Helpers;
    using Ixmebex.TCVRs.GDT;
    using System;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;

    /// <summary>
    /// All state for one download lives in one instance. Download clears m_bAbort and sets
    /// m_bIsRunning before the download thread starts; after that the caller's thread only sets
    /// m_bAbort and reads m_bIsRunning, and the download thread does everything else.
    /// </summary>
    [Serializable]
    internal class GDTFirmwareDownload : EverlastingMarshalByRefObject, IFirmwareDownload
    {
        private string m_sFilename;
        private bool m_bCorrupted;
        private string m_sCommand;
        private int m_nBaud;
        /// <summary>
        /// Line count taken by GetFileLength before sending, used as the divisor for progress;
        /// m_nLinesRead counts every ReadLineFromFile call, including the reads that hit an empty
        /// line or end of file.
        /// </summary>
        private int m_nTotalLines;
        private int m_nLinesRead;
        private Transceiver_GDT m_Transceiver;
        /// <summary>
        /// Abort polls this flag; m_bAbort is checked after every command, so an abort turns the
        /// next command into a failure.
        /// </summary>
        private bool m_bIsRunning;
        private bool m_bAbort;
        private int m_ModifiednYear;
        private int m_ModifiednMonth;
        private int m_ModifiednDay;
        private int m_ModifiednHour;
        private int m_ModifiednMinute;
        private int m_ModifiednSecond;
        /// <summary>
        /// Reply to the last command, set by LocalSendCommand; the FFO, FV and error checks read it
        /// right after the send that filled it.
        /// </summary>
        private string m_sReply;
        /// <summary>
        /// Last line read by ReadLineFromFile; SendFFOCommand takes it apart token by token through
        /// Chomp.
        /// </summary>
        private string m_cLineBuffer;
        private string m_sSystem;
        private string m_sModule;
        private string m_sVersion;
        private System.Threading.Thread m_Thread;
        private Ixmebex.Generic.DataTypes.Primitives.SuperDelegate m_DownloadEventsDelegate;
        private string m_sCurrentAction;
        /// <summary>
        /// Matches day/month/year hour:minute:second with optional signs, e.g. 05/03/21 14:07:09
        /// gives Day 5, Month 3, Year 21, Hour 14, Minute 7, Second 9. The digit runs may be empty,
        /// and an empty group makes int.Parse throw.
        /// </summary>
        private static Regex s_sParser = new Regex(@"((?<Day>[+-]?[0-9]*)/(?<Month>[+-]?[0-9]*)/(?<Year>[+-]?[0-9]*)\ (?<Hour>[+-]?[0-9]*)\:(?<Minute>[+-]?[0-9]*)\:(?<Second>[+-]?[0-9]*))", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.Multiline);
        /// <summary>
        /// Values from a part's parameter line, keyed by /S, /P, /L, /V and /D; they carry over
        /// between the two parts, so a key missing from the second line keeps its value from the
        /// first.
        /// </summary>
        private string pS_param;
        private string pP_param;
        private string pL_param;
        private string pV_param;
        private string pD_param;

        /// <summary>
        /// Starts at 38400 baud (0x9600) with empty header fields; the delegate is created here and
        /// never replaced, so handlers may subscribe before Download is called.
        /// </summary>
        public GDTFirmwareDownload(Transceiver_GDT GDTTransciver)
        {
            this.m_sFilename = "";
            this.m_nBaud = 0x9600;
            this.m_ModifiednYear = 0;
            this.m_ModifiednMonth = 0;
            this.m_ModifiednDay = 0;
            this.m_ModifiednHour = 0;
            this.m_ModifiednMinute = 0;
            this.m_ModifiednSecond = 0;
            this.m_sReply = "";
            this.m_cLineBuffer = "";
            this.m_sSystem = "";
            this.m_sModule = "";
            this.m_sVersion = "";
            this.pS_param = "";
            this.pP_param = "";
            this.pL_param = "";
            this.pV_param = "";
            this.pD_param = "";
            this.m_Transceiver = GDTTransciver;
            this.m_DownloadEventsDelegate = new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("m_DownloadEventsDelegate");
        }

        public void SubscribeTo_FirmwareDownloadUpdates(BaseSuperDelegate DownloadStateHandler)
        {
            if (this.m_DownloadEventsDelegate != null)
            {
                this.m_DownloadEventsDelegate.SubscribeTo(DownloadStateHandler, 0L);
            }
        }

        public void UnSubscribeTo_FirmwareDownloadUpdates(BaseSuperDelegate DownloadStateHandler)
        {
            if (this.m_DownloadEventsDelegate != null)
            {
                this.m_DownloadEventsDelegate.UnSubscribeTo(DownloadStateHandler);
            }
        }

        /// <summary>
        /// Returns at once, before any command is sent: the work runs on a new highest-priority
        /// thread, and its outcome arrives only as events, so the returned value carries no
        /// download result.
        /// </summary>
        public bool Download(string sFilename, int nBaud)
        {
            bool bOk = false;
            this.m_sFilename = sFilename;
            this.m_nBaud = nBaud;
            ICommunicationDevice commsDevice = this.m_Transceiver.GetCommunicationsInterface(PortAllocation.Primary);
            // For the port type named here the requested rate becomes 9600 (0x2580), the same rate
            // reset_transceivers sets, so set_tcvr_baud asks the unit to stay at 9600.
            if ((commsDevice != null) && (commsDevice.GetPortType() == "Lodestar"))
            {
                this.m_nBaud = 0x2580;
            }
            this.m_Thread = new System.Threading.Thread(new ThreadStart(this.ThreadMain));
            this.m_Thread.Priority = ThreadPriority.Highest;
            this.m_bAbort = false;
            this.m_bIsRunning = true;
            this.m_Thread.Start();
            return bOk;
        }

        /// <summary>
        /// Nothing is sent unless exclusive use of the transceiver is granted. Inside that, the
        /// file is read twice: once by GetFileLength to count lines for progress, then again for
        /// the download itself.
        /// </summary>
        private void ThreadMain()
        {
            try
            {
                if (this.m_Transceiver.AcquireExclusiveMode())
                {
                    try
                    {
                        this.GetFileLength(this.m_sFilename);
                        using (StreamReader sr = new StreamReader(this.m_sFilename))
                        {
                            this.RunDownload(sr);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception during the download, including a header date or FFO file
                        // number that int.Parse cannot read, ends the download and is then
                        // reported as an abort.
                        WindowsEvent.Log(ex.ToString());
                        this.m_bAbort = true;
                    }
                    // Clearing this ends the wait in Abort; the port is released only after the
                    // abort event.
                    this.m_bIsRunning = false;
                    if (this.m_bAbort)
                    {
                        // Only aborts and exceptions get this message; a download that fails
                        // without an abort has already been reported by RunDownload.
                        this.m_sCurrentAction = "The firmware download has been aborted. The transceiver may not work.";
                        FirmwareDownloadStateEventArgs args = new FirmwareDownloadStateEventArgs(0.0, this.m_sCurrentAction) {
                            Complete = true
                        };
                        this.m_DownloadEventsDelegate.Fire(this, args);
                    }
                    // Release and the property broadcast run after success, failure or abort
                    // alike, so other users see the current settings, including an address
                    // SetTcvrAddress may have changed to 8.
                    this.m_Transceiver.ReleaseExclusiveMode();
                    this.m_Transceiver.BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(this.m_Transceiver.GetDeviceInstanceUID(), this.m_Transceiver.GetPropertiesCopy()));
                }
                else
                {
                    this.m_bIsRunning = false;
                    this.m_sCurrentAction = "The transceiver firmware download has failed. Please try again.";
                    FirmwareDownloadStateEventArgs args = new FirmwareDownloadStateEventArgs(0.0, this.m_sCurrentAction) {
                        Complete = true
                    };
                    this.m_DownloadEventsDelegate.Fire(this, args);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Blocks the caller, checking every 100 ms, until the download thread clears m_bIsRunning.
        /// The flag only takes effect when the current command returns, so the wait can last a full
        /// command timeout (10 or 30 s) plus any reset delay.
        /// </summary>
        public bool Abort()
        {
            this.m_bAbort = true;
            do
            {
                System.Threading.Thread.Sleep(100);
            }
            while (this.m_bIsRunning);
            return false;
        }

        public bool IsRunning()
        {
            return this.m_bIsRunning;
        }

        /// <summary>
        /// Brings the unit back to a known state. On the port type named here it sets 9600 baud and
        /// sends UNLK; on other ports it calls SendBreak(300). It then always sets the host rate to
        /// 9600 and waits 4.1 s. It fails only with no transceiver, no port, or a failed SendBreak;
        /// the UNLK result is not used.
        /// </summary>
        private bool reset_transceivers()
        {
            bool success = false;
            if (this.m_Transceiver != null)
            {
                ICommunicationDevice commsDevice = this.m_Transceiver.GetCommunicationsInterface(PortAllocation.Primary);
                if (commsDevice != null)
                {
                    if (commsDevice.GetPortType() == "Lodestar")
                    {
                        commsDevice.BaudRate = 0x2580;
                        success = new UNLK_Command(this.m_Transceiver).Execute();
                        success = true;
                    }
                    else
                    {
                        success = commsDevice.SendBreak(300);
                    }
                    commsDevice.BaudRate = 0x2580;
                    System.Threading.Thread.Sleep(4100);
                }
            }
            return success;
        }

        /// <summary>
        /// Asks the unit, through SI_Command on the primary port, to move to m_nBaud; in every
        /// sequence it follows reset_transceivers, which has left the link at 9600.
        /// </summary>
        private bool set_tcvr_baud()
        {
            bool bOk = false;
            if (this.m_Transceiver != null)
            {
                bOk = new SI_Command(this.m_Transceiver, this.m_nBaud, this.m_Transceiver.GetCommunicationsInterface(PortAllocation.Primary)).Execute();
            }
            return bOk;
        }

        /// <summary>
        /// Each step runs only while every earlier step succeeded, so the first failure or an abort
        /// skips the rest and falls through to the failure report at the end. The stage messages
        /// sit outside the bOk checks and are fired even after a failure.
        /// </summary>
        private bool RunDownload(StreamReader sr)
        {
            bool bResult = false;
            this.m_nLinesRead = 0;
            // File numbers the unit assigns to each part in its FFO reply; 0 means not yet known,
            // and SendFMUCommand leaves out any number that is 0.
            int nFile1 = 0;
            int nFile2 = 0;
            this.m_bCorrupted = false;
            bool bOk = true;
            if (bOk)
            {
                // Reads the header up to its first empty line, leaving the reader at part 1's
                // parameter line.
                bOk = this.ReadFileHeader(sr);
            }
            // Stage 1 runs the handshake: reset, baud, address, start character, then the FV, PV,
            // FML and FFL commands.
            this.m_sCurrentAction = "Stage 1 of 5. Initialising the transceiver...";
            this.m_DownloadEventsDelegate.Fire(this, new FirmwareDownloadStateEventArgs(0.0, this.m_sCurrentAction));
            if (bOk)
            {
                bOk = this.reset_transceivers();
            }
            if (bOk)
            {
                bOk = this.set_tcvr_baud();
            }
            if (bOk)
            {
                bOk = this.SetTcvrAddress();
            }
            if (bOk)
            {
                bOk = this.SetStartChar();
            }
            if (bOk)
            {
                bOk = this.SendFVCommand(false);
            }
            if (bOk)
            {
                bOk = this.SendPVCommand();
            }
            if (bOk)
            {
                bOk = this.SendFMLCommand();
            }
            if (bOk)
            {
                bOk = this.SendFFLCommand();
            }
            this.m_sCurrentAction = "Stage 2 of 5. Erasing the existing firmware...";
            this.m_DownloadEventsDelegate.Fire(this, new FirmwareDownloadStateEventArgs(0.0, this.m_sCurrentAction));
            if (bOk)
            {
                // Erases with FD F1, F2 and F3, then repeats the stage 1 handshake. This time FV
                // must reply with SafeLoad, or the download stops before any firmware is written.
                bOk = this.SendEraseFlashCommands();
            }
            if (bOk)
            {
                bOk = this.reset_transceivers();
            }
            if (bOk)
            {
                bOk = this.set_tcvr_baud();
            }
            if (bOk)
            {
                bOk = this.SetTcvrAddress();
            }
            if (bOk)
            {
                bOk = this.SetStartChar();
            }
            if (bOk)
            {
                bOk = this.SendFVCommand(true);
            }
            if (bOk)
            {
                bOk = this.SendPVCommand();
            }
            if (bOk)
            {
                bOk = this.SendFMLCommand();
            }
            if (bOk)
            {
                bOk = this.SendFFLCommand();
            }
            this.m_sCurrentAction = "Stage 3 of 5. Downloading part 1 of the firmware...";
            this.m_DownloadEventsDelegate.Fire(this, new FirmwareDownloadStateEventArgs(0.0, this.m_sCurrentAction));
            if (bOk)
            {
                // Part 1: FMA sends module, version and date from the header; FFO opens a file
                // from the parameter line and yields nFile1; the lines go out as FFW; then FFC and
                // FFB follow.
                bOk = this.SendFMACommand();
            }
            if (bOk)
            {
                bOk = this.SendFMLCommand();
            }
            if (bOk)
            {
                bOk = this.SendFFOCommand(sr, ref nFile1);
            }
            if (bOk)
            {
                bOk = this.SendFFLCommand();
            }
            if (bOk)
            {
                bOk = this.SendFirmware(sr);
            }
            if (bOk)
            {
                bOk = this.SendFFCCommand();
            }
            if (bOk)
            {
                bOk = this.SendFFBCommand();
            }
            this.m_sCurrentAction = "Stage 4 of 5. Downloading part 2 of the firmware...";
            this.m_DownloadEventsDelegate.Fire(this, new FirmwareDownloadStateEventArgs(0.0, this.m_sCurrentAction));
            if (bOk)
            {
                // nFile2 is still 0 here, so this FMU lists only F{nFile1}; the call after part 2
                // lists both numbers.
                bOk = this.SendFMUCommand(nFile1, nFile2);
            }
            if (bOk)
            {
                bOk = this.SendFMLCommand();
            }
            if (bOk)
            {
                bOk = this.SendFFLCommand();
            }
            if (bOk)
            {
                bOk = this.SendFFOCommand(sr, ref nFile2);
            }
            if (bOk)
            {
                bOk = this.SendFFLCommand();
            }
            if (bOk)
            {
                bOk = this.SendFirmware(sr);
            }
            if (bOk)
            {
                bOk = this.SendFFCCommand();
            }
            if (bOk)
            {
                bOk = this.SendFFBCommand();
            }
            if (bOk)
            {
                bOk = this.SendFMUCommand(nFile1, nFile2);
            }
            if (bOk)
            {
                bOk = this.SendFMLCommand();
            }
            if (bOk)
            {
                bOk = this.SendFFLCommand();
            }
            if (bOk)
            {
                // A final reset before testing; stage 5 then resets again itself.
                bOk = this.reset_transceivers();
            }
            if (bOk)
            {
                // Stage 5 checks the new firmware by repeating the stage 1 handshake up to PV; a
                // failure here is reported as a failed test, not a failed download.
                bool bTestOk = true;
                this.m_sCurrentAction = "Stage 5 of 5. Testing the transceiver..";
                this.m_DownloadEventsDelegate.Fire(this, new FirmwareDownloadStateEventArgs(0.0, this.m_sCurrentAction));
                if (bTestOk)
                {
                    bTestOk = this.reset_transceivers();
                }
                if (bTestOk)
                {
                    bTestOk = this.set_tcvr_baud();
                }
                if (bTestOk)
                {
                    bTestOk = this.SetTcvrAddress();
                }
                if (bTestOk)
                {
                    bTestOk = this.SetStartChar();
                }
                if (bTestOk)
                {
                    bTestOk = this.SendFVCommand(false);
                }
                if (bTestOk)
                {
                    bTestOk = this.SendPVCommand();
                }
                if (bTestOk)
                {
                    this.m_sCurrentAction = "The firmware download has succeeded and is complete.";
                    this.m_DownloadEventsDelegate.Fire(this, new FirmwareDownloadStateEventArgs(0.0, this.m_sCurrentAction));
                    bResult = true;
                }
                else
                {
                    this.m_sCurrentAction = "The transceiver has failed to pass the post download test.";
                    this.m_DownloadEventsDelegate.Fire(this, new FirmwareDownloadStateEventArgs(0.0, this.m_sCurrentAction));
                }
            }
            else
            {
                // m_bCorrupted is set only when a firmware line got an error reply, and that case
                // gets the advice to use a lower rate; every other failure gets the generic
                // message.
                if (this.m_bCorrupted)
                {
                    this.m_sCurrentAction = "The transceiver firmware download was corrupted. Please try again at a lower baud rate.";
                }
                else
                {
                    this.m_sCurrentAction = "The transceiver firmware download has failed. Please try again.";
                }
                this.m_DownloadEventsDelegate.Fire(this, new FirmwareDownloadStateEventArgs(0.0, this.m_sCurrentAction));
            }
            // Always fired last with Complete set, on success and failure alike; ThreadMain adds a
            // second Complete event only after an abort.
            FirmwareDownloadStateEventArgs args2 = new FirmwareDownloadStateEventArgs(0.0, "") {
                Complete = true
            };
            this.m_DownloadEventsDelegate.Fire(this, args2);
            return bResult;
        }

        /// <summary>
        /// Reads until an empty line or end of file. It skips lines that start with # or have 10
        /// characters or fewer, and matches the rest by label in the order System, Module, Version,
        /// Modified. It always returns true, so a missing field stays empty or 0 and the download
        /// goes on.
        /// </summary>
        private bool ReadFileHeader(StreamReader sr)
        {
            bool bOk = true;
            int nLen = 0;
            this.m_sSystem = "";
            this.m_sModule = "";
            this.m_sVersion = "";
            this.m_ModifiednYear = 0;
            this.m_ModifiednMonth = 0;
            this.m_ModifiednDay = 0;
            this.m_ModifiednHour = 0;
            this.m_ModifiednMinute = 0;
            this.m_ModifiednSecond = 0;
            this.pS_param = "";
            this.pP_param = "";
            this.pL_param = "";
            this.pV_param = "";
            this.pD_param = "";
            do
            {
                string sBuffer = sr.ReadLine();
                nLen = 0;
                if (sBuffer != null)
                {
                    nLen = sBuffer.Length;
                }
                if (((nLen > 0) && (sBuffer[0] != '#')) && (nLen > 10))
                {
                    if (sBuffer.Contains("System: "))
                    {
                        // Substring(8) drops the length of "System: ", so the value is what
                        // follows the label when the line begins with it; Module uses the same
                        // length and Version uses 9.
                        this.m_sSystem = sBuffer.Substring(8);
                    }
                    else if (sBuffer.Contains("Module: "))
                    {
                        this.m_sModule = sBuffer.Substring(8);
                    }
                    else if (sBuffer.Contains("Version: "))
                    {
                        this.m_sVersion = sBuffer.Substring(9);
                    }
                    else if (sBuffer.Contains("Modified: "))
                    {
                        MatchCollection mc;
                        string sCut = sBuffer.Substring(10);
                        // Fields are set only when exactly one date-time follows the label; e.g.
                        // "Modified: 05/03/21 14:07:09" sets day 5, month 3, year 21.
                        if ((mc = s_sParser.Matches(sCut)).Count == 1)
                        {
                            foreach (Match m in mc)
                            {
                                this.m_ModifiednDay = int.Parse(m.Groups["Day"].Value);
                                this.m_ModifiednMonth = int.Parse(m.Groups["Month"].Value);
                                this.m_ModifiednYear = int.Parse(m.Groups["Year"].Value);
                                this.m_ModifiednHour = int.Parse(m.Groups["Hour"].Value);
                                this.m_ModifiednMinute = int.Parse(m.Groups["Minute"].Value);
                                this.m_ModifiednSecond = int.Parse(m.Groups["Second"].Value);
                            }
                        }
                    }
                }
            }
            while (nLen > 0);
            return bOk;
        }

        private bool SendFMUCommand(int nFile1, int nFile2)
        {
            // For address 8, module MOD, version 1.2, the date above and nFile1 3 with nFile2 0,
            // this builds <FMU;A8TCVR"MOD"V1.2D21/03/05T14:07:09M1F3A0U0C>. The date goes out as
            // year/month/day padded to two digits, reordered from the header's day/month/year.
            StringBuilder s = new StringBuilder($"<FMU;A{this.m_Transceiver.GetCurrentSettings().Address}TCVR", 500);
            s.AppendFormat("\"{0}\"V{1}D{2:00}/{3:00}/{4:00}T{5:00}:{6:00}:{7:00}M1", new object[] { this.m_sModule, this.m_sVersion, this.m_ModifiednYear, this.m_ModifiednMonth, this.m_ModifiednDay, this.m_ModifiednHour, this.m_ModifiednMinute, this.m_ModifiednSecond });
            if (nFile1 > 0)
            {
                s.AppendFormat("F{0}", nFile1);
            }
            if (nFile2 > 0)
            {
                s.AppendFormat("F{0}", nFile2);
            }
            s.AppendFormat("A0U0C>", new object[0]);
            this.m_sCommand = s.ToString();
            return this.LocalSendCommand(0x2710);
        }

        private bool SendFFBCommand()
        {
            bool bOk = false;
            // Sends FFB only when P, S, V and D were all found in a parameter line; otherwise it
            // returns false without sending, which stops the download.
            if (((this.pP_param.Length > 0) && (this.pS_param.Length > 0)) && ((this.pV_param.Length > 0) && (this.pD_param.Length > 0)))
            {
                StringBuilder s = new StringBuilder($"<FFB;A{this.m_Transceiver.GetCurrentSettings().Address}", 500);
                s.AppendFormat("{0}b\"{1}\"V{2}{3}>", new object[] { this.pP_param, this.pS_param, this.pV_param, this.pD_param });
                this.m_sCommand = s.ToString();
                bOk = this.LocalSendCommand(0x2710);
            }
            return bOk;
        }
        /// <summary>
        /// Splits off the first space-separated token: for "/S name /P 2" it returns "/S" and
        /// leaves "name /P 2" in input. When no second token remains, input becomes empty, and a
        /// blank input gives an empty token.
        /// </summary>
        private string Chomp(ref string input)
        {
            string s = "";
            char[] SPACE = new char[] { ' ' };
            string[] ss = input.Split(SPACE, 2, StringSplitOptions.RemoveEmptyEntries);
            if (ss.Length == 2)
            {
                input = ss[1];
            }
            else
            {
                input = "";
            }
            if (ss.Length >= 1)
            {
                s = ss[0];
            }
            return s;
        }
        private bool SendFFOCommand(StreamReader sr, ref int pFileNo)
        {
            bool bOk = false;
            double dPercentComplete = 0.0;
            // Reads the part's parameter line as key/value pairs. A key is recognised when its
            // token contains /S, /P, /L, /V or /D; unknown keys are skipped together with their
            // value, and the loop ends when no token is left.
            this.ReadLineFromFile(sr, ref dPercentComplete);
            pFileNo = 0;
            for (;;)
            {
                string s1 = Chomp(ref this.m_cLineBuffer);
                if (s1.Length <= 0)
                {
                    break;
                }
                string s2 = Chomp(ref this.m_cLineBuffer);
                if (s1.Contains("/S"))
                {
                    this.pS_param = s2;
                }
                else if (s1.Contains("/P"))
                {
                    this.pP_param = s2;
                }
                else if (s1.Contains("/L"))
                {
                    this.pL_param = s2;
                }
                else if (s1.Contains("/V"))
                {
                    this.pV_param = s2;
                }
                else if (s1.Contains("/D"))
                {
                    this.pD_param = s2;
                }
            }
            // Asks the unit to open a file built from the parameters with the Create, Write and
            // SRecord options; the reply must carry the number of the file it opened.
            StringBuilder sbCommand = new StringBuilder($"<FFO;A{this.m_Transceiver.GetCurrentSettings().Address}", 500);
            sbCommand.AppendFormat("{0}\"{1}\"V{2}{3},Create,Write,SRecord>", new object[] { this.pP_param, this.pS_param, this.pV_param, this.pD_param });
            this.m_sCommand = sbCommand.ToString();
            bOk = this.LocalSendCommand(0x2710);
            if (bOk)
            {
                bOk = false;
                int nLenReply = this.m_sReply.Length;
                // The reply must contain {FFO and have '}' exactly five characters from its end,
                // i.e. four characters after the brace. The scan then walks back to the nearest
                // 'F' and reads the one character after it: a tail of F2} plus four characters
                // gives 2. A non-digit there makes int.Parse throw, which aborts the download.
                if ((nLenReply > 4) && this.m_sReply.Contains("{FFO"))
                {
                    int nMaxPass = nLenReply - 1 - 4;
                    if (this.m_sReply[nMaxPass] == '}')
                    {
                        do
                        {
                            if (this.m_sReply[nMaxPass] == 'F')
                            {
                                string s = this.m_sReply.Substring(nMaxPass + 1);
                                s = s.Remove(1);
                                pFileNo = int.Parse(s);
                                bOk = true;
                                break;
                            }
                            nMaxPass--;
                        }
                        while (nMaxPass > 0);
                    }
                }
            }
            return bOk;
        }

        /// <summary>
        /// Sends each following line as &lt;FFW;A{address}:{line}&gt; until an empty line, end of
        /// file or a failed send; a reply containing ERROR, Error or error marks the download
        /// corrupted and stops it. Progress is the share of all file lines read so far, so one
        /// scale runs across the header and both parts.
        /// </summary>
        private bool SendFirmware(StreamReader sr)
        {
            bool bHaveCS = true;
            int nLineLen = 0;
            double dPercentComplete = 0.0;
            do
            {
                nLineLen = this.ReadLineFromFile(sr, ref dPercentComplete);
                if (dPercentComplete > 0.0)
                {
                    this.m_DownloadEventsDelegate.Fire(this, new FirmwareDownloadStateEventArgs(dPercentComplete, this.m_sCurrentAction));
                }
                if (nLineLen > 0)
                {
                    this.m_sCommand = $"<FFW;A{this.m_Transceiver.GetCurrentSettings().Address}:" + this.m_cLineBuffer + ">";
                    bHaveCS = this.LocalSendCommand(0x2710);
                    if (bHaveCS && (this.m_sReply.Contains("ERROR") || this.m_sReply.Contains("Error") || this.m_sReply.Contains("error")))
                    {
                        this.m_bCorrupted = true;
                        bHaveCS = false;
                    }
                }
            }
            while ((nLineLen > 0) & bHaveCS);
            return bHaveCS;
        }

        private bool SendFMACommand()
        {
            StringBuilder s = new StringBuilder("", 500);
            // Uses the same module, version and year/month/day date as FMU, without the M1,
            // file-number and trailing fields.
            s.AppendFormat("<FMA;A{0}TCVR\"{1}\"V{2}D{3:00}/{4:00}/{5:00}T{6:00}:{7:00}:{8:00}>", new object[] { this.m_Transceiver.GetCurrentSettings().Address, this.m_sModule, this.m_sVersion, this.m_ModifiednYear, this.m_ModifiednMonth, this.m_ModifiednDay, this.m_ModifiednHour, this.m_ModifiednMinute, this.m_ModifiednSecond });
            this.m_sCommand = s.ToString();
            return this.LocalSendCommand(0x2710);
        }

        private bool SendFFCCommand()
        {
            this.m_sCommand = $"<FFC;A{this.m_Transceiver.GetCurrentSettings().Address}>";
            return this.LocalSendCommand(0x2710);
        }

        private bool SendEraseFlashCommands()
        {
            bool bOk = false;
            // Three erase commands, F1 to F3, each with a 30 s (0x7530) timeout; the first failure
            // skips the rest.
            this.m_sCommand = $"<FD;A{this.m_Transceiver.GetCurrentSettings().Address}F1>";
            bOk = this.LocalSendCommand(0x7530);
            if (bOk)
            {
                this.m_sCommand = $"<FD;A{this.m_Transceiver.GetCurrentSettings().Address}F2>";
                bOk = this.LocalSendCommand(0x7530);
                if (bOk)
                {
                    this.m_sCommand = $"<FD;A{this.m_Transceiver.GetCurrentSettings().Address}F3>";
                    bOk = this.LocalSendCommand(0x7530);
                }
            }
            return bOk;
        }

        private bool SendFFLCommand()
        {
            this.m_sCommand = $"<FFL;A{this.m_Transceiver.GetCurrentSettings().Address}>";
            return this.LocalSendCommand(0x2710);
        }

        private bool SendFMLCommand()
        {
            this.m_sCommand = $"<FML;A{this.m_Transceiver.GetCurrentSettings().Address}>";
            return this.LocalSendCommand(0x2710);
        }

        /// <summary>
        /// The only path to the unit. It clears m_sReply, byte-stuffs m_sCommand, sends it, and
        /// waits up to nTimeout_ms (mostly 10 s, 0x2710). A reply is decoded with the system
        /// default code page into m_sReply. Success means TransmitReceive returned true, even with
        /// no reply data. An abort request turns any result into failure, which makes every later
        /// step in RunDownload skip.
        /// </summary>
        private bool LocalSendCommand(int nTimeout_ms)
        {
            bool bOk = false;
            DataBuffer Reply = null;
            if (this.m_sCommand != null)
            {
                this.m_sReply = "";
                DataFormatters df = new DataFormatters();
                if (this.m_Transceiver.TransmitReceive(df.ByteStuff(this.m_sCommand, true), nTimeout_ms, 0, out Reply, 0, false, Ixmebex.Helpers.InstrumentTime.MinValue, false))
                {
                    bOk = true;
                    if (Reply != null)
                    {
                        this.m_sReply = Encoding.Default.GetString(Reply.GetDataAsArray());
                    }
                }
            }
            if (this.m_bAbort)
            {
                bOk = false;
            }
            return bOk;
        }

        private bool SendFVCommand(bool bCheckSafeLoad)
        {
            bool bOk = false;
            this.m_sCommand = $"<FV;A{this.m_Transceiver.GetCurrentSettings().Address}>";
            bOk = this.LocalSendCommand(0x2710);
            // With bCheckSafeLoad set, the reply must also contain SafeLoad; only the check after
            // the erase in stage 2 uses it.
            if (bOk && bCheckSafeLoad)
            {
                bOk = this.m_sReply.Contains("SafeLoad");
            }
            return bOk;
        }

        private bool SetStartChar()
        {
            return new CB_Command(this.m_Transceiver).Execute();
        }

        /// <summary>
        /// Tries AD at the stored address twice. If both fail, it sends a fixed AD command and,
        /// once that is accepted, stores 8 as the address, so every later command built from the
        /// settings goes to 8. The log entry names this step only when all three attempts fail.
        /// </summary>
        private bool SetTcvrAddress()
        {
            bool bOk = false;
            AD_Command ad = new AD_Command(this.m_Transceiver, this.m_Transceiver.GetCurrentSettings().Address);
            if (!(bOk = ad.Execute()))
            {
                bOk = ad.Execute();
            }
            if (!bOk)
            {
                this.m_sCommand = "<AD;S65535A8>";
                bOk = this.LocalSendCommand(0x2710);
                if (bOk)
                {
                    this.m_Transceiver.GetCurrentSettings().Address = 8;
                }
            }
            if (!bOk)
            {
                WindowsEvent.Log("SetTcvrAddress");
            }
            return bOk;
        }

        private bool SendPVCommand()
        {
            // Sends PV with the fixed argument P2.00 and logs the step name if the send fails.
            this.m_sCommand = $"<PV;A{this.m_Transceiver.GetCurrentSettings().Address}P2.00>";
            bool bOk = this.LocalSendCommand(0x2710);
            if (!bOk)
            {
                WindowsEvent.Log("SendPVCommand");
            }
            return bOk;
        }

        /// <summary>
        /// Returns the line length, or 0 for an empty line or end of file, which callers treat as
        /// the end of a block. Progress is lines read over m_nTotalLines; with 200 counted lines,
        /// the 50th read gives 25.0.
        /// </summary>
        private int ReadLineFromFile(StreamReader sr, ref double pPercentComplete)
        {
            int length = 0;
            this.m_cLineBuffer = sr.ReadLine();
            if (this.m_cLineBuffer != null)
            {
                length = this.m_cLineBuffer.Length;
            }
            else
            {
                this.m_cLineBuffer = "";
            }
            this.m_nLinesRead++;
            pPercentComplete = 100.0 * (((double) this.m_nLinesRead) / ((double) this.m_nTotalLines));
            if (length >= 2)
            {
                this.m_cLineBuffer.Replace("\r\n", "");
                length = this.m_cLineBuffer.Length;
            }
            return length;
        }

        /// <summary>
        /// The do-while counts once before each read, including the read that hits end of file, so
        /// a 199-line file gives 200 and the percentage stays below 100.
        /// </summary>
        private void GetFileLength(string sFilename)
        {
            string sBuffer;
            this.m_nTotalLines = 0;
            using (StreamReader sr = new StreamReader(sFilename))
            {
                do
                {
                    this.m_nTotalLines++;
                }
                while ((sBuffer = sr.ReadLine()) != null);
            }
        }
    }

    /// <summary>
    /// Maps a serial number to a head size by fixed ranges: 1000–1999 (0x3e8–0x7cf) standard,
    /// 2000–2999 big, 3000–3999 pin, 4000–4999 the 260 head, and 5000–5999 the HF range, which uses
    /// the scout size.
    /// </summary>
    internal class GDTTransceiverConstants
    {
        private static double USBL_TCVR_SIZE=0.111;
        private static double HEAD_SIZE_260=0.1435;
        private static double BIG_HEAD_SIZE=0.148;
        private static double PIN_HEAD_SIZE=0.0406;
        private static double SCOUT_HEAD_SIZE=0.074;
        private static int FIRST_STD_USBL=0x3e8;
        private static int LAST_STD_USBL=0x7cf;
        private static int FIRST_BIG_HEAD=0x7d0;
        private static int LAST_BIG_HEAD=0xbb7;
        private static int FIRST_PIN_HEAD=0xbb8;
        private static int LAST_PIN_HEAD=0xf9f;
        private static int FIRST_260_HEAD=0xfa0;
        private static int LAST_260_HEAD=0x1387;
        private static int FIRST_HF_HEAD=0x1388;
        private static int LAST_HF_HEAD=0x176f;

        /// <summary>
        /// Any number outside the ranges, including 0 and negatives, gets the standard size; e.g.
        /// 3500 returns 0.0406 and 6000 returns 0.111.
        /// </summary>
        public static double GetTransceiverHeadSize(int nDeviceSerialNumber)
        {
            double tHeadSize;
            tHeadSize=USBL_TCVR_SIZE;
            if ((nDeviceSerialNumber >= FIRST_STD_USBL) && (nDeviceSerialNumber <= LAST_STD_USBL))
            {
                tHeadSize=USBL_TCVR_SIZE;
            }
            else if ((nDeviceSerialNumber >= FIRST_BIG_HEAD) && (nDeviceSerialNumber <= LAST_BIG_HEAD))
            {
                tHeadSize=BIG_HEAD_SIZE;
            }
            else if ((nDeviceSerialNumber >= FIRST_PIN_HEAD) && (nDeviceSerialNumber <= LAST_PIN_HEAD))
            {
                tHeadSize=PIN_HEAD_SIZE;
            }
            else if ((nDeviceSerialNumber >= FIRST_260_HEAD) && (nDeviceSerialNumber <= LAST_260_HEAD))
            {
                tHeadSize=HEAD_SIZE_260;
            }
            else if ((nDeviceSerialNumber >= FIRST_HF_HEAD) && (nDeviceSerialNumber <= LAST_HF_HEAD))
            {
                tHeadSize=SCOUT_HEAD_SIZE;
            }
            else
            {
                tHeadSize=USBL_TCVR_SIZE;
            }
            return tHeadSize;
        }
    }

    /// <summary>
    /// Both checks take a regex pattern for the checksum field rather than a literal delimiter: the
    /// text it matches is read as hex, and everything before it is the checked data. Whitespace in
    /// the pattern is ignored because of IgnorePatternWhitespace, and a match that is not valid hex
    /// makes Convert throw.
    /// </summary>
    internal class ChecksumChecker
    {
        /// <summary>
        /// XORs the character codes of the data. For "AB03" with the pattern [0-9A-F]{2}, the
        /// greedy data group backs off to "AB", and 0x41 ^ 0x42 = 0x03 equals the checksum. The
        /// match need not reach the end of the string.
        /// </summary>
        public static bool XOR(string sData, string sChecksumDelimiter)
        {
            bool bOk = false;
            Regex r1 = new Regex($"(?<Data>.*)(?<Checksum>{sChecksumDelimiter})", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnorePatternWhitespace);
            if ((r1 != null) && r1.IsMatch(sData))
            {
                Match m1 = r1.Match(sData);
                string sCS = m1.Groups["Checksum"].Value;
                string sCC = m1.Groups["Data"].Value;
                uint nChecksum = Convert.ToUInt32(sCS, 0x10);
                uint nAccum = 0;
                for (int i = 0; i < sCC.Length; i++)
                {
                    nAccum ^= sCC[i];
                }
                if (nAccum == nChecksum)
                {
                    bOk = true;
                }
            }
            return bOk;
        }

        /// <summary>
        /// Adds character codes in 16 bits, wrapping past 65535. The data must end with CR LF right
        /// before the checksum, and the checksum must end the string; Singleline lets the data span
        /// lines. For A, CR, LF then "58": 65 + 13 + 10 = 88 = 0x58, so it passes.
        /// </summary>
        public static bool SUM(string sData, string sChecksumDelimiter)
        {
            bool bOk = false;
            Regex r1 = new Regex($"(?<Data>.*\r\n)(?<Checksum>{sChecksumDelimiter})\\z", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnorePatternWhitespace | RegexOptions.Singleline);
            if ((r1 != null) && r1.IsMatch(sData))
            {
                Match m1 = r1.Match(sData);
                string sCS = m1.Groups["Checksum"].Value;
                string sCC = m1.Groups["Data"].Value;
                ushort nChecksum = Convert.ToUInt16(sCS, 0x10);
                ushort nAccum = 0;
                for (int i = 0; i < sCC.Length; i++)
                {
                    nAccum =(ushort)( nAccum + sCC[i]);
                }
                if (nAccum == nChecksum)
                {
                    bOk = true;
                }
            }
            return bOk;
        }
    }
}
