/*
 * Fills a MenuCombo with the frames of reference and devices of the filtered positioning tree.
 * Each inner list becomes one group, with separators between groups, and the shown names follow
 * frame renames. Subscribe hooks two manager events. PositioningTreeChangesHandler rebuilds the
 * items only when the tree has changed, then restores a requested or current selection or falls
 * back to a default. ReferenceFrameChangedHandler rewrites the text of a single item. Both
 * handlers move to the UI thread first; the two FrameOfReference request properties carry a
 * pending selection from callers into the next rebuild, and a menu click cancels them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.NReferenceFrame;
using Ixmebex.Filters;
using Ixmebex.Devices;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.FilterMgr;
using Ixmebex.UID;
using Ixmebex.Helpers;


namespace Ixmebex.UIControls
{
    public class FrameOfReferenceCombo : MenuCombo //ComboBox
    {
        /// <summary>
        /// Set by Subscribe. The tree handler returns early while it is null, and both handlers use
        /// it to look up a frame by UID to get its current name.
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameManager = null;
        /// <summary>
        /// Kept only so UnSubscribe can detach from the same manager that Subscribe attached to.
        /// </summary>
        private IFilterManager m_FilterManager = null;
        /// <summary>
        /// The tree that is currently drawn, compared with each incoming tree so that an unchanged
        /// tree causes no rebuild. Null means nothing has been drawn yet, which makes the next tree
        /// always count as different.
        /// </summary>
        private List<List<ReferenceFrameUID>> m_UIFramesOfReference = null;

        public List<List<ReferenceFrameUID>> UIFramesOfReference
        {
            get { return m_UIFramesOfReference; }
        }

        /// <summary>
        /// One-shot selection request: the next rebuild reads it and clears it at once, whether or
        /// not the frame is in the new tree. It wins over FrameOfReferenceToUseAfterNextUpdate when
        /// both are set.
        /// </summary>
        public ReferenceFrameUID FrameOfReferenceToUseAfterJobLoad { get; set; }

        /// <summary>
        /// Persistent selection request: every rebuild tries it until one finds the frame in its
        /// tree, which clears it. A rebuild that misses leaves it pending.
        /// </summary>
        public ReferenceFrameUID FrameOfReferenceToUseAfterNextUpdate { get; set; }
        #region Constructor.

        /// <summary>
        /// This combo displays positioning system frames of reference.
        /// </summary>
        public FrameOfReferenceCombo()
        {
            InitializeComponent();
            // Both requests start empty, so the first rebuild keeps the current selection or picks
            // the default.
            FrameOfReferenceToUseAfterJobLoad = null;
            FrameOfReferenceToUseAfterNextUpdate = null;
        }
        #endregion

        #region Public API.

        // Allow a blank slate when changing between jobs (this allows a frame to be set even if it was set to null).
        public void Reset()
        {
            Clear();
            // Nulling the stored tree makes PositioningTreesDifferent report a change for the next
            // tree, so even an identical tree after a job switch rebuilds the items and applies
            // any pending request.
            m_UIFramesOfReference = null;
            SelectedItemUID = null;
        }

        /// <summary>
        /// Stores both managers, which the handlers need, then hooks the tree and frame-change
        /// events. The returned flag reflects only the tree subscription.
        /// </summary>
        public bool Subscribe(IFilterManager iFM, IReferenceFrameManager iRFM)
        {
            m_FilterManager = iFM;
            m_ReferenceFrameManager = iRFM;
            bool ok = m_FilterManager.SubscribeTo_PositioningTreeUpdate(PositioningTreeChangesHandler);
            m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0L);
            return ok;
        }

        /// <summary>
        /// Each manager is checked for null, so a call before Subscribe only runs the base
        /// unsubscribe.
        /// </summary>
        public override void UnSubscribe()
        {
            if (m_FilterManager != null)
            {
                m_FilterManager.UnSubscribeTo_PositioningTreeUpdate(PositioningTreeChangesHandler);
            }
            if (m_ReferenceFrameManager != null)
            {
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
            }
            base.UnSubscribe();
        }

        /// <summary>
        /// Sends a tree through the same path as a subscription event, wrapped in a one-item list.
        /// It still passes the change check, so resending the tree already shown does nothing.
        /// </summary>
        public void OnPositioningTreeChanged(PositioningTreeChangedEventArgs mrea)
        {
            PositioningTreeChangesHandler(this, new List<EventArgs> { mrea });
        }

        #endregion

        #region Subscriptions handling.

        protected override void MenuComboClick(object sender, EventArgs e)
        {
            try
            {
                // Reset these properties so that they are only used if the frame set is different
                FrameOfReferenceToUseAfterJobLoad = null;
                FrameOfReferenceToUseAfterNextUpdate = null;

                // Exceptions from the base click handling are logged here and not rethrown.
                base.MenuComboClick(sender, e);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();
        }

        public void ReferenceFrameChangedHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Events can arrive off the UI thread. The call is queued onto the control's
                // thread with the same arguments and this call returns, so the work below always
                // runs on the UI thread.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), sender, eaList);
                    return;
                }

                foreach (EventArgs ea in eaList)
                {
                    ReferenceFrameChangedEventArgs args = ea as ReferenceFrameChangedEventArgs;
                    // Only entries whose ModifiedField has its lowest bit set lead to a text
                    // refresh; other changes are ignored by this combo.
                    if (((long)args.ModifiedField & 1L) != 0)
                    {
                        // Scans the top-level drop-down items for the one whose Tag holds this
                        // UID. Separators and other non-menu items are skipped, and the scan stops
                        // at the first match.
                        foreach (ToolStripItem item in m_TopLevelMenuItem.DropDownItems)
                        {
                            ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                            if (menuItem == null)
                            {
                                continue;
                            }
                            ReferenceFrameUID uid = menuItem.Tag as ReferenceFrameUID;
                            if (uid == args.UID)
                            {
                                // The name is read again from the manager rather than taken from
                                // the event. If the frame no longer exists, the item keeps its old
                                // text.
                                IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(uid);
                                if (rf == null)
                                {
                                    // Dynamically added frames may have been possibility removed since last positioning tree event. Needs a mo to catch up ?
                                    break;
                                }
                                menuItem.Text = rf.GetName();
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

        public void PositioningTreeChangesHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Same thread hop as the rename handler: the queued call repeats this method on
                // the UI thread with the same event list.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(PositioningTreeChangesHandler), sender, eaList);
                    return;
                }

                foreach (EventArgs ea in eaList)
                {
                    PositioningTreeChangedEventArgs args = ea as PositioningTreeChangedEventArgs;
                    if (m_ReferenceFrameManager == null || args == null)
                    {
                        return;
                    }

                    // Read before Clear empties the items, so the current choice can be put back
                    // after the rebuild.
                    ReferenceFrameUID selectedFrameUID = SelectedItemUID;
                    List<List<ReferenceFrameUID>> p_FOR = args.FilteredPositioningTree;

                    // An unchanged tree leaves the items and the selection as they are, and any
                    // pending requests stay set for a later change.
                    if (!PositioningTreesDifferent(m_UIFramesOfReference, p_FOR))
                    {
                        continue;                                                   // nothing to do for this entry
                    }

                    // Did the user want a particular rf restored after the selection list has refreshed..
                    if (FrameOfReferenceToUseAfterJobLoad != null)
                    {
                        // Cleared as soon as it is read, so a job-load request gets exactly one
                        // rebuild to take effect.
                        selectedFrameUID = FrameOfReferenceToUseAfterJobLoad;
                        FrameOfReferenceToUseAfterJobLoad = null;
                    }
                    else if (FrameOfReferenceToUseAfterNextUpdate != null)
                    {
                        // Not cleared here; it stays pending until a rebuild finds it in the tree.
                        selectedFrameUID = FrameOfReferenceToUseAfterNextUpdate;
                    }

                    // Stored before the menu is filled, so the next event is compared with this
                    // tree even if filling the menu throws partway.
                    m_UIFramesOfReference = p_FOR;

                    ReferenceFrameUID rfuidWRF = null;
                    bool rfFound = false;

                    // Fill the menu with the new positioning tree...
                    Clear();

                    for (int i = 0; i < m_UIFramesOfReference.Count; i++)
                    {
                        foreach (ReferenceFrameUID rfUID in m_UIFramesOfReference[i])
                        {
                            // rfuidWRF ends up holding the first UID, in tree order, that is not a
                            // WorldReferenceFrameUID. It is the fallback selection when the
                            // requested frame is missing.
                            if (!(rfUID is WorldReferenceFrameUID) && rfuidWRF == null)
                            {
                                rfuidWRF = rfUID;
                            }
                            // Membership is checked against the tree itself, before the manager
                            // lookup below.
                            if (rfUID == selectedFrameUID)
                            {
                                rfFound = true;
                            }

                            IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(rfUID);
                            if (rf != null)
                            {
                                // Large combos get 32-pixel icons and all other sizes get 16-pixel
                                // icons, both in the enabled state.
                                if (ComboSize == ComboSize.Large)
                                {
                                    AddItem(rfUID, rf.GetName(), (System.Drawing.Image)ImageProvider.GetJobImage(GetImageTypeForReferenceFrameUID(rfUID), ImageProvider.ImageSize.SIZE_32, ImageProvider.ImageState.ENABLED));
                                }
                                else
                                {
                                    AddItem(rfUID, rf.GetName(), (System.Drawing.Image)ImageProvider.GetJobImage(GetImageTypeForReferenceFrameUID(rfUID), ImageProvider.ImageSize.SIZE_16, ImageProvider.ImageState.ENABLED));
                                }
                            }
                        }

                        // A separator goes only between groups, so n groups give n-1 separators
                        // and none follows the last group.
                        if (i < m_UIFramesOfReference.Count - 1)
                        {
                            AddSeparator();
                        }
                    }

                    // Example: with tree [[W],[Ship1, ROV1]] and ROV1 requested, ROV1 is selected
                    // and both requests are cleared. If ROV7 is requested instead, Ship1 is
                    // selected and the next-update request stays pending. A tree holding only
                    // World frames ends with no selection.
                    if (rfFound)
                    {
                        SelectedItemUID = selectedFrameUID;
                        FrameOfReferenceToUseAfterJobLoad = null;
                        FrameOfReferenceToUseAfterNextUpdate = null;
                    }
                    else
                    {
                        if (rfuidWRF != null)
                        {
                            SelectedItemUID = rfuidWRF;
                        }
                        else
                        {
                            SelectedItemUID = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion

        #region Helpers.

        /// <summary>
        /// Maps the UID's runtime type to a toolbar image type by testing the types in order. The
        /// first match wins, and any type not listed gets Incomplete.
        /// </summary>
        private ImageProvider.ImageType GetImageTypeForReferenceFrameUID(ReferenceFrameUID rfUID)
        {
            ImageProvider.ImageType imageType = ImageProvider.ImageType.Incomplete;

            if (rfUID is WorldReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.World_RF;
            }
            else if (rfUID is ArrayReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.Array_RF;
            }
            else if (rfUID is RigReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.Rig_RF;
            }
            else if (rfUID is ShipReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.Ship_RF;
            }
            else if (rfUID is ROVReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.ROV_RF;
            }
            else if (rfUID is StructureReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.Structure_RF;
            }
            else if (rfUID is AUVReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.AUV_RF;
            }
            else if (rfUID is TowfishReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.Towfish_RF;
            }
            else if (rfUID is USVReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.USV_RF;
            }
            else if (rfUID is BeaconDeviceUID)
            {
                imageType = ImageProvider.ImageType.XBR;
            }
            else if (rfUID is TransceiverDeviceUID)
            {
                imageType = ImageProvider.ImageType.XTS;
            }
            else if (rfUID is PositionDeviceUID)
            {
                imageType = ImageProvider.ImageType.CPS;
            }
            else if (rfUID is PitchRollDeviceUID)
            {
                imageType = ImageProvider.ImageType.CPR;
            }
            else if (rfUID is HeadingDeviceUID)
            {
                imageType = ImageProvider.ImageType.CPH;
            }
            else if (rfUID is TODDeviceUID)
            {
                imageType = ImageProvider.ImageType.CTM;
            }
            else if (rfUID is RCDDeviceUID)
            {
                imageType = ImageProvider.ImageType.CTR;
            }
            else if (rfUID is SystemStatusDeviceUID)
            {
                imageType = ImageProvider.ImageType.CTU;
            }
            else if (rfUID is AlarmReportDeviceUID)
            {
                imageType = ImageProvider.ImageType.CTV;
            }
            else if (rfUID is GuidanceDeviceUID)
            {
                imageType = ImageProvider.ImageType.WAY_INPUT;
            }
            else if (rfUID is DeploymentMachineDeviceUID)
            {
                imageType = ImageProvider.ImageType.CTW;
            }
            else if (rfUID is SignalTowerDeviceUID)
            {
                imageType = ImageProvider.ImageType.CTX;
            }
            else if (rfUID is SoundSpeedDeviceUID)
            {
                imageType = ImageProvider.ImageType.CTT;
            }
            else if (rfUID is DepthDeviceUID)
            {
                imageType = ImageProvider.ImageType.CPD;
            }
            else if (rfUID is INSDeviceUID)
            {
                imageType = ImageProvider.ImageType.CPC;
            }
            else if (rfUID is PANDeviceUID)
            {
                imageType = ImageProvider.ImageType.XUG;
            }
            else if (rfUID is NavControllerDeviceUID)
            {
                imageType = ImageProvider.ImageType.XSS;
            }
            else if (rfUID is WayPointReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.XUL;
            }
            else if (rfUID is VehicleReferencePointReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.CUM;
            }
            else
            {
                imageType = ImageProvider.ImageType.Incomplete;
            }

            return imageType;
        }

        /// <summary>
        /// Returns true when either tree is null, when the group counts differ, or when any group
        /// differs in content or order under the default equality of ReferenceFrameUID. Example:
        /// [[A,B]] against [[B,A]] counts as different and forces a rebuild, and [[A],[B]] against
        /// [[A,B]] differs by count.
        /// </summary>
        private bool PositioningTreesDifferent(List<List<ReferenceFrameUID>> oldTree, List<List<ReferenceFrameUID>> newTree)
        {
            bool different = false;

            if (oldTree != null && newTree != null)
            {
                if (oldTree.Count == newTree.Count)
                {
                    for (int i = 0; i < newTree.Count; i++)
                    {
                        List<ReferenceFrameUID> o = oldTree[i];
                        List<ReferenceFrameUID> n = newTree[i];
                        if (!o.SequenceEqual(n))
                        {
                            different = true;
                            break;
                        }
                    }
                }
                else
                {
                    different = true;
                }
            }
            else
            {
                different = true;
            }

            return different;
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when one exists, then lets the base class release
            // the control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FrameOfReferenceCombo
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "FrameOfReferenceCombo";
            this.ResumeLayout(false);
        }
        #endregion

    }
}
