/*
 * Implements INavText as a holder for a set of groups plus the colours, fonts, spacing and age
 * settings a display would use, with no painting of its own. Callers add and remove groups through
 * its methods, which edit the NavTextGroupCollection and mostly also raise GroupAddedEvent or
 * GroupRemovedEvent for subscribers. The INavText callbacks and ForceRepaint have empty bodies, so
 * collection changes and colour setters have no effect beyond the stored state.
 */
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
	public class NavTextTrialer : INavText
	{
		/// <summary>
		/// Created in the constructor with this object as owner, so every group added gets this
		/// trialer as its Parent. The setter swaps in another collection without changing that
		/// collection's owner.
		/// </summary>
		private NavTextGroupCollection m_Groups;
		private bool m_bSuppressRecalcLayout = false;
		private bool m_bTextBoundsVisible;
		private int m_GroupSpacing;
		private Font m_AgeFont;
		private Font m_GroupLabelQualifierFont;
		private Font m_GroupLabelFont;
		private Font m_InfoLineLabelFont;
		private Font m_InfoLineDataFont;

		public event GroupChangeDelegate GroupAddedEvent;
		public event GroupChangeDelegate GroupRemovedEvent;

		public readonly int m_AgeRegionWidth = 65; // i.e. room for say 999s and then a few pixels either side
		/// <summary>
		/// Upper bound for displayed age, in line with the three digits allowed for in
		/// m_AgeRegionWidth.
		/// </summary>
		public readonly int m_MaxAgeSeconds = 999;
		private int m_BorderWidth = 4;
		private Color m_BorderColour = Color.FromArgb(255, 0, 64, 0);
		private Color m_AgeColour = Color.FromArgb(255, 00, 140, 00);
		private Color m_GroupLabelColour = Color.SteelBlue;
		private Color m_InfoLineLabelColour = Color.SlateGray;
		/// <summary>
		/// Data text colours named for new, forced-always-new and old readings: pure green, cyan
		/// and a dark orange.
		/// </summary>
		private Color m_InfoLineDataNewColour = Color.FromArgb(255, 0, 255, 00);
		private Color m_InfoLineDataForcedAlwaysNewColour = Color.FromArgb(255, 0, 255, 255);
		private Color m_InfoLineDataOldColour = Color.FromArgb(255, 180, 64, 00);
		private GroupingStyle m_GroupingStyle = Ixmebex.UIControls.GroupingStyle.SeparatorLine;
		private int m_InterLineVerticalSpacing = 2;
		private int m_StatusScrollerHeight = 7;
		private int m_HorizontalSpacing = 2;
		private int m_Indent = 15;
		private int m_LabelToDataMinHorizontalSpace = 5;
		private string m_FontName = "Microsoft Sans Serif";
		private float m_MinFontSize = 16;
		private float m_MaxFontSize = 200;
		private FontStyle m_GroupLabelFontStyle = FontStyle.Bold;
		private FontStyle m_InfoLineLabelFontStyle = FontStyle.Bold;
		private FontStyle m_InfoLineDataFontStyle = FontStyle.Bold;
		/// <summary>
		/// Composite format for the age value: F0 gives no decimals, so 12.6 seconds shows as
		/// "13s".
		/// </summary>
		private string m_AgeFormat = "{0:F0}s";
		private float m_InfoLineLabelToInfoLineDataRatio = 0.7F;
		private float m_GroupLabelToInfoLineDataRatio = 1.0F;
		private bool m_bPerformFullReCalcLayout = true;

		public NavTextTrialer()
		{
			// Fonts are sized in pixels rather than points, so this is an em size of 16 pixels
			// whatever the screen DPI. Only the age and group-qualifier fonts are built here, and
			// the age font uses the minimum size.
			m_AgeFont = new Font(m_FontName, m_MinFontSize, FontStyle.Regular, GraphicsUnit.Pixel);
			m_GroupLabelQualifierFont = new Font(m_FontName, 12, FontStyle.Regular, GraphicsUnit.Pixel);
			m_Groups = new NavTextGroupCollection(this);
		}

		public Size ClientSize
		{
			get; set;
		}

		#region INavText Members

		public int AgeRegionWidth
		{
			get
			{
				return m_AgeRegionWidth;
			}
		}
		public int MaxAgeSeconds
		{
			get
			{
				return m_MaxAgeSeconds;
			}
		}

		public Color BackColor
		{
			get; set;
		}

		/// <summary>
		/// Set true by RemoveAllGroups for the duration of its bulk move and false afterwards.
		/// </summary>
		public bool SuppressRecalcLayout
		{
			get { return m_bSuppressRecalcLayout; }
			set { m_bSuppressRecalcLayout = value; }
		}


		public bool PerformFullReCalcLayout
		{
			get { return m_bPerformFullReCalcLayout; }
			set { m_bPerformFullReCalcLayout = value; }
		}

		public DockStyle Dock
		{
			get { return DockStyle.Fill; }
			set { /* Ignore any request to change docking style - we want to fill!*/ }
		}

		public NavTextGroupCollection Groups
		{
			get { return m_Groups; }
			set { m_Groups = value; }
		}

		public GroupingStyle GroupingStyle
		{
			get { return m_GroupingStyle; }
			set { m_GroupingStyle = value; }
		}

		public bool TextBoundsVisible
		{
			get { return m_bTextBoundsVisible; }
			set { m_bTextBoundsVisible = value; }
		}

		public int HorizontalSpacing
		{
			get { return m_HorizontalSpacing; }
			set { m_HorizontalSpacing = value; }
		}

		public int InterLineVerticalSpacing
		{
			get { return m_InterLineVerticalSpacing; }
			set { m_InterLineVerticalSpacing = value; }
		}

		public int StatusScrollerHeight
		{
			get { return m_StatusScrollerHeight; }
			set { m_StatusScrollerHeight = value; }
		}

		public int Indent
		{
			get { return m_Indent; }
			set { m_Indent = value; }
		}

		public int GroupSpacing
		{
			get { return m_GroupSpacing; }
			set { m_GroupSpacing = value; }
		}

		public int LabelToDataMinHorizontalSpace
		{
			get { return m_LabelToDataMinHorizontalSpace; }
			set { m_LabelToDataMinHorizontalSpace = value; }
		}

		public int BorderWidth
		{
			get { return m_BorderWidth; }
			set { m_BorderWidth = value; }
		}

		public Color BorderColour
		{
			get { return m_BorderColour; }
			set
			{
				m_BorderColour = value;
				// ForceRepaint is empty in this class, so colour changes are only stored until
				// something reads them.
				ForceRepaint(null, false);
			}
		}

		public Color GroupLabelColour
		{
			get { return m_GroupLabelColour; }
			set
			{
				m_GroupLabelColour = value;
				ForceRepaint(null, false);
			}
		}

		public Color AgeColour
		{
			get { return m_AgeColour; }
			set
			{
				m_AgeColour = value;
				ForceRepaint(null, false);
			}
		}

		public Color InfoLineLabelColour
		{
			get { return m_InfoLineLabelColour; }
			set
			{
				m_InfoLineLabelColour = value;
				ForceRepaint(null, false);
			}
		}

		public Color InfoLineDataNewColour
		{
			get { return m_InfoLineDataNewColour; }
			set
			{
				m_InfoLineDataNewColour = value;
				ForceRepaint(null, false);
			}
		}

		public Color InfoLineDataForceAlwaysNewColor
		{
			get { return m_InfoLineDataForcedAlwaysNewColour; }
			set
			{
				m_InfoLineDataForcedAlwaysNewColour = value;
				ForceRepaint(null, false);
			}
		}

		public Color InfoLineDataOldColour
		{
			get { return m_InfoLineDataOldColour; }
			set
			{
				m_InfoLineDataOldColour = value;
				ForceRepaint(null, false);
			}
		}

		public string FontName
		{
			get { return m_FontName; }
			set { m_FontName = value; }
		}

		public float MinFontSize
		{
			get { return m_MinFontSize; }
		}

		public float MaxFontSize
		{
			get { return m_MaxFontSize; }
		}

		public Font GroupLabelFont
		{
			get { return m_GroupLabelFont; }
		}

		public FontStyle GroupLabelFontStyle
		{
			get { return m_GroupLabelFontStyle; }
			set { m_GroupLabelFontStyle = value; }
		}

		public Font InfoLineLabelFont
		{
			get { return m_InfoLineLabelFont; }
		}

		public Font AgeFont
		{
			get { return m_AgeFont; }
			set { m_AgeFont = value; }
		}

		public Font GroupLabelQualifierFont
		{
			get { return m_GroupLabelQualifierFont; }
			set { m_GroupLabelQualifierFont = value; }
		}

		public FontStyle InfoLineLabelFontStyle
		{
			get { return m_InfoLineLabelFontStyle; }
			set { m_InfoLineLabelFontStyle = value; }
		}

		public Font InfoLineDataFont
		{
			get { return m_InfoLineDataFont; }
		}

		public FontStyle InfoLineDataFontStyle
		{
			get { return m_InfoLineDataFontStyle; }
			set { m_InfoLineDataFontStyle = value; }
		}

		public float InfoLineLabel_To_InfoLineData_HeightRatio
		{
			get
			{
				return m_InfoLineLabelToInfoLineDataRatio;
			}
			set
			{
				// Zero or negative values throw a plain System.Exception and leave the previous
				// ratio in place.
				if (value <= 0)
				{
					throw new System.Exception("InfoLineLabel_To_InfoLineData_HeightRatio must be > 0");
				}
				m_InfoLineLabelToInfoLineDataRatio = value;
			}
		}

		public float GroupLabel_To_InfoLineData_HeightRatio
		{
			get
			{
				return m_GroupLabelToInfoLineDataRatio;
			}
			set
			{
				if (value <= 0)
				{
					throw new System.Exception("GroupLabel_To_InfoLineData_HeightRatio must be > 0");
				}
				m_GroupLabelToInfoLineDataRatio = value;
			}
		}

		public string AgeFormat
		{
			get { return m_AgeFormat; }
			set { m_AgeFormat = value; }
		}

		/// <summary>
		/// Always reports true; assignments are ignored.
		/// </summary>
		public bool IsMaster
		{
			get { return true; }
			set { /* Do Nothing */ }
		}

		public NavTextGroup GetGroup(ReferenceFrameUID uid)
		{
			foreach (NavTextGroup group in Groups)
			{
				// The casts route the comparison through BaseUID's == operator; the first matching
				// group is returned, or null if none matches.
				if ((BaseUID)group.SourceUID == (BaseUID)uid)
				{
					return group;
				}
			}

			return null;
		}

		public NavTextGroup RemoveGroup(object sender, ReferenceFrameUID uid)
		{
			NavTextGroup ret = null;
			foreach (NavTextGroup group in Groups)
			{
				if ((BaseUID)group.SourceUID == (BaseUID)uid)
				{
					// Removing from Groups invalidates the running enumerator, so the loop must
					// break right after; only the first match is removed.
					Groups.Remove(group);
					// Groups.Remove has already called GroupRemoved on this object; OnGroupRemoved
					// additionally raises the public event with the caller's sender.
					OnGroupRemoved(sender, group);
					ret = group;
					break;
				}
			}

			return ret;
		}

		public NavTextGroup RemoveFirstGroup()
		{
			NavTextGroup ret = null;
			if (Groups.Count > 0)
			{
				ret = Groups[0];
				Groups.Remove(ret);
				// Removal is by position after sorting, so first and last follow
				// ReferenceFrameOrder and then label order; this object is the event sender.
				OnGroupRemoved(this, ret);
			}
			return ret;
		}

		public NavTextGroup RemoveLastGroup()
		{
			NavTextGroup ret = null;
			if (Groups.Count > 0)
			{
				ret = Groups[Groups.Count - 1];
				Groups.Remove(ret);
				OnGroupRemoved(this, ret);
			}
			return ret;
		}

		public NavTextGroupCollection RemoveAllGroups()
		{
			// A collection with no owner, so each copied group gets a null Parent and no callbacks
			// run; the copy is re-sorted on each Add.
			NavTextGroupCollection groupCopy = new NavTextGroupCollection(null);
			m_bSuppressRecalcLayout = true;
			while (Groups.Count > 0)
			{
				groupCopy.Add(Groups[0]);
				// RemoveAt neither notifies nor raises GroupRemovedEvent, so subscribers are not
				// told about these removals.
				Groups.RemoveAt(0);
			}
			m_bSuppressRecalcLayout = false;
			return groupCopy;
		}

		// bDoItNow is there because often we modify several things before doing a big repaint, so we don't want to repaint
		// every time we change anything, otherwise everything would flicker. So normally we want to set bDoItNow to false.
		// However, there might be times when the size of something changes, and we need to force a repaint.
		public void ForceRepaint(NavTextGroup group, bool bDoItNow)
		{
		}

		#endregion

		public void AddGroup(object sender, NavTextGroup newGroup)
		{
			// Groups.Add sorts and calls GroupAdded(null) before subscribers hear of the new group
			// through GroupAddedEvent.
			Groups.Add(newGroup);
			OnGroupAdded(sender, newGroup);
		}

		public void AddRange(NavTextGroupCollection groups)
		{
			// Unlike AddGroup, this raises no GroupAddedEvent; the groups get this trialer as
			// Parent and are sorted once.
			Groups.AddRange(groups);
		}

		#region INavText Members


		public void GroupAdded(NavTextGroup item)
		{
		}

		public void GroupRemoved(NavTextGroup item)
		{
		}

		public void StringModified(NavTextGroup item)
		{
		}
		public void Sort()
		{
			Groups.Sort();
		}
		#endregion

		protected void OnGroupAdded(object sender, NavTextGroup group)
		{
			// Raised only when someone has subscribed; sender is passed through unchanged, so it
			// may be an object other than this trialer.
			if (GroupAddedEvent != null)
			{
				GroupAddedEvent(sender, group);
			}
		}

		protected void OnGroupRemoved(object sender, NavTextGroup group)
		{
			if (GroupRemovedEvent != null)
			{
				GroupRemovedEvent(sender, group);
			}
		}

		/// <summary>
		/// Signature shared by GroupAddedEvent and GroupRemovedEvent: the object that asked for the
		/// change and the affected group.
		/// </summary>
		public delegate void GroupChangeDelegate(object sender, NavTextGroup group);
	}
}
