namespace Ixmebex.UI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    partial class PRHtoPRHCalibrationForm
    {   /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PRHtoPRHCalibrationForm));
            Iocomp.Classes.PlotDataCursorXY plotDataCursorXY1 = new Iocomp.Classes.PlotDataCursorXY();
            Iocomp.Classes.PlotDataView plotDataView1 = new Iocomp.Classes.PlotDataView();
            groupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            m_ReferencePitch1NumericBox = new Ixmebex.UIControls.NumericBox();
            m_ReferenceRoll1NumericBox = new Ixmebex.UIControls.NumericBox();
            elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            m_ReferencePitchRollHeadingComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            m_ReferenceHeading1NumericBox = new Ixmebex.UIControls.NumericBox();
            m_ReferencePitchRollHeadingObsCount = new System.Windows.Forms.Label();
            lblVesselObservations1 = new System.Windows.Forms.Label();
            pnlShipColour1 = new System.Windows.Forms.Panel();
            m_ReferenceHeading1Label = new System.Windows.Forms.Label();
            m_ReferenceRoll1Label = new System.Windows.Forms.Label();
            m_ReferencePitch1Label = new System.Windows.Forms.Label();
            m_Reference1Description = new System.Windows.Forms.Label();
            pnlShipColour2 = new System.Windows.Forms.Panel();
            groupBox2 = new Ixmebex.UIControls.StandardGroupBox();
            m_CalibratingDescription = new System.Windows.Forms.Label();
            elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            m_CalibratingPitchRollHeadingComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            m_CalibratingPitchNumericBox = new Ixmebex.UIControls.NumericBox();
            m_CalibratingRollNumericBox = new Ixmebex.UIControls.NumericBox();
            m_CalibratingHeadingNumericBox = new Ixmebex.UIControls.NumericBox();
            m_CalibratingPitchRollHeadingObsCount = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            m_CalibratingHeadingLabel = new System.Windows.Forms.Label();
            m_CalibratingRollLabel = new System.Windows.Forms.Label();
            m_CalibratingPitchLabel = new System.Windows.Forms.Label();
            m_StopButton = new Ixmebex.UIControls.StandardButton();
            m_StartButton = new Ixmebex.UIControls.StandardButton();
            grpProgress = new Ixmebex.UIControls.StandardGroupBox();
            m_ProgressIndicator = new Ixmebex.UIControls.ProgressIndicator();
            m_Plot = new Iocomp.Instrumentation.Plotting.Plot();
            m_StatusLabel = new System.Windows.Forms.Label();
            m_SecondReferenceGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            m_ReferenceHeading2NumericBox = new Ixmebex.UIControls.NumericBox();
            m_ReferenceHeadingObsCount = new System.Windows.Forms.Label();
            elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            m_ReferenceHeadingComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            label8 = new System.Windows.Forms.Label();
            panel1 = new System.Windows.Forms.Panel();
            m_ReferenceHeading2Label = new System.Windows.Forms.Label();
            m_Reference2Description = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            m_PreviewButton = new Ixmebex.UIControls.StandardButton();
            m_ArrowControl = new Arrow();
            elementHost4 = new System.Windows.Forms.Integration.ElementHost();
            m_CalibrationPeriodComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            grpProgress.SuspendLayout();
            m_SecondReferenceGroupBox.SuspendLayout();
            SuspendLayout();
            // 
            // m_PrintButton
            // 
            m_PrintButton.Location = new System.Drawing.Point(535, 668);
            // 
            // m_CloseButton
            // 
            m_CloseButton.Location = new System.Drawing.Point(617, 668);
            // 
            // groupBox1
            // 
            groupBox1.BackColor = Color.Black;
            groupBox1.Controls.Add(m_ReferencePitch1NumericBox);
            groupBox1.Controls.Add(m_ReferenceRoll1NumericBox);
            groupBox1.Controls.Add(elementHost2);
            groupBox1.Controls.Add(m_ReferenceHeading1NumericBox);
            groupBox1.Controls.Add(m_ReferencePitchRollHeadingObsCount);
            groupBox1.Controls.Add(lblVesselObservations1);
            groupBox1.Controls.Add(pnlShipColour1);
            groupBox1.Controls.Add(m_ReferenceHeading1Label);
            groupBox1.Controls.Add(m_ReferenceRoll1Label);
            groupBox1.Controls.Add(m_ReferencePitch1Label);
            groupBox1.Controls.Add(m_Reference1Description);
            groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            groupBox1.ForeColor = Color.SteelBlue;
            groupBox1.Location = new System.Drawing.Point(243, 67);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(218, 172);
            groupBox1.TabIndex = 5;
            groupBox1.TabStop = false;
            groupBox1.Text = "Reference 1 ";
            // 
            // m_ReferencePitch1NumericBox
            // 
            m_ReferencePitch1NumericBox.AllowNegative = true;
            m_ReferencePitch1NumericBox.BackColor = Color.Black;
            m_ReferencePitch1NumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_ReferencePitch1NumericBox.DecimalPlaces = ((uint)(2u));
            m_ReferencePitch1NumericBox.FireUACChangeEventOnUpdate = false;
            m_ReferencePitch1NumericBox.Font = new System.Drawing.Font("Arial", 12F);
            m_ReferencePitch1NumericBox.ForeColor = Color.LightBlue;
            m_ReferencePitch1NumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            m_ReferencePitch1NumericBox.HighlightForeColor = Color.Black;
            m_ReferencePitch1NumericBox.HighlightOnUserModify = true;
            m_ReferencePitch1NumericBox.Increment = 1.0;
            m_ReferencePitch1NumericBox.InvalidValue = "";
            m_ReferencePitch1NumericBox.Location = new System.Drawing.Point(14, 110);
            m_ReferencePitch1NumericBox.Margin = new System.Windows.Forms.Padding(5);
            m_ReferencePitch1NumericBox.MaxValue = 1.7976931348623157E+308;
            m_ReferencePitch1NumericBox.MinValue = -1.7976931348623157E+308;
            m_ReferencePitch1NumericBox.Name = "m_ReferencePitch1NumericBox";
            m_ReferencePitch1NumericBox.ReadOnly = true;
            m_ReferencePitch1NumericBox.Size = new System.Drawing.Size(55, 26);
            m_ReferencePitch1NumericBox.TabIndex = 10;
            m_ReferencePitch1NumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            m_ReferencePitch1NumericBox.UnitType = Ixmebex.UIControls.UnitType.None;
            m_ReferencePitch1NumericBox.UnitValue = Ixmebex.UIControls.UnitValue.None;
            m_ReferencePitch1NumericBox.UserModified = false;
            m_ReferencePitch1NumericBox.Valid = false;
            m_ReferencePitch1NumericBox.Value = double.NaN;
            m_ReferencePitch1NumericBox.WordWrap = false;
            // 
            // m_ReferenceRoll1NumericBox
            // 
            m_ReferenceRoll1NumericBox.AllowNegative = true;
            m_ReferenceRoll1NumericBox.BackColor = Color.Black;
            m_ReferenceRoll1NumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_ReferenceRoll1NumericBox.DecimalPlaces = ((uint)(2u));
            m_ReferenceRoll1NumericBox.FireUACChangeEventOnUpdate = false;
            m_ReferenceRoll1NumericBox.Font = new System.Drawing.Font("Arial", 12F);
            m_ReferenceRoll1NumericBox.ForeColor = Color.LightBlue;
            m_ReferenceRoll1NumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            m_ReferenceRoll1NumericBox.HighlightForeColor = Color.Black;
            m_ReferenceRoll1NumericBox.HighlightOnUserModify = true;
            m_ReferenceRoll1NumericBox.Increment = 1.0;
            m_ReferenceRoll1NumericBox.InvalidValue = "";
            m_ReferenceRoll1NumericBox.Location = new System.Drawing.Point(79, 110);
            m_ReferenceRoll1NumericBox.Margin = new System.Windows.Forms.Padding(5);
            m_ReferenceRoll1NumericBox.MaxValue = 1.7976931348623157E+308;
            m_ReferenceRoll1NumericBox.MinValue = -1.7976931348623157E+308;
            m_ReferenceRoll1NumericBox.Name = "m_ReferenceRoll1NumericBox";
            m_ReferenceRoll1NumericBox.ReadOnly = true;
            m_ReferenceRoll1NumericBox.Size = new System.Drawing.Size(55, 26);
            m_ReferenceRoll1NumericBox.TabIndex = 10;
            m_ReferenceRoll1NumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            m_ReferenceRoll1NumericBox.UnitType = Ixmebex.UIControls.UnitType.None;
            m_ReferenceRoll1NumericBox.UnitValue = Ixmebex.UIControls.UnitValue.None;
            m_ReferenceRoll1NumericBox.UserModified = false;
            m_ReferenceRoll1NumericBox.Valid = false;
            m_ReferenceRoll1NumericBox.Value = double.NaN;
            m_ReferenceRoll1NumericBox.WordWrap = false;
            // 
            // elementHost2
            // 
            elementHost2.Location = new System.Drawing.Point(14, 62);
            elementHost2.Name = "elementHost2";
            elementHost2.Size = new System.Drawing.Size(156, 26);
            elementHost2.TabIndex = 53;
            elementHost2.Text = "elementHost1";
            elementHost2.Child = m_ReferencePitchRollHeadingComboBox;
            // 
            // m_ReferenceHeading1NumericBox
            // 
            m_ReferenceHeading1NumericBox.AllowNegative = true;
            m_ReferenceHeading1NumericBox.BackColor = Color.Black;
            m_ReferenceHeading1NumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_ReferenceHeading1NumericBox.DecimalPlaces = ((uint)(2u));
            m_ReferenceHeading1NumericBox.FireUACChangeEventOnUpdate = false;
            m_ReferenceHeading1NumericBox.Font = new System.Drawing.Font("Arial", 12F);
            m_ReferenceHeading1NumericBox.ForeColor = Color.LightBlue;
            m_ReferenceHeading1NumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            m_ReferenceHeading1NumericBox.HighlightForeColor = Color.Black;
            m_ReferenceHeading1NumericBox.HighlightOnUserModify = true;
            m_ReferenceHeading1NumericBox.Increment = 1.0;
            m_ReferenceHeading1NumericBox.InvalidValue = "";
            m_ReferenceHeading1NumericBox.Location = new System.Drawing.Point(144, 110);
            m_ReferenceHeading1NumericBox.Margin = new System.Windows.Forms.Padding(5);
            m_ReferenceHeading1NumericBox.MaxValue = 1.7976931348623157E+308;
            m_ReferenceHeading1NumericBox.MinValue = -1.7976931348623157E+308;
            m_ReferenceHeading1NumericBox.Name = "m_ReferenceHeading1NumericBox";
            m_ReferenceHeading1NumericBox.ReadOnly = true;
            m_ReferenceHeading1NumericBox.Size = new System.Drawing.Size(60, 26);
            m_ReferenceHeading1NumericBox.TabIndex = 10;
            m_ReferenceHeading1NumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            m_ReferenceHeading1NumericBox.UnitType = Ixmebex.UIControls.UnitType.None;
            m_ReferenceHeading1NumericBox.UnitValue = Ixmebex.UIControls.UnitValue.None;
            m_ReferenceHeading1NumericBox.UserModified = false;
            m_ReferenceHeading1NumericBox.Valid = false;
            m_ReferenceHeading1NumericBox.Value = double.NaN;
            m_ReferenceHeading1NumericBox.WordWrap = false;
            // 
            // m_ReferencePitchRollHeadingObsCount
            // 
            m_ReferencePitchRollHeadingObsCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_ReferencePitchRollHeadingObsCount.ForeColor = Color.SteelBlue;
            m_ReferencePitchRollHeadingObsCount.Location = new System.Drawing.Point(156, 147);
            m_ReferencePitchRollHeadingObsCount.Name = "m_ReferencePitchRollHeadingObsCount";
            m_ReferencePitchRollHeadingObsCount.Size = new System.Drawing.Size(43, 13);
            m_ReferencePitchRollHeadingObsCount.TabIndex = 9;
            m_ReferencePitchRollHeadingObsCount.Text = "0";
            m_ReferencePitchRollHeadingObsCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblVesselObservations1
            // 
            lblVesselObservations1.AutoSize = true;
            lblVesselObservations1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblVesselObservations1.ForeColor = Color.SteelBlue;
            lblVesselObservations1.Location = new System.Drawing.Point(11, 147);
            lblVesselObservations1.Name = "lblVesselObservations1";
            lblVesselObservations1.Size = new System.Drawing.Size(139, 15);
            lblVesselObservations1.TabIndex = 8;
            lblVesselObservations1.Text = "Number of Observations";
            // 
            // pnlShipColour1
            // 
            pnlShipColour1.BackColor = Color.DodgerBlue;
            pnlShipColour1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            pnlShipColour1.Location = new System.Drawing.Point(176, 61);
            pnlShipColour1.Name = "pnlShipColour1";
            pnlShipColour1.Size = new System.Drawing.Size(28, 28);
            pnlShipColour1.TabIndex = 3;
            // 
            // m_ReferenceHeading1Label
            // 
            m_ReferenceHeading1Label.AutoSize = true;
            m_ReferenceHeading1Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_ReferenceHeading1Label.ForeColor = Color.SteelBlue;
            m_ReferenceHeading1Label.Location = new System.Drawing.Point(147, 92);
            m_ReferenceHeading1Label.Name = "m_ReferenceHeading1Label";
            m_ReferenceHeading1Label.Size = new System.Drawing.Size(54, 15);
            m_ReferenceHeading1Label.TabIndex = 5;
            m_ReferenceHeading1Label.Text = "Heading";
            // 
            // m_ReferenceRoll1Label
            // 
            m_ReferenceRoll1Label.AutoSize = true;
            m_ReferenceRoll1Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_ReferenceRoll1Label.ForeColor = Color.SteelBlue;
            m_ReferenceRoll1Label.Location = new System.Drawing.Point(88, 92);
            m_ReferenceRoll1Label.Name = "m_ReferenceRoll1Label";
            m_ReferenceRoll1Label.Size = new System.Drawing.Size(29, 15);
            m_ReferenceRoll1Label.TabIndex = 5;
            m_ReferenceRoll1Label.Text = "Roll";
            // 
            // m_ReferencePitch1Label
            // 
            m_ReferencePitch1Label.AutoSize = true;
            m_ReferencePitch1Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_ReferencePitch1Label.ForeColor = Color.SteelBlue;
            m_ReferencePitch1Label.Location = new System.Drawing.Point(23, 92);
            m_ReferencePitch1Label.Name = "m_ReferencePitch1Label";
            m_ReferencePitch1Label.Size = new System.Drawing.Size(34, 15);
            m_ReferencePitch1Label.TabIndex = 6;
            m_ReferencePitch1Label.Text = "Pitch";
            // 
            // m_Reference1Description
            // 
            m_Reference1Description.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_Reference1Description.ForeColor = Color.SteelBlue;
            m_Reference1Description.Location = new System.Drawing.Point(11, 25);
            m_Reference1Description.Name = "m_Reference1Description";
            m_Reference1Description.Size = new System.Drawing.Size(193, 30);
            m_Reference1Description.TabIndex = 7;
            m_Reference1Description.Text = "Attitude+Heading,  Attitude Only,  or  Heading Only";
            // 
            // pnlShipColour2
            // 
            pnlShipColour2.BackColor = Color.Gold;
            pnlShipColour2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            pnlShipColour2.Location = new System.Drawing.Point(176, 61);
            pnlShipColour2.Name = "pnlShipColour2";
            pnlShipColour2.Size = new System.Drawing.Size(28, 28);
            pnlShipColour2.TabIndex = 3;
            // 
            // groupBox2
            // 
            groupBox2.BackColor = Color.Black;
            groupBox2.Controls.Add(m_CalibratingDescription);
            groupBox2.Controls.Add(pnlShipColour2);
            groupBox2.Controls.Add(elementHost1);
            groupBox2.Controls.Add(m_CalibratingPitchNumericBox);
            groupBox2.Controls.Add(m_CalibratingRollNumericBox);
            groupBox2.Controls.Add(m_CalibratingHeadingNumericBox);
            groupBox2.Controls.Add(m_CalibratingPitchRollHeadingObsCount);
            groupBox2.Controls.Add(label2);
            groupBox2.Controls.Add(m_CalibratingHeadingLabel);
            groupBox2.Controls.Add(m_CalibratingRollLabel);
            groupBox2.Controls.Add(m_CalibratingPitchLabel);
            groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            groupBox2.ForeColor = Color.SteelBlue;
            groupBox2.Location = new System.Drawing.Point(12, 67);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(219, 172);
            groupBox2.TabIndex = 5;
            groupBox2.TabStop = false;
            groupBox2.Text = "Device to be Calibrated";
            // 
            // m_CalibratingDescription
            // 
            m_CalibratingDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_CalibratingDescription.ForeColor = Color.SteelBlue;
            m_CalibratingDescription.Location = new System.Drawing.Point(11, 25);
            m_CalibratingDescription.Name = "m_CalibratingDescription";
            m_CalibratingDescription.Size = new System.Drawing.Size(193, 30);
            m_CalibratingDescription.TabIndex = 11;
            m_CalibratingDescription.Text = "Attitude+Heading,  Attitude Only,  or  Heading Only";
            // 
            // elementHost1
            // 
            elementHost1.Location = new System.Drawing.Point(14, 62);
            elementHost1.Name = "elementHost1";
            elementHost1.Size = new System.Drawing.Size(156, 26);
            elementHost1.TabIndex = 53;
            elementHost1.Text = "elementHost1";
            elementHost1.Child = m_CalibratingPitchRollHeadingComboBox;
            // 
            // m_CalibratingPitchNumericBox
            // 
            m_CalibratingPitchNumericBox.AllowNegative = true;
            m_CalibratingPitchNumericBox.BackColor = Color.Black;
            m_CalibratingPitchNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_CalibratingPitchNumericBox.DecimalPlaces = ((uint)(2u));
            m_CalibratingPitchNumericBox.FireUACChangeEventOnUpdate = false;
            m_CalibratingPitchNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            m_CalibratingPitchNumericBox.ForeColor = Color.LightBlue;
            m_CalibratingPitchNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            m_CalibratingPitchNumericBox.HighlightForeColor = Color.Black;
            m_CalibratingPitchNumericBox.HighlightOnUserModify = true;
            m_CalibratingPitchNumericBox.Increment = 1.0;
            m_CalibratingPitchNumericBox.InvalidValue = "";
            m_CalibratingPitchNumericBox.Location = new System.Drawing.Point(14, 110);
            m_CalibratingPitchNumericBox.Margin = new System.Windows.Forms.Padding(5);
            m_CalibratingPitchNumericBox.MaxValue = 1.7976931348623157E+308;
            m_CalibratingPitchNumericBox.MinValue = -1.7976931348623157E+308;
            m_CalibratingPitchNumericBox.Name = "m_CalibratingPitchNumericBox";
            m_CalibratingPitchNumericBox.ReadOnly = true;
            m_CalibratingPitchNumericBox.Size = new System.Drawing.Size(55, 26);
            m_CalibratingPitchNumericBox.TabIndex = 10;
            m_CalibratingPitchNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            m_CalibratingPitchNumericBox.UnitType = Ixmebex.UIControls.UnitType.None;
            m_CalibratingPitchNumericBox.UnitValue = Ixmebex.UIControls.UnitValue.None;
            m_CalibratingPitchNumericBox.UserModified = false;
            m_CalibratingPitchNumericBox.Valid = false;
            m_CalibratingPitchNumericBox.Value = double.NaN;
            m_CalibratingPitchNumericBox.WordWrap = false;
            // 
            // m_CalibratingRollNumericBox
            // 
            m_CalibratingRollNumericBox.AllowNegative = true;
            m_CalibratingRollNumericBox.BackColor = Color.Black;
            m_CalibratingRollNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_CalibratingRollNumericBox.DecimalPlaces = ((uint)(2u));
            m_CalibratingRollNumericBox.FireUACChangeEventOnUpdate = false;
            m_CalibratingRollNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            m_CalibratingRollNumericBox.ForeColor = Color.LightBlue;
            m_CalibratingRollNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            m_CalibratingRollNumericBox.HighlightForeColor = Color.Black;
            m_CalibratingRollNumericBox.HighlightOnUserModify = true;
            m_CalibratingRollNumericBox.Increment = 1.0;
            m_CalibratingRollNumericBox.InvalidValue = "";
            m_CalibratingRollNumericBox.Location = new System.Drawing.Point(79, 110);
            m_CalibratingRollNumericBox.Margin = new System.Windows.Forms.Padding(5);
            m_CalibratingRollNumericBox.MaxValue = 1.7976931348623157E+308;
            m_CalibratingRollNumericBox.MinValue = -1.7976931348623157E+308;
            m_CalibratingRollNumericBox.Name = "m_CalibratingRollNumericBox";
            m_CalibratingRollNumericBox.ReadOnly = true;
            m_CalibratingRollNumericBox.Size = new System.Drawing.Size(55, 26);
            m_CalibratingRollNumericBox.TabIndex = 10;
            m_CalibratingRollNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            m_CalibratingRollNumericBox.UnitType = Ixmebex.UIControls.UnitType.None;
            m_CalibratingRollNumericBox.UnitValue = Ixmebex.UIControls.UnitValue.None;
            m_CalibratingRollNumericBox.UserModified = false;
            m_CalibratingRollNumericBox.Valid = false;
            m_CalibratingRollNumericBox.Value = double.NaN;
            m_CalibratingRollNumericBox.WordWrap = false;
            // 
            // m_CalibratingHeadingNumericBox
            // 
            m_CalibratingHeadingNumericBox.AllowNegative = true;
            m_CalibratingHeadingNumericBox.BackColor = Color.Black;
            m_CalibratingHeadingNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_CalibratingHeadingNumericBox.DecimalPlaces = ((uint)(2u));
            m_CalibratingHeadingNumericBox.FireUACChangeEventOnUpdate = false;
            m_CalibratingHeadingNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            m_CalibratingHeadingNumericBox.ForeColor = Color.LightBlue;
            m_CalibratingHeadingNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            m_CalibratingHeadingNumericBox.HighlightForeColor = Color.Black;
            m_CalibratingHeadingNumericBox.HighlightOnUserModify = true;
            m_CalibratingHeadingNumericBox.Increment = 1.0;
            m_CalibratingHeadingNumericBox.InvalidValue = "";
            m_CalibratingHeadingNumericBox.Location = new System.Drawing.Point(144, 110);
            m_CalibratingHeadingNumericBox.Margin = new System.Windows.Forms.Padding(5);
            m_CalibratingHeadingNumericBox.MaxValue = 1.7976931348623157E+308;
            m_CalibratingHeadingNumericBox.MinValue = -1.7976931348623157E+308;
            m_CalibratingHeadingNumericBox.Name = "m_CalibratingHeadingNumericBox";
            m_CalibratingHeadingNumericBox.ReadOnly = true;
            m_CalibratingHeadingNumericBox.Size = new System.Drawing.Size(60, 26);
            m_CalibratingHeadingNumericBox.TabIndex = 10;
            m_CalibratingHeadingNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            m_CalibratingHeadingNumericBox.UnitType = Ixmebex.UIControls.UnitType.None;
            m_CalibratingHeadingNumericBox.UnitValue = Ixmebex.UIControls.UnitValue.None;
            m_CalibratingHeadingNumericBox.UserModified = false;
            m_CalibratingHeadingNumericBox.Valid = false;
            m_CalibratingHeadingNumericBox.Value = double.NaN;
            m_CalibratingHeadingNumericBox.WordWrap = false;
            // 
            // m_CalibratingPitchRollHeadingObsCount
            // 
            m_CalibratingPitchRollHeadingObsCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_CalibratingPitchRollHeadingObsCount.ForeColor = Color.SteelBlue;
            m_CalibratingPitchRollHeadingObsCount.Location = new System.Drawing.Point(156, 147);
            m_CalibratingPitchRollHeadingObsCount.Name = "m_CalibratingPitchRollHeadingObsCount";
            m_CalibratingPitchRollHeadingObsCount.Size = new System.Drawing.Size(43, 13);
            m_CalibratingPitchRollHeadingObsCount.TabIndex = 9;
            m_CalibratingPitchRollHeadingObsCount.Text = "0";
            m_CalibratingPitchRollHeadingObsCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label2.ForeColor = Color.SteelBlue;
            label2.Location = new System.Drawing.Point(11, 147);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(139, 15);
            label2.TabIndex = 8;
            label2.Text = "Number of Observations";
            // 
            // m_CalibratingHeadingLabel
            // 
            m_CalibratingHeadingLabel.AutoSize = true;
            m_CalibratingHeadingLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_CalibratingHeadingLabel.ForeColor = Color.SteelBlue;
            m_CalibratingHeadingLabel.Location = new System.Drawing.Point(147, 92);
            m_CalibratingHeadingLabel.Name = "m_CalibratingHeadingLabel";
            m_CalibratingHeadingLabel.Size = new System.Drawing.Size(54, 15);
            m_CalibratingHeadingLabel.TabIndex = 5;
            m_CalibratingHeadingLabel.Text = "Heading";
            // 
            // m_CalibratingRollLabel
            // 
            m_CalibratingRollLabel.AutoSize = true;
            m_CalibratingRollLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_CalibratingRollLabel.ForeColor = Color.SteelBlue;
            m_CalibratingRollLabel.Location = new System.Drawing.Point(88, 92);
            m_CalibratingRollLabel.Name = "m_CalibratingRollLabel";
            m_CalibratingRollLabel.Size = new System.Drawing.Size(29, 15);
            m_CalibratingRollLabel.TabIndex = 5;
            m_CalibratingRollLabel.Text = "Roll";
            // 
            // m_CalibratingPitchLabel
            // 
            m_CalibratingPitchLabel.AutoSize = true;
            m_CalibratingPitchLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_CalibratingPitchLabel.ForeColor = Color.SteelBlue;
            m_CalibratingPitchLabel.Location = new System.Drawing.Point(23, 92);
            m_CalibratingPitchLabel.Name = "m_CalibratingPitchLabel";
            m_CalibratingPitchLabel.Size = new System.Drawing.Size(34, 15);
            m_CalibratingPitchLabel.TabIndex = 6;
            m_CalibratingPitchLabel.Text = "Pitch";
            // 
            // m_StopButton
            // 
            m_StopButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_StopButton.BackColor = Color.Transparent;
            m_StopButton.BorderWidth = 2;
            m_StopButton.ButtonNormalBorderColour = Color.SteelBlue;
            m_StopButton.ButtonPressedBorderColour = Color.FromArgb(255, 170, 0);
            m_StopButton.Checked = false;
            m_StopButton.DialogResult = System.Windows.Forms.DialogResult.None;
            m_StopButton.Enabled = false;
            m_StopButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            m_StopButton.ForeColor = Color.SteelBlue;
            m_StopButton.HideImageWhenDisabled = false;
            m_StopButton.HorizontalImageOverlapWithText = 0;
            m_StopButton.Image = (System.Drawing.Image)resources.GetObject("m_StopButton.Image");
            m_StopButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_StopButton.InsideBorderMargin = 2;
            m_StopButton.Label = "Stop";
            m_StopButton.Location = new System.Drawing.Point(269, 668);
            m_StopButton.Margin = new System.Windows.Forms.Padding(1);
            m_StopButton.Name = "m_StopButton";
            m_StopButton.OrangeLook = false;
            m_StopButton.PressShift = 2;
            m_StopButton.Size = new System.Drawing.Size(80, 60);
            m_StopButton.TabIndex = 12;
            m_StopButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_StopButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            m_StopButton.Toggle = false;
            m_StopButton.UseButtonPressedBorderColour = true;
            m_StopButton.VerticalTextShift = 0;
            m_StopButton.Click += m_StopButton_Click;
            // 
            // m_StartButton
            // 
            m_StartButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_StartButton.BackColor = Color.Transparent;
            m_StartButton.BorderWidth = 2;
            m_StartButton.ButtonNormalBorderColour = Color.SteelBlue;
            m_StartButton.ButtonPressedBorderColour = Color.FromArgb(255, 170, 0);
            m_StartButton.Checked = false;
            m_StartButton.DialogResult = System.Windows.Forms.DialogResult.None;
            m_StartButton.Enabled = false;
            m_StartButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            m_StartButton.ForeColor = Color.SteelBlue;
            m_StartButton.HideImageWhenDisabled = false;
            m_StartButton.HorizontalImageOverlapWithText = 0;
            m_StartButton.Image = (System.Drawing.Image)resources.GetObject("m_StartButton.Image");
            m_StartButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_StartButton.InsideBorderMargin = 2;
            m_StartButton.Label = "Start";
            m_StartButton.Location = new System.Drawing.Point(176, 668);
            m_StartButton.Margin = new System.Windows.Forms.Padding(1);
            m_StartButton.Name = "m_StartButton";
            m_StartButton.OrangeLook = false;
            m_StartButton.PressShift = 2;
            m_StartButton.Size = new System.Drawing.Size(80, 60);
            m_StartButton.TabIndex = 11;
            m_StartButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_StartButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            m_StartButton.Toggle = false;
            m_StartButton.UseButtonPressedBorderColour = true;
            m_StartButton.VerticalTextShift = 0;
            m_StartButton.Click += m_StartButton_Click;
            // 
            // grpProgress
            // 
            grpProgress.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            grpProgress.BackColor = Color.Black;
            grpProgress.Controls.Add(m_ProgressIndicator);
            grpProgress.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            grpProgress.ForeColor = Color.SteelBlue;
            grpProgress.Location = new System.Drawing.Point(11, 610);
            grpProgress.Name = "grpProgress";
            grpProgress.Size = new System.Drawing.Size(683, 50);
            grpProgress.TabIndex = 10;
            grpProgress.TabStop = false;
            grpProgress.Text = "Progress";
            // 
            // m_ProgressIndicator
            // 
            m_ProgressIndicator.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_ProgressIndicator.BackColor = Color.Black;
            m_ProgressIndicator.BorderColor = Color.SteelBlue;
            m_ProgressIndicator.BorderEnabled = false;
            m_ProgressIndicator.Critical = false;
            m_ProgressIndicator.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_ProgressIndicator.ForeColor = Color.SteelBlue;
            m_ProgressIndicator.Location = new System.Drawing.Point(11, 16);
            m_ProgressIndicator.Margin = new System.Windows.Forms.Padding(0);
            m_ProgressIndicator.Name = "m_ProgressIndicator";
            m_ProgressIndicator.Overriden = false;
            m_ProgressIndicator.Padding = new System.Windows.Forms.Padding(3);
            m_ProgressIndicator.Percent = 0.0;
            m_ProgressIndicator.Size = new System.Drawing.Size(662, 25);
            m_ProgressIndicator.TabIndex = 0;
            // 
            // m_Plot
            // 
            m_Plot.LoadingBegin();
            m_Plot.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_Plot.Border.Margin = 2;
            m_Plot.Border.Style = Iocomp.Types.BorderStyleControl.None;
            m_Plot.ContextMenusEnabled = false;
            plotDataCursorXY1.Hint.Fill.Pen.Color = SystemColors.InfoText;
            plotDataCursorXY1.Name = "Data-Cursor 1";
            plotDataCursorXY1.TitleText = "Data-Cursor 1";
            plotDataCursorXY1.YAxisName = "PitchYAxis";
            m_Plot.DataCursors.Add(plotDataCursorXY1);
            plotDataView1.Name = "Data-View 1";
            plotDataView1.TitleText = "Data-View 1";
            m_Plot.DataViews.Add(plotDataView1);
            m_Plot.DefaultGridLineColor = Color.DimGray;
            m_Plot.Location = new System.Drawing.Point(11, 245);
            m_Plot.Name = "m_Plot";
            m_Plot.Size = new System.Drawing.Size(683, 363);
            m_Plot.TabIndex = 14;
            m_Plot.LoadingEnd();
            // 
            // m_StatusLabel
            // 
            m_StatusLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_StatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_StatusLabel.ForeColor = Color.SteelBlue;
            m_StatusLabel.Location = new System.Drawing.Point(12, 6);
            m_StatusLabel.Name = "m_StatusLabel";
            m_StatusLabel.Size = new System.Drawing.Size(680, 34);
            m_StatusLabel.TabIndex = 7;
            m_StatusLabel.Text = "Instructions here....|_yg-";
            // 
            // m_SecondReferenceGroupBox
            // 
            m_SecondReferenceGroupBox.BackColor = Color.Black;
            m_SecondReferenceGroupBox.Controls.Add(m_ReferenceHeading2NumericBox);
            m_SecondReferenceGroupBox.Controls.Add(m_ReferenceHeadingObsCount);
            m_SecondReferenceGroupBox.Controls.Add(elementHost3);
            m_SecondReferenceGroupBox.Controls.Add(label8);
            m_SecondReferenceGroupBox.Controls.Add(panel1);
            m_SecondReferenceGroupBox.Controls.Add(m_ReferenceHeading2Label);
            m_SecondReferenceGroupBox.Controls.Add(m_Reference2Description);
            m_SecondReferenceGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            m_SecondReferenceGroupBox.ForeColor = Color.SteelBlue;
            m_SecondReferenceGroupBox.Location = new System.Drawing.Point(473, 67);
            m_SecondReferenceGroupBox.Name = "m_SecondReferenceGroupBox";
            m_SecondReferenceGroupBox.Size = new System.Drawing.Size(219, 172);
            m_SecondReferenceGroupBox.TabIndex = 5;
            m_SecondReferenceGroupBox.TabStop = false;
            m_SecondReferenceGroupBox.Text = "Reference 2 ";
            // 
            // m_ReferenceHeading2NumericBox
            // 
            m_ReferenceHeading2NumericBox.AllowNegative = true;
            m_ReferenceHeading2NumericBox.BackColor = Color.Black;
            m_ReferenceHeading2NumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_ReferenceHeading2NumericBox.DecimalPlaces = ((uint)(2u));
            m_ReferenceHeading2NumericBox.FireUACChangeEventOnUpdate = false;
            m_ReferenceHeading2NumericBox.Font = new System.Drawing.Font("Arial", 12F);
            m_ReferenceHeading2NumericBox.ForeColor = Color.LightBlue;
            m_ReferenceHeading2NumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            m_ReferenceHeading2NumericBox.HighlightForeColor = Color.Black;
            m_ReferenceHeading2NumericBox.HighlightOnUserModify = true;
            m_ReferenceHeading2NumericBox.Increment = 1.0;
            m_ReferenceHeading2NumericBox.InvalidValue = "";
            m_ReferenceHeading2NumericBox.Location = new System.Drawing.Point(144, 110);
            m_ReferenceHeading2NumericBox.Margin = new System.Windows.Forms.Padding(5);
            m_ReferenceHeading2NumericBox.MaxValue = 1.7976931348623157E+308;
            m_ReferenceHeading2NumericBox.MinValue = -1.7976931348623157E+308;
            m_ReferenceHeading2NumericBox.Name = "m_ReferenceHeading2NumericBox";
            m_ReferenceHeading2NumericBox.ReadOnly = true;
            m_ReferenceHeading2NumericBox.Size = new System.Drawing.Size(60, 26);
            m_ReferenceHeading2NumericBox.TabIndex = 10;
            m_ReferenceHeading2NumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            m_ReferenceHeading2NumericBox.UnitType = Ixmebex.UIControls.UnitType.None;
            m_ReferenceHeading2NumericBox.UnitValue = Ixmebex.UIControls.UnitValue.None;
            m_ReferenceHeading2NumericBox.UserModified = false;
            m_ReferenceHeading2NumericBox.Valid = false;
            m_ReferenceHeading2NumericBox.Value = double.NaN;
            m_ReferenceHeading2NumericBox.WordWrap = false;
            // 
            // m_ReferenceHeadingObsCount
            // 
            m_ReferenceHeadingObsCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_ReferenceHeadingObsCount.ForeColor = Color.SteelBlue;
            m_ReferenceHeadingObsCount.Location = new System.Drawing.Point(156, 147);
            m_ReferenceHeadingObsCount.Name = "m_ReferenceHeadingObsCount";
            m_ReferenceHeadingObsCount.Size = new System.Drawing.Size(43, 13);
            m_ReferenceHeadingObsCount.TabIndex = 9;
            m_ReferenceHeadingObsCount.Text = "0";
            m_ReferenceHeadingObsCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // elementHost3
            // 
            elementHost3.Location = new System.Drawing.Point(14, 62);
            elementHost3.Name = "elementHost3";
            elementHost3.Size = new System.Drawing.Size(156, 26);
            elementHost3.TabIndex = 53;
            elementHost3.Text = "elementHost1";
            elementHost3.Child = m_ReferenceHeadingComboBox;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label8.ForeColor = Color.SteelBlue;
            label8.Location = new System.Drawing.Point(11, 147);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(139, 15);
            label8.TabIndex = 8;
            label8.Text = "Number of Observations";
            // 
            // panel1
            // 
            panel1.BackColor = Color.DodgerBlue;
            panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panel1.Location = new System.Drawing.Point(176, 61);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(28, 28);
            panel1.TabIndex = 3;
            // 
            // m_ReferenceHeading2Label
            // 
            m_ReferenceHeading2Label.AutoSize = true;
            m_ReferenceHeading2Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_ReferenceHeading2Label.ForeColor = Color.SteelBlue;
            m_ReferenceHeading2Label.Location = new System.Drawing.Point(147, 92);
            m_ReferenceHeading2Label.Name = "m_ReferenceHeading2Label";
            m_ReferenceHeading2Label.Size = new System.Drawing.Size(54, 15);
            m_ReferenceHeading2Label.TabIndex = 5;
            m_ReferenceHeading2Label.Text = "Heading";
            // 
            // m_Reference2Description
            // 
            m_Reference2Description.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_Reference2Description.ForeColor = Color.SteelBlue;
            m_Reference2Description.Location = new System.Drawing.Point(11, 25);
            m_Reference2Description.Name = "m_Reference2Description";
            m_Reference2Description.Size = new System.Drawing.Size(193, 30);
            m_Reference2Description.TabIndex = 7;
            m_Reference2Description.Text = "Heading Only";
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.ForeColor = Color.SteelBlue;
            label1.Location = new System.Drawing.Point(13, 670);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(105, 15);
            label1.TabIndex = 8;
            label1.Text = "Calibration Period";
            // 
            // m_PreviewButton
            // 
            m_PreviewButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_PreviewButton.BackColor = Color.Transparent;
            m_PreviewButton.BorderWidth = 2;
            m_PreviewButton.ButtonNormalBorderColour = Color.SteelBlue;
            m_PreviewButton.ButtonPressedBorderColour = Color.FromArgb(255, 170, 0);
            m_PreviewButton.Checked = false;
            m_PreviewButton.DialogResult = System.Windows.Forms.DialogResult.None;
            m_PreviewButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            m_PreviewButton.ForeColor = Color.SteelBlue;
            m_PreviewButton.HideImageWhenDisabled = false;
            m_PreviewButton.HorizontalImageOverlapWithText = 1;
            m_PreviewButton.Image = (System.Drawing.Image)resources.GetObject("m_PreviewButton.Image");
            m_PreviewButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_PreviewButton.InsideBorderMargin = 2;
            m_PreviewButton.Label = "Preview";
            m_PreviewButton.Location = new System.Drawing.Point(362, 668);
            m_PreviewButton.Margin = new System.Windows.Forms.Padding(1);
            m_PreviewButton.Name = "m_PreviewButton";
            m_PreviewButton.OrangeLook = false;
            m_PreviewButton.PressShift = 2;
            m_PreviewButton.Size = new System.Drawing.Size(80, 60);
            m_PreviewButton.TabIndex = 12;
            m_PreviewButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_PreviewButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            m_PreviewButton.Toggle = false;
            m_PreviewButton.UseButtonPressedBorderColour = true;
            m_PreviewButton.VerticalTextShift = 0;
            m_PreviewButton.Click += m_PreviewButton_Click;
            // 
            // m_ArrowControl
            // 
            m_ArrowControl.ForeColor = Color.Lime;
            m_ArrowControl.Location = new System.Drawing.Point(2, 40);
            m_ArrowControl.MarkerPosition = System.Drawing.ContentAlignment.TopLeft;
            m_ArrowControl.Name = "m_ArrowControl";
            m_ArrowControl.Size = new System.Drawing.Size(701, 23);
            m_ArrowControl.TabIndex = 15;
            // 
            // elementHost4
            // 
            elementHost4.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            elementHost4.Location = new System.Drawing.Point(17, 688);
            elementHost4.Name = "elementHost4";
            elementHost4.Size = new System.Drawing.Size(118, 26);
            elementHost4.TabIndex = 53;
            elementHost4.Text = "elementHost1";
            elementHost4.ChildChanged += elementHost1_ChildChanged;
            elementHost4.Child = m_CalibrationPeriodComboBox;
            // 
            // PRHtoPRHCalibrationForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(707, 732);
            Controls.Add(elementHost4);
            Controls.Add(m_ArrowControl);
            Controls.Add(m_StatusLabel);
            Controls.Add(m_Plot);
            Controls.Add(label1);
            Controls.Add(grpProgress);
            Controls.Add(m_StartButton);
            Controls.Add(groupBox2);
            Controls.Add(m_PreviewButton);
            Controls.Add(m_StopButton);
            Controls.Add(groupBox1);
            Controls.Add(m_SecondReferenceGroupBox);
            Location = new System.Drawing.Point(0, 0);
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(723, 770);
            Name = "PRHtoPRHCalibrationForm";
            Text = "Attitude and Heading Calibration";
            Load += PRHtoPRHCalibrationForm_Load;
            Controls.SetChildIndex(m_SecondReferenceGroupBox, 0);
            Controls.SetChildIndex(groupBox1, 0);
            Controls.SetChildIndex(m_StopButton, 0);
            Controls.SetChildIndex(m_PreviewButton, 0);
            Controls.SetChildIndex(groupBox2, 0);
            Controls.SetChildIndex(m_StartButton, 0);
            Controls.SetChildIndex(grpProgress, 0);
            Controls.SetChildIndex(label1, 0);
            Controls.SetChildIndex(m_Plot, 0);
            Controls.SetChildIndex(m_StatusLabel, 0);
            Controls.SetChildIndex(m_ArrowControl, 0);
            Controls.SetChildIndex(elementHost4, 0);
            Controls.SetChildIndex(m_PrintButton, 0);
            Controls.SetChildIndex(m_CloseButton, 0);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            grpProgress.ResumeLayout(false);
            m_SecondReferenceGroupBox.ResumeLayout(false);
            m_SecondReferenceGroupBox.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Ixmebex.UIControls.StandardGroupBox groupBox1;
        private System.Windows.Forms.Label m_ReferencePitchRollHeadingObsCount;
        private System.Windows.Forms.Label lblVesselObservations1;
        private System.Windows.Forms.Panel pnlShipColour1;
        private System.Windows.Forms.Label m_ReferenceRoll1Label;
        private System.Windows.Forms.Label m_ReferencePitch1Label;
        private System.Windows.Forms.Label m_Reference1Description;
        private System.Windows.Forms.Panel pnlShipColour2;
        private Ixmebex.UIControls.NumericBox m_ReferencePitch1NumericBox;
        private Ixmebex.UIControls.NumericBox m_ReferenceRoll1NumericBox;
        private Ixmebex.UIControls.NumericBox m_ReferenceHeading1NumericBox;
        private System.Windows.Forms.Label m_ReferenceHeading1Label;
        private Ixmebex.UIControls.StandardGroupBox groupBox2;
        private Ixmebex.UIControls.NumericBox m_CalibratingPitchNumericBox;
        private Ixmebex.UIControls.NumericBox m_CalibratingRollNumericBox;
        private Ixmebex.UIControls.NumericBox m_CalibratingHeadingNumericBox;
        private System.Windows.Forms.Label m_CalibratingPitchRollHeadingObsCount;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label m_CalibratingHeadingLabel;
        private System.Windows.Forms.Label m_CalibratingRollLabel;
        private System.Windows.Forms.Label m_CalibratingPitchLabel;
        private Ixmebex.UIControls.StandardButton m_StopButton;
        private Ixmebex.UIControls.StandardButton m_StartButton;
        private Ixmebex.UIControls.StandardGroupBox grpProgress;
        private Ixmebex.UIControls.ProgressIndicator m_ProgressIndicator;
        private Iocomp.Instrumentation.Plotting.Plot m_Plot;
        private System.Windows.Forms.Label m_StatusLabel;
        private Ixmebex.UIControls.StandardGroupBox m_SecondReferenceGroupBox;
        private Ixmebex.UIControls.NumericBox m_ReferenceHeading2NumericBox;
        private System.Windows.Forms.Label m_ReferenceHeadingObsCount;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label m_ReferenceHeading2Label;
        private System.Windows.Forms.Label m_Reference2Description;
        private System.Windows.Forms.Label m_CalibratingDescription;
        private Arrow m_ArrowControl;
        private System.Windows.Forms.Label label1;
        private Ixmebex.UIControls.StandardButton m_PreviewButton;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_ReferencePitchRollHeadingComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_CalibratingPitchRollHeadingComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost3;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_ReferenceHeadingComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost4;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_CalibrationPeriodComboBox;
    }
}
