/*
 * Keeps two NavText panels filled with one group per reference frame, and decides whether those
 * panels show as one column or two. Groups are always added to the first panel. RecalcLayout then
 * trial-lays them out at full and half width, and either moves them all into the first panel or
 * splits them, in sorted order, across both. Position observations are matched to a group by their
 * parent frame and written as grid, range/bearing or latitude/longitude text. INS device
 * observations fill the aiding-age and 1DRMS lines. Initialize must run before any other member,
 * since every method reaches the panels and split containers it stores.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.Helpers;
using Ixmebex.UIControls;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Observations;
using Ixmebex.NReferenceFrame;
using Ixmebex.Tracking;
using Ixmebex.Time;
using Ixmebex.FilterMgr;

namespace Ixmebex.UI
{
    /// <summary>
    /// Holds no groups of its own. Every group lives in one of the two NavText controls, so each
    /// lookup by frame UID asks the first control and then the second.
    /// </summary>
    public class NavTextManager
    {
        #region Data
        #region members
        // changed from 290 --which was original (mini-viewer) specifc -- out of respect for multi-screen
        // re-size was too small for new size.  fitting too much text into width to left of scroller. Line length?
        // So use this width instead and we might stop clipping out the '=' in favour of the 'seconds'
        public const int SingleColumnDefaultWidth = 366;
        /// <summary>
        /// Shared width for the nav text area. It is the outer splitter distance in either layout,
        /// it is halved for the inner splitter in dual mode, and it is the trial width when
        /// choosing between layouts. It is updated when the user drags the outer splitter.
        /// </summary>
        private int m_Chart_DualNavText_SplitContainerSplitterDistance = SingleColumnDefaultWidth;
        public int Chart_DualNavText_SplitContainerSplitterDistance
        {
            get { return m_Chart_DualNavText_SplitContainerSplitterDistance; }
            set { m_Chart_DualNavText_SplitContainerSplitterDistance = value; }
        }

        // as to whether we want single or dual columns
        public const int DualColumnDefaultWidth = 300;

        /// <summary>
        /// Set by SetRangeBearingMode and cleared by SetCartesianMode. UpdateTextData reads it to
        /// choose range/bearing text, but only while the subscribed frame of reference is not the
        /// world frame.
        /// </summary>
        private bool m_bShowRangeBearingWhenInLocalFrame;
        private Ixmebex.Time.ITimeProvider m_TimeProvider;
        private IMainUIHost m_MainUIHost;
        private Ixmebex.NReferenceFrame.IReferenceFrameManager m_ReferenceFrameManager;
        private Ixmebex.FilterMgr.IFilterManager m_FilterManager;

        private SplitContainer m_Chart_DualNavText_SplitContainer;
        private SplitContainer m_NavText1_NavText2_SplitContainer;
        private Ixmebex.UIControls.NavText m_NavTextControl1;
        private Ixmebex.UIControls.NavText m_NavTextControl2;
        /// <summary>
        /// Filter IDs fetched once in Initialize. UpdateTextData compares each observation's
        /// FilterUID with them to decide whether the Kalman lines or the INS lines receive the
        /// text; observations from any other filter change no line.
        /// </summary>
        private Ixmebex.UID.DataObjectUID m_KalmanUID;
        private Ixmebex.UID.DataObjectUID m_InsPassThroughUID;
        /// <summary>
        /// A new world frame UID, compared with == against the host's subscribed frame of reference
        /// to tell the absolute display from a local frame.
        /// </summary>
        private Ixmebex.UID.WorldReferenceFrameUID m_WorldUID;
        /// <summary>
        /// Placeholder written into a data line when it is created, cleared, or switched between
        /// grid and range/bearing labels, so an old figure never appears under a new label.
        /// </summary>
        private string m_EmptyNavText = "········";

        /// <summary>
        /// When true, RecalcLayout returns at once. A caller can set it while making several
        /// changes, then clear it and call RecalcLayout once.
        /// </summary>
        public bool SuppressReCalcLayout { get; set; }

        // remember the last set of aiding values received so that we can update the status if the height of the text changes
        // removing the alarms on the ins and doing it here means we can also grey out the items and deal with multiple Kalman filters (meaning can have X INS's as well!)
        private double m_LastTimeSinceINSAidingSeconds = Double.NaN;
        public double LastTimeSinceINSAidingSeconds
        {
            get { return m_LastTimeSinceINSAidingSeconds; }
            set { m_LastTimeSinceINSAidingSeconds = value; }
        }

        /// <summary>
        /// Horizontal error figure derived in UpdateINSDeviceObservations as the root sum of
        /// squares of the major and minor error axes. It stays NaN until then, and NaN is shown as
        /// empty text.
        /// </summary>
        private double m_LastINS1DRMS = Double.NaN;
        public double LastINS1DRMS
        {
            get { return m_LastINS1DRMS; }
            set { m_LastINS1DRMS = value; }
        }

        /// <summary>
        /// Last raw error-ellipse values from a navigation quality observation, stored alongside
        /// the derived 1DRMS. They are exposed through the properties only and are not drawn by
        /// this class.
        /// </summary>
        private double m_LastINSPositionErrorMajor = Double.NaN;
        public double LastINSPositionErrorMajor
        {
            get { return m_LastINSPositionErrorMajor; }
            set { m_LastINSPositionErrorMajor = value; }
        }

        private double m_LastINSPositionErrorMinor = Double.NaN;
        public double LastINSPositionErrorMinor
        {
            get { return m_LastINSPositionErrorMinor; }
            set { m_LastINSPositionErrorMinor = value; }
        }

        private double m_LastINSPositionErrorTheta = Double.NaN;
        public double LastINSPositionErrorTheta
        {
            get { return m_LastINSPositionErrorTheta; }
            set { m_LastINSPositionErrorTheta = value; }
        }

        /// <summary>
        /// Reads only the first control, because the setter always writes the same value to both.
        /// </summary>
        public bool IsMaster
        {
            // both controls should always be in the slave mode.
            get
            {
                return m_NavTextControl1.IsMaster;
            }
            set
            {
                m_NavTextControl1.IsMaster = value;
                m_NavTextControl2.IsMaster = value;
            }
        }
        #endregion members

        #region properties

        /// <summary>
        /// Reads the first control only. The setter shows or hides both panels together, while
        /// Panel2Collapsed separately hides the second control when the layout collapses to one
        /// column.
        /// </summary>
        public bool Visible
        {
            get
            {
                return m_NavTextControl1.Visible;
            }
            set
            {
                m_NavTextControl1.Visible = value;
                m_NavTextControl2.Visible = value;
            }
        }

        #endregion properties
        #endregion Data

        #region constructor

        public NavTextManager()
        {
            SuppressReCalcLayout = false;
            // The handler is empty, so text appears in a new unit only when the next observation
            // is formatted through DisplayUnits.
            DisplayUnits.ChangedEvent += new DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);
        }

        private void DisplayUnits_ChangedEvent(UnitType unitType, UnitValue newUnits)
        {
        }
        #endregion constructor

        #region public methods
        /// <summary>
        /// Stores the host, managers, split containers and both panels, then chains the panels so
        /// the second follows the first's layout. Must run once before any other member is used.
        /// </summary>
        public void Initialize(IMainUIHost iMainUIHost,
                               Ixmebex.NReferenceFrame.IReferenceFrameManager iRFM,
                               Ixmebex.FilterMgr.IFilterManager iFM,
                               SplitContainer chartSplitContainer,
                               SplitContainer dualNavTextSplitContainer,
                               Ixmebex.UIControls.NavText navTextCtrl1,
                               Ixmebex.UIControls.NavText navTextCtrl2,
                               ITimeProvider itp)
        {
            m_TimeProvider = itp;

            m_MainUIHost = iMainUIHost;
            m_ReferenceFrameManager = iRFM;
            m_FilterManager = iFM;

            m_Chart_DualNavText_SplitContainer = chartSplitContainer;
            m_NavText1_NavText2_SplitContainer = dualNavTextSplitContainer;
            m_NavTextControl1 = navTextCtrl1;
            m_NavTextControl2 = navTextCtrl2;

            // The Kalman and INS pass-through IDs are read once here, so the filter manager must
            // already hold them when Initialize runs.
            m_KalmanUID = m_FilterManager.GetKalmanID();
            m_InsPassThroughUID = m_FilterManager.GetINSPassthroughID();
            m_WorldUID = new WorldReferenceFrameUID();

            // The second control should never update its layout, BUT it still needs to know details of the first control    
            m_NavTextControl1.PerformFullReCalcLayout = true;
            m_NavTextControl2.PerformFullReCalcLayout = false;
            // Only the first control does the full layout, and its ReCalcLayoutOccurred event
            // hands the resulting sizes to the second control. The second control's handler is
            // subscribed first, so with normal multicast ordering it is updated before this
            // manager's own handler runs.
            m_NavTextControl1.ReCalcLayoutOccurredEvent += new Ixmebex.UIControls.NavText.ReCalcLayoutOccurredDelegate(m_NavTextControl2.NavText_ReCalcLayoutOccurredHandler);
            // we use this callback to re-balance
            m_NavTextControl1.ReCalcLayoutOccurredEvent += new Ixmebex.UIControls.NavText.ReCalcLayoutOccurredDelegate(m_NavTextControl1_ReCalcLayoutOccurredEvent);
        }

        /// <summary>
        /// Empties both controls, sorts the groups and deals them out in order: the first half,
        /// rounded up, to the left control and the rest to the right. For example, 5 groups give
        /// half = 2, raised to 3, so groups 0 to 2 go left and 3 to 4 go right. Four groups split 2
        /// and 2, and zero groups leave both controls empty.
        /// </summary>
        private void BalanceNavTextControls()
        {
            // get all groups
            NavTextGroupCollection groups = RemoveAllGroups();
            // sort them by last change time     
            groups.Sort();

            // Add back in the groups but this time we split them between the two controls
            int count = groups.Count;
            // Integer division rounds down, so the odd-count check below puts the extra group on
            // the left.
            int half = count / 2;

            // figure out how many in the left one 
            // put an odd number on the left, even numbers down the middle gives best chance of a balance..
            // So we may as well add one if there is an odd number
            if ((count & 1) != 0)
            {
                half++;
            }
            // first half on the first control, second half on the second
            for (int i = 0; i < half; i++)
            {
                NavTextGroup group = groups[i];
                m_NavTextControl1.AddGroup(this, group);
            }
            for (int i = half; i < count; i++)
            {
                NavTextGroup group = groups[i];
                m_NavTextControl2.AddGroup(this, group);
            }
        }

        // parent is used to ensure the ref counter gets updated
        private NavTextGroupCollection GetCloneOfAllGroups(INavText parent)
        {
            // Combine the collections into one, and sort it
            NavTextGroupCollection combined = new NavTextGroupCollection(parent);

            // Clones are taken from both controls so that trial layouts can run on copies owned by
            // the given parent without moving or reordering the live groups.
            combined.AddRange(m_NavTextControl1.GetNavTextGroupCollectionClone(parent));
            combined.AddRange(m_NavTextControl2.GetNavTextGroupCollectionClone(parent));

            // sort the group according to latest time inserted
            combined.Sort();

            return combined;
        }

        /// <summary>
        /// Detaches every group from both controls and returns them in one sorted collection with
        /// no parent. The caller must add them back to a control, or they are no longer shown.
        /// </summary>
        public NavTextGroupCollection RemoveAllGroups()
        {
            // Then remove all groups from the navball display and combine them
            NavTextGroupCollection combined = new NavTextGroupCollection(null);

            combined.AddRange(m_NavTextControl1.RemoveAllGroups());
            combined.AddRange(m_NavTextControl2.RemoveAllGroups());

            // sort the group according to latest time inserted
            combined.Sort();


            // force an update of the display 
            m_NavTextControl1.Invalidate();
            // Both controls are invalidated so the emptied panels repaint even if no group is
            // added back.
            m_NavTextControl2.Invalidate();

            return combined;
        }

        // this takes the current control and works out whether it will fit down the side   
        private bool IsSingleColumnLayoutBetterThanDualColumnLayout()
        {
            // Get the best guess case we can fit ~26 items each of a given size
            // In each case we need the height of the control to do this, and the width
            // to do the text layout we do need the controls to do this though so they need to be programmatically made...
            // Assume that our generic width 
            // One control could hold them all
            // Return true if then so we can set the column to 1
            float fOne_Fg_Height = 0;
            float fOne_Fg_Width = 0;
            float fOne_Fg_FontSize = 0;

            float fTwo_Fg_Height = 0;
            float fTwo_Fg_Width = 0;
            float fTwo_Fg_FontSize = 0;

            // Both trial sizes keep the first control's client height. The single-column trial
            // uses the full shared width and the dual-column trial uses half of it, so 366 gives
            // 366 and 183.
            Size szOne = m_NavTextControl1.ClientSize;
            Size szTwo = m_NavTextControl1.ClientSize;
            szOne.Width = Chart_DualNavText_SplitContainerSplitterDistance;
            szTwo.Width = Chart_DualNavText_SplitContainerSplitterDistance / 2;

            NavTextTrialer ntcOne = new NavTextTrialer();
            // The trial owners hold cloned groups, so TryRecalcLayout can size fonts for them
            // without disturbing what is on screen.
            NavTextGroupCollection one = GetCloneOfAllGroups(ntcOne);
            // get a copy of them so we don't mess with them globally
            ntcOne.AddRange(one);
            // TryRecalcLayout reports the height, font size and width the groups would need at the
            // trial size. Only the font size feeds the decision below.
            m_NavTextControl1.TryRecalcLayout(szOne, one, out fOne_Fg_Height, out fOne_Fg_FontSize, out fOne_Fg_Width);

            NavTextTrialer ntcTwo = new NavTextTrialer();

            NavTextGroupCollection two = new NavTextGroupCollection(ntcTwo);
            // Only the left half of the split is trialled, rounded up in the same way as
            // BalanceNavTextControls, because the left column always holds the larger half.
            int count2 = one.Count;
            int half = count2 / 2;
            if ((count2 & 1) != 0)
            {
                half++;
            }
            // first half on the first control, second half on the second
            for (int i = 0; i < half; i++)
            {
                NavTextGroup group = one[i];
                two.Add(group);
            }

            m_NavTextControl1.TryRecalcLayout(szTwo, two, out fTwo_Fg_Height, out fTwo_Fg_FontSize, out fTwo_Fg_Width);

            // One column wins when its font would be at least as large as the left column's font
            // in the dual layout, so a tie also chooses one column.
            return (fOne_Fg_FontSize >= fTwo_Fg_FontSize);
        }
        // this is used if one of the children changes size 
        public void RecalcLayout()
        {
            // if we are making changes, we suppress the recalclayout until we've finished.
            if (SuppressReCalcLayout) { return; }

            // Suppression here to save side effects when calling multiple RecalcLayout
            m_NavTextControl1.SuppressRecalcLayout = true;
            // Both controls are suppressed while groups move between them, so no AddGroup or
            // AddRange triggers its own relayout. After the move, a single RecalcLayout on the
            // first control runs, and its event updates the second.
            m_NavTextControl2.SuppressRecalcLayout = true;

            // should we go down one column?
            if (IsSingleColumnLayoutBetterThanDualColumnLayout())
            {
                // Single column: every group, in sorted order, goes into the first control before
                // the second panel is collapsed.
                NavTextGroupCollection combined = RemoveAllGroups();
                m_NavTextControl1.AddRange(combined);
                // collapse the second panel
                if (!Panel2Collapsed)
                {
                    Panel2Collapsed = true;
                }
            }
            else
            {
                // expand the second panel
                if (Panel2Collapsed)
                {
                    // The second panel is expanded before balancing, so the right control is shown
                    // at its half width when it receives its share of the groups.
                    Panel2Collapsed = false;
                }
                BalanceNavTextControls();
            }
            m_NavTextControl1.SuppressRecalcLayout = false;
            m_NavTextControl2.SuppressRecalcLayout = false;
            // Only the first control is relaid out; its ReCalcLayoutOccurred event passes the
            // sizes on to the second.
            m_NavTextControl1.RecalcLayout();
        }

        private void m_NavTextControl1_ReCalcLayoutOccurredEvent(bool bFontSizeDecreased, bool bVerticalReductionDone, float fIdealGroupLabelFontSize, float fIdealInfoLineLabelFontSize, float fIdealInfoLineDataFontSize)
        {
            // this is a change of the state, but the balancing shall be done in other spots.
            // Because we could be in one or two panel view, recalc layout will give us that decsion
        }

        /// <summary>
        /// Collapsing hides the second control, collapses the inner split and sets both splitters
        /// to the full shared width. Expanding sets the inner splitter to half that width (366
        /// gives 183) and the outer to the full width, then uncollapses the panel and shows the
        /// second control. The two branches run their steps in opposite orders.
        /// </summary>
        public bool Panel2Collapsed
        {
            get
            {
                return m_NavText1_NavText2_SplitContainer.Panel2Collapsed;
            }
            set
            {
                if (value)
                {
                    m_NavTextControl2.Visible = false;

                    // MUST BE BEFORE HIDING PANEL 2 COLLAPSED!!!
                    m_NavText1_NavText2_SplitContainer.Panel2Collapsed = true;


                    // With the second panel gone, both splitters get the full shared width so the
                    // single column fills the nav text area.
                    m_Chart_DualNavText_SplitContainer.SplitterDistance = this.Chart_DualNavText_SplitContainerSplitterDistance;
                    m_NavText1_NavText2_SplitContainer.SplitterDistance = this.Chart_DualNavText_SplitContainerSplitterDistance;
                }
                else
                {
                    m_NavText1_NavText2_SplitContainer.SplitterDistance = this.Chart_DualNavText_SplitContainerSplitterDistance / 2;
                    // bottom split container
                    m_Chart_DualNavText_SplitContainer.SplitterDistance = this.Chart_DualNavText_SplitContainerSplitterDistance;

                    m_NavText1_NavText2_SplitContainer.Panel2Collapsed = false;
                    m_NavTextControl2.Visible = true;
                }
            }
        }

        /// <summary>
        /// Add a reference frame to the NavText display
        /// </summary>
        /// <param name="iRF"></param>
        public void AddReferenceFrameToNavTextDisplay(IReferenceFrame iRF, bool bRecalculateLayout = true)
        {
            // A null frame is ignored. Otherwise a new group is built with three position lines
            // for every frame, plus a hidden error line and five INS lines for vehicles only. It
            // is added to the first control, and the layout pass then decides which column it ends
            // up in.
            if (iRF == null)
            {
                return;
            }

            Ixmebex.UID.ReferenceFrameUID uid = iRF.GetUID();

            // Group with group label (top bit)
            NavTextGroup group = new NavTextGroup();
            // group info lines..

            // technically blank string is problematic EVENTUALLY when scrolling occurs longer strings have been brought back into the display.
            // try 1 character - need forced update
            NavTextString utmEastingsInfoLine = new NavTextString(m_EmptyNavText);
            NavTextString utmNorthingsInfoLine = new NavTextString(m_EmptyNavText);
            NavTextString depthInfoLine = new NavTextString(m_EmptyNavText);
            // This line is created without the placeholder and is only configured and added for
            // vehicles. ClearNavTextData also skips it.
            NavTextString xyzErrorsInfoLine = new NavTextString();
            // Append for INS position
            NavTextString insEastingsInfoLine = new NavTextString(m_EmptyNavText);
            NavTextString insNorthingsInfoLine = new NavTextString(m_EmptyNavText);
            NavTextString insDepthInfoLine = new NavTextString(m_EmptyNavText);
            NavTextString ins1DrmsInfoLine = new NavTextString(m_EmptyNavText);
            NavTextString insLastAidedInfoLine = new NavTextString(m_EmptyNavText);

            // the group.Bounds isn't used for anything here, so we can pass in the same for every group.
            group.Bounds = new Rectangle(0, 0, 584, 180);

            // displayed in the same place as the automatic positioning KF estimates, in kalman-filter coordinates (x,y)
            string finalLabelNameToUse = iRF.GetName();
            // A vehicle reference point's label becomes its own name, the marker %%% and its
            // parent's name. If the parent UID or frame is missing, the plain name is used.
            // UpdateNavTextGroupState builds the label the same way, so both must change together,
            // or every state update will see a different label and relayout.
            if (iRF.GetUID() is VehicleReferencePointReferenceFrameUID)
            {
                // 'handling' nav position of reference point.  Could get silly, but because it's planned
                // for a vessel, the obvious thing to do is append the name of the vessel which is also nice and clear.
                ReferenceFrameUID parentUid = iRF.GetParentUID();
                if (parentUid != null)
                {
                    IReferenceFrame iParentIRF = m_ReferenceFrameManager.GetReferenceFrame(parentUid);
                    if (iParentIRF != null)
                    {
                        string parentLabel = iParentIRF.GetName();
                        finalLabelNameToUse = finalLabelNameToUse + "%%%" + parentLabel;
                    }
                }
            }
            group.GroupLabel = finalLabelNameToUse;

            group.CurrentGroupImageType = GeneralUIHelpers.GetImageTypeForReferenceFrameUID(uid);
            group.DeviceColor = iRF.Data.KeyColor;

            utmEastingsInfoLine.Field = NavTextField.Eastings;
            utmEastingsInfoLine.LabelText = "Eastings";
            utmEastingsInfoLine.Parent = group;
            // Each position line is marked invalid after 7 seconds without new data.
            // AgeAffectsStopwatch ties this line's age to the group stopwatch, and HideDataWhenOld
            // false keeps the last value on screen once it is old.
            utmEastingsInfoLine.TimeToInvalidSeconds = 7.0;  // Need initial stare time in the NavText
            utmEastingsInfoLine.CurrentImageType = ImageProvider.ImageType.RedLED; // bullet point / circle
            utmEastingsInfoLine.Visible = true; // we always want this visible, not something to be toggled!
            utmEastingsInfoLine.AgeAffectsStopwatch = true;
            utmEastingsInfoLine.HideDataWhenOld = false;// bug 20170323 Could break other stuff with this?

            utmNorthingsInfoLine.Field = NavTextField.Northings;
            utmNorthingsInfoLine.LabelText = "Northings";
            utmNorthingsInfoLine.Parent = group;
            utmNorthingsInfoLine.TimeToInvalidSeconds = 7.0;  // Need initial stare time in the NavText
            utmNorthingsInfoLine.CurrentImageType = ImageProvider.ImageType.RedLED; // bullet point / circle
            utmNorthingsInfoLine.Visible = true; // we always want this visible, not something to be toggled!
            utmNorthingsInfoLine.AgeAffectsStopwatch = true;
            utmNorthingsInfoLine.HideDataWhenOld = false;// bug 20170323 Could break other stuff with this?

            depthInfoLine.Field = NavTextField.Depth;
            depthInfoLine.LabelText = "Depth";
            depthInfoLine.Parent = group;
            depthInfoLine.TimeToInvalidSeconds = 7.0;  // Need initial stare time in the NavText
            depthInfoLine.CurrentImageType = ImageProvider.ImageType.RedLED; // bullet point / circle
            depthInfoLine.Visible = true; // we always want this visible, not something to be toggled!
            depthInfoLine.AgeAffectsStopwatch = true;
            depthInfoLine.HideDataWhenOld = false;// bug 20170323 Could break other stuff with this?

            // Vehicle-only lines. The error line and the INS lines start hidden and are shown by
            // SetINSTextVisibility. The INS lines use the green LED, always draw in the new-data
            // colour, and their age does not drive the stopwatch.
            if (uid is VehicleReferenceFrameUID)
            {
                xyzErrorsInfoLine.Field = NavTextField.XDefRmsCEP68;
                xyzErrorsInfoLine.DataText = string.Empty;
                xyzErrorsInfoLine.LabelText = string.Empty;
                xyzErrorsInfoLine.Parent = group;
                xyzErrorsInfoLine.TimeToInvalidSeconds = 7.0;// Need initial stare time in the NavText
                xyzErrorsInfoLine.Visible = false;
                xyzErrorsInfoLine.AgeAffectsStopwatch = false;

                // Set up the INS text blocks
                insEastingsInfoLine.Field = NavTextField.INSEastings;
                insEastingsInfoLine.LabelText = "Eastings";
                insEastingsInfoLine.Parent = group;
                insEastingsInfoLine.TimeToInvalidSeconds = 7.0;  // Need initial stare time in the NavText
                insEastingsInfoLine.CurrentImageType = ImageProvider.ImageType.GreenLED; // bullet point / circle
                insEastingsInfoLine.Visible = false;// turn these on if the status packet says they are true
                insEastingsInfoLine.UseForcedAlwaysNewColour = true;
                insEastingsInfoLine.AgeAffectsStopwatch = false;
                insEastingsInfoLine.HideDataWhenOld = false;// bug 20170323 Could break other stuff with this?      

                insNorthingsInfoLine.Field = NavTextField.INSNorthings;
                insNorthingsInfoLine.LabelText = "Northings";
                insNorthingsInfoLine.Parent = group;
                insNorthingsInfoLine.TimeToInvalidSeconds = 7.0;  // Need initial stare time in the NavText
                insNorthingsInfoLine.CurrentImageType = ImageProvider.ImageType.GreenLED; // bullet point / circle
                insNorthingsInfoLine.Visible = false;// turn these on if the status packet says they are true
                insNorthingsInfoLine.UseForcedAlwaysNewColour = true;
                insNorthingsInfoLine.AgeAffectsStopwatch = false;

                insNorthingsInfoLine.HideDataWhenOld = false;// bug 20170323 Could break other stuff with this?

                insDepthInfoLine.Field = NavTextField.INSDepth;
                insDepthInfoLine.LabelText = "Depth";
                insDepthInfoLine.Parent = group;
                insDepthInfoLine.TimeToInvalidSeconds = 7.0;  // Need initial stare time in the NavText
                insDepthInfoLine.CurrentImageType = ImageProvider.ImageType.GreenLED; // bullet point / circle
                insDepthInfoLine.Visible = false;// turn these on if the status packet says they are true
                insDepthInfoLine.UseForcedAlwaysNewColour = true;
                insDepthInfoLine.AgeAffectsStopwatch = false;

                insDepthInfoLine.HideDataWhenOld = false;// bug 20170323 Could break other stuff with this?

                ins1DrmsInfoLine.Field = NavTextField.INS1DRMS;
                ins1DrmsInfoLine.LabelText = "1DRMS";
                ins1DrmsInfoLine.Parent = group;
                ins1DrmsInfoLine.TimeToInvalidSeconds = 7.0;  // Need initial stare time in the NavText
                ins1DrmsInfoLine.CurrentImageType = ImageProvider.ImageType.GreenLED; // bullet point / circle
                ins1DrmsInfoLine.Visible = false;// turn these on if the status packet says they are true
                ins1DrmsInfoLine.UseForcedAlwaysNewColour = true;
                ins1DrmsInfoLine.AgeAffectsStopwatch = false;

                ins1DrmsInfoLine.HideDataWhenOld = false;// bug 20170323 Could break other stuff with this?

                insLastAidedInfoLine.Field = NavTextField.INSTimeSinceLastAiding;
                insLastAidedInfoLine.LabelText = "Last Aided";
                insLastAidedInfoLine.Parent = group;
                insLastAidedInfoLine.TimeToInvalidSeconds = 7.0;  // Need initial stare time in the NavText
                insLastAidedInfoLine.CurrentImageType = ImageProvider.ImageType.GreenLED; // bullet point / circle
                insLastAidedInfoLine.Visible = false;// turn these on if the status packet says they are true
                insLastAidedInfoLine.UseForcedAlwaysNewColour = true;
                insLastAidedInfoLine.AgeAffectsStopwatch = false;

                insLastAidedInfoLine.HideDataWhenOld = false;// bug 20170323 Could break other stuff with this?
            }

            if (uid is VehicleReferenceFrameUID)
            {
                // The array order is the display order: the three Kalman position lines, then the
                // error line, then the INS block.
                group.InfoLines.AddRange(new NavTextString[] { utmEastingsInfoLine, utmNorthingsInfoLine, depthInfoLine, xyzErrorsInfoLine, insEastingsInfoLine, insNorthingsInfoLine, insDepthInfoLine, ins1DrmsInfoLine, insLastAidedInfoLine });
            }
            else
            {
                // Non-vehicle frames get only the three position lines, so the INS and error line
                // objects created above are not attached to any group.
                group.InfoLines.AddRange(new NavTextString[] { utmEastingsInfoLine, utmNorthingsInfoLine, depthInfoLine });
            }

            group.Location = new Point(0, 0);

            group.SourceUID = iRF.GetUID();

            #region set state block

            // The state image is set only for frames that are neither vehicles nor vehicle
            // reference points. It is derived from the beacon calibration state, the parent and
            // the top-level parent, and UpdateNavTextGroupState refreshes it with the same rule.
            if (!(uid is VehicleReferenceFrameUID)
                && (!(uid is VehicleReferencePointReferenceFrameUID))
               )
            {
                ImageProvider.ImageType blockType = GeneralUIHelpers.GetStateImageTypeForReferenceFrameUID(uid,
                    iRF.GetBeaconCalibrationState(),
                    iRF.GetParentUID(),
                    m_ReferenceFrameManager.GetTopLevelParent(uid));
                group.CurrentStateImageType = blockType;
            }

            #endregion set state block

            // Done creating group, add it to display
            m_NavTextControl1.AddGroup(this, group);

            // With bRecalculateLayout false, the new group stays on the first control until a
            // later RecalcLayout. This lets a caller add many frames and lay them out once.
            if (bRecalculateLayout)
            {
                RecalcLayout();
            }

            // turn on the INS aiding text if the INS is there.  If there was an INS then this would aid with the addition of data.
            // otherwise we have a delay between adding the lines and receiving the first
            // packet.--- so this call MUST occur.
            if (m_MainUIHost.IsAnINSParentVehicle(uid))
            {
                // This runs after the layout pass, so the group may already sit in the second
                // control; SetINSTextVisibility searches both.
                SetINSTextVisibility(uid, true);
            }
        }

        // Sets the visibility of both 'kalman derived' and straight from pass through text
        public void SetINSTextVisibility(ReferenceFrameUID uid, bool bVisible)
        {
            // Looks the group up in both controls, but only walks the second control's group when
            // the first has none for this UID. The five INS lines and the error line all take the
            // same visibility. The three Kalman position lines are never touched, and a UID with
            // no group does nothing.
            NavTextGroup group = m_NavTextControl1.GetGroup(uid);
            NavTextGroup group2 = m_NavTextControl2.GetGroup(uid);
            if (group != null)
            {
                foreach (NavTextString nts in group.InfoLines)
                {
                    // this is the preferred set, it is also used by the INSpassthrough
                    if (nts.Field == NavTextField.INSEastings)
                    {
                        nts.Visible = bVisible;
                    }
                    else if (nts.Field == NavTextField.INSNorthings)
                    {
                        nts.Visible = bVisible;
                    }
                    else if (nts.Field == NavTextField.INSDepth)
                    {
                        nts.Visible = bVisible;
                    }
                    else if (nts.Field == NavTextField.INS1DRMS)
                    {
                        nts.Visible = bVisible;
                    }
                    else if (nts.Field == NavTextField.INSTimeSinceLastAiding)
                    {
                        nts.Visible = bVisible;
                    }
                    // the rest are here because they can't toggle on a state being uncertane
                    else if (nts.Field == NavTextField.XDefRmsCEP68)
                    {
                        nts.Visible = bVisible;
                    }
                }
            }
            else if (group2 != null)
            {
                foreach (NavTextString nts in group2.InfoLines)
                {
                    // this is the preferred set, it is also used by the INSpassthrough
                    if (nts.Field == NavTextField.INSEastings)
                    {
                        nts.Visible = bVisible;
                    }
                    else if (nts.Field == NavTextField.INSNorthings)
                    {
                        nts.Visible = bVisible;
                    }
                    else if (nts.Field == NavTextField.INSDepth)
                    {
                        nts.Visible = bVisible;
                    }
                    else if (nts.Field == NavTextField.INS1DRMS)
                    {
                        nts.Visible = bVisible;
                    }
                    else if (nts.Field == NavTextField.INSTimeSinceLastAiding)
                    {
                        nts.Visible = bVisible;
                    }
                    // the rest are here because they can't toggle on a state being uncertane
                    else if (nts.Field == NavTextField.XDefRmsCEP68)
                    {
                        nts.Visible = bVisible;
                    }
                }
            }
        }

        /// <summary>
        /// Turns the range/bearing lines in both controls back into Eastings/Northings lines,
        /// resets their text to the placeholder, then relays out. UpdateTextData's Kalman branch
        /// accepts either field name, so updates keep arriving in both modes.
        /// </summary>
        public void SetCartesianMode(ReferenceFrameUID frameOfReferenceUID)
        {
            m_bShowRangeBearingWhenInLocalFrame = false;

            foreach (NavTextGroup group in this.m_NavTextControl1.Groups)
            {
                // Null groups and the group for the frame of reference itself are skipped. Only
                // the horizontal pair is swapped; the Depth line is left as it is.
                if ((group != null) && (group.SourceUID != frameOfReferenceUID))
                {
                    // exclude the master's nav text
                    foreach (NavTextString infoLine in group.InfoLines)
                    {
                        if (infoLine.Field == NavTextField.Range)
                        {
                            infoLine.Field = NavTextField.Eastings;
                            infoLine.LabelText = "Eastings";
                            infoLine.DataText = m_EmptyNavText;
                        }
                        else if (infoLine.Field == NavTextField.Bearing)
                        {
                            infoLine.Field = NavTextField.Northings;
                            infoLine.LabelText = "Northings";
                            infoLine.DataText = m_EmptyNavText;
                        }
                    }
                }
            }

            foreach (NavTextGroup group in this.m_NavTextControl2.Groups)
            {
                if ((group != null) && (group.SourceUID != frameOfReferenceUID))
                {
                    // exclude the master's nav text
                    foreach (NavTextString infoLine in group.InfoLines)
                    {
                        if (infoLine.Field == NavTextField.Range)
                        {
                            infoLine.Field = NavTextField.Eastings;
                            infoLine.LabelText = "Eastings";
                            infoLine.DataText = m_EmptyNavText;
                        }
                        else if (infoLine.Field == NavTextField.Bearing)
                        {
                            infoLine.Field = NavTextField.Northings;
                            infoLine.LabelText = "Northings";
                            infoLine.DataText = m_EmptyNavText;
                        }
                    }
                }
            }
            RecalcLayout();
        }

        /// <summary>
        /// Mirror of SetCartesianMode. It sets the flag read by UpdateTextData and turns
        /// Eastings/Northings lines into H. Range/Bearing lines in both controls. INS lines use
        /// other fields, so their fields are unchanged here.
        /// </summary>
        public void SetRangeBearingMode(ReferenceFrameUID frameOfReferenceUID)
        {
            m_bShowRangeBearingWhenInLocalFrame = true;

            foreach (NavTextGroup group in this.m_NavTextControl1.Groups)
            {
                if ((group != null) && (group.SourceUID != frameOfReferenceUID))
                {
                    // exclude the master's nav text
                    foreach (NavTextString infoLine in group.InfoLines)
                    {
                        if (infoLine.Field == NavTextField.Eastings)
                        {
                            infoLine.Field = NavTextField.Range;
                            infoLine.LabelText = "H. Range";
                            infoLine.DataText = m_EmptyNavText;
                        }
                        else if (infoLine.Field == NavTextField.Northings)
                        {
                            infoLine.Field = NavTextField.Bearing;
                            infoLine.LabelText = "Bearing";
                            infoLine.DataText = m_EmptyNavText;
                        }
                    }
                }
            }

            foreach (NavTextGroup group in this.m_NavTextControl2.Groups)
            {
                if ((group != null) && (group.SourceUID != frameOfReferenceUID))
                {
                    // exclude the master's nav text
                    foreach (NavTextString infoLine in group.InfoLines)
                    {
                        if (infoLine.Field == NavTextField.Eastings)
                        {
                            infoLine.Field = NavTextField.Range;
                            infoLine.LabelText = "H. Range";
                            infoLine.DataText = m_EmptyNavText;
                        }
                        else if (infoLine.Field == NavTextField.Northings)
                        {
                            infoLine.Field = NavTextField.Bearing;
                            infoLine.LabelText = "Bearing";
                            infoLine.DataText = m_EmptyNavText;
                        }
                    }
                }
            }
            RecalcLayout();
        }

        /// <summary>
        /// Null is ignored; otherwise the group is removed by the frame's UID.
        /// </summary>
        public void RemoveReferenceFrameFromNavTextDisplay(IReferenceFrame iRF)
        {
            if (iRF == null)
            {
                return;
            }
            RemoveReferenceFrameFromNavTextDisplay(iRF.GetUID());
        }

        /// <summary>
        /// Removes the NavTextGroup from display, if it exists.
        /// </summary>
        /// <param name="uid"></param>
        public void RemoveReferenceFrameFromNavTextDisplay(ReferenceFrameUID uid)
        {
            // Layout is suppressed during removal so neither control relays out on its own. One
            // RecalcLayout runs afterwards, and only if a group was actually removed, letting the
            // remaining groups rebalance. If the first control has no such group the second is
            // asked, and a UID found in neither changes nothing.
            m_NavTextControl1.SuppressRecalcLayout = true;
            m_NavTextControl2.SuppressRecalcLayout = true;

            bool NavTextControl1_Changed = false;
            bool NavTextControl2_Changed = false;
            if (m_NavTextControl1.GetGroup(uid) != null)
            {
                NavTextControl1_Changed = (m_NavTextControl1.RemoveGroup(this, uid) != null);
            }
            else
            {
                NavTextControl2_Changed = (m_NavTextControl2.RemoveGroup(this, uid) != null);
            }

            m_NavTextControl1.SuppressRecalcLayout = false;
            m_NavTextControl2.SuppressRecalcLayout = false;

            if (NavTextControl2_Changed | NavTextControl1_Changed)
            {
                RecalcLayout();
            }
        }

        /// <summary>
        /// Add a status blob
        /// </summary>
        /// <param name="color"></param>
        public void AddStatusBlob(Color color, ReferenceFrameUID rfUID)
        {
            // Adds the blob to the group for the UID in whichever control holds it. An unknown UID
            // is ignored and no relayout is requested.
            NavTextGroup group = null;

            // have to find it, then
            group = m_NavTextControl1.GetGroup(rfUID);

            if (group == null)
            {
                group = m_NavTextControl2.GetGroup(rfUID);
            }

            // device not found
            if (group == null)
            {
                return;
            }

            group.AddStatusBlob(color);
        }

        public void ClearAllStatusScrollers()
        {
            // Clears the status scroller of every group in both controls without touching the
            // layout.
            foreach (NavTextGroup group in m_NavTextControl1.Groups)
            {
                group.ClearStatusScroller();
            }

            foreach (NavTextGroup group in m_NavTextControl2.Groups)
            {
                group.ClearStatusScroller();
            }
        }

        public void ClearStatusScroller(ReferenceFrameUID rfUID)
        {
            // Same lookup order as AddStatusBlob: first control, then second, and nothing happens
            // if neither has the group.
            NavTextGroup group = null;

            // have to find it, then
            group = m_NavTextControl1.GetGroup(rfUID);

            if (group == null)
            {
                group = m_NavTextControl2.GetGroup(rfUID);
            }

            // device not found
            if (group == null)
            {
                return;
            }

            group.ClearStatusScroller();
        }

        public void ClearDepthAlarmStates(DepthThresholdReferenceFrameUID depthThresholdUid)
        {
            // Find All Reference Frames that use the depth alarm, and clear them
            // The depth alarm can only be being used by a reference frame, so let's find out who uses it
            List<ReferenceFrameUID> monitoredUIDs = m_ReferenceFrameManager.GetAllReferenceFrames();
            // Every frame's group is asked to clear the alarm, so all groups that use it are
            // cleared. Frames with no group return false and are passed over.
            foreach (ReferenceFrameUID monitoredUID in monitoredUIDs)
            {
                SetDepthAlarmState(monitoredUID, depthThresholdUid, false);
            }
        }

        /// <summary>
        /// Returns false when neither control holds a group for the monitored object. Otherwise it
        /// returns the group's own result for the given alarm.
        /// </summary>
        public bool SetDepthAlarmState(ReferenceFrameUID monitoredObjectUid, DepthThresholdReferenceFrameUID depthAlarmUid, bool bAlarmActive)
        {
            NavTextGroup group = null;
            group = m_NavTextControl1.GetGroup(monitoredObjectUid);

            if (group == null)
            {
                group = m_NavTextControl2.GetGroup(monitoredObjectUid);
            }

            if (group == null)
            {
                // It's in not our control
                return false;
            }
            return group.SetDepthAlarmState(depthAlarmUid, bAlarmActive);
        }

        /// <summary>
        /// Apply observations to their appropriate NavText group and lines...
        /// </summary>
        /// <param name="PositionObs"></param>
        public void UpdateTextData(IDataItem PositionObs)
        {
            // The whole update is wrapped, so any exception is logged and swallowed: the display
            // keeps its previous text and the caller never sees the failure.
            try
            {
                // get the current UID in case it changes during execution
                bool bShowingAbsolute = m_MainUIHost.TextCurrentlySubscribedToFrameOfReference == m_WorldUID;

                // Only observations expressed in the frame of reference the text is subscribed to
                // are used. The group is then found by the observation's ParentUID, which is the
                // tracked frame, not by its SourceUID.
                if (PositionObs != null && PositionObs.SourceUID == m_MainUIHost.TextCurrentlySubscribedToFrameOfReference)
                {
                    // Every group equals an item so get it
                    ReferenceFrameUID rfUID = PositionObs.ParentUID;

                    IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(rfUID);
                    if (iRF == null)
                    {
                        // no IRF
                        return;
                    }

                    NavTextGroup navTextGroup = null;
                    navTextGroup = m_NavTextControl1.GetGroup(rfUID);

                    if (navTextGroup == null)
                    {
                        navTextGroup = m_NavTextControl2.GetGroup(rfUID);
                    }

                    // The group doesn't exist then...
                    if (navTextGroup == null)
                    {
                        return;
                    }

                    // Default labels and empty text. The branches below replace them with grid,
                    // range/bearing or latitude/longitude values.
                    string rawX = string.Empty;
                    string utmEastingsLabel = "Eastings";

                    string rawY = string.Empty;
                    string utmNorthingsLabel = "Northings";

                    string rawZ = string.Empty;

                    // get the Depth Aiding mode(s)
                    IGridPositionObs gridObs = PositionObs as IGridPositionObs;
                    ILatLongObs latlongObs = PositionObs as ILatLongObs;

                    // An observation that is neither grid nor lat/long is skipped. When it is
                    // both, the grid values win if X and Y are valid.
                    if (gridObs == null && latlongObs == null)
                    {
                        return;
                    }

                    // The aiding mode and aided flag are taken only from whichever form passed its
                    // validity check. If neither did, nothing below is written.
                    bool bPositionValid = false;
                    DepthAidingModes depthAidingMode = DepthAidingModes.None;
                    bool bPositionAided = false;
                    if (gridObs != null && gridObs.XValid && gridObs.YValid)
                    {
                        bPositionValid = true;
                        depthAidingMode = gridObs.DepthAidingMode;
                        bPositionAided = gridObs.PositionAided;
                    }
                    else if (latlongObs != null && latlongObs.LatitudeValid && latlongObs.LongitudeValid)
                    {
                        bPositionValid = true;
                        depthAidingMode = latlongObs.DepthAidingMode;
                        bPositionAided = latlongObs.PositionAided;
                    }

                    // get the attributes for Z
                    NavTextAttribute zAttributes = 0;
                    // The Z attributes come from the depth aiding flags and the XY attributes from
                    // the position-aided flag. Further down they are applied to the Depth, INS
                    // depth, Eastings and Northings lines.
                    if (depthAidingMode.HasFlag(DepthAidingModes.Barometer))
                    {
                        zAttributes |= NavTextAttribute.Barometer;
                    }
                    if (depthAidingMode.HasFlag(DepthAidingModes.Velocity))
                    {
                        zAttributes |= NavTextAttribute.Barometer;
                    }

                    // get the attributes for XY
                    NavTextAttribute xyAttributes = 0;
                    if (bPositionAided)
                    {
                        xyAttributes |= NavTextAttribute.Barometer;
                    }

                    // If the position is not valid nothing is written, so every line keeps its
                    // last text and age.
                    if (bPositionValid)
                    {
                        // apply normal convert details depending on whether we aren't looking at world or a frame of reference
                        if (gridObs != null)
                        {
                            // it turns out there is a need to correct for the negative depth to axis conversion, but only for cartesian
                            double fX = gridObs.X;
                            double fY = gridObs.Y;
                            // Z is negated to give depth, so a Z of -25 is shown as a depth of 25
                            // before unit conversion.
                            double fZ = -gridObs.Z;

                            // Any NaN, or any component beyond these fixed bounds, sets all three
                            // values to Out of Range instead of formatting the number.
                            if (double.IsNaN(fX) || (Math.Abs(fX) > 850000) ||
                               double.IsNaN(fY) || (Math.Abs(fY) > 10000000) ||
                               double.IsNaN(fZ) || (Math.Abs(fZ) > 11000))
                            {
                                rawX = "Out of Range";
                                rawY = "Out of Range";
                                rawZ = "Out of Range";
                            }
                            else
                            {
                                // Range and bearing are used only in a local frame with
                                // range/bearing mode on. In the world frame, grid values are
                                // always shown.
                                if ((!bShowingAbsolute) && (m_bShowRangeBearingWhenInLocalFrame))
                                {
                                    utmEastingsLabel   = "H. Range";
                                    utmNorthingsLabel = "Bearing";

                                    // Horizontal range is the planar distance from the frame
                                    // origin. For example, X 3 and Y 4 give 5, formatted to one
                                    // decimal in display units.
                                    double range = Math.Sqrt(fX * fX + fY * fY);

                                    // Within 0.01 of the origin on both axes the bearing is shown
                                    // as n/a, since the direction is undefined there.
                                    if ((Math.Abs(fY) < 0.01) && (Math.Abs(fX) < 0.01))
                                    {
                                        rawY = "n/a";
                                    }
                                    else
                                    {
                                        // Atan2 gives degrees counter-clockwise from +X, and 90
                                        // minus that gives degrees clockwise from +Y. X 10, Y 10:
                                        // Atan2 45, bearing 45. X 0, Y -10: Atan2 -90, bearing
                                        // 180. X -10, Y 0: Atan2 180, bearing -90, shown as 270.
                                        double bearing = Math.Atan2(fY, fX) * 180.0 / Math.PI;
                                        // The FrameAssetManager has already rotated X & Y to match known orientation to world...
                                        // so the bearing angle will be relative to the reference vehicles orientation -- North needn't be 'up'
                                        bearing = 90 - bearing; // rotate with 0 to the right
                                        // round up and ensure it is +ve -> adding 360 and then reducing to 360
                                        // rounding up and using the boundaries, otherwise we get 360.0 results
                                        double dAngle2Display = Math.Round(bearing + 360, 1);
                                        // Adding 360 before rounding makes the value positive, and
                                        // the modulo is applied after rounding. A bearing of
                                        // 359.96 becomes 719.96, rounds to 720.0 and shows as 0.0°
                                        // rather than 360.0°.
                                        dAngle2Display %= 360;
                                        rawY = dAngle2Display.ToString("F1") + "°";
                                    }

                                    rawX = string.Format("{0:F1}{1}",
                                                             DisplayUnits.ConvertInternalToDisplayValue(UnitType.XYZ, range),
                                                             DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.XYZ));

                                   rawZ = string.Format("{0:F1}{1}",
                                                             DisplayUnits.ConvertInternalToDisplayValue(UnitType.XYZ, fZ),
                                                             DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.XYZ));
                                }
                                else
                                {
                                    // Grid mode shows X, Y and depth, each to one decimal with the
                                    // current XYZ unit suffix.
                                    rawX = string.Format("{0:F1}{1}",
                                         DisplayUnits.ConvertInternalToDisplayValue(UnitType.XYZ, fX),
                                         DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.XYZ));

                                    rawY = string.Format("{0:F1}{1}",
                                         DisplayUnits.ConvertInternalToDisplayValue(UnitType.XYZ, fY),
                                         DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.XYZ));

                                    rawZ = string.Format("{0:F1}{1}",
                                                             DisplayUnits.ConvertInternalToDisplayValue(UnitType.XYZ, fZ),
                                                             DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.XYZ));
                                }
                            }
                        }
                        else // latlongObs
                        {
                            double fLat = latlongObs.Latitude;
                            double fLong = latlongObs.Longitude;
                            // Altitude is negated to depth as for grid Z. Latitude goes into the
                            // Eastings slot and longitude into the Northings slot, with the labels
                            // changed to match.
                            double fDepth = -latlongObs.Altitude;

                            // catch some best cases
                            if (double.IsNaN(fLong) ||
                                (Math.Abs(fLong) > 180) ||
                               double.IsNaN(fLat) ||
                                (Math.Abs(fLat) > 90) ||
                               double.IsNaN(latlongObs.Altitude) ||
                                (Math.Abs(latlongObs.Altitude) > 11000))
                            {
                                // Out of Range covers NaN, longitude beyond ±180, latitude beyond
                                // ±90 and an altitude magnitude above 11000. The altitude is
                                // checked before it is negated.
                                rawX = "Out of Range";
                                rawY = "Out of Range";
                                rawZ = "Out of Range";
                            }
                            else
                            {
                                // FormatDegrees is passed true for the latitude value and false
                                // for the longitude value.
                                rawX = DisplayUnits.FormatDegrees(fLat, true);
                                rawY = DisplayUnits.FormatDegrees(fLong, false);
                                rawZ = string.Format("{0:F1}{1}",
                                                     DisplayUnits.ConvertInternalToDisplayValue(UnitType.XYZ, fDepth),
                                                     DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.XYZ));
                            }

                            utmEastingsLabel = "Latitude";
                            utmNorthingsLabel = "Longitude";
                        }

                        ReferenceFrameUID uid = iRF.GetUID();
                        ReferenceFrameUID parentUid = iRF.GetParentUID();
                        IReferenceFrame parentIRF = m_ReferenceFrameManager.GetReferenceFrame(parentUid);

                        // A frame counts as tracked when its state is ConfidentIterated or it is
                        // tracked by GPS alone. A vehicle reference point takes its parent's
                        // tracking instead, and a missing parent counts as untracked. Untracked
                        // frames get no text at all from this observation.
                        bool bIsTracked = (iRF.GetState() == State.ConfidentIterated);
                        bool bIsTrackedByGPSOnly = iRF.TrackedByGPSOnly;
                        bool bIsParentTrackedByGPSOnly = false;
                        bool bIsParentTracked = false;
                        if (parentIRF != null)
                        {
                            bIsParentTracked = (parentIRF.GetState() == State.ConfidentIterated);
                            bIsParentTrackedByGPSOnly = parentIRF.TrackedByGPSOnly;
                        }

                        bool bIsVehicleRef = (uid is VehicleReferencePointReferenceFrameUID) && (bIsParentTracked | bIsParentTrackedByGPSOnly);
                        if ((!(uid is VehicleReferencePointReferenceFrameUID)
                               && (bIsTracked | bIsTrackedByGPSOnly)
                             )
                             | bIsVehicleRef
                           )
                        {
                            double updateRateSeconds = 0;

                            // A calibrated beacon in an array (a fixed reference) gets no
                            // stopwatch and keeps an update rate of 0. Every other frame shows the
                            // stopwatch and uses its own update rate.
                            if ((uid is BeaconDeviceUID)
                                 && (parentUid != null)
                                 && (parentUid is ArrayReferenceFrameUID)
                                 && (iRF.GetBeaconCalibrationState() == BeaconCalibrationState.Calibrated))
                            {
                                // This is never measured, turn it off
                                navTextGroup.StopwatchVisible = false;
                            }
                            else
                            {
                                navTextGroup.StopwatchVisible = true;

                                // A reference point uses its parent's update rate, and keeps 0 if
                                // the parent frame is missing.
                                if (iRF.GetUID() is VehicleReferencePointReferenceFrameUID)
                                {
                                    // this can happen if GPS positions get through faster than Osprey group polling updates..... happens on the test bed as we have no other traffic!
                                    if (parentIRF != null)
                                    {
                                        updateRateSeconds = parentIRF.GetUpdateRateSeconds();
                                    }
                                }
                                else
                                {
                                    updateRateSeconds = iRF.GetUpdateRateSeconds();
                                }
                            }

                            double dataAgeSeconds = 0;
                            bool bDataAgeValid = false;

                            // GPS-only tracking switches the three position lines and the
                            // timestamp line to the forced new-data colour and the Lion image.
                            // Otherwise they return to the red LED, so their look follows the
                            // current tracking on every update.
                            navTextGroup.SetForceAlwaysNewColorForSpecificNavTextFields(bIsTrackedByGPSOnly, new List<NavTextField>() { NavTextField.Eastings, NavTextField.Northings, NavTextField.Depth, NavTextField.Timestamp });
                            ImageProvider.ImageType lionOrLed = bIsTrackedByGPSOnly ? ImageProvider.ImageType.Lion : ImageProvider.ImageType.RedLED;
                            navTextGroup.SetImageTypeForSpecificNavTextFields(lionOrLed, new List<NavTextField>() { NavTextField.Eastings, NavTextField.Northings, NavTextField.Depth, NavTextField.Timestamp });


                            // The aiding attributes go on both the Kalman and INS depth lines, but
                            // only on the Kalman Eastings and Northings lines.
                            navTextGroup.SetLineAttributes(NavTextField.Depth, zAttributes);
                            navTextGroup.SetLineAttributes(NavTextField.INSDepth, zAttributes);

                            navTextGroup.SetLineAttributes(NavTextField.Eastings, xyAttributes);
                            navTextGroup.SetLineAttributes(NavTextField.Northings, xyAttributes);

                            // Age is the current PC time minus the observation timestamp converted
                            // to PC time. With an invalid timestamp the age stays 0.
                            PCInstrumentTime nowPC = PCInstrumentTime.Now;
                            InstrumentTime tTimeStamp = PositionObs.TimeStamp;
                            if (tTimeStamp.IsValid)
                            {
                                PCInstrumentTime tPc = m_TimeProvider.ConvertToPCInstrumentTime(PositionObs.TimeStamp);
                                TimeSpan tsAge = nowPC - tPc;
                                dataAgeSeconds = tsAge.TotalSeconds;
                                bDataAgeValid = true;
                            }

                            // IsDataChanging follows only whether the timestamp was valid, not how
                            // old the data is.
                            navTextGroup.IsDataChanging = bDataAgeValid;


                            // Only the kalman outputs or the ins passthrough
                            if (PositionObs.FilterUID == m_InsPassThroughUID)
                            {
                                // Pass-through observations fill only the INS lines, although
                                // every line in the group gets the observation UID. The INS depth
                                // line keeps its label, while the horizontal pair gets the grid,
                                // range/bearing or lat/long label chosen above.
                                foreach (NavTextString infoLine in navTextGroup.InfoLines)
                                {
                                    infoLine.ObservationUID = PositionObs.ObsUID as ObservationUID;
                                    if (infoLine.Field == NavTextField.INSEastings)
                                    {
                                        infoLine.LabelText = utmEastingsLabel;
                                        infoLine.DataText = rawX;
                                        infoLine.AgeSeconds = dataAgeSeconds;
                                        infoLine.UpdateRateSeconds = updateRateSeconds;
                                    }
                                    else if (infoLine.Field == NavTextField.INSNorthings)
                                    {
                                        infoLine.LabelText = utmNorthingsLabel;
                                        infoLine.DataText = rawY;
                                        infoLine.AgeSeconds = dataAgeSeconds;
                                        infoLine.UpdateRateSeconds = updateRateSeconds;
                                    }
                                    else if (infoLine.Field == NavTextField.INSDepth)
                                    {
                                        infoLine.DataText = rawZ;
                                        infoLine.AgeSeconds = dataAgeSeconds;
                                        infoLine.UpdateRateSeconds = updateRateSeconds;
                                    }
                                }
                            }

                            if (PositionObs.FilterUID == m_KalmanUID)
                            {
                                // Kalman observations fill the main position lines. Both field
                                // names are accepted for the horizontal pair, so text still
                                // arrives whichever of SetCartesianMode or SetRangeBearingMode ran
                                // last.
                                foreach (NavTextString infoLine in navTextGroup.InfoLines)
                                {
                                    infoLine.ObservationUID = PositionObs.ObsUID as ObservationUID;

                                    if (infoLine.Field == NavTextField.Eastings || infoLine.Field == NavTextField.Range)
                                    {
                                        infoLine.LabelText = utmEastingsLabel;
                                        infoLine.DataText = rawX;
                                        infoLine.AgeSeconds = dataAgeSeconds;
                                        infoLine.UpdateRateSeconds = updateRateSeconds;
                                    }
                                    else if (infoLine.Field == NavTextField.Northings || infoLine.Field == NavTextField.Bearing)
                                    {
                                        infoLine.LabelText = utmNorthingsLabel;
                                        infoLine.DataText = rawY;
                                        infoLine.AgeSeconds = dataAgeSeconds;
                                        infoLine.UpdateRateSeconds = updateRateSeconds;
                                    }
                                    else if (infoLine.Field == NavTextField.Depth)
                                    {
                                        infoLine.DataText = rawZ;
                                        infoLine.AgeSeconds = dataAgeSeconds;
                                        infoLine.UpdateRateSeconds = updateRateSeconds;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        public void UpdateINSDeviceObservations(DeviceObservationEventArgs args)
        {
            // One PC time is taken for the whole batch, so every line in it is aged against the
            // same moment.
            PCInstrumentTime nowPC = PCInstrumentTime.Now;

            foreach (IDataItem deviceObservation in args.DeviceObservations)
            {
                // Each observation is handled as either an INS aiding report or a navigation
                // quality report, and anything else is skipped. Both kinds are matched to a group
                // through the parent of the observation's source frame.
                IINSLatLongObs iinsObs = deviceObservation as IINSLatLongObs;
                INavigationQualityObs iNavObs = deviceObservation as INavigationQualityObs;

                // ignore deviceObservation in the environmental and other places... causes crashes
                if (iinsObs != null)
                {
                    IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(iinsObs.SourceUID as ReferenceFrameUID);
                    if (iRF != null)
                    {
                        ReferenceFrameUID parentUid = iRF.GetParentUID();

                        // Every group equals an item so get it
                        NavTextGroup group = null;
                        group = m_NavTextControl1.GetGroup(parentUid);

                        if (group == null)
                        {
                            group = m_NavTextControl2.GetGroup(parentUid);
                        }

                        // Age is floored before it is stored: 12.7 s becomes 12 and shows as 12s,
                        // a value above 999 shows Old, and NaN shows nothing. The value is stored
                        // even when no group is found.
                        m_LastTimeSinceINSAidingSeconds = Math.Floor(iinsObs.Age);

                        if (group != null)
                        {
                            double dataAgeSeconds = 0;
                            InstrumentTime tTimeStamp = deviceObservation.TimeStamp;
                            if (tTimeStamp.IsValid)
                            {
                                PCInstrumentTime tPc = m_TimeProvider.ConvertToPCInstrumentTime(deviceObservation.TimeStamp);
                                TimeSpan tsAge = nowPC - tPc;
                                dataAgeSeconds = tsAge.TotalSeconds;
                            }

                            foreach (NavTextString infoLine in group.InfoLines)
                            {
                                if (infoLine.Field == NavTextField.INSTimeSinceLastAiding)
                                {

                                    // update the typography
                                    if (Double.IsNaN(m_LastTimeSinceINSAidingSeconds))
                                    {
                                        infoLine.DataText = String.Empty;
                                    }
                                    else if (m_LastTimeSinceINSAidingSeconds > 999.0)
                                    {
                                        infoLine.DataText = "Old";
                                    }
                                    else
                                    {
                                        infoLine.DataText = String.Format("{0:F0}s", m_LastTimeSinceINSAidingSeconds);
                                    }

                                    infoLine.AgeSeconds = dataAgeSeconds;
                                    // A fixed 2 second update rate is set for this line, and only
                                    // the first LastAiding line found is updated.
                                    infoLine.UpdateRateSeconds = 2.0;
                                    break;
                                }
                            }
                        }
                    }
                }
                // Some older shipboard INS dont send us aiding details so improve if we can and find the upper XY
                else if (iNavObs != null)
                {
                    // Quality reports update the stored error figures on this class even when no
                    // group matches the parent frame.
                    IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(iNavObs.SourceUID as ReferenceFrameUID);
                    if (iRF != null)
                    {
                        ReferenceFrameUID parentUid = iRF.GetParentUID();

                        // Every group equals an item so get it
                        NavTextGroup group = null;
                        group = m_NavTextControl1.GetGroup(parentUid);

                        if (group == null)
                        {
                            group = m_NavTextControl2.GetGroup(parentUid);
                        }

                        // 1DRMS is the root sum of squares of the error ellipse axes; major 3 and
                        // minor 4 give 5. It is then converted to display units with one decimal.
                        double DrmsOrCep68 = Math.Sqrt((iNavObs.PositionErrorMajor * iNavObs.PositionErrorMajor)
                                                     + (iNavObs.PositionErrorMinor * iNavObs.PositionErrorMinor)
                                                      );
                        m_LastINSPositionErrorMajor = iNavObs.PositionErrorMajor;
                        m_LastINSPositionErrorMinor = iNavObs.PositionErrorMinor;
                        m_LastINSPositionErrorTheta = iNavObs.PositionErrorDirectionMajor;
                        m_LastINS1DRMS = DrmsOrCep68;

                        if (group != null)
                        {
                            double dataAgeSeconds = 0;
                            InstrumentTime tTimeStamp = deviceObservation.TimeStamp;
                            if (tTimeStamp.IsValid)
                            {
                                PCInstrumentTime tPc = m_TimeProvider.ConvertToPCInstrumentTime(deviceObservation.TimeStamp);
                                dataAgeSeconds = (nowPC - tPc).TotalSeconds;
                            }

                            // Only the INSXDefRmsCEP68 line changes; the XDefRmsCEP68 error line
                            // is left alone.
                            foreach (NavTextString infoLine in group.InfoLines)
                            {
                                if (infoLine.Field == NavTextField.INS1DRMS)
                                {
                                    // update the typography
                                    if (Double.IsNaN(m_LastINS1DRMS))
                                    {
                                        infoLine.DataText = String.Empty;
                                    }
                                    else
                                    {
                                        infoLine.DataText = string.Format("{0:F1}{1}", DisplayUnits.ConvertInternalToDisplayValue(UnitType.XYZ, m_LastINS1DRMS),
                                                                                  DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.XYZ));
                                    }

                                    infoLine.AgeSeconds = dataAgeSeconds;
                                    infoLine.UpdateRateSeconds = 2.0;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes an existing group from its frame: label, state image and stopwatch visibility.
        /// A null frame or a frame with no group is ignored. Only a label change triggers
        /// RecalcLayout, since label text can change the layout; state and stopwatch changes do
        /// not.
        /// </summary>
        public void UpdateNavTextGroupState(IReferenceFrame iRF)
        {
            bool ReCalculateReqd = false;

            if (iRF == null)
            {
                return;
            }

            // Every group equals an item so get it
            ReferenceFrameUID rfUID = iRF.GetUID();
            NavTextGroup navTextGroup = null;
            navTextGroup = m_NavTextControl1.GetGroup(rfUID);

            if (navTextGroup == null)
            {
                navTextGroup = m_NavTextControl2.GetGroup(rfUID);
            }

            // No group found
            if (navTextGroup == null)
            {
                return;
            }

            string finalLabelNameToUse = iRF.GetName();
            if (iRF.GetUID() is VehicleReferencePointReferenceFrameUID)
            {
                // append the name of the vessel, as when the group was added
                ReferenceFrameUID parentUid = iRF.GetParentUID();
                if (parentUid != null)
                {
                    IReferenceFrame iParentIRF = m_ReferenceFrameManager.GetReferenceFrame(parentUid);
                    if (iParentIRF != null)
                    {
                        string parentLabel = iParentIRF.GetName();
                        finalLabelNameToUse = finalLabelNameToUse + "%%%" + parentLabel;
                    }
                }
            }

            if (navTextGroup.GroupLabel != finalLabelNameToUse)
            {
                navTextGroup.GroupLabel = finalLabelNameToUse;
                ReCalculateReqd = true;
            }

            if (!(iRF.GetUID() is VehicleReferenceFrameUID)
                && (!(iRF.GetUID() is VehicleReferencePointReferenceFrameUID))
               )
            {
                ImageProvider.ImageType blockType = GeneralUIHelpers.GetStateImageTypeForReferenceFrameUID(rfUID,
                    iRF.GetBeaconCalibrationState(),
                    iRF.GetParentUID(),
                    m_ReferenceFrameManager.GetTopLevelParent(rfUID));
                navTextGroup.CurrentStateImageType = blockType;
            }
            // turn on and off the nav data, yuk..  I know but this sees to work better.. just a best approximation of the truth
            if (iRF.GetUID() is BeaconDeviceUID
                 && (iRF.GetParentUID() != null)
                 && (iRF.GetParentUID() is ArrayReferenceFrameUID)
                 && (iRF.GetBeaconCalibrationState() == BeaconCalibrationState.Calibrated))
            {
                // This is never measured, turn it off
                navTextGroup.StopwatchVisible = false;
            }
            else
            {
                navTextGroup.StopwatchVisible = true;
            }

            if (ReCalculateReqd) RecalcLayout();
        }

        /// <summary>
        /// Clear all the text in the NavText controls
        /// </summary>
        /// <param name="uid"></param>
        public void ClearNavTextData(ReferenceFrameUID uid)
        {
            // Unlike the other lookups, both controls are cleared, so a group found in either is
            // reset to the placeholder. The XDefRmsCEP68 line is skipped and keeps whatever text
            // it had.
            NavTextGroup group = m_NavTextControl1.GetGroup(uid);
            if (group != null)
            {
                foreach (NavTextString infoLine in group.InfoLines)
                {
                    if (infoLine.Field != NavTextField.XDefRmsCEP68)
                        infoLine.DataText = m_EmptyNavText;
                }
            }

            group = m_NavTextControl2.GetGroup(uid);
            if (group != null)
            {
                foreach (NavTextString infoLine in group.InfoLines)
                {
                    if (infoLine.Field != NavTextField.XDefRmsCEP68)
                        infoLine.DataText = m_EmptyNavText;
                }
            }
        }

        /// <summary>
        /// Clear all the text from both NavText controls...
        /// </summary>
        public void ClearAllNavTextData()
        {
            // Resets every line in every group, except the XDefRmsCEP68 line, to the placeholder.
            // Labels, visibility and ages are not changed.
            foreach (NavTextGroup group in m_NavTextControl1.Groups)
            {
                foreach (NavTextString infoLine in group.InfoLines)
                {
                    if (infoLine.Field != NavTextField.XDefRmsCEP68)
                        infoLine.DataText = m_EmptyNavText;
                }
            }

            foreach (NavTextGroup group in m_NavTextControl2.Groups)
            {
                foreach (NavTextString infoLine in group.InfoLines)
                {
                    if (infoLine.Field != NavTextField.XDefRmsCEP68)
                        infoLine.DataText = m_EmptyNavText;
                }
            }
        }

        /// <summary>
        /// A null frame counts as not displayed.
        /// </summary>
        public bool IsReferenceFrameOnNavTextDisplay(IReferenceFrame iRF)
        {
            if (iRF == null)
            {
                return false;
            }
            return IsReferenceFrameOnNavTextDisplay(iRF.GetUID());
        }

        /// <summary>
        /// A group counts only when its SourceUID also equals the UID asked for. The first control
        /// is checked, then the second.
        /// </summary>
        public bool IsReferenceFrameOnNavTextDisplay(ReferenceFrameUID uid)
        {
            bool bReturn = false;

            // Every group equals an item so get it
            NavTextGroup group = m_NavTextControl1.GetGroup(uid);

            // we have found the reference frame
            if (group != null && group.SourceUID == uid)
            {
                bReturn = true;
            }
            else
            {
                group = m_NavTextControl2.GetGroup(uid);

                // we have found the reference frame
                if (group != null && group.SourceUID == uid)
                {
                    bReturn = true;
                }
                else
                {

                    // not found
                    bReturn = false;
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Both controls are trimmed before the result is tested, and a single relayout follows
        /// only if either one removed something.
        /// </summary>
        public void RemoveAllGroupsExcept(List<ReferenceFrameUID> objectsToRetain)
        {
            bool bRemoved = m_NavTextControl2.RemoveAllGroupsExcept(objectsToRetain);
            bool bRemivedFrom1 = m_NavTextControl1.RemoveAllGroupsExcept(objectsToRetain);
            if (bRemoved | bRemivedFrom1)
                RecalcLayout();

        }

        #endregion public methods

        #region EventHandlers

        /// <summary>
        /// Fired when the users drags the divider bar up or down moving one or two nav text panels around
        /// </summary>
        /// <param name="e"></param>
        public void Chart_EverythingElse_SplitCont_SplitterMoved(SplitterEventArgs e)
        {
            //              -> Left: NavText1, Right: NavText2
            //              -> Whole Panel: Chart, NavText1, NavText2,
            m_NavText1_NavText2_SplitContainer.SplitterDistance = m_Chart_DualNavText_SplitContainer.SplitterDistance / 2;

            // once the user stops dragging, we remember this size for reuse (can be used to set width of navtext in both single and duel column mode)
            Chart_DualNavText_SplitContainerSplitterDistance = m_Chart_DualNavText_SplitContainer.SplitterDistance;
            // With the outer splitter at 400, the inner one goes to 200 and 400 is stored as the
            // shared width before this relayout, which may switch between one and two columns.
            RecalcLayout();
        }

        /// <summary>
        /// Fired when the navtext splitter is moved and informs the applications of the size change
        /// </summary>
        /// <param name="e"></param>
        public void DualNavText_MiniViewer_SplitCont_SplitterMoved(SplitterEventArgs e)
        {
            // NavText splitter moved
            RecalcLayout();
        }
        #endregion EventHandlers
    }
}
