/*
 * Backs a modal dialog that edits three values the caller sets first: IsTimeSynchronised,
 * TimeSyncWindowSeconds and TimeSyncWindowOffsetSeconds, plus a UserTransactionLog. OnLoad copies
 * these values into the check box and the two numeric boxes. The check-box handler greys out and
 * locks the parameters when sync is off, and the change handler keeps the OK button in step with
 * any edits. OK writes the edited values back into the properties, sets DialogResult to true and
 * closes, but only on the master system and only after logging each old and new value. Cancel
 * leaves the properties untouched.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Effects;

using WpfShaderEffectLibrary;

namespace Ixmebex.BeaconSetup
{
	/// <summary>
	/// Interaction logic for AcousticTimeSyncWindow.xaml
	/// </summary>
	public partial class AcousticTimeSyncWindow : Ixmebex.UIControls.BaseWindow
	{
		public UI.IUserTransactionLog UserTransactionLog { get; set; }
		/// <summary>
		/// Once set, this flag stays true: the change handler only ORs it, and only a successful OK
		/// resets it.
		/// </summary>
		private bool m_bModified = false;

		/// <summary>
		/// The commands are bound in the XAML to the OK and Cancel handlers; the constructor gives
		/// them their Enter, Return and Escape gestures.
		/// </summary>
		public static RoutedCommand OKCommand = new RoutedCommand();
		public static RoutedCommand CancelCommand = new RoutedCommand();

		/// <summary>
		/// One static grey-scale effect is shared by every instance and applied to the parts that
		/// are disabled.
		/// </summary>
		static private GrayScale m_GreyFilter = new GrayScale();

		public double TimeSyncWindowSeconds
		{
			get
			{
				return m_TimeSyncWindowSeconds;
			}
			set
			{
				m_TimeSyncWindowSeconds = value;
			}
		}
		private double m_TimeSyncWindowSeconds = 5; // This gets over-ridden anyway.

		public double TimeSyncWindowOffsetSeconds
		{
			get
			{
				return m_TimeSyncWindowOffsetSeconds;
			}
			set
			{
				m_TimeSyncWindowOffsetSeconds = value;
			}
		}
		private double m_TimeSyncWindowOffsetSeconds = 2.5; // This gets over-ridden anyway.

		/// <summary>
		/// This is the state the dialog started with. The check box is compared against it to
		/// decide whether OK is enabled, and it changes only on a successful OK.
		/// </summary>
		private bool m_bIsTimeSynchronised;
		public bool IsTimeSynchronised
		{
			get
			{
				return m_bIsTimeSynchronised;
			}
			set
			{
				m_bIsTimeSynchronised = value;
			}
		}

		public AcousticTimeSyncWindow()
		{
			InitializeComponent();
			try
			{
				ProductType = ProductSettings.GetProductName();
				HideMaximizeButton = true;
				HideMinimizeButton = true;

				this.Loaded += new RoutedEventHandler(OnLoad);
				this.Unloaded += new RoutedEventHandler(OnUnload);

				this.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
				this.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);

				// OK starts disabled and is enabled only when the check state or a numeric value
				// differs from the stored values.
				m_OKButton.IsEnabled = false;

				if (OKCommand.InputGestures.Count == 0)
				{
					OKCommand.InputGestures.Add(new KeyGesture(Key.Enter, ModifierKeys.None));
					OKCommand.InputGestures.Add(new KeyGesture(Key.Return, ModifierKeys.None));
				}
				if (CancelCommand.InputGestures.Count == 0)
				{
					CancelCommand.InputGestures.Add(new KeyGesture(Key.Escape, ModifierKeys.None));
				}

				// Runs the handler once so the effects, read-only flags and OK state are set
				// before loading. The handler ignores bNewState and reads IsChecked directly.
				m_EnableAcousticTimeSynCheckBox_CheckedChanged(null, false); // Default to disable state.
			}
			catch (Exception e)
			{
				Helpers.WindowsEvent.Log(e);
			}
		}

		private void OnLoad(object sender, System.Windows.RoutedEventArgs e)
		{
			try
			{
				// Values are read here rather than in the constructor, so properties the caller
				// assigns after construction are the ones shown.
				m_EnableAcousticTimeSynCheckBox.IsChecked = IsTimeSynchronised;

				m_TimeSyncWindowSecondsNumericBox.SetValue(TimeSyncWindowSeconds);
				m_TimeSyncOffsetSecondsNumericBox.SetValue(TimeSyncWindowOffsetSeconds);
			}
			catch (Exception ex)
			{
				Helpers.WindowsEvent.Log(ex);
			}
		}

		private void OnUnload(object sender, RoutedEventArgs e)
		{
			// be safe!
			base.Effect = null;
			// Detaches the effects set by the check handler, including the static grey filter that
			// other instances share.
			m_Description.Effect = null;
			m_TimeSyncGraphic.Effect = null;
			m_ParametersGroupBox.Effect = null;
		}

		//====================================================================================
		private void m_EnableAcousticTimeSynCheckBox_CheckedChanged(object sender, bool bNewState)
		{
			try
			{
				if (m_EnableAcousticTimeSynCheckBox.IsChecked)
				{
					m_Description.Effect = Ixmebex.UIControls.BaseWindow.GammaFilter;
					m_TimeSyncGraphic.Effect = Ixmebex.UIControls.BaseWindow.GammaFilter;
					m_ParametersGroupBox.Effect = Ixmebex.UIControls.BaseWindow.GammaFilter;
				}
				else
				{
					m_Description.Effect = m_GreyFilter;
					m_TimeSyncGraphic.Effect = m_GreyFilter;
					m_ParametersGroupBox.Effect = m_GreyFilter;

					// Turning sync off reloads the stored values into the boxes, so edits made
					// while it was on are not shown.
					m_TimeSyncWindowSecondsNumericBox.SetValue(TimeSyncWindowSeconds);
					m_TimeSyncOffsetSecondsNumericBox.SetValue(TimeSyncWindowOffsetSeconds);
				}

				m_TimeSyncWindowSecondsNumericBox.IsReadOnly = !m_EnableAcousticTimeSynCheckBox.IsChecked;
				m_TimeSyncOffsetSecondsNumericBox.IsReadOnly = !m_EnableAcousticTimeSynCheckBox.IsChecked;

				// Here OK depends only on the check state and ignores m_bModified. Example: stored
				// false, box ticked gives true != false, so OK is enabled; unticking disables it
				// again.
				m_OKButton.IsEnabled = !(m_EnableAcousticTimeSynCheckBox.IsChecked == IsTimeSynchronised);
			}
			catch (Exception ex)
			{
				Helpers.WindowsEvent.Log(ex);
			}
		}

		private void UnitAwareControlChangeEventHandler(object sender, Ixmebex.WpfControls.WpfUnitAwareControlChangeEventArgs args)
		{
			try
			{
				switch (args.ChangeType)
				{
					case Ixmebex.WpfControls.ChangeType.RangeError:
					case Ixmebex.WpfControls.ChangeType.UserControlChange:
						{
							// A range error also counts as a change. Because of the OR, OK stays
							// enabled once any edit has happened, even if the value is typed back.
							m_bModified |= m_TimeSyncWindowSecondsNumericBox.UserModified;
							m_bModified |= m_TimeSyncOffsetSecondsNumericBox.UserModified;

							m_bModified |= !(m_EnableAcousticTimeSynCheckBox.IsChecked == IsTimeSynchronised);

							m_OKButton.IsEnabled = m_bModified;
						}
						break;
				}
			}
			catch (Exception e)
			{
				Helpers.WindowsEvent.Log(e);
			}
		}

		private void OKCommandHandler(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			m_OKButton_Click(null, null);
		}
		private void CancelCommandHandler(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			m_CancelButton_Click(null, null);
		}
		private void m_OKButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// If nothing differs, OK, including an Enter press, does nothing and the dialog
				// stays open.
				if (m_EnableAcousticTimeSynCheckBox.IsChecked != IsTimeSynchronised ||
					m_TimeSyncWindowSecondsNumericBox.UserModified ||
					m_TimeSyncOffsetSecondsNumericBox.UserModified)
				{
					// A non-master system shows a warning and reverts every control to the stored
					// state, and the dialog stays open.
					if (!SystemManager.Redundancy.IsMaster)
					{
						WpfControls.WpfMessage.ShowDialog(SystemManager.Redundancy.NotMasterWarningMessage, WpfControls.WpfMessageBoxStyle.Info, Window.GetWindow(this), true);
						m_TimeSyncWindowSecondsNumericBox.UndoModification();
						m_TimeSyncOffsetSecondsNumericBox.UndoModification();
						m_EnableAcousticTimeSynCheckBox.IsChecked = IsTimeSynchronised;
						m_OKButton.IsEnabled = false;
					}
					else
					{
						DialogResult = true;
						m_OKButton.IsEnabled = false;
						m_bModified = false;

						// Logging must come before the assignments below, because the old values
						// are read from the properties. Example: a window of 5 changed to 8 logs
						// "5" then "8".
						UserTransactionLog.LogUserTransaction("Change AcousticTimeSync", "IsTimeSynchronised", IsTimeSynchronised.ToString(), m_EnableAcousticTimeSynCheckBox.IsChecked.ToString());
						UserTransactionLog.LogUserTransaction("Change AcousticTimeSync", "TimeSyncWindowSeconds", TimeSyncWindowSeconds.ToString(), m_TimeSyncWindowSecondsNumericBox.GetValue().ToString());
						UserTransactionLog.LogUserTransaction("Change AcousticTimeSync", "TimeSyncWindowOffsetSeconds", TimeSyncWindowOffsetSeconds.ToString(), m_TimeSyncOffsetSecondsNumericBox.GetValue().ToString());


						IsTimeSynchronised = m_EnableAcousticTimeSynCheckBox.IsChecked;
						TimeSyncWindowSeconds = m_TimeSyncWindowSecondsNumericBox.GetValue();
						TimeSyncWindowOffsetSeconds = m_TimeSyncOffsetSecondsNumericBox.GetValue();
						Close();
					}
				}
			}
			catch (Exception ex)
			{
				Helpers.WindowsEvent.Log(ex);
			}
		}
		private void m_CancelButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The properties keep their original values, so the caller sees no change.
				DialogResult = false;
				Close(); // Quit!
			}
			catch (Exception ex)
			{
				Helpers.WindowsEvent.Log(ex);
			}
		}
	}
}
