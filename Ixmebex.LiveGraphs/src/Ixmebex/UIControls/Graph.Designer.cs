namespace Ixmebex.UIControls
{
    partial class Graph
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
			Iocomp.Classes.PlotDataCursorChannel m_plotDataCursorChannel = new Iocomp.Classes.PlotDataCursorChannel();
			Iocomp.Classes.PlotDataView m_plotDataView1 = new Iocomp.Classes.PlotDataView();
			Iocomp.Classes.PlotLegendBasic m_plotLegendBasic1 = new Iocomp.Classes.PlotLegendBasic();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Graph));
			this.m_Plot = new Iocomp.Instrumentation.Plotting.Plot();
			this.m_CustomImageList = new System.Windows.Forms.ImageList(this.components);
			this.m_StandardToolBar = new Iocomp.Instrumentation.Plotting.PlotToolBarStandard();
			this.ResumeButton = new Iocomp.Classes.PlotToolBarButton();
			this.PauseButton = new Iocomp.Classes.PlotToolBarButton();
			this.Separator1 = new System.Windows.Forms.ToolBarButton();
			this.ZoomOutButton = new Iocomp.Classes.PlotToolBarButton();
			this.ZoomInButton = new Iocomp.Classes.PlotToolBarButton();
			this.ZoomSelectionButton = new Iocomp.Classes.PlotToolBarButton();
			this.ZoomToFitButton = new System.Windows.Forms.ToolBarButton();
			this.Separator3 = new System.Windows.Forms.ToolBarButton();
			this.CursorButton = new Iocomp.Classes.PlotToolBarButton();
			this.GridButton = new System.Windows.Forms.ToolBarButton();
			this.LegendButton = new System.Windows.Forms.ToolBarButton();
			this.MarkersButton = new System.Windows.Forms.ToolBarButton();
			this.Separator4 = new System.Windows.Forms.ToolBarButton();
			this.PropertiesButton = new Iocomp.Classes.PlotToolBarButton();
			this.PrinterButton = new System.Windows.Forms.ToolBarButton();
			this.SuspendLayout();
			this.m_Plot.LoadingBegin();
			// 
			// m_Plot
			// 
			this.m_Plot.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
			this.m_Plot.Border.Margin = 0;
			this.m_Plot.Border.Style = Iocomp.Types.BorderStyleControl.None;
			m_plotDataCursorChannel.Hint.Fill.Pen.Color = System.Drawing.SystemColors.InfoText;
			m_plotDataCursorChannel.Line.Style = Iocomp.Types.PlotPenStyle.Dot;
			m_plotDataCursorChannel.Line.Thickness = 2;
			m_plotDataCursorChannel.Name = "DataCursor";
			m_plotDataCursorChannel.Pointer1Position = 0.45;
			m_plotDataCursorChannel.Pointer2Position = 0.55;
			m_plotDataCursorChannel.Style = Iocomp.Types.PlotDataCursorMultipleStyle.PointerHorizVert;
			m_plotDataCursorChannel.TitleText = "Cursor";
			m_plotDataCursorChannel.UserCanEdit = false;
			this.m_Plot.DataCursors.Add(m_plotDataCursorChannel);
			m_plotDataView1.CanFocus = false;
			m_plotDataView1.FillInside.Pen.Visible = false;
			m_plotDataView1.FillInside.Visible = false;
			m_plotDataView1.Name = "Data-View 1";
			m_plotDataView1.TitleText = "Data-View 1";
			m_plotDataView1.UserCanEdit = false;
			this.m_Plot.DataViews.Add(m_plotDataView1);
			this.m_Plot.DefaultGridLineColor = System.Drawing.Color.FromArgb(64, 64, 64);
			m_plotLegendBasic1.CanFocus = false;
			m_plotLegendBasic1.ContextMenuEnabled = false;
			m_plotLegendBasic1.DockMargin = 0;
			m_plotLegendBasic1.DockOrder = 0;
			m_plotLegendBasic1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			m_plotLegendBasic1.Name = "Legend 1";
			m_plotLegendBasic1.TitleText = "Legend 1";
			m_plotLegendBasic1.UserCanEdit = false;
			this.m_Plot.Legends.Add(m_plotLegendBasic1);
			this.m_Plot.Location = new System.Drawing.Point(0, 26);
			this.m_Plot.Margin = new System.Windows.Forms.Padding(0);
			this.m_Plot.Name = "m_Plot";
			this.m_Plot.Size = new System.Drawing.Size(607, 375);
			this.m_Plot.TabIndex = 0;
			this.m_Plot.Resize += new System.EventHandler(this.m_Plot_Resize);
			this.m_Plot.LoadingEnd();
			// 
			// m_CustomImageList
			// 
			this.m_CustomImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer) (resources.GetObject("m_CustomImageList.ImageStream")));
			this.m_CustomImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.m_CustomImageList.Images.SetKeyName(0, "Play16x16.png");
			this.m_CustomImageList.Images.SetKeyName(1, "Pause16x16.png");
			this.m_CustomImageList.Images.SetKeyName(2, "PanAxes16x16.png");
			this.m_CustomImageList.Images.SetKeyName(3, "ZoomAxes16x16.png");
			this.m_CustomImageList.Images.SetKeyName(4, "ZoomOut16x16.png");
			this.m_CustomImageList.Images.SetKeyName(5, "ZoomIn16x16.png");
			this.m_CustomImageList.Images.SetKeyName(6, "Pointer16x16.png");
			this.m_CustomImageList.Images.SetKeyName(7, "ZoomSelection16x16.png");
			this.m_CustomImageList.Images.SetKeyName(8, "Cursor16x16.png");
			this.m_CustomImageList.Images.SetKeyName(9, "Properties16x16.png");
			this.m_CustomImageList.Images.SetKeyName(10, "Blank16x16.png");
			this.m_CustomImageList.Images.SetKeyName(11, "Blank16x16.png");
			this.m_CustomImageList.Images.SetKeyName(12, "Blank16x16.png");
			this.m_CustomImageList.Images.SetKeyName(13, "Blank16x16.png");
			this.m_CustomImageList.Images.SetKeyName(14, "ZoomToFit16x16.png");
			this.m_CustomImageList.Images.SetKeyName(15, "Gridlines16x16.png");
			this.m_CustomImageList.Images.SetKeyName(16, "Markers16x16.png");
			this.m_CustomImageList.Images.SetKeyName(17, "Legend16x16.png");
			this.m_CustomImageList.Images.SetKeyName(18, "Printer16x16.png");
			// 
			// m_StandardToolBar
			// 
			this.m_StandardToolBar.LoadingBegin();
			this.m_StandardToolBar.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_StandardToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.m_StandardToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.ResumeButton,
            this.PauseButton,
            this.Separator1,
            this.ZoomOutButton,
            this.ZoomInButton,
            this.ZoomSelectionButton,
            this.ZoomToFitButton,
            this.Separator3,
            this.CursorButton,
            this.GridButton,
            this.LegendButton,
            this.MarkersButton,
            this.Separator4,
            this.PropertiesButton,
            this.PrinterButton});
			this.m_StandardToolBar.Dock = System.Windows.Forms.DockStyle.None;
			this.m_StandardToolBar.DropDownArrows = true;
			this.m_StandardToolBar.ImageList = this.m_CustomImageList;
			this.m_StandardToolBar.Location = new System.Drawing.Point(0, -2);
			this.m_StandardToolBar.Margin = new System.Windows.Forms.Padding(0);
			this.m_StandardToolBar.Name = "m_StandardToolBar";
			this.m_StandardToolBar.Plot = this.m_Plot;
			this.m_StandardToolBar.ShowToolTips = true;
			this.m_StandardToolBar.Size = new System.Drawing.Size(608, 28);
			this.m_StandardToolBar.TabIndex = 1;
			this.m_StandardToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.m_StandardToolBar_ButtonClick);
			this.m_StandardToolBar.LoadingEnd();
			// 
			// ResumeButton
			// 
			this.ResumeButton.LoadingBegin();
			this.ResumeButton.Enabled = false;
			this.ResumeButton.ImageIndex = 0;
			this.ResumeButton.Name = "ResumeButton";
			this.ResumeButton.ToolTipText = "Resume";
			this.ResumeButton.LoadingEnd();
			// 
			// PauseButton
			// 
			this.PauseButton.LoadingBegin();
			this.PauseButton.Command = Iocomp.Types.PlotToolBarCommandStyle.Pause;
			this.PauseButton.ImageIndex = 1;
			this.PauseButton.Name = "PauseButton";
			this.PauseButton.ToolTipText = "Pause";
			this.PauseButton.LoadingEnd();
			// 
			// Separator1
			// 
			this.Separator1.ImageIndex = 10;
			this.Separator1.Name = "Separator1";
			// 
			// ZoomOutButton
			// 
			this.ZoomOutButton.LoadingBegin();
			this.ZoomOutButton.Command = Iocomp.Types.PlotToolBarCommandStyle.ZoomOut;
			this.ZoomOutButton.ImageIndex = 4;
			this.ZoomOutButton.Name = "ZoomOutButton";
			this.ZoomOutButton.ToolTipText = "Zoom-Out";
			this.ZoomOutButton.LoadingEnd();
			// 
			// ZoomInButton
			// 
			this.ZoomInButton.LoadingBegin();
			this.ZoomInButton.Command = Iocomp.Types.PlotToolBarCommandStyle.ZoomIn;
			this.ZoomInButton.ImageIndex = 5;
			this.ZoomInButton.Name = "ZoomInButton";
			this.ZoomInButton.ToolTipText = "Zoom-In";
			this.ZoomInButton.LoadingEnd();
			// 
			// ZoomSelectionButton
			// 
			this.ZoomSelectionButton.LoadingBegin();
			this.ZoomSelectionButton.Command = Iocomp.Types.PlotToolBarCommandStyle.ZoomSelection;
			this.ZoomSelectionButton.ImageIndex = 7;
			this.ZoomSelectionButton.Name = "ZoomSelectionButton";
			this.ZoomSelectionButton.ToolTipText = "Zoom Selection";
			this.ZoomSelectionButton.LoadingEnd();
			// 
			// ZoomToFitButton
			// 
			this.ZoomToFitButton.ImageIndex = 14;
			this.ZoomToFitButton.Name = "ZoomToFitButton";
			this.ZoomToFitButton.ToolTipText = "Zoom to Fit  Y-Values";
			// 
			// Separator3
			// 
			this.Separator3.ImageIndex = 10;
			this.Separator3.Name = "Separator3";
			// 
			// CursorButton
			// 
			this.CursorButton.LoadingBegin();
			this.CursorButton.Command = Iocomp.Types.PlotToolBarCommandStyle.Cursor;
			this.CursorButton.ImageIndex = 8;
			this.CursorButton.Name = "CursorButton";
			this.CursorButton.ToolTipText = "Cursor";
			this.CursorButton.LoadingEnd();
			// 
			// GridButton
			// 
			this.GridButton.ImageIndex = 15;
			this.GridButton.Name = "GridButton";
			this.GridButton.Pushed = true;
			this.GridButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.GridButton.ToolTipText = "Grid";
			// 
			// LegendButton
			// 
			this.LegendButton.ImageIndex = 17;
			this.LegendButton.Name = "LegendButton";
			this.LegendButton.Pushed = true;
			this.LegendButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.LegendButton.ToolTipText = "Legend";
			// 
			// MarkersButton
			// 
			this.MarkersButton.ImageIndex = 16;
			this.MarkersButton.Name = "MarkersButton";
			this.MarkersButton.Pushed = true;
			this.MarkersButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.MarkersButton.ToolTipText = "Markers";
			// 
			// Separator4
			// 
			this.Separator4.ImageIndex = 10;
			this.Separator4.Name = "Separator4";
			// 
			// PropertiesButton
			// 
			this.PropertiesButton.LoadingBegin();
			this.PropertiesButton.Command = Iocomp.Types.PlotToolBarCommandStyle.Properties;
			this.PropertiesButton.ImageIndex = 9;
			this.PropertiesButton.Name = "PropertiesButton";
			this.PropertiesButton.ToolTipText = "Edit Properties";
			this.PropertiesButton.LoadingEnd();
			// 
			// PrinterButton
			// 
			this.PrinterButton.ImageIndex = 18;
			this.PrinterButton.Name = "PrinterButton";
			this.PrinterButton.ToolTipText = "Print";
			// 
			// Graph
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_Plot);
			this.Controls.Add(this.m_StandardToolBar);
			this.Name = "Graph";
			this.Size = new System.Drawing.Size(607, 401);
			this.Load += new System.EventHandler(this.GraphingCtrl_Load);
			this.Controls.SetChildIndex(this.m_StandardToolBar, 0);
			this.Controls.SetChildIndex(this.m_Plot, 0);
			this.Controls.SetChildIndex(this.m_PrintButton, 0);
			this.Controls.SetChildIndex(this.m_CloseButton, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

        }
		#endregion

		private Iocomp.Instrumentation.Plotting.Plot                    m_Plot;
		private System.Windows.Forms.ImageList                          m_CustomImageList;
		private System.Windows.Forms.ToolBarButton GridButton;
		private System.Windows.Forms.ToolBarButton MarkersButton;
		private System.Windows.Forms.ToolBarButton Separator1;
		private System.Windows.Forms.ToolBarButton Separator3;
		private System.Windows.Forms.ToolBarButton ZoomToFitButton;
		private System.Windows.Forms.ToolBarButton LegendButton;

		private System.Windows.Forms.ToolBarButton Separator4;
		private System.Windows.Forms.ToolBarButton PrinterButton;
        private Iocomp.Instrumentation.Plotting.PlotToolBarStandard m_StandardToolBar;
        private Iocomp.Classes.PlotToolBarButton ResumeButton;
        private Iocomp.Classes.PlotToolBarButton PauseButton;
        private Iocomp.Classes.PlotToolBarButton ZoomOutButton;
        private Iocomp.Classes.PlotToolBarButton ZoomInButton;
        private Iocomp.Classes.PlotToolBarButton ZoomSelectionButton;
        private Iocomp.Classes.PlotToolBarButton CursorButton;
        private Iocomp.Classes.PlotToolBarButton PropertiesButton;


		[System.Runtime.InteropServices.DllImport("user32.dll")]
		private static extern bool EmptyClipboard();
    }
}
