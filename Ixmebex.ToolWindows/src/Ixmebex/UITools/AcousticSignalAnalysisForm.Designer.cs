namespace Ixmebex.UITools
{
    partial class AcousticSignalAnalysisForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Iocomp.Classes.PlotChannelTrace plotChannelTrace1 = new Iocomp.Classes.PlotChannelTrace();
            Iocomp.Classes.PlotDataCursorXY plotDataCursorXY1 = new Iocomp.Classes.PlotDataCursorXY();
            Iocomp.Classes.PlotDataView plotDataView1 = new Iocomp.Classes.PlotDataView();
            Iocomp.Classes.PlotXAxis plotXAxis1 = new Iocomp.Classes.PlotXAxis();
            Iocomp.Classes.PlotYAxis plotYAxis1 = new Iocomp.Classes.PlotYAxis();
            Iocomp.Classes.PlotChannelTrace plotChannelTrace2 = new Iocomp.Classes.PlotChannelTrace();
            Iocomp.Classes.PlotDataCursorXY plotDataCursorXY2 = new Iocomp.Classes.PlotDataCursorXY();
            Iocomp.Classes.PlotDataView plotDataView2 = new Iocomp.Classes.PlotDataView();
            Iocomp.Classes.PlotXAxis plotXAxis2 = new Iocomp.Classes.PlotXAxis();
            Iocomp.Classes.PlotYAxis plotYAxis2 = new Iocomp.Classes.PlotYAxis();
            Iocomp.Classes.PlotChannelTrace plotChannelTrace3 = new Iocomp.Classes.PlotChannelTrace();
            Iocomp.Classes.PlotDataCursorXY plotDataCursorXY3 = new Iocomp.Classes.PlotDataCursorXY();
            Iocomp.Classes.PlotDataView plotDataView3 = new Iocomp.Classes.PlotDataView();
            Iocomp.Classes.PlotXAxis plotXAxis3 = new Iocomp.Classes.PlotXAxis();
            Iocomp.Classes.PlotYAxis plotYAxis3 = new Iocomp.Classes.PlotYAxis();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AcousticSignalAnalysisForm));
            this.tablePlotControls = new System.Windows.Forms.TableLayoutPanel();
            this.m_PlotImaginary = new Iocomp.Instrumentation.Plotting.Plot();
            this.m_PlotEnvelope = new Iocomp.Instrumentation.Plotting.Plot();
            this.lblEnvelopeTitle = new System.Windows.Forms.Label();
            this.lblImaginaryTitle = new System.Windows.Forms.Label();
            this.lblRealTitle = new System.Windows.Forms.Label();
            this.m_PlotRealPhase = new Iocomp.Instrumentation.Plotting.Plot();
            this.pnlChannelA = new System.Windows.Forms.Panel();
            this.pnlChannelB = new System.Windows.Forms.Panel();
            this.pnlChannelC = new System.Windows.Forms.Panel();
            this.pnlChannelD = new System.Windows.Forms.Panel();
            this.pnlChannelE = new System.Windows.Forms.Panel();
            this.tableModel1 = new XPTable.Models.TableModel();
            this.tbDataOne = new XPTable.Models.Table();
            this.columnModel1 = new XPTable.Models.ColumnModel();
            this.txtColDescription1 = new XPTable.Models.TextColumn();
            this.txtColValue1 = new XPTable.Models.TextColumn();
            this.tableModel2 = new XPTable.Models.TableModel();
            this.columnModel2 = new XPTable.Models.ColumnModel();
            this.txtColDescription2 = new XPTable.Models.TextColumn();
            this.txtColValue2 = new XPTable.Models.TextColumn();
            this.tbDataTwo = new XPTable.Models.Table();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.cmbTransceivers = new Ixmebex.UIControls.TransceiversComboControl();
            this.cmbTransponders = new Ixmebex.UIControls.BeaconsCombo();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.lblChannelE = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel6 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel5 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel4 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel3 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.m_CombinedElevationHemisphere = new Ixmebex.UIControls.CombinedElevationHemisphere();
            this.lblChannelJ = new Ixmebex.UIControls.StandardLabel();
            this.lblChannelI = new Ixmebex.UIControls.StandardLabel();
            this.lblChannelH = new Ixmebex.UIControls.StandardLabel();
            this.lblChannelG = new Ixmebex.UIControls.StandardLabel();
            this.lblChannelF = new Ixmebex.UIControls.StandardLabel();
            this.pnlChannelJ = new System.Windows.Forms.Panel();
            this.pnlChannelI = new System.Windows.Forms.Panel();
            this.pnlChannelH = new System.Windows.Forms.Panel();
            this.pnlChannelG = new System.Windows.Forms.Panel();
            this.pnlChannelF = new System.Windows.Forms.Panel();
            this.lblChannelM = new Ixmebex.UIControls.StandardLabel();
            this.lblChannelL = new Ixmebex.UIControls.StandardLabel();
            this.lblChannelK = new Ixmebex.UIControls.StandardLabel();
            this.pnlChannelM = new System.Windows.Forms.Panel();
            this.pnlChannelL = new System.Windows.Forms.Panel();
            this.pnlChannelK = new System.Windows.Forms.Panel();
            this.tablePlotControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbDataOne)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbDataTwo)).BeginInit();
            this.SuspendLayout();
            // 
            // m_PrintButton
            // 
            this.m_PrintButton.Location = new System.Drawing.Point(722, 703);
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Location = new System.Drawing.Point(804, 703);
            // 
            // tablePlotControls
            // 
            this.tablePlotControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tablePlotControls.ColumnCount = 1;
            this.tablePlotControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tablePlotControls.Controls.Add(this.m_PlotImaginary, 0, 3);
            this.tablePlotControls.Controls.Add(this.m_PlotEnvelope, 0, 5);
            this.tablePlotControls.Controls.Add(this.lblEnvelopeTitle, 0, 4);
            this.tablePlotControls.Controls.Add(this.lblImaginaryTitle, 0, 2);
            this.tablePlotControls.Controls.Add(this.lblRealTitle, 0, 0);
            this.tablePlotControls.Controls.Add(this.m_PlotRealPhase, 0, 1);
            this.tablePlotControls.Location = new System.Drawing.Point(21, 85);
            this.tablePlotControls.Name = "tablePlotControls";
            this.tablePlotControls.RowCount = 6;
            this.tablePlotControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tablePlotControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tablePlotControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tablePlotControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tablePlotControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tablePlotControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tablePlotControls.Size = new System.Drawing.Size(464, 612);
            this.tablePlotControls.TabIndex = 6;
            // 
            // m_PlotImaginary
            // 
            this.m_PlotImaginary.LoadingBegin();
            this.m_PlotImaginary.Border.Margin = 0;
            plotChannelTrace1.Color = System.Drawing.Color.Red;
            plotChannelTrace1.Name = "Channel 1";
            plotChannelTrace1.TitleText = "Channel 1";
            this.m_PlotImaginary.Channels.Add(plotChannelTrace1);
            plotDataCursorXY1.Hint.Fill.Pen.Color = System.Drawing.SystemColors.InfoText;
            plotDataCursorXY1.Name = "Data-Cursor 1";
            plotDataCursorXY1.TitleText = "Data-Cursor 1";
            this.m_PlotImaginary.DataCursors.Add(plotDataCursorXY1);
            plotDataView1.DockOrder = 0;
            plotDataView1.Name = "Data-View 1";
            plotDataView1.TitleText = "Data-View 1";
            this.m_PlotImaginary.DataViews.Add(plotDataView1);
            this.m_PlotImaginary.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_PlotImaginary.Location = new System.Drawing.Point(0, 224);
            this.m_PlotImaginary.Margin = new System.Windows.Forms.Padding(0);
            this.m_PlotImaginary.Name = "m_PlotImaginary";
            this.m_PlotImaginary.Size = new System.Drawing.Size(464, 184);
            this.m_PlotImaginary.TabIndex = 31;
            plotXAxis1.DockOrder = 0;
            plotXAxis1.Name = "X-Axis 1";
            plotXAxis1.Title.Text = "X-Axis 1";
            this.m_PlotImaginary.XAxes.Add(plotXAxis1);
            plotYAxis1.DockOrder = 0;
            plotYAxis1.Name = "Y-Axis 1";
            plotYAxis1.Title.Text = "Y-Axis 1";
            this.m_PlotImaginary.YAxes.Add(plotYAxis1);
            this.m_PlotImaginary.LoadingEnd();
            // 
            // m_PlotEnvelope
            // 
            this.m_PlotEnvelope.LoadingBegin();
            this.m_PlotEnvelope.Border.Margin = 0;
            plotChannelTrace2.Color = System.Drawing.Color.Red;
            plotChannelTrace2.Name = "Channel 1";
            plotChannelTrace2.TitleText = "Channel 1";
            this.m_PlotEnvelope.Channels.Add(plotChannelTrace2);
            plotDataCursorXY2.Hint.Fill.Pen.Color = System.Drawing.SystemColors.InfoText;
            plotDataCursorXY2.Name = "Data-Cursor 1";
            plotDataCursorXY2.TitleText = "Data-Cursor 1";
            this.m_PlotEnvelope.DataCursors.Add(plotDataCursorXY2);
            plotDataView2.DockMargin = 0;
            plotDataView2.DockOrder = 0;
            plotDataView2.Name = "Data-View 1";
            plotDataView2.TitleText = "Data-View 1";
            this.m_PlotEnvelope.DataViews.Add(plotDataView2);
            this.m_PlotEnvelope.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_PlotEnvelope.Location = new System.Drawing.Point(0, 428);
            this.m_PlotEnvelope.Margin = new System.Windows.Forms.Padding(0);
            this.m_PlotEnvelope.Name = "m_PlotEnvelope";
            this.m_PlotEnvelope.Size = new System.Drawing.Size(464, 184);
            this.m_PlotEnvelope.TabIndex = 30;
            plotXAxis2.DockOrder = 0;
            plotXAxis2.Name = "X-Axis 1";
            plotXAxis2.Title.Text = "X-Axis 1";
            this.m_PlotEnvelope.XAxes.Add(plotXAxis2);
            plotYAxis2.DockOrder = 0;
            plotYAxis2.Name = "Y-Axis 1";
            plotYAxis2.Title.Text = "Y-Axis 1";
            this.m_PlotEnvelope.YAxes.Add(plotYAxis2);
            this.m_PlotEnvelope.LoadingEnd();
            // 
            // lblEnvelopeTitle
            // 
            this.lblEnvelopeTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblEnvelopeTitle.AutoSize = true;
            this.lblEnvelopeTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEnvelopeTitle.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblEnvelopeTitle.Location = new System.Drawing.Point(3, 413);
            this.lblEnvelopeTitle.Name = "lblEnvelopeTitle";
            this.lblEnvelopeTitle.Size = new System.Drawing.Size(458, 15);
            this.lblEnvelopeTitle.TabIndex = 28;
            this.lblEnvelopeTitle.Text = "Envelope vs  Sample";
            this.lblEnvelopeTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblImaginaryTitle
            // 
            this.lblImaginaryTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblImaginaryTitle.AutoSize = true;
            this.lblImaginaryTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblImaginaryTitle.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblImaginaryTitle.Location = new System.Drawing.Point(3, 209);
            this.lblImaginaryTitle.Name = "lblImaginaryTitle";
            this.lblImaginaryTitle.Size = new System.Drawing.Size(458, 15);
            this.lblImaginaryTitle.TabIndex = 27;
            this.lblImaginaryTitle.Text = "Imaginary Phase vs  Sample";
            this.lblImaginaryTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblRealTitle
            // 
            this.lblRealTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRealTitle.AutoSize = true;
            this.lblRealTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRealTitle.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblRealTitle.Location = new System.Drawing.Point(3, 5);
            this.lblRealTitle.Name = "lblRealTitle";
            this.lblRealTitle.Size = new System.Drawing.Size(458, 15);
            this.lblRealTitle.TabIndex = 26;
            this.lblRealTitle.Text = "Real Phase vs  Sample";
            this.lblRealTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_PlotRealPhase
            // 
            this.m_PlotRealPhase.LoadingBegin();
            this.m_PlotRealPhase.Border.Margin = 0;
            plotChannelTrace3.Color = System.Drawing.Color.Red;
            plotChannelTrace3.Name = "Channel 1";
            plotChannelTrace3.TitleText = "Channel 1";
            this.m_PlotRealPhase.Channels.Add(plotChannelTrace3);
            plotDataCursorXY3.Hint.Fill.Pen.Color = System.Drawing.SystemColors.InfoText;
            plotDataCursorXY3.Name = "Data-Cursor 1";
            plotDataCursorXY3.TitleText = "Data-Cursor 1";
            this.m_PlotRealPhase.DataCursors.Add(plotDataCursorXY3);
            plotDataView3.Name = "Data-View 1";
            plotDataView3.TitleText = "Data-View 1";
            this.m_PlotRealPhase.DataViews.Add(plotDataView3);
            this.m_PlotRealPhase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_PlotRealPhase.Location = new System.Drawing.Point(0, 20);
            this.m_PlotRealPhase.Margin = new System.Windows.Forms.Padding(0);
            this.m_PlotRealPhase.Name = "m_PlotRealPhase";
            this.m_PlotRealPhase.Size = new System.Drawing.Size(464, 184);
            this.m_PlotRealPhase.TabIndex = 32;
            plotXAxis3.DockOrder = 0;
            plotXAxis3.Name = "X-Axis 1";
            plotXAxis3.Title.Text = "X-Axis 1";
            this.m_PlotRealPhase.XAxes.Add(plotXAxis3);
            plotYAxis3.DockOrder = 0;
            plotYAxis3.Name = "Y-Axis 1";
            plotYAxis3.Title.Text = "Y-Axis 1";
            this.m_PlotRealPhase.YAxes.Add(plotYAxis3);
            this.m_PlotRealPhase.LoadingEnd();
            // 
            // pnlChannelA
            // 
            this.pnlChannelA.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlChannelA.BackColor = System.Drawing.Color.Blue;
            this.pnlChannelA.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlChannelA.ForeColor = System.Drawing.Color.Coral;
            this.pnlChannelA.Location = new System.Drawing.Point(75, 703);
            this.pnlChannelA.Name = "pnlChannelA";
            this.pnlChannelA.Size = new System.Drawing.Size(16, 16);
            this.pnlChannelA.TabIndex = 16;
            // 
            // pnlChannelB
            // 
            this.pnlChannelB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlChannelB.BackColor = System.Drawing.Color.DarkGreen;
            this.pnlChannelB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlChannelB.ForeColor = System.Drawing.Color.Coral;
            this.pnlChannelB.Location = new System.Drawing.Point(173, 704);
            this.pnlChannelB.Name = "pnlChannelB";
            this.pnlChannelB.Size = new System.Drawing.Size(16, 16);
            this.pnlChannelB.TabIndex = 17;
            // 
            // pnlChannelC
            // 
            this.pnlChannelC.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlChannelC.BackColor = System.Drawing.Color.DarkCyan;
            this.pnlChannelC.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlChannelC.ForeColor = System.Drawing.Color.Coral;
            this.pnlChannelC.Location = new System.Drawing.Point(271, 703);
            this.pnlChannelC.Name = "pnlChannelC";
            this.pnlChannelC.Size = new System.Drawing.Size(16, 16);
            this.pnlChannelC.TabIndex = 18;
            // 
            // pnlChannelD
            // 
            this.pnlChannelD.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlChannelD.BackColor = System.Drawing.Color.Magenta;
            this.pnlChannelD.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlChannelD.ForeColor = System.Drawing.Color.Coral;
            this.pnlChannelD.Location = new System.Drawing.Point(370, 703);
            this.pnlChannelD.Name = "pnlChannelD";
            this.pnlChannelD.Size = new System.Drawing.Size(16, 16);
            this.pnlChannelD.TabIndex = 19;
            // 
            // pnlChannelE
            // 
            this.pnlChannelE.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlChannelE.BackColor = System.Drawing.Color.Gold;
            this.pnlChannelE.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlChannelE.ForeColor = System.Drawing.Color.Coral;
            this.pnlChannelE.Location = new System.Drawing.Point(468, 703);
            this.pnlChannelE.Name = "pnlChannelE";
            this.pnlChannelE.Size = new System.Drawing.Size(16, 16);
            this.pnlChannelE.TabIndex = 20;
            // 
            // tbDataOne
            // 
            this.tbDataOne.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDataOne.BackColor = System.Drawing.Color.Black;
            this.tbDataOne.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbDataOne.ColumnModel = this.columnModel1;
            this.tbDataOne.ColumnResizing = false;
            this.tbDataOne.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.tbDataOne.FullRowSelect = true;
            this.tbDataOne.GridColor = System.Drawing.Color.DarkGray;
            this.tbDataOne.GridLines = XPTable.Models.GridLines.Both;
            this.tbDataOne.GridLineStyle = XPTable.Models.GridLineStyle.Dot;
            this.tbDataOne.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.tbDataOne.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.tbDataOne.HideSelection = true;
            this.tbDataOne.ImageList = null;
            this.tbDataOne.Location = new System.Drawing.Point(494, 495);
            this.tbDataOne.Name = "tbDataOne";
            this.tbDataOne.NoItemsText = "";
            this.tbDataOne.Size = new System.Drawing.Size(185, 202);
            this.tbDataOne.TabIndex = 28;
            this.tbDataOne.TableModel = this.tableModel1;
            this.tbDataOne.Text = "table1";
            // 
            // columnModel1
            // 
            this.columnModel1.Columns.AddRange(new XPTable.Models.Column[] {
            this.txtColDescription1,
            this.txtColValue1});
            // 
            // txtColDescription1
            // 
            this.txtColDescription1.SortOrder = System.Windows.Forms.SortOrder.None;
            this.txtColDescription1.Text = "Description";
            this.txtColDescription1.Width = 90;
            // 
            // txtColValue1
            // 
            this.txtColValue1.SortOrder = System.Windows.Forms.SortOrder.None;
            this.txtColValue1.Text = "Value";
            this.txtColValue1.Width = 90;
            // 
            // columnModel2
            // 
            this.columnModel2.Columns.AddRange(new XPTable.Models.Column[] {
            this.txtColDescription2,
            this.txtColValue2});
            // 
            // txtColDescription2
            // 
            this.txtColDescription2.SortOrder = System.Windows.Forms.SortOrder.None;
            this.txtColDescription2.Text = "Description";
            this.txtColDescription2.Width = 90;
            // 
            // txtColValue2
            // 
            this.txtColValue2.SortOrder = System.Windows.Forms.SortOrder.None;
            this.txtColValue2.Text = "Value";
            this.txtColValue2.Width = 90;
            // 
            // tbDataTwo
            // 
            this.tbDataTwo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDataTwo.BackColor = System.Drawing.Color.Black;
            this.tbDataTwo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbDataTwo.ColumnModel = this.columnModel2;
            this.tbDataTwo.ColumnResizing = false;
            this.tbDataTwo.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.tbDataTwo.FullRowSelect = true;
            this.tbDataTwo.GridColor = System.Drawing.Color.DarkGray;
            this.tbDataTwo.GridLines = XPTable.Models.GridLines.Both;
            this.tbDataTwo.GridLineStyle = XPTable.Models.GridLineStyle.Dot;
            this.tbDataTwo.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.tbDataTwo.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.tbDataTwo.HideSelection = true;
            this.tbDataTwo.ImageList = null;
            this.tbDataTwo.Location = new System.Drawing.Point(697, 495);
            this.tbDataTwo.Name = "tbDataTwo";
            this.tbDataTwo.NoItemsText = "";
            this.tbDataTwo.Size = new System.Drawing.Size(185, 202);
            this.tbDataTwo.TabIndex = 29;
            this.tbDataTwo.TableModel = this.tableModel2;
            this.tbDataTwo.Text = "table1";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            this.imageList1.Images.SetKeyName(5, "");
            this.imageList1.Images.SetKeyName(6, "");
            this.imageList1.Images.SetKeyName(7, "");
            this.imageList1.Images.SetKeyName(8, "");
            this.imageList1.Images.SetKeyName(9, "");
            this.imageList1.Images.SetKeyName(10, "");
            this.imageList1.Images.SetKeyName(11, "");
            this.imageList1.Images.SetKeyName(12, "");
            this.imageList1.Images.SetKeyName(13, "");
            // 
            // cmbTransceivers
            // 
            this.cmbTransceivers.Location = new System.Drawing.Point(105, 11);
            this.cmbTransceivers.Name = "cmbTransceivers";
            this.cmbTransceivers.Size = new System.Drawing.Size(193, 31);
            this.cmbTransceivers.TabIndex = 0;
            // 
            // cmbTransponders
            // 
            this.cmbTransponders.Location = new System.Drawing.Point(105, 48);
            this.cmbTransponders.Name = "cmbTransponders";
            this.cmbTransponders.Size = new System.Drawing.Size(193, 31);
            this.cmbTransponders.TabIndex = 1;
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(22, 54);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(77, 15);
            this.standardLabel2.TabIndex = 31;
            this.standardLabel2.Text = "Transponder";
            // 
            // lblChannelE
            // 
            this.lblChannelE.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblChannelE.AutoSize = true;
            this.lblChannelE.BackColor = System.Drawing.Color.Black;
            this.lblChannelE.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblChannelE.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblChannelE.Location = new System.Drawing.Point(398, 704);
            this.lblChannelE.Name = "lblChannelE";
            this.lblChannelE.Size = new System.Drawing.Size(64, 15);
            this.lblChannelE.TabIndex = 31;
            this.lblChannelE.Text = "Channel E";
            // 
            // standardLabel6
            // 
            this.standardLabel6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.standardLabel6.AutoSize = true;
            this.standardLabel6.BackColor = System.Drawing.Color.Black;
            this.standardLabel6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel6.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel6.Location = new System.Drawing.Point(299, 704);
            this.standardLabel6.Name = "standardLabel6";
            this.standardLabel6.Size = new System.Drawing.Size(65, 15);
            this.standardLabel6.TabIndex = 31;
            this.standardLabel6.Text = "Channel D";
            // 
            // standardLabel5
            // 
            this.standardLabel5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.standardLabel5.AutoSize = true;
            this.standardLabel5.BackColor = System.Drawing.Color.Black;
            this.standardLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel5.Location = new System.Drawing.Point(201, 704);
            this.standardLabel5.Name = "standardLabel5";
            this.standardLabel5.Size = new System.Drawing.Size(64, 15);
            this.standardLabel5.TabIndex = 31;
            this.standardLabel5.Text = "Channel C";
            // 
            // standardLabel4
            // 
            this.standardLabel4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.standardLabel4.AutoSize = true;
            this.standardLabel4.BackColor = System.Drawing.Color.Black;
            this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel4.Location = new System.Drawing.Point(103, 704);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new System.Drawing.Size(64, 15);
            this.standardLabel4.TabIndex = 31;
            this.standardLabel4.Text = "Channel B";
            // 
            // standardLabel3
            // 
            this.standardLabel3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.standardLabel3.AutoSize = true;
            this.standardLabel3.BackColor = System.Drawing.Color.Black;
            this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel3.Location = new System.Drawing.Point(6, 704);
            this.standardLabel3.Name = "standardLabel3";
            this.standardLabel3.Size = new System.Drawing.Size(63, 15);
            this.standardLabel3.TabIndex = 31;
            this.standardLabel3.Text = "Channel A";
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(29, 17);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(70, 15);
            this.standardLabel1.TabIndex = 31;
            this.standardLabel1.Text = "Transceiver";
            // 
            // m_CombinedElevationHemisphere
            // 
            this.m_CombinedElevationHemisphere.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CombinedElevationHemisphere.BackColor = System.Drawing.Color.Black;
            this.m_CombinedElevationHemisphere.Location = new System.Drawing.Point(488, 11);
            this.m_CombinedElevationHemisphere.Name = "m_CombinedElevationHemisphere";
            this.m_CombinedElevationHemisphere.Size = new System.Drawing.Size(405, 482);
            this.m_CombinedElevationHemisphere.TabIndex = 32;
            this.m_CombinedElevationHemisphere.Resize += new System.EventHandler(this.m_CombinedElevationHemisphere_Resize);
            // 
            // lblChannelJ
            // 
            this.lblChannelJ.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblChannelJ.AutoSize = true;
            this.lblChannelJ.BackColor = System.Drawing.Color.Black;
            this.lblChannelJ.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblChannelJ.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblChannelJ.Location = new System.Drawing.Point(398, 724);
            this.lblChannelJ.Name = "lblChannelJ";
            this.lblChannelJ.Size = new System.Drawing.Size(62, 15);
            this.lblChannelJ.TabIndex = 38;
            this.lblChannelJ.Text = "Channel J";
            // 
            // lblChannelI
            // 
            this.lblChannelI.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblChannelI.AutoSize = true;
            this.lblChannelI.BackColor = System.Drawing.Color.Black;
            this.lblChannelI.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblChannelI.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblChannelI.Location = new System.Drawing.Point(299, 724);
            this.lblChannelI.Name = "lblChannelI";
            this.lblChannelI.Size = new System.Drawing.Size(59, 15);
            this.lblChannelI.TabIndex = 40;
            this.lblChannelI.Text = "Channel I";
            // 
            // lblChannelH
            // 
            this.lblChannelH.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblChannelH.AutoSize = true;
            this.lblChannelH.BackColor = System.Drawing.Color.Black;
            this.lblChannelH.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblChannelH.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblChannelH.Location = new System.Drawing.Point(201, 724);
            this.lblChannelH.Name = "lblChannelH";
            this.lblChannelH.Size = new System.Drawing.Size(65, 15);
            this.lblChannelH.TabIndex = 39;
            this.lblChannelH.Text = "Channel H";
            // 
            // lblChannelG
            // 
            this.lblChannelG.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblChannelG.AutoSize = true;
            this.lblChannelG.BackColor = System.Drawing.Color.Black;
            this.lblChannelG.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblChannelG.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblChannelG.Location = new System.Drawing.Point(103, 724);
            this.lblChannelG.Name = "lblChannelG";
            this.lblChannelG.Size = new System.Drawing.Size(65, 15);
            this.lblChannelG.TabIndex = 42;
            this.lblChannelG.Text = "Channel G";
            // 
            // lblChannelF
            // 
            this.lblChannelF.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblChannelF.AutoSize = true;
            this.lblChannelF.BackColor = System.Drawing.Color.Black;
            this.lblChannelF.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblChannelF.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblChannelF.Location = new System.Drawing.Point(6, 724);
            this.lblChannelF.Name = "lblChannelF";
            this.lblChannelF.Size = new System.Drawing.Size(63, 15);
            this.lblChannelF.TabIndex = 41;
            this.lblChannelF.Text = "Channel F";
            // 
            // pnlChannelJ
            // 
            this.pnlChannelJ.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlChannelJ.BackColor = System.Drawing.Color.Gold;
            this.pnlChannelJ.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlChannelJ.ForeColor = System.Drawing.Color.Coral;
            this.pnlChannelJ.Location = new System.Drawing.Point(468, 723);
            this.pnlChannelJ.Name = "pnlChannelJ";
            this.pnlChannelJ.Size = new System.Drawing.Size(16, 16);
            this.pnlChannelJ.TabIndex = 37;
            // 
            // pnlChannelI
            // 
            this.pnlChannelI.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlChannelI.BackColor = System.Drawing.Color.Magenta;
            this.pnlChannelI.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlChannelI.ForeColor = System.Drawing.Color.Coral;
            this.pnlChannelI.Location = new System.Drawing.Point(370, 723);
            this.pnlChannelI.Name = "pnlChannelI";
            this.pnlChannelI.Size = new System.Drawing.Size(16, 16);
            this.pnlChannelI.TabIndex = 36;
            // 
            // pnlChannelH
            // 
            this.pnlChannelH.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlChannelH.BackColor = System.Drawing.Color.DarkCyan;
            this.pnlChannelH.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlChannelH.ForeColor = System.Drawing.Color.Coral;
            this.pnlChannelH.Location = new System.Drawing.Point(271, 723);
            this.pnlChannelH.Name = "pnlChannelH";
            this.pnlChannelH.Size = new System.Drawing.Size(16, 16);
            this.pnlChannelH.TabIndex = 35;
            // 
            // pnlChannelG
            // 
            this.pnlChannelG.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlChannelG.BackColor = System.Drawing.Color.DarkGreen;
            this.pnlChannelG.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlChannelG.ForeColor = System.Drawing.Color.Coral;
            this.pnlChannelG.Location = new System.Drawing.Point(173, 724);
            this.pnlChannelG.Name = "pnlChannelG";
            this.pnlChannelG.Size = new System.Drawing.Size(16, 16);
            this.pnlChannelG.TabIndex = 34;
            // 
            // pnlChannelF
            // 
            this.pnlChannelF.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlChannelF.BackColor = System.Drawing.Color.Blue;
            this.pnlChannelF.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlChannelF.ForeColor = System.Drawing.Color.Coral;
            this.pnlChannelF.Location = new System.Drawing.Point(75, 723);
            this.pnlChannelF.Name = "pnlChannelF";
            this.pnlChannelF.Size = new System.Drawing.Size(16, 16);
            this.pnlChannelF.TabIndex = 33;
            // 
            // lblChannelM
            // 
            this.lblChannelM.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblChannelM.AutoSize = true;
            this.lblChannelM.BackColor = System.Drawing.Color.Black;
            this.lblChannelM.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblChannelM.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblChannelM.Location = new System.Drawing.Point(201, 746);
            this.lblChannelM.Name = "lblChannelM";
            this.lblChannelM.Size = new System.Drawing.Size(67, 15);
            this.lblChannelM.TabIndex = 46;
            this.lblChannelM.Text = "Channel M";
            // 
            // lblChannelL
            // 
            this.lblChannelL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblChannelL.AutoSize = true;
            this.lblChannelL.BackColor = System.Drawing.Color.Black;
            this.lblChannelL.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblChannelL.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblChannelL.Location = new System.Drawing.Point(103, 746);
            this.lblChannelL.Name = "lblChannelL";
            this.lblChannelL.Size = new System.Drawing.Size(63, 15);
            this.lblChannelL.TabIndex = 48;
            this.lblChannelL.Text = "Channel L";
            // 
            // lblChannelK
            // 
            this.lblChannelK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblChannelK.AutoSize = true;
            this.lblChannelK.BackColor = System.Drawing.Color.Black;
            this.lblChannelK.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblChannelK.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblChannelK.Location = new System.Drawing.Point(6, 746);
            this.lblChannelK.Name = "lblChannelK";
            this.lblChannelK.Size = new System.Drawing.Size(64, 15);
            this.lblChannelK.TabIndex = 47;
            this.lblChannelK.Text = "Channel K";
            // 
            // pnlChannelM
            // 
            this.pnlChannelM.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlChannelM.BackColor = System.Drawing.Color.DarkCyan;
            this.pnlChannelM.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlChannelM.ForeColor = System.Drawing.Color.Coral;
            this.pnlChannelM.Location = new System.Drawing.Point(271, 745);
            this.pnlChannelM.Name = "pnlChannelM";
            this.pnlChannelM.Size = new System.Drawing.Size(16, 16);
            this.pnlChannelM.TabIndex = 45;
            // 
            // pnlChannelL
            // 
            this.pnlChannelL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlChannelL.BackColor = System.Drawing.Color.DarkGreen;
            this.pnlChannelL.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlChannelL.ForeColor = System.Drawing.Color.Coral;
            this.pnlChannelL.Location = new System.Drawing.Point(173, 746);
            this.pnlChannelL.Name = "pnlChannelL";
            this.pnlChannelL.Size = new System.Drawing.Size(16, 16);
            this.pnlChannelL.TabIndex = 44;
            // 
            // pnlChannelK
            // 
            this.pnlChannelK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlChannelK.BackColor = System.Drawing.Color.Blue;
            this.pnlChannelK.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlChannelK.ForeColor = System.Drawing.Color.Coral;
            this.pnlChannelK.Location = new System.Drawing.Point(75, 745);
            this.pnlChannelK.Name = "pnlChannelK";
            this.pnlChannelK.Size = new System.Drawing.Size(16, 16);
            this.pnlChannelK.TabIndex = 43;
            // 
            // AcousticSignalAnalysisForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(894, 771);
            this.Controls.Add(this.lblChannelM);
            this.Controls.Add(this.lblChannelL);
            this.Controls.Add(this.lblChannelK);
            this.Controls.Add(this.lblChannelJ);
            this.Controls.Add(this.pnlChannelM);
            this.Controls.Add(this.lblChannelI);
            this.Controls.Add(this.pnlChannelL);
            this.Controls.Add(this.lblChannelH);
            this.Controls.Add(this.pnlChannelK);
            this.Controls.Add(this.lblChannelG);
            this.Controls.Add(this.lblChannelF);
            this.Controls.Add(this.pnlChannelJ);
            this.Controls.Add(this.pnlChannelI);
            this.Controls.Add(this.pnlChannelH);
            this.Controls.Add(this.pnlChannelG);
            this.Controls.Add(this.pnlChannelF);
            this.Controls.Add(this.m_CombinedElevationHemisphere);
            this.Controls.Add(this.standardLabel2);
            this.Controls.Add(this.lblChannelE);
            this.Controls.Add(this.standardLabel6);
            this.Controls.Add(this.standardLabel5);
            this.Controls.Add(this.standardLabel4);
            this.Controls.Add(this.standardLabel3);
            this.Controls.Add(this.standardLabel1);
            this.Controls.Add(this.cmbTransceivers);
            this.Controls.Add(this.tbDataTwo);
            this.Controls.Add(this.tbDataOne);
            this.Controls.Add(this.pnlChannelE);
            this.Controls.Add(this.pnlChannelD);
            this.Controls.Add(this.pnlChannelC);
            this.Controls.Add(this.pnlChannelB);
            this.Controls.Add(this.pnlChannelA);
            this.Controls.Add(this.tablePlotControls);
            this.Controls.Add(this.cmbTransponders);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(900, 600);
            this.Name = "AcousticSignalAnalysisForm";
            this.Text = "Acoustic Signal Analysis Tool";
            this.Controls.SetChildIndex(this.cmbTransponders, 0);
            this.Controls.SetChildIndex(this.tablePlotControls, 0);
            this.Controls.SetChildIndex(this.pnlChannelA, 0);
            this.Controls.SetChildIndex(this.pnlChannelB, 0);
            this.Controls.SetChildIndex(this.pnlChannelC, 0);
            this.Controls.SetChildIndex(this.pnlChannelD, 0);
            this.Controls.SetChildIndex(this.pnlChannelE, 0);
            this.Controls.SetChildIndex(this.tbDataOne, 0);
            this.Controls.SetChildIndex(this.tbDataTwo, 0);
            this.Controls.SetChildIndex(this.cmbTransceivers, 0);
            this.Controls.SetChildIndex(this.standardLabel1, 0);
            this.Controls.SetChildIndex(this.standardLabel3, 0);
            this.Controls.SetChildIndex(this.standardLabel4, 0);
            this.Controls.SetChildIndex(this.standardLabel5, 0);
            this.Controls.SetChildIndex(this.standardLabel6, 0);
            this.Controls.SetChildIndex(this.lblChannelE, 0);
            this.Controls.SetChildIndex(this.standardLabel2, 0);
            this.Controls.SetChildIndex(this.m_CombinedElevationHemisphere, 0);
            this.Controls.SetChildIndex(this.pnlChannelF, 0);
            this.Controls.SetChildIndex(this.pnlChannelG, 0);
            this.Controls.SetChildIndex(this.pnlChannelH, 0);
            this.Controls.SetChildIndex(this.pnlChannelI, 0);
            this.Controls.SetChildIndex(this.pnlChannelJ, 0);
            this.Controls.SetChildIndex(this.lblChannelF, 0);
            this.Controls.SetChildIndex(this.lblChannelG, 0);
            this.Controls.SetChildIndex(this.pnlChannelK, 0);
            this.Controls.SetChildIndex(this.lblChannelH, 0);
            this.Controls.SetChildIndex(this.pnlChannelL, 0);
            this.Controls.SetChildIndex(this.lblChannelI, 0);
            this.Controls.SetChildIndex(this.pnlChannelM, 0);
            this.Controls.SetChildIndex(this.lblChannelJ, 0);
            this.Controls.SetChildIndex(this.lblChannelK, 0);
            this.Controls.SetChildIndex(this.m_CloseButton, 0);
            this.Controls.SetChildIndex(this.lblChannelL, 0);
            this.Controls.SetChildIndex(this.m_PrintButton, 0);
            this.Controls.SetChildIndex(this.lblChannelM, 0);
            this.tablePlotControls.ResumeLayout(false);
            this.tablePlotControls.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbDataOne)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbDataTwo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Ixmebex.UIControls.BeaconsCombo cmbTransponders;
        private System.Windows.Forms.TableLayoutPanel tablePlotControls;
        private System.Windows.Forms.Label lblImaginaryTitle;
        private System.Windows.Forms.Label lblRealTitle;
        private System.Windows.Forms.Label lblEnvelopeTitle;
        private System.Windows.Forms.Panel pnlChannelA;
        private System.Windows.Forms.Panel pnlChannelB;
        private System.Windows.Forms.Panel pnlChannelC;
        private System.Windows.Forms.Panel pnlChannelD;
        private System.Windows.Forms.Panel pnlChannelE;
        private Iocomp.Instrumentation.Plotting.Plot m_PlotEnvelope;
        private Iocomp.Instrumentation.Plotting.Plot m_PlotImaginary;
        private XPTable.Models.TableModel tableModel1;
        private XPTable.Models.Table tbDataOne;
        private XPTable.Models.ColumnModel columnModel1;
        private XPTable.Models.TextColumn txtColDescription1;
        private XPTable.Models.TextColumn txtColValue1;
        private XPTable.Models.TableModel tableModel2;
        private XPTable.Models.ColumnModel columnModel2;
        private XPTable.Models.Table tbDataTwo;
        private XPTable.Models.TextColumn txtColDescription2;
        private XPTable.Models.TextColumn txtColValue2;
        private System.Windows.Forms.ImageList imageList1;
        private Iocomp.Instrumentation.Plotting.Plot m_PlotRealPhase;
        private Ixmebex.UIControls.TransceiversComboControl cmbTransceivers;
        private Ixmebex.UIControls.StandardLabel standardLabel1;
        private Ixmebex.UIControls.StandardLabel standardLabel2;
        private Ixmebex.UIControls.StandardLabel standardLabel3;
        private Ixmebex.UIControls.StandardLabel standardLabel4;
        private Ixmebex.UIControls.StandardLabel standardLabel5;
        private Ixmebex.UIControls.StandardLabel standardLabel6;
        private Ixmebex.UIControls.StandardLabel lblChannelE;
        private Ixmebex.UIControls.CombinedElevationHemisphere m_CombinedElevationHemisphere;
        private Ixmebex.UIControls.StandardLabel lblChannelJ;
        private Ixmebex.UIControls.StandardLabel lblChannelI;
        private Ixmebex.UIControls.StandardLabel lblChannelH;
        private Ixmebex.UIControls.StandardLabel lblChannelG;
        private Ixmebex.UIControls.StandardLabel lblChannelF;
        private System.Windows.Forms.Panel pnlChannelJ;
        private System.Windows.Forms.Panel pnlChannelI;
        private System.Windows.Forms.Panel pnlChannelH;
        private System.Windows.Forms.Panel pnlChannelG;
        private System.Windows.Forms.Panel pnlChannelF;
        private Ixmebex.UIControls.StandardLabel lblChannelM;
        private Ixmebex.UIControls.StandardLabel lblChannelL;
        private Ixmebex.UIControls.StandardLabel lblChannelK;
        private System.Windows.Forms.Panel pnlChannelM;
        private System.Windows.Forms.Panel pnlChannelL;
        private System.Windows.Forms.Panel pnlChannelK;
    }
}
