/*
 * Runs a timed attitude calibration on the transceiver picked in the combo and offers to write the
 * resulting pitch and roll corrections back to it. Picking a transceiver creates a
 * TransceiverAttitudeCalibrationTool the first time, or re-targets the existing one, and
 * subscribes two callbacks to it. Start launches a run of cTestDurationSecs, timed by a Stopwatch.
 * The tool then reports readings through ReceiveCalibrationData and state changes through
 * ReceiveCalibrationState, and both are re-posted onto the UI thread. A Rotate state blocks on an
 * operator prompt before the tool is resumed, and Complete or the Calculate button shows the
 * latest corrections and commits them on Yes. Subscribe must run before any selection is made,
 * because the device lookups use the provider it stores.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

using Ixmebex.NReferenceFrame;
using Ixmebex.UI.Helpers;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;

namespace Ixmebex.UI
{
	public partial class FactoryCalibrationForm : Ixmebex.UIControls.PrintableForm
	{
		// Allow this Object to live 'for ever'...
		public override Object InitializeLifetimeService()
		{
			return (null);
		}

		/// <summary>
		/// Set only by Subscribe and used to register and remove the three reference-frame
		/// handlers; null until then.
		/// </summary>
		IReferenceFrameManager m_ReferenceFrameManager = null;
		/// <summary>
		/// Turns the selected reference frame's UID into a device, both when a transceiver is
		/// picked and when corrections are saved; until Subscribe sets it, those lookups throw and
		/// the exception is only logged.
		/// </summary>
		IDeviceProvider			m_DeviceProvider		= null;
		IMainUIHost				m_MainUIHost			= null;
        
        /// <summary>
        /// Created on the first successful selection and reused afterwards, so its two callback
        /// subscriptions are made only once; UnSubscribe clears it so the next selection builds a
        /// fresh tool.
        /// </summary>
        private TransceiverAttitudeCalibrationTool m_CalibrationTool = null;

        /// <summary>
        /// Measures run time only to drive the progress bar; it is paused while the rotate prompt
        /// is open, so the operator's handling time is not counted.
        /// </summary>
        private Stopwatch m_CalibrationTime = new Stopwatch();

        /// <summary>
        /// Overwritten by every state event, so the prompt always shows the corrections from the
        /// most recent state report.
        /// </summary>
        private double m_dCorrectedPitch;
        private double m_dCorrectedRoll;

        /// <summary>
        /// Passed to the tool's Start and also used as the denominator when converting elapsed time
        /// into a progress percentage.
        /// </summary>
        private const int cTestDurationSecs = 30;

        #region Initialization

        public FactoryCalibrationForm()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

			// So that it doesn't appear in the Print process...
			m_ProgressIndicator.RemoveAllToolTips();

			m_CalibrationTool = null;

            // Applies the current colour scheme once at construction; the override below runs
            // again whenever the user changes it.
            SettingDayTimeColorsChanged();
        }

        #endregion initialization
        #region Functionality

        /// <summary>
		/// Called when the user has changed the colour scheme
		/// </summary>
		protected override void SettingDayTimeColorsChanged()
		{
			base.SettingDayTimeColorsChanged();
			// Recolours the form's combo controls, which the base call does not handle.
			UACHelper.SetProteusComboColours(Controls, Ixmebex.UIControls.Properties.Settings.Default.ColourScheme);
		}

        /// <summary>
        /// Returns the form to its idle state: the run timer and progress bar are zeroed, Stop and
        /// Calculate are disabled, and selection and printing are enabled again. Start is enabled
        /// only if a transceiver is already selected.
        /// </summary>
        private void Reset()
        {
            sbCalculate.Enabled = false;
            m_ProgressIndicator.Enabled = false;
            m_CalibrationTime.Stop();
            m_CalibrationTime.Reset();
            m_ProgressIndicator.Percent = 0.0;
            sbStop.Enabled = false;
            sbStart.Enabled = m_TransceiversCombo.SelectedIndex > -1;
            m_TransceiversCombo.Enabled = true;
            m_PrintButton.Enabled = true;

            lblDS1ObservationsCount.Text = "0";
            // The count lives in Tag as a boxed int because ReceiveCalibrationData unboxes it with
            // (int) before incrementing; storing any other type there would make that cast throw.
            lblDS1ObservationsCount.Tag = 0;

            lblDS2ObservationsCount.Text = "0";
            lblDS2ObservationsCount.Tag = 0;
        }

        /// <summary>
        /// Shows the stored corrections to three decimals, so 0.12345 displays as 0.123, and asks
        /// whether to save them. On Yes it looks up the device behind the current selection and
        /// hands it to the tool's Commit. Nothing is saved on No, on an empty selection or when no
        /// device is found, and a failed save is only logged, so the operator sees no error.
        /// </summary>
        private void PromptToSaveCorrections()
        {
            // Sort out the focus...
            FocusTool();
            if (Ixmebex.UIControls.MessageForm.ShowDialog(string.Format("Pitch correction: {0:F3}\r\nRoll correction: {1:F3}\r\n\r\nWould you like to save these values?", m_dCorrectedPitch, m_dCorrectedRoll), 
                                              MessageBoxButtons.YesNo, false, FormStartPosition.CenterScreen) == DialogResult.Yes)
            {
                // Save the correction directly to the Transceiver...
                try
                {
                    IDeviceReferenceFrame oSelectedRefFrame = m_TransceiversCombo.SelectedItem;
                    if (oSelectedRefFrame != null)
                    {
                        IDevice oDevice = m_DeviceProvider.GetDevice(oSelectedRefFrame.GetUID() as DeviceUID);
                        // A SWorD's Transceiver is one level up...
                        if (oDevice != null && oDevice.DeviceType == typeof(Everyone.Ixmebex.Devices.Scout_GDT))
                        {
                            oDevice = m_DeviceProvider.GetDevice(oSelectedRefFrame.GetParentUID() as DeviceUID);
                        }
                        if (oDevice != null)
                        {
                            // The as cast yields null when the device does not implement
                            // ITransceiver.
                            m_CalibrationTool.Commit(oDevice as ITransceiver);
                        }
                    }
                }
                catch(Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        #endregion functionality
        #region Callbacks

        /// <summary>
        /// Stops any active run before closing; a failed Stop is only logged, so the form always
        /// proceeds to Reset and then to the base close.
        /// </summary>
        protected override void CloseButtonClicked()
        {
            if (m_CalibrationTool != null)
            {
                try
                {
                    m_CalibrationTool.Stop();
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }

            Reset();

            base.CloseButtonClicked();
        }

		/// <summary>
		/// Maps the selection to a device, going up to the parent frame's device when the selected
		/// device is a Scout_GDT. Start is enabled only when a device was found. If an exception
		/// escapes before the final assignment, Start keeps whatever state it had before.
		/// </summary>
		private void cmbTransceivers_SelectedIndexChanged(object sender, EventArgs e)
		{
            try
			{
				// Default to 'No'
				bool possible4Test = false;

                if (m_TransceiversCombo.SelectedIndex > -1)
                {
                    IDeviceReferenceFrame oSelectedRefFrame = m_TransceiversCombo.SelectedItem;
                    
                    if (oSelectedRefFrame != null)
                    {
                        // Get the Transceiver 
                        IDevice oDevice = m_DeviceProvider.GetDevice(oSelectedRefFrame.GetUID() as DeviceUID);
                        // Is it a SWorD? If so you have to go up a level for the Transceiver...
                        if (oDevice != null && oDevice.DeviceType == typeof(global::Everyone.Ixmebex.Devices.Scout_GDT))
                        {
                            // The parent UID is cast with as, so a parent that is not a DeviceUID
                            // gives a null lookup and leaves Start disabled.
                            ReferenceFrameUID uid = oSelectedRefFrame.GetParentUID();
                            oDevice = m_DeviceProvider.GetDevice(uid as DeviceUID);
                        }

                        if (oDevice != null)
                        {
                            if (m_CalibrationTool == null)
                            {
                                m_CalibrationTool = new TransceiverAttitudeCalibrationTool(oDevice);
                                if (m_CalibrationTool != null)
                                {
									m_CalibrationTool.SubscribeTo_CalibrationData(ReceiveCalibrationData);
									m_CalibrationTool.SubscribeTo_CalibrationState(ReceiveCalibrationState);

                                    // Displey buttons...
                                    possible4Test = true;
                                }
                            }
                            else
                            {
                                // Have to clear stuff out because the comms device might have changed...
                                m_CalibrationTool.InitialiseForNewCalibration(oDevice);

                                // Display buttons...
                                possible4Test = true;
                            }
                        }
                    }
                }

                sbStart.Enabled = possible4Test;
			}
			catch(Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

        /// <summary>
        /// Puts the controls into the running state, clears both observation counters and restarts
        /// the timer from zero before starting the tool, so progress and counts describe only this
        /// run.
        /// </summary>
        private void sbStart_Click(object sender, EventArgs e)
        {
            sbStart.Enabled = false;

            m_CalibrationTime.Reset();
            m_CalibrationTime.Start();

            m_ProgressIndicator.Percent = 0D;
            m_ProgressIndicator.Enabled = true;
            m_TransceiversCombo.Enabled = false;

            sbStop.Enabled = true;
            sbCalculate.Enabled = false;
            m_PrintButton.Enabled = false;

            lblDS1ObservationsCount.Text = "0";
            lblDS1ObservationsCount.Tag = 0;

            lblDS2ObservationsCount.Text = "0";
            lblDS2ObservationsCount.Tag = 0;

            try
            {
                // Start is enabled only once a selection has produced a tool, so the tool is
                // non-null here.
                m_CalibrationTool.Start(cTestDurationSecs);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);

                MessageForm.ShowDialog(ex.Message, MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);

                Reset();
            }
        }

        /// <summary>
        /// Stops the run and re-enables selection, Start and Calculate. The timer keeps running,
        /// but progress updates are applied only while Stop is enabled, so disabling it freezes the
        /// bar.
        /// </summary>
        private void sbStop_Click(object sender, EventArgs e)
        {
            try
            {
                m_CalibrationTool.Stop();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            m_TransceiversCombo.Enabled = true;
            m_ProgressIndicator.Enabled = false;
            sbStart.Enabled = true;
            sbStop.Enabled = false;
            sbCalculate.Enabled = true;
            m_PrintButton.Enabled = true;
        }

        /// <summary>
        /// Offers to save whatever corrections the last state event reported.
        /// </summary>
        private void sbCalculate_Click(object sender, EventArgs e)
        {
            PromptToSaveCorrections();
        }

        private void FactoryCalibrationForm_Load(object sender, EventArgs e)
        {
            // Brings the controls from their designer defaults to the idle state when the form
            // first loads.
            Reset();
        }

		/// <summary>
		/// State changes received from our object
		/// </summary>
		// this function processes state changes in the AttitudeCOrrectionCalibrator
		public void ReceiveCalibrationState(Object sender, System.Collections.Generic.IList<EventArgs> eaList)
		{
			// Events that arrive while the form is hidden are dropped, not queued. Off the UI
			// thread, the method re-posts itself with the same arguments and returns, and the
			// posted call does the work.
			if (this.Visible)
			{
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new ReceiveCalibrationEvent_UIDelegate(this.ReceiveCalibrationState), new Object[] { sender, eaList });
					return;
				}

				// Find out what the call back has asked of us...
				foreach (EventArgs ea in eaList)
				{
					try
					{
						AttitudeCalibrationStateEventArgs args = ea as AttitudeCalibrationStateEventArgs;
						if (args != null)
						{
							// Corrections are taken from every state event, whatever its state,
							// before the switch runs.
							m_dCorrectedPitch = args.CorrectedPitch;
							m_dCorrectedRoll = args.CorrectedRoll;

							switch (args.State)
							{
								// The timer is paused around the modal prompt, and the tool
								// resumes only after the operator confirms the unit has been
								// turned.
								case CalibrationState.Rotate:
									{
                                        FocusTool();

                                        // Don't update the bar whilst a dialog is up...
                                        m_CalibrationTime.Stop();
                                        MessageForm.ShowDialog("Please rotate the Transceiver 180°", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
                                        m_CalibrationTime.Start();

                                        m_CalibrationTool.Resume();
									}
									break;

								case CalibrationState.Progress:
									{
                                        if (sbStop.Enabled == true)
                                        {
                                            // Centimates position of the bar
                                            double fSecondsTotal = m_CalibrationTime.ElapsedMilliseconds / 1000.0;
                                            // Elapsed seconds as a share of the run length; for
                                            // example, 15,000 ms gives 15 s, and 15 × 100 / 30 is
                                            // 50 percent.
                                            m_ProgressIndicator.Percent = (fSecondsTotal * 100.0) / (double)cTestDurationSecs;
                                        }
									}
									break;

								case CalibrationState.Stopped:
									{
										// A stop with an empty error message changes nothing here,
										// and the controls stay as the Stop handler left them. A
										// stop with an error shows the message and then returns
										// the form to idle.
										if(args.Error != string.Empty)
										{
                                            FocusTool();

											MessageForm.ShowDialog(args.Error, MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);

                                            Reset();
										}
									}
									break;

                                case CalibrationState.Complete:
                                    {
                                        // Complete...
                                        m_CalibrationTime.Stop();

                                        // The timer is stopped before the modal prompt, so the bar
                                        // stays where it was while the operator decides.
                                        PromptToSaveCorrections();

                                        sbStop.Enabled = false;
                                        sbStart.Enabled = true;
                                        sbCalculate.Enabled = true;
                                        m_PrintButton.Enabled = true;
                                        m_TransceiversCombo.Enabled = true;
                                    }
                                    break;

                                // These states need no change to the display.
                                case CalibrationState.Started:
                                case CalibrationState.Calibrating:
                                default:
                                    break;
                            }
						}
					}
					catch (Exception err)
					{
						WindowsEvent.Log(err);
					}
				}
			}
		}

		/// <summary>
		/// Data received from our object
		/// </summary>
		public void ReceiveCalibrationData(Object sender, System.Collections.Generic.IList<EventArgs> eaList)
		{
			// Each data event fills the raw, mean, standard deviation and spread boxes of its data
			// set to three decimals and adds one to that set's counter. Hidden-form and thread
			// handling match ReceiveCalibrationState.
			if (this.Visible)
			{
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new ReceiveCalibrationEvent_UIDelegate(this.ReceiveCalibrationData), new Object[] { sender, eaList });
					return;
				}

				// Find out what the call back has asked of us...
				foreach (EventArgs ea in eaList)
				{
					try
					{
                        AttitudeCalibrationDataEventArgs args = ea as AttitudeCalibrationDataEventArgs;

						if (args.CurrentDataSet == DataSet.One)
                    {
                        txtRawPitch1.Text = string.Format("{0:F3}", args.RawPitch);
                        txtRawRoll1.Text = string.Format("{0:F3}", args.RawRoll);

                        txtMeanPitch1.Text = string.Format("{0:F3}", args.MeanPitch);
                        txtMeanRoll1.Text = string.Format("{0:F3}", args.MeanRoll);

                        txtSDPitch1.Text = string.Format("{0:F3}", args.PitchStandardDeviation);
                        txtSDRoll1.Text = string.Format("{0:F3}", args.RollStandardDeviation);

                        txtSpreadPitch1.Text = string.Format("{0:F3}", args.PitchSpread);
                        txtSpreadRoll1.Text = string.Format("{0:F3}", args.RollSpread);

                        // Tag carries the running count between events and Text only mirrors it;
                        // for example, a Tag of 4 becomes 5, and the label then shows "5".
                        int nCount = (int)lblDS1ObservationsCount.Tag;
                        nCount += 1;
                        lblDS1ObservationsCount.Text = nCount.ToString();
                        lblDS1ObservationsCount.Tag = nCount;
                    }
						else if (args.CurrentDataSet == DataSet.Two)
						{
                        txtRawPitch2.Text = string.Format("{0:F3}", args.RawPitch);
                        txtRawRoll2.Text = string.Format("{0:F3}", args.RawRoll);

                        txtMeanPitch2.Text = string.Format("{0:F3}", args.MeanPitch);
                        txtMeanRoll2.Text = string.Format("{0:F3}", args.MeanRoll);

                        txtSDPitch2.Text = string.Format("{0:F3}", args.PitchStandardDeviation);
                        txtSDRoll2.Text = string.Format("{0:F3}", args.RollStandardDeviation);

                        txtSpreadPitch2.Text = string.Format("{0:F3}", args.PitchSpread);
                        txtSpreadRoll2.Text = string.Format("{0:F3}", args.RollSpread);

                        int nCount = (int)lblDS2ObservationsCount.Tag;
                        nCount += 1;
                        lblDS2ObservationsCount.Text = nCount.ToString();
                        lblDS2ObservationsCount.Tag = nCount;
					}
					}
					catch (Exception err)
					{
						WindowsEvent.Log(err);
					}
				}
			}
		}

		#endregion callbacks
		#region Callbacks: ReferenceFrameManager

		/// <summary>
		/// Only re-posts itself onto the UI thread; once there, it does nothing further.
		/// </summary>
		public void ReferenceFrameAddedHandler(Object sender, System.Collections.Generic.IList<EventArgs> eaList)
		{
			try
			{
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(this.ReferenceFrameAddedHandler), new Object[] { sender, eaList });
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}


		public void ReferenceFrameDeletedHandler(Object sender, System.Collections.Generic.IList<EventArgs> eaList)
		{
			try
			{
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(this.ReferenceFrameDeletedHandler), new Object[] { sender, eaList });
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}


		public void ReferenceFrameChangedHandler(Object sender, System.Collections.Generic.IList<EventArgs> eaList)
		{
			try
			{
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(this.ReferenceFrameChangedHandler), new Object[] { sender, eaList });
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		#endregion callbacks
		#region Public functions

		/// <summary>
		/// Stores the three services and registers the reference-frame handlers with a zero
		/// argument. It then passes the manager to the combo, which supplies the selectable
		/// transceivers.
		/// </summary>
		public void Subscribe(IReferenceFrameManager RFM, IDeviceProvider DP, IMainUIHost imuih)
		{
			m_ReferenceFrameManager = RFM;
			m_DeviceProvider		= DP;
			m_MainUIHost			= imuih;

			if (m_ReferenceFrameManager != null)
			{
				m_ReferenceFrameManager.SubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler, (long)0);
				m_ReferenceFrameManager.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, (long)0);
				m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, (long)0);
			}

			m_TransceiversCombo.Subscribe(m_ReferenceFrameManager);

		}


		/// <summary>
		/// Undoes Subscribe. An active run is stopped before the tool's callbacks are removed, and
		/// the tool is then released and cleared. The base class is unsubscribed last.
		/// </summary>
		public override void UnSubscribe()
		{
			if (m_ReferenceFrameManager != null)
			{
				m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
				m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
				m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
			}

			m_TransceiversCombo.UnSubscribe();

            if (m_CalibrationTool != null)
            {
                m_CalibrationTool.Stop();

				m_CalibrationTool.UnSubscribeTo_CalibrationData(ReceiveCalibrationData);
				m_CalibrationTool.UnSubscribeTo_CalibrationState(ReceiveCalibrationState);
                m_CalibrationTool.UnSubscribe();
                m_CalibrationTool = null;
            }

			base.UnSubscribe();

		}

		#endregion Public functions
	}
}
