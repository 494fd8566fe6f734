using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CommsHighlight
{
    partial class Form1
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.m_OpenFileButton = new System.Windows.Forms.Button();
            this.m_WhiteBackgroundCheckBox = new System.Windows.Forms.CheckBox();
            this.m_FindButton = new System.Windows.Forms.Button();
            this.m_RichTextBox = new Ixmebex.UIControls.ExRichTextBox();
            this.m_FindNextButton = new System.Windows.Forms.Button();
            this.m_GDTCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // m_OpenFileButton
            // 
            this.m_OpenFileButton.FlatStyle = FlatStyle.Flat;
            this.m_OpenFileButton.ForeColor = Color.LightSkyBlue;
            this.m_OpenFileButton.Location = new System.Drawing.Point(12, 12);
            this.m_OpenFileButton.Name = "m_OpenFileButton";
            this.m_OpenFileButton.Size = new System.Drawing.Size(161, 30);
            this.m_OpenFileButton.TabIndex = 1;
            this.m_OpenFileButton.Text = "Open Comms Log...";
            this.m_OpenFileButton.UseVisualStyleBackColor = true;
            this.m_OpenFileButton.Click += new System.EventHandler(this.m_OpenFileButton_Click);
            // 
            // m_WhiteBackgroundCheckBox
            // 
            this.m_WhiteBackgroundCheckBox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.m_WhiteBackgroundCheckBox.AutoSize = true;
            this.m_WhiteBackgroundCheckBox.ForeColor = Color.LightSkyBlue;
            this.m_WhiteBackgroundCheckBox.Location = new System.Drawing.Point(680, 12);
            this.m_WhiteBackgroundCheckBox.Name = "m_WhiteBackgroundCheckBox";
            this.m_WhiteBackgroundCheckBox.Size = new System.Drawing.Size(143, 21);
            this.m_WhiteBackgroundCheckBox.TabIndex = 2;
            this.m_WhiteBackgroundCheckBox.Text = "White Background";
            this.m_WhiteBackgroundCheckBox.UseVisualStyleBackColor = true;
            this.m_WhiteBackgroundCheckBox.CheckedChanged += new System.EventHandler(this.m_BlackBackgroundCheckBox_CheckedChanged);
            // 
            // m_FindButton
            // 
            this.m_FindButton.FlatStyle = FlatStyle.Flat;
            this.m_FindButton.ForeColor = Color.LightSkyBlue;
            this.m_FindButton.Location = new System.Drawing.Point(226, 12);
            this.m_FindButton.Name = "m_FindButton";
            this.m_FindButton.Size = new System.Drawing.Size(116, 30);
            this.m_FindButton.TabIndex = 1;
            this.m_FindButton.Text = "Find (Ctl-F)";
            this.m_FindButton.UseVisualStyleBackColor = true;
            this.m_FindButton.Click += new System.EventHandler(this.m_FindButton_Click);
            // 
            // m_RichTextBox
            // 
            this.m_RichTextBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | 
            AnchorStyles.Right)));
            this.m_RichTextBox.BackColor = System.Drawing.Color.Black;
            this.m_RichTextBox.BorderStyle = BorderStyle.FixedSingle;
            this.m_RichTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.m_RichTextBox.ForeColor = Color.LightSkyBlue;
            this.m_RichTextBox.HideSelection = false;
            this.m_RichTextBox.HiglightColor = Ixmebex.UIControls.RtfColor.White;
            this.m_RichTextBox.Location = new System.Drawing.Point(0, 51);
            this.m_RichTextBox.Name = "m_RichTextBox";
            this.m_RichTextBox.ReadOnly = true;
            this.m_RichTextBox.Size = new System.Drawing.Size(834, 672);
            this.m_RichTextBox.TabIndex = 0;
            this.m_RichTextBox.Text = "";
            this.m_RichTextBox.TextColor = Ixmebex.UIControls.RtfColor.Black;
            this.m_RichTextBox.WordWrap = false;
            // 
            // m_FindNextButton
            // 
            this.m_FindNextButton.FlatStyle = FlatStyle.Flat;
            this.m_FindNextButton.ForeColor = Color.LightSkyBlue;
            this.m_FindNextButton.Location = new System.Drawing.Point(348, 12);
            this.m_FindNextButton.Name = "m_FindNextButton";
            this.m_FindNextButton.Size = new System.Drawing.Size(116, 30);
            this.m_FindNextButton.TabIndex = 1;
            this.m_FindNextButton.Text = "Find Next (F3)";
            this.m_FindNextButton.UseVisualStyleBackColor = true;
            this.m_FindNextButton.Click += new System.EventHandler(this.m_FindNextButton_Click);
            // 
            // m_GDTCheckBox
            // 
            this.m_GDTCheckBox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.m_GDTCheckBox.AutoSize = true;
            this.m_GDTCheckBox.ForeColor = Color.LightSkyBlue;
            this.m_GDTCheckBox.Location = new System.Drawing.Point(607, 12);
            this.m_GDTCheckBox.Name = "m_GDTCheckBox";
            this.m_GDTCheckBox.Size = new System.Drawing.Size(57, 21);
            this.m_GDTCheckBox.TabIndex = 2;
            this.m_GDTCheckBox.Text = "GDT";
            this.m_GDTCheckBox.UseVisualStyleBackColor = true;
            this.m_GDTCheckBox.CheckedChanged += new System.EventHandler(this.m_GDTCheckBox_CheckedChanged);
            // 
            // Form1
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(835, 723);
            this.Controls.Add(this.m_GDTCheckBox);
            this.Controls.Add(this.m_WhiteBackgroundCheckBox);
            this.Controls.Add(this.m_FindNextButton);
            this.Controls.Add(this.m_FindButton);
            this.Controls.Add(this.m_OpenFileButton);
           this.Controls.Add(this.m_RichTextBox);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.ForeColor = Color.LightSkyBlue;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(757, 610);
            this.Name = "Form1";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Transceiver Comms Highlight";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        
        

		private System.Windows.Forms.Button m_OpenFileButton;
        private Ixmebex.UIControls.ExRichTextBox m_RichTextBox;
		private System.Windows.Forms.CheckBox m_WhiteBackgroundCheckBox;
        private System.Windows.Forms.Button m_FindButton;
        private System.Windows.Forms.Button m_FindNextButton;
        private System.Windows.Forms.CheckBox m_GDTCheckBox;
        #endregion
    }
}
