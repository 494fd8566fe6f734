/*
 * Shows noise readings for one selected transceiver on an Iocomp plot and feeds a WPF waterfall
 * window. Subscribe must run first. It builds the plot's three traces, the label and the
 * right-hand spectrum axis, then hooks up the transceiver combo. The first selection in the combo
 * creates a single NoisePlotTool, which pushes noise data back into ReceivedNoiseObservation. That
 * callback moves onto the UI thread, redraws every trace from scratch within the band held in
 * m_siMinFrequency and m_siMaxFrequency, shifts the spectrum axis and adds a slice to the
 * waterfall if it is open. UnSubscribe and form closing release the tool subscription and the
 * waterfall window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Interop;

using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Colours;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UI.Helpers;
using Ixmebex.UIControls;
using Ixmebex.UIControls.Properties;
using Ixmebex.UID;

using Iocomp.Classes;
using Iocomp.Instrumentation.Plotting;
using Iocomp.Types;

namespace Ixmebex.UI
{
    /// <summary>
    /// Screen displays noise data detected by a transceiver as current, average and peak traces and a suggested attenuation value.
    /// </summary>
    public partial class NoisePlotForm : PrintableForm
    {
        /// <summary>
        /// Both are stored by Subscribe; m_DeviceProvider turns a selected reference frame into a
        /// device in the combo handler, so Subscribe must run before any selection.
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameManager;
        private IDeviceProvider m_DeviceProvider;
        /// <summary>
        /// Created on the first transceiver selection and reused for every later one, so it
        /// subscribes to noise data only once; it stays null until then, which the save, reset and
        /// unsubscribe paths check for.
        /// </summary>
        private NoisePlotTool m_NoisePlotTool;
        /// <summary>
        /// The frame being plotted; each new combo selection is compared with it so that
        /// reselecting the same transceiver does not clear the plot. It is set only when the device
        /// lookup succeeds.
        /// </summary>
        private IDeviceReferenceFrame m_CurrentDeviceReferenceFrame = null;
        /// <summary>
        /// Null when nothing is selected or the selected device is not an ITransceiver;
        /// SetFrequencyRange then leaves the band unchanged unless the full-band box is ticked.
        /// </summary>
        private ITransceiver m_ITransceiver = null;
        /// <summary>
        /// Band limits in kHz, shared by SetFrequencyRange, the X axis and the point filters in
        /// ReceivedNoiseObservation; the defaults match the full 0 to 62.5 kHz band.
        /// </summary>
        float m_siMinFrequency = 0;
        float m_siMaxFrequency = 62.5F;

        /// <summary>
        /// Positions in m_PlotNoise.Channels; they hold because InitialiseNoisePlotControl clears
        /// the channels and then adds current, average and peak in this index order.
        /// </summary>
        private const int CURRENT_CHANNEL_INDEX = 0;
        private const int AVERAGE_CHANNEL_INDEX = 1;
        private const int PEAK_CHANNEL_INDEX = 2;

        /// <summary>
        /// Right-hand spectrum axis; it is added after the designer's axis, so it becomes YAxes[1],
        /// the axis SetSpectrumScale moves.
        /// </summary>
        private PlotYAxis yAxis = new PlotYAxis();

        private Color CHANNEL_PEAK_COLOUR = Color.Red;
        private Color CHANNEL_AVERAGE_COLOUR = Color.Green;
        private Color CHANNEL_CURRENT_COLOUR = Color.Blue;

        private Font m_LargeFont;
        private Font m_SmallFont;

        /// <summary>
        /// Null whenever no waterfall window is open; the Closing handler resets it so that a later
        /// click creates a fresh window.
        /// </summary>
        private WaterfallWindow m_WaterfallWindow;

        /// <summary>
        /// Initializes a new instance of the <see cref="NoisePlotForm"/> class.
        /// </summary>
        public NoisePlotForm()
        {
            m_LargeFont = new Font("Microsoft Sans Serif", 9, FontStyle.Regular, GraphicsUnit.Point);
            m_SmallFont = new Font("Microsoft Sans Serif", 9, FontStyle.Regular, GraphicsUnit.Point);

            InitializeComponent();

            m_WaterfallButton.Visible = true;

            // Called after InitializeComponent because it colours m_PlotNoise and the form's
            // combos, which exist only once the designer code has run.
            SettingDayTimeColorsChanged();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Replaces the designer's placeholder plot setup with the form's own; called from
        /// Subscribe before any noise data can arrive.
        /// </summary>
        private void InitialiseNoisePlotControl()
        {
            // The designer adds a placeholder channel and label; clearing them first makes the
            // three channels added below land at indexes 0, 1 and 2, and the bandwidth label at
            // Labels[0].
            m_PlotNoise.Channels.Clear();
            m_PlotNoise.Labels.Clear();

            // A disabled control takes no mouse or keyboard input, so the user cannot change the
            // plot.
            this.m_PlotNoise.Enabled = false;

            // Set properties of data view.
            m_PlotNoise.DataViews[0].UserCanEdit = false;

            // Set properties of X-Axis.
            m_PlotNoise.XAxes[0].GridLines.Major.Style = Iocomp.Types.PlotPenStyle.Dot;
            m_PlotNoise.XAxes[0].GridLines.Minor.Style = Iocomp.Types.PlotPenStyle.Dot;
            m_PlotNoise.XAxes[0].GridLines.Minor.Visible = true;
            m_PlotNoise.XAxes[0].ScaleDisplay.GeneratorAuto.MinorCount = 1;
            m_PlotNoise.XAxes[0].ScaleDisplay.Margin = 0;
            m_PlotNoise.XAxes[0].TextFormatting.Precision = 0;
            m_PlotNoise.XAxes[0].UserCanEdit = false;
            m_PlotNoise.XAxes[0].Title.Font = m_LargeFont;
            m_PlotNoise.XAxes[0].Title.Visible = true;
            m_PlotNoise.XAxes[0].TitleText = "Frequency (KHz)";
            // The X axis starts on the default full band; the selected transceiver's band reaches
            // it only through AdjustFrequencyScale on the next noise update.
            m_PlotNoise.XAxes[0].Min = m_siMinFrequency;
            m_PlotNoise.XAxes[0].Span = m_siMaxFrequency - m_siMinFrequency;

            // Set properties of Y-Axis.
            m_PlotNoise.YAxes[0].GridLines.Major.Style = Iocomp.Types.PlotPenStyle.Dot;
            // The left axis covers 60 to 140 dB; the right axis starts with the same range and
            // SetSpectrumScale later offsets it.
            m_PlotNoise.YAxes[0].Min = 60;
            m_PlotNoise.YAxes[0].Span = 80;
            m_PlotNoise.YAxes[0].ScaleDisplay.GeneratorAuto.MinorCount = 0;
            m_PlotNoise.YAxes[0].ScaleDisplay.Margin = 0;
            m_PlotNoise.YAxes[0].Title.Font = m_LargeFont;
            m_PlotNoise.YAxes[0].Title.Visible = true;
            m_PlotNoise.YAxes[0].TitleText = "Noise in Channel (dB)";
            m_PlotNoise.YAxes[0].TextFormatting.Precision = 0;
            m_PlotNoise.YAxes[0].UserCanEdit = false;

            // Configure spectrum Y-Axis, this appears on right of plot and is used to label the transceiver beacon noise levels.
            yAxis.DockSide = Iocomp.Types.AlignmentQuadSide.Right;
            yAxis.GridLines.Visible = false;
            yAxis.TextFormatting.Precision = 0;
            yAxis.Name = "Spectrum Levels (dB)";
            yAxis.TitleText = "Spectrum Levels (dB)";
            yAxis.Title.Text = "Spectrum Levels (dB)";
            yAxis.Title.Font = m_LargeFont;
            yAxis.Title.TextRotation = PlotAutoRotation.HorizontalLeftToRight;
            yAxis.Title.Visible = true;
            yAxis.UserCanEdit = false;
            yAxis.Min = 60;
            yAxis.Span = 80;
            yAxis.DockMargin = 0;

            //  Assign the new axis object to the plot object.
            m_PlotNoise.YAxes.Add(yAxis);

            // Add a line-series trace for the current, average and peak channels.
            for (int i = 0; i <= PEAK_CHANNEL_INDEX; i++)
            {
                Iocomp.Classes.PlotChannelTraceXY channel = new Iocomp.Classes.PlotChannelTraceXY();

                // The loop runs for 0, 1 and 2, so the channels are added in index order and each
                // case names and colours the channel at its own index; the default case is never
                // reached.
                switch (i)
                {
                    case PEAK_CHANNEL_INDEX:
                        channel.Color = this.CHANNEL_PEAK_COLOUR;
                        channel.Name = "Peak";
                        break;

                    case AVERAGE_CHANNEL_INDEX:
                        channel.Color = this.CHANNEL_AVERAGE_COLOUR;
                        channel.Name = "Average";
                        break;

                    case CURRENT_CHANNEL_INDEX:
                        channel.Color = this.CHANNEL_CURRENT_COLOUR;
                        channel.Name = "Current";
                        break;

                    default:
                        break;
                }

                channel.ContextMenuEnabled = false;
                channel.Markers.Size = 2;
                channel.Markers.Style = Iocomp.Types.PlotMarkerStyle.Cube;
                channel.Markers.Visible = true;
                channel.RingBufferCount = 1024;
                channel.Trace.Visible = true;
                channel.UserCanEdit = false;
                channel.Visible = true;
                channel.VisibleInLegend = true;

                // Assign the new channel object to the plot object.
                m_PlotNoise.Channels.Add(channel);
            }

            m_PlotNoise.Labels.Add(new Iocomp.Classes.PlotLabelBasic());
            m_PlotNoise.Labels[0].Font = m_SmallFont;
            m_PlotNoise.Labels[0].DockStyle = Iocomp.Types.PlotDockStyleAll.TopLeft;

            // Placeholder text until the first update replaces it with the bandwidth reported by
            // the noise tool.
            FormatBandwidthLabel(200);
        }

        /// <summary>
        /// Updates only the band fields, not the axis; the new band filters points and reaches the
        /// X axis on the next noise update. Example: a transceiver on RX2 with the box unticked
        /// gives 14 to 19.5 kHz.
        /// </summary>
        private void SetFrequencyRange()
        {
            // The full-band box overrides the transceiver's own band.
            if (m_MaxBandwithCheckBox.Checked)
            {
                m_siMinFrequency = 0;
                m_siMaxFrequency = 62.5F;
                return;
            }

            // With no transceiver the fields keep their previous values.
            if (m_ITransceiver != null)
            {
                // The band is read from the transceiver's current settings on every call, so a
                // band changed on the device is picked up the next time the box or the selection
                // changes.
                Frequency_Band frequency_Band = m_ITransceiver.GetCurrentSettings().FrequencyBand;

                switch (frequency_Band)
                {
                    case Frequency_Band.MF:
                        m_siMinFrequency = 19F;
                        m_siMaxFrequency = 33.5F;
                        break;

                    case Frequency_Band.LMF:
                        m_siMinFrequency = 14F;
                        m_siMaxFrequency = 19.5F;
                        break;

                    case Frequency_Band.HMF:
                        m_siMinFrequency = 33F;
                        m_siMaxFrequency = 39F;
                        break;

                    case Frequency_Band.Extended:
                        m_siMinFrequency = 27F;
                        m_siMaxFrequency = 50F;
                        break;

                    // Any other band falls back to the same range as RX1.
                    default:
                        m_siMinFrequency = 19F;
                        m_siMaxFrequency = 33.5F;
                        break;
                }
            }
        }

        /// <summary>
        /// Reset required beacon options whenever transceiver is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void m_TransceiversCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both checks below must pass: the item must be a frame and must differ from
            // m_CurrentDeviceReferenceFrame. Reselecting the current frame, or picking an item
            // that is not a frame, leaves the plot and readings untouched.
            if (m_TransceiversCombo.SelectedIndex > -1)
            {
                // Get the reference frame object for newly selected transceiver.
                var referenceFrame = this.m_TransceiversCombo.SelectedItem as IDeviceReferenceFrame;

                // Verify IReferenceFrame object for newly selected transceiver and that it does not match the previously selected transceiver reference frame object.
                if (referenceFrame != null && referenceFrame != m_CurrentDeviceReferenceFrame)
                {
                    // The old traces and suggestion belong to the previous transceiver, so they
                    // are wiped, and the buttons stay disabled until the first update for the new
                    // one enables them again.
                    this.m_PlotNoise.ClearAllData();
                    txtSuggested.Text = string.Empty;
                    sbSave.Enabled = false;
                    sbReset.Enabled = false;

                    // The tool is built and subscribed only once; later selections reuse it
                    // through InitialiseForNewTransceiver.
                    if (m_NoisePlotTool == null)
                    {
                        m_NoisePlotTool = new NoisePlotTool();
                        m_NoisePlotTool.SubscribeTo_NoiseData(new BaseSuperDelegate(ReceivedNoiseObservation));
                    }

                    // Get the IDevice object for the new transceiver.
                    IDevice device = m_DeviceProvider.GetDevice(referenceFrame.GetUID() as DeviceUID);

                    // If no device is found the current frame is not updated, so selecting the
                    // same item again retries the lookup.
                    if (device != null)
                    {
                        m_CurrentDeviceReferenceFrame = referenceFrame;

                        // Initialise the noise tool for the new transceiver.
                        m_NoisePlotTool.InitialiseForNewTransceiver(device);
                    }

                    if (device != null)
                    {
                        m_ITransceiver = device as ITransceiver;

                        if (m_ITransceiver != null)
                        {
                            Frequency_Band frequency_Band = m_ITransceiver.GetCurrentSettings().FrequencyBand;

                            // Ticking the box raises CheckedChanged, which already calls
                            // SetFrequencyRange. The box is never unticked here, so it stays
                            // ticked for later transceivers until the user clears it.
                            if (frequency_Band == Frequency_Band.Extended)
                            {
                                m_MaxBandwithCheckBox.Checked = true;
                            }
                        }

                        // Recomputes the band for the new transceiver; with the box ticked the
                        // band stays at 0 to 62.5 kHz.
                        SetFrequencyRange();
                    }
                }
            }
        }

        /// <summary>
        /// Save the suggested attenuation as the default.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void sbSave_Click(object sender, EventArgs e)
        {
            // Tag is null until the first noise update sets it, so a click before then saves
            // nothing.
            if (this.m_NoisePlotTool != null && txtSuggested.Tag != null)
            {
                int suggestedAttn = (int)txtSuggested.Tag;
                this.m_NoisePlotTool.SaveSuggestedAttenuation(suggestedAttn);
            }
        }

        /// <summary>
        /// Clear the plotted peak and average traces
        /// </summary>
        private void sbReset_Click(object sender, EventArgs e)
        {
            // Only the average and peak traces are cleared; the current trace stays until the next
            // update redraws everything.
            if (m_NoisePlotTool != null)
            {
                m_NoisePlotTool.ResetPeakAverageTraces();
                m_PlotNoise.Channels[AVERAGE_CHANNEL_INDEX].Clear();
                m_PlotNoise.Channels[PEAK_CHANNEL_INDEX].Clear();
            }
        }

        /// <summary>
        /// Changing the box only updates the band fields; the plot shows the new range on the next
        /// noise update.
        /// </summary>
        private void m_cbMaxBandwith_CheckedChanged(object sender, EventArgs e)
        {
            SetFrequencyRange();
        }

        /// <summary>
        /// Noise data received, update the plot Control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eaList">The ea list.</param>
        public void ReceivedNoiseObservation(object sender, IList<EventArgs> eaList)
        {
            // Must be invoked by the UI thread itself
            if (FormHelper.InvokeRequired(this))
            {
                // BeginInvoke queues the same call on the UI thread and returns at once, so the
                // plot and the controls are touched only from that thread.
                FormHelper.BeginInvoke(this, new ReceiveNoiseEvent_UIDelegate(ReceivedNoiseObservation), new object[] { sender, eaList });
                return;
            }

            // == Executed by UI thread ==
            if (this.Visible == true)
            {
                // Reached only while the form is visible; updates that arrive while it is hidden
                // are dropped, not queued.
                foreach (EventArgs e in eaList)
                {
                    // Each item has its own try block, so one bad update is logged and the rest of
                    // the list is still plotted.
                    try
                    {
                        // An exact type match, so items of any other type, subclasses included,
                        // are skipped.
                        if (e.GetType() == typeof(NoisePlotEventArgsUI))
                        {
                            NoisePlotEventArgsUI noiseArgs = e as NoisePlotEventArgsUI;

                            // Every update replaces the whole plot, so when the list holds several
                            // updates only the last one stays visible.
                            if (noiseArgs != null)
                            {
                                // Clear all traces before plotting the new data
                                this.m_PlotNoise.ClearAllData();

                                // The raw attenuation is kept in Tag for sbSave_Click, while the
                                // text box shows only its description.
                                txtSuggested.Tag = noiseArgs.Attenuation;
                                txtSuggested.Text = noiseArgs.SuggestedAttenuationDescription;
                                sbSave.Enabled = true;
                                sbReset.Enabled = true;

                                SetSpectrumScale(noiseArgs.SpectrumOffset);
                                FormatBandwidthLabel(noiseArgs.RxBandWidth);

                                // Points exactly on a band limit are left out because both
                                // comparisons are strict; with a band of 14 to 19.5 kHz, readings
                                // at 14 and 19.5 kHz are not drawn.
                                for (int i = 0; i < noiseArgs.PeakObservtions.Count; i++)
                                {
                                    if (noiseArgs.PeakObservtions[i].Frequency_KHz > m_siMinFrequency && noiseArgs.PeakObservtions[i].Frequency_KHz < m_siMaxFrequency)
                                    {
                                        this.m_PlotNoise.Channels[PEAK_CHANNEL_INDEX].AddXY(noiseArgs.PeakObservtions[i].Frequency_KHz, noiseArgs.PeakObservtions[i].Noise_dB);
                                    }
                                }

                                foreach (NoiseReading noiseReading in noiseArgs.AverageObservations.ToList())
                                {
                                    if (noiseReading.Frequency_KHz > m_siMinFrequency && noiseReading.Frequency_KHz < m_siMaxFrequency)
                                    {
                                        this.m_PlotNoise.Channels[AVERAGE_CHANNEL_INDEX].AddXY(noiseReading.Frequency_KHz, noiseReading.Noise_dB);
                                    }
                                }

                                // Unlike the traces, the waterfall slice takes every current
                                // reading, whatever the band.
                                List<double> waterfallValues = new List<double>();

                                foreach (NoiseReading noiseReading in noiseArgs.CurrentObservations.ToList())
                                {
                                    if (noiseReading.Frequency_KHz > m_siMinFrequency && noiseReading.Frequency_KHz < m_siMaxFrequency)
                                    {
                                        this.m_PlotNoise.Channels[CURRENT_CHANNEL_INDEX].AddXY(noiseReading.Frequency_KHz, noiseReading.Noise_dB);
                                    }

                                    // Each value is the reading minus 26, negated; a 70 dB reading
                                    // becomes -44 and a 20 dB reading becomes 6.
                                    waterfallValues.Add(-(noiseReading.Noise_dB - 26));
                                }

                                // Applies the band fields to the X axis, so the axis matches the
                                // band the points were filtered by.
                                AdjustFrequencyScale(noiseArgs);

                                // Slices are added only while the window is open; updates received
                                // while it is closed are not kept for it.
                                if (m_WaterfallWindow != null)
                                {
                                    m_WaterfallWindow.AddSlice(waterfallValues.ToArray());
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the spectrum scale, this axis normally represents the transceivers noise levels.
        /// So changing Rx bandwidth requires it to be changed to succesfully display new noise values on the plot.
        /// </summary>
        /// <param name="dOffset">The transceivers' noise measurement offset in dB compared to the plot's noise levels.</param>
        private void SetSpectrumScale(double dOffset)
        {
            // Keeps the right axis the same height as the left one but shifted down by the offset.
            // Example: a left axis at 60 with span 80 and an offset of 10 gives a right axis from
            // 50 to 130, so a trace at 70 on the left reads 60 on the right.
            double dMin = m_PlotNoise.YAxes[0].Min;
            double dSpan = m_PlotNoise.YAxes[0].Span;

            m_PlotNoise.YAxes[1].Min = dMin - dOffset;
            m_PlotNoise.YAxes[1].Span = dSpan;
        }

        /// <summary>
        /// For example, 200 gives "Rx bandwidth +/- 200Hz"; Labels[0] is the label added in
        /// InitialiseNoisePlotControl.
        /// </summary>
        private void FormatBandwidthLabel(int bandWidth)
        {
            string text = string.Format("Rx bandwidth +/- {0}Hz", bandWidth);
            m_PlotNoise.Labels[0].Text = text;
        }

        private void AdjustFrequencyScale(NoisePlotEventArgsUI e)
        {
            // The event's own limits only decide whether the update runs; the axis is set from the
            // form's band fields. Example: a band of 14 to 19.5 kHz gives Min 14 and Span 5.5.
            if (e.MinFrequency < e.MaxFrequency)
            {
                m_PlotNoise.XAxes[0].Min = m_siMinFrequency;
                m_PlotNoise.XAxes[0].Span = m_siMaxFrequency - m_siMinFrequency;
            }
        }

        /// <summary>
        /// Specify the reference frame manager object and device providers to use when subscribing for addition/removal events
        /// for REF objects.
        /// </summary>
        /// <param name="RFM">The RFM.</param>
        /// <param name="DP">The dp.</param>
        public void Subscribe(IReferenceFrameManager RFM, IDeviceProvider DP)
        {
            this.m_ReferenceFrameManager = RFM;
            this.m_DeviceProvider = DP;

            // The plot must be built before the combo is hooked up, because a selection can lead
            // to noise updates that index the channels, the label and the second Y axis.
            InitialiseNoisePlotControl();

            // Initialise transceiver selection combo box.
            m_TransceiversCombo.Subscribe(this.m_ReferenceFrameManager);
        }

        /// <summary>
        /// Application UnSubscribes
        /// </summary>
        public override void UnSubscribe()
        {
            // The tool exists only once a transceiver has been selected, so otherwise there is no
            // subscription to release.
            if (m_NoisePlotTool != null)
            {
                m_NoisePlotTool.UnSubscribeTo_NoiseData(new BaseSuperDelegate(ReceivedNoiseObservation));
            }

            m_TransceiversCombo.UnSubscribe();

            base.UnSubscribe();
        }

        /// <summary>
        /// Applies the current colour scheme.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();

            UACHelper.SetProteusComboColours(this.Controls, Settings.Default.ColourScheme);
            m_PlotNoise.BackColor = ApplicationColours.Scheme.MainBackColor;
            m_PlotNoise.ForeColor = ApplicationColours.Scheme.ForeColor;
            m_PlotNoise.DefaultGridLineColor = ApplicationColours.Scheme.GridColor;
            m_PlotNoise.Border.Style = BorderStyleControl.None;

            for (int i = 0; i < m_PlotNoise.Legends.Count; ++i)
            {
                m_PlotNoise.Legends[i].ForeColor = ApplicationColours.Scheme.ForeColor;
            }

            for (int i = 0; i < m_PlotNoise.XAxes.Count; ++i)
            {
                m_PlotNoise.XAxes[i].Color = ApplicationColours.Scheme.ForeColor;
                m_PlotNoise.XAxes[i].GridLines.Color = ApplicationColours.Scheme.GridColor;
            }

            for (int i = 0; i < m_PlotNoise.YAxes.Count; ++i)
            {
                m_PlotNoise.YAxes[i].Color = ApplicationColours.Scheme.ForeColor;
                m_PlotNoise.YAxes[i].GridLines.Color = ApplicationColours.Scheme.GridColor;
            }

            // Repaints the form so the new colours show straight away.
            Invalidate();
        }

        private void m_WaterfallButton_Click(object sender, EventArgs e)
        {
            // Only one waterfall window exists at a time; a later click reuses the open one.
            if (m_WaterfallWindow == null)
            {
                m_WaterfallWindow = new WaterfallWindow();
                m_WaterfallWindow.Initialize(256);
                // The WPF window is owned by this form's native handle, so Windows keeps it above
                // this form.
                SetOwner(this, m_WaterfallWindow);
                // The Closing handler clears the field, which stops AddSlice calls and lets the
                // next click build a new window.
                m_WaterfallWindow.Closing += m_WaterfallWindow_Closing;
                m_WaterfallWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                m_WaterfallWindow.Show();
                return;
            }

            m_WaterfallWindow.Activate();
        }

        private void m_WaterfallWindow_Closing(object sender, CancelEventArgs e)
        {
            m_WaterfallWindow = null;
        }

        /// <summary>
        /// A WPF window cannot take a Windows Forms form as its Owner directly, so the owner is set
        /// through the native handle.
        /// </summary>
        private void SetOwner(Form ownerForm, System.Windows.Window window)
        {
            var wih = new System.Windows.Interop.WindowInteropHelper(window);
            wih.Owner = ownerForm.Handle;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Closing the waterfall here raises its Closing event, which clears the field.
            if (m_WaterfallWindow != null)
            {
                m_WaterfallWindow.Close();
            }

            base.OnFormClosed(e);
        }
    }
}
