/*
 * Drives an admittance test on a transceiver from its own thread and turns the device replies into
 * a CSV-style results file plus a raw command and reply transcript. StartTest records the file
 * names and starts ThreadMain, which takes exclusive use of the transceiver, opens both writers
 * and calls RunAdmittance. RunAdmittance sends a fixed command sequence through LocalSendCommand,
 * which leaves each reply in m_sReply for the matching Parse method to decode and write. The
 * parsers share state through fields: ParseADMMReply sets the record number that later ADMD
 * spectrum lines carry, and ParseADMCReply stores a calibration line that is written again before
 * the recall pass. Abort sets a flag that LocalSendCommand checks after each exchange, and
 * progress, abort and completion are all reported by firing one shared SuperDelegate.
 */
using System;
using System.Text;
using System.Threading;
using System.IO;
using System.Text.RegularExpressions;

using Ixmebex.Helpers;
using Ixmebex.Communication;
using Ixmebex.Time;

using Ixmebex.Generic.DataTypes.Primitives;

using Ixmebex.DeviceManager.TransceiverInterface;

namespace Ixmebex.DeviceManager.Devices
{
    /// <summary>
    /// One instance holds the state of a run in fields shared between the caller's thread
    /// (StartTest, Abort, IsRunning) and the test thread, and a new run reuses and overwrites those
    /// same fields.
    /// </summary>
    [Serializable]
	class GDTAdmittanceTest : EverlastingMarshalByRefObject, IAdmittanceTest
    {
        /// <summary>
        /// Optional source of the log timestamp; WriteLogfileHeader falls back to the system UTC
        /// clock when it is null.
        /// </summary>
        private ITimeProvider m_TimeProvider = null;
        public ITimeProvider TimeProvider
        {
            get { return m_TimeProvider; }
        }
        #region Protected Fields
        // Admittance Test stuff
        protected int m_nRecord = 0;
		/// <summary>
		/// Raw transcript of every command and reply, opened by ThreadMain before RunAdmittance
		/// runs and written by LocalSendCommand, so no command may be sent before it is open.
		/// </summary>
		protected StreamWriter m_SWraw = null;

        /// <summary>
        /// Results file path given to StartTest; it is overwritten on each run.
        /// </summary>
        protected string m_sFilename = "";
        /// <summary>
        /// Calibration line with RECORD set to 1, built by ParseADMCReply and written by
        /// RunAdmittance just before the recall commands; if no ADMC reply was decoded it stays
        /// empty and an empty line is written there.
        /// </summary>
        protected string m_sADM_CAL = "";
        /// <summary>
        /// Command text that LocalSendCommand sends; RunAdmittance sets it before each call.
        /// </summary>
        protected string m_sCommand = null;
        /// <summary>
        /// Last decoded reply; LocalSendCommand clears it before each exchange so a parser never
        /// sees the previous command's reply, and each Parse method reads it right after the send.
        /// </summary>
        protected string m_sReply = "";
        protected Transceiver_GDT m_Transceiver;
		/// <summary>
		/// True on the test thread while a run is active; Abort polls it to learn when the thread
		/// has finished its cleanup.
		/// </summary>
		protected bool m_bIsRunning = false;
		/// <summary>
		/// Written by Abort on the caller's thread and read by LocalSendCommand on the test thread,
		/// where it turns the next exchange into a failure so RunAdmittance returns early.
		/// </summary>
		protected bool m_bAbort = false;
		protected Thread m_Thread = null;

        /// <summary>
        /// Single event channel for progress, abort and completion; every Fire call here is made
        /// from the test thread.
        /// </summary>
        protected SuperDelegate m_AdmittanceEventsDelegate = null;
        /// <summary>
        /// Together with m_nStepFreq and m_nSteps this is only written into ADM_CAL lines as
        /// START_FREQ, STEP_FREQ and STEPS; none of the three is sent to the transceiver.
        /// </summary>
        protected int m_nStartFreq = 30000;
        protected int m_nStepFreq = 60;
        /// <summary>
        /// Value count per spectrum: ParseADMDReply requires 2048 hex characters at four per value,
        /// which gives these 512 values.
        /// </summary>
        protected int m_nSteps = (2048 / 4);
        /// <summary>
        /// Text carried by progress events; several events reuse whatever text an earlier step set.
        /// </summary>
        protected string m_sCurrentAction = null;

        /// <summary>
        /// Built by StartTest from the directory of the results file.
        /// </summary>
        protected string m_sRAWFilename = null;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructs a admittance test control.
        /// </summary>
		public GDTAdmittanceTest(Transceiver_GDT GDTTransciver, ITimeProvider itp)
		{
			// No I/O happens here; the transceiver is first used when the test thread calls
			// AcquireExclusiveMode.
			m_Transceiver = GDTTransciver;

            m_AdmittanceEventsDelegate = new SuperDelegate("m_AdmittanceEventsDelegate");
            m_TimeProvider = itp;
		}
		#endregion

        #region Public API

