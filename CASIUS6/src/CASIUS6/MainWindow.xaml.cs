/*
 * Drives the main survey window: it loads a .cas2 file into a Casius2XMLFile, builds the
 * instrument tree from it, and shows a properties panel for whichever tree item is clicked.
 * Check-change handlers keep each instrument group within its selection rule. Process reads the
 * checked items into a DataSelection, runs Calibration.CasiusProcess and snapshots the inputs so
 * reports match the run. Beacon plots are then built one step per DispatcherTimer tick through a
 * small state machine held in m_nPlotTypeIndex, m_nPlotIndex and m_bDoBeaconBackPlot, and FinishUp
 * fills the Results tab. A native dongle library is opened at startup and tested before every load
 * and run, and results can be saved as a .crs2 XML file or a PDF report.
 */
namespace CASIUS6
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.IO;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Threading;
    using System.Runtime.InteropServices;
    using System.Reflection;
    using System.Xml;
    using System.Linq;

    using Ixmebex.Casius;
    using Ixmebex.Helpers;
    using Ixmebex.UIControls;
    using Ixmebex.Wpf;
    using System.Diagnostics;

    public partial class MainWindow
    {
        #region Vars
        /// <summary>
        /// Path of the file handed over by an external launcher; exportAndExitAction derives the
        /// .crs2 results name from it. It stays empty for files opened through the menu.
        /// </summary>
        private string m_originalCasFilename = "";
        /// <summary>
        /// Native handle from CreateDDSClass. IntPtr.Zero means the dongle library could not be
        /// opened, and TestDongle then returns false without calling into the library.
        /// </summary>
        private IntPtr m_intPtrDongleV2 = IntPtr.Zero;

        /// <summary>
        /// Stage of the plot state machine in M_PlotCreationTimer_Tick: 0 builds the
        /// before-calibration plots, 2 the after-calibration plots, 4 finishes, and -1 marks a
        /// completed run.
        /// </summary>
        private int m_nPlotTypeIndex;

        /// <summary>
        /// Live data that the tree and the properties panels edit; it is replaced on every load.
        /// </summary>
        private Casius2XMLFile m_casiusData;
        /// <summary>
        /// Copy taken when Process starts, together with m_dataTableSnapshot, so the PDF report
        /// describes the data as processed even if the user changes selections afterwards.
        /// </summary>
        private Casius2XMLFile m_casiusDataSnapshot;
        private string[,] m_dataTableSnapshot;

        /// <summary>
        /// Set once a file arrives through the public LoadCASIUSFile(string), and passed on to
        /// ResultsView.UpdateResults.
        /// </summary>
        private bool m_externalLoad;
        /// <summary>
        /// True only for the automatic run right after an external load; FinishUp then opens the
        /// Configuration tab with Engine Settings instead of the Results tab. A menu load and a
        /// Process click both clear it.
        /// </summary>
        private bool m_firstTimeExternalLoad;
        /// <summary>
        /// Set only by the constructor overload; when true, StartupActions skips the splash screen.
        /// </summary>
        private readonly bool m_bExternalLaunch;

        /// <summary>
        /// Processed per-data-set data returned by Calibration.CasiusProcess and read by the beacon
        /// position calls while plotting.
        /// </summary>
        List<DataSet> m_dataSetList;
        /// <summary>
        /// Spreads plot creation over several UI ticks at render priority so the window can repaint
        /// between steps. The interval is set in StartupActions, and the Tick handler is attached
        /// in each Process run.
        /// </summary>
        readonly DispatcherTimer m_PlotCreationTimer =new DispatcherTimer(DispatcherPriority.Render);
        /// <summary>
        /// One instance for the whole session. Every load puts this same object behind the Engine
        /// Settings tree item, so engine edits survive reloading a file.
        /// </summary>
        private readonly EngineSettings m_engineSettings = new EngineSettings();

        /// <summary>
        /// Record counts keyed by instrument UID, each value an array with one slot per data set;
        /// CountData fills them and m_dataTable displays them.
        /// </summary>
        private readonly Dictionary<long, int[]> m_GNSSCounts = new Dictionary<long, int[]>();
        private readonly Dictionary<long, int[]> m_USBLCounts = new Dictionary<long, int[]>();
        private readonly Dictionary<long, int[]> m_BeaconCounts = new Dictionary<long, int[]>();

        /// <summary>
        /// Beacon positions keyed by beacon UID, computed from the starting state (before) and the
        /// estimated state (after) during plotting.
        /// </summary>
        Dictionary<long, List<BeaPos>> m_beforeData = new Dictionary<long, List<BeaPos>>();
        Dictionary<long, List<BeaPos>> m_afterData = new Dictionary<long, List<BeaPos>>();

        /// <summary>
        /// Percentile statistics per beacon UID, handed to the results view and the PDF report.
        /// </summary>
        Dictionary<long, PosPercentiles> m_beforePercentiles = new Dictionary<long, PosPercentiles>();
        Dictionary<long, PosPercentiles> m_afterPercentiles = new Dictionary<long, PosPercentiles>();

        private bool m_bAdvancedMode;

        /// <summary>
        /// Alternates on each timer tick: true computes and draws a beacon back plot, false draws
        /// the point cloud for the same beacon and then moves on. Each beacon therefore takes two
        /// ticks per stage.
        /// </summary>
        bool m_bDoBeaconBackPlot = true;

        /// <summary>
        /// Selection built in Process; its m_beaUid list supplies the beacon UID for each plotting
        /// step.
        /// </summary>
        DataSelection m_dataSelect;
        /// <summary>
        /// m_xsStartAtt and m_xsEstAtt are the start and estimated states as the calibration
        /// returns them; m_xsStart and m_xsEst are the same states after Calibration.xsAtt2xsShip.
        /// </summary>
        Xstate m_xsStartAtt;
        Xstate m_xsEstAtt;
        /// <summary>
        /// Index of the beacon being plotted in the current stage.
        /// </summary>
        int m_nPlotIndex;

        /// <summary>
        /// Properties panel currently shown in the configuration grid, or null. While it is shown,
        /// its handler is the only subscriber to AdvancedModeStateChangeEvent.
        /// </summary>
        IAdvancedModeUserControl m_currentProperties;

        /// <summary>
        /// The setter raises AdvancedModeStateChangeEvent on every assignment, even when the value
        /// is unchanged, so the open panel always receives the state.
        /// </summary>
        private bool AdvancedMode
        {
            get => m_bAdvancedMode;
            set
            {
                m_bAdvancedMode = value;
                AdvancedModeStateChangeEvent?.Invoke(value);
            }
        }

        /// <summary>
        /// UTM zone of the first GNSS record in the first data set. It is set on each load and
        /// passed to the GNSS plot.
        /// </summary>
        string m_utmZone;

        PlotsWindow m_PlotsWindow;

        public delegate void AdvancedModeStateChangeDelegate(bool bNewState);
        public AdvancedModeStateChangeDelegate AdvancedModeStateChangeEvent;

        /// <summary>
        /// Set to 1 only by exportAndExitAction after the results file has been written; otherwise
        /// it keeps its default.
        /// </summary>
        public int ReturnCode;

        private Xstate m_xsStart;
        private Xstate m_xsEst;
        private WpfSplashWindow m_WpfSplashWindow;
        #endregion Vars

        #region DLL INTERFACE
		// From the DDS header
		[DllImport("DDS", CharSet = CharSet.Ansi)]
        public static extern IntPtr CreateDDSClass();

		[DllImport("DDS", CharSet = CharSet.Ansi)]
        public static extern void DisposeDDSClass(IntPtr pObject);

		/// <summary>
		/// Returns a pointer to a native Product structure or IntPtr.Zero; TestDongle marshals the
		/// result.
		/// </summary>
		[DllImport("DDS", CharSet = CharSet.Ansi)]
        public static extern IntPtr CallGetProduct(IntPtr pObject, Ixmebex.Security.eProductMapType pt, int nInstance, bool bCheckUpdate, bool bForceUpdate);
        #endregion DLL INTERFACE

        #region Main Routines

        /// <summary>
        /// Standard launch: m_bExternalLaunch stays false, so the splash screen is shown.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            // Must follow InitializeComponent because StartupActions works on the named tree
            // headers, tab and menu item.
            StartupActions();
            Closing += WindowClosing;
        }

        /// <summary>
        /// Zone used by LatLongToUTM. It is set from the first point converted and then reused for
        /// every later conversion in the session, so all reported eastings and northings share one
        /// grid.
        /// </summary>
        private string m_sZone=""; // for LatLongToUTM, stored for speed

        /// <summary>
        /// Runs once: the handler detaches itself first. It then drops the current panel's mode
        /// handler, empties the configuration grid and shuts down the plots window. Errors are
        /// logged and do not cancel the close.
        /// </summary>
        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                Closing -= WindowClosing;

                if (m_currentProperties != null)
                {
                    UnsubscribeTo_AdvancedModeStateChanged(m_currentProperties.AdvancedModeStateChanged_Handler);
                }

                m_ConfigGrid?.Children.Clear();

                m_dataSetList?.Clear();
                if (m_PlotsWindow != null)
                {
                    // The plots window is uninitialised before it is closed.
                    m_PlotsWindow.UnInitialise();
                    m_PlotsWindow.Close();
                }
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except);
            }
        }

        /// <summary>
        /// This constructor overload is to be used when called by CASPLAN or another program.
        /// </summary>
        /// <param name="bExternalLaunch"></param>
        public MainWindow(bool bExternalLaunch)
        {
            // Must be set before StartupActions, which reads it to decide on the splash screen.
            m_bExternalLaunch = bExternalLaunch;
            InitializeComponent();
            StartupActions();
            Closing += WindowClosing;
        }

        /// <summary>
        /// Initial CASIUS window setup
        /// </summary>
        private void StartupActions()
        {
            try
            {
                // 400 ms between plot steps; see M_PlotCreationTimer_Tick for how many ticks a run
                // takes.
                m_PlotCreationTimer.Interval = TimeSpan.FromMilliseconds(400); 

                // This also empties the Settings header, so the Engine Settings item declared in
                // the markup is gone until a load rebuilds the tree.
                ClearInstrumentTree();
                // Results stay hidden and Process stays disabled until a file is loaded.
                m_ResultTab.Visibility = Visibility.Collapsed;
                m_MenuItemProcessCasius.IsEnabled = false;

                // Major version 6 is Windows Vista, the minimum that the message names.
                if (Environment.OSVersion.Version.Major < 6)
                {
                    MessageForm.ShowDialog("CASIUS requires Windows Vista or newer operating system");
                    Application.Current.Shutdown();
                }

                // Initialise the Ixmebex License DLL for the Dongle
                InitialiseDongle();

                // Test for Casius mode always (for now)
                if (!TestDongle())
                {
                    MessageForm.ShowDialog("CASIUS v6 is not enabled on the Dongle");
                    Application.Current.Shutdown();
                }

                // Shown only for a normal launch. The splash blocks the UI thread for 3 seconds
                // before it closes.
                if (!m_bExternalLaunch)
                {
                    m_WpfSplashWindow = new WpfSplashWindow();
                    m_WpfSplashWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    m_WpfSplashWindow.ProductName = "CASIUS 6";
                    m_WpfSplashWindow.MajoritySoftwareVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    m_WpfSplashWindow.PatchesFilePath = "";
                    m_WpfSplashWindow.SetExpiresInfo("", false);
                    m_WpfSplashWindow.HideOptions();
                    m_WpfSplashWindow.Show();
                    System.Threading.Thread.Sleep(3000);
                    m_WpfSplashWindow.Close();
                }
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81068);
            }
        }
        /// <summary>
        /// Clear the tree structure to ease CASIUS plot generation
        /// </summary>
        private void ClearInstrumentTree()
        {
            try
            {
                m_TransceiverTreeHeader.Items.Clear();
                m_GnssTreeHeader.Items.Clear();
                m_HeadingTreeHeader.Items.Clear();
                m_PitchRollTreeHeader.Items.Clear();
                m_BeaconTreeHeader.Items.Clear();
                m_SettingsTreeHeader.Items.Clear();
				m_MiscInfoTreeHeader.Items.Clear();
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81069);
            }
        }

        #endregion Main Routines

        #region File Save/Load

        /// <summary>
        /// Save the CAS2 data structures to an XML compatible file. This function is basically File -> Save As.
        /// </summary>
        private void SaveCASIUSFile()
        {
            try
            {
                // The dialog opens in the last used folder, or in the working directory when none
                // is stored.
                string savePath = Properties.Settings.Default.LastFilePath;
                if (string.IsNullOrEmpty(savePath))
                {
                    savePath = Directory.GetCurrentDirectory();
                }
                FileBrowseSaveForm fileSaveDialog = new FileBrowseSaveForm
                {
                    ExtensionsOfInterest = new List<string>() { "cas2" },
                    InitialPath = savePath,
                    SelectedFileName = "CASIUSData.cas2"
                };

                if (fileSaveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The folder and the name are joined by plain concatenation, and
                    // Path.GetFileName drops any folder typed into the name box.
                    var fileName = fileSaveDialog.SelectedPath + Path.GetFileName(fileSaveDialog.SelectedFileName);
                    savePath = Path.GetDirectoryName(fileName);

                    // Stores the chosen folder for the next load or save dialog.
                    Properties.Settings.Default.LastFilePath = savePath;
                    Properties.Settings.Default.Save();

                    // Save the data 
                    try
                    {
                        // CreateCasiusXMLFile runs before Save on every save. A failure in either
                        // is shown to the user and is not logged.
                        m_casiusData.CreateCasiusXMLFile();
                        m_casiusData.Save(fileName);
                    }
                    catch (Exception)
                    {
                        MessageForm.ShowDialog("CASIUS data save failed");
                    }
                }
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81070);
            }
        }

        /// <summary>
        /// Load a CAS2 file. This function is basically File -> Open.
        /// </summary>
        /// <returns>A CAS file</returns>
        private void LoadCASIUSFile()
        {
            try
            {
                string savePath = Properties.Settings.Default.LastFilePath;
                if (string.IsNullOrEmpty(savePath))
                {
                    savePath = Directory.GetCurrentDirectory();
                }
                FileBrowseForm browseDialog = new FileBrowseForm();
                browseDialog.ExtensionsOfInterest = new List<string>() { "cas2" };
                browseDialog.InitialPath = savePath;
                browseDialog.ShowDialog();

                // Cancelling leaves SelectedFiles empty, so nothing is loaded; only the first
                // selected file is used.
                if (browseDialog.SelectedFiles != null && browseDialog.SelectedFiles.Count > 0)
                {
                    var fileName = browseDialog.SelectedFiles[0];
                    // A menu load is never a first-time external load, so the next run ends on the
                    // Results tab.
                    m_firstTimeExternalLoad = false;
                    LoadCASIUSFile(fileName, false);
                }
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81071);
            }
        }

        /// <summary>
        /// Entry point for an external launcher: marks the load as external, remembers the path for
        /// the .crs2 export, loads the file and processes it at once.
        /// </summary>
        public void LoadCASIUSFile(string sFilename)
        {
            m_externalLoad = true;
            m_firstTimeExternalLoad = true;
            m_originalCasFilename = sFilename;
            LoadCASIUSFile(sFilename,true);

            // Because m_firstTimeExternalLoad is still true here, FinishUp for this run opens the
            // Configuration tab instead of Results.
            Process();
        }

        /// <summary>
        /// Load a CAS2 file. This function is basically File -> Open.
        /// </summary>
        /// <returns>A CAS file</returns>
        private void LoadCASIUSFile(string sFilename, bool bExternal)
        {
            try
            {
                // The file's folder becomes the last used path for later dialogs.
                string savePath = Path.GetDirectoryName(sFilename);

                Properties.Settings.Default.LastFilePath = savePath;
                Properties.Settings.Default.Save();

                if (m_casiusData != null)
                {
                    // Clear Casius data to avoid any potential for old & new data to get mixed together.
                    m_casiusData.Clear();
                }

                // Later steps in this method rely on the file having at least one data set with at
                // least one GNSS record. A failure anywhere in the method is logged by the catch
                // at its end.
                m_casiusData = Casius2XMLFile.Load(sFilename);

                // Unnamed data sets get 1-based default names, for example the third set becomes
                // "Data Set 3".
                for (int i = 0; i < m_casiusData.DataSets.Count; i++)
                {
                    if (string.IsNullOrEmpty(m_casiusData.DataSets[i].SeriesName))
                    {
                        m_casiusData.DataSets[i].SeriesName = "Data Set " + (i + 1).ToString();
                    }
                }

                // The tree is rebuilt from scratch so no items from a previous file remain.
                ClearInstrumentTree();

                CASIUSTreeViewItem engineSettingsTreeViewItem = new CASIUSTreeViewItem();
                engineSettingsTreeViewItem.Text = "Engine Settings";
                // The Tag holds the model object, and TreeItemOnOnClickEvent picks the properties
                // panel from its type.
                engineSettingsTreeViewItem.Tag = m_engineSettings;
                engineSettingsTreeViewItem.OnClickEvent += TreeItemOnOnClickEvent;
                m_SettingsTreeHeader.Items.Add(engineSettingsTreeViewItem);

                CASIUSTreeViewItem soundSpeedTreeViewItem = new CASIUSTreeViewItem();
                soundSpeedTreeViewItem.Text = "Sound Speed Settings";
                soundSpeedTreeViewItem.Tag = m_casiusData.SoundSpeed;
                soundSpeedTreeViewItem.OnClickEvent += TreeItemOnOnClickEvent;
                m_SettingsTreeHeader.Items.Add(soundSpeedTreeViewItem);

				CASIUSTreeViewItem collectionigInfoTreeViewItem = new CASIUSTreeViewItem();
				collectionigInfoTreeViewItem.Text = "Collection Info";
				collectionigInfoTreeViewItem.Tag = m_casiusData.Settings;
				collectionigInfoTreeViewItem.OnClickEvent += TreeItemOnOnClickEvent;
				m_MiscInfoTreeHeader.Items.Add(collectionigInfoTreeViewItem);

				// Add Transceivers
				foreach (Casius2XMLFileTransceiver transceiver in m_casiusData.Transceivers)
                {
                    CheckableTreeViewItem transceiverTreeViewItem = new CheckableTreeViewItem(transceiver);
                    transceiverTreeViewItem.Text = transceiver.Name;
                    transceiverTreeViewItem.OnClickEvent += TreeItemOnOnClickEvent;
                    // Transceivers keep their check state from the file; the handler only prevents
                    // unchecking the last one.
                    transceiverTreeViewItem.CheckChangedEvent += TcvrItemOnCheckChangedEvent;

                    m_TransceiverTreeHeader.Items.Add(transceiverTreeViewItem);
                }

                // Add GNSS
                bool selected = true;
                foreach (Casius2XMLFileGNSSs gns in m_casiusData.GNSSs)
                {
                    CheckableTreeViewItem gnssTreeViewItem = new CheckableTreeViewItem(gns);
                    gnssTreeViewItem.Text = gns.Name;
                    gnssTreeViewItem.IsChecked = selected && gns.Selected;
                    if (gnssTreeViewItem.IsChecked)
                    {
                        selected = false;
                    }
                    gnssTreeViewItem.OnClickEvent += TreeItemOnOnClickEvent;
                    gnssTreeViewItem.CheckChangedEvent += GnssItemOnCheckChangedEvent;

                    m_GnssTreeHeader.Items.Add(gnssTreeViewItem);
                }

                // Add AHRS Heading
                // And AHRS Pitch Roll
                // Make list of "valid" AHRS first because data file
                // doesn't tell actual information for a given AHRS.
                // Mulitple AHRS could be in a file lacking heading.
                List<Casius2XMLFileAHRS> validHeading = new List<Casius2XMLFileAHRS>();
                List<Casius2XMLFileAHRS> validPitchRoll = new List<Casius2XMLFileAHRS>();
                // Each AHRS is judged by its first record in the first data set only. A NaN
                // heading keeps it out of the heading list and clears HeadingSelected; a NaN pitch
                // or roll does the same for pitch-roll. An AHRS with no record there appears in
                // neither list and keeps its flags.
                foreach (Casius2XMLFileAHRS ahrs in m_casiusData.AHRSs)
                {
                    //prepass to tell if "valid" heading or pitch/roll
                    foreach (Casius2XMLFileAHRSRecord rec in m_casiusData.DataSets[0].AHRSDataList)
                    {
                        if (rec.UID == ahrs.UID)
                        {
                            if (!double.IsNaN(rec.Heading))
                            {
                                validHeading.Add(ahrs);
                            }
                            else
                            {
                                ahrs.HeadingSelected = false;
                            }

                            if (!double.IsNaN(rec.Pitch) &&
                                !double.IsNaN(rec.Roll))
                            {
                                validPitchRoll.Add(ahrs);
                            }
                            else
                            {
                                ahrs.PitchRollSelected = false;
                            }
                            break;
                        }
                    }
                }

                int numHdgSelected = 0;
                int numPrSelected = 0;

                foreach (Casius2XMLFileAHRS heading in validHeading)
                {
                    // The same AHRS object becomes the Tag of a heading item and of a pitch-roll
                    // item, and the matching below relies on that.
                    CheckableTreeViewItem headingTreeViewItem = new CheckableTreeViewItem(heading,InstrumentType.Heading);
                    headingTreeViewItem.Text = heading.Name;
                    if (heading.HeadingSelected)
                    {
                        numHdgSelected++;
                        headingTreeViewItem.IsChecked = true;
                    }
                    headingTreeViewItem.Tag = heading;
                    headingTreeViewItem.OnClickEvent += TreeItemOnOnClickEvent;
                    headingTreeViewItem.CheckChangedEvent += HeadingItemOnCheckChangedEvent;

                    m_HeadingTreeHeader.Items.Add(headingTreeViewItem);
                }

                foreach (Casius2XMLFileAHRS pitchRoll in validPitchRoll)
                {
                    CheckableTreeViewItem pitchRollTreeViewItem = new CheckableTreeViewItem(pitchRoll, InstrumentType.PitchRoll);
                    pitchRollTreeViewItem.Text = pitchRoll.Name;
                    if (pitchRoll.PitchRollSelected)
                    {
                        numPrSelected++;
                        pitchRollTreeViewItem.IsChecked = true;
                    }
                    pitchRollTreeViewItem.Tag = pitchRoll;
                    pitchRollTreeViewItem.OnClickEvent += TreeItemOnOnClickEvent;
                    pitchRollTreeViewItem.CheckChangedEvent += PitchRollItemOnCheckChangedEvent;

                    m_PitchRollTreeHeader.Items.Add(pitchRollTreeViewItem);
                }

                // This runs only when both lists have items and the file did not already select
                // exactly one heading and exactly one pitch-roll source.
                if (m_HeadingTreeHeader.Items.Count > 0 && m_PitchRollTreeHeader.Items.Count > 0)
                {
                    // Try to get them to match. If only 1 is wrong then match.
                    if (numHdgSelected != 1 || numPrSelected != 1)
                    {
                        //remove all
                        foreach (object headingTreeViewItem in m_HeadingTreeHeader.Items)
                        {
                            (headingTreeViewItem as CheckableTreeViewItem).IsChecked = false;
                        }
                        foreach (object pitchRollTreeViewItem in m_PitchRollTreeHeader.Items)
                        {
                            (pitchRollTreeViewItem as CheckableTreeViewItem).IsChecked = false;
                        }

                        // Heading and pitch-roll items whose Tag is the same AHRS object (a
                        // reference comparison) are checked together, so both attitude parts come
                        // from one unit.
                        bool bMatched = false;
                        //set if UIDs match
                        foreach (object headingTreeViewItem in m_HeadingTreeHeader.Items)
                        {
                            foreach (object pitchRollTreeViewItem in m_PitchRollTreeHeader.Items)
                            {
                                CheckableTreeViewItem headtree = headingTreeViewItem as CheckableTreeViewItem;
                                CheckableTreeViewItem pitchtree = pitchRollTreeViewItem as CheckableTreeViewItem;
                                if (headtree != null && pitchtree != null
                                    && headtree.Tag == pitchtree.Tag)
                                {
                                    bMatched = true;
                                    headtree.IsChecked = true;
                                    pitchtree.IsChecked = true;
                                    break;
                                }
                                if (bMatched)
                                {
                                    break;
                                }
                            }
                        }
                        // When no AHRS provides both heading and pitch-roll, the first item of
                        // each list is checked.
                        if (bMatched == false) //set first
                        {
                            var headingTree = m_HeadingTreeHeader.Items[0] as CheckableTreeViewItem;
                            var prTree = m_PitchRollTreeHeader.Items[0] as CheckableTreeViewItem;
                            if (headingTree != null && prTree != null)
                            {
                                headingTree.IsChecked = true;
                                prTree.IsChecked = true;
                            }
                        }
                    }
                }

                // Now add Beacons
                foreach (Casius2XMLFileBeacon beacon in m_casiusData.Beacons)
                {
                    CheckableTreeViewItem beaconTreeViewItem = new CheckableTreeViewItem(beacon);
                    beaconTreeViewItem.Text = beacon.Name;
                    beaconTreeViewItem.OnClickEvent += TreeItemOnOnClickEvent;
                    beaconTreeViewItem.CheckChangedEvent += BeaconItemOnCheckChangedEvent;

                    m_BeaconTreeHeader.Items.Add(beaconTreeViewItem);
                }

                // Result Tab
                m_MenuItemProcessCasius.IsEnabled = true;

                // The counts must be rebuilt before the table update, because UpdateData reads
                // them.
                CountData();
                m_dataTable.UpdateData(m_casiusData,m_GNSSCounts,m_USBLCounts,m_BeaconCounts);
                m_ResultTab.Visibility = Visibility.Collapsed;

                //Back plot GNSS
                PlotsWindow old = m_PlotsWindow;

                PlotsWindow plotsWindow = new PlotsWindow();

                bool oldExists = old != null;

                double top = Top + 200;
                double left = Left + 200;
                double height = ActualHeight;
                double width = ActualWidth;

                if (oldExists)
                {
                    top = m_PlotsWindow.Top;
                    left = m_PlotsWindow.Left;
                    height = m_PlotsWindow.ActualHeight;
                    width = m_PlotsWindow.ActualWidth;
                    m_PlotsWindow.Close();
                }

                m_PlotsWindow = plotsWindow;
                m_PlotsWindow.Owner = GetWindow(this);

                // The zone comes from the first GNSS record of the first data set; an empty GNSS
                // list throws here and ends the load in the catch.
                Casius2XMLFileGNSSRecord gnssRecord = m_casiusData.DataSets[0].GNSSDataList[0];
                m_utmZone = GeodesyLib.GeodesyLib.GetUTMZone(gnssRecord.Latitude, gnssRecord.Longitude);
                // The GNSS plot uses whichever heading AHRS is checked, or UID 0 when none is.
                long headingUID = GetSelectedHeadingUID();
                m_PlotsWindow.AddGNSSPlot(m_casiusData, m_utmZone, headingUID);
                m_PlotsWindow.Show();
                //show at saved (or default) position
                m_PlotsWindow.Left = left;
                m_PlotsWindow.Top = top;
                m_PlotsWindow.Width = width;
                m_PlotsWindow.Height = height;
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81072);
            }
        }

        /// <summary>
        /// Heading, pitch-roll and GNSS groups allow exactly one checked item; transceivers and
        /// beacons allow several but never none.
        /// </summary>
        private void PitchRollItemOnCheckChangedEvent(object sender, bool bNewState)
        {
            EnsureExactlyOneChecked(sender, bNewState, m_PitchRollTreeHeader);
        }

        private void HeadingItemOnCheckChangedEvent(object sender, bool bNewState)
        {
            EnsureExactlyOneChecked(sender, bNewState, m_HeadingTreeHeader);
        }

        private void BeaconItemOnCheckChangedEvent(object sender, bool bNewState)
        {
            EnsureAtLeastOneChecked(sender, bNewState, m_BeaconTreeHeader);
        }

        private void GnssItemOnCheckChangedEvent(object sender, bool bNewState)
        {
            EnsureExactlyOneChecked(sender, bNewState, m_GnssTreeHeader);
        }

        private void TcvrItemOnCheckChangedEvent(object sender, bool bNewState)
        {
            EnsureAtLeastOneChecked(sender, bNewState, m_TransceiverTreeHeader);
        }

        /// <summary>
        /// The first pass keeps the first other checked item and unchecks any further ones. A newly
        /// checked sender then unchecks that kept item, and an unchecked sender with no other
        /// checked item is checked again. For example, with A checked, checking B unchecks A;
        /// unchecking A while it is alone checks A again.
        /// </summary>
        private static void EnsureExactlyOneChecked(object sender, bool bNewState, TreeViewItem treeHeader)
        {
            try
            {
                CheckableTreeViewItem checkedItem = null;
                foreach (var headingTreeViewItem in treeHeader.Items)
                {
                    if (headingTreeViewItem is CheckableTreeViewItem treeViewItem &&
                        treeViewItem.IsChecked && treeViewItem != sender)
                    {
                        if (checkedItem == null)
                        {
                            checkedItem = treeViewItem;
                        }
                        else
                        {
                            treeViewItem.IsChecked = false;
                        }
                    }
                }

                if (sender is CheckableTreeViewItem senderItem)
                {
                    if (checkedItem != null && bNewState)
                    {
                        checkedItem.IsChecked = false;
                    }
                    else if (checkedItem == null && !bNewState)
                    {
                        senderItem.IsChecked = true;
                    }
                }
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81073);
            }
        }

        /// <summary>
        /// Acts only on an uncheck: if no item in the group still reports checked, the sender is
        /// checked again, so the group is never empty.
        /// </summary>
        private static void EnsureAtLeastOneChecked(object sender, bool bNewState, TreeViewItem treeHeader)
        {
            try
            {
                // Ensure at least one is checked
                if (!bNewState)
                {
                    int numChecked = 0;
                    foreach (object headingTreeViewItem in treeHeader.Items)
                    {
                        if (headingTreeViewItem is CheckableTreeViewItem treeViewItem)
                        {
                            if (treeViewItem.IsChecked)
                                numChecked++;
                        }
                    }

                    if (numChecked == 0)
                    {
                        if (sender is CheckableTreeViewItem senderItem)
                            senderItem.IsChecked = true;
                    }
                }
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81074);
            }
        }

        /// <summary>
        /// Shows the properties panel for the clicked item. It highlights only the sender across
        /// the whole tree, removes the previous panel and its mode handler, builds the new panel
        /// from the type of the sender's Tag, places it beside the tree and pushes the current
        /// advanced-mode state to it.
        /// </summary>
        private void TreeItemOnOnClickEvent(object sender, EventArgs eventArgs)
        {
            try
            {
                foreach (object item in m_InstrumentsTree.Items)
                {
                    if (item is TreeViewItem itemHeader)
                    {
                        foreach (object treeObj in itemHeader.Items)
                        {
                            if (treeObj is CheckableTreeViewItem checkableTreeViewItem)
                            {
                                checkableTreeViewItem.IsSelected = checkableTreeViewItem == sender;
                            }
                            else if (treeObj is CASIUSTreeViewItem casiusTreeViewItem)
                            {
                                casiusTreeViewItem.IsSelected = casiusTreeViewItem == sender;
                            }
                        }
                    }
                }

                // Removing and unsubscribing first keeps at most one panel in the grid and one
                // handler on the event.
                if (m_currentProperties is UIElement)
                {
                    m_ConfigGrid.Children.Remove(m_currentProperties as UIElement);
                    UnsubscribeTo_AdvancedModeStateChanged(m_currentProperties.AdvancedModeStateChanged_Handler);
                    m_currentProperties = null;
                }

                //some deeper investigation of orthogonal fields
                if (sender is CASIUSTreeViewItem treeItem)
                {
                    // Follow the same sequence as the menu item list. Assume we can only have one of these
                    EngineSettings engSettings = treeItem.Tag as EngineSettings;
                    Casius2XMLFileSoundSpeed soundSpeed = treeItem.Tag as Casius2XMLFileSoundSpeed;
					Casius2XMLFileSettings csInfo = treeItem.Tag as Casius2XMLFileSettings;
					// The casts are tested in order, and the first non-null one decides the panel.
					if (engSettings != null)
                    {
                        // The engine panel is given the number of transceivers in the tree.
                        EngineProperties prop = new EngineProperties(engSettings, treeItem, m_TransceiverTreeHeader.Items.Count);
                        m_currentProperties = prop;
                    }
                    else if (soundSpeed != null)
                    {
                        // Auto sound speeds are refreshed from the selected beacon before the
                        // panel reads them.
                        UpdateAutoSoundSpeeds();
                        SoundSpeedProperties prop = new SoundSpeedProperties(soundSpeed, treeItem);
                        m_currentProperties = prop;
                    }
                    else if (csInfo != null)
                    {
                        CollectionInfoProperties prop = new CollectionInfoProperties(csInfo, treeItem);
                        m_currentProperties = prop;
                    }
                }

                if (sender is CheckableTreeViewItem checkableTreeItem)
                {
                    Casius2XMLFileTransceiver transceiver = checkableTreeItem.Tag as Casius2XMLFileTransceiver;
                    Casius2XMLFileGNSSs gnssSource = checkableTreeItem.Tag as Casius2XMLFileGNSSs;
                    Casius2XMLFileAHRS ahrs = checkableTreeItem.Tag as Casius2XMLFileAHRS;
                    Casius2XMLFileBeacon beacon = checkableTreeItem.Tag as Casius2XMLFileBeacon;

                    if (transceiver != null)
                    {
                        TransceiverProperties prop = new TransceiverProperties(transceiver, checkableTreeItem);
                        m_currentProperties = prop;
                    }
                    else if (gnssSource != null)
                    {
                        GNSSProperties prop = new GNSSProperties(gnssSource, checkableTreeItem);
                        m_currentProperties = prop;
                    }
                    else if (ahrs != null)
                    {
                        AHRSProperties prop = new AHRSProperties(ahrs, checkableTreeItem);
                        m_currentProperties = prop;
                    }
                    else if (beacon != null)
                    {
                        BeaconProperties prop = new BeaconProperties(beacon, checkableTreeItem);
                        m_currentProperties = prop;
                    }
                }

                // Only a panel created above reaches this block; a Tag of any other type leaves
                // the grid without a panel.
                if (m_currentProperties is UserControl)
                {
                    m_ConfigGrid.Children.Add(m_currentProperties as UIElement);
                    (m_currentProperties as UserControl).BorderBrush = Brushes.Transparent;
                    // Row 0, column 1 is the area right of the tree and above the data table.
                    Grid.SetRow(m_currentProperties as UIElement, 0);
                    Grid.SetColumn(m_currentProperties as UIElement, 1);

                    SubscribeTo_AdvancedModeStateChanged(m_currentProperties.AdvancedModeStateChanged_Handler);
                    // Raised right after subscribing so the new panel starts in the current mode.
                    AdvancedModeStateChangeEvent(AdvancedMode);
                }
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81075);
            }
        }

        /// <summary>
        /// Adds the handler only when the event has no subscriber, so a second panel cannot
        /// subscribe until the first has been removed.
        /// </summary>
        private void SubscribeTo_AdvancedModeStateChanged(AdvancedModeStateChangeDelegate handler)
        {
            if (AdvancedModeStateChangeEvent == null)
            {
                AdvancedModeStateChangeEvent += handler;
            }
        }

        private void UnsubscribeTo_AdvancedModeStateChanged(AdvancedModeStateChangeDelegate handler)
        {
            if (AdvancedModeStateChangeEvent != null)
            {
                AdvancedModeStateChangeEvent -= handler;
            }
        }

        /// <summary>
        /// Fills the four auto sound speed values from WoA.WoA.FindSSP at the selected beacon. They
        /// are reset to NaN first so a failed lookup leaves no stale values, and if the average or
        /// the surface value is still NaN, the automatic sound speed option is switched off.
        /// </summary>
        private void UpdateAutoSoundSpeeds()
        {
            try
            {
                // Find selected beacon.
                Casius2XMLFileBeacon casiusBeacon = null;
                // The loop does not stop at a match, so with several selected beacons the last one
                // in file order is used.
                foreach (Casius2XMLFileBeacon tempBeacon in m_casiusData.Beacons)
                {
                    if (tempBeacon.Selected)
                        casiusBeacon = tempBeacon;
                }

                m_casiusData.SoundSpeed.AverageSoundSpeedAuto = double.NaN;
                m_casiusData.SoundSpeed.SurfaceSoundSpeedAuto = double.NaN;
                m_casiusData.SoundSpeed.AverageSoundSpeedErrorAuto = double.NaN;
                m_casiusData.SoundSpeed.SurfaceSoundSpeedErrorAuto = double.NaN;

                if (casiusBeacon != null)
                {
                    try
                    {
                        // Arguments are the beacon longitude and latitude, the month of the first
                        // acoustic record in the first data set, the beacon depth, and the first
                        // transceiver's depth offset.
                        var ssd = WoA.WoA.FindSSP(casiusBeacon.Longitude, casiusBeacon.Latitude, m_casiusData.DataSets[0].AcousticDataList[0].Time.Month, casiusBeacon.Depth, m_casiusData.Transceivers[0].DepthOffset);

                        //found it!  Otherwise presumably off WoA21 grid
                        if (ssd != null)
                        {
                            m_casiusData.SoundSpeed.AverageSoundSpeedAuto = ssd.m_SoSaverage;
                            m_casiusData.SoundSpeed.SurfaceSoundSpeedAuto = ssd.m_SoSsurf;
                            m_casiusData.SoundSpeed.AverageSoundSpeedErrorAuto = ssd.m_SigmaSoSaverage;
                            m_casiusData.SoundSpeed.SurfaceSoundSpeedErrorAuto = ssd.m_SigmaSoSsurf;
                        }
                    }
                    catch (Exception)
                    {
                        //eg out of bounds, like eastern Australia or west coast of Ireland.
                    }
                }
                if (double.IsNaN(m_casiusData.SoundSpeed.AverageSoundSpeedAuto) ||
                    double.IsNaN(m_casiusData.SoundSpeed.SurfaceSoundSpeedAuto))
                {
                    m_casiusData.SoundSpeed.UseAutoSoundSpeed = false;
                }
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81076);
            }
        }

        #endregion File Load/Save

        #region Menu Item Handlers

        /// <summary>
        /// When the menu item for loading a file is clicked, run the the routine for loading a file.
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The events for this object</param>
        private void LoadCASIUSFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dongle is checked again on every load, not only at startup.
                if (!TestDongle())
                {
                    MessageForm.ShowDialog("CASIUS v6 is not enabled on the Dongle");
                    return;
                }
                LoadCASIUSFile();
                new PDFReport();
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81077);
            }
        }

        /// <summary>
        /// Saves a file to XML format.
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The events for this object</param>
        private void SaveCASIUSFile_Click(object sender, RoutedEventArgs e)
        {
            SaveCASIUSFile();
        }

        /// <summary>
        /// Counts records per instrument UID and data set. For each data set, UIDs are tallied in a
        /// temporary dictionary and then written into slot [series] of an array sized to the number
        /// of data sets; sets where a UID never appears keep 0. For example, three data sets with
        /// GNSS UID 7 having 10 records in set 0 and 4 in set 2 give {10, 0, 4}.
        /// </summary>
        private void CountData()
        {
            try
            {
                m_GNSSCounts.Clear();
                m_USBLCounts.Clear();
                m_BeaconCounts.Clear();

                // With no data, the three dictionaries stay empty after the clears above.
                if (m_casiusData == null || m_casiusData.DataSets == null)
                    return;

                int numDataSeries = m_casiusData.DataSets.Count;

                for (int series = 0; series < numDataSeries; series++)
                {
                    var dataSet = m_casiusData.DataSets[series];

                    var gnssTempCounts = new Dictionary<long, int>();
                    foreach (var gnssRecord in dataSet.GNSSDataList)
                    {
                        IncrementOrAdd(gnssTempCounts, gnssRecord.UID);
                    }

                    foreach (var gnssCount in gnssTempCounts)
                    {
                        if (!m_GNSSCounts.TryGetValue(gnssCount.Key, out int[] countValues))
                        {
                            countValues = new int[numDataSeries];
                            m_GNSSCounts[gnssCount.Key] = countValues;
                        }
                        countValues[series] = gnssCount.Value;
                    }

                    var usblTempCounts = new Dictionary<long, int>();
                    var beaconTempCounts = new Dictionary<long, int>();

                    foreach (var dataRecord in dataSet.AcousticDataList)
                    {
                        // An acoustic record counts only when Node1Uid equals Node3Uid; it is
                        // tallied under the transceiver (Node3Uid) and under the beacon
                        // (Node2Uid).
                        if (dataRecord.Node1Uid == dataRecord.Node3Uid) // only if XPONDER for USBL
                        {
                            IncrementOrAdd(usblTempCounts, dataRecord.Node3Uid);
                            IncrementOrAdd(beaconTempCounts, dataRecord.Node2Uid);
                        }
                    }

                    foreach (var usblCount in usblTempCounts)
                    {
                        if (!m_USBLCounts.TryGetValue(usblCount.Key, out int[] countValues))
                        {
                            countValues = new int[numDataSeries];
                            m_USBLCounts[usblCount.Key] = countValues;
                        }
                        countValues[series] = usblCount.Value;
                    }

                    foreach (var beaconCount in beaconTempCounts)
                    {
                        if (!m_BeaconCounts.TryGetValue(beaconCount.Key, out int[] countValues))
                        {
                            countValues = new int[numDataSeries];
                            m_BeaconCounts[beaconCount.Key] = countValues;
                        }
                        countValues[series] = beaconCount.Value;
                    }
                }
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81078);
            }
        }

        /// <summary>
        /// Adds 1 to the count for uid, and starts a new key at 1.
        /// </summary>
        private void IncrementOrAdd(Dictionary<long, int> tempCounts, long uid)
        {
            try
            {
                if (tempCounts.TryGetValue(uid, out int currentCount))
                {
                    tempCounts[uid] = currentCount + 1;
                }
                else
                {
                    tempCounts[uid] = 1;
                }
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81079);
            }
        }

        /// <summary>
        /// A manual run always ends on the Results tab.
        /// </summary>
        private void ProcessCASIUS_Click(object sender, RoutedEventArgs e)
        {
            m_firstTimeExternalLoad = false;
            Process();
        }

        /// <summary>
        /// Writes the .crs2 results next to the externally loaded file and closes the window with
        /// ReturnCode 1. If no results file is written, the window stays open and ReturnCode is
        /// unchanged.
        /// </summary>
        private void exportAndExitAction()
        {
            try
            {
                bool bResultsWritten = false;
                string sCRSFilename = "";
                if (File.Exists(m_originalCasFilename))
                {
                    // Only a name ending in .cas2, in any letter case, gets a results name:
                    // "survey.CAS2" becomes "survey.crs2".
                    if (string.Compare(m_originalCasFilename.Substring(m_originalCasFilename.Length - 5), ".cas2", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        sCRSFilename = m_originalCasFilename.Substring(0, (m_originalCasFilename.Length - 5)) + ".crs2";
                    }
                }
                if (sCRSFilename != "")
                {
                    bResultsWritten = WriteCRSFile(sCRSFilename);
                }

                if (bResultsWritten)
                {
                    ReturnCode = 1;
                    Close();
                }
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81081);
            }
        }

        /// <summary>
        /// Builds CASIUSResults/Calibration with a Beacons element and a Transceivers element from
        /// the estimated state. It returns false without writing when there is no estimate or no
        /// data; a write error is logged, shown to the user and also returns false.
        /// </summary>
        private bool WriteCRSFile(string sFilename)
        {
            if (m_xsEst == null || m_casiusData == null)
            {
                return false;
            }

            bool bReturn = false;
            try
            {
                //Write XML File to hold Start and Calibrated positions
                var xmlDoc = new XmlDocument();
                var xmlHeader = xmlDoc.CreateXmlDeclaration("1.0", null, null);
                var rootElement = xmlDoc.CreateElement("CASIUSResults");
                xmlDoc.AppendChild(rootElement);
                xmlDoc.InsertBefore(xmlHeader, rootElement);

                var calibrationElement = xmlDoc.CreateElement("Calibration");
                xmlDoc.DocumentElement.PrependChild(calibrationElement);

                var beaconParentElement = xmlDoc.CreateElement("Beacons");
                calibrationElement.AppendChild(beaconParentElement);
                // Each beacon column of m_BPosLLH holds latitude, longitude and height in rows 0
                // to 2. Depth is written as the negated height, for example height -120.5 gives
                // depth 120.5.
                for (int iii = 0; iii < m_xsEst.m_UidBea.Count(); iii++)
                {
                    var beaconElement = xmlDoc.CreateElement("Beacon");
                    beaconParentElement.AppendChild(beaconElement);
                    double dEasting;
                    double dNorthing;
                    // Easting and northing use the session zone in m_sZone; the first beacon sets
                    // it if no earlier conversion has.
                    LatLongToUTM(m_xsEst.m_BPosLLH[0, iii], m_xsEst.m_BPosLLH[1, iii], out dEasting, out dNorthing);

                    XMLHelper.SaveElement(ref xmlDoc, ref beaconElement, "UID", m_xsEst.m_UidBea[iii]);
                    XMLHelper.SaveElement(ref xmlDoc, ref beaconElement, "Name", m_casiusData.GetBeaconName(m_xsEst.m_UidBea[iii]));
                    XMLHelper.SaveElement(ref xmlDoc, ref beaconElement, "Latitude", m_xsEst.m_BPosLLH[0, iii]);
                    XMLHelper.SaveElement(ref xmlDoc, ref beaconElement, "Longitude", m_xsEst.m_BPosLLH[1, iii]);
                    XMLHelper.SaveElement(ref xmlDoc, ref beaconElement, "Depth", (-1D) * m_xsEst.m_BPosLLH[2, iii]);
                    XMLHelper.SaveElement(ref xmlDoc, ref beaconElement, "Easting", dEasting);
                    XMLHelper.SaveElement(ref xmlDoc, ref beaconElement, "Northing", dNorthing);
                }

                var transceiverParentElement = xmlDoc.CreateElement("Transceivers");
                calibrationElement.AppendChild(transceiverParentElement);
                // Transceiver offsets are reported relative to the first GNSS flagged Selected;
                // without one, the Transceivers element is written empty.
                Casius2XMLFileGNSSs gnssForSelectedHeading = null;
                foreach (var gns in m_casiusData.GNSSs)
                {
                    if (gns.Selected)
                    {
                        gnssForSelectedHeading = gns;
                        break;
                    }
                }
                if (gnssForSelectedHeading != null)
                {
                    for (int iii = 0; iii < m_xsEst.m_UidUsbl.Count(); iii++)
                    {
                        var transceiverElement = xmlDoc.CreateElement("Transceiver");
                        transceiverParentElement.AppendChild(transceiverElement);

                        XMLHelper.SaveElement(ref xmlDoc, ref transceiverElement, "UID", m_xsEst.m_UidUsbl[iii]);
                        XMLHelper.SaveElement(ref xmlDoc, ref transceiverElement, "Name", m_casiusData.GetTransceiverName(m_xsEst.m_UidUsbl[iii]));
                        // Angles are held in radians and written in degrees, for example 0.01 rad
                        // becomes about 0.573 degrees.
                        XMLHelper.SaveElement(ref xmlDoc, ref transceiverElement, "Pitch", m_xsEst.CasiusPitchRollHeading[iii][0] * 180D / Math.PI);
                        XMLHelper.SaveElement(ref xmlDoc, ref transceiverElement, "Roll", m_xsEst.CasiusPitchRollHeading[iii][1] * 180D / Math.PI);
                        XMLHelper.SaveElement(ref xmlDoc, ref transceiverElement, "Heading", m_xsEst.CasiusPitchRollHeading[iii][2] * 180D / Math.PI);
                        // Rows 0, 1 and 2 of m_Gps2UsblOffsetFSD are forward, starboard and depth.
                        // The GNSS antenna offsets are added, except for depth, where the height
                        // offset is subtracted; for example, forward 2.5 with a GNSS forward
                        // offset of 1.0 gives 3.5.
                        XMLHelper.SaveElement(ref xmlDoc, ref transceiverElement, "Starboard", m_xsEst.m_Gps2UsblOffsetFSD[1, iii] + gnssForSelectedHeading.StarboardOffset);
                        XMLHelper.SaveElement(ref xmlDoc, ref transceiverElement, "Forward", m_xsEst.m_Gps2UsblOffsetFSD[0, iii] + gnssForSelectedHeading.ForwardOffset);
                        XMLHelper.SaveElement(ref xmlDoc, ref transceiverElement, "Depth", m_xsEst.m_Gps2UsblOffsetFSD[2, iii] - gnssForSelectedHeading.HeightOffset);
                    }
                }
                xmlDoc.Save(sFilename);
                bReturn = true;
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81082);
                MessageBox.Show("Failed to write results file");
            }
            return bReturn;
        }

        // when extracting lat long to eastings and northings, using the same zone preserves
        // points that are closely near each other, but if a different zone is used, it causes odd behaviour.
        // Use the zone of the first GPS record's lat/long to do the 3D conversion.
        // Easting/Northing are for text reporting only.
        private void LatLongToUTM(double dLat, double dLong, out double dEasting, out double dNorthing)
        {
            // The outputs stay 0 if the conversion throws; the exception is only logged.
            dEasting = 0.0D;
            dNorthing = 0.0D;
            try
            {
                if (string.IsNullOrEmpty(m_sZone))
                {
                    m_sZone = GeodesyLib.GeodesyLib.GetUTMZone(dLat, dLong);
                }

                // The library call takes northing before easting in its out parameters.
                GeodesyLib.GeodesyLib.ConvertLLtoUTM(GeodesyLib.Ellipsoids.WGS84, dLat, dLong, out dNorthing, out dEasting, m_sZone);
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81083);
            }
        }

        /// <summary>
        /// Checks the first two entries of the result's iteration and convergence arrays, ignoring
        /// an entry with zero iterations, and returns false when there is no result. For example,
        /// NumIter {5, 0} with flags {true, false} gives true, while NumIter {5, 3} with the same
        /// flags gives false.
        /// </summary>
        private bool Converged()
        {
            bool bStatus = true;
            try
            {
                if (m_xsEst == null || m_xsEst.m_result == null)
                {
                    return false;
                }
                for (int iii = 0; iii < 2; iii++)
                {
                    if (m_xsEst.m_result.m_NumIter[iii] > 0)
                    {
                        if (m_xsEst.m_result.m_ConvergenceFlag[iii] == false)
                            bStatus = false;
                    }
                }
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81084);
            }
            return bStatus;
        }

        /// <summary>
        /// Returns the UID of the first checked heading item whose Tag is an AHRS, or 0 when none
        /// is checked.
        /// </summary>
        private long GetSelectedHeadingUID()
        {
            long ahrsUid = 0;
            try
            {
                foreach (object item in m_HeadingTreeHeader.Items)
                {
                    if (item is CheckableTreeViewItem treeViewItem && treeViewItem.IsChecked)
                    {
                        if (treeViewItem.Tag is Casius2XMLFileAHRS ahrs)
                        {
                            ahrsUid = ahrs.UID;
                            break;
                        }
                    }
                }
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81085);
            }
            return ahrsUid;
        }

        private void SavePDFReport_Click(object sender, RoutedEventArgs e)
        {
            // The report needs a processed run. It is built from the snapshots taken in Process,
            // so later edits to selections do not change it.
            if (m_casiusDataSnapshot == null || m_xsEst == null)
            {
                MessageForm.ShowDialog("No CASIUS Results");
                return;
            }
            try
            {
                string savePath = Properties.Settings.Default.LastFilePath;
                if (string.IsNullOrEmpty(savePath))
                {
                    savePath = Directory.GetCurrentDirectory();
                }
                FileBrowseSaveForm fileSaveDialog = new FileBrowseSaveForm
                {
                    ExtensionsOfInterest = new List<string>() { "pdf" },
                    InitialPath = savePath,
                    SelectedFileName = "CASIUSReport.pdf"
                };

                if (fileSaveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var fileName = fileSaveDialog.SelectedPath + Path.GetFileName(fileSaveDialog.SelectedFileName);

                    // An existing file is overwritten only after the user confirms.
                    bool writePdfFile = true;
                    if (File.Exists(fileName))
                    {
                        if (MessageForm.ShowDialog("File already exists. Overwrite?", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                        {
                            writePdfFile = false;
                        }
                    }
                    if (writePdfFile)
                    {
                        try
                        {
                            var pdfReport = new PDFReport();
                            pdfReport.GenerateReport(fileName, m_casiusDataSnapshot, m_xsStart, m_xsEst, m_beforePercentiles, m_afterPercentiles, m_dataTableSnapshot, m_PlotsWindow, m_engineSettings);
                        }
                        catch (Exception)
                        {
                            MessageForm.ShowDialog("PDF Report Creation Failed");
                        }
                    }
                }
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81086);
            }
        }
        #endregion

		#region License DLL Stuff
		/// <summary>
		/// Initialises DDS Dongle library. 
		/// </summary>
		private void InitialiseDongle()
        {
            // The handle is reset first so a failing CreateDDSClass leaves it zero, which
            // TestDongle treats as no licence.
            m_intPtrDongleV2 = IntPtr.Zero;
            try
            {
                m_intPtrDongleV2 = CreateDDSClass();                
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81087);
            }
        }

        /// <summary>
        /// Disposes of the DDS dongle library
        /// </summary>
        /// <param name="disposing"></param>
        protected void Dispose(bool disposing)
        {
            // Releases the native object once and zeroes the handle, so a repeated call does
            // nothing.
            try
            {
                if (m_intPtrDongleV2 != IntPtr.Zero)
                {
                    DisposeDDSClass(m_intPtrDongleV2);
                    m_intPtrDongleV2 = IntPtr.Zero;
                }
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81088);
            }
        }

        /// <summary>
        /// Tests if we have a Casius v6 license on the dongle.
        /// </summary>
        private bool TestDongle()
        {
            // True only when the library returns a product structure of the legacy map type with
            // the Casius2 flag set; a zero handle, a null result or any exception gives false.
            bool bCasius2Legacy = false;
            if (m_intPtrDongleV2 == IntPtr.Zero)
            {
                return false;
            }
            try
            {
                Ixmebex.Security.eProductMapType type = Ixmebex.Security.eProductMapType.Legacy;
                // Requests instance 0 of the legacy map with bCheckUpdate true and bForceUpdate
                // false.
                IntPtr pStructure = CallGetProduct(m_intPtrDongleV2, type, 0, true, false);

                if (pStructure != IntPtr.Zero)
                {
                    Ixmebex.Security.Product productStructure = (Ixmebex.Security.Product)Marshal.PtrToStructure(pStructure, typeof(Ixmebex.Security.Product));
                    if (productStructure.SimpleProduct.eType == Ixmebex.Security.eProductMapType.Legacy)
                    {
                        if (productStructure.SimpleProduct.Casius2)
                            bCasius2Legacy = true;
                    }
                }
                return bCasius2Legacy;
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81089);
                return false;
            }
        }

        public void ExitSilently()
        {
        }
        #endregion License DLL Stuff
        private void MenuItemAbout_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The same splash window as at startup, switched to about-box mode and left open
                // for the user to close.
                m_WpfSplashWindow = new WpfSplashWindow();
                m_WpfSplashWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                m_WpfSplashWindow.ProductName = "CASIUS 6";
                m_WpfSplashWindow.MajoritySoftwareVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                m_WpfSplashWindow.PatchesFilePath = "";
                m_WpfSplashWindow.SetExpiresInfo("", false);
                m_WpfSplashWindow.HideOptions();
                m_WpfSplashWindow.StartAboutBoxMode();
                m_WpfSplashWindow.Show();
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81090);
            }
        }

        /// <summary>
        /// Event listener for keydown events on the window.
        /// This method will toggle the AdvancedMode flag, effecting
        /// various UI elements. This method checks that ctrl and
        /// shift are held down, and that the "A" key is pressed.
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">Key event</param>
        private void BaseWindow_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Checked in the preview (tunnelling) phase so the shortcut works whichever
                // control has focus. Ctrl and Shift must both be held; other modifiers are not
                // checked.
                if
                (
                    (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) != 0 &&
                    (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) != 0 &&
                    e.Key == System.Windows.Input.Key.A
                )
                {
                    // The toggle goes through the property so the open properties panel is told
                    // the new state.
                    AdvancedMode = !AdvancedMode;
                }
            }
            catch (Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81091);
            }
        }

        /// <summary>
        /// Runs a calibration on the checked instruments. It checks the dongle, collects the
        /// selections into a DataSelection, calls Calibration.CasiusProcess, converts both states
        /// with xsAtt2xsShip, adds pitch, roll and heading per transceiver, resets the plots and
        /// starts the timer that builds the beacon plots. Nothing runs when no file is loaded.
        /// </summary>
        private void Process()
        {
            try
            {
                if (!TestDongle())
                {
                    MessageForm.ShowDialog("CASIUS v6 is not enabled on the Dongle");
                    return;
                }

                if (m_dataSetList != null)
                {
                    m_dataSetList.Clear();
                }
                if (m_casiusData != null)
                {
                    // Several transceivers and beacons may be selected; pitch-roll, heading and
                    // GNSS each take the first checked item, or UID 0 when none is checked.
                    List<long> transceiverUids = new List<long>();
                    foreach (var transceiverTreeViewItem in m_TransceiverTreeHeader.Items)
                    {
                        if (transceiverTreeViewItem is CheckableTreeViewItem treeViewItem)
                        {
                            if (treeViewItem.IsChecked)
                            {
                                var transceiver = treeViewItem.Tag as Casius2XMLFileTransceiver;
                                if (transceiver != null)
                                {
                                    transceiverUids.Add(transceiver.UID);
                                }
                            }
                        }
                    }

                    List<long> beaconUids = new List<long>();
                    foreach (var beaconTreeViewItem in m_BeaconTreeHeader.Items)
                    {
                        if (beaconTreeViewItem is CheckableTreeViewItem treeViewItem)
                        {
                            if (treeViewItem.IsChecked)
                            {
                                var beacon = treeViewItem.Tag as Casius2XMLFileBeacon;
                                if (beacon != null)
                                {
                                    beaconUids.Add(beacon.UID);
                                }
                            }
                        }
                    }


                    long pitchRollUID = 0;
                    foreach (var pitchrollTreeViewItem in m_PitchRollTreeHeader.Items)
                    {
                        if (pitchrollTreeViewItem is CheckableTreeViewItem treeViewItem)
                        {
                            if (treeViewItem.IsChecked)
                            {
                                var ahrs = treeViewItem.Tag as Casius2XMLFileAHRS;
                                if(ahrs != null)
                                {
                                    pitchRollUID = ahrs.UID;
                                    break;
                                }
                            }
                        }
                    }

                    long headingUID = GetSelectedHeadingUID();

                    long gnssUID = 0;
                    foreach (var gnssTreeViewItem in m_GnssTreeHeader.Items)
                    {
                        if (gnssTreeViewItem is CheckableTreeViewItem treeViewItem)
                        {
                            if (treeViewItem.IsChecked)
                            {
                                var gns = treeViewItem.Tag as Casius2XMLFileGNSSs;
                                if(gns != null)
                                {
                                    gnssUID = gns.UID;
                                    break;
                                }
                            }
                        }
                    }

                    // Only data sets marked InUse with at least two acoustic records take part,
                    // and dsiUse holds their indices.
                    List<int> dsiUse = new List<int>();
                    for (int iii = 0; iii < m_casiusData.DataSets.Count(); iii++)
                    {
                        if (m_casiusData.DataSets[iii].InUse && m_casiusData.DataSets[iii].AcousticDataList.Count > 1)
                        {
                            dsiUse.Add(iii);
                        }
                    }
                    // Update auto sound speeds.
                    UpdateAutoSoundSpeeds();

                    // Take snapshot in case user changes selection.
                    this.m_casiusDataSnapshot = this.m_casiusData.Clone();
                    // Together with the data clone above, this fixes the inputs of this run for
                    // SavePDFReport_Click.
                    this.m_dataTableSnapshot = this.m_dataTable.TableSnapshot.Clone() as string[,];

                    // Call the main calibration function.
                    m_dataSelect = new DataSelection(beaconUids, pitchRollUID, headingUID, gnssUID, transceiverUids, dsiUse.ToArray());
                    // Returns the estimated state, or null when there is no solution. The
                    // processed data sets and the starting state come back through the out
                    // parameters.
                    m_xsEstAtt = Calibration.CasiusProcess(m_casiusData, m_engineSettings,m_dataSelect,out m_dataSetList, out m_xsStartAtt);

                    // An empty data set list ends the run here, before the plots are touched.
                    if (m_dataSetList.Count == 0)
                    {
                        MessageForm.ShowDialog("No Valid Data");
                        return;
                    }

                    // m_xsStart is rebuilt on every run, and m_xsEst only when an estimate exists;
                    // otherwise m_xsEst is cleared.
                    m_xsStart = Calibration.xsAtt2xsShip(m_xsStartAtt,m_casiusData,m_dataSelect);
                    if(m_xsEstAtt != null)
                    {
                        m_xsEst = Calibration.xsAtt2xsShip(m_xsEstAtt,m_casiusData,m_dataSelect);
                        // One pitch-roll-heading entry per transceiver, filled in the loop below.
                        m_xsEst.CasiusPitchRollHeading = new double[m_xsEst.m_UidUsbl.Count()][];
                    }
                    else
                    {
                        m_xsEst = null;
                    }

                    // Check if it converged.
                    if(!Converged())
                    {
                        // The message is only a notice; processing and plotting continue.
                        MessageForm.ShowDialog("CASIUS Calibration does not converge");
                    }

                    // Insert Casius Pitch Roll Heading data.
                    m_xsStart.CasiusPitchRollHeading = new double[m_xsStart.m_UidUsbl.Count()][];

                    for (int iii = 0; iii < m_xsStart.m_UidUsbl.Count(); iii++)
                    {
                        // Each transceiver's Beta, Alpha and Gamma angles are converted into the
                        // three values that the results file writes as pitch, roll and heading.
                        double[] gett = Calibration.EulerBeAlGa2CasCorrBeAlGa(m_xsStart.m_Beta[iii],m_xsStart.m_Alpha[iii], m_xsStart.m_Gamma[iii]);
                        m_xsStart.CasiusPitchRollHeading[iii] = gett;
                        if(m_xsEstAtt != null)
                        {
                            gett = Calibration.EulerBeAlGa2CasCorrBeAlGa(m_xsEst.m_Beta[iii], m_xsEst.m_Alpha[iii], m_xsEst.m_Gamma[iii]);
                            m_xsEst.CasiusPitchRollHeading[iii] = gett;
                        }
                    }

                    // Remove All Plot Data
                    m_PlotsWindow.RemoveOldPlots();
                    // After old plots are removed, the GNSS plot is redrawn with the current
                    // heading selection.
                    long selectHeadingUID = GetSelectedHeadingUID();
                    m_PlotsWindow.AddGNSSPlot(m_casiusData, m_utmZone, selectHeadingUID);

                    if(m_xsEstAtt != null)
                    {
                        // Cleared so the Dictionary.Add calls during plotting never meet a beacon
                        // UID left from an earlier run, which would throw.
                        m_beforeData?.Clear();
                        m_afterData?.Clear();
                        m_beforePercentiles?.Clear();
                        m_afterPercentiles?.Clear();

                        // The state machine restarts at stage 0, beacon 0.
                        m_nPlotIndex = 0;
                        m_nPlotTypeIndex = 0;
                        m_bDoBeaconBackPlot = true;

                        // Add updated plot data
                        m_PlotsWindow.Show();
                        // The handler is attached for each run and detached again in FinishUp.
                        m_PlotCreationTimer.Tick -= M_PlotCreationTimer_Tick;
                        m_PlotCreationTimer.Tick += M_PlotCreationTimer_Tick;
                        m_PlotCreationTimer.Start();
                    }
                    else
                    {
                        MessageForm.ShowDialog("No Valid Casius Solution");
                    }
                }
            }
            catch(Exception except)
            {
                WindowsEvent.Log(except, "CASIUS Exception", 81080);
                MessageForm.ShowDialog("CASIUS failed to process");
            }
        }

        /// <summary>
        /// One plotting step per tick. Stages 0 and 2 each spend two ticks per beacon (back plot,
        /// then point cloud) plus one tick to move on, and stage 4 stops the timer and calls
        /// FinishUp. With two beacons, ticks 1 to 4 draw the before plots, tick 5 switches to stage
        /// 2, ticks 6 to 9 draw the after plots, tick 10 switches to stage 4 and tick 11 finishes,
        /// about 4.4 s at 400 ms.
        /// </summary>
        private void M_PlotCreationTimer_Tick(object sender, EventArgs e)
        {
            switch (m_nPlotTypeIndex)
            {
                case 0:
                {
                    if (m_nPlotIndex < m_xsStart.m_UidBea.Count())
                    {
                        AddBeaconBackplotBefore();
                        // The index moves on only after the point-cloud half, because the flag is
                        // read before it is flipped.
                        if(!m_bDoBeaconBackPlot)
                            m_nPlotIndex++;
                        m_bDoBeaconBackPlot = !m_bDoBeaconBackPlot;
                    }
                    else
                    {
                        m_nPlotIndex = 0;
                        m_nPlotTypeIndex = 2;
                    }
                    break;
                }
                case 2:
                {
                    if (m_nPlotIndex < m_xsStart.m_UidBea.Count())
                    {
                        AddBeaconBackplotAfter();
                        if (!m_bDoBeaconBackPlot)
                            m_nPlotIndex++;
                        m_bDoBeaconBackPlot = !m_bDoBeaconBackPlot;
                    }
                    else
                    {
                        m_nPlotIndex = 0;
                        m_nPlotTypeIndex = 4;
                    }
                    break;
                }
                // Stages 1 and 3 are never entered, since the stage jumps from 0 to 2 to 4.
                case 1:
                case 3:
                {
                    break;
                }
                case 4:
                {
                    m_PlotCreationTimer.Stop();
                    FinishUp();
                    m_nPlotIndex = 0;
                    // -1 matches no case, so a late tick does nothing.
                    m_nPlotTypeIndex = -1;
                    break;
                }
            }
        }

        /// <summary>
        /// The back-plot half computes beacon positions from the starting state with rejected
        /// points included (true), stores them and their percentiles under the beacon UID and draws
        /// them; the point-cloud half reuses the stored positions.
        /// </summary>
        private void AddBeaconBackplotBefore()
        {
            if (m_bDoBeaconBackPlot)
            {
                List<BeaPos> beaconPositions = Calibration.BeaconPositions(m_xsStartAtt, m_dataSetList, m_dataSelect.m_beaUid[m_nPlotIndex], true, out PosPercentiles percentiles);
                m_beforeData.Add(m_dataSelect.m_beaUid[m_nPlotIndex], beaconPositions);
                m_beforePercentiles.Add(m_dataSelect.m_beaUid[m_nPlotIndex], percentiles);
                m_PlotsWindow.AddBeaconBackplotBefore(m_beforeData, m_dataSelect.m_beaUid[m_nPlotIndex],percentiles);
            }
            else
            {
                m_PlotsWindow.AddPointCloudBefore(m_beforeData, m_dataSelect.m_beaUid[m_nPlotIndex]);
            }
        }

        private void AddBeaconBackplotAfter()
        {
            if (m_bDoBeaconBackPlot)
            {
                // Displayed positions follow the m_plotRejectedPoints setting, but the percentiles
                // come from a second call with true, the same flag as the before stage, so before
                // and after statistics are built the same way.
                List< BeaPos> beaconPositions = Calibration.BeaconPositions(m_xsEstAtt,m_dataSetList, m_dataSelect.m_beaUid[m_nPlotIndex], m_engineSettings.m_plotRejectedPoints, out _);
                m_afterData.Add(m_dataSelect.m_beaUid[m_nPlotIndex], beaconPositions);
                Calibration.BeaconPositions(m_xsEstAtt, m_dataSetList, m_dataSelect.m_beaUid[m_nPlotIndex],true, out PosPercentiles percentiles);
                m_afterPercentiles.Add(m_dataSelect.m_beaUid[m_nPlotIndex], percentiles);
                m_PlotsWindow.AddBeaconBackplotAfter(m_afterData, m_dataSelect.m_beaUid[m_nPlotIndex], percentiles);
            }
            else
            {
                m_PlotsWindow.AddPointCloudAfter(m_afterData, m_dataSelect.m_beaUid[m_nPlotIndex]);
            }
        }

        /// <summary>
        /// Ends a plotting run: detaches the tick handler, shows the Results tab and passes both
        /// states and both percentile sets to the results view.
        /// </summary>
        private void FinishUp()
        {
            m_PlotCreationTimer.Tick -= M_PlotCreationTimer_Tick;
            m_ResultTab.Visibility = Visibility.Visible;

            // After the first automatic run of an external load, the Configuration tab is shown
            // with the Engine Settings panel open; any other run selects the Results tab.
            if (m_firstTimeExternalLoad)
            {
                m_ConfigurationTab.IsSelected = true;
                CASIUSTreeViewItem engineSettingsTreeViewItem = null;
                foreach (var item in m_SettingsTreeHeader.Items)
                {
                    engineSettingsTreeViewItem = item as CASIUSTreeViewItem;
                    if (engineSettingsTreeViewItem != null)
                    {
                        EngineSettings engSettings = engineSettingsTreeViewItem.Tag as EngineSettings;
                        if (engSettings != null)
                            break;
                    }
                }
                if (engineSettingsTreeViewItem != null)
                {
                    // Called directly with null event arguments to open the panel as if the item
                    // had been clicked.
                    TreeItemOnOnClickEvent(engineSettingsTreeViewItem, null);
                }
            }
            else //switch to results tab
            {
                m_ResultTab.IsSelected = true;
            }
            m_ResultsView.UpdateResults(m_xsStart, m_xsEst, m_casiusData, m_beforePercentiles, m_afterPercentiles, m_externalLoad);
        }
    }
}
