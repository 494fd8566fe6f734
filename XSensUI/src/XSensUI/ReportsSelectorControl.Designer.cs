namespace XSensUI
{
	public partial class ReportsSelectorControl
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
			this.mainGroupBox = new Ixmebex.UIControls.StandardGroupBox();
			this.EM1000CheckBox = new Ixmebex.UIControls.StandardCheckBox();
			this.PRDIDCheckBox = new Ixmebex.UIControls.StandardCheckBox();
			this.PHTROCheckBox = new Ixmebex.UIControls.StandardCheckBox();
			this.TSS2CheckBox = new Ixmebex.UIControls.StandardCheckBox();
			this.HCHDGCheckBox = new Ixmebex.UIControls.StandardCheckBox();
			this.HCHDMCheckBox = new Ixmebex.UIControls.StandardCheckBox();
			this.mainGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainGroupBox
			// 
			this.mainGroupBox.BackColor = System.Drawing.Color.Black;
			this.mainGroupBox.Controls.Add(this.EM1000CheckBox);
			this.mainGroupBox.Controls.Add(this.PRDIDCheckBox);
			this.mainGroupBox.Controls.Add(this.PHTROCheckBox);
			this.mainGroupBox.Controls.Add(this.TSS2CheckBox);
			this.mainGroupBox.Controls.Add(this.HCHDGCheckBox);
			this.mainGroupBox.Controls.Add(this.HCHDMCheckBox);
			this.mainGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.mainGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.mainGroupBox.Location = new System.Drawing.Point(3, 3);
			this.mainGroupBox.Name = "mainGroupBox";
			this.mainGroupBox.Size = new System.Drawing.Size(321, 210);
			this.mainGroupBox.TabIndex = 0;
			this.mainGroupBox.TabStop = false;
			this.mainGroupBox.Text = "Telegrams";
			// 
			// EM1000CheckBox
			// 
			this.EM1000CheckBox.AutoSize = true;
			this.EM1000CheckBox.BackColor = System.Drawing.Color.Black;
			this.EM1000CheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
			this.EM1000CheckBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.EM1000CheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.EM1000CheckBox.HighlightForeColor = System.Drawing.Color.Black;
			this.EM1000CheckBox.HighlightOnUserModify = true;
			this.EM1000CheckBox.Location = new System.Drawing.Point(10, 119);
			this.EM1000CheckBox.Margin = new System.Windows.Forms.Padding(5);
			this.EM1000CheckBox.Name = "EM1000CheckBox";
			this.EM1000CheckBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.EM1000CheckBox.Size = new System.Drawing.Size(300, 20);
			this.EM1000CheckBox.TabIndex = 5;
			this.EM1000CheckBox.Text = "EM1000: Roll, Pitch, Heave and Heading";
			this.EM1000CheckBox.UserModified = false;
			this.EM1000CheckBox.UseVisualStyleBackColor = false;
			this.EM1000CheckBox.CheckStateChanged += new System.EventHandler(this.TelegramCheckBox_CheckedChanged);
			// 
			// PRDIDCheckBox
			// 
			this.PRDIDCheckBox.AutoSize = true;
			this.PRDIDCheckBox.BackColor = System.Drawing.Color.Black;
			this.PRDIDCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PRDIDCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.PRDIDCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.PRDIDCheckBox.HighlightForeColor = System.Drawing.Color.Black;
			this.PRDIDCheckBox.HighlightOnUserModify = true;
			this.PRDIDCheckBox.Location = new System.Drawing.Point(10, 32);
			this.PRDIDCheckBox.Margin = new System.Windows.Forms.Padding(5);
			this.PRDIDCheckBox.Name = "PRDIDCheckBox";
			this.PRDIDCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.PRDIDCheckBox.Size = new System.Drawing.Size(283, 20);
			this.PRDIDCheckBox.TabIndex = 4;
			this.PRDIDCheckBox.Text = "PRDID (NMEA): Default for HPT3000";
			this.PRDIDCheckBox.UserModified = false;
			this.PRDIDCheckBox.UseVisualStyleBackColor = false;
			this.PRDIDCheckBox.CheckedChanged += new System.EventHandler(this.TelegramCheckBox_CheckedChanged);
			// 
			// PHTROCheckBox
			// 
			this.PHTROCheckBox.AutoSize = true;
			this.PHTROCheckBox.BackColor = System.Drawing.Color.Black;
			this.PHTROCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
			this.PHTROCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.PHTROCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.PHTROCheckBox.HighlightForeColor = System.Drawing.Color.Black;
			this.PHTROCheckBox.HighlightOnUserModify = true;
			this.PHTROCheckBox.Location = new System.Drawing.Point(10, 90);
			this.PHTROCheckBox.Margin = new System.Windows.Forms.Padding(5);
			this.PHTROCheckBox.Name = "PHTROCheckBox";
			this.PHTROCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.PHTROCheckBox.Size = new System.Drawing.Size(238, 20);
			this.PHTROCheckBox.TabIndex = 3;
			this.PHTROCheckBox.Text = "PHTRO (NMEA): Pitch and Roll";
			this.PHTROCheckBox.UserModified = false;
			this.PHTROCheckBox.UseVisualStyleBackColor = false;
			this.PHTROCheckBox.CheckStateChanged += new System.EventHandler(this.TelegramCheckBox_CheckedChanged);
			// 
			// TSS2CheckBox
			// 
			this.TSS2CheckBox.AutoSize = true;
			this.TSS2CheckBox.BackColor = System.Drawing.Color.Black;
			this.TSS2CheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
			this.TSS2CheckBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.TSS2CheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.TSS2CheckBox.HighlightForeColor = System.Drawing.Color.Black;
			this.TSS2CheckBox.HighlightOnUserModify = true;
			this.TSS2CheckBox.Location = new System.Drawing.Point(10, 61);
			this.TSS2CheckBox.Margin = new System.Windows.Forms.Padding(5);
			this.TSS2CheckBox.Name = "TSS2CheckBox";
			this.TSS2CheckBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.TSS2CheckBox.Size = new System.Drawing.Size(230, 20);
			this.TSS2CheckBox.TabIndex = 2;
			this.TSS2CheckBox.Text = "TSS2: Heading, Pitch and Roll";
			this.TSS2CheckBox.UserModified = false;
			this.TSS2CheckBox.UseVisualStyleBackColor = false;
			this.TSS2CheckBox.CheckedChanged += new System.EventHandler(this.TelegramCheckBox_CheckedChanged);
			// 
			// HCHDGCheckBox
			// 
			this.HCHDGCheckBox.AutoSize = true;
			this.HCHDGCheckBox.BackColor = System.Drawing.Color.Black;
			this.HCHDGCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
			this.HCHDGCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.HCHDGCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.HCHDGCheckBox.HighlightForeColor = System.Drawing.Color.Black;
			this.HCHDGCheckBox.HighlightOnUserModify = true;
			this.HCHDGCheckBox.Location = new System.Drawing.Point(10, 177);
			this.HCHDGCheckBox.Margin = new System.Windows.Forms.Padding(5);
			this.HCHDGCheckBox.Name = "HCHDGCheckBox";
			this.HCHDGCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.HCHDGCheckBox.Size = new System.Drawing.Size(239, 20);
			this.HCHDGCheckBox.TabIndex = 1;
			this.HCHDGCheckBox.Text = "HCHDG (NMEA): Heading Only";
			this.HCHDGCheckBox.UserModified = false;
			this.HCHDGCheckBox.UseVisualStyleBackColor = false;
			this.HCHDGCheckBox.CheckedChanged += new System.EventHandler(this.TelegramCheckBox_CheckedChanged);
			// 
			// HCHDMCheckBox
			// 
			this.HCHDMCheckBox.AutoSize = true;
			this.HCHDMCheckBox.BackColor = System.Drawing.Color.Black;
			this.HCHDMCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
			this.HCHDMCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.HCHDMCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.HCHDMCheckBox.HighlightForeColor = System.Drawing.Color.Black;
			this.HCHDMCheckBox.HighlightOnUserModify = true;
			this.HCHDMCheckBox.Location = new System.Drawing.Point(10, 148);
			this.HCHDMCheckBox.Margin = new System.Windows.Forms.Padding(5);
			this.HCHDMCheckBox.Name = "HCHDMCheckBox";
			this.HCHDMCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.HCHDMCheckBox.Size = new System.Drawing.Size(240, 20);
			this.HCHDMCheckBox.TabIndex = 0;
			this.HCHDMCheckBox.Text = "HCHDM (NMEA): Heading Only";
			this.HCHDMCheckBox.UserModified = false;
			this.HCHDMCheckBox.UseVisualStyleBackColor = false;
			this.HCHDMCheckBox.CheckedChanged += new System.EventHandler(this.TelegramCheckBox_CheckedChanged);
			// 
			// ReportsSelectorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.mainGroupBox);
			this.Name = "ReportsSelectorControl";
			this.Size = new System.Drawing.Size(347, 240);
			this.mainGroupBox.ResumeLayout(false);
			this.mainGroupBox.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private Ixmebex.UIControls.StandardGroupBox mainGroupBox;
		private Ixmebex.UIControls.StandardCheckBox HCHDGCheckBox;
		private Ixmebex.UIControls.StandardCheckBox HCHDMCheckBox;
		private Ixmebex.UIControls.StandardCheckBox EM1000CheckBox;
		private Ixmebex.UIControls.StandardCheckBox PRDIDCheckBox;
		private Ixmebex.UIControls.StandardCheckBox PHTROCheckBox;
		private Ixmebex.UIControls.StandardCheckBox TSS2CheckBox;
	}
}
