/*
 * Runs one acceptance test on a worker thread. StartTest records the output paths and starts
 * ThreadMain, which opens a raw exchange log and a comma-separated archive, then passes the
 * archive to RunAdmittance. RunAdmittance sends a fixed sequence of text commands through
 * LocalSendCommand, which stores each reply in the shared m_sReply field; the Parse method called
 * after each send reads that field and appends labelled rows to the archive. Live measurements are
 * written with record 0 and recalled factory results with record 1, so the two sets line up row
 * for row. Progress, abort and completion are all reported by firing AdmittanceTestStateEventArgs
 * through one subscriber delegate, and an abort takes effect only through the m_bAbort flag that
 * LocalSendCommand checks after each exchange.
 */
using System;
using System.Threading;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex;

namespace Devices
{
    /// <summary>
    /// Keeps all per-run state in instance fields shared by the calling thread and the worker
    /// thread. Once a run has started, the calling thread only writes m_bAbort (through Abort) and
    /// reads m_bIsRunning; every other field is read and written by the worker inside ThreadMain
    /// and the methods it calls.
    /// </summary>
    [System.Serializable]
    class HPTAdmittanceTest : EverlastingMarshalByRefObject, IAdmittanceTest
    {
        /// <summary>
        /// Matches the ADMB reply: an optional leading '&gt;', then comma-separated fields F, S and
        /// N as digit runs, G and H as signed decimals with an optional exponent, D as three digit
        /// runs separated by '/', SN as any text containing at least one '-', and T as the rest up
        /// to CR LF. If SN has no hyphen or the line lacks the closing CR LF, the whole pattern
        /// fails and ParseADMBReply writes neither the ARRAY row nor the TEST row.
        /// </summary>
        public static Regex ADMBRegex = new Regex(
            @">?ADMB:F(?<Frequency>\d*),S(?<StepFrequencyHz>\d*),N(?<NumberOfSteps>\d*),G(?<GainFactor>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*),H(?<FrequencyGainFactor>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*),D(?<Date>\d*/\d*/\d*),SN(?<SerialNumber>.*-.*),T(?<Type>.*)\r\n",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Matches the ADMC reply. Each field letter is followed by its value, a ';' and a
        /// one-character flag. V is digits only and the other values are signed decimals. The reply
        /// order is G, H, V, T, P, L, C, while ParseADMCReply writes the values in a different
        /// order so they fit the ADM_CAL header columns.
        /// </summary>
        public static Regex ADMCregex = new Regex(
            @">?ADMC:G(?<GainFactor>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*);(?<GainFactorPassFail>[P|F|W|N]),H(?<FrequencyDependantGainFactor>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*);(?<FreqDepPassFail>[P|F|W|N]),V(?<GainFactorError>\d*);(?<GainFactorErrorPassFail>[P|F|W|N]),T(?<TimeFactor>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*);(?<TimeFactorPassFail>[P|F|W|N]),P(?<PhaseFactor>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*);(?<PhaseFactorPassFail>[P|F|W|N]),L(?<LossFactor>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*);(?<LossFactorPassFail>[P|F|W|N]),C(?<Temperature>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*);(?<TemperaturePassFail>[P|F|W|N])",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Matches an ADMD reply. Type G or B chooses the conductance or susceptance row label, E
        /// gives the element, N the sample count, and Data takes the rest of the line. In .NET '.'
        /// stops only at '\n', so Data keeps any trailing '\r'. That is why ParseADMDReply splits
        /// on '\r' as well as ';'.
        /// </summary>
        public static Regex ADMDregex = new Regex(
            @">?(?<CommandName>ADMD):(?<Type>[G|B]),E(?<Element>\d*),N(?<Samples>\d*),(?<Data>.*)",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Matches both live measurement (ADMM) and factory recall (ADMR) replies, so one parser
        /// writes both kinds of ADM_MEAS row. F is digits only and is later divided by 1000. Q
        /// accepts a decimal form here but is read with int.Parse, so a fractional Q throws inside
        /// ParseADMMReply's try block; the exception is logged and that element's row is not
        /// written.
        /// </summary>
        public static Regex ADMMregex = new Regex(
             @">?ADM[M|R]:E(?<Element>\d*),L(?<LossFactor>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*);(?<LossFactorPassFail>[P|F|W|N]),C(?<Capacitance>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*);(?<CapacitancePassFail>[P|F|W|N]),F(?<Resonance>\d*);(?<ResonantFrequencyPassFail>[P|F|W|N]),G(?<ResonantG>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*),Q(?<ResonantQ>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*),N(?<NonResonant>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*)",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Value of the RECORD column in ADM_MEAS, ADM_COND and ADM_SUSC rows. RunAdmittance sets
        /// it to 0 after the ADMB exchange for the live measurements and to 1 before the factory
        /// recall. Every row written in between takes whichever value was set last.
        /// </summary>
        private int m_nRecord = 0;
        /// <summary>
        /// Raw exchange log. ThreadMain opens it before RunAdmittance runs, and LocalSendCommand
        /// writes every command and reply to it, so it must be open before the first send.
        /// </summary>
        private StreamWriter m_SWraw = null;
        /// <summary>
        /// Text of the next command. LocalSendCommand reads this field instead of taking a
        /// parameter, so every step assigns it first and then calls LocalSendCommand.
        /// </summary>
        private string m_sCommand = null;
        private string m_sFilename = "";
        /// <summary>
        /// Copy of the ADM_CAL row with record 1, built by ParseADMCReply. RunAdmittance writes it
        /// at the start of the factory section so the recalled rows have a matching calibration
        /// row. If the ADMC reply has not matched, the line written is whatever this field already
        /// holds, which is empty on a new instance.
        /// </summary>
        private string m_sADM_CAL = "";
        /// <summary>
        /// Text of the latest reply. LocalSendCommand clears it before each exchange and fills it
        /// on success, and every Parse method reads it. Each parse must therefore follow its own
        /// send with no other exchange in between.
        /// </summary>
        private string m_sReply = "";
        private Transceiver_HPT m_Transceiver = null;
        /// <summary>
        /// May be null; WriteLogfileHeader then stamps the archive with the system UTC time.
        /// </summary>
        private ITimeProvider m_TimeProvider = null;
        /// <summary>
        /// True from the start of ThreadMain until both writers are closed. Abort polls it to learn
        /// when the worker has finished.
        /// </summary>
        private bool m_bIsRunning = false;
        /// <summary>
        /// Set by Abort to stop a run and by ThreadMain when a run fails. StartTest resets it before
        /// each run, so an earlier abort does not cancel a new one.
        /// </summary>
        private bool m_bAbort = false;
        private Thread m_Thread = null;
        /// <summary>
        /// Single delegate through which every progress, abort and completion event is fired. The
        /// constructor creates it, so on any constructed instance the null checks in the subscribe
        /// methods pass.
        /// </summary>
        private SuperDelegate m_AdmittanceEventsDelegate = null;
        /// <summary>
        /// Message attached to each progress event. The per-element methods never set it; they
        /// reuse the text RunAdmittance set last.
        /// </summary>
        private string m_sCurrentAction = null;
        private string m_sRAWFilename = null;
        /// <summary>
        /// Fixed sweep values copied into the START_FREQ, STEP_FREQ and STEPS columns of both
        /// ADM_CAL rows.
        /// </summary>
        private int m_nStartFreq = 30000;
        private int m_nStepFreq = 60;
        private int m_nSteps = 512;

        /// <summary>
        /// Stores references only; no communication with the unit happens until StartTest runs.
        /// </summary>
        public HPTAdmittanceTest(Transceiver_HPT HPTTransceiver, ITimeProvider itp)
        {
            m_TimeProvider = itp;
            m_Transceiver = HPTTransceiver;
            m_AdmittanceEventsDelegate = new SuperDelegate("m_AdmittanceEventsDelegate");
        }

        /// <summary>
        /// Handlers run on the worker thread, because every Fire call happens inside ThreadMain or
        /// a method it calls.
        /// </summary>
        public void SubscribeTo_AdmittanceTestUpdates(BaseSuperDelegate AdmittanceStateHandler)
        {
            if (m_AdmittanceEventsDelegate != null)
                m_AdmittanceEventsDelegate.SubscribeTo(AdmittanceStateHandler, 0);
        }

        public void UnSubscribeTo_AdmittanceTestUpdates(BaseSuperDelegate AdmittanceStateHandler)
        {
            if (m_AdmittanceEventsDelegate != null)
                m_AdmittanceEventsDelegate.UnSubscribeTo(AdmittanceStateHandler);
        }

        /// <summary>
        /// Starts the run and returns true at once without waiting for it, so callers learn the
        /// outcome only through the subscribed events. The raw log sits
        /// beside the archive under a fixed name: "D:\data\a.csv" gives
        /// "D:\data\HPTAdmittanceRAW.txt", so each run in the same folder overwrites that file. A
        /// name with no directory gives an empty directory part and the path
        /// "\HPTAdmittanceRAW.txt".
        /// </summary>
        public bool StartTest(string sFilename)
        {
            bool bSuccess = false;
            m_sFilename = sFilename;
            m_sRAWFilename = Path.GetDirectoryName(sFilename) + "\\HPTAdmittanceRAW.txt";
            m_bAbort = false;
            m_Thread = new Thread(new ThreadStart(ThreadMain));
            m_Thread.Priority = ThreadPriority.Highest;
            m_Thread.Start();
            bSuccess = true;
            return bSuccess;
        }


        /// <summary>
        /// Worker body. It opens the raw log and then the archive, runs the whole command sequence
        /// through RunAdmittance, closes both writers, and only then clears m_bIsRunning. When the
        /// run was aborted or failed, it also fires the aborted and completion events.
        /// </summary>
        private void ThreadMain()
        {
            try
            {
                m_bIsRunning = true;
                
                try
                {
                    m_SWraw = new StreamWriter(m_sRAWFilename, false);
                    using (StreamWriter sw = new StreamWriter(m_sFilename, false))
                    {
                        // A false result from RunAdmittance, caused by a failed exchange or an
                        // abort, is turned into an abort here so subscribers receive the aborted
                        // message and a completion event.
                        if (RunAdmittance(sw) == false)
                            m_bAbort = true;
                    }
                }
                catch (Exception e)
                {
                    // Exceptions thrown while creating the files or parsing replies end up here,
                    // for example a non-hex item in an ADMD reply or an empty numeric field in an
                    // ADMC reply. They are logged and the run is treated as aborted.
                    WindowsEvent.Log(e.ToString());
                    m_bAbort = true;
                }

                // On the normal path RunAdmittance has already closed this writer. Closing a
                // StreamWriter a second time has no further effect.
                if (m_SWraw != null)
                    m_SWraw.Close();
                
                // Cleared before the abort events fire, so a caller blocked in Abort can return
                // while those events are still being delivered.
                m_bIsRunning = false;

                // An aborted run sends two events: first the message with progress 0, then the
                // same args marked Complete. A successful run has already sent its own completion
                // event from RunAdmittance, so nothing more is fired here.
                if (m_bAbort)
                {
                    m_sCurrentAction = "The test has been aborted.";
                    AdmittanceTestStateEventArgs InfoStruct = new AdmittanceTestStateEventArgs(0.0, m_sCurrentAction);
                    m_AdmittanceEventsDelegate.Fire(this, InfoStruct);
                    InfoStruct.Complete = true;
                    m_AdmittanceEventsDelegate.Fire(this, InfoStruct);
                }
            }
            catch (Exception e)
            {
                // Catches failures raised by event handlers or by closing the writer, so the
                // worker thread does not end with an unhandled exception.
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Sets the abort flag, then blocks the caller, checking every 100 ms until the worker has
        /// cleared m_bIsRunning. The exchange in progress is not interrupted; LocalSendCommand
        /// checks the flag only after TransmitReceive returns, so the wait lasts at least until
        /// that exchange ends. With no run active, the do-while still sleeps once, so the call
        /// returns after about 100 ms. The result is always false, and the flag stays set until the
        /// next StartTest resets it.
        /// </summary>
        public bool Abort()
        {
            m_bAbort = true;
            do
            {
                Thread.Sleep(100);
            } while (m_bIsRunning);
            return false;
        }

        public bool IsRunning()
        {
            return m_bIsRunning;
        }

        /// <summary>
        /// Runs the full command sequence. ADMB checks whether the array can be tested, ADMC reads
        /// calibration factors, each element is then measured live (ADMM, then ADMD:G and ADMD:B),
        /// and the factory results are recalled the same way with ADMR. Any failed send returns
        /// false at once. That return skips this method's final completion event, and ThreadMain
        /// sends the abort events instead.
        /// </summary>
        private bool RunAdmittance(StreamWriter sw)
        {
            bool bSuccess = false;
            // The 'as' cast gives null for any other settings type. The first NumberofElements
            // read would then throw, and ThreadMain would log the exception and report an abort.
            HPTTransceiverProperties TransceiverProperties = m_Transceiver.GetCurrentSettings() as HPTTransceiverProperties;
            
            m_sCurrentAction = "Admittance test measurement has started...";
            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(0, m_sCurrentAction));
            // The header goes out before any command, so the column descriptions come before every
            // data row and the ARCHIVE timestamp records when the run started.
            m_sADM_CAL = "";
            WriteLogfileHeader(sw);

            // ADMB comes first because its reply decides whether the rest of the test runs and
            // supplies the ARRAY and TEST rows.
            m_sCommand = String.Format("ADMB\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            // Record 0 is set before the first parse that writes record-numbered rows, so every
            // live measurement row is marked 0.
            m_nRecord = 0;
            // ParseADMBReply returns false only when the reply contains ",NA". A reply that does
            // not match the pattern still counts as testable.
            if (ParseADMBReply(sw))
            {
                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(5, m_sCurrentAction));
                m_sCommand = String.Format("ADMC\r\n");
                // ADMC is given 30000 instead of the 10000 used elsewhere; LocalSendCommand
                // triples both, passing 90000 and 30000 to TransmitReceive.
                bSuccess = LocalSendCommand(30000);
                if (!bSuccess) return false;
                // Writes the record 0 calibration row and keeps the record 1 copy for the factory
                // section. The run continues whatever this method returns.
                ParseADMCReply(sw);

                if (TransceiverProperties.NumberofElements == 5)
                {
                    // The routine writes bSuccess through its out parameter and is then assigned
                    // its return value. Both carry the same value on every path, so bSuccess ends
                    // up as the routine's result.
                    bSuccess = AdmittanceTestCalibrate5Element(out bSuccess, sw);
                }

                else if (TransceiverProperties.NumberofElements == 7)
                {
                    bSuccess = AdmittanceTestCalibrate7Element(out bSuccess, sw);
                }

                else if (TransceiverProperties.NumberofElements == 10)
                {
                    bSuccess = AdmittanceTestCalibrate10Element(out bSuccess, sw);
                }

                else if (TransceiverProperties.NumberofElements == 13)
                {
                    bSuccess = AdmittanceTestCalibrate13Element(out bSuccess, sw);
                }
                if (!bSuccess) return false;

                // From here on, every progress event carries this message, including those fired
                // inside the factory routines.
                m_sCurrentAction = "Recalling factory results...";
                // Switches the RECORD column to 1 so every recalled row can be told apart from the
                // live rows written with 0.
                m_nRecord = 1;
                // Writes the stored calibration copy with record 1 ahead of the recalled rows, so
                // each record has its own ADM_CAL row.
                sw.WriteLine(m_sADM_CAL);
                                
                // Element 1 is recalled here, not inside the factory routines, so it is recalled
                // for every element count, including counts that have no factory routine.
                m_sCommand = String.Format("ADMR:E1\r\n");
                bSuccess = LocalSendCommand(10000);
                if (!bSuccess) return false;
                ParseADMMReply(sw);

                // The first recall steps report the fixed progress values 16 and 22. Each factory
                // routine then continues from its own starting value.
                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(16, m_sCurrentAction));
                m_sCommand = String.Format("ADMD:G\r\n");
                bSuccess = LocalSendCommand(10000);
                if (!bSuccess) return false;
                ParseADMDReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(22, m_sCurrentAction));
                m_sCommand = String.Format("ADMD:B\r\n");
                bSuccess = LocalSendCommand(10000);
                if (!bSuccess) return false;
                ParseADMDReply(sw);

                // Separate ifs instead of else-if; only one can match. Recall of the other
                // elements covers 5-, 7- and 10-element arrays; for any other count only element 1
                // is recalled.
                if (TransceiverProperties.NumberofElements == 5)
                {
                    bSuccess = AdmittanceFactoryCalibrate5Element(out bSuccess, sw);
                }

                if (TransceiverProperties.NumberofElements == 7)
                {
                    bSuccess = AdmittanceFactoryCalibrate7Element(out bSuccess, sw);
                }

                if (TransceiverProperties.NumberofElements == 10)
                {
                    bSuccess = AdmittanceFactoryCalibrate10Element(out bSuccess, sw);
                }
                if (!bSuccess) return false;

                // Reported only after every step of the chosen routines has succeeded.
                m_sCurrentAction = "Admittance test measurement is complete...";
                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(100, m_sCurrentAction));
            }
            else
            {
                // An array that cannot be tested is reported as a success, so ThreadMain does not
                // also report an abort. Subscribers get this message followed by the normal
                // completion event.
                m_sCurrentAction = "This transceiver is not capable of an Admittance Test.";
                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(0, m_sCurrentAction));
                bSuccess = true;
            }
            // Both the testable and untestable paths end here with a completion event that has an
            // empty message. The raw log is closed first, so no exchange is logged after
            // completion is announced.
            AdmittanceTestStateEventArgs InfoStruct = new AdmittanceTestStateEventArgs(0.0, "");
            InfoStruct.Complete = true;
            m_SWraw.Close();
            m_AdmittanceEventsDelegate.Fire(this, InfoStruct);
            return bSuccess;
        }
        /// <summary>
        /// Recalls factory results for elements 2 to 5. For each element it sends ADMR:En, then
        /// ADMD:G and ADMD:B, and writes the rows with record 1. Progress runs from 28 to 94 in
        /// steps of 6, following the 16 and 22 reported for element 1. The first failed exchange
        /// returns false, so later elements are not recalled while rows already written stay in the
        /// archive.
        /// </summary>
        private bool AdmittanceFactoryCalibrate5Element(out bool bSuccess, StreamWriter sw)
        {
            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(28, m_sCurrentAction));
            // The ADMR reply goes through the same parser as a live ADMM reply and is written as
            // an ADM_MEAS row with record 1.
            m_sCommand = String.Format("ADMR:E2\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(34, m_sCurrentAction));
            // ADMD replies carry their own E field, and that number, not the last command sent,
            // goes into the ELEMENT column of the ADM_COND and ADM_SUSC rows.
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(40, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(46, m_sCurrentAction));
            m_sCommand = String.Format("ADMR:E3\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(52, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(58, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(64, m_sCurrentAction));
            m_sCommand = String.Format("ADMR:E4\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(70, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(76, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(82, m_sCurrentAction));
            m_sCommand = String.Format("ADMR:E5\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(88, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(94, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            return bSuccess;
        }

        /// <summary>
        /// Recalls factory results for elements 2 to 7 in the same three-command pattern with
        /// record 1. Progress is reported as 26, 30 and 34, then from 36 to 92 in steps of 4.
        /// </summary>
        private bool AdmittanceFactoryCalibrate7Element(out bool bSuccess, StreamWriter sw)
        {
            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(26, m_sCurrentAction));
            m_sCommand = String.Format("ADMR:E2\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(30, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(34, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(36, m_sCurrentAction));
            m_sCommand = String.Format("ADMR:E3\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(40, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(44, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(48, m_sCurrentAction));
            m_sCommand = String.Format("ADMR:E4\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(52, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(56, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(60, m_sCurrentAction));
            m_sCommand = String.Format("ADMR:E5\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(64, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(68, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(72, m_sCurrentAction));
            // Elements 6 and 7 appear only in this routine and the 10-element one. The 5-element
            // routine stops at ADMR:E5.
            m_sCommand = String.Format("ADMR:E6\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(76, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(80, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(84, m_sCurrentAction));
            m_sCommand = String.Format("ADMR:E7\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(88, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(92, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            return bSuccess;
        }
        /// <summary>
        /// Recalls factory results for elements 2 to 10 in the same three-command pattern. Progress
        /// restarts at 3 and rises in steps of 3 to 81, so the reported value drops from the 22
        /// fired just before this call.
        /// </summary>
        private bool AdmittanceFactoryCalibrate10Element(out bool bSuccess, StreamWriter sw)
        {
            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(3, m_sCurrentAction));
            m_sCommand = String.Format("ADMR:E2\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(6, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(9, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(12, m_sCurrentAction));
            m_sCommand = String.Format("ADMR:E3\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(15, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(18, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(21, m_sCurrentAction));
            m_sCommand = String.Format("ADMR:E4\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(24, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(27, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(30, m_sCurrentAction));
            m_sCommand = String.Format("ADMR:E5\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(33, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(36, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(39, m_sCurrentAction));
            m_sCommand = String.Format("ADMR:E6\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(42, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(45, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(48, m_sCurrentAction));
            m_sCommand = String.Format("ADMR:E7\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(51, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(54, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(57, m_sCurrentAction));
            m_sCommand = String.Format("ADMR:E8\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(60, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(63, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(66, m_sCurrentAction));
            m_sCommand = String.Format("ADMR:E9\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(69, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(72, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(75, m_sCurrentAction));
            // "ADMR:E10" has a two-digit element number; the \d* group in ADMMregex accepts any
            // number of digits.
            m_sCommand = String.Format("ADMR:E10\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(78, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(81, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            return bSuccess;
        }

        /// <summary>
        /// Measures elements 1 to 5 live. For each element it sends ADMM:En, then ADMD:G and
        /// ADMD:B, and writes the rows with record 0. The 15 progress events run from 10 to 94 in
        /// steps of 6, after the 5 fired when ADMB succeeded.
        /// </summary>
        private bool AdmittanceTestCalibrate5Element(out bool bSuccess, StreamWriter sw)
        {
            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(10, m_sCurrentAction));
            // The ADMM reply becomes one ADM_MEAS row with record 0, which RunAdmittance set just
            // after the ADMB exchange.
            m_sCommand = String.Format("ADMM:E1\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(16, m_sCurrentAction));
            // The row label comes from the reply's Type letter, not from the command sent. The G/B
            // order decides only which row appears first in the archive.
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(22, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(28, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E2\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(34, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(40, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(46, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E3\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(52, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(58, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(64, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E4\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(70, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(76, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(82, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E5\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(88, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(94, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            return bSuccess;
        }

        /// <summary>
        /// Measures elements 1 to 7 live in the same three-command pattern. The 21 progress events
        /// run from 4 to 84 in steps of 4.
        /// </summary>
        private bool AdmittanceTestCalibrate7Element(out bool bSuccess, StreamWriter sw)
        {
            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(4, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E1\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(8, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(12, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(16, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E2\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(20, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(24, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(28, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E3\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(32, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(36, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(40, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E4\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(44, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(48, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(52, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E5\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(56, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(60, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(64, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E6\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(68, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(72, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(76, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E7\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(80, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(84, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            return bSuccess;
        }

        /// <summary>
        /// Measures elements 1 to 10 live in the same three-command pattern. The 30 progress events
        /// run from 3 to 90 in steps of 3.
        /// </summary>
        private bool AdmittanceTestCalibrate10Element(out bool bSuccess, StreamWriter sw)
        {
            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(3, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E1\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(6, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(9, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(12, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E2\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(15, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(18, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(21, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E3\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(24, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(27, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(30, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E4\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(33, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(36, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(39, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E5\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(42, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(45, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(48, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E6\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(51, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(54, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(57, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E7\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(60, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(63, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(66, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E8\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(69, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(72, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(75, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E9\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(78, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(81, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(84, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E10\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(87, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000); 
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(90, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            return bSuccess;
        }

        /// <summary>
        /// Measures elements 1 to 13 live in the same three-command pattern. The 39 progress events
        /// run from 3 to 117 in steps of 3, and every value is passed unchanged to
        /// AdmittanceTestStateEventArgs.
        /// </summary>
        private bool AdmittanceTestCalibrate13Element(out bool bSuccess, StreamWriter sw)
        {
            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(3, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E1\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(6, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(9, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(12, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E2\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(15, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(18, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(21, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E3\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(24, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(27, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(30, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E4\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(33, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(36, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(39, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E5\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(42, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(45, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(48, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E6\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(51, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(54, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(57, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E7\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(60, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(63, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(66, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E8\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(69, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(72, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(75, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E9\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(78, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(81, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(84, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E10\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(87, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(90, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(93, m_sCurrentAction));
            // Elements 11 to 13 are measured only in this routine. Their two-digit numbers pass
            // through ADMMregex and ADMDregex because the element groups accept any run of digits.
            m_sCommand = String.Format("ADMM:E11\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(96, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(99, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(102, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E12\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(105, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(108, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(111, m_sCurrentAction));
            m_sCommand = String.Format("ADMM:E13\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMMReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(114, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:G\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(117, m_sCurrentAction));
            m_sCommand = String.Format("ADMD:B\r\n");
            bSuccess = LocalSendCommand(10000);
            if (!bSuccess) return false;
            ParseADMDReply(sw);

            return bSuccess;
        }

        /// <summary>
        /// Turns one ADMM or ADMR reply into one ADM_MEAS row with the current record number. Parse
        /// errors are caught and logged, so a bad reply costs only its own row and the run goes on
        /// to the next command.
        /// </summary>
        private void ParseADMMReply(StreamWriter sw)
        {
            // Checks both command words before running the regex. A reply with neither word, such
            // as the empty text left when the exchange returned no data, writes nothing.
            bool bADMM = m_sReply.Contains("ADMM");
            bool bADMR = m_sReply.Contains("ADMR");

            if (bADMM | bADMR)
            {
                int Element = 0;
                double Loss = 0.0;
                double Capacitance = 0.0;
                int Resonance = 0;
                double G = 0.0;
                int Q = 0;
                double NonResonant = 0.0;

                // Matches is searched across the whole reply text, so a reply with extra lines can
                // produce several matches.
                MatchCollection matches = ADMMregex.Matches(m_sReply);

                try
                {
                    // A row is written only when there is exactly one match, and this if governs
                    // the foreach, so the loop body runs once. Zero matches or several matches
                    // write nothing.
                    if(matches.Count == 1)
                    foreach (Match match in matches)
                    {
                        // Element, Resonance and Q are read with int.Parse. The \d* groups can be
                        // empty, and an empty value throws FormatException, which the catch below
                        // logs.
                        Element = int.Parse(match.Groups["Element"].Value);
                        Loss = double.Parse(match.Groups["LossFactor"].Value, System.Globalization.CultureInfo.InvariantCulture);
                        Capacitance = double.Parse(match.Groups["Capacitance"].Value, System.Globalization.CultureInfo.InvariantCulture);
                        Resonance = int.Parse(match.Groups["Resonance"].Value);
                        G = double.Parse(match.Groups["ResonantG"].Value, System.Globalization.CultureInfo.InvariantCulture);
                        Q = int.Parse(match.Groups["ResonantQ"].Value);
                        NonResonant = double.Parse(match.Groups["NonResonant"].Value, System.Globalization.CultureInfo.InvariantCulture);
                        // The reply's resonance value is divided by 1000 for the RESONANCE_F
                        // column. For example, F31250 is written as 31.25.
                        double RsF =(double) Resonance;
                        RsF = RsF / 1000.0; 
                        double RsQ = (double) Q;
                        // The column order follows the ADM_MEAS header: loss, capacitance,
                        // resonance, Q, non-resonant value, and G last under RESONANCE_G, which is
                        // not the order the fields arrive in.
                        sw.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5},{6},{7},{8}", "ADM_MEAS", m_nRecord, Element, Loss, Capacitance, RsF, RsQ, NonResonant, G ));
                    }
                }
                catch (Exception e)
                {
                    // The row is skipped and the run continues; the failure shows only in the
                    // event log and in the raw log's copy of the reply.
                    WindowsEvent.Log(e);
                }
            }
        }

        /// <summary>
        /// Writes the sample block from one ADMD reply as rows of at most 64 values, labelled
        /// ADM_COND or ADM_SUSC with the current record, the reply's element and a block number.
        /// There is no try block here, so any conversion failure propagates to ThreadMain and the
        /// run is aborted.
        /// </summary>
        private void ParseADMDReply(StreamWriter sw)
        {
            // A reply that does not match writes nothing and the run continues.
            if (ADMDregex.IsMatch(m_sReply))
            {
                Match match = ADMDregex.Match(m_sReply);
                // Convert.ToInt32 throws FormatException on an empty string, which an empty \d*
                // group produces. That exception ends the run through ThreadMain.
                int Element = Convert.ToInt32(match.Groups["Element"].Value);
                int Samples = Convert.ToInt32(match.Groups["Samples"].Value);
                char[] AddCharSplit = { ';', '\r' };
                string sData = match.Groups["Data"].Value;
                // RemoveEmptyEntries drops the empty pieces left by a trailing '\r' or by
                // consecutive separators, so only real sample items are counted.
                String[] sSplitData = sData.Split(AddCharSplit, StringSplitOptions.RemoveEmptyEntries);
                int nLength = sData.Length;
                int nRow = 0;

                foreach (string s in sSplitData)
                {
                    // Each item is read as hexadecimal into a 16-bit signed value. "7FFF" gives
                    // 32767, "FFFF" gives -1, more than four significant hex digits throws
                    // OverflowException, and a non-hex item throws FormatException.
                    short sResult = Convert.ToInt16(s,16);
                    // nRow counts values. Every 64th value starts a new row, so 512 values give 8
                    // rows numbered 1 to 8, and 70 values give a row of 64 followed by a row of 6.
                    if (nRow % 64 == 0)
                    {
                        // The line break goes before each new row except the first. A row is
                        // therefore closed by the start of the next one or by the final NewLine.
                        if (nRow != 0)
                        {
                            sw.Write(sw.NewLine);
                        }
                        if (match.Groups["Type"].Value == "G")
                        {
                            // The block number is (nRow / 64) + 1 using integer division. At nRow
                            // 128 it is 3.
                            String SEP = String.Format("{0},{1},{2},{3}", "ADM_COND", m_nRecord, Element, (nRow / 64)+1);
                            sw.Write(SEP);
                        }
                        else if (match.Groups["Type"].Value == "B")
                        {
                            String SEP = String.Format("{0},{1},{2},{3}", "ADM_SUSC", m_nRecord, Element, (nRow / 64) + 1);
                            sw.Write(SEP);
                        }
                    }

                    // Each value is written after a comma as a signed decimal number.
                    sw.Write(String.Format(",{0}", sResult));
                    nRow++;
                }
                // Closes the last row. When Data held no items, the loop never runs and only this
                // empty line is written.
                sw.Write(sw.NewLine);
               
            }
        }
        
        private String Chomp(ref String input)
        {
            string value = "";
            char[] delimiterChars = { ',', '}', ':' };
            String[] sSplit = input.Split(delimiterChars, 2, StringSplitOptions.RemoveEmptyEntries);
            
            if(sSplit.Length ==2)
                input = sSplit[1];
            else
                input = "";
            
            if(sSplit.Length >=1)
                 value = sSplit[0];
            
            return value;
        }

        /// <summary>
        /// Writes the ARRAY and TEST rows from the ADMB reply and decides whether the test can go
        /// ahead. False means the unit reported ",NA". Every other reply returns true, whether or
        /// not it matched.
        /// </summary>
        private bool ParseADMBReply(StreamWriter sw)
        {
            bool bResult = true;

            // Checked before the regex, so ",NA" anywhere in the reply wins even if the rest would
            // match.
            if (m_sReply.Contains(",NA"))
            {
                bResult = false;
            }
            else if (ADMBRegex.IsMatch(m_sReply))
            {
                // When the reply neither contains ",NA" nor matches, neither row is written and
                // true is still returned, so the measurements follow without an ARRAY row.
                Match match = ADMBRegex.Match(m_sReply);
                String sDate = match.Groups["Date"].Value;
                String sSerial = match.Groups["SerialNumber"].Value;
                String sType = match.Groups["Type"].Value;
                // Serial, type and date are written as raw text in the order of the SERIAL_NO,
                // TYPE_NO, BUILD_DATE header columns.
                sw.WriteLine("ADM_ARRAY," + sSerial + "," + sType + "," + sDate);

                // The trailing comma leaves the TESTED_BY column empty. The device serial comes
                // from a fresh GetCurrentSettings call, not from the ADMB reply.
                sw.WriteLine(String.Format("ADM_TEST,{0},", m_Transceiver.GetCurrentSettings().TransceiverID));
            }
            return bResult;

        }

        /// <summary>
        /// Writes the record 0 ADM_CAL row from the ADMC reply and stores the identical row with
        /// record 1 for the factory section. Nothing is written or stored when the reply contains
        /// ",NA}" or does not match.
        /// </summary>
        private bool ParseADMCReply(StreamWriter sw)
        {
            bool bResult = true;

            // This check includes the closing brace, unlike the ",NA" check in ParseADMBReply.
            if (m_sReply.Contains(",NA}"))
            {
                bResult = false;
            }
            else if (ADMCregex.IsMatch(m_sReply))
            {
                Match match = ADMCregex.Match(m_sReply);
                double dGainFactor = Convert.ToDouble(match.Groups["GainFactor"].Value, System.Globalization.CultureInfo.InvariantCulture);
                double dFrequencyDependantGainFactor = Convert.ToDouble(match.Groups["FrequencyDependantGainFactor"].Value, System.Globalization.CultureInfo.InvariantCulture);
                double dGainFactorError = Convert.ToDouble(match.Groups["GainFactorError"].Value, System.Globalization.CultureInfo.InvariantCulture);
                double dTimeFactor = Convert.ToDouble(match.Groups["TimeFactor"].Value, System.Globalization.CultureInfo.InvariantCulture);
                double dLossFactor = Convert.ToDouble(match.Groups["LossFactor"].Value, System.Globalization.CultureInfo.InvariantCulture);
                double dTemperature = Convert.ToDouble(match.Groups["Temperature"].Value, System.Globalization.CultureInfo.InvariantCulture);
                double dPhaseFactor = Convert.ToDouble(match.Groups["PhaseFactor"].Value, System.Globalization.CultureInfo.InvariantCulture);

                // Both gain factors are multiplied by 1,000,000, so 2.5e-7 is written as 0.25. The
                // remaining values are written in header order GAIN_VAR, TIMING_FACTOR,
                // LOSS_FACTOR_ERR, TEMP, PHASE_FACTOR, taken from V, T, L, C and P.
                String cal = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11}", "ADM_CAL", 0, m_nStartFreq, m_nStepFreq, m_nSteps, dGainFactor * 1000000, dFrequencyDependantGainFactor * 1000000, dGainFactorError, dTimeFactor, dLossFactor, dTemperature, dPhaseFactor);
                sw.WriteLine(cal);
                // Same values as the row above, with record 1. RunAdmittance writes it only when
                // the factory recall begins.
                m_sADM_CAL = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11}", "ADM_CAL", 1, m_nStartFreq, m_nStepFreq, m_nSteps, dGainFactor * 1000000, dFrequencyDependantGainFactor * 1000000, dGainFactorError, dTimeFactor, dLossFactor, dTemperature, dPhaseFactor);
            }
            return bResult;
        }

        /// <summary>
        /// Writes one line describing each row type's columns, then the ARCHIVE row with the start
        /// time. RunAdmittance calls it before sending any command.
        /// </summary>
        private void WriteLogfileHeader(StreamWriter sw)
        {
            sw.WriteLine("ARCHIVE,TYPE,DATE,TIME");
            sw.WriteLine("ADM_ARRAY,SERIAL_NO,TYPE_NO,BUILD_DATE");
            sw.WriteLine("ADM_TEST,DEVICE_SERIAL_NO,TESTED_BY");
            sw.WriteLine("ADM_CAL,RECORD,START_FREQ,STEP_FREQ,STEPS,GAIN_FACTOR,FREQ_GAIN_FACTOR,GAIN_VAR,TIMING_FACTOR,LOSS_FACTOR_ERR,TEMP,PHASE_FACTOR");
            sw.WriteLine("ADM_MEAS,RECORD,ELEMENT,LOSS_FACTOR,CAPACITANCE,RESONANCE_F,RESONANCE_Q,NON_RESONANCE_G,RESONANCE_G");
            sw.WriteLine("ADM_COND,RECORD,ELEMENT,BLOCK,HEX_DATA...");
            sw.WriteLine("ADM_SUSC,RECORD,ELEMENT,BLOCK,HEX_DATA...");

            // Starts from the system UTC time and replaces it with the provider's approximate time
            // when a provider was given.
            CommonTime cTime = new CommonTime(DateTime.UtcNow);
            if (m_TimeProvider != null)
            {
                cTime = m_TimeProvider.GetApproximateCommonTime();
            }

            StringBuilder reply = new StringBuilder("", 100);
            // The date is written day/month/two-digit year, then the time as
            // hours:minutes:seconds. Each part is zero-padded to two digits, so day 7 becomes
            // "07". Year % 100 keeps only the last two digits of a four-digit year.
            reply.AppendFormat("{0},{1},{2:00}/{3:00}/{4:00},{5:00}:{6:00}:{7:00}", "ARCHIVE", "ADMITTANCE", cTime.Day, cTime.Month, cTime.Year % 100, cTime.Hour, cTime.Minute, cTime.Second);
            sw.WriteLine(reply.ToString());
        }

        /// <summary>
        /// Sends m_sCommand to the transceiver, logs both directions to the raw log, and leaves any
        /// reply text in m_sReply for the Parse method called next. It returns true only when
        /// TransmitReceive succeeds and no abort has been requested.
        /// </summary>
        private bool LocalSendCommand(int nTimeout_ms)
        {
            bool result = false;
            DataBuffer RxDataBuffer = null;
            InstrumentTime timeout = InstrumentTime.MinValue;
            // The '<' prefix goes on the text that is both sent and logged, so in the raw log each
            // command line starts with '<'. The reply regexes all accept an optional leading '>'.
            string call = string.Format("<{0}", m_sCommand);
            m_SWraw.WriteLine(call);
            if (m_sCommand != null)
            {
                // Cleared first, so when the exchange succeeds without a data buffer, the next
                // parse sees empty text and writes nothing.
                m_sReply = "";
                Ixmebex.Communication.DataFormatters formatter = new DataFormatters();
                // The timeout passed on is three times the requested value: 10000 becomes 30000.
                if (m_Transceiver.TransmitReceive(call, nTimeout_ms * 3, 0, out RxDataBuffer, 0, false, timeout, false))
                {
                    result = true;
                    if (RxDataBuffer != null)
                    {
                        // Encoding.Default on .NET Framework is the system ANSI code page. The
                        // decoded text is logged exactly as received, before any parsing.
                        m_sReply = System.Text.Encoding.Default.GetString(RxDataBuffer.GetDataAsArray());
                        m_SWraw.WriteLine(m_sReply);
                    }

                }
            }
            // This is the only place an abort takes effect. An abort requested during an exchange
            // lets that exchange finish and its reply be logged, then reports failure, so each
            // caller's 'if (!bSuccess) return false' unwinds the routine and RunAdmittance.
            if (m_bAbort)
                result = false;
            return result;
        }
    }
}
