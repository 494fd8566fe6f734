/// <summary>
///
/// This class implements logic for the Transceiver Phase Calibration Tool
///
/// </summary>

using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using XPTable.Models;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.NReferenceFrame;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.UI;
using Ixmebex.UI.Helpers;
using System.Threading;
using System.Threading.Tasks;
using Ixmebex.UIControls.Properties;
using Ixmebex.DeviceManager.BeaconInterface;
using System.Diagnostics;

namespace Ixmebex.UITools
{
    /// <summary>
    /// Runs a transceiver phase calibration from a Windows Forms dialog and fills an XPTable grid
    /// with one row per frequency. Subscribe must first supply the reference frame manager, device
    /// provider and transaction log. Choosing a transceiver in the combo resolves it to an
    /// ITransceiver and rebuilds the columns for its element count. Start runs PhaseCalibrate on a
    /// worker thread and waits up to 30 seconds on a ManualResetEvent that the worker sets when it
    /// finishes. The click handler then colours each spread cell red above 8 and green otherwise,
    /// and logs the run; the Close button's mouse click sets a stop flag the worker checks between
    /// frequencies.
    /// </summary>
    public class PhaseCalibrationForm : PrintableForm
    {

        #region private fields

        /// <summary>
        /// Set only by Subscribe; it is used to register the three reference frame handlers and to
        /// remove them again in UnSubscribe.
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameManager = null;
        /// <summary>
        /// Set by Subscribe and used both to turn the selected reference frame into a device and to
        /// list beacon devices for the busy check. If Subscribe has not run, those lookups throw,
        /// and the handlers' catch blocks log the exception.
        /// </summary>
        private IDeviceProvider m_DeviceProvider = null;
        /// <summary>
        /// Receives one entry per Start click, whatever the outcome of the calibration.
        /// </summary>
        private IUserTransactionLog m_UserTransactionLog = null;
        /// <summary>
        /// True only after the selected reference frame has resolved to an ITransceiver.
        /// PhaseCalibrate does nothing while this is false, and both selection handlers clear it
        /// before they try the lookup.
        /// </summary>
        private bool m_bFoundTransceiverAndSubscribed = false;
        /// <summary>
        /// Raised by the Close button's mouse click and cleared at the start of each run. The
        /// worker reads it between frequencies, so a run already inside a device call finishes that
        /// call before it stops.
        /// </summary>
        private bool m_bStopPhaseCal = false;
        /// <summary>
        /// The transceiver chosen in the combo. A failed cast can leave it null, but the flag above
        /// then stays false.
        /// </summary>
        private ITransceiver m_ITransceiver = null;

        /// <summary>
        /// Written by the worker thread and read by sbStart_Click after the completion event fires.
        /// It decides between colouring the grid and showing the failure dialog.
        /// </summary>
        private bool m_PhaseCalSuccessful = false;
        /// <summary>
        /// Numbers receivers A to M as 0 to 12, the same letters the column headings use.
        /// </summary>
        private const int RCVRA = 0;
        private const int RCVRB = 1;
        private const int RCVRC = 2;
        private const int RCVRD = 3;
        private const int RCVRE = 4;
        private const int RCVRF = 5;
        private const int RCVRG = 6;
        private const int RCVRH = 7;
        private const int RCVRI = 8;
        private const int RCVRJ = 9;
        private const int RCVRK = 10;
        private const int RCVRL = 11;
        private const int RCVRM = 12;

        #endregion

        #region Overriden methods

        /// <summary>
        /// Returning null gives this remoting object no lease, so it is never collected by lease
        /// expiry while its application domain lives.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            return null;
        }
        #endregion


        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public PhaseCalibrationForm()
        {
            InitializeComponent();

            m_ProgressIndicator.RemoveAllToolTips();

            SettingDayTimeColorsChanged(); // Force a day/night transition so all controls are correctly coloured on startup
        }

        #endregion

        #region Protected Functions

        /// <summary>
        /// The DataSet, DataTable and BindingSource are separate from the XPTable models that the
        /// grid actually displays.
        /// </summary>
        private System.Data.DataSet m_PhaseCalDataSet = new System.Data.DataSet();
        private DataTable m_PhaseCalDataTable = new DataTable("Phase Cal");
        private BindingSource m_PhaseCalBinding = new BindingSource();
        /// <summary>
        /// Starts unsignalled. The worker sets it when a calibration attempt ends, and
        /// sbStart_Click resets it after a successful wait so the next run waits again.
        /// </summary>
        private readonly ManualResetEvent m_PhaseCalRetrievalCompleteEvent = new ManualResetEvent(false);
        /// <summary>
        /// Holds a failure reason for the dialog, such as the busy transceiver message. It is
        /// emptied at the start of each run, so an empty value makes the dialog fall back to its
        /// generic text.
        /// </summary>
        private string m_sFailedMessage = string.Empty;

        /// <summary>
        /// Calls the base first so the form's own colours are applied, then recolours the combos
        /// under this form's controls to the configured scheme.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();

