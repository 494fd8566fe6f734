/*
 * Drives a pinger-tracking screen. Subscribe binds the form to a tracker from the device provider,
 * loads the tracker's sound speed, depth, channel or frequency and gain into the controls, fills
 * the transceiver list and starts the noise stream. The tracker then calls back with noise batches
 * and with position observations. Noise batches feed the waterfall and may raise an offer to
 * retune. Position observations move the chart, the elevation gauge and the SNR and dBV boxes, and
 * stamp the last update time that a half-second timer turns into an age. Subscribe must run before
 * any button or callback that uses the tracker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using Ixmebex;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Time;
using Ixmebex.UI.Helpers;
using Ixmebex.UID;
using Ixmebex.UIControls;
using PingerTracking;

namespace PingerTrackingTool
{
    public class PingerToolForm : PrintableForm
    {
        /// <summary>
        /// Null until Subscribe runs, and it stays null if Subscribe gets no device provider; every
        /// button handler and callback dereferences it.
        /// </summary>
        private IPingerTracker m_iPingerTracker;
        private IReferenceFrameManager m_iReferenceFrameManager;
        /// <summary>
        /// Frequencies in Hz that the user declined in the retune dialog. Any detection within 500
        /// Hz of one of them is ignored until auto detect is switched off.
        /// </summary>
        private List<double> m_UnwantedFoundFrequencies = new List<double>();
        private ITimeProvider m_iTimeProvider;
        /// <summary>
        /// Set while the retune dialog is open. A modal dialog keeps pumping messages, so
        /// marshalled noise callbacks still run and could otherwise stack a second dialog.
        /// </summary>
        private bool m_bDisplayingAutoDetectDialog;
        /// <summary>
        /// Mirrors whether StartFFTStream last reported success; the gain slider uses it to decide
        /// whether the stream needs restarting.
        /// </summary>
        private bool m_bFFTRunning;
        /// <summary>
        /// CommonTime.MinValue means no position observation has arrived yet, and the age box stays
        /// blank until one does.
        /// </summary>
        private CommonTime m_lastUpdateTime;
        /// <summary>
        /// Ticks every 500 ms so the age text refreshes twice a second; it is stopped when the form
        /// closes.
        /// </summary>
        private NonReEntrantTimer m_updateAgeTimer;

        public PingerToolForm()
        {
            // Must come first, because every following line touches controls it creates.
            InitializeComponent();

            m_TransceiverGainLabel.Text = "Transceiver Gain";
            // Default gain range, used until UpdateGainSliderMinMax reads the real limits from the
            // selected transceiver.
            m_GainSlider.SetMinMaxValues(0, 70);
            // Gain is pushed only when the mouse is released, not while the slider is being
            // dragged.
            m_GainSlider.MouseUp += new MouseEventHandler(this.GainSliderOnMouseUp);

            Waterfall.HideKeyAndSlider = true;
            Waterfall.Clear();
            // The first argument, 64, matches the largest slice that UpdateWaterFallDisplay will
            // accept.
            Waterfall.Initialize(64, 60);

            // These lines override the designer values (Start disabled, negative pulse lengths
            // allowed), because they run after InitializeComponent.
            m_StartButton.Enabled = true;
            m_StopButton.Enabled = !m_StartButton.Enabled;
            m_PulseLengthBox.AllowNegative = false;
            m_PulseLengthBox.DecimalPlaces = 0;

            m_AutoZoomCheckbox.BringToFront();
            m_ApplyButton.Enabled = false;
            m_ApplyButton.UseButtonPressedBorderColour = true;
            m_updateAge.Text = string.Empty;
            m_updateAgeTimer = new NonReEntrantTimer(500);
            m_updateAgeTimer.Elapsed += UpdateAgeTimerOnElapsed;
            m_updateAgeTimer.Start();
            // Sentinel value that stops UpdateAgeTimerOnElapsed from printing an age before the
            // first observation arrives.
            m_lastUpdateTime = CommonTime.MinValue;

            // Subscribe to unit awar control changes thus allowing us to see if we need to set the apply button state to on or off.
            Ixmebex.UIControls.Helpers.SubscribeToUnitAwareControlChanges(this.Controls, UnitAwareControlChangeEventHandler);
        }

        /// <summary>
        /// Matches the Elapsed handler's signature so that the handler can re-post itself to the UI
        /// thread.
        /// </summary>
        private delegate void UpdateAgeTime(object sender, ElapsedEventArgs e);

        /// <summary>
        /// The Callback - This is the function called by the event throw from the Timer. It gets the age of the last Pinger update.
        /// </summary>
        /// <param name="sender">The sender of the event thrown, usually the timer object</param>
        /// <param name="e">The arguments thrown from the event.</param>
        private void UpdateAgeTimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed may be raised off the UI thread, so the call is re-posted to the form's
            // thread before the text box is touched.
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateAgeTime(UpdateAgeTimerOnElapsed), sender, e);
            }
            else
            {
                if (m_lastUpdateTime != CommonTime.MinValue)
                {
                    // m_iTimeProvider is only assigned in Subscribe; this branch runs only after
                    // an observation has set m_lastUpdateTime, which itself needs the provider.
                    TimeSpan secondsSinceLastUpdate = m_iTimeProvider.GetApproximateCommonTime() - m_lastUpdateTime;
                    // Whole hours come from TotalHours, so an age over a day keeps counting, for
                    // example 26:05:03, instead of wrapping the way the Hours property would.
                    var hours = Math.Floor(secondsSinceLastUpdate.TotalHours);
                    var minutes = secondsSinceLastUpdate.Minutes;
                    var seconds = secondsSinceLastUpdate.Seconds;
                    m_updateAge.Text = hours.ToString("00") + ":" + minutes.ToString("00") + ":" + seconds.ToString("00");
                }
            }
        }

        #region Event handlers

        /// <summary>
        /// The Unit Aware Control Change Event Handler. This routine is called whenever one of the:
        /// UnitAwareControlChangeEventArgs: ChangeType.MouseClick
        ///                                  ChangeType.KeyPress
        ///                                  ChangeType.BitToggle
        /// happens to a unit aware control. This gives us the ability to know when the "Apply" button needs to be enabled
        /// and therefore ready for the user to click.
        /// </summary>
        /// <param name="sender">Who sent the event.</param>
        /// <param name="args">Change arguments.</param>
        private void UnitAwareControlChangeEventHandler(object sender, UnitAwareControlChangeEventArgs args)
        {
            switch (args.ChangeType)
            {
                case ChangeType.MouseClick:
                case ChangeType.KeyPress:
                case ChangeType.BitToggle:
                    // Checkbox changes never reach SetApplyButtonState, so toggling auto zoom, the
                    // waterfall or auto detect does not light the Apply button.
                    if (sender is StandardCheckBox)
                    {
                        // Do nothing as the "auto zoom" and "Waterfall enabled" checkboxes are not related to the apply button.
                    }
                    else // all other Unit Aware Controls calling us that we need to act on
                    {
                        // Set the state of the Apply button.
                        SetApplyButtonState();
                    }
                    break;
            }
        }

        /// <summary>
        /// Method sets the apply button to be enabled or disabled under the condition that at least one of the unit
        /// aware controls has had a "UserModified" event.
        /// </summary>
        private void SetApplyButtonState()
        {
            // Apply is enabled only while at least one unit-aware control still carries its
            // UserModified flag; m_ApplyButton_Click clears those flags.
            bool bEnable = Ixmebex.UIControls.Helpers.HasAtLeastOneUnitAwareControlChanged(this.Controls);
            m_ApplyButton.Enabled = bEnable;
            // Checked mirrors Enabled so that the pressed border colour, enabled in the
            // constructor, highlights pending changes.
            m_ApplyButton.Checked = bEnable;
        }

        /// <summary>
        /// The user has released the mouse button over this control.  Adjust the transceiver gain to account for whatever
        /// the user dragged the slider bar to.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="mouseEventArgs"></param>
        private void GainSliderOnMouseUp(object sender, MouseEventArgs mouseEventArgs)
        {
            // Only slider positions from 0 to 70 are sent to the tracker; any other position
            // leaves the gain unchanged.
            if (m_GainSlider.SliderPosition >= 0 &&
                m_GainSlider.SliderPosition <= 70)
            {
                // The slider is inverted: gain = max − min − position. With the default 0–70 range
                // and the slider at 50, the gain sent is 70 − 0 − 50 = 20.
                m_iPingerTracker.TransceiverGain = (int)(m_GainSlider.SliderMaxPosition - m_GainSlider.SliderMinPosition - m_GainSlider.SliderPosition);
                
                // if the FFT heartbeat is running, we have to restart it for the change to have any immediate effect
                if (m_bFFTRunning == true)
                {
                    // A running FFT stream keeps the old gain until it is restarted; when the
                    // stream is off, the new gain is only stored.
                    m_iPingerTracker.RestartFFTStream();
                }
            }
        }

        #endregion Event handlers

        #region External methods

        /// <summary>
        /// Must be called before the form is used. With no device provider it returns at once and
        /// leaves the tracker null.
        /// </summary>
        public void Subscribe(IReferenceFrameManager iReferenceFrameManage, IDeviceProvider iDeviceProvider, ITimeProvider timeProvider)
        {
            if (iDeviceProvider == null)
            {
                return;
            }
            m_iTimeProvider = timeProvider;
            m_iPingerTracker = iDeviceProvider.GetPingerTracker();
            m_iReferenceFrameManager = iReferenceFrameManage;
            // The slider position is set before the gain push below, so the initial gain is 70 − 0
            // − 50 = 20 on the default range.
            m_GainSlider.SliderPosition = 50;

            if (m_iPingerTracker != null)
            {
                ((IPingerTrackerEvents)m_iPingerTracker).SubscribeTo_NoiseMeasurment(this.NoisePlotDataEventHandler, 0L);
                ((IPingerTrackerEvents)m_iPingerTracker).SubscribeTo_UsblVectorObservations(this.USBLPlotPositionEventHandler, 0L);

                m_SoundSpeed.Speed = m_iPingerTracker.SoundSpeed;
                m_BeaconDepth.Depth = m_iPingerTracker.Depth;

                IChannel channel = m_iPingerTracker.Channel;
                // A tracker with a channel shows the channel's description text. Otherwise it
                // shows the raw frequency rounded to whole Hz, which ParseFrequencyFromDisplay
                // later reads back as a number.
                if (channel != null)
                {
                    m_Frequency.Text = channel.ChannelEnum.GetDescriptionAttributeFromEnumValue();
                    m_PulseLengthBox.Value = channel.PulseLengthMs;
                }
                else
                {
                    m_Frequency.Text = Math.Round(m_iPingerTracker.Frequency, 0).ToString(CultureInfo.InvariantCulture);
                    m_PulseLengthBox.Value = m_iPingerTracker.DefaultPulseLengthMs;
                }

                m_iPingerTracker.TransceiverGain = (int)(m_GainSlider.SliderMaxPosition - m_GainSlider.SliderMinPosition - m_GainSlider.SliderPosition);
            }

            if (m_iPingerTracker == null)
            {
                return;
            }

            // Selects the first transceiver and may narrow the gain slider to that transceiver's
            // limits.
            PopulateTransceiverCombo();

            // set the checkbox accordingly and start the FFT process if appropriate
            if (m_EnableWaterfallCheckBox.Checked == true)
            {
                // If the stream fails to start, unchecking the box raises CheckedChanged, which
                // stops the stream and clears m_bFFTRunning.
                bool started = m_iPingerTracker.StartFFTStream();
                m_bFFTRunning = started;
                m_EnableWaterfallCheckBox.Checked = started;                
            }
        }

        #endregion

        #region Event callback methods

        /// <summary>
        /// Runs once per noise batch from the tracker. It draws waterfall slices and, when auto
        /// detect is on and tracking is running, looks for a loud tone to offer as a retune.
        /// </summary>
        private void NoisePlotDataEventHandler(object sender, IList<EventArgs> eventArgs)
        {
            // The event args provided to the event handler persist only for the duration of the event handler,
            // and hence cannot be used directly by the asynchronous calls made in the code below.

            if (FormHelper.InvokeRequired(this))
            {
                // The same handler is queued on the UI thread with the same sender and argument
                // list.
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(this.NoisePlotDataEventHandler), sender, eventArgs);
                return;
            }

            // noiseValues, dominantNoiseFrequency and mainNoise restart for each argument.
            foreach (var arg in eventArgs)
            {
                // Prepare the temporary Waterfall data storage
                List<double> noiseValues = new List<double>();
                double dominantNoiseFrequency = 0;
                double mainNoise = 0;

                if (arg is PingerTrackerNoiseObsEventArgs)
                {
                    PingerTrackerNoiseObsEventArgs temp = arg as PingerTrackerNoiseObsEventArgs;
                    var map = temp.NoiseObservations;

                    foreach (IPingerTrackerNoiseObs pingerObs in map)
                    {
                        // Displayed value = 26 − Noise. For example, a reading of 100 becomes −74
                        // on the waterfall, and the level compared below is 74.
                        double noise = -(pingerObs.Noise - 26);
                        noiseValues.Add(noise);
                        // Because mainNoise starts at 0, only bins with a positive frequency and a
                        // reading above 26 can become the dominant tone; the loudest such bin
                        // wins.
                        if (pingerObs.Frequency > 0 && -1.0 * noise > mainNoise)
                        {
                            dominantNoiseFrequency = pingerObs.Frequency;
                            mainNoise = -1.0 * noise;
                        }
                    }
                }

                if (noiseValues.Count > 0)
                {
                    // Slices with more than 64 values are dropped by UpdateWaterFallDisplay.
                    UpdateWaterFallDisplay(noiseValues);

                    int noiseLevelThreshold = 65;
                    // Start being disabled means tracking is running. The level must exceed 65,
                    // which is a raw reading above 91, for example 95 gives 95 − 26 = 69.
                    if (m_AutoDetectSignalsCheckBox.Checked && !m_StartButton.Enabled && mainNoise > noiseLevelThreshold)
                    {
                        // Converts kHz to Hz, so 12.5 becomes 12500, the unit used by the
                        // frequency box and by UpdateMainFrequency.
                        double mainFrequency = dominantNoiseFrequency * 1000; //readings come from class in kHz
                        UpdateMainFrequency(mainFrequency);
                    }
                }
            }
        }

        private void UpdateMainFrequency(double mainFrequency)
        {
            //If this frequency has been rejected already, then ignore this signal
            foreach (var unwantedFoundFrequency in m_UnwantedFoundFrequencies)
            {
                // A declined frequency of 12000 Hz suppresses detections from 11501 to 12499 Hz;
                // 12600 Hz would still be offered.
                if (Math.Abs(unwantedFoundFrequency - mainFrequency) < 500)
                {
                    return;
                }
            }

            double nFrequency;
            ChannelEnumerate eChannelNameParsed;
            bool parsedResult = ParseFrequencyFromDisplay(out nFrequency, out eChannelNameParsed);
            string channelDescription = string.Empty;
            bool frequencyFound = false;

            if (parsedResult)
            {
                // With 10000 in the box, a detection at 12500 Hz qualifies (|12500 − 10000| = 2500
                // > 1000 and 12500 > 8000). A detection at 10800 Hz does not.
                frequencyFound = (Math.Abs(mainFrequency - nFrequency) > 1000) && (mainFrequency > 8000);
                channelDescription = "tones at " + (nFrequency / 1000).ToString("F3") + " kHz";
            }
            else if (eChannelNameParsed != ChannelEnumerate.Undefined)
            {
                channelDescription = eChannelNameParsed.GetDescriptionAttributeFromEnumValue();
                int frequencyOfChannel = m_iPingerTracker.GetFrequencyOfChannelByEnum(eChannelNameParsed,
                                                                                      Frequency_Band.HIGH_BAND);
                frequencyFound = (Math.Abs(mainFrequency - frequencyOfChannel) > 1000) && (mainFrequency > 8000);
            }

            // When the box holds neither a number nor a known channel, frequencyFound stays false
            // and no dialog is shown.
            if ((frequencyFound == true) && (m_bDisplayingAutoDetectDialog == false))
            {
                m_bDisplayingAutoDetectDialog = true;
                DialogResult dr = MessageForm.ShowDialog("The system is configured to listen for replies from "
                                                             + channelDescription
                                                             + ". A signal has been received at "
                                                             + (mainFrequency / 1000).ToString("F3")
                                                             + " kHz.\r\n Would you like to listen for this signal instead?",
                                                          MessageBoxButtons.YesNo, false, FormStartPosition.CenterParent);
                // Cleared after the modal dialog returns, whatever the answer, so later detections
                // can prompt again.
                m_bDisplayingAutoDetectDialog = false;
                if (dr == DialogResult.Yes)
                {
                    m_iPingerTracker.Frequency = mainFrequency;
                    // Clearing the channel makes the tracker use the raw frequency, and the box
                    // now shows plain Hz, which the next parse reads as a number.
                    m_iPingerTracker.Channel = null;
                    m_Frequency.Text = mainFrequency.ToString(CultureInfo.InvariantCulture);
                    // Stop then start makes tracking pick up the new frequency.
                    m_iPingerTracker.StopPingerTracking();
                    m_iPingerTracker.StartPingerTracking();
                }
                else
                {
                    // The exact detected value is stored; the 500 Hz window above is applied
                    // around it.
                    m_UnwantedFoundFrequencies.Add(mainFrequency);
                }
            }
        }

        /// <summary>
        /// Returns true only for numeric text. For non-empty text that is not a number, the text is
        /// matched against channel descriptions, and the channel output stays Undefined when
        /// nothing matches.
        /// </summary>
        private bool ParseFrequencyFromDisplay(out double nFrequency, out ChannelEnumerate eChannelNameParsed)
        {
            // Double.TryParse without a culture uses the current culture, while the box is filled
            // with invariant-culture text.
            bool parsed = Double.TryParse(m_Frequency.Text, out nFrequency);
            eChannelNameParsed = ChannelEnumerate.Undefined;
            if ((parsed == false) && (!string.IsNullOrEmpty(m_Frequency.Text)))
            {
                var enumVal = EnumSupport.GetEnumFromDescriptionAttribute(typeof(ChannelEnumerate), m_Frequency.Text);
                if (enumVal != null)
                {
                    eChannelNameParsed = (ChannelEnumerate) enumVal;
                }
            }
            return parsed;
        }

        /// <summary>
        /// Runs for each batch of position observations; every observation moves the chart and
        /// elevation gauge and refreshes the signal readouts.
        /// </summary>
        private void USBLPlotPositionEventHandler(object sender, IList<EventArgs> eventArgs)
        {
            // The event args provided to the event handler persist only for the duration of the event handler,
            // and hence cannot be used directly by the asynchronous calls made in the code below.

            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(this.USBLPlotPositionEventHandler), sender, eventArgs);
                return;
            }

            foreach (var arg in eventArgs)
            {
                if (arg is PingerTrackerPositionObsEventArgs)
                {
                    PingerTrackerPositionObsEventArgs temp = arg as PingerTrackerPositionObsEventArgs;
                    var map = temp.PositionObservations;

                    // Observations are applied in order, so the last one in the batch is what
                    // remains on screen.
                    foreach (IPingerTrackerPositionObs pingerObs in map)
                {
                    UpdateChartDisplay(pingerObs.L, pingerObs.M, pingerObs.Elevation);
                    UpdateSignalDiagnostics(pingerObs);
                }
            }
        }
        }

        private delegate void UpdateSignalDiagnosticsMarshall(IPingerTrackerPositionObs iPositionObs);
        private void UpdateSignalDiagnostics(IPingerTrackerPositionObs pingerObs)
        {
            // A null observation leaves the last update time and the readouts as they were.
            if (pingerObs == null)
            {
                return;
            }

            if (InvokeRequired)
            {
                BeginInvoke(new UpdateSignalDiagnosticsMarshall(UpdateSignalDiagnostics), pingerObs);
            }

            // Note last update time.
            m_lastUpdateTime = m_iTimeProvider.GetApproximateCommonTime();
            // Two-digit year first, then month, day and 24-hour time.
            m_LastUpdateTimeTextBox.Text = m_lastUpdateTime.ToString("yy/MM/dd HH:mm:ss");

            // Note signal diagnostics.
            if (pingerObs.SNR > -10000)
            {
                m_SignalSNR.Value = pingerObs.SNR;
            }
            else
            {
                m_SignalSNR.Clear();
            }
            // int.MinValue marks a missing dBV reading, which blanks the box.
            if (pingerObs.dBV != int.MinValue)
            {
                m_SignaldBV.Value = pingerObs.dBV;
            }
            else
            {
                m_SignaldBV.Clear();
            }
        }

        private delegate void UpdateChartDisplayMarshall(double dL, double dM, double dElevation);
        private void UpdateChartDisplay(double dL, double dM, double dElevation)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateChartDisplayMarshall(UpdateChartDisplay), dL, dM, dElevation);
            }
            else
            {
                if (pingerChart1 != null)
                {
                    pingerChart1.UpdatePosition(dL, dM);

                    // With auto zoom on, the chart rescales after every position so the latest
                    // point stays in view.
                    if (m_AutoZoomCheckbox.Checked)
                    {
                        pingerChart1.ZoomToFit();
                    }
                }

                if (elevationCtrl1 != null)
                {
                    elevationCtrl1.Elevation = dElevation;
                }
            }
        }

        private delegate void UpdateWaterFallDisplayMarshall(List<double> noiseValues);
        private void UpdateWaterFallDisplay(List<double> noiseValues)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateWaterFallDisplayMarshall(UpdateWaterFallDisplay), noiseValues);
            }
            else
            {
                // Slices longer than 64 values, the width given to Waterfall.Initialize, are
                // skipped rather than drawn.
                if (noiseValues.Count <= 64)
                {
                    Waterfall.AddSlice(noiseValues.ToArray());
                }
            }
        }

        #endregion Event callback methods

        #region Internal methods

        /// <summary>
        /// Rebuilds the transceiver list from the reference-frame manager and points the tracker at
        /// the first entry.
        /// </summary>
        private void PopulateTransceiverCombo()
        {
            // Remove any items already in the combo box.
            m_TransceiverCombo.Clear();

            // Popluate the combo box.
            List<DeviceUID> devices = m_iReferenceFrameManager.GetDeviceUIDs();
            foreach (DeviceUID uid in devices)
            {
                // Only transceiver devices that have a reference frame are listed, shown by that
                // frame's name.
                if (uid is TransceiverDeviceUID)
                {
                    var reference = m_iReferenceFrameManager.GetReferenceFrame((ReferenceFrameUID)uid);
                    if (reference != null)
                    {
                        NameUIDPair pair = new NameUIDPair(reference.GetName(), reference.GetUID());
                        m_TransceiverCombo.Add(pair);
                    }
                }
            }

            // Select the first transceiver (if there is one)
            if (m_TransceiverCombo.Count > 0)
            {
                // Selecting the entry in code marks the combo as changed; UserModified is reset
                // below once the tracker has been given the transceiver, so it does not count as a
                // pending edit.
                m_TransceiverCombo.SelectedIndex = 0;
                m_TransceiverCombo.UserModified = true;

                // Assign the selected transceiver to the locator
                NameUIDPair selected = m_TransceiverCombo.SelectedItem as NameUIDPair;
                if (selected != null)
                {
                    m_iPingerTracker.TransceiverUID = (selected.UID as DeviceUID);
                    m_TransceiverCombo.UserModified = false;
                    // Runs after TransceiverUID is assigned, so the limits read belong to the
                    // newly selected transceiver.
                    UpdateGainSliderMinMax();
                }
            }
        }

        private void UpdateGainSliderMinMax()
        {
            int gainMin, gainMax;
            m_iPingerTracker.GetTransceiverGainMinMax(out gainMin, out gainMax);
            // Int32.MinValue in either output means the limits are unknown, and the slider falls
            // back to 0–70.
            if (gainMin != Int32.MinValue && gainMax != Int32.MinValue)
            {
                m_GainSlider.SetMinMaxValues(gainMin, gainMax);
            }
            else
            {
                m_GainSlider.SetMinMaxValues(0, 70);
            }
        }

        #endregion Internal methods

        #region Button callbacks

        /// <summary>
        /// Does nothing without a selected transceiver. Otherwise it locks the setup controls, then
        /// applies the channel or frequency and starts tracking.
        /// </summary>
        private void StartButton_Click(object sender, EventArgs e)
        {
            NameUIDPair selected = m_TransceiverCombo.SelectedItem as NameUIDPair;
            if (selected != null)
            {
                // Update the UI to reflect pinger locating being on.
                m_StartButton.Enabled = false;
                m_StopButton.Enabled = !m_StartButton.Enabled;
                EnableDisableControls(false);

                // Assign the selected transceiver to the locator and stop user edits.
                m_TransceiverCombo.UserModified = false;
                m_iPingerTracker.TransceiverUID = (selected.UID as DeviceUID);
                UpdateGainSliderMinMax();

                //Apply the user specified Frequency to the Pinger Locator
                double frequency;
                ChannelEnumerate channel;
                bool parsedResult = ParseFrequencyFromDisplay(out frequency, out channel);
                bool freqencySet = false;

                // A recognised channel takes precedence. Its pulse length comes from the tracker's
                // channel settings, not from the pulse length box.
                if (channel != ChannelEnumerate.Undefined)
                {
                    m_iPingerTracker.SetFrequencyByEnum(channel, Frequency_Band.HIGH_BAND);
                    freqencySet = true;
                }
                else if (parsedResult == true)
                {
                    // The numeric path takes the pulse length from the box and clears the channel
                    // so that the raw frequency is used.
                    m_iPingerTracker.Frequency = frequency;
                    m_iPingerTracker.PulseLengthMs = (int)m_PulseLengthBox.Value;
                    m_iPingerTracker.Channel = null;
                    freqencySet = true;
                }

                if (freqencySet)
                {
                    // Sound speed is pushed only when a frequency was accepted, just before
                    // tracking starts.
                    m_iPingerTracker.SoundSpeed = m_SoundSpeed.Speed;
                    m_iPingerTracker.StartPingerTracking();
                    m_Frequency.UserModified = false;
                    m_PulseLengthBox.UserModified = false;
                }
                else
                {
                    // Undoes the lock-out from the top of the method, so the user can correct the
                    // entry and press Start again.
                    m_StartButton.Enabled = true;
                    m_StopButton.Enabled = !m_StartButton.Enabled;
                    EnableDisableControls(true);

                    MessageForm.ShowDialog("Cannot start pinger locating as an invalid channel or frequency has been entered.", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
                }
            }
        }

        /// <summary>
        /// Close the screen gracefully. Check to see whether the user has left a field with
        /// an invalid (data) value entered without pressing escape on it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_CloseButton_Click_1(object sender, EventArgs e)
        {
            // The age timer is also stopped when the form closes by any route.
            if (m_updateAgeTimer != null)
            {
                m_updateAgeTimer.Stop();
            }

            // Tracking and the FFT stream are stopped only when a transceiver is selected, after
            // the tracker is pointed at it.
            NameUIDPair selected = m_TransceiverCombo.SelectedItem as NameUIDPair;

            if (selected != null)
            {
                m_TransceiverCombo.UserModified = false;
                m_iPingerTracker.TransceiverUID = (selected.UID as DeviceUID);
                m_iPingerTracker.StopPingerTracking();
                m_iPingerTracker.StopFFTStream();
            }
        }

        /// <summary>
        /// standard shutdown stuff - called from both close request and stop button
        /// </summary>
        private void Shutdown()
        {
            // Stops tracking but leaves the FFT stream running, so the waterfall keeps updating
            // after Stop.
            NameUIDPair selected = m_TransceiverCombo.SelectedItem as NameUIDPair;

            if (selected != null)
            {
                m_TransceiverCombo.UserModified = false;
                m_iPingerTracker.TransceiverUID = (selected.UID as DeviceUID);
                m_iPingerTracker.StopPingerTracking();
            }
        }

        private void m_StopButton_Click(object sender, EventArgs e)
        {
            // The buttons and controls are restored before the tracker is stopped.
            m_StartButton.Enabled = true;
            m_StopButton.Enabled = !m_StartButton.Enabled;
            EnableDisableControls(true);
            Shutdown();
        }

        /// <summary>
        /// The user has clicked on the Apply button.
        /// Push the current depth, speed and pulse length values in the transceiver data fields.
        /// </summary>
        /// <param name="sender">Unused</param>
        /// <param name="e">Unused</param>
        private void m_ApplyButton_Click(object sender, EventArgs e)
        {
            // These values are pushed without restarting tracking.
            m_iPingerTracker.SoundSpeed = m_SoundSpeed.Speed;
            m_iPingerTracker.Depth = m_BeaconDepth.Depth;
            m_iPingerTracker.PulseLengthMs = (int)m_PulseLengthBox.Value;

            // Switch off the Apply button and clear all UserModified fields.
            m_ApplyButton.Checked = false;
            // Clearing every UserModified flag makes HasAtLeastOneUnitAwareControlChanged false
            // until the next edit; the button's Enabled state is left for the next change event to
            // reset.
            Ixmebex.UIControls.Helpers.ClearUserModified(this.Controls);
        }

        /// <summary>
        /// Locks the setup fields while tracking runs; the gain slider, checkboxes and Apply are
        /// not affected.
        /// </summary>
        private void EnableDisableControls(bool bEnable)
        {
            m_TransceiverCombo.IsEnabled = bEnable;
            m_Frequency.Enabled = bEnable;
            m_AddressGridButton.Enabled = bEnable;
            m_SoundSpeed.ReadOnly = !bEnable;
            m_BeaconDepth.ReadOnly = !bEnable;
            m_PulseLengthBox.Enabled = bEnable;
        }

        private void m_AddressGridButton_Click(object sender, EventArgs e)
        {
            // The tracker is changed only when the selector closes with OK; cancelling leaves
            // everything as it was.
            ChannelSelector cs = new ChannelSelector();

            if (cs.ShowDialog() == DialogResult.OK)
            {
                // The third argument reads Channel.Band when a channel is set.
                m_iPingerTracker.SetFrequencyByAddressAndBand(cs.AddressCell, cs.Band, m_iPingerTracker.Channel != null ? m_iPingerTracker.Channel.Band : Frequency_Band.Unknown);

                if (m_iPingerTracker.Channel != null)
                {
                    // A channel result shows its description and its own pulse length; otherwise
                    // the raw frequency is shown with the tracker's default pulse length.
                    m_Frequency.Text = m_iPingerTracker.Channel.ChannelEnum.GetDescriptionAttributeFromEnumValue();
                    m_PulseLengthBox.Value = m_iPingerTracker.Channel.PulseLengthMs;
                }
                else
                {
                    m_Frequency.Text = m_iPingerTracker.Frequency.ToString(CultureInfo.InvariantCulture);
                    m_PulseLengthBox.Value = m_iPingerTracker.DefaultPulseLengthMs;
                }
            }
        }

        /// <summary>
        /// Unsubscribes before stopping the stream so no further callbacks are queued against a
        /// closing form.
        /// </summary>
        private void PingerToolForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_updateAgeTimer != null)
            {
                m_updateAgeTimer.Stop();
                m_updateAgeTimer.Elapsed -= UpdateAgeTimerOnElapsed;
            }
            ((IPingerTrackerEvents)m_iPingerTracker).UnSubscribeTo_NoiseMeasurments(this.NoisePlotDataEventHandler);
            ((IPingerTrackerEvents)m_iPingerTracker).UnSubscribeTo_UsblVectorObservations(this.USBLPlotPositionEventHandler);
            // Shutdown stops tracking only; the FFT stream is stopped separately here.
            m_iPingerTracker.StopFFTStream();
            Shutdown();
        }

        /// <summary>
        /// callback to send a Start/Stop message to the pinger locator when the state of this checkbox is changed
        /// 
        /// This can be done any time
        /// 
        /// If it is already locating, and the waterfall is restarted, the existing displayed data is blown away
        /// (since the fft stream restarts). It does not restart, but simply resumes, the locating side
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_EnableWaterfallCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (m_EnableWaterfallCheckBox.Checked == true)
            {
                // start the FFT stream
                m_bFFTRunning = m_iPingerTracker.StartFFTStream();
                // Cleared so the checkbox never counts as a pending change for the Apply button.
                m_EnableWaterfallCheckBox.UserModified = false;
            }
            else
            {
                // only stop the fft stream - the listen process will fail to open the listeners and complain, but not thrown an exception. Live with it
                m_iPingerTracker.StopFFTStream();
                m_bFFTRunning = false;
                m_EnableWaterfallCheckBox.UserModified = false;
            }
        }

        /// <summary>
        /// Clear unwanted frequency list, since there is no explicit command to reset unwanted frequencies.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_AutoDetectSignalsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking forgets every declined frequency, so re-enabling auto detect can offer
            // them again.
            if (!m_AutoDetectSignalsCheckBox.Checked)
            {
                m_UnwantedFoundFrequencies.Clear();
            }
        }
        #endregion Button callbacks

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox2;
        private Ixmebex.UIControls.StandardButton m_StartButton;
        private System.Windows.Forms.Integration.ElementHost m_WaterFallHost;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox3;
        private Ixmebex.UIControls.ElevationCtrl elevationCtrl1;
        private Ixmebex.UIControls.StandardLabel standardLabel3;
        private Ixmebex.UIControls.SpeedBox m_SoundSpeed;
        private Ixmebex.UIControls.StandardLabel standardLabel4;
        private Ixmebex.UIControls.DepthBox m_BeaconDepth;
        private Ixmebex.UIControls.StandardLabel standardLabel7;
        private Ixmebex.UIControls.StandardLabel standardLabel11;
        private Ixmebex.UIControls.NumericBox m_SignalSNR;
        private Ixmebex.UIControls.StandardLabel standardLabel9;
        private Ixmebex.UIControls.NumericBox m_SignaldBV;
        private Ixmebex.UIControls.StandardLabel standardLabel10;
        private Ixmebex.UIControls.StandardLabel standardLabel12;
        private System.Windows.Forms.Integration.ElementHost m_TransceiverComboHost;
        private Ixmebex.UIControls.StandardButton m_StopButton;
        private Ixmebex.UIControls.StandardButton m_ApplyButton;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_TransceiverCombo;
        private Ixmebex.UIControls.StandardButton m_AddressGridButton;
        private Ixmebex.UIControls.StandardLabel standardLabel6;
        private Ixmebex.UIControls.StandardTextBox m_Frequency;
        private PingerChart pingerChart1;
        private Ixmebex.UIControls.StandardTextBox m_LastUpdateTimeTextBox;
        private Ixmebex.UIControls.StandardCheckBox m_AutoZoomCheckbox;
        private Ixmebex.UIControls.StandardLabel standardLabel2;
        private Ixmebex.UIControls.StandardLabel standardLabel1;
        private Ixmebex.UIControls.NumericBox m_PulseLengthBox;
        private Ixmebex.UIControls.StandardCheckBox m_EnableWaterfallCheckBox;
        private Ixmebex.UIControls.StandardCheckBox m_AutoDetectSignalsCheckBox;
        /// <summary>
        /// WPF control hosted in m_WaterFallHost through ElementHost; the constructor sets it to 64
        /// values per slice.
        /// </summary>
        private Ixmebex.Waterfall Waterfall;
        /// <summary>
        /// Its range is replaced at runtime, first by the constructor and then by
        /// UpdateGainSliderMinMax.
        /// </summary>
        private Ixmebex.UIControls.SimpleSlider m_GainSlider;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Ixmebex.UIControls.RotatableLabel m_TransceiverGainLabel;
        private Ixmebex.UIControls.StandardLabel standardLabel8;
        private Ixmebex.UIControls.StandardLabel standardLabel5;
        private Ixmebex.UIControls.StandardTextBox m_updateAge;
        private Ixmebex.UIControls.StandardLabel standardLabel13;

        protected override void Dispose(bool disposing)
        {
            // Only designer-held components are disposed here; m_updateAgeTimer is not among them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Several values set here are overridden by the constructor, which runs
        /// afterwards: Start enabled, no negative pulse lengths, gain range 0–70. The
        /// CheckedChanged handlers are attached after Checked is set to true, so building the form
        /// does not start the FFT stream.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_TransceiverComboHost = new System.Windows.Forms.Integration.ElementHost();
            this.m_TransceiverCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.standardLabel12 = new Ixmebex.UIControls.StandardLabel();
            this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.m_PulseLengthBox = new Ixmebex.UIControls.NumericBox();
            this.m_Frequency = new Ixmebex.UIControls.StandardTextBox();
            this.m_AddressGridButton = new Ixmebex.UIControls.StandardButton();
            this.standardLabel11 = new Ixmebex.UIControls.StandardLabel();
            this.m_SignalSNR = new Ixmebex.UIControls.NumericBox();
            this.standardLabel9 = new Ixmebex.UIControls.StandardLabel();
            this.m_SignaldBV = new Ixmebex.UIControls.NumericBox();
            this.standardLabel10 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel4 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel6 = new Ixmebex.UIControls.StandardLabel();
            this.m_BeaconDepth = new Ixmebex.UIControls.DepthBox();
            this.standardLabel3 = new Ixmebex.UIControls.StandardLabel();
            this.m_SoundSpeed = new Ixmebex.UIControls.SpeedBox();
            this.standardLabel7 = new Ixmebex.UIControls.StandardLabel();
            this.m_StartButton = new Ixmebex.UIControls.StandardButton();
            this.m_WaterFallHost = new System.Windows.Forms.Integration.ElementHost();
            this.Waterfall = new Ixmebex.Waterfall();
            this.standardGroupBox3 = new Ixmebex.UIControls.StandardGroupBox();
            this.standardLabel8 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel5 = new Ixmebex.UIControls.StandardLabel();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_TransceiverGainLabel = new Ixmebex.UIControls.RotatableLabel();
            this.m_AutoDetectSignalsCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_EnableWaterfallCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_GainSlider = new Ixmebex.UIControls.SimpleSlider();
            this.elevationCtrl1 = new Ixmebex.UIControls.ElevationCtrl();
            this.pingerChart1 = new PingerChart();
            this.m_LastUpdateTimeTextBox = new Ixmebex.UIControls.StandardTextBox();
            this.m_StopButton = new Ixmebex.UIControls.StandardButton();
            this.m_ApplyButton = new Ixmebex.UIControls.StandardButton();
            this.m_AutoZoomCheckbox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_updateAge = new Ixmebex.UIControls.StandardTextBox();
            this.standardLabel13 = new Ixmebex.UIControls.StandardLabel();
            this.standardGroupBox2.SuspendLayout();
            this.standardGroupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_PrintButton
            // 
            this.m_PrintButton.Location = new System.Drawing.Point(812, 628);
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Location = new System.Drawing.Point(894, 628);
            this.m_CloseButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_CloseButton_Click_1);
            // 
            // m_TransceiverComboHost
            // 
            this.m_TransceiverComboHost.Location = new System.Drawing.Point(115, 21);
            this.m_TransceiverComboHost.Name = "m_TransceiverComboHost";
            this.m_TransceiverComboHost.Size = new System.Drawing.Size(133, 32);
            this.m_TransceiverComboHost.TabIndex = 12;
            this.m_TransceiverComboHost.Text = "elementHost1";
            this.m_TransceiverComboHost.Child = this.m_TransceiverCombo;
            // 
            // standardLabel12
            // 
            this.standardLabel12.AutoSize = true;
            this.standardLabel12.BackColor = System.Drawing.Color.Black;
            this.standardLabel12.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel12.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel12.Location = new System.Drawing.Point(29, 31);
            this.standardLabel12.Name = "standardLabel12";
            this.standardLabel12.Size = new System.Drawing.Size(70, 15);
            this.standardLabel12.TabIndex = 11;
            this.standardLabel12.Text = "Transceiver";
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.standardLabel2);
            this.standardGroupBox2.Controls.Add(this.standardLabel1);
            this.standardGroupBox2.Controls.Add(this.m_PulseLengthBox);
            this.standardGroupBox2.Controls.Add(this.m_Frequency);
            this.standardGroupBox2.Controls.Add(this.m_TransceiverComboHost);
            this.standardGroupBox2.Controls.Add(this.standardLabel12);
            this.standardGroupBox2.Controls.Add(this.m_AddressGridButton);
            this.standardGroupBox2.Controls.Add(this.standardLabel11);
            this.standardGroupBox2.Controls.Add(this.m_SignalSNR);
            this.standardGroupBox2.Controls.Add(this.standardLabel9);
            this.standardGroupBox2.Controls.Add(this.m_SignaldBV);
            this.standardGroupBox2.Controls.Add(this.standardLabel10);
            this.standardGroupBox2.Controls.Add(this.standardLabel4);
            this.standardGroupBox2.Controls.Add(this.standardLabel6);
            this.standardGroupBox2.Controls.Add(this.m_BeaconDepth);
            this.standardGroupBox2.Controls.Add(this.standardLabel3);
            this.standardGroupBox2.Controls.Add(this.m_SoundSpeed);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(12, 340);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Size = new System.Drawing.Size(260, 280);
            this.standardGroupBox2.TabIndex = 5;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Monitor";
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(29, 101);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(79, 15);
            this.standardLabel2.TabIndex = 20;
            this.standardLabel2.Text = "Pulse Length";
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(211, 101);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(24, 15);
            this.standardLabel1.TabIndex = 19;
            this.standardLabel1.Text = "ms";
            // 
            // m_PulseLengthBox
            // 
            this.m_PulseLengthBox.AllowNegative = true;
            this.m_PulseLengthBox.BackColor = System.Drawing.Color.Black;
            this.m_PulseLengthBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_PulseLengthBox.DecimalPlaces = ((uint)(0u));
            this.m_PulseLengthBox.FireUACChangeEventOnUpdate = false;
            this.m_PulseLengthBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_PulseLengthBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_PulseLengthBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_PulseLengthBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_PulseLengthBox.HighlightOnUserModify = true;
            this.m_PulseLengthBox.Increment = 1D;
            this.m_PulseLengthBox.InvalidValue = "";
            this.m_PulseLengthBox.Location = new System.Drawing.Point(115, 97);
            this.m_PulseLengthBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_PulseLengthBox.MaxValue = double.MaxValue;
            this.m_PulseLengthBox.MinValue = double.MinValue;
            this.m_PulseLengthBox.Name = "m_PulseLengthBox";
            this.m_PulseLengthBox.Size = new System.Drawing.Size(93, 26);
            this.m_PulseLengthBox.TabIndex = 18;
            this.m_PulseLengthBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_PulseLengthBox.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_PulseLengthBox.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_PulseLengthBox.UserModified = false;
            this.m_PulseLengthBox.Valid = false;
            this.m_PulseLengthBox.Value = double.NaN;
            this.m_PulseLengthBox.WordWrap = false;
            // 
            // m_Frequency
            // 
            this.m_Frequency.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_Frequency.BackColor = System.Drawing.Color.Black;
            this.m_Frequency.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_Frequency.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_Frequency.ForeColor = System.Drawing.Color.LightBlue;
            this.m_Frequency.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_Frequency.HighlightForeColor = System.Drawing.Color.Black;
            this.m_Frequency.HighlightOnUserModify = true;
            this.m_Frequency.Location = new System.Drawing.Point(115, 63);
            this.m_Frequency.Margin = new System.Windows.Forms.Padding(5);
            this.m_Frequency.MultilineSupportsEnter = false;
            this.m_Frequency.Name = "m_Frequency";
            this.m_Frequency.Size = new System.Drawing.Size(93, 26);
            this.m_Frequency.TabIndex = 17;
            this.m_Frequency.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_Frequency.UserModified = false;
            // 
            // m_AddressGridButton
            // 
            this.m_AddressGridButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_AddressGridButton.BackColor = System.Drawing.Color.Transparent;
            this.m_AddressGridButton.BorderWidth = 2;
            this.m_AddressGridButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_AddressGridButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_AddressGridButton.Checked = false;
            this.m_AddressGridButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_AddressGridButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_AddressGridButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_AddressGridButton.HideImageWhenDisabled = false;
            this.m_AddressGridButton.HorizontalImageOverlapWithText = 0;
            this.m_AddressGridButton.Image = null;
            this.m_AddressGridButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_AddressGridButton.InsideBorderMargin = 2;
            this.m_AddressGridButton.Label = "...";
            this.m_AddressGridButton.Location = new System.Drawing.Point(214, 62);
            this.m_AddressGridButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_AddressGridButton.Name = "m_AddressGridButton";
            this.m_AddressGridButton.OrangeLook = false;
            this.m_AddressGridButton.PressShift = 2;
            this.m_AddressGridButton.Size = new System.Drawing.Size(36, 30);
            this.m_AddressGridButton.TabIndex = 12;
            this.m_AddressGridButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_AddressGridButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_AddressGridButton.Toggle = false;
            this.m_AddressGridButton.UseButtonPressedBorderColour = true;
            this.m_AddressGridButton.VerticalTextShift = 0;
            this.m_AddressGridButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_AddressGridButton_Click);
            // 
            // standardLabel11
            // 
            this.standardLabel11.AutoSize = true;
            this.standardLabel11.BackColor = System.Drawing.Color.Black;
            this.standardLabel11.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel11.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel11.Location = new System.Drawing.Point(216, 240);
            this.standardLabel11.Name = "standardLabel11";
            this.standardLabel11.Size = new System.Drawing.Size(22, 15);
            this.standardLabel11.TabIndex = 16;
            this.standardLabel11.Text = "dB";
            // 
            // m_SignalSNR
            // 
            this.m_SignalSNR.AllowNegative = true;
            this.m_SignalSNR.BackColor = System.Drawing.Color.Black;
            this.m_SignalSNR.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_SignalSNR.DecimalPlaces = ((uint)(0u));
            this.m_SignalSNR.Enabled = false;
            this.m_SignalSNR.FireUACChangeEventOnUpdate = false;
            this.m_SignalSNR.Font = new System.Drawing.Font("Arial", 12F);
            this.m_SignalSNR.ForeColor = System.Drawing.Color.LightBlue;
            this.m_SignalSNR.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_SignalSNR.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SignalSNR.HighlightOnUserModify = true;
            this.m_SignalSNR.Increment = 1D;
            this.m_SignalSNR.InvalidValue = "";
            this.m_SignalSNR.Location = new System.Drawing.Point(115, 236);
            this.m_SignalSNR.Margin = new System.Windows.Forms.Padding(5);
            this.m_SignalSNR.MaxValue = double.MaxValue;
            this.m_SignalSNR.MinValue = double.MinValue;
            this.m_SignalSNR.Name = "m_SignalSNR";
            this.m_SignalSNR.Size = new System.Drawing.Size(93, 26);
            this.m_SignalSNR.TabIndex = 15;
            this.m_SignalSNR.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_SignalSNR.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_SignalSNR.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_SignalSNR.UserModified = false;
            this.m_SignalSNR.Valid = false;
            this.m_SignalSNR.Value = double.NaN;
            this.m_SignalSNR.WordWrap = false;
            // 
            // standardLabel9
            // 
            this.standardLabel9.AutoSize = true;
            this.standardLabel9.BackColor = System.Drawing.Color.Black;
            this.standardLabel9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel9.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel9.Location = new System.Drawing.Point(74, 242);
            this.standardLabel9.Name = "standardLabel9";
            this.standardLabel9.Size = new System.Drawing.Size(33, 15);
            this.standardLabel9.TabIndex = 14;
            this.standardLabel9.Text = "SNR";
            // 
            // m_SignaldBV
            // 
            this.m_SignaldBV.AllowNegative = true;
            this.m_SignaldBV.BackColor = System.Drawing.Color.Black;
            this.m_SignaldBV.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_SignaldBV.DecimalPlaces = ((uint)(0u));
            this.m_SignaldBV.Enabled = false;
            this.m_SignaldBV.FireUACChangeEventOnUpdate = false;
            this.m_SignaldBV.Font = new System.Drawing.Font("Arial", 12F);
            this.m_SignaldBV.ForeColor = System.Drawing.Color.LightBlue;
            this.m_SignaldBV.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_SignaldBV.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SignaldBV.HighlightOnUserModify = true;
            this.m_SignaldBV.Increment = 1D;
            this.m_SignaldBV.InvalidValue = "";
            this.m_SignaldBV.Location = new System.Drawing.Point(115, 201);
            this.m_SignaldBV.Margin = new System.Windows.Forms.Padding(5);
            this.m_SignaldBV.MaxValue = double.MaxValue;
            this.m_SignaldBV.MinValue = double.MinValue;
            this.m_SignaldBV.Name = "m_SignaldBV";
            this.m_SignaldBV.Size = new System.Drawing.Size(93, 26);
            this.m_SignaldBV.TabIndex = 13;
            this.m_SignaldBV.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_SignaldBV.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_SignaldBV.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_SignaldBV.UserModified = false;
            this.m_SignaldBV.Valid = false;
            this.m_SignaldBV.Value = double.NaN;
            this.m_SignaldBV.WordWrap = false;
            // 
            // standardLabel10
            // 
            this.standardLabel10.AutoSize = true;
            this.standardLabel10.BackColor = System.Drawing.Color.Black;
            this.standardLabel10.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel10.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel10.Location = new System.Drawing.Point(78, 206);
            this.standardLabel10.Name = "standardLabel10";
            this.standardLabel10.Size = new System.Drawing.Size(29, 15);
            this.standardLabel10.TabIndex = 12;
            this.standardLabel10.Text = "dBV";
            // 
            // standardLabel4
            // 
            this.standardLabel4.AutoSize = true;
            this.standardLabel4.BackColor = System.Drawing.Color.Black;
            this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel4.Location = new System.Drawing.Point(21, 172);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new System.Drawing.Size(49, 15);
            this.standardLabel4.TabIndex = 5;
            this.standardLabel4.Text = "Beacon";
            // 
            // standardLabel6
            // 
            this.standardLabel6.AutoSize = true;
            this.standardLabel6.BackColor = System.Drawing.Color.Black;
            this.standardLabel6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel6.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel6.Location = new System.Drawing.Point(19, 61);
            this.standardLabel6.Name = "standardLabel6";
            this.standardLabel6.Size = new System.Drawing.Size(90, 30);
            this.standardLabel6.TabIndex = 6;
            this.standardLabel6.Text = "Channel /\r\nFrequency (Hz)";
            // 
            // m_BeaconDepth
            // 
            this.m_BeaconDepth.AutoSize = true;
            this.m_BeaconDepth.BackColor = System.Drawing.Color.Black;
            this.m_BeaconDepth.DecimalPlaces = ((uint)(1u));
            this.m_BeaconDepth.Depth = double.NaN;
            this.m_BeaconDepth.DepthLabel = "Depth";
            this.m_BeaconDepth.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_BeaconDepth.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_BeaconDepth.HighlightForeColor = System.Drawing.Color.Black;
            this.m_BeaconDepth.HighlightOnUserModify = true;
            this.m_BeaconDepth.Location = new System.Drawing.Point(57, 166);
            this.m_BeaconDepth.Margin = new System.Windows.Forms.Padding(5);
            this.m_BeaconDepth.Name = "m_BeaconDepth";
            this.m_BeaconDepth.ReadOnly = false;
            this.m_BeaconDepth.Size = new System.Drawing.Size(190, 26);
            this.m_BeaconDepth.TabIndex = 4;
            this.m_BeaconDepth.UserModified = false;
            this.m_BeaconDepth.Valid = false;
            // 
            // standardLabel3
            // 
            this.standardLabel3.AutoSize = true;
            this.standardLabel3.BackColor = System.Drawing.Color.Black;
            this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel3.Location = new System.Drawing.Point(25, 137);
            this.standardLabel3.Name = "standardLabel3";
            this.standardLabel3.Size = new System.Drawing.Size(43, 15);
            this.standardLabel3.TabIndex = 3;
            this.standardLabel3.Text = "Sound";
            // 
            // m_SoundSpeed
            // 
            this.m_SoundSpeed.AutoSize = true;
            this.m_SoundSpeed.BackColor = System.Drawing.Color.Black;
            this.m_SoundSpeed.DecimalPlaces = ((uint)(1u));
            this.m_SoundSpeed.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_SoundSpeed.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_SoundSpeed.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SoundSpeed.HighlightOnUserModify = true;
            this.m_SoundSpeed.Location = new System.Drawing.Point(57, 131);
            this.m_SoundSpeed.Margin = new System.Windows.Forms.Padding(5);
            this.m_SoundSpeed.MaxValue = 1600D;
            this.m_SoundSpeed.MinValue = 0D;
            this.m_SoundSpeed.Name = "m_SoundSpeed";
            this.m_SoundSpeed.ReadOnly = false;
            this.m_SoundSpeed.Size = new System.Drawing.Size(190, 26);
            this.m_SoundSpeed.Speed = double.NaN;
            this.m_SoundSpeed.SpeedLabel = "Speed";
            this.m_SoundSpeed.TabIndex = 0;
            this.m_SoundSpeed.UserModified = false;
            this.m_SoundSpeed.Valid = false;
            // 
            // standardLabel7
            // 
            this.standardLabel7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.standardLabel7.AutoSize = true;
            this.standardLabel7.BackColor = System.Drawing.Color.Black;
            this.standardLabel7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel7.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel7.Location = new System.Drawing.Point(16, 277);
            this.standardLabel7.Name = "standardLabel7";
            this.standardLabel7.Size = new System.Drawing.Size(71, 15);
            this.standardLabel7.TabIndex = 9;
            this.standardLabel7.Text = "Last update";
            // 
            // m_StartButton
            // 
            this.m_StartButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_StartButton.BackColor = System.Drawing.Color.Transparent;
            this.m_StartButton.BorderWidth = 2;
            this.m_StartButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_StartButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_StartButton.Checked = false;
            this.m_StartButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_StartButton.Enabled = false;
            this.m_StartButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_StartButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_StartButton.HideImageWhenDisabled = false;
            this.m_StartButton.HorizontalImageOverlapWithText = 0;
            this.m_StartButton.Image = null;
            this.m_StartButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_StartButton.InsideBorderMargin = 2;
            this.m_StartButton.Label = "Start";
            this.m_StartButton.Location = new System.Drawing.Point(12, 628);
            this.m_StartButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_StartButton.Name = "m_StartButton";
            this.m_StartButton.OrangeLook = false;
            this.m_StartButton.PressShift = 2;
            this.m_StartButton.Size = new System.Drawing.Size(81, 60);
            this.m_StartButton.TabIndex = 6;
            this.m_StartButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_StartButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_StartButton.Toggle = false;
            this.m_StartButton.UseButtonPressedBorderColour = true;
            this.m_StartButton.VerticalTextShift = 0;
            this.m_StartButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.StartButton_Click);
            // 
            // m_WaterFallHost
            // 
            this.m_WaterFallHost.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_WaterFallHost.Location = new System.Drawing.Point(13, 20);
            this.m_WaterFallHost.Name = "m_WaterFallHost";
            this.m_WaterFallHost.Size = new System.Drawing.Size(408, 254);
            this.m_WaterFallHost.TabIndex = 8;
            this.m_WaterFallHost.Text = "elementHost1";
            this.m_WaterFallHost.Child = this.Waterfall;
            // 
            // standardGroupBox3
            // 
            this.standardGroupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.standardGroupBox3.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox3.Controls.Add(this.standardLabel8);
            this.standardGroupBox3.Controls.Add(this.standardLabel5);
            this.standardGroupBox3.Controls.Add(this.elementHost1);
            this.standardGroupBox3.Controls.Add(this.m_AutoDetectSignalsCheckBox);
            this.standardGroupBox3.Controls.Add(this.m_EnableWaterfallCheckBox);
            this.standardGroupBox3.Controls.Add(this.m_GainSlider);
            this.standardGroupBox3.Controls.Add(this.elevationCtrl1);
            this.standardGroupBox3.Controls.Add(this.m_WaterFallHost);
            this.standardGroupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox3.Location = new System.Drawing.Point(278, 340);
            this.standardGroupBox3.Name = "standardGroupBox3";
            this.standardGroupBox3.Size = new System.Drawing.Size(694, 280);
            this.standardGroupBox3.TabIndex = 9;
            this.standardGroupBox3.TabStop = false;
            this.standardGroupBox3.Text = "Waterfall";
            // 
            // standardLabel8
            // 
            this.standardLabel8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.standardLabel8.AutoSize = true;
            this.standardLabel8.BackColor = System.Drawing.Color.Black;
            this.standardLabel8.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel8.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel8.Location = new System.Drawing.Point(463, 247);
            this.standardLabel8.Name = "standardLabel8";
            this.standardLabel8.Size = new System.Drawing.Size(28, 15);
            this.standardLabel8.TabIndex = 22;
            this.standardLabel8.Text = "Min";
            // 
            // standardLabel5
            // 
            this.standardLabel5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.standardLabel5.AutoSize = true;
            this.standardLabel5.BackColor = System.Drawing.Color.Black;
            this.standardLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel5.Location = new System.Drawing.Point(463, 56);
            this.standardLabel5.Name = "standardLabel5";
            this.standardLabel5.Size = new System.Drawing.Size(31, 15);
            this.standardLabel5.TabIndex = 21;
            this.standardLabel5.Text = "Max";
            // 
            // elementHost1
            // 
            this.elementHost1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.elementHost1.Location = new System.Drawing.Point(470, 103);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(17, 118);
            this.elementHost1.TabIndex = 19;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_TransceiverGainLabel;
            // 
            // m_AutoDetectSignalsCheckBox
            // 
            this.m_AutoDetectSignalsCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_AutoDetectSignalsCheckBox.AutoSize = true;
            this.m_AutoDetectSignalsCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_AutoDetectSignalsCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_AutoDetectSignalsCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_AutoDetectSignalsCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_AutoDetectSignalsCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_AutoDetectSignalsCheckBox.HighlightOnUserModify = false;
            this.m_AutoDetectSignalsCheckBox.Location = new System.Drawing.Point(548, 22);
            this.m_AutoDetectSignalsCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_AutoDetectSignalsCheckBox.Name = "m_AutoDetectSignalsCheckBox";
            this.m_AutoDetectSignalsCheckBox.Size = new System.Drawing.Size(134, 20);
            this.m_AutoDetectSignalsCheckBox.TabIndex = 20;
            this.m_AutoDetectSignalsCheckBox.Text = "Auto Detect Signals";
            this.m_AutoDetectSignalsCheckBox.UserModified = false;
            this.m_AutoDetectSignalsCheckBox.UseVisualStyleBackColor = false;
            this.m_AutoDetectSignalsCheckBox.CheckedChanged += new System.EventHandler(this.m_AutoDetectSignalsCheckBox_CheckedChanged);
            // 
            // m_EnableWaterfallCheckBox
            // 
            this.m_EnableWaterfallCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_EnableWaterfallCheckBox.AutoSize = true;
            this.m_EnableWaterfallCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_EnableWaterfallCheckBox.Checked = true;
            this.m_EnableWaterfallCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_EnableWaterfallCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_EnableWaterfallCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_EnableWaterfallCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_EnableWaterfallCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_EnableWaterfallCheckBox.HighlightOnUserModify = true;
            this.m_EnableWaterfallCheckBox.Location = new System.Drawing.Point(429, 22);
            this.m_EnableWaterfallCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_EnableWaterfallCheckBox.Name = "m_EnableWaterfallCheckBox";
            this.m_EnableWaterfallCheckBox.Size = new System.Drawing.Size(116, 20);
            this.m_EnableWaterfallCheckBox.TabIndex = 19;
            this.m_EnableWaterfallCheckBox.Text = "Enable Waterfall";
            this.m_EnableWaterfallCheckBox.UserModified = false;
            this.m_EnableWaterfallCheckBox.UseVisualStyleBackColor = false;
            this.m_EnableWaterfallCheckBox.CheckedChanged += new System.EventHandler(this.m_EnableWaterfallCheckBox_CheckedChanged);
            // 
            // m_GainSlider
            // 
            this.m_GainSlider.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_GainSlider.BackColor = System.Drawing.Color.Black;
            this.m_GainSlider.BarColour = System.Drawing.Color.SteelBlue;
            this.m_GainSlider.BarWidth = 7;
            this.m_GainSlider.ButtonColourActive = System.Drawing.Color.SteelBlue;
            this.m_GainSlider.ButtonColourInActive = System.Drawing.Color.SteelBlue;
            this.m_GainSlider.ButtonSize = new System.Drawing.Size(30, 25);
            this.m_GainSlider.ForeColor = System.Drawing.Color.Black;
            this.m_GainSlider.Location = new System.Drawing.Point(427, 62);
            this.m_GainSlider.Name = "m_GainSlider";
            this.m_GainSlider.Size = new System.Drawing.Size(37, 212);
            this.m_GainSlider.SliderBorderColour = System.Drawing.Color.SteelBlue;
            this.m_GainSlider.SliderBorderVisible = false;
            this.m_GainSlider.SliderBorderWidth = 1F;
            this.m_GainSlider.SliderButtonBorderWidth = 1F;
            this.m_GainSlider.SliderEnabled = true;
            this.m_GainSlider.SliderLabel = "";
            this.m_GainSlider.SliderLabelColour = System.Drawing.Color.SteelBlue;
            this.m_GainSlider.SliderLabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_GainSlider.SliderPosition = 0.5D;
            this.m_GainSlider.TabIndex = 19;
            // 
            // elevationCtrl1
            // 
            this.elevationCtrl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.elevationCtrl1.ArrowWidth = Ixmebex.UIControls.ElevationCtrl.eArrowWidth.Medium;
            this.elevationCtrl1.BackColor = System.Drawing.Color.Black;
            this.elevationCtrl1.ColourFillFace = true;
            this.elevationCtrl1.ColourFillGuageBar = true;
            this.elevationCtrl1.Elevation = 0D;
            this.elevationCtrl1.FaceColourFillBottom = System.Drawing.Color.Black;
            this.elevationCtrl1.FaceColourFillTop = System.Drawing.Color.Black;
            this.elevationCtrl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.elevationCtrl1.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.elevationCtrl1.GaugeArrowColour = System.Drawing.Color.LightSkyBlue;
            this.elevationCtrl1.GaugeBorderColour = System.Drawing.Color.LightSkyBlue;
            this.elevationCtrl1.GaugeFillColourOne = System.Drawing.Color.Black;
            this.elevationCtrl1.GaugeFillColourTwo = System.Drawing.Color.Black;
            this.elevationCtrl1.Location = new System.Drawing.Point(524, 63);
            this.elevationCtrl1.Name = "elevationCtrl1";
            this.elevationCtrl1.Size = new System.Drawing.Size(169, 210);
            this.elevationCtrl1.TabIndex = 0;
            // 
            // pingerChart1
            // 
            this.pingerChart1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pingerChart1.Location = new System.Drawing.Point(13, 12);
            this.pingerChart1.Name = "pingerChart1";
            this.pingerChart1.Size = new System.Drawing.Size(959, 325);
            this.pingerChart1.TabIndex = 11;
            // 
            // m_LastUpdateTimeTextBox
            // 
            this.m_LastUpdateTimeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_LastUpdateTimeTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_LastUpdateTimeTextBox.BackColor = System.Drawing.Color.Black;
            this.m_LastUpdateTimeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_LastUpdateTimeTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_LastUpdateTimeTextBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_LastUpdateTimeTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_LastUpdateTimeTextBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LastUpdateTimeTextBox.HighlightOnUserModify = true;
            this.m_LastUpdateTimeTextBox.Location = new System.Drawing.Point(95, 272);
            this.m_LastUpdateTimeTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_LastUpdateTimeTextBox.MultilineSupportsEnter = false;
            this.m_LastUpdateTimeTextBox.Name = "m_LastUpdateTimeTextBox";
            this.m_LastUpdateTimeTextBox.ReadOnly = true;
            this.m_LastUpdateTimeTextBox.Size = new System.Drawing.Size(156, 26);
            this.m_LastUpdateTimeTextBox.TabIndex = 18;
            this.m_LastUpdateTimeTextBox.UserModified = false;
            // 
            // m_StopButton
            // 
            this.m_StopButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_StopButton.BackColor = System.Drawing.Color.Transparent;
            this.m_StopButton.BorderWidth = 2;
            this.m_StopButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_StopButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_StopButton.Checked = false;
            this.m_StopButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_StopButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_StopButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_StopButton.HideImageWhenDisabled = false;
            this.m_StopButton.HorizontalImageOverlapWithText = 0;
            this.m_StopButton.Image = null;
            this.m_StopButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_StopButton.InsideBorderMargin = 2;
            this.m_StopButton.Label = "Stop";
            this.m_StopButton.Location = new System.Drawing.Point(95, 628);
            this.m_StopButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_StopButton.Name = "m_StopButton";
            this.m_StopButton.OrangeLook = false;
            this.m_StopButton.PressShift = 2;
            this.m_StopButton.Size = new System.Drawing.Size(81, 60);
            this.m_StopButton.TabIndex = 10;
            this.m_StopButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_StopButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_StopButton.Toggle = false;
            this.m_StopButton.UseButtonPressedBorderColour = true;
            this.m_StopButton.VerticalTextShift = 0;
            this.m_StopButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_StopButton_Click);
            // 
            // m_ApplyButton
            // 
            this.m_ApplyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_ApplyButton.BackColor = System.Drawing.Color.Transparent;
            this.m_ApplyButton.BorderWidth = 2;
            this.m_ApplyButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_ApplyButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_ApplyButton.Checked = false;
            this.m_ApplyButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_ApplyButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ApplyButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ApplyButton.HideImageWhenDisabled = false;
            this.m_ApplyButton.HorizontalImageOverlapWithText = 0;
            this.m_ApplyButton.Image = null;
            this.m_ApplyButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ApplyButton.InsideBorderMargin = 2;
            this.m_ApplyButton.Label = "Apply";
            this.m_ApplyButton.Location = new System.Drawing.Point(181, 628);
            this.m_ApplyButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_ApplyButton.Name = "m_ApplyButton";
            this.m_ApplyButton.OrangeLook = false;
            this.m_ApplyButton.PressShift = 2;
            this.m_ApplyButton.Size = new System.Drawing.Size(81, 60);
            this.m_ApplyButton.TabIndex = 10;
            this.m_ApplyButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ApplyButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ApplyButton.Toggle = false;
            this.m_ApplyButton.UseButtonPressedBorderColour = true;
            this.m_ApplyButton.VerticalTextShift = 0;
            this.m_ApplyButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_ApplyButton_Click);
            // 
            // m_AutoZoomCheckbox
            // 
            this.m_AutoZoomCheckbox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_AutoZoomCheckbox.AutoSize = true;
            this.m_AutoZoomCheckbox.BackColor = System.Drawing.Color.Black;
            this.m_AutoZoomCheckbox.Checked = true;
            this.m_AutoZoomCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_AutoZoomCheckbox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_AutoZoomCheckbox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_AutoZoomCheckbox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_AutoZoomCheckbox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_AutoZoomCheckbox.HighlightOnUserModify = false;
            this.m_AutoZoomCheckbox.Location = new System.Drawing.Point(873, 303);
            this.m_AutoZoomCheckbox.Margin = new System.Windows.Forms.Padding(5);
            this.m_AutoZoomCheckbox.Name = "m_AutoZoomCheckbox";
            this.m_AutoZoomCheckbox.Size = new System.Drawing.Size(84, 20);
            this.m_AutoZoomCheckbox.TabIndex = 12;
            this.m_AutoZoomCheckbox.Text = "Auto zoom";
            this.m_AutoZoomCheckbox.UserModified = false;
            this.m_AutoZoomCheckbox.UseVisualStyleBackColor = false;
            // 
            // m_updateAge
            // 
            this.m_updateAge.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_updateAge.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_updateAge.BackColor = System.Drawing.Color.Black;
            this.m_updateAge.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_updateAge.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_updateAge.ForeColor = System.Drawing.Color.LightBlue;
            this.m_updateAge.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_updateAge.HighlightForeColor = System.Drawing.Color.Black;
            this.m_updateAge.HighlightOnUserModify = true;
            this.m_updateAge.Location = new System.Drawing.Point(95, 306);
            this.m_updateAge.Margin = new System.Windows.Forms.Padding(5);
            this.m_updateAge.MultilineSupportsEnter = false;
            this.m_updateAge.Name = "m_updateAge";
            this.m_updateAge.ReadOnly = true;
            this.m_updateAge.Size = new System.Drawing.Size(156, 26);
            this.m_updateAge.TabIndex = 20;
            this.m_updateAge.UserModified = false;
            // 
            // standardLabel13
            // 
            this.standardLabel13.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.standardLabel13.AutoSize = true;
            this.standardLabel13.BackColor = System.Drawing.Color.Black;
            this.standardLabel13.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel13.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel13.Location = new System.Drawing.Point(59, 311);
            this.standardLabel13.Name = "standardLabel13";
            this.standardLabel13.Size = new System.Drawing.Size(28, 15);
            this.standardLabel13.TabIndex = 19;
            this.standardLabel13.Text = "Age";
            // 
            // PingerToolForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 695);
            this.Controls.Add(this.m_updateAge);
            this.Controls.Add(this.standardLabel13);
            this.Controls.Add(this.m_ApplyButton);
            this.Controls.Add(this.m_LastUpdateTimeTextBox);
            this.Controls.Add(this.standardLabel7);
            this.Controls.Add(this.m_AutoZoomCheckbox);
            this.Controls.Add(this.m_StopButton);
            this.Controls.Add(this.standardGroupBox3);
            this.Controls.Add(this.m_StartButton);
            this.Controls.Add(this.standardGroupBox2);
            this.Controls.Add(this.pingerChart1);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "PingerToolForm";
            this.Text = "Pinger Locator";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PingerToolForm_FormClosing);
            this.Controls.SetChildIndex(this.pingerChart1, 0);
            this.Controls.SetChildIndex(this.standardGroupBox2, 0);
            this.Controls.SetChildIndex(this.m_StartButton, 0);
            this.Controls.SetChildIndex(this.standardGroupBox3, 0);
            this.Controls.SetChildIndex(this.m_StopButton, 0);
            this.Controls.SetChildIndex(this.m_AutoZoomCheckbox, 0);
            this.Controls.SetChildIndex(this.standardLabel7, 0);
            this.Controls.SetChildIndex(this.m_LastUpdateTimeTextBox, 0);
            this.Controls.SetChildIndex(this.m_PrintButton, 0);
            this.Controls.SetChildIndex(this.m_CloseButton, 0);
            this.Controls.SetChildIndex(this.m_ApplyButton, 0);
            this.Controls.SetChildIndex(this.standardLabel13, 0);
            this.Controls.SetChildIndex(this.m_updateAge, 0);
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            this.standardGroupBox3.ResumeLayout(false);
            this.standardGroupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
