namespace Ixmebex.DAT.TravelTimePlot
{
    partial class TravelTimePlotControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Data = new System.Windows.Forms.GroupBox();
            this.m_DecimationNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_DateTimePickerFrom = new System.Windows.Forms.DateTimePicker();
            this.m_DecimationLabel = new System.Windows.Forms.Label();
            this.m_DateTimePickerTo = new System.Windows.Forms.DateTimePicker();
            this.To = new System.Windows.Forms.Label();
            this.From = new System.Windows.Forms.Label();
            this.RetrieveDataPB = new Ixmebex.UIControls.StandardButton();
            this.m_CancelRetrieval = new Ixmebex.UIControls.StandardButton();
            this.Filter = new System.Windows.Forms.GroupBox();
            this.m_FilterBox = new System.Windows.Forms.CheckedListBox();
            this.m_SigQualTabPage = new Ixmebex.UIControls.NavTabPage();
            this.m_SigQualPlotControl = new SigQualPlotControl();
            this.m_QBSumTabPage = new Ixmebex.UIControls.NavTabPage();
            this.m_QBSumControl = new QBSumPlotControl();
            this.m_DepthTabPage = new Ixmebex.UIControls.NavTabPage();
            this.m_DepthPlotControl = new DepthPlotControl();
            this.m_LatLongTabPage = new Ixmebex.UIControls.NavTabPage();
            this.m_LatLongPlotControl = new LatLongPlotControl();
            this.m_PRHTabPage = new Ixmebex.UIControls.NavTabPage();
            this.m_PRHPlotControl = new PRHPlotControl();
            this.m_NavTabPosition = new Ixmebex.UIControls.NavTabPage();
            this.m_UTMBeaconGridPositionPlotControl = new UTMBeaconGridPositionPlotControl();
            this.m_NavTabGridPosition = new Ixmebex.UIControls.NavTabPage();
            this.m_GridPositionPlotControl = new GridPositionPlotControl();
            this.m_NavTabPageJxJy = new Ixmebex.UIControls.NavTabPage();
            this.m_JxJyPlotControl = new JxJyPlotControl();
            this.m_NavTabControl = new Ixmebex.UIControls.NavTabControl();
            this.m_TravelTimeJxJyTabPage = new Ixmebex.UIControls.NavTabPage();
            this.m_TravelTimeJxJySeriesPlotControl = new TravelTimeSeriesPlotControl();
            this.m_ObsViewTabPage = new Ixmebex.UIControls.NavTabPage();
            this.m_ObsValidPlotControl = new ObsValidPlotControl();
            this.m_ExportDataPB = new Ixmebex.UIControls.StandardButton();
            this.Data.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_DecimationNumericUpDown)).BeginInit();
            this.Filter.SuspendLayout();
            this.m_SigQualTabPage.SuspendLayout();
            this.m_QBSumTabPage.SuspendLayout();
            this.m_DepthTabPage.SuspendLayout();
            this.m_LatLongTabPage.SuspendLayout();
            this.m_PRHTabPage.SuspendLayout();
            this.m_NavTabPosition.SuspendLayout();
            this.m_NavTabGridPosition.SuspendLayout();
            this.m_NavTabPageJxJy.SuspendLayout();
            this.m_NavTabControl.SuspendLayout();
            this.m_TravelTimeJxJyTabPage.SuspendLayout();
            this.m_ObsViewTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // Data
            // 
            this.Data.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.Data.Controls.Add(this.m_DecimationNumericUpDown);
            this.Data.Controls.Add(this.m_DateTimePickerFrom);
            this.Data.Controls.Add(this.m_DecimationLabel);
            this.Data.Controls.Add(this.m_DateTimePickerTo);
            this.Data.Controls.Add(this.To);
            this.Data.Controls.Add(this.From);
            this.Data.ForeColor = System.Drawing.Color.SteelBlue;
            this.Data.Location = new System.Drawing.Point(3, 577);
            this.Data.Name = "Data";
            this.Data.Size = new System.Drawing.Size(562, 40);
            this.Data.TabIndex = 22;
            this.Data.TabStop = false;
            this.Data.Text = "Data";
            // 
            // m_DecimationNumericUpDown
            // 
            this.m_DecimationNumericUpDown.Location = new System.Drawing.Point(455, 14);
            this.m_DecimationNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_DecimationNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_DecimationNumericUpDown.Name = "m_DecimationNumericUpDown";
            this.m_DecimationNumericUpDown.Size = new System.Drawing.Size(54, 20);
            this.m_DecimationNumericUpDown.TabIndex = 19;
            this.m_DecimationNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // m_DateTimePickerFrom
            // 
            this.m_DateTimePickerFrom.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_DateTimePickerFrom.CustomFormat = "dd\'/\'MM\'/\'yyyy HH\':\'mm";
            this.m_DateTimePickerFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.m_DateTimePickerFrom.Location = new System.Drawing.Point(90, 14);
            this.m_DateTimePickerFrom.Name = "m_DateTimePickerFrom";
            this.m_DateTimePickerFrom.Size = new System.Drawing.Size(127, 20);
            this.m_DateTimePickerFrom.TabIndex = 17;
            this.m_DateTimePickerFrom.ValueChanged += new System.EventHandler(this.m_DateTimePickerFrom_ValueChanged);
            // 
            // m_DecimationLabel
            // 
            this.m_DecimationLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_DecimationLabel.AutoSize = true;
            this.m_DecimationLabel.Location = new System.Drawing.Point(386, 16);
            this.m_DecimationLabel.Name = "m_DecimationLabel";
            this.m_DecimationLabel.Size = new System.Drawing.Size(60, 13);
            this.m_DecimationLabel.TabIndex = 18;
            this.m_DecimationLabel.Text = "Decimation";
            // 
            // m_DateTimePickerTo
            // 
            this.m_DateTimePickerTo.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_DateTimePickerTo.CustomFormat = "dd\'/\'MM\'/\'yyyy HH\':\'mm";
            this.m_DateTimePickerTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.m_DateTimePickerTo.Location = new System.Drawing.Point(255, 14);
            this.m_DateTimePickerTo.Name = "m_DateTimePickerTo";
            this.m_DateTimePickerTo.Size = new System.Drawing.Size(125, 20);
            this.m_DateTimePickerTo.TabIndex = 17;
            this.m_DateTimePickerTo.ValueChanged += new System.EventHandler(this.m_DateTimePickerTo_ValueChanged);
            // 
            // To
            // 
            this.To.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.To.AutoSize = true;
            this.To.Location = new System.Drawing.Point(223, 16);
            this.To.Name = "To";
            this.To.Size = new System.Drawing.Size(26, 13);
            this.To.TabIndex = 18;
            this.To.Text = "To: ";
            // 
            // From
            // 
            this.From.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.From.AutoSize = true;
            this.From.Location = new System.Drawing.Point(48, 16);
            this.From.Name = "From";
            this.From.Size = new System.Drawing.Size(36, 13);
            this.From.TabIndex = 18;
            this.From.Text = "From: ";
            // 
            // RetrieveDataPB
            // 
            this.RetrieveDataPB.AccessibleDescription = "";
            this.RetrieveDataPB.AccessibleName = "";
            this.RetrieveDataPB.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.RetrieveDataPB.BackColor = System.Drawing.Color.Transparent;
            this.RetrieveDataPB.BorderWidth = 2;
            this.RetrieveDataPB.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.RetrieveDataPB.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.RetrieveDataPB.Checked = false;
            this.RetrieveDataPB.DialogResult = System.Windows.Forms.DialogResult.None;
            this.RetrieveDataPB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.RetrieveDataPB.ForeColor = System.Drawing.Color.SteelBlue;
            this.RetrieveDataPB.HideImageWhenDisabled = false;
            this.RetrieveDataPB.HorizontalImageOverlapWithText = 0;
            this.RetrieveDataPB.Image = null;
            this.RetrieveDataPB.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.RetrieveDataPB.InsideBorderMargin = 2;
            this.RetrieveDataPB.Label = "Retrieve Data";
            this.RetrieveDataPB.Location = new System.Drawing.Point(999, 577);
            this.RetrieveDataPB.Margin = new System.Windows.Forms.Padding(1);
            this.RetrieveDataPB.Name = "RetrieveDataPB";
            this.RetrieveDataPB.OrangeLook = false;
            this.RetrieveDataPB.PressShift = 2;
            this.RetrieveDataPB.Size = new System.Drawing.Size(140, 45);
            this.RetrieveDataPB.TabIndex = 21;
            this.RetrieveDataPB.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.RetrieveDataPB.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.RetrieveDataPB.Toggle = false;
            this.RetrieveDataPB.UseButtonPressedBorderColour = true;
            this.RetrieveDataPB.VerticalTextShift = 0;
            this.RetrieveDataPB.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.RetrieveDataPB_Click);
            // 
            // m_CancelRetrieval
            // 
            this.m_CancelRetrieval.AccessibleDescription = "";
            this.m_CancelRetrieval.AccessibleName = "";
            this.m_CancelRetrieval.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_CancelRetrieval.BackColor = System.Drawing.Color.Transparent;
            this.m_CancelRetrieval.BorderWidth = 2;
            this.m_CancelRetrieval.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CancelRetrieval.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_CancelRetrieval.Checked = false;
            this.m_CancelRetrieval.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_CancelRetrieval.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CancelRetrieval.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CancelRetrieval.HideImageWhenDisabled = false;
            this.m_CancelRetrieval.HorizontalImageOverlapWithText = 0;
            this.m_CancelRetrieval.Image = null;
            this.m_CancelRetrieval.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelRetrieval.InsideBorderMargin = 2;
            this.m_CancelRetrieval.Label = "Cancel Data Retrieval";
            this.m_CancelRetrieval.Location = new System.Drawing.Point(1147, 577);
            this.m_CancelRetrieval.Margin = new System.Windows.Forms.Padding(1);
            this.m_CancelRetrieval.Name = "m_CancelRetrieval";
            this.m_CancelRetrieval.OrangeLook = false;
            this.m_CancelRetrieval.PressShift = 2;
            this.m_CancelRetrieval.Size = new System.Drawing.Size(140, 45);
            this.m_CancelRetrieval.TabIndex = 21;
            this.m_CancelRetrieval.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelRetrieval.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CancelRetrieval.Toggle = false;
            this.m_CancelRetrieval.UseButtonPressedBorderColour = true;
            this.m_CancelRetrieval.VerticalTextShift = 0;
            this.m_CancelRetrieval.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_CancelRetrieval_Click);
            // 
            // Filter
            // 
            this.Filter.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.Filter.Controls.Add(this.m_FilterBox);
            this.Filter.ForeColor = System.Drawing.Color.SteelBlue;
            this.Filter.Location = new System.Drawing.Point(570, 577);
            this.Filter.Name = "Filter";
            this.Filter.Size = new System.Drawing.Size(420, 40);
            this.Filter.TabIndex = 22;
            this.Filter.TabStop = false;
            this.Filter.Text = "Filter";
            // 
            // m_FilterBox
            // 
            this.m_FilterBox.CheckOnClick = true;
            this.m_FilterBox.ColumnWidth = 85;
            this.m_FilterBox.FormattingEnabled = true;
            this.m_FilterBox.Items.AddRange(new object[] {
            "LSQ",
            "Kalman",
            "INS",
            "Sprint"});
            this.m_FilterBox.Location = new System.Drawing.Point(35, 13);
            this.m_FilterBox.MultiColumn = true;
            this.m_FilterBox.Name = "m_FilterBox";
            this.m_FilterBox.Size = new System.Drawing.Size(350, 19);
            this.m_FilterBox.TabIndex = 1;
            this.m_FilterBox.SelectedIndexChanged += new System.EventHandler(this.m_FilterBox_SelectedIndexChanged);
            // 
            // m_SigQualTabPage
            // 
            this.m_SigQualTabPage.Controls.Add(this.m_SigQualPlotControl);
            this.m_SigQualTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SigQualTabPage.ImageIndex = -1;
            this.m_SigQualTabPage.Location = new System.Drawing.Point(4, 33);
            this.m_SigQualTabPage.Name = "m_SigQualTabPage";
            this.m_SigQualTabPage.Size = new System.Drawing.Size(1276, 536);
            this.m_SigQualTabPage.TabIndex = 5;
            this.m_SigQualTabPage.Text = "SigQual";
            // 
            // m_SigQualPlotControl
            // 
            this.m_SigQualPlotControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SigQualPlotControl.BackColor = System.Drawing.Color.Black;
            this.m_SigQualPlotControl.Location = new System.Drawing.Point(0, 0);
            this.m_SigQualPlotControl.MinimumSize = new System.Drawing.Size(800, 250);
            this.m_SigQualPlotControl.Name = "m_SigQualPlotControl";
            this.m_SigQualPlotControl.Size = new System.Drawing.Size(1284, 533);
            this.m_SigQualPlotControl.TabIndex = 0;
            // 
            // m_QBSumTabPage
            // 
            this.m_QBSumTabPage.Controls.Add(this.m_QBSumControl);
            this.m_QBSumTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_QBSumTabPage.ImageIndex = -1;
            this.m_QBSumTabPage.Location = new System.Drawing.Point(4, 33);
            this.m_QBSumTabPage.Name = "m_QBSumTabPage";
            this.m_QBSumTabPage.Size = new System.Drawing.Size(1276, 536);
            this.m_QBSumTabPage.TabIndex = 6;
            this.m_QBSumTabPage.Text = "QJ Sum";
            // 
            // m_QBSumControl
            // 
            this.m_QBSumControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_QBSumControl.BackColor = System.Drawing.Color.Black;
            this.m_QBSumControl.Location = new System.Drawing.Point(0, 0);
            this.m_QBSumControl.MinimumSize = new System.Drawing.Size(800, 250);
            this.m_QBSumControl.Name = "m_QBSumControl";
            this.m_QBSumControl.Size = new System.Drawing.Size(1284, 533);
            this.m_QBSumControl.TabIndex = 0;
            // 
            // m_DepthTabPage
            // 
            this.m_DepthTabPage.Controls.Add(this.m_DepthPlotControl);
            this.m_DepthTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_DepthTabPage.ImageIndex = -1;
            this.m_DepthTabPage.Location = new System.Drawing.Point(4, 33);
            this.m_DepthTabPage.Name = "m_DepthTabPage";
            this.m_DepthTabPage.Size = new System.Drawing.Size(1276, 536);
            this.m_DepthTabPage.TabIndex = 2;
            this.m_DepthTabPage.Text = "DepthObs";
            // 
            // m_DepthPlotControl
            // 
            this.m_DepthPlotControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_DepthPlotControl.BackColor = System.Drawing.Color.Black;
            this.m_DepthPlotControl.Location = new System.Drawing.Point(0, 0);
            this.m_DepthPlotControl.MinimumSize = new System.Drawing.Size(800, 250);
            this.m_DepthPlotControl.Name = "m_DepthPlotControl";
            this.m_DepthPlotControl.Size = new System.Drawing.Size(1284, 533);
            this.m_DepthPlotControl.TabIndex = 0;
            // 
            // m_LatLongTabPage
            // 
            this.m_LatLongTabPage.Controls.Add(this.m_LatLongPlotControl);
            this.m_LatLongTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_LatLongTabPage.ImageIndex = -1;
            this.m_LatLongTabPage.Location = new System.Drawing.Point(4, 33);
            this.m_LatLongTabPage.Name = "m_LatLongTabPage";
            this.m_LatLongTabPage.Size = new System.Drawing.Size(1276, 536);
            this.m_LatLongTabPage.TabIndex = 3;
            this.m_LatLongTabPage.Text = "LatLongObs";
            // 
            // m_LatLongPlotControl
            // 
            this.m_LatLongPlotControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_LatLongPlotControl.AutoScroll = true;
            this.m_LatLongPlotControl.BackColor = System.Drawing.Color.Black;
            this.m_LatLongPlotControl.Location = new System.Drawing.Point(0, 0);
            this.m_LatLongPlotControl.MinimumSize = new System.Drawing.Size(800, 250);
            this.m_LatLongPlotControl.Name = "m_LatLongPlotControl";
            this.m_LatLongPlotControl.Size = new System.Drawing.Size(1284, 533);
            this.m_LatLongPlotControl.TabIndex = 0;
            // 
            // m_PRHTabPage
            // 
            this.m_PRHTabPage.Controls.Add(this.m_PRHPlotControl);
            this.m_PRHTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_PRHTabPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.m_PRHTabPage.ImageIndex = -1;
            this.m_PRHTabPage.Location = new System.Drawing.Point(4, 33);
            this.m_PRHTabPage.Name = "m_PRHTabPage";
            this.m_PRHTabPage.Size = new System.Drawing.Size(1276, 536);
            this.m_PRHTabPage.TabIndex = 10;
            this.m_PRHTabPage.Text = "PRH";
            // 
            // m_PRHPlotControl
            // 
            this.m_PRHPlotControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_PRHPlotControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_PRHPlotControl.BackColor = System.Drawing.Color.Black;
            this.m_PRHPlotControl.Location = new System.Drawing.Point(0, 0);
            this.m_PRHPlotControl.MinimumSize = new System.Drawing.Size(800, 250);
            this.m_PRHPlotControl.Name = "m_PRHPlotControl";
            this.m_PRHPlotControl.Size = new System.Drawing.Size(1284, 533);
            this.m_PRHPlotControl.TabIndex = 1;
            // 
            // m_NavTabPosition
            // 
            this.m_NavTabPosition.Controls.Add(this.m_UTMBeaconGridPositionPlotControl);
            this.m_NavTabPosition.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_NavTabPosition.ImageIndex = -1;
            this.m_NavTabPosition.Location = new System.Drawing.Point(4, 33);
            this.m_NavTabPosition.Name = "m_NavTabPosition";
            this.m_NavTabPosition.Size = new System.Drawing.Size(1276, 536);
            this.m_NavTabPosition.TabIndex = 9;
            this.m_NavTabPosition.Text = "Grid Position/Time";
            // 
            // m_UTMBeaconGridPositionPlotControl
            // 
            this.m_UTMBeaconGridPositionPlotControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_UTMBeaconGridPositionPlotControl.BackColor = System.Drawing.Color.Black;
            this.m_UTMBeaconGridPositionPlotControl.Location = new System.Drawing.Point(0, 0);
            this.m_UTMBeaconGridPositionPlotControl.MinimumSize = new System.Drawing.Size(800, 250);
            this.m_UTMBeaconGridPositionPlotControl.Name = "m_UTMBeaconGridPositionPlotControl";
            this.m_UTMBeaconGridPositionPlotControl.Size = new System.Drawing.Size(1284, 533);
            this.m_UTMBeaconGridPositionPlotControl.TabIndex = 0;
            // 
            // m_NavTabGridPosition
            // 
            this.m_NavTabGridPosition.Controls.Add(this.m_GridPositionPlotControl);
            this.m_NavTabGridPosition.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_NavTabGridPosition.ImageIndex = -1;
            this.m_NavTabGridPosition.Location = new System.Drawing.Point(4, 33);
            this.m_NavTabGridPosition.Name = "m_NavTabGridPosition";
            this.m_NavTabGridPosition.Size = new System.Drawing.Size(1276, 536);
            this.m_NavTabGridPosition.TabIndex = 8;
            this.m_NavTabGridPosition.Text = "Grid Position";
            // 
            // m_GridPositionPlotControl
            // 
            this.m_GridPositionPlotControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_GridPositionPlotControl.AutoSize = true;
            this.m_GridPositionPlotControl.BackColor = System.Drawing.Color.Black;
            this.m_GridPositionPlotControl.Location = new System.Drawing.Point(0, 0);
            this.m_GridPositionPlotControl.MinimumSize = new System.Drawing.Size(800, 250);
            this.m_GridPositionPlotControl.Name = "m_GridPositionPlotControl";
            this.m_GridPositionPlotControl.Size = new System.Drawing.Size(1284, 533);
            this.m_GridPositionPlotControl.TabIndex = 0;
            // 
            // m_NavTabPageJxJy
            // 
            this.m_NavTabPageJxJy.Controls.Add(this.m_JxJyPlotControl);
            this.m_NavTabPageJxJy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_NavTabPageJxJy.ImageIndex = -1;
            this.m_NavTabPageJxJy.Location = new System.Drawing.Point(4, 33);
            this.m_NavTabPageJxJy.Name = "m_NavTabPageJxJy";
            this.m_NavTabPageJxJy.Size = new System.Drawing.Size(1276, 536);
            this.m_NavTabPageJxJy.TabIndex = 7;
            this.m_NavTabPageJxJy.Text = "Jx Jy";
            // 
            // m_JxJyPlotControl
            // 
            this.m_JxJyPlotControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_JxJyPlotControl.BackColor = System.Drawing.Color.Black;
            this.m_JxJyPlotControl.Location = new System.Drawing.Point(0, 0);
            this.m_JxJyPlotControl.MinimumSize = new System.Drawing.Size(800, 250);
            this.m_JxJyPlotControl.Name = "m_JxJyPlotControl";
            this.m_JxJyPlotControl.Size = new System.Drawing.Size(1284, 533);
            this.m_JxJyPlotControl.TabIndex = 0;
            // 
            // m_NavTabControl
            // 
            this.m_NavTabControl.ActiveColor = System.Drawing.Color.Black;
            this.m_NavTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_NavTabControl.BackColor = System.Drawing.Color.Black;
            this.m_NavTabControl.BorderColor = System.Drawing.Color.FromArgb(169, 169, 169);
            this.m_NavTabControl.Controls.Add(this.m_TravelTimeJxJyTabPage);
            this.m_NavTabControl.Controls.Add(this.m_DepthTabPage);
            this.m_NavTabControl.Controls.Add(this.m_LatLongTabPage);
            this.m_NavTabControl.Controls.Add(this.m_ObsViewTabPage);
            this.m_NavTabControl.Controls.Add(this.m_SigQualTabPage);
            this.m_NavTabControl.Controls.Add(this.m_QBSumTabPage);
            this.m_NavTabControl.Controls.Add(this.m_NavTabPageJxJy);
            this.m_NavTabControl.Controls.Add(this.m_NavTabGridPosition);
            this.m_NavTabControl.Controls.Add(this.m_NavTabPosition);
            this.m_NavTabControl.Controls.Add(this.m_PRHTabPage);
            this.m_NavTabControl.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_NavTabControl.HighlightColor = System.Drawing.Color.FromArgb(127, 127, 127);
            this.m_NavTabControl.ImageIndex = -1;
            this.m_NavTabControl.ImageList = null;
            this.m_NavTabControl.InactiveColor = System.Drawing.Color.Black;
            this.m_NavTabControl.Location = new System.Drawing.Point(0, 0);
            this.m_NavTabControl.Name = "m_NavTabControl";
            this.m_NavTabControl.ScrollButtonStyle = default(Ixmebex.UIControls.NavScrollButtonStyle);
            this.m_NavTabControl.SelectedIndex = 0;
            this.m_NavTabControl.SelectedTab = this.m_TravelTimeJxJyTabPage;
            this.m_NavTabControl.ShadowColor = System.Drawing.Color.FromArgb(80, 80, 80);
            this.m_NavTabControl.Size = new System.Drawing.Size(1430, 573);
            this.m_NavTabControl.TabDock = System.Windows.Forms.DockStyle.Top;
            this.m_NavTabControl.TabDrawer = null;
            this.m_NavTabControl.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.m_NavTabControl.TabIndex = 24;
            this.m_NavTabControl.Text = "navTabControl1";
            // 
            // m_TravelTimeJxJyTabPage
            // 
            this.m_TravelTimeJxJyTabPage.Controls.Add(this.m_TravelTimeJxJySeriesPlotControl);
            this.m_TravelTimeJxJyTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_TravelTimeJxJyTabPage.ImageIndex = -1;
            this.m_TravelTimeJxJyTabPage.Location = new System.Drawing.Point(4, 33);
            this.m_TravelTimeJxJyTabPage.Name = "m_TravelTimeJxJyTabPage";
            this.m_TravelTimeJxJyTabPage.Size = new System.Drawing.Size(1422, 536);
            this.m_TravelTimeJxJyTabPage.TabIndex = 1;
            this.m_TravelTimeJxJyTabPage.Text = "Travel Time";
            // 
            // m_TravelTimeJxJySeriesPlotControl
            // 
            this.m_TravelTimeJxJySeriesPlotControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TravelTimeJxJySeriesPlotControl.BackColor = System.Drawing.Color.Black;
            this.m_TravelTimeJxJySeriesPlotControl.Location = new System.Drawing.Point(0, 0);
            this.m_TravelTimeJxJySeriesPlotControl.MinimumSize = new System.Drawing.Size(800, 250);
            this.m_TravelTimeJxJySeriesPlotControl.Name = "m_TravelTimeJxJySeriesPlotControl";
            this.m_TravelTimeJxJySeriesPlotControl.Size = new System.Drawing.Size(1430, 533);
            this.m_TravelTimeJxJySeriesPlotControl.TabIndex = 0;
            // 
            // m_ObsViewTabPage
            // 
            this.m_ObsViewTabPage.Controls.Add(this.m_ObsValidPlotControl);
            this.m_ObsViewTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ObsViewTabPage.ImageIndex = -1;
            this.m_ObsViewTabPage.Location = new System.Drawing.Point(4, 33);
            this.m_ObsViewTabPage.Name = "m_ObsViewTabPage";
            this.m_ObsViewTabPage.Size = new System.Drawing.Size(1276, 536);
            this.m_ObsViewTabPage.TabIndex = 4;
            this.m_ObsViewTabPage.Text = "ObsView";
            // 
            // m_ObsValidPlotControl
            // 
            this.m_ObsValidPlotControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ObsValidPlotControl.BackColor = System.Drawing.Color.Black;
            this.m_ObsValidPlotControl.Location = new System.Drawing.Point(0, 0);
            this.m_ObsValidPlotControl.MinimumSize = new System.Drawing.Size(800, 250);
            this.m_ObsValidPlotControl.Name = "m_ObsValidPlotControl";
            this.m_ObsValidPlotControl.Size = new System.Drawing.Size(1284, 533);
            this.m_ObsValidPlotControl.TabIndex = 0;
            // 
            // m_ExportDataPB
            // 
            this.m_ExportDataPB.AccessibleDescription = "";
            this.m_ExportDataPB.AccessibleName = "";
            this.m_ExportDataPB.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_ExportDataPB.BackColor = System.Drawing.Color.Transparent;
            this.m_ExportDataPB.BorderWidth = 2;
            this.m_ExportDataPB.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_ExportDataPB.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_ExportDataPB.Checked = false;
            this.m_ExportDataPB.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_ExportDataPB.Enabled = false;
            this.m_ExportDataPB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ExportDataPB.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ExportDataPB.HideImageWhenDisabled = false;
            this.m_ExportDataPB.HorizontalImageOverlapWithText = 0;
            this.m_ExportDataPB.Image = null;
            this.m_ExportDataPB.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ExportDataPB.InsideBorderMargin = 2;
            this.m_ExportDataPB.Label = "Export Retrieved Data";
            this.m_ExportDataPB.Location = new System.Drawing.Point(1294, 577);
            this.m_ExportDataPB.Margin = new System.Windows.Forms.Padding(1);
            this.m_ExportDataPB.Name = "m_ExportDataPB";
            this.m_ExportDataPB.OrangeLook = false;
            this.m_ExportDataPB.PressShift = 2;
            this.m_ExportDataPB.Size = new System.Drawing.Size(140, 45);
            this.m_ExportDataPB.TabIndex = 25;
            this.m_ExportDataPB.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ExportDataPB.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ExportDataPB.Toggle = false;
            this.m_ExportDataPB.UseButtonPressedBorderColour = true;
            this.m_ExportDataPB.VerticalTextShift = 0;
            this.m_ExportDataPB.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_ExportData_Click);
            // 
            // TravelTimePlotControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.m_ExportDataPB);
            this.Controls.Add(this.m_NavTabControl);
            this.Controls.Add(this.Filter);
            this.Controls.Add(this.Data);
            this.Controls.Add(this.m_CancelRetrieval);
            this.Controls.Add(this.RetrieveDataPB);
            this.Name = "TravelTimePlotControl";
            this.Size = new System.Drawing.Size(1441, 620);
            this.Data.ResumeLayout(false);
            this.Data.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_DecimationNumericUpDown)).EndInit();
            this.Filter.ResumeLayout(false);
            this.m_SigQualTabPage.ResumeLayout(false);
            this.m_QBSumTabPage.ResumeLayout(false);
            this.m_DepthTabPage.ResumeLayout(false);
            this.m_LatLongTabPage.ResumeLayout(false);
            this.m_PRHTabPage.ResumeLayout(false);
            this.m_NavTabPosition.ResumeLayout(false);
            this.m_NavTabGridPosition.ResumeLayout(false);
            this.m_NavTabGridPosition.PerformLayout();
            this.m_NavTabPageJxJy.ResumeLayout(false);
            this.m_NavTabControl.ResumeLayout(false);
            this.m_TravelTimeJxJyTabPage.ResumeLayout(false);
            this.m_ObsViewTabPage.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox Data;
        private System.Windows.Forms.DateTimePicker m_DateTimePickerFrom;
        private System.Windows.Forms.DateTimePicker m_DateTimePickerTo;
        private System.Windows.Forms.Label From;
        private Ixmebex.UIControls.StandardButton RetrieveDataPB;
        private Ixmebex.UIControls.StandardButton m_CancelRetrieval;
        private System.Windows.Forms.Label To;
        private System.Windows.Forms.GroupBox Filter;
        private System.Windows.Forms.NumericUpDown m_DecimationNumericUpDown;
        private System.Windows.Forms.Label m_DecimationLabel;
        private Ixmebex.UIControls.NavTabPage m_SigQualTabPage;
        private SigQualPlotControl m_SigQualPlotControl;
        private Ixmebex.UIControls.NavTabPage m_DepthTabPage;
        private DepthPlotControl m_DepthPlotControl;
        private Ixmebex.UIControls.NavTabPage m_LatLongTabPage;
        private LatLongPlotControl m_LatLongPlotControl;
        private Ixmebex.UIControls.NavTabPage m_PRHTabPage;
        private PRHPlotControl m_PRHPlotControl;
        private Ixmebex.UIControls.NavTabPage m_NavTabPosition;
        private UTMBeaconGridPositionPlotControl m_UTMBeaconGridPositionPlotControl;
        private Ixmebex.UIControls.NavTabPage m_NavTabGridPosition;
        private GridPositionPlotControl m_GridPositionPlotControl;
        private Ixmebex.UIControls.NavTabPage m_NavTabPageJxJy;
        private JxJyPlotControl m_JxJyPlotControl;
        private Ixmebex.UIControls.NavTabControl m_NavTabControl;
        private Ixmebex.UIControls.NavTabPage m_TravelTimeJxJyTabPage;
        private Ixmebex.UIControls.NavTabPage m_QBSumTabPage;
        private QBSumPlotControl m_QBSumControl;
        private TravelTimeSeriesPlotControl m_TravelTimeJxJySeriesPlotControl;
        private Ixmebex.UIControls.NavTabPage m_ObsViewTabPage;
        private ObsValidPlotControl m_ObsValidPlotControl;
        private System.Windows.Forms.CheckedListBox m_FilterBox;
        private Ixmebex.UIControls.StandardButton m_ExportDataPB;
    }
}
