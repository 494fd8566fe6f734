/*
 * Fills a drop-down with the reference frames the frame manager reports as uncloaked, keeping only
 * five frame kinds whose exact runtime type is in the type filter and dropping one excluded frame.
 * Initialize must be called with the manager before UpdateContent does anything. UpdateContent
 * rebuilds the items only when the set of frames has changed. After a rebuild it reselects the
 * previous frame if it survived, otherwise the world frame, otherwise the first sorted frame. Each
 * item pairs a display name with its frame UID, and the selection is read back through that
 * pairing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Ixmebex.NReferenceFrame;
using Ixmebex.UI.Controls.Simple;
using Ixmebex.UID;
using Ixmebex.Helpers;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Proteus Combo box for reference frames
    /// </summary>
    public class OutputTelegramFrameOfReferenceComboBox : BaseUserControl
    {

        #region Public members

        /// <summary>
        /// Name, UID Pair 
        /// </summary>
        public class NameUIDPair
        {
            /// <summary>
            /// Frame name taken from the manager when the item was built.
            /// </summary>
            public string Name;

            public ReferenceFrameUID UID;

            public NameUIDPair(string name, ReferenceFrameUID uid)
            {
                Name = name;
                UID = uid;
            }

            /// <summary>
            /// Returns the frame name, so the item's text form is the name rather than the UID.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        };

        #endregion

        #region Private members

        /// <summary>
        /// Manages the reference frames that this control shows.
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameManager;

        /// <summary>
        /// Sorts frames of reference good for the UI
        /// </summary>
        private ReferenceFrameUIDSorter m_ReferenceFrameUIDSorter;
        /// <summary>
        /// Filtered and sorted, this is the list used for the UI.
        /// </summary>
        private List<ReferenceFrameUID> m_UIFramesOfReference;

        /// <summary>
        /// Frames, types to filter by
        /// </summary>
        private List<Type> m_FrameOfReferenceTypeFilter = new List<Type>();

        /// <summary>
        /// A frame of reference to be excluded from the list.
        /// </summary>
        private ReferenceFrameUID m_ExcludedReferenceFrameUID;

        private System.ComponentModel.IContainer components;

        private ElementHost elementHost1;

        /// <summary>
        /// A WPF combo hosted through elementHost1, which is built in InitializeComponent.
        /// </summary>
        private ProteusCombo m_ComboBox;

        #endregion

        #region Public properties

        /// <summary>
        /// Access to underlying proteus combo
        /// </summary>
        public ProteusCombo ComboBox
        {
            get { return m_ComboBox; }
        }

        /// <summary>
        /// Gets the UI frame of reference tree.
        /// </summary>
        public List<ReferenceFrameUID> UIFramesOfReference
        {
            // Null until UpdateContent first builds the list; after that it is the same list
            // instance the control holds, filtered and sorted.
            get { return m_UIFramesOfReference; }
        }

        /// <summary>
        /// Filters the output based on this value
        /// </summary>
        public List<Type> FrameOfReferenceTypeFilter
        {
            get { return m_FrameOfReferenceTypeFilter; }
            // Replaces the filter list. An empty list makes every frame drop out. A null list
            // makes the next UpdateContent throw inside its try and log the exception, leaving the
            // items unchanged.
            set { m_FrameOfReferenceTypeFilter = value; }
        }

        /// <summary>
        /// A frame of reference to be excluded from the list.
        /// Defaults to null.
        /// </summary>
        public ReferenceFrameUID ExcludedReferenceFrameUID
        {
            get { return m_ExcludedReferenceFrameUID; }
            // Read only when the list is next filtered, so a change takes effect on the next
            // UpdateContent that sees a different set.
            set { m_ExcludedReferenceFrameUID = value; }
        }

        /// <summary>
        /// Makes the control go back to the selected frame of reference rather
        /// than the 1st one in the list.
        /// </summary>
        public ReferenceFrameUID SelectedFrameOfReference
        {
            get
            {
                // Null when nothing is selected or the selected item is not a NameUIDPair.
                ReferenceFrameUID retVal = null;
                if (m_ComboBox.SelectedItem != null)
                {
                    NameUIDPair pair = m_ComboBox.SelectedItem as NameUIDPair;
                    if (pair != null)
                    {
                        retVal = pair.UID;
                    }
                }
                return retVal;
            }
            set
            {
                // Selects the matching item if present; a UID not in the list leaves the current
                // selection as it was.
                SelectItem(value);
            }
        }

        #endregion

        #region Setup


        /// <summary>
        /// Constructs this control.
        /// </summary>
        public OutputTelegramFrameOfReferenceComboBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialise the control
        /// </summary>
        /// <param name="iRFM"></param>
        public void Initialize( IReferenceFrameManager iRFM )
        {
            // Until this runs, UpdateContent returns at once and the combo stays empty.
            m_ReferenceFrameManager = iRFM;
            // The sorter is built from the same manager, so the sort order reflects that manager's
            // frames.
            m_ReferenceFrameUIDSorter = new ReferenceFrameUIDSorter(m_ReferenceFrameManager);
        }

        /// <summary>
        /// Update us when the day time color changes 
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();
            // Forces a repaint so the new colours show.
            Invalidate();
        }

        /// <summary>
        /// Selects the first item in the list.
        /// </summary>
        public void SelectFirstItem()
        {
            // Does nothing on an empty list.
            if (m_ComboBox.Count > 0)
            {
                m_ComboBox.SelectedIndex = 0;
            }
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Updates the elements on the screen.
        /// </summary>
        public void UpdateContent()
        {
            try
            {
                // Guards against UpdateContent being called before Initialize.
                if( m_ReferenceFrameManager == null)
                { return; }

                // Try to maintain the current selection across updates                
                NameUIDPair selectedPair = m_ComboBox.SelectedItem as NameUIDPair;
                // Captured before the combo is cleared, because clearing loses the selected item.
                ReferenceFrameUID selectedFrameUID = null;
                if (selectedPair != null)
                {
                    selectedFrameUID = selectedPair.UID;
                }

                // Get all the frames that are not cloaked and of the types that we are supposed to show.
                List<ReferenceFrameUID> newUIFramesOfReference = GetFilteredAndSortedFramesOfReference();

                // Do not update anything if nothing has changed.
                if (!IsDifferent(m_UIFramesOfReference, newUIFramesOfReference))
                { return; }

                // Reached only when the frame set changed in membership or count. A pure
                // reordering returns above and keeps the old items and order.
                m_UIFramesOfReference = newUIFramesOfReference;

                // Find the world frame of reference
                ReferenceFrameUID worldFrameUID = null;
                bool found = false;
                // Items are rebuilt from scratch, so the selection must be restored afterwards.
                m_ComboBox.Clear();
                foreach (ReferenceFrameUID frameUID in m_UIFramesOfReference)
                {
                    if (frameUID is WorldReferenceFrameUID)
                    {
                        worldFrameUID = frameUID;
                    }
                    // Marks whether the previous selection survived the rebuild.
                    if (frameUID == selectedFrameUID)
                    {
                        found = true;
                    }
                    IReferenceFrame frame = m_ReferenceFrameManager.GetReferenceFrame(frameUID);
                    // A UID the manager cannot resolve gets no combo item, so the combo can hold
                    // fewer items than m_UIFramesOfReference.
                    if (frame != null)
                    {
                        m_ComboBox.Add(new OutputTelegramFrameOfReferenceComboBox.NameUIDPair(frame.GetName(), frameUID));
                    }
                }

                // Selection order is previous frame, then the world frame, then the first frame in
                // sort order. For example, if the old selection was removed and a world frame
                // exists, the world frame is chosen even when it is not first.
                if (found)
                {
                    SelectItem(selectedFrameUID);
                }
                else if (worldFrameUID != null)
                {
                    SelectItem(worldFrameUID);
                }
                else if (m_UIFramesOfReference.Count > 0)
                {
                    SelectItem(m_UIFramesOfReference[0]);
                }
                else
                {
                    m_ComboBox.SelectedItem = null;
                }

            }
            catch (Exception e)
            {
                // Any failure during the refresh is logged and not rethrown, so the combo may be
                // left partly rebuilt.
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Scans the items in order and selects the first whose UID compares equal with ==. With no
        /// match, SelectedIndex is left untouched.
        /// </summary>
        private void SelectItem(ReferenceFrameUID uid)
        {
            int count = m_ComboBox.Count;
            for (int i = 0; i < count; i++)
            {
                if ((m_ComboBox[i] as NameUIDPair).UID == uid)
                {
                    m_ComboBox.SelectedIndex = i;
                    return;
                }
            }
        }

        /// <summary>
        /// Gets the frames that are not cloaked and of the frametypes that we are supposed to show.
        /// Also sorted according to <code>ReferenceFrameUIDSorter</code>.
        /// </summary>
        /// <returns>A sorted list of uncloaked reference frames</returns>
        private List<ReferenceFrameUID> GetFilteredAndSortedFramesOfReference()
        {
            List<ReferenceFrameUID> allRefFrames = m_ReferenceFrameManager.GetAllUncloakedReferenceFrames();
            List<ReferenceFrameUID> filteredFrames = new List<ReferenceFrameUID>();
            foreach (ReferenceFrameUID frameUID in allRefFrames)
            {
                // Only these five UID kinds are considered; every other frame is dropped whatever
                // the filter holds.
                if (frameUID is VehicleReferenceFrameUID ||
                    frameUID is WorldReferenceFrameUID ||
                    frameUID is WayPointReferenceFrameUID ||
                    frameUID is VehicleReferencePointReferenceFrameUID ||
                    frameUID is BeaconDeviceUID)
                {
                    // Not excluding one of the reference frame types so check if we are filtering out all
                    // references of this frame type.
                    Type frameType = frameUID.GetType();
                    bool include = false;
                    // The excluded frame is checked here, so it is dropped even when its type is
                    // in the filter.
                    if (m_FrameOfReferenceTypeFilter.Count > 0
                        && frameUID != m_ExcludedReferenceFrameUID)
                    {
                        // Matches the exact runtime type, so a filter holding a base type does not
                        // match subclasses. For example, a filter of {WorldReferenceFrameUID}
                        // keeps only world frames.
                        include = m_FrameOfReferenceTypeFilter.Contains(frameType);
                    }
                    if (include)
                    {
                        filteredFrames.Add(frameUID);
                    }
                }
            }
            // Sort before returning
            filteredFrames.Sort(m_ReferenceFrameUIDSorter);
            // The list is sorted with the manager-based sorter, so the combo's item order and the
            // fallback to the first frame follow that sort.
            return filteredFrames;
        }

        /// <summary>
        /// Compares the new trees with the old to see if the new trees are different.
        /// Different in this case means having different items in the lists.
        /// </summary>
        /// <param name="oldTree">The list of tree's used previously</param>
        /// <param name="newTree">The list of trees just made</param>
        /// <returns>True means different.</returns>
        private bool IsDifferent(List<ReferenceFrameUID> oldTree, List<ReferenceFrameUID> newTree)
        {
            // Compares membership only, in one direction. For example, old [A,B] against new [B,A]
            // gives false, and so does old [A,A,B] against new [A,B,B], because the counts match
            // and every new UID is found in old.
            bool retVal = false;
            if (oldTree != null && newTree != null)
            {
                if (oldTree.Count == newTree.Count)
                {
                    foreach ( ReferenceFrameUID uid in newTree )
                    {
                        if (!oldTree.Contains(uid))
                        {
                            retVal = true;
                            break;
                        }
                    }
                }
                else
                {
                    retVal = true;
                }
            }
            else
            {
                // A null on either side counts as different, so the first UpdateContent always
                // rebuilds.
                retVal = true;
            }
            return retVal;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Hosts the WPF combo inside an ElementHost anchored on all four sides, so the combo
        /// resizes with this control.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost1 = new ElementHost();
            this.m_ComboBox = new ProteusCombo();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.elementHost1.Location = new Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new Size(110, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_ComboBox;
            // 
            // OutputTelegramFrameOfReferenceComboBox
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Black;
            this.Controls.Add(this.elementHost1);
            this.Name = "OutputTelegramFrameOfReferenceComboBox";
            this.Size = new Size(110, 26);
            this.ResumeLayout(false);
        }
    }

}
