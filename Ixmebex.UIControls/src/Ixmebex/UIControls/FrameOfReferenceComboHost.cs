/*
 * Hosts a WPF frame-of-reference combo inside a Windows Forms user control, with a Frame label
 * beside it, and feeds it the filtered positioning tree. Subscribe attaches the tree and
 * frame-change handlers. Both handlers marshal to the UI thread. PositioningTreeChangesHandler
 * rebuilds the WPF items only when the tree has changed and then picks the selection through the
 * combo's Model. ReferenceFrameChangedHandler updates the name of one item. The selection and the
 * pending requests live in the Model, not in this control, and items are keyed by the UID's Value.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using Ixmebex.Filters;
using Ixmebex.Devices;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.FilterMgr;
using Ixmebex.Helpers;
using Ixmebex.UI.Controls.Simple;

namespace Ixmebex.UIControls
{
    public class FrameOfReferenceComboHost : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Set by Subscribe. The tree handler returns early while it is null, and both handlers use
        /// it to look up frame names.
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameManager = null;
        private IFilterManager m_FilterManager = null;
        /// <summary>
        /// The tree that is currently drawn. Null forces the next incoming tree to be treated as a
        /// change.
        /// </summary>
        private List<List<ReferenceFrameUID>> m_UIFramesOfReference = null;
        /// <summary>
        /// Holds the last UID written through SelectedItemUID. Only that setter changes it, so
        /// selections made through the Model or in the WPF combo leave it as it was.
        /// </summary>
        private ReferenceFrameUID m_BeforeClickSelectedItemUID = null;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        /// <summary>
        /// The hosted WPF combo. Items, separators, names, colour scheme and Model are all
        /// delegated to it.
        /// </summary>
        private WpfFrameOfReferenceCombo m_FORcomboBox;
        private StandardLabel standardLabel1;

        #region Constructor.

        /// <summary>
        /// This combo displays positioning system frames of reference, hosting a wpf control.
        /// </summary>
        public FrameOfReferenceComboHost()
        {
            InitializeComponent();
        }
        #endregion

        #region Public API.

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
        /// Each manager is checked for null, so a call before Subscribe does nothing.
        /// </summary>
        public void UnSubscribe()
        {
            if (m_FilterManager != null)
            {
                m_FilterManager.UnSubscribeTo_PositioningTreeUpdate(PositioningTreeChangesHandler);
            }
            if (m_ReferenceFrameManager != null)
            {
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
            }
        }

        /// <summary>
        /// Empties only the WPF items and keeps the stored tree. An identical tree arriving next is
        /// therefore skipped and the combo stays empty until the tree changes.
        /// </summary>
        public void Clear()
        {
            m_FORcomboBox.Clear();
        }


        // Allow a blank slate when changing between jobs (this allows a frame to be set even if it was set to null).
        public void Reset()
        {
            m_FORcomboBox.Clear();
            // Nulling the stored tree forces the next tree event to rebuild, even if the tree
            // matches the old one.
            m_UIFramesOfReference = null;

            // Setting a frame this way is skipping the apply function and hence does not set the PropertyChanged even in the view model (used to update the images on the toolstrip).
            Model.SetSelectedFrameOfReference(null, false);
        }

        /// <summary>
        /// Passes straight through to the WPF combo; no value is kept here.
        /// </summary>
        public int ColorScheme
        {
            get
            {
                return m_FORcomboBox.ColorScheme;
            }
            set
            {
                m_FORcomboBox.ColorScheme = value;
            }
        }

        /// <summary>
        /// Sends a tree through the same path as a subscription event, wrapped in a one-item list,
        /// including the change check.
        /// </summary>
        public void OnPositioningTreeChanged(PositioningTreeChangedEventArgs mrea)
        {
            PositioningTreeChangesHandler(this, new List<EventArgs> { mrea });
        }

        /// <summary>
        /// Write-only. A null UID is sent to the WPF combo as -1 and any other UID as its Value;
        /// the UID is also kept for BeforeClickSelectedItemUID.
        /// </summary>
        public ReferenceFrameUID SelectedItemUID
        {
            set
            {
                if (value != null)
                {
                    m_FORcomboBox.SelectedItemUID = value.Value;
                }
                else
                {
                    m_FORcomboBox.SelectedItemUID = -1;
                }

                m_BeforeClickSelectedItemUID = value;
            }
        }

        /// <summary>
        /// Returns whatever SelectedItemUID last received, or null if it was never set.
        /// </summary>
        public ReferenceFrameUID BeforeClickSelectedItemUID
        {
            get
            {
                return m_BeforeClickSelectedItemUID;
            }
        }

        public List<List<ReferenceFrameUID>> UIFramesOfReference
        {
            get { return m_UIFramesOfReference; }
        }
        #endregion

        #region Subscriptions handling.

        /// <summary>
        /// The tree handler reads the current selection and the pending requests from the Model and
        /// writes the result back to it, so a Model has to be assigned before tree events arrive.
        /// </summary>
        public IFrameOfReferenceComboModel Model
        {
            get { return m_FORcomboBox.Model; }
            set { m_FORcomboBox.Model = value; }
        }


        public void ReferenceFrameChangedHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Events can arrive off the UI thread. The call is queued onto the control's
                // thread with the same arguments and this call returns.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), sender, eaList);
                    return;
                }

                foreach (EventArgs ea in eaList)
                {
                    ReferenceFrameChangedEventArgs args = ea as ReferenceFrameChangedEventArgs;
                    // Entries of other event types are skipped. Only entries with the lowest bit
                    // of ModifiedField set refresh a name.
                    if (args != null)
                    {
                        if (((long)args.ModifiedField & 1L) != 0)
                        {
                            // The name is read from the manager, and the item keeps its text when
                            // the frame is gone. The item is addressed by args.UID.Value, the same
                            // key used when it was added.
                            IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(args.UID);
                            if (rf != null)
                            {
                                m_FORcomboBox.SetItemName(args.UID.Value, rf.GetName());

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

                    // Read before the items are cleared, so the current choice can be restored
                    // after the rebuild.
                    ReferenceFrameUID selectedFrameUID = Model.GetSelectedReferenceFrame();
                    List<List<ReferenceFrameUID>> p_FOR = args.FilteredPositioningTree;

                    // An unchanged tree leaves the items, the selection and the Model requests as
                    // they are.
                    if (!PositioningTreesDifferent(m_UIFramesOfReference, p_FOR))
                    {
                        continue;                                                   // nothing to do for this entry
                    }

                    // Priority is FrameOfReferenceToUseAfterNextUpdate, then
                    // UserPreferentialFrameOfReference, then the current selection.
                    if (Model.FrameOfReferenceToUseAfterNextUpdate != null)
                    {
                        selectedFrameUID = Model.FrameOfReferenceToUseAfterNextUpdate;
                    }
                    else if (Model.UserPreferentialFrameOfReference != null)
                    {
                        selectedFrameUID = Model.UserPreferentialFrameOfReference;
                    }

                    // Stored before the items are rebuilt, so the next event is compared with this
                    // tree even if filling throws.
                    m_UIFramesOfReference = p_FOR;

                    ReferenceFrameUID shiftClickRFUID = null;
                    ReferenceFrameUID nonShiftClickRFUID = null;
                    bool rfFound = false;

                    m_FORcomboBox.Clear();

                    // Fill the menu with the new positioning tree...

                    for (int i = 0; i < m_UIFramesOfReference.Count; i++)
                    {
                        foreach (ReferenceFrameUID rfUID in m_UIFramesOfReference[i])
                        {
                            // shiftClickRFUID is overwritten by every World UID, so it ends on the
                            // last one in tree order. nonShiftClickRFUID keeps the first UID that
                            // is not a World UID.
                            if (rfUID is WorldReferenceFrameUID)
                            {
                                shiftClickRFUID = rfUID;
                            }
                            else if (nonShiftClickRFUID == null)
                            {
                                nonShiftClickRFUID = rfUID;
                            }

                            // Membership is checked against the tree, before the manager lookup
                            // below.
                            if (rfUID == selectedFrameUID)
                            {
                                rfFound = true;
                            }

                            ReferenceFrameUID GenericRFUID = rfUID;
                            IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(GenericRFUID);
                            if (rf != null)
                            {
                                // The icon comes from the WPF image table. The item is keyed by
                                // rfUID.Value, the same key that SetItemName and SelectedItemUID
                                // use.
                                System.Windows.Media.Imaging.BitmapImage bmI = ImageProvider.GetWpfImage(GetWpfImageIndexForReferenceFrameUID(rfUID));
                                m_FORcomboBox.Add(rfUID.Value, bmI, rf.GetName());
                            }
                        }

                        // A separator goes only between groups, so n groups give n-1 separators.
                        if (i < m_UIFramesOfReference.Count - 1)
                        {
                            m_FORcomboBox.AddSeparator();
                        }
                    }

                    // Use the ref frame if there - else look for WRF or just the first valid ref frame and select that...
                    if (rfFound)
                    {
                        // Only a successful restore clears the next-update request.
                        // UserPreferentialFrameOfReference is never cleared here, so it keeps
                        // taking effect on later rebuilds.
                        Model.SetSelectedFrameOfReference(selectedFrameUID, false);
                        Model.FrameOfReferenceToUseAfterNextUpdate = null;
                    }
                    else if (shiftClickRFUID != null)
                    {
                        // The fallback prefers a World frame, then the first other UID. Example:
                        // with tree [[W],[Ship1, ROV1]] and ROV7 requested, W is selected. A tree
                        // without World frames selects its first UID, and a tree with no groups
                        // clears the selection.
                        Model.SetSelectedFrameOfReference(shiftClickRFUID, false);
                    }
                    else if (nonShiftClickRFUID != null)
                    {
                        Model.SetSelectedFrameOfReference(nonShiftClickRFUID, false);
                    }
                    else
                    {
                        Model.SetSelectedFrameOfReference(null, false);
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
        /// Returns true when either tree is null, when the group counts differ, or when any group
        /// differs in content or order under the default equality of ReferenceFrameUID. Example:
        /// [[A,B]] against [[B,A]] counts as different and forces a rebuild.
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

        /// <summary>
        /// Maps the UID's runtime type to a WPF image index by testing the types in order. The
        /// first match wins, and any type not listed gets IconFrameIncomplete.
        /// </summary>
        private ImageProvider.WpfImageIndex GetWpfImageIndexForReferenceFrameUID(ReferenceFrameUID rfUID)
        {
            ImageProvider.WpfImageIndex imageType = ImageProvider.WpfImageIndex.IconFrameIncomplete;

            if (rfUID is WorldReferenceFrameUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconFrameWorldRf;
            }
            else if (rfUID is ArrayReferenceFrameUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconResetToArray;
            }
            else if (rfUID is RigReferenceFrameUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconRigFrame;
            }
            else if (rfUID is ShipReferenceFrameUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconVesselFrame;
            }
            else if (rfUID is ROVReferenceFrameUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconRovFrame;
            }
            else if (rfUID is StructureReferenceFrameUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconStructureFrame;
            }
            else if (rfUID is AUVReferenceFrameUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconAUVRef;
            }
            else if (rfUID is TowfishReferenceFrameUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconToweFishReferenceFrame;
            }
            else if (rfUID is USVReferenceFrameUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconUSVReferenceFrame;
            }
            else if (rfUID is BeaconDeviceUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconXPB;
            }
            else if (rfUID is TransceiverDeviceUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconXPQ;
            }
            else if (rfUID is PositionDeviceUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconCPS;
            }
            else if (rfUID is PitchRollDeviceUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconCPR;
            }
            else if (rfUID is HeadingDeviceUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconCPH;
            }
            else if (rfUID is TODDeviceUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconCTV;
            }
            else if (rfUID is RCDDeviceUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconCTE;
            }
            else if (rfUID is SystemStatusDeviceUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconTierSystem_status;
            }
            else if (rfUID is AlarmReportDeviceUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconTierAlarms8;
            }
            else if (rfUID is GuidanceDeviceUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconTierGuidanaceSystem;
            }
            else if (rfUID is DeploymentMachineDeviceUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconTierDeploymentMachine;
            }
            else if (rfUID is SignalTowerDeviceUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconRedGlobe;
            }
            else if (rfUID is SoundSpeedDeviceUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconCTT;
            }
            else if (rfUID is DepthDeviceUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconCPD;
            }
            else if (rfUID is INSDeviceUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconCPC;
            }
            else if (rfUID is PANDeviceUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconXPZ;
            }
            else if (rfUID is NavControllerDeviceUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconCSW;
            }
            else if (rfUID is WayPointReferenceFrameUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconErase1;
            }
            else if (rfUID is VehicleReferencePointReferenceFrameUID)
            {
                imageType = ImageProvider.WpfImageIndex.IconCPZ;
            }
            else
            {
                imageType = ImageProvider.WpfImageIndex.IconFrameIncomplete;
            }

            return imageType;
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
            // the control and its hosted element.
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
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_FORcomboBox = new WpfFrameOfReferenceCombo();
            standardLabel1 = new StandardLabel();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.elementHost1.BackColor = System.Drawing.Color.Black;
            this.elementHost1.Location = new System.Drawing.Point(50, 0);
            this.elementHost1.Margin = new System.Windows.Forms.Padding(0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(250, 45);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_FORcomboBox;
            // 
            // standardLabel1
            // 
            standardLabel1.AutoSize = true;
            standardLabel1.BackColor = System.Drawing.Color.Black;
            standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            standardLabel1.Location = new System.Drawing.Point(4, 16);
            standardLabel1.Name = "standardLabel1";
            standardLabel1.Size = new System.Drawing.Size(43, 15);
            standardLabel1.TabIndex = 1;
            standardLabel1.Text = "Frame";
            // 
            // FrameOfReferenceComboHost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(standardLabel1);
            this.Name = "FrameOfReferenceComboHost";
            this.Size = new System.Drawing.Size(300, 45);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
