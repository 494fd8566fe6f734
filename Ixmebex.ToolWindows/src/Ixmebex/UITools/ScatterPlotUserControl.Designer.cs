namespace Ixmebex.UITools
{
    partial class ScatterPlotUserControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScatterPlotUserControl));
            this.m_PercentDepth1DRMS_NumericBox = new Ixmebex.UIControls.NumericBox();
            this.m_PercentDepth2DRMS_NumericBox = new Ixmebex.UIControls.NumericBox();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel3 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel4 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel5 = new Ixmebex.UIControls.StandardLabel();
            this.m_NumberRejectedNumericBox = new Ixmebex.UIControls.NumericBox();
            this.standardLabel6 = new Ixmebex.UIControls.StandardLabel();
            this.m_NumberUsedNumericBox = new Ixmebex.UIControls.NumericBox();
            this.standardLabel7 = new Ixmebex.UIControls.StandardLabel();
            this.m_CheckProximityCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_ScatterChart = new Ixmebex.UI.D2DChartCore(this.components);
            this.m_xyzPositionBox = new Ixmebex.UIControls.XYZPositionBox();
            this.m_1DRMSDistanceBox = new Ixmebex.UIControls.SimpleDistanceBox();
            this.m_2DRMSDistanceBox = new Ixmebex.UIControls.SimpleDistanceBox();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.m_LockChartCentreCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_elementHost = new System.Windows.Forms.Integration.ElementHost();
            this.standardLabel8 = new Ixmebex.UIControls.StandardLabel();
            this.m_RejectionSlider = new Ixmebex.UIControls.SimpleSlider();
            this.standardLabel9 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel10 = new Ixmebex.UIControls.StandardLabel();
            this.m_PercentOfDepthNumericBox = new Ixmebex.UIControls.NumericBox();
            this.standardLabel11 = new Ixmebex.UIControls.StandardLabel();
            this.m_AddWaypointButton = new Ixmebex.UIControls.StandardButton();
            this.m_ZoomToFitButton = new Ixmebex.UIControls.StandardButton();
            this.SuspendLayout();
            // 
            // m_PercentDepth1DRMS_NumericBox
            // 
            this.m_PercentDepth1DRMS_NumericBox.AllowNegative = true;
            this.m_PercentDepth1DRMS_NumericBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.m_PercentDepth1DRMS_NumericBox.BackColor = System.Drawing.Color.Black;
            this.m_PercentDepth1DRMS_NumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_PercentDepth1DRMS_NumericBox.DecimalPlaces = 2U;
            this.m_PercentDepth1DRMS_NumericBox.FireUACChangeEventOnUpdate = false;
            this.m_PercentDepth1DRMS_NumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_PercentDepth1DRMS_NumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_PercentDepth1DRMS_NumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_PercentDepth1DRMS_NumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_PercentDepth1DRMS_NumericBox.HighlightOnUserModify = false;
            this.m_PercentDepth1DRMS_NumericBox.Increment = 1D;
            this.m_PercentDepth1DRMS_NumericBox.InvalidValue = "";
            this.m_PercentDepth1DRMS_NumericBox.Location = new System.Drawing.Point(311, 645);
            this.m_PercentDepth1DRMS_NumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_PercentDepth1DRMS_NumericBox.MaxValue = 100D;
            this.m_PercentDepth1DRMS_NumericBox.MinValue = 0D;
            this.m_PercentDepth1DRMS_NumericBox.Name = "m_PercentDepth1DRMS_NumericBox";
            this.m_PercentDepth1DRMS_NumericBox.ReadOnly = true;
            this.m_PercentDepth1DRMS_NumericBox.Size = new System.Drawing.Size(61, 26);
            this.m_PercentDepth1DRMS_NumericBox.TabIndex = 1;
            this.m_PercentDepth1DRMS_NumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_PercentDepth1DRMS_NumericBox.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_PercentDepth1DRMS_NumericBox.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_PercentDepth1DRMS_NumericBox.UserModified = false;
            this.m_PercentDepth1DRMS_NumericBox.Valid = false;
            this.m_PercentDepth1DRMS_NumericBox.Value = double.NaN;
            this.m_PercentDepth1DRMS_NumericBox.WordWrap = false;
            // 
            // m_PercentDepth2DRMS_NumericBox
            // 
            this.m_PercentDepth2DRMS_NumericBox.AllowNegative = true;
            this.m_PercentDepth2DRMS_NumericBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.m_PercentDepth2DRMS_NumericBox.BackColor = System.Drawing.Color.Black;
            this.m_PercentDepth2DRMS_NumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_PercentDepth2DRMS_NumericBox.DecimalPlaces = 2U;
            this.m_PercentDepth2DRMS_NumericBox.FireUACChangeEventOnUpdate = false;
            this.m_PercentDepth2DRMS_NumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_PercentDepth2DRMS_NumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_PercentDepth2DRMS_NumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_PercentDepth2DRMS_NumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_PercentDepth2DRMS_NumericBox.HighlightOnUserModify = false;
            this.m_PercentDepth2DRMS_NumericBox.Increment = 1D;
            this.m_PercentDepth2DRMS_NumericBox.InvalidValue = "";
            this.m_PercentDepth2DRMS_NumericBox.Location = new System.Drawing.Point(311, 681);
            this.m_PercentDepth2DRMS_NumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_PercentDepth2DRMS_NumericBox.MaxValue = 100D;
            this.m_PercentDepth2DRMS_NumericBox.MinValue = 0D;
            this.m_PercentDepth2DRMS_NumericBox.Name = "m_PercentDepth2DRMS_NumericBox";
            this.m_PercentDepth2DRMS_NumericBox.ReadOnly = true;
            this.m_PercentDepth2DRMS_NumericBox.Size = new System.Drawing.Size(61, 26);
            this.m_PercentDepth2DRMS_NumericBox.TabIndex = 1;
            this.m_PercentDepth2DRMS_NumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_PercentDepth2DRMS_NumericBox.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_PercentDepth2DRMS_NumericBox.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_PercentDepth2DRMS_NumericBox.UserModified = false;
            this.m_PercentDepth2DRMS_NumericBox.Valid = false;
            this.m_PercentDepth2DRMS_NumericBox.Value = double.NaN;
            this.m_PercentDepth2DRMS_NumericBox.WordWrap = false;
            // 
            // standardLabel2
            // 
            this.standardLabel2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(376, 649);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(67, 15);
            this.standardLabel2.TabIndex = 2;
            this.standardLabel2.Text = "% of Depth";
            // 
            // standardLabel3
            // 
            this.standardLabel3.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.standardLabel3.AutoSize = true;
            this.standardLabel3.BackColor = System.Drawing.Color.Black;
            this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel3.Location = new System.Drawing.Point(170, 649);
            this.standardLabel3.Name = "standardLabel3";
            this.standardLabel3.Size = new System.Drawing.Size(51, 15);
            this.standardLabel3.TabIndex = 2;
            this.standardLabel3.Text = "1DRMS";
            // 
            // standardLabel4
            // 
            this.standardLabel4.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.standardLabel4.AutoSize = true;
            this.standardLabel4.BackColor = System.Drawing.Color.Black;
            this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel4.Location = new System.Drawing.Point(170, 685);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new System.Drawing.Size(51, 15);
            this.standardLabel4.TabIndex = 2;
            this.standardLabel4.Text = "2DRMS";
            // 
            // standardLabel5
            // 
            this.standardLabel5.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.standardLabel5.AutoSize = true;
            this.standardLabel5.BackColor = System.Drawing.Color.Black;
            this.standardLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel5.Location = new System.Drawing.Point(34, 589);
            this.standardLabel5.Name = "standardLabel5";
            this.standardLabel5.Size = new System.Drawing.Size(98, 15);
            this.standardLabel5.TabIndex = 2;
            this.standardLabel5.Text = "Average Position";
            // 
            // m_NumberRejectedNumericBox
            // 
            this.m_NumberRejectedNumericBox.AllowNegative = true;
            this.m_NumberRejectedNumericBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.m_NumberRejectedNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_NumberRejectedNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_NumberRejectedNumericBox.DecimalPlaces = 0U;
            this.m_NumberRejectedNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_NumberRejectedNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_NumberRejectedNumericBox.ForeColor = System.Drawing.Color.Red;
            this.m_NumberRejectedNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_NumberRejectedNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_NumberRejectedNumericBox.HighlightOnUserModify = false;
            this.m_NumberRejectedNumericBox.Increment = 1D;
            this.m_NumberRejectedNumericBox.InvalidValue = "";
            this.m_NumberRejectedNumericBox.Location = new System.Drawing.Point(311, 609);
            this.m_NumberRejectedNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_NumberRejectedNumericBox.MaxValue = 99999D;
            this.m_NumberRejectedNumericBox.MinValue = 0D;
            this.m_NumberRejectedNumericBox.Name = "m_NumberRejectedNumericBox";
            this.m_NumberRejectedNumericBox.ReadOnly = true;
            this.m_NumberRejectedNumericBox.Size = new System.Drawing.Size(61, 26);
            this.m_NumberRejectedNumericBox.TabIndex = 1;
            this.m_NumberRejectedNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_NumberRejectedNumericBox.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_NumberRejectedNumericBox.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_NumberRejectedNumericBox.UserModified = false;
            this.m_NumberRejectedNumericBox.Valid = false;
            this.m_NumberRejectedNumericBox.Value = double.NaN;
            this.m_NumberRejectedNumericBox.WordWrap = false;
            // 
            // standardLabel6
            // 
            this.standardLabel6.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.standardLabel6.AutoSize = true;
            this.standardLabel6.BackColor = System.Drawing.Color.Black;
            this.standardLabel6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel6.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel6.Location = new System.Drawing.Point(308, 589);
            this.standardLabel6.Name = "standardLabel6";
            this.standardLabel6.Size = new System.Drawing.Size(56, 15);
            this.standardLabel6.TabIndex = 2;
            this.standardLabel6.Text = "Rejected";
            // 
            // m_NumberUsedNumericBox
            // 
            this.m_NumberUsedNumericBox.AllowNegative = true;
            this.m_NumberUsedNumericBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.m_NumberUsedNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_NumberUsedNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_NumberUsedNumericBox.DecimalPlaces = 0U;
            this.m_NumberUsedNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_NumberUsedNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_NumberUsedNumericBox.ForeColor = System.Drawing.Color.DodgerBlue;
            this.m_NumberUsedNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_NumberUsedNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_NumberUsedNumericBox.HighlightOnUserModify = false;
            this.m_NumberUsedNumericBox.Increment = 1D;
            this.m_NumberUsedNumericBox.InvalidValue = "";
            this.m_NumberUsedNumericBox.Location = new System.Drawing.Point(227, 609);
            this.m_NumberUsedNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_NumberUsedNumericBox.MaxValue = 99999D;
            this.m_NumberUsedNumericBox.MinValue = 0D;
            this.m_NumberUsedNumericBox.Name = "m_NumberUsedNumericBox";
            this.m_NumberUsedNumericBox.ReadOnly = true;
            this.m_NumberUsedNumericBox.Size = new System.Drawing.Size(61, 26);
            this.m_NumberUsedNumericBox.TabIndex = 1;
            this.m_NumberUsedNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_NumberUsedNumericBox.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_NumberUsedNumericBox.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_NumberUsedNumericBox.UserModified = false;
            this.m_NumberUsedNumericBox.Valid = false;
            this.m_NumberUsedNumericBox.Value = double.NaN;
            this.m_NumberUsedNumericBox.WordWrap = false;
            // 
            // standardLabel7
            // 
            this.standardLabel7.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.standardLabel7.AutoSize = true;
            this.standardLabel7.BackColor = System.Drawing.Color.Black;
            this.standardLabel7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel7.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel7.Location = new System.Drawing.Point(240, 589);
            this.standardLabel7.Name = "standardLabel7";
            this.standardLabel7.Size = new System.Drawing.Size(36, 15);
            this.standardLabel7.TabIndex = 2;
            this.standardLabel7.Text = "Used";
            // 
            // m_CheckProximityCheckBox
            // 
            this.m_CheckProximityCheckBox.AutoSize = true;
            this.m_CheckProximityCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_CheckProximityCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CheckProximityCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CheckProximityCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_CheckProximityCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_CheckProximityCheckBox.HighlightOnUserModify = false;
            this.m_CheckProximityCheckBox.Location = new System.Drawing.Point(8, 89);
            this.m_CheckProximityCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_CheckProximityCheckBox.Name = "m_CheckProximityCheckBox";
            this.m_CheckProximityCheckBox.Size = new System.Drawing.Size(62, 29);
            this.m_CheckProximityCheckBox.TabIndex = 3;
            this.m_CheckProximityCheckBox.Text = "Outlier\r\nReject";
            this.m_CheckProximityCheckBox.UserModified = false;
            this.m_CheckProximityCheckBox.UseVisualStyleBackColor = false;
            this.m_CheckProximityCheckBox.CheckedChanged += new System.EventHandler(this.m_CheckProximityCheckBox_CheckedChanged);
            // 
            // m_ScatterChart
            // 
            this.m_ScatterChart.AllowPanning = true;
            this.m_ScatterChart.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_ScatterChart.Bannermessage = "";
            this.m_ScatterChart.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ScatterChart.BottomLeftData = "";
            this.m_ScatterChart.BottomLeftInfoTextDataFontHeight = 48F;
            this.m_ScatterChart.BottomLeftInfoTextLabelFontHeight = 18F;
            this.m_ScatterChart.BottomLeftLabel = "";
            this.m_ScatterChart.BottomRightData = "";
            this.m_ScatterChart.BottomRightInfoTextDataFontHeight = 48F;
            this.m_ScatterChart.BottomRightInfoTextLabelFontHeight = 18F;
            this.m_ScatterChart.BottomRightLabel = "";
            this.m_ScatterChart.ChartOrientation = Ixmebex.UI.ChartOrientation.NorthUp;
            this.m_ScatterChart.GridStyle = Ixmebex.UI.GridStyle.NoGrid;
            this.m_ScatterChart.HighQualityRendering = true;
            this.m_ScatterChart.InteractionMode = Ixmebex.UI.UIMode.Normal;
            this.m_ScatterChart.Location = new System.Drawing.Point(74, 2);
            this.m_ScatterChart.MaximumHistoryForAllObjects = 200;
            this.m_ScatterChart.MaxSliderRange = 15000;
            this.m_ScatterChart.MinObjectSpanMetresWhenZoomingToFit = 10D;
            this.m_ScatterChart.Name = "m_ScatterChart";
            this.m_ScatterChart.PinnedObject = -1L;
            this.m_ScatterChart.SelectedRunLineCount = 8;
            this.m_ScatterChart.SelectedRunLineSpacingMetres = 20D;
            this.m_ScatterChart.SelectedRunLineType = Ixmebex.UI.RunLineType.Standard;
            this.m_ScatterChart.ShowAcousticPaths = true;
            this.m_ScatterChart.ShowAnimatedAcousticPaths = true;
            this.m_ScatterChart.ShowBackdrop = true;
            this.m_ScatterChart.ShowBannerMessage = true;
            this.m_ScatterChart.ShowBeaconLabels = true;
            this.m_ScatterChart.ShowCalibratingBeaconAnimation = true;
            this.m_ScatterChart.ShowCourseMadeGoodArrows = false;
            this.m_ScatterChart.ShowCurvedAcousticPaths = false;
            this.m_ScatterChart.ShowErrorEllipses = true;
            this.m_ScatterChart.ShowFixPoints = true;
            this.m_ScatterChart.ShowHeadingArrows = true;
            this.m_ScatterChart.ShowHistory = true;
            this.m_ScatterChart.ShowInfoText = true;
            this.m_ScatterChart.ShowMiniNorthUpSymbol = true;
            this.m_ScatterChart.ShowPinSymbol = true;
            this.m_ScatterChart.ShowPolarCompassRing = false;
            this.m_ScatterChart.ShowPolarGrid = false;
            this.m_ScatterChart.ShowPolarNSEWAxes = false;
            this.m_ScatterChart.ShowPulsedAcousticPaths = true;
            this.m_ScatterChart.ShowRangeBearingLargeFont = false;
            this.m_ScatterChart.ShowRangeBearingLines = true;
            this.m_ScatterChart.ShowRawAcousticPositions = false;
            this.m_ScatterChart.ShowRegions = true;
            this.m_ScatterChart.ShowRunLines = true;
            this.m_ScatterChart.ShowScaleBar = false;
            this.m_ScatterChart.ShowVehicleReferencePointLabels = true;
            this.m_ScatterChart.ShowVehicleReferencePoints = true;
            this.m_ScatterChart.ShowWatchCircles = true;
            this.m_ScatterChart.ShowWayPointLabels = true;
            this.m_ScatterChart.ShowWayPoints = true;
            this.m_ScatterChart.Size = new System.Drawing.Size(915, 529);
            this.m_ScatterChart.TabIndex = 0;
            this.m_ScatterChart.TopLeftData = "";
            this.m_ScatterChart.TopLeftInfoTextDataFontHeight = 48F;
            this.m_ScatterChart.TopLeftInfoTextLabelFontHeight = 18F;
            this.m_ScatterChart.TopLeftLabel = "";
            this.m_ScatterChart.TopRightData = "";
            this.m_ScatterChart.TopRightInfoTextDataFontHeight = 48F;
            this.m_ScatterChart.TopRightInfoTextLabelFontHeight = 18F;
            this.m_ScatterChart.TopRightLabel = "";
            this.m_ScatterChart.Unit = Ixmebex.UI.Unit.Metres;
            this.m_ScatterChart.ZoomToFitDistanceRelativeToPinnedObject = 7500D;
            // 
            // m_xyzPositionBox
            // 
            this.m_xyzPositionBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.m_xyzPositionBox.AutoSize = true;
            this.m_xyzPositionBox.BackColor = System.Drawing.Color.Black;
            this.m_xyzPositionBox.DecimalPlaces = 2U;
            this.m_xyzPositionBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_xyzPositionBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_xyzPositionBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_xyzPositionBox.HighlightOnUserModify = true;
            this.m_xyzPositionBox.Location = new System.Drawing.Point(-39, 609);
            this.m_xyzPositionBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_xyzPositionBox.Name = "m_xyzPositionBox";
            this.m_xyzPositionBox.ReadOnly = true;
            this.m_xyzPositionBox.Size = new System.Drawing.Size(213, 98);
            this.m_xyzPositionBox.TabIndex = 5;
            this.m_xyzPositionBox.UserModified = false;
            this.m_xyzPositionBox.Valid = false;
            this.m_xyzPositionBox.X = double.NaN;
            this.m_xyzPositionBox.XLabel = "X";
            this.m_xyzPositionBox.XReadOnly = true;
            this.m_xyzPositionBox.XValid = false;
            this.m_xyzPositionBox.Y = double.NaN;
            this.m_xyzPositionBox.YLabel = "Y";
            this.m_xyzPositionBox.YReadOnly = true;
            this.m_xyzPositionBox.YValid = false;
            this.m_xyzPositionBox.Z = double.NaN;
            this.m_xyzPositionBox.ZLabel = "Z";
            this.m_xyzPositionBox.ZReadOnly = true;
            this.m_xyzPositionBox.ZValid = false;
            // 
            // m_1DRMSDistanceBox
            // 
            this.m_1DRMSDistanceBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.m_1DRMSDistanceBox.AutoSize = true;
            this.m_1DRMSDistanceBox.BackColor = System.Drawing.Color.Black;
            this.m_1DRMSDistanceBox.DecimalPlaces = 2U;
            this.m_1DRMSDistanceBox.Distance = double.NaN;
            this.m_1DRMSDistanceBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_1DRMSDistanceBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_1DRMSDistanceBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_1DRMSDistanceBox.HighlightOnUserModify = true;
            this.m_1DRMSDistanceBox.Location = new System.Drawing.Point(225, 645);
            this.m_1DRMSDistanceBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_1DRMSDistanceBox.MaxValue = 10000000D;
            this.m_1DRMSDistanceBox.MinValue = -10000000D;
            this.m_1DRMSDistanceBox.Name = "m_1DRMSDistanceBox";
            this.m_1DRMSDistanceBox.ReadOnly = true;
            this.m_1DRMSDistanceBox.Size = new System.Drawing.Size(99, 26);
            this.m_1DRMSDistanceBox.TabIndex = 6;
            this.m_1DRMSDistanceBox.UserModified = false;
            this.m_1DRMSDistanceBox.Valid = false;
            // 
            // m_2DRMSDistanceBox
            // 
            this.m_2DRMSDistanceBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.m_2DRMSDistanceBox.AutoSize = true;
            this.m_2DRMSDistanceBox.BackColor = System.Drawing.Color.Black;
            this.m_2DRMSDistanceBox.DecimalPlaces = 2U;
            this.m_2DRMSDistanceBox.Distance = double.NaN;
            this.m_2DRMSDistanceBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_2DRMSDistanceBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_2DRMSDistanceBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_2DRMSDistanceBox.HighlightOnUserModify = true;
            this.m_2DRMSDistanceBox.Location = new System.Drawing.Point(225, 681);
            this.m_2DRMSDistanceBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_2DRMSDistanceBox.MaxValue = 10000000D;
            this.m_2DRMSDistanceBox.MinValue = -10000000D;
            this.m_2DRMSDistanceBox.Name = "m_2DRMSDistanceBox";
            this.m_2DRMSDistanceBox.ReadOnly = true;
            this.m_2DRMSDistanceBox.Size = new System.Drawing.Size(99, 26);
            this.m_2DRMSDistanceBox.TabIndex = 6;
            this.m_2DRMSDistanceBox.UserModified = false;
            this.m_2DRMSDistanceBox.Valid = false;
            // 
            // standardLabel1
            // 
            this.standardLabel1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(376, 685);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(67, 15);
            this.standardLabel1.TabIndex = 2;
            this.standardLabel1.Text = "% of Depth";
            // 
            // m_LockChartCentreCheckBox
            // 
            this.m_LockChartCentreCheckBox.AutoSize = true;
            this.m_LockChartCentreCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_LockChartCentreCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_LockChartCentreCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_LockChartCentreCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_LockChartCentreCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LockChartCentreCheckBox.HighlightOnUserModify = false;
            this.m_LockChartCentreCheckBox.Location = new System.Drawing.Point(8, 51);
            this.m_LockChartCentreCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_LockChartCentreCheckBox.Name = "m_LockChartCentreCheckBox";
            this.m_LockChartCentreCheckBox.Size = new System.Drawing.Size(63, 29);
            this.m_LockChartCentreCheckBox.TabIndex = 3;
            this.m_LockChartCentreCheckBox.Text = "Centre\r\nChart";
            this.m_LockChartCentreCheckBox.UserModified = false;
            this.m_LockChartCentreCheckBox.UseVisualStyleBackColor = false;
            this.m_LockChartCentreCheckBox.CheckedChanged += new System.EventHandler(this.m_LockChartCentreCheckBox_CheckedChanged);
            // 
            // m_elementHost
            // 
            this.m_elementHost.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_elementHost.BackColor = System.Drawing.Color.Black;
            this.m_elementHost.Location = new System.Drawing.Point(449, 535);
            this.m_elementHost.Name = "m_elementHost";
            this.m_elementHost.Size = new System.Drawing.Size(540, 172);
            this.m_elementHost.TabIndex = 7;
            this.m_elementHost.Text = "elementHost1";
            this.m_elementHost.Child = null;
            // 
            // standardLabel8
            // 
            this.standardLabel8.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.standardLabel8.AutoSize = true;
            this.standardLabel8.BackColor = System.Drawing.Color.Black;
            this.standardLabel8.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel8.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel8.Location = new System.Drawing.Point(483, 546);
            this.standardLabel8.Name = "standardLabel8";
            this.standardLabel8.Size = new System.Drawing.Size(100, 15);
            this.standardLabel8.TabIndex = 2;
            this.standardLabel8.Text = "Depth Histogram";
            // 
            // m_RejectionSlider
            // 
            this.m_RejectionSlider.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.m_RejectionSlider.BackColor = System.Drawing.Color.Black;
            this.m_RejectionSlider.BarColour = System.Drawing.Color.SteelBlue;
            this.m_RejectionSlider.BarWidth = 7;
            this.m_RejectionSlider.ButtonColourActive = System.Drawing.Color.SteelBlue;
            this.m_RejectionSlider.ButtonColourInActive = System.Drawing.Color.SteelBlue;
            this.m_RejectionSlider.ButtonSize = new System.Drawing.Size(19, 24);
            this.m_RejectionSlider.ForeColor = System.Drawing.Color.Black;
            this.m_RejectionSlider.Location = new System.Drawing.Point(19, 165);
            this.m_RejectionSlider.Name = "m_RejectionSlider";
            this.m_RejectionSlider.Size = new System.Drawing.Size(30, 333);
            this.m_RejectionSlider.SliderBorderColour = System.Drawing.Color.FromArgb(0, 0, 64);
            this.m_RejectionSlider.SliderBorderVisible = false;
            this.m_RejectionSlider.SliderBorderWidth = 2F;
            this.m_RejectionSlider.SliderButtonBorderWidth = 2F;
            this.m_RejectionSlider.SliderEnabled = true;
            this.m_RejectionSlider.SliderLabel = null;
            this.m_RejectionSlider.SliderLabelColour = System.Drawing.Color.FromArgb(0, 0, 0);
            this.m_RejectionSlider.SliderLabelFont = null;
            this.m_RejectionSlider.SliderPosition = 0.5D;
            this.m_RejectionSlider.TabIndex = 1;
            this.m_RejectionSlider.SliderMoved += new Ixmebex.UIControls.SimpleSlider.SimpleSliderMove(this.m_RejectionSlider_SliderMoved);
            this.m_RejectionSlider.SizeChanged += new System.EventHandler(this.m_RejectionSlider_SizeChanged);
            // 
            // standardLabel9
            // 
            this.standardLabel9.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.standardLabel9.AutoSize = true;
            this.standardLabel9.BackColor = System.Drawing.Color.Black;
            this.standardLabel9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel9.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel9.Location = new System.Drawing.Point(14, 488);
            this.standardLabel9.Name = "standardLabel9";
            this.standardLabel9.Size = new System.Drawing.Size(42, 30);
            this.standardLabel9.TabIndex = 2;
            this.standardLabel9.Text = "Reject\r\nMore";
            // 
            // standardLabel10
            // 
            this.standardLabel10.AutoSize = true;
            this.standardLabel10.BackColor = System.Drawing.Color.Black;
            this.standardLabel10.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel10.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel10.Location = new System.Drawing.Point(18, 132);
            this.standardLabel10.Name = "standardLabel10";
            this.standardLabel10.Size = new System.Drawing.Size(42, 30);
            this.standardLabel10.TabIndex = 2;
            this.standardLabel10.Text = "Reject\r\nLess";
            // 
            // m_PercentOfDepthNumericBox
            // 
            this.m_PercentOfDepthNumericBox.AllowNegative = true;
            this.m_PercentOfDepthNumericBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.m_PercentOfDepthNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_PercentOfDepthNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_PercentOfDepthNumericBox.DecimalPlaces = 2U;
            this.m_PercentOfDepthNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_PercentOfDepthNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_PercentOfDepthNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_PercentOfDepthNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_PercentOfDepthNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_PercentOfDepthNumericBox.HighlightOnUserModify = false;
            this.m_PercentOfDepthNumericBox.Increment = 1D;
            this.m_PercentOfDepthNumericBox.InvalidValue = "";
            this.m_PercentOfDepthNumericBox.Location = new System.Drawing.Point(11, 542);
            this.m_PercentOfDepthNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_PercentOfDepthNumericBox.MaxValue = 100D;
            this.m_PercentOfDepthNumericBox.MinValue = 0D;
            this.m_PercentOfDepthNumericBox.Name = "m_PercentOfDepthNumericBox";
            this.m_PercentOfDepthNumericBox.ReadOnly = true;
            this.m_PercentOfDepthNumericBox.Size = new System.Drawing.Size(54, 26);
            this.m_PercentOfDepthNumericBox.TabIndex = 1;
            this.m_PercentOfDepthNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_PercentOfDepthNumericBox.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_PercentOfDepthNumericBox.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_PercentOfDepthNumericBox.UserModified = false;
            this.m_PercentOfDepthNumericBox.Valid = false;
            this.m_PercentOfDepthNumericBox.Value = double.NaN;
            this.m_PercentOfDepthNumericBox.WordWrap = false;
            // 
            // standardLabel11
            // 
            this.standardLabel11.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.standardLabel11.AutoSize = true;
            this.standardLabel11.BackColor = System.Drawing.Color.Black;
            this.standardLabel11.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel11.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel11.Location = new System.Drawing.Point(64, 546);
            this.standardLabel11.Name = "standardLabel11";
            this.standardLabel11.Size = new System.Drawing.Size(67, 15);
            this.standardLabel11.TabIndex = 2;
            this.standardLabel11.Text = "% of Depth";
            // 
            // m_AddWaypointButton
            // 
            this.m_AddWaypointButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.m_AddWaypointButton.BackColor = System.Drawing.Color.Transparent;
            this.m_AddWaypointButton.BorderWidth = 2;
            this.m_AddWaypointButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_AddWaypointButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_AddWaypointButton.Checked = false;
            this.m_AddWaypointButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_AddWaypointButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_AddWaypointButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_AddWaypointButton.HideImageWhenDisabled = false;
            this.m_AddWaypointButton.HorizontalImageOverlapWithText = 0;
            this.m_AddWaypointButton.Image = null;
            this.m_AddWaypointButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_AddWaypointButton.InsideBorderMargin = 2;
            this.m_AddWaypointButton.Label = "Add Waypoint to Chart";
            this.m_AddWaypointButton.Location = new System.Drawing.Point(225, 542);
            this.m_AddWaypointButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_AddWaypointButton.Name = "m_AddWaypointButton";
            this.m_AddWaypointButton.OrangeLook = false;
            this.m_AddWaypointButton.PressShift = 2;
            this.m_AddWaypointButton.Size = new System.Drawing.Size(147, 37);
            this.m_AddWaypointButton.TabIndex = 8;
            this.m_AddWaypointButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_AddWaypointButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_AddWaypointButton.Toggle = false;
            this.m_AddWaypointButton.UseButtonPressedBorderColour = true;
            this.m_AddWaypointButton.VerticalTextShift = 0;
            this.m_AddWaypointButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_AddWaypointButton_Click);
            // 
            // m_ZoomToFitButton
            // 
            this.m_ZoomToFitButton.BackColor = System.Drawing.Color.Transparent;
            this.m_ZoomToFitButton.BorderWidth = 2;
            this.m_ZoomToFitButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_ZoomToFitButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_ZoomToFitButton.Checked = false;
            this.m_ZoomToFitButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_ZoomToFitButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ZoomToFitButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ZoomToFitButton.HideImageWhenDisabled = false;
            this.m_ZoomToFitButton.HorizontalImageOverlapWithText = 0;
            this.m_ZoomToFitButton.Image = ((System.Drawing.Image)(resources.GetObject("m_ZoomToFitButton.Image")));
            this.m_ZoomToFitButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ZoomToFitButton.InsideBorderMargin = 2;
            this.m_ZoomToFitButton.Label = "";
            this.m_ZoomToFitButton.Location = new System.Drawing.Point(5, 5);
            this.m_ZoomToFitButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_ZoomToFitButton.Name = "m_ZoomToFitButton";
            this.m_ZoomToFitButton.OrangeLook = false;
            this.m_ZoomToFitButton.PressShift = 2;
            this.m_ZoomToFitButton.Size = new System.Drawing.Size(48, 32);
            this.m_ZoomToFitButton.TabIndex = 8;
            this.m_ZoomToFitButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ZoomToFitButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ZoomToFitButton.Toggle = false;
            this.m_ZoomToFitButton.UseButtonPressedBorderColour = true;
            this.m_ZoomToFitButton.VerticalTextShift = 0;
            this.m_ZoomToFitButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_ZoomToFitButton_Click);
            // 
            // ScatterPlotUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.m_ZoomToFitButton);
            this.Controls.Add(this.m_AddWaypointButton);
            this.Controls.Add(this.m_PercentOfDepthNumericBox);
            this.Controls.Add(this.standardLabel8);
            this.Controls.Add(this.standardLabel6);
            this.Controls.Add(this.m_elementHost);
            this.Controls.Add(this.standardLabel4);
            this.Controls.Add(this.standardLabel3);
            this.Controls.Add(this.standardLabel1);
            this.Controls.Add(this.standardLabel2);
            this.Controls.Add(this.m_PercentDepth2DRMS_NumericBox);
            this.Controls.Add(this.m_PercentDepth1DRMS_NumericBox);
            this.Controls.Add(this.m_2DRMSDistanceBox);
            this.Controls.Add(this.m_1DRMSDistanceBox);
            this.Controls.Add(this.m_xyzPositionBox);
            this.Controls.Add(this.m_LockChartCentreCheckBox);
            this.Controls.Add(this.m_CheckProximityCheckBox);
            this.Controls.Add(this.standardLabel10);
            this.Controls.Add(this.standardLabel9);
            this.Controls.Add(this.standardLabel11);
            this.Controls.Add(this.standardLabel7);
            this.Controls.Add(this.standardLabel5);
            this.Controls.Add(this.m_NumberUsedNumericBox);
            this.Controls.Add(this.m_NumberRejectedNumericBox);
            this.Controls.Add(this.m_RejectionSlider);
            this.Controls.Add(this.m_ScatterChart);
            this.MinimumSize = new System.Drawing.Size(560, 650);
            this.Name = "ScatterPlotUserControl";
            this.Size = new System.Drawing.Size(992, 712);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Ixmebex.UI.D2DChartCore m_ScatterChart;
        private Ixmebex.UIControls.NumericBox m_PercentDepth1DRMS_NumericBox;
        private Ixmebex.UIControls.NumericBox m_PercentDepth2DRMS_NumericBox;
        private Ixmebex.UIControls.StandardLabel standardLabel2;
        private Ixmebex.UIControls.StandardLabel standardLabel3;
        private Ixmebex.UIControls.StandardLabel standardLabel4;
        private Ixmebex.UIControls.StandardLabel standardLabel5;
        private Ixmebex.UIControls.NumericBox m_NumberRejectedNumericBox;
        private Ixmebex.UIControls.StandardLabel standardLabel6;
        private Ixmebex.UIControls.NumericBox m_NumberUsedNumericBox;
        private Ixmebex.UIControls.StandardLabel standardLabel7;
        private Ixmebex.UIControls.StandardCheckBox m_CheckProximityCheckBox;
        private Ixmebex.UIControls.XYZPositionBox m_xyzPositionBox;
        private Ixmebex.UIControls.SimpleDistanceBox m_1DRMSDistanceBox;
        private Ixmebex.UIControls.SimpleDistanceBox m_2DRMSDistanceBox;
        private Ixmebex.UIControls.StandardLabel standardLabel1;
        private Ixmebex.UIControls.StandardCheckBox m_LockChartCentreCheckBox;
        private System.Windows.Forms.Integration.ElementHost m_elementHost;
        private Ixmebex.UIControls.StandardLabel standardLabel8;
        private Ixmebex.UIControls.SimpleSlider m_RejectionSlider;
        private Ixmebex.UIControls.StandardLabel standardLabel9;
        private Ixmebex.UIControls.StandardLabel standardLabel10;
        private Ixmebex.UIControls.NumericBox m_PercentOfDepthNumericBox;
        private Ixmebex.UIControls.StandardLabel standardLabel11;
        private Ixmebex.UIControls.StandardButton m_AddWaypointButton;
        private Ixmebex.UIControls.StandardButton m_ZoomToFitButton;
    }
}
