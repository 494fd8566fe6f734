namespace Ixmebex.UI
{
    partial class FastCommsView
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
            this.components = new System.ComponentModel.Container();
            this.m_LogToFileCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_FastTextCore = new FastTextCore(this.components);
            this.m_HighlightLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_SourceModeLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_SearchTextBox = new Ixmebex.UIControls.StandardTextBox();
            this.m_StartPauseButton = new Ixmebex.UIControls.StandardButton();
            this.m_ClearButton = new Ixmebex.UIControls.StandardButton();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_SourceModeComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.m_HighlightModeComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.SuspendLayout();
            // 
            // m_LogToFileCheckBox
            // 
            this.m_LogToFileCheckBox.AutoSize = true;
            this.m_LogToFileCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_LogToFileCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LogToFileCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_LogToFileCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_LogToFileCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LogToFileCheckBox.HighlightOnUserModify = false;
            this.m_LogToFileCheckBox.Location = new System.Drawing.Point(616, 6);
            this.m_LogToFileCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_LogToFileCheckBox.Name = "m_LogToFileCheckBox";
            this.m_LogToFileCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_LogToFileCheckBox.Size = new System.Drawing.Size(83, 20);
            this.m_LogToFileCheckBox.TabIndex = 6;
            this.m_LogToFileCheckBox.TabStop = false;
            this.m_LogToFileCheckBox.Text = "Log to File";
            this.m_LogToFileCheckBox.UserModified = false;
            this.m_LogToFileCheckBox.UseVisualStyleBackColor = true;
            this.m_LogToFileCheckBox.CheckedChanged += new System.EventHandler(this.m_LogToFileCheckBox_CheckedChanged);
            // 
            // m_FastTextCore
            // 
            this.m_FastTextCore.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_FastTextCore.HighlightMode = FastTextCore.HighlightFormat.None;
            this.m_FastTextCore.Location = new System.Drawing.Point(0, 37);
            this.m_FastTextCore.MaxBufferSize = 1000;
            this.m_FastTextCore.Name = "m_FastTextCore";
            this.m_FastTextCore.RenderStartLine = 0;
            this.m_FastTextCore.SearchText = null;
            this.m_FastTextCore.Size = new System.Drawing.Size(846, 122);
            this.m_FastTextCore.TabIndex = 5;
            this.m_FastTextCore.TabStop = false;
            // 
            // m_HighlightLabel
            // 
            this.m_HighlightLabel.AutoSize = true;
            this.m_HighlightLabel.BackColor = System.Drawing.Color.Black;
            this.m_HighlightLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_HighlightLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_HighlightLabel.Location = new System.Drawing.Point(296, 9);
            this.m_HighlightLabel.Name = "m_HighlightLabel";
            this.m_HighlightLabel.Size = new System.Drawing.Size(56, 15);
            this.m_HighlightLabel.TabIndex = 5;
            this.m_HighlightLabel.Text = "Highlight";
            // 
            // m_SourceModeLabel
            // 
            this.m_SourceModeLabel.AutoSize = true;
            this.m_SourceModeLabel.BackColor = System.Drawing.Color.Black;
            this.m_SourceModeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_SourceModeLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SourceModeLabel.Location = new System.Drawing.Point(3, 9);
            this.m_SourceModeLabel.Name = "m_SourceModeLabel";
            this.m_SourceModeLabel.Size = new System.Drawing.Size(46, 15);
            this.m_SourceModeLabel.TabIndex = 5;
            this.m_SourceModeLabel.Text = "Source";
            // 
            // m_SearchTextBox
            // 
            this.m_SearchTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_SearchTextBox.BackColor = System.Drawing.Color.Black;
            this.m_SearchTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_SearchTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_SearchTextBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_SearchTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_SearchTextBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SearchTextBox.HighlightOnUserModify = false;
            this.m_SearchTextBox.Location = new System.Drawing.Point(482, 4);
            this.m_SearchTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_SearchTextBox.MultilineSupportsEnter = false;
            this.m_SearchTextBox.Name = "m_SearchTextBox";
            this.m_SearchTextBox.Size = new System.Drawing.Size(128, 26);
            this.m_SearchTextBox.TabIndex = 3;
            this.m_SearchTextBox.TabStop = false;
            this.m_SearchTextBox.UserModified = false;
            this.m_SearchTextBox.TextChanged += new System.EventHandler(this.m_SearchTextBox_TextChanged);
            // 
            // m_StartPauseButton
            // 
            this.m_StartPauseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_StartPauseButton.BackColor = System.Drawing.Color.Transparent;
            this.m_StartPauseButton.BorderWidth = 1;
            this.m_StartPauseButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_StartPauseButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_StartPauseButton.Checked = false;
            this.m_StartPauseButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_StartPauseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_StartPauseButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_StartPauseButton.HideImageWhenDisabled = false;
            this.m_StartPauseButton.HorizontalImageOverlapWithText = 0;
            this.m_StartPauseButton.Image = null;
            this.m_StartPauseButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_StartPauseButton.InsideBorderMargin = 2;
            this.m_StartPauseButton.Label = "Pause";
            this.m_StartPauseButton.Location = new System.Drawing.Point(775, 2);
            this.m_StartPauseButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_StartPauseButton.Name = "m_StartPauseButton";
            this.m_StartPauseButton.OrangeLook = false;
            this.m_StartPauseButton.PressShift = 2;
            this.m_StartPauseButton.Size = new System.Drawing.Size(70, 31);
            this.m_StartPauseButton.TabIndex = 4;
            this.m_StartPauseButton.TabStop = false;
            this.m_StartPauseButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_StartPauseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_StartPauseButton.Toggle = false;
            this.m_StartPauseButton.UseButtonPressedBorderColour = true;
            this.m_StartPauseButton.VerticalTextShift = 0;
            this.m_StartPauseButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_StartPauseButton_Click);
            // 
            // m_ClearButton
            // 
            this.m_ClearButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ClearButton.BackColor = System.Drawing.Color.Transparent;
            this.m_ClearButton.BorderWidth = 1;
            this.m_ClearButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_ClearButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_ClearButton.Checked = false;
            this.m_ClearButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_ClearButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ClearButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ClearButton.HideImageWhenDisabled = false;
            this.m_ClearButton.HorizontalImageOverlapWithText = 0;
            this.m_ClearButton.Image = null;
            this.m_ClearButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ClearButton.InsideBorderMargin = 2;
            this.m_ClearButton.Label = "Clear";
            this.m_ClearButton.Location = new System.Drawing.Point(703, 2);
            this.m_ClearButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_ClearButton.Name = "m_ClearButton";
            this.m_ClearButton.OrangeLook = false;
            this.m_ClearButton.PressShift = 2;
            this.m_ClearButton.Size = new System.Drawing.Size(70, 31);
            this.m_ClearButton.TabIndex = 4;
            this.m_ClearButton.TabStop = false;
            this.m_ClearButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ClearButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ClearButton.Toggle = false;
            this.m_ClearButton.UseButtonPressedBorderColour = true;
            this.m_ClearButton.VerticalTextShift = 0;
            this.m_ClearButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_ClearButton_Click);
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(55, 4);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(113, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_SourceModeComboBox;
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(357, 4);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(117, 26);
            this.elementHost2.TabIndex = 53;
            this.elementHost2.Text = "elementHost1";
            this.elementHost2.Child = this.m_HighlightModeComboBox;
            // 
            // FastCommsView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.elementHost2);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.m_LogToFileCheckBox);
            this.Controls.Add(this.m_FastTextCore);
            this.Controls.Add(this.m_HighlightLabel);
            this.Controls.Add(this.m_SourceModeLabel);
            this.Controls.Add(this.m_SearchTextBox);
            this.Controls.Add(this.m_StartPauseButton);
            this.Controls.Add(this.m_ClearButton);
            this.ForeColor = System.Drawing.Color.SteelBlue;
            this.MinimumSize = new System.Drawing.Size(846, 159);
            this.Name = "FastCommsView";
            this.Size = new System.Drawing.Size(846, 159);
            this.Load += new System.EventHandler(this.FastCommsView_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private Ixmebex.UIControls.StandardButton m_ClearButton;
        private Ixmebex.UIControls.StandardTextBox m_SearchTextBox;
        private Ixmebex.UIControls.StandardLabel m_SourceModeLabel;
        private Ixmebex.UIControls.StandardLabel m_HighlightLabel;
        private FastTextCore m_FastTextCore;
        private Ixmebex.UIControls.StandardCheckBox m_LogToFileCheckBox;
        private Ixmebex.UIControls.StandardButton m_StartPauseButton;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Controls.Simple.ProteusCombo m_SourceModeComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private Controls.Simple.ProteusCombo m_HighlightModeComboBox;

    }
}
