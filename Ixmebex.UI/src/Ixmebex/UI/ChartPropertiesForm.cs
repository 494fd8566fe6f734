/*
 * Shows a settings dialog that reads its starting state from the ChartCore object and writes every
 * change straight back to it. ChartCore must be assigned after construction and before the form
 * loads, because the Load handler copies each ChartCore setting into a checkbox, radio button or
 * numeric box. Checkboxes and radio buttons take effect at once through their CheckedChanged
 * handlers. The history length, run line count and spacing boxes are staged instead: an edit
 * enables a Set button, and clicking it commits the value, clears UserModified and disables the
 * button again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.UIControls;


namespace Ixmebex.UI
{
    /// <summary>
    /// Derives directly from Form. Its only link to BaseForm in this class is the static GlobalIcon
    /// read in the constructor.
    /// </summary>
    public class ChartPropertiesForm : Form
    {		

        /// <summary>
        /// Owns the tooltip component so that Dispose can release it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Run Lines group: holds the four type buttons, the count and spacing boxes with their
        /// labels, and the shared Set button.
        /// </summary>
        StandardGroupBox groupBox5;
        /// <summary>
        /// Staged spacing in metres, limited to 5 to 500 by the designer. ChartCore sees a new
        /// value only when SetLinePatternParametersButton is clicked.
        /// </summary>
        private NumericBox SelectedRunLineSpacingMetres;
        /// <summary>
        /// Staged run line count, limited to 1 to 100 by the designer, and committed as an int
        /// together with the spacing.
        /// </summary>
        private NumericBox SelectedRunLineCount;
        /// <summary>
        /// These two labels are enabled and disabled by EnableRunLineControls, together with the
        /// count and spacing boxes.
        /// </summary>
        MyLabel m_SpacingLabel;
        MyLabel m_CountLabel;
        /// <summary>
        /// The four run line type buttons are all children of groupBox5, and each handler maps its
        /// button to one RunLineType value.
        /// </summary>
        MyRadioButton RunLineTypeLawnMower;
        MyRadioButton RunLineTypeTramLines;
        MyRadioButton RunLineTypeCardinal;
        MyRadioButton RunLineTypeCircle;
        /// <summary>
        /// Layers group, which also holds the history length box and its Set button below the
        /// ShowHistory checkbox.
        /// </summary>
        StandardGroupBox groupBox4;
        /// <summary>
        /// Besides writing ChartCore.ShowHistory, this checkbox gates the history length box and
        /// m_LengthLabel.
        /// </summary>
        MyCheckBox ShowHistory;
        MyCheckBox ShowHeadingArrows;
        /// <summary>
        /// Hidden and disabled in the designer, yet Load still copies ChartCore's value into it,
        /// and its handler writes that value back.
        /// </summary>
        MyCheckBox ShowCourseMadeGoodArrows;
        MyCheckBox ShowBackdrop;
        MyCheckBox ShowWatchCircles;
        MyCheckBox ShowWayPointLabels;
        MyCheckBox ShowRunLines;
        MyCheckBox ShowBeaconLabels;
        MyCheckBox ShowWayPoints;
        MyCheckBox ShowInfoText;
        MyCheckBox ShowPulsedAcousticPaths;
        MyCheckBox ShowRangeBearingLargeFont;
        MyCheckBox ShowRangeBearingLines;
        /// <summary>
        /// Holds the three GridStyle buttons. On radar-only products Load disables all three.
        /// </summary>
        StandardGroupBox RectangularGridGroupBox;
        MyRadioButton GridStyleAbsolute;
        MyRadioButton GridStyleRelative;
        MyRadioButton GridStyleNone;
        StandardGroupBox PolarScalesGroupBox;
        /// <summary>
        /// Master switch for the polar group: the compass ring and NSEW axes are enabled only while
        /// it is checked.
        /// </summary>
        MyCheckBox ShowPolarGrid;
        MyCheckBox ShowPolarCompassRing;
        MyCheckBox ShowPolarNSEWAxes;
        /// <summary>
        /// Carries the same pinning tooltip text as GridStyleRelative.
        /// </summary>
        MyLabel label5;
        MyCheckBox ShowMiniNorthUpSymbol;
		/// <summary>
		/// Miscellaneous group, holding the rendering, panning and animation options plus the
		/// brightness slider.
		/// </summary>
		StandardGroupBox groupBox7;
		MyCheckBox HighQualityRendering;
		MyCheckBox AllowPanning;
		MyCheckBox ShowCalibratingBeaconAnimation;
		MyCheckBox ShowAnimatedAcousticPaths;
		MyCheckBox ShowCurvedAcousticPaths;
		MyLabel label1;
		private TrackBar BrightnessSlider;
        /// <summary>
        /// Source and target of every setting on the form. The constructor sets it to null, so it
        /// has to be assigned before Load runs.
        /// </summary>
        public D2DChartCore ChartCore { get; set; }
		/// <summary>
		/// Shows its text on GridStyleRelative and label5. ShowAlways is set, so the tips appear
		/// even when the form is not the active window.
		/// </summary>
		private ToolTip toolTip1;
		private NumericBox MaximumHistoryLengthNumericBox;
		MyLabel m_LengthLabel;
		/// <summary>
		/// Disabled by Load and after each commit. Only the history box's change handler turns it
		/// back on.
		/// </summary>
		private StandardButton SetHistoryButton;
		/// <summary>
		/// Turned on by either box's change handler while either box holds a user edit, and turned
		/// off again by its own click.
		/// </summary>
		private StandardButton SetLinePatternParametersButton;
		MyCheckBox ShowScaleBar;
		/// <summary>
		/// Used only by the brightness slider handler, so it can stay unset while that slider never
		/// scrolls.
		/// </summary>
		public NavChart NavChart { get; set; }

		#region controls colors

		/// <summary>
		/// Default colours used by the recolouring pass. Nothing calls that pass in the
		/// constructor, so the designer colours stay in place until one of the colour setters runs.
		/// </summary>
		private Color m_TextColor = Color.SteelBlue;
        /// <summary>
        /// Applied only to GroupBox controls in the recolouring pass. Every other control takes
        /// m_TextColor.
        /// </summary>
        private Color m_GroupTextColor = Color.LightSteelBlue;
        private Color m_BackgroundColor = Color.Black;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves ChartCore null for the caller to fill, and takes the shared application icon only
        /// when one has been set.
        /// </summary>
        public ChartPropertiesForm()
        {			
			// Runs first because every later statement and the Load handler use the controls it
			// creates.
			InitializeComponent();

            // Load reads ChartCore without a null check, so showing the form before assigning it
            // throws a NullReferenceException.
            this.ChartCore = null;

            // Without a shared icon, the form keeps its default icon.
            if (BaseForm.GlobalIcon != null)
            {
                this.Icon = BaseForm.GlobalIcon;
            }
        }

		#endregion

		#region public properties

		/// <summary>
		/// These three colour properties are write-only. Each assignment recolours the whole
		/// control tree at once, so setting all three runs the pass three times.
		/// </summary>
		public Color TextColor 
		{            
			set 
			{ 
				// The field is stored before the pass, so SetControlColours reads the new value.
				m_TextColor = value; 
				SetContainerControlColours();
			}
		}

		public Color GroupTextColor 
        {            
            set
            {
                m_GroupTextColor = value;
                SetContainerControlColours();
            }
        }

        public Color BackgroundColor 
        { 
            set 
            { 
                m_BackgroundColor = value; 
                SetContainerControlColours();
            } 
        } 

        #endregion		

        #region form overrides

        /// <summary>
        /// Fills the client area with black on every paint, whatever BackColor or BackgroundColor
        /// holds.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Brushes.Black is a shared system brush, so it is not disposed here.
            e.Graphics.FillRectangle(Brushes.Black, ClientRectangle);
        }

        /// <summary>
        /// The base method is not called, so the Resize event is never raised for this form.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
        }

        #endregion

        #region private methods
        
        /// <summary>
        /// Copies ChartCore into the controls. Each assignment that changes a control's Checked
        /// state raises that control's handler, which writes the same value back into ChartCore.
        /// </summary>
        private void ChartPropertiesForm_Load(object sender, EventArgs e)
        {
            // Makes user edits in the staged boxes show the highlight colours set in the designer.
            MaximumHistoryLengthNumericBox.HighlightOnUserModify = true;
            // The designer already sets this to true for all three boxes, so these lines only
            // reassert it at load time.
            SelectedRunLineSpacingMetres.HighlightOnUserModify = true;
            SelectedRunLineCount.HighlightOnUserModify = true;

            // At most one of these four assignments turns a radio button on. That button's handler
            // then calls EnableRunLineControls. If ChartCore holds none of the four types, the
            // count and spacing controls keep their designer enabled state.
            this.RunLineTypeCircle.Checked = ChartCore.SelectedRunLineType == RunLineType.Circle;
            this.RunLineTypeCardinal.Checked = ChartCore.SelectedRunLineType == RunLineType.Cardinal;
            this.RunLineTypeTramLines.Checked = ChartCore.SelectedRunLineType == RunLineType.TramLines;
            this.RunLineTypeLawnMower.Checked = ChartCore.SelectedRunLineType == RunLineType.LawnMower;

            // The designer leaves all three numeric boxes at NaN. These two lines and the history
            // line below give them their first real values.
            this.SelectedRunLineCount.Value = ChartCore.SelectedRunLineCount;
            // Spacing goes in unconverted, matching the Metres unit the designer gives this box.
            this.SelectedRunLineSpacingMetres.Value = ChartCore.SelectedRunLineSpacingMetres;

            // The Relative button is hidden in the designer, but it still mirrors the value when
            // ChartCore uses RelativeToActiveAsset.
            this.GridStyleNone.Checked = ChartCore.GridStyle == GridStyle.NoGrid;
            this.GridStyleRelative.Checked = ChartCore.GridStyle == GridStyle.RelativeToActiveAsset;
            // At most one of these three comparisons is true. Only a button that changes to
            // checked raises its handler here, because the others stay at their unchecked default.
            this.GridStyleAbsolute.Checked = ChartCore.GridStyle == GridStyle.Absolute;

            // Setting this to true raises its handler, which enables the two sub-options before
            // their own values are copied in on the next lines.
            this.ShowPolarGrid.Checked = ChartCore.ShowPolarGrid;
            this.ShowPolarCompassRing.Checked = ChartCore.ShowPolarCompassRing;
            this.ShowPolarNSEWAxes.Checked = ChartCore.ShowPolarNSEWAxes;
            // Repeats the enable rule from ShowPolarGrid_CheckedChanged, because that handler does
            // not run when the grid checkbox stays at its default of unchecked.
            this.ShowPolarCompassRing.Enabled = ShowPolarGrid.Checked;
            this.ShowPolarNSEWAxes.Enabled = ShowPolarGrid.Checked;

            // Unchecking the sub-options fires their handlers, so opening the dialog with range
            // rings off also writes false into ChartCore's compass ring and axes settings.
            if (ShowPolarGrid.Checked == false)
            {
                this.ShowPolarCompassRing.Checked = false;
                this.ShowPolarNSEWAxes.Checked = false;
            }

            this.AllowPanning.Checked = ChartCore.AllowPanning;
            this.ShowAnimatedAcousticPaths.Checked = ChartCore.ShowAnimatedAcousticPaths;
            this.ShowCalibratingBeaconAnimation.Checked = ChartCore.ShowCalibratingBeaconAnimation;
            this.ShowRangeBearingLargeFont.Checked = ChartCore.ShowRangeBearingLargeFont;
            this.ShowCurvedAcousticPaths.Checked = ChartCore.ShowCurvedAcousticPaths;
            this.HighQualityRendering.Checked = ChartCore.HighQualityRendering;

			this.ShowPulsedAcousticPaths.Checked = ChartCore.ShowPulsedAcousticPaths;
			this.ShowRangeBearingLines.Checked = ChartCore.ShowRangeBearingLines;

            this.ShowRunLines.Checked = ChartCore.ShowRunLines;
            this.ShowWayPoints.Checked = ChartCore.ShowWayPoints;
			this.ShowWatchCircles.Checked = ChartCore.ShowWatchCircles;
			this.ShowInfoText.Checked = ChartCore.ShowInfoText;            
            this.ShowMiniNorthUpSymbol.Checked = ChartCore.ShowMiniNorthUpSymbol;
            this.ShowWayPointLabels.Checked = ChartCore.ShowWayPointLabels;
            this.ShowBeaconLabels.Checked = ChartCore.ShowBeaconLabels;
            this.ShowHeadingArrows.Checked = ChartCore.ShowHeadingArrows;
            this.ShowCourseMadeGoodArrows.Checked = ChartCore.ShowCourseMadeGoodArrows;
			this.ShowScaleBar.Checked = ChartCore.ShowScaleBar;
			this.ShowHistory.Checked = ChartCore.ShowHistory;
			this.ShowBackdrop.Checked = ChartCore.ShowBackdrop;
			// This assignment is programmatic, so it does not set UserModified. The Set buttons
			// start disabled until the user edits a box.
			this.MaximumHistoryLengthNumericBox.Value = ChartCore.MaximumHistoryForAllObjects;
			// Disabled explicitly because the designer never sets Enabled on these buttons, so
			// they would otherwise start enabled.
			this.SetHistoryButton.Enabled = false;
			this.SetLinePatternParametersButton.Enabled = false;

			// The history length box and its label are usable only while trails are shown. This is
			// the same rule as in ShowHistory_CheckedChanged.
			if (ChartCore.ShowHistory)
            {
                this.m_LengthLabel.Enabled = true;
				this.MaximumHistoryLengthNumericBox.Enabled = true;
            }
            else
            {
                this.m_LengthLabel.Enabled = false;
                this.MaximumHistoryLengthNumericBox.Enabled = false;
            }

            // Radar-only products lose the polar, panning and rectangular grid choices.
            // ShowPolarGrid is disabled here too, so its handler cannot re-enable the two polar
            // sub-options.
            if (ProductSettings.SupportsRadarChartOnly)
            {
                // Only Enabled changes here. The values copied above stay as ChartCore had them,
                // and their handlers have already run.
                ShowMiniNorthUpSymbol.Enabled = false;
                ShowPolarGrid.Enabled = false;
                ShowPolarCompassRing.Enabled = false;
                ShowPolarNSEWAxes.Enabled = false;
                AllowPanning.Enabled = false;
                GridStyleNone.Enabled = false;
                GridStyleAbsolute.Enabled = false;
                GridStyleRelative.Enabled = false;
            }
        }

        /// <summary>
        /// Follows ChartCore's current type rather than the radio buttons. Only the LawnMower type,
        /// labelled Line Pattern, uses count and spacing, so every other type greys them out.
        /// </summary>
        private void EnableRunLineControls()
        {
            // Example: with TramLines in ChartCore, the count and spacing boxes and both labels go
            // grey, though their loaded values stay in place.
            if (ChartCore.SelectedRunLineType == RunLineType.LawnMower)
            {
                SelectedRunLineCount.Enabled = true;
                SelectedRunLineSpacingMetres.Enabled = true;
                m_CountLabel.Enabled = true;
                m_SpacingLabel.Enabled = true;
            }
            else
            {
                SelectedRunLineCount.Enabled = false;
                SelectedRunLineSpacingMetres.Enabled = false;
                m_CountLabel.Enabled = false;
                m_SpacingLabel.Enabled = false;
            }
        }       
        
        /// <summary>
        /// Each of the four radio handlers writes its own type without reading Checked, and then
        /// refreshes the count and spacing controls.
        /// </summary>
        private void RunLineTypeLawnMower_CheckedChanged(object sender, EventArgs e)
        {
            // The write comes before EnableRunLineControls, because that method reads the type
            // back from ChartCore and not from the buttons.
            ChartCore.SelectedRunLineType = RunLineType.LawnMower;
            EnableRunLineControls();
        }

        private void RunLineTypeTramLines_CheckedChanged(object sender, EventArgs e)
        {
            ChartCore.SelectedRunLineType = RunLineType.TramLines;
            EnableRunLineControls();
        }

        private void RunLineTypeCardinal_CheckedChanged(object sender, EventArgs e)
        {
            ChartCore.SelectedRunLineType = RunLineType.Cardinal;
            EnableRunLineControls();
        }

        private void RunLineTypeCircle_CheckedChanged(object sender, EventArgs e)
        {
            ChartCore.SelectedRunLineType =  RunLineType.Circle;
            EnableRunLineControls();
        }
		
		/// <summary>
		/// Writes the flag and ties the length box and its label to it. SetHistoryButton is left as
		/// it is.
		/// </summary>
		private void ShowHistory_CheckedChanged(object sender, System.EventArgs e)
		{
			// The flag is written first, and the enable test below reads it back from ChartCore
			// rather than from the checkbox.
			ChartCore.ShowHistory = ShowHistory.Checked;

			if (ChartCore.ShowHistory)
			{
				this.m_LengthLabel.Enabled = true;
				this.MaximumHistoryLengthNumericBox.Enabled = true;
			}
			else
			{
				this.m_LengthLabel.Enabled = false;
				this.MaximumHistoryLengthNumericBox.Enabled = false;
			}
		}

		/// <summary>
		/// Casts the value to int, which drops any fraction. Clearing UserModified and disabling
		/// the button returns the box to its committed state until the next user edit.
		/// </summary>
		private void SetHistoryButton_Click(object sender, System.EventArgs e)
		{
			ChartCore.MaximumHistoryForAllObjects = (int)this.MaximumHistoryLengthNumericBox.Value;
			MaximumHistoryLengthNumericBox.UserModified = false;
			this.SetHistoryButton.Enabled = false;
		}

		/// <summary>
		/// Enables Set only while the box holds an uncommitted user edit.
		/// </summary>
		private void MaximumHistoryLengthNumericBox_UnitAwareControlChangeEvent(object sender, UnitAwareControlChangeEventArgs args)
		{
			// Reading UserModified, rather than enabling outright, leaves the button off when the
			// change event follows a programmatic update.
			SetHistoryButton.Enabled = MaximumHistoryLengthNumericBox.UserModified;
		}

		private void ShowHeadingArrows_CheckedChanged(object sender, EventArgs e)
        {
            ChartCore.ShowHeadingArrows = ShowHeadingArrows.Checked;
        }

        /// <summary>
        /// The CMG checkbox is hidden and disabled in the designer, so this runs only when Load
        /// changes its Checked state.
        /// </summary>
        private void ShowCourseMadeGoodArrows_CheckedChanged(object sender, EventArgs e)
        {
            ChartCore.ShowCourseMadeGoodArrows = ShowCourseMadeGoodArrows.Checked;
        }
		
		private void ShowScaleBar_CheckedChanged(object sender, System.EventArgs e)
		{
			ChartCore.ShowScaleBar = ShowScaleBar.Checked;
		}
		
		private void ShowBackdrop_CheckedChanged(object sender, System.EventArgs e)
		{
			ChartCore.ShowBackdrop = ShowBackdrop.Checked;
		}
		
		private void ShowWatchCircles_CheckedChanged(object sender, System.EventArgs e)
		{
			ChartCore.ShowWatchCircles = ShowWatchCircles.Checked;
		}

		private void ShowWayPointLabels_CheckedChanged(object sender, EventArgs e)
        {
            ChartCore.ShowWayPointLabels = ShowWayPointLabels.Checked;
        }
		
		private void ShowRunLines_CheckedChanged(object sender, System.EventArgs e)
		{
			ChartCore.ShowRunLines = ShowRunLines.Checked;
		}
     
        private void ShowBeaconLabels_CheckedChanged(object sender, EventArgs e)
        {
            ChartCore.ShowBeaconLabels = ShowBeaconLabels.Checked;
        }
		
		private void ShowWayPoints_CheckedChanged(object sender, EventArgs e)
        {
            ChartCore.ShowWayPoints = ShowWayPoints.Checked;
        }
        
        private void ShowInfoText_CheckedChanged(object sender, EventArgs e)
        {
            ChartCore.ShowInfoText= ShowInfoText.Checked;
        }

		private void ShowPulsedAcousticPaths_CheckedChanged(object sender, System.EventArgs e)
		{
			ChartCore.ShowPulsedAcousticPaths = ShowPulsedAcousticPaths.Checked;
		}		

		private void ShowRangeBearingLargeFont_CheckedChanged(object sender, System.EventArgs e)
		{
			ChartCore.ShowRangeBearingLargeFont = ShowRangeBearingLargeFont.Checked;
		}	

		private void ShowRangeBearingLines_CheckedChanged(object sender, System.EventArgs e)
		{
			ChartCore.ShowRangeBearingLines = ShowRangeBearingLines.Checked;
		}

        /// <summary>
        /// Like the run line handlers, the three grid handlers write their own style without
        /// reading Checked.
        /// </summary>
        private void GridStyleAbsolute_CheckedChanged(object sender, EventArgs e)
        {
            ChartCore.GridStyle = GridStyle.Absolute;
        }

        /// <summary>
        /// Reached only through Load, since this button is hidden and cannot be clicked.
        /// </summary>
        private void GridStyleRelative_CheckedChanged(object sender, EventArgs e)
        {
            ChartCore.GridStyle = GridStyle.RelativeToActiveAsset;
        }

        private void GridStyleNone_CheckedChanged(object sender, EventArgs e)
        {
            ChartCore.GridStyle = GridStyle.NoGrid;
        }

        /// <summary>
        /// Range rings gate the compass ring and NSEW axes. Turning the rings off also unchecks
        /// both sub-options, and their handlers write false into ChartCore. Turning the rings back
        /// on does not restore the earlier choices.
        /// </summary>
        private void ShowPolarGrid_CheckedChanged(object sender, EventArgs e)
        {
            ChartCore.ShowPolarGrid = ShowPolarGrid.Checked;
            ShowPolarCompassRing.Enabled = ShowPolarGrid.Checked;
            ShowPolarNSEWAxes.Enabled = ShowPolarGrid.Checked;

            if (ShowPolarGrid.Checked == false)
            {
                ShowPolarCompassRing.Checked = false;
                ShowPolarNSEWAxes.Checked = false;
            }
        }

        private void ShowPolarCompassRing_CheckedChanged(object sender, EventArgs e)
        {
            // Runs on a user click, and also when ShowPolarGrid_CheckedChanged or Load unchecks
            // this box.
            ChartCore.ShowPolarCompassRing = ShowPolarCompassRing.Checked;
        }

        private void ShowPolarNSEWAxes_CheckedChanged(object sender, EventArgs e)
        {
            ChartCore.ShowPolarNSEWAxes = ShowPolarNSEWAxes.Checked;
        }
		
		private void HighQualityRendering_CheckedChanged(object sender, System.EventArgs e)
		{
			ChartCore.HighQualityRendering = HighQualityRendering.Checked;
		}

        /// <summary>
        /// On radar-only products this box is disabled only after Load has set its value, so this
        /// handler may already have run once.
        /// </summary>
        private void AllowPanning_CheckedChanged(object sender, System.EventArgs e)
        {
            ChartCore.AllowPanning = AllowPanning.Checked;
        }

        private void ShowMiniNorthUpSymbol_CheckedChanged(object sender, EventArgs e)
        {
            ChartCore.ShowMiniNorthUpSymbol = ShowMiniNorthUpSymbol.Checked;
        }

		/// <summary>
		/// Wired to ShowCalibratingBeaconAnimation, which is hidden in the designer, so only Load's
		/// copy can trigger it.
		/// </summary>
		private void ShowBeaconAnimation_CheckedChanged(object sender, EventArgs e)
		{
			ChartCore.ShowCalibratingBeaconAnimation = ShowCalibratingBeaconAnimation.Checked;
		}

		/// <summary>
		/// Handles ShowAnimatedAcousticPaths, as wired in InitializeComponent.
		/// </summary>
		private void ShowAnimatedRangeLines_CheckedChanged(object sender, EventArgs e)
		{
			ChartCore.ShowAnimatedAcousticPaths = ShowAnimatedAcousticPaths.Checked;
		}

		/// <summary>
		/// Handles ShowCurvedAcousticPaths, as wired in InitializeComponent.
		/// </summary>
		private void ShowBezierRangeLines_CheckedChanged(object sender, EventArgs e)
		{
			ChartCore.ShowCurvedAcousticPaths = ShowCurvedAcousticPaths.Checked;
		}

        /// <summary>
        /// Sets the form's own background first, then walks every nested control.
        /// </summary>
        private void SetContainerControlColours()
        {
            // The form's BackColor is set here, but OnPaintBackground always fills black. Only
            // code that reads BackColor sees this value on the form itself.
            this.BackColor = m_BackgroundColor;
            // Starts from the form's direct children, which are the five group boxes. Their titles
            // and contents are handled at the next depths.
            SetControlColours(this.Controls);
        }

        /// <summary>
        /// Recurses depth first through child collections. Group boxes take GroupTextColor, every
        /// other control takes TextColor, and all of them take BackgroundColor. A control added
        /// later keeps its own colours until a colour setter runs again.
        /// </summary>
        private void SetControlColours(Control.ControlCollection controls)
        {
            if (controls == null)
                return;

            foreach (Control control in controls)
            {                
               // This is an is-test, so any control derived from GroupBox also takes the group
               // colour.
               if (control is GroupBox)
                {
                    control.ForeColor = m_GroupTextColor;
                }
                else
                {
                    control.ForeColor = m_TextColor;
                }

                // Example: a checkbox inside groupBox4 gets TextColor and BackgroundColor, and the
                // recursion then visits the checkbox's own child collection.
                control.BackColor = m_BackgroundColor;
                SetControlColours(control.Controls);
            }
        }

        #endregion
              

        /// <summary>
        /// Scales the slider position to a fraction from 0 to 1. With the default Minimum of 0 and
        /// the designer Maximum of 100, a position of 50 gives 0.5. The division is done in double,
        /// so if Maximum equalled Minimum the result would be NaN rather than an exception. The
        /// slider is disabled and hidden in the designer.
        /// </summary>
        private void BrightnessSlider_Scroll(object sender, EventArgs e)
        {
            double value = (double)(BrightnessSlider.Value - BrightnessSlider.Minimum) / (BrightnessSlider.Maximum - BrightnessSlider.Minimum);
            NavChart.SetBrightness(value);
        }

        /// <summary>
        /// Count and spacing share one Set button, so an uncommitted edit in either box keeps it
        /// enabled. The spacing handler below applies the same rule.
        /// </summary>
        private void SelectedRunLineCount_UnitAwareControlChangeEvent(object sender, UnitAwareControlChangeEventArgs args)
        {
            // Example: after edits to both count and spacing, both flags are true. The button
            // stays on until its click clears them.
            SetLinePatternParametersButton.Enabled = SelectedRunLineCount.UserModified || SelectedRunLineSpacingMetres.UserModified;
        }

        private void SelectedRunLineSpacingMetres_UnitAwareControlChangeEvent(object sender, UnitAwareControlChangeEventArgs args)
        {
            SetLinePatternParametersButton.Enabled = SelectedRunLineCount.UserModified || SelectedRunLineSpacingMetres.UserModified;
        }

        /// <summary>
        /// Commits both values together, even when only one box was edited. The count is cast to
        /// int, and the spacing is passed through unchanged in metres.
        /// </summary>
        private void SetLinePatternParametersButton_Click(object sender, EventArgs e)
        {
            ChartCore.SelectedRunLineCount = (int)SelectedRunLineCount.Value;
            ChartCore.SelectedRunLineSpacingMetres = SelectedRunLineSpacingMetres.Value;
            // Both flags must be cleared. The enable rule ORs them, so either one left set would
            // turn the button back on at the next change event.
            SelectedRunLineCount.UserModified = false;
            SelectedRunLineSpacingMetres.UserModified = false;
            SetLinePatternParametersButton.Enabled = false;
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Releases the component container, which holds the tooltip, when disposing is true, then
        /// lets the base form release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit Dispose call, not when disposing is
            // false.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds five group boxes: layers, rectangular grid, polar scales, run lines and
        /// miscellaneous. It also sets the numeric box ranges: run line spacing 5 to 500 metres,
        /// run line count 1 to 100, and history length 1 to 2000. Several controls are hidden here:
        /// the CMG arrows, the beacon animation, the relative grid option and the brightness
        /// slider. Layout is suspended while the controls are added and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupBox5 = new StandardGroupBox();
            this.SetLinePatternParametersButton = new StandardButton();
            this.SelectedRunLineSpacingMetres = new NumericBox();
            this.SelectedRunLineCount = new NumericBox();
            this.m_SpacingLabel = new MyLabel();
            this.label1 = new MyLabel();
            this.m_CountLabel = new MyLabel();
            this.RunLineTypeLawnMower = new MyRadioButton();
            this.RunLineTypeTramLines = new MyRadioButton();
            this.RunLineTypeCardinal = new MyRadioButton();
            this.RunLineTypeCircle = new MyRadioButton();
            this.groupBox4 = new StandardGroupBox();
            this.SetHistoryButton = new StandardButton();
            this.MaximumHistoryLengthNumericBox = new NumericBox();
            this.HighQualityRendering = new MyCheckBox();
            this.AllowPanning = new MyCheckBox();
            this.ShowCalibratingBeaconAnimation = new MyCheckBox();
            this.ShowAnimatedAcousticPaths = new MyCheckBox();
            this.ShowRangeBearingLargeFont = new MyCheckBox();
            this.ShowCurvedAcousticPaths = new MyCheckBox();
            this.ShowBackdrop = new MyCheckBox();
            this.ShowMiniNorthUpSymbol = new MyCheckBox();
            this.ShowHistory = new MyCheckBox();
            this.m_LengthLabel = new MyLabel();
            this.ShowWatchCircles = new MyCheckBox();
            this.ShowScaleBar = new MyCheckBox();
            this.ShowCourseMadeGoodArrows = new MyCheckBox();
            this.ShowRunLines = new MyCheckBox();
            this.ShowWayPoints = new MyCheckBox();
            this.ShowHeadingArrows = new MyCheckBox();
            this.ShowInfoText = new MyCheckBox();
            this.ShowWayPointLabels = new MyCheckBox();
            this.ShowPulsedAcousticPaths = new MyCheckBox();
            this.ShowRangeBearingLines = new MyCheckBox();
            this.ShowBeaconLabels = new MyCheckBox();
            this.RectangularGridGroupBox = new StandardGroupBox();
            this.GridStyleAbsolute = new MyRadioButton();
            this.GridStyleRelative = new MyRadioButton();
            this.GridStyleNone = new MyRadioButton();
            this.PolarScalesGroupBox = new StandardGroupBox();
            this.ShowPolarGrid = new MyCheckBox();
            this.ShowPolarCompassRing = new MyCheckBox();
            this.ShowPolarNSEWAxes = new MyCheckBox();
            this.label5 = new MyLabel();
            this.groupBox7 = new StandardGroupBox();
            this.BrightnessSlider = new TrackBar();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox5.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.RectangularGridGroupBox.SuspendLayout();
            this.PolarScalesGroupBox.SuspendLayout();
            this.groupBox7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BrightnessSlider)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox5
            // 
            this.groupBox5.BackColor = System.Drawing.Color.Black;
            this.groupBox5.Controls.Add(this.SetLinePatternParametersButton);
            this.groupBox5.Controls.Add(this.SelectedRunLineSpacingMetres);
            this.groupBox5.Controls.Add(this.SelectedRunLineCount);
            this.groupBox5.Controls.Add(this.m_SpacingLabel);
            this.groupBox5.Controls.Add(this.label1);
            this.groupBox5.Controls.Add(this.m_CountLabel);
            this.groupBox5.Controls.Add(this.RunLineTypeLawnMower);
            this.groupBox5.Controls.Add(this.RunLineTypeTramLines);
            this.groupBox5.Controls.Add(this.RunLineTypeCardinal);
            this.groupBox5.Controls.Add(this.RunLineTypeCircle);
            this.groupBox5.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox5.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox5.Location = new System.Drawing.Point(252, 332);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(335, 256);
            this.groupBox5.TabIndex = 10;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Run Lines";
            // 
            // SetLinePatternParametersButton
            // 
            this.SetLinePatternParametersButton.BackColor = System.Drawing.Color.Transparent;
            this.SetLinePatternParametersButton.BorderWidth = 1;
            this.SetLinePatternParametersButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.SetLinePatternParametersButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.SetLinePatternParametersButton.Checked = false;
            this.SetLinePatternParametersButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.SetLinePatternParametersButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.SetLinePatternParametersButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.SetLinePatternParametersButton.HideImageWhenDisabled = false;
            this.SetLinePatternParametersButton.HorizontalImageOverlapWithText = 0;
            this.SetLinePatternParametersButton.Image = null;
            this.SetLinePatternParametersButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.SetLinePatternParametersButton.InsideBorderMargin = 2;
            this.SetLinePatternParametersButton.Label = "Set";
            this.SetLinePatternParametersButton.Location = new System.Drawing.Point(281, 220);
            this.SetLinePatternParametersButton.Margin = new System.Windows.Forms.Padding(1);
            this.SetLinePatternParametersButton.Name = "SetLinePatternParametersButton";
            this.SetLinePatternParametersButton.PressShift = 2;
            this.SetLinePatternParametersButton.Size = new System.Drawing.Size(44, 31);
            this.SetLinePatternParametersButton.TabIndex = 15;
            this.SetLinePatternParametersButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.SetLinePatternParametersButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.SetLinePatternParametersButton.Toggle = false;
            this.SetLinePatternParametersButton.UseButtonPressedBorderColour = true;
            this.SetLinePatternParametersButton.VerticalTextShift = 0;
            this.SetLinePatternParametersButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.SetLinePatternParametersButton_Click);
            // 
            // SelectedRunLineSpacingMetres
            // 
            this.SelectedRunLineSpacingMetres.AllowNegative = true;
            this.SelectedRunLineSpacingMetres.BackColor = System.Drawing.Color.Black;
            this.SelectedRunLineSpacingMetres.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.SelectedRunLineSpacingMetres.DecimalPlaces = ((uint)(0u));
            this.SelectedRunLineSpacingMetres.FireUACChangeEventOnUpdate = false;
            this.SelectedRunLineSpacingMetres.Font = new System.Drawing.Font("Arial", 12F);
            this.SelectedRunLineSpacingMetres.ForeColor = System.Drawing.Color.LightBlue;
            this.SelectedRunLineSpacingMetres.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.SelectedRunLineSpacingMetres.HighlightForeColor = System.Drawing.Color.Black;
            this.SelectedRunLineSpacingMetres.HighlightOnUserModify = true;
            this.SelectedRunLineSpacingMetres.Increment = 1;
            this.SelectedRunLineSpacingMetres.InvalidValue = "";
            this.SelectedRunLineSpacingMetres.Location = new System.Drawing.Point(210, 221);
            this.SelectedRunLineSpacingMetres.Margin = new System.Windows.Forms.Padding(5);
            this.SelectedRunLineSpacingMetres.MaxValue = 500;
            this.SelectedRunLineSpacingMetres.MinValue = 5;
            this.SelectedRunLineSpacingMetres.Name = "SelectedRunLineSpacingMetres";
            this.SelectedRunLineSpacingMetres.Size = new System.Drawing.Size(60, 26);
            this.SelectedRunLineSpacingMetres.TabIndex = 5;
            this.SelectedRunLineSpacingMetres.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.SelectedRunLineSpacingMetres.UnitType = Ixmebex.UIControls.UnitType.Length;
            this.SelectedRunLineSpacingMetres.UnitValue = Ixmebex.UIControls.UnitValue.Metres;
            this.SelectedRunLineSpacingMetres.UserModified = false;
            this.SelectedRunLineSpacingMetres.Valid = false;
            this.SelectedRunLineSpacingMetres.Value = double.NaN;
            this.SelectedRunLineSpacingMetres.WordWrap = false;
            this.SelectedRunLineSpacingMetres.UnitAwareControlChangeEvent += new Ixmebex.UIControls.UnitAwareControlChangeDelegate(this.SelectedRunLineSpacingMetres_UnitAwareControlChangeEvent);
            // 
            // SelectedRunLineCount
            // 
            this.SelectedRunLineCount.AllowNegative = true;
            this.SelectedRunLineCount.BackColor = System.Drawing.Color.Black;
            this.SelectedRunLineCount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.SelectedRunLineCount.DecimalPlaces = ((uint)(0u));
            this.SelectedRunLineCount.FireUACChangeEventOnUpdate = false;
            this.SelectedRunLineCount.Font = new System.Drawing.Font("Arial", 12F);
            this.SelectedRunLineCount.ForeColor = System.Drawing.Color.LightBlue;
            this.SelectedRunLineCount.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.SelectedRunLineCount.HighlightForeColor = System.Drawing.Color.Black;
            this.SelectedRunLineCount.HighlightOnUserModify = true;
            this.SelectedRunLineCount.Increment = 1;
            this.SelectedRunLineCount.InvalidValue = "";
            this.SelectedRunLineCount.Location = new System.Drawing.Point(210, 186);
            this.SelectedRunLineCount.Margin = new System.Windows.Forms.Padding(5);
            this.SelectedRunLineCount.MaxValue = 100;
            this.SelectedRunLineCount.MinValue = 1;
            this.SelectedRunLineCount.Name = "SelectedRunLineCount";
            this.SelectedRunLineCount.Size = new System.Drawing.Size(60, 26);
            this.SelectedRunLineCount.TabIndex = 4;
            this.SelectedRunLineCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.SelectedRunLineCount.UnitType = Ixmebex.UIControls.UnitType.None;
            this.SelectedRunLineCount.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.SelectedRunLineCount.UserModified = false;
            this.SelectedRunLineCount.Valid = false;
            this.SelectedRunLineCount.Value = double.NaN;
            this.SelectedRunLineCount.WordWrap = false;
            this.SelectedRunLineCount.UnitAwareControlChangeEvent += new Ixmebex.UIControls.UnitAwareControlChangeDelegate(this.SelectedRunLineCount_UnitAwareControlChangeEvent);
            // 
            // m_SpacingLabel
            // 
            this.m_SpacingLabel.AutoSize = true;
            this.m_SpacingLabel.BackColor = System.Drawing.Color.Black;
            this.m_SpacingLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_SpacingLabel.ForeColor = System.Drawing.Color.LightBlue;
            this.m_SpacingLabel.Location = new System.Drawing.Point(148, 225);
            this.m_SpacingLabel.Margin = new System.Windows.Forms.Padding(5);
            this.m_SpacingLabel.Name = "m_SpacingLabel";
            this.m_SpacingLabel.Size = new System.Drawing.Size(52, 15);
            this.m_SpacingLabel.TabIndex = 2;
            this.m_SpacingLabel.Text = "Spacing";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Black;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.label1.ForeColor = System.Drawing.Color.SteelBlue;
            this.label1.Location = new System.Drawing.Point(17, 36);
            this.label1.Margin = new System.Windows.Forms.Padding(5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(255, 34);
            this.label1.TabIndex = 7;
            this.label1.Text = "Select the type of RunLine to be added\r\nwhen using the Add RunLine Tool.";
            // 
            // m_CountLabel
            // 
            this.m_CountLabel.AutoSize = true;
            this.m_CountLabel.BackColor = System.Drawing.Color.Black;
            this.m_CountLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CountLabel.ForeColor = System.Drawing.Color.LightBlue;
            this.m_CountLabel.Location = new System.Drawing.Point(161, 190);
            this.m_CountLabel.Margin = new System.Windows.Forms.Padding(5);
            this.m_CountLabel.Name = "m_CountLabel";
            this.m_CountLabel.Size = new System.Drawing.Size(39, 15);
            this.m_CountLabel.TabIndex = 2;
            this.m_CountLabel.Text = "Count";
            // 
            // RunLineTypeLawnMower
            // 
            this.RunLineTypeLawnMower.AutoSize = true;
            this.RunLineTypeLawnMower.BackColor = System.Drawing.Color.Black;
            this.RunLineTypeLawnMower.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.RunLineTypeLawnMower.ForeColor = System.Drawing.Color.LightBlue;
            this.RunLineTypeLawnMower.Location = new System.Drawing.Point(35, 185);
            this.RunLineTypeLawnMower.Margin = new System.Windows.Forms.Padding(5);
            this.RunLineTypeLawnMower.Name = "RunLineTypeLawnMower";
            this.RunLineTypeLawnMower.Size = new System.Drawing.Size(113, 24);
            this.RunLineTypeLawnMower.TabIndex = 3;
            this.RunLineTypeLawnMower.TabStop = true;
            this.RunLineTypeLawnMower.Text = "Line Pattern";
            this.RunLineTypeLawnMower.UseVisualStyleBackColor = true;
            this.RunLineTypeLawnMower.CheckedChanged += new System.EventHandler(this.RunLineTypeLawnMower_CheckedChanged);
            // 
            // RunLineTypeTramLines
            // 
            this.RunLineTypeTramLines.AutoSize = true;
            this.RunLineTypeTramLines.BackColor = System.Drawing.Color.Black;
            this.RunLineTypeTramLines.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.RunLineTypeTramLines.ForeColor = System.Drawing.Color.LightBlue;
            this.RunLineTypeTramLines.Location = new System.Drawing.Point(35, 155);
            this.RunLineTypeTramLines.Margin = new System.Windows.Forms.Padding(5);
            this.RunLineTypeTramLines.Name = "RunLineTypeTramLines";
            this.RunLineTypeTramLines.Size = new System.Drawing.Size(142, 24);
            this.RunLineTypeTramLines.TabIndex = 2;
            this.RunLineTypeTramLines.TabStop = true;
            this.RunLineTypeTramLines.Text = "Tram Lines (90°)";
            this.RunLineTypeTramLines.UseVisualStyleBackColor = true;
            this.RunLineTypeTramLines.CheckedChanged += new System.EventHandler(this.RunLineTypeTramLines_CheckedChanged);
            // 
            // RunLineTypeCardinal
            // 
            this.RunLineTypeCardinal.AutoSize = true;
            this.RunLineTypeCardinal.BackColor = System.Drawing.Color.Black;
            this.RunLineTypeCardinal.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.RunLineTypeCardinal.ForeColor = System.Drawing.Color.LightBlue;
            this.RunLineTypeCardinal.Location = new System.Drawing.Point(35, 125);
            this.RunLineTypeCardinal.Margin = new System.Windows.Forms.Padding(5);
            this.RunLineTypeCardinal.Name = "RunLineTypeCardinal";
            this.RunLineTypeCardinal.Size = new System.Drawing.Size(148, 24);
            this.RunLineTypeCardinal.TabIndex = 1;
            this.RunLineTypeCardinal.TabStop = true;
            this.RunLineTypeCardinal.Text = "Cardinal (4-point)";
            this.RunLineTypeCardinal.UseVisualStyleBackColor = true;
            this.RunLineTypeCardinal.CheckedChanged += new System.EventHandler(this.RunLineTypeCardinal_CheckedChanged);
            // 
            // RunLineTypeCircle
            // 
            this.RunLineTypeCircle.AutoSize = true;
            this.RunLineTypeCircle.BackColor = System.Drawing.Color.Black;
            this.RunLineTypeCircle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.RunLineTypeCircle.ForeColor = System.Drawing.Color.LightBlue;
            this.RunLineTypeCircle.Location = new System.Drawing.Point(35, 95);
            this.RunLineTypeCircle.Margin = new System.Windows.Forms.Padding(5);
            this.RunLineTypeCircle.Name = "RunLineTypeCircle";
            this.RunLineTypeCircle.Size = new System.Drawing.Size(66, 24);
            this.RunLineTypeCircle.TabIndex = 0;
            this.RunLineTypeCircle.TabStop = true;
            this.RunLineTypeCircle.Text = "Circle";
            this.RunLineTypeCircle.UseVisualStyleBackColor = true;
            this.RunLineTypeCircle.CheckedChanged += new System.EventHandler(this.RunLineTypeCircle_CheckedChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.BackColor = System.Drawing.Color.Black;
            this.groupBox4.Controls.Add(this.SetHistoryButton);
            this.groupBox4.Controls.Add(this.MaximumHistoryLengthNumericBox);
            this.groupBox4.Controls.Add(this.ShowBackdrop);
            this.groupBox4.Controls.Add(this.ShowMiniNorthUpSymbol);
            this.groupBox4.Controls.Add(this.ShowHistory);
            this.groupBox4.Controls.Add(this.m_LengthLabel);
            this.groupBox4.Controls.Add(this.ShowWatchCircles);
            this.groupBox4.Controls.Add(this.ShowScaleBar);
            this.groupBox4.Controls.Add(this.ShowCourseMadeGoodArrows);
            this.groupBox4.Controls.Add(this.ShowRunLines);
            this.groupBox4.Controls.Add(this.ShowWayPoints);
            this.groupBox4.Controls.Add(this.ShowHeadingArrows);
            this.groupBox4.Controls.Add(this.ShowInfoText);
            this.groupBox4.Controls.Add(this.ShowWayPointLabels);
            this.groupBox4.Controls.Add(this.ShowPulsedAcousticPaths);
            this.groupBox4.Controls.Add(this.ShowRangeBearingLines);
            this.groupBox4.Controls.Add(this.ShowBeaconLabels);
            this.groupBox4.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox4.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox4.Location = new System.Drawing.Point(10, 12);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(236, 576);
            this.groupBox4.TabIndex = 3;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Layers";
            // 
            // SetHistoryButton
            // 
            this.SetHistoryButton.BackColor = System.Drawing.Color.Transparent;
            this.SetHistoryButton.BorderWidth = 1;
            this.SetHistoryButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.SetHistoryButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.SetHistoryButton.Checked = false;
            this.SetHistoryButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.SetHistoryButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.SetHistoryButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.SetHistoryButton.HideImageWhenDisabled = false;
            this.SetHistoryButton.HorizontalImageOverlapWithText = 0;
            this.SetHistoryButton.Image = null;
            this.SetHistoryButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.SetHistoryButton.InsideBorderMargin = 2;
            this.SetHistoryButton.Label = "Set";
            this.SetHistoryButton.Location = new System.Drawing.Point(188, 540);
            this.SetHistoryButton.Margin = new System.Windows.Forms.Padding(1);
            this.SetHistoryButton.Name = "SetHistoryButton";
            this.SetHistoryButton.PressShift = 2;
            this.SetHistoryButton.Size = new System.Drawing.Size(44, 31);
            this.SetHistoryButton.TabIndex = 15;
            this.SetHistoryButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.SetHistoryButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.SetHistoryButton.Toggle = false;
            this.SetHistoryButton.UseButtonPressedBorderColour = true;
            this.SetHistoryButton.VerticalTextShift = 0;
            this.SetHistoryButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.SetHistoryButton_Click);
            // 
            // MaximumHistoryLengthNumericBox
            // 
            this.MaximumHistoryLengthNumericBox.AllowNegative = true;
            this.MaximumHistoryLengthNumericBox.BackColor = System.Drawing.Color.Black;
            this.MaximumHistoryLengthNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.MaximumHistoryLengthNumericBox.DecimalPlaces = ((uint)(0u));
            this.MaximumHistoryLengthNumericBox.FireUACChangeEventOnUpdate = false;
            this.MaximumHistoryLengthNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.MaximumHistoryLengthNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.MaximumHistoryLengthNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.MaximumHistoryLengthNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.MaximumHistoryLengthNumericBox.HighlightOnUserModify = true;
            this.MaximumHistoryLengthNumericBox.Increment = 1;
            this.MaximumHistoryLengthNumericBox.InvalidValue = "";
            this.MaximumHistoryLengthNumericBox.Location = new System.Drawing.Point(103, 542);
            this.MaximumHistoryLengthNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.MaximumHistoryLengthNumericBox.MaxValue = 2000;
            this.MaximumHistoryLengthNumericBox.MinValue = 1;
            this.MaximumHistoryLengthNumericBox.Name = "MaximumHistoryLengthNumericBox";
            this.MaximumHistoryLengthNumericBox.Size = new System.Drawing.Size(79, 26);
            this.MaximumHistoryLengthNumericBox.TabIndex = 4;
            this.MaximumHistoryLengthNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.MaximumHistoryLengthNumericBox.UnitType = Ixmebex.UIControls.UnitType.None;
            this.MaximumHistoryLengthNumericBox.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.MaximumHistoryLengthNumericBox.UserModified = false;
            this.MaximumHistoryLengthNumericBox.Valid = false;
            this.MaximumHistoryLengthNumericBox.Value = double.NaN;
            this.MaximumHistoryLengthNumericBox.WordWrap = false;
            this.MaximumHistoryLengthNumericBox.UnitAwareControlChangeEvent += new Ixmebex.UIControls.UnitAwareControlChangeDelegate(this.MaximumHistoryLengthNumericBox_UnitAwareControlChangeEvent);
            // 
            // HighQualityRendering
            // 
            this.HighQualityRendering.AutoSize = true;
            this.HighQualityRendering.BackColor = System.Drawing.Color.Black;
            this.HighQualityRendering.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.HighQualityRendering.ForeColor = System.Drawing.Color.SteelBlue;
            this.HighQualityRendering.Location = new System.Drawing.Point(303, 64);
            this.HighQualityRendering.Margin = new System.Windows.Forms.Padding(5);
            this.HighQualityRendering.Name = "HighQualityRendering";
            this.HighQualityRendering.Size = new System.Drawing.Size(224, 24);
            this.HighQualityRendering.TabIndex = 5;
            this.HighQualityRendering.Text = "Use High Quality Rendering";
            this.HighQualityRendering.UseVisualStyleBackColor = true;
            this.HighQualityRendering.CheckedChanged += new System.EventHandler(this.HighQualityRendering_CheckedChanged);
            // 
            // AllowPanning
            // 
            this.AllowPanning.BackColor = System.Drawing.Color.Black;
            this.AllowPanning.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.AllowPanning.ForeColor = System.Drawing.Color.SteelBlue;
            this.AllowPanning.Location = new System.Drawing.Point(21, 31);
            this.AllowPanning.Margin = new System.Windows.Forms.Padding(5);
            this.AllowPanning.Name = "AllowPanning";
            this.AllowPanning.Size = new System.Drawing.Size(177, 24);
            this.AllowPanning.TabIndex = 0;
            this.AllowPanning.Text = "Allow User Panning";
            this.AllowPanning.UseVisualStyleBackColor = true;
            this.AllowPanning.CheckedChanged += new System.EventHandler(this.AllowPanning_CheckedChanged);
            // 
            // ShowCalibratingBeaconAnimation
            // 
            this.ShowCalibratingBeaconAnimation.AutoSize = true;
            this.ShowCalibratingBeaconAnimation.BackColor = System.Drawing.Color.Black;
            this.ShowCalibratingBeaconAnimation.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowCalibratingBeaconAnimation.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowCalibratingBeaconAnimation.Location = new System.Drawing.Point(21, 97);
            this.ShowCalibratingBeaconAnimation.Margin = new System.Windows.Forms.Padding(5);
            this.ShowCalibratingBeaconAnimation.Name = "ShowCalibratingBeaconAnimation";
            this.ShowCalibratingBeaconAnimation.Size = new System.Drawing.Size(233, 24);
            this.ShowCalibratingBeaconAnimation.TabIndex = 2;
            this.ShowCalibratingBeaconAnimation.Text = "Animate Calibrating Beacons";
            this.ShowCalibratingBeaconAnimation.UseVisualStyleBackColor = true;
            this.ShowCalibratingBeaconAnimation.Visible = false;
            this.ShowCalibratingBeaconAnimation.CheckedChanged += new System.EventHandler(this.ShowBeaconAnimation_CheckedChanged);
            // 
            // ShowAnimatedAcousticPaths
            // 
            this.ShowAnimatedAcousticPaths.AutoSize = true;
            this.ShowAnimatedAcousticPaths.BackColor = System.Drawing.Color.Black;
            this.ShowAnimatedAcousticPaths.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowAnimatedAcousticPaths.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowAnimatedAcousticPaths.Location = new System.Drawing.Point(21, 64);
            this.ShowAnimatedAcousticPaths.Margin = new System.Windows.Forms.Padding(5);
            this.ShowAnimatedAcousticPaths.Name = "ShowAnimatedAcousticPaths";
            this.ShowAnimatedAcousticPaths.Size = new System.Drawing.Size(197, 24);
            this.ShowAnimatedAcousticPaths.TabIndex = 1;
            this.ShowAnimatedAcousticPaths.Text = "Animate Acoustic Paths";
            this.ShowAnimatedAcousticPaths.UseVisualStyleBackColor = true;
            this.ShowAnimatedAcousticPaths.CheckedChanged += new System.EventHandler(this.ShowAnimatedRangeLines_CheckedChanged);
            // 
            // ShowRangeBearingLargeFont
            // 
            this.ShowRangeBearingLargeFont.AutoSize = true;
            this.ShowRangeBearingLargeFont.BackColor = System.Drawing.Color.Black;
            this.ShowRangeBearingLargeFont.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowRangeBearingLargeFont.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowRangeBearingLargeFont.Location = new System.Drawing.Point(303, 31);
            this.ShowRangeBearingLargeFont.Margin = new System.Windows.Forms.Padding(5);
            this.ShowRangeBearingLargeFont.Name = "ShowRangeBearingLargeFont";
            this.ShowRangeBearingLargeFont.Size = new System.Drawing.Size(217, 24);
            this.ShowRangeBearingLargeFont.TabIndex = 3;
            this.ShowRangeBearingLargeFont.Text = "Large Range/Bearing Font";
            this.ShowRangeBearingLargeFont.UseVisualStyleBackColor = true;
            this.ShowRangeBearingLargeFont.CheckedChanged += new System.EventHandler(this.ShowRangeBearingLargeFont_CheckedChanged);
            // 
            // ShowCurvedAcousticPaths
            // 
            this.ShowCurvedAcousticPaths.AutoSize = true;
            this.ShowCurvedAcousticPaths.BackColor = System.Drawing.Color.Black;
            this.ShowCurvedAcousticPaths.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowCurvedAcousticPaths.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowCurvedAcousticPaths.Location = new System.Drawing.Point(303, 97);
            this.ShowCurvedAcousticPaths.Margin = new System.Windows.Forms.Padding(5);
            this.ShowCurvedAcousticPaths.Name = "ShowCurvedAcousticPaths";
            this.ShowCurvedAcousticPaths.Size = new System.Drawing.Size(188, 24);
            this.ShowCurvedAcousticPaths.TabIndex = 4;
            this.ShowCurvedAcousticPaths.Text = "Curved Acoustic Paths";
            this.ShowCurvedAcousticPaths.UseVisualStyleBackColor = true;
            this.ShowCurvedAcousticPaths.CheckedChanged += new System.EventHandler(this.ShowBezierRangeLines_CheckedChanged);
            // 
            // ShowBackdrop
            // 
            this.ShowBackdrop.AutoSize = true;
            this.ShowBackdrop.BackColor = System.Drawing.Color.Black;
            this.ShowBackdrop.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowBackdrop.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowBackdrop.Location = new System.Drawing.Point(21, 188);
            this.ShowBackdrop.Margin = new System.Windows.Forms.Padding(5);
            this.ShowBackdrop.Name = "ShowBackdrop";
            this.ShowBackdrop.Size = new System.Drawing.Size(96, 24);
            this.ShowBackdrop.TabIndex = 14;
            this.ShowBackdrop.Text = "Backdrop";
            this.ShowBackdrop.UseVisualStyleBackColor = true;
            this.ShowBackdrop.CheckedChanged += new System.EventHandler(this.ShowBackdrop_CheckedChanged);
            // 
            // ShowMiniNorthUpSymbol
            // 
            this.ShowMiniNorthUpSymbol.AutoSize = true;
            this.ShowMiniNorthUpSymbol.BackColor = System.Drawing.Color.Black;
            this.ShowMiniNorthUpSymbol.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowMiniNorthUpSymbol.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowMiniNorthUpSymbol.Location = new System.Drawing.Point(21, 252);
            this.ShowMiniNorthUpSymbol.Margin = new System.Windows.Forms.Padding(5);
            this.ShowMiniNorthUpSymbol.Name = "ShowMiniNorthUpSymbol";
            this.ShowMiniNorthUpSymbol.Size = new System.Drawing.Size(144, 24);
            this.ShowMiniNorthUpSymbol.TabIndex = 7;
            this.ShowMiniNorthUpSymbol.Text = "NorthUp Symbol";
            this.ShowMiniNorthUpSymbol.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ShowMiniNorthUpSymbol.UseVisualStyleBackColor = true;
            this.ShowMiniNorthUpSymbol.CheckedChanged += new System.EventHandler(this.ShowMiniNorthUpSymbol_CheckedChanged);
            // 
            // ShowHistory
            // 
            this.ShowHistory.BackColor = System.Drawing.Color.Black;
            this.ShowHistory.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowHistory.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowHistory.Location = new System.Drawing.Point(21, 508);
            this.ShowHistory.Margin = new System.Windows.Forms.Padding(5);
            this.ShowHistory.Name = "ShowHistory";
            this.ShowHistory.Size = new System.Drawing.Size(187, 24);
            this.ShowHistory.TabIndex = 12;
            this.ShowHistory.Text = "Position History Trails";
            this.ShowHistory.UseVisualStyleBackColor = true;
            this.ShowHistory.CheckedChanged += new System.EventHandler(this.ShowHistory_CheckedChanged);
            // 
            // m_LengthLabel
            // 
            this.m_LengthLabel.AutoSize = true;
            this.m_LengthLabel.BackColor = System.Drawing.Color.Black;
            this.m_LengthLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_LengthLabel.ForeColor = System.Drawing.Color.LightBlue;
            this.m_LengthLabel.Location = new System.Drawing.Point(48, 546);
            this.m_LengthLabel.Margin = new System.Windows.Forms.Padding(5);
            this.m_LengthLabel.Name = "m_LengthLabel";
            this.m_LengthLabel.Size = new System.Drawing.Size(45, 15);
            this.m_LengthLabel.TabIndex = 2;
            this.m_LengthLabel.Text = "Length";
            // 
            // ShowWatchCircles
            // 
            this.ShowWatchCircles.AutoSize = true;
            this.ShowWatchCircles.BackColor = System.Drawing.Color.Black;
            this.ShowWatchCircles.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowWatchCircles.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowWatchCircles.Location = new System.Drawing.Point(21, 156);
            this.ShowWatchCircles.Margin = new System.Windows.Forms.Padding(5);
            this.ShowWatchCircles.Name = "ShowWatchCircles";
            this.ShowWatchCircles.Size = new System.Drawing.Size(125, 24);
            this.ShowWatchCircles.TabIndex = 4;
            this.ShowWatchCircles.Text = "Watch Circles";
            this.ShowWatchCircles.UseVisualStyleBackColor = true;
            this.ShowWatchCircles.CheckedChanged += new System.EventHandler(this.ShowWatchCircles_CheckedChanged);
            // 
            // ShowScaleBar
            // 
            this.ShowScaleBar.AutoSize = true;
            this.ShowScaleBar.BackColor = System.Drawing.Color.Black;
            this.ShowScaleBar.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowScaleBar.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowScaleBar.Location = new System.Drawing.Point(21, 382);
            this.ShowScaleBar.Margin = new System.Windows.Forms.Padding(5);
            this.ShowScaleBar.Name = "ShowScaleBar";
            this.ShowScaleBar.Size = new System.Drawing.Size(97, 24);
            this.ShowScaleBar.TabIndex = 11;
            this.ShowScaleBar.Text = "Scale Bar";
            this.ShowScaleBar.UseVisualStyleBackColor = true;
            this.ShowScaleBar.CheckedChanged += new System.EventHandler(this.ShowScaleBar_CheckedChanged);
            // 
            // ShowCourseMadeGoodArrows
            // 
            this.ShowCourseMadeGoodArrows.AutoSize = true;
            this.ShowCourseMadeGoodArrows.BackColor = System.Drawing.Color.Black;
            this.ShowCourseMadeGoodArrows.Enabled = false;
            this.ShowCourseMadeGoodArrows.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowCourseMadeGoodArrows.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowCourseMadeGoodArrows.Location = new System.Drawing.Point(21, 416);
            this.ShowCourseMadeGoodArrows.Margin = new System.Windows.Forms.Padding(5);
            this.ShowCourseMadeGoodArrows.Name = "ShowCourseMadeGoodArrows";
            this.ShowCourseMadeGoodArrows.Size = new System.Drawing.Size(118, 24);
            this.ShowCourseMadeGoodArrows.TabIndex = 11;
            this.ShowCourseMadeGoodArrows.Text = "CMG Arrows";
            this.ShowCourseMadeGoodArrows.UseVisualStyleBackColor = true;
            this.ShowCourseMadeGoodArrows.Visible = false;
            this.ShowCourseMadeGoodArrows.CheckedChanged += new System.EventHandler(this.ShowCourseMadeGoodArrows_CheckedChanged);
            // 
            // ShowRunLines
            // 
            this.ShowRunLines.AutoSize = true;
            this.ShowRunLines.BackColor = System.Drawing.Color.Black;
            this.ShowRunLines.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowRunLines.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowRunLines.Location = new System.Drawing.Point(21, 92);
            this.ShowRunLines.Margin = new System.Windows.Forms.Padding(5);
            this.ShowRunLines.Name = "ShowRunLines";
            this.ShowRunLines.Size = new System.Drawing.Size(100, 24);
            this.ShowRunLines.TabIndex = 2;
            this.ShowRunLines.Text = "Run Lines";
            this.ShowRunLines.UseVisualStyleBackColor = true;
            this.ShowRunLines.CheckedChanged += new System.EventHandler(this.ShowRunLines_CheckedChanged);
            // 
            // ShowWayPoints
            // 
            this.ShowWayPoints.AutoSize = true;
            this.ShowWayPoints.BackColor = System.Drawing.Color.Black;
            this.ShowWayPoints.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowWayPoints.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowWayPoints.Location = new System.Drawing.Point(21, 124);
            this.ShowWayPoints.Margin = new System.Windows.Forms.Padding(5);
            this.ShowWayPoints.Name = "ShowWayPoints";
            this.ShowWayPoints.Size = new System.Drawing.Size(103, 24);
            this.ShowWayPoints.TabIndex = 3;
            this.ShowWayPoints.Text = "WayPoints";
            this.ShowWayPoints.UseVisualStyleBackColor = true;
            this.ShowWayPoints.CheckedChanged += new System.EventHandler(this.ShowWayPoints_CheckedChanged);
            // 
            // ShowHeadingArrows
            // 
            this.ShowHeadingArrows.AutoSize = true;
            this.ShowHeadingArrows.BackColor = System.Drawing.Color.Black;
            this.ShowHeadingArrows.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowHeadingArrows.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowHeadingArrows.Location = new System.Drawing.Point(21, 348);
            this.ShowHeadingArrows.Margin = new System.Windows.Forms.Padding(5);
            this.ShowHeadingArrows.Name = "ShowHeadingArrows";
            this.ShowHeadingArrows.Size = new System.Drawing.Size(141, 24);
            this.ShowHeadingArrows.TabIndex = 10;
            this.ShowHeadingArrows.Text = "Heading Arrows";
            this.ShowHeadingArrows.UseVisualStyleBackColor = true;
            this.ShowHeadingArrows.CheckedChanged += new System.EventHandler(this.ShowHeadingArrows_CheckedChanged);
            // 
            // ShowInfoText
            // 
            this.ShowInfoText.AutoSize = true;
            this.ShowInfoText.BackColor = System.Drawing.Color.Black;
            this.ShowInfoText.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowInfoText.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowInfoText.Location = new System.Drawing.Point(21, 220);
            this.ShowInfoText.Margin = new System.Windows.Forms.Padding(5);
            this.ShowInfoText.Name = "ShowInfoText";
            this.ShowInfoText.Size = new System.Drawing.Size(158, 24);
            this.ShowInfoText.TabIndex = 6;
            this.ShowInfoText.Text = "Corner Text Boxes";
            this.ShowInfoText.UseVisualStyleBackColor = true;
            this.ShowInfoText.CheckedChanged += new System.EventHandler(this.ShowInfoText_CheckedChanged);
            // 
            // ShowWayPointLabels
            // 
            this.ShowWayPointLabels.AutoSize = true;
            this.ShowWayPointLabels.BackColor = System.Drawing.Color.Black;
            this.ShowWayPointLabels.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowWayPointLabels.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowWayPointLabels.Location = new System.Drawing.Point(21, 284);
            this.ShowWayPointLabels.Margin = new System.Windows.Forms.Padding(5);
            this.ShowWayPointLabels.Name = "ShowWayPointLabels";
            this.ShowWayPointLabels.Size = new System.Drawing.Size(146, 24);
            this.ShowWayPointLabels.TabIndex = 8;
            this.ShowWayPointLabels.Text = "WayPoint Labels";
            this.ShowWayPointLabels.UseVisualStyleBackColor = true;
            this.ShowWayPointLabels.CheckedChanged += new System.EventHandler(this.ShowWayPointLabels_CheckedChanged);
            // 
            // ShowPulsedAcousticPaths
            // 
            this.ShowPulsedAcousticPaths.AutoSize = true;
            this.ShowPulsedAcousticPaths.BackColor = System.Drawing.Color.Black;
            this.ShowPulsedAcousticPaths.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowPulsedAcousticPaths.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowPulsedAcousticPaths.Location = new System.Drawing.Point(21, 28);
            this.ShowPulsedAcousticPaths.Margin = new System.Windows.Forms.Padding(5);
            this.ShowPulsedAcousticPaths.Name = "ShowPulsedAcousticPaths";
            this.ShowPulsedAcousticPaths.Size = new System.Drawing.Size(134, 24);
            this.ShowPulsedAcousticPaths.TabIndex = 0;
            this.ShowPulsedAcousticPaths.Text = "Acoustic Paths";
            this.ShowPulsedAcousticPaths.UseVisualStyleBackColor = true;
            this.ShowPulsedAcousticPaths.CheckedChanged += new System.EventHandler(this.ShowPulsedAcousticPaths_CheckedChanged);
            // 
            // ShowRangeBearingLines
            // 
            this.ShowRangeBearingLines.AutoSize = true;
            this.ShowRangeBearingLines.BackColor = System.Drawing.Color.Black;
            this.ShowRangeBearingLines.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowRangeBearingLines.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowRangeBearingLines.Location = new System.Drawing.Point(21, 60);
            this.ShowRangeBearingLines.Margin = new System.Windows.Forms.Padding(5);
            this.ShowRangeBearingLines.Name = "ShowRangeBearingLines";
            this.ShowRangeBearingLines.Size = new System.Drawing.Size(177, 24);
            this.ShowRangeBearingLines.TabIndex = 1;
            this.ShowRangeBearingLines.Text = "Range/Bearing Lines";
            this.ShowRangeBearingLines.UseVisualStyleBackColor = true;
            this.ShowRangeBearingLines.CheckedChanged += new System.EventHandler(this.ShowRangeBearingLines_CheckedChanged);
            // 
            // ShowBeaconLabels
            // 
            this.ShowBeaconLabels.AutoSize = true;
            this.ShowBeaconLabels.BackColor = System.Drawing.Color.Black;
            this.ShowBeaconLabels.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowBeaconLabels.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowBeaconLabels.Location = new System.Drawing.Point(21, 316);
            this.ShowBeaconLabels.Margin = new System.Windows.Forms.Padding(5);
            this.ShowBeaconLabels.Name = "ShowBeaconLabels";
            this.ShowBeaconLabels.Size = new System.Drawing.Size(134, 24);
            this.ShowBeaconLabels.TabIndex = 9;
            this.ShowBeaconLabels.Text = "Beacon Labels";
            this.ShowBeaconLabels.UseVisualStyleBackColor = true;
            this.ShowBeaconLabels.CheckedChanged += new System.EventHandler(this.ShowBeaconLabels_CheckedChanged);
            // 
            // RectangularGridGroupBox
            // 
            this.RectangularGridGroupBox.BackColor = System.Drawing.Color.Black;
            this.RectangularGridGroupBox.Controls.Add(this.GridStyleAbsolute);
            this.RectangularGridGroupBox.Controls.Add(this.GridStyleRelative);
            this.RectangularGridGroupBox.Controls.Add(this.GridStyleNone);
            this.RectangularGridGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RectangularGridGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.RectangularGridGroupBox.Location = new System.Drawing.Point(252, 12);
            this.RectangularGridGroupBox.Name = "RectangularGridGroupBox";
            this.RectangularGridGroupBox.Size = new System.Drawing.Size(331, 123);
            this.RectangularGridGroupBox.TabIndex = 1;
            this.RectangularGridGroupBox.TabStop = false;
            this.RectangularGridGroupBox.Text = "Rectangular Grid";
            // 
            // GridStyleAbsolute
            // 
            this.GridStyleAbsolute.AutoSize = true;
            this.GridStyleAbsolute.BackColor = System.Drawing.Color.Black;
            this.GridStyleAbsolute.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.GridStyleAbsolute.ForeColor = System.Drawing.Color.LightBlue;
            this.GridStyleAbsolute.Location = new System.Drawing.Point(35, 88);
            this.GridStyleAbsolute.Margin = new System.Windows.Forms.Padding(5);
            this.GridStyleAbsolute.Name = "GridStyleAbsolute";
            this.GridStyleAbsolute.Size = new System.Drawing.Size(90, 24);
            this.GridStyleAbsolute.TabIndex = 2;
            this.GridStyleAbsolute.TabStop = true;
            this.GridStyleAbsolute.Text = "Absolute";
            this.GridStyleAbsolute.UseVisualStyleBackColor = true;
            this.GridStyleAbsolute.CheckedChanged += new System.EventHandler(this.GridStyleAbsolute_CheckedChanged);
            // 
            // GridStyleRelative
            // 
            this.GridStyleRelative.AutoSize = true;
            this.GridStyleRelative.BackColor = System.Drawing.Color.Black;
            this.GridStyleRelative.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.GridStyleRelative.ForeColor = System.Drawing.Color.LightBlue;
            this.GridStyleRelative.Location = new System.Drawing.Point(35, 58);
            this.GridStyleRelative.Margin = new System.Windows.Forms.Padding(5);
            this.GridStyleRelative.Name = "GridStyleRelative";
            this.GridStyleRelative.Size = new System.Drawing.Size(201, 24);
            this.GridStyleRelative.TabIndex = 1;
            this.GridStyleRelative.TabStop = true;
            this.GridStyleRelative.Text = "Relative to pinned object";
            this.toolTip1.SetToolTip(this.GridStyleRelative, "Double click on a chart object to pin it.\r\nPinned objects are shown with a yellow" +
        " bullseye.");
            this.GridStyleRelative.UseVisualStyleBackColor = true;
            this.GridStyleRelative.Visible = false;
            this.GridStyleRelative.CheckedChanged += new System.EventHandler(this.GridStyleRelative_CheckedChanged);
            // 
            // GridStyleNone
            // 
            this.GridStyleNone.AutoSize = true;
            this.GridStyleNone.BackColor = System.Drawing.Color.Black;
            this.GridStyleNone.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.GridStyleNone.ForeColor = System.Drawing.Color.LightBlue;
            this.GridStyleNone.Location = new System.Drawing.Point(35, 28);
            this.GridStyleNone.Margin = new System.Windows.Forms.Padding(5);
            this.GridStyleNone.Name = "GridStyleNone";
            this.GridStyleNone.Size = new System.Drawing.Size(65, 24);
            this.GridStyleNone.TabIndex = 0;
            this.GridStyleNone.TabStop = true;
            this.GridStyleNone.Text = "None";
            this.GridStyleNone.UseVisualStyleBackColor = true;
            this.GridStyleNone.CheckedChanged += new System.EventHandler(this.GridStyleNone_CheckedChanged);
            // 
            // PolarScalesGroupBox
            // 
            this.PolarScalesGroupBox.BackColor = System.Drawing.Color.Black;
            this.PolarScalesGroupBox.Controls.Add(this.ShowPolarGrid);
            this.PolarScalesGroupBox.Controls.Add(this.ShowPolarCompassRing);
            this.PolarScalesGroupBox.Controls.Add(this.ShowPolarNSEWAxes);
            this.PolarScalesGroupBox.Controls.Add(this.label5);
            this.PolarScalesGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PolarScalesGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.PolarScalesGroupBox.Location = new System.Drawing.Point(252, 141);
            this.PolarScalesGroupBox.Name = "PolarScalesGroupBox";
            this.PolarScalesGroupBox.Size = new System.Drawing.Size(335, 185);
            this.PolarScalesGroupBox.TabIndex = 2;
            this.PolarScalesGroupBox.TabStop = false;
            this.PolarScalesGroupBox.Text = "Polar Scales";
            // 
            // ShowPolarGrid
            // 
            this.ShowPolarGrid.AutoSize = true;
            this.ShowPolarGrid.BackColor = System.Drawing.Color.Black;
            this.ShowPolarGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowPolarGrid.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowPolarGrid.Location = new System.Drawing.Point(35, 59);
            this.ShowPolarGrid.Margin = new System.Windows.Forms.Padding(5);
            this.ShowPolarGrid.Name = "ShowPolarGrid";
            this.ShowPolarGrid.Size = new System.Drawing.Size(121, 24);
            this.ShowPolarGrid.TabIndex = 0;
            this.ShowPolarGrid.Text = "Range Rings";
            this.ShowPolarGrid.UseVisualStyleBackColor = true;
            this.ShowPolarGrid.CheckedChanged += new System.EventHandler(this.ShowPolarGrid_CheckedChanged);
            // 
            // ShowPolarCompassRing
            // 
            this.ShowPolarCompassRing.AutoSize = true;
            this.ShowPolarCompassRing.BackColor = System.Drawing.Color.Black;
            this.ShowPolarCompassRing.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowPolarCompassRing.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowPolarCompassRing.Location = new System.Drawing.Point(65, 91);
            this.ShowPolarCompassRing.Margin = new System.Windows.Forms.Padding(5);
            this.ShowPolarCompassRing.Name = "ShowPolarCompassRing";
            this.ShowPolarCompassRing.Size = new System.Drawing.Size(132, 24);
            this.ShowPolarCompassRing.TabIndex = 1;
            this.ShowPolarCompassRing.Text = "Compass Ring";
            this.ShowPolarCompassRing.UseVisualStyleBackColor = true;
            this.ShowPolarCompassRing.CheckedChanged += new System.EventHandler(this.ShowPolarCompassRing_CheckedChanged);
            // 
            // ShowPolarNSEWAxes
            // 
            this.ShowPolarNSEWAxes.AutoSize = true;
            this.ShowPolarNSEWAxes.BackColor = System.Drawing.Color.Black;
            this.ShowPolarNSEWAxes.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ShowPolarNSEWAxes.ForeColor = System.Drawing.Color.SteelBlue;
            this.ShowPolarNSEWAxes.Location = new System.Drawing.Point(65, 121);
            this.ShowPolarNSEWAxes.Margin = new System.Windows.Forms.Padding(5);
            this.ShowPolarNSEWAxes.Name = "ShowPolarNSEWAxes";
            this.ShowPolarNSEWAxes.Size = new System.Drawing.Size(115, 24);
            this.ShowPolarNSEWAxes.TabIndex = 2;
            this.ShowPolarNSEWAxes.Text = "NSEW Axes";
            this.ShowPolarNSEWAxes.UseVisualStyleBackColor = true;
            this.ShowPolarNSEWAxes.CheckedChanged += new System.EventHandler(this.ShowPolarNSEWAxes_CheckedChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Black;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.label5.ForeColor = System.Drawing.Color.SteelBlue;
            this.label5.Location = new System.Drawing.Point(17, 33);
            this.label5.Margin = new System.Windows.Forms.Padding(5);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(194, 17);
            this.label5.TabIndex = 7;
            this.label5.Text = "Only shown on pinned object.";
            this.toolTip1.SetToolTip(this.label5, "Double click on a chart object to pin it.\r\nPinned objects are shown with a yellow" +
        " bullseye.");
            // 
            // groupBox7
            // 
            this.groupBox7.BackColor = System.Drawing.Color.Black;
            this.groupBox7.Controls.Add(this.BrightnessSlider);
            this.groupBox7.Controls.Add(this.HighQualityRendering);
            this.groupBox7.Controls.Add(this.AllowPanning);
            this.groupBox7.Controls.Add(this.ShowCalibratingBeaconAnimation);
            this.groupBox7.Controls.Add(this.ShowAnimatedAcousticPaths);
            this.groupBox7.Controls.Add(this.ShowRangeBearingLargeFont);
            this.groupBox7.Controls.Add(this.ShowCurvedAcousticPaths);
            this.groupBox7.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox7.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox7.Location = new System.Drawing.Point(10, 594);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(577, 134);
            this.groupBox7.TabIndex = 9;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Miscellaneous";
            // 
            // BrightnessSlider
            // 
            this.BrightnessSlider.AutoSize = false;
            this.BrightnessSlider.Enabled = false;
            this.BrightnessSlider.Location = new System.Drawing.Point(530, 135);
            this.BrightnessSlider.Maximum = 100;
            this.BrightnessSlider.Name = "BrightnessSlider";
            this.BrightnessSlider.Size = new System.Drawing.Size(253, 27);
            this.BrightnessSlider.TabIndex = 6;
            this.BrightnessSlider.TickStyle = System.Windows.Forms.TickStyle.None;
            this.BrightnessSlider.Value = 50;
            this.BrightnessSlider.Visible = false;
            this.BrightnessSlider.Scroll += new System.EventHandler(this.BrightnessSlider_Scroll);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 10000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            this.toolTip1.ShowAlways = true;
            // 
            // ChartPropertiesForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(598, 738);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox7);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.RectangularGridGroupBox);
            this.Controls.Add(this.PolarScalesGroupBox);
            this.ForeColor = System.Drawing.Color.SteelBlue;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChartPropertiesForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Chart Properties";
            this.Load += new System.EventHandler(this.ChartPropertiesForm_Load);
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.RectangularGridGroupBox.ResumeLayout(false);
            this.RectangularGridGroupBox.PerformLayout();
            this.PolarScalesGroupBox.ResumeLayout(false);
            this.PolarScalesGroupBox.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BrightnessSlider)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