        /// <summary>
        /// Handlers join the shared delegate and receive AdmittanceTestStateEventArgs fired from
        /// the test thread, including the final one with Complete set.
        /// </summary>
        public void SubscribeTo_AdmittanceTestUpdates(BaseSuperDelegate AdmittanceStateHandler)
        {
            if (null != m_AdmittanceEventsDelegate)
            {
                m_AdmittanceEventsDelegate.SubscribeTo(AdmittanceStateHandler);
            }
        }

        public void UnSubscribeTo_AdmittanceTestUpdates(BaseSuperDelegate AdmittanceStateHandler)
        {
            if (null != m_AdmittanceEventsDelegate)
            {
                m_AdmittanceEventsDelegate.UnSubscribeTo(AdmittanceStateHandler);
            }
        }

        public bool StartTest(string sFilename)
		{
			bool bStarted = false;
			m_sFilename = sFilename;
			// The raw transcript always goes beside the results file under a fixed name and is
			// overwritten each run; for a bare file name with no directory, GetDirectoryName gives
			// an empty string and the path starts with a backslash.
			m_sRAWFilename = Path.GetDirectoryName( sFilename ) + "\\GDTAdmittanceRAW.txt";

			// The test runs on its own thread, so this returns as soon as the thread starts, and
			// callers learn of progress and the end of the run only through the subscribed events
			// or IsRunning.
			// Reset before the thread starts so an abort left over from a previous run does not
			// end this one at its first command.
			m_bAbort = false;
			m_Thread = new Thread( new ThreadStart( ThreadMain ) );
			m_Thread.Priority = ThreadPriority.Highest;
			m_Thread.Start();
			bStarted = true;

			return bStarted;
        }

        /// <summary>
        /// Runs the whole test on the worker thread; if AcquireExclusiveMode returns false nothing
        /// else happens, no files are opened and no events are fired.
        /// </summary>
        private void ThreadMain()
        {
            try
            {
                if (m_Transceiver.AcquireExclusiveMode())
                {
                    m_bIsRunning = true;
                    try
                    {
                        // The raw writer is opened before the results writer, so if the results
                        // file cannot be created the exception lands in the catch below with the
                        // raw writer open, and it is still closed afterwards.
                        m_SWraw = new StreamWriter(m_sRAWFilename, false);
                        using (StreamWriter sw = new StreamWriter(m_sFilename, false))
                        {
                            // False means a command failed or Abort was requested; an exception
                            // from a parser, such as int.Parse or Remove on a malformed reply, is
                            // caught below and ends up the same way.
                            if (false == RunAdmittance( sw ))
                            {
                                m_bAbort = true;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log( e.ToString() );
                        m_bAbort = true;
                    }

                    // Closed here as well because RunAdmittance may return early or throw before
                    // reaching its own Close call.
                    if (null != m_SWraw)
                    {
                        m_SWraw.Close();
                    }

                    // Cleared before the abort events fire, so a handler calling IsRunning, or a
                    // caller waiting in Abort, already sees the run as over.
                    m_bIsRunning = false;

                    if (m_bAbort)
                    {
                        m_sCurrentAction = "The test has been aborted.";
                        // The same args object is fired twice, first as a plain status message and
                        // then with Complete set; RunAdmittance fires its own completion only when
                        // it reaches its end, so this covers the early-return and exception paths.
                        AdmittanceTestStateEventArgs e = new AdmittanceTestStateEventArgs(0, m_sCurrentAction);
                        m_AdmittanceEventsDelegate.Fire(this, e);
                        e.Complete = true;
                        m_AdmittanceEventsDelegate.Fire(this, e);
                    }

                    // Released last, after both files are closed and the events have fired.
                    m_Transceiver.ReleaseExclusiveMode();
                }
            }
            catch (Exception e)
            {
                // The outer handler catches failures of the exclusive-mode calls and of event
                // handlers, so nothing escapes the thread.
                WindowsEvent.Log( e );
            }

        }

        /// <summary>
        /// Blocks the caller: it sets the flag and polls every 100 ms until the test thread clears
        /// m_bIsRunning. The flag is only checked after an exchange completes, so the wait can last
        /// up to the current command's 10000 ms timeout plus cleanup, and with no run active the
        /// loop still sleeps once.
        /// </summary>
        public bool Abort()
        {
            m_bAbort = true;
            do
            {
                Thread.Sleep(100);
            }
            while (m_bIsRunning);
            return false;
        }

        /// <summary>
        /// Reads the flag without waiting; it only becomes true once the new thread has taken
        /// exclusive mode in ThreadMain, so it can still be false just after StartTest returns.
        /// </summary>
        public bool IsRunning()
        {
            return m_bIsRunning;
        }
        #endregion

        #region Implementation
        /// <summary>
        /// Process the admittance test.
        /// </summary>
        /// <param name="sw">StreamWriter to recieve the results.</param>
        /// <returns>True if the test completed normally.</returns>
		private bool RunAdmittance( StreamWriter sw )
        {
            bool bRet = false;
            m_sCurrentAction = "Admittance test measurement has started...";
            m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(0, m_sCurrentAction));

            // Headings and the ARCHIVE line are written before any command is sent, so even a
            // transceiver that cannot run the test leaves a headed file.
            m_sADM_CAL = "";
            WriteLogfileHeader(sw);

            // Every command embeds the address from GetCurrentSettings, read again for each
            // command.
            m_sCommand = String.Format("<ADMB;A{0}>", m_Transceiver.GetCurrentSettings().Address);

            // Each command waits up to 10000 ms; a failure or a pending abort returns false at
            // once, skipping the completion event below so ThreadMain reports the abort instead.
            if (false == LocalSendCommand(10000)) return false;

            // The ADMB reply chooses between the full sequence and the not-capable branch; a reply
            // containing ,NA ends the test with a message rather than an abort.
            if (ParseADMBReply(sw))
            {

                // This event still carries the started message, as m_sCurrentAction does not
                // change until the recall pass.
                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(5, m_sCurrentAction));

                // Only the success of the initialise exchange is checked; its reply is not parsed.
                m_sCommand = String.Format("<ADMI;A{0}>", m_Transceiver.GetCurrentSettings().Address); //Initialise

                if (false == LocalSendCommand(10000)) return false;

                m_sCommand = String.Format("<ADMC;A{0}>", m_Transceiver.GetCurrentSettings().Address); //Calibrate

                if (false == LocalSendCommand(10000)) return false;

                // Calibration lines are written only when this reply carries the ADMC header, and
                // the run continues whatever the result.
                ParseADMCReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(10, m_sCurrentAction));

                // Per element the order is fixed: ADMM first, because ParseADMMReply sets
                // m_nRecord to 0, then the G and B spectra, whose lines carry that record number.
                // Progress rises by 6 per command, from 10 up to 94.
                m_sCommand = String.Format("<ADMM;A{0},E1>", m_Transceiver.GetCurrentSettings().Address); //Measure element 1

                if (false == LocalSendCommand(10000)) return false;

                ParseADMMReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(16, m_sCurrentAction));

