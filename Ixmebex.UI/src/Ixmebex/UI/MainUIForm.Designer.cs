using System;

namespace Ixmebex.UI
{
    public partial class MainUIForm : UIControls.BaseForm, IMainUIHost, IUserTransactionLog
    {

        //NOTE: The following procedure is required by the Windows Forms Designer
        //It can be modified using the Windows Forms Designer.
        //Do not modify it using the code editor.
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainUIForm));
            GroupInterrogateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            GroupInterrogateRootMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            GroupInterrogateStatusViewerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            BSMMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            MRAMsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            RPSMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            TransceiverFirmwareDownloadToolMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            NSHFirmwareDownloadToolMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ESHSupportToolMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            XSENSCalibrationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            aboutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            AcousticSignalAnalysisToolMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            WayPointsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            importWayPointsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exportWayPointsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            removeAllUserWayPointsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            AcousticSynchronisationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            AcousticTravelTimesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            AdvancedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ManualCommandMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            AttitudeHeadingCalibrationToolMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            AverageFixToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            TransceiverToShipCalibrationToolMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            NoisePlotToolMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            TransceiverAdmittanceTestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            FactoryCalibrationToolMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            PhasecalibrationToolMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            GraphEditorMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            PingerLocatorMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            RemoteInstrumentSynchMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            SimulateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            alarmsHistoryViewerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            backdropMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            backdropOptionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            becomeMasterMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            chartOptionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            clearPositionHistoryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            commsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            configurationExportHelpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            dataExportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            deleteWayPointMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            doNotEditToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            editJobMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            EnvironmentalMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            eventsHistoryViewerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            explorerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            generalOptionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            GeodesyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            guidedHelpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            helpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            showFrequencyChartMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            showManualMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            showHardwareManualMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            showTrainingVideosMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            diskCleanupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            jobMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            newJobMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            openJobMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            saveJobMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            saveAsTemplateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            temporaryUnlockToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            printScreenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            loggingMaintenanceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            MaintenanceToolsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
            menuOptionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            OptionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            reportsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparatorEND = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparatorSTART = new System.Windows.Forms.ToolStripSeparator();
            toolsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ArrayPlannerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            CASIUSMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            QuickTrackToolMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ERAMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewBeaconsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewClearPositionHistoryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewCommsPortsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewINSMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            m_BeaconCalibrationStateContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
            m_ChartBackgroundContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
            m_Chart_EverythingElse_SplitCont = new System.Windows.Forms.SplitContainer();
            m_DualNavText_MiniViewer_SplitCont = new System.Windows.Forms.SplitContainer();
            m_NavText1_NavText2_SplitCont = new System.Windows.Forms.SplitContainer();
            m_NavTextControl1 = new UIControls.NavText();
            m_NavTextControl2 = new UIControls.NavText();
            m_MiniViewerElementHost = new System.Windows.Forms.Integration.ElementHost();
            m_WpfMiniViewer = new WpfControls.WpfMiniViewer();
            m_DayNightButton = new UIControls.StandardButton();
            m_DeleteWayPointContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont = new System.Windows.Forms.SplitContainer();
            m_DeviceStatus_TrackingButtons_SplitCont = new System.Windows.Forms.SplitContainer();
            m_DeviceStatusPanel = new UIControls.NavDeviceStatusPanel();
            m_NavTrackingBarPanel = new System.Windows.Forms.FlowLayoutPanel();
            m_EnvironmentalButton = new UIControls.StandardButton();
            m_FrameOfReferenceCombo = new UIControls.FrameOfReferenceComboHost();
            m_JobEditButton = new UIControls.StandardButton();
            m_MainTooltip = new System.Windows.Forms.ToolTip(components);
            m_ViewBeaconsButton = new UIControls.StandardButton();
            m_ViewEventsButton = new UIControls.StandardButton();
            m_ViewCommsButton = new UIControls.StandardButton();
            m_MenuBar = new System.Windows.Forms.MenuStrip();
            m_MenuBar_EverythingElse_SplitCont = new System.Windows.Forms.SplitContainer();
            m_SpecialFlowlayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            m_NavToolBarFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            m_QuickTrackToolButton = new UIControls.StandardButton();
            m_ViewCommsTableButton = new UIControls.StandardButton();
            m_ViewReportsButton = new UIControls.StandardButton();
            m_PrintButton = new UIControls.StandardButton();
            m_StatusBar_EverythingElse_SplitCont = new System.Windows.Forms.SplitContainer();
            m_StatusBar = new System.Windows.Forms.StatusStrip();
            m_StatusBarAlarmIcon = new System.Windows.Forms.ToolStripStatusLabel();
            m_StatusBarAlarmText = new System.Windows.Forms.ToolStripStatusLabel();
            m_StatusBarSplitter0 = new System.Windows.Forms.ToolStripSeparator();
            m_StatusBarConnectionNumber = new System.Windows.Forms.ToolStripStatusLabel();
            m_StatusBarSplitter1 = new System.Windows.Forms.ToolStripSeparator();
            m_StatusBarDualRedundantState = new System.Windows.Forms.ToolStripStatusLabel();
            m_StatusBarSplitter2 = new System.Windows.Forms.ToolStripSeparator();
            m_StatusBarJobName = new System.Windows.Forms.ToolStripStatusLabel();
            m_StatusBarSplitter3 = new System.Windows.Forms.ToolStripSeparator();
            m_TimeOfDay = new System.Windows.Forms.ToolStripStatusLabel();
            m_OpenJobDialog = new System.Windows.Forms.OpenFileDialog();
            m_SaveJobDialog = new System.Windows.Forms.SaveFileDialog();
            m_StatusBarAlarmTimer = new System.Windows.Forms.Timer(components);
            m_BeaconCalibrationStateContextMenu.SuspendLayout();
            m_ChartBackgroundContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)m_Chart_EverythingElse_SplitCont).BeginInit();
            m_Chart_EverythingElse_SplitCont.Panel1.SuspendLayout();
            m_Chart_EverythingElse_SplitCont.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)m_DualNavText_MiniViewer_SplitCont).BeginInit();
            m_DualNavText_MiniViewer_SplitCont.Panel1.SuspendLayout();
            m_DualNavText_MiniViewer_SplitCont.Panel2.SuspendLayout();
            m_DualNavText_MiniViewer_SplitCont.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)m_NavText1_NavText2_SplitCont).BeginInit();
            m_NavText1_NavText2_SplitCont.Panel1.SuspendLayout();
            m_NavText1_NavText2_SplitCont.Panel2.SuspendLayout();
            m_NavText1_NavText2_SplitCont.SuspendLayout();
            m_DeleteWayPointContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)m_DeviceStatusTrackingButtons_EverythingElse_SplitCont).BeginInit();
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.Panel1.SuspendLayout();
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.Panel2.SuspendLayout();
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)m_DeviceStatus_TrackingButtons_SplitCont).BeginInit();
            m_DeviceStatus_TrackingButtons_SplitCont.Panel1.SuspendLayout();
            m_DeviceStatus_TrackingButtons_SplitCont.Panel2.SuspendLayout();
            m_DeviceStatus_TrackingButtons_SplitCont.SuspendLayout();
            m_MenuBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)m_MenuBar_EverythingElse_SplitCont).BeginInit();
            m_MenuBar_EverythingElse_SplitCont.Panel1.SuspendLayout();
            m_MenuBar_EverythingElse_SplitCont.Panel2.SuspendLayout();
            m_MenuBar_EverythingElse_SplitCont.SuspendLayout();
            m_SpecialFlowlayoutPanel.SuspendLayout();
            m_NavToolBarFlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)m_StatusBar_EverythingElse_SplitCont).BeginInit();
            m_StatusBar_EverythingElse_SplitCont.Panel1.SuspendLayout();
            m_StatusBar_EverythingElse_SplitCont.Panel2.SuspendLayout();
            m_StatusBar_EverythingElse_SplitCont.SuspendLayout();
            m_StatusBar.SuspendLayout();
            SuspendLayout();
            // 
            // GroupInterrogateMenuItem
            // 
            GroupInterrogateMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            GroupInterrogateMenuItem.Name = "GroupInterrogateMenuItem";
            GroupInterrogateMenuItem.Size = new System.Drawing.Size(298, 34);
            GroupInterrogateMenuItem.Text = "&Control Tool";
            GroupInterrogateMenuItem.Click += GroupInterrogateMenuItem_Click;
            // 
            // GroupInterrogateRootMenuItem
            // 
            GroupInterrogateRootMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { GroupInterrogateMenuItem, GroupInterrogateStatusViewerMenuItem });
            GroupInterrogateRootMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            GroupInterrogateRootMenuItem.Name = "GroupInterrogateRootMenuItem";
            GroupInterrogateRootMenuItem.Size = new System.Drawing.Size(317, 34);
            GroupInterrogateRootMenuItem.Text = "&Group Interrogate";
            GroupInterrogateStatusViewerMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            GroupInterrogateStatusViewerMenuItem.Name = "GroupInterrogateStatusViewerMenuItem";
            GroupInterrogateStatusViewerMenuItem.Size = new System.Drawing.Size(298, 34);
            GroupInterrogateStatusViewerMenuItem.Text = "&Reply Status Viewer";
            GroupInterrogateStatusViewerMenuItem.Click += groupReplyStatusViewerMenuItem_Click;
            // 
            // BSMMenuItem
            // 
            BSMMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            BSMMenuItem.Name = "BSMMenuItem";
            BSMMenuItem.Size = new System.Drawing.Size(317, 34);
            BSMMenuItem.Text = "Sensor M&onitoring";
            BSMMenuItem.Click += BSMMenuItem_Click;
            // 
            // MRAMsMenuItem
            // 
            MRAMsMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            MRAMsMenuItem.Name = "MRAMsMenuItem";
            MRAMsMenuItem.Size = new System.Drawing.Size(317, 34);
            MRAMsMenuItem.Text = "M&RAMS";
            MRAMsMenuItem.Click += MRAMsMenuItem_Click;
            // 
            // RPSMenuItem
            // 
            RPSMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            RPSMenuItem.Name = "RPSMenuItem";
            RPSMenuItem.Size = new System.Drawing.Size(317, 34);
            RPSMenuItem.Text = "R&iser Profiling";
            RPSMenuItem.Click += RPSMenuItem_Click;
            // 
            // TransceiverFirmwareDownloadToolMenuItem
            // 
            TransceiverFirmwareDownloadToolMenuItem.Enabled = false;
            TransceiverFirmwareDownloadToolMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            TransceiverFirmwareDownloadToolMenuItem.Name = "TransceiverFirmwareDownloadToolMenuItem";
            TransceiverFirmwareDownloadToolMenuItem.Size = new System.Drawing.Size(526, 34);
            TransceiverFirmwareDownloadToolMenuItem.Text = "&Transceiver Firmware Download";
            TransceiverFirmwareDownloadToolMenuItem.Click += TransceiverFirmwareDownloadToolMenuItem_Click;
            // 
            // NSHFirmwareDownloadToolMenuItem
            // 
            NSHFirmwareDownloadToolMenuItem.Enabled = false;
            NSHFirmwareDownloadToolMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            NSHFirmwareDownloadToolMenuItem.Name = "NSHFirmwareDownloadToolMenuItem";
            NSHFirmwareDownloadToolMenuItem.Size = new System.Drawing.Size(526, 34);
            NSHFirmwareDownloadToolMenuItem.Text = "&NSH Firmware Download";
            NSHFirmwareDownloadToolMenuItem.Click += NSHFirmwareDownloadToolMenuItem_Click;
            // 
            // ESHSupportToolMenuItem
            // 
            ESHSupportToolMenuItem.Enabled = false;
            ESHSupportToolMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            ESHSupportToolMenuItem.Name = "ESHSupportToolMenuItem";
            ESHSupportToolMenuItem.Size = new System.Drawing.Size(526, 34);
            ESHSupportToolMenuItem.Text = "&ESH Support";
            ESHSupportToolMenuItem.Click += ESHSupportToolMenuItem_Click;
            // 
            // XSENSCalibrationMenuItem
            // 
            XSENSCalibrationMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            XSENSCalibrationMenuItem.Name = "XSENSCalibrationMenuItem";
            XSENSCalibrationMenuItem.Size = new System.Drawing.Size(526, 34);
            XSENSCalibrationMenuItem.Text = "Magnetic Compass Calibration";
            XSENSCalibrationMenuItem.Click += XSENSCalibrationMenuItem_Click;
            // 
            // aboutMenuItem
            // 
            aboutMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            aboutMenuItem.Name = "aboutMenuItem";
            aboutMenuItem.Size = new System.Drawing.Size(344, 34);
            aboutMenuItem.Text = "&About ...";
            aboutMenuItem.Click += aboutMenuItem_Click;
            // 
            // AcousticSignalAnalysisToolMenuItem
            // 
            AcousticSignalAnalysisToolMenuItem.Enabled = false;
            AcousticSignalAnalysisToolMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            AcousticSignalAnalysisToolMenuItem.Name = "AcousticSignalAnalysisToolMenuItem";
            AcousticSignalAnalysisToolMenuItem.Size = new System.Drawing.Size(526, 34);
            AcousticSignalAnalysisToolMenuItem.Text = "Aco&ustic Signal Analysis";
            AcousticSignalAnalysisToolMenuItem.Click += acousticSignalAnalysisToolMenuItem_Click;
            // 
            // WayPointsMenuItem
            // 
            WayPointsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { importWayPointsMenuItem, exportWayPointsMenuItem, removeAllUserWayPointsMenuItem });
            WayPointsMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            WayPointsMenuItem.Name = "WayPointsMenuItem";
            WayPointsMenuItem.Size = new System.Drawing.Size(317, 34);
            WayPointsMenuItem.Text = "&Waypoints";
            // 
            // importWayPointsMenuItem
            // 
            importWayPointsMenuItem.Enabled = false;
            importWayPointsMenuItem.Name = "importWayPointsMenuItem";
            importWayPointsMenuItem.Size = new System.Drawing.Size(204, 34);
            importWayPointsMenuItem.Text = "&Import...";
            importWayPointsMenuItem.Click += importWayPointsMenuItem_Click;
            // 
            // exportWayPointsMenuItem
            // 
            exportWayPointsMenuItem.Enabled = false;
            exportWayPointsMenuItem.Name = "exportWayPointsMenuItem";
            exportWayPointsMenuItem.Size = new System.Drawing.Size(204, 34);
            exportWayPointsMenuItem.Text = "&Export...";
            exportWayPointsMenuItem.Click += exportWayPointsMenuItem_Click;
            // 
            // removeAllUserWayPointsMenuItem
            // 
            removeAllUserWayPointsMenuItem.Enabled = false;
            removeAllUserWayPointsMenuItem.Name = "removeAllUserWayPointsMenuItem";
            removeAllUserWayPointsMenuItem.Size = new System.Drawing.Size(204, 34);
            removeAllUserWayPointsMenuItem.Text = "&Remove All";
            removeAllUserWayPointsMenuItem.Click += removeAllUserWayPointsMenuItem_Click;
            // 
            // AcousticSynchronisationMenuItem
            // 
            AcousticSynchronisationMenuItem.Enabled = false;
            AcousticSynchronisationMenuItem.Name = "AcousticSynchronisationMenuItem";
            AcousticSynchronisationMenuItem.Size = new System.Drawing.Size(526, 34);
            AcousticSynchronisationMenuItem.Text = "&Acoustic Synchronisation";
            AcousticSynchronisationMenuItem.Click += acousticSynchronisationMenuItem_Click;
            // 
            // AcousticTravelTimesToolStripMenuItem
            // 
            AcousticTravelTimesToolStripMenuItem.Enabled = false;
            AcousticTravelTimesToolStripMenuItem.Name = "AcousticTravelTimesToolStripMenuItem";
            AcousticTravelTimesToolStripMenuItem.Size = new System.Drawing.Size(317, 34);
            AcousticTravelTimesToolStripMenuItem.Text = "Ac&oustic Travel Times";
            AcousticTravelTimesToolStripMenuItem.Click += acousticTravelTimesToolStripMenuItem_Click;
            // 
            // AdvancedToolStripMenuItem
            // 
            AdvancedToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { ManualCommandMenuItem, toolStripSeparator11, AttitudeHeadingCalibrationToolMenuItem, AverageFixToolStripMenuItem, XSENSCalibrationMenuItem, TransceiverToShipCalibrationToolMenuItem, toolStripSeparator8, AcousticSignalAnalysisToolMenuItem, NoisePlotToolMenuItem, toolStripSeparator12, TransceiverAdmittanceTestToolStripMenuItem, FactoryCalibrationToolMenuItem, TransceiverFirmwareDownloadToolMenuItem, PhasecalibrationToolMenuItem, toolStripSeparator7, AcousticSynchronisationMenuItem, GraphEditorMenuItem, ESHSupportToolMenuItem, NSHFirmwareDownloadToolMenuItem, PingerLocatorMenuItem, RemoteInstrumentSynchMenuItem, SimulateToolStripMenuItem });
            AdvancedToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            AdvancedToolStripMenuItem.Name = "AdvancedToolStripMenuItem";
            AdvancedToolStripMenuItem.Size = new System.Drawing.Size(317, 34);
            AdvancedToolStripMenuItem.Text = "&Advanced";
            // 
            // ManualCommandMenuItem
            // 
            ManualCommandMenuItem.Enabled = false;
            ManualCommandMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            ManualCommandMenuItem.Name = "ManualCommandMenuItem";
            ManualCommandMenuItem.Size = new System.Drawing.Size(526, 34);
            ManualCommandMenuItem.Text = "&Manual Command";
            ManualCommandMenuItem.Click += manualCommandMenuItem_Click;
            // 
            // toolStripSeparator11
            // 
            toolStripSeparator11.Name = "toolStripSeparator11";
            toolStripSeparator11.Size = new System.Drawing.Size(523, 6);
            // 
            // AttitudeHeadingCalibrationToolMenuItem
            // 
            AttitudeHeadingCalibrationToolMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            AttitudeHeadingCalibrationToolMenuItem.Name = "AttitudeHeadingCalibrationToolMenuItem";
            AttitudeHeadingCalibrationToolMenuItem.Size = new System.Drawing.Size(526, 34);
            AttitudeHeadingCalibrationToolMenuItem.Text = "&Attitude/Heading Calibration";
            AttitudeHeadingCalibrationToolMenuItem.Click += attitudeHeadingCalibrationToolMenuItem_Click;
            // 
            // AverageFixToolStripMenuItem
            // 
            AverageFixToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            AverageFixToolStripMenuItem.Name = "AverageFixToolStripMenuItem";
            AverageFixToolStripMenuItem.Size = new System.Drawing.Size(526, 34);
            AverageFixToolStripMenuItem.Text = "&Average Fix Tool";
            AverageFixToolStripMenuItem.Click += averageFixToolStripMenuItem_Click;
            // 
            // TransceiverToShipCalibrationToolMenuItem
            // 
            TransceiverToShipCalibrationToolMenuItem.Enabled = false;
            TransceiverToShipCalibrationToolMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            TransceiverToShipCalibrationToolMenuItem.Name = "TransceiverToShipCalibrationToolMenuItem";
            TransceiverToShipCalibrationToolMenuItem.Size = new System.Drawing.Size(526, 34);
            TransceiverToShipCalibrationToolMenuItem.Text = "Transceiver To &Ship Calibration";
            TransceiverToShipCalibrationToolMenuItem.Click += transceiverToShipCalibrationToolMenuItem_Click;
            // 
            // toolStripSeparator8
            // 
            toolStripSeparator8.Name = "toolStripSeparator8";
            toolStripSeparator8.Size = new System.Drawing.Size(523, 6);
            // 
            // NoisePlotToolMenuItem
            // 
            NoisePlotToolMenuItem.Enabled = false;
            NoisePlotToolMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            NoisePlotToolMenuItem.Name = "NoisePlotToolMenuItem";
            NoisePlotToolMenuItem.Size = new System.Drawing.Size(526, 34);
            NoisePlotToolMenuItem.Text = "&Noise Plot";
            NoisePlotToolMenuItem.Click += noisePlotToolMenuItem_Click;
            // 
            // toolStripSeparator12
            // 
            toolStripSeparator12.Name = "toolStripSeparator12";
            toolStripSeparator12.Size = new System.Drawing.Size(523, 6);
            // 
            // TransceiverAdmittanceTestToolStripMenuItem
            // 
            TransceiverAdmittanceTestToolStripMenuItem.Enabled = false;
            TransceiverAdmittanceTestToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            TransceiverAdmittanceTestToolStripMenuItem.Name = "TransceiverAdmittanceTestToolStripMenuItem";
            TransceiverAdmittanceTestToolStripMenuItem.Size = new System.Drawing.Size(526, 34);
            TransceiverAdmittanceTestToolStripMenuItem.Text = "Transceiver Admittan&ce Test";
            TransceiverAdmittanceTestToolStripMenuItem.Click += TransceiverAdmittanceTestToolMenuItem_Click;
            // 
            // FactoryCalibrationToolMenuItem
            // 
            FactoryCalibrationToolMenuItem.Enabled = false;
            FactoryCalibrationToolMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            FactoryCalibrationToolMenuItem.Name = "FactoryCalibrationToolMenuItem";
            FactoryCalibrationToolMenuItem.Size = new System.Drawing.Size(526, 34);
            FactoryCalibrationToolMenuItem.Text = "Transceiver &Factory Calibration";
            FactoryCalibrationToolMenuItem.Click += factoryCalibrationToolMenuItem_Click;
            // 
            // PhasecalibrationToolMenuItem
            // 
            PhasecalibrationToolMenuItem.Enabled = false;
            PhasecalibrationToolMenuItem.Name = "PhasecalibrationToolMenuItem";
            PhasecalibrationToolMenuItem.Size = new System.Drawing.Size(526, 34);
            PhasecalibrationToolMenuItem.Text = "Transceiver Phase Calibration";
            PhasecalibrationToolMenuItem.Click += phasecalibrationToolMenuItem_Click;
            // 
            // toolStripSeparator7
            // 
            toolStripSeparator7.Name = "toolStripSeparator7";
            toolStripSeparator7.Size = new System.Drawing.Size(523, 6);
            // 
            // GraphEditorMenuItem
            // 
            GraphEditorMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            GraphEditorMenuItem.Name = "GraphEditorMenuItem";
            GraphEditorMenuItem.Size = new System.Drawing.Size(526, 34);
            GraphEditorMenuItem.Text = "&Graphs";
            GraphEditorMenuItem.Click += liveGraphToolMenuItem_Click;
            // 
            // PingerLocatorMenuItem
            // 
            PingerLocatorMenuItem.Name = "PingerLocatorMenuItem";
            PingerLocatorMenuItem.Size = new System.Drawing.Size(526, 34);
            PingerLocatorMenuItem.Text = "&Pinger Locator";
            PingerLocatorMenuItem.Click += PingerLocatorMenuItem_Click;
            // 
            // RemoteInstrumentSynchMenuItem
            // 
            RemoteInstrumentSynchMenuItem.Name = "RemoteInstrumentSynchMenuItem";
            RemoteInstrumentSynchMenuItem.Size = new System.Drawing.Size(526, 34);
            RemoteInstrumentSynchMenuItem.Text = "&Remote Instrument Time Synchronisation";
            RemoteInstrumentSynchMenuItem.Click += RemoteInstrumentSynchMenuItem_Click;
            // 
            // SimulateToolStripMenuItem
            // 
            SimulateToolStripMenuItem.CheckOnClick = true;
            SimulateToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            SimulateToolStripMenuItem.Name = "SimulateToolStripMenuItem";
            SimulateToolStripMenuItem.Size = new System.Drawing.Size(526, 34);
            SimulateToolStripMenuItem.Text = "&Simulate";
            SimulateToolStripMenuItem.CheckedChanged += ToolsSimulate_CheckChanged;
            // 
            // alarmsHistoryViewerMenuItem
            //
            alarmsHistoryViewerMenuItem.Enabled = false;
            alarmsHistoryViewerMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            alarmsHistoryViewerMenuItem.Name = "alarmsHistoryViewerMenuItem";
            alarmsHistoryViewerMenuItem.Size = new System.Drawing.Size(311, 34);
            alarmsHistoryViewerMenuItem.Text = "&Alarms";
            alarmsHistoryViewerMenuItem.Click += alarmsHistoryViewerMenuItem_Click;
            // 
            // backdropMenuItem
            // 
            backdropMenuItem.Font = new System.Drawing.Font("Tahoma", 12F);
            backdropMenuItem.Name = "backdropMenuItem";
            backdropMenuItem.Size = new System.Drawing.Size(228, 24);
            backdropMenuItem.Text = "Change Backdrop...";
            backdropMenuItem.Click += backdropOptionsMenuItem_Click;
            // 
            // backdropOptionsMenuItem
            // 
            backdropOptionsMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            backdropOptionsMenuItem.Name = "backdropOptionsMenuItem";
            backdropOptionsMenuItem.Size = new System.Drawing.Size(205, 34);
            backdropOptionsMenuItem.Text = "&Backdrop...";
            backdropOptionsMenuItem.Click += backdropOptionsMenuItem_Click;
            // 
            // becomeMasterMenuItem
            // 
            becomeMasterMenuItem.Enabled = false;
            becomeMasterMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            becomeMasterMenuItem.Name = "becomeMasterMenuItem";
            becomeMasterMenuItem.Size = new System.Drawing.Size(276, 34);
            becomeMasterMenuItem.Text = "&Become Master";
            becomeMasterMenuItem.Click += becomeMasterMenuItem_Click;
            // 
            // chartOptionsMenuItem
            // 
            chartOptionsMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            chartOptionsMenuItem.Name = "chartOptionsMenuItem";
            chartOptionsMenuItem.Size = new System.Drawing.Size(205, 34);
            chartOptionsMenuItem.Text = "&Chart...";
            chartOptionsMenuItem.Click += chartOptionsMenuItem_Click;
            // 
            // clearPositionHistoryMenuItem
            // 
            clearPositionHistoryMenuItem.Font = new System.Drawing.Font("Tahoma", 12F);
            clearPositionHistoryMenuItem.Name = "clearPositionHistoryMenuItem";
            clearPositionHistoryMenuItem.Size = new System.Drawing.Size(228, 24);
            clearPositionHistoryMenuItem.Text = "Clear Position History";
            clearPositionHistoryMenuItem.Click += ClearPositionHistoryMenuItem_Click;
            // 
            // commsMenuItem
            // 
            commsMenuItem.Enabled = false;
            commsMenuItem.Name = "commsMenuItem";
            commsMenuItem.Size = new System.Drawing.Size(311, 34);
            commsMenuItem.Text = "&Comms";
            commsMenuItem.Click += commsMenuItem_Click;
            // 
            // configurationExportHelpMenuItem
            //
            configurationExportHelpMenuItem.Enabled = false;
            configurationExportHelpMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            configurationExportHelpMenuItem.Name = "configurationExportHelpMenuItem";
            configurationExportHelpMenuItem.Size = new System.Drawing.Size(344, 34);
            configurationExportHelpMenuItem.Text = "&Ixmebex Support ...";
            configurationExportHelpMenuItem.Click += configurationExportHelpMenuItem_Click;
            // 
            // dataExportMenuItem
            //
            dataExportMenuItem.Enabled = false;
            dataExportMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            dataExportMenuItem.Name = "dataExportMenuItem";
            dataExportMenuItem.Size = new System.Drawing.Size(243, 34);
            dataExportMenuItem.Text = "&Data Export...";
            dataExportMenuItem.Click += DataExportMaintenanceMenuItem_Click;
            // 
            // deleteWayPointMenuItem
            // 
            deleteWayPointMenuItem.Font = new System.Drawing.Font("Tahoma", 12F);
            deleteWayPointMenuItem.Name = "deleteWayPointMenuItem";
            deleteWayPointMenuItem.Size = new System.Drawing.Size(120, 24);
            deleteWayPointMenuItem.Text = "Delete";
            deleteWayPointMenuItem.Click += deleteWayPointMenuItem_Click;
            // 
            // doNotEditToolStripMenuItem
            // 
            doNotEditToolStripMenuItem.Name = "doNotEditToolStripMenuItem";
            doNotEditToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
            doNotEditToolStripMenuItem.Text = "Do not edit";
            // 
            // editJobMenuItem
            //
            editJobMenuItem.Enabled = false;
            editJobMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            editJobMenuItem.Name = "editJobMenuItem";
            editJobMenuItem.Size = new System.Drawing.Size(276, 34);
            editJobMenuItem.Text = "S&etup ...";
            editJobMenuItem.Click += editJobMenuItem_Click;
            // 
            // EnvironmentalMenuItem
            // 
            EnvironmentalMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            EnvironmentalMenuItem.Name = "EnvironmentalMenuItem";
            EnvironmentalMenuItem.Size = new System.Drawing.Size(317, 34);
            EnvironmentalMenuItem.Text = "&Environmental";
            EnvironmentalMenuItem.Click += environmentalMenuItem_Click;
            // 
            // eventsHistoryViewerMenuItem
            //
            eventsHistoryViewerMenuItem.Enabled = false;
            eventsHistoryViewerMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            eventsHistoryViewerMenuItem.Name = "eventsHistoryViewerMenuItem";
            eventsHistoryViewerMenuItem.Size = new System.Drawing.Size(311, 34);
            eventsHistoryViewerMenuItem.Text = "&Events";
            eventsHistoryViewerMenuItem.Click += eventsHistoryViewerMenuItem_Click;
            // 
            // exitMenuItem
            // 
            exitMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            exitMenuItem.Name = "exitMenuItem";
            exitMenuItem.Size = new System.Drawing.Size(276, 34);
            exitMenuItem.Text = "E&xit";
            exitMenuItem.Click += exitMenuItem_Click;
            // 
            // explorerToolStripMenuItem
            // 
            explorerToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            explorerToolStripMenuItem.Name = "explorerToolStripMenuItem";
            explorerToolStripMenuItem.Size = new System.Drawing.Size(243, 34);
            explorerToolStripMenuItem.Text = "E&xplore Files";
            explorerToolStripMenuItem.Click += explorerToolStripMenuItem_Click;
            // 
            // exportToolStripMenuItem
            // 
            exportToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            exportToolStripMenuItem.Size = new System.Drawing.Size(243, 34);
            exportToolStripMenuItem.Text = "Job Ex&port...";
            exportToolStripMenuItem.Click += exportToolStripMenuItem_Click;
            // 
            // generalOptionsMenuItem
            // 
            generalOptionsMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            generalOptionsMenuItem.Name = "generalOptionsMenuItem";
            generalOptionsMenuItem.Size = new System.Drawing.Size(205, 34);
            generalOptionsMenuItem.Text = "&General...";
            generalOptionsMenuItem.Click += generalOptionsMenuItem_Click;
            // 
            // GeodesyMenuItem
            // 
            GeodesyMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            GeodesyMenuItem.Name = "GeodesyMenuItem";
            GeodesyMenuItem.Size = new System.Drawing.Size(317, 34);
            GeodesyMenuItem.Text = "Geo&desy";
            GeodesyMenuItem.Click += goedesyMenuItem_Click;
            // 
            // guidedHelpMenuItem
            // 
            guidedHelpMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            guidedHelpMenuItem.Name = "guidedHelpMenuItem";
            guidedHelpMenuItem.Size = new System.Drawing.Size(344, 34);
            guidedHelpMenuItem.Text = "&Guided Help";
            guidedHelpMenuItem.Click += guidedHelpMenuItem_Click;
            // 
            // helpMenuItem
            // 
            helpMenuItem.BackgroundImage = (System.Drawing.Image)resources.GetObject("helpMenuItem.BackgroundImage");
            helpMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { configurationExportHelpMenuItem, toolStripSeparator3, showFrequencyChartMenuItem, showManualMenuItem, showHardwareManualMenuItem, showTrainingVideosMenuItem, guidedHelpMenuItem, aboutMenuItem });
            helpMenuItem.ForeColor = System.Drawing.Color.SteelBlue;
            helpMenuItem.Name = "helpMenuItem";
            helpMenuItem.Size = new System.Drawing.Size(72, 58);
            helpMenuItem.Text = "&Help";
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new System.Drawing.Size(341, 6);
            // 
            // showFrequencyChartMenuItem
            // 
            showFrequencyChartMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            showFrequencyChartMenuItem.Name = "showFrequencyChartMenuItem";
            showFrequencyChartMenuItem.Size = new System.Drawing.Size(344, 34);
            showFrequencyChartMenuItem.Text = "&Frequency Chart";
            showFrequencyChartMenuItem.Click += showFrequencyChartMenuItem_Click;
            // 
            // showManualMenuItem
            //
            showManualMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            showManualMenuItem.Name = "showManualMenuItem";
            showManualMenuItem.Size = new System.Drawing.Size(344, 34);
            showManualMenuItem.Text = "&Operators Manual (PDF)";
            showManualMenuItem.Click += showManualMenuItem_Click;
            // 
            // showHardwareManualMenuItem
            //
            showHardwareManualMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            showHardwareManualMenuItem.Name = "showHardwareManualMenuItem";
            showHardwareManualMenuItem.Size = new System.Drawing.Size(344, 34);
            showHardwareManualMenuItem.Text = "&Hardware Manuals (PDF)";
            showHardwareManualMenuItem.Click += showHardwareManualMenuItem_Click;
            // 
            // showTrainingVideosMenuItem
            // 
            showTrainingVideosMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            showTrainingVideosMenuItem.Name = "showTrainingVideosMenuItem";
            showTrainingVideosMenuItem.Size = new System.Drawing.Size(344, 34);
            showTrainingVideosMenuItem.Text = "&Training Videos";
            showTrainingVideosMenuItem.Click += showTrainingVideosMenuItem_Click;
            // 
            // importToolStripMenuItem
            //
            importToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            importToolStripMenuItem.Name = "importToolStripMenuItem";
            importToolStripMenuItem.Size = new System.Drawing.Size(243, 34);
            importToolStripMenuItem.Text = "Job &Import...";
            importToolStripMenuItem.Click += importToolStripMenuItem_Click;
            // 
            // diskCleanupToolStripMenuItem
            // 
            diskCleanupToolStripMenuItem.Enabled = false;
            diskCleanupToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            diskCleanupToolStripMenuItem.Name = "diskCleanupToolStripMenuItem";
            diskCleanupToolStripMenuItem.Size = new System.Drawing.Size(243, 34);
            diskCleanupToolStripMenuItem.Text = "Disk &Cleanup...";
            diskCleanupToolStripMenuItem.Click += diskCleanupToolStripMenuItem_Click;
            // 
            // jobMenuItem
            // 
            jobMenuItem.BackgroundImage = (System.Drawing.Image)resources.GetObject("jobMenuItem.BackgroundImage");
            jobMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { editJobMenuItem, becomeMasterMenuItem, toolStripSeparator13, newJobMenuItem, openJobMenuItem, toolStripSeparator14, saveJobMenuItem, saveAsToolStripMenuItem, saveAsTemplateToolStripMenuItem, toolStripSeparator16, temporaryUnlockToolStripMenuItem, toolStripSeparator15, printScreenMenuItem, exitMenuItem });
            jobMenuItem.ForeColor = System.Drawing.Color.SteelBlue;
            jobMenuItem.Name = "jobMenuItem";
            jobMenuItem.Size = new System.Drawing.Size(102, 58);
            jobMenuItem.Text = "&System";
            // 
            // toolStripSeparator13
            //
            toolStripSeparator13.ForeColor = System.Drawing.Color.SteelBlue;
            toolStripSeparator13.Name = "toolStripSeparator13";
            toolStripSeparator13.Size = new System.Drawing.Size(273, 6);
            // 
            // newJobMenuItem
            //
            newJobMenuItem.Enabled = false;
            newJobMenuItem.Name = "newJobMenuItem";
            newJobMenuItem.Size = new System.Drawing.Size(276, 34);
            newJobMenuItem.Text = "&New ...";
            newJobMenuItem.Click += newJobMenuItem_Click;
            // 
            // openJobMenuItem
            //
            openJobMenuItem.Enabled = false;
            openJobMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            openJobMenuItem.Name = "openJobMenuItem";
            openJobMenuItem.Size = new System.Drawing.Size(276, 34);
            openJobMenuItem.Text = "&Open ...";
            openJobMenuItem.Click += openJobMenuItem_Click;
            // 
            // toolStripSeparator14
            // 
            toolStripSeparator14.ForeColor = System.Drawing.Color.SteelBlue;
            toolStripSeparator14.Name = "toolStripSeparator14";
            toolStripSeparator14.Size = new System.Drawing.Size(273, 6);
            // 
            // saveJobMenuItem
            //
            saveJobMenuItem.Enabled = false;
            saveJobMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            saveJobMenuItem.Name = "saveJobMenuItem";
            saveJobMenuItem.Size = new System.Drawing.Size(276, 34);
            saveJobMenuItem.Text = "&Save";
            saveJobMenuItem.Click += saveJobMenuItem_Click;
            // 
            // saveAsToolStripMenuItem
            //
            saveAsToolStripMenuItem.Enabled = false;
            saveAsToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            saveAsToolStripMenuItem.Size = new System.Drawing.Size(276, 34);
            saveAsToolStripMenuItem.Text = "Save &As ...";
            saveAsToolStripMenuItem.Click += saveAsJobMenuItem_Click;
            // 
            // saveAsTemplateToolStripMenuItem
            // 
            saveAsTemplateToolStripMenuItem.Enabled = false;
            saveAsTemplateToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            saveAsTemplateToolStripMenuItem.Name = "saveAsTemplateToolStripMenuItem";
            saveAsTemplateToolStripMenuItem.Size = new System.Drawing.Size(276, 34);
            saveAsTemplateToolStripMenuItem.Text = "Save as &Template";
            saveAsTemplateToolStripMenuItem.Click += saveAsTemplateToolStripMenuItem_Click;
            // 
            // toolStripSeparator16
            //
            toolStripSeparator16.ForeColor = System.Drawing.Color.SteelBlue;
            toolStripSeparator16.Name = "toolStripSeparator16";
            toolStripSeparator16.Size = new System.Drawing.Size(273, 6);
            // 
            // temporaryUnlockToolStripMenuItem
            // 
            temporaryUnlockToolStripMenuItem.Enabled = false;
            temporaryUnlockToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            temporaryUnlockToolStripMenuItem.Name = "temporaryUnlockToolStripMenuItem";
            temporaryUnlockToolStripMenuItem.Size = new System.Drawing.Size(276, 34);
            temporaryUnlockToolStripMenuItem.Text = "Override &UI Lock";
            temporaryUnlockToolStripMenuItem.Click += temporaryUnlockToolStripMenuItem_Click;
            // 
            // toolStripSeparator15
            // 
            toolStripSeparator15.ForeColor = System.Drawing.Color.SteelBlue;
            toolStripSeparator15.Name = "toolStripSeparator15";
            toolStripSeparator15.Size = new System.Drawing.Size(273, 6);
            // 
            // printScreenMenuItem
            //
            printScreenMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            printScreenMenuItem.Name = "printScreenMenuItem";
            printScreenMenuItem.Size = new System.Drawing.Size(276, 34);
            printScreenMenuItem.Text = "&Print ...";
            printScreenMenuItem.Click += printScreenMenuItem_Click;
            // 
            // loggingMaintenanceMenuItem
            //
            loggingMaintenanceMenuItem.Enabled = false;
            loggingMaintenanceMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            loggingMaintenanceMenuItem.Name = "loggingMaintenanceMenuItem";
            loggingMaintenanceMenuItem.Size = new System.Drawing.Size(243, 34);
            loggingMaintenanceMenuItem.Text = "&Logging";
            loggingMaintenanceMenuItem.Click += loggingMaintenanceMenuItem_Click;
            // 
            // MaintenanceToolsMenuItem
            // 
            MaintenanceToolsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { explorerToolStripMenuItem, loggingMaintenanceMenuItem, toolStripSeparator4, dataExportMenuItem, exportToolStripMenuItem, importToolStripMenuItem, toolStripSeparator17, diskCleanupToolStripMenuItem });
            MaintenanceToolsMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            MaintenanceToolsMenuItem.Name = "MaintenanceToolsMenuItem";
            MaintenanceToolsMenuItem.Size = new System.Drawing.Size(317, 34);
            MaintenanceToolsMenuItem.Text = "Main&tenance";
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new System.Drawing.Size(240, 6);
            // 
            // toolStripSeparator17
            //
            toolStripSeparator17.ForeColor = System.Drawing.Color.SteelBlue;
            toolStripSeparator17.Name = "toolStripSeparator17";
            toolStripSeparator17.Size = new System.Drawing.Size(240, 6);
            // 
            // menuOptionsMenuItem
            // 
            menuOptionsMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            menuOptionsMenuItem.Name = "menuOptionsMenuItem";
            menuOptionsMenuItem.Size = new System.Drawing.Size(205, 34);
            menuOptionsMenuItem.Text = "&Menu...";
            menuOptionsMenuItem.Click += menuOptionsMenuItem_Click;
            // 
            // OptionsMenuItem
            // 
            OptionsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { generalOptionsMenuItem, backdropOptionsMenuItem, chartOptionsMenuItem, menuOptionsMenuItem });
            OptionsMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            OptionsMenuItem.Name = "OptionsMenuItem";
            OptionsMenuItem.Size = new System.Drawing.Size(317, 34);
            OptionsMenuItem.Text = "&Options";
            // 
            // reportsMenuItem
            //
            reportsMenuItem.Enabled = false;
            reportsMenuItem.Name = "reportsMenuItem";
            reportsMenuItem.Size = new System.Drawing.Size(311, 34);
            reportsMenuItem.Text = "&Telegrams";
            reportsMenuItem.Click += reportsMenuItem_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(314, 6);
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(314, 6);
            // 
            // toolStripSeparator5
            // 
            toolStripSeparator5.Name = "toolStripSeparator5";
            toolStripSeparator5.Size = new System.Drawing.Size(308, 6);
            // 
            // toolStripSeparator6
            // 
            toolStripSeparator6.Name = "toolStripSeparator6";
            toolStripSeparator6.Size = new System.Drawing.Size(308, 6);
            // 
            // toolStripSeparator9
            // 
            toolStripSeparator9.Name = "toolStripSeparator9";
            toolStripSeparator9.Size = new System.Drawing.Size(426, 6);
            // 
            // toolStripSeparator10
            // 
            toolStripSeparator10.Name = "toolStripSeparator10";
            toolStripSeparator10.Size = new System.Drawing.Size(426, 6);
            // 
            // toolStripSeparatorEND
            // 
            toolStripSeparatorEND.Name = "toolStripSeparatorEND";
            toolStripSeparatorEND.Size = new System.Drawing.Size(314, 6);
            // 
            // toolStripSeparatorSTART
            // 
            toolStripSeparatorSTART.Name = "toolStripSeparatorSTART";
            toolStripSeparatorSTART.Size = new System.Drawing.Size(314, 6);
            // 
            // toolsMenuItem
            // 
            toolsMenuItem.BackgroundImage = (System.Drawing.Image)resources.GetObject("toolsMenuItem.BackgroundImage");
            toolsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { AcousticTravelTimesToolStripMenuItem, ArrayPlannerMenuItem, CASIUSMenuItem, EnvironmentalMenuItem, GeodesyMenuItem, GroupInterrogateRootMenuItem, QuickTrackToolMenuItem, WayPointsMenuItem, toolStripSeparatorSTART, ERAMenuItem, MRAMsMenuItem, BSMMenuItem, RPSMenuItem, toolStripSeparatorEND, AdvancedToolStripMenuItem, toolStripSeparator2, MaintenanceToolsMenuItem, toolStripSeparator1, OptionsMenuItem });
            toolsMenuItem.ForeColor = System.Drawing.Color.SteelBlue;
            toolsMenuItem.Name = "toolsMenuItem";
            toolsMenuItem.Size = new System.Drawing.Size(81, 58);
            toolsMenuItem.Text = "&Tools";
            // 
            // ArrayPlannerMenuItem
            // 
            ArrayPlannerMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            ArrayPlannerMenuItem.Name = "ArrayPlannerMenuItem";
            ArrayPlannerMenuItem.Size = new System.Drawing.Size(317, 34);
            ArrayPlannerMenuItem.Text = "&Array Planner";
            ArrayPlannerMenuItem.Click += viewArrayPlannerMenuItem_Click;
            // 
            // CASIUSMenuItem
            // 
            CASIUSMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            CASIUSMenuItem.Name = "CASIUSMenuItem";
            CASIUSMenuItem.Size = new System.Drawing.Size(317, 34);
            CASIUSMenuItem.Text = "&CASIUS";
            CASIUSMenuItem.Click += viewCASIUSMenuItem_Click;
            // 
            // QuickTrackToolMenuItem
            // 
            QuickTrackToolMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            QuickTrackToolMenuItem.Name = "QuickTrackToolMenuItem";
            QuickTrackToolMenuItem.Size = new System.Drawing.Size(317, 34);
            QuickTrackToolMenuItem.Text = "&Quick Track Tool";
            QuickTrackToolMenuItem.Click += viewQuickTrackToolMenuItem_Click;
            // 
            // ERAMenuItem
            // 
            ERAMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            ERAMenuItem.Name = "ERAMenuItem";
            ERAMenuItem.Size = new System.Drawing.Size(317, 34);
            ERAMenuItem.Text = "&ERA";
            ERAMenuItem.Click += viewERAMenuItem_Click;
            // 
            // viewBeaconsMenuItem
            //
            viewBeaconsMenuItem.Enabled = false;
            viewBeaconsMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            viewBeaconsMenuItem.Name = "viewBeaconsMenuItem";
            viewBeaconsMenuItem.Size = new System.Drawing.Size(311, 34);
            viewBeaconsMenuItem.Text = "&Beacons";
            viewBeaconsMenuItem.Click += viewBeaconsMenuItem_Click;
            // 
            // viewClearPositionHistoryMenuItem
            // 
            viewClearPositionHistoryMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            viewClearPositionHistoryMenuItem.Name = "viewClearPositionHistoryMenuItem";
            viewClearPositionHistoryMenuItem.Size = new System.Drawing.Size(311, 34);
            viewClearPositionHistoryMenuItem.Text = "Clear &Position History";
            viewClearPositionHistoryMenuItem.Click += ClearPositionHistoryMenuItem_Click;
            // 
            // viewCommsPortsMenuItem
            // 
            viewCommsPortsMenuItem.Enabled = false;
            viewCommsPortsMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            viewCommsPortsMenuItem.Name = "viewCommsPortsMenuItem";
            viewCommsPortsMenuItem.Size = new System.Drawing.Size(311, 34);
            viewCommsPortsMenuItem.Text = "&Ports";
            viewCommsPortsMenuItem.Click += viewCommsTableMenuItem_Click;
            // 
            // viewINSMenuItem
            // 
            viewINSMenuItem.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            viewINSMenuItem.Name = "viewINSMenuItem";
            viewINSMenuItem.Size = new System.Drawing.Size(311, 34);
            viewINSMenuItem.Text = "&Lodestar";
            viewINSMenuItem.Click += viewINSMenuItem_Click;
            // 
            // viewToolStripMenuItem
            // 
            viewToolStripMenuItem.BackgroundImage = (System.Drawing.Image)resources.GetObject("viewToolStripMenuItem.BackgroundImage");
            viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { viewBeaconsMenuItem, viewCommsPortsMenuItem, viewINSMenuItem, reportsMenuItem, toolStripSeparator6, alarmsHistoryViewerMenuItem, eventsHistoryViewerMenuItem, commsMenuItem, toolStripSeparator5, viewClearPositionHistoryMenuItem });
            viewToolStripMenuItem.ForeColor = System.Drawing.Color.SteelBlue;
            viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            viewToolStripMenuItem.Size = new System.Drawing.Size(75, 58);
            viewToolStripMenuItem.Text = "&View";
            // 
            // m_BeaconCalibrationStateContextMenu
            // 
            m_BeaconCalibrationStateContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { doNotEditToolStripMenuItem });
            m_BeaconCalibrationStateContextMenu.Name = "contextMenuStrip1";
            m_BeaconCalibrationStateContextMenu.Size = new System.Drawing.Size(134, 26);
            // 
            // m_ChartBackgroundContextMenu
            // 
            m_ChartBackgroundContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { backdropMenuItem, clearPositionHistoryMenuItem });
            m_ChartBackgroundContextMenu.Name = "m_ChartBackgroundContextMenu";
            m_ChartBackgroundContextMenu.Size = new System.Drawing.Size(229, 52);
            // 
            // m_Chart_EverythingElse_SplitCont
            // 
            m_Chart_EverythingElse_SplitCont.BackColor = System.Drawing.Color.MidnightBlue;
            m_Chart_EverythingElse_SplitCont.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_Chart_EverythingElse_SplitCont.Dock = System.Windows.Forms.DockStyle.Fill;
            m_Chart_EverythingElse_SplitCont.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            m_Chart_EverythingElse_SplitCont.ForeColor = System.Drawing.Color.Black;
            m_Chart_EverythingElse_SplitCont.Location = new System.Drawing.Point(0, 0);
            m_Chart_EverythingElse_SplitCont.Name = "m_Chart_EverythingElse_SplitCont";
            // 
            // m_Chart_EverythingElse_SplitCont.Panel1
            // 
            m_Chart_EverythingElse_SplitCont.Panel1.Controls.Add(m_DualNavText_MiniViewer_SplitCont);
            m_Chart_EverythingElse_SplitCont.Panel1MinSize = 200;
            // 
            // m_Chart_EverythingElse_SplitCont.Panel2
            // 
            m_Chart_EverythingElse_SplitCont.Panel2MinSize = 700;
            m_Chart_EverythingElse_SplitCont.Size = new System.Drawing.Size(1354, 829);
            m_Chart_EverythingElse_SplitCont.SplitterDistance = 380;
            m_Chart_EverythingElse_SplitCont.SplitterWidth = 2;
            m_Chart_EverythingElse_SplitCont.TabIndex = 0;
            m_Chart_EverythingElse_SplitCont.SplitterMoved += m_Chart_EverythingElse_SplitCont_SplitterMoved;
            // 
            // m_DualNavText_MiniViewer_SplitCont
            // 
            m_DualNavText_MiniViewer_SplitCont.BackColor = System.Drawing.Color.MidnightBlue;
            m_DualNavText_MiniViewer_SplitCont.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_DualNavText_MiniViewer_SplitCont.Dock = System.Windows.Forms.DockStyle.Fill;
            m_DualNavText_MiniViewer_SplitCont.ForeColor = System.Drawing.Color.Black;
            m_DualNavText_MiniViewer_SplitCont.Location = new System.Drawing.Point(0, 0);
            m_DualNavText_MiniViewer_SplitCont.Name = "m_DualNavText_MiniViewer_SplitCont";
            m_DualNavText_MiniViewer_SplitCont.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // m_DualNavText_MiniViewer_SplitCont.Panel1
            // 
            m_DualNavText_MiniViewer_SplitCont.Panel1.Controls.Add(m_NavText1_NavText2_SplitCont);
            m_DualNavText_MiniViewer_SplitCont.Panel1MinSize = 300;
            // 
            // m_DualNavText_MiniViewer_SplitCont.Panel2
            // 
            m_DualNavText_MiniViewer_SplitCont.Panel2.Controls.Add(m_MiniViewerElementHost);
            m_DualNavText_MiniViewer_SplitCont.Panel2MinSize = 100;
            m_DualNavText_MiniViewer_SplitCont.Size = new System.Drawing.Size(380, 829);
            m_DualNavText_MiniViewer_SplitCont.SplitterDistance = 587;
            m_DualNavText_MiniViewer_SplitCont.SplitterWidth = 2;
            m_DualNavText_MiniViewer_SplitCont.TabIndex = 0;
            m_DualNavText_MiniViewer_SplitCont.SplitterMoved += m_DualNavText_MiniViewer_SplitCont_SplitterMoved;
            // 
            // m_NavText1_NavText2_SplitCont
            // 
            m_NavText1_NavText2_SplitCont.BackColor = System.Drawing.Color.MidnightBlue;
            m_NavText1_NavText2_SplitCont.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_NavText1_NavText2_SplitCont.Dock = System.Windows.Forms.DockStyle.Fill;
            m_NavText1_NavText2_SplitCont.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            m_NavText1_NavText2_SplitCont.ForeColor = System.Drawing.Color.Black;
            m_NavText1_NavText2_SplitCont.IsSplitterFixed = true;
            m_NavText1_NavText2_SplitCont.Location = new System.Drawing.Point(0, 0);
            m_NavText1_NavText2_SplitCont.Name = "m_NavText1_NavText2_SplitCont";
            // 
            // m_NavText1_NavText2_SplitCont.Panel1
            // 
            m_NavText1_NavText2_SplitCont.Panel1.Controls.Add(m_NavTextControl1);
            m_NavText1_NavText2_SplitCont.Panel1MinSize = 183;
            // 
            // m_NavText1_NavText2_SplitCont.Panel2
            // 
            m_NavText1_NavText2_SplitCont.Panel2.Controls.Add(m_NavTextControl2);
            m_NavText1_NavText2_SplitCont.Size = new System.Drawing.Size(380, 587);
            m_NavText1_NavText2_SplitCont.SplitterDistance = 183;
            m_NavText1_NavText2_SplitCont.SplitterWidth = 2;
            m_NavText1_NavText2_SplitCont.TabIndex = 0;
            // 
            // m_NavTextControl1
            // 
            m_NavTextControl1.AgeColour = System.Drawing.Color.FromArgb(0, 140, 0);
            m_NavTextControl1.AgeFont = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            m_NavTextControl1.AgeFormat = "{0:F0}s";
            m_NavTextControl1.BackColor = System.Drawing.Color.Black;
            m_NavTextControl1.BorderColour = System.Drawing.Color.FromArgb(14, 25, 79);
            m_NavTextControl1.BorderWidth = 4;
            m_NavTextControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            m_NavTextControl1.FontName = "Arial";
            m_NavTextControl1.GroupingStyle = UIControls.GroupingStyle.GroupFullyCached;
            m_NavTextControl1.GroupLabel_To_InfoLineData_HeightRatio = 0.8F;
            m_NavTextControl1.GroupLabelColour = System.Drawing.Color.SteelBlue;
            m_NavTextControl1.GroupLabelFontStyle = System.Drawing.FontStyle.Bold;
            m_NavTextControl1.GroupLabelQualifierFont = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            m_NavTextControl1.GroupSpacing = 0;
            m_NavTextControl1.HorizontalSpacing = 2;
            m_NavTextControl1.Indent = 10;
            m_NavTextControl1.InfoLineDataFontStyle = System.Drawing.FontStyle.Bold;
            m_NavTextControl1.InfoLineDataForceAlwaysNewColor = System.Drawing.Color.FromArgb(0, 255, 255);
            m_NavTextControl1.InfoLineDataNewColour = System.Drawing.Color.FromArgb(0, 255, 0);
            m_NavTextControl1.InfoLineDataOldColour = System.Drawing.Color.FromArgb(180, 64, 0);
            m_NavTextControl1.InfoLineLabel_To_InfoLineData_HeightRatio = 0.65F;
            m_NavTextControl1.InfoLineLabelColour = System.Drawing.Color.SlateGray;
            m_NavTextControl1.InfoLineLabelFontStyle = System.Drawing.FontStyle.Bold;
            m_NavTextControl1.InterLineVerticalSpacing = 2;
            m_NavTextControl1.IsMaster = true;
            m_NavTextControl1.LabelToDataMinHorizontalSpace = 5;
            m_NavTextControl1.Location = new System.Drawing.Point(0, 0);
            m_NavTextControl1.Name = "m_NavTextControl1";
            m_NavTextControl1.PerformFullReCalcLayout = true;
            m_NavTextControl1.Size = new System.Drawing.Size(181, 585);
            m_NavTextControl1.StatusScrollerHeight = 11;
            m_NavTextControl1.SuppressRecalcLayout = false;
            m_NavTextControl1.TabIndex = 0;
            m_NavTextControl1.TabStop = false;
            m_NavTextControl1.TextBoundsVisible = false;
            // 
            // m_NavTextControl2
            // 
            m_NavTextControl2.AgeColour = System.Drawing.Color.FromArgb(0, 140, 0);
            m_NavTextControl2.AgeFont = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            m_NavTextControl2.AgeFormat = "{0:F0}s";
            m_NavTextControl2.BackColor = System.Drawing.Color.Black;
            m_NavTextControl2.BorderColour = System.Drawing.Color.FromArgb(14, 25, 79);
            m_NavTextControl2.BorderWidth = 4;
            m_NavTextControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            m_NavTextControl2.FontName = "Arial";
            m_NavTextControl2.GroupingStyle = UIControls.GroupingStyle.GroupFullyCached;
            m_NavTextControl2.GroupLabel_To_InfoLineData_HeightRatio = 0.8F;
            m_NavTextControl2.GroupLabelColour = System.Drawing.Color.SteelBlue;
            m_NavTextControl2.GroupLabelFontStyle = System.Drawing.FontStyle.Bold;
            m_NavTextControl2.GroupLabelQualifierFont = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            m_NavTextControl2.GroupSpacing = 0;
            m_NavTextControl2.HorizontalSpacing = 2;
            m_NavTextControl2.Indent = 10;
            m_NavTextControl2.InfoLineDataFontStyle = System.Drawing.FontStyle.Bold;
            m_NavTextControl2.InfoLineDataForceAlwaysNewColor = System.Drawing.Color.FromArgb(0, 255, 255);
            m_NavTextControl2.InfoLineDataNewColour = System.Drawing.Color.FromArgb(0, 255, 0);
            m_NavTextControl2.InfoLineDataOldColour = System.Drawing.Color.FromArgb(180, 64, 0);
            m_NavTextControl2.InfoLineLabel_To_InfoLineData_HeightRatio = 0.65F;
            m_NavTextControl2.InfoLineLabelColour = System.Drawing.Color.SlateGray;
            m_NavTextControl2.InfoLineLabelFontStyle = System.Drawing.FontStyle.Bold;
            m_NavTextControl2.InterLineVerticalSpacing = 2;
            m_NavTextControl2.IsMaster = true;
            m_NavTextControl2.LabelToDataMinHorizontalSpace = 5;
            m_NavTextControl2.Location = new System.Drawing.Point(0, 0);
            m_NavTextControl2.Name = "m_NavTextControl2";
            m_NavTextControl2.PerformFullReCalcLayout = true;
            m_NavTextControl2.Size = new System.Drawing.Size(193, 585);
            m_NavTextControl2.StatusScrollerHeight = 11;
            m_NavTextControl2.SuppressRecalcLayout = false;
            m_NavTextControl2.TabIndex = 0;
            m_NavTextControl2.TabStop = false;
            m_NavTextControl2.TextBoundsVisible = false;
            // 
            // m_MiniViewerElementHost
            // 
            m_MiniViewerElementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            m_MiniViewerElementHost.Location = new System.Drawing.Point(0, 0);
            m_MiniViewerElementHost.Name = "m_MiniViewerElementHost";
            m_MiniViewerElementHost.Size = new System.Drawing.Size(378, 238);
            m_MiniViewerElementHost.TabIndex = 0;
            m_MiniViewerElementHost.Text = "elementHost1";
            m_MiniViewerElementHost.Child = m_WpfMiniViewer;
            // 
            // m_DayNightButton
            // 
            m_DayNightButton.BackColor = System.Drawing.Color.Black;
            m_DayNightButton.BorderWidth = 2;
            m_DayNightButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(15, 25, 80);
            m_DayNightButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            m_DayNightButton.Checked = false;
            m_DayNightButton.DialogResult = System.Windows.Forms.DialogResult.None;
            m_DayNightButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            m_DayNightButton.ForeColor = System.Drawing.Color.SteelBlue;
            m_DayNightButton.HideImageWhenDisabled = false;
            m_DayNightButton.HorizontalImageOverlapWithText = 0;
            m_DayNightButton.Image = (System.Drawing.Image)resources.GetObject("m_DayNightButton.Image");
            m_DayNightButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_DayNightButton.InsideBorderMargin = 2;
            m_DayNightButton.Label = "";
            m_DayNightButton.Location = new System.Drawing.Point(0, 5);
            m_DayNightButton.Margin = new System.Windows.Forms.Padding(1, 5, 0, 1);
            m_DayNightButton.Name = "m_DayNightButton";
            m_DayNightButton.OrangeLook = false;
            m_DayNightButton.PressShift = 2;
            m_DayNightButton.Size = new System.Drawing.Size(80, 57);
            m_DayNightButton.TabIndex = 6;
            m_DayNightButton.TabStop = false;
            m_DayNightButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_DayNightButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            m_DayNightButton.Toggle = false;
            m_MainTooltip.SetToolTip(m_DayNightButton, "Cycle Colour Schemes");
            m_DayNightButton.UseButtonPressedBorderColour = false;
            m_DayNightButton.VerticalTextShift = 0;
            m_DayNightButton.Click += m_DayNightButton_ButtonClick;
            // 
            // m_DeleteWayPointContextMenu
            // 
            m_DeleteWayPointContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { deleteWayPointMenuItem });
            m_DeleteWayPointContextMenu.Name = "m_DeleteWayPointContextMenu";
            m_DeleteWayPointContextMenu.Size = new System.Drawing.Size(121, 28);
            // 
            // m_DeviceStatusTrackingButtons_EverythingElse_SplitCont
            // 
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.BackColor = System.Drawing.Color.MidnightBlue;
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.Dock = System.Windows.Forms.DockStyle.Fill;
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.ForeColor = System.Drawing.Color.Black;
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.IsSplitterFixed = true;
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.Location = new System.Drawing.Point(0, 0);
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.Name = "m_DeviceStatusTrackingButtons_EverythingElse_SplitCont";
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.Panel1
            // 
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.Panel1.Controls.Add(m_Chart_EverythingElse_SplitCont);
            // 
            // m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.Panel2
            // 
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.Panel2.Controls.Add(m_DeviceStatus_TrackingButtons_SplitCont);
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.Panel2MinSize = 64;
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.Size = new System.Drawing.Size(1354, 895);
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.SplitterDistance = 829;
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.SplitterWidth = 2;
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.TabIndex = 0;
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.TabStop = false;
            // 
            // m_DeviceStatus_TrackingButtons_SplitCont
            // 
            m_DeviceStatus_TrackingButtons_SplitCont.BackColor = System.Drawing.Color.MidnightBlue;
            m_DeviceStatus_TrackingButtons_SplitCont.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_DeviceStatus_TrackingButtons_SplitCont.Dock = System.Windows.Forms.DockStyle.Fill;
            m_DeviceStatus_TrackingButtons_SplitCont.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            m_DeviceStatus_TrackingButtons_SplitCont.ForeColor = System.Drawing.Color.Black;
            m_DeviceStatus_TrackingButtons_SplitCont.IsSplitterFixed = true;
            m_DeviceStatus_TrackingButtons_SplitCont.Location = new System.Drawing.Point(0, 0);
            m_DeviceStatus_TrackingButtons_SplitCont.Name = "m_DeviceStatus_TrackingButtons_SplitCont";
            // 
            // m_DeviceStatus_TrackingButtons_SplitCont.Panel1
            // 
            m_DeviceStatus_TrackingButtons_SplitCont.Panel1.Controls.Add(m_DeviceStatusPanel);
            m_DeviceStatus_TrackingButtons_SplitCont.Panel1MinSize = 0;
            // 
            // m_DeviceStatus_TrackingButtons_SplitCont.Panel2
            // 
            m_DeviceStatus_TrackingButtons_SplitCont.Panel2.Controls.Add(m_NavTrackingBarPanel);
            m_DeviceStatus_TrackingButtons_SplitCont.Size = new System.Drawing.Size(1354, 64);
            m_DeviceStatus_TrackingButtons_SplitCont.SplitterDistance = 350;
            m_DeviceStatus_TrackingButtons_SplitCont.SplitterWidth = 2;
            m_DeviceStatus_TrackingButtons_SplitCont.TabIndex = 0;
            m_DeviceStatus_TrackingButtons_SplitCont.TabStop = false;
            // 
            // m_DeviceStatusPanel
            // 
            m_DeviceStatusPanel.BackColor = System.Drawing.Color.Black;
            m_DeviceStatusPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            m_DeviceStatusPanel.Location = new System.Drawing.Point(0, 0);
            m_DeviceStatusPanel.Name = "m_DeviceStatusPanel";
            m_DeviceStatusPanel.Size = new System.Drawing.Size(348, 62);
            m_DeviceStatusPanel.TabIndex = 0;
            // 
            // m_NavTrackingBarPanel
            // 
            m_NavTrackingBarPanel.BackColor = System.Drawing.Color.Black;
            m_NavTrackingBarPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            m_NavTrackingBarPanel.Location = new System.Drawing.Point(0, 0);
            m_NavTrackingBarPanel.Margin = new System.Windows.Forms.Padding(0);
            m_NavTrackingBarPanel.Name = "m_NavTrackingBarPanel";
            m_NavTrackingBarPanel.Size = new System.Drawing.Size(1000, 62);
            m_NavTrackingBarPanel.TabIndex = 0;
            // 
            // m_EnvironmentalButton
            // 
            m_EnvironmentalButton.BackColor = System.Drawing.Color.Black;
            m_EnvironmentalButton.BorderWidth = 2;
            m_EnvironmentalButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(15, 25, 80);
            m_EnvironmentalButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            m_EnvironmentalButton.Checked = false;
            m_EnvironmentalButton.DialogResult = System.Windows.Forms.DialogResult.None;
            m_EnvironmentalButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            m_EnvironmentalButton.ForeColor = System.Drawing.Color.SteelBlue;
            m_EnvironmentalButton.HideImageWhenDisabled = false;
            m_EnvironmentalButton.HorizontalImageOverlapWithText = 0;
            m_EnvironmentalButton.Image = (System.Drawing.Image)resources.GetObject("m_EnvironmentalButton.Image");
            m_EnvironmentalButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_EnvironmentalButton.InsideBorderMargin = 2;
            m_EnvironmentalButton.Label = "Environmnt";
            m_EnvironmentalButton.Location = new System.Drawing.Point(1, 68);
            m_EnvironmentalButton.Margin = new System.Windows.Forms.Padding(1, 5, 1, 1);
            m_EnvironmentalButton.Name = "m_EnvironmentalButton";
            m_EnvironmentalButton.OrangeLook = false;
            m_EnvironmentalButton.PressShift = 2;
            m_EnvironmentalButton.Size = new System.Drawing.Size(80, 57);
            m_EnvironmentalButton.TabIndex = 2;
            m_EnvironmentalButton.TabStop = false;
            m_EnvironmentalButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_EnvironmentalButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            m_EnvironmentalButton.Toggle = false;
            m_EnvironmentalButton.UseButtonPressedBorderColour = true;
            m_EnvironmentalButton.VerticalTextShift = 0;
            m_EnvironmentalButton.Click += m_EnvironmentalButton_Click;
            // 
            // m_FrameOfReferenceCombo
            // 
            m_FrameOfReferenceCombo.BackColor = System.Drawing.Color.Black;
            m_FrameOfReferenceCombo.ColorScheme = 0;
            m_FrameOfReferenceCombo.Location = new System.Drawing.Point(1, 7);
            m_FrameOfReferenceCombo.Margin = new System.Windows.Forms.Padding(1, 7, 4, 0);
            m_FrameOfReferenceCombo.Name = "m_FrameOfReferenceCombo";
            m_FrameOfReferenceCombo.Size = new System.Drawing.Size(330, 50);
            m_FrameOfReferenceCombo.TabIndex = 2;
            m_FrameOfReferenceCombo.TabStop = false;
            // 
            // m_JobEditButton
            // 
            m_JobEditButton.BackColor = System.Drawing.Color.Black;
            m_JobEditButton.BorderWidth = 2;
            m_JobEditButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(15, 25, 80);
            m_JobEditButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            m_JobEditButton.Checked = false;
            m_JobEditButton.DialogResult = System.Windows.Forms.DialogResult.None;
            m_JobEditButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            m_JobEditButton.ForeColor = System.Drawing.Color.SteelBlue;
            m_JobEditButton.HideImageWhenDisabled = false;
            m_JobEditButton.HorizontalImageOverlapWithText = 0;
            m_JobEditButton.Image = (System.Drawing.Image)resources.GetObject("m_JobEditButton.Image");
            m_JobEditButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_JobEditButton.InsideBorderMargin = 2;
            m_JobEditButton.Label = "System";
            m_JobEditButton.Location = new System.Drawing.Point(336, 5);
            m_JobEditButton.Margin = new System.Windows.Forms.Padding(1, 5, 1, 1);
            m_JobEditButton.Name = "m_JobEditButton";
            m_JobEditButton.OrangeLook = false;
            m_JobEditButton.PressShift = 2;
            m_JobEditButton.Size = new System.Drawing.Size(80, 57);
            m_JobEditButton.TabIndex = 5;
            m_JobEditButton.TabStop = false;
            m_JobEditButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_JobEditButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            m_JobEditButton.Toggle = false;
            m_MainTooltip.SetToolTip(m_JobEditButton, "Setup the System Configuration");
            m_JobEditButton.UseButtonPressedBorderColour = true;
            m_JobEditButton.VerticalTextShift = 0;
            m_JobEditButton.Click += m_JobEditButton_Click;

            // Tooltip timing
            m_MainTooltip.AutomaticDelay = 250;
            // Set up the delay for the ToolTip.
            m_MainTooltip.AutoPopDelay = 5000;
            m_MainTooltip.InitialDelay = 250;
            m_MainTooltip.ReshowDelay = 50;

            // 
            // m_ViewBeaconsButton
            // 
            m_ViewBeaconsButton.BackColor = System.Drawing.Color.Black;
            m_ViewBeaconsButton.BorderWidth = 2;
            m_ViewBeaconsButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(15, 25, 80);
            m_ViewBeaconsButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            m_ViewBeaconsButton.Checked = false;
            m_ViewBeaconsButton.DialogResult = System.Windows.Forms.DialogResult.None;
            m_ViewBeaconsButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            m_ViewBeaconsButton.ForeColor = System.Drawing.Color.SteelBlue;
            m_ViewBeaconsButton.HideImageWhenDisabled = false;
            m_ViewBeaconsButton.HorizontalImageOverlapWithText = 0;
            m_ViewBeaconsButton.Image = (System.Drawing.Image)resources.GetObject("m_ViewBeaconsButton.Image");
            m_ViewBeaconsButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_ViewBeaconsButton.InsideBorderMargin = 2;
            m_ViewBeaconsButton.Label = "Beacons";
            m_ViewBeaconsButton.Location = new System.Drawing.Point(500, 5);
            m_ViewBeaconsButton.Margin = new System.Windows.Forms.Padding(1, 5, 1, 1);
            m_ViewBeaconsButton.Name = "m_ViewBeaconsButton";
            m_ViewBeaconsButton.OrangeLook = false;
            m_ViewBeaconsButton.PressShift = 2;
            m_ViewBeaconsButton.Size = new System.Drawing.Size(80, 57);
            m_ViewBeaconsButton.TabIndex = 4;
            m_ViewBeaconsButton.TabStop = false;
            m_ViewBeaconsButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_ViewBeaconsButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            m_ViewBeaconsButton.Toggle = false;
            m_MainTooltip.SetToolTip(m_ViewBeaconsButton, "Show all Beacons");
            m_ViewBeaconsButton.UseButtonPressedBorderColour = true;
            m_ViewBeaconsButton.VerticalTextShift = 0;
            m_ViewBeaconsButton.Click += m_ViewBeaconsButton_Click;
            // 
            // m_ViewEventsButton
            // 
            m_ViewEventsButton.BackColor = System.Drawing.Color.Black;
            m_ViewEventsButton.BorderWidth = 2;
            m_ViewEventsButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(15, 25, 80);
            m_ViewEventsButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            m_ViewEventsButton.Checked = false;
            m_ViewEventsButton.DialogResult = System.Windows.Forms.DialogResult.None;
            m_ViewEventsButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            m_ViewEventsButton.ForeColor = System.Drawing.Color.SteelBlue;
            m_ViewEventsButton.HideImageWhenDisabled = false;
            m_ViewEventsButton.HorizontalImageOverlapWithText = 0;
            m_ViewEventsButton.Image = (System.Drawing.Image)resources.GetObject("m_ViewEventsButton.Image");
            m_ViewEventsButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_ViewEventsButton.InsideBorderMargin = 2;
            m_ViewEventsButton.Label = "Events";
            m_ViewEventsButton.Location = new System.Drawing.Point(746, 5);
            m_ViewEventsButton.Margin = new System.Windows.Forms.Padding(1, 5, 1, 1);
            m_ViewEventsButton.Name = "m_ViewEventsButton";
            m_ViewEventsButton.OrangeLook = false;
            m_ViewEventsButton.PressShift = 2;
            m_ViewEventsButton.Size = new System.Drawing.Size(80, 57);
            m_ViewEventsButton.TabIndex = 0;
            m_ViewEventsButton.TabStop = false;
            m_ViewEventsButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_ViewEventsButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            m_ViewEventsButton.Toggle = false;
            m_MainTooltip.SetToolTip(m_ViewEventsButton, "Show the Event History");
            m_ViewEventsButton.UseButtonPressedBorderColour = true;
            m_ViewEventsButton.VerticalTextShift = 0;
            m_ViewEventsButton.Click += m_ViewEventsButton_Click;
            // 
            // m_ViewCommsButton
            // 
            m_ViewCommsButton.BackColor = System.Drawing.Color.Black;
            m_ViewCommsButton.BorderWidth = 2;
            m_ViewCommsButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(15, 25, 80);
            m_ViewCommsButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            m_ViewCommsButton.Checked = false;
            m_ViewCommsButton.DialogResult = System.Windows.Forms.DialogResult.None;
            m_ViewCommsButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            m_ViewCommsButton.ForeColor = System.Drawing.Color.SteelBlue;
            m_ViewCommsButton.HideImageWhenDisabled = false;
            m_ViewCommsButton.HorizontalImageOverlapWithText = 0;
            m_ViewCommsButton.Image = (System.Drawing.Image)resources.GetObject("m_ViewCommsButton.Image");
            m_ViewCommsButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_ViewCommsButton.InsideBorderMargin = 2;
            m_ViewCommsButton.Label = "Comms";
            m_ViewCommsButton.Location = new System.Drawing.Point(664, 5);
            m_ViewCommsButton.Margin = new System.Windows.Forms.Padding(1, 5, 1, 1);
            m_ViewCommsButton.Name = "m_ViewCommsButton";
            m_ViewCommsButton.OrangeLook = false;
            m_ViewCommsButton.PressShift = 2;
            m_ViewCommsButton.Size = new System.Drawing.Size(80, 57);
            m_ViewCommsButton.TabIndex = 3;
            m_ViewCommsButton.TabStop = false;
            m_ViewCommsButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_ViewCommsButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            m_ViewCommsButton.Toggle = false;
            m_MainTooltip.SetToolTip(m_ViewCommsButton, "Show the Communications Window");
            m_ViewCommsButton.UseButtonPressedBorderColour = true;
            m_ViewCommsButton.VerticalTextShift = 0;
            m_ViewCommsButton.Click += m_ViewCommsButton_Click;
            // 
            // m_MenuBar
            // 
            m_MenuBar.AutoSize = false;
            m_MenuBar.BackColor = System.Drawing.Color.Black;
            m_MenuBar.Dock = System.Windows.Forms.DockStyle.None;
            m_MenuBar.Font = new System.Drawing.Font("Tahoma", 18F);
            m_MenuBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { jobMenuItem, viewToolStripMenuItem, toolsMenuItem, helpMenuItem });
            m_MenuBar.Location = new System.Drawing.Point(0, 2);
            m_MenuBar.Name = "m_MenuBar";
            m_MenuBar.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            m_MenuBar.ShowItemToolTips = true;
            m_MenuBar.Size = new System.Drawing.Size(354, 62);
            m_MenuBar.Stretch = false;
            m_MenuBar.TabIndex = 1;
            m_MenuBar.Text = "Menu";
            // 
            // m_MenuBar_EverythingElse_SplitCont
            // 
            m_MenuBar_EverythingElse_SplitCont.BackColor = System.Drawing.Color.MidnightBlue;
            m_MenuBar_EverythingElse_SplitCont.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_MenuBar_EverythingElse_SplitCont.Dock = System.Windows.Forms.DockStyle.Fill;
            m_MenuBar_EverythingElse_SplitCont.IsSplitterFixed = true;
            m_MenuBar_EverythingElse_SplitCont.Location = new System.Drawing.Point(0, 0);
            m_MenuBar_EverythingElse_SplitCont.Name = "m_MenuBar_EverythingElse_SplitCont";
            m_MenuBar_EverythingElse_SplitCont.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // m_MenuBar_EverythingElse_SplitCont.Panel1
            // 
            m_MenuBar_EverythingElse_SplitCont.Panel1.Controls.Add(m_SpecialFlowlayoutPanel);
            m_MenuBar_EverythingElse_SplitCont.Panel1.Controls.Add(m_MenuBar);
            m_MenuBar_EverythingElse_SplitCont.Panel1.Controls.Add(m_NavToolBarFlowLayoutPanel);
            // 
            // m_MenuBar_EverythingElse_SplitCont.Panel2
            // 
            m_MenuBar_EverythingElse_SplitCont.Panel2.Controls.Add(m_StatusBar_EverythingElse_SplitCont);
            m_MenuBar_EverythingElse_SplitCont.Size = new System.Drawing.Size(1354, 990);
            m_MenuBar_EverythingElse_SplitCont.SplitterDistance = 62;
            m_MenuBar_EverythingElse_SplitCont.SplitterWidth = 1;
            m_MenuBar_EverythingElse_SplitCont.TabIndex = 4;
            m_MenuBar_EverythingElse_SplitCont.TabStop = false;
            // 
            // m_SpecialFlowlayoutPanel
            // 
            m_SpecialFlowlayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            m_SpecialFlowlayoutPanel.BackColor = System.Drawing.Color.Black;
            m_SpecialFlowlayoutPanel.Controls.Add(m_DayNightButton);
            m_SpecialFlowlayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            m_SpecialFlowlayoutPanel.Location = new System.Drawing.Point(1268, 0);
            m_SpecialFlowlayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            m_SpecialFlowlayoutPanel.Name = "m_SpecialFlowlayoutPanel";
            m_SpecialFlowlayoutPanel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            m_SpecialFlowlayoutPanel.Size = new System.Drawing.Size(82, 62);
            m_SpecialFlowlayoutPanel.TabIndex = 4;
            // 
            // m_NavToolBarFlowLayoutPanel
            // 
            m_NavToolBarFlowLayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            m_NavToolBarFlowLayoutPanel.BackColor = System.Drawing.Color.Black;
            m_NavToolBarFlowLayoutPanel.Controls.Add(m_FrameOfReferenceCombo);
            m_NavToolBarFlowLayoutPanel.Controls.Add(m_JobEditButton);
            m_NavToolBarFlowLayoutPanel.Controls.Add(m_QuickTrackToolButton);
            m_NavToolBarFlowLayoutPanel.Controls.Add(m_ViewBeaconsButton);
            m_NavToolBarFlowLayoutPanel.Controls.Add(m_ViewCommsTableButton);
            m_NavToolBarFlowLayoutPanel.Controls.Add(m_ViewCommsButton);
            m_NavToolBarFlowLayoutPanel.Controls.Add(m_ViewEventsButton);
            m_NavToolBarFlowLayoutPanel.Controls.Add(m_ViewReportsButton);
            m_NavToolBarFlowLayoutPanel.Controls.Add(m_EnvironmentalButton);
            m_NavToolBarFlowLayoutPanel.Controls.Add(m_PrintButton);
            m_NavToolBarFlowLayoutPanel.Location = new System.Drawing.Point(354, 0);
            m_NavToolBarFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            m_NavToolBarFlowLayoutPanel.Name = "m_NavToolBarFlowLayoutPanel";
            m_NavToolBarFlowLayoutPanel.Size = new System.Drawing.Size(917, 62);
            m_NavToolBarFlowLayoutPanel.TabIndex = 3;
            // 
            // m_QuickTrackToolButton
            // 
            m_QuickTrackToolButton.BackColor = System.Drawing.Color.Black;
            m_QuickTrackToolButton.BorderWidth = 2;
            m_QuickTrackToolButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(15, 25, 80);
            m_QuickTrackToolButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            m_QuickTrackToolButton.Checked = false;
            m_QuickTrackToolButton.DialogResult = System.Windows.Forms.DialogResult.None;
            m_QuickTrackToolButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            m_QuickTrackToolButton.ForeColor = System.Drawing.Color.SteelBlue;
            m_QuickTrackToolButton.HideImageWhenDisabled = false;
            m_QuickTrackToolButton.HorizontalImageOverlapWithText = 0;
            m_QuickTrackToolButton.Image = null;
            m_QuickTrackToolButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_QuickTrackToolButton.InsideBorderMargin = 2;
            m_QuickTrackToolButton.Label = "Q-Track";
            m_QuickTrackToolButton.Location = new System.Drawing.Point(418, 5);
            m_QuickTrackToolButton.Margin = new System.Windows.Forms.Padding(1, 5, 1, 1);
            m_QuickTrackToolButton.Name = "m_QuickTrackToolButton";
            m_QuickTrackToolButton.OrangeLook = false;
            m_QuickTrackToolButton.PressShift = 2;
            m_QuickTrackToolButton.Size = new System.Drawing.Size(80, 57);
            m_QuickTrackToolButton.TabIndex = 2;
            m_QuickTrackToolButton.TabStop = false;
            m_QuickTrackToolButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_QuickTrackToolButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            m_QuickTrackToolButton.Toggle = false;
            m_QuickTrackToolButton.UseButtonPressedBorderColour = true;
            m_QuickTrackToolButton.VerticalTextShift = 0;
            m_QuickTrackToolButton.Click += viewQuickTrackToolMenuItem_Click;
            // 
            // m_ViewCommsTableButton
            // 
            m_ViewCommsTableButton.BackColor = System.Drawing.Color.Black;
            m_ViewCommsTableButton.BorderWidth = 2;
            m_ViewCommsTableButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(15, 25, 80);
            m_ViewCommsTableButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            m_ViewCommsTableButton.Checked = false;
            m_ViewCommsTableButton.DialogResult = System.Windows.Forms.DialogResult.None;
            m_ViewCommsTableButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            m_ViewCommsTableButton.ForeColor = System.Drawing.Color.SteelBlue;
            m_ViewCommsTableButton.HideImageWhenDisabled = false;
            m_ViewCommsTableButton.HorizontalImageOverlapWithText = 0;
            m_ViewCommsTableButton.Image = null;
            m_ViewCommsTableButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_ViewCommsTableButton.InsideBorderMargin = 2;
            m_ViewCommsTableButton.Label = "Ports";
            m_ViewCommsTableButton.Location = new System.Drawing.Point(582, 5);
            m_ViewCommsTableButton.Margin = new System.Windows.Forms.Padding(1, 5, 1, 1);
            m_ViewCommsTableButton.Name = "m_ViewCommsTableButton";
            m_ViewCommsTableButton.OrangeLook = false;
            m_ViewCommsTableButton.PressShift = 2;
            m_ViewCommsTableButton.Size = new System.Drawing.Size(80, 57);
            m_ViewCommsTableButton.TabIndex = 1;
            m_ViewCommsTableButton.TabStop = false;
            m_ViewCommsTableButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_ViewCommsTableButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            m_ViewCommsTableButton.Toggle = false;
            m_ViewCommsTableButton.UseButtonPressedBorderColour = true;
            m_ViewCommsTableButton.VerticalTextShift = 0;
            m_ViewCommsTableButton.Click += m_ViewCommsTableButton_Click;
            // 
            // m_ViewReportsButton
            // 
            m_ViewReportsButton.BackColor = System.Drawing.Color.Black;
            m_ViewReportsButton.BorderWidth = 2;
            m_ViewReportsButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(15, 25, 80);
            m_ViewReportsButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            m_ViewReportsButton.Checked = false;
            m_ViewReportsButton.DialogResult = System.Windows.Forms.DialogResult.None;
            m_ViewReportsButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            m_ViewReportsButton.ForeColor = System.Drawing.Color.SteelBlue;
            m_ViewReportsButton.HideImageWhenDisabled = false;
            m_ViewReportsButton.HorizontalImageOverlapWithText = 0;
            m_ViewReportsButton.Image = (System.Drawing.Image)resources.GetObject("m_ViewReportsButton.Image");
            m_ViewReportsButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_ViewReportsButton.InsideBorderMargin = 2;
            m_ViewReportsButton.Label = "Telegrams";
            m_ViewReportsButton.Location = new System.Drawing.Point(828, 5);
            m_ViewReportsButton.Margin = new System.Windows.Forms.Padding(1, 5, 1, 1);
            m_ViewReportsButton.Name = "m_ViewReportsButton";
            m_ViewReportsButton.OrangeLook = false;
            m_ViewReportsButton.PressShift = 2;
            m_ViewReportsButton.Size = new System.Drawing.Size(80, 57);
            m_ViewReportsButton.TabIndex = 4;
            m_ViewReportsButton.TabStop = false;
            m_ViewReportsButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_ViewReportsButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            m_ViewReportsButton.Toggle = false;
            m_ViewReportsButton.UseButtonPressedBorderColour = true;
            m_ViewReportsButton.VerticalTextShift = 0;
            m_ViewReportsButton.Click += m_ViewReportsButton_Click;
            // 
            // m_PrintButton
            // 
            m_PrintButton.BackColor = System.Drawing.Color.Black;
            m_PrintButton.BorderWidth = 2;
            m_PrintButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(15, 25, 80);
            m_PrintButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            m_PrintButton.Checked = false;
            m_PrintButton.DialogResult = System.Windows.Forms.DialogResult.None;
            m_PrintButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            m_PrintButton.ForeColor = System.Drawing.Color.SteelBlue;
            m_PrintButton.HideImageWhenDisabled = false;
            m_PrintButton.HorizontalImageOverlapWithText = 0;
            m_PrintButton.Image = (System.Drawing.Image)resources.GetObject("m_PrintButton.Image");
            m_PrintButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_PrintButton.InsideBorderMargin = 2;
            m_PrintButton.Label = "Print";
            m_PrintButton.Location = new System.Drawing.Point(83, 68);
            m_PrintButton.Margin = new System.Windows.Forms.Padding(1, 5, 1, 1);
            m_PrintButton.Name = "m_PrintButton";
            m_PrintButton.OrangeLook = false;
            m_PrintButton.PressShift = 2;
            m_PrintButton.Size = new System.Drawing.Size(80, 57);
            m_PrintButton.TabIndex = 2;
            m_PrintButton.TabStop = false;
            m_PrintButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            m_PrintButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            m_PrintButton.Toggle = false;
            m_PrintButton.UseButtonPressedBorderColour = true;
            m_PrintButton.VerticalTextShift = 0;
            m_PrintButton.Click += m_PrintButton_Click;
            // 
            // m_StatusBar_EverythingElse_SplitCont
            // 
            m_StatusBar_EverythingElse_SplitCont.BackColor = System.Drawing.Color.MidnightBlue;
            m_StatusBar_EverythingElse_SplitCont.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_StatusBar_EverythingElse_SplitCont.Dock = System.Windows.Forms.DockStyle.Fill;
            m_StatusBar_EverythingElse_SplitCont.ForeColor = System.Drawing.Color.Black;
            m_StatusBar_EverythingElse_SplitCont.IsSplitterFixed = true;
            m_StatusBar_EverythingElse_SplitCont.Location = new System.Drawing.Point(0, 0);
            m_StatusBar_EverythingElse_SplitCont.Name = "m_StatusBar_EverythingElse_SplitCont";
            m_StatusBar_EverythingElse_SplitCont.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // m_StatusBar_EverythingElse_SplitCont.Panel1
            // 
            m_StatusBar_EverythingElse_SplitCont.Panel1.Controls.Add(m_DeviceStatusTrackingButtons_EverythingElse_SplitCont);
            // 
            // m_StatusBar_EverythingElse_SplitCont.Panel2
            // 
            m_StatusBar_EverythingElse_SplitCont.Panel2.Controls.Add(m_StatusBar);
            m_StatusBar_EverythingElse_SplitCont.Size = new System.Drawing.Size(1354, 927);
            m_StatusBar_EverythingElse_SplitCont.SplitterDistance = 895;
            m_StatusBar_EverythingElse_SplitCont.SplitterWidth = 1;
            m_StatusBar_EverythingElse_SplitCont.TabIndex = 0;
            m_StatusBar_EverythingElse_SplitCont.TabStop = false;
            // 
            // m_StatusBar
            // 
            m_StatusBar.AutoSize = false;
            m_StatusBar.BackColor = System.Drawing.Color.Black;
            m_StatusBar.Dock = System.Windows.Forms.DockStyle.Fill;
            m_StatusBar.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            m_StatusBar.ImageScalingSize = new System.Drawing.Size(32, 32);
            m_StatusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { m_StatusBarAlarmIcon, m_StatusBarAlarmText, m_StatusBarSplitter0, m_StatusBarConnectionNumber, m_StatusBarSplitter1, m_StatusBarDualRedundantState, m_StatusBarSplitter2, m_StatusBarJobName, m_StatusBarSplitter3, m_TimeOfDay });
            m_StatusBar.Location = new System.Drawing.Point(0, 0);
            m_StatusBar.Name = "m_StatusBar";
            m_StatusBar.Size = new System.Drawing.Size(1352, 29);
            m_StatusBar.TabIndex = 0;
            m_StatusBar.Text = "Status Bar";
            m_StatusBar.SizeChanged += m_StatusBar_SizeChanged;
            // 
            // m_StatusBarAlarmIcon
            // 
            m_StatusBarAlarmIcon.AutoSize = false;
            m_StatusBarAlarmIcon.AutoToolTip = true;
            m_StatusBarAlarmIcon.BackColor = System.Drawing.Color.Black;
            m_StatusBarAlarmIcon.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            m_StatusBarAlarmIcon.ForeColor = System.Drawing.Color.SteelBlue;
            m_StatusBarAlarmIcon.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_StatusBarAlarmIcon.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            m_StatusBarAlarmIcon.Margin = new System.Windows.Forms.Padding(3, 3, 2, 2);
            m_StatusBarAlarmIcon.Name = "m_StatusBarAlarmIcon";
            m_StatusBarAlarmIcon.Size = new System.Drawing.Size(33, 24);
            m_StatusBarAlarmIcon.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_StatusBarAlarmIcon.Click += m_StatusBarAlarmIcon_DoubleClick;
            m_StatusBarAlarmIcon.DoubleClick += m_StatusBarAlarmIcon_DoubleClick;
            // 
            // m_StatusBarAlarmText
            // 
            m_StatusBarAlarmText.AutoSize = false;
            m_StatusBarAlarmText.AutoToolTip = true;
            m_StatusBarAlarmText.BackColor = System.Drawing.Color.Black;
            m_StatusBarAlarmText.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            m_StatusBarAlarmText.ForeColor = System.Drawing.Color.SteelBlue;
            m_StatusBarAlarmText.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_StatusBarAlarmText.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            m_StatusBarAlarmText.Margin = new System.Windows.Forms.Padding(3, 3, 2, 2);
            m_StatusBarAlarmText.Name = "m_StatusBarAlarmText";
            m_StatusBarAlarmText.Size = new System.Drawing.Size(500, 24);
            m_StatusBarAlarmText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_StatusBarAlarmText.Click += m_StatusBarAlarmText_DoubleClick;
            m_StatusBarAlarmText.DoubleClick += m_StatusBarAlarmText_DoubleClick;
            // 
            // m_StatusBarSplitter0
            // 
            m_StatusBarSplitter0.ForeColor = System.Drawing.Color.FromArgb(30, 0, 150);
            m_StatusBarSplitter0.Name = "m_StatusBarSplitter0";
            m_StatusBarSplitter0.Size = new System.Drawing.Size(6, 29);
            // 
            // m_StatusBarConnectionNumber
            // 
            m_StatusBarConnectionNumber.AutoSize = false;
            m_StatusBarConnectionNumber.AutoToolTip = true;
            m_StatusBarConnectionNumber.BackColor = System.Drawing.Color.Black;
            m_StatusBarConnectionNumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            m_StatusBarConnectionNumber.ForeColor = System.Drawing.Color.PeachPuff;
            m_StatusBarConnectionNumber.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_StatusBarConnectionNumber.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            m_StatusBarConnectionNumber.Name = "m_StatusBarConnectionNumber";
            m_StatusBarConnectionNumber.Size = new System.Drawing.Size(115, 24);
            m_StatusBarConnectionNumber.Text = "Connection 0";
            // 
            // m_StatusBarSplitter1
            // 
            m_StatusBarSplitter1.ForeColor = System.Drawing.Color.FromArgb(30, 0, 150);
            m_StatusBarSplitter1.Name = "m_StatusBarSplitter1";
            m_StatusBarSplitter1.Size = new System.Drawing.Size(6, 29);
            // 
            // m_StatusBarDualRedundantState
            // 
            m_StatusBarDualRedundantState.AutoSize = false;
            m_StatusBarDualRedundantState.AutoToolTip = true;
            m_StatusBarDualRedundantState.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            m_StatusBarDualRedundantState.ForeColor = System.Drawing.Color.Red;
            m_StatusBarDualRedundantState.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            m_StatusBarDualRedundantState.Name = "m_StatusBarDualRedundantState";
            m_StatusBarDualRedundantState.Size = new System.Drawing.Size(216, 29);
            m_StatusBarDualRedundantState.Text = "View Only";
            // 
            // m_StatusBarSplitter2
            // 
            m_StatusBarSplitter2.BackColor = System.Drawing.Color.Black;
            m_StatusBarSplitter2.ForeColor = System.Drawing.Color.FromArgb(30, 0, 150);
            m_StatusBarSplitter2.Name = "m_StatusBarSplitter2";
            m_StatusBarSplitter2.Size = new System.Drawing.Size(6, 29);
            // 
            // m_StatusBarJobName
            // 
            m_StatusBarJobName.AutoSize = false;
            m_StatusBarJobName.AutoToolTip = true;
            m_StatusBarJobName.ForeColor = System.Drawing.Color.SteelBlue;
            m_StatusBarJobName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_StatusBarJobName.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            m_StatusBarJobName.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            m_StatusBarJobName.Name = "m_StatusBarJobName";
            m_StatusBarJobName.Size = new System.Drawing.Size(192, 29);
            m_StatusBarJobName.Text = "<none>";
            m_StatusBarJobName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_StatusBarSplitter3
            // 
            m_StatusBarSplitter3.BackColor = System.Drawing.Color.Black;
            m_StatusBarSplitter3.ForeColor = System.Drawing.Color.FromArgb(30, 0, 150);
            m_StatusBarSplitter3.Name = "m_StatusBarSplitter3";
            m_StatusBarSplitter3.Size = new System.Drawing.Size(6, 29);
            // 
            // m_TimeOfDay
            // 
            m_TimeOfDay.AutoSize = false;
            m_TimeOfDay.AutoToolTip = true;
            m_TimeOfDay.ForeColor = System.Drawing.Color.SteelBlue;
            m_TimeOfDay.Image = (System.Drawing.Image)resources.GetObject("m_TimeOfDay.Image");
            m_TimeOfDay.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_TimeOfDay.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            m_TimeOfDay.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            m_TimeOfDay.Name = "m_TimeOfDay";
            m_TimeOfDay.Size = new System.Drawing.Size(244, 24);
            m_TimeOfDay.Text = "2000/00/00  23:55:55 (xxx)";
            m_TimeOfDay.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_OpenJobDialog
            // 
            m_OpenJobDialog.DefaultExt = "xml";
            m_OpenJobDialog.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
            m_OpenJobDialog.Title = "Load Job";
            // 
            // m_SaveJobDialog
            // 
            m_SaveJobDialog.DefaultExt = "xml";
            m_SaveJobDialog.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
            m_SaveJobDialog.Title = "Save Job";
            // 
            // m_StatusBarAlarmTimer
            // 
            m_StatusBarAlarmTimer.Interval = 300;
            m_StatusBarAlarmTimer.Tick += m_StatusBarAlarmTimer_Tick;
            // 
            // MainUIForm
            // 
            base.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(1354, 990);
            base.Controls.Add(m_MenuBar_EverythingElse_SplitCont);
            MinimumSize = new System.Drawing.Size(800, 600);

            Name = "MainUIForm";
            Text = "Ixmebex.ProductSettings.Name programatically goes in here";
            Load += MainUIForm_Load;
            Resize += MainUIForm_Resize;
            m_BeaconCalibrationStateContextMenu.ResumeLayout(false);
            m_ChartBackgroundContextMenu.ResumeLayout(false);
            m_Chart_EverythingElse_SplitCont.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)m_Chart_EverythingElse_SplitCont).EndInit();
            m_Chart_EverythingElse_SplitCont.ResumeLayout(false);
            m_DualNavText_MiniViewer_SplitCont.Panel1.ResumeLayout(false);
            m_DualNavText_MiniViewer_SplitCont.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)m_DualNavText_MiniViewer_SplitCont).EndInit();
            m_DualNavText_MiniViewer_SplitCont.ResumeLayout(false);
            m_NavText1_NavText2_SplitCont.Panel1.ResumeLayout(false);
            m_NavText1_NavText2_SplitCont.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)m_NavText1_NavText2_SplitCont).EndInit();
            m_NavText1_NavText2_SplitCont.ResumeLayout(false);
            m_DeleteWayPointContextMenu.ResumeLayout(false);
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.Panel1.ResumeLayout(false);
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)m_DeviceStatusTrackingButtons_EverythingElse_SplitCont).EndInit();
            m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.ResumeLayout(false);
            m_DeviceStatus_TrackingButtons_SplitCont.Panel1.ResumeLayout(false);
            m_DeviceStatus_TrackingButtons_SplitCont.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)m_DeviceStatus_TrackingButtons_SplitCont).EndInit();
            m_DeviceStatus_TrackingButtons_SplitCont.ResumeLayout(false);
            m_MenuBar.ResumeLayout(false);
            m_MenuBar.PerformLayout();
            m_MenuBar_EverythingElse_SplitCont.Panel1.ResumeLayout(false);
            m_MenuBar_EverythingElse_SplitCont.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)m_MenuBar_EverythingElse_SplitCont).EndInit();
            m_MenuBar_EverythingElse_SplitCont.ResumeLayout(false);
            m_SpecialFlowlayoutPanel.ResumeLayout(false);
            m_NavToolBarFlowLayoutPanel.ResumeLayout(false);
            m_StatusBar_EverythingElse_SplitCont.Panel1.ResumeLayout(false);
            m_StatusBar_EverythingElse_SplitCont.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)m_StatusBar_EverythingElse_SplitCont).EndInit();
            m_StatusBar_EverythingElse_SplitCont.ResumeLayout(false);
            m_StatusBar.ResumeLayout(false);
            m_StatusBar.PerformLayout();
            ResumeLayout(false);
        }
    }
}
