namespace Ixmebex
{
    namespace UIControls
    {
        partial class DiagnosticsDataTable
        {
            private System.ComponentModel.IContainer components = null;
            private TableLayoutPanelWithBorder m_Table;
            private StandardLabel m_StatusLabel;

            private void InitializeComponent()
            {
                this.m_Table = new TableLayoutPanelWithBorder();
                this.m_StatusLabel = new StandardLabel();
                this.SuspendLayout();
                // 
                // m_Table
                // 
                this.m_Table.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
                this.m_Table.ColumnCount = 1;
                this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
                this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
                this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
                this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
                this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
                this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
                this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
                this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
                this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
                this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
                this.m_Table.Location = new System.Drawing.Point(0, 0);
                this.m_Table.Name = "m_Table";
                this.m_Table.RowCount = 1;
                this.m_Table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
                this.m_Table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
                this.m_Table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
                this.m_Table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
                this.m_Table.Size = new System.Drawing.Size(917, 516);
                this.m_Table.TabIndex = 1;
                // 
                // m_StatusLabel
                // 
                this.m_StatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
                this.m_StatusLabel.BackColor = System.Drawing.Color.Black;
                this.m_StatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
                this.m_StatusLabel.ForeColor = System.Drawing.Color.SteelBlue;
                this.m_StatusLabel.Location = new System.Drawing.Point(3, 522);
                this.m_StatusLabel.Margin = new System.Windows.Forms.Padding(3);
                this.m_StatusLabel.Name = "m_StatusLabel";
                this.m_StatusLabel.Size = new System.Drawing.Size(911, 28);
                this.m_StatusLabel.TabIndex = 21;
                this.m_StatusLabel.Text = "Status";
                this.m_StatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                // 
                // DiagnosticsDataTable
                // 
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
                this.BackColor = System.Drawing.Color.Black;
                this.Controls.Add(this.m_StatusLabel);
                this.Controls.Add(this.m_Table);
                this.ForeColor = System.Drawing.Color.SteelBlue;
                this.Name = "DiagnosticsDataTable";
                this.Size = new System.Drawing.Size(917, 553);
                this.ResumeLayout(false);
            }
        }
    }
}
