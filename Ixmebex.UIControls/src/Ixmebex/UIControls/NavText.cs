/*
 * Lays out and paints a vertical stack of groups, each a group label over info lines of label and
 * data text, and sizes three pixel fonts so the widest line fits the panel width and the whole
 * stack fits its height. RecalcLayout is the hub: layout setters, resizes and group changes all
 * call it. It binary-searches font sizes across every group, gives each group a full-width Bounds
 * rectangle from the top down, and shrinks the fonts if the stack overflows. A master reports its
 * chosen sizes through ReCalcLayoutOccurredEvent, and a follower with PerformFullReCalcLayout off
 * lays out with those sizes via NavText_ReCalcLayoutOccurredHandler. A timer ticking about three
 * times a second passes the real elapsed seconds to every group's UpdateAge, and painting is
 * handed to each group before separators and the empty remainder are drawn.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Timers;
using System.Diagnostics;
using Ixmebex.UID;
using Ixmebex.Helpers;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// The three main fonts and each group's Bounds are the shared state. RecalcLayout writes both,
    /// and NavText_Paint and the groups read them, so a layout must run after any change before the
    /// groups paint in the right place.
    /// </summary>
    public class NavText : BaseUserControl, INavText
    {
        // Event handler types.
        public delegate void GroupChangeDelegate(object sender, NavTextGroup group);
        /// <summary>
        /// The arguments say whether any of the three sizes went down since the previous layout,
        /// whether the overflow shrink loop ran, and which three pixel sizes were finally used.
        /// </summary>
        public delegate void ReCalcLayoutOccurredDelegate(bool bFontSizeDecreased, bool bVerticalReductionDone, float fIdealGroupLabelFontSize, float fIdealInfoLineLabelFontSize, float fIdealInfoLineDataFontSize);

        // Events that are fired by NavText.
        public event GroupChangeDelegate                GroupAddedEvent;
        /// <summary>
        /// Raised by RemoveGroup, RemoveFirstGroup and RemoveLastGroup, and so once per group
        /// removed by RemoveAllGroupsExcept; RemoveAllGroups and ShowGroup remove groups without
        /// raising it.
        /// </summary>
        public event GroupChangeDelegate                GroupRemovedEvent;
        /// <summary>
        /// Raised only at the end of a full layout with at least one group; the follower path in
        /// RecalcLayout never raises it, so a follower does not pass sizes on again.
        /// </summary>
        public event ReCalcLayoutOccurredDelegate       ReCalcLayoutOccurredEvent;

        // Age region width in pixels and math visible age time. 
        // Assume the worst "888s"
        public readonly int m_AgeRegionWidth    = 65;
        public readonly int m_MaxAgeSeconds     = 999;

        // Other non public member variables
        private NavTextGroupCollection  m_Groups;
        /// <summary>
        /// While true, RecalcLayout returns false at once, without laying out or invalidating; the
        /// bulk-remove methods set it around their loops and clear it afterwards.
        /// </summary>
        private bool                    m_bSuppressRecalcLayout;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Counted twice in each direction by the layout budgets. For example, a width of 264 with
        /// spacing 2 leaves 264 - (2 + 4) * 2 = 252 px for text. It is also the pen width of the
        /// group separators.
        /// </summary>
        int m_BorderWidth = 4;
        System.Drawing.Color m_BorderColour = System.Drawing.Color.FromArgb(255, 0, 64, 0);
        bool m_bTextBoundsVisible = false;

        System.Drawing.Color m_AgeColour                        = System.Drawing.Color.FromArgb(255, 0, 140, 0);
        System.Drawing.Color m_GroupLabelColour                 = System.Drawing.Color.SteelBlue;
        System.Drawing.Color m_InfoLineLabelColour              = System.Drawing.Color.SlateGray;
        System.Drawing.Color m_InfoLineDataNewColour            = System.Drawing.Color.FromArgb(255, 0, 255, 0); // Light green
        System.Drawing.Color m_InfoLineDataForcedAlwaysNewColour= System.Drawing.Color.FromArgb(255, 0, 255, 255); // Aqua
        System.Drawing.Color m_InfoLineDataOldColour            = System.Drawing.Color.FromArgb(255, 180, 64, 0); // Amber

        /// <summary>
        /// With SeparatorLine, NavText_Paint draws a line under every group except the last.
        /// </summary>
        GroupingStyle m_GroupingStyle   = GroupingStyle.SeparatorLine;

        int m_InterLineVerticalSpacing  = 2;
        int m_StatusScrollerHeight      = 9;
        int m_HorizontalSpacing         = 2;
        int m_Indent                    = 15;
        /// <summary>
        /// Left at 0 unless set. It is added below every group, including the last, so it counts
        /// against the height budget once per group and is never scaled by the shrink step.
        /// </summary>
        int m_GroupSpacing;
        /// <summary>
        /// The minimum gap between an info line's label and its data; it is added into each line's
        /// measured width when the fonts are fitted.
        /// </summary>
        int m_LabelToDataMinHorizontalSpace = 5;

        string m_FontName               = "Microsoft Sans Serif";
        /// <summary>
        /// These bounds drive the width searches. Group labels search from 16 to 200 px, info-line
        /// data starts at a third of the minimum, and 16 px is the fallback when there is nothing
        /// to measure.
        /// </summary>
        float  m_MinFontSize            = 16;
        float  m_MaxFontSize            = 200;
        /// <summary>
        /// The qualifier and age fonts are built once in the constructor; RecalcLayout only
        /// rebuilds the three main fonts.
        /// </summary>
        System.Drawing.Font m_GroupLabelQualifierFont;
        System.Drawing.Font m_AgeFont;
        System.Drawing.Font m_GroupLabelFont;
        System.Drawing.FontStyle m_GroupLabelFontStyle = FontStyle.Bold;
        System.Drawing.Font m_InfoLineLabelFont;
        System.Drawing.FontStyle m_InfoLineLabelFontStyle = FontStyle.Bold;
        System.Drawing.Font m_InfoLineDataFont;
        System.Drawing.FontStyle m_InfoLineDataFontStyle = FontStyle.Bold;

        /// <summary>
        /// A composite format that renders 12.6 seconds as "13s", so three digits plus the suffix
        /// fit the width reserved for the age.
        /// </summary>
        string m_AgeFormat = "{0:F0}s";

        /// <summary>
        /// The info-line label size is always the data size times this value, so 40 px data gives
        /// 28 px labels; the setter rejects values of zero or below.
        /// </summary>
        float m_InfoLineLabelToInfoLineDataRatio = 0.7f;
        /// <summary>
        /// The group label size starts as the data size times this value, before it is capped by
        /// the width fit and floored at MinFontSize.
        /// </summary>
        float m_GroupLabelToInfoLineDataRatio = 1;

        /// <summary>
        /// The stopwatch measures the real time between age ticks, and the timer only triggers the
        /// ticks; each tick restarts the stopwatch, so it reports only the time since the previous
        /// tick.
        /// </summary>
        Stopwatch m_Stopwatch = new Stopwatch();
        NonReEntrantTimer m_AgeTimer = new NonReEntrantTimer();

        bool m_bIsMaster = true;

        /// <summary>
        /// The order matters. InitializeComponent wires the Paint and Resize handlers, the age
        /// fonts and the group collection must exist before the first RecalcLayout, and the timer
        /// starts last, once everything a tick touches is built.
        /// </summary>
        public NavText()
        {
            InitializeComponent();
            m_Stopwatch.Reset();
            m_Stopwatch.Start();
            this.Dock = DockStyle.Fill;
            this.DoubleBuffered = true;

            // These are fixed at 16 and 14 px; later layouts never resize them.
            m_AgeFont = new System.Drawing.Font(m_FontName, MinFontSize, FontStyle.Regular, GraphicsUnit.Pixel); ;
            m_GroupLabelQualifierFont = new System.Drawing.Font(m_FontName, MinFontSize - 2, FontStyle.Regular, GraphicsUnit.Pixel); ;
            // The collection is given this control as its owner, which the group add, remove and
            // string-change callbacks below rely on to reflow.
            m_Groups = new NavTextGroupCollection(this);
            // There are no groups yet, so this only invalidates; the main fonts stay null until a
            // layout runs with groups present.
            this.RecalcLayout();
            m_AgeTimer.Interval = 333; // 3 Hz
            // The Elapsed handler checks whether it is on the UI thread and re-posts itself there
            // if not, so group ages are only ever updated on the UI thread.
            m_AgeTimer.Elapsed += m_AgeTimer_Elapsed;
            m_AgeTimer.Start();
        }

        // Used by NavTextString to avoid stealing pixels from the infoLineData region.
        public int AgeRegionWidth
        {
            get { return m_AgeRegionWidth; }
        }

        public int MaxAgeSeconds
        {
            get { return m_MaxAgeSeconds; }
        }

        /// <summary>
        /// Setting this back to false does not trigger a layout; call RecalcLayout afterwards if
        /// the groups changed meanwhile.
        /// </summary>
        public bool SuppressRecalcLayout
        {
            get { return m_bSuppressRecalcLayout; }
            set { m_bSuppressRecalcLayout = value; }
        }

        // Find layout dimensions & auto reduce fonts to fit inside inventory frame?
        private bool m_bPerformFullReCalcLayout = true;
        /// <summary>
        /// When false, RecalcLayout skips the width searches and starts from the sizes last stored
        /// by NavText_ReCalcLayoutOccurredHandler; changing the flag does not relayout.
        /// </summary>
        public bool PerformFullReCalcLayout
        {
            get { return m_bPerformFullReCalcLayout; }
            set
            {
                m_bPerformFullReCalcLayout = value;
            }
        }

        /// <summary>
        /// Hides Control.Dock with a plain pass-through; the constructor sets it to Fill.
        /// </summary>
        public new DockStyle Dock
        {
            get { return base.Dock; }
            set { base.Dock = value; }
        }

        /// <summary>
        /// Replacing the collection neither relayouts nor raises group events.
        /// </summary>
        public NavTextGroupCollection Groups
        {
            get { return m_Groups; }
            set { m_Groups = value; }
        }

        /// <summary>
        /// Each layout setter below stores its value and re-runs RecalcLayout, so every change
        /// costs a full font search. To batch changes, set SuppressRecalcLayout around them and
        /// call RecalcLayout once at the end.
        /// </summary>
        public GroupingStyle GroupingStyle
        {
            get { return m_GroupingStyle; }
            set
            {
                m_GroupingStyle = value;
                this.RecalcLayout();
            }
        }

        public bool TextBoundsVisible
        {
            get { return m_bTextBoundsVisible; }
            set
            {
                m_bTextBoundsVisible = value;
                this.RecalcLayout();
            }
        }

        public int HorizontalSpacing
        {
            get { return m_HorizontalSpacing; }
            set
            {
                m_HorizontalSpacing = value;
                this.RecalcLayout();
            }
        }

        public int InterLineVerticalSpacing
        {
            get { return m_InterLineVerticalSpacing; }
            set
            {
                m_InterLineVerticalSpacing = value;
                this.RecalcLayout();
            }
        }

        public int StatusScrollerHeight
        {
            get { return m_StatusScrollerHeight; }
            set
            {
                m_StatusScrollerHeight = value;
                this.RecalcLayout();
            }
        }

        public int Indent
        {
            get { return m_Indent; }
            set
            {
                m_Indent = value;
                this.RecalcLayout();
            }
        }

        public int GroupSpacing
        {
            get { return m_GroupSpacing; }
            set
            {
                m_GroupSpacing = value;
                this.RecalcLayout();
            }
        }

        public int LabelToDataMinHorizontalSpace
        {
            get { return m_LabelToDataMinHorizontalSpace; }
            set
            {
                m_LabelToDataMinHorizontalSpace = value;
                this.RecalcLayout();
            }
        }

        public int BorderWidth
        {
            get { return this.m_BorderWidth; }
            set
            {
                m_BorderWidth = value;
                this.RecalcLayout();
            }
        }

        /// <summary>
        /// Colour setters only invalidate the whole control, because no measured size depends on
        /// colour.
        /// </summary>
        public System.Drawing.Color BorderColour
        {
            get { return m_BorderColour; }
            set
            {
                m_BorderColour = value;
                this.ForceRepaint(null, false);
            }
        }

        public System.Drawing.Color GroupLabelColour
        {
            get { return m_GroupLabelColour; }
            set
            {
                m_GroupLabelColour = value;
                this.ForceRepaint(null, false);
            }
        }

        public System.Drawing.Color AgeColour
        {
            get { return m_AgeColour; }
            set
            {
                m_AgeColour = value;
                this.ForceRepaint(null, false);
            }
        }

        public System.Drawing.Color InfoLineLabelColour
        {
            get { return m_InfoLineLabelColour; }
            set
            {
                m_InfoLineLabelColour = value;
                this.ForceRepaint(null, false);
            }
        }

        public System.Drawing.Color InfoLineDataNewColour
        {
            get { return m_InfoLineDataNewColour; }
            set
            {
                m_InfoLineDataNewColour = value;
                this.ForceRepaint(null, false);
            }
        }

        public System.Drawing.Color InfoLineDataForceAlwaysNewColor
        {
            get { return m_InfoLineDataForcedAlwaysNewColour; }
            set 
            {
                m_InfoLineDataForcedAlwaysNewColour = value;
                this.ForceRepaint(null, false);
            }
        }

        public System.Drawing.Color InfoLineDataOldColour
        {
            get { return m_InfoLineDataOldColour; }
            set
            {
                m_InfoLineDataOldColour = value;
                this.ForceRepaint(null, false);
            }
        }

        /// <summary>
        /// Widths are measured with this face both in the searches and in the final fonts, so the
        /// setter relayouts.
        /// </summary>
        public string FontName
        {
            get { return m_FontName; }
            set 
            {
                m_FontName = value;
                this.RecalcLayout();
            }
        }

        /// <summary>
        /// Read-only; the value floors the group label size and is returned by the searches when
        /// they have nothing to measure.
        /// </summary>
        public float MinFontSize
        {
            get { return m_MinFontSize; }
        }

        public float MaxFontSize
        {
            get { return m_MaxFontSize; }
        }

        /// <summary>
        /// Null until the first layout with groups. Each layout disposes the previous instance, so
        /// a reference held across a layout points at a disposed font.
        /// </summary>
        public System.Drawing.Font GroupLabelFont
        {
            get { return m_GroupLabelFont; }
        }

        public System.Drawing.FontStyle GroupLabelFontStyle
        {
            get { return m_GroupLabelFontStyle; }
            set
            {
                m_GroupLabelFontStyle = value;
                this.RecalcLayout();
            }
        }

        public System.Drawing.Font InfoLineLabelFont
        {
            get { return m_InfoLineLabelFont; }
        }

        /// <summary>
        /// The setter stores the font without disposing the old one and without relayout; Dispose
        /// releases whichever font is current.
        /// </summary>
        public System.Drawing.Font AgeFont
        {
            get
            {
                return m_AgeFont; 
            }
            set
            {
                m_AgeFont = value;
            }
        }

        // 808 N bit in group below vehicle name.
        public System.Drawing.Font GroupLabelQualifierFont
        {
            get { return m_GroupLabelQualifierFont; }
            set { m_GroupLabelQualifierFont = value; }
        }

        public System.Drawing.FontStyle InfoLineLabelFontStyle
        {
            get { return m_InfoLineLabelFontStyle; }
            set
            {
                m_InfoLineLabelFontStyle = value;
                this.RecalcLayout();
            }
        }

        public System.Drawing.Font InfoLineDataFont
        {
            get { return m_InfoLineDataFont; }
        }

        public System.Drawing.FontStyle InfoLineDataFontStyle
        {
            get { return m_InfoLineDataFontStyle; }
            set
            {
                m_InfoLineDataFontStyle = value;
                this.RecalcLayout();
            }
        }

        /// <summary>
        /// The setter throws before storing, so a rejected value leaves the ratio and the layout
        /// unchanged.
        /// </summary>
        public float InfoLineLabel_To_InfoLineData_HeightRatio
        {
            get { return m_InfoLineLabelToInfoLineDataRatio; }
            set 
            {
                if (value <= 0)
                {
                    throw new Exception("InfoLineLabel_To_InfoLineData_HeightRatio must be > 0");
                }
                m_InfoLineLabelToInfoLineDataRatio = value; 
                this.RecalcLayout();
            }
        }

        public float GroupLabel_To_InfoLineData_HeightRatio
        {
            get { return m_GroupLabelToInfoLineDataRatio; }
            set 
            {
                if (value <= 0)
                {
                    throw new Exception("GroupLabel_To_InfoLineData_HeightRatio must be > 0");
                }
                
                m_GroupLabelToInfoLineDataRatio = value;
                this.RecalcLayout();
            }
        }

        public string AgeFormat
        {
            get { return m_AgeFormat; }
            set 
            {
                m_AgeFormat = value; 
                this.RecalcLayout();
            }
        }

        public bool IsMaster
        {
            get { return m_bIsMaster; }
            set { m_bIsMaster = value; }
        }

        /// <summary>
        /// Returning null gives a .NET remoting object an infinite lease, so a remoted instance is
        /// not released when a lease times out.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Copies six colours from the current scheme. Each setter already invalidates, and the
        /// final Invalidate covers anything the base call changed.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();

            this.BorderColour = Colours.ApplicationColours.Scheme.SplitterColor;
            this.GroupLabelColour = Colours.ApplicationColours.Scheme.NavTextGroupLabelColour;
            this.InfoLineLabelColour = Colours.ApplicationColours.Scheme.NavTextInfoLineLabelColour;
            this.InfoLineDataNewColour = Colours.ApplicationColours.Scheme.NavTextInfoLineDataNewColour;
            this.InfoLineDataForceAlwaysNewColor = Colours.ApplicationColours.Scheme.NavTextInfoLineDataForcedAlwaysNewColour;
            this.InfoLineDataOldColour = Colours.ApplicationColours.Scheme.NavTextInfoLineDataOldColour;

            this.Invalidate();
        }

        /// <summary>
        /// A linear scan that returns the first group whose SourceUID equals uid under the ==
        /// operator of ReferenceFrameUID, or null if none matches.
        /// </summary>
        public NavTextGroup GetGroup(ReferenceFrameUID uid)
        {
            foreach (NavTextGroup group in this.Groups)
            {
                if (group.SourceUID == uid)
                {
                    return group;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes only the first matching group and raises GroupRemovedEvent with the caller's
        /// sender. The loop ends straight after the removal, so the enumeration never continues
        /// over the changed collection. Returns null when nothing matches.
        /// </summary>
        public NavTextGroup RemoveGroup(object sender, ReferenceFrameUID uid)
        {
            NavTextGroup group = null;

            foreach (NavTextGroup gr in this.Groups)
            {
                if (gr.SourceUID == uid)
                {
                    this.Groups.Remove(gr);
                    this.OnGroupRemoved(sender, gr);
                    group = gr;
                    break;
                }
            }
            return group;
        }

        /// <summary>
        /// Removes by position and raises GroupRemovedEvent with this control as the sender; with
        /// no groups it returns null and raises nothing.
        /// </summary>
        public NavTextGroup RemoveFirstGroup()
        {
            NavTextGroup group = null;

            if (this.Groups.Count > 0)
            {
                group = this.Groups[0];
                this.Groups.Remove(group);

                this.OnGroupRemoved(this, group);
            }

            return group;
        }

        /// <summary>
        /// The same as RemoveFirstGroup but taken from the end of the collection.
        /// </summary>
        public NavTextGroup RemoveLastGroup()
        {
            NavTextGroup group = null;

            if (this.Groups.Count > 0)
            {
                group = this.Groups[this.Groups.Count - 1];
                this.Groups.Remove(group);

                this.OnGroupRemoved(this, group);
            }

            return group;
        }

        /// <summary>
        /// objectsToRetain must not be null; an empty list removes every group. UIDs are collected
        /// first and removed afterwards, and each removal goes through RemoveGroup, so every
        /// dropped group raises GroupRemovedEvent. Returns true if at least one group went.
        /// </summary>
        public bool RemoveAllGroupsExcept(List<ReferenceFrameUID> objectsToRetain)
        {
            bool bOneOrMoreObjectsRemoved = false;

            this.m_bSuppressRecalcLayout = true;

            // Move objects we need to delete into a temp list, to avoid an invalid enumeration
            List<ReferenceFrameUID> temp = new List<ReferenceFrameUID>();

            foreach (NavTextGroup group in this.Groups)
            {
                if (!objectsToRetain.Contains(group.SourceUID))
                {
                    temp.Add(group.SourceUID);
                }
            }
            foreach (ReferenceFrameUID uid in temp)
            {
                this.RemoveGroup(this, uid);
                bOneOrMoreObjectsRemoved = true;
            }

            this.m_bSuppressRecalcLayout = false;
            return bOneOrMoreObjectsRemoved;
        }

        /// <summary>
        /// Moves every group, in order, into a new collection with no owner and returns it. No
        /// GroupRemovedEvent is raised, so event listeners are not told about these removals.
        /// </summary>
        public NavTextGroupCollection RemoveAllGroups()
        {
            NavTextGroupCollection removedGroups = new NavTextGroupCollection(null);

            this.m_bSuppressRecalcLayout = true;

            while (this.Groups.Count > 0)
            {
                removedGroups.Add(this.Groups[0]);
                // Taking index 0 on each pass keeps the removed groups in their original order.
                this.Groups.RemoveAt(0);
            }

            this.m_bSuppressRecalcLayout = false;

            // Redraw
            this.Invalidate();

            return removedGroups;
        }

        /// <summary>
        /// Adds the group at the end and then raises GroupAddedEvent with the caller's sender.
        /// </summary>
        public void AddGroup(object sender, NavTextGroup newGroup)
        {
            this.Groups.Add(newGroup);

            this.OnGroupAdded(sender, newGroup);
        }

        /// <summary>
        /// Adds every group in order without raising GroupAddedEvent.
        /// </summary>
        public void AddRange(NavTextGroupCollection groups)
        {
            m_Groups.AddRange(groups);
        }

        /// <summary>
        /// Pass null to invalidate the whole control. Pass a group to invalidate only its Bounds,
        /// which is only accurate after a layout has run.
        /// </summary>
        public void ForceRepaint(NavTextGroup group, bool bDoItNow)
        {
            if (group != null)
            {
                // Invalidate a region 2 pixels bigger than the group so we
                // get rid of any dangling scaled up letters.
                System.Drawing.Rectangle rc = group.Bounds;
                rc.Inflate(2, 2);
                this.Invalidate(rc);
            }
            else
            {
                this.Invalidate();
            }

            if (bDoItNow)
            {
                // Refresh paints at once instead of waiting for the next paint message.
                this.Refresh();
            }
        }

        /// <summary>
        /// A group add, a removal or a string change each trigger a full relayout, because one
        /// longer line anywhere can shrink the fonts of every group.
        /// </summary>
        public void GroupAdded(NavTextGroup item)
        {
            this.RecalcLayout();
        }

        public void GroupRemoved(NavTextGroup item)
        {
            this.RecalcLayout();
        }

        public void StringModified(NavTextGroup item)
        {
            this.RecalcLayout();
        }

        /// <summary>
        /// Reorders through the collection's own Sort; this method does not itself relayout.
        /// </summary>
        public void Sort()
        {
            this.Groups.Sort();
        }

        /// <summary>
        /// Recomputes fonts and group bounds. On a master (PerformFullReCalcLayout true) it
        /// searches font sizes that fit the width, derives the group label size, lays the groups
        /// out top to bottom, shrinks everything proportionally while the stack is taller than the
        /// height budget, then raises ReCalcLayoutOccurredEvent. On a follower it takes the stored
        /// external sizes and runs only the placement and shrink steps. Returns true when shrinking
        /// was needed.
        /// </summary>
        public bool RecalcLayout()
        {
            if(m_bSuppressRecalcLayout)
            {
                return false;
            }

            bool bFontSizeErrorDetected = false;

            // With no groups the fonts and bounds are left as they were, and only the invalidate
            // at the end runs.
            if (this.Groups.Count > 0)
            {
                // The old sizes start at 0, so the first layout can never report a decrease.
                float fOldGroupLabelFontSize = 0;
                float fOldInfoLineLabelFontSize = 0;
                float fOldInfoLineDataFontSize = 0;

                if (this.m_GroupLabelFont != null)
                {
                    fOldGroupLabelFontSize = this.m_GroupLabelFont.Size;
                }
                if (this.m_InfoLineLabelFont != null)
                {
                    fOldInfoLineLabelFontSize = this.m_InfoLineLabelFont.Size;
                }
                if (this.m_InfoLineDataFont != null)
                {
                    fOldInfoLineDataFontSize = this.m_InfoLineDataFont.Size;
                }

                if (PerformFullReCalcLayout)
                {
                    float fIdealInfoLineDataFontSize = (float)3;
                    float fIdealInfoLineLabelFontSize = (float)3;
                    float fIdealGroupLabelFontSize = (float)3;
                    float fIdealGroupLabelFontSizeMax = (float)3;
                    System.Drawing.Graphics graphics = CreateGraphics();
                    try
                    {
                        Size clientSize = this.ClientSize;

                        // For the default 264 by 564 client, this gives 252 px of width and 564 -
                        // 2 - 9 - 8 = 545 px of height.
                        int nWidthAvailable = clientSize.Width - ((HorizontalSpacing + BorderWidth) * 2);
                        int nHeightAvailable = clientSize.Height - this.InterLineVerticalSpacing - this.StatusScrollerHeight - (BorderWidth * 2);

                        // Sets the data and label sizes from the widest visible info line across
                        // all groups.
                        this.GetInfoLinesFontSizeToFit(graphics, nWidthAvailable, ref fIdealInfoLineDataFontSize, ref fIdealInfoLineLabelFontSize);

                        // In the ocean of information portait-mode, allow GroupsLabels to extend
                        // nearly to the screen width.
                        this.GetGroupLabelFontSizeToFit(graphics, nWidthAvailable, ref fIdealGroupLabelFontSizeMax);

                        // Example: 40 px data with ratio 1 gives 40. If the widest group label
                        // only fits at 30, the size is capped to 30; a result under 16 is raised
                        // to 16, so the floor wins over the width fit.
                        fIdealGroupLabelFontSize = fIdealInfoLineDataFontSize * this.GroupLabel_To_InfoLineData_HeightRatio;
                        if (fIdealGroupLabelFontSize > fIdealGroupLabelFontSizeMax)
                        {
                            fIdealGroupLabelFontSize = fIdealGroupLabelFontSizeMax;
                        }
                        if (fIdealGroupLabelFontSize < this.MinFontSize)
                        {
                            fIdealGroupLabelFontSize = this.MinFontSize;
                        }

                        // The old fonts are disposed before the new ones replace them; nothing may
                        // keep using the previous instances.
                        this.DisposeMainFonts();

                        this.m_GroupLabelFont = new System.Drawing.Font(this.FontName, fIdealGroupLabelFontSize, this.GroupLabelFontStyle, GraphicsUnit.Pixel);
                        this.m_InfoLineLabelFont = new System.Drawing.Font(this.FontName, fIdealInfoLineLabelFontSize, this.InfoLineLabelFontStyle, GraphicsUnit.Pixel);
                        this.m_InfoLineDataFont = new System.Drawing.Font(this.FontName, fIdealInfoLineDataFontSize, this.InfoLineDataFontStyle, GraphicsUnit.Pixel);

                        Point topLeft = new Point(0, 0);
                        int nGroupsTotalSpacing = 0;

                        // Set the rectangle for each group.
                        foreach (NavTextGroup group in this.Groups)
                        {
                            // CalcTotalSize measures the group with the new fonts and also reports
                            // its internal vertical spacing, which the shrink step excludes from
                            // scaling.
                            int nGroupVerticalSpacing;
                            SizeF size = group.CalcTotalSize(graphics, m_GroupLabelFont, this.m_InfoLineLabelFont, m_InfoLineDataFont, out nGroupVerticalSpacing);
                            Size sizeRounded = Size.Round(size);
                            // Every group spans the full client width whatever its measured width,
                            // so separators and per-group invalidation cover the whole row.
                            sizeRounded.Width = this.ClientSize.Width;

                            group.Bounds = new Rectangle(topLeft, sizeRounded);

                            //  Bottom LH corner. Add a vertical gap between each group.
                            topLeft.Y += (int)Math.Round(size.Height + this.GroupSpacing);

                            // This totals the fixed gaps, which do not grow or shrink with the
                            // font size.
                            nGroupsTotalSpacing += nGroupVerticalSpacing + this.GroupSpacing;

                        }

                        // If there's any vertical overspill, do the whole calc again
                        // with smaller fonts, which should fit.
                        for (int nIteration = 0; topLeft.Y > nHeightAvailable && nIteration < 20; nIteration++)
                        {
                            // Any pass through this loop marks the layout as squashed; the flag is
                            // returned and sent as bVerticalReductionDone.
                            bFontSizeErrorDetected = true;

                            // Apply a squashing factor off 1%
                            fIdealGroupLabelFontSize *= (.99f * (nHeightAvailable - nGroupsTotalSpacing)) / (topLeft.Y - nGroupsTotalSpacing);
                            // Only the font-driven height is scaled. For example, 545 px
                            // available, 45 px of fixed spacing and a 645 px stack give .99 * 500
                            // / 600 = 0.825, so 40 px data becomes 33 px. The 0.99 leaves slack
                            // for rounding, and up to 20 passes retry when measured heights do not
                            // shrink exactly in proportion.
                            fIdealInfoLineLabelFontSize *= (.99f * (nHeightAvailable - nGroupsTotalSpacing)) / (topLeft.Y - nGroupsTotalSpacing);
                            fIdealInfoLineDataFontSize *= (.99f * (nHeightAvailable - nGroupsTotalSpacing)) / (topLeft.Y - nGroupsTotalSpacing);
                            // The 0.5 px floor keeps every size positive, because the Font
                            // constructor rejects a size of zero or below.
                            if (fIdealGroupLabelFontSize < 0.5)
                            {
                                fIdealGroupLabelFontSize = 0.5f;
                            }

                            if (fIdealInfoLineLabelFontSize < 0.5)
                            {
                                fIdealInfoLineLabelFontSize = 0.5f;
                            }

                            if (fIdealInfoLineDataFontSize < 0.5)
                            {
                                fIdealInfoLineDataFontSize = 0.5f;
                            }

                            this.DisposeMainFonts();
                            m_GroupLabelFont = new System.Drawing.Font(this.FontName, fIdealGroupLabelFontSize, this.GroupLabelFontStyle, GraphicsUnit.Pixel);
                            this.m_InfoLineLabelFont = new System.Drawing.Font(this.FontName, fIdealInfoLineLabelFontSize, this.InfoLineLabelFontStyle, GraphicsUnit.Pixel);
                            this.m_InfoLineDataFont = new System.Drawing.Font(this.FontName, fIdealInfoLineDataFontSize, this.InfoLineDataFontStyle, GraphicsUnit.Pixel);

                            topLeft = new Point(0, 0);
                            nGroupsTotalSpacing = 0;

                            // Set the rectangle for each group.
                            foreach (NavTextGroup group in this.Groups)
                            {
                                int nGroupVerticalSpacing;
                                SizeF size = group.CalcTotalSize(graphics, m_GroupLabelFont, this.m_InfoLineLabelFont, m_InfoLineDataFont, out nGroupVerticalSpacing);
                                Size sizeRounded = Size.Round(size);
                                sizeRounded.Width = this.ClientSize.Width;

                                group.Bounds = new Rectangle(topLeft, sizeRounded);

                                //  Bottom LH corner. Add a vertical gap between each group.
                                topLeft.Y += (int)Math.Round(size.Height + this.GroupSpacing);

                                nGroupsTotalSpacing += nGroupVerticalSpacing + this.GroupSpacing;

                            }
                        }

                        // Erk, we've retried > 20 times, still not fitting vertically...
                        if (topLeft.Y > nHeightAvailable)
                        {
                            // After 20 passes the last, still overflowing fonts and bounds are
                            // kept, and the failure is only logged.
                            WindowsEvent.Log("NavText.RecalcLayout() Tried > 20 times to fit text vertically, failed");
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // An exception is logged, and the fonts and bounds set before it remain in
                        // place.
                        WindowsEvent.Log(ex);
                    }
                    finally
                    {
                        // CreateGraphics returns a new Graphics on each call, so it is disposed
                        // here on every path.
                        graphics.Dispose();
                    }

                    // Anybody interested in the NavText instance's fonts?
                    if (this.ReCalcLayoutOccurredEvent != null)
                    {
                        float fNewGroupLabelFontSize = m_GroupLabelFont.Size;
                        float fNewInfoLineLabelFontSize = m_InfoLineLabelFont.Size;
                        float fNewInfoLineDataFontSize = m_InfoLineDataFont.Size;

                        // This is true if any one of the three sizes shrank, even when another one
                        // grew.
                        bool bFontSizeDecreased = (fNewGroupLabelFontSize < fOldGroupLabelFontSize);
                        bFontSizeDecreased = bFontSizeDecreased || (fNewInfoLineLabelFontSize < fOldInfoLineLabelFontSize);
                        bFontSizeDecreased = bFontSizeDecreased || (fNewInfoLineDataFontSize < fOldInfoLineDataFontSize);

                        // Vertical reduction is where we had to upsize the layout because
                        // some groups overflow the bottom of the frame. We're applying a 1% resquash
                        // but this needs to force the size in the calling code.
                        this.ReCalcLayoutOccurredEvent.Invoke(
                            bFontSizeDecreased,
                            bFontSizeErrorDetected,
                            fIdealGroupLabelFontSize,
                            fIdealInfoLineLabelFontSize,
                            fIdealInfoLineDataFontSize);
                    }
                }
                else
                {
                    // Don't perform size dependent calc as we're going to be resized anyway
                    float fIdealGroupLabelFontSize = this.m_AfterExternalRelayoutGroupLabelFontSize;
                    float fIdealInfoLineLabelFontSize = this.m_AfterExternalRelayoutInfoLineLabelFontSize;
                    float fIdealInfoLineDataFontSize = this.m_AfterExternalRelayoutInfoLineDataFontSize;

                    // On the follower path no width search runs. The stored sizes are placed and,
                    // if needed, shrunk against this control's own height. The shrunk sizes are
                    // not written back to the stored fields, so each follower layout starts again
                    // from the master's sizes.
                    System.Drawing.Graphics graphics = CreateGraphics();

                    try
                    {
                        Size clientSize = this.ClientSize;

                        // The height budget is computed the same way as on the master path, but
                        // from this control's own client size.
                        int nHeightAvailable = clientSize.Height - this.InterLineVerticalSpacing - this.StatusScrollerHeight - (BorderWidth * 2);

                        this.DisposeMainFonts();

                        this.m_GroupLabelFont = new System.Drawing.Font(this.FontName, fIdealGroupLabelFontSize, this.GroupLabelFontStyle, GraphicsUnit.Pixel);
                        this.m_InfoLineLabelFont = new System.Drawing.Font(this.FontName, fIdealInfoLineLabelFontSize, this.InfoLineLabelFontStyle, GraphicsUnit.Pixel);
                        this.m_InfoLineDataFont = new System.Drawing.Font(this.FontName, fIdealInfoLineDataFontSize, this.InfoLineDataFontStyle, GraphicsUnit.Pixel);

                        Point topLeft = new Point(0, 0);
                        int nGroupsTotalSpacing = 0;

                        // Set the rectangle for each group.
                        foreach (NavTextGroup group in this.Groups)
                        {
                            int nGroupVerticalSpacing;
                            SizeF size = group.CalcTotalSize(graphics, m_GroupLabelFont, this.m_InfoLineLabelFont, m_InfoLineDataFont, out nGroupVerticalSpacing);
                            Size sizeRounded = Size.Round(size);
                            sizeRounded.Width = this.ClientSize.Width;

                            group.Bounds = new Rectangle(topLeft, sizeRounded);

                            //  Bottom LH corner. Add a vertical gap between each group.
                            topLeft.Y += (int)Math.Round(size.Height + this.GroupSpacing);

                            nGroupsTotalSpacing += nGroupVerticalSpacing + this.GroupSpacing;

                        }

                        // If there's any vertical overspill, do the whole calc again
                        // with smaller fonts, which should fit.
                        for (int nIteration = 0; topLeft.Y > nHeightAvailable && nIteration < 20; nIteration++)
                        {
                            bFontSizeErrorDetected = true;

                            // Apply a squashing factor off 1%
                            fIdealGroupLabelFontSize *= (.99f * (nHeightAvailable - nGroupsTotalSpacing)) / (topLeft.Y - nGroupsTotalSpacing);
                            fIdealInfoLineLabelFontSize *= (.99f * (nHeightAvailable - nGroupsTotalSpacing)) / (topLeft.Y - nGroupsTotalSpacing);
                            fIdealInfoLineDataFontSize *= (.99f * (nHeightAvailable - nGroupsTotalSpacing)) / (topLeft.Y - nGroupsTotalSpacing);
                            if (fIdealGroupLabelFontSize < 0.5)
                            {
                                fIdealGroupLabelFontSize = 0.5f;
                            }

                            if (fIdealInfoLineLabelFontSize < 0.5)
                            {
                                fIdealInfoLineLabelFontSize = 0.5f;
                            }

                            if (fIdealInfoLineDataFontSize < 0.5)
                            {
                                fIdealInfoLineDataFontSize = 0.5f;
                            }

                            this.DisposeMainFonts();
                            m_GroupLabelFont = new System.Drawing.Font(this.FontName, fIdealGroupLabelFontSize, this.GroupLabelFontStyle, GraphicsUnit.Pixel);
                            this.m_InfoLineLabelFont = new System.Drawing.Font(this.FontName, fIdealInfoLineLabelFontSize, this.InfoLineLabelFontStyle, GraphicsUnit.Pixel);
                            this.m_InfoLineDataFont = new System.Drawing.Font(this.FontName, fIdealInfoLineDataFontSize, this.InfoLineDataFontStyle, GraphicsUnit.Pixel);

                            topLeft = new Point(0, 0);
                            nGroupsTotalSpacing = 0;

                            // Set the rectangle for each group.
                            foreach (NavTextGroup group in this.Groups)
                            {
                                int nGroupVerticalSpacing;
                                SizeF size = group.CalcTotalSize(graphics, m_GroupLabelFont, this.m_InfoLineLabelFont, m_InfoLineDataFont, out nGroupVerticalSpacing);
                                Size sizeRounded = Size.Round(size);
                                sizeRounded.Width = this.ClientSize.Width;

                                group.Bounds = new Rectangle(topLeft, sizeRounded);

                                //  Bottom LH corner. Add a vertical gap between each group.
                                topLeft.Y += (int)Math.Round(size.Height + this.GroupSpacing);

                                nGroupsTotalSpacing += nGroupVerticalSpacing + this.GroupSpacing;

                            }
                        }

                        // Erk, we've retried > 20 times, still not fitting vertically...
                        if (topLeft.Y > nHeightAvailable)
                        {
                            WindowsEvent.Log("NavText.RecalcLayout() Tried > 20 times to fit text vertically, failed");
                        }

                    }
                    catch (System.Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                    finally
                    {
                        graphics.Dispose();
                    }
                }
            }

            // This runs on every call that is not suppressed, even with no groups, so removals
            // clear the old drawing.
            this.Invalidate();

            // True only when the overflow shrink loop ran at least once.
            return bFontSizeErrorDetected;
        }

        /// <summary>
        /// Our event handler for NavText_ReCalcLayoutOccurredEvent.
        /// </summary>
        /// When master NavText recalcs and decides to change font size, 
        /// it calls this method in the slave NavTexts.
        /// <param name="bFontSizeDecreased"></param>
        /// <param name="bVerticalReductionDone"></param>
        /// <param name="fIdealGroupLabelFontSize"></param>
        /// <param name="fIdealInfoLineLabelFontSize"></param>
        /// <param name="fIdealInfoLineDataFontSize"></param>
        public void NavText_ReCalcLayoutOccurredHandler(
            bool bFontSizeDecreased,
            bool bVerticalReductionDone,
            float fIdealGroupLabelFontSize,
            float fIdealInfoLineLabelFontSize,
            float fIdealInfoLineDataFontSize)
        {
            // The two flags are ignored; only the sizes are stored, so the follower takes the
            // master's sizes whether they went up or down.
            this.m_AfterExternalRelayoutGroupLabelFontSize = fIdealGroupLabelFontSize;
            this.m_AfterExternalRelayoutInfoLineLabelFontSize = fIdealInfoLineLabelFontSize;
            this.m_AfterExternalRelayoutInfoLineDataFontSize = fIdealInfoLineDataFontSize;

            // RecalcLayout still honours PerformFullReCalcLayout: if it is true here, the stored
            // sizes are ignored and a full search runs instead.
            RecalcLayout();
        } 

        /// <summary>
        /// Shows a group by inserting it at index, or hides one by removing the first group with
        /// the same SourceUID. Neither branch raises GroupAddedEvent or GroupRemovedEvent. Insert
        /// needs index to be within 0..Count.
        /// </summary>
        public void ShowGroup(NavTextGroup group, bool show, int index)
        {
            if (show)
            {
                // With an empty collection the index is ignored and the group is appended.
                if (this.Groups.Count == 0)
                {
                    // Nothing is shown
                    this.Groups.Add(group);
                }
                else
                {
                    this.Groups.Insert(index, group);
                }
            }
            else
            {
                // Remove the NavText group that matches the source UID (used to perform removal in N4 client).
                foreach (NavTextGroup navTextGroup in this.Groups)
                {
                    // Groups are matched by SourceUID, not by reference, so passing a clone of the
                    // shown group still removes it.
                    if (navTextGroup.SourceUID == group.SourceUID)
                    {
                        this.Groups.Remove(navTextGroup);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Moves the first group with the given UID to newIndex. newIndex counts positions after
        /// the group has been taken out. For example, with four groups, moving index 1 to newIndex
        /// 3 leaves three groups, and 3 is not below 3, so the group is appended last.
        /// </summary>
        public void ReorderVessels(ReferenceFrameUID vehicleBeingMovedUID, int newIndex)
        {
            int oldIndex = 0;

            for (int index = 0; index < this.Groups.Count; index++)
            {
                if (this.Groups[index].SourceUID == vehicleBeingMovedUID)
                {
                    oldIndex = index;
                    break;
                }
            }

            NavTextGroup group = this.Groups[oldIndex];

            this.Groups.RemoveAt(oldIndex);

            if (newIndex < this.Groups.Count)
            {
                this.Groups.Insert(newIndex, group);
            }
            else
            {
                this.Groups.Add(group);
            }
        }

        /// <summary>
        /// In every group with this SourceUID, removes the first info line whose LabelText matches
        /// exactly; groups without a match are left unchanged.
        /// </summary>
        public void RemoveInfoLineFromGroup(ReferenceFrameUID sourceUID, string infoLineLabel)
        {
            for (int navTextGroup = 0; navTextGroup < this.Groups.Count; navTextGroup++)
            {
                if (this.Groups[navTextGroup].SourceUID == sourceUID)
                {
                    NavTextGroup group = this.Groups[navTextGroup];

                    for (int index = 0; index < group.InfoLines.Count; index++)
                    {
                        if (group.InfoLines[index].LabelText == infoLineLabel)
                        {
                            group.InfoLines.RemoveAt(index);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves an info line within every group with this SourceUID. movedIndex must be valid in
        /// each such group. newIndex counts positions after the removal, and any value at or past
        /// the end appends the line.
        /// </summary>
        public void ReorderInfoLinesInGroup(ReferenceFrameUID sourceUID, int movedIndex, int newIndex)
        {
            for (int navTextGroup = 0; navTextGroup < this.Groups.Count; navTextGroup++)
            {
                if (this.Groups[navTextGroup].SourceUID == sourceUID)
                {
                    NavTextGroup group = this.Groups[navTextGroup];
                    NavTextString infoLine = group.InfoLines[movedIndex];

                    group.InfoLines.RemoveAt(movedIndex);

                    if (newIndex < group.InfoLines.Count)
                    {
                        group.InfoLines.Insert(newIndex, infoLine);
                    }
                    else
                    {
                        group.InfoLines.Add(infoLine);
                    }
                }
            }
        }

        /// <summary>
        /// Handlers run synchronously on the caller's thread, and an exception thrown by a handler
        /// propagates back to the caller.
        /// </summary>
        protected void OnGroupAdded(object sender, NavTextGroup group)
        {
            if (this.GroupAddedEvent != null)
            {
                this.GroupAddedEvent(sender, group);
            }
        }

        protected void OnGroupRemoved(object sender, NavTextGroup group)
        {
            if (this.GroupRemovedEvent != null)
            {
                this.GroupRemovedEvent(sender, group);
            }
        }

        /// <summary>
        /// Each field is set to null after its font is disposed, so a later call, such as the one
        /// from Dispose, skips fonts that are already gone.
        /// </summary>
        private void DisposeMainFonts()
        {
            if (m_GroupLabelFont != null)
            {
                m_GroupLabelFont.Dispose();
                m_GroupLabelFont = null;
            }

            if (m_InfoLineLabelFont != null)
            {
                m_InfoLineLabelFont.Dispose();
                m_InfoLineLabelFont = null;
            }

            if (m_InfoLineDataFont != null)
            {
                m_InfoLineDataFont.Dispose();
                m_InfoLineDataFont = null;
            }
        }

        /// <summary>
        /// Binary-searches the largest group label size at which the widest non-empty group label
        /// fits. The width is reduced first by the age region and by any group image plus a 3 px
        /// gap. The result goes only to RecalcLayout and TryRecalcLayout as a cap, never straight
        /// into a font.
        /// </summary>
        private void GetGroupLabelFontSizeToFit(Graphics g, int nWidthAvailable, ref float fGroupLabelFontSizeToFit)
        {
            // Bypass extra horizontal space required for AgeRegion.
            nWidthAvailable -= this.AgeRegionWidth;

            List<string> allGroupLabelStrings = new List<string>();
            int nGroupImageWidth = 0;

            foreach (NavTextGroup group in this.Groups)
            {
                // Avoid calcing with strings that don't exist yet (strings come out of group when vessel is deselected...).
                if (group.GroupLabel.Length > 0)
                {
                    // Empty labels are left out of both the measuring and the image check.
                    allGroupLabelStrings.Add(group.GroupLabel);

                    // The image width kept is the one from the last labelled group that has an
                    // image.
                    if (group.GroupImage32x32 != null)
                    {
                        // All group images have the same width
                        nGroupImageWidth = group.GroupImage32x32.Size.Width;
                    }
                }
            }

            // Example: 252 px less 65 for the age and 32 + 3 for a 32 px image leaves 152 px.
            if (nGroupImageWidth > 0)
            {
                nWidthAvailable -= nGroupImageWidth + 3;
            }

            // With no labels the minimum is returned, and the caller then floors the group label
            // to it anyway.
            if (allGroupLabelStrings.Count == 0)
            {
                // No labels to fit!
                fGroupLabelFontSizeToFit = this.MinFontSize;
            }
            else
            {
                // Fast Binary search, worse case log2(1000) = 10.
                float fMax = MaxFontSize;
                float fMin = MinFontSize;
                // The first try is (200 + 16) / 2 = 108 px. If that is too wide the ceiling drops
                // to 108 and the next try is 62, and so on, halving the gap each pass.
                fGroupLabelFontSizeToFit = (fMax + fMin) / 2;

                System.Drawing.FontFamily fontFamily = new System.Drawing.FontFamily(FontName);
                try
                {
                    // The loop stops once the integer parts of the bounds match, for example 57.4
                    // and 57.9, and returns their midpoint, which is within about 1 px of the best
                    // fit.
                    while ((int)fMin != (int)fMax)
                    {
                        System.Drawing.Font groupLabelFont = new System.Drawing.Font(fontFamily, fGroupLabelFontSizeToFit, GroupLabelFontStyle, GraphicsUnit.Pixel);

                        SizeF worstBounds = new SizeF(0, 0);
                        try
                        {
                            worstBounds = GetWorstGroupLabelBounds(g, groupLabelFont, allGroupLabelStrings);
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex);
                            // The message box blocks until the user dismisses it. worstBounds
                            // stays zero, so this pass counts as fitting and the floor rises.
                            System.Windows.Forms.MessageBox.Show(ex.ToString());
                        }
                        finally
                        {
                            groupLabelFont.Dispose();
                        }

                        // A fit (narrower or exact) raises the floor and wider lowers the
                        // ceiling, so every pass moves one bound and the search ends.
                        if (worstBounds.Width <= nWidthAvailable)
                        {
                            fMin = fGroupLabelFontSizeToFit;
                        }
                        else
                        {
                            fMax = fGroupLabelFontSizeToFit;
                        }

                        fGroupLabelFontSizeToFit = (fMax + fMin) / 2;
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                    System.Windows.Forms.MessageBox.Show(ex.ToString());
                }
                finally
                {
                    fontFamily.Dispose();
                }
                
            }
        }

        /// <summary>
        /// Compute ideal vertical font sizes, as font size decider for all groups.
        /// </summary>
        /// <param name="g">Graphics context</param>
        /// <param name="nWidthAvailable">Available width in pixels.</param>
        /// <param name="dataFontSize">Returns ideal pixel font size for info line data.</param>
        /// <param name="lableFontSize">Returns ideal pixel font size for info line label.</param>
        private void GetInfoLinesFontSizeToFit(Graphics g, int nWidthAvailable,ref float dataFontSize,ref float lableFontSize)
        {
            // Only visible lines from all groups are collected. One size serves every group, so
            // the longest line anywhere sets the size for all of them.
            List<NavTextString> allInfoLines = new List<NavTextString>();

            foreach (NavTextGroup group in this.Groups)
            {
                foreach (NavTextString infoLine in group.InfoLines)
                {
                    if (infoLine.Visible)
                    {
                        allInfoLines.Add(infoLine);
                    }
                }
            }

            // With nothing to measure, both sizes are set to 16 px and the label ratio is not
            // applied.
            if (allInfoLines.Count == 0)
            {
                // No labels to fit!
                dataFontSize = this.MinFontSize;
                lableFontSize = this.MinFontSize;
            }
            else
            {
                // Fast Binary search, worse case log2(1000) = 10
                System.Drawing.FontFamily fontFamily = new System.Drawing.FontFamily(FontName);
                try
                {
                    float fMax = MaxFontSize;
                    // The floor is a third of MinFontSize, about 5.33 px, so info lines can end up
                    // smaller than the 16 px floor of group labels. The first try is (5.33 + 200)
                    // / 2 ≈ 102.7 px data, with 71.9 px labels at ratio 0.7.
                    float fMin = MinFontSize / 3;
                    dataFontSize = (fMin + fMax) / 2;
                    lableFontSize = dataFontSize * this.InfoLineLabel_To_InfoLineData_HeightRatio;
                    // Only the data size is searched; the label size follows it through the ratio,
                    // so both fit together in a single measurement per pass.
                    while ((int)fMin != (int)fMax)
                    {
                        System.Drawing.Font infoLineDataFont = new System.Drawing.Font(fontFamily, dataFontSize, InfoLineDataFontStyle, GraphicsUnit.Pixel);
                        System.Drawing.Font infoLineLabelFont = new System.Drawing.Font(fontFamily, lableFontSize, InfoLineLabelFontStyle, GraphicsUnit.Pixel);

                        SizeF worstBounds = new SizeF(0, 0);
                        try
                        {
                            worstBounds = GetWorstInfoLinesBounds(g, infoLineLabelFont, infoLineDataFont, allInfoLines);
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex);
                            System.Windows.Forms.MessageBox.Show(ex.ToString());
                        }
                        finally
                        {
                            infoLineDataFont.Dispose();
                            infoLineLabelFont.Dispose();
                        }

                        if (worstBounds.Width <= nWidthAvailable)
                        {
                            fMin = dataFontSize;
                        }
                        else
                        {
                            fMax = dataFontSize;
                        }

                        dataFontSize = (fMax + fMin) / 2;
                        lableFontSize = dataFontSize * this.InfoLineLabel_To_InfoLineData_HeightRatio;
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                    System.Windows.Forms.MessageBox.Show(ex.ToString());
                }
                finally
                {
                    fontFamily.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the widest and tallest measurement over all the labels. The height becomes
        /// (tallest + InterLineVerticalSpacing) * count, for example (30 + 2) * 3 = 96, though the
        /// caller uses only the width.
        /// </summary>
        private SizeF GetWorstGroupLabelBounds(Graphics g, Font groupLabelFont, List<string> allGroupLabelStrings)
        {
            SizeF worstBounds = new SizeF(0, 0);

            foreach (string text in allGroupLabelStrings)
            {
                SizeF bounds = new SizeF(0, 0);

                if (text.Length > 0)
                {
                    float fTextVerticalTab = 0;
                    NavTextGroup.GetLineStats(g, groupLabelFont, text, ref fTextVerticalTab, ref bounds);
                }

                if (bounds.Width > worstBounds.Width)
                {
                    worstBounds.Width = bounds.Width;
                }
                if (bounds.Height > worstBounds.Height)
                {
                    worstBounds.Height = bounds.Height;
                }
            }

            // Add provision for portrait-mode stacking.
            worstBounds.Height = (worstBounds.Height + this.InterLineVerticalSpacing) * allGroupLabelStrings.Count; 

            return worstBounds;
        }

        /// <summary>
        /// A line's width is Indent, plus any 24 px image and a 3 px gap, plus label width,
        /// LabelToDataMinHorizontalSpace and data width. The worst width across lines is returned,
        /// with the height set to (tallest + spacing) times the number of visible lines.
        /// </summary>
        private SizeF GetWorstInfoLinesBounds(
            Graphics g, 
            Font infoLineLabelFont,
            Font infoLineDataFont,
            List<NavTextString> allInfoLines)
        {
            SizeF worstBounds = new SizeF(0, 0);
            int vertialSpacingCountInfoLines = 0;

            foreach (NavTextString ts in allInfoLines)
            {
                // Visible is checked again here, so only visible lines count toward the height
                // multiplier even if the list is not pre-filtered.
                if (ts.Visible)
                {
                    vertialSpacingCountInfoLines++;

                    SizeF labelBounds = new SizeF(0, 0);
                    SizeF dataBounds = new SizeF(0, 0);
                    if (ts.LabelText.Length > 0)
                    {
                        float fLabelVerticalTab = 0;
                        NavTextGroup.GetLineStats(g, infoLineLabelFont, ts.LabelText, ref fLabelVerticalTab, ref labelBounds);
                    }
                    if (ts.DataText.Length > 0)
                    {
                        float fDataVerticalTab = 0;
                        NavTextGroup.GetLineStats(g, infoLineDataFont, ts.DataText, ref fDataVerticalTab, ref dataBounds);
                    }
                    float fSpacerForImage = 0;
                    if (ts.Image24x24 != null)
                    {
                        fSpacerForImage = ts.Image24x24.Size.Width;
                    }

                    // Upload and lowlaod leave data togther, require no spacer.
                    float fSpacer = Indent;
                    // Example: an indent of 15 plus a 24 px image and 3 gives 42; adding an 80 px
                    // label, a 5 px gap and 120 px of data gives 247, which fits in 252.
                    fSpacer += fSpacerForImage > 0 ? fSpacerForImage + 3 : 0;
                    float horizontalSizeOfLine = fSpacer + labelBounds.Width + LabelToDataMinHorizontalSpace + dataBounds.Width;

                    if (horizontalSizeOfLine > worstBounds.Width)
                    {
                        worstBounds.Width = horizontalSizeOfLine;
                    }

                    // For resizing to fit, only measure up & down, not left & right.
                    if (labelBounds.Height > worstBounds.Height)
                    {
                        worstBounds.Height = labelBounds.Height;
                    }
                    if (dataBounds.Height > worstBounds.Height)
                    {
                        worstBounds.Height = dataBounds.Height;
                    }
                }
            }

            // Add provision for portrait-mode stacking.
            worstBounds.Height = (worstBounds.Height + this.InterLineVerticalSpacing) * vertialSpacingCountInfoLines; 

            return worstBounds;
        }

        // Event handlers.
        private void NavText_Resize(object sender, EventArgs e)
        {
            // Every size change re-runs the layout, which on a master includes the full font
            // search.
            this.RecalcLayout();
        }

        /// <summary>
        /// Paints the groups in collection order, each at the Bounds from the last layout, draws
        /// separators between them when the style asks for it, and fills the space below the summed
        /// group heights with BackColor. The brush and pen are created per paint and disposed in
        /// finally.
        /// </summary>
        private void NavText_Paint(object sender, PaintEventArgs e)
        {
            System.Drawing.Graphics graphics = e.Graphics;
            System.Drawing.SolidBrush brushBackColor = new System.Drawing.SolidBrush(this.BackColor);
            System.Drawing.Pen separatorBrush = new System.Drawing.Pen(BorderColour, BorderWidth);

            try
            {
                int totalHeight = 0;

                if (m_Groups.Count > 0)
                {
                    for (int index = 0; index < this.Groups.Count; index++)
                    {
                        NavTextGroup item = this.Groups[index];

                        // Each group paints itself from the same paint arguments.
                        item.NavTextGroup_Paint(sender, e);

                        if (this.GroupingStyle == GroupingStyle.SeparatorLine)
                        {
                            // The last group gets no separator, so nothing is drawn against the
                            // bottom of the stack.
                            if (index < this.Groups.Count - 1)
                            {
                                System.Drawing.Rectangle rcGroup = item.Bounds;
                                // The line runs along the group's bottom edge across the full row
                                // and is BorderWidth thick, centred on that edge.
                                e.Graphics.DrawLine(separatorBrush, new System.Drawing.Point(rcGroup.Left, rcGroup.Bottom), new System.Drawing.Point(rcGroup.Right, rcGroup.Bottom));
                            }
                        }

                        totalHeight += item.Bounds.Height;
                    }
                }

                // The remainder starts at the sum of the group heights and runs to the bottom of
                // the client area; it is filled only if it is positive.
                System.Drawing.Rectangle rcRemainder = this.ClientRectangle;
                rcRemainder.Y += totalHeight;
                rcRemainder.Height -= totalHeight;

                if (rcRemainder.Height > 0)
                {
                    graphics.FillRectangle(brushBackColor, rcRemainder);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                // A paint error is logged and shown in a blocking message box; the finally block
                // still disposes the pen and brush.
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }
            finally
            {
                separatorBrush.Dispose();
                brushBackColor.Dispose();
            }
        }

        /// <summary>
        /// Sizes a follower uses when PerformFullReCalcLayout is off; they start at 8 px and are
        /// replaced by each call to NavText_ReCalcLayoutOccurredHandler.
        /// </summary>
        private float m_AfterExternalRelayoutGroupLabelFontSize = 8;
        private float m_AfterExternalRelayoutInfoLineLabelFontSize = 8;
        private float m_AfterExternalRelayoutInfoLineDataFontSize = 8;

        /// <summary>
        /// Runs on each timer tick. Off the UI thread it re-posts itself through FormHelper and
        /// returns, so the group updates happen only on the UI thread. Exceptions are logged and
        /// never reach the timer.
        /// </summary>
        void m_AgeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new ElapsedEventHandler(m_AgeTimer_Elapsed), new object[] { sender, e });
                    return;
                }

                // The stopwatch is read and restarted only on the UI-thread pass, so a late tick
                // still reports the full real gap, for example 0.41 s instead of 0.333.
                double dElapsedSeconds = m_Stopwatch.ElapsedMilliseconds / 1000.0;
                m_Stopwatch.Reset();
                m_Stopwatch.Start();

                foreach (NavTextGroup group in this.Groups)
                {
                    group.UpdateAge(dElapsedSeconds);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        // Compute the knock on changes if we tried to make navText fit
        // our passed preferred size
        public bool TryRecalcLayout(Size trialClientSize, NavTextGroupCollection navTextGroupCollection,
            out float fIdealGroupLabelFontSize, out float fIdealInfoLineLabelFontSize, out float fIdealInfoLineDataFontSize)
        {
            // A trial layout for a size the control does not have. The fonts are searched against
            // this control's Groups and trialClientSize, the resulting Bounds are written into the
            // groups of the passed collection, and the sizes come back through the out parameters.
            // This control's own fonts are never changed.
            fIdealGroupLabelFontSize = (float)0;
            fIdealInfoLineDataFontSize = (float)0;
            fIdealInfoLineLabelFontSize = (float)0;
            System.Drawing.Font groupLabelFont = null;
            System.Drawing.Font infoLineLabelFont = null;
            System.Drawing.Font infoLineDataFont = null;
            bool bFontSizeErrorDetected = false;
            // This starts at 0.5, but the width search overwrites it whenever groups exist.
            float fIdealGroupLabelFontSizeMax = (float)0.5;

            // With no groups, all three out values stay 0 and false is returned.
            if (Groups.Count > 0)
            {
                System.Drawing.Graphics graphics = CreateGraphics();
                try
                {
                    int nWidthAvailable = trialClientSize.Width - ((HorizontalSpacing + BorderWidth) * 2);
                    int nHeightAvailable = trialClientSize.Height - InterLineVerticalSpacing - StatusScrollerHeight - (BorderWidth * 2);

                    this.GetInfoLinesFontSizeToFit(graphics, nWidthAvailable, ref fIdealInfoLineDataFontSize, ref fIdealInfoLineLabelFontSize);

                    // In the ocean of information portait-mode, allow GroupsLabels to extend
                    // nearly to the screen width.
                    this.GetGroupLabelFontSizeToFit(graphics, nWidthAvailable, ref fIdealGroupLabelFontSizeMax);

                    fIdealGroupLabelFontSize = fIdealInfoLineDataFontSize * this.GroupLabel_To_InfoLineData_HeightRatio;
                    if (fIdealGroupLabelFontSize > fIdealGroupLabelFontSizeMax)
                    {
                        fIdealGroupLabelFontSize = fIdealGroupLabelFontSizeMax;
                    }
                    if (fIdealGroupLabelFontSize < this.MinFontSize)
                    {
                        fIdealGroupLabelFontSize = this.MinFontSize;
                    }

                    if (groupLabelFont != null)
                    {
                        groupLabelFont.Dispose();
                        groupLabelFont = null;
                    }
                    if (infoLineLabelFont != null)
                    {
                        infoLineLabelFont.Dispose();
                        infoLineLabelFont = null;
                    }
                    if (infoLineDataFont != null)
                    {
                        infoLineDataFont.Dispose();
                        infoLineDataFont = null;
                    }

                    groupLabelFont = new System.Drawing.Font(FontName, fIdealGroupLabelFontSize, GroupLabelFontStyle, GraphicsUnit.Pixel);
                    infoLineLabelFont = new System.Drawing.Font(FontName, fIdealInfoLineLabelFontSize, InfoLineLabelFontStyle, GraphicsUnit.Pixel);
                    infoLineDataFont = new System.Drawing.Font(FontName, fIdealInfoLineDataFontSize, InfoLineDataFontStyle, GraphicsUnit.Pixel);

                    Point topLeft = new Point(0, 0);
                    int nGroupsTotalSpacing = 0;

                    // Set the rectangle for each group.
                    foreach (NavTextGroup group in navTextGroupCollection)
                    {
                        int nGroupVerticalSpacing;
                        SizeF size = group.CalcTotalSize(graphics, groupLabelFont, infoLineLabelFont, infoLineDataFont, out nGroupVerticalSpacing);
                        Size sizeRounded = Size.Round(size);
                        // Group widths use the trial width, not the current client width.
                        sizeRounded.Width = trialClientSize.Width;

                        group.Bounds = new Rectangle(topLeft, sizeRounded);

                        //  Bottom LH corner. Add a vertical gap between each group.
                        topLeft.Y += (int)Math.Round(size.Height + this.GroupSpacing);

                        nGroupsTotalSpacing += nGroupVerticalSpacing + this.GroupSpacing;

                    }

                    // If there's any vertical overspill, do the whole calc again
                    // with smaller fonts, which should fit.
                    for (int nIteration = 0; topLeft.Y > nHeightAvailable && nIteration < 20; nIteration++)
                    {
                        bFontSizeErrorDetected = true;

                        // Apply a squashing factor off 1%
                        fIdealGroupLabelFontSize *= (.99f * (nHeightAvailable - nGroupsTotalSpacing)) / (topLeft.Y - nGroupsTotalSpacing);
                        // The same proportional shrink as in RecalcLayout, with the same 0.99
                        // slack, 0.5 px floors and limit of 20 passes.
                        fIdealInfoLineLabelFontSize *= (.99f * (nHeightAvailable - nGroupsTotalSpacing)) / (topLeft.Y - nGroupsTotalSpacing);
                        fIdealInfoLineDataFontSize *= (.99f * (nHeightAvailable - nGroupsTotalSpacing)) / (topLeft.Y - nGroupsTotalSpacing);
                        if (fIdealGroupLabelFontSize < 0.5)
                        {
                            fIdealGroupLabelFontSize = (float)0.5;
                        }

                        if (fIdealInfoLineLabelFontSize < 0.5)
                        {
                            fIdealInfoLineLabelFontSize = (float)0.5;
                        }

                        if (fIdealInfoLineDataFontSize < 0.5)
                        {
                            fIdealInfoLineDataFontSize = (float)0.5;
                        }

                        if (groupLabelFont != null)
                        {
                            groupLabelFont.Dispose();
                            groupLabelFont = null;
                        }
                        if (infoLineLabelFont != null)
                        {
                            infoLineLabelFont.Dispose();
                            infoLineLabelFont = null;
                        }
                        if (infoLineDataFont != null)
                        {
                            infoLineDataFont.Dispose();
                            infoLineDataFont = null;
                        }
                        groupLabelFont = new System.Drawing.Font(FontName, fIdealGroupLabelFontSize, GroupLabelFontStyle, GraphicsUnit.Pixel);
                        infoLineLabelFont = new System.Drawing.Font(FontName, fIdealInfoLineLabelFontSize, InfoLineLabelFontStyle, GraphicsUnit.Pixel);
                        infoLineDataFont = new System.Drawing.Font(FontName, fIdealInfoLineDataFontSize, InfoLineDataFontStyle, GraphicsUnit.Pixel);

                        topLeft = new Point(0, 0);
                        nGroupsTotalSpacing = 0;

                        // Set the rectangle for each group.
                        foreach (NavTextGroup group in navTextGroupCollection)
                        {
                            int nGroupVerticalSpacing;
                            SizeF size = group.CalcTotalSize(graphics, groupLabelFont, infoLineLabelFont, infoLineDataFont, out nGroupVerticalSpacing);
                            Size sizeRounded = Size.Round(size);
                            sizeRounded.Width = trialClientSize.Width;

                            group.Bounds = new Rectangle(topLeft, sizeRounded);

                            //  Bottom LH corner. Add a vertical gap between each group.
                            topLeft.Y += (int)Math.Round(size.Height + this.GroupSpacing);

                            nGroupsTotalSpacing += nGroupVerticalSpacing + this.GroupSpacing;
                        }
                    }

                    // Erk, we've retried > 20 times, still not fitting vertically...
                    if (topLeft.Y > nHeightAvailable)
                    {
                        WindowsEvent.Log("NavText.RecalcLayout() Tried > 20 times to fit text vertically, failed");
                    }
                }
                catch (System.Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
                finally
                {
                    graphics.Dispose();
                }
            }

            // True only when the trial stack overflowed and had to be shrunk.
            return bFontSizeErrorDetected;
        }


        // Gets a clone of the Groups collection.
        // Avoids hte slave NavTexts needing to know about PinDatums groups etc...
        public NavTextGroupCollection GetNavTextGroupCollectionClone(INavText parent)
        {
            // Each group is copied through its Clone into a collection owned by parent. If a Clone
            // throws, the error is logged and the groups copied so far are returned.
            NavTextGroupCollection clone = new NavTextGroupCollection(parent);
            
            try
            {
                foreach (NavTextGroup group in this.Groups)
                {
                    NavTextGroup cloneGroup = group.Clone();
                    clone.Add(cloneGroup);
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return clone;
        }

        /// <summary>
        /// Only with disposing true and a non-null components container does this release the main
        /// fonts and the age font before the base dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();

                this.DisposeMainFonts();
                if (this.m_AgeFont != null)
                {
                    this.m_AgeFont.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.None;
            BackColor = System.Drawing.Color.Black;
            DoubleBuffered = true;
            Name = "NavText";
            Size = new Size(264, 564);
            Paint += new PaintEventHandler(this.NavText_Paint);
            Resize += new EventHandler(this.NavText_Resize);
            ResumeLayout(false);
        }

        /// <summary>
        /// This forwards to Control.ClientSize, so setting it through the interface resizes the
        /// control and, through the Resize handler, triggers a relayout.
        /// </summary>
        Size INavText.ClientSize { get => this.ClientSize; set => this.ClientSize = value; }
        #endregion
    }
}
