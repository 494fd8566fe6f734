/*
 * Fills a MenuCombo with reference frames from an IUISubscriptionProxy, one group for each inner
 * list of the positioning tree. Subscribe must be called first: it stores the proxy, registers
 * PositioningTreeChangesHandler for updates and runs it once with the current tree. The handler
 * moves itself onto the control's thread, skips trees that have not changed, then clears and
 * rebuilds the items, choosing an icon for each frame type through
 * GetImageTypeForReferenceFrameUID. It then restores the earlier selection if it can, falls back
 * to the world frame, or selects nothing. UnSubscribe detaches the handler before the base cleanup
 * runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using static Ixmebex.UIControls.ImageProvider;
using Ixmebex.UIControls;
using System.Linq;
using Ixmebex.UID;
using Ixmebex.Helpers;

namespace Ixmebex.IntelligentCombos
{
    /// <summary>
    /// Clear, AddItem, AddSeparator, SelectedItemUID and ComboSize are not declared here; they come
    /// from MenuCombo.
    /// </summary>
    public class FrameOfReferenceCombo : MenuCombo
    {
        #region Constructors
        public FrameOfReferenceCombo()
            : base()
        {
            InitializeComponent();
        }
        #endregion

        #region Class Variables
        /// <summary>
        /// Set by Subscribe and used by the handler to look up each frame's display name, so
        /// Subscribe must run before any tree is processed.
        /// </summary>
        private IUISubscriptionProxy m_IUISubscriptionProxy;
        /// <summary>
        /// Outer list holds the tiers and each inner list holds frames in display order. It stays
        /// null until the first update, so the first comparison always reports a difference.
        /// </summary>
        private List<List<ReferenceFrameUID>> m_UIFramesOfReference;

        /// <summary>
        /// Local FrameOfReferences as UIdentifiable
        /// </summary>
        public List<List<ReferenceFrameUID>> UIFramesOfReference { get { return m_UIFramesOfReference; } }

        /// <summary>
        /// A flag to indicate whether there has been a call to PositioningTreeChangedHandler
        /// from a non ui thread before a call from the ui thread. 
        /// This then indicates whether to put the results of a call to any BeginInvoke's into the buffer or send it 
        /// directly to the control thats requires updating.
        /// </summary>
        private bool s_bGotBeginInvokeFirst;

        private System.ComponentModel.IContainer components;

        #endregion

        #region Methods
        /// <summary>
        /// Subscribe to all required changes
        /// </summary>
        /// <param name="iSP"></param>
        public void Subscribe( IUISubscriptionProxy iSP )
        {
            // The proxy is stored even when null, so a null argument leaves the combo
            // unsubscribed.
            m_IUISubscriptionProxy = iSP;
            
            // Make sure iSP is set
            if (m_IUISubscriptionProxy != null)
            {
                // Subscribe to PTR
                m_IUISubscriptionProxy.SubscribeTo_PositioningTreeUpdate(PositioningTreeChangesHandler);

                // Call a Get AND run our handler (to get first initialisation)
                List<List<ReferenceFrameUID>> positioningTree = m_IUISubscriptionProxy.GetPositioningTree();
                // Subscribing before this fetch means an update that arrives in between is still
                // delivered. The difference check then skips the rebuild if this fetch brings the
                // same tree.
                if (positioningTree != null)
                {                   
                    // Runs on the calling thread; the handler marshals itself to the UI thread if
                    // needed.
                    PositioningTreeChangesHandler(this, positioningTree);
                }
            }
        }
        /// <summary>
        /// Unsubscribe from all required changes, ask for controls to be disposed of too
        /// </summary>
        public override void UnSubscribe()
        {
            // Only detaches when Subscribe received a proxy. The base cleanup at the end runs
            // either way.
            if (m_IUISubscriptionProxy != null)
            {

                // Unsubscribe from PTR
                m_IUISubscriptionProxy.UnSubscribeTo_PositioningTreeUpdate(PositioningTreeChangesHandler);
            }
            

            base.UnSubscribe();
        }
        
        /// <summary>
        /// Process a change in the PositioningTree
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="positioningTree"></param>
        public void PositioningTreeChangesHandler(object sender, List<List<ReferenceFrameUID>> positioningTree)
        {
            #region Check if the current is required to be updated because FormHelper.InvokeRequired thinks we're on another thread.
            // When called off the control's thread, the same call is queued onto that thread with
            // the same arguments and this call returns. The queued rerun finds no invoke required
            // and goes on to rebuild.
            if (FormHelper.InvokeRequired((Control)this))
            {
                // Marks that this update arrived off the UI thread; the marshalled rerun resets it
                // below.
                s_bGotBeginInvokeFirst = true;
                FormHelper.BeginInvoke((Control)this, new PositioningTreeChangedDelegate(PositioningTreeChangesHandler), sender, positioningTree);
                return;
            }
            {
                _ = s_bGotBeginInvokeFirst;
                s_bGotBeginInvokeFirst = false;
            }
            #endregion

            // Read before Clear wipes the items, so the old selection can be restored afterwards.
            ReferenceFrameUID currentSelectedElement = SelectedItemUID;

            List<List<ReferenceFrameUID>> newFramesOfReference = positioningTree;

            // Skipping identical trees avoids a flicker and keeps the current selection untouched.
            if (!PositioningTreesDifferent(m_UIFramesOfReference, newFramesOfReference))
            {
                return;
            }
            m_UIFramesOfReference = newFramesOfReference;

            // remember the selected item, but see if that ends up being false
            ReferenceFrameUID firstPlatformRF = null;
            ReferenceFrameUID worldRF = null;
            bool foundPrevSelectedRF = false;            

            // All items and separators are removed, so the loop below rebuilds the whole list.
            Clear();

            // now add other controls
            for (int i = 0; i < m_UIFramesOfReference.Count; i++)
            {
                // Inside one tier, items are added in list order.
                foreach (ReferenceFrameUID refF in m_UIFramesOfReference[i])
                {
                    // remember first non world frame
                    if (!(refF is WorldReferenceFrameUID) && firstPlatformRF == null)
                    {
                        firstPlatformRF = refF;
                    }

                    // remember world if we see it
                    if (refF is WorldReferenceFrameUID)
                    {
                        // If several world frames appear, the last one seen is kept.
                        worldRF = refF;
                    }

                    // If this was the selected item then remember that
                    if (refF == currentSelectedElement)
                    {
                        // Matching uses ==, so the earlier selection is found only if the new tree
                        // holds an item equal to it by that operator.
                        foundPrevSelectedRF = true;
                    }

                    string itemName = m_IUISubscriptionProxy.GetReferenceFrameName(refF);

                    // For legacy UI, we want a large size control rendering. For IUIC, we want a small size rendering
                    ImageSize imageSize = ((ComboSize == Ixmebex.UIControls.ComboSize.Large) ? ImageSize.Large : ImageSize.Small);
                    // Every icon is drawn in its Unselected state, at the size chosen from
                    // ComboSize.
                    Image img = GetJobImage(GetImageTypeForReferenceFrameUID(refF), imageSize, ImageState.Unselected);
                    
                    AddItem(refF, itemName, img);
                }
                // Separators go only between tiers. For example, three tiers give two separators
                // and none after the last tier.
                if (i < m_UIFramesOfReference.Count - 1)
                {
                    AddSeparator();
                }                
            }

            // A selection that survives the rebuild is put back and wins over every fallback.
            if (foundPrevSelectedRF)
            {
                SelectedItemUID = currentSelectedElement;
                return;
            }

            // otherwise pick world if there is a platform rf, else select nothing
            if (firstPlatformRF != null)
            {
                // For example, with tiers [[World],[Ship]] and a vanished selection, World is
                // chosen. If the tree has platforms but no world frame, worldRF is null and
                // nothing ends up selected.
                SelectedItemUID = worldRF;
            }
            else
            {
                // Reached when the tree holds only world frames or no frames at all.
                SelectedItemUID = null;// set to null so that no item is selected
            }
        }
        /// <summary>
        /// Get the image (on datatype) for a (reference frame) UID
        /// </summary>
        /// <param name="rfUID"></param>
        /// <returns></returns>
        private ImageType GetImageTypeForReferenceFrameUID(ReferenceFrameUID rfUID)
        {
            // Frame types not listed below keep None.
            ImageType iType = ImageType.None;

            // this used to use the dotnetimagetype not the job tree type
            if (rfUID is WorldReferenceFrameUID)
            {
                // The tests run in order and the first match wins. A type that derives from a
                // later-tested type therefore gets the earlier icon, so a more specific type must
                // be tested before its base type.
                iType = ImageType.World;
            }
            else if (rfUID is ArrayReferenceFrameUID)
            {
                iType = ImageType.Base;
            }
            else if (rfUID is RigReferenceFrameUID)
            {
                iType = ImageType.Rig;
            }
            else if (rfUID is ShipReferenceFrameUID)
            {
                iType = ImageType.Ship;
            }
            else if (rfUID is ROVReferenceFrameUID)
            {
                iType = ImageType.ROV;
            }
            else if (rfUID is StructureReferenceFrameUID)
            {
                iType = ImageType.Structure;
            }
            else if (rfUID is AUVReferenceFrameUID)
            {
                iType = ImageType.AUV;
            }
            else if (rfUID is TowfishReferenceFrameUID)
            {
                iType = ImageType.Towfish;
            }
            else if (rfUID is USVReferenceFrameUID)
            {
                iType = ImageType.USV;
            }
            else if (rfUID is BeaconDeviceUID)
            {
                iType = ImageType.Beacon;
            }
            else if (rfUID is TransceiverDeviceUID)
            {
                iType = ImageType.Transceiver;
            }
            else if (rfUID is PositionDeviceUID) // Including subclasses
            {
                iType = ImageType.Position;
            }
            else if (rfUID is PitchRollDeviceUID) // Including subclasses
            {
                iType = ImageType.PitchRoll;
            }
            else if (rfUID is HeadingDeviceUID) // Including subclasses
            {
                iType = ImageType.Heading;
            }
            else if (rfUID is TODDeviceUID) 
            {
                iType = ImageType.TOD;
            } 
            else if (rfUID is NavControllerDeviceUID) 
            {
                iType = ImageType.NavController;
            }
            else if( rfUID is WayPointReferenceFrameUID )
            {
                iType = ImageType.WayPoint;
            }
            else if( rfUID is INSDeviceUID )
            {
                iType = ImageType.INS;
            }
            else
            {
                iType = ImageType.None;
            }
            return iType;
        }
        /// <summary>
        /// Only update when necessary
        /// </summary>
        /// <param name="oldTree"></param>
        /// <param name="newTree"></param>
        /// <returns></returns>
        private bool PositioningTreesDifferent( List<List<ReferenceFrameUID>> oldTree, List<List<ReferenceFrameUID>> newTree )
        {
            // Returns true when the combo must rebuild.
            bool diff = false;

            if (oldTree != null && newTree != null)
            {
                if (oldTree.Count == newTree.Count)
                {
                    for (int i = 0; i < newTree.Count; i++)
                    {
                        // Tiers are compared pairwise by position; Count was checked equal just
                        // above.
                        List<ReferenceFrameUID> oldRFs = oldTree[i];
                        List<ReferenceFrameUID> newRFs = newTree[i];

                        // SequenceEqual uses the default equality for each frame and is
                        // order-sensitive. For example, [S1,S2] against [S2,S1] counts as
                        // different.
                        diff = !oldRFs.SequenceEqual(newRFs);

                        // if diff set then no point in checking more, just exit loop
                        if (diff)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // Adding or removing a tier always forces a rebuild.
                    diff = true;
                }
            }
            else
            {
                // A null tree on either side counts as different; this is what makes the very
                // first update rebuild.
                diff = true;
            }

            return diff;
        }
        #endregion

        #region Event Handling

        #endregion

        #region Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            // components is only disposed on an explicit dispose, not from a finalizer.
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            // Runs on every path so MenuCombo can release its own resources.
            base.Dispose( disposing );
        }
        #region Component Designer generated code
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
        #endregion // Designer generated codey


    }
}