                m_sCommand = String.Format("<ADMD;A{0},G>", m_Transceiver.GetCurrentSettings().Address); //Read element 1 conductivity spectrum

                if (false == LocalSendCommand(10000)) return false;

                // The spectrum line type comes from the reply itself: ADM_COND when it contains
                // ,G, and ADM_SUSC when it contains ,B, as decided in ParseADMDReply.
                ParseADMDReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(22, m_sCurrentAction));

                m_sCommand = String.Format("<ADMD;A{0},B>", m_Transceiver.GetCurrentSettings().Address); //Read element 1 susceptance spectrum

                if (false == LocalSendCommand(10000)) return false;

                ParseADMDReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(28, m_sCurrentAction));

                m_sCommand = String.Format("<ADMM;A{0},E2>", m_Transceiver.GetCurrentSettings().Address); //Measure element 2

                if (false == LocalSendCommand(10000)) return false;

                ParseADMMReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(34, m_sCurrentAction));

                m_sCommand = String.Format("<ADMD;A{0},G>", m_Transceiver.GetCurrentSettings().Address); //Read element 2 conductivity spectrum

                if (false == LocalSendCommand(10000)) return false;

                ParseADMDReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(40, m_sCurrentAction));

                m_sCommand = String.Format("<ADMD;A{0},B>", m_Transceiver.GetCurrentSettings().Address); //Read element 2 susceptance spectrum

                if (false == LocalSendCommand(10000)) return false;

                ParseADMDReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(46, m_sCurrentAction));

                m_sCommand = String.Format("<ADMM;A{0},E3>", m_Transceiver.GetCurrentSettings().Address); //Measure element 3

                if (false == LocalSendCommand(10000)) return false;

                ParseADMMReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(52, m_sCurrentAction));

                m_sCommand = String.Format("<ADMD;A{0},G>", m_Transceiver.GetCurrentSettings().Address); //Read element 3 conductivity spectrum

                if (false == LocalSendCommand(10000)) return false;

                ParseADMDReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(58, m_sCurrentAction));

                m_sCommand = String.Format("<ADMD;A{0},B>", m_Transceiver.GetCurrentSettings().Address); //Read element 3 susceptance spectrum

                if (false == LocalSendCommand(10000)) return false;

                ParseADMDReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(64, m_sCurrentAction));

                m_sCommand = String.Format("<ADMM;A{0},E4>", m_Transceiver.GetCurrentSettings().Address); //Measure element 4

                if (false == LocalSendCommand(10000)) return false;

                ParseADMMReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(70, m_sCurrentAction));

                m_sCommand = String.Format("<ADMD;A{0},G>", m_Transceiver.GetCurrentSettings().Address); //Read element 4 conductivity spectrum

                if (false == LocalSendCommand(10000)) return false;

                ParseADMDReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(76, m_sCurrentAction));

                m_sCommand = String.Format("<ADMD;A{0},B>", m_Transceiver.GetCurrentSettings().Address); //Read element 4 susceptance spectrum

                if (false == LocalSendCommand(10000)) return false;

                ParseADMDReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(82, m_sCurrentAction));

                m_sCommand = String.Format("<ADMM;A{0},E5>", m_Transceiver.GetCurrentSettings().Address); //Measure element 5

                if (false == LocalSendCommand(10000)) return false;

                ParseADMMReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(88, m_sCurrentAction));

                m_sCommand = String.Format("<ADMD;A{0},G>", m_Transceiver.GetCurrentSettings().Address); //Read element 5 conductivity spectrum

                if (false == LocalSendCommand(10000)) return false;

                ParseADMDReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(94, m_sCurrentAction));

                m_sCommand = String.Format("<ADMD;A{0},B>", m_Transceiver.GetCurrentSettings().Address); //Read element 5 susceptance spectrum

                if (false == LocalSendCommand(10000)) return false;

                ParseADMDReply(sw);

                // The recall pass repeats the per-element pattern with ADMR in place of ADMM, and
                // its events reuse the percentages 16 to 94, so reported progress restarts from
                // 16.
                m_sCurrentAction = "Recalling factory results...";

                // Last but not least, recall factory results, but to do that we have to write the
                // first ADM_CAL set the calibration was read after the initialize command.
                sw.WriteLine( m_sADM_CAL );

                // ParseADMMReply also accepts ADMR replies and sets m_nRecord to 1 for them, so
                // the following spectrum lines are tagged as recall records.
                m_sCommand = String.Format("<ADMR;A{0},E1>", m_Transceiver.GetCurrentSettings().Address); //Recall element 1

                if (false == LocalSendCommand(10000)) return false;

                ParseADMMReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(16, m_sCurrentAction));

                m_sCommand = String.Format("<ADMD;A{0},G>", m_Transceiver.GetCurrentSettings().Address); //Read element 1 conductivity spectrum

                if (false == LocalSendCommand(10000)) return false;

                ParseADMDReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(22, m_sCurrentAction));

                m_sCommand = String.Format("<ADMD;A{0},B>", m_Transceiver.GetCurrentSettings().Address); //Read element 1 susceptance spectrum

                if (false == LocalSendCommand(10000)) return false;

                ParseADMDReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(28, m_sCurrentAction));

                m_sCommand = String.Format("<ADMR;A{0},E2>", m_Transceiver.GetCurrentSettings().Address); //Recall element 2

                if (false == LocalSendCommand(10000)) return false;

                ParseADMMReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(34, m_sCurrentAction));

                m_sCommand = String.Format("<ADMD;A{0},G>", m_Transceiver.GetCurrentSettings().Address); //Read element 2 conductivity spectrum

                if (false == LocalSendCommand(10000)) return false;

                ParseADMDReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(40, m_sCurrentAction));

                m_sCommand = String.Format("<ADMD;A{0},B>", m_Transceiver.GetCurrentSettings().Address); //Read element 2 susceptance spectrum

                if (false == LocalSendCommand(10000)) return false;

                ParseADMDReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(46, m_sCurrentAction));

                m_sCommand = String.Format("<ADMR;A{0},E3>", m_Transceiver.GetCurrentSettings().Address); //Recall element 3

                if (false == LocalSendCommand(10000)) return false;

                ParseADMMReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(52, m_sCurrentAction));

                m_sCommand = String.Format("<ADMD;A{0},G>", m_Transceiver.GetCurrentSettings().Address); //Read element 3 conductivity spectrum

                if (false == LocalSendCommand(10000)) return false;

                ParseADMDReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(58, m_sCurrentAction));

                m_sCommand = String.Format("<ADMD;A{0},B>", m_Transceiver.GetCurrentSettings().Address); //Read element 3 susceptance spectrum

                if (false == LocalSendCommand(10000)) return false;

                ParseADMDReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(64, m_sCurrentAction));

                m_sCommand = String.Format("<ADMR;A{0},E4>", m_Transceiver.GetCurrentSettings().Address); //Recall element 4

                if (false == LocalSendCommand(10000)) return false;

                ParseADMMReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(70, m_sCurrentAction));

                m_sCommand = String.Format("<ADMD;A{0},G>", m_Transceiver.GetCurrentSettings().Address); //Read element 4 conductivity spectrum

                if (false == LocalSendCommand(10000)) return false;

                ParseADMDReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(76, m_sCurrentAction));

                m_sCommand = String.Format("<ADMD;A{0},B>", m_Transceiver.GetCurrentSettings().Address); //Read element 4 susceptance spectrum

                if (false == LocalSendCommand(10000)) return false;

                ParseADMDReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(82, m_sCurrentAction));

                m_sCommand = String.Format("<ADMR;A{0},E5>", m_Transceiver.GetCurrentSettings().Address); //Recall element 5

                if (false == LocalSendCommand(10000)) return false;

                ParseADMMReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(88, m_sCurrentAction));

                m_sCommand = String.Format("<ADMD;A{0},G>", m_Transceiver.GetCurrentSettings().Address); //Read element 5 conductivity spectrum

                if (false == LocalSendCommand(10000)) return false;

                ParseADMDReply(sw);

                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(94, m_sCurrentAction));

                m_sCommand = String.Format("<ADMD;A{0},B>", m_Transceiver.GetCurrentSettings().Address); //Read element 5 susceptance spectrum

                if (false == LocalSendCommand(10000)) return false;

                ParseADMDReply(sw);

                // Reached only when every command in both passes succeeded.
                bRet = true;

                m_sCurrentAction = "Admittance test measurement is complete...";
                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(100, m_sCurrentAction));
            }
            else
            {
                // This branch counts as a normal finish: bRet stays true, so ThreadMain fires no
                // abort events.
                m_sCurrentAction = "This transceiver is not capable of an Admittance Test.";
                m_AdmittanceEventsDelegate.Fire(this, new AdmittanceTestStateEventArgs(0, m_sCurrentAction));
                bRet = true;
            }

            // Completion event with empty text, fired on both the full path and the not-capable
            // path.
            AdmittanceTestStateEventArgs e1 = new AdmittanceTestStateEventArgs(0, "");
            e1.Complete = true;

            // The raw transcript is closed before completion is announced, so it is fully written
            // when Complete arrives; ThreadMain closes it again afterwards.
            m_SWraw.Close();

            m_AdmittanceEventsDelegate.Fire(this, e1);

            return bRet;
        }

		/// <summary>
        /// Decode the ADMM message and log it.
		/// </summary>
        /// <param name="sw">StreamWriter to recieve the results.</param>
        private void ParseADMMReply( StreamWriter sw )
		{
			// Both measurement and recall replies are handled; anything else, including the empty
			// reply left by an empty receive, writes nothing and leaves m_nRecord as it was.
			bool bMeas = m_sReply.Contains( "{ADMM;A" );
			bool bRecall = m_sReply.Contains( "{ADMR;A" );
			if (bMeas || bRecall)
			{
				MatchCollection mc = s_sParser.Matches( m_sReply );
				// Exactly one match is required; zero or several matches write nothing.
				if (mc.Count == 1)
				{
					foreach ( Match m in mc )
					{
						int nElement = int.Parse( m.Groups[ "nElement" ].Value );		// Numeric element index
						double dfLossFactor = double.Parse( m.Groups[ "dfLossFactor" ].Value, System.Globalization.CultureInfo.InvariantCulture );		// floating point loss factor (100% is full loss)
						double dfCapacitance = double.Parse( m.Groups[ "dfCapacitance" ].Value, System.Globalization.CultureInfo.InvariantCulture );	// floating capacitance in uF
						int nResonance = int.Parse( m.Groups[ "nResonance" ].Value );	// Resonance frequency in Hz
						double dfResonantG = double.Parse( m.Groups[ "dfResonantG" ].Value, System.Globalization.CultureInfo.InvariantCulture );		// floating point resonance loss factor (100% is full loss)
						int nResonantQ = int.Parse( m.Groups[ "nResonantQ" ].Value );	// Resonance Q factor in arbitary units
						double dfNonResonanceG = double.Parse( m.Groups[ "dfNonResonanceG" ].Value, System.Globalization.CultureInfo.InvariantCulture );	// floating point non-resonance loss factor (100% is full loss)

						// The resonance value is written divided by 1000, so 34500 becomes 34.5;
						// the Q value is only widened to double.
						double ReFreq = (double)nResonance / 1000.0;
						double ReQA = (double)nResonantQ;
						
						// m_nRecord stays 0 or 1 until the next ADMM or ADMR reply and tags every
						// ADMD spectrum parsed in between.
						m_nRecord = 0;
						if (bRecall) m_nRecord = 1;

						// Column order follows the ADM_MEAS heading, so non-resonance G is written
						// before resonance G, the reverse of their order in the reply.
						sw.WriteLine(String.Format(System.Globalization.CultureInfo.InvariantCulture, "ADM_MEAS,{0},{1},{2},{3},{4},{5},{6},{7}",
							m_nRecord, nElement, dfLossFactor, dfCapacitance, ReFreq, ReQA, dfNonResonanceG, dfResonantG ));
					}
				}
			}
		}

        /// <summary>
        /// Write an ADM message to the StreamWriter.
        /// </summary>
        /// <param name="sw">StreamWriter to recieve the results.</param>
		private void ParseADMDReply( StreamWriter sw )
        {
            // Slice string to Value Substring
            if (m_sReply.Length > 14)  // Ensure there is something to get
			{
				// Fields are taken with Chomp, which stops at a comma or closing brace. For a
				// reply whose first fields are a header, G and E3, the third field E3 loses its
				// first character and parses as element 3; a non-numeric remainder makes int.Parse
				// throw, which ends the run through ThreadMain's handler.
				int nElement = -1;
				string sADMDSpectra = m_sReply;						// Duplicate the reply string
                string sHeader = "";								// Extracted header
                sHeader = Chomp(ref sADMDSpectra);			// Get header
                sHeader = Chomp(ref sADMDSpectra);			// Bin {ADM<G or B>;
                sHeader = Chomp(ref sADMDSpectra);			// Bin A;
                if ( sHeader.Length > 1 )
                {
                    sHeader = sHeader.Remove( 0, 1 );		// Bin G or B
                    nElement = int.Parse( sHeader );		// Remaining string is element index int
                    if (nElement >= 0)
                    {
                        // Get the data
                        string sSpectra = Chomp(ref sADMDSpectra);
                        // The data field must be exactly 2048 characters; any other length writes
                        // nothing for this reply.
                        if (sSpectra.Length == (2048))		// NOTE - This equals 512 * 4
                        {
                            for (int nStep = 0; nStep < m_nSteps; nStep++)
                            {
                                // A new line starts every 64 values, so the 512 values become 8
                                // lines with BLOCK numbers 1 to 8; nStep 128, for example, starts
                                // block 3.
                                if (nStep % 64 == 0)
                                {
									if (0 != nStep) sw.Write( sw.NewLine );		// If not the zeroth entry, start a new line

									// Write the header line immediately after the new line
									if (m_sReply.Contains( ",G," ))
									{
										// The {1,1} format right-aligns the element in a field at
										// least one character wide, so single-digit elements print
										// unchanged.
										sw.Write( String.Format( "ADM_COND,{0},{1,1},{2}", m_nRecord, nElement, (nStep/64) + 1 )  );
									}
									else if (m_sReply.Contains( ",B," ))
									{
										sw.Write( String.Format( "ADM_SUSC,{0},{1,1},{2}", m_nRecord, nElement, (nStep/64) + 1 )  );
									}	
                                }

                                // Each value is four hex digits read as a signed 16-bit number, so
                                // 0010 gives 16 and FFFF gives -1, and the value is written in
                                // decimal.
                                short s = Convert.ToInt16( sSpectra.Substring(nStep * 4, 4), 16 );
								sw.Write( String.Format( ",{0}", s ) );
                            }

							// Termiate with a final LF
							sw.Write( sw.NewLine );
						}
                    }
                }
            }
        }

        /// <summary>
        /// Splits off the first field: it returns the text before the first comma or closing brace
        /// and leaves the rest in input, so {ADMB;A1,X} returns {ADMB;A1 and leaves X}. When no
        /// delimiter separates two fields input becomes empty, and an empty input returns an empty
        /// string, so calls past the end keep returning empty strings.
        /// </summary>
        private string Chomp(ref string input)
        {
            string sRet = "";

            char[] delimiters = new char[] { ',', '}' };
            string[] arrInput = input.Split(delimiters, 2, StringSplitOptions.RemoveEmptyEntries);

            if (arrInput.Length == 2)
                input = arrInput[1];
			else
				input = "";
			
			if (arrInput.Length >= 1)
				sRet = arrInput[0];

			return sRet;
		}

        /// <summary>
        /// Parse the ADMB reply and write an ADM_ARRAY and ADM_TEST to SetreamWriter.
        /// </summary>
        /// <param name="sw">StreamWriter for the results.</param>
        /// <returns>True if the transceiver supports the Admittance test.</returns>
        private bool ParseADMBReply(StreamWriter sw)
        {
            bool bRet = true;
            // Any ,NA in the reply marks the transceiver as not capable, and then nothing is
            // written to the results file.
            if (m_sReply.Contains(",NA"))
            {
                bRet = false;
            }
            else
            {
                // The first six fields are discarded and the seventh to ninth each lose their
                // first character; with fewer than nine fields Chomp returns an empty string and
                // Remove throws, which ThreadMain treats as an abort.
                string sADMB = m_sReply;					// Duplicate the reply
                Chomp(ref sADMB);								// Bin {ADMB;
                Chomp(ref sADMB);								// Bin A12345;
                Chomp(ref sADMB);								// Bin NBBB.BBB;
                Chomp(ref sADMB);								// Bin RAAA;
                Chomp(ref sADMB);								// Bin GG.GG;
                Chomp(ref sADMB);								// Bin IX.X;
                string sSN = Chomp(ref sADMB).Remove(0, 1);     // RemoveElement[0] = eg T
                string sTYPE = Chomp(ref sADMB).Remove(0, 1);	// RemoveElement[0] = eg Z
                string sBUILD = Chomp(ref sADMB).Remove(0, 1);  // RemoveElement[0] = eg Y

                // Written as serial, type, build, taken from the seventh, eighth and ninth fields.
                sw.WriteLine("ADM_ARRAY," + sSN + "," + sTYPE + "," + sBUILD);
                // TESTED_BY is left empty, hence the trailing comma.
                sw.WriteLine(String.Format("ADM_TEST,{0},", m_Transceiver.GetCurrentSettings().TransceiverID));
            }

            return bRet;
        }

        /// <summary>
        /// Parse the ADMC reply and write an ADM_CAL message.
        /// </summary>
        /// <param name="sw">StreamWriter for the results.</param>
        /// <returns>True if the transceiver supports the Admittance test.</returns>
        private bool ParseADMCReply(StreamWriter sw)
        {
            bool bRet = true;
            // Unlike ParseADMBReply, only ,NA directly followed by the closing brace counts as
            // unsupported.
            if (m_sReply.Contains(",NA}"))
            {
                bRet = false;
            }
            else if (m_sReply.Contains("{ADMC;A"))
			{
				// Each of the seven fields after the header is handled alike: the first character
				// is dropped, then the last, and the rest is parsed with the invariant culture, so
				// a field X1.5Y yields 1.5. A field of fewer than three characters leaves nothing
				// to parse and throws, ending the run through ThreadMain's handler.
				string sADMC = m_sReply;							// Duplicate the reply
				Chomp(ref sADMC);									// Bin {ADMC;A12345

				// Get the gain
				string sGain = Chomp(ref sADMC).Remove(0, 1);					// Gain NHH.HHH; with the N ratiometric indicator (ignored)
				char chGn = sGain[sGain.Length - 1];							// Get the last character (hopefully a semi-colon)
				double dfGn = double.Parse( sGain.Remove(sGain.Length - 1, 1), System.Globalization.CultureInfo.InvariantCulture );		// Remove the trailing bit (eg the semi-colon)

				// Get the frequency gain
				string sRF = Chomp(ref sADMC).Remove(0, 1);						// RFgain  NII.III;  with the N ratiometric indicator (ignored)
				char chRF = sRF[sRF.Length - 1];								// Get the last character (hopefully a semi-colon)
				double dfRF = double.Parse( sRF.Remove(sRF.Length - 1, 1), System.Globalization.CultureInfo.InvariantCulture );		// Remove the trailing bit (eg the semi-colon)

				// Get the variance (+/- gain)
				string sVar = Chomp(ref sADMC).Remove(0, 1);					// Variance BxxxxV;
				char chVar = sVar[sVar.Length - 1];								// Get the last character (hopefully a semi-colon)
				double dfVar = double.Parse( sVar.Remove(sVar.Length - 1, 1), System.Globalization.CultureInfo.InvariantCulture );	// Remove the trailing bit (eg the semi-colon)

				// Get the timing factor
				string sTim = Chomp(ref sADMC).Remove(0, 1);					// Timing  CxxxxT;
				char chTim = sTim[sTim.Length - 1];								// Get the last character (hopefully a semi-colon)
				double dfTim = double.Parse( sTim.Remove(sTim.Length - 1, 1), System.Globalization.CultureInfo.InvariantCulture );		// Remove the trailing bit (eg the semi-colon)

				// Get the loss factor error
				string sLos = Chomp(ref sADMC).Remove(0, 1);					// Losserr PHH.LL;
				char chLos = sLos[sLos.Length - 1];								// Get the last character
				double dfLos = double.Parse( sLos.Remove(sLos.Length - 1, 1), System.Globalization.CultureInfo.InvariantCulture );		// Remove the trailing character

				// Get the temperature
				string sTemp = Chomp(ref sADMC).Remove(0, 1);					// Temperature  THH.HH;
				char chTemp = sTemp[sTemp.Length - 1];							// Get the last character (hopefully a semi-colon)
				double dfTemp = double.Parse( sTemp.Remove(sTemp.Length - 1, 1), System.Globalization.CultureInfo.InvariantCulture ); 	// Remove the trailing bit (eg the semi-colon)

				// Get the phase factor
				string sPh = Chomp(ref sADMC).Remove(0, 1);						// Phase  Aii.;
				char chPh = sPh[sPh.Length - 1];								// Get the last character (hopefully a semi-colon)

				double dfPh = double.Parse( sPh.Remove( sPh.Length - 1, 1), System.Globalization.CultureInfo.InvariantCulture );	// Remove the trailing bit (eg the semi-colon)

				// Gain and frequency gain are scaled by 1E6, so 0.000012 is written as 12; this
				// line is written now with RECORD 0.
				string s = String.Format(System.Globalization.CultureInfo.InvariantCulture, "ADM_CAL,{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10}",
					0, m_nStartFreq, m_nStepFreq, m_nSteps, dfGn * 1E6, dfRF * 1E6, dfVar, dfTim, dfLos, dfTemp, dfPh );

				// The same values with RECORD 1 are kept for the recall pass, so both passes in
				// the file carry a calibration line.
				m_sADM_CAL = String.Format(System.Globalization.CultureInfo.InvariantCulture, "ADM_CAL,{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10}",
					1, m_nStartFreq, m_nStepFreq, m_nSteps, dfGn * 1E6, dfRF * 1E6, dfVar, dfTim, dfLos, dfTemp, dfPh );

				sw.WriteLine(s);
			}

			return bRet;
        }

        /// <summary>
        /// Prepare the log file with the headings.
        /// </summary>
        /// <param name="sw">StreamWriter to write too.</param>
        private void WriteLogfileHeader(StreamWriter sw)
        {
			// These heading lines describe the column layout of every record type the parsers
			// write, once at the top of each results file.
			sw.WriteLine( "ARCHIVE,TYPE,DATE,TIME" );
			sw.WriteLine( "ADM_ARRAY,SERIAL_NO,TYPE_NO,BUILD_DATE" );
			sw.WriteLine( "ADM_TEST,DEVICE_SERIAL_NO,TESTED_BY" );
			sw.WriteLine( "ADM_CAL,RECORD,START_FREQ,STEP_FREQ,STEPS,GAIN_FACTOR,FREQ_GAIN_FACTOR,GAIN_VAR,TIMING_FACTOR,LOSS_FACTOR_ERR,TEMP,PHASE_FACTOR" );
			sw.WriteLine( "ADM_MEAS,RECORD,ELEMENT,LOSS_FACTOR,CAPACITANCE,RESONANCE_F,RESONANCE_Q,NON_RESONANCE_G,RESONANCE_G" );
			sw.WriteLine( "ADM_COND,RECORD,ELEMENT,BLOCK,HEX_DATA..." );
			sw.WriteLine( "ADM_SUSC,RECORD,ELEMENT,BLOCK,HEX_DATA..." );

			
			//We want to use the approximate common time for getting the date and time for the logs.
			CommonTime now;
			// Approximate common time from the provider when one was given, otherwise the system
			// clock in UTC.
			if (TimeProvider != null)
				now = TimeProvider.GetApproximateCommonTime();
			else //Just use the system clock time if we don't have a time provider.
				now = new CommonTime(DateTime.UtcNow);

			StringBuilder sb = new StringBuilder("", 100);
			// The date is day/month/two-digit year and the time hour:minute:second, each
			// zero-padded to two digits, so day 5 prints as 05.
			sb.AppendFormat("ARCHIVE,ADMITTANCE,{0:00}/{1:00}/{2:00},{3:00}:{4:00}:{5:00}",
                now.Day, now.Month, now.Year % 100,
                now.Hour, now.Minute, now.Second);
			sw.WriteLine( sb.ToString() );
        }


        /// <summary>
        /// Shared compiled pattern used only by ParseADMMReply. After {ADM it accepts any single
        /// character, so ADMM and ADMR both match, then an address of any length after A, an integer
        /// element, L, C and F numbers each followed by one arbitrary character, G, Q and N
        /// numbers, the closing brace and exactly four more characters. Any number part may be
        /// empty, and the later Parse call then throws.
        /// </summary>
        private static Regex s_sParser = new Regex(@"({ADM.;A[^,]*,E(?<nElement>[+-]?[0-9]*),L(?<dfLossFactor>[+-]?[0-9]*\.?[0-9]*).,C(?<dfCapacitance>[+-]?[0-9]*\.?[0-9]*).,F(?<nResonance>[+-]?[0-9]*).,G(?<dfResonantG>[+-]?[0-9]*\.?[0-9]*),Q(?<nResonantQ>[+-]?[0-9]*),N(?<dfNonResonanceG>[+-]?[0-9]*\.?[0-9]*)}....)",
			RegexOptions.Multiline |
			RegexOptions.CultureInvariant |
			RegexOptions.Compiled |
			RegexOptions.IgnoreCase |
			RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Local Send Command.
        /// </summary>
        /// <param name="nTimeout_ms">Timeout in milliseconds.</param>
        /// <returns>True if recieved a valid response.</returns>
        private bool LocalSendCommand(int nTimeout_ms)
        {
            bool bRet = false;
            DataBuffer rxBuff = null;
            // The command is logged before the null check, so every attempt appears in the
            // transcript even when the exchange fails.
            m_SWraw.WriteLine(m_sCommand);

            if (null != m_sCommand)
            {
                m_sReply = "";
                // The command is byte-stuffed by DataFormatters before transmission; the reply is
                // decoded with Encoding.Default, the system's ANSI code page.
                DataFormatters df = new DataFormatters();
                if (m_Transceiver.TransmitReceive(df.ByteStuff(m_sCommand, true), nTimeout_ms, 0, out rxBuff, 0, false, InstrumentTime.MinValue) == true)
                {
                    bRet = true;

                    // A successful exchange without a buffer still counts as success but leaves
                    // m_sReply empty, so the parser that follows writes nothing.
                    if (null != rxBuff)
                    {
                        m_sReply = Encoding.Default.GetString(rxBuff.GetDataAsArray());

                        m_SWraw.WriteLine(m_sReply);
                    }
                }
            }

            // The abort flag overrides a successful exchange, so an abort takes effect after the
            // command in progress finishes, never in the middle of it.
            if (m_bAbort)
                bRet = false;

            return bRet;
        }
        #endregion

    }
}
