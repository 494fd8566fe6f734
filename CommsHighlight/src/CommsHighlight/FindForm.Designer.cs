using System.Drawing;
using System.Windows.Forms;

namespace CommsHighlight
{
    partial class FindForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindForm));
            this.m_SearchButton = new System.Windows.Forms.Button();
            this.m_SearchTextBox = new System.Windows.Forms.TextBox();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_SearchButton
            // 
            this.m_SearchButton.FlatStyle = FlatStyle.Flat;
            this.m_SearchButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.m_SearchButton.ForeColor = Color.LightSkyBlue;
            this.m_SearchButton.Location = new System.Drawing.Point(211, 63);
            this.m_SearchButton.Name = "m_SearchButton";
            this.m_SearchButton.Size = new System.Drawing.Size(75, 30);
            this.m_SearchButton.TabIndex = 2;
            this.m_SearchButton.Text = "Find";
            this.m_SearchButton.UseVisualStyleBackColor = true;
            // 
            // m_SearchTextBox
            // 
            this.m_SearchTextBox.BackColor = System.Drawing.Color.Black;
            this.m_SearchTextBox.BorderStyle = BorderStyle.FixedSingle;
            this.m_SearchTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.m_SearchTextBox.ForeColor = Color.LightSkyBlue;
            this.m_SearchTextBox.Location = new System.Drawing.Point(12, 22);
            this.m_SearchTextBox.Name = "m_SearchTextBox";
            this.m_SearchTextBox.Size = new System.Drawing.Size(359, 26);
            this.m_SearchTextBox.TabIndex = 0;
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelButton.FlatStyle = FlatStyle.Flat;
            this.m_CancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.m_CancelButton.ForeColor = Color.LightSkyBlue;
            this.m_CancelButton.Location = new System.Drawing.Point(296, 63);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(75, 30);
            this.m_CancelButton.TabIndex = 3;
            this.m_CancelButton.Text = "Close";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler(this.m_CancelButton_Click);
            // 
            // FindForm
            // 
            this.AcceptButton = this.m_SearchButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(383, 105);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_SearchTextBox);
            this.Controls.Add(this.m_SearchButton);
            this.ForeColor = Color.SteelBlue;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FindForm";
            this.Text = "Find...";
            this.Load += new System.EventHandler(this.FindForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

       
        #endregion
        public System.Windows.Forms.Button m_SearchButton;
        public System.Windows.Forms.TextBox m_SearchTextBox;
        private System.Windows.Forms.Button m_CancelButton;
    }
}
