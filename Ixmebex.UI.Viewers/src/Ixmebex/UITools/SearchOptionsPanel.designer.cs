namespace Ixmebex.UITools
{
    partial class SearchOptionsPanel
    {
        private System.ComponentModel.IContainer components = null;

        private Ixmebex.UIControls.StandardCheckBox m_SystemWarningsCheckBox;
        private Ixmebex.UIControls.StandardCheckBox m_SystemAlarmEventsCheckBox;
        private Ixmebex.UIControls.StandardCheckBox m_SystemInformationCheckBox;
        private Ixmebex.UIControls.StandardCheckBox m_AcousticInformationCheckBox;
        private Ixmebex.UIControls.StandardCheckBox m_UserTransactionsCheckBox;
        private Ixmebex.UIControls.StandardCheckBox m_DebugTraceCheckBox;
        private System.Windows.Forms.TextBox m_SummaryMatchTextBox;
        private Ixmebex.UIControls.StandardGroupBox m_EventTypesGroupBox;
        private Ixmebex.UIControls.StandardGroupBox m_TextMatchGroupBox;
        private Ixmebex.UIControls.StandardGroupBox m_TimeGroupBox;
        private System.Windows.Forms.TextBox m_MostRecentEventTimeTextBox;
        protected Ixmebex.UIControls.StandardButton m_SearchForTextButton;
        protected Ixmebex.UIControls.StandardButton m_ClearSearchButton;

        #region Component Designer generated code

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchOptionsPanel));
            this.m_TimeGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_MostRecentEventTimeTextBox = new System.Windows.Forms.TextBox();
            this.m_TextMatchGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_ClearSearchButton = new Ixmebex.UIControls.StandardButton();
            this.m_SearchForTextButton = new Ixmebex.UIControls.StandardButton();
            this.m_SummaryMatchTextBox = new System.Windows.Forms.TextBox();
            this.m_EventTypesGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_AcousticInformationCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_SystemInformationCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_DebugTraceCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_SystemWarningsCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_SystemAlarmEventsCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_UserTransactionsCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_TimeGroupBox.SuspendLayout();
            this.m_TextMatchGroupBox.SuspendLayout();
            this.m_EventTypesGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // expandCollapseBarControl
            // 
            this.expandCollapseBarControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.expandCollapseBarControl.Location = new System.Drawing.Point(245, 0);
            this.expandCollapseBarControl.RightAligned = true;
            this.expandCollapseBarControl.Size = new System.Drawing.Size(30, 611);
            this.expandCollapseBarControl.TabIndex = 1;
            // 
            // m_TimeGroupBox
            // 
            this.m_TimeGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_TimeGroupBox.Controls.Add(this.m_MostRecentEventTimeTextBox);
            this.m_TimeGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TimeGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TimeGroupBox.Location = new System.Drawing.Point(3, 356);
            this.m_TimeGroupBox.Name = "m_TimeGroupBox";
            this.m_TimeGroupBox.Size = new System.Drawing.Size(236, 82);
            this.m_TimeGroupBox.TabIndex = 27;
            this.m_TimeGroupBox.TabStop = false;
            this.m_TimeGroupBox.Text = "Most Recent Event Time";
            // 
            // m_MostRecentEventTimeTextBox
            // 
            this.m_MostRecentEventTimeTextBox.BackColor = System.Drawing.Color.Black;
            this.m_MostRecentEventTimeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_MostRecentEventTimeTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_MostRecentEventTimeTextBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_MostRecentEventTimeTextBox.Location = new System.Drawing.Point(17, 31);
            this.m_MostRecentEventTimeTextBox.Name = "m_MostRecentEventTimeTextBox";
            this.m_MostRecentEventTimeTextBox.Size = new System.Drawing.Size(210, 26);
            this.m_MostRecentEventTimeTextBox.TabIndex = 25;
            this.m_MostRecentEventTimeTextBox.Visible = false;
            // 
            // m_TextMatchGroupBox
            // 
            this.m_TextMatchGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_TextMatchGroupBox.Controls.Add(this.m_ClearSearchButton);
            this.m_TextMatchGroupBox.Controls.Add(this.m_SearchForTextButton);
            this.m_TextMatchGroupBox.Controls.Add(this.m_SummaryMatchTextBox);
            this.m_TextMatchGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TextMatchGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TextMatchGroupBox.Location = new System.Drawing.Point(3, 249);
            this.m_TextMatchGroupBox.Name = "m_TextMatchGroupBox";
            this.m_TextMatchGroupBox.Size = new System.Drawing.Size(236, 101);
            this.m_TextMatchGroupBox.TabIndex = 26;
            this.m_TextMatchGroupBox.TabStop = false;
            this.m_TextMatchGroupBox.Text = "Keyword to Match";
            // 
            // m_ClearSearchButton
            // 
            this.m_ClearSearchButton.BackColor = System.Drawing.Color.Transparent;
            this.m_ClearSearchButton.BorderWidth = 2;
            this.m_ClearSearchButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_ClearSearchButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_ClearSearchButton.Checked = false;
            this.m_ClearSearchButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_ClearSearchButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ClearSearchButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ClearSearchButton.HideImageWhenDisabled = true;
            this.m_ClearSearchButton.HorizontalImageOverlapWithText = 1;
            this.m_ClearSearchButton.Image = null;
            this.m_ClearSearchButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ClearSearchButton.InsideBorderMargin = 2;
            this.m_ClearSearchButton.Label = "Clear";
            this.m_ClearSearchButton.Location = new System.Drawing.Point(102, 64);
            this.m_ClearSearchButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_ClearSearchButton.Name = "m_ClearSearchButton";
            this.m_ClearSearchButton.OrangeLook = false;
            this.m_ClearSearchButton.PressShift = 2;
            this.m_ClearSearchButton.Size = new System.Drawing.Size(60, 32);
            this.m_ClearSearchButton.TabIndex = 26;
            this.m_ClearSearchButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ClearSearchButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ClearSearchButton.Toggle = false;
            this.m_ClearSearchButton.UseButtonPressedBorderColour = true;
            this.m_ClearSearchButton.VerticalTextShift = 1;
            this.m_ClearSearchButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_ClearSearchButton_Click);
            // 
            // m_SearchForTextButton
            // 
            this.m_SearchForTextButton.BackColor = System.Drawing.Color.Transparent;
            this.m_SearchForTextButton.BorderWidth = 2;
            this.m_SearchForTextButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_SearchForTextButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_SearchForTextButton.Checked = false;
            this.m_SearchForTextButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_SearchForTextButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_SearchForTextButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SearchForTextButton.HideImageWhenDisabled = true;
            this.m_SearchForTextButton.HorizontalImageOverlapWithText = 1;
            this.m_SearchForTextButton.Image = ((System.Drawing.Image)(resources.GetObject("m_SearchForTextButton.Image")));
            this.m_SearchForTextButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_SearchForTextButton.InsideBorderMargin = 2;
            this.m_SearchForTextButton.Label = "Go";
            this.m_SearchForTextButton.Location = new System.Drawing.Point(170, 64);
            this.m_SearchForTextButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_SearchForTextButton.Name = "m_SearchForTextButton";
            this.m_SearchForTextButton.OrangeLook = false;
            this.m_SearchForTextButton.PressShift = 2;
            this.m_SearchForTextButton.Size = new System.Drawing.Size(60, 32);
            this.m_SearchForTextButton.TabIndex = 26;
            this.m_SearchForTextButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_SearchForTextButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_SearchForTextButton.Toggle = false;
            this.m_SearchForTextButton.UseButtonPressedBorderColour = true;
            this.m_SearchForTextButton.VerticalTextShift = 1;
            // 
            // m_SummaryMatchTextBox
            // 
            this.m_SummaryMatchTextBox.BackColor = System.Drawing.Color.Black;
            this.m_SummaryMatchTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_SummaryMatchTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_SummaryMatchTextBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SummaryMatchTextBox.Location = new System.Drawing.Point(17, 29);
            this.m_SummaryMatchTextBox.Name = "m_SummaryMatchTextBox";
            this.m_SummaryMatchTextBox.Size = new System.Drawing.Size(210, 26);
            this.m_SummaryMatchTextBox.TabIndex = 25;
            this.m_SummaryMatchTextBox.TextChanged += new System.EventHandler(this.m_SummaryMatchTextBox_TextChanged);
            // 
            // m_EventTypesGroupBox
            // 
            this.m_EventTypesGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_EventTypesGroupBox.Controls.Add(this.m_AcousticInformationCheckBox);
            this.m_EventTypesGroupBox.Controls.Add(this.m_SystemInformationCheckBox);
            this.m_EventTypesGroupBox.Controls.Add(this.m_DebugTraceCheckBox);
            this.m_EventTypesGroupBox.Controls.Add(this.m_SystemWarningsCheckBox);
            this.m_EventTypesGroupBox.Controls.Add(this.m_SystemAlarmEventsCheckBox);
            this.m_EventTypesGroupBox.Controls.Add(this.m_UserTransactionsCheckBox);
            this.m_EventTypesGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_EventTypesGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_EventTypesGroupBox.Location = new System.Drawing.Point(3, 3);
            this.m_EventTypesGroupBox.Name = "m_EventTypesGroupBox";
            this.m_EventTypesGroupBox.Size = new System.Drawing.Size(236, 240);
            this.m_EventTypesGroupBox.TabIndex = 24;
            this.m_EventTypesGroupBox.TabStop = false;
            this.m_EventTypesGroupBox.Text = "Event Types to Show";
            // 
            // m_AcousticInformationCheckBox
            // 
            this.m_AcousticInformationCheckBox.AutoSize = true;
            this.m_AcousticInformationCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_AcousticInformationCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_AcousticInformationCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_AcousticInformationCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_AcousticInformationCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_AcousticInformationCheckBox.HighlightOnUserModify = false;
            this.m_AcousticInformationCheckBox.Location = new System.Drawing.Point(28, 129);
            this.m_AcousticInformationCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_AcousticInformationCheckBox.Name = "m_AcousticInformationCheckBox";
            this.m_AcousticInformationCheckBox.Size = new System.Drawing.Size(96, 20);
            this.m_AcousticInformationCheckBox.TabIndex = 21;
            this.m_AcousticInformationCheckBox.Text = "Acoustic Info";
            this.m_AcousticInformationCheckBox.UserModified = false;
            this.m_AcousticInformationCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_SystemInformationCheckBox
            // 
            this.m_SystemInformationCheckBox.AutoSize = true;
            this.m_SystemInformationCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_SystemInformationCheckBox.Checked = true;
            this.m_SystemInformationCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_SystemInformationCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_SystemInformationCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SystemInformationCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_SystemInformationCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SystemInformationCheckBox.HighlightOnUserModify = false;
            this.m_SystemInformationCheckBox.Location = new System.Drawing.Point(28, 30);
            this.m_SystemInformationCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_SystemInformationCheckBox.Name = "m_SystemInformationCheckBox";
            this.m_SystemInformationCheckBox.Size = new System.Drawing.Size(91, 20);
            this.m_SystemInformationCheckBox.TabIndex = 18;
            this.m_SystemInformationCheckBox.Text = "System Info";
            this.m_SystemInformationCheckBox.UserModified = false;
            this.m_SystemInformationCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_DebugTraceCheckBox
            // 
            this.m_DebugTraceCheckBox.AutoSize = true;
            this.m_DebugTraceCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_DebugTraceCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_DebugTraceCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_DebugTraceCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_DebugTraceCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_DebugTraceCheckBox.HighlightOnUserModify = false;
            this.m_DebugTraceCheckBox.Location = new System.Drawing.Point(28, 195);
            this.m_DebugTraceCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_DebugTraceCheckBox.Name = "m_DebugTraceCheckBox";
            this.m_DebugTraceCheckBox.Size = new System.Drawing.Size(97, 20);
            this.m_DebugTraceCheckBox.TabIndex = 23;
            this.m_DebugTraceCheckBox.Text = "Debug Trace";
            this.m_DebugTraceCheckBox.UserModified = false;
            this.m_DebugTraceCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_SystemWarningsCheckBox
            // 
            this.m_SystemWarningsCheckBox.AutoSize = true;
            this.m_SystemWarningsCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_SystemWarningsCheckBox.Checked = true;
            this.m_SystemWarningsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_SystemWarningsCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_SystemWarningsCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SystemWarningsCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_SystemWarningsCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SystemWarningsCheckBox.HighlightOnUserModify = false;
            this.m_SystemWarningsCheckBox.Location = new System.Drawing.Point(28, 63);
            this.m_SystemWarningsCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_SystemWarningsCheckBox.Name = "m_SystemWarningsCheckBox";
            this.m_SystemWarningsCheckBox.Size = new System.Drawing.Size(122, 20);
            this.m_SystemWarningsCheckBox.TabIndex = 20;
            this.m_SystemWarningsCheckBox.Text = "System Warnings";
            this.m_SystemWarningsCheckBox.UserModified = false;
            this.m_SystemWarningsCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_SystemAlarmEventsCheckBox
            // 
            this.m_SystemAlarmEventsCheckBox.AutoSize = true;
            this.m_SystemAlarmEventsCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_SystemAlarmEventsCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_SystemAlarmEventsCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SystemAlarmEventsCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_SystemAlarmEventsCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SystemAlarmEventsCheckBox.HighlightOnUserModify = false;
            this.m_SystemAlarmEventsCheckBox.Location = new System.Drawing.Point(28, 96);
            this.m_SystemAlarmEventsCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_SystemAlarmEventsCheckBox.Name = "m_SystemAlarmEventsCheckBox";
            this.m_SystemAlarmEventsCheckBox.Size = new System.Drawing.Size(109, 20);
            this.m_SystemAlarmEventsCheckBox.TabIndex = 19;
            this.m_SystemAlarmEventsCheckBox.Text = "System Alarms";
            this.m_SystemAlarmEventsCheckBox.UserModified = false;
            this.m_SystemAlarmEventsCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_UserTransactionsCheckBox
            // 
            this.m_UserTransactionsCheckBox.AutoSize = true;
            this.m_UserTransactionsCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_UserTransactionsCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_UserTransactionsCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UserTransactionsCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_UserTransactionsCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_UserTransactionsCheckBox.HighlightOnUserModify = false;
            this.m_UserTransactionsCheckBox.Location = new System.Drawing.Point(28, 162);
            this.m_UserTransactionsCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_UserTransactionsCheckBox.Name = "m_UserTransactionsCheckBox";
            this.m_UserTransactionsCheckBox.Size = new System.Drawing.Size(95, 20);
            this.m_UserTransactionsCheckBox.TabIndex = 22;
            this.m_UserTransactionsCheckBox.Text = "User Actions";
            this.m_UserTransactionsCheckBox.UserModified = false;
            this.m_UserTransactionsCheckBox.UseVisualStyleBackColor = true;
            // 
            // SearchOptionsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_EventTypesGroupBox);
            this.Controls.Add(this.m_TextMatchGroupBox);
            this.Controls.Add(this.m_TimeGroupBox);
            this.Name = "SearchOptionsPanel";
            this.Size = new System.Drawing.Size(278, 611);
            this.Controls.SetChildIndex(this.m_TimeGroupBox, 0);
            this.Controls.SetChildIndex(this.m_TextMatchGroupBox, 0);
            this.Controls.SetChildIndex(this.m_EventTypesGroupBox, 0);
            this.Controls.SetChildIndex(this.expandCollapseBarControl, 0);
            this.m_TimeGroupBox.ResumeLayout(false);
            this.m_TimeGroupBox.PerformLayout();
            this.m_TextMatchGroupBox.ResumeLayout(false);
            this.m_TextMatchGroupBox.PerformLayout();
            this.m_EventTypesGroupBox.ResumeLayout(false);
            this.m_EventTypesGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
