using Ixmebex.Helpers;

namespace Ixmebex.UIControls
{
    partial class SSPReduction
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SSPReduction));
            this.m_ReducedLayersLabel = new StandardLabel();
            this.m_ReducedLayersNumericBox = new NumericBox();
            this.m_Slider = new SimpleSlider();
            this.standardGroupBox1 = new StandardGroupBox();
            this.m_MedianLayersLabel = new StandardLabel();
            this.m_RawLayersLabel = new StandardLabel();
            this.m_MedianFilterAndLayerReductionRadioButton = new StandardRadioButton();
            this.m_MedianFilterRadioButton = new StandardRadioButton();
            this.m_NoChangeRadioButton = new StandardRadioButton();
            this.m_HeaderTextBox = new StandardTextBox();
            this.standardLabel1 = new StandardLabel();
            this.standardLabel2 = new StandardLabel();
            this.standardLabel4 = new StandardLabel();
            this.standardLabel5 = new StandardLabel();
            this.standardGroupBox2 = new StandardGroupBox();
            this.m_ReducedPictureBox = new System.Windows.Forms.PictureBox();
            this.m_RawPictureBox = new System.Windows.Forms.PictureBox();
            this.m_XYView = new XYView();
            this.standardGroupBox1.SuspendLayout();
            this.standardGroupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ReducedPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_RawPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // m_ReducedLayersLabel
            // 
            this.m_ReducedLayersLabel.AutoSize = true;
            this.m_ReducedLayersLabel.BackColor = System.Drawing.Color.Black;
            this.m_ReducedLayersLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ReducedLayersLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ReducedLayersLabel.Location = new System.Drawing.Point(57, 236);
            this.m_ReducedLayersLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.m_ReducedLayersLabel.Name = "m_ReducedLayersLabel";
            this.m_ReducedLayersLabel.Size = new System.Drawing.Size(53, 15);
            this.m_ReducedLayersLabel.TabIndex = 11;
            this.m_ReducedLayersLabel.Text = "Layers =";
            this.m_ReducedLayersLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_ReducedLayersNumericBox
            // 
            this.m_ReducedLayersNumericBox.AllowNegative = true;
            this.m_ReducedLayersNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_ReducedLayersNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_ReducedLayersNumericBox.DecimalPlaces = 0U;
            this.m_ReducedLayersNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_ReducedLayersNumericBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_ReducedLayersNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_ReducedLayersNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_ReducedLayersNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_ReducedLayersNumericBox.HighlightOnUserModify = false;
            this.m_ReducedLayersNumericBox.Increment = 1D;
            this.m_ReducedLayersNumericBox.InvalidValue = "";
            this.m_ReducedLayersNumericBox.Location = new System.Drawing.Point(160, 236);
            this.m_ReducedLayersNumericBox.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.m_ReducedLayersNumericBox.MaxValue = 1E+18D;
            this.m_ReducedLayersNumericBox.MinValue = -1E+18D;
            this.m_ReducedLayersNumericBox.Name = "m_ReducedLayersNumericBox";
            this.m_ReducedLayersNumericBox.ReadOnly = true;
            this.m_ReducedLayersNumericBox.Size = new System.Drawing.Size(48, 19);
            this.m_ReducedLayersNumericBox.TabIndex = 14;
            this.m_ReducedLayersNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.m_ReducedLayersNumericBox.UnitType = UnitType.None;
            this.m_ReducedLayersNumericBox.UnitValue = UnitValue.None;
            this.m_ReducedLayersNumericBox.UserModified = false;
            this.m_ReducedLayersNumericBox.Valid = false;
            this.m_ReducedLayersNumericBox.Value = double.NaN;
            this.m_ReducedLayersNumericBox.WordWrap = false;
            // 
            // m_Slider
            // 
            this.m_Slider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_Slider.BackColor = System.Drawing.Color.Black;
            this.m_Slider.BarColour = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(32)))), ((int)(((byte)(100)))));
            this.m_Slider.BarWidth = 13;
            this.m_Slider.ButtonColourActive = System.Drawing.Color.DarkOrange;
            this.m_Slider.ButtonColourInActive = System.Drawing.Color.SteelBlue;
            this.m_Slider.ButtonSize = new System.Drawing.Size(70, 50);
            this.m_Slider.ForeColor = System.Drawing.Color.Black;
            this.m_Slider.Location = new System.Drawing.Point(117, 272);
            this.m_Slider.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.m_Slider.Name = "m_Slider";
            this.m_Slider.Size = new System.Drawing.Size(131, 725);
            this.m_Slider.SliderBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(32)))), ((int)(((byte)(100)))));
            this.m_Slider.SliderBorderVisible = false;
            this.m_Slider.SliderBorderWidth = 2F;
            this.m_Slider.SliderButtonBorderWidth = 2F;
            this.m_Slider.SliderEnabled = true;
            this.m_Slider.SliderLabel = "Adjust";
            this.m_Slider.SliderLabelColour = System.Drawing.Color.SteelBlue;
            this.m_Slider.SliderLabelFont = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Slider.SliderPosition = 0.5D;
            this.m_Slider.TabIndex = 8;
            this.m_Slider.SliderMoved += new SimpleSlider.SimpleSliderMove(this.m_Slider_SliderMoved);
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.m_MedianLayersLabel);
            this.standardGroupBox1.Controls.Add(this.m_RawLayersLabel);
            this.standardGroupBox1.Controls.Add(this.m_MedianFilterAndLayerReductionRadioButton);
            this.standardGroupBox1.Controls.Add(this.m_MedianFilterRadioButton);
            this.standardGroupBox1.Controls.Add(this.m_ReducedLayersLabel);
            this.standardGroupBox1.Controls.Add(this.m_NoChangeRadioButton);
            this.standardGroupBox1.Controls.Add(this.m_ReducedLayersNumericBox);
            this.standardGroupBox1.Controls.Add(this.m_Slider);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(1249, 4);
            this.standardGroupBox1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.standardGroupBox1.Size = new System.Drawing.Size(312, 1004);
            this.standardGroupBox1.TabIndex = 15;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Processing Options";
            // 
            // m_MedianLayersLabel
            // 
            this.m_MedianLayersLabel.AutoSize = true;
            this.m_MedianLayersLabel.BackColor = System.Drawing.Color.Black;
            this.m_MedianLayersLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_MedianLayersLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_MedianLayersLabel.Location = new System.Drawing.Point(57, 155);
            this.m_MedianLayersLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.m_MedianLayersLabel.Name = "m_MedianLayersLabel";
            this.m_MedianLayersLabel.Size = new System.Drawing.Size(74, 15);
            this.m_MedianLayersLabel.TabIndex = 15;
            this.m_MedianLayersLabel.Text = "Layers = xxx";
            // 
            // m_RawLayersLabel
            // 
            this.m_RawLayersLabel.AutoSize = true;
            this.m_RawLayersLabel.BackColor = System.Drawing.Color.Black;
            this.m_RawLayersLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_RawLayersLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_RawLayersLabel.Location = new System.Drawing.Point(57, 74);
            this.m_RawLayersLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.m_RawLayersLabel.Name = "m_RawLayersLabel";
            this.m_RawLayersLabel.Size = new System.Drawing.Size(74, 15);
            this.m_RawLayersLabel.TabIndex = 15;
            this.m_RawLayersLabel.Text = "Layers = xxx";
            // 
            // m_MedianFilterAndLayerReductionRadioButton
            // 
            this.m_MedianFilterAndLayerReductionRadioButton.AllowClick = true;
            this.m_MedianFilterAndLayerReductionRadioButton.AutoCheck = false;
            this.m_MedianFilterAndLayerReductionRadioButton.AutoSize = true;
            this.m_MedianFilterAndLayerReductionRadioButton.BackColor = System.Drawing.Color.Black;
            this.m_MedianFilterAndLayerReductionRadioButton.Checked = true;
            this.m_MedianFilterAndLayerReductionRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_MedianFilterAndLayerReductionRadioButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_MedianFilterAndLayerReductionRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_MedianFilterAndLayerReductionRadioButton.HighlightForeColor = System.Drawing.Color.Black;
            this.m_MedianFilterAndLayerReductionRadioButton.HighlightOnUserModify = false;
            this.m_MedianFilterAndLayerReductionRadioButton.Location = new System.Drawing.Point(31, 201);
            this.m_MedianFilterAndLayerReductionRadioButton.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.m_MedianFilterAndLayerReductionRadioButton.Name = "m_MedianFilterAndLayerReductionRadioButton";
            this.m_MedianFilterAndLayerReductionRadioButton.Size = new System.Drawing.Size(150, 20);
            this.m_MedianFilterAndLayerReductionRadioButton.TabIndex = 0;
            this.m_MedianFilterAndLayerReductionRadioButton.TabStop = true;
            this.m_MedianFilterAndLayerReductionRadioButton.Text = "Apply Layer Reduction";
            this.m_MedianFilterAndLayerReductionRadioButton.UserModified = false;
            this.m_MedianFilterAndLayerReductionRadioButton.UseVisualStyleBackColor = false;
            this.m_MedianFilterAndLayerReductionRadioButton.CheckedChanged += new System.EventHandler(this.m_MedianFilterAndLayerReductionRadioButton_CheckedChanged);
            // 
            // m_MedianFilterRadioButton
            // 
            this.m_MedianFilterRadioButton.AllowClick = true;
            this.m_MedianFilterRadioButton.AutoCheck = false;
            this.m_MedianFilterRadioButton.AutoSize = true;
            this.m_MedianFilterRadioButton.BackColor = System.Drawing.Color.Black;
            this.m_MedianFilterRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_MedianFilterRadioButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_MedianFilterRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_MedianFilterRadioButton.HighlightForeColor = System.Drawing.Color.Black;
            this.m_MedianFilterRadioButton.HighlightOnUserModify = false;
            this.m_MedianFilterRadioButton.Location = new System.Drawing.Point(31, 119);
            this.m_MedianFilterRadioButton.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.m_MedianFilterRadioButton.Name = "m_MedianFilterRadioButton";
            this.m_MedianFilterRadioButton.Size = new System.Drawing.Size(150, 20);
            this.m_MedianFilterRadioButton.TabIndex = 0;
            this.m_MedianFilterRadioButton.Text = "Apply Noise Reduction";
            this.m_MedianFilterRadioButton.UserModified = false;
            this.m_MedianFilterRadioButton.UseVisualStyleBackColor = true;
            this.m_MedianFilterRadioButton.CheckedChanged += new System.EventHandler(this.m_MedianFilterRadioButton_CheckedChanged);
            // 
            // m_NoChangeRadioButton
            // 
            this.m_NoChangeRadioButton.AllowClick = true;
            this.m_NoChangeRadioButton.AutoCheck = false;
            this.m_NoChangeRadioButton.AutoSize = true;
            this.m_NoChangeRadioButton.BackColor = System.Drawing.Color.Black;
            this.m_NoChangeRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_NoChangeRadioButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_NoChangeRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_NoChangeRadioButton.HighlightForeColor = System.Drawing.Color.Black;
            this.m_NoChangeRadioButton.HighlightOnUserModify = false;
            this.m_NoChangeRadioButton.Location = new System.Drawing.Point(31, 38);
            this.m_NoChangeRadioButton.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.m_NoChangeRadioButton.Name = "m_NoChangeRadioButton";
            this.m_NoChangeRadioButton.Size = new System.Drawing.Size(128, 20);
            this.m_NoChangeRadioButton.TabIndex = 0;
            this.m_NoChangeRadioButton.Text = "None (unchanged)";
            this.m_NoChangeRadioButton.UserModified = false;
            this.m_NoChangeRadioButton.UseVisualStyleBackColor = false;
            this.m_NoChangeRadioButton.CheckedChanged += new System.EventHandler(this.m_NoChangeRadioButton_CheckedChanged);
            // 
            // m_HeaderTextBox
            // 
            this.m_HeaderTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_HeaderTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_HeaderTextBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(12)))), ((int)(((byte)(12)))));
            this.m_HeaderTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_HeaderTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_HeaderTextBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_HeaderTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_HeaderTextBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_HeaderTextBox.HighlightOnUserModify = true;
            this.m_HeaderTextBox.Location = new System.Drawing.Point(249, 76);
            this.m_HeaderTextBox.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.m_HeaderTextBox.Multiline = true;
            this.m_HeaderTextBox.MultilineSupportsEnter = false;
            this.m_HeaderTextBox.Name = "m_HeaderTextBox";
            this.m_HeaderTextBox.ReadOnly = true;
            this.m_HeaderTextBox.Size = new System.Drawing.Size(979, 101);
            this.m_HeaderTextBox.TabIndex = 16;
            this.m_HeaderTextBox.Text = "1\r\n2\r\n3\r\n4\r\n5  Ayg|pg_\r\n6";
            this.m_HeaderTextBox.UserModified = false;
            // 
            // standardLabel1
            // 
            this.standardLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(51, 14);
            this.standardLabel1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(611, 40);
            this.standardLabel1.TabIndex = 17;
            this.standardLabel1.Text = "Use slider to reduce the noise and number of layers in the raw sound speed profile.\r\nIf the profile has already been processed, select None. The final profile is shown RED.";
            // 
            // standardLabel2
            // 
            this.standardLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(51, 69);
            this.standardLabel2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(141, 20);
            this.standardLabel2.TabIndex = 17;
            this.standardLabel2.Text = "Profile Description:";
            // 
            // standardLabel4
            // 
            this.standardLabel4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.standardLabel4.AutoSize = true;
            this.standardLabel4.BackColor = System.Drawing.Color.Black;
            this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel4.Location = new System.Drawing.Point(97, 34);
            this.standardLabel4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new System.Drawing.Size(32, 15);
            this.standardLabel4.TabIndex = 17;
            this.standardLabel4.Text = "Raw";
            // 
            // standardLabel5
            // 
            this.standardLabel5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.standardLabel5.AutoSize = true;
            this.standardLabel5.BackColor = System.Drawing.Color.Black;
            this.standardLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.standardLabel5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel5.Location = new System.Drawing.Point(97, 65);
            this.standardLabel5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.standardLabel5.Name = "standardLabel5";
            this.standardLabel5.Size = new System.Drawing.Size(57, 15);
            this.standardLabel5.TabIndex = 17;
            this.standardLabel5.Text = "Reduced";
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.m_ReducedPictureBox);
            this.standardGroupBox2.Controls.Add(this.m_RawPictureBox);
            this.standardGroupBox2.Controls.Add(this.standardLabel4);
            this.standardGroupBox2.Controls.Add(this.standardLabel5);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(1251, 1015);
            this.standardGroupBox2.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.standardGroupBox2.Size = new System.Drawing.Size(311, 113);
            this.standardGroupBox2.TabIndex = 18;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Key";
            // 
            // m_ReducedPictureBox
            // 
            this.m_ReducedPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("m_ReducedPictureBox.Image")));
            this.m_ReducedPictureBox.Location = new System.Drawing.Point(47, 65);
            this.m_ReducedPictureBox.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.m_ReducedPictureBox.Name = "m_ReducedPictureBox";
            this.m_ReducedPictureBox.Size = new System.Drawing.Size(32, 16);
            this.m_ReducedPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_ReducedPictureBox.TabIndex = 18;
            this.m_ReducedPictureBox.TabStop = false;
            // 
            // m_RawPictureBox
            // 
            this.m_RawPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("m_RawPictureBox.Image")));
            this.m_RawPictureBox.Location = new System.Drawing.Point(47, 34);
            this.m_RawPictureBox.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.m_RawPictureBox.Name = "m_RawPictureBox";
            this.m_RawPictureBox.Size = new System.Drawing.Size(32, 16);
            this.m_RawPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_RawPictureBox.TabIndex = 18;
            this.m_RawPictureBox.TabStop = false;
            // 
            // m_XYView
            // 
            this.m_XYView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_XYView.AxesColor = System.Drawing.Color.Gray;
            this.m_XYView.BackColor = System.Drawing.Color.Black;
            this.m_XYView.BottomColor = System.Drawing.Color.Black;
            this.m_XYView.DisableUserInteraction = false;
            this.m_XYView.Font = new System.Drawing.Font("Arial", 8F);
            this.m_XYView.GridColor = System.Drawing.Color.DimGray;
            this.m_XYView.InvertYAxis = false;
            this.m_XYView.Location = new System.Drawing.Point(4, 159);
            this.m_XYView.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_XYView.Name = "m_XYView";
            this.m_XYView.PixelClearanceBottom = 40;
            this.m_XYView.PixelClearanceLeft = 45;
            this.m_XYView.PixelClearanceRight = 10;
            this.m_XYView.PixelClearanceTop = 25;
            this.m_XYView.PixelsBetweenMarkers = 50;
            this.m_XYView.ShowAxes = true;
            this.m_XYView.ShowGrid = true;
            this.m_XYView.ShowLabels = true;
            this.m_XYView.ShowScale = true;
            this.m_XYView.Size = new System.Drawing.Size(1237, 970);
            this.m_XYView.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.m_XYView.TabIndex = 7;
            this.m_XYView.TextColor = System.Drawing.Color.SteelBlue;
            this.m_XYView.TopColor = System.Drawing.Color.Black;
            this.m_XYView.XAxisLabel = "Sound Speed (m/s)";
            this.m_XYView.XMin = 0F;
            this.m_XYView.XSpan = 100F;
            this.m_XYView.YAxisLabel = "Depth (m)";
            this.m_XYView.YMin = 0F;
            this.m_XYView.YSpan = 100F;
            // 
            // SSPReduction
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.standardGroupBox2);
            this.Controls.Add(this.standardLabel2);
            this.Controls.Add(this.standardLabel1);
            this.Controls.Add(this.m_HeaderTextBox);
            this.Controls.Add(this.standardGroupBox1);
            this.Controls.Add(this.m_XYView);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "SSPReduction";
            this.Size = new System.Drawing.Size(1565, 1132);
            this.Load += new System.EventHandler(this.SSPReduction_Load);
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ReducedPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_RawPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private StandardLabel m_ReducedLayersLabel;
        private NumericBox m_ReducedLayersNumericBox;
        private SimpleSlider m_Slider;
        private XYView m_XYView;
        private StandardGroupBox standardGroupBox1;
        private StandardRadioButton m_MedianFilterAndLayerReductionRadioButton;
        private StandardRadioButton m_MedianFilterRadioButton;
        private StandardRadioButton m_NoChangeRadioButton;
        private StandardLabel m_MedianLayersLabel;
        private StandardLabel m_RawLayersLabel;
        private StandardTextBox m_HeaderTextBox;
        private StandardLabel standardLabel1;
        private StandardLabel standardLabel2;
        private StandardLabel standardLabel4;
        private StandardLabel standardLabel5;
        private StandardGroupBox standardGroupBox2;
        private System.Windows.Forms.PictureBox m_ReducedPictureBox;
        private System.Windows.Forms.PictureBox m_RawPictureBox;
    }
}
