namespace Ixmebex.UIControls
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Xml;
  using Ixmebex.Colours;
  using Ixmebex.AlarmModel;
  using Ixmebex.FilterMgr;
  using Ixmebex.Generic.DataTypes.Primitives;
  using Ixmebex.Geodesy;

  using Ixmebex.Helpers;
  using Ixmebex.NReferenceFrame;
  using Ixmebex.Scheduler;
  using Ixmebex.SystemManager;
  using Ixmebex.UID;
  using Ixmebex.DeviceManager.Interface;
  using Ixmebex.UI;
  using Ixmebex.UIPropertyControls;
  using Ixmebex.NTracker;

  /// <summary>
  /// Provides a window for editing the system configuration data
  /// Contains a TreeView control on the left for context management
  /// and a PropertyGrid control for editing selected objects
  /// </summary>
  public class NavJobEditorForm : BaseForm
  {
    private int CompactModeWidth => 730;
    private int FullModeWidth => 1000;

    private bool m_bLoaded;

    private FlickerFreeSplitContainer m_SpatialEditorToTreePropertiesSplitContainer;
    private FlickerFreeSplitContainer m_PropertiesToTreeSplitContainer;
    private FlickerFreeSplitContainer m_StatusAreaToEditorSplitContainer;
    private FlickerFreeSplitContainer m_HorizontalLayoutSplitContainer;
    private IScheduler m_Scheduler;
    private ISystemManagerCore m_SystemManager;
    private IReferenceFrameManager m_ReferenceFrameManager;
    private IGeodesyManager m_GeodesyManager;
    private IFilterManager m_FilterManager;
    private IDeviceProvider m_DeviceProvider;
    private UISubscriptionHub m_UISubscriptionHub;
    private IMainUIHost m_MainUIHost;
    private IUserTransactionLog m_UserTransactionLog;
    private ITrackerCore m_TrackerCore;

    private ReferenceFrameUID m_SelectedObjectUID;

    private IContainer components;
    private NavTabControl m_SpatialEditorTabControl;
    private JobTreeView m_JobTree;
    private System.Windows.Forms.StatusStrip m_StatusBar;
    private PropertyContainer m_PropertyContainer;
    private RoundedTabDrawer m_RoundedTabRenderer;
    private System.Windows.Forms.Label label1;
    private StandardButton m_ToggleLayoutButton;
    private System.Windows.Forms.ToolTip m_ToolTip;

    private bool m_bMinimalConfiguration = true;

    public delegate void SelectedObjectChangedDelegate(object sender, ReferenceFrameUID uid);
    public event SelectedObjectChangedDelegate SelectedObjectChangedEvent;
    // Constructor
    public NavJobEditorForm()
    {
      InitializeComponent();

      // Set Image Lists - imagelist that has an arrow image in it
      m_SpatialEditorTabControl.ImageList = ImageProvider.GetJobImageList(ImageProvider.ImageSize.Icon24x24);

      m_JobTree.NodeSelectedEvent += m_JobTree_NodeSelectedEvent;
      SelectedObjectChangedEvent += NavJobEditorForm_SelectedObjectChangedEvent;

      // Set the toggle button image
      m_ToggleLayoutButton.Image = ImageProvider.GetToggleCompactWindowImage();

      // Make sure that when the property grid size changes, we adjust the window height accordingly 
      // (i.e. shrink too if property window shrink). Only does this when the compact version of the 
      // window is up
      m_PropertyContainer.RequestSizeChangeEvent += m_PropertyContainer_RequestSizeChangeEvent;

      // Do setup that is sensitive to a change between the day time and night time color scheme.
      SettingDayTimeColorsChanged();
    }

    // If set to non null user has selected a new object using one of the spatial editors
    // in our view and we need to update the tree control and the property view accordingly.
    private void SpatialEditor_SelectedObjectChangedHandler(object sender, ReferenceFrameUID uid)
    {
      if (uid != null)
        SelectedObjectUID = uid;
    }

    // New object has been selected do the following to keep things in sync
    private void NavJobEditorForm_SelectedObjectChangedEvent(object sender, ReferenceFrameUID uid)
    {
      //
      // Perform some complicated heuristics to see if we need to change
      // the active tab in our Spatial Editor view
      //
      try
      {
        if (uid != null)
        {
          var rf = m_ReferenceFrameManager.GetReferenceFrame(uid);
          if (rf != null)
          {
            var parentUID = rf.GetParentUID();

            if (parentUID != null)
            {
              if (rf.GetParentUID() is VehicleReferenceFrameUID)
              {
                var tabPage = this.GetTabPageForUID(parentUID);
                if (tabPage != null)
                  m_SpatialEditorTabControl.SelectedTab = tabPage;
              }
              else if (rf.GetParentUID() is ArrayReferenceFrameUID)
              {
                var tabPage = this.GetTabPageForUID(m_JobTree.ArraysReferenceFrameUID);
                if (tabPage != null)
                  m_SpatialEditorTabControl.SelectedTab = tabPage;
              }
              else if (rf.GetParentUID() is BeaconGroupReferenceFrameUID)
              {
                var tabPage = this.GetTabPageForUID(m_JobTree.ArraysReferenceFrameUID);
                if (tabPage != null)
                  m_SpatialEditorTabControl.SelectedTab = tabPage;
              }
            }
            else // parentUID == null
            {
              if (uid is VehicleReferenceFrameUID)
              {
                var tabPage = this.GetTabPageForUID(uid);
                if (tabPage != null)
                  m_SpatialEditorTabControl.SelectedTab = tabPage;
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }


      try
      {
        m_JobTree.SetSelectedNode(uid);
        m_PropertyContainer.UpdatePropertyViewToReflect(uid);

        UpdateSelectedObjectInAllSpatialEditors(uid);
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    bool IsLastSurfaceVessel(ReferenceFrameUID surfaceVesselUID)
    {
      List<ReferenceFrameUID> rfUIDs = m_ReferenceFrameManager.GetAllReferenceFrames();
      int surfaceVesselCount = 0;
      foreach (ReferenceFrameUID rfUID in rfUIDs)
      {
        if (rfUID is SurfaceVesselReferenceFrameUID)
          surfaceVesselCount++;
      }

      if (surfaceVesselUID is SurfaceVesselReferenceFrameUID)
      {
        if (surfaceVesselCount == 1)
        {
          return true;
        }
      }

      return false;
    }

    // Load
    private void NavJobEditorForm_Load(object sender, EventArgs e)
    {
      m_bLoaded = true;

      if (m_bMinimalConfiguration)
      {
        SetMinimalSplitterConfiguration(true);
      }
      else
      {
        SetFullSizeSplitterConfiguration(true);
      }
    }

    // Form is closing
    private void NavJobEditorForm_FormClosed(object sender, FormClosedEventArgs e)
    {

    }

    private void NavJobEditorForm_FormClosing(object sender, FormClosingEventArgs e)
    {

    }

    private void m_PropertyContainer_RequestSizeChangeEvent(object sender, EventArgs e)
    {
      if (m_bMinimalConfiguration == true)
      {
        this.Height = GetTotalWindowHeight(m_PropertyContainer.FixedHeight);
      }
    }

    // The toggle layout button has been pressed
    private void m_ToggleLayoutButton_Click(object sender, EventArgs e)
    {
      if (m_bMinimalConfiguration == false)
      {
        SetMinimalSplitterConfiguration(false);
      }
      else
      {
        SetFullSizeSplitterConfiguration(false);
        SettingDayTimeColorsChanged();
      }
    }

    private void m_JobTree_NodeSelectedEvent(JobTreeNode node)
    {
      ReferenceFrameUID uid = node.BaseUIDNode.TreeNodeUID as ReferenceFrameUID;
      SelectedObjectUID = uid;
    }

    public void ReferenceFrameAddedHandler(Object sender, IList<EventArgs> eaList)
    {
      try
      {
        if (FormHelper.InvokeRequired(this))
        {
          FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameAddedHandler), new object[2] { sender, eaList });
          return;
        }

        foreach (EventArgs ea in eaList)
        {
          var refFrameAddedEvent = ea as ReferenceFrameAddedEventArgs;
          if (refFrameAddedEvent.UID is Ixmebex.UID.VehicleReferenceFrameUID)
          {
            this.AddSpatialEditorTab(refFrameAddedEvent.UID);
          }
          m_JobTree.SetSelectedNode(refFrameAddedEvent.UID);
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }

    }

    public void ReferenceFrameDeletedHandler(Object sender, IList<EventArgs> eaList)
    {
      try
      {
        if (FormHelper.InvokeRequired(this))
        {
          FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameDeletedHandler), new object[2] { sender, eaList });
          return;
        }

        foreach (EventArgs ea in eaList)
        {
          ReferenceFrameDeletedEventArgs refFrameDeletdEvent = ea as ReferenceFrameDeletedEventArgs;
          ReferenceFrameDeletedAllEventArgs refFrameDeletedAllEvent = ea as ReferenceFrameDeletedAllEventArgs;

          if (refFrameDeletdEvent != null)
          {
            foreach (ReferenceFrameUID rfuid in refFrameDeletdEvent.UIDs)
            {
              if (rfuid is VehicleReferenceFrameUID)
              {
                RemoveVehicleSpatialEditorTab(rfuid as VehicleReferenceFrameUID);
              }
            }

            m_PropertyContainer.UpdatePropertyViewToReflect(null);
          }
          else if (refFrameDeletedAllEvent != null)
          {
            SelectedObjectUID = null;

            // destroy all the property pages
            m_PropertyContainer.UpdatePropertyViewToReflect(null);

            // kill all other spatial editor tabs, so we start from scratch
            this.RemoveAllVehicleSpatialEditorTabs();
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }


    public void ReferenceFrameChangedHandler(Object sender, IList<EventArgs> eaList)
    {
      try
      {
        if (!m_bLoaded)
          return;

        if (FormHelper.InvokeRequired(this))
        {
          FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), new object[2] { sender, eaList });
          return;
        }

        // Go through the event args and possibly update some name tags
        foreach (EventArgs ea in eaList)
        {
          ReferenceFrameChangedEventArgs refFrameChangeEvent = ea as ReferenceFrameChangedEventArgs;

          if ((refFrameChangeEvent.ModifiedField & ReferenceFramePropertyField.Name) != 0)
          {
            foreach (NavTabPage tabPage in m_SpatialEditorTabControl.Controls)
            {
              SpatialEditor spatialEditor = GetSpatialEditorOnTabPage(tabPage);
              if (spatialEditor.ThisSpatialEditorReferenceFrameUID == refFrameChangeEvent.UID)
              {
                var rf = m_ReferenceFrameManager.GetReferenceFrame(refFrameChangeEvent.UID);
                tabPage.Text = rf.GetName();
                break;
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    public void LatestSeverestAlarmsUpdateHandler(Object sender, IList<EventArgs> eaList)
    {
      try
      {
        if (FormHelper.InvokeRequired(this))
        {
          FormHelper.BeginInvoke(this, new BaseSuperDelegate(LatestSeverestAlarmsUpdateHandler), new object[2] { sender, eaList });
          return;
        }

        foreach (EventArgs ea in eaList)
        {
          ReceivedAlarmsEventArgs alarmEvent = ea as ReceivedAlarmsEventArgs;
          if (alarmEvent == null || alarmEvent.Alarms.Count <= 0) continue;
          IAlarm iAlarm = alarmEvent.Alarms[0];
          this.UpdateAlarmStatus(iAlarm);
        }
      }

      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    private void UpdateAlarmStatus(IAlarm iAlarm)
    {
      if (iAlarm != null)
      {
        if ((iAlarm.State == eState.Active || iAlarm.State == eState.Acknowledged))
        {
          switch (iAlarm.Severity)
          {
            case eSeverity.Warning:
            case eSeverity.Error:
              break;

            default:
              switch (iAlarm.State)
              {
              }

              break;
          }
        }
      }
    }

    public void JobStateChangedHandler(Object sender, IList<System.EventArgs> eaList)
    {
      try
      {
        if (FormHelper.InvokeRequired(this))
        {
          FormHelper.BeginInvoke(this, new BaseSuperDelegate(JobStateChangedHandler), new object[2] { sender, eaList });
          return;
        }

        foreach (EventArgs ea in eaList)
        {
          var jobStateChanged = ea as JobStateChangedEventArgs;
          if (jobStateChanged.State == JobState.Loaded)
          {
            UpdateJobNameInUI();
            this.UpdateVehicleSpatialEditorTabsFromJob();
            m_PropertyContainer.UpdatePropertyViewToReflect(null);
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    public void JobNameChangedHandler(Object sender, IList<EventArgs> eaList)
    {
      try
      {
        if (FormHelper.InvokeRequired(this))
        {
          FormHelper.BeginInvoke(this, new BaseSuperDelegate(JobNameChangedHandler), new object[2] { sender, eaList });
          return;
        }
        UpdateJobNameInUI();
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    private void UpdateJobNameInUI()
    {
      if (m_SystemManager != null)
      {
        this.Text = "System Setup";
      }
    }


    // Subscribe to all possible events and snarf all possible interfaces
    public void Subscribe(IMainUIHost imainui, IReferenceFrameManager iRFM, IGeodesyManager iGM, IFilterManager iFM, IDeviceProvider iDP, ISystemManagerCore iSysMan, IScheduler iSched, UISubscriptionHub hub, IMainUIHost mainUI, IUserTransactionLog log, ITrackerCore tc)
    {
      m_Scheduler = iSched;
      m_SystemManager = iSysMan;
      m_ReferenceFrameManager = iRFM;
      m_GeodesyManager = iGM;
      m_FilterManager = iFM;
      m_DeviceProvider = iDP;
      m_UISubscriptionHub = hub;
      m_MainUIHost = mainUI;
      m_UserTransactionLog = log;
      m_TrackerCore = tc;

      m_UISubscriptionHub.SubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler, 0L);
      m_UISubscriptionHub.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0L);
      m_UISubscriptionHub.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0L);

      var jobFileMgr = m_SystemManager.GetJobFileManager();

      m_UISubscriptionHub.SubscribeTo_JobStateChanged(JobStateChangedHandler);
      m_UISubscriptionHub.SubscribeTo_JobNameChanged(JobNameChangedHandler);

      // post a fake event to the job state changed handler to force a delta commit
      this.JobStateChangedHandler(this, new List<EventArgs> { new JobStateChangedEventArgs(jobFileMgr.JobState) });

      // post a fake event to the job name changed handler to update the captioon
      this.JobNameChangedHandler(this, new List<EventArgs> { new JobNameChangedEventArgs(jobFileMgr.LastJobName) });

      IAlarm iAlarm = m_UISubscriptionHub.SubscribeTo_LatestSeverestAlarmsUpdate(LatestSeverestAlarmsUpdateHandler);
      this.UpdateAlarmStatus(iAlarm);

      this.m_JobEditTabControl_TabChanged(null, null);


      IUISubscriptionProxy uiSubProxy = new JobEditorSubscriptionProxy(m_UISubscriptionHub, imainui, iRFM, iFM, jobFileMgr, iDP, m_UserTransactionLog);
      m_JobTree.Subscribe(uiSubProxy);
      m_PropertyContainer.Subscribe(m_ReferenceFrameManager, m_GeodesyManager, m_FilterManager, m_DeviceProvider, m_SystemManager, m_Scheduler, m_UISubscriptionHub, m_MainUIHost, m_UserTransactionLog, m_TrackerCore);
      UpdateJobNameInUI();
    }

    // Subscribe to all possible events and snarf all possible interfaces
    public override void UnSubscribe()
    {
      m_PropertyContainer.UnSubscribe();
      m_JobTree.UnSubscribe();
      RemoveAllVehicleSpatialEditorTabs();

      m_UISubscriptionHub.UnSubscribeTo_JobStateChanged(JobStateChangedHandler);
      m_UISubscriptionHub.UnSubscribeTo_JobNameChanged(JobNameChangedHandler);
      m_UISubscriptionHub.UnSubscribeTo_LatestSeverestAlarmsUpdate(LatestSeverestAlarmsUpdateHandler);
      m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
      m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
      m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);

      base.UnSubscribe();
    }

    public void ShowItem(ReferenceFrameUID uid)
    {
      m_JobTree.SetSelectedNode(uid);
    }

    public ReferenceFrameUID SelectedObjectUID
    {
      get { return m_SelectedObjectUID; }
      set
      {
        if (m_SelectedObjectUID != value)
        {
          m_SelectedObjectUID = value;
          if (SelectedObjectChangedEvent != null)
            SelectedObjectChangedEvent(this, m_SelectedObjectUID);
        }
      }
    }

    private void m_JobEditTabControl_TabChanged(object sender, EventArgs e)
    {
    }

    void UpdateSelectedObjectInAllSpatialEditors(ReferenceFrameUID uid)
    {
      foreach (NavTabPage page in m_SpatialEditorTabControl.Controls)
      {
        try
        {
          var editor = this.GetSpatialEditorOnTabPage(page);
          if (editor != null)
            editor.SelectedObjectUID = uid;
        }
        catch (Exception ex)
        {
          WindowsEvent.Log(ex);
        }
      }
    }

    void AddSpatialEditorTab(ReferenceFrameUID rfUID)
    {
      try
      {
        var rf = m_ReferenceFrameManager.GetReferenceFrame(rfUID);

        // Create and add new page for cluster
        NavTabPage newVehicleEditorPage = new NavTabPage();
        SpatialEditor newVehicleSpatialEditor = new SpatialEditor();
        m_SpatialEditorTabControl.SuspendLayout();
        newVehicleEditorPage.SuspendLayout();

        newVehicleEditorPage.BackColor = System.Drawing.Color.Black;
        newVehicleEditorPage.Location = new System.Drawing.Point(0, 0);
        newVehicleEditorPage.Size = new System.Drawing.Size(700, 700);
        newVehicleEditorPage.Name = "spatialEditorPage" + rfUID.ToString();
        newVehicleEditorPage.Dock = DockStyle.Fill;
        newVehicleEditorPage.TabIndex = 0;

        // Hook into the newVehicleSpatialEditor event for changes to selected object.  
        newVehicleSpatialEditor.SelectedObjectChangedEvent += SpatialEditor_SelectedObjectChangedHandler;
        newVehicleSpatialEditor.MobileObjectsSpatialEditorReferenceFrameUID = m_JobTree.MobileObjectsReferenceFrameUID;
        newVehicleSpatialEditor.ArraysSpatialEditorReferenceFrameUID = m_JobTree.ArraysReferenceFrameUID;

        // Add spatial editor to the NavTabPage
        newVehicleSpatialEditor.BackColor = ApplicationColours.Scheme.MainBackColor;
        newVehicleSpatialEditor.ForeColor = ApplicationColours.Scheme.ForeColor;
        newVehicleSpatialEditor.ShapeColor = (Color)rf.GetEditorDataColor();
        newVehicleSpatialEditor.AllowDrop = true;
        newVehicleSpatialEditor.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
        newVehicleSpatialEditor.Location = new System.Drawing.Point(0, 0);
        newVehicleSpatialEditor.Size = new System.Drawing.Size(614, 700);
        newVehicleSpatialEditor.Margin = new System.Windows.Forms.Padding(0);
        newVehicleSpatialEditor.Name = "spatialEditor" + rfUID.ToString();
        newVehicleSpatialEditor.TabIndex = 1;

        // Set control specific images & text on the newVehicleEditorPage
        if (rfUID == m_JobTree.MobileObjectsReferenceFrameUID)
        {
          newVehicleSpatialEditor.ThisSpatialEditorReferenceFrameUID = m_JobTree.MobileObjectsReferenceFrameUID;
          newVehicleEditorPage.ImageIndex = 2;
          newVehicleEditorPage.Text = "Mobiles";
        }
        else if (rfUID == m_JobTree.ArraysReferenceFrameUID)
        {
          newVehicleSpatialEditor.ThisSpatialEditorReferenceFrameUID = m_JobTree.ArraysReferenceFrameUID;
          newVehicleEditorPage.ImageIndex = 3;
          newVehicleEditorPage.Text = "Arrays";
        }
        else if (rfUID is VehicleReferenceFrameUID)
        {
          string vehicleName = "Not valid";
          if (rfUID != null)
          {
            vehicleName = rf.GetName();
          }
          newVehicleSpatialEditor.ThisSpatialEditorReferenceFrameUID = rfUID;
          newVehicleEditorPage.ImageIndex = (int)GeneralUIHelpers.GetImageTypeForReferenceFrameUID(rfUID);
          newVehicleEditorPage.Text = vehicleName;
        }

        newVehicleSpatialEditor.Subscribe(m_ReferenceFrameManager, m_FilterManager, m_DeviceProvider, m_UISubscriptionHub, m_UserTransactionLog);
        newVehicleEditorPage.Controls.Add(newVehicleSpatialEditor);
        m_SpatialEditorTabControl.Controls.Add(newVehicleEditorPage);
        newVehicleEditorPage.ResumeLayout(false);

        m_SpatialEditorTabControl.ResumeLayout(false);
        m_SpatialEditorTabControl.PerformLayout();

        m_SpatialEditorTabControl.SelectedTab = newVehicleEditorPage;
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
        System.Windows.Forms.MessageBox.Show(ex.ToString());
      }
    }

    void RemoveVehicleSpatialEditorTab(VehicleReferenceFrameUID vehicleUID)
    {
      foreach (NavTabPage page in m_SpatialEditorTabControl.Controls)
      {
        SpatialEditor spatialEditor = GetSpatialEditorOnTabPage(page);
        if (spatialEditor.ThisSpatialEditorReferenceFrameUID == vehicleUID)
        {
          // Unsubscribe & remove spatial editor from page
          spatialEditor.SelectedObjectChangedEvent -= SpatialEditor_SelectedObjectChangedHandler;
          spatialEditor.UnSubscribe();
          page.Controls.RemoveAt(0);
          spatialEditor.Dispose();

          // Remove page from tab control
          m_SpatialEditorTabControl.Controls.Remove(page);
          page.Dispose();

          break;
        }
      }
    }

    void RemoveAllVehicleSpatialEditorTabs()
    {
      foreach (NavTabPage page in m_SpatialEditorTabControl.Controls)
      {
        SpatialEditor spatialEditor = GetSpatialEditorOnTabPage(page);
        if (spatialEditor != null)
        {
          // Unsubscribe & remove spatial editor from page
          spatialEditor.SelectedObjectChangedEvent -= SpatialEditor_SelectedObjectChangedHandler;
          spatialEditor.UnSubscribe();
        }

        // Make sure the page gets rid of its controls manuallly
        page.Controls.Clear();
      }

      // Remove all controls from the tab control manually
      m_SpatialEditorTabControl.Controls.Clear();
      m_SpatialEditorTabControl.SelectedTab = null;
    }


    SpatialEditor GetSpatialEditorOnTabPage(NavTabPage page)
    {
      if (page == null)
        return null;

      SpatialEditor editor = null;
      foreach (Control control in page.Controls)
      {
        if (control is SpatialEditor)
        {
          editor = (SpatialEditor)control;
          break;
        }
      }
      return editor;
    }

    NavTabPage GetTabPageForUID(ReferenceFrameUID uid)
    {
      NavTabPage tabPage = null;
      foreach (NavTabPage page in m_SpatialEditorTabControl.Controls)
      {
        var editor = this.GetSpatialEditorOnTabPage(page);
        if (editor.ThisSpatialEditorReferenceFrameUID == uid)
        {
          tabPage = page;
          break;
        }
      }
      return tabPage;
    }

    ////////////////////////////// housekeeping stuff //////////////////////////////
    public override object InitializeLifetimeService() { return null; } //lives forever

    protected override void WndProc(ref Message m)
    {
      base.WndProc(ref m);

    }

    // Override this to handle the day/night color changes
    protected override void SettingDayTimeColorsChanged()
    {
      // Call base class so it can do its stuff
      base.SettingDayTimeColorsChanged();

      // Job tree is using standard colors that need to be altered to be visible in night time (red background) mode
      m_JobTree.SetTreeNodeTextColors(ApplicationColours.Scheme.ForeColor);

      // Cause it all to redraw
      this.Invalidate();
    }

    ////////////////////////////// Save/load stuff to main xml file //////////////////////////////
    public override void SaveXML(ref XmlDocument doc, ref XmlElement formElement, bool bVisible)
    {
      if (formElement == null)
        return;

      base.SaveXML(ref doc, ref formElement, bVisible);
      XMLHelper.SaveAttribute(ref doc, ref formElement, "Compact", m_bMinimalConfiguration);
    }

    public override void LoadXML(XmlElement formElement)
    {
      if (formElement == null)
        return;

      base.LoadXML(formElement);
      m_bMinimalConfiguration = XMLHelper.LoadAttribute(formElement, "Compact", true);
    }

    private void SetHorizontalSplitterDistance(SplitContainer sc, int wantedDistance)
    {
      if (wantedDistance > sc.Panel1MinSize && wantedDistance < sc.Height - sc.Panel2MinSize)
        sc.SplitterDistance = wantedDistance;
    }

    private void SetVerticalSplitterDistance(SplitContainer sc, int wantedDistance)
    {
      if (wantedDistance > sc.Panel1MinSize && wantedDistance < sc.Width - sc.Panel2MinSize)
        sc.SplitterDistance = wantedDistance;
    }

    private void RemoveAllControls()
    {
      // Important to use Panel1 and Panel2 to clear the controls of split containers
      // controls added to a split container go into Panel1 or Panel2.
      // Note that manually disposing of the reused member controls here would just cause
      // exceptions when we try to use them later.
      if (m_StatusAreaToEditorSplitContainer != null)
      {
        m_StatusAreaToEditorSplitContainer.Panel1.Controls.Clear();
        m_StatusAreaToEditorSplitContainer.Panel2.Controls.Clear();
      }
      if (m_SpatialEditorToTreePropertiesSplitContainer != null)
      {
        m_SpatialEditorToTreePropertiesSplitContainer.Panel1.Controls.Clear();
        m_SpatialEditorToTreePropertiesSplitContainer.Panel2.Controls.Clear();
      }
      if (m_PropertiesToTreeSplitContainer != null)
      {
        m_PropertiesToTreeSplitContainer.Panel1.Controls.Clear();
        m_PropertiesToTreeSplitContainer.Panel2.Controls.Clear();
      }
      if (m_HorizontalLayoutSplitContainer != null)
      {
        m_HorizontalLayoutSplitContainer.Panel1.Controls.Clear();
        m_HorizontalLayoutSplitContainer.Panel2.Controls.Clear();
      }

      m_StatusAreaToEditorSplitContainer?.Dispose();
      m_SpatialEditorToTreePropertiesSplitContainer?.Dispose();
      m_PropertiesToTreeSplitContainer?.Dispose();
      m_HorizontalLayoutSplitContainer?.Dispose();

      m_SpatialEditorToTreePropertiesSplitContainer = null;
      m_PropertiesToTreeSplitContainer = null;
      m_StatusAreaToEditorSplitContainer = null;
      m_HorizontalLayoutSplitContainer = null;

      // Remove all controls from the top level form as well
      this.Controls.Clear();

      m_StatusBar.Dock = DockStyle.None;
      m_JobTree.Dock = DockStyle.None;
      m_PropertyContainer.Dock = DockStyle.None;
      m_SpatialEditorTabControl.Dock = DockStyle.None;
    }

    private void UpdateVehicleSpatialEditorTabsFromJob()
    {
      foreach (ReferenceFrameUID uid in m_ReferenceFrameManager.GetReferenceFramesByType(typeof(VehicleReferenceFrameUID)))
      {
        AddSpatialEditorTab(uid);
      }

    }

    // Switch to minimalist version, showing only the job tree and the property panel.
    // If bRestorePosition is true, the window is restored to its previous saved location
    // otherwise, it is shifted so that it appears underneath the toggle button, but within the screen
    // bounds.
    private void SetMinimalSplitterConfiguration(bool bRestorePosition)
    {
      m_bMinimalConfiguration = true;
      RemoveAllControls();

      this.Controls.Add(m_ToggleLayoutButton);

      m_JobTree.Dock = DockStyle.Fill;
      m_PropertyContainer.Dock = DockStyle.Fill;

      m_HorizontalLayoutSplitContainer = new FlickerFreeSplitContainer();
      m_HorizontalLayoutSplitContainer.Panel1.SuspendLayout();
      m_HorizontalLayoutSplitContainer.Panel2.SuspendLayout();
      m_HorizontalLayoutSplitContainer.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_HorizontalLayoutSplitContainer
      // 
      this.m_HorizontalLayoutSplitContainer.BackColor = System.Drawing.Color.MidnightBlue;
      this.m_HorizontalLayoutSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.m_HorizontalLayoutSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_HorizontalLayoutSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
      this.m_HorizontalLayoutSplitContainer.IsSplitterFixed = true;
      this.m_HorizontalLayoutSplitContainer.Location = new System.Drawing.Point(0, 0);
      this.m_HorizontalLayoutSplitContainer.Margin = new System.Windows.Forms.Padding(0);
      this.m_HorizontalLayoutSplitContainer.Name = "m_HorizontalLayoutSplitContainer";
      // 
      // this.m_HorizontalLayoutSplitContainer.Panel1
      // 
      this.m_HorizontalLayoutSplitContainer.Panel1.Controls.Add(this.m_JobTree);
      // 
      // this.m_HorizontalLayoutSplitContainer.Panel2
      // 
      this.m_HorizontalLayoutSplitContainer.Panel2.BackColor = System.Drawing.Color.Black;
      this.m_HorizontalLayoutSplitContainer.Panel2.Controls.Add(this.m_PropertyContainer);
      this.m_HorizontalLayoutSplitContainer.Size = new System.Drawing.Size(1272, 990);
      this.m_HorizontalLayoutSplitContainer.SplitterDistance = 275;
      this.m_HorizontalLayoutSplitContainer.SplitterWidth = 2;
      this.m_HorizontalLayoutSplitContainer.TabIndex = 0;
      this.m_HorizontalLayoutSplitContainer.TabStop = false;

      // move tab control out of the way and maximise the jobtree
      m_SpatialEditorTabControl.Dock = DockStyle.None;

      this.Controls.Add(this.m_HorizontalLayoutSplitContainer);

      m_JobTree.ResumeLayout();
      m_PropertyContainer.ResumeLayout();

      this.m_HorizontalLayoutSplitContainer.Panel1.ResumeLayout(false);
      this.m_HorizontalLayoutSplitContainer.Panel2.ResumeLayout(false);
      this.m_HorizontalLayoutSplitContainer.ResumeLayout(false);
      this.ResumeLayout(false);

      int requiredHeight = GetTotalWindowHeight(m_PropertyContainer.FixedHeight);

      if (bRestorePosition == false)
      {
        // Don't save this position
        Point ptNewLocation = new Point(this.Location.X + ((this.Size.Width - CompactModeWidth) / 2),
                                      this.Location.Y + ((this.Size.Height - requiredHeight) / 2));
        this.Location = ptNewLocation;
      }

      this.Size = new System.Drawing.Size(CompactModeWidth, requiredHeight);

      // Get toggle button back on top
      m_ToggleLayoutButton.BringToFront();

      m_ToolTip.SetToolTip(m_ToggleLayoutButton, "Toggle Compact/Full Mode");
    }

    private void SetFullSizeSplitterConfiguration(bool bRestorePosition)
    {
      m_bMinimalConfiguration = false;
      RemoveAllControls();

      this.Controls.Add(this.m_ToggleLayoutButton);

      m_StatusBar.Dock = DockStyle.Fill;
      m_JobTree.Dock = DockStyle.Fill;
      m_PropertyContainer.Dock = DockStyle.Fill;
      m_SpatialEditorTabControl.Dock = DockStyle.Fill;


      m_SpatialEditorToTreePropertiesSplitContainer = new FlickerFreeSplitContainer();
      m_PropertiesToTreeSplitContainer = new FlickerFreeSplitContainer();

      m_StatusAreaToEditorSplitContainer = new FlickerFreeSplitContainer();

      // 
      // m_SpatialEditorToTreePropertiesSplitContainer
      // 
      // Anchor property is set to allow changing size of left panel, to give more space to the map
      m_SpatialEditorToTreePropertiesSplitContainer.Panel1.SuspendLayout();
      m_SpatialEditorToTreePropertiesSplitContainer.Panel2.SuspendLayout();
      m_SpatialEditorToTreePropertiesSplitContainer.SuspendLayout();
      m_PropertiesToTreeSplitContainer.Panel1.SuspendLayout();
      m_PropertiesToTreeSplitContainer.Panel2.SuspendLayout();
      m_PropertiesToTreeSplitContainer.SuspendLayout();
      m_StatusAreaToEditorSplitContainer.Panel1.SuspendLayout();
      m_StatusAreaToEditorSplitContainer.Panel2.SuspendLayout();
      m_StatusAreaToEditorSplitContainer.SuspendLayout();
      m_StatusBar.SuspendLayout();

      this.SuspendLayout();
      this.m_SpatialEditorToTreePropertiesSplitContainer.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom
                                                          | AnchorStyles.Left | AnchorStyles.Right);
      // Important to use Panel1 and Panel2 to add controls to split containers
      // controls added directly to the split container will not be visible

      //
      // m_SpatialEditorToTreePropertiesSplitContainer
      // 
      this.m_SpatialEditorToTreePropertiesSplitContainer.BackColor = System.Drawing.Color.MidnightBlue;
      this.m_SpatialEditorToTreePropertiesSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.m_SpatialEditorToTreePropertiesSplitContainer.IsSplitterFixed = true;
      this.m_SpatialEditorToTreePropertiesSplitContainer.Location = new System.Drawing.Point(0, 0);
      this.m_SpatialEditorToTreePropertiesSplitContainer.Margin = new System.Windows.Forms.Padding(0);
      this.m_SpatialEditorToTreePropertiesSplitContainer.Name = "m_SpatialEditorToTreePropertiesSplitContainer";
      // 
      // m_SpatialEditorToTreePropertiesSplitContainer.Panel1
      // 
      this.m_SpatialEditorToTreePropertiesSplitContainer.Panel1.Controls.Add(this.m_PropertiesToTreeSplitContainer);
      // 
      // m_SpatialEditorToTreePropertiesSplitContainer.Panel2
      // 
      this.m_SpatialEditorToTreePropertiesSplitContainer.Panel2.BackColor = System.Drawing.Color.Black;
      this.m_SpatialEditorToTreePropertiesSplitContainer.Panel2.Controls.Add(this.m_SpatialEditorTabControl);
      this.m_SpatialEditorToTreePropertiesSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
      this.m_SpatialEditorToTreePropertiesSplitContainer.Size = new System.Drawing.Size(1272, 942);
      this.m_SpatialEditorToTreePropertiesSplitContainer.SplitterDistance = 442;
      this.m_SpatialEditorToTreePropertiesSplitContainer.SplitterWidth = 2;
      this.m_SpatialEditorToTreePropertiesSplitContainer.TabIndex = 0;
      this.m_SpatialEditorToTreePropertiesSplitContainer.TabStop = false;
      // 
      // m_PropertiesToTreeSplitContainer
      // 
      this.m_PropertiesToTreeSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.m_PropertiesToTreeSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_PropertiesToTreeSplitContainer.IsSplitterFixed = true;
      this.m_PropertiesToTreeSplitContainer.Location = new System.Drawing.Point(0, 0);
      this.m_PropertiesToTreeSplitContainer.Name = "m_PropertiesToTreeSplitContainer";
      this.m_PropertiesToTreeSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // m_PropertiesToTreeSplitContainer.Panel1
      // 
      this.m_PropertiesToTreeSplitContainer.Panel1.Controls.Add(this.m_JobTree);
      // 
      // m_PropertiesToTreeSplitContainer.Panel2
      // 
      this.m_PropertiesToTreeSplitContainer.Panel2.Controls.Add(this.m_PropertyContainer);
      this.m_PropertiesToTreeSplitContainer.Size = new System.Drawing.Size(442, 942);
      this.m_PropertiesToTreeSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
      this.m_PropertiesToTreeSplitContainer.SplitterDistance = 439;
      this.m_PropertiesToTreeSplitContainer.SplitterWidth = 2;
      this.m_PropertiesToTreeSplitContainer.TabIndex = 0;
      this.m_PropertiesToTreeSplitContainer.TabStop = false;

      // m_StatusAreaToEditorSplitContainer - Containers left horizontal spatial editor panel and status grid area
      this.m_StatusAreaToEditorSplitContainer.BackColor = System.Drawing.Color.MidnightBlue;
      this.m_StatusAreaToEditorSplitContainer.Dock = DockStyle.Fill;
      this.m_StatusAreaToEditorSplitContainer.IsSplitterFixed = true;
      this.m_StatusAreaToEditorSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
      this.m_StatusAreaToEditorSplitContainer.Location = new System.Drawing.Point(0, 0);
      this.m_StatusAreaToEditorSplitContainer.Margin = new System.Windows.Forms.Padding(0);
      this.m_StatusAreaToEditorSplitContainer.Name = "m_StatusAreaToEditorSplitContainer";
      this.m_StatusAreaToEditorSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this.m_StatusAreaToEditorSplitContainer.Panel1.Controls.Add(this.m_SpatialEditorToTreePropertiesSplitContainer);
      this.m_StatusAreaToEditorSplitContainer.Panel2.Controls.Add(this.m_StatusBar);
      this.m_StatusAreaToEditorSplitContainer.Size = new System.Drawing.Size(1272, 990);
      this.m_StatusAreaToEditorSplitContainer.SplitterDistance = 942;
      this.m_StatusAreaToEditorSplitContainer.SplitterWidth = 2;
      this.m_StatusAreaToEditorSplitContainer.TabIndex = 10;
      this.m_StatusAreaToEditorSplitContainer.TabStop = false;


      this.Controls.Add(m_StatusAreaToEditorSplitContainer);

      this.m_SpatialEditorToTreePropertiesSplitContainer.Panel1.ResumeLayout(false);
      this.m_SpatialEditorToTreePropertiesSplitContainer.Panel2.ResumeLayout(false);
      this.m_SpatialEditorToTreePropertiesSplitContainer.ResumeLayout(false);
      this.m_PropertiesToTreeSplitContainer.Panel1.ResumeLayout(false);
      this.m_PropertiesToTreeSplitContainer.Panel2.ResumeLayout(false);
      this.m_PropertiesToTreeSplitContainer.ResumeLayout(false);
      this.m_StatusAreaToEditorSplitContainer.Panel1.ResumeLayout(false);
      this.m_StatusAreaToEditorSplitContainer.Panel2.ResumeLayout(false);
      this.m_StatusAreaToEditorSplitContainer.ResumeLayout(false);

      m_JobTree.ResumeLayout(true);
      m_PropertyContainer.ResumeLayout(true);
      m_SpatialEditorTabControl.ResumeLayout(true);
      m_JobTree.ResumeLayout(true);

      m_StatusBar.ResumeLayout(false);
      m_StatusBar.PerformLayout();
      this.ResumeLayout(false);

      //
      // If we are restoring the window to its previous location, we assume that our 
      // window width won't change. Height will always be the maximum possible.
      //
      Screen[] screens = Screen.AllScreens;
      int smallestHeight = int.MaxValue;
      int totalScreenWidth = 0;
      foreach (Screen screen in screens)
      {
        if (screen.WorkingArea.Height < smallestHeight)
        {
          smallestHeight = screen.WorkingArea.Height;
        }
        totalScreenWidth += screen.WorkingArea.Width;
      }


      if (bRestorePosition == false)
      {
        // OK, we are restoring to default pos.
        // Lets pop it underneath our toggle button so its more obvious to the menu user what is happening
        // Its normally fairly narrow compared to our full width window, so we want to shift it left about half the width difference
        Point ptNewLocation = this.Location;
        const int kLeftMarginX = 135;
        ptNewLocation.X -= kLeftMarginX;
        if (ptNewLocation.X < 0)
        {
          ptNewLocation.X = 0;
        }
        if ((ptNewLocation.X + FullModeWidth) > totalScreenWidth)
        {
          ptNewLocation.X = totalScreenWidth - FullModeWidth;
        }
        ptNewLocation.Y = 0;
        this.Location = ptNewLocation;
      }

      this.Size = new System.Drawing.Size(FullModeWidth, smallestHeight);

      // Get toggle button back on top
      m_ToggleLayoutButton.BringToFront();

      m_ToolTip.SetToolTip(m_ToggleLayoutButton, "Toggle Compact/Full Mode");

      this.Show();

    }

    private int GetTotalWindowHeight(int requiredClientHeight)
    {
      // Resize so that client area has enough room for the property grid controls
      int extraHeight = this.Size.Height - this.ClientSize.Height;
      int requiredHeight = requiredClientHeight + extraHeight;
      return requiredHeight;
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.m_SpatialEditorTabControl = new NavTabControl();
      this.m_RoundedTabRenderer = new RoundedTabDrawer();
      this.m_JobTree = new JobTreeView();
      this.m_StatusBar = new System.Windows.Forms.StatusStrip();
      this.m_PropertyContainer = new PropertyContainer();
      this.label1 = new System.Windows.Forms.Label();
      this.m_ToggleLayoutButton = new Ixmebex.UIControls.StandardButton();
      this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
      this.SuspendLayout();
      // 
      // m_PropertyContainer
      // 
      this.m_PropertyContainer.BackColor = System.Drawing.Color.Black;
      this.m_PropertyContainer.CurrentFrameOfReference = null;
      this.m_PropertyContainer.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_PropertyContainer.ForeColor = System.Drawing.Color.Red;
      this.m_PropertyContainer.Location = new System.Drawing.Point(0, 0);
      this.m_PropertyContainer.Name = "m_PropertyContainer";
      this.m_PropertyContainer.Size = new System.Drawing.Size(1018, 988);
      this.m_PropertyContainer.TabIndex = 0;
      this.m_PropertyContainer.UID = null;
      // 
      // m_SpatialEditorTabControl
      // 
      this.m_SpatialEditorTabControl.ActiveColor = System.Drawing.Color.Black;
      this.m_SpatialEditorTabControl.BackColor = System.Drawing.Color.Black;
      this.m_SpatialEditorTabControl.BorderColor = System.Drawing.Color.MidnightBlue;
      this.m_SpatialEditorTabControl.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_SpatialEditorTabControl.HighlightColor = System.Drawing.Color.FromArgb(127, 127, 127);
      this.m_SpatialEditorTabControl.ImageIndex = 0;
      this.m_SpatialEditorTabControl.ImageList = null;
      this.m_SpatialEditorTabControl.InactiveColor = System.Drawing.Color.Black;
      this.m_SpatialEditorTabControl.Location = new System.Drawing.Point(190, 632);
      this.m_SpatialEditorTabControl.Name = "m_SpatialEditorTabControl";
      this.m_SpatialEditorTabControl.ScrollButtonStyle = NavScrollButtonStyle.Small;
      this.m_SpatialEditorTabControl.SelectedIndex = -1;
      this.m_SpatialEditorTabControl.SelectedTab = null;
      this.m_SpatialEditorTabControl.ShadowColor = System.Drawing.Color.FromArgb(80, 80, 80);
      this.m_SpatialEditorTabControl.Size = new System.Drawing.Size(345, 276);
      this.m_SpatialEditorTabControl.TabDock = System.Windows.Forms.DockStyle.Top;
      this.m_SpatialEditorTabControl.TabDrawer = this.m_RoundedTabRenderer;
      this.m_SpatialEditorTabControl.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_SpatialEditorTabControl.TabIndex = 0;
      this.m_SpatialEditorTabControl.TabStop = false;
      this.m_SpatialEditorTabControl.Text = "m_SpatialEditorTabControl";
      this.m_SpatialEditorTabControl.TabChanged += new System.EventHandler(this.m_JobEditTabControl_TabChanged);
      // 
      // m_JobTree
      // 
      this.m_JobTree.BackColor = System.Drawing.Color.Black;
      this.m_JobTree.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_JobTree.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_JobTree.HideSelection = false;
      this.m_JobTree.ImageSize = ImageProvider.ImageSize.Icon32x32;
      this.m_JobTree.Location = new System.Drawing.Point(0, 0);
      this.m_JobTree.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
      this.m_JobTree.Name = "m_JobTree";
      this.m_JobTree.ShowJobEditingContextMenu = true;
      this.m_JobTree.ShowObservationNodes = false;
      this.m_JobTree.ShowSystemNode = true;
      this.m_JobTree.Size = new System.Drawing.Size(300, 400);
      this.m_JobTree.TabIndex = 0;
      // 
      // m_StatusBar
      // 
      this.m_StatusBar.AutoSize = false;
      this.m_StatusBar.BackColor = System.Drawing.Color.Black;
      this.m_StatusBar.Dock = System.Windows.Forms.DockStyle.None;
      this.m_StatusBar.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
      this.m_StatusBar.ImageScalingSize = new System.Drawing.Size(32, 32);
      this.m_StatusBar.Location = new System.Drawing.Point(9, 946);
      this.m_StatusBar.Name = "m_StatusBar";
      this.m_StatusBar.Size = new System.Drawing.Size(1100, 35);
      this.m_StatusBar.TabIndex = 3;
      this.m_StatusBar.Text = "Status Bar";
      // 
      // label1
      // 
      this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label1.ForeColor = System.Drawing.Color.Red;
      this.label1.Location = new System.Drawing.Point(3, 4);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(424, 183);
      this.label1.TabIndex = 0;
      this.label1.Text = "The contents of this form are created dynamically.\r\n\r\nDo not edit this form here." +
    "\r\n\r\nLeave size of this form at 1000x990\r\n";
      this.label1.Visible = false; // Not useful - only helps in Designer mode
      // 
      // m_ToggleLayoutButton
      // 
      this.m_ToggleLayoutButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
      this.m_ToggleLayoutButton.BackColor = System.Drawing.Color.Transparent;
      this.m_ToggleLayoutButton.BorderWidth = 1;
      this.m_ToggleLayoutButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
      this.m_ToggleLayoutButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
      this.m_ToggleLayoutButton.Checked = false;
      this.m_ToggleLayoutButton.DialogResult = System.Windows.Forms.DialogResult.None;
      this.m_ToggleLayoutButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_ToggleLayoutButton.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_ToggleLayoutButton.HideImageWhenDisabled = false;
      this.m_ToggleLayoutButton.HorizontalImageOverlapWithText = 0;
      this.m_ToggleLayoutButton.Image = null;
      this.m_ToggleLayoutButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
      this.m_ToggleLayoutButton.InsideBorderMargin = 2;
      this.m_ToggleLayoutButton.Label = "";
      this.m_ToggleLayoutButton.Location = new System.Drawing.Point(945, 1);
      this.m_ToggleLayoutButton.Margin = new System.Windows.Forms.Padding(1);
      this.m_ToggleLayoutButton.Name = "m_ToggleLayoutButton";
      this.m_ToggleLayoutButton.PressShift = 2;
      this.m_ToggleLayoutButton.Size = new System.Drawing.Size(50, 36);
      this.m_ToggleLayoutButton.TabIndex = 2;
      this.m_ToggleLayoutButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
      this.m_ToggleLayoutButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.m_ToggleLayoutButton.Toggle = false;
      this.m_ToolTip.SetToolTip(this.m_ToggleLayoutButton, "Toggle Compact/Full Mode");
      this.m_ToggleLayoutButton.UseButtonPressedBorderColour = true;
      this.m_ToggleLayoutButton.VerticalTextShift = 0;
      this.m_ToggleLayoutButton.Click += new StandardButton.StandardButtonDelegate(this.m_ToggleLayoutButton_Click);
      // 
      // NavJobEditorForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(994, 958);
      this.Controls.Add(this.m_ToggleLayoutButton);
      this.Controls.Add(this.label1);
      this.DoubleBuffered = true;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(700, 400);
      this.Name = "NavJobEditorForm";
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.Text = "System Setup";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NavJobEditorForm_FormClosing);
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.NavJobEditorForm_FormClosed);
      this.Load += new System.EventHandler(this.NavJobEditorForm_Load);
      this.ResumeLayout(false);

    }

    #endregion
  }
}
