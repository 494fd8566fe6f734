using System.Windows.Forms;
using Ixmebex.UIControls;

namespace Ixmebex.LoggerUI
{
    partial class LoggerMainForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.DeleteLogFilesPB = new UIControls.StandardButton();
            this.CreateNewLogFilePB = new UIControls.StandardButton();
            this.UseNextLogFilePB = new UIControls.StandardButton();
            this.AdhocHouseKeepingPB = new UIControls.StandardButton();
            this.LoggingUIToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.logFileControl1 = new LogFileControl();
            this.SuspendLayout();
            // 
            // m_PrintButton
            // 
            this.m_PrintButton.Location = new System.Drawing.Point(414, 272);
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Location = new System.Drawing.Point(497, 272);
            this.LoggingUIToolTip.SetToolTip(this.m_CloseButton, "Close the Logging window.");
            this.m_CloseButton.Click += new UIControls.StandardButton.StandardButtonDelegate(this.m_CloseButton_Click);
            // 
            // DeleteLogFilesPB
            // 
            this.DeleteLogFilesPB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DeleteLogFilesPB.BackColor = System.Drawing.Color.Transparent;
            this.DeleteLogFilesPB.BorderWidth = 2;
            this.DeleteLogFilesPB.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.DeleteLogFilesPB.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.DeleteLogFilesPB.Checked = false;
            this.DeleteLogFilesPB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.DeleteLogFilesPB.ForeColor = System.Drawing.Color.SteelBlue;
            this.DeleteLogFilesPB.HideImageWhenDisabled = false;
            this.DeleteLogFilesPB.HorizontalImageOverlapWithText = 0;
            this.DeleteLogFilesPB.Image = null;
            this.DeleteLogFilesPB.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.DeleteLogFilesPB.InsideBorderMargin = 2;
            this.DeleteLogFilesPB.Label = "Delete";
            this.DeleteLogFilesPB.Location = new System.Drawing.Point(189, 272);
            this.DeleteLogFilesPB.Margin = new System.Windows.Forms.Padding(1);
            this.DeleteLogFilesPB.Name = "DeleteLogFilesPB";
            this.DeleteLogFilesPB.PressShift = 2;
            this.DeleteLogFilesPB.Size = new System.Drawing.Size(80, 60);
            this.DeleteLogFilesPB.TabIndex = 1;
            this.DeleteLogFilesPB.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.DeleteLogFilesPB.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.DeleteLogFilesPB.Toggle = false;
            this.LoggingUIToolTip.SetToolTip(this.DeleteLogFilesPB, "Delete the selected log file(s).");
            this.DeleteLogFilesPB.UseButtonPressedBorderColour = true;
            this.DeleteLogFilesPB.VerticalTextShift = 0;
            this.DeleteLogFilesPB.Click += new UIControls.StandardButton.StandardButtonDelegate(this.DeleteLogFilesPB_Click);
            // 
            // CreateNewLogFilePB
            // 
            this.CreateNewLogFilePB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CreateNewLogFilePB.BackColor = System.Drawing.Color.Transparent;
            this.CreateNewLogFilePB.BorderWidth = 2;
            this.CreateNewLogFilePB.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.CreateNewLogFilePB.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.CreateNewLogFilePB.Checked = false;
            this.CreateNewLogFilePB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.CreateNewLogFilePB.ForeColor = System.Drawing.Color.SteelBlue;
            this.CreateNewLogFilePB.HideImageWhenDisabled = false;
            this.CreateNewLogFilePB.HorizontalImageOverlapWithText = 0;
            this.CreateNewLogFilePB.Image = null;
            this.CreateNewLogFilePB.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.CreateNewLogFilePB.InsideBorderMargin = 2;
            this.CreateNewLogFilePB.Label = "Create Next";
            this.CreateNewLogFilePB.Location = new System.Drawing.Point(10, 272);
            this.CreateNewLogFilePB.Margin = new System.Windows.Forms.Padding(1);
            this.CreateNewLogFilePB.Name = "CreateNewLogFilePB";
            this.CreateNewLogFilePB.PressShift = 2;
            this.CreateNewLogFilePB.Size = new System.Drawing.Size(80, 60);
            this.CreateNewLogFilePB.TabIndex = 2;
            this.CreateNewLogFilePB.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.CreateNewLogFilePB.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.CreateNewLogFilePB.Toggle = false;
            this.LoggingUIToolTip.SetToolTip(this.CreateNewLogFilePB, "Create the next log file.");
            this.CreateNewLogFilePB.UseButtonPressedBorderColour = true;
            this.CreateNewLogFilePB.VerticalTextShift = 0;
            this.CreateNewLogFilePB.Click += new UIControls.StandardButton.StandardButtonDelegate(this.CreateNewLogFilePB_Click);
            // 
            // UseNextLogFilePB
            // 
            this.UseNextLogFilePB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.UseNextLogFilePB.BackColor = System.Drawing.Color.Transparent;
            this.UseNextLogFilePB.BorderWidth = 2;
            this.UseNextLogFilePB.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.UseNextLogFilePB.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.UseNextLogFilePB.Checked = false;
            this.UseNextLogFilePB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.UseNextLogFilePB.ForeColor = System.Drawing.Color.SteelBlue;
            this.UseNextLogFilePB.HideImageWhenDisabled = false;
            this.UseNextLogFilePB.HorizontalImageOverlapWithText = 0;
            this.UseNextLogFilePB.Image = null;
            this.UseNextLogFilePB.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.UseNextLogFilePB.InsideBorderMargin = 2;
            this.UseNextLogFilePB.Label = "Use Next";
            this.UseNextLogFilePB.Location = new System.Drawing.Point(92, 272);
            this.UseNextLogFilePB.Margin = new System.Windows.Forms.Padding(1);
            this.UseNextLogFilePB.Name = "UseNextLogFilePB";
            this.UseNextLogFilePB.PressShift = 2;
            this.UseNextLogFilePB.Size = new System.Drawing.Size(80, 60);
            this.UseNextLogFilePB.TabIndex = 3;
            this.UseNextLogFilePB.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.UseNextLogFilePB.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.UseNextLogFilePB.Toggle = false;
            this.LoggingUIToolTip.SetToolTip(this.UseNextLogFilePB, "Start using the next log file.");
            this.UseNextLogFilePB.UseButtonPressedBorderColour = true;
            this.UseNextLogFilePB.VerticalTextShift = 0;
            this.UseNextLogFilePB.Click += new UIControls.StandardButton.StandardButtonDelegate(this.UseNextLogFilePB_Click);
            // 
            // AdhocHouseKeepingPB
            // 
            this.AdhocHouseKeepingPB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AdhocHouseKeepingPB.AutoSize = true;
            this.AdhocHouseKeepingPB.BackColor = System.Drawing.Color.Transparent;
            this.AdhocHouseKeepingPB.BorderWidth = 2;
            this.AdhocHouseKeepingPB.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.AdhocHouseKeepingPB.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.AdhocHouseKeepingPB.Checked = false;
            this.AdhocHouseKeepingPB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.AdhocHouseKeepingPB.ForeColor = System.Drawing.Color.SteelBlue;
            this.AdhocHouseKeepingPB.HideImageWhenDisabled = false;
            this.AdhocHouseKeepingPB.HorizontalImageOverlapWithText = 0;
            this.AdhocHouseKeepingPB.Image = null;
            this.AdhocHouseKeepingPB.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.AdhocHouseKeepingPB.InsideBorderMargin = 2;
            this.AdhocHouseKeepingPB.Label = "Clean-up";
            this.AdhocHouseKeepingPB.Location = new System.Drawing.Point(271, 272);
            this.AdhocHouseKeepingPB.Margin = new System.Windows.Forms.Padding(1);
            this.AdhocHouseKeepingPB.Name = "AdhocHouseKeepingPB";
            this.AdhocHouseKeepingPB.PressShift = 2;
            this.AdhocHouseKeepingPB.Size = new System.Drawing.Size(80, 60);
            this.AdhocHouseKeepingPB.TabIndex = 4;
            this.AdhocHouseKeepingPB.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.AdhocHouseKeepingPB.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.AdhocHouseKeepingPB.Toggle = false;
            this.LoggingUIToolTip.SetToolTip(this.AdhocHouseKeepingPB, "Clean-up log files by starting adhoc House keeping session.");
            this.AdhocHouseKeepingPB.UseButtonPressedBorderColour = true;
            this.AdhocHouseKeepingPB.VerticalTextShift = 0;
            this.AdhocHouseKeepingPB.Click += new UIControls.StandardButton.StandardButtonDelegate(this.AdhocHouseKeepingPB_Click);
            // 
            // LoggingUIToolTip
            // 
            this.LoggingUIToolTip.AutoPopDelay = 5000;
            this.LoggingUIToolTip.InitialDelay = 1000;
            this.LoggingUIToolTip.ReshowDelay = 500;
            // 
            // logFileControl1
            // 
            this.logFileControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.logFileControl1.IsExpanded = false;
            this.logFileControl1.Location = new System.Drawing.Point(7, 12);
            this.logFileControl1.Name = "logFileControl1";
            this.logFileControl1.Size = new System.Drawing.Size(570, 245);
            this.logFileControl1.TabIndex = 0;
            this.logFileControl1.ItemsSelected += new LogFileControl.BooleanDelegateHandler(this.logFileControl1_ItemsSelected);
            this.logFileControl1.ExpandedChange += new LogFileControl.BooleanDelegateHandler(this.logFileControl1_ExpandedChange);
            // 
            // LoggerMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(582, 336);
            this.Controls.Add(this.AdhocHouseKeepingPB);
            this.Controls.Add(this.UseNextLogFilePB);
            this.Controls.Add(this.CreateNewLogFilePB);
            this.Controls.Add(this.logFileControl1);
            this.Controls.Add(this.DeleteLogFilesPB);
            this.Location = new System.Drawing.Point(0, 0);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(590, 1080);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(590, 370);
            this.Name = "LoggerMainForm";
            this.Text = "Logging";
            this.Load += new System.EventHandler(this.LoggerMainForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.LoggerMainForm_FormClosed);
            this.Controls.SetChildIndex(this.DeleteLogFilesPB, 0);
            this.Controls.SetChildIndex(this.m_PrintButton, 0);
            this.Controls.SetChildIndex(this.logFileControl1, 0);
            this.Controls.SetChildIndex(this.CreateNewLogFilePB, 0);
            this.Controls.SetChildIndex(this.m_CloseButton, 0);
            this.Controls.SetChildIndex(this.UseNextLogFilePB, 0);
            this.Controls.SetChildIndex(this.AdhocHouseKeepingPB, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Ixmebex.LoggerUI.LogFileControl logFileControl1;
        private Ixmebex.UIControls.StandardButton DeleteLogFilesPB;
        private Ixmebex.UIControls.StandardButton CreateNewLogFilePB;
        private Ixmebex.UIControls.StandardButton UseNextLogFilePB;
        private Ixmebex.UIControls.StandardButton AdhocHouseKeepingPB;
        private ToolTip LoggingUIToolTip;
    }
}
