/*
 * Runs a modal dialog that collects a new job's name, summary, vessel type, unit system and
 * operating depth, and reports acceptance through DialogResult. The depth is held in
 * m_dCurrentOperatingRangeMetres, always in metres. The slider works in the current display units,
 * while the numeric box is given metres. Each control's change handler writes the shared field and
 * pushes the value to the other control. The unit radio buttons change the global DisplayUnits
 * settings and fire its change events, which come back into UpdateforCurrentUnits to re-range the
 * slider. The job name gates the OK path, and cancelling puts back the units captured when the
 * window was constructed.
 */
using Ixmebex.Helpers;
using Ixmebex.UIControls;
using Ixmebex.WpfControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Interaction logic for NewJobWindow.xaml
    /// 
    /// NOTES: m_HiddenOKButton and m_HiddenCancelButton are used to turn enter/return and escape into button clicks - these are placed outside the canvases
    /// </summary>
    public partial class NewJobWindow : BaseWindow
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public NewJobWindow()
        {
            this.InitializeComponent();

            m_eAutoCloseCondition = AutoCloseWindowCondition.ESCKeyPress;
            ProductType = ProductSettings.GetProductName();

            HideMaximizeButton = true;
            HideMinimizeButton = true;

            // Start the radio buttons on the current global distance unit; any unit other than
            // metres selects the US button.
            if (DisplayUnits.CurrentDistanceUnits == UnitValue.DU_METRES)
            {
                m_MetricRadioButton.IsChecked = true;
                m_USRadioButton.IsChecked = false;
            }
            else
            {
                m_MetricRadioButton.IsChecked = false;
                m_USRadioButton.IsChecked = true;
            }

            // Starts empty so TextChanged can call Contains before a caller supplies a list; a
            // caller replacing it should supply lower-case names, because the check lowercases the
            // entered text.
            ExistingJobNames = new List<string>();

            m_OperatingDepthNumericBox.HighlightOnUserModify = false;

            m_OperatingDepthSelector.OperatingDepthChangedEvent += new OperatingDepthChangedDelegate(m_OperatingDepthSelector_OperatingDepthChangedEvent);
            m_OperatingDepthNumericBox.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(OperatingDepthNumericBox_UnitAwareControlChangeEvent);
            SurfaceVesselComboBox.ContentEnumerationEvent += new ContentEnumerationDelegate(SurfaceVesselComboBox_ContentEnumerationEvent);
            // "Ship" is also the first entry returned by
            // SurfaceVesselComboBox_ContentEnumerationEvent.
            SurfaceVesselComboBox.SelectedItem = "Ship";

            Status.Visibility = Visibility.Hidden;

            // OK starts disabled because the name box starts empty; JobNameTextBox_TextChanged is
            // the only place that enables both OK buttons.
            m_OKButton.IsEnabled = false;
            m_HiddenOKButton.IsEnabled = false;

            // A short delay before focusing the name box; the tick handler stops the timer, so
            // focus is set only once.
            m_OneOffFocusTimer.Interval = TimeSpan.FromMilliseconds(200);
            m_OneOffFocusTimer.Tick += m_OneOffFocusTimer_Tick;

            m_dMinOperatingRangeMetres = ProductSettings.GetMinimumOperatingRangePossible();
            m_dMaxOperatingRangeMetres = ProductSettings.GetMaximumOperatingRangePossible();

            // The feet limits are rounded up with Math.Ceiling after multiplying by the
            // metres-to-feet factor. For example, a 1000 m maximum gives 3280.83, stored as 3281.
            // These are the slider bounds in feet mode.
            m_dMinOperatingRangeFeet = Math.Ceiling(m_dMinOperatingRangeMetres * 3.28083);
            m_dMaxOperatingRangeFeet = Math.Ceiling(m_dMaxOperatingRangeMetres * 3.28083);
        }

        #endregion

        #region Window events

        /// <summary>
        /// Called when window is loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribed here and removed in Window_Unloaded, because DisplayUnits.ChangedEvent is
            // static and would otherwise keep calling this window after it closes. The immediate
            // UpdateforCurrentUnits applies any OperatingDepth set before the dialog was shown.
            DisplayUnits.ChangedEvent += new DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);
            UpdateforCurrentUnits();

            m_OneOffFocusTimer.Start();

        } // Window_Loaded

        /// <summary>
        /// Called when window is closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // A fresh delegate instance still removes the earlier subscription, because delegates
            // compare equal by target and method.
            DisplayUnits.ChangedEvent -= new DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);

        } // Window_Unloaded


        /// <summary>
        /// Processes changes to distance units, which may happen while this window is open
        /// </summary>
        /// <param name="unitType"></param>
        /// <param name="newUnits"></param>
        void DisplayUnits_ChangedEvent(UnitType unitType, UnitValue newUnits)
        {
            // Ignores which unit type changed, so a radio-button switch, which fires three events,
            // refreshes the controls three times.
            UpdateforCurrentUnits();

        } // DisplayUnits_ChangedEvent

        /// <summary>
        /// Pushes the stored metres value into both controls for the current distance unit: the
        /// slider gets limits and position in display units, and the numeric box is always given
        /// metres. Exceptions are logged rather than thrown, because this also runs from global
        /// unit-change events.
        /// </summary>
        private void UpdateforCurrentUnits()
        {
            try
            {
                DisplayUnits.UpdateUnitTextBlockFromCurrentUnits(m_OperatingRangeLabel, UnitType.DU_DISTANCE);

                // Normal slider
                switch (DisplayUnits.CurrentDistanceUnits)
                {
                    case UnitValue.DU_METRES:
                    // Any unit other than US feet falls through to the metres limits.
                    default:
                        m_OperatingDepthSelector.Minimum = m_dMinOperatingRangeMetres;
                        m_OperatingDepthSelector.Maximum = m_dMaxOperatingRangeMetres;
                        m_OperatingDepthSelector.Position = m_dCurrentOperatingRangeMetres;
                        break;

                    case UnitValue.DU_U_S__FEET:
                        m_OperatingDepthSelector.Minimum = m_dMinOperatingRangeFeet;
                        m_OperatingDepthSelector.Maximum = m_dMaxOperatingRangeFeet;
                        // Only the position needs converting here; the feet limits were
                        // precomputed in the constructor.
                        m_OperatingDepthSelector.Position = DisplayUnits.ConvertInternalToDisplayValue(UnitType.DU_DISTANCE, UnitValue.DU_U_S__FEET, m_dCurrentOperatingRangeMetres);
                        break;
                }

                m_OperatingDepthNumericBox.Value = m_dCurrentOperatingRangeMetres;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

        } // UpdateforCurrentUnits

        /// <summary>
        /// Sets focus on the job name box once, shortly after the window has opened
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_OneOffFocusTimer_Tick(object sender, EventArgs e)
        {
            Keyboard.Focus(JobNameTextBox);
            m_OneOffFocusTimer.Stop();

        } // m_OneOffFocusTimer_Tick

        #endregion

        #region Member variables

        /// <summary>
        /// Gets or sets the list of Existing Job names. Used to show user feedback when entering a new job name that already exists
        /// </summary>
        public List<string> ExistingJobNames { get; set; }

        /// <summary>
        /// Timer to set focus on the edit box when window is first opened
        /// </summary>
        DispatcherTimer m_OneOffFocusTimer = new DispatcherTimer();

        /// <summary>
        /// Operating depth in metres
        /// </summary>
        public double OperatingDepth
        {
            // The getter reads back from the numeric box, while the setter only stores the field.
            // The stored value reaches the controls through UpdateforCurrentUnits, so set it
            // before the window loads.
            get { return m_OperatingDepthNumericBox.Value; }
            set { m_dCurrentOperatingRangeMetres = value; }
        }

        /// <summary>
        /// Minimum operating depth in metres
        /// </summary>
        double m_dMinOperatingRangeMetres;

        /// <summary>
        /// Minimum depth in feet
        /// </summary>
        double m_dMinOperatingRangeFeet;

        /// <summary>
        /// Maximum operating depth in metres
        /// </summary>
        double m_dMaxOperatingRangeMetres;

        /// <summary>
        /// Maximum operating depth in feet
        /// </summary>
        double m_dMaxOperatingRangeFeet;

        /// <summary>
        /// Current operating depth in metres
        /// </summary>
        double m_dCurrentOperatingRangeMetres;

        /// <summary>
        /// The DistanceUnits property value at the time we are loaded
        /// </summary>
        UnitValue m_DistanceUnitsOnLoad = DisplayUnits.CurrentDistanceUnits;

        /// <summary>
        /// The Speed Units property value at the time we are loaded
        /// </summary>
        UnitValue m_SpeedUnitsOnLoad = DisplayUnits.CurrentSpeedUnits;

        /// <summary>
        /// The Temperature Units property value at the time we are loaded
        /// </summary>
        UnitValue m_TemperatureUnitsOnLoad = DisplayUnits.CurrentTemperatureUnits;

        #endregion

        #region Event handling for various UI controls

        #region ComboBox

        /// <summary>
        /// Called for ContentEnumeration events from the surface vessel combo box
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        List<object> SurfaceVesselComboBox_ContentEnumerationEvent(object sender)
        {
            // Returns a new list on every call; "Ship" matches the default selection made in the
            // constructor.
            List<object> listContents = new List<object>();
            {
                listContents.Add("Ship");
                listContents.Add("Rig");
                listContents.Add("USV");
            }
            return listContents;

        } // SurfaceVesselComboBox_ContentEnumerationEvent

        #endregion

        #region Buttons

        /// <summary>
        /// Used to let return key turn to OK button press 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_HiddenOKButton_Click(object sender, RoutedEventArgs e)
        {
            // Trimming here means callers reading JobNameTextBox.Text get the name without
            // surrounding spaces, the same trimmed form that was checked against ExistingJobNames.
            // Setting DialogResult closes the dialog.
            JobNameTextBox.Text = JobNameTextBox.Text.Trim();
            DialogResult = true;
        } // m_HiddenOKButton_Click

        /// <summary>
        /// Used to let escape key turn to Cancel button press 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_HiddenCancelButton_Click(object sender, RoutedEventArgs e)
        {
            // reset the global units back to what they were on load, which is required to make sure
            // the project file is saved out in the correct units - sigh....
            DisplayUnits.CurrentTemperatureUnits = m_TemperatureUnitsOnLoad;
            DisplayUnits.CurrentSpeedUnits = m_SpeedUnitsOnLoad;
            DisplayUnits.CurrentDistanceUnits = m_DistanceUnitsOnLoad;

            // Fired only after all three values are set, so every listener, including this window,
            // sees a consistent unit set. The distance event makes UpdateforCurrentUnits re-range
            // the slider back to the original units.
            DisplayUnits.FireChangedEvent(UnitType.DU_DISTANCE, DisplayUnits.CurrentDistanceUnits);
            DisplayUnits.FireChangedEvent(UnitType.DU_SPEED, DisplayUnits.CurrentSpeedUnits);
            DisplayUnits.FireChangedEvent(UnitType.DU_TEMPERATURE, DisplayUnits.CurrentTemperatureUnits);

            // False closes the dialog and tells the caller that no job was created.
            DialogResult = false;

        } // m_HiddenCancelButton_Click

        /// <summary>
        /// Only the upper limit is checked here; a depth within it goes through the same accept
        /// path as the Enter key. For example, with a 1000 m maximum, 1000 is accepted, while
        /// 1000.5 shows the message and leaves the dialog open.
        /// </summary>
        void m_OKButton_Click(object sender, EventArgs e)
        {
            // Check that we are not exceeding the maximum operating range
            if (m_dCurrentOperatingRangeMetres <= m_dMaxOperatingRangeMetres)
            {
                m_HiddenOKButton_Click(null, null);
            }
            else
            {
                // The message pairs the metres limit with the rounded-up feet figure computed in
                // the constructor.
                WpfMessage.ShowDialog("Your operating range is limited to " + m_dMaxOperatingRangeMetres.ToString() + " Meters (" + m_dMaxOperatingRangeFeet.ToString() + " US survey feet.)", WpfMessageBoxStyle.OK, Window.GetWindow(this), true);
            }

        } // m_OKButton_Click

        void m_CancelButton_Click(object sender, EventArgs e)
        {
            // Shares the hidden Cancel handler, so clicking Cancel and pressing Escape both
            // restore the units.
            m_HiddenCancelButton_Click(null, null);

        } // m_CancelButton_Click

        #endregion

        #region OperatingDepthSelector events

        /// <summary>
        /// The slider reports in display units. In feet mode the value is converted back to metres
        /// before it is stored and mirrored into the numeric box, which is kept in metres.
        /// </summary>
        void m_OperatingDepthSelector_OperatingDepthChangedEvent(double dValue)
        {
            // If in feet, convert to internal value
            if (DisplayUnits.CurrentDistanceUnits == UnitValue.DU_U_S__FEET)
            {
                dValue = DisplayUnits.ConvertDisplayToInternalValue(UnitType.DU_DISTANCE, UnitValue.DU_U_S__FEET, dValue);
            }

            m_dCurrentOperatingRangeMetres = dValue;

            m_OperatingDepthNumericBox.Value = dValue;

        } // m_OperatingDepthSelector_OperatingDepthChangedEvent

        /// <summary>
        /// Mirrors a numeric box change into the shared depth field and onto the slider, the
        /// reverse direction of the selector handler above.
        /// </summary>
        void OperatingDepthNumericBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            double dValue = Convert.ToDouble(args.ControlValue);

            // If in feet, convert to display value
            if (DisplayUnits.CurrentDistanceUnits == UnitValue.DU_U_S__FEET)
            {
                dValue = DisplayUnits.ConvertInternalToDisplayValue(UnitType.DU_DISTANCE, UnitValue.DU_U_S__FEET, dValue);
            }

            m_dCurrentOperatingRangeMetres = Convert.ToDouble(args.ControlValue);

            m_OperatingDepthSelector.Position = dValue;

        } // OperatingDepthNumericBox_UnitAwareControlChangeEvent

        #endregion

        #region JobName handling

        /// <summary>
        /// Perform checking on what the user has entered - to provide feedback about whether this name already exists, or that no name has yet been given
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void JobNameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                string sEnteredName = JobNameTextBox.Text;
                sEnteredName = sEnteredName.Trim();

                // The name is trimmed and lowercased before the lookup, so "  Alpha " is checked
                // as "alpha". List.Contains is case-sensitive, so ExistingJobNames must hold
                // lower-case names for duplicates to be caught regardless of case.
                if (ExistingJobNames.Contains(sEnteredName.ToLower()) == true)
                {
                    // A duplicate shows the red status text and disables both OK buttons, so
                    // neither Enter nor a click can accept it.
                    Status.Visibility = Visibility.Visible;
                    m_OKButton.IsEnabled = false;
                    m_HiddenOKButton.IsEnabled = false;
                }
                else
                {
                    // Empty
                    if (string.IsNullOrEmpty(sEnteredName) == true)
                    {
                        // An empty or all-blank name disables OK without showing the status text,
                        // since it clashes with nothing.
                        Status.Visibility = Visibility.Hidden;
                        m_OKButton.IsEnabled = false;
                        m_HiddenOKButton.IsEnabled = false;
                    }
                    else
                    {
                        // Have a name
                        Status.Visibility = Visibility.Hidden;
                        m_OKButton.IsEnabled = true;
                        m_HiddenOKButton.IsEnabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A null ExistingJobNames throws at the Contains call, before any state has
                // changed, and lands here.
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Make sure the job name doesn't have any disallowed characters.
        /// Disallowed characters include: Plus, forward slash, backslash, comma and possibly others
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void JobNameTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys are judged by the physical key plus Shift, not by the character produced, so
            // what gets through depends on the keyboard layout.
            bool bShiftDown = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;

            // Setting Handled to true swallows the key before the text box sees it; false lets it
            // through.
            switch (e.Key)
            {
                case Key.Back:
                case Key.Delete:
                case Key.End:
                case Key.Home:
                case Key.Left:
                case Key.Right:
                case Key.Space:
                case Key.Add:
                case Key.Subtract:
                case Key.OemMinus:
                    e.Handled = false;
                    break;

                // OemPlus passes only with Shift held; unshifted, it is rejected.
                case Key.OemPlus:
                    {
                        if (bShiftDown == true)
                        {
                            e.Handled = false;
                        }
                        else
                        {
                            e.Handled = true;
                        }
                        break;
                    }

                // The period keys pass only without Shift.
                case Key.Decimal:
                case Key.OemPeriod:
                    {
                        if (bShiftDown == true)
                        {
                            e.Handled = true;
                        }
                        else
                        {
                            e.Handled = false;
                        }
                        break;
                    }

                default:
                    {
                        // Standard ASCII
                        if ((e.Key >= Key.A) && (e.Key <= Key.Z))
                        {
                            e.Handled = false;
                        }
                        // Standard ASCII
                        else if ((e.Key >= Key.D0) && (e.Key <= Key.D9) && (bShiftDown == false))
                        {
                            e.Handled = false;
                        }
                        // Numeric Keypad
                        else if ((e.Key >= Key.NumPad0) && (e.Key <= Key.NumPad9))
                        {
                            e.Handled = false;
                        }
                        // Disallowed char
                        else
                        {
                            // Every key not listed is swallowed, including Enter and Escape. Those
                            // two still work because the window's PreviewKeyDown tunnels before
                            // this handler and does not mark them handled.
                            e.Handled = true;
                        }
                    }

                    break;
            }
        }


        #endregion

        #endregion

        #region Current Window Event handling

        /// <summary>
        /// Runs before any child control's preview handler. Enter accepts only while OK is enabled,
        /// meaning the name is non-empty and unused; Escape always cancels.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Enter) || (e.Key == Key.Return))
            {
                if (m_OKButton.IsEnabled == true)
                {
                    m_HiddenOKButton_Click(null, null);
                }
            }
            else if ((e.Key == Key.Cancel) || (e.Key == Key.Escape))
            {
                m_HiddenCancelButton_Click(null, null);
            }

        } // Window_PreviewKeyDown

        #endregion

        #region Radio Button events

        /// <summary>
        /// Acts only when this button becomes checked, so unchecking the other button on the next
        /// line does nothing in that button's handler. All three units are set before any event
        /// fires, so listeners see a consistent metric set.
        /// </summary>
        private void m_MetricRadioButton_CheckChangedEvent(object sender, bool bNewState)
        {
            if (m_MetricRadioButton.IsChecked == true)
            {
                m_USRadioButton.IsChecked = false;

                DisplayUnits.CurrentTemperatureUnits = UnitValue.DU_DEGREES_C;
                DisplayUnits.CurrentSpeedUnits = UnitValue.DU_METRES_S;
                DisplayUnits.CurrentDistanceUnits = UnitValue.DU_METRES;

                // The distance event reaches this window's DisplayUnits_ChangedEvent, which
                // re-ranges the slider in metres.
                DisplayUnits.FireChangedEvent(UnitType.DU_DISTANCE, DisplayUnits.CurrentDistanceUnits);
                DisplayUnits.FireChangedEvent(UnitType.DU_SPEED, DisplayUnits.CurrentSpeedUnits);
                DisplayUnits.FireChangedEvent(UnitType.DU_TEMPERATURE, DisplayUnits.CurrentTemperatureUnits);
            }

        } // m_MetricRadioButton_CheckChangedEvent

        /// <summary>
        /// Mirror of the metric handler: it sets Fahrenheit, feet per second and US feet together,
        /// then fires the same three events.
        /// </summary>
        private void m_USRadioButton_CheckChangedEvent(object sender, bool bNewState)
        {
            if (m_USRadioButton.IsChecked == true)
            {
                m_MetricRadioButton.IsChecked = false;

                DisplayUnits.CurrentTemperatureUnits = UnitValue.DU_DEGREES_F;
                DisplayUnits.CurrentSpeedUnits = UnitValue.DU_U_S__F_S;
                DisplayUnits.CurrentDistanceUnits = UnitValue.DU_U_S__FEET;

                DisplayUnits.FireChangedEvent(UnitType.DU_DISTANCE, DisplayUnits.CurrentDistanceUnits);
                DisplayUnits.FireChangedEvent(UnitType.DU_SPEED, DisplayUnits.CurrentSpeedUnits);
                DisplayUnits.FireChangedEvent(UnitType.DU_TEMPERATURE, DisplayUnits.CurrentTemperatureUnits);
            }

        } // m_USRadioButton_CheckChangedEvent

        #endregion
    }
}
