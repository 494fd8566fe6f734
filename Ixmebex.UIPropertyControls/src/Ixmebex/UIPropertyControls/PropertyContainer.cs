/*
 * Shows a tabbed editor for the selected reference frame or device and keeps it in step with live
 * events. UpdatePropertyViewToReflect picks a set of PropertyBase page types from the runtime type
 * of the selected UID, adds one NavTabPage per page, and hands each page the manager interfaces
 * stored by Subscribe. Subscribe must therefore run before any page is built or any lookup is
 * made. Events from the subscription hub, the reference frame manager and the main UI host can
 * arrive on any thread; they are marshalled to the UI thread and then passed to every page. While
 * Apply runs, these events are queued in m_ListOfEvents and replayed once Apply has finished. The
 * Apply, Undo and Set All buttons act on all pages at once and check page validation and the UI
 * lock state.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Ixmebex.UID;
using Ixmebex.UIControls;

namespace Ixmebex.UIPropertyControls
{
  /// <summary>
  /// Primary property container with Apply, Reset, Undo buttons
  /// Contained nav tabs with multiple properties pages (derived from PropertyBase)
  /// </summary>
  public partial class PropertyContainer : Ixmebex.UIControls.BaseUserControl
  {
    #region private members

    /// <summary>
    /// Created in the constructor over the whole container. Its Enable state always follows
    /// m_MaskerEnabled, set by SetMaskerEnabledDisabledForSelectedTab.
    /// </summary>
    private Ixmebex.UIControls.Masker m_ControlMasker          = null;
    /// <summary>
    /// Subject of the pages. Most event handlers ignore events while it is null.
    /// UpdatePropertyViewToReflect rebuilds the pages only when it is handed a non-null UID that
    /// differs from this value.
    /// </summary>
    private ReferenceFrameUID           m_UID                    = null;
    /// <summary>
    /// Taken from the subject frame's GetParentUID after each rebuild. LookupParentReferenceFrame
    /// uses it, and so does the synthetic parent-changed event that ForceUpdateNow sends to the
    /// pages.
    /// </summary>
    private ReferenceFrameUID           m_ParentUID              = null;
    /// <summary>
    /// Cache filled lazily by the parameterless LookupDevice. It stays null when the subject is not
    /// a DeviceUID or the provider returns nothing. A non-null value is what allows
    /// ShowHideSetAllButton to show Set All.
    /// </summary>
    private Ixmebex.DeviceManager.Interface.IDevice         m_IDevice           = null;
    /// <summary>
    /// Cache for the navigation controller. LookupNavigationController fills it only when the
    /// subject is a NavControllerDeviceUID.
    /// </summary>
    private Ixmebex.Communication.INavigationController     m_INavigationController              = null;
    /// <summary>
    /// Cache shared by both LookupReferenceFrame overloads. The overload that takes a UID replaces
    /// it with whichever frame it fetched, so the parameterless overload afterwards returns that
    /// frame until the cache is cleared again.
    /// </summary>
    private Ixmebex.NReferenceFrame.IReferenceFrame         m_IReferenceFrame   = null;
    /// <summary>
    /// Cache for the subject's parent frame. It is cleared on every rebuild and refilled from
    /// m_ParentUID.
    /// </summary>
    private Ixmebex.NReferenceFrame.IReferenceFrame         m_IParentReferenceFrame = null;
    /// <summary>
    /// This field and the manager interfaces below are set only in Subscribe; the constructor
    /// leaves them null. Subscribe is therefore a precondition for lookups, page creation, Apply
    /// and Set All, all of which dereference them.
    /// </summary>
    private Ixmebex.NTracker.ITrackerCore                   m_TrackerCore       = null;
    private Ixmebex.Scheduler.IScheduler                    m_Scheduler         = null;
    /// <summary>
    /// Exposed through SystemManagerCore. After a successful Apply it provides the job file manager
    /// that saves the job.
    /// </summary>
    private Ixmebex.SystemManager.ISystemManagerCore        m_SystemManager     = null;
    private Ixmebex.NReferenceFrame.IReferenceFrameManager  m_ReferenceFrameManager= null;
    private Ixmebex.Geodesy.IGeodesyManager                 m_GeodesyManager    = null;
    private Ixmebex.FilterMgr.IFilterManager                m_FilterManager     = null;
    private Ixmebex.DeviceManager.Interface.IDeviceProvider m_DeviceProvider    = null;
    /// <summary>
    /// Carries nearly every device, frame, scheduler and positioning-tree subscription. Each
    /// subscribe call has a matching unsubscribe call that passes a new delegate over the same
    /// handler method.
    /// </summary>
    private Ixmebex.UI.UISubscriptionHub                    m_UISubscriptionHub = null;
    /// <summary>
    /// Source of frame-of-reference selection changes. It also supplies the TimeProvider handed to
    /// every page in Initialize.
    /// </summary>
    private Ixmebex.UI.IMainUIHost                          m_MainUIHost        = null;
    /// <summary>
    /// Receives a named entry when a subject is selected, and on Apply and Set All. Each entry uses
    /// the subject frame's GetName.
    /// </summary>
    private Ixmebex.UI.IUserTransactionLog                  m_UserTransactionLog= null;

    /// <summary>
    /// Set true only by the Load handler. PositioningTreeChangesHandler and
    /// ReferenceFrameManagerChangedHandler check it: before Load they run inline on the calling
    /// thread instead of queuing through BeginInvoke.
    /// </summary>
    private bool                        m_bLoaded                      = false;

    /// <summary>
    /// Set to True to prevent race conditions when re-setting properties etc.
    /// </summary>
    private bool                        m_bSuppressEventHandlersOnApply= false;

    /// <summary>
    /// The requested mask state. Only the page on the selected tab receives it; every other page
    /// masker is forced off.
    /// </summary>
    private bool                        m_MaskerEnabled                = false;

    /// <summary>
    /// Matches the designer height: the tab area ends at y 440 and the 57-pixel button panel below
    /// it gives 440 + 57 = 497.
    /// </summary>
    private int                         m_nFixedHeight                 = 497;

    /// <summary>
    /// Events that arrive while m_bSuppressEventHandlersOnApply is true.
    /// ProcessAllEventsCaughtOnApply replays them in arrival order and then clears the list.
    /// </summary>
    private List<EventArgs>             m_ListOfEvents                 = new List<EventArgs>();

    /// <summary>
    /// Internal copy of currently selected frame of reference so can be passed on to each property page
    /// </summary>
    protected   ReferenceFrameUID       m_CurrentFrameOfReference              = null;

    /// <summary>
    /// True if we have to wait for instance ready before subscribing to observations
    /// </summary>
    protected   bool                    m_bSubscribeToDeviceAfterDeviceInstanceReady= false;

    private   Color                     m_PreviousForeColor                    = Color.LightSkyBlue;
    private   Color                     m_PreviousButtonNormalBorderColour     = Color.FromArgb( 255, 25,  60, 178 );
    private   Color                     m_PreviousButtonPressedBorderColour    = Color.FromArgb( 255, 25,  60, 178 );

    #endregion private members

    /// <summary>
    /// Raised when the contained pages have been re-created
    /// </summary>
    public event EventHandler RequestSizeChangeEvent;

    #region public properties

    /// <summary>
    /// Turns masking feature on of off
    /// </summary>
    /// <param name="bEnable"></param>
    public void EnableMasker( bool bEnable )
    {
      // The value is stored first because SetMaskerEnabledDisabledForSelectedTab reads the field,
      // not a parameter. It then applies the value to the container masker and to the selected
      // page.
      m_MaskerEnabled= bEnable;
      SetMaskerEnabledDisabledForSelectedTab();
    }

    /// <summary>
    /// Sometimes required to allow telemetry editor to get at System Manager methods
    /// </summary>
    public Ixmebex.SystemManager.ISystemManagerCore SystemManagerCore
    {
      get { return m_SystemManager; }
    }   /* SystemManagerCore() */

    /// <summary>
    /// Sometime required to verify system tab size to system manager
    /// </summary>
    public int FixedHeight
    {
      get { return m_nFixedHeight; }
    }   /* FixedHeight */

    /// <summary>
    /// Subject UID
    /// </summary>
    public ReferenceFrameUID UID
    {
      // Reads return the value set by the last rebuild or by the setter below.
      get { return m_UID; }
      // Setting the value here does not rebuild pages or move subscriptions. Setting it to a UID
      // before calling UpdatePropertyViewToReflect with the same UID makes that call skip the
      // rebuild entirely.
      set { m_UID = value; }
    }   /* UID */

    /// <summary>
    /// Current frame of reference
    /// </summary>
    public ReferenceFrameUID CurrentFrameOfReference
    {
      // Set by FrameOfReferenceSelectionChanged; UnSubscribe later uses it to remove the
      // position-changed subscription.
      get { return m_CurrentFrameOfReference; }
      // A value written here does not move the hub subscription. The next selection change or
      // UnSubscribe unsubscribes whatever UID this field holds at that time.
      set { m_CurrentFrameOfReference = value; }
    }   /* CurrentFrameOfReference */

    #endregion public properties

    #region constructor
    /// <summary>
    /// Constructor
    /// </summary>
    public PropertyContainer()
    {
      // Must run first: the buttons and the tab control used below are created here.
      InitializeComponent();
      // Covers the whole container. The pages carry their own maskers, and
      // SetMaskerEnabledDisabledForSelectedTab switches those separately.
      m_ControlMasker = new Ixmebex.UIControls.Masker( this );

      // These images replace the ones loaded from resources in InitializeComponent.
      m_SetAllButton.Image= Ixmebex.UIControls.ImageProvider.GetSetAll20x20();
      m_CloseButton.Image = Ixmebex.UIControls.ImageProvider.GetCloseImage();
      m_ApplyButton.Image = Ixmebex.UIControls.ImageProvider.GetApply();
      m_UndoButton.Image  = Ixmebex.UIControls.ImageProvider.GetUndo32x32();

      // The Close button is wired in the designer. These three handlers are wired here instead.
      m_ApplyButton.Click                                 += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate( m_ApplyButton_Click     );
      m_UndoButton.Click                                  += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate( m_UndoButton_Click      );
      m_SetAllButton.Click                                += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate( m_SetAllButton_Click    );

      // A tab change must re-evaluate masking, so that only the newly visible page can be masked.
      m_PropertyTabControl.TabChanged                     += new EventHandler( m_PropertyTabControl_TabChanged );

      // All three buttons start disabled. Apply and Undo are enabled only after a unit-aware or
      // combo control reports a user change.
      m_ApplyButton.Enabled     = false;
      m_SetAllButton.Enabled    = false;
      m_UndoButton.Enabled      = false;

      m_ApplyButton.Visible     = true;
      m_UndoButton.Visible      = true;
      // Set All stays hidden until ShowHideSetAllButton finds a cached device of a type it
      // accepts.
      m_SetAllButton.Visible    = false;

      // Applies the colours once at construction. The designer's placeholder tabPage1 has no child
      // control, so the page loop in the override skips it.
      SettingDayTimeColorsChanged();
    }   /* Constructor */
    #endregion constructor

    /// <summary>
    /// Tab selection changed event handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void m_PropertyTabControl_TabChanged( object sender, EventArgs e )
    {
      // Keeps the mask on the page the operator can see and off every hidden page.
      SetMaskerEnabledDisabledForSelectedTab();
    }   /* m_PropertyTabControl_TabChanged() */


    /// <summary>
    /// Quick method of enabling mask on any property page that allows it, and that is curretly selected
    /// </summary>
    private void SetMaskerEnabledDisabledForSelectedTab()
    {
      try
      {
        // The container masker takes the requested state whichever tab is selected.
        m_ControlMasker.Enable = m_MaskerEnabled;

        // Every child of the tab control is cast to NavTabPage. Any other child type throws, and
        // the catch below logs it.
        foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
        {
          if ( navTabPage.Controls.Count > 0 )
          {
            // Each tab holds its page as its first and only child, which is how AddPropertyPage
            // builds it. The same pattern appears throughout this class.
            PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

            if ( ( propertyBase != null ) && ( propertyBase.ControlMasker != null ) )
            {
              // Only the selected page gets the requested state; every other page masker is turned
              // off. This way a page left masked earlier does not stay masked after the selection
              // moves.
              if ( navTabPage == m_PropertyTabControl.SelectedTab )
              {
                propertyBase.ControlMasker.Enable = m_MaskerEnabled;
              }
              else
              {
                propertyBase.ControlMasker.Enable = false;
              }
            }
          }
        }
      }
      catch ( Exception ex )
      {
        // Failures are logged and swallowed so a tab change never raises into the UI event loop.
        Ixmebex.Helpers.WindowsEvent.Log( ex );
      }
    }   /* SetMaskerEnabledDisabledForSelectedTab() */

    /// <summary>
    /// Diplay a modal dialog box tpo indicate device is not availeble for property editing.
    /// Static method to be called by derived property classes for consistency
    /// </summary>
    public static void ShowUserInteractionPreventedMessage()
    {
      // Static so that pages can show the same modal message without holding a container
      // reference.
      Ixmebex.UIControls.MessageForm.ShowDialog( "Device is busy.\r\nTry again when previous activity is complete.", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen );
    }   /* ShowUserInteractionPreventedMessage() */

    public bool IsBeaconTrackingAcoustically( Ixmebex.NReferenceFrame.IReferenceFrame iRF )
    {
      // Needs m_ReferenceFrameManager, so it can only work after Subscribe.
      bool bSystemTrackingAcoustically = m_ReferenceFrameManager.IsSystemTrackingAcoustically();

      // True only when both conditions hold. For example, a frame in the Tracked state gives false
      // while the system as a whole is not tracking acoustically.
      return ( ( iRF.GetState() == Ixmebex.Tracking.State.Tracked ) && bSystemTrackingAcoustically );
    }   /* IsBeaconTrackingAcoustically() */


    /// <summary>
    /// Method to create the contained property pages
    /// </summary>
    ///
    public void UpdatePropertyViewToReflect( ReferenceFrameUID refFrameUID )
    {
      // Cancels any pending wait for a previous device's instance-ready event when the subject
      // changes. It is set again further down only if the new device is not yet fully created.
      if ( refFrameUID != m_UID )
      {
        m_bSubscribeToDeviceAfterDeviceInstanceReady= false;
      }

      // The mask is switched off while pages are torn down and rebuilt. The caller re-enables it
      // afterwards through EnableMasker.
      EnableMasker( false );

      try
      {
        // Colours and Set All state are refreshed on every call, even when the subject is
        // unchanged and no rebuild follows.
        m_PropertyTabControl.SetColours();

        // Runs against the subject that is still current. On the very first call both m_UID and
        // m_IDevice are null, so the button ends up hidden.
        ShowHideSetAllButton();

        // A null UID or a different UID tears everything down. The same UID keeps the existing
        // pages and subscriptions, so re-selecting the same item leaves any unapplied edits in
        // place.
        if ( ( refFrameUID == null ) || ( refFrameUID != m_UID ) )
        {
          // Must run before RemoveAllProperties. Unsubscribing reads the UID list from the first
          // page and calls UnSubscribe on every page, so once the pages are gone nothing would be
          // unhooked.
          UnSubscribeToObject();
          RemoveAllProperties();  // Will remove all contained property pages
        }
      }
      catch ( Exception ex )
      {
        Ixmebex.Helpers.WindowsEvent.Log( ex );
      }

      // Rebuilding happens only for a non-null, different UID. A null UID therefore leaves the
      // container empty with no subscriptions.
      if ( ( refFrameUID != null ) && ( refFrameUID != m_UID ) )
      {
        try
        {
          // Every cache is cleared so that the lookups below fetch objects for the new subject
          // instead of returning the previous subject's.
          m_UID         = refFrameUID;
          m_ParentUID   = null;
          m_IDevice     = null;
          m_IReferenceFrame     = null;
          m_IParentReferenceFrame   = null;
          m_INavigationController    = null;

          // The frame is looked up first because the parent UID is read from it.
          LookupReferenceFrame();

          if ( m_IReferenceFrame != null )
          {
            // m_ParentUID stays null if the manager has no frame for the UID.
            // LookupParentReferenceFrame then returns null.
            m_ParentUID= m_IReferenceFrame.GetParentUID();
          }

          // These calls fill the device, navigation controller and parent frame caches. Each
          // returns null when it does not apply to the subject type.
          LookupDevice();
          LookupNavigationController();
          LookupParentReferenceFrame();

          // Turns false only when the UID type matches none of the branches. The size event and
          // the subscription calls below still run in that case.
          bool bSuccess= true;

          List<int>         nPageHeights   = new List<int>();

          // Returns the frame cached at the first lookup. It is used for the names written to the
          // transaction log in each branch.
          Ixmebex.NReferenceFrame.IReferenceFrame referenceFrame= LookupReferenceFrame();

          LookupDevice();

          // IsSubclassOf matches only types derived from VehicleReferenceFrameUID, not that type
          // itself. Every later branch compares the exact runtime type with ==, so a subclass of
          // those UID types reaches the final else.
          if ( m_UID.GetType().IsSubclassOf( typeof( VehicleReferenceFrameUID) ) == true )
          {
            // Pages are added in tab order; the first one added becomes the selected tab further
            // down.
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( VehiclePropertyMain)   , "Main"     ) );
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( VehiclePropertyShape)  , "Shape"    ) );
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( VehiclePropertyTracking), "Tracking" ) );
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( DoubleWatchCirclePropertyMain), "Watch"    ) );
            m_UserTransactionLog.LogUserTransaction( "System Editor: Vehicle selected :", referenceFrame.GetName() );
          }
          else if ( m_UID.GetType() == typeof( TransceiverDeviceUID ) )
          {
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( TransceiverPropertyMain)       , "Main"           ) );
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( TransceiverPropertyCorrections), "Offsets" ) );
            // The telemetry payload tab is added only when the product supports telemetry
            // tracking.
            if ( ProductSettings.SupportsTelemetryTracking )
            {
              nPageHeights.Add( AddPropertyPage( m_UID, typeof( TransceiverPropertyTelemetryTracking)     , "Tel. Payload"   ) );
            }
            m_UserTransactionLog.LogUserTransaction( "System Editor: Transceiver selected :", referenceFrame.GetName() );
          }
          else if ( m_UID.GetType() == typeof( ScoutAHRSDeviceUID ) )
          {
            // The first TransceiverDeviceUID among the frame's children is taken as the paired
            // transceiver. A null child list leaves scoutUid null.
            List<ReferenceFrameUID>   refFrameUIDList= m_IReferenceFrame.GetChildren();

            TransceiverDeviceUID      scoutUid       = null;

            if ( refFrameUIDList != null )
            {
              foreach ( ReferenceFrameUID uid in refFrameUIDList )
              {
                if ( uid is TransceiverDeviceUID )
                {
                  scoutUid= uid as TransceiverDeviceUID;
                  break;
                }
              }
            }

            if ( scoutUid != null )
            {
              // This page gets a two-UID list: the device first, then its transceiver.
              // GetReferenceFrames reads only the first page's list, so putting the pair on the
              // first tab makes the container subscribe to events for both UIDs.
              nPageHeights.Add( AddPropertyPage( new List<ReferenceFrameUID>( new ReferenceFrameUID[] { m_UID, scoutUid } ), typeof( ScoutTransceiverPropertyMain ) , "Main"     ) );
              nPageHeights.Add( AddPropertyPage( new List<ReferenceFrameUID>( new ReferenceFrameUID[] { m_UID, scoutUid } ), typeof( ScoutPropertyCorrections) , "Offsets"  ) );
              // The data page is bound to the device alone, through the single-UID overload.
              nPageHeights.Add( AddPropertyPage( m_UID, typeof( PitchRollHeadingPropertyData     ), "Data"       ) );
              if ( ProductSettings.SupportsTelemetryTracking )
              {
                // Both entries are the transceiver, so this page treats the transceiver as its
                // subject.
                nPageHeights.Add( AddPropertyPage( new List<ReferenceFrameUID>( new ReferenceFrameUID[] { scoutUid, scoutUid } ), typeof( TransceiverPropertyTelemetryTracking )    , "Tel. Payload"  ) );
              }
              // When a transceiver child is found, two log entries are written for this selection:
              // this one and the one after the block.
              m_UserTransactionLog.LogUserTransaction( "System Editor: ScoutInternalHPR + TCVR selected :", referenceFrame.GetName() );
            }

            // Runs whether or not a transceiver was found. Without one, no Data tab exists and the
            // call returns without changing anything.
            SetPitchRollHeadingVisibilityOnDataPage( true, true );
            m_UserTransactionLog.LogUserTransaction( "System Editor: Scout Transceiver selected :", referenceFrame.GetName() );
          }
          else if ( m_UID.GetType() == typeof( VehicleReferencePointReferenceFrameUID ) )
          {
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( VehicleReferencePointPropertyMain ), "Main"         ) );
            m_UserTransactionLog.LogUserTransaction( "System Editor: Vehicle Reference Point selected :", referenceFrame.GetName() );
          }
          else if ( m_UID.GetType() == typeof( BeaconDeviceUID ) )
          {
            // Beacons get two tabs: a main page and the watch-circle page.
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( BeaconPropertyBlank    ), "Main"          ) );
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( DoubleWatchCirclePropertyMain), "Watch"    ) );
            m_UserTransactionLog.LogUserTransaction( "System Editor: Beacon selected :", referenceFrame.GetName() );
          }
          else if ( m_UID.GetType() == typeof( PANDeviceUID ) )
          {
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( PanPropertyMain       ), "Main"           ) );
            m_UserTransactionLog.LogUserTransaction( "System Editor: PAN selected :", referenceFrame.GetName() );
          }
          else if ( m_UID.GetType() == typeof( RCDDeviceUID ) )
          {
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( RCDPropertyMain      ), "Main"            ) );
            m_UserTransactionLog.LogUserTransaction( "System Editor: RemoteControlDevice selected :", referenceFrame.GetName() );
          }
          else if ( m_UID.GetType() == typeof( SystemStatusDeviceUID ) )
          {
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( SystemStatusPropertyMain      ), "Main"      ) );
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( SystemStatusPropertyConfiguration ), "Configuration" ) );
            m_UserTransactionLog.LogUserTransaction( "System Editor: SystemStatusDevice selected :", referenceFrame.GetName() );
          }
          else if ( m_UID.GetType() == typeof( AlarmReportDeviceUID ) )
          {
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( ALRPropertyMain        ), "Main"         ) );
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( ALRPropertyConfiguration), "Configuration" ) );
            m_UserTransactionLog.LogUserTransaction( "System Editor: NMEA_AlarmReport Device selected :", referenceFrame.GetName() );
          }
          else if ( m_UID.GetType() == typeof( GuidanceDeviceUID ) )
          {
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( GuidancePropertyMain         ), "Main"        ) );
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( GuidancePropertyConfiguration), "Configuration" ) );
            m_UserTransactionLog.LogUserTransaction( "System Editor: Guidance Report selected :", referenceFrame.GetName() );
          }
          else if ( m_UID.GetType() == typeof( DeploymentMachineDeviceUID ) )
          {
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( DeploymentMachinePropertyMain ), "Main"         ) );
            m_UserTransactionLog.LogUserTransaction( "System Editor: DeploymentMachineDevice selected :", referenceFrame.GetName() );
          }
          else if ( m_UID.GetType() == typeof( PitchRollDeviceUID ) )
          {
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( PitchRollPropertyMain ), "Main"    ) );
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( PitchRollHeadingPropertyData), "Data"    ) );
            // This device type shows attitude only; the compass section of the Data page is
            // hidden.
            SetPitchRollHeadingVisibilityOnDataPage( true, false );
            m_UserTransactionLog.LogUserTransaction( "System Editor: PitchRoll selected :", referenceFrame.GetName() );
          }
          else if ( m_UID.GetType() == typeof( ERA_DeviceUID ) )
          {
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( ERA_PropertyMain ), "Main"    ) );
            SetPitchRollHeadingVisibilityOnDataPage( true, false );
            m_UserTransactionLog.LogUserTransaction( "System Editor: ERA selected :", referenceFrame.GetName() );
          }
          else if ( m_UID.GetType() == typeof( HeadingDeviceUID ) )
          {
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( HeadingPropertyMain ), "Main"    ) );
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( PitchRollHeadingPropertyData    ), "Data"    ) );
            m_UserTransactionLog.LogUserTransaction( "System Editor: Heading selected :", referenceFrame.GetName() );
            // This device type shows the compass only, the reverse of the pitch-roll case.
            SetPitchRollHeadingVisibilityOnDataPage( false, true );
          }
          else if ( m_UID.GetType() == typeof( PositionDeviceUID ) )
          {
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( PositionPropertyMain ), "Main"    ) );
            // This tab is titled "Data" but holds a different page type.
            // SetPitchRollHeadingVisibilityOnDataPage matches the title and then checks the type,
            // so it passes over this page.
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( PositionPropertyAdvanced    ), "Data"    ) );
            m_UserTransactionLog.LogUserTransaction( "System Editor: GNSS selected :", referenceFrame.GetName() );
          }
          else if ( m_UID.GetType() == typeof( SignalTowerDeviceUID ) )
          {
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( SignalTowerPropertyMain ), "Main"    ) );
            m_UserTransactionLog.LogUserTransaction( "System Editor: SignalTowerDevice selected :", referenceFrame.GetName() );
          }
          else if ( m_UID.GetType() == typeof( SoundSpeedDeviceUID ) )
          {
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( SoundVelocityPropertyMain ), "Main"    ) );
            m_UserTransactionLog.LogUserTransaction( "System Editor: SoundSpeedDevice selected :", referenceFrame.GetName() );
          }
          else if ( m_UID.GetType() == typeof( DepthDeviceUID ) )
          {
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( DepthPropertyMain ), "Main"    ) );
            m_UserTransactionLog.LogUserTransaction( "System Editor: DepthDevice selected :", referenceFrame.GetName() );
          }
          else if ( m_UID.GetType() == typeof( NavControllerDeviceUID ) )
          {
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( NavControllerPropertyMain ), "Main"    ) );
            m_UserTransactionLog.LogUserTransaction( "System Editor: NSH selected :", referenceFrame.GetName() );
          }
          else if ( m_UID.GetType() == typeof( TODDeviceUID ) )
          {
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( TODPropertyMain ), "Main"    ) );
            m_UserTransactionLog.LogUserTransaction( "System Editor: TOD selected :", referenceFrame.GetName() );
          }
          else if ( m_UID.GetType() == typeof( INSDeviceUID ) )
          {
            // Same child scan as the branch above: the first TransceiverDeviceUID child decides
            // which set of pages is built.
            List<ReferenceFrameUID>   refFrameUIDList= m_IReferenceFrame.GetChildren();

            TransceiverDeviceUID      insUsblUid     = null;

            if ( refFrameUIDList != null )
            {
              foreach ( ReferenceFrameUID uid in refFrameUIDList )
              {
                if ( uid is TransceiverDeviceUID )
                {
                  insUsblUid= uid as TransceiverDeviceUID;
                  break;
                }
              }
            }

            if ( insUsblUid != null )
            {
              // With a transceiver child, the first page carries both UIDs. Subscriptions
              // therefore cover both the device and its transceiver.
              nPageHeights.Add( AddPropertyPage( new List<ReferenceFrameUID>( new ReferenceFrameUID[] { m_UID, insUsblUid } ), typeof( LodestarUSBLPropertyMain       ), "Main"       ) );
              nPageHeights.Add( AddPropertyPage( new List<ReferenceFrameUID>( new ReferenceFrameUID[] { m_UID, insUsblUid } ), typeof( LodestarUSBLPropertyCorrections), "Offsets"    ) );
              nPageHeights.Add( AddPropertyPage( m_UID, typeof( PitchRollHeadingPropertyData ), "Data"    ) );
              nPageHeights.Add( AddPropertyPage( m_UID, typeof( INSPropertyControl ), "Control"    ) );
              if ( ProductSettings.SupportsTelemetryTracking )
              {
                nPageHeights.Add( AddPropertyPage( new List<ReferenceFrameUID>( new ReferenceFrameUID[] { insUsblUid, insUsblUid } ), typeof( TransceiverPropertyTelemetryTracking )    , "Tel. Payload"  ) );
              }
              m_UserTransactionLog.LogUserTransaction( "System Editor: INS+TCVR selected :", referenceFrame.GetName() );
            }
            else
            {
              // Without a transceiver, the list overload is used with a single UID. This gives the
              // same result as the single-UID overload.
              nPageHeights.Add( AddPropertyPage( new List<ReferenceFrameUID>( new ReferenceFrameUID[] { m_UID } ), typeof( LodestarPropertyMain       ), "Main"       ) );
              nPageHeights.Add( AddPropertyPage( m_UID, typeof( PitchRollHeadingPropertyData ), "Data"    ) );
              nPageHeights.Add( AddPropertyPage( m_UID, typeof( INSPropertyControl ), "Control"    ) );
              m_UserTransactionLog.LogUserTransaction( "System Editor: Lodestar selected :", referenceFrame.GetName() );
            }
            // Both attitude and compass are shown on the Data page in both cases of this branch.
            SetPitchRollHeadingVisibilityOnDataPage( true, true );
          }
          else if ( m_UID.GetType() == typeof( ArrayReferenceFrameUID ) )
          {
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( ArrayPropertyMain     ), "Main"         ) );
            m_UserTransactionLog.LogUserTransaction( "System Editor: ARRAY selected :", referenceFrame.GetName() );
          }
          else if ( ( m_UID.GetType() == typeof( WayPointReferenceFrameUID ) ) || ( m_UID.GetType() == typeof( DPRefWayPointReferenceFrameUID ) ) )
          {
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( WayPointPropertyMain  ), "Main"     ) );
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( DoubleWatchCirclePropertyMain), "Watch"    ) );
            m_UserTransactionLog.LogUserTransaction( "System Editor: WayPoint selected :", referenceFrame.GetName() );
          }
          else if ( m_UID.GetType() == typeof( DepthThresholdReferenceFrameUID ) )
          {
            nPageHeights.Add( AddPropertyPage( m_UID, typeof( DepthThresholdPropertyMain  ), "Main"     ) );
            m_UserTransactionLog.LogUserTransaction( "System Editor: DepthThreshold selected :", referenceFrame.GetName() );
          }
          else
          {
            // An unmatched type builds no tabs. The teardown above has already emptied the tab
            // control.
            bSuccess= false;
          }

          if ( bSuccess && ( m_PropertyTabControl.Controls.Count > 0 ) )
          {
            // Selects the first tab so the main page is shown after every rebuild.
            m_PropertyTabControl.SelectedIndex= 0;
          }

          // Raised after every rebuild, even one that built no pages, so the host can re-measure
          // the container.
          if ( RequestSizeChangeEvent != null )
          {
            RequestSizeChangeEvent( this, EventArgs.Empty );
          }

          // Runs again now that m_IDevice is cached for the new subject, so Set All reflects the
          // new device.
          ShowHideSetAllButton();
          // Pushes synthetic events to the pages so they show current values before any live event
          // arrives.
          ForceUpdateNow();
          // Subscribes to device and frame change events for every UID on the first page's list,
          // or for m_UID when that list is empty.
          SubscribeToMainDeviceAndReferenceFrameEvents();

          if ( m_UID is Ixmebex.UID.DeviceUID )
          {
            // A device that is missing or already fully created is subscribed straight away. With
            // a null device SubScribeToObject skips the hub subscription, but each page's
            // Subscribe still runs.
            if ( m_IDevice == null || m_IDevice.IsFullyCreated ) // Allow to subscribe to device observations straight away
            {
              SubscribeToObject();
            }
            else
            {
              // DeviceInstanceReadyHandler checks this flag on the next instance-ready event for
              // the subject, calls SubscribeToObject once and then clears the flag.
              m_bSubscribeToDeviceAfterDeviceInstanceReady= true; // Wait for instance ready event
            }
          }
          else // No need to wait for device instance to be available as it is not a device.
          {
            SubscribeToObject();
          }

          // Change handlers are attached only after the pages have been initialized. From then on,
          // user edits on any page drive the Apply and Undo enabled state.
          foreach ( NavTabPage tabPage in m_PropertyTabControl.Controls )
          {
            if ( tabPage.Controls.Count > 0 )
            {
              PropertyBase propertyBase = tabPage.Controls[0] as PropertyBase;

              if ( ( propertyBase != null ) )
              {
                Ixmebex.UIControls.Helpers.SubscribeToUnitAwareControlChanges( propertyBase.Controls, new Ixmebex.UIControls.UnitAwareControlChangeDelegate( UnitAwareControlChangeEventHandler ) );
                Ixmebex.UI.Helpers.UACHelper.SubscribeToProteusComboChanges( propertyBase.Controls, new Ixmebex.UI.Interfaces.UACChangeDelegate2( ProteusComboChangeHandler ) );
              }
            }
          }
        }
        catch ( Exception ex )
        {
          // Any failure is logged. The tabs added before the failure stay in place.
          Ixmebex.Helpers.WindowsEvent.Log( ex );
        }
      }
    }   /* UpdatePropertyViewToReflect() */

    /// <summary>
    /// Set All is shown and enabled only when a device is cached and the subject frame's UID is a
    /// transceiver, INS or AHRS type. For example, a beacon subject always hides it, and a
    /// transceiver whose frame data has Cloak true also hides it.
    /// </summary>
    private void ShowHideSetAllButton()
    {
      Ixmebex.NReferenceFrame.IReferenceFrame referenceFrame= LookupReferenceFrame();

      if ( ( null != m_IDevice ) && ( ( referenceFrame.GetUID() is TransceiverDeviceUID ) || ( referenceFrame.GetUID() is INSDeviceUID ) || ( referenceFrame.GetUID() is ScoutAHRSDeviceUID ) ) )
      {
        m_SetAllButton.Enabled = ( referenceFrame.Data.Cloak == false );
        m_SetAllButton.Visible = ( referenceFrame.Data.Cloak == false );
      }
      else
      {
        m_SetAllButton.Enabled = false;
        m_SetAllButton.Visible = false;
      }
    }   /* ShowHideSetAllButton() */
    /// <summary>
    /// Method to adjust visibility on data page
    /// </summary>
    /// <param name="bHasAttitude"></param>
    /// <param name="bHasCompass"></param>
    public void SetPitchRollHeadingVisibilityOnDataPage( bool bHasAttitude, bool bHasCompass )
    {
      // Stops at the first tab titled "Data" that holds a pitch-roll-heading page. Other tabs with
      // the same title but a different page type are passed over.
      foreach ( NavTabPage tabPage in m_PropertyTabControl.Controls )
      {
        // The title comparison is ordinal and ignores case.
        if ( String.Compare( tabPage.Text, "Data", StringComparison.OrdinalIgnoreCase ) == 0 )
        {
          PitchRollHeadingPropertyData propertyData = tabPage.Controls[0] as PitchRollHeadingPropertyData;

          if ( propertyData != null )
          {
            propertyData.AttitudeVisible= bHasAttitude;
            propertyData.CompassVisible = bHasCompass;
            return;
          }
        }
      }

    }   /* SetPitchRollHeadingVisibilityOnDataPage() */

    #region public access to look ups

    /// <summary>
    /// Convenience method for contained pages to request UID->IReferenceFrame lookups
    /// </summary>
    /// <param name="rfUID"></param>
    /// <returns></returns>
    public Ixmebex.NReferenceFrame.IReferenceFrame LookupReferenceFrame( ReferenceFrameUID rfUID )
    {
      // Always returns null while m_UID is null, whatever UID is asked for.
      Ixmebex.NReferenceFrame.IReferenceFrame refFrame= null;

      if ( m_UID != null )
      {
        // A cache hit needs the requested UID to equal the cached frame's UID. For example, asking
        // for the transceiver while the device frame is cached fetches the transceiver frame and
        // makes it the new cache.
        if ( ( m_IReferenceFrame != null ) && ( rfUID == m_IReferenceFrame.GetUID() ) )
        {
          refFrame= m_IReferenceFrame;
        }
        else
        {
          m_IReferenceFrame = m_ReferenceFrameManager.GetReferenceFrame( rfUID ); // will subscribe to data
          refFrame= m_IReferenceFrame;
        }
      }

      return refFrame;
    }   /* LookupReferenceFrame() */

    public Ixmebex.UI.IMainUIHost MainUIHost
    {
      get { return m_MainUIHost; }
    }   /* MainUIHost() */

    /// <summary>
    /// Returns the cached frame without checking that it belongs to m_UID. It fetches the subject's
    /// frame only when the cache is empty.
    /// </summary>
    public Ixmebex.NReferenceFrame.IReferenceFrame LookupReferenceFrame()
    {
      Ixmebex.NReferenceFrame.IReferenceFrame refFrame= null;

      if ( m_UID != null )
      {
        if ( m_IReferenceFrame != null )
        {
          refFrame= m_IReferenceFrame;
        }
        else
        {
          m_IReferenceFrame = m_ReferenceFrameManager.GetReferenceFrame( m_UID ); // will subscribe to data
          refFrame= m_IReferenceFrame;
        }
      }

      return refFrame;
    }   /* LookupReferenceFrame() */

    public Ixmebex.NReferenceFrame.IReferenceFrame LookupParentReferenceFrame()
    {
      Ixmebex.NReferenceFrame.IReferenceFrame refFrame= null;

      // Returns null while no parent UID is known, for example after a rebuild whose frame lookup
      // found nothing.
      if ( m_ParentUID != null )
      {
        if ( m_IParentReferenceFrame != null )
        {
          refFrame= m_IParentReferenceFrame;
        }
        else
        {
          m_IParentReferenceFrame = m_ReferenceFrameManager.GetReferenceFrame( m_ParentUID ); // will subscribe to data
          refFrame= m_IParentReferenceFrame;
        }
      }

      return refFrame;
    }   /* LookupParentReferenceFrame() */

    public Ixmebex.DeviceManager.Interface.IDevice LookupDevice( DeviceUID dUID )
    {
      Ixmebex.DeviceManager.Interface.IDevice device= null;

      // Not cached: each call asks the provider again and returns null for a null UID.
      if ( dUID != null )
      {
        device= m_DeviceProvider.GetDevice( dUID );
      }

      return device;
    }   /* LookupDevice() */

    public Ixmebex.DeviceManager.Interface.IDevice LookupDevice()
    {
      Ixmebex.DeviceManager.Interface.IDevice device= null;

      // Only DeviceUID subjects yield a device. Reference frames that are not devices always
      // return null here.
      if ( ( m_UID != null ) && ( m_UID is DeviceUID ) )
      {
        if ( null != m_IDevice )
        {
          device= m_IDevice;
        }
        else
        {
          m_IDevice = m_DeviceProvider.GetDevice( m_UID as DeviceUID ); // will subscribe to data
          device= m_IDevice;
        }
      }

      return device;
    }   /* LookupDevice() */

    /// <summary>
    /// Returns a copy of the device properties, so callers can change it freely. Returns null when
    /// no device is found for the UID.
    /// </summary>
    public Ixmebex.DeviceManager.Interface.DeviceProperties LookupDeviceProperties( DeviceUID dUID )
    {
      Ixmebex.DeviceManager.Interface.DeviceProperties devProps= null;

      Ixmebex.DeviceManager.Interface.IDevice device= LookupDevice( dUID );

      if ( null != device )
      {
        devProps= device.GetPropertiesCopy();
      }

      return devProps;
    }  /* LookupDeviceProperties() */

    public Ixmebex.Communication.INavigationController LookupNavigationController()
    {
      Ixmebex.Communication.INavigationController intf= null;

      // Only navigation controller subjects yield an interface; for every other subject the result
      // is null and the cache stays empty.
      if ( ( m_UID != null ) && ( m_UID is NavControllerDeviceUID ) )
      {
        if ( null != m_INavigationController )
        {
          intf= m_INavigationController;
        }
        else
        {
          m_INavigationController = m_DeviceProvider.GetNavigationController( m_UID as DeviceUID ); // will subscribe to data
          intf= m_INavigationController;
        }
      }

      return intf;
    }   /* LookupNavigationController() */

    #endregion public access to look ups
    /// <summary>
    /// Setup property container. Must pass interfaces through to all contained property pages.
    /// </summary>
    /// <param name="iRFM"></param>
    /// <param name="iGM"></param>
    /// <param name="iFM"></param>
    /// <param name="iDP"></param>
    public void Subscribe(      Ixmebex.NReferenceFrame.IReferenceFrameManager iRFM
                              , Ixmebex.Geodesy.IGeodesyManager iGM
                              , Ixmebex.FilterMgr.IFilterManager iFM
                              , Ixmebex.DeviceManager.Interface.IDeviceProvider iDP
                              , Ixmebex.SystemManager.ISystemManagerCore iSysMan
                              , Ixmebex.Scheduler.IScheduler iSched
                              , Ixmebex.UI.UISubscriptionHub hub
                              , Ixmebex.UI.IMainUIHost iMainUIHost
                              , Ixmebex.UI.IUserTransactionLog log
                              , Ixmebex.NTracker.ITrackerCore tc
                        )
    {
      // Every interface is stored before any subscription is made, because the selection call at
      // the end already reads them.
      m_ReferenceFrameManager   = iRFM;
      m_GeodesyManager          = iGM;
      m_FilterManager           = iFM;
      m_DeviceProvider          = iDP;
      m_SystemManager           = iSysMan;
      m_Scheduler               = iSched;
      m_UISubscriptionHub       = hub;
      m_MainUIHost              = iMainUIHost;
      m_UserTransactionLog      = log;
      m_TrackerCore             = tc;

      // Container references all frames so watch for changes
      m_ReferenceFrameManager.SubscribeTo_ReferenceFrameManagerChanged(       new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( ReferenceFrameManagerChangedHandler ), 0 );
      // The manager subscription and the hub subscriptions here last for the container's lifetime.
      // UnSubscribe removes them; UpdatePropertyViewToReflect leaves them in place.
      m_UISubscriptionHub.SubscribeTo_EventManagerEvents(                     new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( EventsManagerEventHandler           ) );
      m_UISubscriptionHub.SubscribeTo_SchedulerConfigChanged(                 new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( SchedulerConfigChangedHandler       ), 0 );
      m_UISubscriptionHub.SubscribeTo_PositioningTreeUpdate(                  new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( PositioningTreeChangesHandler       ) );
      // Selection changes reach FrameOfReferenceSelectionChanged directly; that method does not
      // marshal to the UI thread.
      m_MainUIHost.SubscribeTo_FrameOfReferenceSelectionChanged(              new Ixmebex.UI.FrameOfReferenceSelectionChangedDelegate( FrameOfReferenceSelectionChanged ) );

      // Brings the container in line with the frame the host already has selected. This creates
      // the position-changed subscription even before any page exists.
      FrameOfReferenceSelectionChanged( m_MainUIHost.TextCurrentlySubscribedToFrameOfReference );
    }   /* Subscribe() */


    /// <summary>
    /// Un-hook property container. Must pass through to all contained property pages.
    /// </summary>
    public override void UnSubscribe()
    {
      // Pages and per-subject subscriptions are removed first, while the manager interfaces they
      // rely on are still set.
      UnSubscribeToObject();
      RemoveAllProperties();

      m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameManagerChanged(     new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( ReferenceFrameManagerChangedHandler  ) );
      m_UISubscriptionHub.UnSubscribeTo_EventManagerEvents(                   new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( EventsManagerEventHandler           ) );
      m_UISubscriptionHub.UnSubscribeTo_PositioningTreeUpdate(                new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( PositioningTreeChangesHandler       ) );

      // The position-changed subscription exists only after a frame of reference has been
      // selected.
      if ( m_CurrentFrameOfReference != null )
      {
        m_UISubscriptionHub.UnSubscribeTo_AnyReferenceFramePositionChanged(   new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( ReferenceFramePositionChangedHandler ), m_CurrentFrameOfReference );
      }
      m_UISubscriptionHub.UnSubscribeTo_SchedulerConfigChanged(               new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( SchedulerConfigChangedHandler       ) );
      m_MainUIHost.UnSubscribeTo_FrameOfReferenceSelectionChanged(            new Ixmebex.UI.FrameOfReferenceSelectionChangedDelegate( FrameOfReferenceSelectionChanged ) );

      // Base teardown runs last, after every subscription made by this class has been removed.
      base.UnSubscribe();
    }   /* UnSubscribe() */


    /// <summary>
    /// Get a collection of frames of reference from the contained Property page
    /// </summary>
    /// <returns></returns>
    private List<ReferenceFrameUID> GetReferenceFrames()
    {
      // The list comes from the first tab whose first child is a PropertyBase; the loop then stops
      // whether or not that page has a list. Examples: a page with the list {device, transceiver}
      // yields both UIDs; a page with a null list yields the fallback m_UID; no tabs at all yields
      // an empty list.
      List<ReferenceFrameUID>   listOfRefFrames= new List<ReferenceFrameUID>();

      if ( m_PropertyTabControl.Controls != null )
      {
        if ( m_PropertyTabControl.Controls.Count > 0 )
        {
          foreach ( Control control in m_PropertyTabControl.Controls )
          {
            if ( control != null )
            {
              if ( control.Controls != null )
              {
                if ( control.Controls.Count > 0 )
                {
                  PropertyBase propertyBase = control.Controls[0] as PropertyBase;

                  if ( propertyBase != null )
                  {
                    if ( propertyBase.ReferenceFrameUIDList == null )
                    {
                      break;
                    }

                    listOfRefFrames.AddRange( propertyBase.ReferenceFrameUIDList );
                    break;
                  }
                }
              }
            }
          }

          // The fallback applies only when at least one tab exists.
          if ( listOfRefFrames.Count == 0 )
          {
            listOfRefFrames.Add( m_UID );
          }
        }
      }

      return listOfRefFrames;
    }   /* GetReferenceFrames() */
    /// <summary>
    /// Hook into UID relevant events
    /// </summary>
    protected void SubscribeToMainDeviceAndReferenceFrameEvents()
    {
      // One subscription pass per UID. For a paired page this subscribes to both the device and
      // its transceiver.
      List<ReferenceFrameUID> refFrames= GetReferenceFrames();

      foreach ( ReferenceFrameUID uid in refFrames )
      {
        SubscribeToMainDeviceAndReferenceFrameEvents( uid );
      }
    }   /* SubscribeToMainDeviceAndReferenceFrameEvents() */

    private void SubscribeToMainDeviceAndReferenceFrameEvents( ReferenceFrameUID rfUID )
    {
      if ( rfUID is Ixmebex.UID.DeviceUID )
      {
        // Uses the uncached lookup, so a paired transceiver is found without replacing the
        // subject's cached device.
        Ixmebex.DeviceManager.Interface.IDevice maintDevice = LookupDevice( rfUID as DeviceUID );

        if ( maintDevice != null )
        {
          m_UISubscriptionHub.SubscribeTo_DevicePropertyChanged( maintDevice,         new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( DevicePropertyChangedHandler      ), 0, true );
          m_UISubscriptionHub.SubscribeTo_DeviceInstanceReady(   maintDevice,         new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( DeviceInstanceReadyHandler        ), 0, true );

          // Devices that also expose the ITOD interface get trigger and time-string subscriptions
          // in addition to the property subscriptions.
          Ixmebex.DeviceManager.TODInterface.ITOD tod= maintDevice as Ixmebex.DeviceManager.TODInterface.ITOD;

          if ( tod != null )
          {
            m_UISubscriptionHub.SubscribeTo_TriggerIn(   tod, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( TriggerInHandler ), 0 );
            m_UISubscriptionHub.SubscribeTo_TimeString(   tod, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( TimeStringHandler ), 0 );
          }
        }

        // The controller lookup uses the subject, not rfUID. The same controller is subscribed on
        // each pass for every DeviceUID in the list.
        Ixmebex.Communication.INavigationController navController = LookupNavigationController();

        if ( navController != null )
        {
          m_UISubscriptionHub.SubscribeTo_NavControllerPropertyChanged( navController, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( NavControllerPropertyChangedChangedHandler ), 0 );
        }
      }

      // This lookup replaces the cached frame with the frame for rfUID, as described on
      // m_IReferenceFrame.
      Ixmebex.NReferenceFrame.IReferenceFrame rf= LookupReferenceFrame( rfUID );

      if ( rf != null )
      {
        m_UISubscriptionHub.SubscribeTo_ReferenceFrameChanged(       rf, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( ReferenceFrameChangedHandler ),       0 );
        m_UISubscriptionHub.SubscribeTo_ReferenceFrameParentChanged( rf, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( ReferenceFrameParentChangedHandler ), 0 );
      }
    }   /* SubscribeToMainDeviceAndReferenceFrameEvents() */
    /// <summary>
    /// Hook into observations relevant to contained device
    /// </summary>

    private void SubScribeToObject( ReferenceFrameUID rfUID )
    {
      // Only DeviceUID entries have observations. Frame-only UIDs are passed over here.
      if ( ( rfUID != null ) && ( rfUID is Ixmebex.UID.DeviceUID ) )
      {
        Ixmebex.DeviceManager.Interface.IDevice device = LookupDevice( rfUID as DeviceUID );

        if ( device != null )
        {
          // Re-throttle data to 10Hz
          m_UISubscriptionHub.SubscribeTo_DeviceObservations( device,   new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( DeviceObservationsHandler ), 100 );
        }
      }
    }   /* SubScribeToObject() */

    /// <summary>
    /// Called directly after a rebuild, or later from DeviceInstanceReadyHandler once a device that
    /// was not fully created reports it is ready.
    /// </summary>
    public void SubscribeToObject()
    {
      List<ReferenceFrameUID> refFrames= GetReferenceFrames();

      foreach ( ReferenceFrameUID uid in refFrames )
      {
        SubScribeToObject( uid );
      }

      foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
      {
        if ( navTabPage.Controls.Count > 0 )
        {
          PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

          if ( propertyBase != null )
          {
             // Each page subscribes its own data only after the container's observation
             // subscription is in place.
             propertyBase.Subscribe();
          }
        }
      }
    }   /* SubscribeToObject() */
    /// <summary>
    /// Unhook into observations relevant to contained device
    /// </summary>
    private void UnSubscribeToObject( ReferenceFrameUID rfUID )
    {
      // Undoes both SubScribeToObject and SubscribeToMainDeviceAndReferenceFrameEvents for one
      // UID. Any exception is swallowed so teardown of the remaining UIDs continues.
      try
      {
        if ( rfUID != null )
        {
          if ( rfUID is Ixmebex.UID.DeviceUID )
          {
            Ixmebex.DeviceManager.Interface.IDevice device = LookupDevice( rfUID as DeviceUID );

            if ( device != null )
            {
              m_UISubscriptionHub.UnSubscribeTo_DeviceObservations( device,                 new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( DeviceObservationsHandler         ) );
              m_UISubscriptionHub.UnSubscribeTo_DevicePropertyChanged( device,              new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( DevicePropertyChangedHandler      ) );
              m_UISubscriptionHub.UnSubscribeTo_DeviceInstanceReady( device,                new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( DeviceInstanceReadyHandler        ) );

              Ixmebex.DeviceManager.TODInterface.ITOD tod= device as Ixmebex.DeviceManager.TODInterface.ITOD;

              if ( tod != null )
              {
                m_UISubscriptionHub.UnSubscribeTo_TriggerIn(   tod, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( TriggerInHandler ) );
                m_UISubscriptionHub.UnSubscribeTo_TimeString(   tod, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( TimeStringHandler ) );
              }
            }
          }

          Ixmebex.Communication.INavigationController navController = LookupNavigationController();

          if ( navController != null )
          {
            m_UISubscriptionHub.UnSubscribeTo_NavControllerPropertyChanged( navController, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( NavControllerPropertyChangedChangedHandler ) );
          }

          Ixmebex.NReferenceFrame.IReferenceFrame rf = LookupReferenceFrame( rfUID );

          if ( rf != null )
          {
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameChanged(        rf, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( ReferenceFrameChangedHandler       ) );
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameParentChanged(  rf, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( ReferenceFrameParentChangedHandler ) );
          }
        }
      }
      catch ( Exception )
      {
      }
    }   /* UnSubscribeToObject() */

    /// <summary>
    /// Mirrors SubscribeToObject: hub subscriptions are removed per UID, then each page's
    /// UnSubscribe runs.
    /// </summary>
    private void UnSubscribeToObject()
    {
      // Gather collection of frames of reference

      List<ReferenceFrameUID> refFrames= GetReferenceFrames();

      foreach ( ReferenceFrameUID uid in refFrames )
      {
        UnSubscribeToObject( uid );
      }

      foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
      {
        if ( navTabPage.Controls.Count > 0 )
        {
          PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

          if ( propertyBase != null )
          {
             propertyBase.UnSubscribe();
          }
        }
      }

    }   /* UnSubscribeToObject() */
    /// <summary>
    /// Delegate handler for all properties' undo button click events
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void m_UndoButton_Click( object sender, EventArgs e )
    {
      // Every page is reverted to its last unmodified values, both unit-aware controls and combo
      // controls.
      foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
      {
        if ( navTabPage.Controls.Count > 0 )
        {
          PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

          if ( propertyBase != null )
          {
            Ixmebex.UIControls.Helpers.UndoModifictation_ForChildren( propertyBase.Controls );
            Ixmebex.UI.Helpers.UACHelper.UndoModifictation_ProteusCombo( propertyBase.Controls );
          }
        }
      }

      // Both buttons are disabled here directly, because nothing is changed any more after the
      // revert.
      m_ApplyButton.Enabled = false;
      m_UndoButton.Enabled  = false;
    }   /* m_UndoButton_Click() */
    /// <summary>
    /// Delegate handler for all properties' apply button click events
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void m_ApplyButton_Click( object sender, EventArgs e )
    {
      // Sequence: validate every page, then apply page by page while checking the UI lock, then
      // push device properties and save the job, and finally replay the events queued during the
      // apply.
      try
      {
        // Set before any page is touched. Change events caused by the pages' own applies are then
        // queued instead of redrawing pages mid-apply.
        m_bSuppressEventHandlersOnApply = true;

        // The lock state is read once, so every page in this apply sees the same value.
        bool            bUILocked       = Ixmebex.SystemManager.UILockState.IsUILocked();
        string          errorMessage    = string.Empty;

        foreach ( NavTabPage tabPage in m_PropertyTabControl.Controls )
        {
          if ( tabPage.Controls.Count > 0 )
          {
            // Validation messages from all pages are joined, one per line. A single message blocks
            // the whole apply, and no page is applied.
            string w= ( tabPage.Controls[0] as PropertyBase ).TestForInvalidSettings();

            if ( !string.IsNullOrEmpty( w ) )
            {
              errorMessage += w + "\n";
            }
          }
        }

        if ( !string.IsNullOrEmpty( errorMessage ) )
        {
          // Only the validation messages are shown; the pages keep their edits so the operator can
          // correct them.
          MessageForm.ShowDialog( errorMessage, MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
        }
        else
        {
          Ixmebex.NReferenceFrame.IReferenceFrame referenceFrame= LookupReferenceFrame();

          m_UserTransactionLog.LogUserTransaction( "System Editor: Apply", referenceFrame.GetName() );

          // Despite its name, this flag turns true when a page's ApplyChangedUISettings returns
          // false. Once true, the remaining pages are skipped, the device push and job save below
          // do not run, and the buttons stay enabled. While every page returns true it stays
          // false.
          bool bSuccessful           = false;

          // Ensures the lock message is shown only once, even when several pages are blocked by
          // the lock.
          bool bAllowedToApplyChanges= true;

          // Apply all pages regardless of whether or not to allow overlay of configuration of other FOR

          foreach ( NavTabPage tabPage in m_PropertyTabControl.Controls )
          {
            if ( tabPage.Controls.Count > 0 )
            {
              if ( bSuccessful == false )
              {
                PropertyBase pb = ( tabPage.Controls[0] as PropertyBase );

                if ( pb != null)
                {
                  // Pages not marked CanApplyRegardlessOfUILock are reverted while the UI is
                  // locked. Pages that are marked still apply.
                  if ( bUILocked && !pb.CanApplyRegardlessOfUILock )
                  {
                    if ( bAllowedToApplyChanges )
                    {
                      MessageForm.ShowDialog( Ixmebex.SystemManager.UILockState.GetLockMessage(), MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
                      bAllowedToApplyChanges= false;
                    }
                    Ixmebex.UIControls.Helpers.UndoModifictation_ForChildren( pb.Controls );
                    Ixmebex.UI.Helpers.UACHelper.UndoModifictation_ProteusCombo( pb.Controls );
                    continue;
                  }
                  else
                  {
                    bSuccessful = !pb.ApplyChangedUISettings( false );
                    if ( bSuccessful == false )
                    {
                      // Modified markers are cleared only on pages that applied. A later Undo
                      // therefore does not revert values that were already applied.
                      Ixmebex.UIControls.Helpers.ClearUserModified( pb.Controls );
                      Ixmebex.UI.Helpers.UACHelper.ClearProteusComboUserModified( pb.Controls );
                    }
                  }
                }
              }
            }
          }

          if ( bSuccessful == false )
          {
            // Pushes the accumulated device properties through the property controller, then
            // starts the asynchronous job save.
            PropertyBase.ApplyDeviceProperties( m_DeviceProvider.GetPropertyController() );
            m_SystemManager.GetJobFileManager().SaveJobAsync();

            m_ApplyButton.Enabled = false;
            m_UndoButton.Enabled  = false;
          }
        }

        // Cleared before the replay; otherwise each replayed event would be queued again instead
        // of handled.
        m_bSuppressEventHandlersOnApply = false;

        ProcessAllEventsCaughtOnApply();
      }
      catch ( Exception ex )
      {
        Ixmebex.Helpers.WindowsEvent.Log( ex );
        m_bSuppressEventHandlersOnApply = false;
        ProcessAllEventsCaughtOnApply();
      }
    }   /* m_ApplyButton_Click() */

    /// <summary>
    /// Replays each queued event in arrival order by calling its handler with a one-item list and a
    /// null sender. Entries that match none of the types below are skipped, and the whole list is
    /// cleared afterwards.
    /// </summary>
    private void ProcessAllEventsCaughtOnApply()
    {
      try
      {
        if ( m_ListOfEvents.Count != 0 )
        {
          foreach ( EventArgs ea in m_ListOfEvents )
          {
            List<EventArgs> eaList= new List<EventArgs>();
            eaList.Add( ea );

            if ( ea is Ixmebex.DeviceManager.Interface.DevicePropertyUpdateEventArgs )
            {
              DevicePropertyChangedHandler( null, eaList );
            }
            else if ( ea is Ixmebex.NReferenceFrame.ReferenceFrameChangedEventArgs )
            {
              ReferenceFrameChangedHandler( null, eaList );
            }
            else if ( ea is Ixmebex.NReferenceFrame.ReferenceFrameParentChangedEventArgs )
            {
              ReferenceFrameParentChangedHandler( null, eaList );
            }
            else if ( ea is Ixmebex.Communication.NavControllerPropertyUpdateEventArgs )
            {
              NavControllerPropertyChangedChangedHandler( null, eaList );
            }
            else if ( ea is Ixmebex.DeviceManager.TODInterface.TriggerInEventArgs )
            {
              TriggerInHandler( null, eaList );
            }
            else if ( ea is Ixmebex.DeviceManager.TODInterface.TODTimeStringEventArgs )
            {
              TimeStringHandler( null, eaList );
            }
            else if ( ea is Ixmebex.DeviceManager.Interface.DeviceObservationEventArgs )
            {
              DeviceObservationsHandler( null, eaList );
            }
            else if ( ea is Ixmebex.DeviceManager.Interface.DeviceInstanceReadyEventArgs )
            {
              DeviceInstanceReadyHandler( null, eaList );
            }
            else if ( ea is Ixmebex.Filters.ReferenceFramePositionChangedEventArgs )
            {
              ReferenceFramePositionChangedHandler( null, eaList );
            }
            else if ( ea is Ixmebex.Filters.PositioningTreeChangedEventArgs )
            {
              PositioningTreeChangesHandler( null, eaList );
            }
            else if ( ea is Ixmebex.Scheduler.SchedulerConfigChangedEventArgs )
            {
              SchedulerConfigChangedHandler( null, eaList );
            }
            else if ( ea is Ixmebex.NReferenceFrame.ReferenceFrameManagerChangedEventArgs )
            {
              ReferenceFrameManagerChangedHandler( null, eaList );
            }
          }
          // The list is cleared only after every entry has been dispatched. Events queued during
          // the replay itself would be added to this same list.
          m_ListOfEvents.Clear();
        }
      }
      catch ( Exception ex )
      {
        Ixmebex.Helpers.WindowsEvent.Log( ex );
      }
    }   /* ProcessAllEventsCaughtOnApply() */

    /// <summary>
    /// Delegate handler for all properties' set all button click events
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void m_SetAllButton_Click( object sender, EventArgs e )
    {
      // Uses the cached subject device. The checks below decide whether Reset is sent to it or to
      // a paired transceiver.
      Ixmebex.DeviceManager.Interface.IDevice device= LookupDevice();

      // check if device is busy for INS and transceivers (button disabled for other devices)
      if ( false != device.InBlockingTransaction() )
      {
        // cannot reapply RCD or PAN or System Status display settings
        if ( ( m_UID is TransceiverDeviceUID ) || ( m_UID is INSDeviceUID ) )
        {
          // Reached only when the device reports a blocking transaction. Transceiver and INS
          // subjects stop here with the busy message; other subjects continue.
          ShowUserInteractionPreventedMessage();
          return;
        }
      }

      // A locked UI blocks Set All completely. Unlike Apply, there is no per-page exception to the
      // lock.
      if ( Ixmebex.SystemManager.UILockState.IsUILocked() )
      {
        MessageForm.ShowDialog( Ixmebex.SystemManager.UILockState.GetLockMessage(), MessageBoxButtons.OK, false, FormStartPosition.CenterScreen );
        return;
      }

      // INS and AHRS subjects forward Reset to their paired transceiver, found through the first
      // page's UIDs.
      if ( ( m_UID is INSDeviceUID ) || ( m_UID is ScoutAHRSDeviceUID ) )
      {
        PropertyBase propBase = null;

        foreach ( NavTabPage page in m_PropertyTabControl.Controls )
        {
          if ( page.Controls.Count > 0 )
          {
            propBase = page.Controls[0] as PropertyBase;
            break;
          }
        }

        if ( propBase != null )
        {
          // Asks the first page for its transceiver UID. A page without one gives a null UID, and
          // the lookup then gives a null device.
          DeviceUID transceiverUID = propBase.GetUIDFromType( typeof( Ixmebex.UID.TransceiverDeviceUID ) ) as DeviceUID;
          device = LookupDevice( transceiverUID );
        }
      }

      if ( device != null )
      {
        // Reset returns a properties object. It is sent to the property controller as a one-item
        // list.
        Ixmebex.DeviceManager.Interface.DeviceProperties deviceProperties = device.Reset();
        m_DeviceProvider.GetPropertyController().UpdateDeviceProperties<Ixmebex.DeviceManager.Interface.DeviceProperties>( new List<Ixmebex.DeviceManager.Interface.DeviceProperties>( new Ixmebex.DeviceManager.Interface.DeviceProperties[] { deviceProperties } ) );

        Ixmebex.NReferenceFrame.IReferenceFrame referenceFrame= LookupReferenceFrame();
        m_UserTransactionLog.LogUserTransaction( "System Editor: Reset", referenceFrame.GetName() );
      }
    }   /* m_SetAllButton_Click() */

    /// <summary>
    /// Reacts only to user changes and high-level settings; other change types leave the buttons as
    /// they are.
    /// </summary>
    private void ProteusComboChangeHandler( object sender, Ixmebex.UI.Interfaces.UACChangeEventArgs2 uacChangeEventArgs2 )
    {
      Ixmebex.UI.Interfaces.ChangeType2 changed = uacChangeEventArgs2.ChangeType;
      if ( (changed == Ixmebex.UI.Interfaces.ChangeType2.NewValue) || (changed == Ixmebex.UI.Interfaces.ChangeType2.HighLevelSetting) )
      {
        bool bAtLeastOneChanged = false;

        foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
        {
          if ( navTabPage.Controls.Count > 0 )
          {
            PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

            if ( propertyBase != null )
            {
              // Scans every page, not just the one that raised the event, so one edited combo on
              // any tab keeps Apply and Undo enabled.
              bool bAtLeastOneChangedInTab = Ixmebex.UI.Helpers.UACHelper.HasAtLeastOneProteusComboChanged( propertyBase.Controls );

              bAtLeastOneChanged |= bAtLeastOneChangedInTab;
            }
          }
        }

        // Apply and Undo are recomputed from combo controls only. Set All is enabled on any such
        // change, even when it is hidden.
        m_ApplyButton.Enabled  = bAtLeastOneChanged;
        m_UndoButton.Enabled   = bAtLeastOneChanged;
        m_SetAllButton.Enabled = true;
      }
    }   /* ProteusComboChangeHandler() */

    /// <summary>
    /// Same rule as the combo handler, applied to unit-aware controls across all pages.
    /// </summary>
    public void UnitAwareControlChangeEventHandler( object sender, Ixmebex.UIControls.UnitAwareControlChangeEventArgs args )
    {
      Ixmebex.UIControls.ChangeType changed = args.ChangeType;
      if ( ( changed == Ixmebex.UIControls.ChangeType.UserChange ) || ( changed == Ixmebex.UIControls.ChangeType.HighLevelSetting ) )
      {
        bool bAtLeastOneChanged = false;

        foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
        {
          if ( navTabPage.Controls.Count > 0 )
          {
            PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

            if ( propertyBase != null )
            {
              bool bAtLeastOneChangedInTab= Ixmebex.UIControls.Helpers.HasAtLeastOneUnitAwareControlChanged( propertyBase.Controls );

              bAtLeastOneChanged |= bAtLeastOneChangedInTab;
            }
          }
        }

        m_ApplyButton.Enabled = bAtLeastOneChanged;
        m_UndoButton.Enabled  = bAtLeastOneChanged;
        m_SetAllButton.Enabled= true;
      }
    }   /* UnitAwareControlChangeEventHandler() */

    #region event handlers

    /// <summary>
    /// Every live event handler follows the same pattern: off the UI thread it queues itself with
    /// the same arguments through BeginInvoke; on the UI thread it either passes each event to the
    /// pages or, during Apply, stores it for replay.
    /// </summary>
    public void ReferenceFrameChangedHandler( object sender, IList<System.EventArgs> eaList )
    {
      try
      {
        if ( Ixmebex.Helpers.FormHelper.InvokeRequired( this ) )
        {
          Ixmebex.Helpers.FormHelper.BeginInvoke( this, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( ReferenceFrameChangedHandler ), new object[] { sender, eaList } );
        }
        else
        {
          foreach ( EventArgs ea in eaList )
          {
            if ( m_bSuppressEventHandlersOnApply == false )
            {
              Ixmebex.NReferenceFrame.ReferenceFrameChangedEventArgs rea = ea as Ixmebex.NReferenceFrame.ReferenceFrameChangedEventArgs;

              List<ReferenceFrameUID> refFrames= GetReferenceFrames();

              if ( ( m_UID != null ) && ( rea != null ) )
              {
                // Only events for a UID on the first page's list reach the pages. With the list
                // {device, transceiver}, a change to the transceiver frame also updates the pages.
                if ( refFrames.Contains( rea.UID ) )
                {
                  foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
                  {
                    if ( navTabPage.Controls.Count > 0 )
                    {
                      PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

                      propertyBase.UpdateUIAfterReferenceFrameChanged( rea );
                    }
                  }
                  // Set All is re-evaluated because a frame change may toggle the Cloak flag it
                  // depends on.
                  ShowHideSetAllButton();
                }
              }
            }
            else
            {
              // Queued as the typed event so ProcessAllEventsCaughtOnApply can route it back to
              // this handler.
              m_ListOfEvents.Add( ea as Ixmebex.NReferenceFrame.ReferenceFrameChangedEventArgs );
            }
          }
        }
      }
      catch ( Exception ex )
      {
        Ixmebex.Helpers.WindowsEvent.Log( ex );
      }
    }   /* ReferenceFrameChangedHandler() */

    public void ReferenceFrameParentChangedHandler( object sender, IList<System.EventArgs> eaList )
    {
      try
      {
        if ( Ixmebex.Helpers.FormHelper.InvokeRequired( this ) )
        {
          Ixmebex.Helpers.FormHelper.BeginInvoke( this, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( ReferenceFrameParentChangedHandler ), new object[] { sender, eaList } );
        }
        else
        {
          foreach ( EventArgs ea in eaList )
          {
            if ( m_bSuppressEventHandlersOnApply == false )
            {
              Ixmebex.NReferenceFrame.ReferenceFrameParentChangedEventArgs rfpca = ea as Ixmebex.NReferenceFrame.ReferenceFrameParentChangedEventArgs;

              if ( ( m_UID != null ) && ( rfpca != null ) )
              {
                // Only a re-parenting of the subject itself is passed on, not of any other UID on
                // the page list.
                if ( rfpca.ChildUID == m_UID )
                {
                  foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
                  {
                    if ( navTabPage.Controls.Count > 0 )
                    {
                      PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

                      propertyBase.UpdateUIAfterReferenceFrameParentChanged( rfpca );
                    }
                  }
                }
              }
            }
            else
            {
              m_ListOfEvents.Add( ea as Ixmebex.NReferenceFrame.ReferenceFrameParentChangedEventArgs );
            }
          }
        }
      }
      catch ( Exception ex )
      {
        Ixmebex.Helpers.WindowsEvent.Log( ex );
      }
    }   /* ReferenceFrameParentChangedHandler() */

    public void NavControllerPropertyChangedChangedHandler( object sender, IList<System.EventArgs> eaList )
    {
      try
      {
        if ( Ixmebex.Helpers.FormHelper.InvokeRequired( this ) )
        {
          Ixmebex.Helpers.FormHelper.BeginInvoke( this, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( NavControllerPropertyChangedChangedHandler ), new object[] { sender, eaList } );
        }
        else
        {
          foreach ( EventArgs ea in eaList )
          {
            if ( m_bSuppressEventHandlersOnApply == false )
            {
              Ixmebex.Communication.NavControllerPropertyUpdateEventArgs npuea = ea as Ixmebex.Communication.NavControllerPropertyUpdateEventArgs;

              if ( ( m_UID != null ) && ( npuea != null ) )
              {
                // For a subject that is not a device, the cast gives null, so only an event whose
                // UID is null would match.
                if ( npuea.UpdatedDeviceUID == m_UID as DeviceUID )
                {
                  foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
                  {
                    if ( navTabPage.Controls.Count > 0 )
                    {
                      PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

                      propertyBase.UpdateUIAfterNavControllerPropertyChanged( npuea );
                    }
                  }
                }
              }
            }
            else
            {
              m_ListOfEvents.Add( ea as Ixmebex.Communication.NavControllerPropertyUpdateEventArgs );
            }
          }
        }
      }
      catch ( Exception ex )
      {
        Ixmebex.Helpers.WindowsEvent.Log( ex );
      }
    }   /* NavControllerPropertyChangedChangedHandler() */

    public void TriggerInHandler( object sender, IList<System.EventArgs> eaList )
    {
      try
      {
        if ( Ixmebex.Helpers.FormHelper.InvokeRequired( this ) )
        {
          Ixmebex.Helpers.FormHelper.BeginInvoke( this, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( TriggerInHandler ), new object[] { sender, eaList } );
        }
        else
        {
          foreach ( EventArgs ea in eaList )
          {
            if ( m_bSuppressEventHandlersOnApply == false )
            {
              Ixmebex.DeviceManager.TODInterface.TriggerInEventArgs tiea = ea as Ixmebex.DeviceManager.TODInterface.TriggerInEventArgs;

              if ( ( m_UID != null ) && ( tiea != null ) )
              {
                // Trigger events pass only for the subject device. The TOD subscription was made
                // for each device on the list, but events for other UIDs stop here.
                if ( tiea.UID == m_UID as DeviceUID )
                {
                  foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
                  {
                    if ( navTabPage.Controls.Count > 0 )
                    {
                      PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

                      propertyBase.UpdateUIAfterTODTriggerIn( tiea );
                    }
                  }
                }
              }
            }
            else
            {
              m_ListOfEvents.Add( ea as Ixmebex.DeviceManager.TODInterface.TriggerInEventArgs );
            }
          }
        }
      }
      catch ( Exception ex )
      {
        Ixmebex.Helpers.WindowsEvent.Log( ex );
      }
    }   /* TriggerInHandler() */

    public void TimeStringHandler( object sender, IList<System.EventArgs> eaList )
    {
      try
      {
        if ( Ixmebex.Helpers.FormHelper.InvokeRequired( this ) )
        {
          Ixmebex.Helpers.FormHelper.BeginInvoke( this, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( TimeStringHandler ), new object[] { sender, eaList } );
        }
        else
        {
          foreach ( EventArgs ea in eaList )
          {
            if ( m_bSuppressEventHandlersOnApply == false )
            {
              Ixmebex.DeviceManager.TODInterface.TODTimeStringEventArgs tsea = ea as Ixmebex.DeviceManager.TODInterface.TODTimeStringEventArgs;

              if ( ( m_UID != null ) && ( tsea != null ) )
              {
                // Same subject-only filter as the trigger handler.
                if ( tsea.UID == m_UID as DeviceUID )
                {
                  foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
                  {
                    if ( navTabPage.Controls.Count > 0 )
                    {
                      PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

                      propertyBase.UpdateUIAfterTODTimeString( tsea );
                    }
                  }
                }
              }
            }
            else
            {
              m_ListOfEvents.Add( ea as Ixmebex.DeviceManager.TODInterface.TODTimeStringEventArgs );
            }
          }
        }
      }
      catch ( Exception ex )
      {
        Ixmebex.Helpers.WindowsEvent.Log( ex );
      }
    }   /* TimeStringHandler() */

    public void DeviceObservationsHandler( object sender, IList<System.EventArgs> eaList )
    {
      try
      {
        if ( Ixmebex.Helpers.FormHelper.InvokeRequired( this ) )
        {
          Ixmebex.Helpers.FormHelper.BeginInvoke( this, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( DeviceObservationsHandler ), new object[] { sender, eaList } );
        }
        else
        {
          foreach ( EventArgs ea in eaList )
          {
            if ( m_bSuppressEventHandlersOnApply == false )
            {
              Ixmebex.DeviceManager.Interface.DeviceObservationEventArgs doea = ea as Ixmebex.DeviceManager.Interface.DeviceObservationEventArgs;

              // No UID filter here: every page receives every observation the hub delivers, and
              // each page decides what applies to it.
              foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
              {
                if ( navTabPage.Controls.Count > 0 )
                {
                  PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

                  propertyBase.UpdateUIWithDeviceObservation( doea );
                }
              }
            }
            else
            {
              m_ListOfEvents.Add( ea as Ixmebex.DeviceManager.Interface.DeviceObservationEventArgs );
            }
          }
        }
      }
      catch ( Exception ex )
      {
        Ixmebex.Helpers.WindowsEvent.Log( ex );
      }
    }   /* DeviceObservationsHandler() */

    public void DevicePropertyChangedHandler( object sender, IList<System.EventArgs> eaList )
    {
      try
      {
        if ( Ixmebex.Helpers.FormHelper.InvokeRequired( this ) )
        {
          Ixmebex.Helpers.FormHelper.BeginInvoke( this, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( DevicePropertyChangedHandler ), new object[] { sender, eaList } );
        }
        else
        {
          foreach ( EventArgs ea in eaList )
          {
            if ( m_bSuppressEventHandlersOnApply == false )
            {
              Ixmebex.DeviceManager.Interface.DevicePropertyUpdateEventArgs dpuea = ea as Ixmebex.DeviceManager.Interface.DevicePropertyUpdateEventArgs;

              if ( ( m_UID != null ) && ( dpuea != null ) )
              {
                // Only property changes for the subject device reach the pages. Changes to a
                // paired transceiver are filtered out here.
                if ( dpuea.UpdatedDeviceUID == m_UID as DeviceUID )
                {
                  foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
                  {
                    if ( navTabPage.Controls.Count > 0 )
                    {
                      PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

                      propertyBase.UpdateUIAfterDevicePropertyChanged( dpuea );
                    }
                  }
                }
              }
            }
            else
            {
              m_ListOfEvents.Add( ea as Ixmebex.DeviceManager.Interface.DevicePropertyUpdateEventArgs );
            }
          }
        }
      }
      catch ( Exception ex )
      {
        Ixmebex.Helpers.WindowsEvent.Log( ex );
      }
    }   /* DevicePropertyChangedHandler() */

    public void DeviceInstanceReadyHandler( object sender, IList<System.EventArgs> eaList )
    {
      try
      {
        if ( Ixmebex.Helpers.FormHelper.InvokeRequired( this ) )
        {
          Ixmebex.Helpers.FormHelper.BeginInvoke( this, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( DeviceInstanceReadyHandler ), new object[] { sender, eaList } );
        }
        else
        {
          foreach ( EventArgs ea in eaList )
          {
            if ( m_bSuppressEventHandlersOnApply == false )
            {
              Ixmebex.DeviceManager.Interface.DeviceInstanceReadyEventArgs direa = ea as Ixmebex.DeviceManager.Interface.DeviceInstanceReadyEventArgs;

              if ( ( m_UID != null ) && ( direa != null ) )
              {
                if ( direa.InstanceUID == m_UID as DeviceUID )
                {
                  // The deferred observation subscription runs once, on the first instance-ready
                  // event after a rebuild.
                  if ( m_bSubscribeToDeviceAfterDeviceInstanceReady )
                  {
                    m_bSubscribeToDeviceAfterDeviceInstanceReady= false; // Don't do this any more after the first one
                    SubscribeToObject();
                  }

                  // Sets Generation on the properties object carried by the event before any page
                  // reads it.
                  direa.DeviceProperties.Generation = Ixmebex.DeviceManager.Interface.DeviceGeneration.GenerationII;

                  foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
                  {
                    if ( navTabPage.Controls.Count > 0 )
                    {
                      PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

                      propertyBase.UpdateUIAfterDeviceInstanceReady( direa );
                    }
                  }
                }
              }
            }
            else
            {
              m_ListOfEvents.Add( ea as Ixmebex.DeviceManager.Interface.DeviceInstanceReadyEventArgs );
            }
          }
        }
      }
      catch ( Exception ex )
      {
        Ixmebex.Helpers.WindowsEvent.Log( ex );
      }
    }   /* DeviceInstanceReadyHandler() */

    public void ReferenceFramePositionChangedHandler( object sender, IList<System.EventArgs> eaList )
    {
      try
      {
        if ( Ixmebex.Helpers.FormHelper.InvokeRequired( this ) )
        {
          Ixmebex.Helpers.FormHelper.BeginInvoke( this, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( ReferenceFramePositionChangedHandler ), new object[] { sender, eaList } );
        }
        else
        {
          foreach ( EventArgs ea in eaList )
          {
            if ( m_bSuppressEventHandlersOnApply == false )
            {
              Ixmebex.Filters.ReferenceFramePositionChangedEventArgs rfpca = ea as Ixmebex.Filters.ReferenceFramePositionChangedEventArgs;

              // Position changes come from the subscription for the current frame of reference,
              // and all pages receive them unfiltered.
              foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
              {
                if ( navTabPage.Controls.Count > 0 )
                {
                  PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

                  propertyBase.UpdateUIAfterReferenceFramePositionChanged( rfpca );
                }
              }
            }
            else
            {
              m_ListOfEvents.Add( ea as Ixmebex.Filters.ReferenceFramePositionChangedEventArgs );
            }
          }
        }
      }
      catch ( Exception ex )
      {
        Ixmebex.Helpers.WindowsEvent.Log( ex );
      }
    }   /* ReferenceFramePositionChangedHandler() */

    public void PositioningTreeChangesHandler( object sender, IList<System.EventArgs> eaList )
    {
      try
      {
        // Before Load, the event is handled inline on whatever thread raised it, not marshalled
        // through BeginInvoke.
        if ( Ixmebex.Helpers.FormHelper.InvokeRequired( this ) && m_bLoaded )
        {
          Ixmebex.Helpers.FormHelper.BeginInvoke( this, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( PositioningTreeChangesHandler ), new object[] { sender, eaList } );
        }
        else
        {
          foreach ( EventArgs ea in eaList )
          {
            if ( m_bSuppressEventHandlersOnApply == false )
            {
              foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
              {
                if ( navTabPage.Controls.Count > 0 )
                {
                  PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

                  propertyBase.UpdateUIAfterPositioningTreeChanged();
                }
              }
            }
            else
            {
              m_ListOfEvents.Add( ea as Ixmebex.Filters.PositioningTreeChangedEventArgs );
            }
          }
        }
      }
      catch ( Exception ex )
      {
        Ixmebex.Helpers.WindowsEvent.Log( ex );
      }
    }   /* PositioningTreeChangesHandler() */

    public void ReferenceFrameManagerChangedHandler( object sender, IList<System.EventArgs> eaList )
    {
      try
      {
        // Same Load gate as the positioning-tree handler.
        if ( Ixmebex.Helpers.FormHelper.InvokeRequired( this ) && m_bLoaded )
        {
          Ixmebex.Helpers.FormHelper.BeginInvoke( this, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( ReferenceFrameManagerChangedHandler ), new object[] { sender, eaList } );
        }
        else
        {
          foreach ( EventArgs ea in eaList )
          {
            if ( m_bSuppressEventHandlersOnApply == false )
            {
              // ProcessAllEventsCaughtOnApply routes a queued entry of this type back to this
              // handler.
              Ixmebex.NReferenceFrame.ReferenceFrameManagerChangedEventArgs rfcma = ea as Ixmebex.NReferenceFrame.ReferenceFrameManagerChangedEventArgs;

              foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
              {
                if ( navTabPage.Controls.Count > 0 )
                {
                  PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

                  propertyBase.UpdateUIAfterReferenceFrameManagerChanged( rfcma );
                }
              }
            }
            else
            {
              m_ListOfEvents.Add( ea as Ixmebex.NReferenceFrame.ReferenceFrameManagerChangedEventArgs );
            }
          }
        }
      }
      catch ( Exception ex )
      {
        Ixmebex.Helpers.WindowsEvent.Log( ex );
      }
    }   /* ReferenceFrameManagerChangedHandler() */

    private void FrameOfReferenceSelectionChanged( Ixmebex.UID.ReferenceFrameUID uid )
    {
      // A null selection is ignored and the existing subscription stays in place.
      if ( uid != null )
      {
        if ( m_CurrentFrameOfReference != null )
        {
          // The old subscription is removed before the new one is made, so at most one frame's
          // position events reach this container.
          m_UISubscriptionHub.UnSubscribeTo_AnyReferenceFramePositionChanged( new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( ReferenceFramePositionChangedHandler ), m_CurrentFrameOfReference );
        }

        m_CurrentFrameOfReference = uid;

        m_UISubscriptionHub.SubscribeTo_AnyReferenceFramePositionChanged( new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( ReferenceFramePositionChangedHandler ), 0, uid, "PropertyContainer.ReferenceFramePositionChangedHandler" );

        foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
        {
          if ( navTabPage.Controls.Count > 0 )
          {
            PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

            // Pages refresh for the new frame, then get a position refresh with no event arguments
            // so they redraw from current data.
            propertyBase.UpdateUIAfterFrameOfReferenceChanged();

            propertyBase.UpdateUIAfterReferenceFramePositionChanged( null );
          }
        }
      }
    }   /* FrameOfReferenceSelectionChanged() */

    public void SchedulerConfigChangedHandler( object sender, IList<System.EventArgs> eaList )
    {
      try
      {
        if ( Ixmebex.Helpers.FormHelper.InvokeRequired( this ) )
        {
          Ixmebex.Helpers.FormHelper.BeginInvoke( this, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( SchedulerConfigChangedHandler ), new object[] { sender, eaList } );
        }
        else
        {
          foreach ( EventArgs ea in eaList )
          {
            if ( m_bSuppressEventHandlersOnApply == false )
            {
              Ixmebex.Scheduler.SchedulerConfigChangedEventArgs scea = ea as Ixmebex.Scheduler.SchedulerConfigChangedEventArgs;

              // Scheduler changes are passed on only while a subject is set, and pages are not
              // filtered by UID.
              if ( ( m_UID != null ) && ( scea != null ) )
              {
                foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
                {
                  if ( navTabPage.Controls.Count > 0 )
                  {
                    PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

                    propertyBase.UpdateUIAfterSchedulerConfigChanged( scea );
                  }
                }
              }
            }
            else
            {
              m_ListOfEvents.Add( ea as Ixmebex.Scheduler.SchedulerConfigChangedEventArgs );
            }
          }
        }
      }
      catch ( Exception ex )
      {
        Ixmebex.Helpers.WindowsEvent.Log( ex );
      }
    }   /* SchedulerConfigChangedHandler() */

    protected override void SettingDayTimeColorsChanged()
    {
      // Base colours are applied first, then each page recolours itself. A tab whose first child
      // is not a PropertyBase throws here.
      base.SettingDayTimeColorsChanged();

      foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
      {
        if ( navTabPage.Controls.Count > 0 )
        {
          ( navTabPage.Controls[0] as PropertyBase ).UpdateUIAfterColorsChanged();
        }
      }

    }   /* SettingDayTimeColorsChanged() */

    #endregion event handlers
    #region widget methods
    /// <summary>
    /// Add a property page to the container widget
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="propertyPageType"></param>
    /// <param name="pageName"></param>
    /// <param name="bHasRestrictions"></param>
    /// <returns></returns>
    private int AddPropertyPage( ReferenceFrameUID uid, Type propertyPageType, string pageName, bool bHasRestrictions )
    {
      NavTabPage tabPage        = new NavTabPage();
      tabPage.Text              = pageName;
      tabPage.Name              = pageName;

      // The tab joins the control before the page is created. The page is parented and linked to
      // this container through PropertyContainer before Initialize runs, so it can already reach
      // the container's lookups there.
      m_PropertyTabControl.Controls.Add( tabPage );

      PropertyBase propertyBase  = Activator.CreateInstance( propertyPageType, new object[] { bHasRestrictions } ) as PropertyBase;
      propertyBase.ReferenceFrameUIDList = new List<ReferenceFrameUID>( new ReferenceFrameUID[] { uid } );

      int nHeight               = propertyBase.Height;

      propertyBase.PropertyContainer  = this;
      propertyBase.Location           = new Point( 0, 0 );
      propertyBase.Dock               = DockStyle.Fill;

      tabPage.Controls.Add( propertyBase );

      propertyBase.Initialize( m_ReferenceFrameManager,
                               m_GeodesyManager,
                               m_FilterManager,
                               m_DeviceProvider,
                               m_Scheduler,
                               m_UISubscriptionHub,
                               m_UserTransactionLog,
                               m_MainUIHost.TimeProvider,
                               m_TrackerCore.TrackerInterface.EnvironmentalManagerInterface );

      return nHeight;
    }   /* AddPropertyPage() */

    /// <summary>
    /// The page keeps the list object it is given. Each call site builds a new list, so pages never
    /// share one.
    /// </summary>
    private int AddPropertyPage( List<ReferenceFrameUID> refFrameUIDList, Type propertyPageType, string pageName )
    {
      NavTabPage tabPage        = new NavTabPage();
      tabPage.Text              = pageName;
      tabPage.Name              = pageName;

      m_PropertyTabControl.Controls.Add( tabPage );

      // The page type needs a public parameterless constructor. The as-cast gives null for a type
      // that is not a PropertyBase.
      PropertyBase propertyBase   = Activator.CreateInstance( propertyPageType ) as PropertyBase;
      propertyBase.ReferenceFrameUIDList = refFrameUIDList;
      // The designed height is read before docking; DockStyle.Fill resizes the page to the tab
      // afterwards.
      int nHeight               = propertyBase.Height;

      propertyBase.PropertyContainer  = this;
      propertyBase.Location           = new Point( 0, 0 );
      propertyBase.Dock               = DockStyle.Fill;

      tabPage.Controls.Add( propertyBase );

      propertyBase.Initialize( m_ReferenceFrameManager,
                               m_GeodesyManager,
                               m_FilterManager,
                               m_DeviceProvider,
                               m_Scheduler,
                               m_UISubscriptionHub,
                               m_UserTransactionLog,
                               m_MainUIHost.TimeProvider,
                               m_TrackerCore.TrackerInterface.EnvironmentalManagerInterface );

      return nHeight;
    }   /* AddPropertyPage() */

    /// <summary>
    /// Wraps the single UID in a new one-item list. Otherwise it builds the page in the same way as
    /// the list overload.
    /// </summary>
    private int AddPropertyPage( ReferenceFrameUID uid, Type propertyPageType, string pageName )
    {
      NavTabPage tabPage        = new NavTabPage();
      tabPage.Text              = pageName;
      tabPage.Name              = pageName;

      m_PropertyTabControl.Controls.Add( tabPage );

      PropertyBase propertyBase   = Activator.CreateInstance( propertyPageType ) as PropertyBase;
      propertyBase.ReferenceFrameUIDList = new List<ReferenceFrameUID>( new ReferenceFrameUID[] { uid } );
      int nHeight               = propertyBase.Height;

      propertyBase.PropertyContainer  = this;
      propertyBase.Location           = new Point( 0, 0 );
      propertyBase.Dock               = DockStyle.Fill;

      tabPage.Controls.Add( propertyBase );

      propertyBase.Initialize( m_ReferenceFrameManager,
                               m_GeodesyManager,
                               m_FilterManager,
                               m_DeviceProvider,
                               m_Scheduler,
                               m_UISubscriptionHub,
                               m_UserTransactionLog,
                               m_MainUIHost.TimeProvider,
                               m_TrackerCore.TrackerInterface.EnvironmentalManagerInterface );

      return nHeight;
    }   /* AddPropertyPage() */

    /// <summary>
    /// Remove all contained property pages to allow re-creation for a new device or frame of referece
    /// </summary>
    private void RemoveAllProperties()
    {
      // Resets the buttons to their constructor state, then unhooks and disposes every page before
      // clearing the tabs. The catch swallows any failure so a rebuild can still go ahead.
      try
      {
        m_ApplyButton.Enabled  = false;
        m_UndoButton.Enabled   = false;
        m_SetAllButton.Enabled  = false;

        m_ApplyButton.Visible   = true;
        m_UndoButton.Visible    = true;
        m_SetAllButton.Visible  = false;

        foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
        {
          if ( navTabPage.Controls.Count > 0 )
          {
            PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

            if ( propertyBase != null )
            {
              // Change handlers are removed before disposal, so a disposed control does not call
              // back into the button logic.
              Ixmebex.UIControls.Helpers.UnSubscribeToUnitAwareControlChanges( propertyBase.Controls, new Ixmebex.UIControls.UnitAwareControlChangeDelegate( UnitAwareControlChangeEventHandler ) );
              Ixmebex.UI.Helpers.UACHelper.UnSubscribeToProteusComboChanges( propertyBase.Controls, new Ixmebex.UI.Interfaces.UACChangeDelegate2( ProteusComboChangeHandler ) );

              propertyBase.Dispose();
            }
          }
        }

        // Also removes the designer placeholder tabPage1 the first time this runs.
        m_PropertyTabControl.Controls.Clear();
      }
      catch ( Exception )
      {
      }
    }   /* RemoveAllProperties() */
    #endregion widget methods

    /// <summary>
    /// For each UID on the first page's list, builds synthetic events that describe the current
    /// state and sends them to every page. If any UID has no frame, the whole method returns early
    /// without updating the remaining UIDs.
    /// </summary>
    private void ForceUpdateNow()
    {
      try
      {
        List<ReferenceFrameUID> refFrames= GetReferenceFrames();

        foreach ( ReferenceFrameUID uid in refFrames )
        {
          Ixmebex.NReferenceFrame.IReferenceFrame rf= LookupReferenceFrame( uid );

          if ( rf == null )
          {
            return;
          }

          // Flags all frame fields as changed, so pages reload everything the frame holds.
          Ixmebex.NReferenceFrame.ReferenceFrameChangedEventArgs rfcChange= new Ixmebex.NReferenceFrame.ReferenceFrameChangedEventArgs( uid, Ixmebex.NReferenceFrame.ReferenceFramePropertyField.All );
          Ixmebex.DeviceManager.Interface.DeviceInstanceReadyEventArgs  dirEaChange= null;
          Ixmebex.DeviceManager.Interface.DevicePropertyUpdateEventArgs dpuEaChange= null;
          // No old parent is given, and the new parent is the subject's current parent.
          Ixmebex.NReferenceFrame.ReferenceFrameParentChangedEventArgs rfcpcEaChange= new Ixmebex.NReferenceFrame.ReferenceFrameParentChangedEventArgs( uid, null, m_ParentUID );
          // Carries the current scheduler data, flagged for the beacon and auto-cycle fields.
          Ixmebex.Scheduler.SchedulerConfigChangedEventArgs schedConfigEaChange= new Ixmebex.Scheduler.SchedulerConfigChangedEventArgs( m_Scheduler.GetIFSchedulerConfig().Data, Ixmebex.Scheduler.SchedulerConfigPropertyField.Beacon | Ixmebex.Scheduler.SchedulerConfigPropertyField.AutoCycle );
          Ixmebex.DeviceManager.Interface.DevicePropertyUpdateEventArgs tvDev= null;
          // The navigation controller event lists its id, solution mode and OSD UID fields as
          // changed.
          Ixmebex.Communication.NavControllerPropertyField compareField= Ixmebex.Communication.NavControllerPropertyField.Id | Ixmebex.Communication.NavControllerPropertyField.SolutionMode | Ixmebex.Communication.NavControllerPropertyField.OsdUid;
          Ixmebex.Communication.NavControllerPropertyUpdateEventArgs ncEaChange= null;

          // A navigation event is built only for a navigation controller UID while the controller
          // is cached; otherwise pages receive null.
          if ( ( uid is NavControllerDeviceUID ) && ( m_INavigationController != null ) )
          {
            ncEaChange= new Ixmebex.Communication.NavControllerPropertyUpdateEventArgs( uid as DeviceUID, compareField );
          }

          // Uses the subject device for every UID, including the transceiver entry of a paired
          // list.
          Ixmebex.DeviceManager.Interface.IDevice device= LookupDevice();

          if ( device != null )
          {
            Ixmebex.DeviceManager.Interface.DeviceProperties deviceProperties= device.GetPropertiesCopy();

            if ( deviceProperties != null )
            {
              // Marks every property as modified, so pages treat the copy as a complete update.
              deviceProperties.SetModifiedProperties( new Ixmebex.DeviceManager.Interface.DevicePropertyModified[] { Ixmebex.DeviceManager.Interface.DevicePropertyModified.All } );

              dirEaChange= new Ixmebex.DeviceManager.Interface.DeviceInstanceReadyEventArgs( uid as DeviceUID, deviceProperties, new HashSet<Type>() );
              dpuEaChange= new Ixmebex.DeviceManager.Interface.DevicePropertyUpdateEventArgs( uid as DeviceUID, deviceProperties);
            }
            // A second property event with no properties follows the full one. Pages receive it
            // whenever a device exists.
            tvDev= new Ixmebex.DeviceManager.Interface.DevicePropertyUpdateEventArgs( uid as DeviceUID, null );
          }

          foreach ( NavTabPage navTabPage in m_PropertyTabControl.Controls )
          {
            if ( navTabPage.Controls.Count > 0 )
            {
              PropertyBase propertyBase = navTabPage.Controls[0] as PropertyBase;

              // Call order per page: frame of reference, frame fields, device ready and
              // properties, parent, scheduler, then navigation controller.
              propertyBase.UpdateUIAfterFrameOfReferenceChanged();
              propertyBase.UpdateUIAfterReferenceFrameChanged( rfcChange );
              if ( device != null )
              {
                propertyBase.UpdateUIAfterDeviceInstanceReady( dirEaChange );
                propertyBase.UpdateUIAfterDevicePropertyChanged( dpuEaChange );
                propertyBase.UpdateUIAfterDevicePropertyChanged( tvDev );
              }
              propertyBase.UpdateUIAfterReferenceFrameParentChanged( rfcpcEaChange );
              propertyBase.UpdateUIAfterSchedulerConfigChanged( schedConfigEaChange );
              propertyBase.UpdateUIAfterNavControllerPropertyChanged( ncEaChange );
            }
          }
        }
      }
      catch ( Exception )
      {
      }
    }   /* ForceUpdateNow() */

    #region paint and colors

    private void PropertyContainer_Load(object sender, EventArgs e)
    {
      // From here on, the two Load-gated handlers marshal to the UI thread like the others.
      m_bLoaded = true;
    }   /* PropertyContainer_Load() */

    #endregion

    /// <summary>
    /// Marshals to the UI thread, then looks only at logger data whose items are events with
    /// EventID 25000 or 25001. For those it converts the associated UID value to a
    /// CommandSequenceState, falling back to Undefined if the conversion throws.
    /// </summary>
    private void EventsManagerEventHandler( object sender, IList<System.EventArgs> eaList )
    {
      try
      {
        if ( Ixmebex.Helpers.FormHelper.InvokeRequired( this ) )
        {
          Ixmebex.Helpers.FormHelper.BeginInvoke( this, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate( EventsManagerEventHandler ), new object[] { sender, eaList } );
        }
        else
        {
          foreach ( EventArgs ea in eaList )
          {
            Ixmebex.NLogger.Repository.ReceivedLoggerDataEventArgs logData = ea as Ixmebex.NLogger.Repository.ReceivedLoggerDataEventArgs;

            if ( logData != null )
            {
              foreach ( Ixmebex.Observations.ILoggerDataItem logDataLen in logData.Data )
              {
                Ixmebex.EventModel.IEvent logDataItem = logDataLen.DataItem as Ixmebex.EventModel.IEvent;

                if ( logDataItem != null )
                {
                  if ( ( logDataItem.EventID == 25000 ) || ( logDataItem.EventID == 25001 ) )
                  {
                    Ixmebex.DeviceManager.Interface.CommandSequenceState commandSequenceState = Ixmebex.DeviceManager.Interface.CommandSequenceState.Unknown;

                    if ( logDataItem.AssocUID != null )
                    {
                      try
                      {
                        commandSequenceState = ( Ixmebex.DeviceManager.Interface.CommandSequenceState )logDataItem.AssocUID.Value;
                      }
                      catch ( Exception )
                      {
                        commandSequenceState = Ixmebex.DeviceManager.Interface.CommandSequenceState.Unknown;
                      }
                    }

                    switch ( commandSequenceState )
                    {
                      case Ixmebex.DeviceManager.Interface.CommandSequenceState.Unknown:
                        break;
                      case Ixmebex.DeviceManager.Interface.CommandSequenceState.Executing:
                        break;
                      case Ixmebex.DeviceManager.Interface.CommandSequenceState.Started_WithoutCancel:
                        break;
                      case Ixmebex.DeviceManager.Interface.CommandSequenceState.Finished_OK:
                        break;
                      case Ixmebex.DeviceManager.Interface.CommandSequenceState.Finished_WithError_NoRetryRequired:
                        break;
                      case Ixmebex.DeviceManager.Interface.CommandSequenceState.RejectedMismatch:
                        break;
                      case Ixmebex.DeviceManager.Interface.CommandSequenceState.RejectedCrcError:
                        break;
                    }
                  }
                }
              }
            }
          }
        }
      }
      catch ( Exception ex )
      {
        Ixmebex.Helpers.WindowsEvent.Log( ex );
      }

    }   /* EventsManagerEventHandler() */

    private void m_CloseButton_Click( object sender, EventArgs e )
    {
      // Closes the whole form that hosts this container, not just the container.
      ParentForm.Close();
    }   /* m_CloseButton_Click() */

    public void ForceEnableApplyButton()
    {
      // Only Apply is enabled; Undo is left alone. The next change event recomputes both from the
      // controls' modified state.
      m_ApplyButton.Enabled = true;
    }   /* ForceEnableApplyButton() */
  }
}
