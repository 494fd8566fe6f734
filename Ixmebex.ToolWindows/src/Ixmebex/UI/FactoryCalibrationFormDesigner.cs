/*
 * Declares the form's controls and lays them out. The layout has two matching data-set panels,
 * each with read-only pitch and roll boxes for raw, mean, deviation and spread plus an observation
 * counter, along with the transceiver combo, a progress bar and the Start, Stop and Calculate
 * buttons. Combo selection, the three button clicks and Load are wired to handlers in the other
 * part of the class.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Ixmebex.UIControls;

namespace Ixmebex.UI
{
	public partial class FactoryCalibrationForm : PrintableForm
	{
        /// <summary>
        /// Used to re-post calibration callbacks onto the UI thread; note that its second parameter
        /// is a List&lt;EventArgs&gt;.
        /// </summary>
        private delegate void ReceiveCalibrationEvent_UIDelegate(object sender, System.Collections.Generic.List<EventArgs> e);

        private StandardGroupBox grpDataSet1;
		private Label lblRawValue1;
        private TextBox txtSpreadRoll1;
        private TextBox txtSpreadPitch1;
        private TextBox txtSDRoll1;
        private TextBox txtSDPitch1;
        private TextBox txtMeanRoll1;
        private TextBox txtMeanPitch1;
        private TextBox txtRawRoll1;
        private TextBox txtRawPitch1;
        private Label lblSpread1;
        private Label lblSD1;
        private Label lblMeanValue1;
        private StandardGroupBox grpDataSet2;
        private TextBox txtSpreadRoll2;
        private TextBox txtSpreadPitch2;
        private TextBox txtSDRoll2;
        private TextBox txtSDPitch2;
        private TextBox txtMeanRoll2;
        private TextBox txtMeanPitch2;
        private TextBox txtRawRoll2;
        private TextBox txtRawPitch2;
        private Label lblSpread2;
        private Label lblSD2;
        private Label lblMeanValue2;
        private Label lblRawValue2;
        private Label lblTransceiver;
        private TransceiversComboControl m_TransceiversCombo;
        private StandardGroupBox grpProgress;
        private ProgressIndicator m_ProgressIndicator;
        private Label lblDS1Roll;
        private Label lblDS1Pitch;
        private Label lblDS2Roll;
        private Label lblDS2Pitch;
        private Label lblDS1ObservationsCount;
        private Label lblDS1Observations;
        private Label lblDS2ObservationsCount;
        private Label lblDS2Observations;
        private StandardButton sbStart;
        private StandardButton sbStop;
        private StandardButton sbCalculate;

        #region Windows Form Designer Code

		/// <summary>
		/// Called from the constructor. Start, Stop and Calculate begin disabled, and Reset on Load
		/// sets Start according to the selection.
		/// </summary>
		private void InitializeComponent()
		{
            this.grpDataSet1 = new Ixmebex.UIControls.StandardGroupBox();
            this.lblDS1ObservationsCount = new System.Windows.Forms.Label();
            this.lblDS1Observations = new System.Windows.Forms.Label();
            this.lblDS1Roll = new System.Windows.Forms.Label();
            this.lblDS1Pitch = new System.Windows.Forms.Label();
            this.txtSpreadRoll1 = new System.Windows.Forms.TextBox();
            this.txtSpreadPitch1 = new System.Windows.Forms.TextBox();
            this.txtSDRoll1 = new System.Windows.Forms.TextBox();
            this.txtSDPitch1 = new System.Windows.Forms.TextBox();
            this.txtMeanRoll1 = new System.Windows.Forms.TextBox();
            this.txtMeanPitch1 = new System.Windows.Forms.TextBox();
            this.txtRawRoll1 = new System.Windows.Forms.TextBox();
            this.txtRawPitch1 = new System.Windows.Forms.TextBox();
            this.lblSpread1 = new System.Windows.Forms.Label();
            this.lblSD1 = new System.Windows.Forms.Label();
            this.lblMeanValue1 = new System.Windows.Forms.Label();
            this.lblRawValue1 = new System.Windows.Forms.Label();
            this.grpDataSet2 = new Ixmebex.UIControls.StandardGroupBox();
            this.lblDS2ObservationsCount = new System.Windows.Forms.Label();
            this.lblDS2Observations = new System.Windows.Forms.Label();
            this.lblDS2Roll = new System.Windows.Forms.Label();
            this.lblDS2Pitch = new System.Windows.Forms.Label();
            this.txtSpreadRoll2 = new System.Windows.Forms.TextBox();
            this.txtSpreadPitch2 = new System.Windows.Forms.TextBox();
            this.txtSDRoll2 = new System.Windows.Forms.TextBox();
            this.txtSDPitch2 = new System.Windows.Forms.TextBox();
            this.txtMeanRoll2 = new System.Windows.Forms.TextBox();
            this.txtMeanPitch2 = new System.Windows.Forms.TextBox();
            this.txtRawRoll2 = new System.Windows.Forms.TextBox();
            this.txtRawPitch2 = new System.Windows.Forms.TextBox();
            this.lblSpread2 = new System.Windows.Forms.Label();
            this.lblSD2 = new System.Windows.Forms.Label();
            this.lblMeanValue2 = new System.Windows.Forms.Label();
            this.lblRawValue2 = new System.Windows.Forms.Label();
            this.lblTransceiver = new System.Windows.Forms.Label();
            this.m_TransceiversCombo = new Ixmebex.UIControls.TransceiversComboControl();
            this.grpProgress = new Ixmebex.UIControls.StandardGroupBox();
            this.m_ProgressIndicator = new Ixmebex.UIControls.ProgressIndicator();
            this.sbStart = new Ixmebex.UIControls.StandardButton();
            this.sbStop = new Ixmebex.UIControls.StandardButton();
            this.sbCalculate = new Ixmebex.UIControls.StandardButton();
            this.grpDataSet1.SuspendLayout();
            this.grpDataSet2.SuspendLayout();
            this.grpProgress.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_PrintButton
            // 
            this.m_PrintButton.Location = new System.Drawing.Point(369, 333);
            this.m_PrintButton.TabIndex = 6;
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Location = new System.Drawing.Point(451, 333);
            this.m_CloseButton.TabIndex = 7;
            // 
            // grpDataSet1
            // 
            this.grpDataSet1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.grpDataSet1.BackColor = System.Drawing.Color.Black;
            this.grpDataSet1.Controls.Add(this.lblDS1ObservationsCount);
            this.grpDataSet1.Controls.Add(this.lblDS1Observations);
            this.grpDataSet1.Controls.Add(this.lblDS1Roll);
            this.grpDataSet1.Controls.Add(this.lblDS1Pitch);
            this.grpDataSet1.Controls.Add(this.txtSpreadRoll1);
            this.grpDataSet1.Controls.Add(this.txtSpreadPitch1);
            this.grpDataSet1.Controls.Add(this.txtSDRoll1);
            this.grpDataSet1.Controls.Add(this.txtSDPitch1);
            this.grpDataSet1.Controls.Add(this.txtMeanRoll1);
            this.grpDataSet1.Controls.Add(this.txtMeanPitch1);
            this.grpDataSet1.Controls.Add(this.txtRawRoll1);
            this.grpDataSet1.Controls.Add(this.txtRawPitch1);
            this.grpDataSet1.Controls.Add(this.lblSpread1);
            this.grpDataSet1.Controls.Add(this.lblSD1);
            this.grpDataSet1.Controls.Add(this.lblMeanValue1);
            this.grpDataSet1.Controls.Add(this.lblRawValue1);
            this.grpDataSet1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.grpDataSet1.ForeColor = System.Drawing.Color.SteelBlue;
            this.grpDataSet1.Location = new System.Drawing.Point(12, 55);
            this.grpDataSet1.Name = "grpDataSet1";
            this.grpDataSet1.Size = new System.Drawing.Size(251, 215);
            this.grpDataSet1.TabIndex = 2;
            this.grpDataSet1.TabStop = false;
            this.grpDataSet1.Text = "Data Set 1";
            // 
            // lblDS1ObservationsCount
            // 
            this.lblDS1ObservationsCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblDS1ObservationsCount.Location = new System.Drawing.Point(202, 185);
            this.lblDS1ObservationsCount.Name = "lblDS1ObservationsCount";
            this.lblDS1ObservationsCount.Size = new System.Drawing.Size(35, 13);
            this.lblDS1ObservationsCount.TabIndex = 15;
            this.lblDS1ObservationsCount.Text = "0";
            this.lblDS1ObservationsCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblDS1Observations
            // 
            this.lblDS1Observations.AutoSize = true;
            this.lblDS1Observations.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblDS1Observations.Location = new System.Drawing.Point(24, 185);
            this.lblDS1Observations.Name = "lblDS1Observations";
            this.lblDS1Observations.Size = new System.Drawing.Size(192, 15);
            this.lblDS1Observations.TabIndex = 14;
            this.lblDS1Observations.Text = "Number of observations recorded:";
            // 
            // lblDS1Roll
            // 
            this.lblDS1Roll.AutoSize = true;
            this.lblDS1Roll.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblDS1Roll.Location = new System.Drawing.Point(194, 24);
            this.lblDS1Roll.Name = "lblDS1Roll";
            this.lblDS1Roll.Size = new System.Drawing.Size(29, 15);
            this.lblDS1Roll.TabIndex = 13;
            this.lblDS1Roll.Text = "Roll";
            // 
            // lblDS1Pitch
            // 
            this.lblDS1Pitch.AutoSize = true;
            this.lblDS1Pitch.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblDS1Pitch.Location = new System.Drawing.Point(114, 24);
            this.lblDS1Pitch.Name = "lblDS1Pitch";
            this.lblDS1Pitch.Size = new System.Drawing.Size(34, 15);
            this.lblDS1Pitch.TabIndex = 12;
            this.lblDS1Pitch.Text = "Pitch";
            // 
            // txtSpreadRoll1
            // 
            this.txtSpreadRoll1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSpreadRoll1.Location = new System.Drawing.Point(177, 153);
            this.txtSpreadRoll1.Name = "txtSpreadRoll1";
            this.txtSpreadRoll1.ReadOnly = true;
            this.txtSpreadRoll1.Size = new System.Drawing.Size(60, 21);
            this.txtSpreadRoll1.TabIndex = 7;
            this.txtSpreadRoll1.Text = "0";
            // 
            // txtSpreadPitch1
            // 
            this.txtSpreadPitch1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSpreadPitch1.Location = new System.Drawing.Point(101, 153);
            this.txtSpreadPitch1.Name = "txtSpreadPitch1";
            this.txtSpreadPitch1.ReadOnly = true;
            this.txtSpreadPitch1.Size = new System.Drawing.Size(60, 21);
            this.txtSpreadPitch1.TabIndex = 3;
            this.txtSpreadPitch1.Text = "0";
            // 
            // txtSDRoll1
            // 
            this.txtSDRoll1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSDRoll1.Location = new System.Drawing.Point(177, 119);
            this.txtSDRoll1.Name = "txtSDRoll1";
            this.txtSDRoll1.ReadOnly = true;
            this.txtSDRoll1.Size = new System.Drawing.Size(60, 21);
            this.txtSDRoll1.TabIndex = 6;
            this.txtSDRoll1.Text = "0";
            // 
            // txtSDPitch1
            // 
            this.txtSDPitch1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSDPitch1.Location = new System.Drawing.Point(101, 119);
            this.txtSDPitch1.Name = "txtSDPitch1";
            this.txtSDPitch1.ReadOnly = true;
            this.txtSDPitch1.Size = new System.Drawing.Size(60, 21);
            this.txtSDPitch1.TabIndex = 2;
            this.txtSDPitch1.Text = "0";
            // 
            // txtMeanRoll1
            // 
            this.txtMeanRoll1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtMeanRoll1.Location = new System.Drawing.Point(177, 85);
            this.txtMeanRoll1.Name = "txtMeanRoll1";
            this.txtMeanRoll1.ReadOnly = true;
            this.txtMeanRoll1.Size = new System.Drawing.Size(60, 21);
            this.txtMeanRoll1.TabIndex = 5;
            this.txtMeanRoll1.Text = "0";
            // 
            // txtMeanPitch1
            // 
            this.txtMeanPitch1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtMeanPitch1.Location = new System.Drawing.Point(101, 85);
            this.txtMeanPitch1.Name = "txtMeanPitch1";
            this.txtMeanPitch1.ReadOnly = true;
            this.txtMeanPitch1.Size = new System.Drawing.Size(60, 21);
            this.txtMeanPitch1.TabIndex = 1;
            this.txtMeanPitch1.Text = "0";
            // 
            // txtRawRoll1
            // 
            this.txtRawRoll1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRawRoll1.Location = new System.Drawing.Point(177, 47);
            this.txtRawRoll1.Name = "txtRawRoll1";
            this.txtRawRoll1.ReadOnly = true;
            this.txtRawRoll1.Size = new System.Drawing.Size(60, 21);
            this.txtRawRoll1.TabIndex = 4;
            this.txtRawRoll1.Text = "0";
            // 
            // txtRawPitch1
            // 
            this.txtRawPitch1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRawPitch1.Location = new System.Drawing.Point(101, 47);
            this.txtRawPitch1.Name = "txtRawPitch1";
            this.txtRawPitch1.ReadOnly = true;
            this.txtRawPitch1.Size = new System.Drawing.Size(60, 21);
            this.txtRawPitch1.TabIndex = 0;
            this.txtRawPitch1.Text = "0";
            // 
            // lblSpread1
            // 
            this.lblSpread1.AutoSize = true;
            this.lblSpread1.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblSpread1.Location = new System.Drawing.Point(24, 156);
            this.lblSpread1.Name = "lblSpread1";
            this.lblSpread1.Size = new System.Drawing.Size(50, 15);
            this.lblSpread1.TabIndex = 3;
            this.lblSpread1.Text = "Spread:";
            // 
            // lblSD1
            // 
            this.lblSD1.AutoSize = true;
            this.lblSD1.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblSD1.Location = new System.Drawing.Point(24, 122);
            this.lblSD1.Name = "lblSD1";
            this.lblSD1.Size = new System.Drawing.Size(27, 15);
            this.lblSD1.TabIndex = 2;
            this.lblSD1.Text = "SD:";
            // 
            // lblMeanValue1
            // 
            this.lblMeanValue1.AutoSize = true;
            this.lblMeanValue1.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblMeanValue1.Location = new System.Drawing.Point(24, 88);
            this.lblMeanValue1.Name = "lblMeanValue1";
            this.lblMeanValue1.Size = new System.Drawing.Size(74, 15);
            this.lblMeanValue1.TabIndex = 1;
            this.lblMeanValue1.Text = "Mean value:";
            // 
            // lblRawValue1
            // 
            this.lblRawValue1.AutoSize = true;
            this.lblRawValue1.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblRawValue1.Location = new System.Drawing.Point(24, 51);
            this.lblRawValue1.Name = "lblRawValue1";
            this.lblRawValue1.Size = new System.Drawing.Size(67, 15);
            this.lblRawValue1.TabIndex = 0;
            this.lblRawValue1.Text = "Raw value:";
            // 
            // grpDataSet2
            // 
            this.grpDataSet2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.grpDataSet2.BackColor = System.Drawing.Color.Black;
            this.grpDataSet2.Controls.Add(this.lblDS2ObservationsCount);
            this.grpDataSet2.Controls.Add(this.lblDS2Observations);
            this.grpDataSet2.Controls.Add(this.lblDS2Roll);
            this.grpDataSet2.Controls.Add(this.lblDS2Pitch);
            this.grpDataSet2.Controls.Add(this.txtSpreadRoll2);
            this.grpDataSet2.Controls.Add(this.txtSpreadPitch2);
            this.grpDataSet2.Controls.Add(this.txtSDRoll2);
            this.grpDataSet2.Controls.Add(this.txtSDPitch2);
            this.grpDataSet2.Controls.Add(this.txtMeanRoll2);
            this.grpDataSet2.Controls.Add(this.txtMeanPitch2);
            this.grpDataSet2.Controls.Add(this.txtRawRoll2);
            this.grpDataSet2.Controls.Add(this.txtRawPitch2);
            this.grpDataSet2.Controls.Add(this.lblSpread2);
            this.grpDataSet2.Controls.Add(this.lblSD2);
            this.grpDataSet2.Controls.Add(this.lblMeanValue2);
            this.grpDataSet2.Controls.Add(this.lblRawValue2);
            this.grpDataSet2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.grpDataSet2.ForeColor = System.Drawing.Color.SteelBlue;
            this.grpDataSet2.Location = new System.Drawing.Point(278, 55);
            this.grpDataSet2.Name = "grpDataSet2";
            this.grpDataSet2.Size = new System.Drawing.Size(251, 215);
            this.grpDataSet2.TabIndex = 3;
            this.grpDataSet2.TabStop = false;
            this.grpDataSet2.Text = "Data Set 2";
            // 
            // lblDS2ObservationsCount
            // 
            this.lblDS2ObservationsCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblDS2ObservationsCount.Location = new System.Drawing.Point(203, 185);
            this.lblDS2ObservationsCount.Name = "lblDS2ObservationsCount";
            this.lblDS2ObservationsCount.Size = new System.Drawing.Size(35, 13);
            this.lblDS2ObservationsCount.TabIndex = 17;
            this.lblDS2ObservationsCount.Text = "0";
            this.lblDS2ObservationsCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblDS2Observations
            // 
            this.lblDS2Observations.AutoSize = true;
            this.lblDS2Observations.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblDS2Observations.Location = new System.Drawing.Point(25, 185);
            this.lblDS2Observations.Name = "lblDS2Observations";
            this.lblDS2Observations.Size = new System.Drawing.Size(192, 15);
            this.lblDS2Observations.TabIndex = 16;
            this.lblDS2Observations.Text = "Number of observations recorded:";
            // 
            // lblDS2Roll
            // 
            this.lblDS2Roll.AutoSize = true;
            this.lblDS2Roll.Location = new System.Drawing.Point(192, 24);
            this.lblDS2Roll.Name = "lblDS2Roll";
            this.lblDS2Roll.Size = new System.Drawing.Size(29, 15);
            this.lblDS2Roll.TabIndex = 15;
            this.lblDS2Roll.Text = "Roll";
            // 
            // lblDS2Pitch
            // 
            this.lblDS2Pitch.AutoSize = true;
            this.lblDS2Pitch.Location = new System.Drawing.Point(112, 24);
            this.lblDS2Pitch.Name = "lblDS2Pitch";
            this.lblDS2Pitch.Size = new System.Drawing.Size(34, 15);
            this.lblDS2Pitch.TabIndex = 14;
            this.lblDS2Pitch.Text = "Pitch";
            // 
            // txtSpreadRoll2
            // 
            this.txtSpreadRoll2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSpreadRoll2.Location = new System.Drawing.Point(178, 153);
            this.txtSpreadRoll2.Name = "txtSpreadRoll2";
            this.txtSpreadRoll2.ReadOnly = true;
            this.txtSpreadRoll2.Size = new System.Drawing.Size(60, 21);
            this.txtSpreadRoll2.TabIndex = 7;
            this.txtSpreadRoll2.Text = "0";
            // 
            // txtSpreadPitch2
            // 
            this.txtSpreadPitch2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSpreadPitch2.Location = new System.Drawing.Point(102, 153);
            this.txtSpreadPitch2.Name = "txtSpreadPitch2";
            this.txtSpreadPitch2.ReadOnly = true;
            this.txtSpreadPitch2.Size = new System.Drawing.Size(60, 21);
            this.txtSpreadPitch2.TabIndex = 3;
            this.txtSpreadPitch2.Text = "0";
            // 
            // txtSDRoll2
            // 
            this.txtSDRoll2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSDRoll2.Location = new System.Drawing.Point(178, 119);
            this.txtSDRoll2.Name = "txtSDRoll2";
            this.txtSDRoll2.ReadOnly = true;
            this.txtSDRoll2.Size = new System.Drawing.Size(60, 21);
            this.txtSDRoll2.TabIndex = 6;
            this.txtSDRoll2.Text = "0";
            // 
            // txtSDPitch2
            // 
            this.txtSDPitch2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSDPitch2.Location = new System.Drawing.Point(102, 119);
            this.txtSDPitch2.Name = "txtSDPitch2";
            this.txtSDPitch2.ReadOnly = true;
            this.txtSDPitch2.Size = new System.Drawing.Size(60, 21);
            this.txtSDPitch2.TabIndex = 2;
            this.txtSDPitch2.Text = "0";
            // 
            // txtMeanRoll2
            // 
            this.txtMeanRoll2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtMeanRoll2.Location = new System.Drawing.Point(178, 85);
            this.txtMeanRoll2.Name = "txtMeanRoll2";
            this.txtMeanRoll2.ReadOnly = true;
            this.txtMeanRoll2.Size = new System.Drawing.Size(60, 21);
            this.txtMeanRoll2.TabIndex = 5;
            this.txtMeanRoll2.Text = "0";
            // 
            // txtMeanPitch2
            // 
            this.txtMeanPitch2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtMeanPitch2.Location = new System.Drawing.Point(102, 85);
            this.txtMeanPitch2.Name = "txtMeanPitch2";
            this.txtMeanPitch2.ReadOnly = true;
            this.txtMeanPitch2.Size = new System.Drawing.Size(60, 21);
            this.txtMeanPitch2.TabIndex = 1;
            this.txtMeanPitch2.Text = "0";
            // 
            // txtRawRoll2
            // 
            this.txtRawRoll2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRawRoll2.Location = new System.Drawing.Point(178, 47);
            this.txtRawRoll2.Name = "txtRawRoll2";
            this.txtRawRoll2.ReadOnly = true;
            this.txtRawRoll2.Size = new System.Drawing.Size(60, 21);
            this.txtRawRoll2.TabIndex = 4;
            this.txtRawRoll2.Text = "0";
            // 
            // txtRawPitch2
            // 
            this.txtRawPitch2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRawPitch2.Location = new System.Drawing.Point(102, 47);
            this.txtRawPitch2.Name = "txtRawPitch2";
            this.txtRawPitch2.ReadOnly = true;
            this.txtRawPitch2.Size = new System.Drawing.Size(60, 21);
            this.txtRawPitch2.TabIndex = 0;
            this.txtRawPitch2.Text = "0";
            // 
            // lblSpread2
            // 
            this.lblSpread2.AutoSize = true;
            this.lblSpread2.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblSpread2.Location = new System.Drawing.Point(25, 156);
            this.lblSpread2.Name = "lblSpread2";
            this.lblSpread2.Size = new System.Drawing.Size(50, 15);
            this.lblSpread2.TabIndex = 3;
            this.lblSpread2.Text = "Spread:";
            // 
            // lblSD2
            // 
            this.lblSD2.AutoSize = true;
            this.lblSD2.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblSD2.Location = new System.Drawing.Point(25, 122);
            this.lblSD2.Name = "lblSD2";
            this.lblSD2.Size = new System.Drawing.Size(27, 15);
            this.lblSD2.TabIndex = 2;
            this.lblSD2.Text = "SD:";
            // 
            // lblMeanValue2
            // 
            this.lblMeanValue2.AutoSize = true;
            this.lblMeanValue2.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblMeanValue2.Location = new System.Drawing.Point(25, 88);
            this.lblMeanValue2.Name = "lblMeanValue2";
            this.lblMeanValue2.Size = new System.Drawing.Size(74, 15);
            this.lblMeanValue2.TabIndex = 1;
            this.lblMeanValue2.Text = "Mean value:";
            // 
            // lblRawValue2
            // 
            this.lblRawValue2.AutoSize = true;
            this.lblRawValue2.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblRawValue2.Location = new System.Drawing.Point(25, 51);
            this.lblRawValue2.Name = "lblRawValue2";
            this.lblRawValue2.Size = new System.Drawing.Size(67, 15);
            this.lblRawValue2.TabIndex = 0;
            this.lblRawValue2.Text = "Raw value:";
            // 
            // lblTransceiver
            // 
            this.lblTransceiver.AutoSize = true;
            this.lblTransceiver.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblTransceiver.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblTransceiver.Location = new System.Drawing.Point(14, 18);
            this.lblTransceiver.Name = "lblTransceiver";
            this.lblTransceiver.Size = new System.Drawing.Size(70, 15);
            this.lblTransceiver.TabIndex = 1;
            this.lblTransceiver.Text = "Transceiver";
            // 
            // m_TransceiversCombo
            // 
            this.m_TransceiversCombo.Location = new System.Drawing.Point(93, 12);
            this.m_TransceiversCombo.Name = "m_TransceiversCombo";
            this.m_TransceiversCombo.Size = new System.Drawing.Size(201, 28);
            this.m_TransceiversCombo.TabIndex = 0;
            this.m_TransceiversCombo.SelectedIndexChanged += new System.EventHandler(this.cmbTransceivers_SelectedIndexChanged);
            // 
            // grpProgress
            // 
            this.grpProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpProgress.BackColor = System.Drawing.Color.Black;
            this.grpProgress.Controls.Add(this.m_ProgressIndicator);
            this.grpProgress.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.grpProgress.ForeColor = System.Drawing.Color.SteelBlue;
            this.grpProgress.Location = new System.Drawing.Point(12, 276);
            this.grpProgress.Name = "grpProgress";
            this.grpProgress.Size = new System.Drawing.Size(517, 50);
            this.grpProgress.TabIndex = 2;
            this.grpProgress.TabStop = false;
            this.grpProgress.Text = "Progress";
            // 
            // m_ProgressIndicator
            // 
            this.m_ProgressIndicator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ProgressIndicator.BackColor = System.Drawing.Color.Black;
            this.m_ProgressIndicator.BorderColor = System.Drawing.Color.SteelBlue;
            this.m_ProgressIndicator.BorderEnabled = false;
            this.m_ProgressIndicator.Critical = false;
            this.m_ProgressIndicator.Enabled = false;
            this.m_ProgressIndicator.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ProgressIndicator.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ProgressIndicator.Location = new System.Drawing.Point(10, 16);
            this.m_ProgressIndicator.Margin = new System.Windows.Forms.Padding(0);
            this.m_ProgressIndicator.Name = "m_ProgressIndicator";
            this.m_ProgressIndicator.Overriden = false;
            this.m_ProgressIndicator.Padding = new System.Windows.Forms.Padding(3);
            this.m_ProgressIndicator.Percent = 0;
            this.m_ProgressIndicator.Size = new System.Drawing.Size(497, 26);
            this.m_ProgressIndicator.TabIndex = 2;
            // 
            // sbStart
            // 
            this.sbStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.sbStart.BackColor = System.Drawing.Color.Transparent;
            this.sbStart.BorderWidth = 2;
            this.sbStart.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.sbStart.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.sbStart.Checked = false;
            this.sbStart.DialogResult = System.Windows.Forms.DialogResult.None;
            this.sbStart.Enabled = false;
            this.sbStart.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.sbStart.ForeColor = System.Drawing.Color.SteelBlue;
            this.sbStart.HideImageWhenDisabled = false;
            this.sbStart.HorizontalImageOverlapWithText = 0;
            this.sbStart.Image = null;
            this.sbStart.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbStart.InsideBorderMargin = 2;
            this.sbStart.Label = "Start";
            this.sbStart.Location = new System.Drawing.Point(10, 333);
            this.sbStart.Margin = new System.Windows.Forms.Padding(1);
            this.sbStart.Name = "sbStart";
            this.sbStart.OrangeLook = false;
            this.sbStart.PressShift = 2;
            this.sbStart.Size = new System.Drawing.Size(80, 60);
            this.sbStart.TabIndex = 3;
            this.sbStart.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbStart.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.sbStart.Toggle = false;
            this.sbStart.UseButtonPressedBorderColour = true;
            this.sbStart.VerticalTextShift = 0;
            this.sbStart.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.sbStart_Click);
            // 
            // sbStop
            // 
            this.sbStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.sbStop.BackColor = System.Drawing.Color.Transparent;
            this.sbStop.BorderWidth = 2;
            this.sbStop.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.sbStop.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.sbStop.Checked = false;
            this.sbStop.DialogResult = System.Windows.Forms.DialogResult.None;
            this.sbStop.Enabled = false;
            this.sbStop.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.sbStop.ForeColor = System.Drawing.Color.SteelBlue;
            this.sbStop.HideImageWhenDisabled = false;
            this.sbStop.HorizontalImageOverlapWithText = 0;
            this.sbStop.Image = null;
            this.sbStop.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbStop.InsideBorderMargin = 2;
            this.sbStop.Label = "Stop";
            this.sbStop.Location = new System.Drawing.Point(93, 333);
            this.sbStop.Margin = new System.Windows.Forms.Padding(1);
            this.sbStop.Name = "sbStop";
            this.sbStop.OrangeLook = false;
            this.sbStop.PressShift = 2;
            this.sbStop.Size = new System.Drawing.Size(80, 60);
            this.sbStop.TabIndex = 4;
            this.sbStop.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbStop.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.sbStop.Toggle = false;
            this.sbStop.UseButtonPressedBorderColour = true;
            this.sbStop.VerticalTextShift = 0;
            this.sbStop.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.sbStop_Click);
            // 
            // sbCalculate
            // 
            this.sbCalculate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.sbCalculate.BackColor = System.Drawing.Color.Transparent;
            this.sbCalculate.BorderWidth = 2;
            this.sbCalculate.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.sbCalculate.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.sbCalculate.Checked = false;
            this.sbCalculate.DialogResult = System.Windows.Forms.DialogResult.None;
            this.sbCalculate.Enabled = false;
            this.sbCalculate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.sbCalculate.ForeColor = System.Drawing.Color.SteelBlue;
            this.sbCalculate.HideImageWhenDisabled = false;
            this.sbCalculate.HorizontalImageOverlapWithText = 0;
            this.sbCalculate.Image = null;
            this.sbCalculate.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbCalculate.InsideBorderMargin = 2;
            this.sbCalculate.Label = "Calculate";
            this.sbCalculate.Location = new System.Drawing.Point(175, 333);
            this.sbCalculate.Margin = new System.Windows.Forms.Padding(1);
            this.sbCalculate.Name = "sbCalculate";
            this.sbCalculate.OrangeLook = false;
            this.sbCalculate.PressShift = 2;
            this.sbCalculate.Size = new System.Drawing.Size(80, 60);
            this.sbCalculate.TabIndex = 5;
            this.sbCalculate.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbCalculate.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.sbCalculate.Toggle = false;
            this.sbCalculate.UseButtonPressedBorderColour = true;
            this.sbCalculate.VerticalTextShift = 0;
            this.sbCalculate.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.sbCalculate_Click);
            // 
            // FactoryCalibrationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(541, 398);
            this.Controls.Add(this.sbCalculate);
            this.Controls.Add(this.sbStop);
            this.Controls.Add(this.sbStart);
            this.Controls.Add(this.grpProgress);
            this.Controls.Add(this.m_TransceiversCombo);
            this.Controls.Add(this.lblTransceiver);
            this.Controls.Add(this.grpDataSet2);
            this.Controls.Add(this.grpDataSet1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Location = new System.Drawing.Point(0, 0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(547, 430);
            this.Name = "FactoryCalibrationForm";
            this.Text = "Transceiver Factory Calibration Tool";
            this.Load += new System.EventHandler(this.FactoryCalibrationForm_Load);
            this.Controls.SetChildIndex(this.m_PrintButton, 0);
            this.Controls.SetChildIndex(this.grpDataSet1, 0);
            this.Controls.SetChildIndex(this.grpDataSet2, 0);
            this.Controls.SetChildIndex(this.lblTransceiver, 0);
            this.Controls.SetChildIndex(this.m_TransceiversCombo, 0);
            this.Controls.SetChildIndex(this.m_CloseButton, 0);
            this.Controls.SetChildIndex(this.grpProgress, 0);
            this.Controls.SetChildIndex(this.sbStart, 0);
            this.Controls.SetChildIndex(this.sbStop, 0);
            this.Controls.SetChildIndex(this.sbCalculate, 0);
            this.grpDataSet1.ResumeLayout(false);
            this.grpDataSet1.PerformLayout();
            this.grpDataSet2.ResumeLayout(false);
            this.grpDataSet2.PerformLayout();
            this.grpProgress.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion
	}
}
