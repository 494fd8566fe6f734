/*
 * Runs the main window of the calibration tool and drives its whole workflow. Logged CSV files are
 * parsed into data sets and listed on the Data tab, start-sheet (.css) values fill the Settings
 * tab, and each solve copies every settings box into one shared settings object before handing the
 * checked data sets to the BoxIn solver. Charts go to a separate Results window, and the solver's
 * last results feed the PDF report, an XML results file and a diagnostics CSV. Sessions are saved
 * and restored as gzip-compressed XML through paired ExportIt/ImportIt walks over settings,
 * beacons, transceivers and data sets. A native dongle library is probed at start-up and again
 * before every solve, and only an enabled dongle lets the solver run; a start-up path makes the
 * form load and solve without user input and lets it write the results file and close with a
 * return code.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Collections;
using System.Text;
using System.Globalization;
using System.Xml;
using System.Threading;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Ixmebex.Utilities;
using CenterSpace.NMath.Core;
using Gios.Pdf;
using Ixmebex.CASIUS.UIControls;
using Nevron;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using ICSharpCode.SharpZipLib.GZip;

namespace CASIUS
{
  /// <summary>
  /// Main form. It owns the settings object, the beacon and transceiver registries and the solver.
  /// Loaded data sets live only as the Tag objects of FileList rows, so the list view is the single
  /// record of what is loaded and which sets are checked for solving.
  /// </summary>
  public class MainForm : System.Windows.Forms.Form
  {
    /// <summary>
    /// Handle to the native dongle object. It stays IntPtr.Zero when creation fails, and every
    /// dongle call below first tests it for non-zero, so the form still runs without the library or
    /// the hardware and only the solve is blocked.
    /// </summary>
    private IntPtr m_IntPtrDongleV2 = IntPtr.Zero;
    // dongle related stuff

    [DllImport("DDS_35", CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
    public static extern IntPtr CreateDDSClass();

    /// <summary>
    /// Frees the native object. Dispose calls it and then zeroes the handle, so the object is
    /// released exactly once even if Dispose runs again.
    /// </summary>
    [DllImport("DDS_35", CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
    public static extern void DisposeDDSClass(IntPtr pObject);

    /// <summary>
    /// Returns a pointer to an unmanaged product record, which TestDongle copies into a managed
    /// Product with Marshal.PtrToStructure; IntPtr.Zero means no record came back and that check is
    /// skipped.
    /// </summary>
    [DllImport("DDS_35", CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
    public static extern IntPtr CallGetProduct(IntPtr pObject, global::eProductMapType pt,
                                                int nInstance, bool bCheckUpdate,
                                                bool bForceUpdate);

    [DllImport("DDS_35", CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
    public static extern void CallReleaseProduct(IntPtr pObject, IntPtr product);

    /// <summary>
    /// Returns a set of bit flags. TestDongle reads value 1 as permission to solve and value 2 as
    /// permission to show the Diagnostics menu; the flags are tested independently.
    /// </summary>
    [DllImport("DDS_35", CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
    public static extern int CallIsCASIUSEnabledV1(IntPtr pObject);
	
    /// <summary>
    /// Splash window shown at an interactive start and reused as the About box;
    /// SplashScreenTimer_Tick closes whichever window this field holds when it fires.
    /// </summary>
    private SplashScreen m_SplashScreenWindow = null;
    /// <summary>
    /// Used as a one-shot: MainForm_Load starts it, and its Tick handler stops it before closing
    /// the splash.
    /// </summary>
    private System.Windows.Forms.Timer SplashScreenTimer;

    /// <summary>
    /// Path given on start-up: a .cas session file or a folder holding a start sheet and CSV logs.
    /// Null means an interactive start. It is passed to every Results window and decides where
    /// ExportResultsAndExit writes the results file.
    /// </summary>
    private string m_sCommandArgument = null;
    /// <summary>
    /// The single Results window. It is created lazily, when the first data set is loaded or the
    /// first results exist, and ClearAllData disposes it and sets this back to null, so every use
    /// tests it for null first.
    /// </summary>
    private Results m_ResultsWindow = null;
    /// <summary>
    /// Written only by TestDongle; do_BoxIn returns without solving while it is false.
    /// </summary>
    private bool m_bEnableCASIUS = false;
    /// <summary>
    /// Set before every close started by code, so MainForm_FormClosing skips its confirmation
    /// prompt.
    /// </summary>
    private bool m_bExiting = false;

    /// <summary>
    /// Shared parameter object. StoreSettings copies the Settings tab into it before loading,
    /// solving and saving; RecallSettings copies it back into the controls after a session import;
    /// data-set extraction and the solver take their inputs from it.
    /// </summary>
    private Settings    m_settings = null;
    /// <summary>
    /// Registries filled by the CSV importers and by session import. They supply the names shown in
    /// the Transceiver and Beacon combo boxes, and ClearAllData replaces both with empty instances.
    /// </summary>
    private Beacons     m_Beacons  = null;
    private Transceivers m_Transceivers = null;

    private System.Windows.Forms.MenuStrip menuStrip1;
    private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem loadCSVDataToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem processToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem boxINToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem cASIUSManualToolStripMenuItem;
    internal System.Windows.Forms.ToolStripMenuItem AboutMenuItem;
    private System.Windows.Forms.ToolStripMenuItem loadCSSSettingsToolStripMenuItem;
    private System.Windows.Forms.TextBox SVfiddle;
    private System.Windows.Forms.ToolStripMenuItem ExportResultsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem savePDFReportToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem saveCASIUSFileToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem loadCASIUSFileToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem viewResultsWindowToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem clearAllDataToolStripMenuItem;
    private System.Windows.Forms.Label label34;
    private System.Windows.Forms.TextBox Comment;
    private System.Windows.Forms.TextBox TurnaroundTime;
    private System.Windows.Forms.GroupBox UnitsGroup;
    private System.Windows.Forms.Label label35;
    private System.Windows.Forms.Label label37;
    private System.Windows.Forms.Label label36;
    private System.Windows.Forms.TextBox VesselName;
    private System.Windows.Forms.TextBox TransceiverDeviceNo;
    private System.Windows.Forms.ToolStripMenuItem diagnosticsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem exportAfterCSVToolStripMenuItem;
    private TextBox Units;
    private RoundedTabDrawer m_roundedTabDrawer;

    private int m_ReturnCode = 0;	// 0 = don't export to USBL, 1 = do export to USBL
	
    // store last used directory
    private string m_LastDirectory = null;

    /// <summary>
    /// Solver from the most recent do_BoxIn. It is null before the first solve and after
    /// ClearAllData. The PDF report, results file and CSV export all read from it, so they reflect
    /// the settings and data of the last solve rather than what the boxes show now.
    /// </summary>
    private BoxIn m_BoxInMaths = null;

    private Label label33;
    private NavTabPage SettingsTab;
    private GroupBox groupBox2;
    private Label label10;
    private TextBox TransceiverDepth;
    private Label label8;
    private Label label7;
    private TextBox TransceiverForwardOffset;
    private TextBox TransceiverDepthOffset;
    private TextBox TransceiverStarboardOffset;
    private Label label9;
    private TextBox BeaconNorthings;
    private Label label6;
    private TextBox BeaconDepth;
    private Label label5;
    private TextBox BeaconEastings;
    private Label label4;
    private GroupBox groupBox1;
    private Label label3;
    private Label label2;
    private ComboBox BeaconIndex;
    private Label label1;
    private ComboBox TransceiverIndex;
    private NavTabPage DataTab;
    private ListView FileList;
    private ColumnHeader used_in_sol;
    private ColumnHeader filename;
    private ColumnHeader starttime;
    private ColumnHeader endtime;
    private ColumnHeader records;
    private ColumnHeader arecords;
    private NavTabControl CASIUStabctrl;
    private Label label11;
    private Label label12;
    private TextBox AntennaForwardOffset;
    private TextBox AntennaHeightOffset;
    private Label label13;
    private TextBox AntennaStarboardOffset;
    private TextBox SoundVelocityEstimate;
    private Label label14;
    private GroupBox groupBox3;
    private TextBox SoundVelocityError;
    private Label label15;
    private Label label16;
    private Label label17;
    private TextBox TransceiverDepthError;
    private Label label18;
    private TextBox DGPS_Lag;
    private TextBox RangeError;
    private Label label21;
    private TextBox TransceiverOffsetError;
    private TextBox BeaconDepthError;
    private Label label24;
    private TextBox BeaconPositionError;
    private Label label25;
    private Label label19;
    private TextBox RangeGateError;
    private TextBox SoundVelocityDuringCollection;
    private Label label20;
    private GroupBox groupBox5;
    private Label label28;
    private CheckBox HeadingCorrectionKnown;
    private Label label26;
    private Label label27;
    private TextBox KnownHeadingCorrection;
    private TextBox AngleGate;
    private GroupBox groupBox4;
    private Label label23;
    private Label label22;
    private TextBox DepthDifferenceLimit;
    private TextBox BoresightAngleLimit;
    private GroupBox groupBox6;
    private Label label31;
    private TextBox TransceiverToShipHeadingCorrection;
    private Label label29;
    private TextBox TransceiverToShipRollCorrection;
    private Label label30;
    private TextBox TransceiverToShipPitchCorrection;
    private Label label32;
    private TextBox DGPSPositionError;
    private IContainer components;
    
    /// <summary>
    /// Constructor used when a caller supplies an owner. The owner is set before
    /// InitializeComponent and is later handed to each Results window, which shares this owner
    /// instead of being owned by this form.
    /// </summary>
    public MainForm(string sFilePath, System.Windows.Forms.Form owner )
    {
		// Fixes the thread culture before any control is built or any number is parsed, so
		// double.TryParse and every ToString format below use a point as the decimal separator
		// whatever the machine's regional settings; e.g. "1500.5" parses as fifteen hundred and a
		// half.
		System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");

        InitializeNevron();

        Owner = owner;

      InitializeComponent();
      InitializeCasius(sFilePath);
	}
    /// <summary>
    /// Constructor for a form without an owner; otherwise the same sequence as the owning
    /// constructor.
    /// </summary>
    public MainForm(string sFilePath)
    {
      System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");

        InitializeNevron();

        InitializeComponent();
      InitializeCasius(sFilePath);
    }
    /// <summary>
    /// Registers the chart library licence for the process and locks it so later code cannot
    /// replace it; it has to run before any chart in the Results window is created, which is why
    /// both constructors call it first.
    /// </summary>
    void InitializeNevron()
    {
        NLicense license = new NLicense("NEVRON-LICENSE-KEY");
        NLicenseManager.Instance.SetLicense(license);
        NLicenseManager.Instance.LockLicense = true;
    }

    /// <summary>
    /// Common tail of both constructors. It resets every state field, tries to create the native
    /// dongle object, installs the tooltips and probes the dongle. The probe runs with bQuiet
    /// false, so a machine without the dongle sees a warning while the form is still being
    /// constructed.
    /// </summary>
    void InitializeCasius(string sFilePath)
    {

        m_sCommandArgument = sFilePath;
        m_bEnableCASIUS = false;
        m_settings = new Settings();
        m_Transceivers = new Transceivers();
        m_Beacons = new Beacons();
        m_ResultsWindow = null;
        m_SplashScreenWindow = null;
        m_ReturnCode = 0;	// 0 = don't export to USBL, 1 = do export to USBL
	
        m_BoxInMaths = null;

        // store last used directory
        m_LastDirectory = null;
        m_bExiting = false;


        // dongle init
        m_IntPtrDongleV2 = IntPtr.Zero;
        // If creating the native object throws, for example because the native library cannot be
        // loaded, the handle stays zero and every later dongle check simply finds processing
        // disabled.
        try
        {
            m_IntPtrDongleV2 = CreateDDSClass();
        }
        catch (Exception )
        {
            // If the dongle or drivers are not available, we need to ignore the exception
        }
		
        // tool tips
        ToolTip Tips = new ToolTip();
        // Delays are in milliseconds: a tip appears after one second, stays for ten, and reappears
        // half a second after moving to another control; ShowAlways keeps tips working while the
        // form is not the active window.
        Tips.AutoPopDelay = 10000;
        Tips.InitialDelay = 1000;
        Tips.ReshowDelay = 500;
        Tips.ShowAlways = true;
        Tips.SetToolTip(TransceiverIndex, "Enter the Index of the USBL transceiver.\n" +
                                            "The indices are in the order that transceivers are " +
                                            "defined in the system Acoustic Transceivers page " +
                              "starting from 11 to 20.");
        Tips.SetToolTip(BeaconIndex, "Enter the beacon Name.");
        Tips.SetToolTip(TurnaroundTime, "Enter the Turn Around Time set for the beacon.");

        Tips.SetToolTip(BeaconEastings, "Enter the estimated or 'trial' Eastings position of " +
                                "the beacon in the UTM grid " +
                                            "(in metres or US feet as appropriate).\n" +
                      "An example is the beacon Eastings position displayed by the LUSBL " +
                                        "system in the Navigation display data box.");

        Tips.SetToolTip(BeaconNorthings, "Enter the estimated or 'trial' Northings position of " +
                                 "the beacon in the UTM grid (in metres or US feet as appropriate).\n"+
                      "An example is the beacon Northings position displayed by the LUSBL " +
                                        "system in the Navigation display data box.");

        Tips.SetToolTip(BeaconDepth, "Enter the estimated or 'trial' Depth of the beacon below the water level " +
                                     "(in metres or US feet as appropriate).\n"+
                      "An example is the beacon Depth displayed "+
                                        " by the LUSBL system in the Navigation display data box.");

        Tips.SetToolTip(SoundVelocityDuringCollection, "This is the sound velocity through the water column set up in the LUSBL system "+
                                    "when collecting the calibration data.");
        Tips.SetToolTip(SoundVelocityEstimate, "Enter the estimated or 'trial' Sound velocity through the water column "+
                                            "(in metres or US feet per second as appropriate). This may be that measured by a sound velocity probe,"+
                                    " or the sound velocity used by the LUSBL system.");
		
        Tips.SetToolTip(TransceiverStarboardOffset, "The Transceiver (starboard positive) offset from the vessel datum. This should be the same value "+
                                    "as entered in the LUSBL system in the acoustic transceiver offsets line including the sign.");
        Tips.SetToolTip(TransceiverForwardOffset, "The Transceiver (forward positive) offset from the vessel datum. This should be the same value "+
                                    "as entered in the LUSBL system in the acoustic transceiver offsets line including the sign.");
        Tips.SetToolTip(TransceiverDepthOffset, "The Transceiver (down positive) offset from the vessel datum. This should be the same value "+
                                    "as entered in the LUSBL system in the acoustic transceiver offsets line including the sign.");
        Tips.SetToolTip(TransceiverDepth, "The Transceiver depth is the best estimate of the Transceiver face below the water level when deployed at operational depth.");
		
        Tips.SetToolTip(AntennaStarboardOffset, "The DGPS Antenna (starboard positive)  offset from the vessel datum should be the same value "+
                                  "as entered in the USBL system in the GPS antenna offsets line including the sign.");
        Tips.SetToolTip(AntennaForwardOffset, "The DGPS Antenna (forward positive)  offset from the vessel datum should be the same value "+
                                  "as entered in the USBL system in the GPS antenna offsets line including the sign.");
        Tips.SetToolTip(AntennaHeightOffset, "The DGPS Antenna (above positive)  offset from the vessel datum should be the same value "+
                                  "as entered in the USBL system in the GPS antenna offsets line including the sign.");
		
        Tips.SetToolTip(BeaconPositionError, "Enter the accuracy of the estimated or 'trial' UTM position of the beacon entered as a 'Box In' observed value "+
                                    "(in metres or US feet as appropriate).\n"+
                                    "This would be usually be known to within 100 metres.");
        Tips.SetToolTip(BeaconDepthError, "Enter the accuracy of the estimated or 'trial' depth of the beacon  below the water level "+
                                  "entered as the 'Box In' observed value (in metres or US feet as appropriate).\n"+
                                  "This would be usually be known to within 10 metres.");
        Tips.SetToolTip(SoundVelocityError, "Enter the accuracy of the estimated or 'trial' Sound velocity through the water column "+
                                    "entered as the 'Box In' observed value (in metres or US feet per second as appropriate).");
        Tips.SetToolTip(DGPS_Lag, "Enter the number of seconds by which the DGPS time stamps lag behind the USBL clock. (For default enter 0.)");
        Tips.SetToolTip(TransceiverDepthError, "Enter the accuracy of the estimated or 'trial'"+
                                      "Transceiver depth from the water surface (in metres or US as appropriate).");

        Tips.SetToolTip(TransceiverOffsetError, "Enter the accuracy of the estimated or 'trial' Transceiver "+
                                    "offsets from vessel datum (in metres or US as appropriate).");

        Tips.SetToolTip(RangeError, "This relates to the value of the range jitter and should normally be 0.2 metres or 0.7 feet at MF frequencies.");
        Tips.SetToolTip(RangeGateError, "If the acoustic ranges disagree with those calculated from DGPS positions "+
                                        "by more than this, they will be weighted against. "+
                                        "Because DGPS has a position accuracy of 2 to 5 metres "+
                                        "it should be set to this sort of value.");
        Tips.SetToolTip(DGPSPositionError, "Enter the accuracy of the DGPS position");
        Tips.SetToolTip(BoresightAngleLimit, "The known 'Box In' depth of the beacon will be used to correct "+
                                    "the XY position providing both this limit and the 'depth difference' limit "+
                                    "is exceeded.The value should be between 0 and 90 degrees.");

        Tips.SetToolTip(DepthDifferenceLimit, "Fixes with (Acoustic depth - 'Box In' Depth)   > 'depth difference' limit "+
                                      "are depth aided provided the 'boresight' limit is exceeded; "+
                                      
                                      "those with differences > 100 * 'depth difference' limit are rejected.");
        Tips.SetToolTip(AngleGate, "The acoustic directions will be weighted against if they disagree "+
                                      "with those calculated via DGPS by more than this amount.\n" +
                                      "1 to 2 % of slant range is a normal value, but should be increased "+
                                      "as the range reduces. ");

        Tips.SetToolTip(HeadingCorrectionKnown, "Enter 'Yes' if the heading correction of the  LUSBL Transceiver "+
                                    "is known to within 0.1 degrees from a previous calibration.\n"+
                                    "Otherwise enter 'No', in which case "+
                                    "CASIUS will calculate the value."); 
        Tips.SetToolTip(KnownHeadingCorrection, "Enter the heading correction of the  LUSBL Transceiver "+
                                      "calculated during a previous calibration to within 0.1 degrees.\n"+
                                      "This is used when just calculating pitch & roll correction while overhead the beacon.");

        Tips.SetToolTip(TransceiverToShipPitchCorrection, "Enter the value used by the LUSBL system when collecting the data.\n"+
                                            "Found on the LUSBL 'Installation.Attitude sensors.Corrections Page' as "+
                                            "'Tcvr/Ship grid Pitch Correction'.");
        Tips.SetToolTip(TransceiverToShipRollCorrection, "Enter the value used by the LUSBL system when collecting the data.\n"+
                                 "Found on the LUSBL 'Installation.Attitude sensors.Corrections Page' as "+
                                 "'Tcvr/Ship grid ");
        Tips.SetToolTip(TransceiverToShipHeadingCorrection, "Enter the value used by the LUSBL system when collecting the data.\n"+
                                             "Found on the LUSBL 'Installation.Attitude sensors.Corrections Page' as "+
                                             "'Tcvr/Ship grid Heading Correction'.");

        // test for dongle
        TestDongle(false);

    }
    /// <summary>
    /// Read by the caller after the form has closed. ExportResultsAndExit sets it to 1 only after
    /// the results file was written, so 0 tells the caller there is nothing to send to the
    /// positioning system.
    /// </summary>
    public int ReturnCode { get{ return m_ReturnCode; } set{m_ReturnCode = value;} }

    /// <summary>
    /// ClearAllData runs first on every path, so the Results window is closed and disposed together
    /// with this form. The native dongle object is released outside the disposing test because it
    /// is unmanaged memory that no managed finalizer would free.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // close data
      ClearAllData();

      if( disposing )
      {
        if( components != null )
        {
          components.Dispose();
        }
      }

      if (m_IntPtrDongleV2 != IntPtr.Zero)
      {
        DisposeDDSClass(m_IntPtrDongleV2);
        m_IntPtrDongleV2 = IntPtr.Zero;
      }

      base.Dispose( disposing );
    }
    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.ExportResultsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SettingsTab = new Ixmebex.CASIUS.UIControls.NavTabPage();
            this.label34 = new System.Windows.Forms.Label();
            this.Comment = new System.Windows.Forms.TextBox();
            this.SVfiddle = new System.Windows.Forms.TextBox();
            this.label33 = new System.Windows.Forms.Label();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.label31 = new System.Windows.Forms.Label();
            this.TransceiverToShipHeadingCorrection = new System.Windows.Forms.TextBox();
            this.label29 = new System.Windows.Forms.Label();
            this.TransceiverToShipRollCorrection = new System.Windows.Forms.TextBox();
            this.label30 = new System.Windows.Forms.Label();
            this.SoundVelocityDuringCollection = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.TransceiverToShipPitchCorrection = new System.Windows.Forms.TextBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label28 = new System.Windows.Forms.Label();
            this.HeadingCorrectionKnown = new System.Windows.Forms.CheckBox();
            this.label26 = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.KnownHeadingCorrection = new System.Windows.Forms.TextBox();
            this.AngleGate = new System.Windows.Forms.TextBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label23 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.DepthDifferenceLimit = new System.Windows.Forms.TextBox();
            this.BoresightAngleLimit = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label32 = new System.Windows.Forms.Label();
            this.DGPSPositionError = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.RangeGateError = new System.Windows.Forms.TextBox();
            this.SoundVelocityError = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.TransceiverDepthError = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.DGPS_Lag = new System.Windows.Forms.TextBox();
            this.RangeError = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.TransceiverOffsetError = new System.Windows.Forms.TextBox();
            this.BeaconDepthError = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.BeaconPositionError = new System.Windows.Forms.TextBox();
            this.label25 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.SoundVelocityEstimate = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.TransceiverDepth = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.AntennaForwardOffset = new System.Windows.Forms.TextBox();
            this.TransceiverForwardOffset = new System.Windows.Forms.TextBox();
            this.AntennaHeightOffset = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.TransceiverDepthOffset = new System.Windows.Forms.TextBox();
            this.AntennaStarboardOffset = new System.Windows.Forms.TextBox();
            this.TransceiverStarboardOffset = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.BeaconNorthings = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.BeaconDepth = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.BeaconEastings = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.TurnaroundTime = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.BeaconIndex = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.TransceiverIndex = new System.Windows.Forms.ComboBox();
            this.UnitsGroup = new System.Windows.Forms.GroupBox();
            this.Units = new System.Windows.Forms.TextBox();
            this.VesselName = new System.Windows.Forms.TextBox();
            this.TransceiverDeviceNo = new System.Windows.Forms.TextBox();
            this.label37 = new System.Windows.Forms.Label();
            this.label36 = new System.Windows.Forms.Label();
            this.label35 = new System.Windows.Forms.Label();
            this.DataTab = new Ixmebex.CASIUS.UIControls.NavTabPage();
            this.FileList = new System.Windows.Forms.ListView();
            this.used_in_sol = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.filename = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.starttime = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.endtime = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.records = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.arecords = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.CASIUStabctrl = new Ixmebex.CASIUS.UIControls.NavTabControl();
            this.m_roundedTabDrawer = new Ixmebex.CASIUS.UIControls.RoundedTabDrawer();
            this.SplashScreenTimer = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadCSVDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadCSSSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.savePDFReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveCASIUSFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadCASIUSFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.processToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.boxINToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewResultsWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearAllDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.diagnosticsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportAfterCSVToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cASIUSManualToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AboutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SettingsTab.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.UnitsGroup.SuspendLayout();
            this.DataTab.SuspendLayout();
            this.CASIUStabctrl.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ExportResultsToolStripMenuItem
            // 
            this.ExportResultsToolStripMenuItem.Enabled = false;
            this.ExportResultsToolStripMenuItem.Name = "ExportResultsToolStripMenuItem";
            this.ExportResultsToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.ExportResultsToolStripMenuItem.Text = "&Export Results to USBL System";
            this.ExportResultsToolStripMenuItem.Click += new System.EventHandler(this.ExportResultsToolStripMenuItem_Click);
            // 
            // SettingsTab
            // 
            this.SettingsTab.Controls.Add(this.label34);
            this.SettingsTab.Controls.Add(this.Comment);
            this.SettingsTab.Controls.Add(this.SVfiddle);
            this.SettingsTab.Controls.Add(this.label33);
            this.SettingsTab.Controls.Add(this.groupBox6);
            this.SettingsTab.Controls.Add(this.groupBox5);
            this.SettingsTab.Controls.Add(this.groupBox4);
            this.SettingsTab.Controls.Add(this.groupBox3);
            this.SettingsTab.Controls.Add(this.groupBox2);
            this.SettingsTab.Controls.Add(this.groupBox1);
            this.SettingsTab.Controls.Add(this.UnitsGroup);
            this.SettingsTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SettingsTab.ImageIndex = -1;
            this.SettingsTab.Location = new System.Drawing.Point(4, 30);
            this.SettingsTab.Name = "SettingsTab";
            this.SettingsTab.Padding = new System.Windows.Forms.Padding(3);
            this.SettingsTab.Size = new System.Drawing.Size(858, 471);
            this.SettingsTab.TabIndex = 1;
            this.SettingsTab.Text = "Settings";
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(301, 418);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(101, 13);
            this.label34.TabIndex = 42;
            this.label34.Text = "Comment for Report";
            // 
            // Comment
            // 
            this.Comment.Location = new System.Drawing.Point(304, 434);
            this.Comment.Multiline = true;
            this.Comment.Name = "Comment";
            this.Comment.Size = new System.Drawing.Size(544, 37);
            this.Comment.TabIndex = 7;
            // 
            // SVfiddle
            // 
            this.SVfiddle.Location = new System.Drawing.Point(785, 355);
            this.SVfiddle.Name = "SVfiddle";
            this.SVfiddle.Size = new System.Drawing.Size(51, 20);
            this.SVfiddle.TabIndex = 8;
            this.SVfiddle.Visible = false;
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.BackColor = System.Drawing.Color.Transparent;
            this.label33.Location = new System.Drawing.Point(637, 358);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(142, 13);
            this.label33.TabIndex = 40;
            this.label33.Text = "Sound Velocity Fiddle Factor";
            this.label33.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.label33.Visible = false;
            // 
            // groupBox6
            // 
            this.groupBox6.BackColor = System.Drawing.Color.Transparent;
            this.groupBox6.Controls.Add(this.label31);
            this.groupBox6.Controls.Add(this.TransceiverToShipHeadingCorrection);
            this.groupBox6.Controls.Add(this.label29);
            this.groupBox6.Controls.Add(this.TransceiverToShipRollCorrection);
            this.groupBox6.Controls.Add(this.label30);
            this.groupBox6.Controls.Add(this.SoundVelocityDuringCollection);
            this.groupBox6.Controls.Add(this.label20);
            this.groupBox6.Controls.Add(this.TransceiverToShipPitchCorrection);
            this.groupBox6.Location = new System.Drawing.Point(582, 221);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(266, 128);
            this.groupBox6.TabIndex = 6;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Values use by USBL During Data Collection";
            // 
            // label31
            // 
            this.label31.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(4, 79);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(193, 13);
            this.label31.TabIndex = 42;
            this.label31.Text = "Transceiver to Ship Heading Correction";
            this.label31.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // TransceiverToShipHeadingCorrection
            // 
            this.TransceiverToShipHeadingCorrection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.TransceiverToShipHeadingCorrection.Location = new System.Drawing.Point(203, 76);
            this.TransceiverToShipHeadingCorrection.Name = "TransceiverToShipHeadingCorrection";
            this.TransceiverToShipHeadingCorrection.Size = new System.Drawing.Size(51, 20);
            this.TransceiverToShipHeadingCorrection.TabIndex = 2;
            this.TransceiverToShipHeadingCorrection.Text = "0";
            // 
            // label29
            // 
            this.label29.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(26, 50);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(171, 13);
            this.label29.TabIndex = 40;
            this.label29.Text = "Transceiver to Ship Roll Correction";
            this.label29.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // TransceiverToShipRollCorrection
            // 
            this.TransceiverToShipRollCorrection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.TransceiverToShipRollCorrection.Location = new System.Drawing.Point(203, 47);
            this.TransceiverToShipRollCorrection.Name = "TransceiverToShipRollCorrection";
            this.TransceiverToShipRollCorrection.Size = new System.Drawing.Size(51, 20);
            this.TransceiverToShipRollCorrection.TabIndex = 1;
            this.TransceiverToShipRollCorrection.Text = "0";
            // 
            // label30
            // 
            this.label30.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(20, 22);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(177, 13);
            this.label30.TabIndex = 38;
            this.label30.Text = "Transceiver to Ship Pitch Correction";
            this.label30.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // SoundVelocityDuringCollection
            // 
            this.SoundVelocityDuringCollection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SoundVelocityDuringCollection.Location = new System.Drawing.Point(203, 101);
            this.SoundVelocityDuringCollection.Name = "SoundVelocityDuringCollection";
            this.SoundVelocityDuringCollection.Size = new System.Drawing.Size(51, 20);
            this.SoundVelocityDuringCollection.TabIndex = 3;
            // 
            // label20
            // 
            this.label20.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label20.AutoSize = true;
            this.label20.BackColor = System.Drawing.Color.Transparent;
            this.label20.Location = new System.Drawing.Point(45, 104);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(152, 13);
            this.label20.TabIndex = 32;
            this.label20.Text = "Sound Velocity (through water)";
            this.label20.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // TransceiverToShipPitchCorrection
            // 
            this.TransceiverToShipPitchCorrection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.TransceiverToShipPitchCorrection.Location = new System.Drawing.Point(203, 19);
            this.TransceiverToShipPitchCorrection.Name = "TransceiverToShipPitchCorrection";
            this.TransceiverToShipPitchCorrection.Size = new System.Drawing.Size(51, 20);
            this.TransceiverToShipPitchCorrection.TabIndex = 0;
            this.TransceiverToShipPitchCorrection.Text = "0";
            // 
            // groupBox5
            // 
            this.groupBox5.BackColor = System.Drawing.Color.Transparent;
            this.groupBox5.Controls.Add(this.label28);
            this.groupBox5.Controls.Add(this.HeadingCorrectionKnown);
            this.groupBox5.Controls.Add(this.label26);
            this.groupBox5.Controls.Add(this.label27);
            this.groupBox5.Controls.Add(this.KnownHeadingCorrection);
            this.groupBox5.Controls.Add(this.AngleGate);
            this.groupBox5.Location = new System.Drawing.Point(582, 102);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(266, 95);
            this.groupBox5.TabIndex = 5;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Transceiver Attitude Calculation Inputs";
            // 
            // label28
            // 
            this.label28.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(46, 48);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(151, 13);
            this.label28.TabIndex = 40;
            this.label28.Text = "Is Heading Correction Known?";
            this.label28.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // HeadingCorrectionKnown
            // 
            this.HeadingCorrectionKnown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.HeadingCorrectionKnown.AutoSize = true;
            this.HeadingCorrectionKnown.Location = new System.Drawing.Point(203, 48);
            this.HeadingCorrectionKnown.Name = "HeadingCorrectionKnown";
            this.HeadingCorrectionKnown.Size = new System.Drawing.Size(15, 14);
            this.HeadingCorrectionKnown.TabIndex = 1;
            this.HeadingCorrectionKnown.UseVisualStyleBackColor = true;
            this.HeadingCorrectionKnown.CheckedChanged += new System.EventHandler(this.HeadingCorrectionKnown_CheckedChanged);
            // 
            // label26
            // 
            this.label26.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(63, 72);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(134, 13);
            this.label26.TabIndex = 38;
            this.label26.Text = "Known Heading Correction";
            this.label26.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label27
            // 
            this.label27.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(61, 25);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(136, 13);
            this.label27.TabIndex = 38;
            this.label27.Text = "Angle Gate (%Slant Range)";
            this.label27.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // KnownHeadingCorrection
            // 
            this.KnownHeadingCorrection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.KnownHeadingCorrection.Enabled = false;
            this.KnownHeadingCorrection.Location = new System.Drawing.Point(203, 69);
            this.KnownHeadingCorrection.Name = "KnownHeadingCorrection";
            this.KnownHeadingCorrection.Size = new System.Drawing.Size(51, 20);
            this.KnownHeadingCorrection.TabIndex = 2;
            // 
            // AngleGate
            // 
            this.AngleGate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.AngleGate.Location = new System.Drawing.Point(203, 22);
            this.AngleGate.Name = "AngleGate";
            this.AngleGate.Size = new System.Drawing.Size(51, 20);
            this.AngleGate.TabIndex = 0;
            this.AngleGate.Text = "2";
            // 
            // groupBox4
            // 
            this.groupBox4.BackColor = System.Drawing.Color.Transparent;
            this.groupBox4.Controls.Add(this.label23);
            this.groupBox4.Controls.Add(this.label22);
            this.groupBox4.Controls.Add(this.DepthDifferenceLimit);
            this.groupBox4.Controls.Add(this.BoresightAngleLimit);
            this.groupBox4.Location = new System.Drawing.Point(582, 6);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(266, 76);
            this.groupBox4.TabIndex = 4;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Depth Aiding";
            // 
            // label23
            // 
            this.label23.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(85, 51);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(112, 13);
            this.label23.TabIndex = 38;
            this.label23.Text = "Depth Difference Limit";
            this.label23.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label22
            // 
            this.label22.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(92, 25);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(105, 13);
            this.label22.TabIndex = 38;
            this.label22.Text = "Boresight Angle Limit";
            this.label22.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // DepthDifferenceLimit
            // 
            this.DepthDifferenceLimit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.DepthDifferenceLimit.Location = new System.Drawing.Point(203, 48);
            this.DepthDifferenceLimit.Name = "DepthDifferenceLimit";
            this.DepthDifferenceLimit.Size = new System.Drawing.Size(51, 20);
            this.DepthDifferenceLimit.TabIndex = 1;
            this.DepthDifferenceLimit.Text = "1";
            // 
            // BoresightAngleLimit
            // 
            this.BoresightAngleLimit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BoresightAngleLimit.Location = new System.Drawing.Point(203, 22);
            this.BoresightAngleLimit.Name = "BoresightAngleLimit";
            this.BoresightAngleLimit.Size = new System.Drawing.Size(51, 20);
            this.BoresightAngleLimit.TabIndex = 0;
            this.BoresightAngleLimit.Text = "22";
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = System.Drawing.Color.Transparent;
            this.groupBox3.Controls.Add(this.label32);
            this.groupBox3.Controls.Add(this.DGPSPositionError);
            this.groupBox3.Controls.Add(this.label19);
            this.groupBox3.Controls.Add(this.RangeGateError);
            this.groupBox3.Controls.Add(this.SoundVelocityError);
            this.groupBox3.Controls.Add(this.label15);
            this.groupBox3.Controls.Add(this.label16);
            this.groupBox3.Controls.Add(this.label17);
            this.groupBox3.Controls.Add(this.TransceiverDepthError);
            this.groupBox3.Controls.Add(this.label18);
            this.groupBox3.Controls.Add(this.DGPS_Lag);
            this.groupBox3.Controls.Add(this.RangeError);
            this.groupBox3.Controls.Add(this.label21);
            this.groupBox3.Controls.Add(this.TransceiverOffsetError);
            this.groupBox3.Controls.Add(this.BeaconDepthError);
            this.groupBox3.Controls.Add(this.label24);
            this.groupBox3.Controls.Add(this.BeaconPositionError);
            this.groupBox3.Controls.Add(this.label25);
            this.groupBox3.Location = new System.Drawing.Point(304, 128);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(263, 279);
            this.groupBox3.TabIndex = 3;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Error in estimates for BoxIn";
            // 
            // label32
            // 
            this.label32.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(123, 51);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(77, 13);
            this.label32.TabIndex = 35;
            this.label32.Text = "DGPS Position";
            this.label32.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // DGPSPositionError
            // 
            this.DGPSPositionError.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.DGPSPositionError.Location = new System.Drawing.Point(203, 48);
            this.DGPSPositionError.Name = "DGPSPositionError";
            this.DGPSPositionError.Size = new System.Drawing.Size(47, 20);
            this.DGPSPositionError.TabIndex = 1;
            this.DGPSPositionError.Text = "2";
            // 
            // label19
            // 
            this.label19.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(137, 195);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(63, 13);
            this.label19.TabIndex = 33;
            this.label19.Text = "Range gate";
            this.label19.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // RangeGateError
            // 
            this.RangeGateError.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.RangeGateError.Location = new System.Drawing.Point(203, 192);
            this.RangeGateError.Name = "RangeGateError";
            this.RangeGateError.Size = new System.Drawing.Size(47, 20);
            this.RangeGateError.TabIndex = 6;
            this.RangeGateError.Text = "1";
            // 
            // SoundVelocityError
            // 
            this.SoundVelocityError.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.SoundVelocityError.Location = new System.Drawing.Point(203, 140);
            this.SoundVelocityError.Name = "SoundVelocityError";
            this.SoundVelocityError.Size = new System.Drawing.Size(47, 20);
            this.SoundVelocityError.TabIndex = 4;
            this.SoundVelocityError.Text = "15";
            // 
            // label15
            // 
            this.label15.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(122, 143);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(78, 13);
            this.label15.TabIndex = 30;
            this.label15.Text = "Sound Velocity";
            this.label15.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label16
            // 
            this.label16.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(95, 168);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(105, 13);
            this.label16.TabIndex = 29;
            this.label16.Text = "Range measurement";
            this.label16.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label17
            // 
            this.label17.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(107, 254);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(93, 13);
            this.label17.TabIndex = 23;
            this.label17.Text = "Transceiver depth";
            this.label17.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // TransceiverDepthError
            // 
            this.TransceiverDepthError.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.TransceiverDepthError.Location = new System.Drawing.Point(203, 251);
            this.TransceiverDepthError.Name = "TransceiverDepthError";
            this.TransceiverDepthError.Size = new System.Drawing.Size(47, 20);
            this.TransceiverDepthError.TabIndex = 8;
            this.TransceiverDepthError.Text = "0.5";
            // 
            // label18
            // 
            this.label18.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(65, 25);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(135, 13);
            this.label18.TabIndex = 28;
            this.label18.Text = "DGPS lags USBL by (secs)";
            this.label18.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // DGPS_Lag
            // 
            this.DGPS_Lag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.DGPS_Lag.Location = new System.Drawing.Point(203, 22);
            this.DGPS_Lag.Name = "DGPS_Lag";
            this.DGPS_Lag.Size = new System.Drawing.Size(47, 20);
            this.DGPS_Lag.TabIndex = 0;
            this.DGPS_Lag.Text = "0";
            // 
            // RangeError
            // 
            this.RangeError.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.RangeError.Location = new System.Drawing.Point(203, 165);
            this.RangeError.Name = "RangeError";
            this.RangeError.Size = new System.Drawing.Size(47, 20);
            this.RangeError.TabIndex = 5;
            this.RangeError.Text = "0.2";
            // 
            // label21
            // 
            this.label21.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(100, 221);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(97, 13);
            this.label21.TabIndex = 24;
            this.label21.Text = "Transceiver offsets";
            this.label21.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // TransceiverOffsetError
            // 
            this.TransceiverOffsetError.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.TransceiverOffsetError.Location = new System.Drawing.Point(203, 218);
            this.TransceiverOffsetError.Name = "TransceiverOffsetError";
            this.TransceiverOffsetError.Size = new System.Drawing.Size(47, 20);
            this.TransceiverOffsetError.TabIndex = 7;
            this.TransceiverOffsetError.Text = "1";
            // 
            // BeaconDepthError
            // 
            this.BeaconDepthError.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BeaconDepthError.Location = new System.Drawing.Point(203, 105);
            this.BeaconDepthError.Name = "BeaconDepthError";
            this.BeaconDepthError.Size = new System.Drawing.Size(47, 20);
            this.BeaconDepthError.TabIndex = 3;
            this.BeaconDepthError.Text = "5";
            // 
            // label24
            // 
            this.label24.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(126, 108);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(74, 13);
            this.label24.TabIndex = 10;
            this.label24.Text = "Beacon depth";
            this.label24.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // BeaconPositionError
            // 
            this.BeaconPositionError.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BeaconPositionError.Location = new System.Drawing.Point(203, 79);
            this.BeaconPositionError.Name = "BeaconPositionError";
            this.BeaconPositionError.Size = new System.Drawing.Size(47, 20);
            this.BeaconPositionError.TabIndex = 2;
            this.BeaconPositionError.Text = "30";
            // 
            // label25
            // 
            this.label25.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(117, 82);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(83, 13);
            this.label25.TabIndex = 8;
            this.label25.Text = "Beacon position";
            this.label25.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.Controls.Add(this.SoundVelocityEstimate);
            this.groupBox2.Controls.Add(this.label14);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.TransceiverDepth);
            this.groupBox2.Controls.Add(this.label12);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.AntennaForwardOffset);
            this.groupBox2.Controls.Add(this.TransceiverForwardOffset);
            this.groupBox2.Controls.Add(this.AntennaHeightOffset);
            this.groupBox2.Controls.Add(this.label13);
            this.groupBox2.Controls.Add(this.TransceiverDepthOffset);
            this.groupBox2.Controls.Add(this.AntennaStarboardOffset);
            this.groupBox2.Controls.Add(this.TransceiverStarboardOffset);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.BeaconNorthings);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.BeaconDepth);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.BeaconEastings);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Location = new System.Drawing.Point(8, 128);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(281, 345);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Initial Estimates for BoxIn";
            // 
            // SoundVelocityEstimate
            // 
            this.SoundVelocityEstimate.Location = new System.Drawing.Point(148, 107);
            this.SoundVelocityEstimate.Name = "SoundVelocityEstimate";
            this.SoundVelocityEstimate.Size = new System.Drawing.Size(121, 20);
            this.SoundVelocityEstimate.TabIndex = 3;
            this.SoundVelocityEstimate.TextChanged += new System.EventHandler(this.SoundVelocityEstimate_TextChanged);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(18, 110);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(127, 13);
            this.label14.TabIndex = 30;
            this.label14.Text = "Estimated Sound Velocity";
            this.label14.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(39, 309);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(108, 13);
            this.label11.TabIndex = 29;
            this.label11.Text = "Antenna height offset";
            this.label11.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(52, 221);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(93, 13);
            this.label10.TabIndex = 23;
            this.label10.Text = "Transceiver depth";
            this.label10.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // TransceiverDepth
            // 
            this.TransceiverDepth.Location = new System.Drawing.Point(148, 218);
            this.TransceiverDepth.Name = "TransceiverDepth";
            this.TransceiverDepth.Size = new System.Drawing.Size(121, 20);
            this.TransceiverDepth.TabIndex = 7;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(31, 283);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(114, 13);
            this.label12.TabIndex = 28;
            this.label12.Text = "Antenna forward offset";
            this.label12.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(23, 195);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(122, 13);
            this.label8.TabIndex = 21;
            this.label8.Text = "Transceiver depth offset";
            this.label8.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(15, 169);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(130, 13);
            this.label7.TabIndex = 20;
            this.label7.Text = "Transceiver forward offset";
            this.label7.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // AntennaForwardOffset
            // 
            this.AntennaForwardOffset.Location = new System.Drawing.Point(148, 280);
            this.AntennaForwardOffset.Name = "AntennaForwardOffset";
            this.AntennaForwardOffset.Size = new System.Drawing.Size(121, 20);
            this.AntennaForwardOffset.TabIndex = 9;
            // 
            // TransceiverForwardOffset
            // 
            this.TransceiverForwardOffset.Location = new System.Drawing.Point(148, 166);
            this.TransceiverForwardOffset.Name = "TransceiverForwardOffset";
            this.TransceiverForwardOffset.Size = new System.Drawing.Size(121, 20);
            this.TransceiverForwardOffset.TabIndex = 5;
            // 
            // AntennaHeightOffset
            // 
            this.AntennaHeightOffset.Location = new System.Drawing.Point(148, 306);
            this.AntennaHeightOffset.Name = "AntennaHeightOffset";
            this.AntennaHeightOffset.Size = new System.Drawing.Size(121, 20);
            this.AntennaHeightOffset.TabIndex = 10;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(22, 257);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(123, 13);
            this.label13.TabIndex = 24;
            this.label13.Text = "Antenna starboard offset";
            this.label13.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // TransceiverDepthOffset
            // 
            this.TransceiverDepthOffset.Location = new System.Drawing.Point(148, 192);
            this.TransceiverDepthOffset.Name = "TransceiverDepthOffset";
            this.TransceiverDepthOffset.Size = new System.Drawing.Size(121, 20);
            this.TransceiverDepthOffset.TabIndex = 6;
            // 
            // AntennaStarboardOffset
            // 
            this.AntennaStarboardOffset.Location = new System.Drawing.Point(148, 254);
            this.AntennaStarboardOffset.Name = "AntennaStarboardOffset";
            this.AntennaStarboardOffset.Size = new System.Drawing.Size(121, 20);
            this.AntennaStarboardOffset.TabIndex = 8;
            // 
            // TransceiverStarboardOffset
            // 
            this.TransceiverStarboardOffset.Location = new System.Drawing.Point(148, 140);
            this.TransceiverStarboardOffset.Name = "TransceiverStarboardOffset";
            this.TransceiverStarboardOffset.Size = new System.Drawing.Size(121, 20);
            this.TransceiverStarboardOffset.TabIndex = 4;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 143);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(139, 13);
            this.label9.TabIndex = 14;
            this.label9.Text = "Transceiver starboard offset";
            this.label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // BeaconNorthings
            // 
            this.BeaconNorthings.Location = new System.Drawing.Point(148, 46);
            this.BeaconNorthings.Name = "BeaconNorthings";
            this.BeaconNorthings.Size = new System.Drawing.Size(121, 20);
            this.BeaconNorthings.TabIndex = 1;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(53, 49);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(92, 13);
            this.label6.TabIndex = 12;
            this.label6.Text = "Beacon Northings";
            this.label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // BeaconDepth
            // 
            this.BeaconDepth.Location = new System.Drawing.Point(148, 72);
            this.BeaconDepth.Name = "BeaconDepth";
            this.BeaconDepth.Size = new System.Drawing.Size(121, 20);
            this.BeaconDepth.TabIndex = 2;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(69, 75);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(76, 13);
            this.label5.TabIndex = 10;
            this.label5.Text = "Beacon Depth";
            this.label5.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // BeaconEastings
            // 
            this.BeaconEastings.Location = new System.Drawing.Point(148, 20);
            this.BeaconEastings.Name = "BeaconEastings";
            this.BeaconEastings.Size = new System.Drawing.Size(121, 20);
            this.BeaconEastings.TabIndex = 0;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(58, 23);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(87, 13);
            this.label4.TabIndex = 8;
            this.label4.Text = "Beacon Eastings";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.TurnaroundTime);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.BeaconIndex);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.TransceiverIndex);
            this.groupBox1.Location = new System.Drawing.Point(8, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(281, 106);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Transceiver and Beacons";
            // 
            // TurnaroundTime
            // 
            this.TurnaroundTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.TurnaroundTime.Location = new System.Drawing.Point(109, 75);
            this.TurnaroundTime.Name = "TurnaroundTime";
            this.TurnaroundTime.Size = new System.Drawing.Size(92, 20);
            this.TurnaroundTime.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(14, 78);
            this.label3.Name = "label3";
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label3.Size = new System.Drawing.Size(92, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Turn Around Time";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(62, 51);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label2.Size = new System.Drawing.Size(44, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Beacon";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // BeaconIndex
            // 
            this.BeaconIndex.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BeaconIndex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.BeaconIndex.Enabled = false;
            this.BeaconIndex.FormattingEnabled = true;
            this.BeaconIndex.Items.AddRange(new object[] {
            "item1",
            "item2",
            "item3"});
            this.BeaconIndex.Location = new System.Drawing.Point(109, 48);
            this.BeaconIndex.Name = "BeaconIndex";
            this.BeaconIndex.Size = new System.Drawing.Size(160, 21);
            this.BeaconIndex.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(92, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Transceiver Index";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // TransceiverIndex
            // 
            this.TransceiverIndex.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.TransceiverIndex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TransceiverIndex.Enabled = false;
            this.TransceiverIndex.FormattingEnabled = true;
            this.TransceiverIndex.Items.AddRange(new object[] {
            "item1",
            "item2",
            "item3"});
            this.TransceiverIndex.Location = new System.Drawing.Point(109, 21);
            this.TransceiverIndex.Name = "TransceiverIndex";
            this.TransceiverIndex.Size = new System.Drawing.Size(160, 21);
            this.TransceiverIndex.TabIndex = 0;
            // 
            // UnitsGroup
            // 
            this.UnitsGroup.Controls.Add(this.Units);
            this.UnitsGroup.Controls.Add(this.VesselName);
            this.UnitsGroup.Controls.Add(this.TransceiverDeviceNo);
            this.UnitsGroup.Controls.Add(this.label37);
            this.UnitsGroup.Controls.Add(this.label36);
            this.UnitsGroup.Controls.Add(this.label35);
            this.UnitsGroup.Location = new System.Drawing.Point(304, 6);
            this.UnitsGroup.Name = "UnitsGroup";
            this.UnitsGroup.Size = new System.Drawing.Size(263, 106);
            this.UnitsGroup.TabIndex = 2;
            this.UnitsGroup.TabStop = false;
            this.UnitsGroup.Text = "Misc";
            // 
            // Units
            // 
            this.Units.Enabled = false;
            this.Units.Location = new System.Drawing.Point(133, 21);
            this.Units.Name = "Units";
            this.Units.Size = new System.Drawing.Size(119, 20);
            this.Units.TabIndex = 43;
            // 
            // VesselName
            // 
            this.VesselName.Location = new System.Drawing.Point(133, 48);
            this.VesselName.Name = "VesselName";
            this.VesselName.Size = new System.Drawing.Size(119, 20);
            this.VesselName.TabIndex = 6;
            // 
            // TransceiverDeviceNo
            // 
            this.TransceiverDeviceNo.Location = new System.Drawing.Point(133, 75);
            this.TransceiverDeviceNo.Name = "TransceiverDeviceNo";
            this.TransceiverDeviceNo.Size = new System.Drawing.Size(119, 20);
            this.TransceiverDeviceNo.TabIndex = 39;
            // 
            // label37
            // 
            this.label37.AutoSize = true;
            this.label37.Location = new System.Drawing.Point(7, 78);
            this.label37.Name = "label37";
            this.label37.Size = new System.Drawing.Size(120, 13);
            this.label37.TabIndex = 32;
            this.label37.Text = "Transceiver Device No.";
            this.label37.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label36
            // 
            this.label36.AutoSize = true;
            this.label36.Location = new System.Drawing.Point(58, 51);
            this.label36.Name = "label36";
            this.label36.Size = new System.Drawing.Size(69, 13);
            this.label36.TabIndex = 31;
            this.label36.Text = "Vessel Name";
            this.label36.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Location = new System.Drawing.Point(51, 24);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(76, 13);
            this.label35.TabIndex = 30;
            this.label35.Text = "Distance Units";
            this.label35.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // DataTab
            // 
            this.DataTab.AllowDrop = true;
            this.DataTab.BackColor = System.Drawing.SystemColors.Control;
            this.DataTab.Controls.Add(this.FileList);
            this.DataTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DataTab.ImageIndex = -1;
            this.DataTab.Location = new System.Drawing.Point(4, 30);
            this.DataTab.Name = "DataTab";
            this.DataTab.Padding = new System.Windows.Forms.Padding(3);
            this.DataTab.Size = new System.Drawing.Size(858, 471);
            this.DataTab.TabIndex = 0;
            this.DataTab.Text = "Data";
            // 
            // FileList
            // 
            this.FileList.Alignment = System.Windows.Forms.ListViewAlignment.Left;
            this.FileList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.FileList.CheckBoxes = true;
            this.FileList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.used_in_sol,
            this.filename,
            this.starttime,
            this.endtime,
            this.records,
            this.arecords});
            this.FileList.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.FileList.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.FileList.FullRowSelect = true;
            this.FileList.GridLines = true;
            this.FileList.LabelEdit = true;
            this.FileList.Location = new System.Drawing.Point(6, 6);
            this.FileList.Name = "FileList";
            this.FileList.ShowGroups = false;
            this.FileList.Size = new System.Drawing.Size(846, 457);
            this.FileList.TabIndex = 1;
            this.FileList.UseCompatibleStateImageBehavior = false;
            this.FileList.View = System.Windows.Forms.View.Details;
            this.FileList.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.FileList_ItemChecked);
            this.FileList.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.FileList_AfterLabelEdit);
            // 
            // used_in_sol
            // 
            this.used_in_sol.Text = "Series Name";
            this.used_in_sol.Width = 128;
            // 
            // filename
            // 
            this.filename.Text = "Filename";
            this.filename.Width = 320;
            // 
            // starttime
            // 
            this.starttime.Text = "Start Time";
            this.starttime.Width = 115;
            // 
            // endtime
            // 
            this.endtime.Text = "End Time";
            this.endtime.Width = 115;
            // 
            // records
            // 
            this.records.Text = "#Acoustic Obs";
            this.records.Width = 85;
            // 
            // arecords
            // 
            this.arecords.Text = "#Position Obs";
            this.arecords.Width = 79;
            // 
            // CASIUStabctrl
            // 
            this.CASIUStabctrl.ActiveColor = System.Drawing.SystemColors.Control;
            this.CASIUStabctrl.BackColor = System.Drawing.SystemColors.Control;
            this.CASIUStabctrl.BorderColor = System.Drawing.Color.DarkGray;
            this.CASIUStabctrl.Controls.Add(this.DataTab);
            this.CASIUStabctrl.Controls.Add(this.SettingsTab);
            this.CASIUStabctrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CASIUStabctrl.HighlightColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
            this.CASIUStabctrl.ImageIndex = -1;
            this.CASIUStabctrl.ImageList = null;
            this.CASIUStabctrl.InactiveColor = System.Drawing.SystemColors.Control;
            this.CASIUStabctrl.Location = new System.Drawing.Point(0, 24);
            this.CASIUStabctrl.Name = "CASIUStabctrl";
            this.CASIUStabctrl.ScrollButtonStyle = Ixmebex.CASIUS.UIControls.NavScrollButtonStyle.Never;
            this.CASIUStabctrl.SelectedIndex = 1;
            this.CASIUStabctrl.SelectedTab = this.SettingsTab;
            this.CASIUStabctrl.ShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(160)))), ((int)(((byte)(160)))), ((int)(((byte)(160)))));
            this.CASIUStabctrl.Size = new System.Drawing.Size(866, 505);
            this.CASIUStabctrl.TabDock = System.Windows.Forms.DockStyle.Top;
            this.CASIUStabctrl.TabDrawer = this.m_roundedTabDrawer;
            this.CASIUStabctrl.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CASIUStabctrl.TabIndex = 0;
            // 
            // SplashScreenTimer
            // 
            this.SplashScreenTimer.Interval = 3000;
            this.SplashScreenTimer.Tick += new System.EventHandler(this.SplashScreenTimer_Tick);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.processToolStripMenuItem,
            this.diagnosticsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(866, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadCSVDataToolStripMenuItem,
            this.loadCSSSettingsToolStripMenuItem,
            this.savePDFReportToolStripMenuItem,
            this.saveCASIUSFileToolStripMenuItem,
            this.loadCASIUSFileToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // loadCSVDataToolStripMenuItem
            // 
            this.loadCSVDataToolStripMenuItem.Name = "loadCSVDataToolStripMenuItem";
            this.loadCSVDataToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.loadCSVDataToolStripMenuItem.Text = "Load CSV &Data";
            this.loadCSVDataToolStripMenuItem.Click += new System.EventHandler(this.loadCSVDataToolStripMenuItem_Click);
            // 
            // loadCSSSettingsToolStripMenuItem
            // 
            this.loadCSSSettingsToolStripMenuItem.Name = "loadCSSSettingsToolStripMenuItem";
            this.loadCSSSettingsToolStripMenuItem.ShortcutKeyDisplayString = "";
            this.loadCSSSettingsToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.loadCSSSettingsToolStripMenuItem.Text = "Load CSS &Settings";
            this.loadCSSSettingsToolStripMenuItem.Click += new System.EventHandler(this.loadCSSSettingsToolStripMenuItem_Click);
            // 
            // savePDFReportToolStripMenuItem
            // 
            this.savePDFReportToolStripMenuItem.Name = "savePDFReportToolStripMenuItem";
            this.savePDFReportToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.savePDFReportToolStripMenuItem.Text = "Save &PDF Report";
            this.savePDFReportToolStripMenuItem.Click += new System.EventHandler(this.savePDFReportToolStripMenuItem_Click);
            // 
            // saveCASIUSFileToolStripMenuItem
            // 
            this.saveCASIUSFileToolStripMenuItem.Name = "saveCASIUSFileToolStripMenuItem";
            this.saveCASIUSFileToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.saveCASIUSFileToolStripMenuItem.Text = "Save &CASIUS File";
            this.saveCASIUSFileToolStripMenuItem.Click += new System.EventHandler(this.saveCASIUSFileToolStripMenuItem_Click);
            // 
            // loadCASIUSFileToolStripMenuItem
            // 
            this.loadCASIUSFileToolStripMenuItem.Name = "loadCASIUSFileToolStripMenuItem";
            this.loadCASIUSFileToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.loadCASIUSFileToolStripMenuItem.Text = "&Load CASIUS File";
            this.loadCASIUSFileToolStripMenuItem.Click += new System.EventHandler(this.loadCASIUSFileToolStripMenuItem_Click);
            // 
            // processToolStripMenuItem
            // 
            this.processToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.boxINToolStripMenuItem,
            this.ExportResultsToolStripMenuItem,
            this.viewResultsWindowToolStripMenuItem,
            this.clearAllDataToolStripMenuItem});
            this.processToolStripMenuItem.Name = "processToolStripMenuItem";
            this.processToolStripMenuItem.Size = new System.Drawing.Size(42, 20);
            this.processToolStripMenuItem.Text = "&Data";
            // 
            // boxINToolStripMenuItem
            // 
            this.boxINToolStripMenuItem.Name = "boxINToolStripMenuItem";
            this.boxINToolStripMenuItem.ShortcutKeyDisplayString = "";
            this.boxINToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.boxINToolStripMenuItem.Text = "&Process Data";
            this.boxINToolStripMenuItem.Click += new System.EventHandler(this.boxINToolStripMenuItem_Click);
            // 
            // viewResultsWindowToolStripMenuItem
            // 
            this.viewResultsWindowToolStripMenuItem.Name = "viewResultsWindowToolStripMenuItem";
            this.viewResultsWindowToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.viewResultsWindowToolStripMenuItem.Text = "&View Results Window";
            this.viewResultsWindowToolStripMenuItem.Click += new System.EventHandler(this.viewResultsWindowToolStripMenuItem_Click);
            // 
            // clearAllDataToolStripMenuItem
            // 
            this.clearAllDataToolStripMenuItem.Name = "clearAllDataToolStripMenuItem";
            this.clearAllDataToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.clearAllDataToolStripMenuItem.Text = "&Clear All Data";
            this.clearAllDataToolStripMenuItem.Click += new System.EventHandler(this.clearAllDataToolStripMenuItem_Click);
            // 
            // diagnosticsToolStripMenuItem
            // 
            this.diagnosticsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportAfterCSVToolStripMenuItem});
            this.diagnosticsToolStripMenuItem.Name = "diagnosticsToolStripMenuItem";
            this.diagnosticsToolStripMenuItem.Size = new System.Drawing.Size(73, 20);
            this.diagnosticsToolStripMenuItem.Text = "&Diagnostics";
            // 
            // exportAfterCSVToolStripMenuItem
            // 
            this.exportAfterCSVToolStripMenuItem.Name = "exportAfterCSVToolStripMenuItem";
            this.exportAfterCSVToolStripMenuItem.Size = new System.Drawing.Size(167, 22);
            this.exportAfterCSVToolStripMenuItem.Text = "&Export After CSV";
            this.exportAfterCSVToolStripMenuItem.Click += new System.EventHandler(this.exportAfterCSVToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cASIUSManualToolStripMenuItem,
            this.AboutMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // cASIUSManualToolStripMenuItem
            // 
            this.cASIUSManualToolStripMenuItem.Name = "cASIUSManualToolStripMenuItem";
            this.cASIUSManualToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.cASIUSManualToolStripMenuItem.Text = "CASIUS &Manual";
            this.cASIUSManualToolStripMenuItem.Click += new System.EventHandler(this.cASIUSManualToolStripMenuItem_Click);
            // 
            // AboutMenuItem
            // 
            this.AboutMenuItem.Name = "AboutMenuItem";
            this.AboutMenuItem.ShortcutKeyDisplayString = "";
            this.AboutMenuItem.Size = new System.Drawing.Size(159, 22);
            this.AboutMenuItem.Text = "&About CASIUS";
            this.AboutMenuItem.Click += new System.EventHandler(this.AboutMenuItem_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(866, 529);
            this.Controls.Add(this.CASIUStabctrl);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(850, 556);
            this.Name = "MainForm";
            this.Text = "CASIUS";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.SettingsTab.ResumeLayout(false);
            this.SettingsTab.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.UnitsGroup.ResumeLayout(false);
            this.UnitsGroup.PerformLayout();
            this.DataTab.ResumeLayout(false);
            this.CASIUStabctrl.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// Checks the embedded resources, disables the menus that need loaded data, and then either
    /// shows the splash screen for an interactive start or runs the unattended load for a start-up
    /// path.
    /// </summary>
    private void MainForm_Load(object sender, EventArgs e)
    {
      // check we have the resources

      ResourceManager rm = new ResourceManager("CASIUSUI.CASIUS", Assembly.GetExecutingAssembly());

      // The same logo bitmap is drawn on the PDF title page; if it is absent the form stops here
      // with an exception instead of failing later while writing a report.
      if( !(rm.GetObject("ixmebex") is Bitmap) ) {
        throw new Exception("Missing Resources");
      }
      // Until data is loaded only the File and Help menus work; do_load_data_file and ImportIt
      // re-enable these items as soon as the first data set is listed.
      viewResultsWindowToolStripMenuItem.Enabled = false;
      savePDFReportToolStripMenuItem.Enabled = false;
      processToolStripMenuItem.Enabled = false;
      clearAllDataToolStripMenuItem.Enabled= false;

      if( m_sCommandArgument == null ) {
        m_SplashScreenWindow = new SplashScreen();
        m_SplashScreenWindow.Visible = true;
				m_SplashScreenWindow.Activate();
				SplashScreenTimer.Enabled = true;
        // Replaces the designer's 3000 ms interval, so the start-up splash stays for five seconds
        // before the Tick handler closes it.
        SplashScreenTimer.Interval = 5000;
        SplashScreenTimer.Start();
      }
      else {
        // Runs inside Load, so an unattended failure closes the form before the user has a chance
        // to interact with it.
        AutoLoadData();
      }
    }
    /// <summary>
    /// Handles a start-up path in one of three ways: a .cas session is imported and solved; a
    /// folder is scanned for a start sheet and CSV logs, which are loaded and solved; anything else
    /// is reported as not found. Every failure shows a message, sets m_bExiting and closes the form
    /// without the exit prompt. A successful solve enables the export item so the results can be
    /// sent back.
    /// </summary>
    private void AutoLoadData() {

      // The extension test compares the last four characters case-sensitively, so "run.cas" takes
      // this branch while "RUN.CAS" falls through to the folder test and then to the not-found
      // message.
      if( File.Exists( m_sCommandArgument) && (string.Compare( m_sCommandArgument.Substring( m_sCommandArgument.Length-4), ".cas", false) == 0)) {
        FileStream fileIn = null;
        try {
          System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

          XmlDocument document = new XmlDocument();

          fileIn = File.OpenRead(m_sCommandArgument);
          GZipInputStream gzipInput = new ICSharpCode.SharpZipLib.GZip.GZipInputStream(fileIn);
          // Sessions given on the command line must be gzip-compressed; unlike the menu load there
          // is no second try as plain XML, so an uncompressed file lands in the catch block and
          // closes the form.
          document.Load(gzipInput);

          XmlElement root = document.DocumentElement;

          // A root with any other name imports nothing, and the code still goes on to refresh the
          // lists and run a solve over whatever is already loaded.
          if( root.Name == "CASIUSData") {
            ImportIt( root, document);
          }
          // Remembered so that later file dialogs open in the session's folder.
          m_LastDirectory = Path.GetDirectoryName( m_sCommandArgument);

          fileIn.Close();
          UpdateTransceiverAndBeaconList();
          // do_BoxIn returns false only when the dongle does not enable solving, so this gates the
          // export item on the licence check rather than on the quality of the solve.
          if( do_BoxIn()) {
            ExportResultsToolStripMenuItem.Enabled = true;
          }
        }
        catch( Exception ex) {
          if( fileIn != null) {
            fileIn.Close();
          }
          System.Windows.Forms.MessageBox.Show( "An error occurred whilst Processing the CASIUS data" + ex.ToString());
          m_bExiting = true;
          Close();
          return;
        }
      }
      else if( Directory.Exists( m_sCommandArgument)) {
        // check there is one css and some csv files
        try {
          string[] sCSSfiles;
          string[] sCSVfiles;

          // Only the first start sheet in the returned array is used; any other .css files in the
          // folder are ignored.
          sCSSfiles = Directory.GetFiles( m_sCommandArgument, "*.css");

          if( sCSSfiles.Length == 0) {
            System.Windows.Forms.MessageBox.Show( "No CASIUS Start Sheet found");
            m_bExiting = true;
            Close();
            return;
          }
          // LoadCSSFile shows its own message on a read failure, so only the close happens here.
          if( !LoadCSSFile( sCSSfiles[0])) {
            m_bExiting = true;
            Close();
            return;
          }
          sCSVfiles = Directory.GetFiles( m_sCommandArgument, "*.csv");

          if( sCSVfiles.Length == 0) {
            System.Windows.Forms.MessageBox.Show( "No CASIUS CSV data found");
            m_bExiting = true;
            Close();
            return;
          }

          // Every CSV in the folder is loaded in turn; a file that is not recognised is reported
          // by do_load_data_file and skipped while the rest still load.
          foreach( string csvfile in sCSVfiles) {
            do_load_data_file( csvfile);
          }
          // The combo lists are rebuilt once, after all files, from everything the importers
          // registered.
          UpdateTransceiverAndBeaconList();
          if( do_BoxIn()) {
            ExportResultsToolStripMenuItem.Enabled = true;
          }
        }

        catch( Exception) {
          System.Windows.Forms.MessageBox.Show( "An error occurred whilst Processing the CASIUS data");
          m_bExiting = true;
          Close();
          return;
        }
      }
      else {
        m_sCommandArgument = null;
        System.Windows.Forms.MessageBox.Show( "Path to CASIUS data not found");
        m_bExiting = true;
        Close();
        return;
      }
    }
    private void load_data_Click(object sender, EventArgs e)
    {
      do_load_data();
    }
    /// <summary>
    /// Lets the user pick one or more CSV logs, loads each, rebuilds the transceiver and beacon
    /// lists from what the importers registered, and switches to the Data tab. The folder of the
    /// last file becomes the starting folder of later file dialogs.
    /// </summary>
    private void do_load_data() {

      // set up the default folder to the last one used
      System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();

      // show CASIUS files that are Comma Separated values
      dialog.Filter = "Comma Separated Files (*.csv)|*.csv|All Files (*.*)|*.*||";
      dialog.FilterIndex = 1;
      dialog.RestoreDirectory = true;
      dialog.Multiselect = true;

      if( m_LastDirectory != null) {
        dialog.InitialDirectory = m_LastDirectory;
      }
      if( dialog.ShowDialog() == DialogResult.OK) {
        foreach( string sFileName in dialog.FileNames) {
          do_load_data_file( sFileName);
          // Updated per file; a multi-select from one folder stores the same directory on every
          // pass.
          m_LastDirectory = Path.GetDirectoryName( sFileName);
        }
        UpdateTransceiverAndBeaconList();
        CASIUStabctrl.SelectedTab = DataTab;
      }

    }
    /// <summary>
    /// Rebuilds both combo boxes from the registries. Each box is enabled only inside its loop, so
    /// it stays disabled when its registry is empty. Clearing the items also drops any current
    /// selection, so a choice made before loading more data has to be made again.
    /// </summary>
    private void UpdateTransceiverAndBeaconList()
    {
      TransceiverIndex.Items.Clear();
      TransceiverIndex.Enabled = false;
      for (int i = 0; i < m_Transceivers.Count(); i++)
      {
        TransceiverIndex.Items.Add(m_Transceivers.GetNameByListIndex(i));
        TransceiverIndex.Enabled = true;
      }

      BeaconIndex.Items.Clear();
      BeaconIndex.Enabled = false;
      for( int i=0; i<m_Beacons.Count(); i++) {
        BeaconIndex.Items.Add( m_Beacons.GetNameByListIndex(i));
        BeaconIndex.Enabled = true;
      }
    }
    /// <summary>
    /// Loads one CSV and adds a Data-tab row for every data set the importer produced, all named
    /// after the file, e.g. "C:\logs\line3.csv" gives the series "line3". Each row starts checked
    /// and holds its DataSet as its Tag, which all later code relies on. The vessel track is
    /// extracted at once with the current settings and plotted, creating the Results window on
    /// first use. A failed load shows the importer's message; a file that loads but yields no data
    /// sets adds nothing and shows nothing.
    /// </summary>
    private void do_load_data_file( string sFileName) {

      System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

      FileImporter data = null;
      string sMessage = "";

      LoadFile( sFileName, out data, out sMessage);

      string SeriesName = System.IO.Path.GetFileNameWithoutExtension( sFileName);

      if( data != null) {
        if( data.Count() > 0) {
          
          // we have the track to display
          for (int i = 0; i < data.Count();i++ )
          {
            // Each entry of the importer is a DataSet; its file info supplies the times and counts
            // shown in the row.
            DataSet dataset = data.GetData(i) as DataSet;
            
            CASIUSFileInfo info = dataset.fileinfo;

            int index = FileList.Items.Count;
            dataset.SeriesName = SeriesName;
            // The colour is chosen from the row's position in the list, so each new row asks for
            // the colour at the next index regardless of which file it came from.
            dataset.SeriesColour = GARLATIXUtils.GetContrastingColour( index);
            ListViewItem item = new ListViewItem( dataset.SeriesName);

            // New rows are checked, so every freshly loaded set takes part in the next solve until
            // the user unticks it.
            item.Checked = true;
            item.SubItems.Add( sFileName);

            // Start times earlier than year 1000 are shown with the time-only pattern "T", e.g.
            // 14:05:30; later ones use the general pattern "G", which includes the date.
            DateTime minDate = new DateTime( 1000,1,1,0,0,0);
            if( info.StartTime < minDate) {
              item.SubItems.Add( info.StartTime.ToString("T"));
              item.SubItems.Add( info.EndTime.ToString("T"));
            }
            else {
              item.SubItems.Add( info.StartTime.ToString("G"));
              item.SubItems.Add( info.EndTime.ToString("G"));
            }

            item.SubItems.Add( info.AcousticCount.ToString());
            item.SubItems.Add( info.PositionCount.ToString());

            // The row's Tag is the only reference the form keeps to the data set; solving, saving,
            // the PDF and the label-edit and checkbox handlers all reach it this way.
            item.Tag = dataset;
            FileList.Items.Add( item);

            processToolStripMenuItem.Enabled = true;
            clearAllDataToolStripMenuItem.Enabled = true;

            // Copies the Settings tab into m_settings first because ExtractPositionData reads its
            // inputs from that object, so the track reflects what the boxes hold at this moment.
            StoreSettings();

            // Vessel Track
            dataset.ExtractPositionData(m_settings);

            // An existing window just receives the extra track and is raised; otherwise the window
            // is created, which also unlocks the View Results and PDF menu items.
            if (m_ResultsWindow != null)
            {
              m_ResultsWindow.AddVesselTrackData(dataset);
              m_ResultsWindow.BringToFront();
            }
            else
            {
              m_ResultsWindow = new Results(this, m_sCommandArgument);
              viewResultsWindowToolStripMenuItem.Enabled = true;
              savePDFReportToolStripMenuItem.Enabled = true;
              m_ResultsWindow.AddVesselTrackData(dataset);
              // The Results window gets this form's owner, not this form, as its owner.
              m_ResultsWindow.Owner = Owner;
              m_ResultsWindow.Show();
            }
            

          }
        }
      }
      else {
        MessageBox.Show( sMessage);
      }
    }
    /// <summary>
    /// Chooses the loader by extension, ignoring case, so ".CSV" and ".csv" both go to LoadCSVFile;
    /// any other extension returns false with a message and leaves data null.
    /// </summary>
    private bool LoadFile( string sFileName, out FileImporter data, out string sErrorMessage) {
      data = null;
      bool bResult = false;

      if( Path.GetExtension( sFileName).Equals( ".csv", StringComparison.OrdinalIgnoreCase)) {
        bResult = LoadCSVFile( sFileName, out data, out sErrorMessage);
      }
      else {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat( "File '{0}' is not CASIUS data",sFileName);
        sErrorMessage = sb.ToString();
      }
      return bResult;
    }
    /// <summary>
    /// Detects the log format, then loads with the matching importer. Lines are read until one is
    /// recognised as a header, V6 tested before V5, and reading stops at the first match. The
    /// probing stream is closed before the chosen importer reads the whole file again by name. A
    /// read error, a file with no recognisable header and a failed importer load each return false
    /// with a message; success returns true with data set to that importer.
    /// </summary>
    private bool LoadCSVFile( string sFileName, out FileImporter data, out string sErrorMessage) {
    
      data = null;
      sErrorMessage = string.Empty;

      bool bResult = false;

      // bError separates read failures, which return at once, from the format decision made after
      // the streams are closed.
      bool bError = false;
      CSVFormat csvFormat = CSVFormat.Unknown;

      FileStream fileStream = null;
      StreamReader streamReader = null;

      // Both importers are created up front because TestLine is an instance method, and the
      // instance that recognises the file is the one that later loads it and is handed back.
      V5Importer dataV5 = new V5Importer();
      V6Importer dataV6 = new V6Importer();

      try {
        fileStream = new FileStream( sFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        streamReader = new StreamReader( fileStream);

        string sLine = null;

        // The format test sits in the loop condition, so reading stops right after the first
        // recognised line; a line that both importers accept counts as V6.
        while( ( sLine = streamReader.ReadLine()) != null && csvFormat == CSVFormat.Unknown) {
          
          // is this v6 data
          if( dataV6.TestLine( sLine)) {
            csvFormat = CSVFormat.V6;
          }
          else if( dataV5.TestLine( sLine)) {
            csvFormat = CSVFormat.V5;
          }
        }
      }
      catch( IOException ) {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat( "Failed to read a line from '{0}' - IO Error", sFileName);
        bError = true;
        sErrorMessage = sb.ToString();
      }
      catch( Exception ) {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat( "Failed to read file '{0}'", sFileName);
        bError = true;
        sErrorMessage = sb.ToString();
      }
      finally {
        if( streamReader != null) {
          streamReader.Close();
        }
        if( fileStream != null) {
          fileStream.Close();
        }
      }
      if( bError) {
        return bResult;
      }
      // The whole file was read without any line passing either test, so it is refused.
      if( csvFormat == CSVFormat.Unknown) {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat( "CSV file '{0}' is not CASIUS data - no header rows found", sFileName);
        sErrorMessage = sb.ToString();
      }
      else if( csvFormat == CSVFormat.V5) {
        // The shared transceiver and beacon registries go to the importer; after loading,
        // UpdateTransceiverAndBeaconList lists whatever they then contain.
        if( dataV5.Load( sFileName, m_Transceivers, m_Beacons)) {
          data = dataV5;
          bResult = true;
        }
        else {
          sErrorMessage = dataV5.ErrorMessage;
        }
      }
      else if( csvFormat == CSVFormat.V6) {
        if( dataV6.Load( sFileName, m_Transceivers, m_Beacons)) {
          data = dataV6;
          bResult = true;
        }
        else {
          sErrorMessage = dataV6.ErrorMessage;
        }
      }
      return bResult;
    }
    /// <summary>
    /// Copies every Settings-tab control into m_settings. It runs before extracting data, solving
    /// and saving, so those steps always use the boxes as they are now. Numeric boxes go through
    /// GARLATIXUtils.String2Double; text fields are copied as they stand. The hidden SVfiddle box is
    /// copied too, so a value that arrived through an import passes through unchanged.
    /// </summary>
    private void StoreSettings() {
      int index = m_settings.TransceiverIndex;
      // The stored index is passed by reference as the starting value while the selected combo
      // text is looked up in the registry.
      m_Transceivers.GetTransceiverIndex( TransceiverIndex.Text, out index);
      m_settings.TransceiverIndex = index;

      // With no transceiver resolved (-1) and exactly one registered, that one is used, so a
      // single-transceiver log can be solved without picking from the list.
      if( m_settings.TransceiverIndex == -1 && m_Transceivers.Count() == 1) {
        m_settings.TransceiverIndex = m_Transceivers.GetTransceiverIndex(0);
      }

      index = m_settings.BeaconIndex;
      m_Beacons.GetBeaconIndex( BeaconIndex.Text, out index);
      m_settings.BeaconIndex = index;

      // Same fallback for beacons: one registered beacon is taken automatically when nothing is
      // selected.
      if( m_settings.BeaconIndex == -1 && m_Beacons.Count() == 1) {
        m_settings.BeaconIndex = m_Beacons.GetBeaconIndex(0);
      }
      m_settings.TurnaroundTime = GARLATIXUtils.String2Double( TurnaroundTime.Text);
      m_settings.BeaconEastings = GARLATIXUtils.String2Double( BeaconEastings.Text);
      m_settings.BeaconNorthings = GARLATIXUtils.String2Double( BeaconNorthings.Text);
      m_settings.BeaconDepth = GARLATIXUtils.String2Double( BeaconDepth.Text);

      m_settings.SoundVelocityDuringCollection = GARLATIXUtils.String2Double(SoundVelocityDuringCollection.Text);
      m_settings.SoundVelocityEstimate = GARLATIXUtils.String2Double(SoundVelocityEstimate.Text);

      m_settings.TransceiverStarboardOffset = GARLATIXUtils.String2Double( TransceiverStarboardOffset.Text);
      m_settings.TransceiverForwardOffset = GARLATIXUtils.String2Double( TransceiverForwardOffset.Text);
      m_settings.TransceiverDepthOffset = GARLATIXUtils.String2Double( TransceiverDepthOffset.Text);
      m_settings.TransceiverDepth = GARLATIXUtils.String2Double( TransceiverDepth.Text);

      m_settings.AntennaStarboardOffset = GARLATIXUtils.String2Double( AntennaStarboardOffset.Text);
      m_settings.AntennaForwardOffset = GARLATIXUtils.String2Double( AntennaForwardOffset.Text);
      m_settings.AntennaHeightOffset = GARLATIXUtils.String2Double( AntennaHeightOffset.Text);

      m_settings.DGPS_Lag = GARLATIXUtils.String2Double( DGPS_Lag.Text);
      m_settings.DGPSError = GARLATIXUtils.String2Double( DGPSPositionError.Text);
      m_settings.RangeError = GARLATIXUtils.String2Double( RangeError.Text);
      m_settings.RangeGateError = GARLATIXUtils.String2Double( RangeGateError.Text);
      m_settings.BeaconPositionError = GARLATIXUtils.String2Double( BeaconPositionError.Text);
      m_settings.BeaconDepthError = GARLATIXUtils.String2Double( BeaconDepthError.Text);
      m_settings.SoundVelocityError = GARLATIXUtils.String2Double( SoundVelocityError.Text);
      m_settings.TransceiverDepthError = GARLATIXUtils.String2Double( TransceiverDepthError.Text);
      m_settings.TransceiverOffsetError = GARLATIXUtils.String2Double( TransceiverOffsetError.Text);

      m_settings.BoresightAngleLimit = GARLATIXUtils.String2Double( BoresightAngleLimit.Text);
      m_settings.DepthDifferenceLimit = GARLATIXUtils.String2Double( DepthDifferenceLimit.Text);
      m_settings.AngleGate = GARLATIXUtils.String2Double( AngleGate.Text);

      // The flag and the value are stored separately; the value is stored even while its box is
      // disabled, and the PDF prints it only when the flag is set.
      m_settings.HeadingCorrectionKnown = HeadingCorrectionKnown.Checked;
      m_settings.KnownHeadingCorrection = GARLATIXUtils.String2Double( KnownHeadingCorrection.Text);

      m_settings.TransceiverToShipPitchCorrection = GARLATIXUtils.String2Double( TransceiverToShipPitchCorrection.Text);
      m_settings.TransceiverToShipRollCorrection = GARLATIXUtils.String2Double( TransceiverToShipRollCorrection.Text);
      m_settings.TransceiverToShipHeadingCorrection = GARLATIXUtils.String2Double( TransceiverToShipHeadingCorrection.Text);
      
      m_settings.Comment = Comment.Text;
      m_settings.DeviceNumber = TransceiverDeviceNo.Text;
      m_settings.VesselName = VesselName.Text;
      
      m_settings.SVfiddle = GARLATIXUtils.String2Double( SVfiddle.Text);

    }
    /// <summary>
    /// Reverse of StoreSettings, used after a session import: selects the matching combo entries
    /// and writes every number back with a fixed number of decimals, F1 for the turnaround time and
    /// F3 for the rest, so a stored 12.5 appears as "12.500" and a turnaround of 0 as "0.0".
    /// </summary>
    private void RecallSettings() {

      TransceiverIndex.SelectedItem = null;
      // Transceiver entries are matched numerically: an item is selected only if its text parses
      // as an integer equal to the stored index, e.g. item "12" for index 12; items that are not
      // plain integers never match, leaving nothing selected.
      foreach( object item in TransceiverIndex.Items) {
        int iIndex;
        if( int.TryParse( item as string, out iIndex)) {
          if( iIndex == m_settings.TransceiverIndex) {
            TransceiverIndex.SelectedItem = item;
            break;
          }
        }
      }

      BeaconIndex.SelectedItem = null;
      // Beacons are matched by name: the stored index is turned back into a name through the
      // registry and compared with each item's text, case-sensitively.
      foreach( object item in BeaconIndex.Items) {
        if( string.Compare( item as string, m_Beacons.GetNameByBeaconIndex( m_settings.BeaconIndex)) == 0) {
          BeaconIndex.SelectedItem = item;
          break;
        }
      }

      TurnaroundTime.Text = GARLATIXUtils.Double2String( m_settings.TurnaroundTime, "F1");

      BeaconEastings.Text = GARLATIXUtils.Double2String( m_settings.BeaconEastings, "F3");
      BeaconNorthings.Text = GARLATIXUtils.Double2String( m_settings.BeaconNorthings, "F3");
      BeaconDepth.Text = GARLATIXUtils.Double2String( m_settings.BeaconDepth, "F3");

      SoundVelocityDuringCollection.Text = GARLATIXUtils.Double2String( m_settings.SoundVelocityDuringCollection, "F3");
      SoundVelocityEstimate.Text = GARLATIXUtils.Double2String(m_settings.SoundVelocityEstimate, "F3");
      // Same unit rule as SoundVelocityEstimate_TextChanged, applied to the freshly formatted
      // text.
      double d;
      if (double.TryParse(SoundVelocityEstimate.Text, out d))
      {
          if (d < 2000.0)
              Units.Text = "Meters";
          else
              Units.Text = "Feet";
      }
      else
          Units.Text = "";
      

      TransceiverStarboardOffset.Text = GARLATIXUtils.Double2String( m_settings.TransceiverStarboardOffset, "F3");
      TransceiverForwardOffset.Text = GARLATIXUtils.Double2String( m_settings.TransceiverForwardOffset, "F3");
      TransceiverDepthOffset.Text = GARLATIXUtils.Double2String( m_settings.TransceiverDepthOffset, "F3");
      TransceiverDepth.Text = GARLATIXUtils.Double2String( m_settings.TransceiverDepth, "F3");

      AntennaStarboardOffset.Text = GARLATIXUtils.Double2String( m_settings.AntennaStarboardOffset, "F3");
      AntennaForwardOffset.Text = GARLATIXUtils.Double2String( m_settings.AntennaForwardOffset, "F3");
      AntennaHeightOffset.Text = GARLATIXUtils.Double2String( m_settings.AntennaHeightOffset, "F3");

      DGPS_Lag.Text = GARLATIXUtils.Double2String( m_settings.DGPS_Lag, "F3");
      DGPSPositionError.Text = GARLATIXUtils.Double2String( m_settings.DGPSError, "F3");
      RangeError.Text = GARLATIXUtils.Double2String( m_settings.RangeError, "F3");
      RangeGateError.Text = GARLATIXUtils.Double2String( m_settings.RangeGateError, "F3");
      BeaconPositionError.Text = GARLATIXUtils.Double2String( m_settings.BeaconPositionError, "F3");
      BeaconDepthError.Text = GARLATIXUtils.Double2String( m_settings.BeaconDepthError, "F3");
      SoundVelocityError.Text = GARLATIXUtils.Double2String( m_settings.SoundVelocityError, "F3");
      TransceiverDepthError.Text = GARLATIXUtils.Double2String( m_settings.TransceiverDepthError, "F3");
      TransceiverOffsetError.Text = GARLATIXUtils.Double2String( m_settings.TransceiverOffsetError, "F3");

      BoresightAngleLimit.Text = GARLATIXUtils.Double2String( m_settings.BoresightAngleLimit, "F3");
      DepthDifferenceLimit.Text = GARLATIXUtils.Double2String( m_settings.DepthDifferenceLimit, "F3");
      AngleGate.Text = GARLATIXUtils.Double2String( m_settings.AngleGate, "F3");

      HeadingCorrectionKnown.Checked = m_settings.HeadingCorrectionKnown;
      KnownHeadingCorrection.Text = GARLATIXUtils.Double2String( m_settings.KnownHeadingCorrection, "F3");

      TransceiverToShipPitchCorrection.Text = GARLATIXUtils.Double2String( m_settings.TransceiverToShipPitchCorrection, "F3");
      TransceiverToShipRollCorrection.Text = GARLATIXUtils.Double2String( m_settings.TransceiverToShipRollCorrection, "F3");
      TransceiverToShipHeadingCorrection.Text = GARLATIXUtils.Double2String( m_settings.TransceiverToShipHeadingCorrection, "F3");

      Comment.Text = m_settings.Comment;
      TransceiverDeviceNo.Text = m_settings.DeviceNumber;
      VesselName.Text = m_settings.VesselName;
      
      SVfiddle.Text = GARLATIXUtils.Double2String( m_settings.SVfiddle, "F3");

    }
    /// <summary>
    /// Asks for one start sheet, loads it into the Settings tab and shows that tab; returns false
    /// when the dialog is cancelled or the load fails.
    /// </summary>
    private bool ImportCSSFile() {
      bool bReturn = false;

      // Ask user name of CSS file to find
      System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();

      dialog.Filter = "CASIUS Start Sheet Files (*.css)|*.css||";
      dialog.FilterIndex = 1;
      dialog.RestoreDirectory = true;
      dialog.Multiselect = false;

      if( m_LastDirectory != null) {
        dialog.InitialDirectory = m_LastDirectory;
      }
      if( dialog.ShowDialog() == DialogResult.OK) {
        // Multiselect is off, so this loop runs at most once.
        foreach( string sFileName in dialog.FileNames) {
          bReturn = LoadCSSFile( sFileName);
          m_LastDirectory = Path.GetDirectoryName( sFileName);
          CASIUStabctrl.SelectedTab = SettingsTab;
        }
      }

      return bReturn;
    }
    // load a CASIUS Start Sheet File
    private bool LoadCSSFile( string sFileName) {
      bool bReturn = false;

      FileStream fileStream = null;
      StreamReader streamReader = null;

      try {
        fileStream = new FileStream( sFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        streamReader = new StreamReader( fileStream);

        string sLine = null;

        // Counts from 1, so the case labels are the file's line numbers.
        int count = 0;
        while( ( sLine = streamReader.ReadLine()) != null ) {
          count++;

          // We need the comma that divides the item from its value
          int iIndex = sLine.IndexOf(',');
          // Everything after the first comma is the value, commas included: "Beacon
          // Eastings,412345.6" gives "412345.6", and "Name,a,b" gives "a,b".
          if( iIndex >= 0) {
            string sValue = sLine.Substring( iIndex+1);
            switch( count) {
              case 3:
                TransceiverIndex.Text = sValue;
                break;
              case 4:
                BeaconIndex.Text = sValue;
                break;
              case 5:
                TurnaroundTime.Text = sValue;
                break;
              case 7:
                BeaconEastings.Text = sValue;
                break;
              case 8:
                BeaconNorthings.Text = sValue;
                break;
              case 9:
                BeaconDepth.Text = sValue;
                break;
              case 10:
                SoundVelocityDuringCollection.Text = sValue;
                break;
              case 11:
                SoundVelocityEstimate.Text = sValue;
                double d;
                // Parsed here only to pick the unit label; the box keeps the raw text.
                if (double.TryParse(sValue, out d))
                {
                    if (d < 2000.0)
                        Units.Text = "Meters";
                    else
                        Units.Text = "Feet";
                }
                else
                    Units.Text = "";
                break;
              case 12:
                TransceiverStarboardOffset.Text = sValue;
                break;
              case 13:
                TransceiverForwardOffset.Text = sValue;
                break;
              case 14:
                TransceiverDepthOffset.Text = sValue;
                break;
              case 15:
                TransceiverDepth.Text = sValue;
                break;
              case 16:
                AntennaStarboardOffset.Text = sValue;
                break;
              case 17:
                AntennaForwardOffset.Text = sValue;
                break;
              case 18:
                AntennaHeightOffset.Text = sValue;
                break;
              case 22:
                BeaconPositionError.Text = sValue;
                break;
              case 23:
                BeaconDepthError.Text = sValue;
                break;
              case 24:
                SoundVelocityError.Text = sValue;
                break;
              case 25:
                DGPS_Lag.Text = sValue;
                break;
              case 26:
                TransceiverDepthError.Text = sValue;
                break;
              case 27:
                TransceiverOffsetError.Text = sValue;
                break;
              case 28:
                RangeError.Text = sValue;
                break;
              case 29:
                RangeGateError.Text = sValue;
                break;
              case 34:
                BoresightAngleLimit.Text = sValue;
                break;
              case 35:
                DepthDifferenceLimit.Text = sValue;
                break;
              case 37:
                AngleGate.Text = sValue;
                break;
              case 38:
                // Only "Yes" in any letter case ticks the box; any other text, including "Y" or
                // "Yes " with a trailing space, clears it.
                if( string.Compare( sValue, "Yes", true) == 0) {
                  HeadingCorrectionKnown.Checked = true;
                }
                else {
                  HeadingCorrectionKnown.Checked = false;
                }
                break;
              case 39:
                KnownHeadingCorrection.Text = sValue;
                break;
              case 41:
                TransceiverToShipPitchCorrection.Text = sValue;
                break;
              case 42:
                TransceiverToShipRollCorrection.Text = sValue;
                break;
              case 43:
                TransceiverToShipHeadingCorrection.Text = sValue;
                break;
            }
          }
        }
        // Everything seems ok
        bReturn = true;
      }
      catch( IOException ) {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat( "Failed to read from '{0}' - IO Error", sFileName);
        MessageBox.Show( sb.ToString());
      }
      catch( Exception ) {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat( "Failed to read file '{0}'", sFileName);
        MessageBox.Show( sb.ToString());
      }
      finally {
        // Runs in finally so the Known Heading Correction box is enabled to match the checkbox
        // even after a read error. It is needed because setting Checked to its current value
        // raises no CheckedChanged event.
        UpdateKnownHeadingCorrectionState();
        if( streamReader != null) {
          streamReader.Close();
        }
        if( fileStream != null) {
          fileStream.Close();
        }
      }
      return bReturn;
    }
    private void LoadCSS_Click(object sender, EventArgs e)
    {
      ImportCSSFile();
    }
    // Box In
    private bool do_BoxIn() {
      // Runs the solve. It re-checks the dongle, copies the Settings tab into m_settings, marks
      // each row's DataSet in or out of use by its checkbox, extracts acoustic data from the
      // checked ones and hands them to a new BoxIn object, which solves the beacon position first
      // and the transceiver attitude second. Charts and a report are then added to the Results
      // window. It returns false only when the dongle does not enable solving; every other outcome
      // returns true.
      bool bResult = false;
      
      // Checked on every solve rather than once, so removing the dongle after start-up stops
      // further solves; the warning appears each time it is absent.
      TestDongle(false);

      // BoxIn requires the dongle
      if( !m_bEnableCASIUS) {
        return bResult;
      }
      // Collects only the checked sets; this list is what the solver and the charts receive.
      ArrayList dataSets = new ArrayList();
      StoreSettings();
      try {

        // DataInUse is written for every row, checked or not. The PDF uses it to pick the report
        // date and the "Data used" rows, so those follow the checkboxes as they were at the last
        // solve, not as they are now.
        foreach( ListViewItem item in FileList.Items) {
          DataSet dataSet = item.Tag as DataSet;
          if( item.Checked) {
            // Acoustic data is extracted with the settings stored just above, so a changed box
            // takes effect on the next solve without reloading the file.
            dataSet.DataInUse = true;
            dataSet.ExtractAcousticData(m_settings);
            dataSets.Add( dataSet);
          }
          else {
            dataSet.DataInUse = false;
          }
        }

        if( dataSets.Count == 0) {
          // Thrown to the outer handler, which shows the message; m_BoxInMaths is not touched on
          // this path, so the previous solver and its results stay in place.
          throw new CasiusException( "No Data to process");
        }

        System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
        // The new solver replaces the old one before solving, so from here on the exports see this
        // run's results, or none if it fails.
        m_BoxInMaths = new BoxIn();

        // Solver errors are shown but not rethrown, so whatever results the solver already holds
        // are still tested and charted below.
        try {
          m_BoxInMaths.InitialiseMaths( dataSets, m_settings);

          m_BoxInMaths.DoBoxIn();
          m_BoxInMaths.DoTransceiverAttitude();
        }
        catch( CasiusException ex) {
          MessageBox.Show( ex.Message);
        }

        // Charts and the report are added only when the beacon solve produced results; the "after"
        // scatter and histogram also need attitude results.
        if( m_BoxInMaths.HaveBoxInResults()) {
          // The window may not exist yet, e.g. after ClearAllData followed by a session import
          // that added no data sets.
          if( m_ResultsWindow == null) {
            m_ResultsWindow = new Results( this, m_sCommandArgument);
            m_ResultsWindow.Owner = Owner;
          }

      		// add scatter plots
          m_ResultsWindow.Add2DScatterBefore( dataSets, m_BoxInMaths);
          if( m_BoxInMaths.HaveAttitudeResults()) {
            m_ResultsWindow.Add2DScatterAfter( dataSets, m_BoxInMaths);
          }
          
        	// add histogram
        	m_ResultsWindow.Add3DHistogramBefore( m_BoxInMaths);
		      if( m_BoxInMaths.HaveAttitudeResults()) {
      			m_ResultsWindow.Add3DHistogramAfter( m_BoxInMaths);
		      }

          // The report and charts are added after the scatter plots, then the window is shown and
          // raised so the results are visible even if it had been hidden.
          m_ResultsWindow.AddReport( m_BoxInMaths);
          m_ResultsWindow.Show();
          m_ResultsWindow.BringToFront();

        }
      }
      catch( CasiusException ex) {
        // clear up after failures
        dataSets.Clear();
        System.Windows.Forms.MessageBox.Show( ex.Message);
      }


      return true;
    }
    /// <summary>
    /// Recomputes the licence state from scratch on every call: the flag is cleared and the
    /// Diagnostics menu hidden, then two checks may set them. The first reads the product record; a
    /// product of type eOther with its Casius flag set enables solving. If that does not enable
    /// solving, the older query returns flags: value 1 enables solving and value 2 shows
    /// Diagnostics, so a return of 3 does both and 2 shows Diagnostics only. bQuiet suppresses the
    /// warning when neither check enables solving.
    /// </summary>
    private void TestDongle(bool bQuiet) {
      
      m_bEnableCASIUS = false;
      // Hidden at every call, so the menu appears only while the current check grants it.
      diagnosticsToolStripMenuItem.Visible = false;
      // only Casius?
      if( !m_bEnableCASIUS && m_IntPtrDongleV2 != IntPtr.Zero) {
        IntPtr ptr;
        global::Product product;
        global::eProductMapType ePT = global::eProductMapType.eSimple;
        // Asks for product instance 0 of the simple map, with update checking on and forced update
        // off.
        ptr = CallGetProduct( m_IntPtrDongleV2, ePT, 0, true, false);
        if( ptr != IntPtr.Zero) {
          // Copies the unmanaged record into a managed Product value before its fields are read.
          product = ((global::Product) Marshal.PtrToStructure( ptr, typeof( global::Product)));
          if(product.SimpleProduct.eType == eProductType.eOther) {
            if( product.SimpleProduct.Casius) {
              m_bEnableCASIUS = true;
            }
          }
        }
      }

      // if not Casius only then get back CASIUS and FLASH licences
      if( !m_bEnableCASIUS && m_IntPtrDongleV2 != IntPtr.Zero) {
        // Reached only while the first check left solving disabled, so a product record that
        // already enables solving never consults these flags or shows Diagnostics.
        int iRetVal = CallIsCASIUSEnabledV1(m_IntPtrDongleV2);
        if( ( iRetVal & 2)  > 0) {
          diagnosticsToolStripMenuItem.Visible = true;
        }
        if( ( iRetVal & 1) > 0) {
          m_bEnableCASIUS = true;
        }
      }

      if( !m_bEnableCASIUS && !bQuiet) {
        MessageBox.Show( "CASIUS Dongle not found - BoxIn and CASIUS Attitude Calculations will not run");
      }

    }

    private void HeadingCorrectionKnown_CheckedChanged( object sender, System.EventArgs e)
    {
      UpdateKnownHeadingCorrectionState();
    }
    /// <summary>
    /// Keeps the value box usable only while its "known" checkbox is ticked; called both from the
    /// checkbox event and after a start sheet is read.
    /// </summary>
    private void UpdateKnownHeadingCorrectionState()
    {
      KnownHeadingCorrection.Enabled = HeadingCorrectionKnown.Checked;
    }

	/// <summary>
	/// Fires once, after the interval set in MainForm_Load; stopping first keeps it from firing
	/// again.
	/// </summary>
	private void SplashScreenTimer_Tick(object sender, EventArgs e)
	{
		SplashScreenTimer.Stop();
		m_SplashScreenWindow.Close();
	}

	/// <summary>
	/// Reuses the splash window as the About box with a tool-window border; no timer is started, so
	/// the user closes it.
	/// </summary>
	private void AboutMenuItem_Click(object sender, EventArgs e)
	{
		m_SplashScreenWindow = new SplashScreen();
		m_SplashScreenWindow.FormBorderStyle = FormBorderStyle.FixedToolWindow;
		m_SplashScreenWindow.Visible = true;
		m_SplashScreenWindow.Activate();
	}

    private void loadCSVDataToolStripMenuItem_Click(object sender, EventArgs e)
    {
      do_load_data();
    }

    private void loadCSSSettingsToolStripMenuItem_Click(object sender, EventArgs e)
    {
      ImportCSSFile();
    }

    /// <summary>
    /// The return value is ignored here; the export menu item is enabled only on the unattended
    /// start-up path.
    /// </summary>
    private void boxINToolStripMenuItem_Click(object sender, EventArgs e)
    {
      do_BoxIn();
    }

    /// <summary>
    /// Opens every PDF in the current working directory whose name matches the manual's pattern
    /// with the shell's default viewer. The names are relative, so the lookup depends on the
    /// working directory, not on the executable's folder.
    /// </summary>
    private void cASIUSManualToolStripMenuItem_Click(object sender, EventArgs e)
    {
      DirectoryInfo di = new DirectoryInfo( ".\\");

      FileInfo[] rgFiles = di.GetFiles("*7942*.pdf");

      if( rgFiles.Length > 0) {
        foreach( FileInfo fi in rgFiles) {
          System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(fi.Name)); 
        }
      }
      else {
        System.Windows.Forms.MessageBox.Show( "Could not locate the CASIUS User Manual");
      }
    }


    /// <summary>
    /// Shows or hides a row's vessel track as its checkbox changes. Nothing happens before the
    /// Results window exists or for a row without a DataSet tag. The checkbox changes what is
    /// solved only at the next do_BoxIn.
    /// </summary>
    private void FileList_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e)
    {
      
      ListViewItem item = e.Item;
      bool bChecked = item.Checked;

      if (m_ResultsWindow == null)
      {
        return;
      }
      
      if (item.Tag == null)
      {
        return;
      }
      DataSet ds = item.Tag as DataSet;

      m_ResultsWindow.UpdateVesselTrackSeriesVisibility(ds.VesselTrackSeries, bChecked);

    }

    /// <summary>
    /// Validates an edited series name. A null label means the edit was cancelled and nothing
    /// changes; an empty label is refused and editing restarts on the same row. An accepted name is
    /// written to the DataSet and passed to the Results window so the chart series keep the list's
    /// names.
    /// </summary>
    private void FileList_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
    {
      if (e.Label == null)
      {
        return;
      }
      
      ListViewItem item = FileList.Items[e.Item];
      string newName = e.Label;
      if (string.IsNullOrEmpty(newName))
      {
        MessageBox.Show("Series name cannot be blank");
        // Cancelling keeps the old text; BeginEdit then reopens the editor so the user must enter
        // a non-empty name or cancel.
        e.CancelEdit = true;
        item.BeginEdit();
        return;
      }

      if (item.Tag == null)
      {
        return;
      }
      DataSet ds = item.Tag as DataSet;
      ds.SeriesName = newName;
      if (m_ResultsWindow == null)
      {
        return;
      }
      m_ResultsWindow.UpdateSeriesName(ds, newName);
    }

    private void ExportResultsToolStripMenuItem_Click(object sender, EventArgs e)
    {
       ExportResultsAndExit();
    }
    /// <summary>
    /// Writes the results file next to the start-up input and, on success, sets ReturnCode to 1 and
    /// closes without asking. A .cas argument gives the same path with .crs, e.g. "D:\cal\run.cas"
    /// becomes "D:\cal\run.crs"; a folder argument gives a file in that folder named from the
    /// current local time as yyyyMMddHHmmss. With no start-up path nothing is written and the form
    /// stays open.
    /// </summary>
    public void ExportResultsAndExit()
    {
      bool bSuccess = false;

      string sFilePath = "";

      // Same case-sensitive last-four-characters test as AutoLoadData, so the output path follows
      // the same branch the input took.
      if( File.Exists( m_sCommandArgument) && (string.Compare( m_sCommandArgument.Substring( m_sCommandArgument.Length-4), ".cas", false) == 0)) {
        sFilePath = m_sCommandArgument.Substring( 0, m_sCommandArgument.Length-4) + ".crs";
      }
      else if( Directory.Exists( m_sCommandArgument)) {
        sFilePath = m_sCommandArgument + @"\" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".crs";
      }
      // An empty path means neither branch matched, so no write is attempted and ReturnCode stays
      // 0.
      if( sFilePath != "") {
        bSuccess = WriteCRSFile( sFilePath);
      }

      if( bSuccess) {
        ReturnCode = 1;
        m_bExiting = true;
        Close();
      }
    }
    /// <summary>
    /// Lets the caller close the form without the confirmation prompt.
    /// </summary>
    public void ExitSilently( )
    {
      m_bExiting = true;
      Close();
    }
    /// <summary>
    /// Builds a small XML document: CASIUSResults/Calibration holding a Beacon element (Index,
    /// Name, Easting, Northing, Depth, SoundVelocity) and a Transceiver element (Index,
    /// StarboardOffset, ForwardOffset, PitchCorrection, RollCorrection, HeadingCorrection). Beacon
    /// values get two decimals and transceiver values three, in the en-GB culture set in the
    /// constructor, e.g. an easting of 412345.678 becomes "412345.68". Any failure shows a message
    /// and returns false, so ReturnCode stays 0.
    /// </summary>
    private bool WriteCRSFile( string sFilename ) {
      // No solve has run, or the data was cleared, so there is nothing to write.
      if( m_BoxInMaths == null) {
        return false;
      }
      bool bResult = false;
      try {
        // initially just save the results
        XmlDocument document = new XmlDocument();
        XmlDeclaration xmldecl;
        xmldecl = document.CreateXmlDeclaration("1.0", null, null);

        XmlElement root = document.CreateElement( "CASIUSResults");
        document.AppendChild(root);

        // Inserted before the root so the declaration is the document's first node.
        document.InsertBefore(xmldecl, root);

        XmlElement calibration = document.CreateElement( "Calibration");
        document.DocumentElement.PrependChild( calibration);

        XmlElement beacon = document.CreateElement( "Beacon");
        XmlElement transceiver = document.CreateElement( "Transceiver");

        XmlElement xmlBTime = document.CreateElement( "Index");
        XmlElement xmlBName  = document.CreateElement( "Name");
        XmlElement xmlBEast  = document.CreateElement( "Easting");
        XmlElement xmlBNorth = document.CreateElement( "Northing");
        XmlElement xmlBDepth = document.CreateElement( "Depth");
        XmlElement xmlBSV = document.CreateElement( "SoundVelocity");

        XmlElement xmlTIndex = document.CreateElement( "Index");
        XmlElement xmlTStar = document.CreateElement( "StarboardOffset");
        XmlElement xmlTFwd  = document.CreateElement( "ForwardOffset");
        XmlElement xmlTPitch = document.CreateElement( "PitchCorrection");
        XmlElement xmlTRoll = document.CreateElement( "RollCorrection");
        XmlElement xmlTHead = document.CreateElement( "HeadingCorrection");

        // The indices come from the settings the solver was given, not from the current combo
        // boxes.
        XmlText xmlTextI = document.CreateTextNode( m_BoxInMaths.settings.BeaconIndex.ToString("D"));
        XmlText xmlTextBName = document.CreateTextNode( m_Beacons.GetNameByBeaconIndex( m_BoxInMaths.settings.BeaconIndex));
        XmlText xmlTextBE = document.CreateTextNode( m_BoxInMaths.ObsResult.BeaconEasting.ToString("F2"));
        XmlText xmlTextBN = document.CreateTextNode( m_BoxInMaths.ObsResult.BeaconNorthing.ToString("F2"));
        XmlText xmlTextBD = document.CreateTextNode( m_BoxInMaths.ObsResult.BeaconDepth.ToString("F2"));
        XmlText xmlTextBS = document.CreateTextNode( m_BoxInMaths.ObsResult.SoundVelocity.ToString("F2"));


        XmlText xmlTextTI = document.CreateTextNode( m_BoxInMaths.settings.TransceiverIndex.ToString("D"));
        // The offsets come from the solver's own properties, while pitch, roll and heading come
        // from its attitude result.
        XmlText xmlTextTS = document.CreateTextNode( m_BoxInMaths.TransceiverStarboardOffset.ToString("F3"));
        XmlText xmlTextTF = document.CreateTextNode( m_BoxInMaths.TransceiverForwardOffset.ToString("F3"));
        XmlText xmlTextTP = document.CreateTextNode( m_BoxInMaths.AtObsResult.Pitch.ToString("F3"));
        XmlText xmlTextTR = document.CreateTextNode( m_BoxInMaths.AtObsResult.Roll.ToString("F3"));
        XmlText xmlTextTH = document.CreateTextNode( m_BoxInMaths.AtObsResult.Heading.ToString("F3"));

        // build the XML tree

        // calibration
        calibration.AppendChild(beacon);
        // calibration/Beacon
        beacon.AppendChild(xmlBTime);
        
        beacon.AppendChild(xmlBName);
        beacon.AppendChild(xmlBEast);
        beacon.AppendChild(xmlBNorth);
        beacon.AppendChild(xmlBDepth);

        beacon.AppendChild( xmlBSV);

        calibration.AppendChild(transceiver);
        // calibration/Transceiver/Index
        transceiver.AppendChild(xmlTIndex);
        // calibration/Transceiver/StarboardOffset
        transceiver.AppendChild(xmlTStar);
        // calibration/Transceiver/Forward Offset
        transceiver.AppendChild(xmlTFwd);
        transceiver.AppendChild(xmlTPitch);
        transceiver.AppendChild(xmlTRoll);
        transceiver.AppendChild(xmlTHead);
        // calibration/Beacon/Index/TextIndex
        xmlBTime.AppendChild(xmlTextI);
        xmlBName.AppendChild( xmlTextBName);
        xmlBEast.AppendChild( xmlTextBE);
        xmlBNorth.AppendChild( xmlTextBN);
        xmlBDepth.AppendChild( xmlTextBD);
        xmlBSV.AppendChild( xmlTextBS);

        // calibration/Transceiver/Index/TextIndex
        xmlTIndex.AppendChild(xmlTextTI);
        // calibration/Transceiver/StarboardOffset/TextStarboardOffset
        xmlTStar.AppendChild(xmlTextTS);
        // calibration/Transceiver/Forward Offset/TextFowardOffset
        xmlTFwd.AppendChild(xmlTextTF);
        xmlTPitch.AppendChild( xmlTextTP);
        xmlTRoll.AppendChild( xmlTextTR);
        xmlTHead.AppendChild( xmlTextTH);

        // Saving to a path overwrites any existing file of that name.
        document.Save( sFilename);
        // if here all fine
        bResult = true;

      }
      catch( Exception ) {
        System.Windows.Forms.MessageBox.Show( "Failed to write results file");
      }

      return bResult;
    }

    /// <summary>
    /// Lays out a multi-page A4 report: a first page with settings tables in two columns followed
    /// by result, statistics and general tables; a second page with the vessel track and the list
    /// of data used, continuing onto more pages when needed; then chart pages taken from the
    /// Results window. Positions are in millimetres from the top-left, tables report their size in
    /// points, and each bottom edge is divided by the scale factor to get the next y. Footers are
    /// added to every page at the end, once the page count is known. Any exception is caught and
    /// reported with one message.
    /// </summary>
    private bool WritePDFReport( string sFilename) {

      System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
      try {
      // Nothing is written without a beacon solve; the menu handler also checks this before asking
      // for a file name.
      if( !m_BoxInMaths.HaveBoxInResults()) {
        return false;
      }

      string dt1 = "";
      string dt2 = "";
      // Labels follow the sound-velocity estimate the solver used: below 2000 the report uses m
      // and m/s, otherwise ft and ft/s, e.g. an estimate of 1500 prints a 12 m offset as
      // "12.000m".
      if( m_BoxInMaths.settings.SoundVelocityEstimate < 2000.0) {
        dt1 = "m";
        dt2 = "m/s";
      }
      else {
        dt1 = "ft";
        dt2 = "ft/s";
      }

      // PDF output variables
      PdfDocument doc = new PdfDocument(PdfDocumentFormat.A4);
      // 72/25.4 is about 2.835 points per millimetre, so after SetScaleFactor every PdfArea below
      // is given in millimetres on the 210 by 297 mm page.
      double sf = 72.0/25.4;
      doc.SetScaleFactor(sf);

      Font F1 = new Font("Arial",9,FontStyle.Regular);
      Font F1b = new Font("Arial",9,FontStyle.Bold);
      Font Fh = new Font("Arial",11,FontStyle.Bold);
      Font Fl = new Font("Arial",24,FontStyle.Bold);

      ArrayList al = new ArrayList();
      PdfPage page = null;
      PdfArea area = null;

      // Title page and Settings
      page = doc.NewPage();
      al.Add( page);

      // Title box 20 mm from the left, 22 mm down, 120 by 10 mm; the logo sits to its right at x
      // 140 mm.
      area = new PdfArea(doc, 20, 22, 120, 10, true);

      PdfTextArea txt = new PdfTextArea(Fl, Color.Black, area, ContentAlignment.MiddleCenter, "CASIUS Calibration Report");
      page.Add(txt);

      // The same embedded bitmap that MainForm_Load checks on start-up.
      Bitmap bmp = new ResourceManager("CASIUSUI.CASIUS", Assembly.GetExecutingAssembly()).GetObject("ixmebex") as Bitmap;
      PdfImage img = doc.NewImage( bmp);
      page.Add( img, 140, 20, 650);

      // fTop is where content restarts on a new page; fBottom is the lowest y any table may reach,
      // keeping clear of the footer placed at y 280.
      double fTop = 20.0;
      double fBottom = 277.0;

		  // Settings
      area = new PdfArea(doc, 20,  35,  30, 20, true); page.Add( new PdfTextArea(F1b,Color.Black,area,ContentAlignment.TopLeft,"Vessel:"));
      // Vessel name and device number are taken from the boxes at report time, not from the
      // settings of the last solve.
      area = new PdfArea(doc, 32,  35, 100, 20, true); page.Add( new PdfTextArea(F1 ,Color.Black,area,ContentAlignment.TopLeft,VesselName.Text));
      area = new PdfArea(doc, 90,  35,  30, 20, true); page.Add( new PdfTextArea(F1b,Color.Black,area,ContentAlignment.TopLeft,"Device No:"));
      area = new PdfArea(doc,107,  35,  20, 20, true); page.Add( new PdfTextArea(F1 ,Color.Black,area,ContentAlignment.TopLeft,TransceiverDeviceNo.Text));

      // file start time
      DateTime ST = System.DateTime.MaxValue;

      // The report date is the earliest start time among the sets used in the last solve; starting
      // from DateTime.MaxValue lets any real start time replace it.
      foreach( ListViewItem item in FileList.Items) {
        DataSet dataSet = item.Tag as DataSet;
        if( dataSet.DataInUse) {
          if( dataSet.fileinfo.StartTime < ST) {
            ST = dataSet.fileinfo.StartTime;
          }
        }
      }

      area = new PdfArea(doc,130,  35,  30, 20, true); page.Add( new PdfTextArea(F1b,Color.Black,area,ContentAlignment.TopLeft,"Date/Time:"));
      area = new PdfArea(doc,148,  35,  42, 20, true); 
      DateTime minDate = new DateTime( 1000,1,1,0,0,0);
      // Same year-1000 rule as the Data tab; real dates are printed as long date plus long time.
      if( ST < minDate) {
        page.Add( new PdfTextArea(F1 ,Color.Black,area,ContentAlignment.TopLeft,ST.ToString("T")));
      }
      else {
        page.Add( new PdfTextArea(F1 ,Color.Black,area,ContentAlignment.TopLeft,ST.ToLongDateString() + " "+ST.ToLongTimeString()));
      }

      // The free-text comment box is printed under the header line across the page width.
      area = new PdfArea(doc, 20, 39, 170, 20, true); 
      page.Add( new PdfTextArea(F1, Color.Black, area, ContentAlignment.TopLeft, Comment.Text));
      
      // curY tracks the next free y for full-width items; the settings block below runs as two
      // columns, left at x 20 and right at x 110, each 80 mm wide.
      double curY = 51;
      area = new PdfArea(doc, 20, curY,120, 10, true); 
      page.Add( new PdfTextArea(Fh ,Color.Black,area,ContentAlignment.MiddleLeft,"Settings:"));
      curY += 7;

      PdfArea pa = null;
      // yPosn is the running y inside whichever column is being filled.
      double yPosn = curY;

      double fBorder = 2.0;
      // extra collects the lowest bottom edge seen in either column, so the Results heading starts
      // below whichever column ended lower; e.g. left ending at 150 mm and right at 162 mm puts
      // Results at 162.
      double extra = 0.0;
      // Label and value column widths, in the ratio 70 to 30.
      int[] cwid ={70,30};

      // The row count excludes the header row, so 5 here matches the five label/value pairs filled
      // below.
      PdfTable table = doc.NewTable(F1, 5, 2, fBorder);

      table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);
      table.SetColors( Color.Black, Color.White);
      
      table.SetBorders(Color.Black, 1, BorderType.CompleteGrid);

      table.SetColumnsWidth( cwid);

      //The header row is a normal row: merge its cells to have just one cell (if required)
      //and then insert the heading

      table.HeadersRow[0].ColSpan = 2;
      // The header row is merged into one cell across both columns and holds the table title in
      // bold.
      table.HeadersRow[0].SetFont(F1b);
      table.HeadersRow[0].SetContent( "Initial Estimates for BoxIn");

      // iRow starts at -1 and is pre-incremented, so the first label/value pair lands in row 0.
      int iRow = -1;
      PdfCellRange Column1 = table.Columns[0];
      PdfCellRange Column2 = table.Columns[1];
      Column1.SetContentAlignment(ContentAlignment.MiddleLeft);
      Column2.SetContentAlignment(ContentAlignment.MiddleRight);
      Column2.SetCellDecimalAlignment( 27);

      table.Cell( ++iRow, 0).SetContent( "Transceiver depth offset");
      table.Cell( iRow, 1).SetContent( m_BoxInMaths.settings.TransceiverDepthOffset.ToString("F3") + dt1);

      table.Cell( ++iRow, 0).SetContent( "Transceiver depth");
      table.Cell( iRow, 1).SetContent( m_BoxInMaths.settings.TransceiverDepth.ToString("F3") + dt1);

      table.Cell( ++iRow, 0).SetContent("Antenna starboard offset");
      table.Cell( iRow, 1).SetContent(m_BoxInMaths.settings.AntennaStarboardOffset.ToString("F3") + dt1);

      table.Cell( ++iRow, 0).SetContent( "Antenna forward offset");
      table.Cell( iRow, 1).SetContent( m_BoxInMaths.settings.AntennaForwardOffset.ToString("F3") + dt1);
      table.Cell( ++iRow, 0).SetContent( "Antenna height offset");
      table.Cell( iRow, 1).SetContent( m_BoxInMaths.settings.AntennaHeightOffset.ToString("F3") + dt1);

      // The table is offered all the space down to fBottom; CellArea of its last row then gives
      // the bottom edge actually used.
      PdfTablePage tablePage = table.CreateTablePage(new PdfArea(doc, 20, yPosn, 80, fBottom - yPosn, true ));
      page.Add(tablePage);

      pa = tablePage.CellArea( tablePage.LastRow, 0);
      // Converts that bottom edge from points back to millimetres and moves this column's cursor
      // there, e.g. 425.2 points becomes 150 mm.
      yPosn = ( pa.PosY + pa.Height) / sf;
      if( yPosn > extra) extra = yPosn;

      // A 5 mm gap separates tables within the same column.
      yPosn += 5;
      
      // Error Table
      table = doc.NewTable(F1, 9, 2, fBorder);

      // Nine body rows, one for each error estimate filled below.
      table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);
      table.SetColors( Color.Black, Color.White);

      table.SetBorders(Color.Black, 1, BorderType.CompleteGrid);

      table.SetColumnsWidth( cwid);

      //The header row is a normal row: merge its cells to have just one cell (if required)
      //and then insert the heading
      table.HeadersRow[0].ColSpan = 2;
      table.HeadersRow[0].SetFont(F1b);
      table.HeadersRow[0].SetContent( "Error Estimates for BoxIn");

      iRow = -1;
      Column1 = table.Columns[0];
      Column2 = table.Columns[1];
      Column1.SetContentAlignment(ContentAlignment.MiddleLeft);
      Column2.SetContentAlignment(ContentAlignment.MiddleRight);
      Column2.SetCellDecimalAlignment( 27);

      table.Cell( ++iRow, 0).SetContent("DGPS lags USBL");
      // The lag is printed in seconds with two decimals; all other rows carry the distance or
      // speed unit chosen above.
      table.Cell( iRow, 1).SetContent( m_BoxInMaths.settings.DGPS_Lag.ToString("F2") + "s");

      table.Cell( ++iRow, 0).SetContent( "Range measurement");
      table.Cell( iRow, 1).SetContent( m_BoxInMaths.settings.RangeError.ToString("F1") + dt1);

      table.Cell( ++iRow, 0).SetContent( "Range gate");
      table.Cell( iRow, 1).SetContent(m_BoxInMaths.settings.RangeGateError.ToString("F1") + dt1);

      table.Cell( ++iRow, 0).SetContent("DGPS position");
      table.Cell( iRow, 1).SetContent(m_BoxInMaths.settings.DGPSError.ToString("F1") + dt1);

      table.Cell( ++iRow, 0).SetContent( "Beacon position");
      table.Cell( iRow, 1).SetContent( m_BoxInMaths.settings.BeaconPositionError.ToString("F1") + dt1);
      table.Cell( ++iRow, 0).SetContent( "Beacon depth");
      table.Cell( iRow, 1).SetContent( m_BoxInMaths.settings.BeaconDepthError.ToString("F1") + dt1);
      
      table.Cell( ++iRow, 0).SetContent( "Sound velocity");
      table.Cell( iRow, 1).SetContent( m_BoxInMaths.settings.SoundVelocityError.ToString("F1") + dt2);

      table.Cell( ++iRow, 0).SetContent( "Transceiver depth");
      table.Cell( iRow, 1).SetContent(m_BoxInMaths.settings.TransceiverDepthError.ToString("F1") + dt1);
      
      table.Cell( ++iRow, 0).SetContent( "Transceiver offset");
      table.Cell( iRow, 1).SetContent(m_BoxInMaths.settings.TransceiverOffsetError.ToString("F1") + dt1);

      tablePage = table.CreateTablePage(new PdfArea(doc, 20, yPosn, 80, fBottom-yPosn, true ));
      page.Add(tablePage);

      pa = tablePage.CellArea( tablePage.LastRow, 0);
      yPosn = ( pa.PosY + pa.Height) / sf;
      if( yPosn > extra) extra = yPosn;

      // Transceiver and Beacon table
      yPosn = curY;

      // The right-hand column restarts at the level just below the Settings heading (curY), so its
      // first table sits beside the first left-hand one.
      table = doc.NewTable(F1, 3, 2, fBorder);

      table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);
      table.SetColors( Color.Black, Color.White);
      
      table.SetBorders(Color.Black, 1, BorderType.CompleteGrid);

      table.SetColumnsWidth( cwid);

      //The header row is a normal row: merge its cells to have just one cell (if required)
      //and then insert the heading
      table.HeadersRow[0].ColSpan = 2;
      table.HeadersRow[0].SetFont(F1b);
      table.HeadersRow[0].SetContent( "Transceiver & Beacon");

      Column1 = table.Columns[0];
      Column2 = table.Columns[1];
      Column1.SetContentAlignment(ContentAlignment.MiddleLeft);
      Column2.SetContentAlignment(ContentAlignment.MiddleRight);
      Column2.SetCellDecimalAlignment( 27);

      iRow = -1;
      table.Cell( ++iRow, 0).SetContent("Transceiver Index");
      table.Cell( iRow, 1).SetContent( m_BoxInMaths.settings.TransceiverIndex.ToString());

      table.Cell( ++iRow, 0).SetContent("Beacon Name");
      table.Cell( iRow, 1).SetContent( m_Beacons.GetNameByBeaconIndex( m_BoxInMaths.settings.BeaconIndex));

      table.Cell( ++iRow, 0).SetContent("Turn Around Time");
      // The turnaround time is printed with one decimal and an "ms" suffix.
      table.Cell( iRow, 1).SetContent( m_BoxInMaths.settings.TurnaroundTime.ToString("F1") +"ms");

      tablePage = table.CreateTablePage(new PdfArea(doc, 110, yPosn, 80, fBottom-yPosn, true ));
      page.Add(tablePage);

      pa = tablePage.CellArea( tablePage.LastRow, 0);
      yPosn = ( pa.PosY + pa.Height) / sf;
      if( yPosn > extra) extra = yPosn;

      yPosn += 5;

      // Depth Aiding table
      table = doc.NewTable(F1, 2, 2, fBorder);

      table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);
      table.SetColors( Color.Black, Color.White);
      
      table.SetBorders(Color.Black, 1, BorderType.CompleteGrid);

      table.SetColumnsWidth( cwid);

      //The header row is a normal row: merge its cells to have just one cell (if required)
      //and then insert the heading
      table.HeadersRow[0].ColSpan = 2;
      table.HeadersRow[0].SetFont(F1b);
      table.HeadersRow[0].SetContent( "Depth Aiding");

      Column1 = table.Columns[0];
      Column2 = table.Columns[1];
      Column1.SetContentAlignment(ContentAlignment.MiddleLeft);
      Column2.SetContentAlignment(ContentAlignment.MiddleRight);
      Column2.SetCellDecimalAlignment( 27);

      iRow = -1;
      table.Cell( ++iRow, 0).SetContent( "Boresight Angle Limit");
      table.Cell( iRow, 1).SetContent( m_BoxInMaths.settings.BoresightAngleLimit.ToString("F1") +"°");

      table.Cell( ++iRow, 0).SetContent( "Depth Difference Limit");
      table.Cell( iRow, 1).SetContent( m_BoxInMaths.settings.DepthDifferenceLimit.ToString("F1") + dt1);

      tablePage = table.CreateTablePage(new PdfArea(doc, 110, yPosn, 80, fBottom-yPosn, true ));
      page.Add(tablePage);

      pa = tablePage.CellArea( tablePage.LastRow, 0);
      yPosn = ( pa.PosY + pa.Height) / sf;
      if( yPosn > extra) extra = yPosn;

      yPosn += 5;

      // Transceiver Attitude Calculation Inputs table
      table = doc.NewTable(F1, 2, 2, fBorder);

      table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);
      table.SetColors( Color.Black, Color.White);
      
      table.SetBorders(Color.Black, 1, BorderType.CompleteGrid);

      table.SetColumnsWidth( cwid);

      //The header row is a normal row: merge its cells to have just one cell (if required)
      //and then insert the heading
      table.HeadersRow[0].ColSpan = 2;
      table.HeadersRow[0].SetFont(F1b);
      table.HeadersRow[0].SetContent( "Transceiver Attitude Calculation Inputs");

      Column1 = table.Columns[0];
      Column2 = table.Columns[1];
      Column1.SetContentAlignment(ContentAlignment.MiddleLeft);
      Column2.SetContentAlignment(ContentAlignment.MiddleRight);
      Column2.SetCellDecimalAlignment( 27);

      iRow = -1;
      table.Cell( ++iRow, 0).SetContent( "Angle Gate");
      table.Cell( iRow, 1).SetContent( m_BoxInMaths.settings.AngleGate.ToString("F1") +"°");

      table.Cell( ++iRow, 0).SetContent( "Known Heading Correction");
      // Prints the known correction only when the flag was set for the solve; otherwise the cell
      // reads "n/a".
      if (m_BoxInMaths.settings.HeadingCorrectionKnown) {
        table.Cell( iRow, 1).SetContent(m_BoxInMaths.settings.KnownHeadingCorrection.ToString("F1") + "°");
      }
      else {
        table.Cell( iRow, 1).SetContent( "n/a");
      }

      tablePage = table.CreateTablePage(new PdfArea(doc, 110, yPosn, 80, fBottom-yPosn, true ));
      page.Add(tablePage);

      pa = tablePage.CellArea( tablePage.LastRow, 0);
      yPosn = ( pa.PosY + pa.Height) / sf;
      if( yPosn > extra) extra = yPosn;
      yPosn += 5;

      // Collection Values
      table = doc.NewTable(F1, 4, 2, fBorder);

      table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);
      table.SetColors( Color.Black, Color.White);
      
      table.SetBorders(Color.Black, 1, BorderType.CompleteGrid);

      table.SetColumnsWidth( cwid);

      //The header row is a normal row: merge its cells to have just one cell (if required)
      //and then insert the heading
      table.HeadersRow[0].ColSpan = 2;
      table.HeadersRow[0].SetFont(F1b);
      table.HeadersRow[0].SetContent( "Values Used During Data Collection");

      Column1 = table.Columns[0];
      Column2 = table.Columns[1];
      Column1.SetContentAlignment(ContentAlignment.MiddleLeft);
      Column2.SetContentAlignment(ContentAlignment.MiddleRight);
      Column2.SetCellDecimalAlignment( 27);

      iRow = -1;
      table.Cell( ++iRow, 0).SetContent( "Transceiver Pitch Correction");
      table.Cell( iRow, 1).SetContent( m_BoxInMaths.settings.TransceiverToShipPitchCorrection.ToString("F2") +"°");

      table.Cell( ++iRow, 0).SetContent( "Transceiver Roll Correction");
      table.Cell( iRow, 1).SetContent( m_BoxInMaths.settings.TransceiverToShipRollCorrection.ToString("F2") + "°");

      table.Cell( ++iRow, 0).SetContent( "Transceiver Heading Correction");
      table.Cell( iRow, 1).SetContent( m_BoxInMaths.settings.TransceiverToShipHeadingCorrection.ToString("F2") + "°");

      table.Cell( ++iRow, 0).SetContent( "Sound Velocity");
      table.Cell( iRow, 1).SetContent(m_BoxInMaths.settings.SoundVelocityDuringCollection.ToString("F1") + dt2);

      tablePage = table.CreateTablePage(new PdfArea(doc, 110, yPosn, 80, fBottom-yPosn, true ));
      page.Add(tablePage);

      pa = tablePage.CellArea( tablePage.LastRow, 0);
      yPosn = ( pa.PosY + pa.Height) / sf;
      if( yPosn > extra) extra = yPosn;

      // Results start below the lower of the two settings columns.
      curY = extra;
      area = new PdfArea(doc, 20, curY,120, 10, true); 
      page.Add( new PdfTextArea(Fh ,Color.Black,area,ContentAlignment.MiddleLeft,"Results:"));
      curY += 7;

      // Beacon BoxIn results table
      table = doc.NewTable(F1, 3, 7, fBorder);

      // This table is transposed: each of the seven columns is one quantity, named in the header
      // row, and the three body rows are Before, Calculated and Calculated Accuracy, with the
      // first column holding those row labels.
      table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);

      table.Columns[0].SetFont( F1b);
      
      table.SetColors( Color.Black, Color.White);
      
      table.SetBorders(Color.Black, 1, BorderType.CompleteGrid);

      table.SetColumnsWidth( new int[]{30,20,20,20,20,20,20});

      table.HeadersRow.SetFont( F1b);

      iRow = -1;
      table.HeadersRow[++iRow].SetContent( "Beacon\n BoxIn");
      table.Cell( 0, iRow).SetContent("Before");
      table.Cell( 1, iRow).SetContent("Calculated");
      table.Cell( 2, iRow).SetContent("Calculated Accuracy");

      table.HeadersRow[++iRow].SetContent( "Beacon\n Eastings");
      // Rows 0 to 2 of columns 1 to 6 hold numbers, so they are right-aligned with decimal
      // alignment.
      table.CellRange(0, 1, 2, 6).SetCellDecimalAlignment( 22);
      table.CellRange(0, 1, 2, 6).SetContentAlignment( ContentAlignment.MiddleRight);
      table.Cell( 0, iRow).SetContent(m_BoxInMaths.settings.BeaconEastings.ToString("F2") + dt1);
      table.Cell( 1, iRow).SetContent(m_BoxInMaths.ObsResult.BeaconEasting.ToString("F2") + dt1);
      table.Cell( 2, iRow).SetContent(m_BoxInMaths.ObsError.BeaconEasting.ToString("F2") + dt1);

      table.HeadersRow[++iRow].SetContent( "Beacon\n Northings");
      table.Cell( 0, iRow).SetContent(m_BoxInMaths.settings.BeaconNorthings.ToString("F2") + dt1);
      table.Cell( 1, iRow).SetContent(m_BoxInMaths.ObsResult.BeaconNorthing.ToString("F2") + dt1);
      table.Cell( 2, iRow).SetContent(m_BoxInMaths.ObsError.BeaconNorthing.ToString("F2") + dt1);

      table.HeadersRow[++iRow].SetContent( "Beacon\n Depth");
      table.Cell( 0, iRow).SetContent(m_BoxInMaths.settings.BeaconDepth.ToString("F2") + dt1);
      table.Cell( 1, iRow).SetContent(m_BoxInMaths.ObsResult.BeaconDepth.ToString("F2") + dt1);
      table.Cell( 2, iRow).SetContent(m_BoxInMaths.ObsError.BeaconDepth.ToString("F2") + dt1);

      table.HeadersRow[++iRow].SetContent( "Sound\n Velocity");
      table.Columns[iRow].SetCellDecimalAlignment( 27);
      table.Cell( 0, iRow).SetContent(m_BoxInMaths.settings.SoundVelocityEstimate.ToString("F2") + dt2);
      table.Cell( 1, iRow).SetContent(m_BoxInMaths.ObsResult.SoundVelocity.ToString("F2") + dt2);
      table.Cell( 2, iRow).SetContent(m_BoxInMaths.ObsError.SoundVelocity.ToString("F2") + dt2);

      table.HeadersRow[++iRow].SetContent( "Transceiver\n Starboard\n Offset");
      table.Cell( 0, iRow).SetContent(m_BoxInMaths.settings.TransceiverStarboardOffset.ToString("F2") + dt1);
      table.Cell( 1, iRow).SetContent(m_BoxInMaths.TransceiverStarboardOffset.ToString("F2") + dt1);
      table.Cell( 2, iRow).SetContent(m_BoxInMaths.ObsError.TransceiverStarboardOfAntenna.ToString("F2") + dt1);

      table.HeadersRow[++iRow].SetContent( "Transceiver\n Forward\n Offset");
      table.Cell( 0, iRow).SetContent( m_BoxInMaths.settings.TransceiverForwardOffset.ToString("F2") + dt1);
      table.Cell( 1, iRow).SetContent( m_BoxInMaths.TransceiverForwardOffset.ToString("F2") + dt1);
      table.Cell( 2, iRow).SetContent( m_BoxInMaths.ObsError.TransceiverForwardOfAntenna.ToString("F2") + dt1);

      // The label column is shaded like the header row so both row and column titles stand out.
      table.Columns[0].SetColors( Color.Black, Color.Gainsboro);

      tablePage = table.CreateTablePage(new PdfArea(doc, 20, curY, 170, fBottom-curY, true ));
      page.Add(tablePage);

      pa = tablePage.CellArea( tablePage.LastRow, 0);
      curY = ( pa.PosY + pa.Height) / sf;
      curY += 5;

      // Transceiver attitude results table
      table = doc.NewTable( F1, 3, 4, fBorder);

      // Same transposed layout for pitch, roll and heading. The Before row shows the corrections
      // used during collection; the Calculated and Accuracy rows are filled only when attitude
      // results exist and are otherwise left blank.
      table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);

      table.Columns[0].SetFont( F1b);
      
      table.SetColors(Color.Black, Color.White);
      
      table.SetBorders(Color.Black, 1, BorderType.CompleteGrid);

      table.SetColumnsWidth( new int[]{30,20,20,20});

      table.HeadersRow.SetFont( F1b);

      iRow = -1;
      table.HeadersRow[++iRow].SetContent( "Transceiver\n Attitude");
      table.CellRange(0, 1, 2, 3).SetCellDecimalAlignment( 22);
      table.CellRange(0, 1, 2, 3).SetContentAlignment( ContentAlignment.MiddleRight);
      
      table.Cell( 0, iRow).SetContent( "Before");
      table.Cell( 1, iRow).SetContent( "Calculated");
      table.Cell( 2, iRow).SetContent( "Calculated Accuracy");

      table.HeadersRow[++iRow].SetContent( "Pitch\n Correction");
      table.Cell( 0, iRow).SetContent( m_BoxInMaths.settings.TransceiverToShipPitchCorrection.ToString("F2") + "°");
      if (m_BoxInMaths.HaveAttitudeResults())
      {
        // The Calculated row gets a heavier border and red bold text so the new corrections stand
        // out.
        table.CellRange(1,1,1,3).SetCellBorderWidth(2.5, -2);
        table.Cell(1, iRow).SetFont(F1b);
        table.Cell(1, iRow).SetForegroundColor(Color.Red);
        table.Cell(1, iRow).SetContent(m_BoxInMaths.AtObsResult.Pitch.ToString("F2") + "°");
        table.Cell(2, iRow).SetContent(m_BoxInMaths.AtObsError.Pitch.ToString("F2") + "°");
      }

      table.HeadersRow[++iRow].SetContent( "Roll\n Correction");
      table.Cell( 0, iRow).SetContent( m_BoxInMaths.settings.TransceiverToShipRollCorrection.ToString("F2") + "°");
      if (m_BoxInMaths.HaveAttitudeResults())
      {
        table.Cell(1, iRow).SetFont(F1b);
        table.Cell(1, iRow).SetForegroundColor(Color.Red);
        table.Cell(1, iRow).SetContent(m_BoxInMaths.AtObsResult.Roll.ToString("F2") + "°");
        table.Cell(2, iRow).SetContent(m_BoxInMaths.AtObsError.Roll.ToString("F2") + "°");
      }

      table.HeadersRow[++iRow].SetContent( "Heading\n Correction");
      table.Cell( 0, iRow).SetContent( m_BoxInMaths.settings.TransceiverToShipHeadingCorrection.ToString("F2") + "°");
      if (m_BoxInMaths.HaveAttitudeResults())
      {
        table.Cell(1, iRow).SetFont(F1b);
        table.Cell(1, iRow).SetForegroundColor(Color.Red);
        table.Cell(1, iRow).SetContent(m_BoxInMaths.AtObsResult.Heading.ToString("F2") + "°");
        table.Cell(2, iRow).SetContent(m_BoxInMaths.AtObsError.Heading.ToString("F2") + "°");
      }

      table.Columns[0].SetColors( Color.Black, Color.Gainsboro);

      // A narrower area, 102 mm, for this four-column table.
      tablePage = table.CreateTablePage(new PdfArea(doc, 20, curY, 102, fBottom-curY, true ));
      page.Add(tablePage);

      pa = tablePage.CellArea( tablePage.LastRow, 0);
      curY = ( pa.PosY + pa.Height) / sf;
      curY += 3;


      area = new PdfArea(doc, 20, curY,120, 10, true); 
      page.Add( new PdfTextArea(Fh ,Color.Black,area,ContentAlignment.MiddleLeft,"Statistics:"));
      curY += 7;

      // Statistics table
      table = doc.NewTable(System.Drawing.ContentAlignment.MiddleCenter, F1, Color.Black, 5, 5, fBorder);

      // Body rows are the five percentages of beacon positions; columns give the before and after
      // values in distance units and again as a percentage of depth.
      table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);

      table.Columns[0].SetColors( Color.Black, Color.Gainsboro);

      table.Columns[0].SetFont( F1b);
      
      table.SetColors(Color.Black, Color.White);
      
      table.SetBorders(Color.Black, 1, BorderType.CompleteGrid);

      table.SetColumnsWidth( new int[]{50,20,20,20,20});

      table.HeadersRow.SetFont( F1b);

      iRow = -1;
      table.HeadersRow[++iRow].SetContent( "");
      table.CellRange(0,1,4,4).SetCellDecimalAlignment( 22);
      table.CellRange(0,1,4,4).SetContentAlignment( ContentAlignment.MiddleRight);
      
      table.Cell( 0, iRow).SetContent( "39.4% Beacon Positions (1 sigma)");
      table.Cell( 1, iRow).SetContent( "50.0% Beacon Positions (CEP)");
      table.Cell( 2, iRow).SetContent( "63.2% Beacon Positions (1 Drms)");
      table.Cell( 3, iRow).SetContent( "86.5% Beacon Positions (2 sigma)");
      table.Cell( 4, iRow).SetContent( "98.2% Beacon Positions (2 Drms)");

      table.HeadersRow[++iRow].SetContent( "Before CASIUS\n (distance)");
      // Each value is the solver's scatter statistic for the percentage named in the row label,
      // e.g. 50.0 for the CEP row.
      table.Cell( 0, iRow).SetContent( m_BoxInMaths.ScatterStatisticsBefore( 39.35).ToString("F1") + dt1);
      table.Cell( 1, iRow).SetContent( m_BoxInMaths.ScatterStatisticsBefore( 50.0).ToString("F1") + dt1);
      table.Cell( 2, iRow).SetContent( m_BoxInMaths.ScatterStatisticsBefore( 63.2).ToString("F1") + dt1);
      table.Cell( 3, iRow).SetContent( m_BoxInMaths.ScatterStatisticsBefore( 86.5).ToString("F1") + dt1);
      table.Cell( 4, iRow).SetContent( m_BoxInMaths.ScatterStatisticsBefore( 98.2).ToString("F1") + dt1);

      table.HeadersRow[++iRow].SetContent( "After CASIUS\n (distance)");
      // The after columns stay blank without attitude results.
      if (m_BoxInMaths.HaveAttitudeResults())
      {
        table.Cell(0, iRow).SetContent(m_BoxInMaths.ScatterStatisticsAfter(39.35).ToString("F1") + dt1);
        table.Cell(1, iRow).SetContent(m_BoxInMaths.ScatterStatisticsAfter(50.0).ToString("F1") + dt1);
        table.Cell(2, iRow).SetContent(m_BoxInMaths.ScatterStatisticsAfter(63.2).ToString("F1") + dt1);
        table.Cell(3, iRow).SetContent(m_BoxInMaths.ScatterStatisticsAfter(86.5).ToString("F1") + dt1);
        table.Cell(4, iRow).SetContent(m_BoxInMaths.ScatterStatisticsAfter(98.2).ToString("F1") + dt1);
      }

      table.HeadersRow[++iRow].SetContent( "Before CASIUS\n (% depth)");
      // distance to beacon used for percentages.
      double sd = Math.Abs( m_BoxInMaths.ObsResult.BeaconDepth);
      table.Cell( 0, iRow).SetContent( (m_BoxInMaths.ScatterStatisticsBefore( 39.35)*100/sd).ToString("F2"));
      table.Cell( 1, iRow).SetContent( (m_BoxInMaths.ScatterStatisticsBefore( 50.0) *100/sd).ToString("F2"));
      table.Cell( 2, iRow).SetContent( (m_BoxInMaths.ScatterStatisticsBefore( 63.2) *100/sd).ToString("F2"));
      table.Cell( 3, iRow).SetContent( (m_BoxInMaths.ScatterStatisticsBefore( 86.5) *100/sd).ToString("F2"));
      table.Cell( 4, iRow).SetContent( (m_BoxInMaths.ScatterStatisticsBefore( 98.2) *100/sd).ToString("F2"));

      table.HeadersRow[++iRow].SetContent( "After CASIUS\n (% depth)");
      if (m_BoxInMaths.HaveAttitudeResults())
      {
        table.Cell(0, iRow).SetContent((m_BoxInMaths.ScatterStatisticsAfter(39.35) * 100 / sd).ToString("F2"));
        table.Cell(1, iRow).SetContent((m_BoxInMaths.ScatterStatisticsAfter(50.0) * 100 / sd).ToString("F2"));
        table.Cell(2, iRow).SetContent((m_BoxInMaths.ScatterStatisticsAfter(63.2) * 100 / sd).ToString("F2"));
        table.Cell(3, iRow).SetContent((m_BoxInMaths.ScatterStatisticsAfter(86.5) * 100 / sd).ToString("F2"));
        table.Cell(4, iRow).SetContent((m_BoxInMaths.ScatterStatisticsAfter(98.2) * 100 / sd).ToString("F2"));
      }

      tablePage = table.CreateTablePage(new PdfArea(doc, 20, curY, 170, fBottom-curY, true ));
      page.Add(tablePage);

      pa = tablePage.CellArea( tablePage.LastRow, 0);
      curY = ( pa.PosY + pa.Height) / sf;
      curY += 3;


      area = new PdfArea(doc, 20, curY,120, 10, true); 
      page.Add( new PdfTextArea(Fh ,Color.Black,area,ContentAlignment.MiddleLeft,"General:"));
      curY += 7;

      // General table
      table = doc.NewTable(System.Drawing.ContentAlignment.MiddleCenter, F1, Color.Black, 4, 3, fBorder);

      // In this table the BoxIn column leaves the depth-aided row empty; the attitude column is
      // filled only when attitude results exist.
      table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);

      table.Columns[0].SetFont( F1b);
      
      table.SetColors( Color.Black, Color.White);
      
      table.SetBorders(Color.Black, 1, BorderType.CompleteGrid);

      table.SetColumnsWidth( new int[]{50,20,20});

      table.HeadersRow.SetFont( F1b);

      iRow = -1;
      table.HeadersRow[++iRow].SetContent( "");
      table.CellRange(0,1,3,2).SetCellDecimalAlignment( 22);
      table.CellRange(0,1,3,2).SetContentAlignment( ContentAlignment.MiddleRight);

      table.Cell( 0, iRow).SetContent( "Number of Iterations");
      table.Cell( 1, iRow).SetContent( "Number of Fixes Used");
      table.Cell( 2, iRow).SetContent( "Number Depth Aided");
      table.Cell( 3, iRow).SetContent( "Average weighted residuals");

      table.HeadersRow[++iRow].SetContent( "Beacon\n BoxIn");
      table.Cell( 0, iRow).SetContent( m_BoxInMaths.BoxInIterations.ToString());
      table.Cell( 1, iRow).SetContent( m_BoxInMaths.BoxInFixes.ToString());
      table.Cell( 3, iRow).SetContent( m_BoxInMaths.BoxInResidual.ToString("F3"));

      table.HeadersRow[++iRow].SetContent( "Transceiver\n Attitude");
      if (m_BoxInMaths.HaveAttitudeResults())
      {
        table.Cell(0, iRow).SetContent(m_BoxInMaths.AttitudeIterations.ToString());
        table.Cell(1, iRow).SetContent(m_BoxInMaths.AttitudeFixes.ToString());
        table.Cell(2, iRow).SetContent(m_BoxInMaths.AttitudeDepthAided.ToString());
        table.Cell(3, iRow).SetContent(m_BoxInMaths.AttitudeResidual.ToString("F3"));
      }

      table.Columns[0].SetColors( Color.Black, Color.Gainsboro);

      tablePage = table.CreateTablePage(new PdfArea(doc, 20, curY, 117, fBottom-curY, true ));
      page.Add(tablePage);

      pa = tablePage.CellArea( tablePage.LastRow, 0);
      curY = ( pa.PosY + pa.Height) / sf;

      // PDF has pretty well finished recording text describing the calculations
      // Do the graph pages
      page = doc.NewPage();
      // Every new page is added to al so the footer pass can number it.
      al.Add( page);

      // fudge to avoid double shifting
      curY = fTop;;
      // The track is drawn into a PNG stream at 800 by 600 pixels (800 × 0.75) and 130 dpi.
      // Dividing 800 by 6.6929… places it about 119.5 mm wide, and the cursor moves 127.5 mm (170
      // × 0.75) down only if the image was produced.
      if( m_ResultsWindow != null) {
        int iWidth = 800;
        double fH = 0.75;
        int iHeight = System.Convert.ToInt32( iWidth*fH);
        System.IO.Stream png = new System.IO.MemoryStream();
        if( m_ResultsWindow.GetBitmapVesselTrack( png, iWidth, iHeight, 130)) {
          PdfImage pi = doc.NewImage(png);
          page.Add(pi, 20, curY, iWidth / 6.692913385826772);
          curY += 170 * fH;
        }
      }

      area = new PdfArea(doc, 20, curY,120, 10, true);
      page.Add( new PdfTextArea(Fh ,Color.Black,area,ContentAlignment.MiddleLeft,"Data used:"));
      curY += 10;

      // The in-use sets are counted first because the table's row count is fixed when the table is
      // created.
      int inuse = 0;
      foreach( ListViewItem item in FileList.Items) {
        DataSet dataSet = item.Tag as DataSet;
        if( dataSet.DataInUse) {
          inuse++;
        }
      }
      table = doc.NewTable(System.Drawing.ContentAlignment.MiddleCenter, F1, Color.Black, inuse, 6, fBorder);

      table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);
      table.HeadersRow.SetFont( F1b);
      
      table.SetColors( Color.Black, Color.White);
      
      table.SetBorders(Color.Black, 1, BorderType.CompleteGrid);

      // Widths for name, filename, start, end and the two counts; the filename column gets the
      // most room.
      table.SetColumnsWidth( new int[]{40,80,20,20,20,20});

      int ind = 0;
      foreach( ListViewItem item in FileList.Items) {
        DataSet dataSet = item.Tag as DataSet;
        if( dataSet.DataInUse) {

          // Only sets that took part in the last solve are listed, in Data-tab order.
          table.Cell(ind,0).SetContent( dataSet.SeriesName);
          string sFilePath = dataSet.fileinfo.FileName;

          sFilePath.Replace( " ", "\\160").Replace("-", "\\173");
          table.Cell(ind,1).SetContent( sFilePath);
          // Same year-1000 rule as the Data tab: early times print as time only, later ones with
          // the date.
          DateTime minDateUsed = new DateTime( 1000,1,1,0,0,0);
          if( dataSet.fileinfo.StartTime < minDateUsed) {
            table.Cell(ind,2).SetContent( dataSet.fileinfo.StartTime.ToString("T"));
            table.Cell(ind,3).SetContent( dataSet.fileinfo.EndTime.ToString("T"));
          }
          else {
            table.Cell(ind,2).SetContent( dataSet.fileinfo.StartTime.ToString("G"));
            table.Cell(ind,3).SetContent( dataSet.fileinfo.EndTime.ToString("G"));
          }

          table.Cell(ind,4).SetContent( dataSet.fileinfo.AcousticCount.ToString());
          table.Cell(ind,5).SetContent( dataSet.fileinfo.PositionCount.ToString());

          ind++;
        }
      }

      table.HeadersRow[0].SetContent("Name");
      table.HeadersRow[1].SetContent("Filename");
      table.HeadersRow[2].SetContent("Start");
      table.HeadersRow[3].SetContent("End");
      table.HeadersRow[4].SetContent("#Acoustic");
      table.HeadersRow[5].SetContent("#Position");

      // A long list is split across pages: each pass places as many rows as fit above fBottom, and
      // when rows remain a new page is started at fTop and added to the page list for the footers.
      while( !table.AllTablePagesCreated) {
        tablePage = table.CreateTablePage(new PdfArea(doc, 20, curY, 170, fBottom-curY, true ));

        page.Add(tablePage);

        pa = tablePage.CellArea( tablePage.LastRow, 0);
        curY = ( pa.PosY + pa.Height) / sf;
        if( !table.AllTablePagesCreated) {
          page = doc.NewPage();
          al.Add( page);
          curY = fTop;
        }
      }

      // Chart pages exist only while a Results window exists: one page with the 2D scatter and 3D
      // histogram before correction and, with attitude results, another with the same charts after
      // correction, all at the same size and resolution.
      if( m_ResultsWindow != null) {
        page = doc.NewPage();
        al.Add(page);

        // fudge to avoid double shifting
        curY = fTop;

        int iWidth = 800;

        double fH = 0.75;
        int iHeight = System.Convert.ToInt32(iWidth * fH);

        float dpi = 130;
        System.IO.Stream png = new System.IO.MemoryStream();
        if (m_ResultsWindow.GetBitmap2DBefore(png, iWidth, iHeight, dpi))
        {
          PdfImage pi = doc.NewImage(png);

          page.Add(pi, 20, curY, iWidth / 6.692913385826772);
          curY += 170 * fH;
        }

        // display 3D bargraph
        png = new System.IO.MemoryStream();
        if (m_ResultsWindow.GetBitmap3DBefore(png, iWidth, iHeight, dpi))
        {
          PdfImage pi = doc.NewImage(png);
          page.Add(pi, 20, curY, iWidth / 6.692913385826772);
        }
        curY += 170 * fH;

        // The after-correction charts exist only once the attitude solve has run.
        if (m_BoxInMaths.HaveAttitudeResults())
        {
          page = doc.NewPage();
          al.Add(page);

          // fudge to avoid double shifting
          curY = fTop;
          png = new System.IO.MemoryStream();
          if (m_ResultsWindow.GetBitmap2DAfter(png, iWidth, iHeight, dpi))
          {
            PdfImage pi = doc.NewImage(png);

            page.Add(pi, 20, curY, iWidth / 6.692913385826772);
            curY += 170 * fH;
          }

          // display 3D bargraph
          png = new System.IO.MemoryStream();
          if (m_ResultsWindow.GetBitmap3DAfter(png, iWidth, iHeight, dpi))
          {
            PdfImage pi = doc.NewImage(png);

            page.Add(pi, 20, curY, iWidth / 6.692913385826772);
          }
          curY += 170 * fH;
        }
      }
      // Add the page numbers and created date
      int pageNumber = 1;
      DateTime dt = System.DateTime.Now;

      // Footers are added in a last pass because the "n of total" text needs the final page count,
      // e.g. the third of four pages shows "3 of 4"; each page is committed with SaveToDocument
      // only after its footer is on it.
      foreach( PdfPage pp in al) {
        area = new PdfArea(doc, 20, 280, 70, 10, true);
        pp.Add(new PdfTextArea(F1, Color.Black, area, ContentAlignment.MiddleLeft, dt.ToLongDateString() + " "+ dt.ToLongTimeString()));

        area = new PdfArea(doc, 90, 280, 30, 10, true);
        pp.Add(new PdfTextArea(F1, Color.Black, area, ContentAlignment.MiddleCenter, pageNumber.ToString() + " of " + al.Count.ToString()));

        area = new PdfArea(doc, 120, 280, 70, 10, true);
        // The version printed is the executing assembly's version.
        string dtm = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        pp.Add(new PdfTextArea(F1, Color.Black, area, ContentAlignment.MiddleRight, "Version " + dtm));

        pp.SaveToDocument();
        pageNumber++;
      }
      // It's time to save the document on the disk
      doc.SaveToFile(sFilename);
      }
      catch( Exception) {
        System.Windows.Forms.MessageBox.Show( "Failed to write PDF file");
      }
      return true;
    }
	/// <summary>
	/// Refuses when no solve has run or it produced no beacon results; otherwise asks for a file
	/// name and writes the report. The default name is CASIUSReport.pdf and an existing file
	/// triggers an overwrite prompt.
	/// </summary>
	private void savePDFReportToolStripMenuItem_Click(object sender, EventArgs e)
	{
		if (m_BoxInMaths == null)
		{
			MessageBox.Show("No Results available to PDF");
			return;
		}

		if (!m_BoxInMaths.HaveBoxInResults())
		{
			MessageBox.Show("No Results available to PDF");
			return;
		}

		// set up the default folder to the last one used
		System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();

		dialog.AddExtension = true;
		dialog.CheckPathExists = true;
		dialog.DefaultExt = "pdf";
		dialog.FileName = "CASIUSReport";
		dialog.Filter = "PDF files (*.pdf)|*.pdf";
		dialog.OverwritePrompt = true;

		if (m_LastDirectory != null)
		{
			dialog.InitialDirectory = m_LastDirectory;
		}
		if( dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
      foreach (string sFileName in dialog.FileNames)
      {
        WritePDFReport(sFileName);
      }
    }
	}

    /// <summary>
    /// Saves the whole session: the Settings tab is stored first, then settings, beacons,
    /// transceivers and every loaded data set, checked or not, are written as XML under a
    /// CASIUSData root and compressed with gzip. Solver results are not part of the file, so a
    /// loaded session has to be solved again.
    /// </summary>
    private void saveCASIUSFileToolStripMenuItem_Click(object sender, EventArgs e)
    {
      // Save the current state of CASIUS to a file ( compressed)

      System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();

      dialog.AddExtension = true;
      dialog.CheckPathExists = true;
      dialog.DefaultExt = "cas";
      dialog.FileName = "CASIUSData";
      dialog.Filter = "CASIUS files (*.cas)|*.cas";
      dialog.OverwritePrompt = true;

      if (m_LastDirectory != null)
      {
        dialog.InitialDirectory = m_LastDirectory;
      }
      if( dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
        foreach( string sFileName in dialog.FileNames) {
          XmlDocument document = new XmlDocument();
          XmlDeclaration xmldecl;
          xmldecl = document.CreateXmlDeclaration("1.0", null, null);

          XmlElement root = document.CreateElement( "CASIUSData");
          // The root is filled while still detached and attached afterwards; CreateElement ties
          // every node to this document, so the order is allowed.
          ExportIt( root, document);

          document.AppendChild(root);

          document.InsertBefore(xmldecl, root);

          GZipOutputStream gzipOutput = new GZipOutputStream( File.Create( sFileName));
          document.Save( gzipOutput);

          m_LastDirectory = Path.GetDirectoryName( sFileName);
          // Finish completes the gzip stream before Close releases the file.
          gzipOutput.Finish();
      	  gzipOutput.Close();
        }
      }
    }
    /// <summary>
    /// Writes Settings, Beacons, Transceivers and DataSets in that order. ImportIt handles children
    /// in document order, so writing Settings before DataSets means settings are restored before
    /// each loaded data set's vessel track is extracted.
    /// </summary>
    private void ExportIt( XmlElement element, XmlDocument document) {

      System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

      // Stored first so the saved settings match what the boxes show, not what the last solve
      // used.
      StoreSettings();
      XmlElement settings = document.CreateElement( "Settings");
      m_settings.ExportIt( settings, document);
      element.AppendChild( settings);

      XmlElement beacons = document.CreateElement( "Beacons");
      m_Beacons.ExportIt( beacons, document);
      element.AppendChild( beacons);

      XmlElement transceivers = document.CreateElement( "Transceivers");
      m_Transceivers.ExportIt( transceivers, document);
      element.AppendChild( transceivers);

      XmlElement datasets = document.CreateElement( "DataSets");
      foreach( ListViewItem item in FileList.Items) {
        DataSet dataset = item.Tag as DataSet;
        dataset.ExportIt( datasets, document);
      }
      element.AppendChild( datasets);

    }

    /// <summary>
    /// Loads a saved session and adds its data sets to whatever is already listed; nothing is
    /// cleared first. The file is first read as gzip, and if that fails it is reopened and read as
    /// plain XML. Any other failure shows one message.
    /// </summary>
    private void loadCASIUSFileToolStripMenuItem_Click(object sender, EventArgs e)
    {
      // set up the default folder to the last one used
      try {
        System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();

        dialog.Filter = "CASIUS files (*.cas)|*.cas";
        dialog.FilterIndex = 1;
        dialog.RestoreDirectory = true;
        dialog.Multiselect = false;

        if( m_LastDirectory != null) {
          dialog.InitialDirectory = m_LastDirectory;
        }
        if( dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
          foreach (string sFileName in dialog.FileNames)
          {
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            
            XmlDocument document = new XmlDocument();

            FileStream fileIn = File.OpenRead(sFileName);
            ICSharpCode.SharpZipLib.GZip.GZipInputStream gzipInput = new ICSharpCode.SharpZipLib.GZip.GZipInputStream(fileIn);
            XmlElement root;
            try
            {
              document.Load(gzipInput);
            }
            catch (Exception)
            {
              // should be binary not  zipped XML
              fileIn.Close();
              // The second attempt reads the same file uncompressed; if that also fails, the outer
              // handler reports it.
              FileStream sr = File.OpenRead(sFileName);
              try
              {
                document.Load(sr);
              }
              finally
              {
                sr.Close();
              }
            }
            root = document.DocumentElement;

						// Only a CASIUSData root is imported; any other XML document is ignored
						// without a message.
						if( root.Name == "CASIUSData") {
              ImportIt( root, document);
            }
            m_LastDirectory = Path.GetDirectoryName( sFileName);
            fileIn.Close();
          }
        }
      }
      catch( Exception ) {
        MessageBox.Show( "Failed to Load CASIUS File");
      }




    }
    /// <summary>
    /// Walks the top-level children in document order. Settings, Beacons and Transceivers are read
    /// into the existing objects, and each DataSet element becomes a V5, V6 or Raw data set
    /// according to its Type attribute; other types are skipped. Each set gets a checked row and
    /// its vessel track as when a CSV is loaded, except that the series and file names come from
    /// the saved data. Finally the combo lists are rebuilt and the stored settings are shown in the
    /// controls.
    /// </summary>
    private void ImportIt( XmlElement element, XmlDocument document) {

      System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

      foreach( XmlElement main in element.ChildNodes) {
  
        if( main.Name.Equals( "Settings")) {
          m_settings.ImportIt( main, document);
        }
        else if( main.Name.Equals( "Beacons")) {
          m_Beacons.ImportIt( main, document);
        }
        else if( main.Name.Equals( "Transceivers")) {
          m_Transceivers.ImportIt( main, document);
        }
        else if( main.Name.Equals( "DataSets")) {
          foreach( XmlElement dataset in main.ChildNodes) {
            if( dataset.Name.Equals( "DataSet")) {
              string sType = dataset.GetAttribute( "Type");

              DataSet data = null;
              if( sType.Equals( "V5")) {
                data = new V5DataSet( dataset, document);
              }
              else if( sType.Equals( "V6")) {
                data = new V6DataSet( dataset, document);

              }
              else if( sType.Equals( "Raw")) {
                data = new RawDataSet( dataset, document);

              }
              if( data != null) {

                CASIUSFileInfo info = data.fileinfo;

                // Colours are assigned by row position as in do_load_data_file, so imported sets
                // continue the sequence after any rows already listed.
                int index = FileList.Items.Count;
                data.SeriesColour = GARLATIXUtils.GetContrastingColour( index);
                ListViewItem item = new ListViewItem( data.SeriesName);

                item.Checked = true;
                item.SubItems.Add( info.FileName);

                DateTime minDate = new DateTime( 1000,1,1,0,0,0);
                if( info.StartTime < minDate) {
                  item.SubItems.Add( info.StartTime.ToString("T"));
                  item.SubItems.Add( info.EndTime.ToString("T"));
                }
                else {
                  item.SubItems.Add( info.StartTime.ToString("G"));
                  item.SubItems.Add( info.EndTime.ToString("G"));
                }

                item.SubItems.Add( info.AcousticCount.ToString());
                item.SubItems.Add( info.PositionCount.ToString());

                item.Tag = data;
                FileList.Items.Add( item);

                processToolStripMenuItem.Enabled = true;
                clearAllDataToolStripMenuItem.Enabled = true;

                // Vessel Track
                data.ExtractPositionData(m_settings);

                if (m_ResultsWindow != null)
                {
                  m_ResultsWindow.AddVesselTrackData(data);
                  m_ResultsWindow.BringToFront();
                }
                else
                {
                  m_ResultsWindow = new Results(this, m_sCommandArgument);
                  m_ResultsWindow.Owner = Owner;
                  viewResultsWindowToolStripMenuItem.Enabled = true;
                  savePDFReportToolStripMenuItem.Enabled = true;
                  m_ResultsWindow.AddVesselTrackData(data);
                  m_ResultsWindow.Show();
                }

              }
            }
          }
        }
      }
      // The lists must be rebuilt before RecallSettings, which selects entries from them.
      UpdateTransceiverAndBeaconList();
      RecallSettings();

    }

    private void viewResultsWindowToolStripMenuItem_Click(object sender, EventArgs e)
    {
      // Re-shows a window the user had hidden; does nothing before any data is loaded.
      if (m_ResultsWindow != null)
      {
        m_ResultsWindow.Show();
        m_ResultsWindow.BringToFront();
      }
    }

    private void clearAllDataToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (MessageBox.Show("Clear all data from CASIUS?", "CASIUS", MessageBoxButtons.OKCancel) == DialogResult.OK)
      {
        ClearAllData();
      }
    }
    /// <summary>
    /// Empties the data list, closes and disposes the Results window, replaces the registries with
    /// empty ones and forgets the solver, returning the menus to their start state. m_settings and
    /// the Settings-tab boxes are kept, so the next load reuses the same settings. Dispose also
    /// calls this.
    /// </summary>
    private void ClearAllData() {
      System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
      FileList.Items.Clear();
      // Closed only while visible; the dispose below also covers a hidden window.
      if (m_ResultsWindow != null && m_ResultsWindow.Visible)
      {
        m_ResultsWindow.Close();
      }
      m_Beacons = new Beacons();
      m_Transceivers = new Transceivers();
      UpdateTransceiverAndBeaconList();
      if (m_ResultsWindow != null)
      {
        m_ResultsWindow.Dispose();
      }
      m_ResultsWindow = null;
      viewResultsWindowToolStripMenuItem.Enabled = false;
      savePDFReportToolStripMenuItem.Enabled = false;
      processToolStripMenuItem.Enabled = false;
      clearAllDataToolStripMenuItem.Enabled= false;
      ExportResultsToolStripMenuItem.Enabled = false;
      m_BoxInMaths = null;
    }

    /// <summary>
    /// Diagnostics export: writes one "E,N" line per solver row from the after-correction back-plot
    /// matrix, four decimals each, e.g. "412345.6789,6543210.1234". Does nothing until a solve has
    /// produced attitude results.
    /// </summary>
    private void exportAfterCSVToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (m_BoxInMaths == null)
      {
        return;
      }

      if (!m_BoxInMaths.HaveAttitudeResults())
      {
        return;
      }

      System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();

      dialog.AddExtension = true;
      dialog.CheckPathExists = true;
      dialog.DefaultExt = "csv";
      dialog.FileName = "AfterCASIUS";
      dialog.Filter = "CSV files (*.csv)|*.csv";
      dialog.OverwritePrompt = true;

      if (m_LastDirectory != null)
      {
        dialog.InitialDirectory = m_LastDirectory;
      }

      if( dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
        FileStream up = null;
        StreamWriter w = null;

        foreach( string sFileName in dialog.FileNames) {
          up = new FileStream( sFileName, FileMode.Create, FileAccess.Write, FileShare.Write);
          w = new StreamWriter( up);
          DoubleMatrix bpe = m_BoxInMaths.BackPlotENAfter;
          int rows = m_BoxInMaths.RowCount;
          // Reads column 0 as easting and column 1 as northing for each of the solver's rows.
          for( int i=0; i<rows;i++) {
            double E = bpe[i,0];
            double N = bpe[i,1];
            w.WriteLine( E.ToString("F4") + "," + N.ToString("F4"));
          }
        }
        if( w != null) {
          w.Close();
        }
        if( up != null) {
          up.Close();
        }
      }

    }

    /// <summary>
    /// Live unit label: an estimate below 2000 reads as metres per second (1500 gives Meters), 2000
    /// or more as feet per second (4900 gives Feet), and empty or unparsable text leaves the label
    /// blank.
    /// </summary>
    private void SoundVelocityEstimate_TextChanged(object sender, EventArgs e)
    {
        double d;
        if (double.TryParse(SoundVelocityEstimate.Text, out d))
        {
            if (d < 2000.0)
                Units.Text = "Meters";
            else
                Units.Text = "Feet";
        }
        else
            Units.Text = "";
    }

    /// <summary>
    /// Asks for confirmation unless the close was started by code that set m_bExiting. If the user
    /// answers No the close is cancelled and the Results window stays open; otherwise the Results
    /// window is closed along with this form.
    /// </summary>
    private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        bool bExiting = false;
    
        if( !m_bExiting) {
          if( MessageBox.Show( "Are you sure you want to exit CASIUS?", "CASIUS", MessageBoxButtons.YesNo) == DialogResult.No) {
            e.Cancel = true;
            // The local flag here marks a cancelled close, which keeps the Results window open
            // below.
            bExiting = true;
          }
          else {
            e.Cancel = false;
          }
        }
        if( m_ResultsWindow != null) {
          if (!bExiting)
            m_ResultsWindow.Close();
        }
    }
  }
}
