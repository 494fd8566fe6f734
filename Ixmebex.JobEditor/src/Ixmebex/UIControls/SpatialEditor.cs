/*
 * Draws one of three to-scale views of a navigation job and reports clicks on it: a single vehicle
 * with the devices and reference points fitted to it, the mobile objects, or the beacon arrays.
 * Which view applies is decided by comparing ThisSpatialEditorReferenceFrameUID with
 * MobileObjectsSpatialEditorReferenceFrameUID and ArraysSpatialEditorReferenceFrameUID, and
 * IsVisible applies the same test to every frame. Subscribe stores the reference frame manager,
 * registers the hub handlers and loads the existing job, so the view UIDs must be set first. Later
 * hub events add, rebuild or remove EditorReferenceFrame entries in m_EditorReferenceFrames. Paint
 * and MouseDown share that dictionary and m_PixelsPerMetre and compute the same metre-to-pixel
 * offsets for each frame, and a left click ends in SelectedObjectChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixmebex.Colours;
using Ixmebex.Dxf;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.FilterMgr;
using Ixmebex;
using Ixmebex.UID;
using Ixmebex.Generic.DataTypes.Primitives;

using Primitives = Ixmebex.Generic.DataTypes.Primitives;
using Log=Ixmebex.UI.IUserTransactionLog;
using Subscriptions=Ixmebex.UI.UISubscriptionHub;

namespace Ixmebex.UIControls
{
    public partial class SpatialEditor : BaseUserControl
    {
        #region Delegates

        //-------------------------
        // SelectedObjectChanged
        //-------------------------

        // The delegate event handler for when the selected object has changed
        public delegate void SelectedObjectChangedDelegate(object sender, Ixmebex.UID.ReferenceFrameUID uid);
        // The event that describes when the selected object has changed
        public event SelectedObjectChangedDelegate SelectedObjectChangedEvent;

        #endregion

        #region Member Variables and Constants

        /// <summary>
        /// Null means nothing is selected; Paint compares each frame's UID with this value to
        /// choose the one drawn with drawShape set.
        /// </summary>
        private Ixmebex.UID.ReferenceFrameUID m_SelectedObjectUID = null;
        /// <summary>
        /// Setting it repaints only when the value differs, so assigning the current selection
        /// again costs no redraw. MouseDown never writes it; it only raises
        /// SelectedObjectChangedEvent, so the highlight moves only when a listener assigns the UID
        /// here.
        /// </summary>
        public Ixmebex.UID.ReferenceFrameUID SelectedObjectUID
        {
            get
            {
                return m_SelectedObjectUID;
            }
            set
            {
                if (m_SelectedObjectUID != value)
                {
                    m_SelectedObjectUID = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Set by Subscribe; IsVisible, AddEditorReferenceFrame, CreateFromExistingJob and the
        /// vehicle branch of Resize all read it, so they rely on Subscribe having run.
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameManager = null;
        private Point m_DragClientPoint = new Point(-1, -1);
        /// <summary>
        /// Scale that Resize uses outside the vehicle view; Paint still recomputes the scale from
        /// the root frame's size on every pass.
        /// </summary>
        private static readonly float m_DefaultPixelsPerMetre = 1.0f;
        /// <summary>
        /// Pixels kept free on each side when Resize and Paint fit the root frame into the client
        /// area.
        /// </summary>
        private static readonly float m_EditorMargin = 30.0f;
        /// <summary>
        /// Current scale in pixels per metre, shared by Paint, HitTest, UseImageInsteadOfShape and
        /// GetCRPtoTopLeftMetres; every pixel offset in this class is a metre value multiplied by
        /// this number.
        /// </summary>
        private float m_PixelsPerMetre = m_DefaultPixelsPerMetre;
        private IFilterManager m_FilterManager = null;
        private IDeviceProvider m_DeviceProvider = null;
        private Log m_UserTransactionLog = null;
        /// <summary>
        /// Client position of the latest left click. HitTest tests this point rather than its point
        /// argument, so MouseDown stores the click here before any hit testing.
        /// </summary>
        private Point m_LButtonDownPoint = new Point(0, 0);

        /// <summary>
        /// Root of this view: a vehicle UID for a vehicle view, or one of the two marker UIDs below
        /// for the mobile objects or arrays view. While it is null IsVisible rejects every frame,
        /// so nothing is loaded, drawn or hit.
        /// </summary>
        public ReferenceFrameUID ThisSpatialEditorReferenceFrameUID;

        private Color m_ShapeColor = Color.Green;
        /// <summary>
        /// Setting it recolours every stored frame and repaints. This replaces the per-frame
        /// colours that AddEditorReferenceFrame took from each frame's editor data.
        /// </summary>
        public Color ShapeColor
        {
            get
            {
                return m_ShapeColor;
            }
            set
            {
                m_ShapeColor = value;
                foreach (ReferenceFrameUID uid in m_EditorReferenceFrames.Keys)
                {
                    m_EditorReferenceFrames[uid].ShapeColor = m_ShapeColor;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Hides Control.ForeColor, so that a set made through a SpatialEditor reference also
        /// pushes the colour to each frame's LabelColor; a set made through a base-class reference
        /// changes only the control's own colour.
        /// </summary>
        public new Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
                foreach (ReferenceFrameUID uid in m_EditorReferenceFrames.Keys)
                {
                    m_EditorReferenceFrames[uid].LabelColor = base.ForeColor;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Frames drawn by this view, keyed by reference frame UID. Entries are added only after
        /// IsVisible accepts them. The entry for ThisSpatialEditorReferenceFrameUID must exist
        /// before Paint or MouseDown run, because both index it directly. Iteration order decides
        /// which frame wins when several overlap a click.
        /// </summary>
        Dictionary<ReferenceFrameUID, EditorReferenceFrame> m_EditorReferenceFrames =
          new Dictionary<ReferenceFrameUID, EditorReferenceFrame>();


        // References to shared image sets, keyed by type so we can quickly associate an EditorReferenceFrame of
        // a certain type with an image rather than having to copy the image for every EditorReferenceFrame
        Dictionary<Type, Image> m_ImagesWithCRP = new Dictionary<Type, Image>();

        /// <summary>
        /// Marker UIDs compared with ThisSpatialEditorReferenceFrameUID to pick the mobile objects
        /// or arrays view. They must be set before Subscribe so that the initial load chooses the
        /// right frames.
        /// </summary>
        public  Ixmebex.UID.ReferenceFrameUID MobileObjectsSpatialEditorReferenceFrameUID;
        public  Ixmebex.UID.ReferenceFrameUID ArraysSpatialEditorReferenceFrameUID;

        /// <summary>
        /// Stored by Subscribe and needed again by UnSubscribe to remove the same handlers.
        /// </summary>
        private Subscriptions m_UISubscriptionHub = null;

        #endregion

        #region Constructor / Destructor / SettingDayTime etc

        public SpatialEditor()
        {
            InitializeComponent();

            // All three view UIDs start null, so until the owner assigns them IsVisible rejects
            // every frame and IsVehicleSpatialEditor returns false.
            ThisSpatialEditorReferenceFrameUID = null;
            MobileObjectsSpatialEditorReferenceFrameUID = null;
            ArraysSpatialEditorReferenceFrameUID = null;

            //=========================
            // STATIC INITIALIZATIONS
            //=========================

            // Load Image cache
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.WorldReferenceFrameUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocWorldCRP));
            // The table is keyed by the exact runtime type of a UID, because
            // AddEditorReferenceFrame looks it up with GetType(). A UID type missing from this
            // list, including a subclass of a listed type, makes that lookup throw
            // KeyNotFoundException. Several device types share one image kind, and some use
            // ocNone.
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.ArrayReferenceFrameUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocArrayCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.RigReferenceFrameUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocRigCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.ShipReferenceFrameUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocShipCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.ROVReferenceFrameUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocROVCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.StructureReferenceFrameUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocStructureCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.AUVReferenceFrameUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocAUVCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.TowfishReferenceFrameUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocTowfishCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.USVReferenceFrameUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocUSVCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.BeaconDeviceUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocBeaconCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.NavControllerDeviceUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocNavigationSystemCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.TransceiverDeviceUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocTransceiverCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.PositionDeviceUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocPositionCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.PitchRollDeviceUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocPitchRollCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.HeadingDeviceUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocHeadingCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.TODDeviceUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocTODCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.RCDDeviceUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocRCDCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.VehicleReferencePointReferenceFrameUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocVehiclePointCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.PANDeviceUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocPANCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.INSDeviceUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocINSCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.DepthDeviceUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocDepthCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.SignalTowerDeviceUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocNone));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.SoundSpeedDeviceUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocNone));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.ScoutAHRSDeviceUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocTransceiverCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.SystemStatusDeviceUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocSystemCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.AlarmReportDeviceUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocAlarmCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.DeploymentMachineDeviceUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocRCDCRP));
            m_ImagesWithCRP.Add(typeof(Ixmebex.UID.GuidanceDeviceUID), ImageProvider.GetJobEditCRPImage(ImageProvider.SpatialEditorCRPImageType.ocGuidanceCRP));

        }

        #region Threading & Proxies

        /// <summary>
        /// Disables the default lifetime management for this object.
        /// Returns null.
        /// The reference is only released when the garbage collector detects that it is no longer in use, 
        /// so application domains must not rely on the infrastructure to release the object when it is no longer needed.
        /// http://msdn.microsoft.com/en-us/library/system.marshalbyrefobject.initializelifetimeservice.aspx
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #endregion

        /// <summary>
        /// Notifies this class that the day time color settings have changed and
        /// it should call all the calls that make the controls all update to reflect the new colors.
        /// This method is useful to coordinate redraws based on color changes.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            // The base call runs first. The scheme colours then go through this class's ForeColor
            // and ShapeColor setters, so every stored frame picks them up as well as the control.
            base.SettingDayTimeColorsChanged();

            this.BackColor = ApplicationColours.Scheme.MainBackColor;
            this.ForeColor = ApplicationColours.Scheme.ForeColor;
            this.ShapeColor = ApplicationColours.Scheme.ChartShapeColor;
            Invalidate();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Checks for if this Spatial Editor is the Vehicle Spatial Editor.  Returns true after making sure
        /// that it is not the Vessel or Beacon Spatial Editor
        /// </summary>
    public bool IsVehicleSpatialEditor()
    {
      if (ThisSpatialEditorReferenceFrameUID == null)
      {
        return false;
      }
      // The marker checks come before the type test, so a marker UID whose runtime type is a
      // vehicle UID still does not count as a vehicle view.
      if (ThisSpatialEditorReferenceFrameUID == MobileObjectsSpatialEditorReferenceFrameUID)
      {
        return false;
      }
      if (ThisSpatialEditorReferenceFrameUID == ArraysSpatialEditorReferenceFrameUID)
      {
        return false;
      }
      return (ThisSpatialEditorReferenceFrameUID is VehicleReferenceFrameUID);
    }

        /// <summary>
        /// Final (independent of SpatialEditor type) check to see if the item must
        /// be drawn by this spatial editor
        /// </summary>
        /// <param name="uid">Uid of refframe in question</param>
        /// <returns>True if must be drawn by this spatial editor</returns>
        public bool IsVisible(ReferenceFrameUID uid)
        {
            // A null UID, or one the manager cannot return a frame for, is never drawn. This also
            // rejects frames that have already left the manager.
            if (uid == null)
            {
                return false;
            }
            IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(uid);
            if (rf == null)
            {
                return false;
            }

            // set a initial output variable
            bool mustBeDrawn = false;

            // if ThisSpatialEditorReferenceFrameUID is null, mustBeDrawn false
            if (this.ThisSpatialEditorReferenceFrameUID != null && this.ThisSpatialEditorReferenceFrameUID != null)
            {
                // Parentless frames: a vehicle qualifies when it is the root of this view, any
                // vehicle and any beacon qualify in the mobile objects view, and nothing else
                // does.
                if (rf.GetParentUID() == null)
                {
                    // must be eithe the vehicle reference frame or the beacon or the blank spatial editor
                    if (uid is VehicleReferenceFrameUID && uid == ThisSpatialEditorReferenceFrameUID)
                    {
                        mustBeDrawn = true;
                    }

                    // All beacons are mobile objects
                    else if (uid is VehicleReferenceFrameUID && ThisSpatialEditorReferenceFrameUID == MobileObjectsSpatialEditorReferenceFrameUID)
                    {
                        mustBeDrawn = true;
                    }
                    else if (uid is BeaconDeviceUID && ThisSpatialEditorReferenceFrameUID == MobileObjectsSpatialEditorReferenceFrameUID)
                    {
                        mustBeDrawn = true;
                    }
                }
                else
                {
                    // Framed children: a device or vehicle reference point directly under this
                    // view's root vehicle, a beacon under any array in the arrays view, or an
                    // array under any beacon group in the arrays view. Only the direct parent is
                    // checked, so in a vehicle view a frame two levels below the vehicle is not
                    // drawn.
                    if ((uid is DeviceUID || uid is VehicleReferencePointReferenceFrameUID) && rf.GetParentUID() is VehicleReferenceFrameUID && rf.GetParentUID() == ThisSpatialEditorReferenceFrameUID)
                    {
                        mustBeDrawn = true;
                    }
                    else if (uid is BeaconDeviceUID && rf.GetParentUID() is ArrayReferenceFrameUID && ThisSpatialEditorReferenceFrameUID == ArraysSpatialEditorReferenceFrameUID)
                    {
                        mustBeDrawn = true;
                    }
                    else if (uid is ArrayReferenceFrameUID && rf.GetParentUID() is BeaconGroupReferenceFrameUID && ThisSpatialEditorReferenceFrameUID == ArraysSpatialEditorReferenceFrameUID)
                    {
                        mustBeDrawn = true;
                    }
                }
            }

            return mustBeDrawn;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Notifies this class that the user has clicked at location
        /// X([0-Width-of-my-client, Y([0-Height-of-my-client)
        /// and this class should do whatever is necessary to attempt to
        /// 'hit test' any parts that need hit testing.
        /// </summary>
        /// <returns>True if test is successful, False otherwise</returns>
        private bool HitTest(Graphics graphics, EditorReferenceFrame erf, Point testPoint, out Point hitOffset)
        {
            bool hitTest = false;

            hitOffset = new Point(0, 0);

            // Top-left pixel of the root vehicle in a vehicle view, or the client centre in the
            // other views. Every branch below adds the frame's own displacement to this.
            PointF offset = GetMainObjectOffsetToSpatialEditorPixels();
            PointF compartmentOffset = new PointF(0f, 0f);
            // Shifts a DXF outline whose extent does not start at zero, using this frame's extent
            // scaled to its size in metres. For example, MinX -5 and MinY -2 on a 20 by 10 extent
            // drawn at 40 by 20 metres and 10 pixels per metre gives (100, -40) pixels. The shift
            // stays zero without a DXF shape or when the ProductSettings.Windows7orLater flag is
            // off.
            if (ProductSettings.Windows7orLater)
            {
                if (erf.DxfShape != null)
                {
                    float width = erf.SizeMetres.Width;
                    float height = erf.SizeMetres.Height;
                    float dxfWidthRatio = (float)(width / erf.DxfShape.Extent.Width);
                    float dxfHeightRatio = (float)(height / erf.DxfShape.Extent.Height);
                    compartmentOffset = new PointF(
                        -(float)(erf.DxfShape.Extent.MinX * m_PixelsPerMetre * dxfWidthRatio),
                        (float)(erf.DxfShape.Extent.MinY * m_PixelsPerMetre * dxfHeightRatio));
                }
            }

            if (ThisSpatialEditorReferenceFrameUID == null)
            {
                // If the vessel frame is not established there is nothing more to do:
                return false;
            }

            PointF cbmOffset = GetCRPtoTopLeftMetres(erf);
            // A frame this view does not draw can never be hit, so a click cannot select something
            // invisible.
            if (!IsVisible(erf.UID))
            {
                return false;
            }


            // We have 4 possibilities to the hittest:
            // Ok now go figure out if what has been hit should be
            // drawn by this spatial editor:
            if (ThisSpatialEditorReferenceFrameUID == MobileObjectsSpatialEditorReferenceFrameUID)
            {
                // The item sits at the client centre plus its distance from parent, less its
                // CRP-to-top-left distance. Y is negated because metres grow upward while pixel
                // rows grow downward, which matches the mobile objects placement in Paint.
                IPositionXYZ distFromParent = erf.GetDistanceFromParent();
                offset.X += (float)(distFromParent.X - cbmOffset.X) * m_PixelsPerMetre;
                offset.Y += (float)(-distFromParent.Y - cbmOffset.Y) * m_PixelsPerMetre;
                hitTest = erf.HitTest(graphics, m_LButtonDownPoint, m_PixelsPerMetre, offset, compartmentOffset, true, out hitOffset);
            }
            else if (ThisSpatialEditorReferenceFrameUID == ArraysSpatialEditorReferenceFrameUID)
            {
                // Same placement as Paint: arrays sit at the client centre offset itself, and a
                // beacon is placed from its parent array's CRP.
                if (erf.UID is Ixmebex.UID.BeaconDeviceUID)
                {
                    EditorReferenceFrame erfParent = m_EditorReferenceFrames[erf.ParentUID];
                    PointF cbmOffsetParent = GetCRPtoTopLeftMetres(erfParent);
                    IPositionXYZ distFromParent = erf.GetDistanceFromParent();
                    offset.X += cbmOffsetParent.X * m_PixelsPerMetre + (float)(distFromParent.X - cbmOffset.X) * m_PixelsPerMetre;
                    offset.Y += cbmOffsetParent.Y * m_PixelsPerMetre + (float)(-distFromParent.Y - cbmOffset.Y) * m_PixelsPerMetre;
                }
                hitTest = erf.HitTest(graphics, m_LButtonDownPoint, m_PixelsPerMetre, offset, compartmentOffset, true, out hitOffset);
            }
            else if (ThisSpatialEditorReferenceFrameUID == erf.ParentUID)
            {
                // For a child of the vehicle, the vehicle's CRP in pixels is found first from its
                // top-left offset, and then the child's displacement is added, the same arithmetic
                // Paint uses. For example, top-left (30, 222), a vehicle CRP 12 m right of and 5 m
                // below its top-left corner, and 10 pixels per metre put the CRP at (150, 272). A
                // child at distance (3, 2) m with a CRP-to-top-left of (0.5, 0.5) m then lands at
                // (175, 247).
                EditorReferenceFrame erfThis = m_EditorReferenceFrames[ThisSpatialEditorReferenceFrameUID];
                PointF cbmOffsetThis = GetCRPtoTopLeftMetres(erfThis);
                PointF centerOffsetPixels = new PointF(
                        offset.X + cbmOffsetThis.X * m_PixelsPerMetre,
                        offset.Y + cbmOffsetThis.Y * m_PixelsPerMetre);

                IPositionXYZ distFromParent = erf.GetDistanceFromParent();
                PointF cbmOffsetPixels = new PointF(
                    (float)(distFromParent.X - cbmOffset.X) * m_PixelsPerMetre,
                    (float)(-distFromParent.Y - cbmOffset.Y) * m_PixelsPerMetre);

                offset = new PointF(
                    centerOffsetPixels.X + cbmOffsetPixels.X,
                    centerOffsetPixels.Y + cbmOffsetPixels.Y);

                hitTest = erf.HitTest(graphics, m_LButtonDownPoint, m_PixelsPerMetre, offset, compartmentOffset, true, out hitOffset);
            }
            else if (ThisSpatialEditorReferenceFrameUID == erf.UID)
            {
                hitTest = erf.HitTest(graphics, m_LButtonDownPoint, m_PixelsPerMetre, offset, compartmentOffset, true, out hitOffset);
            }
            return hitTest;
        }

        //-----------------------
        // SpatialEditor_MouseDown
        //-----------------------
        private void SpatialEditor_MouseDown(object sender, MouseEventArgs e)
        {
            // if this workstation is not a dual nav master & not dual nav equipped, exit this function
            if (!SystemManager.Redundancy.IsMaster)
            {
                return;
            }

            PointF compartmentOffset = new PointF(0f, 0f);
            // Input is ignored unless SystemManager.Redundancy.IsMaster is true. The root frame is
            // looked up for every button, before the button test, so the dictionary must already
            // hold it. Its DXF compartment offset is needed only when the root frame itself is
            // tested below.
            EditorReferenceFrame erfMain = m_EditorReferenceFrames[ThisSpatialEditorReferenceFrameUID];
            if (ProductSettings.Windows7orLater)
            {
                if (erfMain.DxfShape != null)
                {
                    float width = erfMain.SizeMetres.Width;
                    float height = erfMain.SizeMetres.Height;
                    float dxfWidthRatio = (float)(width / erfMain.DxfShape.Extent.Width);
                    float dxfHeightRatio = (float)(height / erfMain.DxfShape.Extent.Height);
                    compartmentOffset = new PointF(
                        -(float)(erfMain.DxfShape.Extent.MinX * m_PixelsPerMetre * dxfWidthRatio),
                        (float)(erfMain.DxfShape.Extent.MinY * m_PixelsPerMetre * dxfHeightRatio));
                }
            }

            // Only the left button selects; other buttons do nothing further here.
            if (e.Button == MouseButtons.Left)
            {
                // Stored before hit testing because HitTest reads the click from this field.
                m_LButtonDownPoint = e.Location;
                // One Graphics serves all the hit tests and is disposed after the event has been
                // raised.
                Graphics graphics = CreateGraphics();
                ReferenceFrameUID selectedObjectUID = null;
                Point offset = new Point(0, 0);

                // In the vehicle view, children are tested before the vehicle, so a device drawn
                // over the hull wins over the hull. The first hit in dictionary order is taken.
                if (IsVehicleSpatialEditor())
                {
                    foreach (ReferenceFrameUID uid in m_EditorReferenceFrames.Keys)
                    {
                        EditorReferenceFrame erf = m_EditorReferenceFrames[uid];
                        if (erf.ParentUID == ThisSpatialEditorReferenceFrameUID)
                        {
                            // test erf
                            if (HitTest(graphics, erf, m_LButtonDownPoint, out offset))
                            {
                                selectedObjectUID = erf.UID;
                                break;
                            }
                        }
                    }

                    // The vehicle outline is tested only when no child was hit, using the
                    // compartment offset computed above.
                    if (selectedObjectUID == null)
                    {
                        EditorReferenceFrame erfThis = m_EditorReferenceFrames[ThisSpatialEditorReferenceFrameUID];

                        PointF thisOffset = GetMainObjectOffsetToSpatialEditorPixels();
                        if (erfThis.HitTest(graphics, m_LButtonDownPoint, m_PixelsPerMetre, thisOffset, compartmentOffset, true, out offset))
                        {
                            selectedObjectUID = ThisSpatialEditorReferenceFrameUID;
                        }
                    }
                }
                else if (ThisSpatialEditorReferenceFrameUID == MobileObjectsSpatialEditorReferenceFrameUID)
                {
                    // In the mobile objects view, every visible frame is a candidate and the first
                    // hit in dictionary order is selected.
                    foreach (ReferenceFrameUID uid in m_EditorReferenceFrames.Keys)
                    {
                        EditorReferenceFrame erf = m_EditorReferenceFrames[uid];
                        if (IsVisible(erf.UID))
                        {
                            if (HitTest(graphics, erf, m_LButtonDownPoint, out offset))
                            {
                                selectedObjectUID = erf.UID;
                                break;
                            }
                        }
                    }
                }
                else if (ThisSpatialEditorReferenceFrameUID == ArraysSpatialEditorReferenceFrameUID)
                {
                    // The arrays view uses the same first-hit loop, with both arrays and beacons
                    // as candidates.
                    foreach (ReferenceFrameUID uid in m_EditorReferenceFrames.Keys)
                    {
                        EditorReferenceFrame erf = m_EditorReferenceFrames[uid];
                        if (IsVisible(erf.UID))
                        {
                            if (HitTest(graphics, erf, m_LButtonDownPoint, out offset))
                            {
                                selectedObjectUID = erf.UID;
                                break;
                            }
                        }
                    }
                }

                // Raised on every left click, with null when nothing was hit, so listeners can
                // clear their selection.
                FireSelectedObjectChanged(selectedObjectUID);
                graphics.Dispose();
            }
        }

        //-----------------------
        // SpatialEditor_MouseMove
        //-----------------------
        private void SpatialEditor_MouseMove(object sender, MouseEventArgs e)
        {
        }

        //---------------------
        // SpatialEditor_MouseUp
        //---------------------
        private void SpatialEditor_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing any button repaints the control.
            Invalidate();
        }


        #endregion

        #region Media
        #region Interface Implementations

        //-------------------------
        // m_ReferenceFrameManager
        //-------------------------

        #region Reference Frame Events

        // The delegate event handlers for when a reference frame has triggered an event
        // There are many many different types of reference frame events so rather than
        // writting a set of delegates and handlers for each one, we are just going to
        // write a single one and in the Handle function we will then detect what type
        // of event we are dealing with.

        public void ReferenceFrameAddedHandler(object sender, IList<EventArgs> eaList)
        {
            // Off the UI thread, the handler queues itself with the same arguments through
            // FormHelper.BeginInvoke and returns. The queued call then does the work on the UI
            // thread, where the dictionary is changed and painting is requested.
            try
            {
                //The query has to be done from the UI layer (Intermediate mode) 
                //- this is so block while being called from the DB
                //This is done do avoid InvalidCastException that would be thrown from the proxy

                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameAddedHandler), sender, eaList);
                }
                else
                {
                    // A list may mix event types. Only ReferenceFrameAddedEventArgs entries that
                    // this view would draw are added, and AddEditorReferenceFrame ignores a UID
                    // that is already present.
                    foreach (EventArgs ea in eaList)
                    {
                        ReferenceFrameAddedEventArgs rfAddedEventArgs = ea as ReferenceFrameAddedEventArgs;
                        if (rfAddedEventArgs != null && IsVisible(rfAddedEventArgs.UID))
                        {
                            AddEditorReferenceFrame(rfAddedEventArgs.UID);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so entries after a failing one in the
                // same list are not processed.
                WindowsEvent.Log(ex);
            }
        }

        public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
        {
            // Marshalled to the UI thread in the same way as the added handler.
            try
            {
                //The query has to be done from the UI layer (Intermediate mode) 
                //- this is so block while being called from the DB
                //This is done do avoid InvalidCastException that would be thrown from the proxy

                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameDeletedHandler), sender, eaList);
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        ReferenceFrameDeletedEventArgs rfDeletedEventArgs = ea as ReferenceFrameDeletedEventArgs;
                        ReferenceFrameDeletedAllEventArgs rfDeletedAllEventArgs = ea as ReferenceFrameDeletedAllEventArgs;
                        // For single deletes, each listed UID that IsVisible still accepts is
                        // removed, and the control repaints once per event.
                        if (rfDeletedEventArgs != null)
                        {
                            foreach (UID.ReferenceFrameUID uid in rfDeletedEventArgs.UIDs)
                            {
                                if (IsVisible(uid))
                                {
                                    m_EditorReferenceFrames.Remove(uid);
                                }
                            }
                            Invalidate();
                        }
                        else if (rfDeletedAllEventArgs != null)
                        {
                            // Deleting everything empties the dictionary and sets the scale to 0.1
                            // pixels per metre, which holds until Resize or Paint computes a new
                            // one.
                            m_EditorReferenceFrames.Clear();
                            m_PixelsPerMetre = 0.1f;
                            Invalidate();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                //The query has to be done from the UI layer (Intermediate mode) 
                //- this is so block while being called from the DB
                //This is done do avoid InvalidCastException that would be thrown from the proxy

                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), sender, eaList);
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        // A changed frame is removed and then added again because
                        // AddEditorReferenceFrame skips existing keys. Re-adding rebuilds the
                        // entry from the manager's current name, geometry, state and colour.
                        ReferenceFrameChangedEventArgs ReferenceFrameChangedEventArgs = ea as ReferenceFrameChangedEventArgs;
                        if (IsVisible(ReferenceFrameChangedEventArgs.UID))
                        {
                            m_EditorReferenceFrames.Remove(ReferenceFrameChangedEventArgs.UID);
                            AddEditorReferenceFrame(ReferenceFrameChangedEventArgs.UID);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public void ReferenceFrameParentChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                //The query has to be done from the UI layer (Intermediate mode) 
                //- this is so block while being called from the DB
                //This is done do avoid InvalidCastException that would be thrown from the proxy

                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameParentChangedHandler), sender, eaList);
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        // A new parent can change where a frame is drawn, so the child is rebuilt
                        // the same way when IsVisible accepts it under its new parent.
                        ReferenceFrameParentChangedEventArgs ReferenceFrameParentChangedEventArgs = ea as ReferenceFrameParentChangedEventArgs;
                        if (IsVisible(ReferenceFrameParentChangedEventArgs.ChildUID))
                        {
                            m_EditorReferenceFrames.Remove(ReferenceFrameParentChangedEventArgs.ChildUID);
                            AddEditorReferenceFrame(ReferenceFrameParentChangedEventArgs.ChildUID);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public void ReferenceFramePositionChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                //The query has to be done from the UI layer (Intermediate mode) 
                //- this is so block while being called from the DB
                //This is done do avoid InvalidCastException that would be thrown from the proxy

                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFramePositionChangedHandler), sender, eaList);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion

        #region Device Interface Events

        // The delegate event handlers for when device interfaces have triggered an event
        // There are many many different types of device events so rather than
        // writting a set of delegates and handlers for each one, we are just going to
        // write a single one and in the Handle function we will then detect what type
        // of event we are dealing with.

        public void DeviceObservationsHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                //The query has to be done from the UI layer (Intermediate mode) 
                //- this is so block while being called from the DB
                //This is done do avoid InvalidCastException that would be thrown from the proxy

                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(DeviceObservationsHandler), sender, eaList);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        public void DevicePropertyChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                //The query has to be done from the UI layer (Intermediate mode) 
                //- this is so block while being called from the DB
                //This is done do avoid InvalidCastException that would be thrown from the proxy

                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(DevicePropertyChangedHandler), sender, eaList);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        public void DeviceInstanceReadyHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                //The query has to be done from the UI layer (Intermediate mode) 
                //- this is so block while being called from the DB
                //This is done do avoid InvalidCastException that would be thrown from the proxy

                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(DeviceInstanceReadyHandler), sender, eaList);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion

        #endregion

        // Initialization ------------------------

        //-------------
        // Subscribe
        //-------------
        //Subscribe sets up all the members for a delegate to all aspects of the navigation system that the whole point of
        //this spatial editor is to record.  These publisher subscriber conventions are used all over this application

        public void Subscribe(
          IReferenceFrameManager iRFM,
          IFilterManager iFM,
          IDeviceProvider iDP,
          Subscriptions hub,
          Log log)
        {
            // The managers are stored before the subscriptions and the initial load, because the
            // handlers and CreateFromExistingJob read them.
            m_ReferenceFrameManager = iRFM;
            m_FilterManager = iFM;
            m_DeviceProvider = iDP;
            m_UISubscriptionHub = hub;
            m_UserTransactionLog = log;

            // Handlers are registered before the existing job is loaded. A frame that arrives both
            // by event and by the load is added only once, because AddEditorReferenceFrame skips a
            // UID that is already present.
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler, 0L);
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0L);
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0L);
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameParentChanged(ReferenceFrameParentChangedHandler, 0L);

            // Loads the frames already in the job; the view UIDs must be set by now, or IsVisible
            // rejects them all.
            CreateFromExistingJob();
        }

        public override void UnSubscribe()
        {
            // Removes the same four handlers, using the hub that Subscribe stored.
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameParentChanged(ReferenceFrameParentChangedHandler);
        }

        //------------------------
        // UseImageInsteadOfShape
        //------------------------
        /// <summary>
        /// Shapes and Images can not be drawn in the exact same way relative to equipment that is too small to draw the sdm shape
        /// at.  The criteria to leverage the images as CRPs is if the shape goes below the Displayble Limit in any direction
        /// </summary>
        private bool UseImageInsteadOfShape(EditorReferenceFrame erf)
        {
            bool useImageInsteadOfShape = false;

            SdmChartShape sdmShape = erf.SdmShape;
            Ixmebex.Dxf.Dxf dxfShape = erf.DxfShape;
            SizeF shapeSize = erf.SizeMetres;

            float chartSizeX = 0f;
            float chartSizeY = 0f;

            // The shape's size in pixels decides. With the ProductSettings.Windows7orLater flag
            // set only a DXF shape counts, and otherwise only an SDM shape counts. Without the
            // matching shape both sizes stay zero, so the image is always used.
            if (ProductSettings.Windows7orLater)
            {
                if (dxfShape != null)
                {
                    chartSizeX = (float)(shapeSize.Width * m_PixelsPerMetre);
                    chartSizeY = (float)(shapeSize.Height * m_PixelsPerMetre);
                }
            }
            else if (sdmShape != null)
            {
                chartSizeX = shapeSize.Width * m_PixelsPerMetre;
                chartSizeY = shapeSize.Height * m_PixelsPerMetre;
            }
            // Either dimension under the limit is enough. A 0.5 by 3 metre device at 10 pixels per
            // metre measures 5 by 30 pixels and is drawn as its image.
            if (chartSizeX < DisplayableLimitPixels || chartSizeY < DisplayableLimitPixels)
            {
                useImageInsteadOfShape = true;
            }
            return useImageInsteadOfShape;
        }
        /// <summary>
        /// Minimum on-screen width and height, in pixels, at which a shape is drawn instead of its
        /// type image.
        /// </summary>
        private float DisplayableLimitPixels = 10.0f;
        //-------------------
        // AddEditorReferenceFrame
        //-------------------
        /// <summary>
        /// Add reference frame to collection (data & image) and set the image according
        /// to the type of reference frame being added
        /// </summary>
        /// <param name="uid">Uid of the reference frame to add</param>
        private void AddEditorReferenceFrame(ReferenceFrameUID uid)
        {
            // Callers pass only UIDs that IsVisible accepted, and IsVisible already required the
            // manager to return a frame for them.
            IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(uid);
            if (!m_EditorReferenceFrames.ContainsKey(uid))
            {
                // The image is chosen by the exact runtime type of the frame's UID, from the
                // constructor's table.
                Image image = m_ImagesWithCRP[rf.GetUID().GetType()];
                string shape = rf.GetEditorDataShapeAsString();
                PointF cbmToShape = (PointF)rf.GetEditorDataCrpToShapeOrigin();
                SizeF shapeSize = (SizeF)rf.GetEditorDataSizeMetres();

                EditorReferenceFrame erf = new EditorReferenceFrame(
                        rf.GetName(),
                        rf.GetUID(),
                        rf.GetParentUID(),
                        rf.GetDistanceFromParent(),
                        rf.GetState(),
                        rf.GetStateQualifier(),
                        rf.GetBeaconCalibrationState(),
                        shapeSize,
                        cbmToShape,
                        ForeColor,
                        ShapeColor,
                        shape,
                        image);
                // The frame's own editor colour replaces the control's ShapeColor that was passed
                // to the constructor, until ShapeColor is next set on the control.
                erf.ShapeColor = rf.GetEditorDataColor();
                // The key was checked above; any failure here is logged rather than passed up to
                // the event handler.
                try
                {
                    m_EditorReferenceFrames.Add(uid, erf);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
            // Repaints even when the UID was already present.
            Invalidate();
        }
        //------------------------------------
        // GetMainObjectOffsetToSpatialEditorPixels
        //------------------------------------
        //Returns the offset of the main spatial editor object in question from the client area
        //of the spatial editor.
        private PointF GetMainObjectOffsetToSpatialEditorPixels()
        {
            PointF computedVesselOffset = new PointF(0, 0);

            // In a vehicle view the vehicle is centred: its size at the current scale is
            // subtracted from the client size and the remainder is split evenly. A 690 by 654
            // client and a 60 by 20 metre vehicle at 10.5 pixels per metre give (30, 222), so the
            // limiting axis keeps exactly the 30 pixel margin.
            if (IsVehicleSpatialEditor())
            {
                // Get spatial editor, and compute the vessel offset on it
                EditorReferenceFrame erf = m_EditorReferenceFrames[ThisSpatialEditorReferenceFrameUID];
                if (erf != null)
                {
                    RectangleF rect = (RectangleF)ClientRectangle;
                    computedVesselOffset.X = rect.Left + (float)((rect.Width - erf.SizeMetres.Width * m_PixelsPerMetre) / 2.0f);
                    computedVesselOffset.Y = rect.Top + (float)((rect.Height - erf.SizeMetres.Height * m_PixelsPerMetre) / 2.0f);
                }
            }
            else
            {
                // The other views anchor at the client centre, for example (345, 327) for a 690 by
                // 654 client.
                RectangleF rect = (RectangleF)ClientRectangle;
                computedVesselOffset = new PointF(rect.Width / 2.0f, rect.Height / 2.0f);
            }
            return computedVesselOffset;
        }
    public IDevice GetDeviceInterfaceFromReferenceFrameUID(ReferenceFrameUID rfUID)
    {
      IDevice deviceInterface = null;

      // Returns null when either manager is unset or the frame is not an IDeviceReferenceFrame.
      // Otherwise the device provider is asked for the device by the frame's UID cast to
      // DeviceUID.
      if ((m_ReferenceFrameManager != null) && (m_DeviceProvider != null))
      {
        IDeviceReferenceFrame drf = m_ReferenceFrameManager.GetReferenceFrame(rfUID) as IDeviceReferenceFrame;
        if (drf != null)
        {
          deviceInterface = m_DeviceProvider.GetDevice(drf.GetUID() as Ixmebex.UID.DeviceUID);
        }
      }

      return deviceInterface;
    }


    protected void CreateFromExistingJob()
    {
      // Walks every frame in the manager and adds the ones this view draws.
      foreach (ReferenceFrameUID rfUID in m_ReferenceFrameManager.GetAllReferenceFrames())
      {
        if (IsVisible(rfUID))
        {
          AddEditorReferenceFrame(rfUID);
        }
      }
    }

    protected void FireSelectedObjectChanged(ReferenceFrameUID uid)
    {
      // Raised only when a handler is attached; the UID passed may be null.
      if (SelectedObjectChangedEvent != null)
      {
        SelectedObjectChangedEvent(this, uid);
      }
    }

    private bool IsTransceiverPresent(ReferenceFrameUID vesselUID)
    {
       bool  transceiverOnVessel = false; 
       foreach (ReferenceFrameUID uid in m_ReferenceFrameManager.GetReferenceFrame(vesselUID).GetChildren())
       {
         if (uid is TransceiverDeviceUID)
         {
           transceiverOnVessel = true;
           break;
         }
       }
      return transceiverOnVessel;
    }

    private bool IsNSHPresent()
    {
      List<ReferenceFrameUID> rfUIDList = m_ReferenceFrameManager.GetAllReferenceFrames();
      bool nshPresent = false;
      foreach (ReferenceFrameUID rfUID in rfUIDList)
      {
        if (rfUID is NavControllerDeviceUID)
        {
          nshPresent = true;
          break;
        }
      }
      return nshPresent;
    }

    private bool IsTODPresent()
    {
      List<ReferenceFrameUID> rfUIDList = m_ReferenceFrameManager.GetAllReferenceFrames();
      bool todPresent = false;
      foreach (ReferenceFrameUID rfUID in rfUIDList)
      {
        if (rfUID is TODDeviceUID)
        {
          todPresent = true;
          break;
        }
      }
      return todPresent;
    }

    private bool IsPANPresent()
    {
      List<ReferenceFrameUID> rfUIDList = m_ReferenceFrameManager.GetAllReferenceFrames();
      bool panPresent = false;
      foreach (ReferenceFrameUID rfUID in rfUIDList)
      {
        if (rfUID is PANDeviceUID)
        {
          panPresent = true;
          break;
        }
      }
      return panPresent;
    }

    private bool IsRCDPresent()
    {
      List<ReferenceFrameUID> rfUIDList = m_ReferenceFrameManager.GetAllReferenceFrames();
      bool rcdPresent = false;
      foreach (ReferenceFrameUID rfUID in rfUIDList)
      {
        if (rfUID is RCDDeviceUID)
        {
          rcdPresent = true;
          break;
        }
      }
      return rcdPresent;
    }

    private void SpatialEditor_Resize(object sender, EventArgs e)
    {
      // The scale fits the vehicle's editor size inside the client area less the margin on both
      // sides. It takes the smaller of the two axis ratios so the whole shape fits without
      // distortion. For a 690 by 654 client and a 60 by 20 metre vehicle, (690 - 60) / 60 = 10.5
      // and (654 - 60) / 20 = 29.7, so 10.5 is used. The newMetersPerPixel values hold pixels per
      // metre. A zero dimension is a float division that yields infinity, so the other axis then
      // decides.
      if (IsVehicleSpatialEditor())
      {
        IReferenceFrame vesselRefFrame = m_ReferenceFrameManager.GetReferenceFrame(ThisSpatialEditorReferenceFrameUID);

        float shapeSizeXMetres, shapeSizeYMetres;
        shapeSizeXMetres = vesselRefFrame.GetEditorDataSizeMetres().Width;
        shapeSizeYMetres = vesselRefFrame.GetEditorDataSizeMetres().Height;

        float newMetersPerPixelX, newMetersPerPixelY;

        newMetersPerPixelX = ((base.ClientSize.Width - 2.0f * m_EditorMargin) / (float)shapeSizeXMetres);
        newMetersPerPixelY = ((base.ClientSize.Height - 2.0f * m_EditorMargin) / (float)shapeSizeYMetres);

        m_PixelsPerMetre = newMetersPerPixelX < newMetersPerPixelY ? newMetersPerPixelX : newMetersPerPixelY;
      }
      else
      {
        // Other views take the default scale here, although Paint recomputes it from the root
        // frame.
        m_PixelsPerMetre = m_DefaultPixelsPerMetre;
      }
      Invalidate();
    }

    private void SpatialEditor_Load(object sender, EventArgs e)
    {
      // Sets the scale once before the first paint.
      SpatialEditor_Resize(null, null);
    }

    private void SpatialEditor_Paint(object sender, PaintEventArgs e)
    {
      e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

      float shapeSizeXMetres, shapeSizeYMetres;
      // The scale is recomputed from the root frame's stored size on every paint and in every
      // view, using the same fit-inside-the-margin rule as Resize. Nothing is drawn while the root
      // frame is not in the dictionary.
      if (ThisSpatialEditorReferenceFrameUID == null || !m_EditorReferenceFrames.ContainsKey(ThisSpatialEditorReferenceFrameUID))
      {
        return;
      }
      shapeSizeXMetres = m_EditorReferenceFrames[ThisSpatialEditorReferenceFrameUID].SizeMetres.Width;
      shapeSizeYMetres = m_EditorReferenceFrames[ThisSpatialEditorReferenceFrameUID].SizeMetres.Height;

      SizeF newMetersPerPixel = new SizeF((base.ClientSize.Width - 2.0f * m_EditorMargin) / (float)shapeSizeXMetres,
        (base.ClientSize.Height - 2.0f * m_EditorMargin) / (float)shapeSizeYMetres);
      m_PixelsPerMetre = (newMetersPerPixel.Width < newMetersPerPixel.Height) ? newMetersPerPixel.Width : newMetersPerPixel.Height;

      // Taken after the scale is set, because the centring depends on it.
      PointF offset = GetMainObjectOffsetToSpatialEditorPixels();

      try
      {
        foreach (ReferenceFrameUID uid in m_EditorReferenceFrames.Keys)
        {
          EditorReferenceFrame erf = m_EditorReferenceFrames[uid];
          // Visibility is checked again at paint time, so a stored entry is drawn only while the
          // manager still places it in this view.
          if (IsVisible(uid))
          {
            // Only the selected frame is drawn with drawShape set.
            bool drawShape = (SelectedObjectUID == uid);


            bool useImageInsteadOfShape = UseImageInsteadOfShape(erf);

            //If we have an image and we are drawing the compartment, it may actually be the exact shape that the shape should be, so adjust it to
            //the image size and take into consideration that it may be in a different shaped compartment.
            if (useImageInsteadOfShape && erf.UID != ThisSpatialEditorReferenceFrameUID)
            {
              erf.SizeMetres = new SizeF(erf.Image.Size.Width / m_PixelsPerMetre, erf.Image.Size.Height / m_PixelsPerMetre);
              erf.CrpToCentreMetres = new PointF(-(float)(erf.Image.Size.Width / 2 - 7f) / m_PixelsPerMetre, (float)(erf.Image.Size.Height / 2 - 7f) / m_PixelsPerMetre);
            }

            if (IsVehicleSpatialEditor())
            {
              // The root vehicle is drawn at the main offset with its DXF compartment offset,
              // which is computed from the root size read above.
              if (erf.UID == ThisSpatialEditorReferenceFrameUID)
              {
                PointF compartmentOffset = new PointF(0f, 0f);
                if (ProductSettings.Windows7orLater)
                {
                  if (erf.DxfShape != null)
                  {
                    float dxfWidthRatio = (float)(shapeSizeXMetres / erf.DxfShape.Extent.Width);
                    float dxfHeightRatio = (float)(shapeSizeYMetres / erf.DxfShape.Extent.Height);
                    compartmentOffset = new PointF(
                        -(float)(erf.DxfShape.Extent.MinX * m_PixelsPerMetre * dxfWidthRatio),
                        (float)(erf.DxfShape.Extent.MinY * m_PixelsPerMetre * dxfHeightRatio));
                  }
                }
                erf.Draw(e.Graphics, m_PixelsPerMetre, offset, compartmentOffset, true, drawShape, useImageInsteadOfShape);
              }
              else if (ThisSpatialEditorReferenceFrameUID == erf.ParentUID)
              {
                PointF computedOffset = offset;
                EditorReferenceFrame erfThis = m_EditorReferenceFrames[ThisSpatialEditorReferenceFrameUID];
                PointF cbmOffsetThis = GetCRPtoTopLeftMetres(erfThis);
                PointF centerOffset = new PointF(
                        computedOffset.X + cbmOffsetThis.X * m_PixelsPerMetre,
                        computedOffset.Y + cbmOffsetThis.Y * m_PixelsPerMetre);

                IPositionXYZ distFromParent = erf.GetDistanceFromParent();
                PointF cbmOffset = GetCRPtoTopLeftMetres(erf);
                PointF cbmOffsetPixels = new PointF(
                    (float)(distFromParent.X - cbmOffset.X) * m_PixelsPerMetre,
                    (float)(-distFromParent.Y - cbmOffset.Y) * m_PixelsPerMetre);

                computedOffset = new PointF(
                    centerOffset.X + cbmOffsetPixels.X,
                    centerOffset.Y + cbmOffsetPixels.Y);

                erf.Draw(e.Graphics, m_PixelsPerMetre, computedOffset, new PointF(0f, 0f), true, drawShape, useImageInsteadOfShape);
              }
            }
            else if (ThisSpatialEditorReferenceFrameUID == MobileObjectsSpatialEditorReferenceFrameUID)
            {
              // A mobile object sits at the client centre plus its distance from parent, minus its
              // CRP-to-top-left distance, with Y negated.
              if (IsVisible(erf.UID))
              {
                PointF computedOffset = offset;
                IPositionXYZ distFromParent = erf.GetDistanceFromParent();
                PointF cbmOffset = GetCRPtoTopLeftMetres(erf);

                computedOffset.X += (float)(distFromParent.X - cbmOffset.X) * m_PixelsPerMetre;
                computedOffset.Y += (float)(-distFromParent.Y - cbmOffset.Y) * m_PixelsPerMetre;
                erf.Draw(e.Graphics, m_PixelsPerMetre, computedOffset, new PointF(0f, 0f), true, drawShape, useImageInsteadOfShape);
              }
            }
            else if (ThisSpatialEditorReferenceFrameUID == ArraysSpatialEditorReferenceFrameUID)
            {
              if (IsVisible(erf.UID))
              {
                // Arrays are drawn at the client centre offset itself, without their distance from
                // parent.
                if (erf.UID is Ixmebex.UID.ArrayReferenceFrameUID)
                {
                  PointF computedOffset = offset;
                  erf.Draw(e.Graphics, m_PixelsPerMetre, computedOffset, new PointF(0f, 0f), true, drawShape, useImageInsteadOfShape);
                }
                else if (erf.UID is Ixmebex.UID.BeaconDeviceUID)
                {
                  // A beacon is placed from its parent array's CRP, so the array must already be
                  // in the dictionary. The arithmetic matches the vehicle child case.
                  PointF computedOffset = offset;
                  EditorReferenceFrame erfThis = m_EditorReferenceFrames[erf.ParentUID];
                  PointF cbmOffsetThis = GetCRPtoTopLeftMetres(erfThis);
                  PointF centerOffset = new PointF(
                          computedOffset.X + cbmOffsetThis.X * m_PixelsPerMetre,
                          computedOffset.Y + cbmOffsetThis.Y * m_PixelsPerMetre);

                  PointF cbmOffset = GetCRPtoTopLeftMetres(erf);
                  IPositionXYZ distFromParent = erf.GetDistanceFromParent();
                  PointF cbmOffsetPixels = new PointF(
                      (float)(distFromParent.X - cbmOffset.X) * m_PixelsPerMetre,
                      (float)(-distFromParent.Y - cbmOffset.Y) * m_PixelsPerMetre);

                  computedOffset = new PointF(
                      centerOffset.X + cbmOffsetPixels.X,
                      centerOffset.Y + cbmOffsetPixels.Y);

                  erf.Draw(e.Graphics, m_PixelsPerMetre, computedOffset, new PointF(0f, 0f), true, drawShape, useImageInsteadOfShape);
                }
              }
            }
          }
        }
      }

      catch (Exception ex)
      {
        // A failure is logged and ends this paint pass, so frames after the failing one are not
        // drawn until the next paint.
        WindowsEvent.Log(ex);
      }
    }

    //-------------------------------
    // GetCRPtoTopLeftMetres
    //-------------------------------
    //Computes the offset from an object's center of rotational movement (axis of movement)
    //to the top left corner of its shape in meters.
    private PointF GetCRPtoTopLeftMetres(EditorReferenceFrame erf)
    {
      SizeF leftCompartmentSize = new SizeF(0f, 0f);

      // A frame drawn as an image has its CRP-to-top-left distance at half its size.
      if (UseImageInsteadOfShape(erf))
      {
        leftCompartmentSize = new SizeF(erf.SizeMetres.Width / 2, erf.SizeMetres.Height / 2);
      }
      else
      {
        // A DXF outline is measured from the left edge (MinX) and the top edge (MaxY) of its
        // extent, scaled to the frame's size in metres. Extent MinX -5 and MaxY 3 on a 20 by 10
        // extent drawn at 40 by 20 metres give (10, 6). The SDM case uses MinY and its own extents
        // instead.
        if (ProductSettings.Windows7orLater)
        {
          if (erf.DxfShape != null)
          {
            leftCompartmentSize = new SizeF(
                (float)Math.Abs(erf.DxfShape.Extent.MinX * erf.SizeMetres.Width / erf.DxfShape.Extent.Width),
                (float)Math.Abs(erf.DxfShape.Extent.MaxY * erf.SizeMetres.Height / erf.DxfShape.Extent.Height));
          }
        }
        else if (erf.SdmShape != null)
        {
          leftCompartmentSize = new SizeF(
              (float)Math.Abs(erf.SdmShape.MinX * erf.SizeMetres.Width / erf.SdmShape.HorizontalExtent),
              (float)Math.Abs(erf.SdmShape.MinY * erf.SizeMetres.Height / erf.SdmShape.VerticalExtent));
        }
      }
      // The CRP's offset from the centre is applied last, with X added and Y subtracted. With
      // CrpToCentreMetres of (2, 1), the example above returns (12, 5) metres.
      return new PointF(leftCompartmentSize.Width + erf.CrpToCentreMetres.X,
                            leftCompartmentSize.Height - erf.CrpToCentreMetres.Y);
    }
    #endregion
  }
}