            // Set combo colours
            UACHelper.SetProteusComboColours(this.Controls, Settings.Default.ColourScheme);
        }
        /// <summary>
        /// Returns the controls to their idle state. Start is enabled only when the combo has a
        /// selection, because a run needs a transceiver.
        /// </summary>
        private void Reset()
        {
            m_ProgressIndicator.Enabled = false;
            m_ProgressIndicator.Percent = 0;
            sbStart.Enabled = m_TransceiversCombo.SelectedIndex > -1;
            m_TransceiversCombo.Enabled = true;
            m_PrintButton.Enabled = true;
        }

        /// <summary>
        /// Worker body started by sbStart_Click. The object argument is not read. There are two
        /// paths: a transceiver whose settings are IType4Properties is calibrated by one call, and
        /// the results are read back from its PhaseCalibrationData; any other transceiver is swept
        /// one frequency at a time. Each path adds rows to m_PhaseCalTableModel and sets
        /// m_PhaseCalSuccessful before the completion event is set.
        /// </summary>
        private void PhaseCalibrate(object o)
        {
            // Stays false unless a device call succeeds, so any path that skips the call counts as
            // a failure.
            bool operationComplete = false;
            m_bStopPhaseCal = false;
            m_sFailedMessage = string.Empty;
            // Without a resolved transceiver the worker skips everything, including setting the
            // completion event, so the Start handler waits its full 30 seconds.
            if (m_bFoundTransceiverAndSubscribed)
            {
                try
                {
                    // The settings type picks the path: the single-call path for IType4Properties,
                    // the frequency sweep for anything else.
                    if ((m_ITransceiver.GetCurrentSettings() as Ixmebex.DeviceManager.TransceiverInterface.IType4Properties) != null)
                    {
                        if(m_PhaseCalDataTable.Rows.Count > 0)
                        {
                            // Removes rows from the last one down to the first, so each removal
                            // never moves a row that is still to be visited.
                            for(int i = m_PhaseCalDataTable.Rows.Count-1;i >=0;i-- )
                            {
                                m_PhaseCalDataTable.Rows.RemoveAt(i);
                            }
                        }
                        {
                            bool bInBlock = false;
                            // Calibration is refused while any beacon-type device is in a blocking
                            // transaction. One busy device is enough to stop the search.
                            List<IDevice> idevicelist = m_DeviceProvider.GetDevicesByType(typeof(BeaconDeviceUID));
                            foreach (IDevice idevices in idevicelist)
                            {
                                if (idevices.InBlockingTransaction())
                                {
                                    bInBlock = true;
                                    break;
                                }
                            }
                            if (m_ITransceiver != null && bInBlock == false)
                            {
                                // One request at 19000 Hz. The loop below then reads every entry
                                // that PhaseCalibrationData holds after this single call.
                                operationComplete = m_ITransceiver.PhaseCalibrate(19000, false, true, PCInstrumentTime.MinValue);

                            }
                            else if (m_ITransceiver != null)
                            {
                                // Leaves operationComplete false, so the run counts as failed and
                                // this message replaces the generic text in the dialog.
                                m_sFailedMessage = string.Format(@"{0} is currently busy. The Phase calibration cannot be done.", (m_ITransceiver as IDevice).GetComputedDeviceDisplayName());
                            }
                        }
                        if (operationComplete)
                        {
                            // Each entry's key is a frequency, which is cast to int for the first
                            // column. Its value gives the per-element phase array and the spread.
                            foreach (var pair in m_ITransceiver.PhaseCalibrationData)
                            {
                                // A stop request ends the loop but still counts as success below,
                                // so rows already added are coloured.
                                if (m_bStopPhaseCal)
                                {
                                    break;
                                }
                                try
                                {
                                    // Element counts other than 5, 7, 10 and 13 produce no row,
                                    // and the run still reports success.
                                    if (m_ITransceiver.GetCurrentSettings().NumberofElements == 5)
                                    {

                                        // A IxmebexOne array with five elements is shown as four:
                                        // only elements 0 to 3 are averaged, and the 4-element row
                                        // is used. For example, phases 10, 12, 14 and 16 give
                                        // (10+12+14+16)/4 = 13.
                                        if (m_ITransceiver.GetCurrentSettings().ArrayType == TransducerType.IxmebexOne)
                                        {
                                            double avg = (pair.Value.GetPhaseCalibrationData()[0] + pair.Value.GetPhaseCalibrationData()[1] + pair.Value.GetPhaseCalibrationData()[2] + pair.Value.GetPhaseCalibrationData()[3]) / 4;
                                            // Elements 1 to 3 go directly under the "B - A" to "D
                                            // - A" headings; element 0 appears only in the
                                            // average. The spread is computed by PhaseCalSpread
                                            // over the whole array.
                                            AddFullRowToTable4Element((int)pair.Key, avg, pair.Value.GetPhaseCalibrationData()[1], pair.Value.GetPhaseCalibrationData()[2], pair.Value.GetPhaseCalibrationData()[3], pair.Value.PhaseCalSpread(pair.Value.GetPhaseCalibrationData()));
                                        }
                                        else
                                        {
                                            // For a five-element array that is not IxmebexOne, all
                                            // five are averaged. For example, 10, 12, 14, 16 and
                                            // 18 give 70/5 = 14.
                                            double avg = (pair.Value.GetPhaseCalibrationData()[0] + pair.Value.GetPhaseCalibrationData()[1] + pair.Value.GetPhaseCalibrationData()[2] + pair.Value.GetPhaseCalibrationData()[3] + pair.Value.GetPhaseCalibrationData()[4]) / 5;
                                            AddFullRowToTable5Element((int)pair.Key, avg, pair.Value.GetPhaseCalibrationData()[1], pair.Value.GetPhaseCalibrationData()[2], pair.Value.GetPhaseCalibrationData()[3], pair.Value.GetPhaseCalibrationData()[4], pair.Value.PhaseCalSpread(pair.Value.GetPhaseCalibrationData()));
                                        }
                                    }
                                    else if (m_ITransceiver.GetCurrentSettings().NumberofElements == 7)
                                    {
                                        // Sums all seven elements and divides by NumberofElements,
                                        // which is 7 on this branch.
                                        double avg = (pair.Value.GetPhaseCalibrationData()[0] + pair.Value.GetPhaseCalibrationData()[1] + pair.Value.GetPhaseCalibrationData()[2] + pair.Value.GetPhaseCalibrationData()[3] + pair.Value.GetPhaseCalibrationData()[4] + pair.Value.GetPhaseCalibrationData()[5] + pair.Value.GetPhaseCalibrationData()[6]) / m_ITransceiver.GetCurrentSettings().NumberofElements;
                                        AddFullRowToTable7Element((int)pair.Key, avg, pair.Value.GetPhaseCalibrationData()[1], pair.Value.GetPhaseCalibrationData()[2], pair.Value.GetPhaseCalibrationData()[3], pair.Value.GetPhaseCalibrationData()[4], pair.Value.GetPhaseCalibrationData()[5], pair.Value.GetPhaseCalibrationData()[6], pair.Value.PhaseCalSpread(pair.Value.GetPhaseCalibrationData()));
                                    }
                                    else if (m_ITransceiver.GetCurrentSettings().NumberofElements == 10)
                                    {
                                        double avg = (pair.Value.GetPhaseCalibrationData()[0] + pair.Value.GetPhaseCalibrationData()[1] + pair.Value.GetPhaseCalibrationData()[2] + pair.Value.GetPhaseCalibrationData()[3] + pair.Value.GetPhaseCalibrationData()[4] + pair.Value.GetPhaseCalibrationData()[5] + pair.Value.GetPhaseCalibrationData()[6] + pair.Value.GetPhaseCalibrationData()[7] + pair.Value.GetPhaseCalibrationData()[8] + pair.Value.GetPhaseCalibrationData()[9]) / m_ITransceiver.GetCurrentSettings().NumberofElements;
                                        AddFullRowToTable10Element((int)pair.Key, avg, pair.Value.GetPhaseCalibrationData()[1], pair.Value.GetPhaseCalibrationData()[2], pair.Value.GetPhaseCalibrationData()[3], pair.Value.GetPhaseCalibrationData()[4], pair.Value.GetPhaseCalibrationData()[5], pair.Value.GetPhaseCalibrationData()[6], pair.Value.GetPhaseCalibrationData()[7], pair.Value.GetPhaseCalibrationData()[8], pair.Value.GetPhaseCalibrationData()[9], pair.Value.PhaseCalSpread(pair.Value.GetPhaseCalibrationData()));
                                    }
                                    else if (m_ITransceiver.GetCurrentSettings().NumberofElements == 13)
                                    {
                                        double avg = (pair.Value.GetPhaseCalibrationData()[0] + pair.Value.GetPhaseCalibrationData()[1] + pair.Value.GetPhaseCalibrationData()[2] + pair.Value.GetPhaseCalibrationData()[3] + pair.Value.GetPhaseCalibrationData()[4] + pair.Value.GetPhaseCalibrationData()[5] + pair.Value.GetPhaseCalibrationData()[6] + pair.Value.GetPhaseCalibrationData()[7] + pair.Value.GetPhaseCalibrationData()[8] + pair.Value.GetPhaseCalibrationData()[9] + pair.Value.GetPhaseCalibrationData()[10] + pair.Value.GetPhaseCalibrationData()[11] + pair.Value.GetPhaseCalibrationData()[12]) / m_ITransceiver.GetCurrentSettings().NumberofElements;
                                        AddFullRowToTable13Element((int)pair.Key, avg, pair.Value.GetPhaseCalibrationData()[1], pair.Value.GetPhaseCalibrationData()[2], pair.Value.GetPhaseCalibrationData()[3], pair.Value.GetPhaseCalibrationData()[4], pair.Value.GetPhaseCalibrationData()[5], pair.Value.GetPhaseCalibrationData()[6], pair.Value.GetPhaseCalibrationData()[7], pair.Value.GetPhaseCalibrationData()[8], pair.Value.GetPhaseCalibrationData()[9], pair.Value.GetPhaseCalibrationData()[10], pair.Value.GetPhaseCalibrationData()[11], pair.Value.GetPhaseCalibrationData()[12], pair.Value.PhaseCalSpread(pair.Value.GetPhaseCalibrationData()));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // An exception on one frequency is logged and that row is
                                    // skipped; the remaining frequencies are still processed.
                                    WindowsEvent.Log(ex);
                                }
                            }
                            // Set even when the loop stopped early or some rows were skipped,
                            // because the device call itself succeeded.
                            m_PhaseCalSuccessful = true;
                        }
                        else
                        {
                            m_PhaseCalSuccessful = false;
                        }
                    }
                    else
                    {
                        // Sweeps 19000 Hz to 36000 Hz in 500 Hz steps: (36000 - 19000) / 500 + 1 =
                        // 35 separate device calls.
                        for (int PhaseCalFreq = 19000; PhaseCalFreq <= 36000; PhaseCalFreq += 500)
                        {
                            try
                            {
                                if (m_ITransceiver != null)
                                {
                                    // Each call asks for a single frequency. Its result is then
                                    // read from PhaseCalibrationData using that frequency as a
                                    // double key.
                                    operationComplete = m_ITransceiver.PhaseCalibrate(PhaseCalFreq, false, true, PCInstrumentTime.MinValue);
                                    Trace.WriteLine("PhaseCal " + PhaseCalFreq.ToString());
                                }
                                // Rows are added only while calls succeed and no stop has been
                                // asked for. Whichever happens first ends the sweep through the
                                // else branch.
                                if (operationComplete && m_bStopPhaseCal == false)
                                {
                                    m_ProgressIndicator.Percent = (double)((PhaseCalFreq / 36000.0) * 100);
                                    // This path always averages five elements and builds 5-element
                                    // rows, whatever NumberofElements is.
                                    double avg = (m_ITransceiver.PhaseCalibrationData[(Double)PhaseCalFreq].GetPhaseCalibrationData()[0] + m_ITransceiver.PhaseCalibrationData[(Double)PhaseCalFreq].GetPhaseCalibrationData()[1] + m_ITransceiver.PhaseCalibrationData[(Double)PhaseCalFreq].GetPhaseCalibrationData()[2] + m_ITransceiver.PhaseCalibrationData[(Double)PhaseCalFreq].GetPhaseCalibrationData()[3] + m_ITransceiver.PhaseCalibrationData[(Double)PhaseCalFreq].GetPhaseCalibrationData()[4]) / 5;
                                    AddFullRowToTable5Element(PhaseCalFreq, avg, m_ITransceiver.PhaseCalibrationData[(Double)PhaseCalFreq].GetPhaseCalibrationData()[1], m_ITransceiver.PhaseCalibrationData[(Double)PhaseCalFreq].GetPhaseCalibrationData()[2], m_ITransceiver.PhaseCalibrationData[(Double)PhaseCalFreq].GetPhaseCalibrationData()[3], m_ITransceiver.PhaseCalibrationData[(Double)PhaseCalFreq].GetPhaseCalibrationData()[4], m_ITransceiver.PhaseCalibrationData[(Double)PhaseCalFreq].PhaseCalSpread(m_ITransceiver.PhaseCalibrationData[(Double)PhaseCalFreq].GetPhaseCalibrationData()));
                                    // Set again after every successful step, so it ends true only
                                    // if no step reached the else branch.
                                    m_PhaseCalSuccessful = true;
                                }
                                else
                                {
                                    // A failed call or a stop request marks the whole run as
                                    // failed and ends the sweep. Rows already added stay in the
                                    // grid but are not coloured.
                                    m_PhaseCalSuccessful = false;
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                // An exception on one frequency is logged, and the sweep moves on
                                // to the next frequency.
                                WindowsEvent.Log(ex);
                            }
                        }
                    }
                    try
                    {
                        if (!m_PhaseCalSuccessful)
                        {
                            Trace.WriteLine("PhaseCal unsuccessful");
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                    // Wakes sbStart_Click. This line is reached only when nothing above it threw
                    // an exception out of the outer try.
                    m_PhaseCalRetrievalCompleteEvent.Set();
                }
                catch (Exception ex)
                {
                    // After an exception here the completion event is never set, so the Start
                    // handler waits until it times out.
                    WindowsEvent.Log(ex);
                }

            }

            // Cleared on every exit from the worker, including the exit taken when no transceiver
            // was found.
            UseWaitCursor = false;
        }

        /// <summary>
        /// Builds one read-only grid row for a five-element array. Cell order is frequency,
        /// average, B to E, then spread, which is cell index 6. This order must match the seven
        /// columns that SetColumnModels creates for a five-element non-IxmebexOne array, because
        /// the cells fill the columns by position.
        /// </summary>
        private void AddFullRowToTable5Element(int frequency, double avg, double rcvrb, double rcvrc, double rcvrd,double rcvre,double phasecalspread)
        {
            Row row = new Row();
            Cell cellFreq = new Cell();
            Cell cellavg = new Cell();
            Cell cellrcvrb = new Cell();
            Cell cellrcvrc = new Cell();
            Cell cellrcvrd = new Cell();
            Cell cellrcvre = new Cell();
            Cell cellphasecalspread = new Cell();

            cellFreq.Editable = false;
            cellFreq.Data = frequency;

            cellavg.Editable = false;
            cellavg.Data = avg;

            cellrcvrb.Editable = false;
            cellrcvrb.Data = rcvrb;

            cellrcvrc.Editable = false;
            cellrcvrc.Data = rcvrc;

            cellrcvrd.Editable = false;
            cellrcvrd.Data = rcvrd;

            cellrcvre.Editable = false;
            cellrcvre.Data = rcvre;

            cellphasecalspread.Editable = false;
            cellphasecalspread.Data = phasecalspread;

            // The order of this array is the column order. The spread's index here, 6, is the one
            // that sbStart_Click finds as NumberofElements + 1.
            row.Cells.AddRange(new Cell[] { cellFreq, cellavg, cellrcvrb, cellrcvrc, cellrcvrd, cellrcvre,cellphasecalspread});
            m_PhaseCalTableModel.Rows.Add(row);
        }

        /// <summary>
        /// Six-cell row used for a IxmebexOne array, with the spread last at index 5. sbStart_Click
        /// finds that index as NumberofElements (5) on its IxmebexOne test.
        /// </summary>
        private void AddFullRowToTable4Element(int frequency, double avg, double rcvrb, double rcvrc, double rcvrd, double phasecalspread)
        {
            Row row = new Row();
            Cell cellFreq = new Cell();
            Cell cellavg = new Cell();
            Cell cellrcvrb = new Cell();
            Cell cellrcvrc = new Cell();
            Cell cellrcvrd = new Cell();
            Cell cellphasecalspread = new Cell();

            cellFreq.Editable = false;
            cellFreq.Data = frequency;

            cellavg.Editable = false;
            cellavg.Data = avg;

            cellrcvrb.Editable = false;
            cellrcvrb.Data = rcvrb;

            cellrcvrc.Editable = false;
            cellrcvrc.Data = rcvrc;

            cellrcvrd.Editable = false;
            cellrcvrd.Data = rcvrd;
  
            cellphasecalspread.Editable = false;
            cellphasecalspread.Data = phasecalspread;

            row.Cells.AddRange(new Cell[] { cellFreq, cellavg, cellrcvrb, cellrcvrc, cellrcvrd, cellphasecalspread});
            m_PhaseCalTableModel.Rows.Add(row);
        }

        /// <summary>
        /// Nine-cell row for seven elements: frequency, average, B to G, then the spread at index
        /// 8, which equals NumberofElements + 1.
        /// </summary>
        private void AddFullRowToTable7Element(int frequency, double avg, double rcvrb, double rcvrc, double rcvrd, double rcvre, double rcvrf, double rcvrg, double phasecalspread)
        {
            Row row = new Row();
            Cell cellFreq = new Cell();
            Cell cellavg = new Cell();
            Cell cellrcvrb = new Cell();
            Cell cellrcvrc = new Cell();
            Cell cellrcvrd = new Cell();
            Cell cellrcvre = new Cell();
            Cell cellrcvrf = new Cell();
            Cell cellrcvrg = new Cell();
            Cell cellphasecalspread = new Cell();

            cellFreq.Editable = false;
            cellFreq.Data = frequency;

            cellavg.Editable = false;
            cellavg.Data = avg;

            cellrcvrb.Editable = false;
            cellrcvrb.Data = rcvrb;

            cellrcvrc.Editable = false;
            cellrcvrc.Data = rcvrc;

            cellrcvrd.Editable = false;
            cellrcvrd.Data = rcvrd;

            cellrcvre.Editable = false;
            cellrcvre.Data = rcvre;

            cellrcvrf.Editable = false;
            cellrcvrf.Data = rcvrf;

            cellrcvrg.Editable = false;
            cellrcvrg.Data = rcvrg;

            cellphasecalspread.Editable = false;
            cellphasecalspread.Data = phasecalspread;

            row.Cells.AddRange(new Cell[] { cellFreq, cellavg, cellrcvrb, cellrcvrc, cellrcvrd, cellrcvre, cellrcvrf, cellrcvrg, cellphasecalspread });
            m_PhaseCalTableModel.Rows.Add(row);
        }


        /// <summary>
        /// Twelve-cell row for ten elements. The spread sits at index 11, which is NumberofElements
        /// + 1 and the last of the ten-element columns.
        /// </summary>
        private void AddFullRowToTable10Element(int frequency, double avg, double rcvrb, double rcvrc, double rcvrd, double rcvre, double rcvrf, double rcvrg, double rcvrh, double rcvri, double rcvrj, double phasecalspread)
        {
            Row row = new Row();
            Cell cellFreq = new Cell();
            Cell cellavg = new Cell();
            Cell cellrcvrb = new Cell();
            Cell cellrcvrc = new Cell();
            Cell cellrcvrd = new Cell();
            Cell cellrcvre = new Cell();
            Cell cellrcvrf = new Cell();
            Cell cellrcvrg = new Cell();
            Cell cellrcvrh = new Cell();
            Cell cellrcvri = new Cell();
            Cell cellrcvrj = new Cell();
            Cell cellphasecalspread = new Cell();



            cellFreq.Editable = false;
            cellFreq.Data = frequency;

            cellavg.Editable = false;
            cellavg.Data = avg;


            cellrcvrb.Editable = false;
            cellrcvrb.Data = rcvrb;


            cellrcvrc.Editable = false;
            cellrcvrc.Data = rcvrc;


            cellrcvrd.Editable = false;
            cellrcvrd.Data = rcvrd;


            cellrcvre.Editable = false;
            cellrcvre.Data = rcvre;


            cellrcvrf.Editable = false;
            cellrcvrf.Data = rcvrf;


            cellrcvrg.Editable = false;
            cellrcvrg.Data = rcvrg;


            cellrcvrh.Editable = false;
            cellrcvrh.Data = rcvrh;


            cellrcvri.Editable = false;
            cellrcvri.Data = rcvri;


            cellrcvrj.Editable = false;
            cellrcvrj.Data = rcvrj;

            cellphasecalspread.Editable = false;
            cellphasecalspread.Data = phasecalspread;

            row.Cells.AddRange(new Cell[] { cellFreq, cellavg, cellrcvrb, cellrcvrc, cellrcvrd, cellrcvre, cellrcvrf, cellrcvrg, cellrcvrh, cellrcvri, cellrcvrj, cellphasecalspread });
            m_PhaseCalTableModel.Rows.Add(row);
        }

        /// <summary>
        /// Fifteen-cell row for thirteen elements. The spread sits at index 14, matching the "Phase
        /// Span" column that SetColumnModels adds last for this size.
        /// </summary>
        private void AddFullRowToTable13Element(int frequency, double avg, double rcvrb, double rcvrc, double rcvrd, double rcvre, double rcvrf, double rcvrg, double rcvrh, double rcvri, double rcvrj, double rcvrk, double rcvrl, double rcvrm, double phasecalspread)
        {
            Row row = new Row();
            Cell cellFreq = new Cell();
            Cell cellavg = new Cell();
            Cell cellrcvrb = new Cell();
            Cell cellrcvrc = new Cell();
            Cell cellrcvrd = new Cell();
            Cell cellrcvre = new Cell();
            Cell cellrcvrf = new Cell();
            Cell cellrcvrg = new Cell();
            Cell cellrcvrh = new Cell();
            Cell cellrcvri = new Cell();
            Cell cellrcvrj = new Cell();
            Cell cellrcvrk = new Cell();
            Cell cellrcvrl = new Cell();
            Cell cellrcvrm = new Cell();
            Cell cellphasecalspread = new Cell();

            cellFreq.Editable = false;
            cellFreq.Data = frequency;

            cellavg.Editable = false;
            cellavg.Data = avg;


            cellrcvrb.Editable = false;
            cellrcvrb.Data = rcvrb;


            cellrcvrc.Editable = false;
            cellrcvrc.Data = rcvrc;


            cellrcvrd.Editable = false;
            cellrcvrd.Data = rcvrd;


            cellrcvre.Editable = false;
            cellrcvre.Data = rcvre;


            cellrcvrf.Editable = false;
            cellrcvrf.Data = rcvrf;


            cellrcvrg.Editable = false;
            cellrcvrg.Data = rcvrg;


            cellrcvrh.Editable = false;
            cellrcvrh.Data = rcvrh;


            cellrcvri.Editable = false;
            cellrcvri.Data = rcvri;


            cellrcvrj.Editable = false;
            cellrcvrj.Data = rcvrj;

            cellrcvrk.Editable = false;
            cellrcvrk.Data = rcvrk;

            cellrcvrl.Editable = false;
            cellrcvrl.Data = rcvrl;

            cellrcvrm.Editable = false;
            cellrcvrm.Data = rcvrm;

            cellphasecalspread.Editable = false;
            cellphasecalspread.Data = phasecalspread;

            row.Cells.AddRange(new Cell[] { cellFreq, cellavg, cellrcvrb, cellrcvrc, cellrcvrd, cellrcvre, cellrcvrf, cellrcvrg, cellrcvrh, cellrcvri, cellrcvrj, cellrcvrk, cellrcvrl, cellrcvrm, cellphasecalspread });
            m_PhaseCalTableModel.Rows.Add(row);
        }

        /// <summary>
        /// Appends a fixed-width numeric column. The calling order sets each column's index, and
        /// the row builders rely on those indexes.
        /// </summary>
        private void AddFullColumnToTable(string description)
        {
            Column colFreq = new NumberColumn(description);  
            colFreq.Width = 87;
            m_PhaseCalColumnModel.Columns.Add(colFreq);

        }

        /// <summary>
        /// Rebuilds the header set for the selected transceiver. The grid's ColumnModel is
        /// m_PhaseCalColumnModel, so clearing it and then adding through AddFullColumnToTable acts
        /// on the same model. Element counts other than 4, 5, 7, 10 and 13 leave the grid with no
        /// columns.
        /// </summary>
        private void SetColumnModels(ITransceiver iTransceiverType)
        {

            m_PhaseCalXPTable.ColumnModel.Columns.Clear();

            // A count of 4 gets the same headings as 5, and the ArrayType test then chooses
            // between the seven-column and six-column layouts.
            if (iTransceiverType.GetCurrentSettings().NumberofElements == 5 || iTransceiverType.GetCurrentSettings().NumberofElements == 4)
            {
                if (iTransceiverType.GetCurrentSettings().ArrayType != TransducerType.IxmebexOne)
                {
                    AddFullColumnToTable("Frequency (Hz)");
                    AddFullColumnToTable("Average Phase");
                    AddFullColumnToTable("Rcvr (B - A)");
                    AddFullColumnToTable("Rcvr (C - A)");
                    AddFullColumnToTable("Rcvr (D - A)");
                    AddFullColumnToTable("Rcvr (E - A)");
                    AddFullColumnToTable("Phase Span");
                }
                else
                {
                    AddFullColumnToTable("Frequency (Hz)");
                    AddFullColumnToTable("Average Phase");
                    AddFullColumnToTable("Rcvr (B - A)");
                    AddFullColumnToTable("Rcvr (C - A)");
                    AddFullColumnToTable("Rcvr (D - A)");
                    AddFullColumnToTable("Phase Span");
                }

            }
            else if (iTransceiverType.GetCurrentSettings().NumberofElements == 7)
            {
                AddFullColumnToTable("Frequency (Hz)");
                AddFullColumnToTable("Average Phase");
                AddFullColumnToTable("Rcvr (B - A)");
                AddFullColumnToTable("Rcvr (C - A)");
                AddFullColumnToTable("Rcvr (D - A)");
                AddFullColumnToTable("Rcvr (E - A)");
                AddFullColumnToTable("Rcvr (F - A)");
                AddFullColumnToTable("Rcvr (G - A)");
                AddFullColumnToTable("Phase Span");
            }
            else if (iTransceiverType.GetCurrentSettings().NumberofElements == 10)
            {
                AddFullColumnToTable("Frequency (Hz)");
                AddFullColumnToTable("Average Phase");
                AddFullColumnToTable("Rcvr (B - A)");
                AddFullColumnToTable("Rcvr (C - A)");
                AddFullColumnToTable("Rcvr (D - A)");
                AddFullColumnToTable("Rcvr (E - A)");
                AddFullColumnToTable("Rcvr (F - A)");
                AddFullColumnToTable("Rcvr (G - A)");
                AddFullColumnToTable("Rcvr (H - A)");
                AddFullColumnToTable("Rcvr (I - A)");
                AddFullColumnToTable("Rcvr (J - A)");
                AddFullColumnToTable("Phase Span");
            }
            else if (iTransceiverType.GetCurrentSettings().NumberofElements == 13)
            {
                AddFullColumnToTable("Frequency (Hz)");
                AddFullColumnToTable("Average Phase");
                AddFullColumnToTable("Rcvr (B - A)");
                AddFullColumnToTable("Rcvr (C - A)");
                AddFullColumnToTable("Rcvr (D - A)");
                AddFullColumnToTable("Rcvr (E - A)");
                AddFullColumnToTable("Rcvr (F - A)");
                AddFullColumnToTable("Rcvr (G - A)");
                AddFullColumnToTable("Rcvr (H - A)");
                AddFullColumnToTable("Rcvr (I - A)");
                AddFullColumnToTable("Rcvr (J - A)");
                AddFullColumnToTable("Rcvr (K - A)");
                AddFullColumnToTable("Rcvr (L - A)");
                AddFullColumnToTable("Rcvr (M - A)");
                AddFullColumnToTable("Phase Span");
            }
        }

        #endregion

        #region Protected Form Events

        /// <summary>
        /// Returns the controls to idle before the base class handles the close.
        /// </summary>
        protected override void CloseButtonClicked()
        {
            Reset();
            base.CloseButtonClicked();
        }
        #endregion


        #region Private Methods/Functions/Events

        /// <summary>
        /// Clears the flag first, so a failed or partial lookup leaves calibration disabled. It
        /// then turns the selected reference frame into a device through its UID and keeps it only
        /// if it is an ITransceiver, rebuilding the columns for that transceiver.
        /// </summary>
        private void cmbTransceivers_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                m_bFoundTransceiverAndSubscribed = false;
                if (m_TransceiversCombo.SelectedIndex > -1)
                {
                    // Get the selected reference frame
                    IDeviceReferenceFrame refframe = m_TransceiversCombo.SelectedItem as IDeviceReferenceFrame;
                    if(refframe != null)
                    {
                        // Get the associated device
                        IDevice device = m_DeviceProvider.GetDevice(refframe.GetUID() as DeviceUID);
                        if (device != null)
                        {

                            // Check its an instance of a transceiver
                            m_ITransceiver = device as ITransceiver;

                            if (m_ITransceiver != null)
                            {
                                m_bFoundTransceiverAndSubscribed = true;

                                SetColumnModels(m_ITransceiver);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Runs on the UI thread. It clears earlier rows, starts the worker and waits for up to 30
        /// seconds without holding the UI thread, so the progress repaints and a Close click can
        /// set the stop flag; Start and the combo stay disabled until the wait ends. It then either
        /// colours the spread cells or shows a failure dialog. On timeout neither happens and the
        /// event is not reset, but the transaction is still logged.
        /// </summary>
        private async void sbStart_Click(object sender, EventArgs e)
        {
            m_ProgressIndicator.Enabled = true;
            m_CloseButton.Enabled = true;
            sbStart.Enabled = false;
            m_TransceiversCombo.Enabled = false;
            m_PhaseCalTableModel.Rows.Clear();
            m_ProgressIndicator.Percent = 0.0;
            // Starts PhaseCalibrate on another thread. The wait below is what keeps this handler
            // from going on before the worker has filled the table model.
            SimpleThread.Start(PhaseCalibrate, true, true);
            // The timeout is 30000 ms. The wait runs on a pool thread and the rest of this handler
            // comes back to the UI thread, which meanwhile repaints and handles the Close click.
            bool bCompleted = await Task.Run(() => m_PhaseCalRetrievalCompleteEvent.WaitOne(30000, false));
            sbStart.Enabled = true;
            m_TransceiversCombo.Enabled = true;
            if (bCompleted)
            {
                // Resetting here stops the next Start click from returning at once on a stale
                // signal.
                m_PhaseCalRetrievalCompleteEvent.Reset();
                if (m_PhaseCalSuccessful)
                {
                    m_ProgressIndicator.Percent = 100;
                    for (int i = 0; i < m_PhaseCalTableModel.Rows.Count; i++)
                    {
                        for (int j = 0; j < m_PhaseCalTableModel.Rows[i].Cells.Count; j++)
                        {
                            // Only the spread cell is coloured. In a IxmebexOne row that is index
                            // NumberofElements, for example index 5 of the six-cell row. A value
                            // of 8.5 turns red, and 8 or less turns green.
                            if ((m_PhaseCalTableModel.Rows[i].Cells[j].Index == m_ITransceiver.GetCurrentSettings().NumberofElements) && (m_ITransceiver.GetCurrentSettings().ArrayType == TransducerType.IxmebexOne) && Double.Parse(m_PhaseCalTableModel.Rows[i].Cells[j].Data.ToString(), System.Globalization.CultureInfo.InvariantCulture) > 8)
                            {
                                m_PhaseCalTableModel.Rows[i].Cells[j].BackColor = Color.Red;
                                m_PhaseCalTableModel.Rows[i].Cells[j].ForeColor = Color.White;
                            }
                            else if ((m_PhaseCalTableModel.Rows[i].Cells[j].Index == m_ITransceiver.GetCurrentSettings().NumberofElements) && (m_ITransceiver.GetCurrentSettings().ArrayType == TransducerType.IxmebexOne) && Double.Parse(m_PhaseCalTableModel.Rows[i].Cells[j].Data.ToString(), System.Globalization.CultureInfo.InvariantCulture) <= 8)
                            {
                                m_PhaseCalTableModel.Rows[i].Cells[j].BackColor = Color.Green;
                                m_PhaseCalTableModel.Rows[i].Cells[j].ForeColor = Color.White;
                            }
                            else if (m_PhaseCalTableModel.Rows[i].Cells[j].Index == (m_ITransceiver.GetCurrentSettings().NumberofElements+1))
                            {
                                // For the other layouts the spread sits at NumberofElements + 1,
                                // for example index 8 for seven elements. Its stored double is
                                // printed with ToString and parsed back with the invariant culture
                                // before the test against 8.
                                if ((Double.Parse(m_PhaseCalTableModel.Rows[i].Cells[j].Data.ToString(), System.Globalization.CultureInfo.InvariantCulture) > 8))
                                {
                                    m_PhaseCalTableModel.Rows[i].Cells[j].BackColor = Color.Red;
                                    m_PhaseCalTableModel.Rows[i].Cells[j].ForeColor = Color.White;
                                }
                                else if ((Double.Parse(m_PhaseCalTableModel.Rows[i].Cells[j].Data.ToString(), System.Globalization.CultureInfo.InvariantCulture) <= 8))
                                {
                                    m_PhaseCalTableModel.Rows[i].Cells[j].BackColor = Color.Green;
                                    m_PhaseCalTableModel.Rows[i].Cells[j].ForeColor = Color.White;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Uses the message the worker recorded if there is one, such as the busy
                    // transceiver message, and otherwise the generic failure text.
                    MessageForm.ShowDialog(m_sFailedMessage != string.Empty ? m_sFailedMessage : @"The transceiver phase calibration has failed.", MessageBoxButtons.OK);
                }
            }
            // Runs whatever the outcome, including a timeout. It records the selected reference
            // frame's text against the action name.
            m_UserTransactionLog.LogUserTransaction("Transceiver phase calibration", (m_TransceiversCombo.SelectedItem as IReferenceFrame).ToString());

        }
        /// <summary>
        /// Handles the form's Load event. It does the same transceiver lookup as the combo handler
        /// for whatever is already selected, then calls Reset so Start is enabled only when there
        /// is a selection.
        /// </summary>
        private void FactoryCalibrationForm_Load(object sender, EventArgs e)
        {
            try
            {
                m_bFoundTransceiverAndSubscribed = false;
                if (m_TransceiversCombo.SelectedIndex > -1)
                {
                    // Get the selected reference frame
                    IDeviceReferenceFrame refframe = m_TransceiversCombo.SelectedItem as IDeviceReferenceFrame;
                    if(refframe != null)
                    {
                        // Get the associated device
                        IDevice device = m_DeviceProvider.GetDevice(refframe.GetUID() as DeviceUID);
                        if (device != null)
                        {
                            // Check its an instance of a transceiver
                            m_ITransceiver = device as ITransceiver;

                            if (m_ITransceiver != null)
                            {
                                m_bFoundTransceiverAndSubscribed = true;

                                SetColumnModels(m_ITransceiver);

                            }
                        }
                    }  
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            Reset();
        }

        /// <summary>
        /// Only raises the stop flag. The worker stops at its next check, after the device call in
        /// progress returns.
        /// </summary>
        private void m_CloseButton_MouseClick(object sender, MouseEventArgs e)
        {
            m_bStopPhaseCal = true;
        }
        #endregion


        #region Public Methods/Functions

        /// <summary>
        /// Reference frame manager "ReferenceFrameAdded" event handler
        /// </summary>        
        public void ReferenceFrameAddedHandler(object sender, IList<System.EventArgs> eaList)
        {
            try
            {
                // Events can arrive on other threads, so the handler posts itself back to the UI
                // thread and returns at once. Once it is on the UI thread it does nothing more.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameAddedHandler), new object[] { sender, eaList });
                    return;
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Reference frame manager "ReferenceFrameDeleted" event handler
        /// </summary>        
        public void ReferenceFrameDeletedHandler(object sender, IList<System.EventArgs> eaList)
        {
            try
            {
                // Same cross-thread marshaling as the added handler; on the UI thread no further
                // work is done.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameDeletedHandler), new object[] { sender, eaList });
                    return;
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Reference frame manager "ReferenceFrameChanged" event handler
        /// </summary>        
        public void ReferenceFrameChangedHandler(object sender, IList<System.EventArgs> eaList)
        {
            try
            {
                // Same cross-thread marshaling as the other reference frame handlers, with no
                // further work on the UI thread.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), new object[] { sender, eaList });
                    return;
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Subscribe - Subscribes to the reference frame manager changing
        /// </summary>
        public void Subscribe(IReferenceFrameManager RFM, IDeviceProvider DP, IUserTransactionLog log)
        {
            // These three must be stored before the form loads or a selection is made, because
            // those handlers look devices up through the device provider.
            m_ReferenceFrameManager = RFM;
            m_DeviceProvider = DP;
            m_UserTransactionLog = log;

            // Subscribe to the refrenece frame manager so we know when reference frames/devices change
            if (m_ReferenceFrameManager != null)
            {
                // Registers the three handlers with the manager. The 0 argument is passed the same
                // way for each of them.
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameAdded(new BaseSuperDelegate(ReferenceFrameAddedHandler), 0);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameDeleted(new BaseSuperDelegate(ReferenceFrameDeletedHandler), 0);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(new BaseSuperDelegate(ReferenceFrameChangedHandler), 0);
            }



            // Passes the manager on to the combo even when it is null.
            m_TransceiversCombo.Subscribe(m_ReferenceFrameManager);
        }

        /// <summary>
        /// Unsubscribe
        /// </summary>
        public override void UnSubscribe()
        {
            // Unsubscribe from reference frame manager events
            if (m_ReferenceFrameManager != null)
            {
                // Mirrors Subscribe, passing new delegates for the same handler methods.
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameAdded(new BaseSuperDelegate(ReferenceFrameAddedHandler));
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(new BaseSuperDelegate(ReferenceFrameDeletedHandler));
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(new BaseSuperDelegate(ReferenceFrameChangedHandler));
            }
            // Detaches the combo and then lets the base class release its own subscriptions.
            m_TransceiversCombo.UnSubscribe();
            base.UnSubscribe();
        }

        #endregion

        #region Designer

        private Ixmebex.UIControls.StandardGroupBox grpDataSet1;
        private Label lblTransceiver;
        private TransceiversComboControl m_TransceiversCombo;
        private StandardGroupBox grpProgress;
        private ProgressIndicator m_ProgressIndicator;
        private StandardButton sbStart;
        private StandardLabel standardLabel1;
        /// <summary>
        /// Tied in InitializeComponent to m_PhaseCalColumnModel for headings and
        /// m_PhaseCalTableModel for rows, so the worker's row builders and SetColumnModels change
        /// what this grid shows.
        /// </summary>
        private Table m_PhaseCalXPTable;
        private ColumnModel m_PhaseCalColumnModel;
        private TableModel m_PhaseCalTableModel;

        /// <summary>
        /// Private function to initialise GUI components
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PhaseCalibrationForm));
            this.grpDataSet1 = new StandardGroupBox();
            this.m_PhaseCalXPTable = new XPTable.Models.Table();
            this.m_PhaseCalColumnModel = new XPTable.Models.ColumnModel();
            this.m_PhaseCalTableModel = new XPTable.Models.TableModel();
            this.lblTransceiver = new System.Windows.Forms.Label();
            this.m_TransceiversCombo = new Ixmebex.UIControls.TransceiversComboControl();
            this.grpProgress = new Ixmebex.UIControls.StandardGroupBox();
            this.m_ProgressIndicator = new Ixmebex.UIControls.ProgressIndicator();
            this.sbStart = new Ixmebex.UIControls.StandardButton();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.grpDataSet1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PhaseCalXPTable)).BeginInit();
            this.grpProgress.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_PrintButton
            // 
            this.m_PrintButton.Location = new System.Drawing.Point(1201, 759);
            this.m_PrintButton.TabIndex = 6;
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Location = new System.Drawing.Point(1283, 759);
            this.m_CloseButton.TabIndex = 7;
            this.m_CloseButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.m_CloseButton_MouseClick);
            // 
            // grpDataSet1
            // 
            this.grpDataSet1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.grpDataSet1.Controls.Add(this.m_PhaseCalXPTable);
            this.grpDataSet1.Location = new System.Drawing.Point(12, 96);
            this.grpDataSet1.Name = "grpDataSet1";
            this.grpDataSet1.Size = new System.Drawing.Size(1349, 600);
            this.grpDataSet1.TabIndex = 2;
            this.grpDataSet1.TabStop = false;
            this.grpDataSet1.Text = "Transceiver Phase Calibration Data Set";
            // 
            // m_PhaseCalXPTable
            // 
            this.m_PhaseCalXPTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_PhaseCalXPTable.BackColor = System.Drawing.Color.Black;
            this.m_PhaseCalXPTable.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_PhaseCalXPTable.ColumnModel = this.m_PhaseCalColumnModel;
            this.m_PhaseCalXPTable.ColumnResizing = false;
            this.m_PhaseCalXPTable.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_PhaseCalXPTable.FullRowSelect = true;
            this.m_PhaseCalXPTable.GridColor = System.Drawing.Color.DarkGray;
            this.m_PhaseCalXPTable.GridLines = XPTable.Models.GridLines.Both;
            this.m_PhaseCalXPTable.GridLineStyle = XPTable.Models.GridLineStyle.Dot;
            this.m_PhaseCalXPTable.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_PhaseCalXPTable.ImageList = null;
            this.m_PhaseCalXPTable.Location = new System.Drawing.Point(6, 19);
            this.m_PhaseCalXPTable.MultiSelect = true;
            this.m_PhaseCalXPTable.Name = "m_PhaseCalXPTable";
            this.m_PhaseCalXPTable.NoItemsText = "";
            this.m_PhaseCalXPTable.Size = new System.Drawing.Size(1337, 575);
            this.m_PhaseCalXPTable.TabIndex = 0;
            this.m_PhaseCalXPTable.TableModel = this.m_PhaseCalTableModel;
            this.m_PhaseCalXPTable.Text = "table1";
            // 
            // lblTransceiver
            // 
            this.lblTransceiver.AutoSize = true;
            this.lblTransceiver.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblTransceiver.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblTransceiver.Location = new System.Drawing.Point(14, 18);
            this.lblTransceiver.Name = "lblTransceiver";
            this.lblTransceiver.Size = new System.Drawing.Size(70, 15);
            this.lblTransceiver.TabIndex = 1;
            this.lblTransceiver.Text = "Transceiver";
            // 
            // m_TransceiversCombo
            // 
            this.m_TransceiversCombo.Location = new System.Drawing.Point(93, 12);
            this.m_TransceiversCombo.Name = "m_TransceiversCombo";
            this.m_TransceiversCombo.Size = new System.Drawing.Size(201, 28);
            this.m_TransceiversCombo.TabIndex = 0;
            this.m_TransceiversCombo.SelectedIndexChanged += new System.EventHandler(this.cmbTransceivers_SelectedIndexChanged);
            // 
            // grpProgress
            // 
            this.grpProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpProgress.Controls.Add(this.m_ProgressIndicator);
            this.grpProgress.Location = new System.Drawing.Point(12, 702);
            this.grpProgress.Name = "grpProgress";
            this.grpProgress.Size = new System.Drawing.Size(1349, 53);
            this.grpProgress.TabIndex = 2;
            this.grpProgress.TabStop = false;
            this.grpProgress.Text = "Progress";
            // 
            // m_ProgressIndicator
            // 
            this.m_ProgressIndicator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ProgressIndicator.BackColor = System.Drawing.Color.Black;
            this.m_ProgressIndicator.BorderColor = System.Drawing.Color.SteelBlue;
            this.m_ProgressIndicator.BorderEnabled = false;
            this.m_ProgressIndicator.Critical = false;
            this.m_ProgressIndicator.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ProgressIndicator.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ProgressIndicator.Location = new System.Drawing.Point(10, 16);
            this.m_ProgressIndicator.Margin = new System.Windows.Forms.Padding(0);
            this.m_ProgressIndicator.Name = "m_ProgressIndicator";
            this.m_ProgressIndicator.Overriden = false;
            this.m_ProgressIndicator.Padding = new System.Windows.Forms.Padding(3);
            this.m_ProgressIndicator.Percent = 0;
            this.m_ProgressIndicator.Size = new System.Drawing.Size(1329, 27);
            this.m_ProgressIndicator.TabIndex = 2;
            // 
            // sbStart
            // 
            this.sbStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.sbStart.BackColor = System.Drawing.Color.Transparent;
            this.sbStart.BorderWidth = 2;
            this.sbStart.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.sbStart.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.sbStart.Checked = false;
            this.sbStart.DialogResult = System.Windows.Forms.DialogResult.None;
            this.sbStart.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.sbStart.ForeColor = System.Drawing.Color.SteelBlue;
            this.sbStart.HideImageWhenDisabled = false;
            this.sbStart.HorizontalImageOverlapWithText = 0;
            this.sbStart.Image = null;
            this.sbStart.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbStart.InsideBorderMargin = 2;
            this.sbStart.Label = "Start";
            this.sbStart.Location = new System.Drawing.Point(10, 759);
            this.sbStart.Margin = new System.Windows.Forms.Padding(1);
            this.sbStart.Name = "sbStart";
            this.sbStart.PressShift = 2;
            this.sbStart.Size = new System.Drawing.Size(80, 60);
            this.sbStart.TabIndex = 3;
            this.sbStart.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbStart.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.sbStart.Toggle = false;
            this.sbStart.UseButtonPressedBorderColour = true;
            this.sbStart.VerticalTextShift = 0;
            this.sbStart.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.sbStart_Click);
            // 
            // standardLabel1
            // 
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(14, 43);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(627, 50);
            this.standardLabel1.TabIndex = 0;
            this.standardLabel1.Text = resources.GetString("standardLabel1.Text");
            // 
            // PhaseCalibrationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1373, 824);
            this.Controls.Add(this.sbStart);
            this.Controls.Add(this.grpProgress);
            this.Controls.Add(this.standardLabel1);
            this.Controls.Add(this.m_TransceiversCombo);
            this.Controls.Add(this.lblTransceiver);
            this.Controls.Add(this.grpDataSet1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Location = new System.Drawing.Point(0, 0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(547, 430);
            this.Name = "PhaseCalibrationForm";
            this.Text = "Transceiver Phase Calibration Tool";
            this.Load += new System.EventHandler(this.FactoryCalibrationForm_Load);
            this.Controls.SetChildIndex(this.grpDataSet1, 0);
            this.Controls.SetChildIndex(this.lblTransceiver, 0);
            this.Controls.SetChildIndex(this.m_TransceiversCombo, 0);
            this.Controls.SetChildIndex(this.standardLabel1, 0);
            this.Controls.SetChildIndex(this.grpProgress, 0);
            this.Controls.SetChildIndex(this.sbStart, 0);
            this.Controls.SetChildIndex(this.m_PrintButton, 0);
            this.Controls.SetChildIndex(this.m_CloseButton, 0);
            this.grpDataSet1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_PhaseCalXPTable)).EndInit();
            this.grpProgress.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
