namespace Ixmebex.UI
{
    partial class TransceiverToShipCtrl  : Ixmebex.UIControls.BaseUserControl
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
            this.tableGridControls = new System.Windows.Forms.TableLayoutPanel();
            this.grpTransceiver = new Ixmebex.UIControls.StandardGroupBox();
            this.lblTransceiverObservationsCount = new System.Windows.Forms.Label();
            this.lblTransceiver = new System.Windows.Forms.Label();
            this.cmbTransceivers = new Ixmebex.UIControls.TransceiversComboControl();
            this.lblTransceiverObservations = new System.Windows.Forms.Label();
            this.pnlTcvrColour = new System.Windows.Forms.Panel();
            this.txtSDRoll = new System.Windows.Forms.TextBox();
            this.txtSDPitch = new System.Windows.Forms.TextBox();
            this.lblColour2 = new System.Windows.Forms.Label();
            this.lblCorrectionSD = new System.Windows.Forms.Label();
            this.lblRaw = new System.Windows.Forms.Label();
            this.lblRoll = new System.Windows.Forms.Label();
            this.lblPitch = new System.Windows.Forms.Label();
            this.txtRawRoll = new System.Windows.Forms.TextBox();
            this.txtRawPitch = new System.Windows.Forms.TextBox();
            this.grpVessel = new Ixmebex.UIControls.StandardGroupBox();
            this.lblVesselObservationsCount = new System.Windows.Forms.Label();
            this.lblVesselObservations = new System.Windows.Forms.Label();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.cmbVRUs = new UI.Controls.Simple.ProteusCombo();
            this.pnlVesselColour = new System.Windows.Forms.Panel();
            this.txtCurrentRoll = new System.Windows.Forms.TextBox();
            this.txtCurrentPitch = new System.Windows.Forms.TextBox();
            this.lblColour1 = new System.Windows.Forms.Label();
            this.lblCurrentRoll = new System.Windows.Forms.Label();
            this.lblCurrentPitch = new System.Windows.Forms.Label();
            this.lblVRU = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tableGridControls.SuspendLayout();
            this.grpTransceiver.SuspendLayout();
            this.grpVessel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableGridControls
            // 
            this.tableGridControls.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tableGridControls.ColumnCount = 3;
            this.tableGridControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableGridControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.tableGridControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableGridControls.Controls.Add(this.grpTransceiver, 2, 0);
            this.tableGridControls.Controls.Add(this.grpVessel, 0, 0);
            this.tableGridControls.Location = new System.Drawing.Point(3, 3);
            this.tableGridControls.Name = "tableGridControls";
            this.tableGridControls.RowCount = 1;
            this.tableGridControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableGridControls.Size = new System.Drawing.Size(528, 200);
            this.tableGridControls.TabIndex = 1;
            // 
            // grpTransceiver
            // 
            this.grpTransceiver.BackColor = System.Drawing.Color.Black;
            this.grpTransceiver.Controls.Add(this.lblTransceiverObservationsCount);
            this.grpTransceiver.Controls.Add(this.lblTransceiver);
            this.grpTransceiver.Controls.Add(this.cmbTransceivers);
            this.grpTransceiver.Controls.Add(this.lblTransceiverObservations);
            this.grpTransceiver.Controls.Add(this.pnlTcvrColour);
            this.grpTransceiver.Controls.Add(this.txtSDRoll);
            this.grpTransceiver.Controls.Add(this.txtSDPitch);
            this.grpTransceiver.Controls.Add(this.lblColour2);
            this.grpTransceiver.Controls.Add(this.lblCorrectionSD);
            this.grpTransceiver.Controls.Add(this.lblRaw);
            this.grpTransceiver.Controls.Add(this.lblRoll);
            this.grpTransceiver.Controls.Add(this.lblPitch);
            this.grpTransceiver.Controls.Add(this.txtRawRoll);
            this.grpTransceiver.Controls.Add(this.txtRawPitch);
            this.grpTransceiver.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpTransceiver.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.grpTransceiver.ForeColor = System.Drawing.Color.SteelBlue;
            this.grpTransceiver.Location = new System.Drawing.Point(269, 3);
            this.grpTransceiver.Name = "grpTransceiver";
            this.grpTransceiver.Size = new System.Drawing.Size(256, 194);
            this.grpTransceiver.TabIndex = 1;
            this.grpTransceiver.TabStop = false;
            this.grpTransceiver.Text = "Transceiver";
            // 
            // lblTransceiverObservationsCount
            // 
            this.lblTransceiverObservationsCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblTransceiverObservationsCount.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblTransceiverObservationsCount.Location = new System.Drawing.Point(208, 169);
            this.lblTransceiverObservationsCount.Name = "lblTransceiverObservationsCount";
            this.lblTransceiverObservationsCount.Size = new System.Drawing.Size(35, 13);
            this.lblTransceiverObservationsCount.TabIndex = 12;
            this.lblTransceiverObservationsCount.Text = "0";
            this.lblTransceiverObservationsCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblTransceiver
            // 
            this.lblTransceiver.AutoSize = true;
            this.lblTransceiver.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblTransceiver.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblTransceiver.Location = new System.Drawing.Point(49, 19);
            this.lblTransceiver.Name = "lblTransceiver";
            this.lblTransceiver.Size = new System.Drawing.Size(70, 15);
            this.lblTransceiver.TabIndex = 28;
            this.lblTransceiver.Text = "Transceiver";
            // 
            // cmbTransceivers
            // 
            this.cmbTransceivers.Location = new System.Drawing.Point(52, 37);
            this.cmbTransceivers.Name = "cmbTransceivers";
            this.cmbTransceivers.Size = new System.Drawing.Size(126, 28);
            this.cmbTransceivers.TabIndex = 0;
            this.cmbTransceivers.SelectedIndexChanged += new System.EventHandler(this.cmbTransceivers_SelectedIndexChanged);
            // 
            // lblTransceiverObservations
            // 
            this.lblTransceiverObservations.AutoSize = true;
            this.lblTransceiverObservations.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblTransceiverObservations.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblTransceiverObservations.Location = new System.Drawing.Point(8, 167);
            this.lblTransceiverObservations.Name = "lblTransceiverObservations";
            this.lblTransceiverObservations.Size = new System.Drawing.Size(192, 15);
            this.lblTransceiverObservations.TabIndex = 11;
            this.lblTransceiverObservations.Text = "Number of observations recorded:";
            // 
            // pnlTcvrColour
            // 
            this.pnlTcvrColour.BackColor = System.Drawing.Color.Red;
            this.pnlTcvrColour.Location = new System.Drawing.Point(226, 16);
            this.pnlTcvrColour.Name = "pnlTcvrColour";
            this.pnlTcvrColour.Size = new System.Drawing.Size(17, 18);
            this.pnlTcvrColour.TabIndex = 6;
            // 
            // txtSDRoll
            // 
            this.txtSDRoll.BackColor = System.Drawing.Color.Black;
            this.txtSDRoll.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSDRoll.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.txtSDRoll.ForeColor = System.Drawing.Color.SteelBlue;
            this.txtSDRoll.Location = new System.Drawing.Point(118, 118);
            this.txtSDRoll.Name = "txtSDRoll";
            this.txtSDRoll.ReadOnly = true;
            this.txtSDRoll.Size = new System.Drawing.Size(60, 26);
            this.txtSDRoll.TabIndex = 5;
            this.txtSDRoll.Text = "0";
            // 
            // txtSDPitch
            // 
            this.txtSDPitch.BackColor = System.Drawing.Color.Black;
            this.txtSDPitch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSDPitch.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.txtSDPitch.ForeColor = System.Drawing.Color.SteelBlue;
            this.txtSDPitch.Location = new System.Drawing.Point(52, 118);
            this.txtSDPitch.Name = "txtSDPitch";
            this.txtSDPitch.ReadOnly = true;
            this.txtSDPitch.Size = new System.Drawing.Size(60, 26);
            this.txtSDPitch.TabIndex = 2;
            this.txtSDPitch.Text = "0";
            // 
            // lblColour2
            // 
            this.lblColour2.AutoSize = true;
            this.lblColour2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblColour2.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblColour2.Location = new System.Drawing.Point(177, 19);
            this.lblColour2.Name = "lblColour2";
            this.lblColour2.Size = new System.Drawing.Size(43, 15);
            this.lblColour2.TabIndex = 7;
            this.lblColour2.Text = "Colour";
            // 
            // lblCorrectionSD
            // 
            this.lblCorrectionSD.AutoSize = true;
            this.lblCorrectionSD.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblCorrectionSD.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblCorrectionSD.Location = new System.Drawing.Point(22, 124);
            this.lblCorrectionSD.Name = "lblCorrectionSD";
            this.lblCorrectionSD.Size = new System.Drawing.Size(24, 15);
            this.lblCorrectionSD.TabIndex = 8;
            this.lblCorrectionSD.Text = "SD";
            // 
            // lblRaw
            // 
            this.lblRaw.AutoSize = true;
            this.lblRaw.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblRaw.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblRaw.Location = new System.Drawing.Point(14, 92);
            this.lblRaw.Name = "lblRaw";
            this.lblRaw.Size = new System.Drawing.Size(32, 15);
            this.lblRaw.TabIndex = 10;
            this.lblRaw.Text = "Raw";
            // 
            // lblRoll
            // 
            this.lblRoll.AutoSize = true;
            this.lblRoll.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblRoll.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblRoll.Location = new System.Drawing.Point(131, 68);
            this.lblRoll.Name = "lblRoll";
            this.lblRoll.Size = new System.Drawing.Size(29, 15);
            this.lblRoll.TabIndex = 9;
            this.lblRoll.Text = "Roll";
            // 
            // lblPitch
            // 
            this.lblPitch.AutoSize = true;
            this.lblPitch.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblPitch.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblPitch.Location = new System.Drawing.Point(64, 68);
            this.lblPitch.Name = "lblPitch";
            this.lblPitch.Size = new System.Drawing.Size(34, 15);
            this.lblPitch.TabIndex = 8;
            this.lblPitch.Text = "Pitch";
            // 
            // txtRawRoll
            // 
            this.txtRawRoll.BackColor = System.Drawing.Color.Black;
            this.txtRawRoll.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRawRoll.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.txtRawRoll.ForeColor = System.Drawing.Color.SteelBlue;
            this.txtRawRoll.Location = new System.Drawing.Point(118, 86);
            this.txtRawRoll.Name = "txtRawRoll";
            this.txtRawRoll.ReadOnly = true;
            this.txtRawRoll.Size = new System.Drawing.Size(60, 26);
            this.txtRawRoll.TabIndex = 3;
            this.txtRawRoll.Text = "0";
            // 
            // txtRawPitch
            // 
            this.txtRawPitch.BackColor = System.Drawing.Color.Black;
            this.txtRawPitch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRawPitch.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.txtRawPitch.ForeColor = System.Drawing.Color.SteelBlue;
            this.txtRawPitch.Location = new System.Drawing.Point(52, 86);
            this.txtRawPitch.Name = "txtRawPitch";
            this.txtRawPitch.ReadOnly = true;
            this.txtRawPitch.Size = new System.Drawing.Size(60, 26);
            this.txtRawPitch.TabIndex = 0;
            this.txtRawPitch.Text = "0";
            // 
            // grpVessel
            // 
            this.grpVessel.BackColor = System.Drawing.Color.Black;
            this.grpVessel.Controls.Add(this.lblVesselObservationsCount);
            this.grpVessel.Controls.Add(this.lblVesselObservations);
            this.grpVessel.Controls.Add(this.elementHost1);
            this.grpVessel.Controls.Add(this.pnlVesselColour);
            this.grpVessel.Controls.Add(this.txtCurrentRoll);
            this.grpVessel.Controls.Add(this.txtCurrentPitch);
            this.grpVessel.Controls.Add(this.lblColour1);
            this.grpVessel.Controls.Add(this.lblCurrentRoll);
            this.grpVessel.Controls.Add(this.lblCurrentPitch);
            this.grpVessel.Controls.Add(this.lblVRU);
            this.grpVessel.Controls.Add(this.label1);
            this.grpVessel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpVessel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.grpVessel.ForeColor = System.Drawing.Color.SteelBlue;
            this.grpVessel.Location = new System.Drawing.Point(3, 3);
            this.grpVessel.Name = "grpVessel";
            this.grpVessel.Size = new System.Drawing.Size(255, 194);
            this.grpVessel.TabIndex = 0;
            this.grpVessel.TabStop = false;
            this.grpVessel.Text = "Ship";
            // 
            // lblVesselObservationsCount
            // 
            this.lblVesselObservationsCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblVesselObservationsCount.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblVesselObservationsCount.Location = new System.Drawing.Point(208, 167);
            this.lblVesselObservationsCount.Name = "lblVesselObservationsCount";
            this.lblVesselObservationsCount.Size = new System.Drawing.Size(35, 13);
            this.lblVesselObservationsCount.TabIndex = 9;
            this.lblVesselObservationsCount.Text = "0";
            this.lblVesselObservationsCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblVesselObservations
            // 
            this.lblVesselObservations.AutoSize = true;
            this.lblVesselObservations.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblVesselObservations.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblVesselObservations.Location = new System.Drawing.Point(10, 167);
            this.lblVesselObservations.Name = "lblVesselObservations";
            this.lblVesselObservations.Size = new System.Drawing.Size(192, 15);
            this.lblVesselObservations.TabIndex = 8;
            this.lblVesselObservations.Text = "Number of observations recorded:";
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(48, 37);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(126, 28);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.ChildChanged += new System.EventHandler<System.Windows.Forms.Integration.ChildChangedEventArgs>(this.elementHost1_ChildChanged);
            this.elementHost1.Child = this.cmbVRUs;
            // 
            // pnlVesselColour
            // 
            this.pnlVesselColour.BackColor = System.Drawing.Color.Blue;
            this.pnlVesselColour.Location = new System.Drawing.Point(226, 16);
            this.pnlVesselColour.Name = "pnlVesselColour";
            this.pnlVesselColour.Size = new System.Drawing.Size(17, 18);
            this.pnlVesselColour.TabIndex = 3;
            // 
            // txtCurrentRoll
            // 
            this.txtCurrentRoll.BackColor = System.Drawing.Color.Black;
            this.txtCurrentRoll.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCurrentRoll.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.txtCurrentRoll.ForeColor = System.Drawing.Color.SteelBlue;
            this.txtCurrentRoll.Location = new System.Drawing.Point(114, 86);
            this.txtCurrentRoll.Name = "txtCurrentRoll";
            this.txtCurrentRoll.ReadOnly = true;
            this.txtCurrentRoll.Size = new System.Drawing.Size(60, 26);
            this.txtCurrentRoll.TabIndex = 2;
            this.txtCurrentRoll.Text = "0";
            // 
            // txtCurrentPitch
            // 
            this.txtCurrentPitch.BackColor = System.Drawing.Color.Black;
            this.txtCurrentPitch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCurrentPitch.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.txtCurrentPitch.ForeColor = System.Drawing.Color.SteelBlue;
            this.txtCurrentPitch.Location = new System.Drawing.Point(48, 86);
            this.txtCurrentPitch.Name = "txtCurrentPitch";
            this.txtCurrentPitch.ReadOnly = true;
            this.txtCurrentPitch.Size = new System.Drawing.Size(60, 26);
            this.txtCurrentPitch.TabIndex = 1;
            this.txtCurrentPitch.Text = "0";
            // 
            // lblColour1
            // 
            this.lblColour1.AutoSize = true;
            this.lblColour1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblColour1.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblColour1.Location = new System.Drawing.Point(177, 19);
            this.lblColour1.Name = "lblColour1";
            this.lblColour1.Size = new System.Drawing.Size(43, 15);
            this.lblColour1.TabIndex = 4;
            this.lblColour1.Text = "Colour";
            // 
            // lblCurrentRoll
            // 
            this.lblCurrentRoll.AutoSize = true;
            this.lblCurrentRoll.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblCurrentRoll.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblCurrentRoll.Location = new System.Drawing.Point(129, 68);
            this.lblCurrentRoll.Name = "lblCurrentRoll";
            this.lblCurrentRoll.Size = new System.Drawing.Size(29, 15);
            this.lblCurrentRoll.TabIndex = 5;
            this.lblCurrentRoll.Text = "Roll";
            // 
            // lblCurrentPitch
            // 
            this.lblCurrentPitch.AutoSize = true;
            this.lblCurrentPitch.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblCurrentPitch.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblCurrentPitch.Location = new System.Drawing.Point(58, 68);
            this.lblCurrentPitch.Name = "lblCurrentPitch";
            this.lblCurrentPitch.Size = new System.Drawing.Size(34, 15);
            this.lblCurrentPitch.TabIndex = 6;
            this.lblCurrentPitch.Text = "Pitch";
            // 
            // lblVRU
            // 
            this.lblVRU.AutoSize = true;
            this.lblVRU.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblVRU.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblVRU.Location = new System.Drawing.Point(45, 19);
            this.lblVRU.Name = "lblVRU";
            this.lblVRU.Size = new System.Drawing.Size(87, 15);
            this.lblVRU.TabIndex = 7;
            this.lblVRU.Text = "Attitude Device";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.label1.ForeColor = System.Drawing.Color.SteelBlue;
            this.label1.Location = new System.Drawing.Point(10, 92);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 15);
            this.label1.TabIndex = 10;
            this.label1.Text = "Raw";
            // 
            // TransceiverToShipCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.tableGridControls);
            this.Name = "TransceiverToShipCtrl";
            this.Size = new System.Drawing.Size(535, 203);
            this.tableGridControls.ResumeLayout(false);
            this.grpTransceiver.ResumeLayout(false);
            this.grpTransceiver.PerformLayout();
            this.grpVessel.ResumeLayout(false);
            this.grpVessel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableGridControls;
        private Ixmebex.UIControls.StandardGroupBox grpVessel;
        private System.Windows.Forms.Label lblVesselObservationsCount;
        private System.Windows.Forms.Label lblVesselObservations;
        private System.Windows.Forms.Panel pnlVesselColour;
        private System.Windows.Forms.TextBox txtCurrentRoll;
        private System.Windows.Forms.TextBox txtCurrentPitch;
        private System.Windows.Forms.Label lblColour1;
        private System.Windows.Forms.Label lblCurrentRoll;
        private System.Windows.Forms.Label lblCurrentPitch;
        private System.Windows.Forms.Label lblVRU;
        private Ixmebex.UIControls.StandardGroupBox grpTransceiver;
        private System.Windows.Forms.Label lblTransceiverObservationsCount;
        private System.Windows.Forms.Label lblTransceiver;
        private Ixmebex.UIControls.TransceiversComboControl cmbTransceivers;
        private System.Windows.Forms.Label lblTransceiverObservations;
        private System.Windows.Forms.Panel pnlTcvrColour;
        private System.Windows.Forms.TextBox txtSDRoll;
        private System.Windows.Forms.TextBox txtSDPitch;
        private System.Windows.Forms.Label lblColour2;
        private System.Windows.Forms.Label lblCorrectionSD;
        private System.Windows.Forms.Label lblRaw;
        private System.Windows.Forms.Label lblRoll;
        private System.Windows.Forms.Label lblPitch;
        private System.Windows.Forms.TextBox txtRawRoll;
        private System.Windows.Forms.TextBox txtRawPitch;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private UI.Controls.Simple.ProteusCombo cmbVRUs;
    }
}
