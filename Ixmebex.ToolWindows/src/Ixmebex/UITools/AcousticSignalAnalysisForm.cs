/*
 * Shows one acoustic reply at a time, for the transceiver and transponder chosen in two combo
 * boxes. Subscribe must run first: it stores the services, creates the
 * AcousticSignalAnalysisBusiness object and wires the combos, and the selection handlers then
 * reconfigure that object and resubscribe it. Each RangeReplyObs event is moved onto the UI thread
 * and filtered to the selected pair. The matching reply then feeds two XPTable tables, the
 * hemisphere and elevation gauge, and three 13-trace Iocomp plots of I, Q and envelope per receive
 * channel. UnSubscribe turns the multifix modes off again and detaches the handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ixmebex.NTracker;
using Ixmebex.Scheduler;
using Ixmebex.Observations;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UIControls;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.UI.Helpers;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using System.Windows.Forms;
using Ixmebex.NReferenceFrame;
using Ixmebex.Colours;
using Iocomp.Instrumentation.Plotting;
using Iocomp.Types;
using Iocomp.Classes;
using Ixmebex.UIControls.Properties;

namespace Ixmebex.UITools
{
    public partial class AcousticSignalAnalysisForm : PrintableForm
    {
        // Services
        IReferenceFrameManager m_ReferenceFrameManager;
        /// <summary>
        /// Services handed in by Subscribe; they stay null until then, so the selection handlers
        /// and PopulateControls depend on Subscribe having run.
        /// </summary>
        ITracker m_Tracker;
        IScheduler m_Scheduler;
        IDeviceProvider m_DeviceProvider;

        /// <summary>
        /// Created in Subscribe and owned by this form; the selection handlers switch its
        /// transceiver, beacon and multifix modes, and its RangeReplyObs event drives every display
        /// update.
        /// </summary>
        AcousticSignalAnalysisBusiness m_AnalysisTool;
        /// <summary>
        /// Number of replies shown since the transponder selection last changed;
        /// UpdateDataListViewItems increments it and the transponder handler resets it to zero.
        /// </summary>
        private int m_nObsCount;
        /// <summary>
        /// Quality threshold shared by the hemisphere samples and the mean sample: a QB or QJ sum
        /// strictly below 0.025 is passed as true, so 0.024 counts and 0.025 does not.
        /// </summary>
        private static double QBSUM_LIMIT = 0.025;    // accept
        /// <summary>
        /// Channel count of the last plotted reply; starts at 0, so the first reply with phase data
        /// always sets legend visibility.
        /// </summary>
        private int m_NumberOfChannels;

        /// <summary>
        /// Plot colours that InitialisePlotControl applies before the colour scheme is reapplied
        /// over them.
        /// </summary>
        private Color cColPlotBackground = Color.White;
        private Color cColPlotText = Color.Black;
        private Color cColPlotGrid = Color.DarkGray;
        /// <summary>
        /// Channel colours in channel order: A is trace index 0 and M is index 12, used for both
        /// the legend panels and the plot traces.
        /// </summary>
        private Color cColChannelA = Color.Blue;
        private Color cColChannelB = Color.DarkGreen;
        private Color cColChannelC = Color.DarkCyan;
        private Color cColChannelD = Color.Magenta;
        private Color cColChannelE = Color.Gold;
        private Color cColChannelF = Color.Orange;
        private Color cColChannelG = Color.LawnGreen;
        private Color cColChannelH = Color.Indigo;
        private Color cColChannelI = Color.Red;
        private Color cColChannelJ = Color.Wheat;
        private Color cColChannelK = Color.CornflowerBlue;
        private Color cColChannelL = Color.DarkRed;
        private Color cColChannelM = Color.MediumPurple;
        /// <summary>
        /// True when the last SetTcvrMultifixMode call from a selection handler passed true as its
        /// second argument, which follows whether the selected beacon has SmsTrackingEnabled.
        /// </summary>
        private bool m_bIsDiagnosticEnabled;

        /// <summary>
        /// Signature matches PopulateControls so that a range event raised off the UI thread can be
        /// queued to it through BeginInvoke.
        /// </summary>
        private delegate void ReceiveRangeObservation_UIDelegate(Ixmebex.DeviceManager.Interface.DeviceObservationEventArgs ea);

        /// <summary>
        /// Builds the designer controls and then replaces their preset traces, colours and table
        /// rows; no services exist yet, so nothing is subscribed here.
        /// </summary>
        public AcousticSignalAnalysisForm()
        {
            InitializeComponent();

            // A failure while building the plots or tables is logged and the form is still
            // created, with whatever controls were set up before the failure.
            try
            {
                InitialiseControls();
            }
            catch (Exception caught)
            {
                Ixmebex.Helpers.WindowsEvent.Log(caught);
            }

            // Runs after InitialiseControls, because InitialisePlotControl paints plot backgrounds
            // white and this call puts the scheme colours back over them.
            SettingDayTimeColorsChanged();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Applies the current colour scheme to the combos and the three plots; each selection
        /// handler calls it after InitialiseControls for the same reason the constructor does.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();

            UACHelper.SetProteusComboColours(Controls, Settings.Default.ColourScheme);

            //Graphs
            m_PlotRealPhase.BackColor = ApplicationColours.Scheme.MainBackColor;
            m_PlotRealPhase.ForeColor = ApplicationColours.Scheme.ForeColor;
            m_PlotRealPhase.DefaultGridLineColor = ApplicationColours.Scheme.GridColor;
            m_PlotRealPhase.Border.Style = BorderStyleControl.None;
            for (int i = 0; i < m_PlotRealPhase.Legends.Count; i++)
            {
                m_PlotRealPhase.Legends[0].ForeColor = ApplicationColours.Scheme.ForeColor;
            }
            for (int i = 0; i < m_PlotRealPhase.XAxes.Count; i++)
            {
                m_PlotRealPhase.XAxes[0].Color = ApplicationColours.Scheme.ForeColor;
                m_PlotRealPhase.XAxes[0].GridLines.Color = ApplicationColours.Scheme.GridColor;
            }
            for (int i = 0; i < m_PlotRealPhase.YAxes.Count; i++)
            {
                m_PlotRealPhase.YAxes[0].Color = ApplicationColours.Scheme.ForeColor;
                m_PlotRealPhase.YAxes[0].GridLines.Color = ApplicationColours.Scheme.GridColor;
            }

            m_PlotImaginary.BackColor = ApplicationColours.Scheme.MainBackColor;
            m_PlotImaginary.ForeColor = ApplicationColours.Scheme.ForeColor;
            m_PlotImaginary.DefaultGridLineColor = ApplicationColours.Scheme.GridColor;
            m_PlotImaginary.Border.Style = BorderStyleControl.None;
            for (int i = 0; i < m_PlotImaginary.Legends.Count; i++)
            {
                m_PlotImaginary.Legends[0].ForeColor = ApplicationColours.Scheme.ForeColor;
            }
            for (int i = 0; i < m_PlotImaginary.XAxes.Count; i++)
            {
                m_PlotImaginary.XAxes[0].Color = ApplicationColours.Scheme.ForeColor;
                m_PlotImaginary.XAxes[0].GridLines.Color = ApplicationColours.Scheme.GridColor;
            }
            for (int i = 0; i < m_PlotImaginary.YAxes.Count; i++)
            {
                m_PlotImaginary.YAxes[0].Color = ApplicationColours.Scheme.ForeColor;
                m_PlotImaginary.YAxes[0].GridLines.Color = ApplicationColours.Scheme.GridColor;
            }

            m_PlotEnvelope.BackColor = ApplicationColours.Scheme.MainBackColor;
            m_PlotEnvelope.ForeColor = ApplicationColours.Scheme.ForeColor;
            m_PlotEnvelope.DefaultGridLineColor = ApplicationColours.Scheme.GridColor;
            m_PlotEnvelope.Border.Style = BorderStyleControl.None;
            for (int i = 0; i < m_PlotEnvelope.Legends.Count; i++)
            {
                m_PlotEnvelope.Legends[0].ForeColor = ApplicationColours.Scheme.ForeColor;
            }
            for (int i = 0; i < m_PlotEnvelope.XAxes.Count; i++)
            {
                m_PlotEnvelope.XAxes[0].Color = ApplicationColours.Scheme.ForeColor;
                m_PlotEnvelope.XAxes[0].GridLines.Color = ApplicationColours.Scheme.GridColor;
            }
            for (int i = 0; i < m_PlotEnvelope.YAxes.Count; i++)
            {
                m_PlotEnvelope.YAxes[0].Color = ApplicationColours.Scheme.ForeColor;
                m_PlotEnvelope.YAxes[0].GridLines.Color = ApplicationColours.Scheme.GridColor;
            }

            // Forces a repaint so that the new colours show at once.
            this.Invalidate();
        }

        /// <summary>
        /// Moves the analysis object to the newly selected transceiver, keeping any selected
        /// transponder, and then resets every display.
        /// </summary>
        private void cmbTransceivers_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Nothing is reconfigured when the selection is cleared, but the displays below are
            // still reset.
            if (cmbTransceivers.SelectedIndex > -1)
            {
                var deviceReferenceFrame = (IDeviceReferenceFrame)cmbTransceivers.SelectedItem;
                if (deviceReferenceFrame != null)
                {
                    // The combo item is a reference frame; its UID is used to fetch the
                    // transceiver device from the device provider.
                    var tcvr = (ITransceiver)m_DeviceProvider.GetDevice(deviceReferenceFrame.GetUID() as DeviceUID);

                    // Before Subscribe has run, or if the UID does not resolve to a transceiver,
                    // the analysis object keeps its previous transceiver.
                    if ((m_AnalysisTool != null) && (tcvr != null))
                    {
                        IBeacon beacon = null;
                        // A transponder may not be selected yet; in that case beacon stays null
                        // and bIsSMS below is false.
                        if (cmbTransponders.SelectedItem != null) beacon = m_DeviceProvider.GetDevice((DeviceUID)cmbTransponders.SelectedItem.GetUID()) as IBeacon;

                        if (beacon != null) m_ReferenceFrameManager.GetReferenceFrame(beacon.GetDeviceInstanceUID());

                        // True only for a resolved beacon whose current settings have
                        // SmsTrackingEnabled.
                        var bIsSMS = beacon != null && beacon.GetCurrentSettings().SmsTrackingEnabled;

                        // The steps run in a fixed order: stop observations, turn both multifix
                        // modes off on the old transceiver, switch transceiver, turn them back on,
                        // then resubscribe. The off call passes true whenever either the new
                        // beacon or the previous state needs it.
                        m_AnalysisTool.UnSubscribeToObservations();
                        m_AnalysisTool.SetTcvrMultifixMode(false, bIsSMS || m_bIsDiagnosticEnabled);
                        m_AnalysisTool.SetBeaconMultifixMode(false);
                        // Switching while multifix is off means the new transceiver is only
                        // configured by the calls that follow.
                        m_AnalysisTool.Transceiver = tcvr;
                        // Multifix is turned back on using only the new beacon's SMS setting; the
                        // previous diagnostic state is not carried over.
                        m_AnalysisTool.SetTcvrMultifixMode(true, bIsSMS);
                        m_AnalysisTool.SetBeaconMultifixMode(true);

                        // Observations resume only if a transponder is selected; otherwise the
                        // form stays unsubscribed until one is picked.
                        if (cmbTransponders.SelectedItem != null)
                        {
                            m_AnalysisTool.SubscribeToObservations(cmbTransponders.SelectedItem.GetUID());
                        }

                        // Records what was just passed, so that the transponder handler can tell
                        // whether a later change needs a transceiver mode switch.
                        m_bIsDiagnosticEnabled = bIsSMS;
                    }
                }
            }

            // Selecting anything clears all plots, tables and the hemisphere so that data from the
            // old pair is not shown.
            InitialiseControls();
            SettingDayTimeColorsChanged();
        }

        /// <summary>
        /// Points the analysis object at a new transponder, or stops observations when the
        /// selection is cleared, and then resets the displays.
        /// </summary>
        private void cmbTransponders_SelectedTransponderChanged(IReferenceFrame transponderRF)
        {
            // The Count row restarts from 1 with the first reply from the new transponder.
            m_nObsCount = 0;
            // A cleared selection only unsubscribes; BeaconUID keeps its old value.
            if (transponderRF == null)
            {
                m_AnalysisTool.UnSubscribeToObservations();
            }
            else
            {
                var beacon = m_DeviceProvider.GetDevice((DeviceUID)transponderRF.GetUID()) as IBeacon;
                if (beacon != null) m_ReferenceFrameManager.GetReferenceFrame(beacon.GetDeviceInstanceUID());

                // A beacon that does not resolve counts as not SMS.
                bool bIsSMS = beacon != null && beacon.GetCurrentSettings().SmsTrackingEnabled;

                // The transceiver's multifix mode is only touched when the SMS state changes, for
                // example from a non-SMS beacon to an SMS one, and m_bIsDiagnosticEnabled is
                // updated to match; when the state is unchanged these calls are skipped.
                if (!m_bIsDiagnosticEnabled & bIsSMS)
                {
                    m_AnalysisTool.SetTcvrMultifixMode(true, true);
                    m_bIsDiagnosticEnabled = true;
                }
                else if (m_bIsDiagnosticEnabled && !bIsSMS)
                {
                    // Leaving SMS turns transceiver multifix off with true as the second argument,
                    // then clears the flag.
                    m_AnalysisTool.SetTcvrMultifixMode(false, true);
                    m_bIsDiagnosticEnabled = false;
                }

                // The beacon multifix mode is cycled off and on around the BeaconUID change so
                // that it is reapplied to the new beacon.
                m_AnalysisTool.SetBeaconMultifixMode(false);
                // PopulateControls reads this BeaconUID to decide which node in a reply to
                // display.
                m_AnalysisTool.BeaconUID = transponderRF.GetUID();
                m_AnalysisTool.SetBeaconMultifixMode(true);
                // Resumes observations dropped by a cleared selection, once a transceiver is set.
                if (m_AnalysisTool.Transceiver != null) m_AnalysisTool.SubscribeToObservations(transponderRF.GetUID());
            }

            // As in the transceiver handler, every display is reset and the colour scheme
            // reapplied.
            InitialiseControls();
            SettingDayTimeColorsChanged();
        }

        /// <summary>
        /// Handler attached to RangeReplyObs in Subscribe; it may be called off the UI thread, so
        /// it forwards the event to PopulateControls on the form's thread.
        /// </summary>
        public void m_AnalysisTool_RangeReplyObs(Ixmebex.DeviceManager.Interface.DeviceObservationEventArgs ea)
        {
            try
            {
                // From another thread the call is queued with BeginInvoke and returns at once; on
                // the UI thread PopulateControls runs straight away.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new ReceiveRangeObservation_UIDelegate(PopulateControls), new object[] { ea });
                }
                else
                {
                    PopulateControls(ea);
                }
            }
            catch (Exception caught)
            {
                Ixmebex.Helpers.WindowsEvent.Log(caught);
            }
        }

        /// <summary>
        /// Returns every display to its empty state: legend colours, fresh 13-trace plots with
        /// default axis ranges, blank table rows and an empty hemisphere at 0 elevation.
        /// </summary>
        private void InitialiseControls()
        {
            // Legend squares take the same colours as traces 0 to 12, replacing the colours set in
            // the designer.
            pnlChannelA.BackColor = cColChannelA;
            pnlChannelB.BackColor = cColChannelB;
            pnlChannelC.BackColor = cColChannelC;
            pnlChannelD.BackColor = cColChannelD;
            pnlChannelE.BackColor = cColChannelE;
            pnlChannelF.BackColor = cColChannelF;
            pnlChannelG.BackColor = cColChannelG;
            pnlChannelH.BackColor = cColChannelH;
            pnlChannelI.BackColor = cColChannelI;
            pnlChannelJ.BackColor = cColChannelJ;
            pnlChannelK.BackColor = cColChannelK;
            pnlChannelL.BackColor = cColChannelL;
            pnlChannelM.BackColor = cColChannelM;    

            // Each call clears the plot's channels and adds 13 new traces, so any data already
            // plotted is dropped.
            InitialisePlotControl(m_PlotRealPhase);
            InitialisePlotControl(m_PlotImaginary);
            InitialisePlotControl(m_PlotEnvelope);

            m_PlotRealPhase.YAxes[0].Min = -2000.0;
            m_PlotRealPhase.YAxes[0].Span = 4000;
            m_PlotRealPhase.XAxes[0].Min = 0.0;
            m_PlotRealPhase.XAxes[0].Span = 8.0;

            m_PlotImaginary.YAxes[0].Min = -2000.0;
            m_PlotImaginary.YAxes[0].Span = 4000;
            m_PlotImaginary.XAxes[0].Min = 0.0;
            m_PlotImaginary.XAxes[0].Span = 8.0;

            m_PlotEnvelope.YAxes[0].Min = 0.0;
            m_PlotEnvelope.YAxes[0].Span = 2048;
            m_PlotEnvelope.XAxes[0].Min = 0.0;
            m_PlotEnvelope.XAxes[0].Span = 8.0;

            // Rebuilds both tables with empty values; UpdateDataListViewItems relies on the row
            // order set there.
            InitialiseDataListViews();

            // Clears the multifix markers and returns the elevation gauge to 0.
            m_CombinedElevationHemisphere.HemisphereDisplay.EraseSamples();
            m_CombinedElevationHemisphere.ElevationDisplay.Elevation = 0;
        }

        /// <summary>
        /// Resets one Iocomp plot to 13 non-editable XY traces coloured A to M, with a single X and
        /// a single Y axis styled for this form.
        /// </summary>
        private void InitialisePlotControl(Iocomp.Instrumentation.Plotting.Plot plotCtrl)
        {
            plotCtrl.BackColor = cColPlotBackground;

            // Clearing the channels also removes the single trace created in the designer, so
            // afterwards the plot holds exactly the 13 traces added below.
            plotCtrl.Channels.Clear();
            plotCtrl.Labels.Clear();
            plotCtrl.Legends.Clear();
            // The plot is disabled and its data view, axes and traces are made non-editable, so
            // the user cannot change the display.
            plotCtrl.Enabled = false;

            plotCtrl.DataViews[0].UserCanEdit = false;

            plotCtrl.XAxes[0].Color = cColPlotText;
            plotCtrl.XAxes[0].GridLines.Color = cColPlotGrid;
            plotCtrl.XAxes[0].GridLines.Major.Style = PlotPenStyle.Normal;
            plotCtrl.XAxes[0].GridLines.Minor.Style = PlotPenStyle.Normal;
            // The X axis shows one minor grid line between major ticks; the Y axis below has no
            // minor lines.
            plotCtrl.XAxes[0].GridLines.Minor.Visible = true;
            ((ScaleGeneratorAuto)((ScaleDisplay)plotCtrl.XAxes[0].ScaleDisplay).GeneratorAuto).MinorCount = 1;
            plotCtrl.XAxes[0].ScaleDisplay.Margin = 0;
            plotCtrl.XAxes[0].TextFormatting.Precision = 0;
            plotCtrl.XAxes[0].UserCanEdit = false;

            plotCtrl.YAxes[0].Color = cColPlotText;
            plotCtrl.YAxes[0].GridLines.Color = cColPlotGrid;
            plotCtrl.YAxes[0].GridLines.Major.Style = PlotPenStyle.Normal;
            ((ScaleGeneratorAuto)((ScaleDisplay)plotCtrl.YAxes[0].ScaleDisplay).GeneratorAuto).MinorCount = 0;
            plotCtrl.YAxes[0].ScaleDisplay.Margin = 0;
            plotCtrl.YAxes[0].TextFormatting.Precision = 0;
            plotCtrl.YAxes[0].UserCanEdit = false;

            // Trace index equals channel index, so PlotPhaseData may use Channels[n] for n from 0
            // to 12 only; a reply with more than 13 channels has no trace to draw its extra
            // channels on.
            for (int iChannel = 0; iChannel < 13; iChannel++)
            {
                PlotChannelTraceXY channel = new PlotChannelTraceXY();
                // Each index takes its channel colour; traces 0 to 3 keep the default markers and
                // traces 4 to 12 are drawn with no markers.
                switch (iChannel)
                {
                    case 0:
                        channel.Color = cColChannelA;
                        break;
                    case 1:
                        channel.Color = cColChannelB;
                        break;
                    case 2:
                        channel.Color = cColChannelC;
                        break;
                    case 3:
                        channel.Color = cColChannelD;
                        break;

                    case 4:
                        channel.Color = cColChannelE;
                        channel.Markers.Style = PlotMarkerStyle.None;
                        break;
                    case 5:
                        channel.Color = cColChannelF;
                        channel.Markers.Style = PlotMarkerStyle.None;
                        break;
                    case 6:
                        channel.Color = cColChannelG;
                        channel.Markers.Style = PlotMarkerStyle.None;
                        break;
                    case 7:
                        channel.Color = cColChannelH;
                        channel.Markers.Style = PlotMarkerStyle.None;
                        break;
                    case 8:
                        channel.Color = cColChannelI;
                        channel.Markers.Style = PlotMarkerStyle.None;
                        break;
                    case 9:
                        channel.Color = cColChannelJ;
                        channel.Markers.Style = PlotMarkerStyle.None;
                        break;
                    case 10:
                        channel.Color = cColChannelK;
                        channel.Markers.Style = PlotMarkerStyle.None;
                        break;
                    case 11:
                        channel.Color = cColChannelL;
                        channel.Markers.Style = PlotMarkerStyle.None;
                        break;
                    case 12:
                        channel.Color = cColChannelM;
                        channel.Markers.Style = PlotMarkerStyle.None;
                        break; 
               
                //Do not allow context menu on channel
                }
                // Settings shared by every trace: no context menu, 2-pixel markers, a visible
                // line, no editing and no legend entry, since the coloured panels act as the
                // legend.
                channel.ContextMenuEnabled = false;
                channel.Markers.Size = 2;
                channel.Trace.Visible = true;
                channel.UserCanEdit = false;
                channel.VisibleInLegend = false;

                // Traces are added in index order, which is the order PlotPhaseData writes into.
                plotCtrl.Channels.Add(channel);
            }
        }

        /// <summary>
        /// Clears both table models and refills them with labelled rows whose values are blank.
        /// </summary>
        private void InitialiseDataListViews()
        {
            // Clearing first keeps repeated calls from stacking duplicate rows.
            this.tableModel1.Rows.Clear();
            this.tableModel2.Rows.Clear();
            
            // The first table gets 11 rows, indices 0 to 10; UpdateDataListViewItems writes by
            // these fixed indices, so adding or reordering a row here means changing the indices
            // there as well.
            AddFullRowToTable(this.tbDataOne, "Receiver");
            AddFullRowToTable(this.tbDataOne, "Travel time");
            AddFullRowToTable(this.tbDataOne, "TAT");
            AddFullRowToTable(this.tbDataOne, "Range");
            AddFullRowToTable(this.tbDataOne, "Mean L");
            AddFullRowToTable(this.tbDataOne, "Mean M");
            AddFullRowToTable(this.tbDataOne, "Mean N");
            AddFullRowToTable(this.tbDataOne, "Signal");
            AddFullRowToTable(this.tbDataOne, "SNR");
            AddFullRowToTable(this.tbDataOne, "Rx Freq");
            AddFullRowToTable(this.tbDataOne, "Count");

            // The second table gets 12 rows: the mean QJ sum at 0, the eight QB sums at 1 to 8,
            // and Jx, Jy, Jz at 9 to 11.
            AddFullRowToTable(this.tbDataTwo, "QJSum mean");
            AddFullRowToTable(this.tbDataTwo, "QJSum 1");
            AddFullRowToTable(this.tbDataTwo, "QJSum 2");
            AddFullRowToTable(this.tbDataTwo, "QJSum 3");
            AddFullRowToTable(this.tbDataTwo, "QJSum 4");
            AddFullRowToTable(this.tbDataTwo, "QJSum 5");
            AddFullRowToTable(this.tbDataTwo, "QJSum 6");
            AddFullRowToTable(this.tbDataTwo, "QJSum 7");
            AddFullRowToTable(this.tbDataTwo, "QJSum 8");
            AddFullRowToTable(this.tbDataTwo, "Jx");
            AddFullRowToTable(this.tbDataTwo, "Jy");
            AddFullRowToTable(this.tbDataTwo, "Jz");
        }

        /// <summary>
        /// Appends a non-editable row of a label and an empty value cell to the model behind the
        /// given table.
        /// </summary>
        private void AddFullRowToTable(XPTable.Models.Table table, string description)
        {
            XPTable.Models.Row row = new XPTable.Models.Row();
            XPTable.Models.Cell cellDescription = new XPTable.Models.Cell();
            XPTable.Models.Cell cellValue = new XPTable.Models.Cell();

            //Cell: Description
            cellDescription.Editable = false;
            cellDescription.Text = description;

            //Cell: Value
            cellValue.Editable = false;

            cellValue.Text = "";

            //Add to the row
            row.Cells.AddRange(new XPTable.Models.Cell[] { cellDescription, cellValue });

            // The model is chosen by comparing table references; any table other than tbDataOne or
            // tbDataTwo gets no row.
            if (table == this.tbDataOne) this.tableModel1.Rows.Add(row);
            else if (table == this.tbDataTwo) this.tableModel2.Rows.Add(row);
        }

        /// <summary>
        /// Finds the first valid reply in the event that comes from the selected transceiver and
        /// contains the selected beacon, then updates all displays from it.
        /// </summary>
        private void PopulateControls(Ixmebex.DeviceManager.Interface.DeviceObservationEventArgs ea)
        {
            PositionXYZ oLMN = null;
            PositionXYZ[] oMultiLMN = null;

            bool bUpdate = false;
            
            try
            {
                // An event can carry several observations; only range observations are examined,
                // and other item types are skipped.
                foreach (IDataItem obs in ea.DeviceObservations)
                {
                    // Replies that are not USBLRangeObs give null here and match neither branch
                    // below.
                    var reply = obs as USBLRangeObs;
                    if (reply != null && reply.Valid == true)
                    {
                        // Replies from any transceiver other than the selected one are skipped, as
                        // is every reply when no transceiver is set.
                        var currTcvr = m_AnalysisTool.Transceiver as IDevice;
                        if (currTcvr == null || reply.SourceUID != currTcvr.UID)
                            continue;

                        // Nodes are the devices taking part in the range; a reply without a node
                        // list is skipped.
                        List<INode> oNodes = reply.Range.Nodes;
                        if (oNodes == null)
                            continue;

                        foreach (var node in oNodes)
                        {
                            // The beacon reference frame is looked up again for each node, so a
                            // BeaconUID change between events is picked up at once.
                            var currBeacon = m_ReferenceFrameManager.GetReferenceFrame(m_AnalysisTool.BeaconUID) as IDeviceReferenceFrame;
                            if (currBeacon != null && node.NodeID == currBeacon.GetUID() as DeviceUID)
                            {
                                // Both LMN results come from the analysis object; oLMN may come
                                // back null, and the table and elevation gauge then show no
                                // bearing.
                                m_AnalysisTool.CalculateLMN(reply, out oLMN);
                                m_AnalysisTool.CalculateMultifixLMN(reply, out oMultiLMN);
                                // Table, hemisphere, elevation and phase plots are all updated
                                // from the same reply, so every display shows the same
                                // observation.
                                UpdateDataListViewItems(reply, oLMN);
                                UpdateHemispherePlot(reply, oMultiLMN, oLMN);
                                UpdateElevationPlot(reply, oLMN);

                                PlotPhaseData(reply);

                                bUpdate = true;
                                // Only one node per reply is shown, and the break after the node
                                // loop also ends the scan of the event, so later observations in
                                // the same event are not displayed.
                                break;
                            }
                        }

                        // If no node matched the beacon, the next observation in the event is
                        // tried.
                        if (bUpdate == false)
                            continue;
                        break;            
                    }
                    else if (reply != null && reply.Valid == false)
                    {
                        // An invalid reply with a valid timestamp blanks every display; one whose
                        // timestamp is also invalid leaves the displays unchanged.
                        if (reply.TimeStamp.IsValid == true) ClearAll();
                    }
                }
            }
            catch (Exception caught)
            {
                Ixmebex.Helpers.WindowsEvent.Log(caught);
            }            
        }

        /// <summary>
        /// Writes the reply's timing, range, bearing cosines, signal figures and quality sums into
        /// the two tables by fixed row index.
        /// </summary>
        private void UpdateDataListViewItems(USBLRangeObs obs, PositionXYZ oLMN)
        {
            // Counts every displayed reply, including this one, so the first reply after a
            // transponder change shows 1.
            m_nObsCount++;

            // SourceUID has already been matched to the selected transceiver in PopulateControls,
            // so the Receiver row shows that device's reference frame name.
            ReferenceFrameUID uidBeacon = obs.SourceUID as DeviceUID;
            this.tableModel1.Rows[0].Cells[1].Text = m_ReferenceFrameManager.GetReferenceFrame(uidBeacon).GetName();

            // Travel time
            this.tableModel1.Rows[1].Cells[1].Text = string.Format("{0:F3}ms", obs.TravelTime.TotalMilliseconds);

            // TAT
            this.tableModel1.Rows[2].Cells[1].Text = string.Format("{0:F3}ms", obs.Nodes[1].TurnAroundTime.TotalMilliseconds); // 0 is TCVRREFID, 1 is BEACONREFID

            // Range
            double fromSV = m_Tracker.EnvironmentalManagerInterface.GetSV(0);
            // One-way time is half of the travel time minus the beacon's turnaround time, and
            // range is that time multiplied by the value from GetSV(0): a travel time of 0.200 s
            // with a TAT of 0.050 s gives 0.075 s, and at 1500 that gives 112.50m.
            double halfOWT = (obs.TravelTime.TotalSeconds - obs.Nodes[1].TurnAroundTime.TotalSeconds) / 2;
            this.tableModel1.Rows[3].Cells[1].Text = string.Format("{0:F2}m", fromSV * halfOWT);

            // L/M/N
            var normalisedLMN = oLMN;
            // L, M and N are only shown when XValid is set; a null or invalid result shows Unknown
            // in all three rows.
            if (normalisedLMN != null && normalisedLMN.XValid == true)
            {
                this.tableModel1.Rows[4].Cells[1].Text = string.Format("{0:F4}", normalisedLMN.X);
                this.tableModel1.Rows[5].Cells[1].Text = string.Format("{0:F4}", normalisedLMN.Y);
                this.tableModel1.Rows[6].Cells[1].Text = string.Format("{0:F4}", normalisedLMN.Z);
            }
            else
            {
                this.tableModel1.Rows[4].Cells[1].Text = "Unknown";
                this.tableModel1.Rows[5].Cells[1].Text = "Unknown";
                this.tableModel1.Rows[6].Cells[1].Text = "Unknown";
            }

            // Receive signal
            this.tableModel1.Rows[7].Cells[1].Text = string.Format("{0:F2}dB", obs.SignalLevel);

            // SNR
            this.tableModel1.Rows[8].Cells[1].Text = string.Format("{0:F2}dB", obs.SignalNoiseRatio);

            // Receive frequency
            this.tableModel1.Rows[9].Cells[1].Text = string.Format("{0}Hz", obs.FrequencyHz);

            // Actual beacon count
            this.tableModel1.Rows[10].Cells[1].Text = m_nObsCount.ToString();

            // QJS sums
            this.tableModel2.Rows[0].Cells[1].Text = string.Format("{0:e4}", obs.QJSum);
            // GetQBSumData indices 0 to 7 fill rows 1 to 8, each in exponent format with four
            // decimals.
            this.tableModel2.Rows[1].Cells[1].Text = string.Format("{0:e4}", obs.GetQBSumData(0));
            this.tableModel2.Rows[2].Cells[1].Text = string.Format("{0:e4}", obs.GetQBSumData(1));
            this.tableModel2.Rows[3].Cells[1].Text = string.Format("{0:e4}", obs.GetQBSumData(2));
            this.tableModel2.Rows[4].Cells[1].Text = string.Format("{0:e4}", obs.GetQBSumData(3));
            this.tableModel2.Rows[5].Cells[1].Text = string.Format("{0:e4}", obs.GetQBSumData(4));
            this.tableModel2.Rows[6].Cells[1].Text = string.Format("{0:e4}", obs.GetQBSumData(5));
            this.tableModel2.Rows[7].Cells[1].Text = string.Format("{0:e4}", obs.GetQBSumData(6));
            this.tableModel2.Rows[8].Cells[1].Text = string.Format("{0:e4}", obs.GetQBSumData(7));

            this.tableModel2.Rows[9].Cells[1].Text = string.Format("{0:e4}", obs.Jx);
            this.tableModel2.Rows[10].Cells[1].Text = string.Format("{0:e4}", obs.Jy);
            // Jz is filled only when ProductSettings reports a match; otherwise the row is left
            // blank.
            this.tableModel2.Rows[11].Cells[1].Text = ProductSettings.IsRanger2Micro() ? string.Format("{0:e4}", obs.Jz): "";
        }

        /// <summary>
        /// Redraws the hemisphere with per-sample multifix bearings and the mean bearing, each
        /// flagged by whether its quality sum is below QBSUM_LIMIT.
        /// </summary>
        private void UpdateHemispherePlot(USBLRangeObs obs, PositionXYZ[] oMultiLMN, PositionXYZ oMeanLMN)
        {
            try
            {
                // Old markers are erased first, so only this reply's samples are drawn.
                m_CombinedElevationHemisphere.HemisphereDisplay.EraseSamples();

                // By default one marker is drawn per phase sample.
                int numMultifixSamples = obs.PhaseDataSamplesNum;

                // For example, with 8 samples and 4 good ones all 8 markers are drawn; with 7 good
                // ones only marker 1 is drawn.
                if (obs.GoodSamples >= 6)
                {
                    // With 6 or more good quality samples the multifixes are lower
                    // quality data, so only the first multifix is shown.
                    numMultifixSamples = Math.Min(numMultifixSamples, 1);
                }

                // If the multifix array is null or shorter than the marker count, no multifix
                // markers are drawn, though the mean sample below is still drawn.
                if (oMultiLMN != null && oMultiLMN.Length >= numMultifixSamples)
                {
                    // Marker IDs run from 1, and a null entry leaves a gap without shifting the
                    // later IDs.
                    for (int i = 0; i < numMultifixSamples; i++)
                    {
                        if (oMultiLMN[i] != null)
                        {
                            try
                            {
                                // The flag is true when that sample's QBSumMultiFixData value is
                                // below 0.025; a failure for one sample is logged and the loop
                                // goes on.
                                m_CombinedElevationHemisphere.HemisphereDisplay.PutSample(
                                    (short)(i + 1),
                                    oMultiLMN[i].X,
                                    oMultiLMN[i].Y,
                                    (obs.QBSumMultiFixData[i] < QBSUM_LIMIT) ? true : false);
                            }
                            catch (Exception caught)
                            {
                                Ixmebex.Helpers.WindowsEvent.Log(caught);
                            }
                        }
                    }
                }

                // The mean sample is flagged by the overall QJSum against the same limit.
                if (oMeanLMN != null)
                {
                    m_CombinedElevationHemisphere.HemisphereDisplay.PutMeanSample(
                        oMeanLMN.X,
                        oMeanLMN.Y,
                        (obs.QJSum < QBSUM_LIMIT) ? true : false);
                }
            }
            catch (Exception caught)
            {
                Ixmebex.Helpers.WindowsEvent.Log(caught);
            }
        }

        /// <summary>
        /// Converts the mean L and M cosines into the elevation gauge reading; the gauge keeps its
        /// last value when the bearing is missing or invalid.
        /// </summary>
        private void UpdateElevationPlot(USBLRangeObs obs, PositionXYZ oLMN)
        {
            try
            {
                if (oLMN != null && oLMN.XValid == true)
                {
                    // normL is the horizontal length of the unit bearing vector, and normN is its
                    // vertical part, recovered as sqrt(1 - L² - M²).
                    double normL = Math.Sqrt(oLMN.X * oLMN.X + oLMN.Y * oLMN.Y);
                    double normN = Math.Sqrt((1.0) - (oLMN.X * oLMN.X + oLMN.Y * oLMN.Y));
                    // Elevation is 90 minus the angle whose tangent is normN / normL. For example,
                    // L = 0.6 and M = 0 give normL 0.6, normN 0.8 and atan(0.8 / 0.6) = 53.13°, so
                    // 36.87°. With L = M = 0 the ratio is infinite, the atan is 90° and the
                    // elevation is 0.
                    double Ang = 90.0 - Math.Atan(normN / normL) * (180.0 / Math.PI);
                    // The gauge reading is capped at 90 degrees.
                    if (Ang > 90.0) Ang = 90.0;
                    m_CombinedElevationHemisphere.ElevationDisplay.Elevation = Ang;
                }
            }
            catch (Exception caught)
            {
                Ixmebex.Helpers.WindowsEvent.Log(caught);
            }
        }

        /// <summary>
        /// Replots the per-channel I, Q and envelope traces for one reply, rescaling every axis to
        /// the data.
        /// </summary>
        private void PlotPhaseData(USBLRangeObs obs)
        {
            // Replies without phase data leave the plots as they were.
            if ((obs == null) || !obs.USBLPhaseDataExists) return;

            double dMaxY;
            bool fHardCorr = false;
            // The I/Q axis half-span starts at 1, so a reply that is all zeros still gets a -1 to
            // 1 axis.
            dMaxY = 1.0;

            // fHardCorr is true when QB sums 1 to 7 are all exactly zero; index 0 is not tested.
            fHardCorr = (obs.GetQBSumData(1) == 0 && obs.GetQBSumData(2) == 0 &&
                         obs.GetQBSumData(3) == 0 && obs.GetQBSumData(4) == 0 &&
                         obs.GetQBSumData(5) == 0 && obs.GetQBSumData(6) == 0 &&
                         obs.GetQBSumData(7) == 0) ? true : false;

            // Elements are receive channels, each holding nSamplesNum samples; one trace per
            // channel is drawn.
            int nChannels = obs.PhaseDataElementsNum;
            int nSamplesNum = obs.PhaseDataSamplesNum;

            // Update number of channel limit
            if (m_NumberOfChannels != nChannels)
            {
                m_NumberOfChannels = nChannels;

                pnlChannelE.Visible = nChannels >= 5;
                pnlChannelF.Visible = nChannels >= 6;
                pnlChannelG.Visible = nChannels >= 7;
                pnlChannelH.Visible = nChannels >= 8;
                pnlChannelI.Visible = nChannels >= 9;
                pnlChannelJ.Visible = nChannels >= 10;
                pnlChannelK.Visible = nChannels >= 11;
                pnlChannelL.Visible = nChannels >= 12;
                pnlChannelM.Visible = nChannels >= 13;

                lblChannelE.Visible = nChannels >= 5;
                lblChannelF.Visible = nChannels >= 6;
                lblChannelG.Visible = nChannels >= 7;
                lblChannelH.Visible = nChannels >= 8;
                lblChannelI.Visible = nChannels >= 9;
                lblChannelJ.Visible = nChannels >= 10;
                lblChannelK.Visible = nChannels >= 11;
                lblChannelL.Visible = nChannels >= 12;
                lblChannelM.Visible = nChannels >= 13;
            }


            // BeginUpdate and EndUpdate bracket the clear-and-refill steps, so each plot redraws
            // once with the full reply.
            m_PlotRealPhase.BeginUpdate();
            m_PlotImaginary.BeginUpdate();

            m_PlotRealPhase.ClearAllData();
            m_PlotImaginary.ClearAllData();

            for (int nChannel = 0; nChannel < nChannels; nChannel++)
            {
                for (int i = 0; i < nSamplesNum; i++)
                {
                    if (fHardCorr)
                        m_PlotRealPhase.Channels[nChannel].AddXY((double)(i + 1), (double)obs.GetPhaseData(QuadType.Real, nChannel, i));
                    else m_PlotRealPhase.Channels[nChannel].AddXY((double)(i + 1), (double)obs.GetPhaseData(QuadType.Real, nChannel, i));

                    //track max
                    try
                    {
                        // Tracks the largest |I| over all channels and samples to set the
                        // symmetric Y range.
                        if (Math.Abs(obs.GetPhaseData(QuadType.Real, nChannel, i))>dMaxY)
                            dMaxY = Math.Abs(obs.GetPhaseData(QuadType.Real, nChannel, i));
                    }
                    catch (Exception caught)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log(caught);
                    }
                }
            }    
            // For example, a largest |I| of 500 gives a Y axis from -500 to 500.
            m_PlotRealPhase.YAxes[0].Min = -dMaxY;
            m_PlotRealPhase.YAxes[0].Span = dMaxY * (double)2;

            for (int nChannel = 0; nChannel < nChannels; nChannel++)
            {
                for (int i = 0; i < nSamplesNum; i++)
                {
                    if (fHardCorr)
                        m_PlotImaginary.Channels[nChannel].AddXY((double)(i + 1), (double)obs.GetPhaseData(QuadType.Imaginary, nChannel, i));
                    else m_PlotImaginary.Channels[nChannel].AddXY((double)(i + 1), (double)obs.GetPhaseData(QuadType.Imaginary, nChannel, i));


                    //track max
                    if (Math.Abs(obs.GetPhaseData(QuadType.Imaginary, nChannel, i)) > dMaxY)
                        dMaxY = Math.Abs(obs.GetPhaseData(QuadType.Imaginary, nChannel, i));
                   

                }
            }    
            // dMaxY is not reset before the Q pass, so the Q axis covers the larger of the two
            // maxima: a largest |I| of 500 and |Q| of 300 give -500 to 500 on both plots.
            m_PlotImaginary.YAxes[0].Min = -dMaxY;
            m_PlotImaginary.YAxes[0].Span = dMaxY * (double)2;

            m_PlotRealPhase.XAxes[0].Min = 0.0;
            // The X span of samples plus one leaves a margin on both sides: 8 samples are drawn
            // from 1 to 8 on an axis from 0 to 9.
            m_PlotRealPhase.XAxes[0].Span = ((double)nSamplesNum ) + 1 ;

            m_PlotImaginary.XAxes[0].Min = 0.0;
            m_PlotImaginary.XAxes[0].Span = ((double)nSamplesNum ) + 1;
            
            m_PlotRealPhase.EndUpdate();
            m_PlotImaginary.EndUpdate();

            m_PlotEnvelope.BeginUpdate();
            m_PlotEnvelope.ClearAllData();

            // The envelope maximum starts from 0, since magnitudes are never negative.
            dMaxY = 0.0;
            for (int nChannel = 0; nChannel < nChannels; nChannel++)
            {
                for (int i = 0; i < nSamplesNum; i++)
                {
                    // The envelope is the I/Q magnitude sqrt(I² + Q²); for example, I = 3 and Q =
                    // 4 give 5.
                    double dData = (double)obs.GetPhaseData(QuadType.Real, nChannel, i) * (double)obs.GetPhaseData(QuadType.Real, nChannel, i);
                    dData += (double)obs.GetPhaseData(QuadType.Imaginary, nChannel, i) * (double)obs.GetPhaseData(QuadType.Imaginary, nChannel, i);
                    dData = Math.Sqrt(dData);

                    if (fHardCorr)
                        m_PlotEnvelope.Channels[nChannel].AddXY((double)(i + 1), (double)(dData));
                    else m_PlotEnvelope.Channels[nChannel].AddXY((double)(i + 1), (double)(dData));

                    // Track max Y
                    if (dData > dMaxY)
                        dMaxY = dData;
                }
            }

            m_PlotEnvelope.YAxes[0].Min = 0.0;
            // The Y axis runs from 0 to the largest envelope value across all channels.
            m_PlotEnvelope.YAxes[0].Span = dMaxY;

            m_PlotEnvelope.XAxes[0].Min = 0.0;
            m_PlotEnvelope.XAxes[0].Span = ((double)nSamplesNum) + 1;

            m_PlotEnvelope.EndUpdate();
        }

        /// <summary>
        /// Blanks every display while keeping the current trace, legend and axis setup, unlike
        /// InitialiseControls, which rebuilds the plots.
        /// </summary>
        private void ClearAll()
        {
            m_CombinedElevationHemisphere.HemisphereDisplay.EraseSamples();
            m_CombinedElevationHemisphere.ElevationDisplay.Elevation = 0;

            // Rebuilding the tables also clears every value cell.
            InitialiseDataListViews();

            m_PlotRealPhase.BeginUpdate();
            m_PlotImaginary.BeginUpdate();
            m_PlotEnvelope.BeginUpdate();

            m_PlotRealPhase.ClearAllData();
            m_PlotImaginary.ClearAllData();
            m_PlotEnvelope.ClearAllData();

            m_PlotRealPhase.EndUpdate();
            m_PlotImaginary.EndUpdate();
            m_PlotEnvelope.EndUpdate();
        }

        /// <summary>
        /// Must be called once after construction and before any selection; it stores the services
        /// and builds the analysis object that every handler uses.
        /// </summary>
        public void Subscribe(IReferenceFrameManager RFM, ITracker Trk, IScheduler SCH, IDeviceProvider DP)
        {
            m_ReferenceFrameManager = RFM;
            m_Tracker = Trk;
            m_Scheduler = SCH;
            m_DeviceProvider = DP;

            // The analysis object receives the same four services the form keeps.
            m_AnalysisTool = new AcousticSignalAnalysisBusiness(m_Scheduler, m_DeviceProvider, m_ReferenceFrameManager, m_Tracker);
            // Range events reach m_AnalysisTool_RangeReplyObs, which moves them onto the UI
            // thread.
            m_AnalysisTool.RangeReplyObs += new AcousticSignalAnalysisBusiness.RangeReplyObsHandler(m_AnalysisTool_RangeReplyObs);

            // Subscribe to transceivers/beacon combo boxes
            cmbTransceivers.SelectedIndexChanged += new EventHandler(cmbTransceivers_SelectedIndexChanged);
            // Each handler is attached before its combo subscribes, so selections made while the
            // combo fills are not missed.
            cmbTransceivers.Subscribe(m_ReferenceFrameManager);

            cmbTransponders.SelectedTransponderChanged += new Ixmebex.UIControls.BeaconsCombo.SelectedTransponderHandler(cmbTransponders_SelectedTransponderChanged);
            cmbTransponders.Subscribe(m_ReferenceFrameManager);
            // If the transponder combo already has a selection, observations for it start right
            // away.
            if (cmbTransponders.SelectedItem != null)
            {
                m_AnalysisTool.SubscribeToObservations(cmbTransponders.SelectedItem.GetUID());
            }
        }

        /// <summary>
        /// Reverses Subscribe: stops observations, turns both multifix modes off, detaches the
        /// range handler and unsubscribes the combos before the base class.
        /// </summary>
        public override void UnSubscribe()
        {
            if (m_AnalysisTool != null)
            {
                // Observations stop before the modes change, so no reply arrives half-way through
                // the switch.
                m_AnalysisTool.UnSubscribeToObservations();

                // The second argument passed below is true if any beacon the device provider knows
                // has SMS tracking enabled; it is checked only when a transceiver is set.
                ITransceiver tcvr = m_AnalysisTool.Transceiver;
                bool bIsSMS = false;
                if (tcvr != null)
                    foreach (IBeacon iBeacon in m_DeviceProvider.GetDeviceListByType<IBeacon>())
                    {
                        if (iBeacon.GetCurrentSettings().SmsTrackingEnabled)
                            bIsSMS = true;
                    }
                // Multifix is turned off on the transceiver and beacon left selected.
                m_AnalysisTool.SetTcvrMultifixMode(false, bIsSMS);
                m_AnalysisTool.SetBeaconMultifixMode(false);

                // Detaching with a new delegate for the same target and method removes the handler
                // added in Subscribe.
                m_AnalysisTool.RangeReplyObs -= new AcousticSignalAnalysisBusiness.RangeReplyObsHandler(m_AnalysisTool_RangeReplyObs);
            }
            // Both combos are unsubscribed even when Subscribe never ran.
            cmbTransceivers.UnSubscribe();
            cmbTransponders.UnSubscribe();
            base.UnSubscribe();
        }

        /// <summary>
        /// Repaints the form whenever the hemisphere control is resized.
        /// </summary>
        private void m_CombinedElevationHemisphere_Resize(object sender, EventArgs e)
        {
            this.Invalidate();
        }
    }
}
