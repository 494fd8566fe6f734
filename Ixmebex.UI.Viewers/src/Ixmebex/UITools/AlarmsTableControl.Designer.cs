namespace Ixmebex.UITools
{
    partial class AlarmsTableControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private XPTable.Models.TableModel tableModel1;
        private XPTable.Models.Table tbAlarms;
        private XPTable.Models.ColumnModel columnModel1;
        private System.Windows.Forms.ImageList imageListTableLarge;
        private XPTable.Models.TextColumn colDateTime;
        private XPTable.Models.DoubleImageColumn colEvent;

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
            if (disposing)
            {
                UnSubscribeLocal();

                // Dispose associated UI controls
                DisposeControls();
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
            this.imageListTableLarge = new System.Windows.Forms.ImageList(this.components);
            this.tbAlarms = new XPTable.Models.Table();
            this.columnModel1 = new XPTable.Models.ColumnModel();
            this.colDateTime = new XPTable.Models.TextColumn();
            this.colEvent = new XPTable.Models.DoubleImageColumn();
            this.tableModel1 = new XPTable.Models.TableModel();
            ((System.ComponentModel.ISupportInitialize)(this.tbAlarms)).BeginInit();
            this.SuspendLayout();
            // 
            // imageListTableLarge
            // 
            this.imageListTableLarge.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListTableLarge.ImageSize = new System.Drawing.Size(32, 32);
            this.imageListTableLarge.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // tbAlarms
            // 
            this.tbAlarms.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbAlarms.BackColor = System.Drawing.Color.Black;
            this.tbAlarms.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbAlarms.ColumnModel = this.columnModel1;
            this.tbAlarms.ColumnResizing = false;
            this.tbAlarms.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbAlarms.FullRowSelect = true;
            this.tbAlarms.GridColor = System.Drawing.Color.DimGray;
            this.tbAlarms.GridLines = XPTable.Models.GridLines.Both;
            this.tbAlarms.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.tbAlarms.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.tbAlarms.ImageList = this.imageListTableLarge;
            this.tbAlarms.Location = new System.Drawing.Point(0, 0);
            this.tbAlarms.MultiSelect = true;
            this.tbAlarms.Name = "tbAlarms";
            this.tbAlarms.NoItemsText = "";
            this.tbAlarms.SelectionStyle = XPTable.Models.SelectionStyle.Grid;
            this.tbAlarms.Size = new System.Drawing.Size(662, 602);
            this.tbAlarms.TabIndex = 30;
            this.tbAlarms.TableModel = this.tableModel1;
            this.tbAlarms.Text = "table1";
            this.tbAlarms.CellImageClick += new XPTable.Events.CellMouseEventHandler(this.tbAlarms_CellImageClick);
            this.tbAlarms.SelectionChanged += new XPTable.Events.SelectionEventHandler(this.tbAlarms_SelectionChanged);
            this.tbAlarms.SizeChanged += new System.EventHandler(this.tbAlarms_SizeChanged);
            // 
            // columnModel1
            // 
            this.columnModel1.Columns.AddRange(new XPTable.Models.Column[] {
            this.colDateTime,
            this.colEvent});
            // 
            // colDateTime
            // 
            this.colDateTime.SortOrder = System.Windows.Forms.SortOrder.None;
            this.colDateTime.Text = "Date/Time";
            this.colDateTime.Width = 180;
            // 
            // colEvent
            // 
            this.colEvent.SortOrder = System.Windows.Forms.SortOrder.None;
            this.colEvent.Text = "Event";
            this.colEvent.Width = 450;
            // 
            // tableModel1
            // 
            this.tableModel1.RowHeight = 37;
            // 
            // AlarmsTableControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbAlarms);
            this.Name = "AlarmsTableControl";
            this.Size = new System.Drawing.Size(662, 602);
            ((System.ComponentModel.ISupportInitialize)(this.tbAlarms)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
